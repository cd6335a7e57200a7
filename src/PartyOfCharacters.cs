using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Drawing;
using System.Windows.Forms;

/**
 * Party of Characters class which can contain all 4 members of a character
 * party as well as some additional meta data.
 */
public class PartyOfCharacters
{    
    private const int X_START_POS = 349;
    private const int Y_START_POS = 22;
    private const int START_GOLD = 300;


    public enum DIRECTION
    {
        NORTH = 0,
        LEFT = 1,
        RIGHT = 2,
        SOUTH = 3,
        UNKNOWN = 4
    }

    /*
     * Indicates that party is riding a boat
     */
    private bool m_IsRidingboat = false;
    
    public List<Boat> BoatLocations;
    /// <summary>
    /// Indexes into BoatLocations of the two boats a saved game keeps.
    /// </summary>
    public enum ORIGINOFBOAT
    {
        BOAT1 = 0,
        BOAT2 = 1
    }
    public class Boat
    {
        public Point m_BoatLocation;
        public bool m_IsLarge;

        public Boat(Point boatLocation, bool isLarge)
        {
            m_BoatLocation = boatLocation;
            m_IsLarge = isLarge;
        }
    }

    /*
     * Sets whether game object should be in God Mode.
     */
    public bool p_IsGodModeEnabled
    {
        get { return m_IsGodModeEnabled; }
        set { m_IsGodModeEnabled = value; }
    }

    /*
     * Indicates that party is riding a boat
     */
    public bool p_IsRidingboat
    {
        get { return m_IsRidingboat; }
        set { m_IsRidingboat = value; }
    }    

    /*
     * Indicates whether monster parties are coming after you.
     */
    private bool m_AreMonsterPartiesChasingYou = false;
    public bool p_AreMonsterPartiesChasingYou
    {
        get { return m_AreMonsterPartiesChasingYou; }
        set { m_AreMonsterPartiesChasingYou = value; }
    }

    private bool m_IsGodModeEnabled = false;

    /// <summary>
    /// The party always holds exactly four Character objects. The constructor and
    /// ResetDefaultValues fill every slot, so the loops over members never see null.
    /// </summary>
    public Character[] PartyMembers = new Character[4];
    public Point m_PartyPosition;
    public Point m_PartyTownPosition;
    public static Globals.TERRAIN m_TerrainType;
    /// <summary>
    /// The starting direction is NORTH; the enum values 0 to 4 double as indices wherever
    /// directions are stored numerically.
    /// </summary>
    public DIRECTION DirectionFacting = DIRECTION.NORTH;
    int CharacterPartyFrame = 0;
    
    public bool m_bTalkDirection = false;    

    public bool m_bGaveFirstBridgeDialog = false;
    public bool m_bGaveFirstTimeDialog = false;
    public bool m_bGaveFirstMonsterPartyDialog = false;
    public bool m_bGaveFirstCombatDialog = false;

    public Dictionary<string, Quest> m_QuestsCompleted = new Dictionary<string,Quest>();
    public List<string> m_CurrentSpells = new List<string>();
    public List<MagicSpell> m_CombatQuickCastQueue = new List<MagicSpell>();
    private int m_PartyGold;
    private int m_iNumOfFreeResurrect = 0;
    public HotSpots m_HotSpots = new HotSpots();
    public WorldMapRegion m_WorldMapRegion;
    public static PartyOfCharacters g_CharacterParty = new PartyOfCharacters();

    /*
     * Sets/gets the party gold.
     */
    public int p_PartyGold
    {
        get { return m_PartyGold; }
        set
        {
            // Negative or zero amounts store 0, so spending more gold than the party has leaves 0
            // rather than a debt. The same clamp applies to the two properties below.
            if (value > 0)
            {
                m_PartyGold = value;
            }
            else
            {
                m_PartyGold = 0;
            }
        }
    }

    /*
     * Number of Free Resurrections. 
     */
    public Int32 p_iNumOfFreeResurrect
    {
        get { return m_iNumOfFreeResurrect; }
        set
        {
            if (value > 0)
            {
                m_iNumOfFreeResurrect = value;
            }
            else
            {
                m_iNumOfFreeResurrect = 0;
            }
        }
    }

    private bool m_IsFarSightEnabled = false;
    private Int32 m_NumOfStepsWithFarSightEnabled = 0;
    int m_AfterCombatModifier;
    public int p_AfterCombatModifier
    {
        get { return m_AfterCombatModifier; }
        set
        {
            if (value > 0)
            {
                m_AfterCombatModifier = value;
            }
            else
            {
                m_AfterCombatModifier = 0;
            }
        }
    }

    /*
     * Public constructor.
     */
    public PartyOfCharacters()
    {
        m_PartyPosition = new Point();
        m_PartyPosition.X = X_START_POS;
        m_PartyPosition.Y = Y_START_POS;
        // Gold is set on the field directly, bypassing the clamping setter.
        m_PartyGold = START_GOLD;

        PartyMembers[0] = new Character();
        PartyMembers[1] = new Character();
        PartyMembers[2] = new Character();
        PartyMembers[3] = new Character();
        
        m_CombatQuickCastQueue = new List<MagicSpell>();
        m_iNumOfFreeResurrect = 3;

        // Initialized to false as the monster parties haven't been loaded at this point of time.
        // When the monster parties are loaded they check whether party information has been
        // loaded and if so, set this member variable to true.
        m_AreMonsterPartiesChasingYou = false;
        m_IsRidingboat = false;

        // Initalize Boat Data        
        BoatLocations = new List<Boat> { 
            new Boat(new Point(343, 126), true),
            new Boat(new Point(291, 201), true),
            new Boat(new Point(45, 162), false)
        };


        // The region is built from the start position, so the position must be set first.
        m_WorldMapRegion = WorldMapRegion.CreateWorldMapRegion(m_PartyPosition);
    }

    /*
     * Indicates whether Far Sight is enabled.
     */
    public bool IsFarSightEnabled()
    {
        return m_IsFarSightEnabled;
    }

    /*
     * Decrements the far sight command steps by one
     */
    public void DecrementFarSightCounterUponStep()
    {
        if (this.IsFarSightEnabled())
        {
            m_NumOfStepsWithFarSightEnabled--;
            // The count is clamped at 0 and Far Sight switches off on the step that reaches it.
            if (m_NumOfStepsWithFarSightEnabled <= 0)
            {
                m_NumOfStepsWithFarSightEnabled = 0;
                m_IsFarSightEnabled = false;
            }
        }
    }

    /*
     * Sets the number of Far Sight steps.
     */
    public void SetNumberOfFarSightSteps(int numOfSteps)
    {
        if (numOfSteps > 0)
        {
            // Steps add to any remaining count rather than replacing it, e.g. 3 left plus 10 gives
            // 13. Zero or a negative value cancels Far Sight outright.
            m_NumOfStepsWithFarSightEnabled = m_NumOfStepsWithFarSightEnabled + numOfSteps;
            m_IsFarSightEnabled = true;
        }
        else
        {
            m_NumOfStepsWithFarSightEnabled = 0;
            m_IsFarSightEnabled = false;
        }
    }

    /*
     * Gets the number of far sight steps remaining.
     */
    public int GetNumberOfFarSightSteps()
    {
        return m_NumOfStepsWithFarSightEnabled;
    }

    /*
     * Iterates through all party members and determines if they should level up.
     */
    public void CheckForLevelUpForAllMembers()
    {
        foreach (Character character in this.PartyMembers)
        {
            character.CheckForLevelUp();
        }
        Game.ta.ManageButtons();
    }

    /* 
     *  To Decouple dependability on Monster Party from character we should
     *  provide a method in which everyone gets experience, which should keep 
     *  in phlosophy: "Even dead men get Experience!"
     */
    public void GiveExpericneToEveryone(int experienceToGive)
    {
        // Dead members are skipped, so only living characters gain experience despite the method
        // name.
        Log.WriteToLog("Everyone alive gets: " + experienceToGive.ToString() + " experience!");
        foreach (Character character in PartyMembers)
        {
            if (!character.p_IsDead)
            {
                character.p_Experience = character.p_Experience + experienceToGive;
            }
        }
        // Level-ups are checked on the shared static party, not on this instance, so calling this
        // on any other PartyOfCharacters adds experience here but levels up the global party.
        PartyOfCharacters.g_CharacterParty.CheckForLevelUpForAllMembers();
    }

    /*
     * Resets the party of characters back to the default constructor
     * values. This will do several things, for instance initialize party position
     * back to the first town, set everyone back to level one, etc.
     */
    public void ResetDefaultValues()
    {
        // Unlike the constructor, this leaves free resurrections, boats, quests, flags and the
        // world map region as they are.
        m_PartyPosition = new Point();
        m_PartyPosition.X = X_START_POS;
        m_PartyPosition.Y = Y_START_POS;
        m_PartyGold = START_GOLD;
        m_CombatQuickCastQueue = new List<MagicSpell>();
        PartyMembers[0] = new Character();
        PartyMembers[1] = new Character();
        PartyMembers[2] = new Character();
        PartyMembers[3] = new Character();
    }

    /*
     * Incremetns the party frame on the world map.
     */
    public void IncrementPartyFrame()
    {
        CharacterPartyFrame++;
        // Cycles through frames 0, 1, 2 and back to 0.
        if (CharacterPartyFrame > 2)
        {
            CharacterPartyFrame = 0;
        }
    }

    /*
     * Gets the party frame.
     */
    public int GetPartyFrame()
    {
        return CharacterPartyFrame;
    }

    /*
     * Returns the sum of all levels of characters in the party. 
    */
    public int ReturnAllLevels()
    {
        int LevelCount = 0;

        foreach (Character character in PartyMembers)
        {
            LevelCount = LevelCount + character.p_Level;
        }
        return LevelCount;
    }

    /*
     * Returns whether the given quest has been completed by the party. 
     * testOnly - for testing only, won't throw error if quest doesn't exist.
    */
    public bool IsQuestAccomplished(string questName, bool testOnly)
    {
        if (!testOnly)
        {
            if (!Quest.g_MasterQuestList.ContainsKey(questName))
            {
                Log.WriteToLog("***Error: Unknown quest in IsQuestAccomplished: " + questName);
            }
        }

        // Both overloads read the shared static party rather than this instance. An unknown quest
        // is only logged; it still returns false rather than throwing.
        if (!g_CharacterParty.m_QuestsCompleted.ContainsKey(questName))
        {
            return false;
        }

        if (g_CharacterParty.m_QuestsCompleted[questName].p_State == Quest.STATE.DONE)
        {
            return true;
        }

        return false;
    }

    public bool IsQuestAccomplished(string questName)
    {
        bool bQuestFlag = IsQuestAccomplished(questName, false);
        return bQuestFlag;
    }

    /*
     * Adds a quest to the party of characters list of quests to do.
    */
    public void AddQuestToDo(string questName)
    {
        // A quest already present in any state is never re-added or reset, which keeps
        // Dictionary.Add from throwing on a duplicate key.
        if (!g_CharacterParty.m_QuestsCompleted.ContainsKey(questName))
        {
            Quest newQuest = Quest.ReturnQuestFromString(questName);
            newQuest.p_State = Quest.STATE.TODO;
            g_CharacterParty.m_QuestsCompleted.Add(newQuest.p_Name, newQuest);
            TerraAegrus.m_Managers.m_BlinkButtonManager.BlinkButton("Journal");
        }
        else
        {
            if (g_CharacterParty.m_QuestsCompleted[questName].p_State == Quest.STATE.TODO ||
                g_CharacterParty.m_QuestsCompleted[questName].p_State == Quest.STATE.DONE)
            {
                Log.WriteToLog("***Info: You already have this quest marked as ToDo or Done:" + questName);
            }
            else if (g_CharacterParty.m_QuestsCompleted[questName].p_State == Quest.STATE.NONE)
            {
                Log.WriteToLog("***Error: You have a quest in your list that is marked as None: " + questName);
            }
        }
    }

    /*
     * Give the party of characters an item. The item gets placed in the first
     * available spot in any person's inventory sheet.
    */
    public bool GiveItemToParty(string sItemName)
    {
        bool bGaveItemToCharacter = false;

        foreach (Character character in PartyMembers)
        {
            // A character takes the item only while holding fewer than 11 backpack items. Members
            // are tried in party order and only the first with room gets it. Returns false when
            // all four are full.
            if (character.ReturnNumOfItemsInBackpack() < 11)
            {
                bGaveItemToCharacter = true;
                character.m_CurrentInventory.AddItemToInventory(sItemName);
                break;
            }
        }
        return bGaveItemToCharacter;
    }
}
