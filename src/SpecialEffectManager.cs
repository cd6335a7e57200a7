using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Holds the particle effects the game has started, each tied to the game state it shows in and,
/// where it has one, to its owner: it draws those of the current state and drops finished ones.
/// </summary>
public class SpecialEffectManager
{
    private class SpecialEffect
    {
        public ParticleEffect m_Effect;
        public TerraAegrus.STATE m_State;
    }

    private List<SpecialEffect> m_SpecialEffects = new List<SpecialEffect>();

    /// <summary>
    /// A stun lasts until it is turned off on its owner; every other effect runs for a few seconds.
    /// </summary>
    public void CreateSpecialEffect(Point location, TerraAegrus.STATE state, ParticleEffect.PARTICLE_TYPE type, BaseCharacter owner)
    {
        ParticleEffect effect;
        switch (type)
        {
            case ParticleEffect.PARTICLE_TYPE.LEVEL_UP:
                effect = new ParticleEffect(location, 36, type, 3.0f, false, owner);
                break;
            case ParticleEffect.PARTICLE_TYPE.STUN:
                effect = new ParticleEffect(location, 30, type, -1.0f, false, owner);
                break;
            case ParticleEffect.PARTICLE_TYPE.MAGIC_EXPLOSION:
                effect = new ParticleEffect(location, 150, type, 1.0f, false, owner);
                break;
            default:
                effect = new ParticleEffect(location, 60, type, 2.0f, false, owner);
                break;
        }
        SpecialEffect specialEffect = new SpecialEffect();
        specialEffect.m_Effect = effect;
        specialEffect.m_State = state;
        m_SpecialEffects.Add(specialEffect);
    }

    public void TurnOffSpecificSpecialEffectOnOwner(BaseCharacter owner, ParticleEffect.PARTICLE_TYPE type)
    {
        foreach (SpecialEffect se in m_SpecialEffects)
        {
            if (se.m_Effect.m_Owner == owner && se.m_Effect.type_of_particles == type)
                se.m_Effect.TurnOffSpecialEffect();
        }
    }

    public void UpdateEpiCenter(BaseCharacter owner, Point newEpicenter)
    {
        foreach (SpecialEffect se in m_SpecialEffects)
        {
            if (se.m_Effect.m_Owner == owner)
                se.m_Effect.UpdateEpicenter(newEpicenter);
        }
    }

    /// <summary>
    /// Combat effects show in combat; the others on the world map and in towns, which share its
    /// drawing.
    /// </summary>
    public void DrawSpecialEffects(float elapsedTime)
    {
        bool bInCombat = TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.COMBAT;
        for (int i = m_SpecialEffects.Count - 1; i >= 0; i--)
        {
            SpecialEffect se = m_SpecialEffects[i];
            if ((se.m_State == TerraAegrus.STATE.COMBAT) != bInCombat)
                continue;
            se.m_Effect.DrawParticleEffect(elapsedTime);
            if (se.m_Effect.IsFinished())
                m_SpecialEffects.RemoveAt(i);
        }
    }

    public void ClearCombatSpecialEffects()
    {
        m_SpecialEffects.RemoveAll(se => se.m_State == TerraAegrus.STATE.COMBAT);
    }

    public void ClearAllSpecialEffects()
    {
        m_SpecialEffects.Clear();
    }
}
