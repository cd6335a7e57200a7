/*
 * Runs spell casting: a caster, a spell looked up by name and a target (a Point or a
 * BaseCharacter) are held in fields between InitializeCastSpell and ExecuteSpell. ResetManager
 * clears them after every execution or cancel. A monster's cast launches a missile toward its
 * target. A player's cast either runs at once or switches on targeting, depending on the spell's
 * target icon. ExecuteSpell finds the private method named by the spell through reflection and,
 * only when it returns true, charges the caster through ExpendMagicPointsOnSpell, whose dry-run
 * mode instead predicts the health risk of an overdrawn cast for display.
 */
using System;
using System.Drawing;

public class MagicSpellManager
{
        #region Fields

        /// <summary>
        /// The character casting the current spell. It is null between casts and is read by the
        /// spell methods for p_SpellPower and for crediting experience.
        /// </summary>
        private BaseCharacter m_Caster;
        /// <summary>
        /// Spell loaded in InitializeCastSpell. Its p_FunctionToExecute names the method
        /// ExecuteSpell invokes, and it must stay set until ExecuteSpell has charged its cost.
        /// </summary>
        private MagicSpell    m_CurrentMagicSpell;
        /// <summary>
        /// Holds either a Point or a BaseCharacter. Each spell method casts it to the type it
        /// needs, so a spell given the other kind of target throws an InvalidCastException.
        /// </summary>
        private object m_Target;
        /// <summary>
        /// Copied from the spell at initialization and set back to NOTAMISSILE on reset. It is read
        /// through ReturnMissileType when a monster's missile is created.
        /// </summary>
        private Missile.TYPE m_IsMissileType;
        private string m_LaunchSoundFile;

        /// <summary>
        /// Outcomes of a dry run of ExpendMagicPointsOnSpell, ranging from no risk through possible
        /// and certain damage to possible and certain death. Unknown covers combinations that none
        /// of the checks match.
        /// </summary>
        public enum CastResults { NoProblem,
                                CanDamage,
                                WillDamage,
                                CanKill,
                                WillKill,
                                Unknown };

        #endregion
        #region Constructors

    public MagicSpellManager()
    {
        // Starts with every field cleared, the same state that is left after each cast or cancel.
        ResetManager();
    }


        #endregion
        #region Functions

    public string ReturnMissileLaunchSound()
    {
        return m_LaunchSoundFile;
    }

    public Missile.TYPE ReturnMissileType()
    {
        return m_IsMissileType;
    }

    /// <summary>
    /// Accepts only a Point or a BaseCharacter. Any other object is logged and leaves the current
    /// target unchanged.
    /// </summary>
    public void SetTarget(Object obj)
    {
        if ((obj is Point) || (obj is BaseCharacter))
        {
            m_Target = obj;
        }
        else
        {
            Log.WriteToLog("***Error: Target is not a point or a basecharacter: " + obj.ToString());
        }
    }

    /// <summary>
    /// Loads the spell and caster, then branches on who is casting. For a monster the target must
    /// be a BaseCharacter: a missile is launched from the current combatant toward the target, and
    /// the spell is not executed here. For a player, a spell whose target icon is NONE executes at
    /// once. Any other icon turns on targeting with that icon instead.
    /// </summary>
    public void InitializeCastSpell(string spellName, BaseCharacter caster, Object target)
    {
        m_Target = target;
        m_Caster = caster;
        m_CurrentMagicSpell = MagicSpell.ReturnMagicSpellFromString(spellName);
        m_IsMissileType = m_CurrentMagicSpell.p_MissileType;
        m_LaunchSoundFile = m_CurrentMagicSpell.p_LaunchSoundFile;

        if (caster.p_IsMonster == true) //monster's turn. no need for targetting!
        {
            // Aims the landing point 32 pixels right and 32 pixels down from the target's fighting
            // position.
            Point launch_landing_position = new Point(((BaseCharacter)m_Target).p_FightingPosition.X + 32, ((BaseCharacter)m_Target).p_FightingPosition.Y + 32);

            // The missile type is read from the shared manager in TerraAegrus.m_Managers. It
            // matches the value set above when that manager is this instance.
            TerraAegrus.m_Managers.m_MissileManager.CreateMissile(TerraAegrus.m_Combat.GetCurrentCombatant().p_FightingPosition, launch_landing_position, TerraAegrus.m_Managers.m_MagicSpellManager.ReturnMissileType(), m_LaunchSoundFile);

        }
        else  //if this is a player.
        { 
            if (m_CurrentMagicSpell.p_TargetIcon == TargetManager.TYPE.NONE)
            {
                ExecuteSpell();
            }
            else
            {
                TerraAegrus.m_Managers.m_TargetManager.EnableTargeting(m_CurrentMagicSpell.p_TargetIcon);
            }
        }
    }

    /// <summary>
    /// Forwards the spell name to combat's quick-cast queue. ExecuteSpell calls it only for player
    /// casters.
    /// </summary>
    public void AddToQuickList(string spellName)
    {
        TerraAegrus.m_Combat.ManageCombatQuickCastQueue(spellName);
    }

    /// <summary>
    /// Logs the spell and caster when both are set, and a generic message otherwise. It then clears
    /// all state and targeting either way.
    /// </summary>
    public void CancelSpell()
    {
        if (m_Caster != null && m_CurrentMagicSpell != null)
        {
            Log.WriteToLog("Spell Cancelled: " + m_CurrentMagicSpell.p_Name + ". By: " + m_Caster.p_Name);
        }
        else
        {
            Log.WriteToLog("Spell Manager being set to null from CancelSpell function.");
        }
        ResetManager();
    }

    /// <summary>
    /// Returns an empty string when no spell is loaded, which is the case after any reset.
    /// </summary>
    public string GetMagicSpellName()
    {
        if (m_CurrentMagicSpell != null)
        {
            return m_CurrentMagicSpell.p_Name;
        }
        else
            return "";
    }

    /// <summary>
    /// Returns every field to its idle value and turns off targeting.
    /// </summary>
    private void ResetManager()
    {
        m_LaunchSoundFile = "";
        
        m_IsMissileType = Missile.TYPE.NOTAMISSILE;
        m_Caster = null;
        m_CurrentMagicSpell = null;
        m_Target = null;
        // Skipped while TerraAegrus.m_Managers is null, so the constructor's call does not depend
        // on the managers existing.
        if (TerraAegrus.m_Managers != null)
        {
            TerraAegrus.m_Managers.m_TargetManager.DisableAllTargetting();
        }

    }

    /// <summary>
    /// Runs the loaded spell and, only if it reports success, charges the caster and applies the
    /// side effects. A false result, such as healing a dead character, costs nothing. ResetManager
    /// runs in both cases, so InitializeCastSpell must be called again before the next execution.
    /// </summary>
    public void ExecuteSpell()
    {

        // The binding flags are instance and non-public. So p_FunctionToExecute must name a
        // private instance method of this class that takes no parameters and returns bool, such as
        // DoFireBolt. Public or static methods like DoFireWallDamage are not found this way.
        System.Reflection.MethodInfo theMethod = System.Type.GetType( "MagicSpellManager" ).GetMethod( m_CurrentMagicSpell.p_FunctionToExecute, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.NonPublic );
        // Invoke passes null arguments to match the parameterless spell methods, and the boxed
        // result is unboxed to bool.
        bool did_spell_work = (bool)theMethod.Invoke(this, null);

        if (did_spell_work == true)
        {
            // Charges with isDryRun false, which changes magic points and may hurt or kill an
            // overdrawn caster. It reads m_Caster, so it must run before ResetManager.
            this.ExpendMagicPointsOnSpell(false, m_CurrentMagicSpell, m_Caster); //The actual casting of spell passed.

            TerraAegrus.soundController.PlaySound(m_CurrentMagicSpell.p_OnHitSoundFile);

            if (m_Caster.p_IsMonster == false)
            {
                // Must happen before ResetManager, because GetMagicSpellName returns an empty
                // string once the spell is cleared.
                AddToQuickList(GetMagicSpellName());
            }



            if (TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.COMBAT)
            {
                Combat.m_CharacterMovements += 3; //moved three times as much, as punishment.
                TerraAegrus.m_Combat.CheckIfCharactersMoveIsOver();
            }
            
        }

           
            ResetManager();
    }

    /// <summary>
    /// Charges or previews the magic point cost of a spell. Monsters are never charged and always
    /// get NoProblem. For players the cost is a random draw. In a dry run nothing changes and the
    /// result rates the hit point risk. A real cast subtracts the draw, turns any shortfall into
    /// triple hit point damage, and credits experience if the caster survives.
    /// </summary>
    public CastResults ExpendMagicPointsOnSpell(bool isDryRun, MagicSpell magicSpell, BaseCharacter caster)
    {
        // Random.Next(n) yields 0 to n-1, so the draw lies between p_Cost + 1 and p_Cost +
        // p_CostRandom. With p_Cost 5 and p_CostRandom 4, it is 6 to 9. A p_CostRandom of 0 or 1
        // gives exactly p_Cost + 1.
        int s_MagicPointsExpended = magicSpell.p_Cost + Utility.Rnd.Next(magicSpell.p_CostRandom) + 1;
        // Holds the smallest possible draw, p_Cost + 1 (6 in the example above), which is used for
        // the best case.
        int s_MagicCostMax = magicSpell.p_Cost + 1; //tough love
        // Holds the largest possible draw, p_Cost + p_CostRandom (9 in the example), which is used
        // for the worst case.
        int s_MagicCostMin = magicSpell.p_Cost + magicSpell.p_CostRandom;  

        if (caster.p_IsMonster == false)
        {
            // Equals the caster's magic points after the real charge below, computed before that
            // charge is applied.
            int casterMagicPointsAfterNormalCost = caster.p_CurrentMagicPoints - s_MagicPointsExpended;
            int casterMagicPointsAfterMin = caster.p_CurrentMagicPoints - s_MagicCostMin;
            int casterMagicPointsAfterMax = caster.p_CurrentMagicPoints - s_MagicCostMax;

            if (isDryRun)
            {

                // If there are enough magic points even for the largest draw, no overdraw is
                // possible.
                if (casterMagicPointsAfterMin >= 0)
                {
                    return CastResults.NoProblem;
                }
                else
                {

                    int casterHitPoints = caster.p_CurrentHitPoints;
                    // Each missing magic point costs three hit points, so a shortfall of -3
                    // becomes 9 damage. CastDamageInMin is the worst-case damage at the largest
                    // draw. CastDamageInMax is the best case at the smallest draw, and it is zero
                    // or negative when the smallest draw is affordable.
                    int CastDamageInMin = casterMagicPointsAfterMin * -3;    
                    int CastDamageInMax = casterMagicPointsAfterMax * -3;

                    // Trace with p_Cost 5, p_CostRandom 4, 6 magic points and 10 hit points: after
                    // the largest draw the caster has -3, after the smallest 0. The worst damage
                    // is 9, leaving 1 hit point, so this returns CanDamage.
                    if (casterMagicPointsAfterMax >= 0 && ((casterHitPoints - CastDamageInMin) > 0))
                    {
                        return CastResults.CanDamage;
                    }
                    else if (casterMagicPointsAfterMax < 0 && ((casterHitPoints - CastDamageInMax) > 0) && ((casterHitPoints - CastDamageInMin) > 0))
                    {
                        return CastResults.WillDamage;
                    }

                    // CanKill applies when the worst case drops hit points below zero while the
                    // best case leaves them above zero. This also catches an affordable smallest
                    // draw with a fatal worst case, such as 8 hit points in the trace above.
                    if ((casterHitPoints - CastDamageInMin) < 0 && ((casterHitPoints - CastDamageInMax) > 0))
                    {
                        return CastResults.CanKill;
                    }
                    else  if (casterMagicPointsAfterMax < 0 && ((casterHitPoints - CastDamageInMax) < 0))
                    {
                        return CastResults.WillKill;
                    }
                    else
                    {
                        Log.WriteToLog("***Error: Unknown what will happen when you cast this spell");
                        Log.WriteToLog("Spell Name: " + magicSpell.p_Name);
                        Log.WriteToLog("Spell Cost Random: " + magicSpell.p_CostRandom.ToString());
                        Log.WriteToLog("Spell Cost: " + magicSpell.p_Cost.ToString());
                        return CastResults.Unknown;
                    }
                }
            }
            else
            {
                //the real deal.
                caster.p_CurrentMagicPoints -= s_MagicPointsExpended;

                // A negative value here is the shortfall. Multiplied by 3 it stays negative, so
                // ModifyHitPoints removes hit points. Example: 6 magic points and a draw of 8
                // leave -2, which deals -6.
                if (casterMagicPointsAfterNormalCost < 0)
                {
                    int CombatTextDamageDepleatedMagicPoints = casterMagicPointsAfterNormalCost * 3;
                    
                    if (TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.COMBAT)
                    {
                        // The cast to Character holds because monsters never reach this branch.
                        Combat.PlayPCHitSoundEffect((Character)caster);
                        new TerraAegrus.DrawTextOnScreen(CombatTextDamageDepleatedMagicPoints.ToString(), caster.p_FightingPosition, 4, BaseCharacter.ATTACK.CATACLYSMIC);
                    }
                    caster.ModifyHitPoints(CombatTextDamageDepleatedMagicPoints);

                }

                // If the charge killed the caster, the death effects and a button refresh replace
                // the experience reward.
                if (caster.p_IsDead)
                {
                    if (TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.COMBAT)
                    {
                        // Places the explosion 32 pixels right and 32 pixels down from the
                        // caster's fighting position.
                        Point position = new Point(caster.p_FightingPosition.X + 32, caster.p_FightingPosition.Y + 32);

                        TerraAegrus.m_Managers.m_SpecialEffectManager.CreateSpecialEffect(position, TerraAegrus.STATE.COMBAT, ParticleEffect.PARTICLE_TYPE.MAGIC_EXPLOSION, null);
                    }                   
                    
                    TerraAegrus.soundController.PlaySound("SoundData\\Death\\" + caster.p_SoundDead);

                    Game.ta.ManageButtons();
                }
                else
                {
                    // Always true here, because the enclosing branch already excludes monsters.
                    if (caster.p_IsMonster == false)  //give experience only for non-monsters. Monsters should not earn experience for casting spells.
                    {
                        // Experience is twice the magic points drawn, including any overdrawn
                        // part, so a draw of 8 earns 16.
                        int experienceEarned = s_MagicPointsExpended * 2;
                        Log.WriteToLog(caster.p_Name + " has earned " + experienceEarned.ToString() + " from casting spell.");
                        ((Character)caster).p_Experience += experienceEarned;

                    }
                }
            }
        }
        // Reached by monsters and by every real player cast. Only dry runs return other values.
        return CastResults.NoProblem;
        
    }

    /// <summary>
    /// Turns a dry-run result into a warning line, prefixed with a newline so it can be appended to
    /// other text. NoProblem and Unknown both give an empty string.
    /// </summary>
    public static string ReturnPrettyStringFromCastResults(CastResults castResults)
    {
        string ending_double_quote = "";
        switch (castResults)
        {
            case CastResults.NoProblem:
                break;
            case CastResults.CanDamage:
                ending_double_quote = "\n" + "`There is a chance that this spell may hurt you.`";
                break;
            case CastResults.WillDamage:
                ending_double_quote = "\n" + "`Casting this spell will harm you, but not kill you.`";
                break;
            case CastResults.CanKill:
                ending_double_quote = "\n" + "`There is a chance that casting this spell will kill you!!!`";
                break;
            case CastResults.WillKill:
                ending_double_quote = "\n" + "`Casting this spell will definitely kill you!!!!!!!!!`";
                break;
        }
        
        return ending_double_quote;
    }

    /// <summary>
    /// Deals flame wall damage to one combatant: a Utility.randomRange(1, 40) roll, negated, scaled
    /// by the fire multiplier for monsters, and rounded. Because the method is static and has no
    /// caster, kills here do not go through CollectExperienceFromDeadTarget.
    /// </summary>
    public static void DoFireWallDamage(BaseCharacter target)
    {
        
        float dmgf = (Utility.randomRange(1, 40) * -1);

        if (target.p_IsMonster == true)
        {

            dmgf *= target.p_FireSpellDmgMultiplier; 
        }


        // Rounding away from zero keeps halves on the damaging side, so -7.5 becomes -8.
        int dmgi = (int)Math.Round(dmgf, 0, MidpointRounding.AwayFromZero);

        target.ModifyHitPoints(dmgi);

        if (target.p_IsDead == true)
        {
            TerraAegrus.soundController.PlaySound("SoundData\\Death\\" + target.p_SoundDead);
        }

        new TerraAegrus.DrawTextOnScreen(dmgi.ToString(), target.p_FightingPosition, 3, BaseCharacter.ATTACK.HIT);
    }

    #region Spells

    /// <summary>
    /// Damages the single BaseCharacter target by a weighted roll between 1 and five times the
    /// caster's spell power, scaled for monsters by their acid multiplier. It credits experience
    /// for a kill and always returns true, so the cost is always charged.
    /// </summary>
    private bool DoAcidBall()
    {
        

        BaseCharacter target = (BaseCharacter)m_Target;


        Log.WriteToLog("DoAcidDamage on: " + target.p_Name + ". Spell Power of caster: " + m_Caster.p_SpellPower.ToString());;
        float damagef = (WeightedRandomNumber.RandomNumWeighted(1, m_Caster.p_SpellPower * 5)  * -1);

        if (target.p_IsMonster == true)
            damagef *= target.p_AcidSpellDmgMultiplier;

        int damagei = (int)Math.Round(damagef, 0, MidpointRounding.AwayFromZero);

        target.ModifyHitPoints(damagei);

        if (target.p_IsDead == true)
        {
            TerraAegrus.soundController.PlaySound("SoundData\\Death\\" + target.p_SoundDead);
            this.CollectExperienceFromDeadTarget(target);
        }

        TerraAegrus.m_Combat.m_CombatTextManager.AddCombatText(m_Caster.p_Name + " casts Acid Ball on " + target.p_Name + ". Damage: " + damagei.ToString());

        // Shows the scaled float before rounding, while the combat log line above uses the rounded
        // integer.
        new TerraAegrus.DrawTextOnScreen(damagef.ToString(), target.p_FightingPosition, 3, BaseCharacter.ATTACK.HIT);
        Combat.m_ExplosionsArray.Add(new ParticleCloud(32, 128, TerraAegrus.elapsedTime, -1, target.p_FightingPosition));

        return true;
    }
    
    /// <summary>
    /// Heals a living party Character by a weighted roll between 1 and five times spell power. A
    /// dead target gets a warning and false, which makes ExecuteSpell skip the cost.
    /// </summary>
    private bool DoHeal()
    {
        BaseCharacter target = (BaseCharacter)m_Target;
        // The effect is drawn on the character's command icon at x 723 and y 110 plus 96 per
        // p_Identifier, so identifier 2 gives y 302. Because of the cast to Character, a target
        // that is not a Character throws.
        Point commandIconPosition = new Point(723, 110 + (96 * ((Character)target).p_Identifier));

         if (target.p_IsDead == true)
         {
             TerraAegrus.m_Managers.m_TargetManager.SetWarning(TargetManager.WARNING.CHAR_IS_DEAD);
             return false;
         }
         else
         { 
           Combat.m_ExplosionsArray.Add(new ParticleCloud(32, 256, TerraAegrus.elapsedTime, -1, commandIconPosition));
           int healValue = WeightedRandomNumber.RandomNumWeighted(1, m_Caster.p_SpellPower * 5);
           target.ModifyHitPoints(healValue);
            new TerraAegrus.DrawTextOnScreen("+" + healValue.ToString(),target.p_FightingPosition, 2, TerraAegrus.DrawTextOnScreen.TYPE.HEAL);
            return true;
         }
    }

    /// <summary>
    /// Rolls a separate heal for each living member of the global party and skips dead ones. It
    /// returns true even when nobody was healed.
    /// </summary>
    private bool DoPartyHeal()
    {
        Character[] partyMembers;
        partyMembers = PartyOfCharacters.g_CharacterParty.PartyMembers;

        int healValue;
        
        foreach (Character character in partyMembers)
        {
            if (character.p_IsDead == false)
            {
                healValue = WeightedRandomNumber.RandomNumWeighted(1, m_Caster.p_SpellPower * 5);
                character.ModifyHitPoints(healValue);
                new TerraAegrus.DrawTextOnScreen("+" + healValue.ToString(), character.p_FightingPosition, 2, TerraAegrus.DrawTextOnScreen.TYPE.HEAL);
                // The particle at the fighting position appears only in combat, while the command
                // icon effect below appears in any state.
                if (TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.COMBAT)
                {
                    Combat.m_ExplosionsArray.Add(new ParticleCloud(32, 256, TerraAegrus.elapsedTime, -1, character.p_FightingPosition));
                }
                Combat.m_ExplosionsArray.Add(new ParticleCloud(32, 256, TerraAegrus.elapsedTime, -1, new Point(723, 110 + (96 * character.p_Identifier))));
            }
        }
        return true;
    }

    /// <summary>
    /// Passes p_MaxHitPoints to ModifyHitPoints on a living party Character. A dead target gets a
    /// warning and false, so nothing is charged.
    /// </summary>
    private bool DoFullHeal()
    {
        BaseCharacter target = (BaseCharacter)m_Target;
        Point commandIconPosition = new Point(723, 110 + (96 * ((Character)target).p_Identifier));

        if (target.p_IsDead == true)
        {
            TerraAegrus.m_Managers.m_TargetManager.SetWarning(TargetManager.WARNING.CHAR_IS_DEAD);
            return false;
        }
        else
        {
            Combat.m_ExplosionsArray.Add(new ParticleCloud(32, 320, TerraAegrus.elapsedTime, -1, commandIconPosition));
            target.ModifyHitPoints(target.p_MaxHitPoints);
            new TerraAegrus.DrawTextOnScreen("Fully Healed!", target.p_FightingPosition, 2, TerraAegrus.DrawTextOnScreen.TYPE.HEAL);
            return true;
        }
    }

    /// <summary>
    /// Armorizes one Character for Utility.randomRange(2, 4) rounds. A weighted percentage between
    /// 1 and five times spell power is stored in p_ArmorizedAmount and shown with a percent sign.
    /// The ground effect spawns 32 pixels right and 64 pixels down from the fighting position.
    /// </summary>
    private bool DoArmorize()
    {
        Character target = (Character)m_Target;

        Point launch_landing_position = new Point(((BaseCharacter)m_Target).p_FightingPosition.X + 32, ((BaseCharacter)m_Target).p_FightingPosition.Y + 64);
        TerraAegrus.m_Managers.m_SpecialEffectManager.CreateSpecialEffect(launch_landing_position, TerraAegrus.STATE.COMBAT, ParticleEffect.PARTICLE_TYPE.GROUND_UP, target);
        Combat.m_ExplosionsArray.Add(new ParticleCloud(32, 640, TerraAegrus.elapsedTime, -1, ((BaseCharacter)m_Target).p_FightingPosition));
        int armorReductionPercentage = WeightedRandomNumber.RandomNumWeighted(1, m_Caster.p_SpellPower * 5);
        target.p_ArmorizedAmount = armorReductionPercentage;
        target.p_IsArmorized = true;
        target.p_NumofRoundsArmorized = Utility.randomRange(2, 4);
        Log.WriteToLog(m_Caster.p_Name + " casts DoArmorize on: " + target.p_Name + ". Armorize amount: " + armorReductionPercentage.ToString());
        new TerraAegrus.DrawTextOnScreen("+" + armorReductionPercentage.ToString() + "%", target.p_FightingPosition, 2, TerraAegrus.DrawTextOnScreen.TYPE.ARMOR);
        return true;
    }

    /// <summary>
    /// Applies the same armorizing as DoArmorize to every living party member, each with its own
    /// percentage and duration roll.
    /// </summary>
    private bool DoPartyArmorize()
    {
        Character[] partyMembers;
        partyMembers = PartyOfCharacters.g_CharacterParty.PartyMembers;
                
        foreach (Character character in partyMembers)
        {
            if (character.p_IsDead == false)
            {
                Point launch_landing_position = new Point(character.p_FightingPosition.X + 32, character.p_FightingPosition.Y + 64);
                TerraAegrus.m_Managers.m_SpecialEffectManager.CreateSpecialEffect(launch_landing_position, TerraAegrus.STATE.COMBAT, ParticleEffect.PARTICLE_TYPE.GROUND_UP, character);
                Combat.m_ExplosionsArray.Add(new ParticleCloud(32, 640, TerraAegrus.elapsedTime, -1, character.p_FightingPosition));

                int armorReductionPercentage = WeightedRandomNumber.RandomNumWeighted(1, m_Caster.p_SpellPower * 5);
                character.p_ArmorizedAmount = armorReductionPercentage;
                character.p_IsArmorized = true;
                character.p_NumofRoundsArmorized = Utility.randomRange(2, 4);
                Log.WriteToLog(m_Caster.p_Name + " casts DoArmorize on: " + character.p_Name + ". Armorize amount: " + armorReductionPercentage.ToString());
                new TerraAegrus.DrawTextOnScreen("+" + armorReductionPercentage.ToString() + "%", character.p_FightingPosition, 2, TerraAegrus.DrawTextOnScreen.TYPE.ARMOR);

            }
        }
        return true;
    }

    /// <summary>
    /// Blesses one Character through SetBless, passing the caster's spell power twice, a weighted
    /// roll up to thirteen times spell power, and a duration from Utility.randomRange(2, 4). The
    /// ground effect uses the same offset as DoArmorize.
    /// </summary>
    private bool DoBless()
    {
        Character target = (Character)m_Target;

        Point launch_landing_position = new Point(((BaseCharacter)m_Target).p_FightingPosition.X + 32, ((BaseCharacter)m_Target).p_FightingPosition.Y + 64);

        target.SetBless(m_Caster.p_SpellPower, m_Caster.p_SpellPower ,WeightedRandomNumber.RandomNumWeighted(1, m_Caster.p_SpellPower * 13), Utility.randomRange(2,4));
        Combat.m_ExplosionsArray.Add(new ParticleCloud(32, 448, TerraAegrus.elapsedTime, 1, target.p_FightingPosition));
        TerraAegrus.m_Managers.m_SpecialEffectManager.CreateSpecialEffect(launch_landing_position, TerraAegrus.STATE.COMBAT, ParticleEffect.PARTICLE_TYPE.GROUND_UP_BLESS, target);
        new TerraAegrus.DrawTextOnScreen("Lvl " + m_Caster.p_SpellPower.ToString() + " Bless", target.p_FightingPosition, 2, TerraAegrus.DrawTextOnScreen.TYPE.BLESS);

        return true;
    }

    /// <summary>
    /// Applies the same bless as DoBless to every living party member, each with separate rolls.
    /// </summary>
    private bool DoPartyBless()
    {
        Character[] partyMembers;
        partyMembers = PartyOfCharacters.g_CharacterParty.PartyMembers;        

        foreach (Character character in partyMembers)
        {
            if (character.p_IsDead == false)
            {

                character.SetBless(m_Caster.p_SpellPower, m_Caster.p_SpellPower, WeightedRandomNumber.RandomNumWeighted(1, m_Caster.p_SpellPower * 13), Utility.randomRange(2, 4));
                Point launch_landing_position = new Point(character.p_FightingPosition.X + 32, character.p_FightingPosition.Y + 64);
                Combat.m_ExplosionsArray.Add(new ParticleCloud(32, 448, TerraAegrus.elapsedTime, 1, character.p_FightingPosition));
                TerraAegrus.m_Managers.m_SpecialEffectManager.CreateSpecialEffect(launch_landing_position, TerraAegrus.STATE.COMBAT, ParticleEffect.PARTICLE_TYPE.GROUND_UP_BLESS, character);
                new TerraAegrus.DrawTextOnScreen("Lvl " + m_Caster.p_SpellPower.ToString() + " Bless", character.p_FightingPosition, 2, TerraAegrus.DrawTextOnScreen.TYPE.BLESS);
            }
        }

        return true;
    }
    
    /// <summary>
    /// Area spell centred on a Point target or a character's fighting position, and on (0, 0) for
    /// anything else. Three damage tiers are rolled once per cast and shared by every combatant in
    /// a tier: up to four, three and two times spell power. The else-if chain puts each combatant
    /// in at most one tier. Dead combatants are skipped, and monster damage is scaled by the fire
    /// multiplier.
    /// </summary>
    private bool DoFireBall()
    {

        int dmg_from_Fire_1 = WeightedRandomNumber.RandomNumWeighted(1, m_Caster.p_SpellPower * 4) * -1;
        int dmg_from_Fire_2 = WeightedRandomNumber.RandomNumWeighted(1, m_Caster.p_SpellPower * 3) * -1;
        int dmg_from_Fire_3 = WeightedRandomNumber.RandomNumWeighted(1, m_Caster.p_SpellPower * 2) * -1 ;

        
        

        

            Point target = new Point();

            if (m_Target is Point)
            {
                target = (Point)m_Target;
            }
            else if (m_Target is BaseCharacter)
            {
                target = ((BaseCharacter)m_Target).p_FightingPosition;
            }

            
            TerraAegrus.m_Combat.PopulateBloodSplats(target, 5000, Color.DarkGray, 100);
            
            // The explosion is drawn 32 pixels up and left of the target point.
            Combat.m_ExplosionsArray.Add(new ParticleCloud(64, 0, TerraAegrus.elapsedTime, 2, new Point(target.X - 32, target.Y - 32)));

            // Snaps the target down to the 32-pixel grid by integer division, then moves it two
            // tiles up and left. A target of (100, 70) becomes (32, 0).
            Point normalizedTarget = new Point( (target.X/32)*32 -64 , (target.Y/32)*32 -64);

            // The area is 192 by 192 pixels. In the example it spans x 32 to 224 and y 0 to 192.
            Rectangle fireBallRectangle = new Rectangle(normalizedTarget, new Size((32 * 3)*2, (32 * 3)*2));
        foreach (BaseCharacter combatant in Combat.g_AllCombatants)
        {
            // Tier one applies when the target point lies inside the combatant's 64-by-64 box,
            // edges included. Its damage is shown large as CATACLYSMIC.
            if ( (target.X >= combatant.p_FightingPosition.X && target.X <= (combatant.p_FightingPosition.X + 64)) && (target.Y >= combatant.p_FightingPosition.Y ) && (target.Y <= (combatant.p_FightingPosition.Y + 64) ) )
            {
                if (combatant.p_IsDead == false)
                {

                    float dmgf = dmg_from_Fire_1;

                    if (combatant.p_IsMonster == true)
                    {
                        dmgf *= combatant.p_FireSpellDmgMultiplier;
                    }

                    int dmgi = (int)Math.Round(dmgf, 0, MidpointRounding.AwayFromZero);
                    combatant.ModifyHitPoints(dmgi);
                    

                    if (combatant.p_IsDead == true)
                    {
                        // Blocks the calling thread for 100 milliseconds before each death sound
                        // in this loop.
                        System.Threading.Thread.Sleep(100);
                        TerraAegrus.soundController.PlaySound("SoundData\\Death\\" + combatant.p_SoundDead);
                        this.CollectExperienceFromDeadTarget(combatant);
                    }

                    // Shows the unscaled roll, so a monster's displayed number can differ from the
                    // damage actually applied.
                    new TerraAegrus.DrawTextOnScreen(dmg_from_Fire_1.ToString(), combatant.p_FightingPosition, 4, BaseCharacter.ATTACK.CATACLYSMIC);
                }

                

            }
            else if (fireBallRectangle.Contains(combatant.p_FightingPosition))
            {
                if (combatant.p_IsDead == false)
                {

                    float dmgf = dmg_from_Fire_2;

                    if (combatant.p_IsMonster == true)
                    {
                        dmgf *= combatant.p_FireSpellDmgMultiplier;
                    }

                    int dmgi = (int)Math.Round(dmgf, 0, MidpointRounding.AwayFromZero);

                    combatant.ModifyHitPoints(dmgi);

                    if (combatant.p_IsDead == true)
                    {
                        System.Threading.Thread.Sleep(100);
                        TerraAegrus.soundController.PlaySound("SoundData\\Death\\" + combatant.p_SoundDead);
                        this.CollectExperienceFromDeadTarget(combatant);
                    }

                    new TerraAegrus.DrawTextOnScreen(dmg_from_Fire_2.ToString(), combatant.p_FightingPosition, 3, BaseCharacter.ATTACK.HIT);
                }

                
            }
            else if (fireBallRectangle.IntersectsWith(new Rectangle(combatant.p_FightingPosition, new Size(32 * 2, 32 * 2))))
            {
                if (combatant.p_IsDead == false)
                {
                    float dmgf = dmg_from_Fire_3;

                    if (combatant.p_IsMonster == true)
                    {
                        dmgf *= combatant.p_FireSpellDmgMultiplier;
                    }

                    int dmgi = (int)Math.Round(dmgf, 0, MidpointRounding.AwayFromZero);
                    combatant.ModifyHitPoints(dmgi);

                    if (combatant.p_IsDead == true)
                    {
                        System.Threading.Thread.Sleep(100);
                        TerraAegrus.soundController.PlaySound("SoundData\\Death\\" + combatant.p_SoundDead);
                        this.CollectExperienceFromDeadTarget(combatant);
                    }

                    new TerraAegrus.DrawTextOnScreen(dmg_from_Fire_3.ToString(), combatant.p_FightingPosition, 3, BaseCharacter.ATTACK.HIT);
                }             


               
            }
            // Cleared for every combatant, whether hit or not.
            combatant.m_bIsTargetted = false;
        }

        
        TerraAegrus.m_Combat.m_CombatTextManager.AddCombatText(m_Caster.p_Name + " casts FireBall!");
        return true;
    }

    /// <summary>
    /// Same pattern as DoAcidBall but scaled by the fire multiplier. It shows the unrounded float
    /// on screen and the rounded value in the combat log.
    /// </summary>
    private bool DoFireBolt()
    {

        BaseCharacter target = (BaseCharacter)m_Target;
        

        float dmgf = (WeightedRandomNumber.RandomNumWeighted(1, m_Caster.p_SpellPower * 5) * -1);

        if (target.p_IsMonster == true)
            dmgf *= target.p_FireSpellDmgMultiplier; 

        int dmgi = (int)Math.Round(dmgf, 0, MidpointRounding.AwayFromZero);

        target.ModifyHitPoints(dmgi );

        if (target.p_IsDead == true)
        {
            TerraAegrus.soundController.PlaySound("SoundData\\Death\\" + target.p_SoundDead);
            this.CollectExperienceFromDeadTarget(target);
        }

        new TerraAegrus.DrawTextOnScreen(dmgf.ToString(), target.p_FightingPosition, 3, BaseCharacter.ATTACK.HIT);
        TerraAegrus.m_Combat.m_CombatTextManager.AddCombatText(m_Caster.p_Name + " casts Fire Bolt on " + target.p_Name + ". Damage: " + dmgi.ToString());
        Combat.m_ExplosionsArray.Add(new ParticleCloud(32, 192, TerraAegrus.elapsedTime, -1, target.p_FightingPosition));

        return true;
    }

    /// <summary>
    /// Builds a flame wall at the target, immediately applies DoFireWallDamage to every combatant
    /// whose fighting rectangle overlaps it, and then stores the wall in Combat.flameWallArray.
    /// </summary>
    private bool DoFlameWall()
    {
        Point target = new Point();
        if (m_Target is Point)
            target = (Point)m_Target;
        else if (m_Target is BaseCharacter)
            target = ((BaseCharacter)m_Target).p_FightingPosition;

        // Integer division drops the remainder, so 70 becomes 64.
        target.X = (target.X / 32) * 32; //get target to align on 32 pix boundary. 
        target.Y = (target.Y / 32) * 32; //ditto

        Combat.FlameWall newWall = new Combat.FlameWall(target);

        foreach (BaseCharacter combatant in Combat.g_AllCombatants)
        {
            if (newWall.m_FlameWallRect.IntersectsWith(combatant.p_FightingRectangle))
            {
               DoFireWallDamage(combatant);
            }
        }
        Combat.flameWallArray.Add(newWall);
        TerraAegrus.m_Combat.m_CombatTextManager.AddCombatText(m_Caster.p_Name + " casts Flame Wall!");

        return true;
    }

    /// <summary>
    /// Deals damage up to three times spell power, with no monster multiplier. A surviving target
    /// that is not already stunned becomes stunned.
    /// </summary>
    private bool DoStun()
    {
        BaseCharacter target = (BaseCharacter)m_Target;
        

        int dmgi = (WeightedRandomNumber.RandomNumWeighted(1, m_Caster.p_SpellPower * 3) * -1);
        target.ModifyHitPoints(dmgi);
        new TerraAegrus.DrawTextOnScreen(dmgi.ToString(), target.p_FightingPosition, 3, BaseCharacter.ATTACK.HIT);
        Combat.m_ExplosionsArray.Add(new ParticleCloud(32, 64, TerraAegrus.elapsedTime, 1, target.p_FightingPosition));
        if (target.p_IsDead == true)
        {
            TerraAegrus.soundController.PlaySound("SoundData\\Death\\" + target.p_SoundDead);
            this.CollectExperienceFromDeadTarget(target);
        }
        else
        {
            if (target.p_IsStunned == false)
            {
                Log.WriteToLog(target.p_Name + " is not stunned, so stunning this character and creating special effect.");
                target.p_IsStunned = true;
                // Random.Next(3) gives 0 to 2, so the stun lasts 1 to 3 rounds.
                target.p_NumofRoundsStunned = Utility.Rnd.Next(3) + 1;
                TerraAegrus.m_Managers.m_SpecialEffectManager.CreateSpecialEffect(new Point(target.p_FightingPosition.X + 32, target.p_FightingPosition.Y + 32), TerraAegrus.STATE.COMBAT, ParticleEffect.PARTICLE_TYPE.STUN, target);
            }
            else //no need for another effect onscreen...as stun can not be stacked.
            {
                Log.WriteToLog(target.p_Name + " is already stunned! Not creating special effect or re-stunning!");
            }
        }

        TerraAegrus.m_Combat.m_CombatTextManager.AddCombatText(m_Caster.p_Name + " casts Stun on " + target.p_Name + ". Damage: " + dmgi.ToString());

        return true;
    }

    /// <summary>
    /// Sets the party's far-sight steps to twice the caster's intelligence (intelligence 7 gives
    /// 14), then rebuilds the world-map drawing list.
    /// </summary>
    private bool DoFarSight()
    {
        PartyOfCharacters.g_CharacterParty.SetNumberOfFarSightSteps((((Character)m_Caster).p_Intelligence) * 2);
        Game.ta.PopulateObjectsToDrawOnWorldMap();


        return true;
    }

    /// <summary>
    /// Requires a Point target, so a BaseCharacter target throws on the cast. The field is snapped
    /// to the 32-pixel grid and given the current round plus 2 to 4, so round 5 yields 7 to 9.
    /// </summary>
    private bool DoForceField()
    {
        Point target = (Point)m_Target;
        
        target.X = (target.X / 32) * 32; //get target to align on 32 pix boundary. 
        target.Y = (target.Y/32) * 32; //ditto

        Combat.ForceField newWall = new Combat.ForceField(target, TerraAegrus.m_Combat.m_RoundNumber + (Utility.Rnd.Next(3) + 2));
        Combat.forceFieldArray.Add(newWall);
        TerraAegrus.m_Combat.m_CombatTextManager.AddCombatText(m_Caster.p_Name + " casts Force Field!");
        return true;
    }

    /// <summary>
    /// Works only on a dead party Character, bringing it back through RestoreAllLife. A living
    /// target gets a warning and false, so nothing is charged.
    /// </summary>
    private bool DoResurrect()
    {
        BaseCharacter target = (BaseCharacter)m_Target;

        Point commandIconPosition = new Point(723, 110 + (96 * ((Character)target).p_Identifier));

        if (target.p_IsDead == false)
        {
            TerraAegrus.m_Managers.m_TargetManager.SetWarning(TargetManager.WARNING.CHAR_IS_ALIVE);

            return false;
        }
        else
        {
            Combat.m_ExplosionsArray.Add(new ParticleCloud(32, 384, TerraAegrus.elapsedTime, -1, commandIconPosition));
            target.RestoreAllLife();
            return true;
        }
    }
    #endregion

    /// <summary>
    /// Awards p_ExperienceValueWorth only when the caster is a player and the target is a dead
    /// monster. The damage spells call it after each kill.
    /// </summary>
    private void CollectExperienceFromDeadTarget(BaseCharacter target)
    {
        if (m_Caster.p_IsMonster == false)
        {
            if (target.p_IsDead == true && target.p_IsMonster == true)
            {
                ((Character)m_Caster).p_Experience += target.p_ExperienceValueWorth;
                Log.WriteToLog(m_Caster.p_Name + " has earned " + target.p_ExperienceValueWorth.ToString() + " from killing enemy from spell.");
            }
        }
    }





        #endregion
}
