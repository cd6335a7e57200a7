using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Drawing;
using Tao.Sdl;

/**
 * BaseCharacter.cs: Contains all logic for monsters
 */
public class BaseCharacter 
{
    //
    //Unbelievable! Monsters inherit from BaseCharacter, but do not have ALL character attributes!
    //
    public bool m_bIsTargetted;

    public OverLap m_OverLap;

    public int m_Speed; 
    public MonsterParty.TYPE m_MonsterType;
    bool m_IsStunned;
    int m_NumofRoundsStunned;

    public Color m_BloodColor = Color.Red; //What color blood spurts out when this monster is hit

    public int m_CalculateSpeed = 0;

    public Point m_AnimationStartPoint; //Position where the sprite is located, within the grid
    private Point m_FightingPosition = new Point();
    private Rectangle m_FightingRectangle = new Rectangle(new Point(0,0),new Size(64,64));
    public int m_CurrentAnimationFrame = 0;

    private String m_SoundDead;
    private String m_Name;
    private String m_Description;
    private int m_ExperienceValueWorth; //How much is this monster worth if you beat it?
    private int m_FightingSkill; //Fighting Skill
    private int m_DefenseSkill; //Defense Skill
    private int m_StrDamageModifier; //The multiplier used for damage for a certain character
    private int m_SpellPower;  //similar to str damage modifier, but for spells

    private int m_CurrentHitPoints; //Current Hitpoints
    private int m_MaxHitPoints; //How much health at Max Health
    private int m_CurrentMagicPoints; //How much magic points they currently have
    private int m_MaxMagicPoints;  //How  much magic points they can have as total max
    private bool m_IsDead; //is this monster dead?
    private int m_NumOfMovements; //how many movements per combat round does this monster get?
    private bool m_IsMonster;
    private float m_FireSpellDmgMultiplier;
    private float m_AcidSpellDmgMultiplier;
    private AI m_AIType; //what AI does this monster have?
    private char? m_TargettingID = null; //The letter ID used for targetting by the player
    public enum AI { CLOSEST, STRONGEST, WEAKEST, MAGICAL, RANGED };
    public List<Missile.TYPE> m_MissileTypes = new List<Missile.TYPE>();

    //AI Variations for different AI types:
    public bool m_AIbRandomRanged4Melee; //Will randomly choose between using Melee weapon attack or Ranged weapon attack

    public Weapon m_ActiveWeapon; //the weapon this character has equiped
    public Armor m_ActiveArmor; //the type of armor this character is using

	//Constructor
	public BaseCharacter() 
	{
        m_OverLap = new OverLap();
        m_AnimationStartPoint = new Point();
        m_CurrentHitPoints = 0;
        m_CurrentMagicPoints = 0;
        m_DefenseSkill = 0;
        m_Description = "";
        m_ExperienceValueWorth = 0;
        m_FightingSkill = 0;
        m_IsDead = false;
        m_IsMonster = true;
        m_MaxHitPoints = 0;
        m_MaxMagicPoints = 0;
        m_Name = "No Name";
        m_NumOfMovements = 0;
        m_StrDamageModifier = 0;
        m_SpellPower = 0;
        m_ActiveWeapon = new Weapon();
        m_ActiveArmor = new Armor();
        m_ExperienceValueWorth = 0;
        m_SoundDead = "";
        m_AIType = AI.CLOSEST;
        m_IsStunned = false;
        m_NumofRoundsStunned = 0;
        m_MonsterType = MonsterParty.TYPE.KOBOLD;
        m_FireSpellDmgMultiplier = 1.0f;
        m_AcidSpellDmgMultiplier = 1.0f;
        m_TargettingID = null;
	}       // End Constructor                

    //Accessors to setup the CHARACTER's attriubtes:
    public string  p_Name
    {
        get { return m_Name; }
        set { m_Name = value; }
    }
    public string p_SoundDead
    {
        get { return m_SoundDead; }
        set { m_SoundDead = value; }
    }
    public string  p_Description
    {
        get { return m_Description; }
        set { m_Description = value; }
    }
    public int p_FightingSkill
    {
        get { return m_FightingSkill; }
        set { m_FightingSkill = value; }
    }
    public Point p_FightingPosition
    {
        get { return m_FightingPosition;  }
        set 
        { 
            m_FightingPosition = value;
            // The 64x64 fighting rectangle always follows the fighting position, so the two must
            // only be changed through this setter.
            m_FightingRectangle.Location = m_FightingPosition;
        }
    }
    public Rectangle p_FightingRectangle
    {
        get { return m_FightingRectangle; }
    }

    public int p_StrDamageModifier
    {
        get { return m_StrDamageModifier; }
        set { m_StrDamageModifier = value; }
    }
    public int p_SpellPower
    {
        get { return m_SpellPower; }
        set 
        { 
            // Negative spell power is stored as 0. The XML loader writes the field directly and
            // does not pass through this clamp.
            if (value < 0)
            {
                m_SpellPower = 0;
            }
            else
            {
                m_SpellPower = value;
            }
        }
    }
    public int p_DefenseSkill
    {
        get { return m_DefenseSkill; }
        set { m_DefenseSkill = value; }
    }

    public int p_CurrentHitPoints
    {
        get { return m_CurrentHitPoints; }
        set 
        {
            // Hit points never go below -15. The upper clamp to max is skipped while max is 0, so
            // hit points can be set before the maximum is known. With max 30: setting 40 stores
            // 30, setting -20 stores -15 and setting 12 stores 12.
            if (value < -15)
                m_CurrentHitPoints = -15;
            else
                m_CurrentHitPoints = value;
            // This second check reapplies the same -15 floor, so the earlier assignment only
            // matters when both conditions fail.
            if (value > m_MaxHitPoints && m_MaxHitPoints != 0)
            {
                m_CurrentHitPoints = m_MaxHitPoints;
            }
            else if (value >= -15)
            {
                m_CurrentHitPoints = value;
            }    
        }
    }
    public int p_MaxHitPoints
    {
        get { return m_MaxHitPoints; }
        set { m_MaxHitPoints = value; }
    }

    public int p_CurrentMagicPoints
    {
        get 
        {
            // Reading the value clamps and logs it if the field was ever written above the maximum
            // directly, for example by a clone or the loader.
            if (m_CurrentMagicPoints > m_MaxMagicPoints)
            {
                Log.WriteToLog("***Warning: Current Magic points > Max Magic Points!");
                m_CurrentMagicPoints = m_MaxMagicPoints;
            }
            return m_CurrentMagicPoints;  
        }
        set 
        {
            if (value < 0)
            {
                m_CurrentMagicPoints = 0;
            }
            else if (value > m_MaxMagicPoints)
            {
                m_CurrentMagicPoints = m_MaxMagicPoints;
            }
            else
            {
                m_CurrentMagicPoints = value;
            }
        }
    }
    public int p_MaxMagicPoints
    {
        get { return m_MaxMagicPoints; }
        set { m_MaxMagicPoints = value; }
    }
    public bool p_IsDead
    {
        get { return m_IsDead; }
        set { m_IsDead = value; }
    }
    public bool p_IsMonster
    {
        get { return m_IsMonster; }
        set { m_IsMonster = value; }
    }
    public float p_FireSpellDmgMultiplier
    {
        get { return m_FireSpellDmgMultiplier; }
        set { m_FireSpellDmgMultiplier = value; }
    }
    public float p_AcidSpellDmgMultiplier
    {
        get { return m_AcidSpellDmgMultiplier; }
        set { m_AcidSpellDmgMultiplier = value; }
    }
    public int p_NumOfMovements
    {
        get { return m_NumOfMovements; }
        set 
        {
            // Zero or negative movements are stored as 1, so every combatant gets at least one
            // move per round.
            if (value > 0)
            {
                m_NumOfMovements = value;
            }
            else
            {
                m_NumOfMovements = 1;
            }     
        }
    }
    //How much experience does the player need to gain if they defeat
    //the monster?
    public int p_ExperienceValueWorth
    {
        get { return m_ExperienceValueWorth; }
        set { m_ExperienceValueWorth = value; }
    }
    public AI p_AI_Type
    {
        get { return m_AIType; }
        set { m_AIType = value; }
    }
    public Char? p_TargettingID
    {
        get { return m_TargettingID; }
        set { m_TargettingID = value; }
    }
    public bool p_IsStunned
    {
        get { return m_IsStunned; }
        set { m_IsStunned = value; }    
    }
    public int p_NumofRoundsStunned
    {
        get { return m_NumofRoundsStunned; }
        set 
        {
            m_NumofRoundsStunned = value;
            // Setting the count to zero or below also ends the stun. Setting a positive count does
            // not set m_IsStunned; that flag is set separately.
            if (m_NumofRoundsStunned > 0)
            {
                m_NumofRoundsStunned = value;
            }
            else
            {
                m_NumofRoundsStunned = 0;
                m_IsStunned = false;
            }
        }
    }
    //The Clone() method sets the parameters of a character to be  identical to the current character
    //Used for the initiative area within combat, and copying monsters from one monster party to another.
    public BaseCharacter Clone()
    {      
        BaseCharacter baseCharacterClone = new BaseCharacter();
        CloneAttributes(baseCharacterClone);
        return baseCharacterClone;
    }

    //cloneAttributes: creates a clone of a character (or monster)
    //to not get mixed up and use the same reference to another,
    //so clone this baseCharacter to that one
    protected void CloneAttributes(BaseCharacter baseCharacterClone)
    {
        baseCharacterClone.m_SoundDead = m_SoundDead;
        baseCharacterClone.p_ExperienceValueWorth = m_ExperienceValueWorth;
        baseCharacterClone.m_AnimationStartPoint = m_AnimationStartPoint;
        baseCharacterClone.m_CurrentHitPoints = m_CurrentHitPoints;
        baseCharacterClone.m_CurrentMagicPoints = m_CurrentMagicPoints;
        baseCharacterClone.m_DefenseSkill = m_DefenseSkill;
        baseCharacterClone.m_Description = m_Description;
        baseCharacterClone.m_ExperienceValueWorth = m_ExperienceValueWorth;
        baseCharacterClone.m_FightingSkill = m_FightingSkill;
        baseCharacterClone.m_IsDead = m_IsDead;
        baseCharacterClone.m_IsMonster = m_IsMonster;
        baseCharacterClone.m_MaxHitPoints = m_MaxHitPoints;
        baseCharacterClone.m_MaxMagicPoints = m_MaxMagicPoints;
        baseCharacterClone.m_Name = m_Name;
        baseCharacterClone.m_NumOfMovements = m_NumOfMovements;
        baseCharacterClone.m_StrDamageModifier = m_StrDamageModifier;
        baseCharacterClone.m_SpellPower = m_SpellPower;
        baseCharacterClone.m_Speed = m_Speed;
        baseCharacterClone.m_AIType = m_AIType;
        baseCharacterClone.m_MissileTypes = m_MissileTypes;
        baseCharacterClone.m_BloodColor = m_BloodColor;
        baseCharacterClone.m_ActiveWeapon = m_ActiveWeapon;
        baseCharacterClone.m_ActiveArmor = m_ActiveArmor;
        baseCharacterClone.m_MonsterType = m_MonsterType;      
        baseCharacterClone.m_NumofRoundsStunned = m_NumofRoundsStunned;
        baseCharacterClone.m_IsStunned = m_IsStunned;
        baseCharacterClone.m_AcidSpellDmgMultiplier = m_AcidSpellDmgMultiplier;
        baseCharacterClone.m_FireSpellDmgMultiplier = m_FireSpellDmgMultiplier;
        baseCharacterClone.m_TargettingID = m_TargettingID;
    }

    //constants:
    //  ATTACK: what happened when this character tried to attack?
    public enum ATTACK { CATACLYSMIC, HIT, MISS}; 

    /**
     * isAttackSuccessful: checks to see if this character is able to hit 
     * the parameter character based on Character's FightingSkill and
     * the parameter character's DefensiveSkill.
     * 
     * @param: BaseCharacter: who this character is trying to hit
     * @ret: BaseCharacter.ATTACK: what happened? Hit, cataclysmic, or miss
     */
    public ATTACK IsAttackSuccessful(BaseCharacter targetEnemy)
    {
        int targetNumber;

        //This defines the bonus (or penalty if negative) from the target
        //enemy's defense skill to the character trying to hit it
        int defenseSkillBonus = 9;
        
        //to hit formula:
        targetNumber = (targetEnemy.m_DefenseSkill - m_FightingSkill) + defenseSkillBonus;

        // Next(20) returns 0 to 19, so this is a d20 roll from 1 to 20.
        int rand = Utility.Rnd.Next(20) + 1;

        //as in most fantasy games, you need to roll higher than you target number (TN)
        //to hit the target, and if you roll a 20 (the most on a d20 ) die,
        //you always hit.
        if ((rand >= targetNumber) || (rand == 20))
        {
            //calculate a cataclysmic hit if the character hit with a 20:
            int cataclysmicOpportunity = Utility.Rnd.Next(100) + 1;

            //Monsters beat you more if you are low level:
            int comparison = 0;
            if (p_IsMonster)
            {
                comparison = 2;
            }
            else
            {
                // Non-monsters must be Character instances or this cast throws. Their dexterity is
                // used directly as the percent chance.
                comparison = ((Character)this).p_Dexterity;
            }

            //A dexterous player can dodge cataclysmic (instant kill) attacks!:
            if (cataclysmicOpportunity <= comparison)  //2% chance
            {
                Log.WriteToLog("Rolled a 20 and target is Monster! CATACLYSMIC damage!");

                //player has hit but has not been able to dodge a cataclysmic attack
                return BaseCharacter.ATTACK.CATACLYSMIC;
            }
           
            Log.WriteToLog(p_Name 
                + " rolled a " 
                + rand.ToString() 
                + " and you hit " 
                + targetEnemy.p_Name 
                + ", but all you needed was " 
                + targetNumber.ToString() + " or higher.");

            return BaseCharacter.ATTACK.HIT;
            
        }   // End if target number is greater than player dice roll
        else    //YOU MISSED!
        {
            Log.WriteToLog(p_Name + " rolled a " 
                + rand.ToString() + ", but you need " + targetNumber.ToString() + " or higher to hit " + targetEnemy.p_Name
                + "(Attack: " + m_FightingSkill.ToString() + " Defense: " + targetEnemy.m_DefenseSkill.ToString() + ")");

            return BaseCharacter.ATTACK.MISS;
        } // End Hit checker? else
    }//End is attack success


    /**
     * ReturnDamageToInflict: Calculates the amount of damage this character(this weapon) is going to inflict 
     *     based on the damage, strength and possible modifier bonuses from blessing, armor, etc. the character has.
     *     
     * @param: possible cataclystic hit (BaseCharacter.ATTACK)
     * return: the amount of damage the weapon is going to perform (int)
     */
    public int ReturnDamageToInflict(bool isCataclysmic)
    {
        float damageCalc = 0;
        int plusOrMinus = Utility.plusMinusOne();
        int strBonus = 0;

        // Random.Next(n) returns 0 to n-1, so the bonus is 1 to the modifier. A modifier of 0
        // gives Next(0), which returns 0, so the bonus is 1; a negative modifier makes Next throw.
        strBonus = Utility.Rnd.Next(p_StrDamageModifier) + 1;
        // Base damage is the weapon damage plus or minus 1 to (PlusMinus + 1). For example, damage
        // 10 with PlusMinus 2 gives 7 to 9 or 11 to 13.
        damageCalc = m_ActiveWeapon.p_WeaponDamage
            + (plusOrMinus * (Utility.Rnd.Next(m_ActiveWeapon.p_WeaponDamagePlusMinus) + 1));
        // The strength bonus counts as a percent. A bonus of 20 turns 12 into 12 * 1.20 = 14.4.
        damageCalc *= (1f + (strBonus / 100f));               

        //calculate the percent increased damage by blessed, armor, helmet, shield percent attack bonuses (this is a player only feature)
        if (!p_IsMonster && !m_ActiveWeapon.p_Ranged)  //monsters and ranged do not get player percentages
        {
            float percentArmorBonus = 0;
            percentArmorBonus += ((Character)this).m_ActiveArmor.p_PercentAttackBonus;
            percentArmorBonus += ((Character)this).m_ActiveHelmet.p_PercentAttackBonus;
            percentArmorBonus += ((Character)this).m_ActiveShield.p_PercentAttackBonus;

            //This is code for debugging mostly. There should never be a <0 or >100 percent bonus
            if ((percentArmorBonus < 0) || (percentArmorBonus > 100))
            {
                Log.WriteToLog("***Error: percentArmorBonus is less than zero!");
            }
            else
            {
                // The summed armour, helmet and shield bonuses are a percent added on top. A total
                // of 10 turns 14.4 into 15.84. A total outside 0 to 100 is logged and ignored.
                damageCalc += damageCalc * (percentArmorBonus / 100);
            }
        }//End if this is a Character with percentAttack Bonuses

        if (!p_IsMonster)
        {
            //calculate the additional damage applied by blessing:
            if (((Character)this).p_IsBlessed)
            {
                // The blessing adds a weighted random percent between 1 and the character's bless
                // multiplier.
                float blessDamageBonus = WeightedRandomNumber.RandomNumWeighted(1, ((Character)this).p_BlessDamageMultiplier);
                damageCalc += damageCalc * (blessDamageBonus / 100);
            }
        }

        //calculate if this was a cataclysmic hit:
        if (isCataclysmic)
        {
           damageCalc *= 3;
        }

        // The cast truncates toward zero before negating, so 15.84 becomes -15. The result is
        // negative because RecieveBlow and ModifyHitPoints treat negative values as damage.
        return (int)damageCalc * -1;
    } //End Return Damage to Inflict

    /**
     * RecieveBlow: calculate the amount of damage received. If damage received 
     * is 0 or less then no damage dealt. Character can never gain hit points 
     * from an attack (which calculated as a positive number)
     * 
     * @return: the damage from the parameter after armor absorption of the character. 
     */
    public DamageReturned RecieveBlow(Damage damage)
    {
        bool isDead = false;
        // Incoming damage is expected to be negative, as produced by ReturnDamageToInflict.
        float calculatedDamage = damage.p_Damage;

        // This is rolled before the sign check, so a random absorption is drawn even when no
        // damage is applied.
        int armor_Absorption_percentage = ReturnTotalArmorAbsorption();

        //The branch here is so you either take monster or character armorized damage from attack.
        if (this.m_IsMonster == false)
        {
            //if player is armorized, decrease all damage by the percent(%) armorized
            if (((Character)(object)this).p_IsArmorized)
            {
                // The armorize reduction comes before armour absorption, so the two percentages
                // multiply. For example, -20 with 25% armorize gives -15, and 20% absorption then
                // gives -12.
                calculatedDamage = calculatedDamage * (100f - ((Character)(object)this).p_ArmorizedAmount) / 100f;
                Log.WriteToLog("Character is armorized. Orig Dmg:" + damage.p_Damage.ToString() + " : Armorize Amount: " + ((Character)(object)this).p_ArmorizedAmount.ToString() + ": New Damage: " + calculatedDamage.ToString());
            }
        }

        // Zero or positive damage changes no hit points. It is returned unchanged (after any
        // armorize scaling) and never reports death.
        if (calculatedDamage < 0)
        {
            //Take armor absorption into account
            float damageCalc = calculatedDamage * (100f - armor_Absorption_percentage) / 100f;
            // Rounding is away from zero, so -12.5 becomes -13 and -12.4 becomes -12.
            float reallyDamageCalc = (float)Math.Round(damageCalc, 0, MidpointRounding.AwayFromZero);
            if (float.IsNegativeInfinity(reallyDamageCalc))
            {
                reallyDamageCalc = calculatedDamage;
            }
            calculatedDamage = (float)reallyDamageCalc;
            Log.WriteToLog("Initial Damage on " + p_Name + ":" + calculatedDamage.ToString() + " : After Armor Absorbtion (" + armor_Absorption_percentage.ToString() + "%): " +  calculatedDamage.ToString());
            // The damage goes through ModifyHitPoints rather than p_CurrentHitPoints, so the -15
            // floor of the property does not apply here.
            isDead = ModifyHitPoints((int)calculatedDamage); //turns this character to dead either if negative hitpoints or has 0 hitpoints.
        } //End calculated damage
           
        return new DamageReturned(isDead, (int)calculatedDamage);

    }//End recieveblow

    public void RestoreAllLife()
    {
        p_IsDead = false;     
        m_CurrentHitPoints = m_MaxHitPoints;
    }

    /*
     * ReturnTotolArmorAbsorption: returns the percentage of damage that 
     * the player absorbed into without harming them!
     */
    public virtual int ReturnTotalArmorAbsorption()
    {
        int armor_Absorption_percentage = 0;

        // An absorption above 1 is rolled as a weighted random percent from 1 up to the armour's
        // value. A value of 1 or less is used as it stands.
        if (m_ActiveArmor.p_ArmorAbsorptionPercentage > 1)
        {
            armor_Absorption_percentage = WeightedRandomNumber.RandomNumWeighted(1, m_ActiveArmor.p_ArmorAbsorptionPercentage);
        }
        else
        {
            armor_Absorption_percentage = m_ActiveArmor.p_ArmorAbsorptionPercentage;
        }

        return armor_Absorption_percentage;

    } // End Return Total Armor Absorption

    /* ModifyHitPoints: called from within the object, but also externally.
     * Modifies the hitpoints of a character
     * @returns bool: if this character is dead, or not after the attack
     */
	public bool ModifyHitPoints(int   amountToModify)
	{
        // Healing is capped at the maximum. The field is written directly, so there is no -15
        // floor.
        if (m_CurrentHitPoints + amountToModify > m_MaxHitPoints)
        {
            m_CurrentHitPoints = m_MaxHitPoints;
        }
        else
        {
            m_CurrentHitPoints += amountToModify;
        }

        // Zero hit points counts as dead, not just negative ones.
        if (m_CurrentHitPoints <= 0)
		{
			m_IsDead = true;

            if (!m_IsMonster)
            {
                //Set Experience to just below next level and set a random "DYING" face.
                ((Character)this).p_Experience = ((Character)this).p_BaseExperiencePoints;
                ((Character)this).SetRandomDeathPortrait();
            }

            // Stun particle effects on a dying character are switched off so they do not stay on
            // the corpse.
            if (p_IsStunned)
            {
                //This character is dying, kill his/her particle effects as well:
                TerraAegrus.m_Managers.m_SpecialEffectManager.TurnOffSpecificSpecialEffectOnOwner(this, ParticleEffect.PARTICLE_TYPE.STUN);
            }

            // Outside combat the death is only flagged and not recorded in the dead-combatant
            // list.
            if (TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.COMBAT)
            {
                //this guy is dead, lets count him but keep him
                //in the Combat.g_MonsterList too (his/her corpse is still there!)
                Combat.g_AllDeadCombatants.Add(this);
            }
		}
        return m_IsDead;
	}  // end ModifyHitPoints

    /* ModifyMagicPoints: called from within the object, but also externally.
     * Modifies the magic points of a character
     * 
     * NOTE" if a character has more magic use than is current, it DOES damage the character hitpoints and uses up
     * there remaining magic points
     */
	public void ModifyMagicPoints(int   amountToModify)
	{
	    //first see if character has enough magic points for the spell they are casting.
        if (m_CurrentMagicPoints + amountToModify > m_MaxMagicPoints)
        {
            m_CurrentMagicPoints = m_MaxMagicPoints;
        }
        else
        {
            m_CurrentMagicPoints += amountToModify;
        }

        //This is a check if this character has been drained of all their magic points
        //and will then need to sacrifice hit points for it
		if (m_CurrentMagicPoints < 0)
		{			
            // The overdraft is paid from hit points and can kill. For example, with 3 magic points
            // and a cost of -5, magic drops to -2, hit points lose 2 and magic is set to 0.
            ModifyHitPoints(m_CurrentMagicPoints); //sacrificing hit points
            m_CurrentMagicPoints = 0;
		}
	}  // end ModifyMagicPoints

    //Load the monster data and populate the tempMonsterList dictionary
    public static int LoadIntoMemoryAllMonstersXML(ref Dictionary<String, BaseCharacter> tempMonsterList)
    {
        // The dictionary is emptied first, so a reload replaces the roster rather than merging
        // into it.
        tempMonsterList.Clear();

        XmlDocument xmlDoc = new XmlDocument();
        Assembly asm = Assembly.GetAssembly(typeof(TerraAegrus));
        // The resource name must match the embedded file exactly. If it is not found, the stream
        // is null and Load fails.
        Stream xmlWorldDataStream = asm.GetManifestResourceStream("Data.Monsters.xml");
        xmlDoc.Load(xmlWorldDataStream); //turns the Monsters.xml into an XmlDocument

        //loop through every 'Monster' in the file:
        XmlNodeList xmlMonsterList = xmlDoc.GetElementsByTagName("Monster");

        for (int monsterIndex = 0; monsterIndex < xmlMonsterList.Count; monsterIndex++)
        {
            //Create one monster out of every monster read in
            BaseCharacter monster = new BaseCharacter();

            //Gets all the child nodes of each monster
            XmlNodeList xmlMonsterAttributesList = xmlMonsterList[monsterIndex].ChildNodes;

            //loop through all attributes of the monster (this gets tiresome, so it may 
            // be worthwhile to refactor this out to a separate method 
            for (int attributeIndex = 0; attributeIndex < xmlMonsterAttributesList.Count; attributeIndex++)
            {
                String nodeName = xmlMonsterAttributesList[attributeIndex].Name;
                String nodeValue = xmlMonsterAttributesList[attributeIndex].InnerText;

                switch (nodeName)
                {
                    case "Name":
                        {
                            monster.p_Name = nodeValue;
                            break;
                        }

                    case "Description":
                        {
                            monster.p_Description = nodeValue;
                            break;
                        }

                    case "FightingSkill":
                        {
                            // int.Parse throws on empty or non-numeric text, which stops the whole
                            // load.
                            monster.p_FightingSkill = int.Parse(nodeValue);
                            break;
                        }

                    case "DefenseSkill":
                        {
                            monster.p_DefenseSkill = int.Parse(nodeValue);
                            break;
                        }

                    case "MaxHP":
                        {
                            monster.p_MaxHitPoints = int.Parse(nodeValue);
                            break;
                        }

                    case "Damage":
                        {
                            monster.m_ActiveWeapon.p_WeaponDamage = int.Parse(nodeValue);
                            break;
                        }

                    case "PlusMinus":
                        {
                            monster.m_ActiveWeapon.p_WeaponDamagePlusMinus =  int.Parse(nodeValue);
                            break;
                        }

                    case "Speed":
                        {
                            monster.m_Speed = int.Parse(nodeValue);
                            break;
                        }
                    case "NumberOfMovements":
                        {
                            monster.p_NumOfMovements = int.Parse(nodeValue);
                            break;
                        }

                    case "AI_TYPE":
                        {
                            // Enum names are matched case-insensitively, and an unknown name
                            // throws.
                            monster.m_AIType = (AI)Enum.Parse(typeof(AI), nodeValue, true);
                            break;
                        }

                    case "MissileType":
                        {
                            //Some monsters can have multiple missile types, and this asumes that
                            //the data format is comma-delimited in the xml
                            String delimiter = ",";
                            char[] split = delimiter.ToCharArray();
                            // Empty entries from doubled or trailing commas are skipped. For
                            // example, "A,,B," adds two types.
                            foreach (String s in nodeValue.Split(split))
                            {
                                if (!String.IsNullOrEmpty(s))
                                {
                                    monster.m_MissileTypes.Add((Missile.TYPE)Enum.Parse(typeof(Missile.TYPE), s, true));
                                }                               
                            }
                            break;
                        }

                    case "AnimationX":
                        {
                            monster.m_AnimationStartPoint.X = int.Parse(nodeValue);
                            break;
                        }

                    case "AnimationY":
                        {
                            monster.m_AnimationStartPoint.Y = int.Parse(nodeValue);                      
                            break;
                        }

                    case "Experience":
                        {
                            monster.p_ExperienceValueWorth = int.Parse(nodeValue);
                            break;
                        }

                    case "ArmorAbsorptionPercentage":
                        {
                            monster.m_ActiveArmor.p_ArmorAbsorptionPercentage = int.Parse(nodeValue);                            
                            break;
                        }

                    case "SoundDead":
                        {
                            monster.m_SoundDead = nodeValue;
                            break;
                        }

                    case "Type":
                        {
                            monster.m_MonsterType = (MonsterParty.TYPE)Enum.Parse(typeof(MonsterParty.TYPE), nodeValue, true);
                            break;
                        }

                    case "BloodColor":
                        {
                            switch (nodeValue)
                            {
                                case "Yellow":
                                    {
                                        monster.m_BloodColor = Color.Yellow;
                                        break;
                                    }
                                case "Red":
                                    {
                                        // Both "Red" and "BloodRed" map to Crimson. Unknown names
                                        // leave the default Color.Red.
                                        monster.m_BloodColor = Color.Crimson;
                                        break;
                                    }
                                case "Purple":
                                    {
                                        monster.m_BloodColor = Color.Purple;
                                        break;
                                    }
                                case "Green":
                                    {
                                        monster.m_BloodColor = Color.Green;
                                        break;
                                    }
                                case "WhitePink":
                                    {
                                        monster.m_BloodColor = Color.Pink;
                                        break;
                                    }
                                case "BloodRed":
                                    {
                                        monster.m_BloodColor = Color.Crimson;
                                        break;
                                    }
                                case "LightBlue":
                                    {
                                        monster.m_BloodColor = Color.LightBlue;
                                        break;
                                    }
                                case "Charcoal":
                                    {
                                        monster.m_BloodColor = Color.DarkGray;
                                        break;
                                    }
                                case "Brown":
                                    {
                                        monster.m_BloodColor = Color.Brown;
                                        break;
                                    }
                                case "Bone":
                                    {
                                        monster.m_BloodColor = Color.LightGray;
                                        break;
                                    }
                                default:
                                    {
                                        Log.WriteToLog("***Error: Unknown monster color: " + nodeValue);
                                        break;  //don't do anything for blood color!
                                    }
                            }      
                            break;
                        }

                    case "SpellLevel":
                        {
                            // The field is written directly, so a negative value is not clamped to
                            // 0 here.
                            monster.m_SpellPower = int.Parse(nodeValue);       
                            break;
                        }

                    case "FireSpellMultiplier":
                        {
                            // float.Parse uses the current culture, so the decimal separator in
                            // the data must match it.
                            monster.m_FireSpellDmgMultiplier = float.Parse(nodeValue);                            
                            break;
                        }

                    case "AcidSpellMultiplier":
                        {
                            monster.m_AcidSpellDmgMultiplier = float.Parse(nodeValue);
                            break;
                        }

                    case "WeaponHitSndFx":
                        {
                            // Only the hit sound is taken from the named weapon; damage comes from
                            // Damage and PlusMinus.
                            monster.m_ActiveWeapon.p_HitFx = Weapon.ReturnWeaponFromString(nodeValue).p_HitFx;
                            break;
                        }
                    default:
                        {
                            break; //do nothing.. there is an unused XML attribute found in the node list
                        }
                } //End switch node name
            }// End Nested For loop to loop through all attributes of the monster

            //Let's initialize these guys correctly:
            monster.p_CurrentHitPoints = monster.p_MaxHitPoints;

            //add the new monster to the (returned) list!:
            tempMonsterList.Add(monster.p_Name, monster);
        }// End For Loop - loop through every monster from file


        // The return value is always 0; results come back only through the dictionary.
        return 0;
    }//End Utility.LoadIntoMemoryAllMonstersXML


    //Sort algorithms:

    public class SortByMagical : IComparer<BaseCharacter>
    {
        #region IComparer<BaseCharacter> Members

        int IComparer<BaseCharacter>.Compare(BaseCharacter x, BaseCharacter y)
        {
            // Sorts in descending order of maximum magic points, so the most magical come first.
            if (x.m_MaxMagicPoints > y.m_MaxMagicPoints)
                return -1;
            else if (x.m_MaxMagicPoints < y.m_MaxMagicPoints)
                return +1;
            else
                return 0;
        }

        #endregion
    }

    public class SortByWeakest : IComparer<BaseCharacter>
    {
        #region IComparer<BaseCharacter> Members

        int IComparer<BaseCharacter>.Compare(BaseCharacter x, BaseCharacter y)
        {
            // Sorts in ascending order of current hit points, so the weakest come first.
            if (x.m_CurrentHitPoints > y.m_CurrentHitPoints)
                return +1;
            else if (x.m_CurrentHitPoints < y.m_CurrentHitPoints)
                return -1;
            else
                return 0;
        }

        #endregion
    }

    public class SortBySpeed : IComparer<BaseCharacter>
    {
        #region IComparer<BaseCharacter> Members

        int IComparer<BaseCharacter>.Compare(BaseCharacter x, BaseCharacter y)
        {
            // Sorts in ascending order of m_CalculateSpeed, so the lowest value comes first. That
            // field must be filled in before sorting.
            if (x.m_CalculateSpeed > y.m_CalculateSpeed)
                return +1;
            else if (x.m_CalculateSpeed < y.m_CalculateSpeed)
                return -1;
            else
                return 0;
        }

        #endregion
    }//End SortbySpeed class

    /// <summary>
    /// Tracks a short overlap animation: it lasts five combat-speed units and advances a frame
    /// every third of that time.
    /// </summary>
    public class OverLap
    {     
        private bool bIsOverLapped = false;
        private float startTime = 0;
        /// <summary>
        /// The duration is fixed when the object is built, so a later change to COMBAT_SPEED does
        /// not affect existing characters.
        /// </summary>
        private float duration = Combat.COMBAT_SPEED * 5;
        private float endTime = 0;

        private int pcOverLapFrame = 0;
        private float pcFrameChangeTime = 0;
        private float pcFrameChangeInterval = 0;

        public Point pOverlapLocation = new Point();

        public bool isOverLapped()
        {
            return bIsOverLapped;
        }

        public int getOverLapFrame()
        {
            return pcOverLapFrame;
        }

        public void startOverLap(Point overlapPoint)
        {
            startTime = Combat.m_ElapsedTime_CombatSpeed;
            endTime = startTime + duration;

            pcOverLapFrame = 0;
            // Three frame steps fit in the duration. For example, with a duration of 15 the frames
            // change at 5, 10 and 15 after the start.
            pcFrameChangeInterval = (duration / 3);
            pcFrameChangeTime = startTime + pcFrameChangeInterval;
            pOverlapLocation = overlapPoint;

            bIsOverLapped = true;
        }

        public void updateOverLapTime(float elapsedTime)
        {
            if (bIsOverLapped)
            {
                // startTime is used as the running clock from here on, so after starting it no
                // longer holds the start time.
                startTime += elapsedTime;
                // Ending and the last frame step can fall on the same update, so the frame count
                // can reach 3 on the final tick.
                if (startTime >= endTime)
                {
                    bIsOverLapped = false;
                }

                if (startTime >= pcFrameChangeTime)
                {
                    pcOverLapFrame++;
                    pcFrameChangeTime += pcFrameChangeInterval;
                }
            }
        }//End updateOverLapTime
    }//End Overlap class
}	// End BaseCharacter
