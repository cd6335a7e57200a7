using System;
using System.Collections.Generic;
using System.Drawing;
using Tao.OpenGl;

/// It turns out it's easier to just do this by hand.  It should be
/// relatively straightforward to do something more sophisticated,
/// maybe at a ...some other time.

public class ParticleEffect
{
    /// <summary>
    /// Twelve hues stepping evenly round the colour wheel. Each particle picks its red, green and
    /// blue from three separate random rows, so a particle's colour is usually not one of these
    /// rows.
    /// </summary>
    public static float[][] colors = {
                                  new float[] { 1.0f, 0.5f, 0.5f, },
                                  new float[] { 1.0f, 0.75f, 0.5f, },
                                  new float[] { 1.0f, 1.0f, 0.5f, },
                                  new float[] { 0.75f, 1.0f, 0.5f, },
                                  new float[] { 0.5f, 1.0f, 0.5f, },
                                  new float[] { 0.5f, 1.0f, 0.75f, },
                                  new float[] { 0.5f, 1.0f, 1.0f, },
                                  new float[] { 0.5f, 0.75f, 1.0f, },
                                  new float[] { 0.5f, 0.5f, 1.0f, },
                                  new float[] { 0.75f, 0.5f, 1.0f, },
                                  new float[] { 1.0f, 0.5f, 1.0f, },
                                  new float[] { 1.0f, 0.5f, 0.75f, },
                                 };

    private Point m_Location;  //Represents epicenter of particle effect
    public object m_Owner;   //control or screen that created this Particle Effect
    private float m_Duration;  //how long (in seconds) this special Effect will last
    /// <summary>
    /// Only the constructor sets this, when duration is exactly -1, and TurnOffSpecialEffect clears
    /// it.
    /// </summary>
    bool bLiveForever = false; //if its -1, its live forever
    private float m_ElapsedTime = 0.0f;
    public int m_MaxParticles = 500;
    private float m_Tick = 10;
    /// <summary>
    /// With bFadeIn, the effect starts with this many particles and adds this many more each time
    /// m_TickElapsedTime passes m_Tick.
    /// </summary>
    private int BATCH_SIZE = 5; //the number of particles to make for each tick (when Fade in)
    private float m_TickElapsedTime = 0.0f; //After m_Tick seconds is reached, this counter will reset
    public bool bFadeIn = false;

    public PARTICLE_TYPE type_of_particles;

    bool bStartShutdown = false;
    public float m_Slowdown = 1.0f;
    List<Particle> m_ParticleArray = new List<Particle>();

    public enum PARTICLE_TYPE
    {
        RANDOM_GRAVITY,
        STUN,
        MAGIC_EXPLOSION,
        LEVEL_UP,
        FOUNTAIN,
        GROUND_UP,
        GROUND_UP_BLESS,
    };

    public class Particle
    {
        public Particle(System.Drawing.PointF direction, System.Drawing.Point startLocation,
                        PARTICLE_TYPE type, float fFade, System.Drawing.PointF gravityLocation, Point srcColor)
        {
            // Set again every frame for STUN effects in DrawParticleEffect; nothing shown reads it
            // back.
            stunTimeForDirChange = 1; //The show will will point in different directions at most every X seconds
            epiCenter = (PointF)startLocation;
            SrcPoint = srcColor;
            // Life is also the alpha passed to glColor4f, so a particle fades out as life nears
            // zero.
            life = 5;//particle will live for 5 seconds
            fade = fFade;//set fade to the number of fade ticks that must appear for this particle to die
            x = 0; y = 0;
            // xspeed and yspeed are still 0 when this runs, so the initial velocity is just the
            // direction passed in.
            xi = xspeed + direction.X;
            yi = yspeed + direction.Y;
            // Three separate Next(12) calls, so r, g and b may come from different rows of colors.
            r = ParticleEffect.colors[Utility.Rnd.Next(12)][0];
            g = ParticleEffect.colors[Utility.Rnd.Next(12)][1];
            b = ParticleEffect.colors[Utility.Rnd.Next(12)][2];
            xg = (float)gravityLocation.X;
            yg = (float)gravityLocation.Y;
        }
        public float life;
        public float fade;
        public float r;
        public float g;
        public float b;
        public float xspeed = 0;
        public float yspeed = 0;
        public Point SrcPoint = new Point();
        public PointF epiCenter;
        public float x;
        public float y;
        public float xi;
        public float yi;
        public float xg, yg;
        public float stunTimeForDirChange;
    }
    /// <summary>
    /// A duration of -1 keeps the effect running until TurnOffSpecialEffect is called. Without
    /// fade-in, all numParticles are made now; with fade-in, only BATCH_SIZE are.
    /// </summary>
    public ParticleEffect(System.Drawing.Point location, int numParticles, PARTICLE_TYPE type, float duration, bool bFadeIn, object owner)
    {
        m_Owner = owner;
        this.bFadeIn = bFadeIn;

        m_Location = location;
        m_Duration = duration;
        m_MaxParticles = numParticles;
        type_of_particles = type;
        if (m_Duration == -1.0f)
        {
            //then the particle effect lasts forever...till the end of the program
            bLiveForever = true;
        }
        //create all the particles up to number of Particles
        int numToMake = 0;
        if (!this.bFadeIn)
        {
            numToMake = m_MaxParticles;
        }
        else
        {
            numToMake = BATCH_SIZE;
        }
        CreateParticle(numToMake, location);

    }
    /// <summary>
    /// Stops particle replacement. Particles already alive keep drawing until their life runs out,
    /// so the effect fades out rather than vanishing at once.
    /// </summary>
    public void TurnOffSpecialEffect()
    {
        bLiveForever = false;
        bStartShutdown = true;
        m_Duration = 0;
    }
    /// <summary>
    /// True once the effect has shut down and its last particle has died.
    /// </summary>
    public bool IsFinished()
    {
        return bStartShutdown && m_ParticleArray.Count == 0;
    }
    /// <summary>
    /// Moves the centre of particles that already exist. m_Location is left alone, so particles
    /// created later still start from the old location.
    /// </summary>
    public void UpdateEpicenter(System.Drawing.Point newEpicenter)
    {
        for (int i = m_ParticleArray.Count - 1; i >= 0; i--)
        {
            Particle p = m_ParticleArray[i];
            p.epiCenter = (PointF)newEpicenter;
        }
    }
    /// <summary>
    /// elapsedTime is in seconds. Each call draws every particle once and then moves and ages it.
    /// Particles that die are replaced until shutdown starts, so the particle count stays steady.
    /// </summary>
    public void DrawParticleEffect(float elapsedTime)
    {

        //iterate over every particle and draw it on the screen
        //update the amount of time so far in particle effect

        float[] oldColor = new float[4];
        // The current colour and texture mode are saved here and put back at the end, so text and
        // sprites drawn afterwards are not tinted.
        Gl.glGetFloatv(Gl.GL_CURRENT_COLOR, oldColor);
        int[] oldColorType = new int[1];
        Gl.glGetTexEnviv(Gl.GL_TEXTURE_ENV, Gl.GL_TEXTURE_ENV_MODE, oldColorType);
        //reset the elapsed time
        if (m_ElapsedTime > 1000)
        {
            // Once past 1000 seconds both counters restart from zero, so a forever effect never
            // builds up a huge float.
            m_ElapsedTime = 0;
            m_TickElapsedTime = 0;
        }
        if (!bLiveForever)
        {
            //if we've reached the duration of the particle effect, then turn it off
            if (m_ElapsedTime > m_Duration)
            {
                // The duration is checked before this frame's time is added, so shutdown begins
                // one frame after the duration is passed.
                bStartShutdown = true;
            }
        }
        m_ElapsedTime += elapsedTime;
        m_TickElapsedTime += elapsedTime;

        Gl.glTexEnvf(Gl.GL_TEXTURE_ENV, Gl.GL_TEXTURE_ENV_MODE, Gl.GL_MODULATE);
        Gl.glEnable(Gl.GL_TEXTURE_2D);
        Gl.glShadeModel(Gl.GL_SMOOTH);                // Enables Smooth Shading
        Gl.glClearColor(0.0f, 0.0f, 0.0f, 0.5f);      // Clear The Background Color To Black
        Gl.glClearDepth(1.0f);                    // Clear The Depth Buffer
        Gl.glDisable(Gl.GL_DEPTH_TEST);               // Disables Depth Testing
        Gl.glEnable(Gl.GL_BLEND);
        // Additive blending: overlapping particles brighten toward white instead of covering each
        // other.
        Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE);

        Gl.glHint(Gl.GL_PERSPECTIVE_CORRECTION_HINT, Gl.GL_NICEST);   // Really Nice Perspective Calculations
        Gl.glHint(Gl.GL_POINT_SMOOTH_HINT, Gl.GL_NICEST);

        // The loop runs backwards so that RemoveAt(i) does not skip the next particle. Particles
        // appended by CreateParticle sit above i and are not drawn until the next frame.
        for(int i = m_ParticleArray.Count - 1; i >= 0; i--)
        {
            Particle p = m_ParticleArray[i];
            Gl.glColor4f(p.r, p.g, p.b, p.life);
            // Each particle is a 32x32 cell of the "Buttons" texture, centred on its position by
            // the minus 16 offsets.
            MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(p.SrcPoint, new Size(32, 32)), 
                                                    new Point((int)(p.epiCenter.X + p.x - 16), 
                                                              (int)(p.epiCenter.Y + p.y - 16)));

            if (type_of_particles == PARTICLE_TYPE.STUN)
            {
                p.stunTimeForDirChange = m_ElapsedTime + 0.1f;
            }

            // Position moves by velocity times seconds times 5.13. For example, xi = 2 at 0.02 s
            // moves x by about 0.205 pixels.
            p.x += p.xi * elapsedTime * 5.13f;
            p.y += p.yi * elapsedTime * 5.13f;

            // Gravity is added to velocity once per frame, not scaled by time, so the pull gets
            // stronger at higher frame rates.
            p.xi += p.xg;
            p.yi += p.yg;
            // Example: fade 0.003 at 0.016 s takes away about 0.015 life per frame, so a life of 5
            // lasts about 325 frames.
            p.life -= elapsedTime * p.fade * 320;
            if (p.life < 0)
            {
                m_ParticleArray.RemoveAt(i);
                //add in new particle because i don't think we will trigger other if conditions
                if (!bStartShutdown)
                {
                    // One particle is made for each one that dies, so the count stays steady until
                    // shutdown starts.
                    CreateParticle(1, m_Location);
                }

            }
            //now add new particles if need be
            if (bFadeIn)
            {
                // This check sits inside the particle loop, but m_TickElapsedTime is reset when it
                // fires, so at most one batch is added per frame.
                if (m_TickElapsedTime > m_Tick)
                {
                    m_TickElapsedTime = 0;

                    if (!bStartShutdown)
                    {
                        // Uses <=, so the count can go past m_MaxParticles by up to BATCH_SIZE.
                        if (m_ParticleArray.Count <= m_MaxParticles)
                        {
                            CreateParticle(BATCH_SIZE, m_Location);
                        }
                    }
                }
            }
        }	// End Of Drawing


        // Only RGB is put back, so alpha is left at the last particle's life. Blending and texture
        // state stay as set above.
        Gl.glColor3f(oldColor[0], oldColor[1], oldColor[2]);
        Gl.glTexEnvf(Gl.GL_TEXTURE_ENV, Gl.GL_TEXTURE_ENV_MODE, oldColorType[0]);
    }
    /// <summary>
    /// xyDirection and gravityLocation are reused across loop passes. A type that sets only one
    /// component keeps the other from the previous particle, which starts at 0.
    /// </summary>
    private void CreateParticle(int count, System.Drawing.Point location)
    {
        System.Drawing.Point startingLocation = location;
        //create a Particle and add it to our array
        //all particles of this effect will have the same xspeed and yspeed
        //which is the normalized xy pair of direction
        double angle;
        PointF xyDirection = new PointF();
        float fade = 0;
        PointF gravityLocation = new PointF();
        Point srcPoint = new Point(0, 8 * 64);

        for (int i = 0; i < count; i++)
        {
            switch (type_of_particles)
            {
                case PARTICLE_TYPE.MAGIC_EXPLOSION:
                    fade = (float)Utility.randomRange(0.003, 0.07);
                    xyDirection.X = (float)(Utility.Rnd.NextDouble() * 4.0f * Utility.plusMinusOne());
                    xyDirection.Y = (float)(Utility.Rnd.NextDouble() * 4.0f * Utility.plusMinusOne());
                    break;
                case PARTICLE_TYPE.LEVEL_UP:
                    if (bFadeIn)
                    {
                        Log.WriteToLog("***Error: you cannot fade in on a level up!");
                    }
                    fade = 0.003f;
                    // Spreads the particles evenly round a full circle. For example, with 36
                    // particles each one is 10 degrees apart, with speed 2.5.
                    angle = 360.0 / m_MaxParticles;
                    xyDirection.X = 2.5f * (float)(Math.Cos(Math.PI * angle * i / 180));
                    xyDirection.Y = 2.5f * (float)(Math.Sin(Math.PI * angle * i / 180));
                    // A level-up ring is a single burst: dead particles are not replaced.
                    bStartShutdown = true;
                    break;
                case PARTICLE_TYPE.STUN:
                    fade = (float)Utility.randomRange(0.005, 0.05);  
                    xyDirection.X = (float)(Utility.Rnd.NextDouble() * 4.0f * Utility.plusMinusOne());
                    xyDirection.Y = (float)(Utility.Rnd.NextDouble() * 4.0f * Utility.plusMinusOne());
                    srcPoint = new Point(96, 8 * 64);
                    break;
                case PARTICLE_TYPE.RANDOM_GRAVITY:
                    fade = (float)Utility.randomRange(0.003, 0.07);
                    // These are offsets of 1 to 4 pixels from location, so each particle starts
                    // just around the effect's location.
                    startingLocation.X = location.X + ((Utility.Rnd.Next(4) + 1) * Utility.plusMinusOne());
                    startingLocation.Y = location.Y + ((Utility.Rnd.Next(4) + 1) * Utility.plusMinusOne());
                    gravityLocation.X = .1f;  //gravity will move to the right
                    break;
                case PARTICLE_TYPE.FOUNTAIN:
                    fade = (float)Utility.randomRange(0.003, 0.01);
                    xyDirection.X = (float)(Utility.Rnd.NextDouble() * 4.0f * Utility.plusMinusOne());
                    // Abs keeps the Y velocity upward (negative screen Y) whatever sign
                    // plusMinusOne returns. The magnitude is between 4 and 20.
                    xyDirection.Y = -4.0f * Math.Abs((float)((Utility.Rnd.NextDouble() * 4.0f + 1) * Utility.plusMinusOne()));    //shooting up
                    gravityLocation.X = 0;
                    gravityLocation.Y = .03f;
                    break;
                case PARTICLE_TYPE.GROUND_UP:
                    fade = (float)Utility.randomRange(0.005, 0.01);
                    // Scatters the start point up to half a tile to either side of location.
                    startingLocation.X = location.X + (int)(Utility.Rnd.NextDouble() * (Globals.g_SizeOfSquare / 2) * Utility.plusMinusOne());
                    xyDirection.Y = -2.0f * Math.Abs((float)((Utility.Rnd.NextDouble() * 4.0f + 1) * Utility.plusMinusOne()));    //shooting up
                    srcPoint = new Point(32, 8 * 64);
                    break;
                case PARTICLE_TYPE.GROUND_UP_BLESS:
                    fade = (float)Utility.randomRange(0.005, 0.01);
                    startingLocation.X = location.X + (int)(Utility.Rnd.NextDouble() * (Globals.g_SizeOfSquare / 2) * Utility.plusMinusOne());
                    xyDirection.Y = -2.0f * Math.Abs((float)((Utility.Rnd.NextDouble() * 4.0f + 1) * Utility.plusMinusOne()));    //shooting up
                    srcPoint = new Point(64, 8 * 64);
                    break;

            }
            // Every type passes srcPoint; only STUN, GROUND_UP and GROUND_UP_BLESS change it from
            // column 0.
            m_ParticleArray.Add(new Particle(xyDirection, startingLocation, type_of_particles, fade, gravityLocation, srcPoint));
        }
    }

}
