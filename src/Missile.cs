using System;
using System.Drawing;

/// <summary>
/// One arrow, bolt or spell in flight over the combat board. It flies from its source to its
/// destination at a steady speed, trailing smoke, and on arrival either strikes the combatant
/// standing there with the shooter's weapon or lands the spell that MagicSpellManager holds.
/// </summary>
public class Missile
{
    /// <summary>
    /// Each type's sprite is the 32x32 cell at x = type * 32 in the missile row of the "Missiles" sheet.
    /// </summary>
    public enum TYPE
    {
        NOTAMISSILE = 0,
        ARROW = 1,
        XBOW = 2,
        FIREBALL = 3,
        FIREBOLT = 4,
        ACIDBALL = 5,
        STUN = 6,
        FLAMEWALL = 7,
        FORCEFIELD = 8
    }

    public const float SPEED = 400f;   //pixels per second
    private const int MISSILE_ROW_Y = 224;

    private TYPE m_Type;
    private Point m_Destination;
    private PointF m_Location;
    private PointF m_Direction;
    private float m_Distance;
    private float m_DistanceFlown = 0;
    private float m_Angle;
    private bool m_bInFlight = true;
    private SmokeTrail m_SmokeTrail;

    public Missile(Point src, Point dest, TYPE type, string launchSoundFile)
    {
        m_Type = type;
        m_Destination = dest;
        m_Location = src;
        m_Distance = (float)Utility.DistanceBetweenPoints(src, dest);
        if (m_Distance > 0)
            m_Direction = new PointF((dest.X - src.X) / m_Distance, (dest.Y - src.Y) / m_Distance);
        m_Angle = (float)(Math.Atan2(dest.Y - src.Y, dest.X - src.X) * 180.0 / Math.PI);

        // Arrows and bolts leave small particles (row 90 of the sheet), spells leave smoke (row 0).
        int trailRow = (type == TYPE.ARROW || type == TYPE.XBOW) ? 90 : 0;
        m_SmokeTrail = new SmokeTrail(dest, src, trailRow, (int)SPEED);

        if (!string.IsNullOrEmpty(launchSoundFile))
            TerraAegrus.soundController.PlaySound(launchSoundFile);
    }

    public bool IsMissileInFlight()
    {
        return m_bInFlight;
    }

    public bool HasMissileHitTarget()
    {
        return m_bInFlight && m_DistanceFlown >= m_Distance;
    }

    /// <summary>Moves the missile on by the frame's time and draws it with its trail.</summary>
    public void Update(float elapsedTime)
    {
        m_DistanceFlown = Math.Min(m_Distance, m_DistanceFlown + SPEED * elapsedTime);
        PointF location = new PointF(m_Location.X + m_Direction.X * m_DistanceFlown, m_Location.Y + m_Direction.Y * m_DistanceFlown);

        if (m_Distance > 0)
        {
            m_SmokeTrail.Update(elapsedTime, location);
            m_SmokeTrail.Draw(m_Angle);
        }
        MyTexture.ALL_TEXTURES_HASH["Missiles"].DrawMyTexture(new Rectangle((int)m_Type * 32, MISSILE_ROW_Y, 32, 32),
            new Point((int)location.X - 16, (int)location.Y - 16), m_Angle, new Point(16, 16), false);
    }

    /// <summary>
    /// A spell missile lands its spell; any other strikes the living combatant whose 64x64 square
    /// the destination centres. Either way the shooter's turn is spent and the missile is done.
    /// </summary>
    public void HitTarget()
    {
        m_bInFlight = false;
        MagicSpellManager spellManager = TerraAegrus.m_Managers.m_MagicSpellManager;
        if (m_Type != TYPE.NOTAMISSILE && spellManager.ReturnMissileType() == m_Type)
        {
            spellManager.ExecuteSpell();
            return;
        }

        Point targetPosition = new Point(m_Destination.X - Combat.COMBAT_MOVE_DISTANCE, m_Destination.Y - Combat.COMBAT_MOVE_DISTANCE);
        BaseCharacter target = Combat.g_AllCombatants.Find(bc => bc.p_FightingPosition == targetPosition && !bc.p_IsDead);
        if (target != null)
        {
            TerraAegrus.m_Combat.AttackCharater(target);
            target.m_bIsTargetted = false;
        }
        else
        {
            Log.WriteToLog("Missile (" + m_Type + ") landed at " + m_Destination + " where no one stands.");
        }

        Combat.m_CharacterMovements += 3;
        TerraAegrus.m_Combat.CheckIfCharactersMoveIsOver();
    }
}
