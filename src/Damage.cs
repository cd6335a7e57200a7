/// <summary>
/// A blow dealt in combat: its amount (negative hit points).
/// </summary>
public class Damage
{
    public int p_Damage;

    public Damage(bool isCatastrophic, int damage)
    {
        p_Damage = damage;
    }
}

/// <summary>
/// What a blow did to its target: the damage after armour, and whether the target died.
/// </summary>
public class DamageReturned
{
    public bool p_IsDead;
    public int p_Damage;

    public DamageReturned(bool isDead, int damage)
    {
        p_IsDead = isDead;
        p_Damage = damage;
    }
}
