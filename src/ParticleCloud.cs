/*
 * Animates a timed spell effect as sprite particles cut from one sheet. The constructor sets the
 * particle count from the type. Update advances the cloud clock, tops the list up to that count,
 * steps each particle's frame every 0.1 time units and drops particles past their last frame. Draw
 * renders each remaining 64x64 cell at its location. CharacterDistance is a separate sort key
 * ordered by distance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal class CharacterDistance : IComparable
{
    public double m_Distance;
    public double m_Counter;
    /// <summary>
    /// Orders by m_Distance alone, so sorting puts the nearest first; m_Counter plays no part, and
    /// equal distances compare as 0.
    /// </summary>
    int IComparable.CompareTo(object obj)
    {
        CharacterDistance c = (CharacterDistance)obj;
        if (this.m_Distance > c.m_Distance)
            return 1;
        if (this.m_Distance < c.m_Distance)
            return -1;
        else
            return 0;
    }
    public CharacterDistance()
    {
        m_Distance = 0;
        m_Counter = 0;
    }
}

public class ParticleCloud
{
    private int m_NumOfBlastParticles = 0;
    private int m_BlastRadius;
    private int m_Type;
    public double m_EndTime;
    private double m_CurrentTime;
    private bool m_bEndOnLastFrame = false;
    private bool m_bIsLastFrame = false;
    private System.Drawing.Point m_BlastCenter;

    /// <summary>
    /// Each constant is a multiple of 64 and becomes the Y offset of that effect's row in the
    /// sprite sheet; TYPE_STUNBLAST's 64 also serves as the cell width and height.
    /// </summary>
    public const int TYPE_FIREBALLBLAST = 0;
    public const int TYPE_STUNBLAST = 64;
    public const int TYPE_ACIDBLAST = 128;
    public const int TYPE_FIREBOLT = 192;
    public const int TYPE_HEAL = 256;
    public const int TYPE_FULL_HEAL = 320;
    public const int TYPE_RESURRECT = 384;
    public const int TYPE_BLESS = 448;
    public const int TYPE_BIG_EXPLOSION = 512;
    public const int TYPE_FIRE_HAND = 576;
    public const int TYPE_ARMOREIZE = 640;

    public const int MAX_NUM_FRAMES = 16;

    List<BlastParticle> m_Particles = new List<BlastParticle>();

    public bool m_BCloudDone = false;
    private bool m_BFinishUp = false;

    public ParticleCloud(
        int blastRadius, 
        int type, 
        double startTime, 
        double duration, 
        System.Drawing.Point epicenter)
    {
        m_BlastRadius = blastRadius;
        m_Type = type;
        m_CurrentTime = startTime;
        m_EndTime = m_CurrentTime + duration;
        m_BlastCenter = epicenter;
        // A duration of -1 ends the cloud on the last animation frame instead, and Update then
        // ignores m_EndTime.
        if(duration == -1)
        {
            m_bEndOnLastFrame = true;
        }

        switch (m_Type)
        {
            case TYPE_FIREBALLBLAST: m_NumOfBlastParticles = 50;
                break;
            case TYPE_STUNBLAST: m_NumOfBlastParticles = 5;
                break;
            case TYPE_ACIDBLAST: m_NumOfBlastParticles = 1;
                break;
            case TYPE_FIREBOLT: m_NumOfBlastParticles = 1;
                break;
            case TYPE_HEAL: m_NumOfBlastParticles = 1;
                break;
            case TYPE_FULL_HEAL: m_NumOfBlastParticles = 1;
                break;
            case TYPE_RESURRECT: m_NumOfBlastParticles = 1;
                break;
            case TYPE_BLESS: m_NumOfBlastParticles = 1;
                break;
            case TYPE_BIG_EXPLOSION: m_NumOfBlastParticles = 1;
                break;
            case TYPE_FIRE_HAND: m_NumOfBlastParticles = 1;
                break;
            case TYPE_ARMOREIZE: m_NumOfBlastParticles = 1;
                break;
            default: m_NumOfBlastParticles = 1;
                break;
        }
    }

    public void Update(float elapsedTime)
    {

        m_CurrentTime += elapsedTime;
        // In last-frame mode, m_BCloudDone is set one Update after a particle reaches frame
        // MAX_NUM_FRAMES, because the flag is raised in the frame loop of the previous call.
        if(m_bEndOnLastFrame)
        {
            if(m_bIsLastFrame)
            {
                m_BCloudDone = true;
            }
        }
        else
        {
            if (m_CurrentTime > m_EndTime)
            {
                m_BFinishUp = true;

                // Once past the end time, no new particles spawn, and the cloud reports done only
                // after the existing ones have been removed.
                if (m_BFinishUp && m_Particles.Count == 0)
                {
                    m_BCloudDone = true;
                }
            }
        }

        if (!m_BFinishUp)
        {
            // Counted once before the loop, so the loop adds exactly the shortfall, e.g. 50 for a
            // fresh fireball, less any rejected points.
            int numParticles = m_Particles.Count;
            for (int i = 0; i < m_NumOfBlastParticles - numParticles; i++)
            {
                if (m_Type == TYPE_HEAL || 
                    m_Type == TYPE_FULL_HEAL ||
                    m_Type == TYPE_RESURRECT)//Doesn't need to be randomly placed around the character
                {
                    m_Particles.Add(new BlastParticle(elapsedTime, m_BlastCenter, MAX_NUM_FRAMES, m_Type));
                }
                else
                {
                    double r = m_BlastRadius;
                    // chance runs from 1 to 100: 50% of spawns cap the radius at half, 30% at 0.8,
                    // 15% at 0.95 and 5% keep the full radius; e.g. radius 100 with chance 70
                    // gives r uniform in [0, 80).
                    int chance = Utility.Rnd.Next(100) + 1;
                    if (chance <= 50)
                    {
                        r = r * 0.5;
                    }
                    else if (chance <= 80)
                    {
                        r = r * .8;
                    }
                    else if (chance <= 95)
                    {
                        r = r * .95;
                    }

                    r = Utility.Rnd.NextDouble() * r;
                    // This gives 0 to about 114.6, which Cos and Sin take as radians, wrapping the
                    // circle many times.
                    double Angle = Utility.Rnd.NextDouble() * 360 / Math.PI;
                    double rx = (r * Math.Cos(Angle));
                    double ry = (r * Math.Sin(Angle));
                    System.Drawing.Point p = new System.Drawing.Point(m_BlastCenter.X + (int)rx, m_BlastCenter.Y + (int)ry);
                    // Points with X or Y at 0 or below, or Y at 536 or above, are dropped without
                    // retry; Update refills the list on its next call.
                    if (p.X > 0 && p.Y > 0 && p.Y < 536)
                    {
                        m_Particles.Add(new BlastParticle(elapsedTime, p, MAX_NUM_FRAMES, m_Type));
                    }
                }
            }
        }

        // Runs backwards so RemoveAt never shifts an unvisited particle into the current index.
        for (int i = m_Particles.Count - 1; i >= 0; i--)
        {
            m_Particles[i].m_Currenttime += elapsedTime;

            if (m_Particles[i].m_Currenttime > m_Particles[i].m_Endtime)
            {
                m_Particles[i].m_Currentframe++;

                // The frame picks the column; e.g. frame 5 reads X 320 in the type's row.
                m_Particles[i].m_SrcRect.X = (m_Particles[i].m_Currentframe) * ParticleCloud.TYPE_STUNBLAST;
                m_Particles[i].m_Endtime = m_Particles[i].m_Currenttime + m_Particles[i].m_Frameduration;

                //This ensures that even though the blast only has x number of frames, that it doesn't re-render and animate again
                //If it's set to be final frame..it won't reappear
                if (m_bEndOnLastFrame)
                {
                    //In these cases, it's the last frame
                    if(m_Particles[i].m_Currentframe >= MAX_NUM_FRAMES)
                    {
                        m_bIsLastFrame = true;
                    }
                }

                //Blast has exceeded total num of frames, so remove it
                if (m_Particles[i].m_Currentframe > m_Particles[i].m_MaxFrames - 1)
                {
                    m_Particles.RemoveAt(i);
                }
            }
        }
    }

    public void Draw(MyTexture spriteSurface)
    {
        foreach (BlastParticle particle in m_Particles)
        {
            spriteSurface.DrawMyTexture(particle.m_SrcRect, particle.m_Location);
        }
    }

    public class BlastParticle
    {
        public int m_Currentframe;
        public Point m_Location;
        public double m_Currenttime;
        public double m_Endtime;
        public double m_Frameduration = 0.1;
        public Rectangle m_SrcRect;
        public int m_MaxFrames;

        public BlastParticle(double startTime, System.Drawing.Point centerPoint, int maxNumFrames, int type)
        {
            // Fireball and stun particles start at a random frame from 0 to maxNumFrames-1 so they
            // don't animate in step; one starting at frame 15 is removed after its first advance.
            if (type == ParticleCloud.TYPE_FIREBALLBLAST || type == ParticleCloud.TYPE_STUNBLAST)
                m_Currentframe = Utility.Rnd.Next(maxNumFrames);
            else
                m_Currentframe = 0;

            m_MaxFrames = maxNumFrames;
            m_Location = centerPoint;
            // startTime is the elapsedTime Update passes, so each particle keeps its own clock
            // from there.
            m_Currenttime = startTime;
            m_Endtime = m_Currenttime + m_Frameduration;
            // E.g. TYPE_HEAL (256) at frame 3 gives X 192, Y 256, 64 by 64.
            m_SrcRect = new Rectangle(new Point(m_Currentframe * ParticleCloud.TYPE_STUNBLAST, type), new Size(ParticleCloud.TYPE_STUNBLAST, ParticleCloud.TYPE_STUNBLAST));
        }
    }
}
