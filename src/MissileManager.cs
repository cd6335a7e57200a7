/*
 * Tracks a single Missile: creating it, advancing it on each update and, on impact, resolving the
 * hit, turning off all targeting and refreshing the buttons.
 */
using System.Drawing;

//Manager for missiles. Currently only one missile can be in flight, so this serves no
//purpose other than being a holder. 
public class MissileManager
{
    private bool m_IsMissileInFlight;
    private Missile m_Missile;

    public MissileManager()
    {
        m_IsMissileInFlight = false;
        m_Missile = null;
    }

    /// <summary>
    /// Refreshes the cached flag from the current missile when there is one; before the first
    /// launch it returns the initial false.
    /// </summary>
    public bool IsMissileInFlight()
    {
        if (m_Missile != null)
            m_IsMissileInFlight = m_Missile.IsMissileInFlight();

        return m_IsMissileInFlight;
    }

    public void CreateMissile(Point srcPoint, Point destPoint, Missile.TYPE missileType, string launchSoundFile)
    {
        // Launching while a missile is in flight only logs; the new missile still replaces the
        // current one.
        if (m_IsMissileInFlight)
            Log.WriteToLog("***Error: Cannot launch missile while another missile is in flight!");

        m_IsMissileInFlight = true;

        m_Missile = new Missile(srcPoint, destPoint, missileType, launchSoundFile);

        Game.ta.ManageButtons();   //User can cancel targetting
    }


    public void UpdateMissile(float elapsedTime)
    {
        if (IsMissileInFlight())
        {
            m_Missile.Update(elapsedTime);

            if (m_Missile.HasMissileHitTarget())
            {
                m_Missile.HitTarget();

                TerraAegrus.m_Managers.m_TargetManager.DisableAllTargetting(); 

                // The flag is read back from the missile after HitTarget, so a missile that still
                // reports itself in flight stays active.
                m_IsMissileInFlight = m_Missile.IsMissileInFlight();
                Game.ta.ManageButtons();
            }
        }
    }
}
