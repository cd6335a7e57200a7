using System;
using System.Collections.Generic;
using System.Drawing;

using Tao;
using Tao.OpenGl;
using Tao.Sdl;

/// <summary>
/// A timed blood effect for one portrait. Each instance adds itself to g_PortraitBloodSplat, and
/// whoever updates the list removes entries once m_bRemove is set.
/// </summary>
class DrawBloodSplatOnPotrait
{
    public static List<DrawBloodSplatOnPotrait> g_PortraitBloodSplat = new List<DrawBloodSplatOnPotrait>();

    public float m_StartTime;
    public float m_EndTime;
    public float m_CurrentTime;
    public bool m_bRemove = false;

    // The portion of the image we want to copy
    public Rectangle m_BloodSplatLoc = new Rectangle(new Point(0,0),new Size(64, 64));
    public Point m_DestinationPoint = new Point();

    public int m_CharID = 0;    // Char ID of the test dummy we are going to display blood on

    public DrawBloodSplatOnPotrait(int charID)
    {
        m_CharID = charID;

        m_StartTime = TerraAegrus.elapsedTime;  // Set start time to elapsedTime
        m_CurrentTime = TerraAegrus.elapsedTime;
        // 1.5 seconds plus a random extra amount of time
        m_EndTime = TerraAegrus.elapsedTime + 1.5f + (float)Utility.randomRange(0.4, 1.3);
        

        // Picks one of four 64x64 splat tiles stacked in a column at x 928, each 64 pixels below
        // the last.
        switch (Utility.Rnd.Next(4))
        {
            case 0:
                m_BloodSplatLoc.Location = new Point(928, 512);
                break;
            case 1:
                m_BloodSplatLoc.Location = new Point(928, 576);
                break;
            case 2:
                m_BloodSplatLoc.Location = new Point(928, 640);
                break;
            case 3:
                m_BloodSplatLoc.Location = new Point(928, 704);
                break;
            default:
                break;
        }
        // Test dummy always at 723,110 to the right.  Each image is 96 pixels tall.
        m_DestinationPoint = new Point(723, 110 + (96 * m_CharID));

        g_PortraitBloodSplat.Add(this);     // Add object to database
    }

    /// <summary>
    /// The parameter is a frame delta that gets added up, not an absolute time. Passing the total
    /// elapsed time would end the effect almost at once.
    /// </summary>
    public void Update(float elapsedTime)
    {
        // This method updates the state/time of this object.  Mark for removal if time is up...

        m_CurrentTime += elapsedTime;

        if (m_CurrentTime >= m_EndTime) m_bRemove = true;
    }
}
