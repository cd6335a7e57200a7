using Tao.OpenGl;
using Rectangle = System.Drawing.Rectangle;
using System.Collections.Generic;
using System;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.Xml;





public class Character : BaseCharacter
{
    //Helper Variables that Can Be Serialized
    #region HelperVariables

    public System.Drawing.Point p_DeathPortrait
    {
        //Death Portraits are chosen from a random location and range, we want to remember it for other calls.
        //This is NEVER affected by armor, CDead is the only class who ever modifies this.
        get { return m_DeathPortrait; }
        set { m_DeathPortrait = value; }
    }
    public int p_DeathPortraitX
    {
        //Death Portraits are chosen from a random location and range, we want to remember it for other calls.
        //This is NEVER affected by armor, CDead is the only class who ever modifies this.
        get { return m_DeathPortrait.X; }
        set { m_DeathPortrait.X = value; }
    }
    public int p_DeathPortraitY
    {
        //Death Portraits are chosen from a random location and range, we want to remember it for other calls.
        //This is NEVER affected by armor, CDead is the only class who ever modifies this.
        get { return m_DeathPortrait.Y; }
        set { m_DeathPortrait.Y = value; }
    }
    public bool p_DoPlayLevelUpSound
    {
        get { return m_DoPlayLevelUpSound; }
        set { m_DoPlayLevelUpSound = value; }
    }
    public int p_CharacterPortraitLocationX
    {
        get { return m_CharacterPortraitLocation.X; }
        set { m_CharacterPortraitLocation.X = value; }
    }
    public int p_CharacterPortraitLocationY
    {
        get { return m_CharacterPortraitLocation.Y; }
        set { m_CharacterPortraitLocation.Y = value; }
    }
    public int p_Strength
    {
        get { return m_Strength; }
        set
        {
            m_Strength = value;
            UpdateAllModifiersAndUpperTraits();
        }
    }
    public int p_Dexterity
    {
        get { return m_Dexterity; }
        set
        {
            m_Dexterity = value;
            UpdateAllModifiersAndUpperTraits();
        }
    }
    public int p_Intelligence
    {
        get { return m_Intelligence; }
        set
        {
            //Keep the current magic points in step with the change of the maximum
            int oldMaxMagicPoints = p_MaxMagicPoints;
            m_Intelligence = value;
            UpdateAllModifiersAndUpperTraits();
            int newMaxMagicPoints = p_MaxMagicPoints;
            int difference = newMaxMagicPoints - oldMaxMagicPoints;
            ModifyMagicPoints(difference);
        }
    }
    public int p_Endurance
    {
        get { return m_Endurance; }
        set
        {
            //Keep the current hit points in step with the change of the maximum
            int oldMaxHitPoints = p_MaxHitPoints;
            m_Endurance = value;
            UpdateAllModifiersAndUpperTraits();
            int newMaxHitPoints = p_MaxHitPoints;
            int difference = newMaxHitPoints - oldMaxHitPoints;
            ModifyHitPoints(difference);
        }
    }
    public int p_Experience
    {
        get { return m_Experience; }
        set
        {
            //The dead earn no experience
            if (!p_IsDead)
            {
                m_Experience = value;
                UpdateAllModifiersAndUpperTraits();
            }
        }
    }
    public int p_LevelUpPoints
    {
        get { return m_LevelUpPoints; }
        set { m_LevelUpPoints = value; }
    }
    public int p_Encumberance
    {
        get { return m_Encumberance; }
        set { m_Encumberance = value; }
    }
    public int p_NumberOfFreeHands
    {
        get { return m_NumberOfFreeHands; }
        set
        {
            m_NumberOfFreeHands = value;
            // The value is stored even when it is out of range; the error is only logged.
            if (m_NumberOfFreeHands < 0 || m_NumberOfFreeHands > 2)
            {
                Log.WriteToLog("***Error: Invalid number of hands: " + m_NumberOfFreeHands.ToString());
            }
        }
    }
    public int p_AnimationType
    {
        get { return m_AnimationType; }
        set
        {
            m_AnimationType = value;
            // As with the hands count, a bad value is stored and logged. Only 0 and 1 are
            // expected, and the value is used as a 256-pixel column offset for the animation
            // frames.
            if (m_AnimationType < 0 || m_AnimationType > 1)
            {
                Log.WriteToLog("***Error: Invalid Animation Type: " + m_AnimationType.ToString());
            }
        }
    }
    public int p_Level
    {
        get { return m_Level; }
        set { m_Level = value; }
    }
    public int p_BaseExperiencePoints
    {
        get { return m_BaseExperiencePoints; }
        set { m_BaseExperiencePoints = value; }
    }
    public bool p_IsArmorized
    {
        get { return m_IsArmorized; }
        set { m_IsArmorized = value; }
    }
    public int p_NumofRoundsArmorized
    {
        get { return m_NumofRoundsArmorized; }
        set
        {
            m_NumofRoundsArmorized = value;
            //Once the rounds run out the armorize wears off
            if (!(m_NumofRoundsArmorized > 0))
            {
                m_NumofRoundsArmorized = 0;
                m_IsArmorized = false;
            }
            else
            {
                m_NumofRoundsArmorized = value;
            }
        }
    }
    public int p_ArmorizedAmount
    {
        get { return m_ArmorizedAmount; }
        set
        {
            if (value < 0)
            {
                Log.WriteToLog("***Error: Trying to set armorize less than zero!");
                value = 0;
            }
            m_ArmorizedAmount = value;
        }
    }
    public bool p_IsBlessed
    {
        get { return m_IsBlessed; }
        set { m_IsBlessed = value; }
    }
    public int p_BlessAttackBonus
    {
        get { return m_BlessAttackBonus; }
        set { m_BlessAttackBonus = value; }
    }
    public int p_BlessDamageMultiplier
    {
        get { return m_BlessDamageMultiplier; }
        set { m_BlessDamageMultiplier = value; }
    }
    public int p_BlessDefenseBonus
    {
        get { return m_BlessDefenseBonus; }
        set { m_BlessDefenseBonus = value; }
    }
    public int p_NumofRoundsBlessed
    {
        get { return m_NumofRoundsBlessed; }
        set
        {
            m_NumofRoundsBlessed = value;
            //Once the rounds run out the bless wears off
            if (!(m_NumofRoundsBlessed > 0))
            {
                m_NumofRoundsBlessed = 0;
                m_IsBlessed = false;
            }
            else
            {
                m_NumofRoundsBlessed = value;
            }
        }
    }
    public bool p_IsMale
    {
        get { return m_IsMale; }
        set { m_IsMale = value; }
    }
    public bool p_IsMainCharacter
    {
        get { return m_IsMainCharacter; }
        set { m_IsMainCharacter = value; }
    }
    public System.Drawing.Point p_StrImageLocation
    {
        get { return m_StrImageLocation; }
        set { m_StrImageLocation = value; }
    }
    public System.Drawing.Point p_DexImageLocation
    {
        get { return m_DexImageLocation; }
        set { m_DexImageLocation = value; }
    }
    public System.Drawing.Point p_IntImageLocation
    {
        get { return m_IntImageLocation; }
        set { m_IntImageLocation = value; }
    }
    public System.Drawing.Point p_EndImageLocation
    {
        get { return m_EndImageLocation; }
        set { m_EndImageLocation = value; }
    }

    #endregion

    #region StaticClassVariables
    public const int MAXINVENTORY = 11;

    public const int BASE_ATTACK = 1;
    public const int BASE_DEFENSE = 1;

    public const int BASE_HITPOINTS = 30;
    public const int BASE_HP_PER_LEVEL = 5;

    public const int BASE_MAGICPOINTS = 20;
    public const int BASE_MP_PER_LEVEL = 5;


    int m_Identifier;        //   0    1
    //  
    //   2    3
    //
    //
    //Holds hand point relative to actual player.
    //INCLUDES offsets already included!
    public List<Point> m_WeaponHandHotSpot;
    public List<Point> m_ShieldHandHotSpot;
    public List<float> m_HandAngle;
    int m_AnimationType;
    public static Point Player0CombatPos = new Point(160, 128);
	public static Point Player1CombatPos = new Point(352, 128);
	public static Point Player2CombatPos = new Point(192, 64);
	public static Point Player3CombatPos = new Point(320, 64);
    System.Drawing.Point m_CharacterPortraitLocation;
    System.Drawing.Point m_StrImageLocation;
    System.Drawing.Point m_DexImageLocation;
    System.Drawing.Point m_IntImageLocation;
    System.Drawing.Point m_EndImageLocation;

    //There are six selectable portraits, the first three are male the second are females.
    //Characters have unique Animations and Death Portraits.
    public static readonly List<System.Drawing.Point> m_PortraitLocs = new List<System.Drawing.Point>(new System.Drawing.Point[]{
            new System.Drawing.Point(864, 128), //Locs[0]
            new System.Drawing.Point(864, 0), //Locs[1]
            new System.Drawing.Point(864, 64), //Locs[2]
            new System.Drawing.Point(864, 192), //Locs[3]
            new System.Drawing.Point(864, 320), //Locs[4]
            new System.Drawing.Point(864, 256) });//Locs[5]



	public bool bFacingRight = false;
	public List<Point> m_PossilbAdjacentEnemyPoints = new List<Point>();
    #endregion

    //Course Variables
    int m_BaseExperiencePoints;
    int m_Level;
    int m_Strength;
    int m_Dexterity;			//How fast and nimble
    int m_Intelligence;			//how well cagent can remember/think
    int m_Endurance;			//How long can the cagent stay active before becoming tired
    int m_Experience;		//The experience Character has attained to increase level and types

    //Computed Character Variables based of Strength, Dex, Intel, Endur
    int m_Encumberance; //based on what he is carrying

    public Inventory m_CurrentInventory;
    public Armor m_ActiveHelmet;
    public Armor m_ActiveShield;
    int m_NumberOfFreeHands; //Weapons and Shields can Hold Two Hands (helmets are not hands). Every Character begins with 2, Hands count.

    int m_LevelUpPoints; //Upon each level gain, Characters can increase their trait/statistics by 1   
    bool m_IsMainCharacter = false;
    bool m_IsMale = true;
    //Strings for Trait Descriptions
    string m_DexEquivalence;
    int m_DexAttackBonus;
    int m_DexDefenseBonus;

    string m_StrEquivalence;

    string m_EndEquivalence;
    int m_EndBaseBonus;
    int m_EndBonusPerLevel;
    
    string m_IntelEquivalence;
    int m_IntelBonusPerLevel;

    //Bless and Armorize spell effects
    bool m_IsBlessed = false;
    int m_BlessDefenseBonus = 0;
    int m_BlessAttackBonus = 0;
    int m_BlessDamageMultiplier = 0;
    int m_NumofRoundsBlessed = 0;
    bool m_IsArmorized = false;
    int m_ArmorizedAmount = 0;
    int m_NumofRoundsArmorized = 0;
    bool m_DoPlayLevelUpSound = true;


    #region StaticTables
    Point m_DeathPortrait = new Point(320, 128);

    static int[] ExperienceTable = new int[] { 300, 600, 1200, 2400, 4800, 9600, 14400, 21600, 32400, 48600,
																72900, 91125, 113900, 142300, 180000 };

    static string[] StrEquivalenceTable = new string[] { "Pathetic", "Weakling", "Below Average", "Average", "Above Average", "Street Tough", "Knight",
                                                              "Body Builder", "Horse-like", "Bull-like", "Troll-like", "Ogre-like", "Titan", "Gorgon", "Demi-God" };

    static int[] StrDamageBonusTable = new int[] { -20, -15, -10, -5, 0, 0, 5, 10, 15, 20, 25, 30, 40, 50, 60 };
    static Point[] StrImageLocationTable = new Point[] { new Point(0, 0), new Point(0, 0), new Point(0, 0), new Point(0, 51), new Point(0, 102), new Point(0, 153), new Point(0, 204),
                                                new Point(0, 255), new Point(0, 306), new Point(0, 357), new Point(0, 408),new Point(0, 459), new Point(0, 510), new Point(0, 561),
                                                new Point(0, 612) };

    static string[] DexEquivalenceTable = new string[] { "Molasses", "Extremely Slow", "Very Slow", "Below Average", "Average", "Above Average", "Quick",
                                                              "Pretty Fast", "Speedy", "Nimble", "Adroit", "Skillfull", "Lightning Fast", "Blur", "Demi-God" };


    static int[] DexDefenseTable = new int[] { -5, -4, -3, -2, -1, 0, 0, 1, 1, 2, 2, 3, 3, 4, 5 };
    static int[] DexFightingSkillModifierTable = new int[] { -5, -4, -3, -2, -1, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
    static Point[] DexImageLocationTable = new Point[] { new Point(51, 0), new Point(51, 0), new Point(51, 0), new Point(51, 51), new Point(51, 102), new Point(51, 153), new Point(51, 204),
                                                new Point(51, 255), new Point(51, 306), new Point(51, 357), new Point(51, 408),new Point(51, 459), new Point(51, 510), new Point(51, 561),
                                                new Point(51, 612) };

    static string[] IntEquivalenceTable = new string[] { "Rock", "Moron", "Idiot", "Fool", "Below Average", "Average", "Above Average",
															  "Highly Intelligent", "Brainiac", "Geek","Nerd", "Genius", "Super Genius", "Master Mind", "Demi-God" };

    static int[] IntMagicPointModifierTable = new int[] { 0, 0, 0, 0, 0, 0, 0, 1, 2, 3, 4, 5, 6, 7, 8 };
    static Point[] IntelImageLocationTable = new Point[] { new Point(102, 0), new Point(102, 0), new Point(102, 0), new Point(102, 51), new Point(102, 102), new Point(102, 153), new Point(102, 204),
                                                new Point(102, 255), new Point(102, 306), new Point(102, 357), new Point(102, 408),new Point(102, 459), new Point(102, 510), new Point(102, 561),
                                                new Point(102, 612) };

    static string[] EndEquivalenceTable = new string[] { "Pathetic", "Sickly", "Complainer", "Lazy", "Below Average", "Average", "Above Average",
															  "Healthy", "Fit", "Vigorous", "Like-a-Machine", "Olympian", "Bull", "Gorgon", "Demi-God" };

    static int[] EndBaseHitPointsBonus = new int[] { -20, -15, -10, -5, 0, 5, 10, 15, 20, 25, 30, 35, 40, 45, 50 };
    static int[] EndHitPointBonusPerLevelTable = new int[] { 0, 0, 0, 0, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
    static Point[] EndImageLocationTable = new Point[] { new Point(153, 0), new Point(153, 0), new Point(153, 0), new Point(153, 51), new Point(153, 102), new Point(153, 153), new Point(153, 204),
                                                new Point(153, 255), new Point(153, 306), new Point(153, 357), new Point(153, 408),new Point(153, 459), new Point(153, 510), new Point(153, 561),
                                                new Point(153, 612) };

	static int[][] EndMovementChart = new int[][]{new int[] {6,5,4,3,2,1,1,1,1,1}, new int[] {6,5,4,3,2,1,1,1,1,1}, new int[] {6,5,4,3,2,1,1,1,1,1},
													new int[] {6,5,4,3,2,1,1,1,1,1}, new int[] {6,5,4,3,2,1,1,1,1,1}, new int[] {7,6,5,4,3,2,1,1,1,1},
													new int[] {8,7,6,5,4,3,2,1,1,1}, new int[] {8,7,7,6,5,4,3,2,1,1}, new int[] {9,8,8,7,6,5,4,3,2,1},
													new int[] {9,9,9,8,7,6,5,4,3,2}, new int[] {10,10,10,9,8,7,6,5,4,3}, new int[] {10,10,10,10,9,8,7,6,5,4},
													new int[] {MAXINVENTORY,MAXINVENTORY,MAXINVENTORY,MAXINVENTORY,10,9,8,7,6,5},
													new int[] {MAXINVENTORY,MAXINVENTORY,MAXINVENTORY,MAXINVENTORY,MAXINVENTORY,10,9,8,7,6},
													new int[] {12,12,12,12,12,MAXINVENTORY,10,9,8,7},
													};

    #endregion

    //===================================================
    //					Public Functions
    //===================================================

    #region CTORandComparer

    public Character()
    {
        m_CharacterPortraitLocation = m_PortraitLocs[0];
        m_LevelUpPoints = 5;
        m_Level = 1;
        //Some Images locations are hardcoded into default armor
        m_ActiveHelmet = new Armor();
        m_ActiveHelmet.p_IsHelmet = true;
        m_ActiveHelmet.p_ArmorImagePosX = 396;
        m_ActiveShield = new Armor();
        m_ActiveShield.p_IsShield = true;
        m_ActiveShield.p_ArmorImagePosX = 462;
        m_CurrentInventory = new Inventory();
        m_NumberOfFreeHands = 2;
        m_IsMainCharacter = false;
        m_WeaponHandHotSpot = new List<System.Drawing.Point>(5);
        m_ShieldHandHotSpot = new List<System.Drawing.Point>(5);
        m_HandAngle = new List<float>(5);
        m_AnimationType = 0;
    }
    #endregion

    #region UtilityAndMainMethods
    /// <summary>
    /// Changing the identifier also moves the combat start position. Only 0 to 3 have a position;
    /// any other value keeps the old one.
    /// </summary>
    public int p_Identifier
    {
        get { return m_Identifier; }
        set 
        { 
            m_Identifier = value;
            UpdateCombatStartLocation();
        }
    }
    /// <summary>
    /// Copies every stored stat directly, skipping the setters, so no recalculation or level-up
    /// check runs. The armor, inventory and hotspot lists are duplicated so the clone can change
    /// without touching this character.
    /// </summary>
    public Character CloneCharacter()
    {
        //			//Copy Variables in Character class, some of these are not really necessary since they are 'temporaries'.
        Character newCharacter = new Character();
        CloneAttributes(newCharacter);
        newCharacter.m_BaseExperiencePoints = m_BaseExperiencePoints;
        newCharacter.m_Strength = m_Strength;
        newCharacter.m_Dexterity = m_Dexterity;
        newCharacter.m_Intelligence = m_Intelligence;
        newCharacter.m_Endurance = m_Endurance;
        newCharacter.m_Level = m_Level;
        newCharacter.m_Experience = m_Experience;

        newCharacter.m_ActiveHelmet = m_ActiveHelmet.Clone();
        newCharacter.m_ActiveShield = m_ActiveShield.Clone();
        newCharacter.m_NumberOfFreeHands = m_NumberOfFreeHands;

        newCharacter.m_CurrentInventory = m_CurrentInventory.Clone();
        newCharacter.m_IsMainCharacter = m_IsMainCharacter;
        newCharacter.m_IsMale = m_IsMale;
        newCharacter.m_DeathPortrait = m_DeathPortrait;
        newCharacter.m_CharacterPortraitLocation = m_CharacterPortraitLocation;
        newCharacter.m_LevelUpPoints = m_LevelUpPoints;

        newCharacter.m_StrImageLocation = m_StrImageLocation;
        newCharacter.m_DexImageLocation = m_DexImageLocation;
        newCharacter.m_IntImageLocation = m_IntImageLocation;
        newCharacter.m_EndImageLocation = m_EndImageLocation;

        newCharacter.m_ShieldHandHotSpot = new List<System.Drawing.Point>(this.m_ShieldHandHotSpot);
        newCharacter.m_WeaponHandHotSpot = new List<System.Drawing.Point>(this.m_WeaponHandHotSpot);
        newCharacter.m_HandAngle = new List<float>(this.m_HandAngle);
        newCharacter.m_AnimationType = m_AnimationType;

        return newCharacter;
    }

    public string EquipActiveArmorFromInventory(Armor inArmor)
    {
        string strIfInitialized = "";
        if (inArmor.p_IsHelmet)
        {
            strIfInitialized = EquipActiveHelmetFromInventory(inArmor);
        }
        else if (inArmor.p_IsMainArmor)
        {
            strIfInitialized = EquipActiveMainArmorFromInventory(inArmor);
        }
        else if (inArmor.p_IsShield)
        {
            strIfInitialized = EquipActiveShieldFromInventory(inArmor);
        }
        else
        {
            Log.WriteToLog("***Error Equiping Armor: " + inArmor.p_ArmorName);
        }
        return strIfInitialized;
    }
    /// <summary>
    /// Used when restoring a save. It assumes every slot still holds its default "No Armor" and
    /// overwrites it without returning the old piece to the inventory.
    /// </summary>
    public void EquipActiveArmorFromLoadGame(Armor inArmor)
    {
        if (inArmor.p_ArmorName.Equals("No Armor"))
        {
            //dont do anything if there is no armor
            return;
        }
        else if (inArmor.p_IsHelmet)
        {
            if(!m_ActiveHelmet.p_ArmorName.Equals("No Armor"))
            {
                Log.WriteToLog("***Error: Error in EquipActiveArmorFromLoadGame!");
            }
            m_ActiveHelmet = inArmor;
        }
        else if (inArmor.p_IsMainArmor)
        {
            if (!m_ActiveArmor.p_ArmorName.Equals("No Armor"))
            {
                Log.WriteToLog("***Error: Error in EquipActiveArmorFromLoadGame!");
            }
            m_ActiveArmor = inArmor;
        }
        else if (inArmor.p_IsShield)
        {
            if (!m_ActiveShield.p_ArmorName.Equals("No Armor"))
            {
                Log.WriteToLog("***Error: Error in EquipActiveArmorFromLoadGame!");
            }
            // A loaded shield always takes a hand, but the weapon loaded alongside it does not
            // check for that hand.
            this.p_NumberOfFreeHands += (-1);
            m_ActiveShield = inArmor;
        }
        else
        {
            Log.WriteToLog("***Error Equiping Armor: " + inArmor.p_ArmorName);
        }
    }

    string EquipActiveMainArmorFromInventory(Armor inArmor)
    {
        
        
        // Rejects anything that is not main armor, although the log message says shield.
        if(!inArmor.p_IsMainArmor)
        {
            Log.WriteToLog("***Error: Equiping Shield that is not a Shield!");
            return "";
        }
        //Put X already equipped Armor back in the inventory only if it was not a default or null armor
        if(!m_ActiveArmor.p_ArmorName.Equals("No Armor"))
        {
            this.m_CurrentInventory.AddItemToInventory(m_ActiveArmor.p_ArmorName);
        }

        //All Items other than weapons are 'free' to equip. Shields just provide more free hands, helmets can be on without a hand.
        m_ActiveArmor = inArmor;
        // The new armor leaves the inventory by name, so a duplicate piece with the same name
        // stays behind.
        this.m_CurrentInventory.DropItemFromInventory(inArmor.p_ArmorName);

        UpdateAllModifiersAndUpperTraits();
        return "";
    }


    string EquipActiveHelmetFromInventory(Armor inHelmet)
    {

        if(!inHelmet.p_IsHelmet)
        {
            Log.WriteToLog("***Error: Equiping Helmet that is not a Helmet!");
            return "";
        }
        //Put X already equipped Armor back in the inventory only if it was not a default or null armor
        if (!m_ActiveHelmet.p_ArmorName.Equals("No Armor"))
        {
            this.m_CurrentInventory.AddItemToInventory(m_ActiveHelmet.p_ArmorName);
        }

        //All Items other than weapons are 'free' to equip. Shields just provide more free hands, Helmets are not armor and thus dont cost a hand to equpi.
        m_ActiveHelmet = inHelmet;
        this.m_CurrentInventory.DropItemFromInventory(inHelmet.p_ArmorName);

        UpdateAllModifiersAndUpperTraits();
        return "";
    }
    string EquipActiveShieldFromInventory(Armor inShield)
    {
        if(!inShield.p_IsShield)
        {
            Log.WriteToLog("***Error: Equiping Shield that is not a Shield!");
            return "";
        }
        //CASE: The Character does not have enough free hands to equip this shield
        if (this.p_NumberOfFreeHands == 0 && m_ActiveShield.p_ArmorName.Equals("No Armor"))
        {
            return "You do not have enough free hands to equip this shield!";
        }

        //Case: There is an already an active shield that isnt a dummy one.        
        if (!m_ActiveShield.p_ArmorName.Equals("No Armor"))
        {
            this.m_CurrentInventory.DropItemFromInventory(inShield.p_ArmorName);
            this.m_CurrentInventory.AddItemToInventory(m_ActiveShield.p_ArmorName);
            m_ActiveShield = inShield;
        }
        else if(m_ActiveShield.p_ArmorName.Equals("No Armor") && this.p_NumberOfFreeHands != 0)
        {
            p_NumberOfFreeHands += (-1);
            m_ActiveShield = inShield;
            this.m_CurrentInventory.DropItemFromInventory(inShield.p_ArmorName);
        }

        UpdateAllModifiersAndUpperTraits();
        return "";
    }


    public string EquipActiveWeaponFromInventory(Weapon inWeapon)
    {
        ///case noFreeHands: the weapon require two and the character only needs one
        ///Character has zero free hands because its using a 2x weapon
        if (this.p_NumberOfFreeHands == 0 && inWeapon.p_NumberOfHands == 2 && this.m_ActiveWeapon.p_NumberOfHands == 1)
        {
            return "You have no free hands to equip this weapon!";
        }


        ///case noFreeHands: the character has 1 free hand and is not using a 2x handed weapon
        if (this.p_NumberOfFreeHands == 1 && inWeapon.p_NumberOfHands == 2 && this.m_ActiveWeapon.p_NumberOfHands == 0) //
        {
            return "You have a free hand, but this weapon requires two free hands!";
        }

        //Player is already using a weapon so move it to the back of their inventory
        if (!m_ActiveWeapon.p_WeaponName.Equals("Hands"))
        {
            this.p_NumberOfFreeHands += m_ActiveWeapon.p_NumberOfHands;
            this.m_CurrentInventory.AddItemToInventory(m_ActiveWeapon.p_WeaponName);
        }


        this.p_NumberOfFreeHands -= inWeapon.p_NumberOfHands;
        m_ActiveWeapon = inWeapon;

        //Remove the weapon from your inventory and add the weapon back
        this.m_CurrentInventory.DropItemFromInventory(inWeapon.p_WeaponName);

        UpdateAllModifiersAndUpperTraits();
        return "";
    }

    public void EquipWeaponFromLoadGame(Weapon inWeapon)
    {
        ///case noFreeHands: the weapon require two and the character only needs one
        ///Character has zero free hands because its using a 2x weapon
        if (this.p_NumberOfFreeHands == 0 && inWeapon.p_NumberOfHands == 2 && this.m_ActiveWeapon.p_NumberOfHands == 1)
        {
            Log.WriteToLog("***Error: You have no free hands to equip this weapon!");
            return;
        }
        ///case noFreeHands: the character has 1 free hand and is not using a 2x handed weapon
        if (this.p_NumberOfFreeHands == 1 && inWeapon.p_NumberOfHands == 2 && this.m_ActiveWeapon.p_NumberOfHands == 0) //
        {
            Log.WriteToLog("***Error: You have a free hand, but this weapon requires two free hands!");
            return;
        }
        //Player is already using a weapon
        if (!m_ActiveWeapon.p_WeaponName.Equals("Hands"))
        {
            Log.WriteToLog("***Error: Load game is trying to equip 2 weapons!");
        }
        // Unlike the inventory path, the old weapon is neither returned nor credited back its
        // hands. A second load call therefore loses the first weapon.
        this.p_NumberOfFreeHands -= inWeapon.p_NumberOfHands;
        m_ActiveWeapon = inWeapon;
        UpdateAllModifiersAndUpperTraits();
    }

    /// <summary>
    /// The slot is emptied even when it was already empty, so "No Armor" is added to the inventory
    /// as an item.
    /// </summary>
    public void UnEquipActiveArmor()
    {
        m_CurrentInventory.AddItemToInventory(m_ActiveArmor.p_ArmorName);
        m_ActiveArmor = new Armor();
        UpdateAllModifiersAndUpperTraits();
    }
    public void UnEquipActiveHelmet()
    {
        m_CurrentInventory.AddItemToInventory(m_ActiveHelmet.p_ArmorName);
        m_ActiveHelmet = new Armor();
        //Some Images locations are hardcoded into default armor
        m_ActiveHelmet.p_IsHelmet = true;
        m_ActiveHelmet.p_ArmorImagePosX = 396;
        UpdateAllModifiersAndUpperTraits();
    }
    public void UnEquipActiveShield()
    {
        // Returning early here stops an empty shield slot from handing back a hand it never took.
        if (m_ActiveShield.p_ArmorName.Equals("No Armor"))
            return;

        m_CurrentInventory.AddItemToInventory(m_ActiveShield.p_ArmorName);
        p_NumberOfFreeHands += 1;
        m_ActiveShield = new Armor();
        //Some Images locations are hardcoded into default armor
        m_ActiveShield.p_IsShield = true;
        m_ActiveShield.p_ArmorImagePosX = 462;
        UpdateAllModifiersAndUpperTraits();
    }
    public void UnEquipActiveWeapon()
    {
        //if we have not weapon equipped, just return
        if (m_ActiveWeapon.p_WeaponName.Equals("Hands"))
            return;

        //put it in the backpack
        m_CurrentInventory.AddItemToInventory(m_ActiveWeapon.p_WeaponName);
        //and update the number of free hands appropraitely
        if (m_ActiveWeapon.p_NumberOfHands == 2)
        {
            p_NumberOfFreeHands += 2;
        }
        else
        {
            p_NumberOfFreeHands += 1;
        }


        // An empty weapon slot holds the "Hands" weapon, never null, so the name checks elsewhere
        // keep working.
        m_ActiveWeapon = Weapon.ReturnWeaponFromString("Hands"); //no weapon, is the same as hands.
        UpdateAllModifiersAndUpperTraits();
    }

    /// <summary>
    /// Levels up once for each threshold the experience has reached, refilling hit points and magic
    /// points each time. The level-up point goes to the pool, and the attributes do not change
    /// here.
    /// </summary>
    public void CheckForLevelUp()
    {
        if (m_Level > 15)
        {
            Log.WriteToLog("***Error: Level too high!");
            return;
        }
        //Note: Its Impossible to level up to level 16 or higher without cheatning.
        //while enough experience is earned, level up.
        while (m_Experience >= ExperienceTable[m_Level - 1])
        {
            m_LevelUpPoints++;
            m_Level++;
            // The maximums read here are still the ones from before this level was gained, because
            // they are recomputed only after CheckForLevelUp returns.
            this.p_CurrentHitPoints = this.p_MaxHitPoints;
            this.p_CurrentMagicPoints = this.p_MaxMagicPoints;
            if (m_DoPlayLevelUpSound)
            {
                TerraAegrus.soundController.PlaySound("SoundData\\LevelUp.wav");
                //Create some specialEffects to show inhis level up
                System.Drawing.Point loc = new System.Drawing.Point(755, 141 + 96 * m_Identifier);
                TerraAegrus.m_Managers.m_SpecialEffectManager.CreateSpecialEffect(loc,TerraAegrus.STATE.WORLDMAP, ParticleEffect.PARTICLE_TYPE.LEVEL_UP, this);
                //in combat add some more
                if (TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.COMBAT)
                {
                    loc = new System.Drawing.Point(p_FightingPosition.X + 32, p_FightingPosition.Y + 32);
                    TerraAegrus.m_Managers.m_SpecialEffectManager.CreateSpecialEffect(loc, TerraAegrus.STATE.COMBAT, ParticleEffect.PARTICLE_TYPE.LEVEL_UP, this);
                }
                TerraAegrus.m_Managers.m_BlinkButtonManager.BlinkButton("Stats" + m_Identifier.ToString(), 4.0f);
            }
            //Note that there are only 15 levels of experience, so CheckForLevelUp will never exceed levle 15.
            //Failure to include this 'if' will result in a imperfect index error.
            if (m_Level >= 15)
            {
                return;
            }
        }
    }
    public int GetNextExperiencePointLevel()
    {
        int NextLevelExperienceNeeded = 999999;
        // Up to level 15 this reads the table at m_Level - 1. Any higher level returns 999999.
        if (m_Level <= 15)
        {
            NextLevelExperienceNeeded = ExperienceTable[m_Level - 1];
        }
        return NextLevelExperienceNeeded;
    }


    /// <summary>
    /// Returns the encumbrance at which the next movement penalty starts. Example: encumbrance 320
    /// gives (320 / 150 + 1) * 150 = 450. From 1200 upward the result stays at 1350.
    /// </summary>
    public int GetNextEncumbrancePenalty()
    {
        int nextLevel;
        nextLevel = this.m_Encumberance / 150;	//min level is 1, level 9 is the highest
        nextLevel++;
        if (nextLevel >= 9)
            nextLevel = 9;
        return (nextLevel * 150);
    }


    //This Method sets up the primary functions
    //There is no need to set hands since its done through Weapons and shields.
    public void UpdateAllModifiersAndUpperTraits()
    {
        //Give player free level-ups?
        CheckForLevelUp();

        //Update all Traits DEX..endur
        m_DexEquivalence = DexEquivalenceTable[m_Dexterity];
        m_DexAttackBonus = DexFightingSkillModifierTable[m_Dexterity];
        m_DexDefenseBonus = DexDefenseTable[m_Dexterity];

        m_StrEquivalence = StrEquivalenceTable[m_Strength];
        this.p_StrDamageModifier = StrDamageBonusTable[m_Strength];

        m_EndEquivalence = EndEquivalenceTable[m_Endurance];
        m_EndBaseBonus = EndBaseHitPointsBonus[m_Endurance];
        m_EndBonusPerLevel = EndHitPointBonusPerLevelTable[m_Endurance];

        m_IntelEquivalence = IntEquivalenceTable[m_Intelligence];
        m_IntelBonusPerLevel = IntMagicPointModifierTable[m_Intelligence];
        // Spell power is negative for intelligence below 6. Example: intelligence 10 gives 4.
        this.p_SpellPower = m_Intelligence - 6;

        //Set Image Locations For Attribute Equivalence Tables
        this.m_StrImageLocation = StrImageLocationTable[m_Strength];
        this.m_DexImageLocation = DexImageLocationTable[m_Dexterity];
        this.m_IntImageLocation = IntelImageLocationTable[m_Intelligence];
        this.m_EndImageLocation = EndImageLocationTable[m_Endurance];

        p_NumOfMovements = CalculateNumOfMovements();
        // Hit points grow per level by the base plus the endurance bonus, then the flat endurance
        // bonus is added once. Example: level 3 with endurance 7 gives 30 + 3 * (5 + 3) + 15 = 69.
        this.p_MaxHitPoints = BASE_HITPOINTS + (this.m_Level * (BASE_HP_PER_LEVEL + this.m_EndBonusPerLevel)) + m_EndBaseBonus;

        // Characters whose intelligence is 6 or below get no per-level bonus, and then no magic
        // points at all, not even the base 20.
        if (this.m_IntelBonusPerLevel > 0)
        {
            // Example: level 2 with intelligence 9 gives 20 + 2 * (5 + 3) = 36.
            this.p_MaxMagicPoints = BASE_MAGICPOINTS + (this.m_Level * (BASE_MP_PER_LEVEL + this.m_IntelBonusPerLevel));
        }
        else
        {
            this.p_MaxMagicPoints = 0;
        }


        // Level adds one point of fighting skill for every two levels, rounded down. Example:
        // level 5 with dexterity 8 gives 1 + 2 + 2 = 5.
        this.p_FightingSkill = (BASE_ATTACK + m_DexAttackBonus + (this.p_Level / 2));

        // Defense adds all three armor slots, so each slot must hold an Armor object and never
        // null. An empty slot holds a default Armor.
        this.p_DefenseSkill = (BASE_DEFENSE + m_DexDefenseBonus + m_ActiveArmor.p_ArmorDefenseSkillModifier + m_ActiveHelmet.p_ArmorDefenseSkillModifier + m_ActiveShield.p_ArmorDefenseSkillModifier);
    }

    public void SetBless(int defenseBonus, int attackBonus, int damageMultiplier, int numOfRoundsBlessed)
    {
        this.m_IsBlessed = true;
        this.m_BlessAttackBonus = attackBonus;
        this.m_BlessDefenseBonus = defenseBonus;
        this.m_BlessDamageMultiplier = damageMultiplier;
        this.m_NumofRoundsBlessed = numOfRoundsBlessed;
    }
    public void ClearBless()
    {
        this.m_IsBlessed = false;
        this.m_BlessAttackBonus = 0;
        this.m_BlessDefenseBonus = 0;
        this.m_BlessDamageMultiplier = 0;
        this.m_NumofRoundsBlessed = 0;
    }

    public void SetSexAnimeAndSndBasedOnPortrait(Point portraitLoc)
    {
        //There are six points in the array m_PortraitLocs
        //(a) Loc1x = 864, Loc1y = 128		(b) Loc2x = 864, Loc2y = 0		(c) Loc3x = 864, Loc3y = 64	
        //	(d) Loc4x = 864, Loc4y = 192	(e) Loc5x = 864, Loc5y = 320	(f) Loc6x = 864, Loc6y = 256	
        //Based on which of these six the Character selects, the char has a unique set of animation frames and hotspots.
        if (p_IsMainCharacter)
        {
            // The stored portrait location decides the case, not the argument. The argument is
            // only printed if the lookup fails.
            int portraitIndex = m_PortraitLocs.IndexOf(new System.Drawing.Point(p_CharacterPortraitLocationX, p_CharacterPortraitLocationY));
            switch (portraitIndex)
            {
                case 0:
                    m_IsMale = true;
                    p_SoundDead = "MainMaleDeath.wav";
                    // Each portrait has its own 128-pixel row of frames. The animation type
                    // chooses a 256-pixel column within that row.
                    m_AnimationStartPoint = new Point(m_AnimationType * 256, 1824);
                    break;
                case 1:
                    m_IsMale = true;
                    p_SoundDead = "MainMaleDeath.wav";
                    m_AnimationStartPoint = new Point(m_AnimationType * 256, 1952);
                    break;
                case 2:
                    m_IsMale = true;
                    p_SoundDead = "MainMaleDeath.wav";
                    m_AnimationStartPoint = new Point(m_AnimationType * 256, 2080);
                    break;
                case 3:
                    m_IsMale = false;
                    p_SoundDead = "MainFemaleDeath.wav";
                    m_AnimationStartPoint = new Point(m_AnimationType * 256, 2240);
                    break;
                case 4:
                    m_IsMale = false;
                    p_SoundDead = "MainFemaleDeath.wav";
                    m_AnimationStartPoint = new Point(m_AnimationType * 256, 2368);
                    break;
                case 5:
                    m_IsMale = false;
                    p_SoundDead = "MainFemaleDeath.wav";
                    m_AnimationStartPoint = new Point(m_AnimationType * 256, 2496);
                    break;
                default:
                    Log.WriteToLog("***Error: Unknown Portrait Number: " + portraitLoc.ToString());
                    break;
            }

            if (m_IsMale)
            {
                // For male portraits, each portrait index shifts the hotspots down by 128 pixels,
                // matching the rows of the animation frames.
                this.m_WeaponHandHotSpot = new List<System.Drawing.Point>(new System.Drawing.Point[] { new System.Drawing.Point(21, 1860 + portraitIndex * 128), new System.Drawing.Point(85, 1861 + portraitIndex * 128), 
                                                                new System.Drawing.Point(21, 1796 + portraitIndex * 128), new System.Drawing.Point(80, 1779 + portraitIndex * 128), new System.Drawing.Point(139, 1781 + portraitIndex * 128) } );
                this.m_ShieldHandHotSpot = new List<System.Drawing.Point>(new System.Drawing.Point[] { new System.Drawing.Point(42, 1861 + portraitIndex * 128), new System.Drawing.Point(106, 1862 + portraitIndex * 128),
                                                                            new System.Drawing.Point(43, 1797 + portraitIndex * 128), new System.Drawing.Point(106, 1797 + portraitIndex * 128), new System.Drawing.Point(171, 1798 + portraitIndex * 128) } );
            }
            else
            {
                //adjustment based on the portraitlocation
                int selector = portraitIndex - 3;


                this.m_WeaponHandHotSpot = new List<System.Drawing.Point>(new System.Drawing.Point[] {   new System.Drawing.Point(20, 2276 + (selector) * 128),
										                                                                     new System.Drawing.Point(84, 2277+ (selector) * 128), 
                                                                                                             new System.Drawing.Point(20, 2212 + (selector) * 128),
										                                                                     new System.Drawing.Point(80, 2195 + (selector) * 128), 
                                                                                                             new System.Drawing.Point(138, 2197 + (selector) * 128) } );

                this.m_ShieldHandHotSpot = new List<System.Drawing.Point>(new System.Drawing.Point[] {      new System.Drawing.Point(41, 2277 + (selector) * 128), 
                                                                                                             new System.Drawing.Point(105, 2278 + (selector) * 128),
                                                                                                             new System.Drawing.Point(41, 2213 + (selector) * 128),
										                                                                     new System.Drawing.Point(105, 2213 + (selector) * 128),
                                                                                                             new System.Drawing.Point(169, 2214 + (selector) * 128)});
            }
        }
        else //this is here to just get the weapon hand hotspots for companions and set bools
        {
			m_AnimationStartPoint = new System.Drawing.Point(m_AnimationType * 256, m_AnimationStartPoint.Y);
			switch (this.p_Name)
			{
				case "Saskia":
				case "Alit":
					m_IsMale = false;
					break;
				default:
					m_IsMale = true;
					break;
			}
 
        }

        // The angles are appended, never replaced, so calling this twice leaves stale angles in
        // front. The weapon and shield lists must be the same length.
        for (int i=0; i < m_WeaponHandHotSpot.Count; ++i)
        {
            System.Drawing.Point weapon = m_WeaponHandHotSpot[i];
            System.Drawing.Point shield = m_ShieldHandHotSpot[i];

            // angle in radians
            float radians = (float)(Math.Atan2(weapon.Y - shield.Y, weapon.X - shield.X));

            // angle in degrees
            float degrees = (90 - ((float)(radians * 180 / Math.PI + 180)));

            m_HandAngle.Add(degrees);
        }
    }
    public void UpdateCombatStartLocation()
    {
        switch (m_Identifier)
        {
			case 0:
				p_FightingPosition = new Point(Player0CombatPos.X,Player0CombatPos.Y);
				break;
			case 1:
				p_FightingPosition = new Point(Player1CombatPos.X,Player1CombatPos.Y);
				break;
			case 2:
				p_FightingPosition = new Point(Player2CombatPos.X,Player2CombatPos.Y);
				break;
			case 3:
				p_FightingPosition = new Point(Player3CombatPos.X,Player3CombatPos.Y);
				break;
        }
    }


    //Number of Movements is strongly dependent on three variables, Encumbrance, Strength, & Endurance
    public int CalculateNumOfMovements()
    {
        UpdateEncumbrance();

        int NumOfMovements = 0;
        // Each 150 points of encumbrance costs one column of the movement chart. Example:
        // encumbrance 320 gives 320 / 150 = 2, so strength 6 moves EndMovementChart[6][2] = 6. The
        // chart has ten columns, so encumbrance must stay below 1500 or the lookup goes out of
        // range.
        int EncumbrancePenalty = m_Encumberance / 150;

        // The row is picked by strength, not endurance, despite the chart's name; strength must be
        // 0..14.
        NumOfMovements = EndMovementChart[m_Strength][EncumbrancePenalty];

        return NumOfMovements;
    }

    //Updates the total encumbance of the player
    public void UpdateEncumbrance()
    {
        int totalEncumb = 0;
        totalEncumb += this.m_ActiveArmor.p_Encumberance;
        totalEncumb += this.m_ActiveWeapon.p_Encumberance;
        totalEncumb += this.m_ActiveHelmet.p_Encumberance;
        totalEncumb += this.m_ActiveShield.p_Encumberance;
        p_Encumberance = totalEncumb;
    }

    public void SetRandomDeathPortrait()
    {
        switch (Utility.Rnd.Next(4))
        {
            case 0:
                this.m_DeathPortrait = new System.Drawing.Point(864, 384);
                break;
            case 1:
                this.m_DeathPortrait = new System.Drawing.Point(864, 448);
                break;
            case 2:
                this.m_DeathPortrait = new System.Drawing.Point(864, 512);
                break;
            case 3:
                this.m_DeathPortrait = new System.Drawing.Point(864, 576);
                break;
        }
    }
    public override int ReturnTotalArmorAbsorption()
    {
        return (m_ActiveArmor.p_ArmorAbsorptionPercentage + m_ActiveHelmet.p_ArmorAbsorptionPercentage + m_ActiveShield.p_ArmorAbsorptionPercentage);
    }


    public void MoveCharacterPosition(int upOrDown)
    {
        //get the position relative of the selected char in the battle
        int posOfSelectedChar = this.p_Identifier;
        // Moving past either end wraps around: up from 0 goes to 3, and down from 3 goes to 0.
        int posOfOtherChar = posOfSelectedChar + upOrDown;

        //Clamp to the range of the party array (INCLUDING ALIVE CHARS and DEAD Chars)
        if (posOfOtherChar < 0)
        {
            posOfOtherChar = 3;
        }
        else if (posOfOtherChar > 3)
        {
            posOfOtherChar = 0;
        }

        // The array is indexed by identifier, so the slots are read before the sort. Both
        // identifiers are swapped first so the sort finds no duplicates.
        PartyOfCharacters.g_CharacterParty.PartyMembers[posOfSelectedChar].p_Identifier = posOfOtherChar;
        PartyOfCharacters.g_CharacterParty.PartyMembers[posOfOtherChar].p_Identifier = posOfSelectedChar;
        

        //Resort the Party by its newly changed ID's
        Array.Sort(PartyOfCharacters.g_CharacterParty.PartyMembers, new SortByID());
        //Note: Character's can be moved past their companions (or when they are dead!), we have the privlage to do so ;)
    }


    /// <summary>
    /// Static lib that holds the all the companions
    /// </summary>
    public static void LoadIntoMemoryCompanionsXML()
    {
        //Clear out any old ones
        Globals.g_CompanionsXML.Clear();

        //Open up the Companions XML File
        XmlDocument compCharDataXML = new XmlDocument();
        Assembly assembly = Assembly.GetAssembly(typeof(TerraAegrus));
        Stream stream = assembly.GetManifestResourceStream("Data.Companions.xml");
        compCharDataXML.Load(stream);

        //Get all Companion nodes
        XmlNodeList mapNodes = compCharDataXML.GetElementsByTagName("Companion");


        //Create new Comp, create a temporary string[] to parse hot spots for shields and weapons
        foreach (XmlNode mapNode in mapNodes)
        {
                Character thisComp = new Character();
                thisComp.p_Name = mapNode["Name"].InnerText;
                thisComp.p_Description = mapNode["Description"].InnerText;
                // Each setter recalculates everything, so every attribute read from the XML must
                // already be within 0..14. Any attribute not yet set is still 0, which is valid
                // for the tables.
                thisComp.p_Strength = int.Parse(mapNode["Strength"].InnerText);
                thisComp.p_Dexterity = int.Parse(mapNode["Dexterity"].InnerText);
                thisComp.p_Intelligence = int.Parse(mapNode["Intelligence"].InnerText);
                thisComp.p_Endurance = int.Parse(mapNode["Endurance"].InnerText);
                //Draw Specific Data
                thisComp.p_CharacterPortraitLocationX = int.Parse(mapNode["xPort"].InnerText);
                thisComp.p_CharacterPortraitLocationY = int.Parse(mapNode["yPort"].InnerText);
                thisComp.m_AnimationStartPoint.X = int.Parse(mapNode["xAnimation"].InnerText);
                thisComp.m_AnimationStartPoint.Y = int.Parse(mapNode["yAnimation"].InnerText);
                thisComp.p_IsMale = bool.Parse (mapNode["IsMale"].InnerText);

    
                thisComp.p_SoundDead = mapNode["DeathSound"].InnerText;
                thisComp.p_LevelUpPoints = 0; //Companions never have free level ups, they are always set a specific level.


                // Each hotspot is written as "x,y". A missing element or a bad number throws and
                // stops loading the rest of the file.
                string[] tempComp = mapNode["WeaponHotSpot1"].InnerText.Split(",".ToCharArray());
                thisComp.m_WeaponHandHotSpot.Add(new System.Drawing.Point(int.Parse(tempComp[0]),int.Parse(tempComp[1])));
                tempComp = mapNode["WeaponHotSpot2"].InnerText.Split(",".ToCharArray());
                thisComp.m_WeaponHandHotSpot.Add(new System.Drawing.Point(int.Parse(tempComp[0]), int.Parse(tempComp[1])));
                tempComp = mapNode["WeaponHotSpot3"].InnerText.Split(",".ToCharArray());
                thisComp.m_WeaponHandHotSpot.Add(new System.Drawing.Point(int.Parse(tempComp[0]), int.Parse(tempComp[1])));
                tempComp = mapNode["WeaponHotSpot4"].InnerText.Split(",".ToCharArray());
                thisComp.m_WeaponHandHotSpot.Add(new System.Drawing.Point(int.Parse(tempComp[0]), int.Parse(tempComp[1])));
                tempComp = mapNode["WeaponHotSpot5"].InnerText.Split(",".ToCharArray());
                thisComp.m_WeaponHandHotSpot.Add(new System.Drawing.Point(int.Parse(tempComp[0]), int.Parse(tempComp[1])));


                tempComp = mapNode["ShieldHotSpot1"].InnerText.Split(",".ToCharArray());
                thisComp.m_ShieldHandHotSpot.Add(new System.Drawing.Point(int.Parse(tempComp[0]), int.Parse(tempComp[1])));
                tempComp = mapNode["ShieldHotSpot2"].InnerText.Split(",".ToCharArray());
                thisComp.m_ShieldHandHotSpot.Add(new System.Drawing.Point(int.Parse(tempComp[0]), int.Parse(tempComp[1])));
                tempComp = mapNode["ShieldHotSpot3"].InnerText.Split(",".ToCharArray());
                thisComp.m_ShieldHandHotSpot.Add(new System.Drawing.Point(int.Parse(tempComp[0]), int.Parse(tempComp[1])));
                tempComp = mapNode["ShieldHotSpot4"].InnerText.Split(",".ToCharArray());
                thisComp.m_ShieldHandHotSpot.Add(new System.Drawing.Point(int.Parse(tempComp[0]), int.Parse(tempComp[1])));
                tempComp = mapNode["ShieldHotSpot5"].InnerText.Split(",".ToCharArray());
                thisComp.m_ShieldHandHotSpot.Add(new System.Drawing.Point(int.Parse(tempComp[0]), int.Parse(tempComp[1])));

                //dont defer this step until we add companions in, it will make the testing process easier to do on this end.
                Globals.g_CompanionsXML.Add(thisComp);
            }
            // This pass runs after all companions are added, once the portraits and hotspots are
            // in place. Companions are not main characters, so their hotspots are kept and only
            // the angles and animation column are set.
            foreach (Character companion in Globals.g_CompanionsXML)
            {
                companion.SetSexAnimeAndSndBasedOnPortrait(new System.Drawing.Point(companion.p_CharacterPortraitLocationX, companion.p_CharacterPortraitLocationY));
            }
        }

	/// <summary>
	/// Counts only main armor and weapons; any other inventory lists are not counted.
	/// </summary>
	public int ReturnNumOfItemsInBackpack()
	{
		int numOfItems = 0;
		numOfItems += m_CurrentInventory.m_MainArmorInventory.Count;
		numOfItems += m_CurrentInventory.m_MainWeaponInventory.Count;

		return numOfItems;
	}
    #endregion

    /// <summary>
    /// Orders characters by ascending identifier, so the party array order matches the combat
    /// slots.
    /// </summary>
    public class SortByID : IComparer<Character>
    {
        int IComparer<Character>.Compare(Character x, Character y)
        {
            if (x.p_Identifier > y.p_Identifier)
                return 1;
            else if (x.p_Identifier < y.p_Identifier)
                return -1;
            else
                return 0;
        }
    }
}
