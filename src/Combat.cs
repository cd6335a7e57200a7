using System;
using System.Collections.Generic;
using System.Drawing;
using Algorithms;



/// <summary>
/// Per-instance state (current combatant, target, path finder, round number, text manager) lives on
/// the object, while board contents, effect lists, counters and the turn index are static and
/// shared by every caller.
/// </summary>
public class Combat
{
   #region CONSTANTS
    public const float DELAY = 0.0f; //Use delay to speed up movement when the party must backtrack and fight off a new set of monsters.
    public const float COMBAT_FRAME_CHANGE_SPEED = .2f;
    /// <summary>
    /// Width of one board cell in pixels. Positions move in steps of this size, a combatant's
    /// 64-pixel square spans two cells each way, and a path finder grid index is a pixel coordinate
    /// divided by this value.
    /// </summary>
    public const int COMBAT_MOVE_DISTANCE = 32;
    public const int NUM_STEPS_MELEE = 3;
    public const int NUM_STEPS_RANGED = 3;
    public const int NUM_STEPS_CAST = 3;
    #endregion CONSTANTS
 
    #region Class Members
    public CombatTextManager m_CombatTextManager;
    /// <summary>
    /// Blood pixels produced by PopulateBloodSplats; this class only appends to the list and leaves
    /// drawing and clearing to other code.
    /// </summary>
    public static List<BloodSplat> m_ArrayListBlootSplatPointf = new List<BloodSplat>();
    public static List<ParticleCloud> m_ExplosionsArray = new List<ParticleCloud>();
    public static Rectangle fireBallRect = new Rectangle(new Point(0,0), new Size(192,192));
    public static List<FlameWall> flameWallArray  = new List<FlameWall>();
    public static List<ForceField> forceFieldArray  = new List<ForceField>();
    public static bool m_bReturnFromInventory = false;
    /// <summary>
    /// Static experience pool: InitCombat adds each monster's worth and divides by 5, and
    /// CollectTreasure splits it among living party members and then resets it to 0.
    /// </summary>
    public static int m_TotalExperince = 0;
    /// <summary>
    /// Read by the drawing code rather than by anything shown in this class.
    /// </summary>
    public static bool m_bBlinkActiveCharacter = false;
    /// <summary>
    /// Counts the random steps a ranged monster has taken on its current turn; CombatTimerTick
    /// fires only after four of them, and IncrementAllCombatantsIterator resets it to 0 for each
    /// new turn.
    /// </summary>
    public static int m_RandomStep = 0;
    /// <summary>
    /// Set by IncrementAllCombatantsIterator when one party member's turn directly follows
    /// another's; nothing in this class clears it.
    /// </summary>
    public bool m_bWait4KeyUpDuringCombat = false;

    /// <summary>
    /// Grid indexed [x cell, y cell], where a cell is a pixel coordinate divided by
    /// COMBAT_MOVE_DISTANCE. PlaceCombatObstaclesOnCombatBoard rebuilds it each fight and writes 0
    /// into obstacle cells, and MoveMonster asks it for routes.
    /// </summary>
    private Algorithms.IPathFinder m_PathFinder = null;
    //Update the list of who to target every turn
    private BaseCharacter m_Target = null;
 
    //Index of the combatant whose turn it is, in the order sorted by speed.
    public static int AllCombatantsIterator = 0;
 
    public static float COMBAT_SPEED = .05f;
    public static float m_ElapsedTime_CombatSpeed = 0.0f;
    public static float m_ElapsedTime_FrameChange = 0.0f;

    /// <summary>
    /// Party being fought. CombatTimerTick declares victory when every member is dead, and
    /// CollectTreasure reads its gold and members.
    /// </summary>
    public static MonsterParty m_MonsterPartyToFight;

    //Combat obstacles generated randomly
    public static List<CombatObstacle> g_CurrentCombatObstacles = new List<CombatObstacle>();

    /// <summary>
    /// Every combatant in turn order. Dead combatants stay in place, so each turn method checks
    /// p_IsDead before acting.
    /// </summary>
    public static List<BaseCharacter> g_AllCombatants = new List<BaseCharacter>();
    /// <summary>
    /// This class fills the live and dead lists once at the end of InitCombat from each combatant's
    /// p_IsDead, and clears them in ClearCombatContainers.
    /// </summary>
    public static List<BaseCharacter> g_AllLiveCombatants = new List<BaseCharacter>();
    public static List<BaseCharacter> g_AllDeadCombatants = new List<BaseCharacter>();

    //Number to keep track of the round.
    public int m_RoundNumber = 1;

    //Number of time PC's have moved
    public static int m_CharacterMovements = 0;

    //Number of time monster have moved
    public static int m_MonsterMoves = 0;

    //Dictionary of combat obstacles
    public static Dictionary<string, CombatObstacle> g_CombatObstacles = new Dictionary<string, CombatObstacle>();

    //Queue to hold combat text
    public static List<TerraAegrus.DrawTextOnScreen> g_CombatTextToWrite = new List<TerraAegrus.DrawTextOnScreen>();

    /// <summary>
    /// Set to g_AllCombatants[AllCombatantsIterator] whenever the iterator moves. Nearly every turn
    /// method acts on this combatant through GetCurrentCombatant.
    /// </summary>
    private BaseCharacter m_CurrentCombatant = null;
  #endregion Class Members

  //Enums
  public enum Direction
    {
        /// <summary>
        /// The values are distinct negatives, and the code compares them only by name.
        /// MoveToRandomOpenSpot enumerates every value and skips NOWHERE.
        /// </summary>
        UP = -1,
        DOWN = -2,
        LEFT = -3,
        RIGHT = -4,
        NOWHERE = -5,
    }

    public enum CombatCollide
    {
        /// <summary>
        /// Result of DetectCollision. WALL covers board edges, obstacles and force fields. ENEMY
        /// means m_Target now holds an opposing combatant. FRIEND means the destination's top-left
        /// exactly matches a living combatant's. NOTHING means the square is free or only overlaps
        /// allies.
        /// </summary>
        WALL = 0,
        ENEMY = 1,
        FRIEND = 2,
        NOTHING = 3,
    }

    /// <summary>
    /// Burning square at a board point. CheckFireWallStepOn tests its 64 by 64 rectangle against a
    /// mover's fighting rectangle and deals fire damage on overlap.
    /// </summary>
    public class FlameWall
    {
        public Point m_FlameWallTargetPoint = new Point(0, 0);
        public Rectangle m_FlameWallRect = new Rectangle(new Point(0, 0), new Size(64, 64));
        public bool m_FlameWallDraw = false;
        public int m_FlameWallFrame = 0;
        public float m_FlameWallTime = 0;

        public static readonly Rectangle m_FlameWallImageLocation = new Rectangle(new Point(380, 358), new Size(64, 64));
        /// <summary>
        /// Static, so every flame wall shares one targeting point, set and read through the two
        /// static methods below.
        /// </summary>
        private static Point m_FlameWallTargettingLoc = new Point(0, 0);


        /// <summary>
        /// Moves the drawing rectangle onto the target point and switches drawing on, so a new wall
        /// is active as soon as it is built.
        /// </summary>
        public FlameWall(Point targetPoint)
        {
            m_FlameWallTargetPoint = targetPoint;
            m_FlameWallRect.Location = m_FlameWallTargetPoint;
            m_FlameWallDraw = true;
        }

        public static void SetFlameWallTargetingLoc(int x, int y)
        {
            m_FlameWallTargettingLoc.X = x;
            m_FlameWallTargettingLoc.Y = y;
        }

        public static Point GetFlameWallTargettingLoc()
        {
            return m_FlameWallTargettingLoc;
        }
    }

    /// <summary>
    /// Blocking square with a lifetime. DetectCollision and IsOpenForRandomMove treat its rectangle
    /// as a wall, and IncrementAllCombatantsIterator removes it once the round number passes
    /// m_ForceFieldRoundExpire.
    /// </summary>
    public class ForceField
    {
        public Point m_ForceFieldTargetPoint = new Point(0, 0);
        public Rectangle m_ForceFieldRect = new Rectangle(new Point(0, 0), new Size(64, 64));
        public bool m_ForceFieldDraw = false;
        public int m_ForceFieldFrame = 0;
        public float m_ForceFieldTime = 0;
        /// <summary>
        /// Last round the field survives. With a value of 3 it stays through round 3 and is removed
        /// when the round counter advances to 4.
        /// </summary>
        public int m_ForceFieldRoundExpire = 0;

        public static readonly Rectangle m_ForceFieldImageLocation = new Rectangle(new Point(380, 358), new Size(64, 64));
        /// <summary>
        /// Static, so all force fields share a single targeting point.
        /// </summary>
        private static Point m_ForceFieldTargettingLoc = new Point(0, 0);


        public ForceField(Point targetPoint, int experationRound)
        {
            m_ForceFieldTargetPoint = targetPoint;
            m_ForceFieldRect.Location = m_ForceFieldTargetPoint;
            m_ForceFieldRoundExpire = experationRound;
            m_ForceFieldDraw = true;
        }

        public static void SetForceFieldTargettingLoc(int x, int y)
        {
            m_ForceFieldTargettingLoc.X = x;
            m_ForceFieldTargettingLoc.Y = y;
        }

        public static Point GetForceFieldTargettingLoc()
        {
            return m_ForceFieldTargettingLoc;
        }
    }

    #region Damage Rectangles
     /// <summary>
     /// Eleven 10 by 12 source regions on a single row at y 576, spaced 11 pixels apart, one per
     /// named glyph: the minus sign and the digits zero through nine.
     /// </summary>
     public static readonly Rectangle _Minus = new Rectangle(new Point(13, 576), new Size(10, 12));
     public static readonly Rectangle _Zero = new Rectangle(new Point(24, 576), new Size(10, 12));
     public static readonly Rectangle _One = new Rectangle(new Point(35, 576), new Size(10, 12));
     public static readonly Rectangle _Two = new Rectangle(new Point(46, 576), new Size(10, 12));
     public static readonly Rectangle _Three = new Rectangle(new Point(57, 576), new Size(10, 12));
     public static readonly Rectangle _Four = new Rectangle(new Point(68, 576), new Size(10, 12));
     public static readonly Rectangle _Five = new Rectangle(new Point(79, 576), new Size(10, 12));
     public static readonly Rectangle _Six = new Rectangle(new Point(90, 576), new Size(10, 12));
     public static readonly Rectangle _Seven = new Rectangle(new Point(101, 576), new Size(10, 12));
     public static readonly Rectangle _Eight = new Rectangle(new Point(112, 576), new Size(10, 12));
     public static readonly Rectangle _Nine = new Rectangle(new Point(123, 576), new Size(10, 12));
    #endregion Damage Rectangles 

    #region About Combat Obstacles
    /// <summary>
    /// Looks up the named template in g_CombatObstacles and returns its Clone(). A missing key, or
    /// any other exception, is logged, and a default CombatObstacle is returned instead, which
    /// PopulateCombatBoard still adds to the obstacle list.
    /// </summary>
    public static CombatObstacle ReturnCombatObstacleFromString(string combatObstacle)
    {
        try
        {
            return Combat.g_CombatObstacles[combatObstacle].Clone();
        }
        catch
        {
            Log.WriteToLog("***Error.  Cannot find combat obstacle to return.");
            return new CombatObstacle();
        }
    }
    #endregion About Combat Obstacles

    #region Accessors
    public BaseCharacter GetCurrentCombatant()
    {
        return m_CurrentCombatant;
    }

    public void SetCurrentCombatant(BaseCharacter currentCombatant)
    {
        m_CurrentCombatant = currentCombatant;
    }
    #endregion Accessors

    /// <summary>
    /// Builds a 19 by 18 grid (x cells first, y cells second) with every cell set to 1, so no cell
    /// starts marked as an obstacle. PlaceCombatObstaclesOnCombatBoard replaces this path finder
    /// for each fight.
    /// </summary>
    public Combat()
    {
      byte[,] terrain = new byte[19, 18];

      for (int i = 0; i < terrain.GetUpperBound(0) + 1; i++)
         for (int j = 0; j < terrain.GetUpperBound(1) + 1; j++)
            terrain[i, j] = 1;

      m_PathFinder = new Algorithms.PathFinder(terrain);
      m_CombatTextManager = new CombatTextManager();
   }

    public void InitCombat(MonsterParty monsterPartyToFight, bool isAmbush)
    {
        #region Initial tasks
        // Picks the backdrop texture from the party's terrain. TREES reuses the grass image, and
        // any unlisted terrain logs a warning and also falls back to grass.
        switch (PartyOfCharacters.m_TerrainType)
        {
            case Globals.TERRAIN.GRASS:
                {
                    MyTexture.ALL_TEXTURES_HASH["CombatBackGround"] = MyTexture.CreateSurface(@"Bitmaps\CombatBackgrounds\m_CombatBackGroundGrass.png", true);
                }
                break;
            case Globals.TERRAIN.TREES:
                {
                    MyTexture.ALL_TEXTURES_HASH["CombatBackGround"] = MyTexture.CreateSurface(@"Bitmaps\CombatBackgrounds\m_CombatBackGroundGrass.png", true);
                }
                break;
            case Globals.TERRAIN.ROAD:
                {
                    MyTexture.ALL_TEXTURES_HASH["CombatBackGround"] = MyTexture.CreateSurface(@"Bitmaps\CombatBackgrounds\m_CombatBackGroundRoad.png", true);
                }
                break;
            case Globals.TERRAIN.DESERT:
                {
                    MyTexture.ALL_TEXTURES_HASH["CombatBackGround"] = MyTexture.CreateSurface(@"Bitmaps\CombatBackgrounds\m_CombatBackGroundDesert.png", true);
                }
                break;
            case Globals.TERRAIN.SWAMP:
                {
                    MyTexture.ALL_TEXTURES_HASH["CombatBackGround"] = MyTexture.CreateSurface(@"Bitmaps\CombatBackgrounds\m_CombatBackGroundSwamp.png", true);
                }
                break;
            case Globals.TERRAIN.TOWN:
                {
                    MyTexture.ALL_TEXTURES_HASH["CombatBackGround"] = MyTexture.CreateSurface(@"Bitmaps\CombatBackgrounds\m_CombatBackGroundCabin.png", true);
                }
                break;
            default:
                {
                    Log.WriteToLog("***Warning: Unknown combat background to draw.  Loading grass background for now." +
                        " Terrain Type: " + PartyOfCharacters.m_TerrainType);
                    MyTexture.ALL_TEXTURES_HASH["CombatBackGround"] = MyTexture.CreateSurface(@"Bitmaps\CombatBackgrounds\m_CombatBackGroundGrass.png", true);
                }
                break;
        }
        #endregion Initial tasks

        // A fresh list, so combatants from an earlier fight are dropped before the monsters are
        // added.
        g_AllCombatants = new List<BaseCharacter>();

        m_MonsterPartyToFight = monsterPartyToFight;

        //Put monster party into combat
        BaseCharacter monster;
        foreach (BaseCharacter tmpMonster in monsterPartyToFight.MonstersInMonsterParty)
        {
            monster = tmpMonster;
            g_AllCombatants.Add(monster);
            // Added to the static pool, which CollectTreasure resets after a win.
            m_TotalExperince += monster.p_ExperienceValueWorth;
        }

        // Integer division: monsters worth 50, 30 and 20 give 100 / 5 = 20 experience to share at
        // the end.
        m_TotalExperince /= 5;

        // ClearCombatContainers appends the party members after the monsters. It must therefore
        // run after the monster loop and before the sort, and it also empties the live and dead
        // lists that are refilled at the end of this method.
        ClearCombatContainers();
        SortAllCombatants();
        // Needs party members 0 to 3 to exist. It also has to run before any turn logic, because
        // it sets every monster's p_FightingPosition.
        PopulateCombatBoard(PartyOfCharacters.m_TerrainType, ref monsterPartyToFight);

        int maxFrame;
        //All live characters get a random animation frame
        foreach (BaseCharacter live in g_AllCombatants)
        {
            monster = live;
            // Next(maxFrame) yields 0 to 3 for monsters and 0 to 1 for party members, so
            // combatants do not animate in step.
            maxFrame = 4;

            if (!monster.p_IsMonster)
            {
                maxFrame = 2;
            }

            monster.m_CurrentAnimationFrame = Utility.Rnd.Next(maxFrame);
        }

        m_RoundNumber = 1;
        AllCombatantsIterator = 0;
        // The first combatant in the freshly sorted order acts first, with the round counter
        // restarted at 1.
        SetCurrentCombatant(g_AllCombatants[0]);

        Game.ta.ManageButtons();

        // Start Combat Music
        SoundController.g_SongBeforeCombat = SoundController.g_CurrentSong;
        TerraAegrus.soundController.PlaySound(monsterPartyToFight.ReturnLaughFromMonsterParty(monsterPartyToFight));
        TerraAegrus.soundController.PlayRandomSongFromDirectory(@"SoundData\Music\Combat");

        // Only logs; initialisation has already happened and continues.
        if (TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.COMBAT)
        {
            Log.WriteToLog("***Error: Already in Combat! Cannot init combat from combat!");
        }

        TerraAegrus.genericWindow = new PrepareForCombat(monsterPartyToFight);
        // Adjacent enemy points are kept only on party members, so they are built here just when a
        // party member opens the fight.
        if (!GetCurrentCombatant().p_IsMonster)
        {
            ManagePossibleAdjacentEnemyPoints();
        }
        // Splits combatants by p_IsDead. A party member who starts the fight dead lands in the
        // dead list.
        foreach (BaseCharacter ch in g_AllCombatants)
        {
            monster = ch;
            if (monster.p_IsDead)
            {
                g_AllDeadCombatants.Add(monster);
            }
            else
            {
                g_AllLiveCombatants.Add(monster);
            }
        }
    }

    /// <summary>
    /// Resets per-fight containers and counters, strips each party member's armor and bless buffs,
    /// and appends every party member to g_AllCombatants. Callers that need a clean combatant list
    /// must replace it first, as InitCombat does.
    /// </summary>
    void ClearCombatContainers()
    {
        flameWallArray.Clear();
        forceFieldArray.Clear();
        m_ExplosionsArray.Clear();
        m_CharacterMovements = 0;
        g_CombatTextToWrite.Clear();
        m_CombatTextManager.ClearAllText();
        g_AllLiveCombatants.Clear();
        g_AllDeadCombatants.Clear();

        //PCs to combat
        Character tmpPC;
        foreach (Character pc in PartyOfCharacters.g_CharacterParty.PartyMembers)
        {
            tmpPC = pc;
            // Buffs from a previous fight do not carry over: armor amount goes to 0 and the
            // armorized and blessed flags are cleared.
            tmpPC.p_ArmorizedAmount = 0;
            tmpPC.p_IsArmorized = false;
            tmpPC.p_IsBlessed = false;
            tmpPC.bFacingRight = false;
            // Party members join after whatever is already in the list; InitCombat relies on this
            // to put monsters and party members in one list before sorting.
            g_AllCombatants.Add(tmpPC);
        }
    }

    /// <summary>
    /// Tears combat down after a win or a loss. It reuses ClearCombatContainers, removes combat
    /// special effects and targeting, clears stun counts, and records each member's combat start
    /// location.
    /// </summary>
    void FinishCombat()
    {
        ClearCombatContainers();

        //Put the combat obstacles away.
        TerraAegrus.m_Managers.m_SpecialEffectManager.ClearCombatSpecialEffects();

        Game.ta.ManageButtons();


        //Set/Update character states
        Character pc;
        foreach (Character tmpPC in PartyOfCharacters.g_CharacterParty.PartyMembers)
        {
            pc = tmpPC;
            // Called for each member so their current board spot is stored as the start location.
            pc.UpdateCombatStartLocation();

            pc.p_NumofRoundsStunned = 0;
        }

        g_CombatTextToWrite.Clear();

        TerraAegrus.m_Managers.m_TargetManager.DisableAllTargetting();

        if (TerraAegrus.genericWindow != null)
        {
            // Pre-combat music resumes unless the window on screen is the one named "Death".
            if (!TerraAegrus.genericWindow.Name.Equals("Death"))
            {
                TerraAegrus.soundController.PlayMusic(SoundController.g_SongBeforeCombat, true);
            }
        }

        // Set to 150 whenever a fight ends, whether it was won or lost.
        PartyOfCharacters.g_CharacterParty.p_AfterCombatModifier = 150;
    }

    // Sort the list of combatants by speed
    void SortAllCombatants()
    {
        BaseCharacter monster;
        foreach (BaseCharacter ch in g_AllCombatants)
        {
            monster = ch;
            // Speed plus a roll of 1 to 10, rolled again every round: a base speed of 12 becomes
            // 13 to 22.
            monster.m_CalculateSpeed = monster.m_Speed + (Utility.Rnd.Next(10) + 1);

            //Decide against using ranged of melee attack.
            if (monster.p_AI_Type == BaseCharacter.AI.RANGED)
            {
                // Each RANGED combatant has an even chance per round to set
                // m_AIbRandomRanged4Melee. When it is set, CombatTimerTick sends that monster down
                // the melee branch instead of shooting.
                if (Utility.Rnd.Next(2) == 1)
                {
                    monster.m_AIbRandomRanged4Melee = true;
                }
                else
                {
                    monster.m_AIbRandomRanged4Melee = false;
                }
            }
        }

        // Re-sorting with the new rolls means the turn order can change from round to round; dead
        // combatants are sorted along with the living.
        g_AllCombatants.Sort(new BaseCharacter.SortBySpeed());

        //Log the order in which the monsters will attack:
        int counter = 0;
        foreach (BaseCharacter ch in g_AllCombatants)
        {
            monster = ch;
            Log.WriteToLog("NEW ROUND SEQUENCE :: " + counter + " : " + monster.p_Name + "( IsDead=" + monster.p_IsDead + ")");
            counter++;
        }
    }

    // Needs the Icon List, a temporary list of coordinates that can be deleted, the terrain of the current combat, and the monster party to fight.
    void PopulateCombatBoard(Globals.TERRAIN terrainType, ref MonsterParty ms)
    {
        //Needs to be a different list because we want to keep the adjacent points of the player characters.
        List<Point> tmpList = new List<Point>();
        // Every top-left cell position on an 18 by 18 board: 324 points from (0,0) to (544,544) in
        // steps of 32.
        List<Point> emptyPoints = new List<Point>();
        List<Rectangle> rectList = new List<Rectangle>();

        for (int j = 0; j < 18; j++)
        {
            for (int k = 0; k < 18; k++)
                emptyPoints.Add(new Point(j * COMBAT_MOVE_DISTANCE, k * COMBAT_MOVE_DISTANCE));
        }

        //Moved these points out of the list.
        Point tmpPoint = new Point();
        tmpPoint = PartyOfCharacters.g_CharacterParty.PartyMembers[0].p_FightingPosition;
        // Each party member's spot is removed from the monster candidates, along with three
        // neighbours, and the member's 64 by 64 square is reserved in rectList so obstacles cannot
        // land on it.
        RemoveAdjacentPoints(tmpPoint, ref emptyPoints);
        AddRectangleToList(tmpPoint, ref rectList, true);

        tmpPoint = PartyOfCharacters.g_CharacterParty.PartyMembers[1].p_FightingPosition;
        RemoveAdjacentPoints(tmpPoint, ref emptyPoints);
        AddRectangleToList(tmpPoint, ref rectList, true);

        tmpPoint = PartyOfCharacters.g_CharacterParty.PartyMembers[2].p_FightingPosition;
        RemoveAdjacentPoints(tmpPoint, ref emptyPoints);
        AddRectangleToList(tmpPoint, ref rectList, true);

        tmpPoint = PartyOfCharacters.g_CharacterParty.PartyMembers[3].p_FightingPosition;
        RemoveAdjacentPoints(tmpPoint, ref emptyPoints);
        AddRectangleToList(tmpPoint, ref rectList, true);

        //Need these position later to place the combat obstacles.
        tmpList.Clear();
        // Obstacle candidates are copied before monsters are placed, so obstacles may also use
        // points that the monster placement later removes around each monster.
        for (int j = 0; j < emptyPoints.Count; j++)
            tmpList.Add(new Point(emptyPoints[j].X, emptyPoints[j].Y));

        g_CurrentCombatObstacles.Clear();

        //Use the following variables select which list item to use.

        int itemsInPartyGroup = 0;
        // Count of obstacles to draw from each group. Groups that a terrain does not set stay at
        // 0.
        int itemsInSmallGroup = 0;
        int itemsInSwampGroup = 0;
        int itemsInDesertGroup = 0;

        switch (terrainType)
        {
            case Globals.TERRAIN.GRASS:
                itemsInPartyGroup = 0;
                // Next(5) + 1 gives 1 to 5 boulders on grass, with no trees.
                itemsInSmallGroup = Utility.Rnd.Next(5) + 1;
                break;
            case Globals.TERRAIN.ROAD:
            // Road and cabin boards get no obstacles; terrains not listed here log a warning and
            // also get none.
            case Globals.TERRAIN.CABIN:
                itemsInPartyGroup = 0;
                itemsInSmallGroup = 0;
                break;
            case Globals.TERRAIN.TREES:
                // Trees get 1 to 15 picks from the tree-and-bush group plus 1 to 5 boulders.
                itemsInPartyGroup = Utility.Rnd.Next(15) + 1;
                itemsInSmallGroup = Utility.Rnd.Next(5) + 1;           
                break;
            case Globals.TERRAIN.SWAMP:
                // Swamp and desert boards each get 1 to 13 items from their own group.
                itemsInSwampGroup = Utility.Rnd.Next(13) + 1;              
                break;
            case Globals.TERRAIN.DESERT:
                itemsInDesertGroup = Utility.Rnd.Next(13) + 1;        
                break;
            default:
                Log.WriteToLog("***Warning: Unknown Terrain type in PopulateCurrentCombatObstacles!");
                break;
        }

        for (int j = 0; j < itemsInPartyGroup; j++)
        {
            // Six equally likely picks: four large trees and two small bushes.
            switch (Utility.Rnd.Next(6) + 1)
            {
                case 1:
                    g_CurrentCombatObstacles.Add(ReturnCombatObstacleFromString("Large Tree 1"));
                    break;
                case 2:
                    g_CurrentCombatObstacles.Add(ReturnCombatObstacleFromString("Large Tree 2"));
                    break;
                case 3:
                    g_CurrentCombatObstacles.Add(ReturnCombatObstacleFromString("Large Tree 3"));
                    break;
                case 4:
                    g_CurrentCombatObstacles.Add(ReturnCombatObstacleFromString("Large Tree 4"));
                    break;
                case 5:
                    g_CurrentCombatObstacles.Add(ReturnCombatObstacleFromString("Small Bush 1"));
                    break;
                case 6:
                    g_CurrentCombatObstacles.Add(ReturnCombatObstacleFromString("Small Bush 2"));
                    break;
            }
        }

        for (int j = 0; j < itemsInSmallGroup; j++)
        {
            // Cases 1 and 3 both give "Boulder", so a plain boulder comes up twice as often as one
            // with grass.
            switch (Utility.Rnd.Next(3) + 1)
            {
                case 1:
                    g_CurrentCombatObstacles.Add(ReturnCombatObstacleFromString("Boulder"));
                    break;
                case 2:
                    g_CurrentCombatObstacles.Add(ReturnCombatObstacleFromString("Boulder with Grass"));
                    break;
                case 3:
                    g_CurrentCombatObstacles.Add(ReturnCombatObstacleFromString("Boulder"));
                    break;
            }
        }

        for (int j = 0; j < itemsInSwampGroup; j++)
        {
            switch (Utility.Rnd.Next(2) + 1)
            {
                case 1:
                    g_CurrentCombatObstacles.Add(ReturnCombatObstacleFromString("Swamp Plant"));
                    break;
                case 2:
                    g_CurrentCombatObstacles.Add(ReturnCombatObstacleFromString("Swamp Red Plant"));
                    break;
            }
        }

        for (int j = 0; j < itemsInDesertGroup; j++)
        {
            // Next(1) is always 0, so every desert pick is a large desert stone.
            switch (Utility.Rnd.Next(1) + 1)
            {
                case 1:
                    g_CurrentCombatObstacles.Add(ReturnCombatObstacleFromString("Large Desert Stone"));
                    break;
            }
        }

        // Each monster draws random candidates until one lies in the allowed band. A rejected
        // point is removed for good, so the loop ends; if the candidates run out, the monster
        // keeps whatever position it already had.
        for (int j = 0; j < ms.MonstersInMonsterParty.Count; j++)
         {
            while (emptyPoints.Count != 0)
            {
				int idx = Utility.Rnd.Next(emptyPoints.Count);
                Point pt = emptyPoints[idx];

				// The three tests keep X at most 558 and Y from 280 to 526, which on the 32-pixel
				// grid means rows with Y from 288 to 512.
				if (pt.X > 558)
				{
					emptyPoints.RemoveAt(idx);
				}
				else if (pt.Y < 280)
				{
					emptyPoints.RemoveAt(idx);
				}
				else if (pt.Y > 526)
				{
					emptyPoints.RemoveAt(idx);
				}
				else 
				{
                    ms.MonstersInMonsterParty[j].p_FightingPosition = pt;
					// The chosen point goes, and with it every point whose 64 by 64 square
					// would overlap this monster's.
					emptyPoints.RemoveAll(delegate(Point p) { return new Rectangle(p, new Size(64, 64)).IntersectsWith(new Rectangle(pt, new Size(64, 64))); });
					// The monster's square is reserved so obstacles cannot overlap it.
					AddRectangleToList(pt, ref rectList, true);
					// Removes only the exact point from the obstacle candidates. Overlapping
					// obstacle spots are filtered later through rectList.
					tmpList.Remove(pt);
					break;
				}
            }
        }

        // Obstacles are placed after the monsters because their path checks start from each
        // monster's fighting position.
        PlaceCombatObstaclesOnCombatBoard(ref tmpList, ref rectList);
    }

    //This could be also placed when populating the other part of the combat board.
    void PlaceCombatObstaclesOnCombatBoard(ref List<Point> emptyPoints, ref List<Rectangle> rectList)
    {

        // A fresh all-1 grid, so obstacle cells from an earlier fight never block routes in this
        // one.
        byte[,] terrain = new byte[19, 18];

        for (int i = 0; i < terrain.GetUpperBound(0) + 1; i++)
            for (int j = 0; j < terrain.GetUpperBound(1) + 1; j++)
                terrain[i, j] = 1;

        m_PathFinder = new Algorithms.PathFinder(terrain);

        // One candidate list is shared by all obstacles: a point rejected or used for one obstacle
        // is gone for every obstacle placed after it.
        List<Point> tmpList = new List<Point>();
        for (int i = 0; i < emptyPoints.Count; i++)
            tmpList.Add(new Point(emptyPoints[i].X, emptyPoints[i].Y));


		// Both player characters and objects may not be placed at coordinate locations
		// 256,64; 224,128.  Therefore, create a rectangles to put in some formal code
		// to avoid object placement in those areas
		Rectangle r1 = new Rectangle( new Point( 256,  64 ), new Size( 64, 64 ) );
		Rectangle r2 = new Rectangle( new Point( 224, 128 ), new Size( 128, 64 ) );

        // Walks backwards so that removing an unplaceable obstacle with RemoveAt(j) does not shift
        // obstacles not yet handled.
        for (int j = g_CurrentCombatObstacles.Count - 1; j >= 0; j--)
        {
            while (tmpList.Count != 0)
            {
				int idx = Utility.Rnd.Next( tmpList.Count );
                Point pt = new Point(tmpList[idx].X, tmpList[idx].Y);

				// With Y capped at 512, a large obstacle's lower cells sit at pt.Y / 32 + 1 = 17
				// at most, the last index of the grid's 18-cell second dimension.
				if ( pt.X == 576 )
				{
					tmpList.RemoveAt(idx);
				}
				else if ( pt.Y > 512 )
				{
					tmpList.RemoveAt(idx);
				}
				else
				{
					// The candidate's rectangle takes the obstacle's own size, so a 64-wide
					// obstacle is tested over a 2 by 2 cell area.
					Rectangle objectToInsert = new Rectangle(pt, new Size(g_CurrentCombatObstacles[j].m_Size.Width, g_CurrentCombatObstacles[j].m_Size.Height));

					bool intersect = false;
					// rectList holds the 64 by 64 squares of party members and monsters plus the
					// squares of obstacles already placed.
					foreach (Rectangle r in rectList)
					{
						if (objectToInsert.IntersectsWith(r))
						{
							intersect = true;
							break;
						}
					}

					// Preserve object placement reserved areas using rectangle intersection
					if ( intersect )
					{
						tmpList.RemoveAt(idx);
					}
					else if ( objectToInsert.IntersectsWith( r2 ) ||
							  objectToInsert.IntersectsWith( r1 ) )
					{
						tmpList.RemoveAt(idx);
					}
					else
					{
						// Need to see if the object we are going to place will cause wrong paths to be found.
						// See if objects paths can be determined.
						bool isLargeObject = false;
						// A width of 64 marks a large obstacle covering four cells; anything else
						// is treated as covering one cell.
						if (g_CurrentCombatObstacles[j].m_Size.Width == 64)
						{
							isLargeObject = true;
						}
						if (isLargeObject)
						{
							// Skips the spot if any of the other three cells a large obstacle
							// would cover is already 0. For example, pt (96,160) checks cells
							// [4,5], [4,6] and [3,6].
							if (m_PathFinder.Grid[pt.X / Combat.COMBAT_MOVE_DISTANCE + 1, pt.Y / Combat.COMBAT_MOVE_DISTANCE] == 0 ||
								m_PathFinder.Grid[pt.X / Combat.COMBAT_MOVE_DISTANCE + 1, pt.Y / Combat.COMBAT_MOVE_DISTANCE + 1] == 0 ||
								m_PathFinder.Grid[pt.X / Combat.COMBAT_MOVE_DISTANCE, pt.Y / Combat.COMBAT_MOVE_DISTANCE + 1] == 0)
							{
								tmpList.RemoveAt(idx);
								continue;
							}
						}


                       List<PathFinderNode> pathEnemyToFirstInPC = new List<PathFinderNode>();
                       List<PathFinderNode> pathEnemyToSecondInPC = new List<PathFinderNode>();

						// A tentative placement: the obstacle and its grid cells are marked so the
						// path checks below see it as blocking.
						g_CurrentCombatObstacles[j].m_LocOnCombat = new Point( pt.X, pt.Y );
						g_CurrentCombatObstacles[j].SetOnCombatBoard( true );


						// Need toupdate the pathFinder to determine if it can fill the movement path for each enemy.
						m_PathFinder.Grid[pt.X / Combat.COMBAT_MOVE_DISTANCE, pt.Y / Combat.COMBAT_MOVE_DISTANCE] = 0;
						if (isLargeObject)
						{
							m_PathFinder.Grid[pt.X / Combat.COMBAT_MOVE_DISTANCE + 1, pt.Y / Combat.COMBAT_MOVE_DISTANCE] = 0;
							m_PathFinder.Grid[pt.X / Combat.COMBAT_MOVE_DISTANCE, pt.Y / Combat.COMBAT_MOVE_DISTANCE + 1] = 0;
							m_PathFinder.Grid[pt.X / Combat.COMBAT_MOVE_DISTANCE + 1, pt.Y / Combat.COMBAT_MOVE_DISTANCE + 1] = 0;
						}

						// Determine if objects placed on the grid would cause a deadlock in the path finding for the monseters
						foreach (BaseCharacter enemy in Combat.g_AllCombatants)
						{							
							// For each monster, asks for routes from its cell to the cells of
							// party members 0 and 1. The first null or empty route is logged and
							// stops the check, leaving that result in the two path variables.
							if (enemy.p_IsMonster)
							{
								Point startPoint = new Point(enemy.p_FightingPosition.X / Combat.COMBAT_MOVE_DISTANCE, enemy.p_FightingPosition.Y / Combat.COMBAT_MOVE_DISTANCE);
								Point endPoint = new Point(PartyOfCharacters.g_CharacterParty.PartyMembers[0].p_FightingPosition.X / Combat.COMBAT_MOVE_DISTANCE, PartyOfCharacters.g_CharacterParty.PartyMembers[0].p_FightingPosition.Y / Combat.COMBAT_MOVE_DISTANCE);
								pathEnemyToFirstInPC = m_PathFinder.FindPath(startPoint, endPoint, true);
								endPoint = new Point(PartyOfCharacters.g_CharacterParty.PartyMembers[1].p_FightingPosition.X / Combat.COMBAT_MOVE_DISTANCE, PartyOfCharacters.g_CharacterParty.PartyMembers[1].p_FightingPosition.Y / Combat.COMBAT_MOVE_DISTANCE);
								pathEnemyToSecondInPC = m_PathFinder.FindPath(startPoint, endPoint, true);

								// I placed an object on the grid and its already closing off a path for an enemy.
								// Find a new grid location
								if (pathEnemyToFirstInPC == null || pathEnemyToSecondInPC == null)
								{
									Log.WriteToLog("Cannot place combat obstacle on board! (path is null). startPoint: " + startPoint + " .EndPoint: " + endPoint + " Location of obstacle: " + pt);
                                    break;
								}
								else if (pathEnemyToFirstInPC.Count == 0 || pathEnemyToSecondInPC.Count == 0)
								{
									Log.WriteToLog("Cannot place combat obstacle on board! (path is zero). startPoint: " + startPoint + " .EndPoint: " + endPoint + " Location of obstacle: " + pt);
                                    break;
								}

							}
						}
						// The tentative marks are undone before deciding, so a rejected spot
						// leaves the grid, the obstacle and its -1 location as they were.
						g_CurrentCombatObstacles[j].m_LocOnCombat = new Point( -1, -1 );
						g_CurrentCombatObstacles[j].SetOnCombatBoard( false );
						m_PathFinder.Grid[pt.X / Combat.COMBAT_MOVE_DISTANCE, pt.Y / Combat.COMBAT_MOVE_DISTANCE] = 1;
						if (isLargeObject)
						{
							m_PathFinder.Grid[pt.X / Combat.COMBAT_MOVE_DISTANCE + 1, pt.Y / Combat.COMBAT_MOVE_DISTANCE] = 1;
							m_PathFinder.Grid[pt.X / Combat.COMBAT_MOVE_DISTANCE, pt.Y / Combat.COMBAT_MOVE_DISTANCE + 1] = 1;
							m_PathFinder.Grid[pt.X / Combat.COMBAT_MOVE_DISTANCE + 1, pt.Y / Combat.COMBAT_MOVE_DISTANCE + 1] = 1;
						}

						// A null path from the loop above rejects the spot. Otherwise the obstacle
						// is committed: its location and board flag are set, its cells are marked
						// 0 again, a square is reserved, and the candidate is used up.
						if (pathEnemyToFirstInPC == null || pathEnemyToSecondInPC == null)
						{
							tmpList.RemoveAt(idx);
						}
						else
						{
						g_CurrentCombatObstacles[j].m_LocOnCombat = new Point( pt.X, pt.Y );
						g_CurrentCombatObstacles[j].SetOnCombatBoard( true );

						m_PathFinder.Grid[pt.X / Combat.COMBAT_MOVE_DISTANCE, pt.Y / Combat.COMBAT_MOVE_DISTANCE] = 0;


						Log.WriteToLog( "Adding obstacle here: " + pt );
						if ( isLargeObject )
						{
							m_PathFinder.Grid[pt.X / Combat.COMBAT_MOVE_DISTANCE + 1, pt.Y / Combat.COMBAT_MOVE_DISTANCE] = 0;
							m_PathFinder.Grid[pt.X / Combat.COMBAT_MOVE_DISTANCE, pt.Y / Combat.COMBAT_MOVE_DISTANCE + 1] = 0;
							m_PathFinder.Grid[pt.X / Combat.COMBAT_MOVE_DISTANCE + 1, pt.Y / Combat.COMBAT_MOVE_DISTANCE + 1] = 0;
						}

						// Reserves a 32 by 32 square at pt whatever the obstacle's size.
						AddRectangleToList(pt, ref rectList, false);
						tmpList.RemoveAt(idx);
						break;
						}
				    }
				}
			}

			// An obstacle whose last tentative placement was undone and never committed still has
			// X -1 here, and is dropped from g_CurrentCombatObstacles.
			if ( g_CurrentCombatObstacles[j].m_LocOnCombat.X == -1 )
			{
				Log.WriteToLog("Could not place obstacle anyware on map! Removing it from list!");
				g_CurrentCombatObstacles.RemoveAt(j);
			}
		}
	}

	/// <summary>
	/// Removes origin and three of its neighbours: right, down-right and down-left. For origin
	/// (64,320) that is (64,320), (96,320), (96,352) and (32,352). Points not in the list are
	/// ignored by List.Remove.
	/// </summary>
	void RemoveAdjacentPoints(Point origin, ref List<Point> aL)
	{
		aL.Remove(origin);

		Point adjacentPoint = new Point(origin.X, origin.Y);
		adjacentPoint.X = origin.X + Combat.COMBAT_MOVE_DISTANCE;
		aL.Remove(adjacentPoint);

		adjacentPoint.Y = origin.Y + Combat.COMBAT_MOVE_DISTANCE;
		aL.Remove(adjacentPoint);

		adjacentPoint.X = origin.X - Combat.COMBAT_MOVE_DISTANCE;
		aL.Remove(adjacentPoint);
	}

	/// <summary>
	/// Reserves a 64 by 64 square when isLarge is true, otherwise a single 32 by 32 cell, with
	/// origin as the top-left corner.
	/// </summary>
	void AddRectangleToList(Point origin, ref List<Rectangle> aL, bool isLarge)
	{
		Rectangle r = new Rectangle();
		if (isLarge)
		{
			r = new Rectangle(origin.X, origin.Y, 64, 64);
		}
		else
		{
			r = new Rectangle(origin.X, origin.Y, Combat.COMBAT_MOVE_DISTANCE, Combat.COMBAT_MOVE_DISTANCE);

		}
		aL.Add(r);
	}

	/// <summary>
	/// Advances monster turns one step per call. It returns early while a missile flies or combat
	/// text is queued, so each animation finishes before the next action.
	/// </summary>
	public void CombatTimerTick()
	{
        if (TerraAegrus.m_Managers.m_MissileManager.IsMissileInFlight())
            return;

        if (Combat.g_CombatTextToWrite.Count > 0)
        {
            return;
        }

        // Check if monster party is defeated.
        int counter = 0;
        
        //Monsters in Combat
        BaseCharacter monsterTmp;
        // Victory is checked first on every tick, whoever's turn it is.
        foreach (BaseCharacter tmpMonster in m_MonsterPartyToFight.MonstersInMonsterParty)
        {
            monsterTmp = tmpMonster;
            if (monsterTmp.p_IsDead)
            {
                counter++;
            }
        }
        // With every monster dead, treasure is collected and the victory window gets the combat
        // state before it switches to the world map.
        if (counter == m_MonsterPartyToFight.MonstersInMonsterParty.Count)
        {
            Log.WriteToLog("You Win!!!");
			m_MonsterPartyToFight.m_IsMonsterPartyDead = true;

			// Collect Treasure
			int goldCollected = CollectTreasure();

			TerraAegrus.genericWindow = new Victory(goldCollected, TerraAegrus.CURRENT_STATE);

			FinishCombat();
			TerraAegrus.CURRENT_STATE = TerraAegrus.STATE.WORLDMAP;
			Game.ta.ManageButtons();
			return;
        }

        // A dead current combatant is skipped; the iterator then picks the next one, which the
        // checks below examine.
        if (GetCurrentCombatant().p_IsDead)
        {
            IncrementAllCombatantsIterator();
        }

        // Party members act through player input, so the tick does nothing during their turns.
        if (!GetCurrentCombatant().p_IsMonster)
        {
            return;
        }
      
        // A second check, because the combatant chosen by the skip above may itself be dead.
        if (GetCurrentCombatant().p_IsDead)
        {
            IncrementAllCombatantsIterator();
            return;
        }
        else if (GetCurrentCombatant().p_IsStunned)
        {
            (GetCurrentCombatant()).p_NumofRoundsStunned -= 1;

            // Stunned monsters lose one stun round and their turn. The stun effect is switched off
            // once p_IsStunned reads false after the decrement.
            if (!GetCurrentCombatant().p_IsStunned)
            {
                TerraAegrus.m_Managers.m_SpecialEffectManager.TurnOffSpecificSpecialEffectOnOwner(GetCurrentCombatant(), ParticleEffect.PARTICLE_TYPE.STUN);
            }

            IncrementAllCombatantsIterator();
            return;
        }

        //Check if party is dead or not.
        counter = 0;

        //PCs in Combat
        Character pcTmp;
        // The party-wiped check runs only when a living, unstunned monster is about to act.
        foreach (Character tmpPC in PartyOfCharacters.g_CharacterParty.PartyMembers)
        {
            pcTmp = tmpPC;
            if (pcTmp.p_IsDead)
            {
                counter++;
            }
        }
        // All four members dead ends the fight with the death window and returns to the start
        // sequence.
        if (counter == 4)
        {
            TerraAegrus.genericWindow = new Death();
            TerraAegrus.CURRENT_STATE = TerraAegrus.STATE.START_SEQUENCE;
            Log.WriteToLog("You Lose!!!");
            FinishCombat();
            return;
        }

        // Ranged monsters that did not roll melee this round shoot; all others go to the melee
        // branch below.
        if (GetCurrentCombatant().p_AI_Type == BaseCharacter.AI.RANGED && !GetCurrentCombatant().m_AIbRandomRanged4Melee)
        {
			// m_RandomStep counts 0 to 3 through four random steps, one per tick; the fifth tick
			// of the turn launches instead.
			if (m_RandomStep < 4)
			{
				m_RandomStep++;
                MoveToRandomOpenSpot();
			}
			else
			{			
				// launch missile if you're not trying to take a random step
				int randMissileTypes = Utility.Rnd.Next(GetCurrentCombatant().m_MissileTypes.Count);
				// Picks one of the monster's missile types uniformly at random.
				Missile.TYPE missileType = GetCurrentCombatant().m_MissileTypes[randMissileTypes];

				Point point2Launch;
				point2Launch = this.FindTarget(BaseCharacter.AI.RANGED);

				// If no living combatant stands at the chosen point, target stays a new empty
				// BaseCharacter.
				BaseCharacter target = new BaseCharacter();
				foreach (BaseCharacter enemy in g_AllCombatants)
				{
					if ((enemy.p_FightingPosition == point2Launch) && (!enemy.p_IsDead))
					{
						target = enemy;
						target.m_bIsTargetted = true;
						break;
					}
				}
				Log.WriteToLog("Missile (" + missileType + "), launched by " + GetCurrentCombatant().p_Name + ".");

				string tmpCombatText = null;

				MagicSpell spell = MagicSpell.ReturnMagicSpellFromMissileType(missileType);
				// Missile types that map to a spell go through the spell manager; the rest become
				// a plain missile.
				if (spell != null)
				{
					TerraAegrus.m_Managers.m_MagicSpellManager.InitializeCastSpell(spell.p_Name, GetCurrentCombatant(), target);
				}
				else
				{
					// Adds one cell to each axis, aiming at the centre of the target's 64 by 64
					// square rather than its corner.
					point2Launch.X += COMBAT_MOVE_DISTANCE;
					point2Launch.Y += COMBAT_MOVE_DISTANCE;
					TerraAegrus.m_Managers.m_MissileManager.CreateMissile(GetCurrentCombatant().p_FightingPosition, point2Launch, missileType, tmpCombatText);
				}
			}
        }
        else
        {
            // Melee: a monster with an opponent at one of the adjacency offsets attacks a random
            // one; otherwise it moves one step along a path.
            List<Point> tmpAdjacent = ReturnEnemiesAdjacentToCurrentCombatant();

            if (tmpAdjacent.Count == 0)
            {
                MoveMonster();
            }
            else
            {
                Point targetPoint = tmpAdjacent[Utility.Rnd.Next(tmpAdjacent.Count)];
                // The direction toward the chosen enemy makes PerformAction's collision test
                // return ENEMY and trigger the attack.
                Direction dir = ReturnDirectionFromPoints(GetCurrentCombatant().p_FightingPosition, targetPoint);
                PerformAction(dir);
                CheckIfCharactersMoveIsOver();
            }
        }
    }

	/// <summary>
	/// Splits the experience pool among living party members and pays gold: the party's base
	/// treasure plus a randomized bonus per monster. Returns the gold added.
	/// </summary>
	public int CollectTreasure()
	{
		// Assign experiece to party members.  Each memeber gets a part of it.
		int alive = 0;
		foreach ( Character pc in PartyOfCharacters.g_CharacterParty.PartyMembers )
		{
			if ( !pc.p_IsDead )
			{
				alive++;
			}
		}
		// Integer division: a pool of 20 with 3 members alive gives each 6.
		m_TotalExperince /= alive;
		PartyOfCharacters.g_CharacterParty.GiveExpericneToEveryone( m_TotalExperince );
		// Reset so the next InitCombat starts its pool from 0.
		m_TotalExperince = 0;


		int gold = m_MonsterPartyToFight.m_Treasure_Gold;

		//Monsters in Combat
		int addBonus;
		foreach ( BaseCharacter mon in m_MonsterPartyToFight.MonstersInMonsterParty )
		{
			// Bonus is worth / 5, changed by Utility.plusMinusOne() times half of it. For worth
			// 40: 8, and with a factor of 1 that is 8 + 4 = 12, with -1 it is 8 - 4 = 4.
			addBonus = mon.p_ExperienceValueWorth / 5;
			addBonus += Utility.plusMinusOne() * addBonus / 2;
			gold += addBonus;
		}

		PartyOfCharacters.g_CharacterParty.p_PartyGold += gold;
		return gold;
	}

    // All Combatants Array is sorted by the "m_CalculateSpeed" variable of each monster.
    // Only 1 monster's variables change their values in terms of combat.
    //  1) Their name if they are the closest monsters
    //  2) Their x/y values if they move.

    // This function increments an array that is the size of the number of monsters.  Each monster
    // gets a turn to attack, use magic, or use an inventory item for the player characters, or
    // act according to their AI.  If the PC or MOB runs out of hit points, it's just a corpse,
    // and still rests in the array.  Therefore, we need to check that a PC and MOB is alive
    // before doing anything.
    public void IncrementAllCombatantsIterator()
    {
        // Each call ends the current turn: targeting is cleared and the per-turn move and
        // random-step counters restart at 0.
        Log.WriteToLog("============== Incrementing Combat Iterator ===============");
        TerraAegrus.m_Managers.m_TargetManager.DisableAllTargetting();
        m_CharacterMovements = 0;
        AllCombatantsIterator++;
		m_RandomStep = 0;

        // Past the last combatant a new round starts: speeds are re-rolled and re-sorted, the
        // round counter grows, and expired force fields are dropped.
        if (AllCombatantsIterator == g_AllCombatants.Count)
        {
            Log.WriteToLog("ROUND <" + m_RoundNumber + "> completed!");
            // Sort all combatants back to the orignal configuration.
            SortAllCombatants();
            m_RoundNumber++;

            // Backward iteration keeps RemoveAt from skipping the next field.
            for (int j = Combat.forceFieldArray.Count - 1; j >= 0; j--)
            {
                ForceField ff = Combat.forceFieldArray[j];
                if (m_RoundNumber > ff.m_ForceFieldRoundExpire)
                {
                    Log.WriteToLog("Removing ForceField from combat board.");
                    forceFieldArray.RemoveAt(j);
                }
            }

            AllCombatantsIterator = 0;
            SetCurrentCombatant(g_AllCombatants[AllCombatantsIterator]);
            m_MonsterMoves = 0;

            // At the start of a round only a party member is checked for stun here; stunned
            // monsters are handled in CombatTimerTick.
            if (!GetCurrentCombatant().p_IsMonster)
            {
                if (CheckTurnIfStunned())
                {
                    return;
                }
            }
        }
        else
        {
            SetCurrentCombatant(g_AllCombatants[AllCombatantsIterator]);
			// When it's a PC's turn to attack
            if (!GetCurrentCombatant().p_IsMonster)
            {
                // Two party members acting back to back sets the wait flag.
                if (AllCombatantsIterator - 1 >= 0)
                {
                    if (!((BaseCharacter)(g_AllCombatants[AllCombatantsIterator - 1])).p_IsMonster)
                    {
                        m_bWait4KeyUpDuringCombat = true;    
                    }
                }
                // A stunned party member loses this turn. CheckTurnIfStunned calls this method
                // again, so several stunned combatants in a row are skipped by recursion, and the
                // outer call returns straight away.
                if (CheckTurnIfStunned())
                {
                    return;
                }
                if (GetCurrentCombatant().p_IsStunned)
                {
                    Log.WriteToLog(GetCurrentCombatant().p_Name + " is stunned. Incrementing Combat Iterator.");
                    (GetCurrentCombatant()).p_NumofRoundsStunned -= 1;

                    if (!GetCurrentCombatant().p_IsStunned)
                    {
                        TerraAegrus.m_Managers.m_SpecialEffectManager.TurnOffSpecificSpecialEffectOnOwner(GetCurrentCombatant(), ParticleEffect.PARTICLE_TYPE.STUN);
                    }

                    IncrementAllCombatantsIterator();
                    return;
                }
                // Armor and bless last a number of the member's own turns, counted down here each
                // time the turn comes round.
                if (((Character)GetCurrentCombatant()).p_IsArmorized)
                {
                    ((Character)GetCurrentCombatant()).p_NumofRoundsArmorized -= 1;
                }
                if (((Character)GetCurrentCombatant()).p_IsBlessed)
                {
                    ((Character)GetCurrentCombatant()).p_NumofRoundsBlessed -= 1;
                }
            }
        }

        // Refreshes the buttons and adjacent enemy points for whoever now has the turn.
        Game.ta.ManageButtons();
        ManagePossibleAdjacentEnemyPoints();
    }

    /// <summary>
    /// Returns true when the current combatant was stunned. In that case one stun round is removed,
    /// the stun effect is turned off once p_IsStunned reads false, and the turn is passed on
    /// through IncrementAllCombatantsIterator. Returns false without side effects otherwise.
    /// </summary>
    bool CheckTurnIfStunned()
    {
        if (GetCurrentCombatant().p_IsStunned)
        {
            Log.WriteToLog(GetCurrentCombatant().p_Name + " is stunned. Incrementing Combat Iterator.");
            (GetCurrentCombatant()).p_NumofRoundsStunned -= 1;

            if (!GetCurrentCombatant().p_IsStunned)
            {
                Log.WriteToLog(GetCurrentCombatant().p_Name + " is no longer stunned!");
                TerraAegrus.m_Managers.m_SpecialEffectManager.TurnOffSpecificSpecialEffectOnOwner(GetCurrentCombatant(), ParticleEffect.PARTICLE_TYPE.STUN);
            }

            IncrementAllCombatantsIterator();
            return true;
        }
        return false;
    }

    #region Button Management
    /// <summary>
    /// Shows the combat buttons for a living party member's turn and does nothing while a missile
    /// is in flight or during a monster's turn.
    /// </summary>
    public void ManageCombatButtons()
    {
        if (!GetCurrentCombatant().p_IsMonster && GetCurrentCombatant().p_IsDead)
        {
            return;
        }

        if (!GetCurrentCombatant().p_IsMonster && !TerraAegrus.m_Managers.m_MissileManager.IsMissileInFlight())
        {
            TerraAegrus.Buttons["MainMenu"].IsVisible = false;
            TerraAegrus.Buttons["ShareWareLock"].IsVisible = false;
            TerraAegrus.Buttons["Journal"].IsVisible = false;

			// The map button is hidden only when the named quest is accomplished.
			if ( PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "Ethreathi" ) )
			{
            TerraAegrus.Buttons["Map"].IsVisible = false;
			}

            TerraAegrus.Buttons["CombatSoundButton"].IsVisible = true;
            TerraAegrus.Buttons["CombatSoundButton"].ButtonState = GenericButton.STATE.IsUnpressed;

            TerraAegrus.Buttons["Help"].IsVisible = true;
            TerraAegrus.Buttons["Help"].ButtonState = GenericButton.STATE.IsUnpressed;

            TerraAegrus.Buttons["PassTurn"].IsVisible = true;
            TerraAegrus.Buttons["PassTurn"].ButtonState = GenericButton.STATE.IsUnpressed;

            // Exactly one of the melee and ranged buttons is shown, chosen by whether the active
            // weapon is ranged.
            if (!((Character)GetCurrentCombatant()).m_ActiveWeapon.p_Ranged)
            {
                TerraAegrus.Buttons["MeleeButton"].IsVisible = true;
                TerraAegrus.Buttons["MeleeButton"].ButtonState = GenericButton.STATE.IsUnpressed;
            }
            if (((Character)GetCurrentCombatant()).m_ActiveWeapon.p_Ranged)
            {
                TerraAegrus.Buttons["RangedButton"].IsVisible = true;
                TerraAegrus.Buttons["RangedButton"].ButtonState = GenericButton.STATE.IsUnpressed;
            }

            TerraAegrus.Buttons["MagicButton"].IsVisible = true;
            // Magic and both quick-cast buttons start disabled. They are enabled only when the
            // member has magic points, and each quick-cast slot also needs a spell queued in it.
            TerraAegrus.Buttons["MagicButton"].ButtonState = GenericButton.STATE.IsDisabled;

            TerraAegrus.Buttons["QuickCastOne"].IsVisible = true;
            TerraAegrus.Buttons["QuickCastOne"].ButtonState = GenericButton.STATE.IsDisabled;

            TerraAegrus.Buttons["QuickCastTwo"].IsVisible = true;
            TerraAegrus.Buttons["QuickCastTwo"].ButtonState = GenericButton.STATE.IsDisabled;

            if (((Character)GetCurrentCombatant()).p_CurrentMagicPoints > 0)
            {
                TerraAegrus.Buttons["MagicButton"].ButtonState = GenericButton.STATE.IsUnpressed;

                if (PartyOfCharacters.g_CharacterParty.m_CombatQuickCastQueue.Count >= 1)
                {
                    TerraAegrus.Buttons["QuickCastOne"].ButtonState = GenericButton.STATE.IsUnpressed;
                }
                if (PartyOfCharacters.g_CharacterParty.m_CombatQuickCastQueue.Count >= 2)
                {
                    TerraAegrus.Buttons["QuickCastTwo"].ButtonState = GenericButton.STATE.IsUnpressed;
                }
            }

            int index;
            // Member identifiers select per-member buttons, so identifier 2 shows "Inventory2" and
            // "Stats2".
            index = ((Character)GetCurrentCombatant()).p_Identifier;
            TerraAegrus.Buttons["Inventory" + index.ToString()].IsVisible = true;
            TerraAegrus.Buttons["Inventory" + index.ToString()].ButtonState = GenericButton.STATE.IsUnpressed;
            TerraAegrus.Buttons["Stats" + index.ToString()].IsVisible = true;
            TerraAegrus.Buttons["Stats" + index.ToString()].ButtonState = GenericButton.STATE.IsUnpressed;
        }
    }

    /// <summary>
    /// Keeps at most two distinct spells in the party's quick-cast queue, dropping the oldest when
    /// full. Null names and calls outside combat are ignored.
    /// </summary>
    public void ManageCombatQuickCastQueue(string spellToAdd)
    {
		if ( spellToAdd == null || TerraAegrus.CURRENT_STATE != TerraAegrus.STATE.COMBAT )
		{
			return;
		}
        MagicSpell magicSpell = MagicSpell.ReturnMagicSpellFromString(spellToAdd);

        bool exists = false;
        foreach (MagicSpell spell in PartyOfCharacters.g_CharacterParty.m_CombatQuickCastQueue)
        {
            if (spell.p_Name.Equals(magicSpell.p_Name))
            {
                exists = true;
            }
        }
        if (!exists)
        {
            // With [A, B] queued, adding C gives [B, C]; adding B again changes nothing.
            if (PartyOfCharacters.g_CharacterParty.m_CombatQuickCastQueue.Count >= 2)
            {
                PartyOfCharacters.g_CharacterParty.m_CombatQuickCastQueue.RemoveAt(0);
            }
            PartyOfCharacters.g_CharacterParty.m_CombatQuickCastQueue.Add(magicSpell);
        }
        Game.ta.ManageButtons();
    }
    #endregion Button Management

    /// <summary>
    /// Collects every direction whose next square IsOpenForRandomMove accepts and performs one at
    /// random.
    /// </summary>
    void MoveToRandomOpenSpot()
    {
        List<Direction> dirs = new List<Direction>();
        Direction[] directions = (Direction[])Enum.GetValues(typeof(Direction));

		// There are 4 directions to check, don't check for NOWHERE
        for (int i = 0; i < directions.Length; i++)
        {
            Direction tmpDir = directions[i];
            if (tmpDir == Direction.NOWHERE)
                continue;

            int futureX = GetCurrentCombatant().p_FightingPosition.X;
            int futureY = GetCurrentCombatant().p_FightingPosition.Y;

            bool isLegalMove = false;
            switch (tmpDir)
            {
                case Direction.UP:
                    futureY -= COMBAT_MOVE_DISTANCE;
                    isLegalMove = IsOpenForRandomMove(futureX, futureY);
                    break;
                case Direction.LEFT:
                    futureX -= COMBAT_MOVE_DISTANCE;
                    isLegalMove = IsOpenForRandomMove(futureX, futureY);
                    break;
                case Direction.RIGHT:
                    futureX += COMBAT_MOVE_DISTANCE;
                    isLegalMove = IsOpenForRandomMove(futureX, futureY);
                    break;
                case Direction.DOWN:
                    futureY += COMBAT_MOVE_DISTANCE;
                    isLegalMove = IsOpenForRandomMove(futureX, futureY);
                    break;
                case Direction.NOWHERE:
                default:
                    Log.WriteToLog("***Error: MoveToRandomOpenSpot cannot determine which way to go.");
                    break;
            }

            if (isLegalMove)
            {
                dirs.Add(tmpDir);
            }
        }

        // With nowhere to go, the step still counts as a move, so a boxed-in combatant's turn can
        // end through CheckIfCharactersMoveIsOver.
        if (dirs.Count == 0)
        {
            m_CharacterMovements++;
            CheckIfCharactersMoveIsOver();
        }
        else
        {
            Direction dir = dirs[Utility.Rnd.Next(dirs.Count)];
            PerformAction(dir);
        }
    }

    /// <summary>
    /// Moves the current monster one cell along the path finder's route toward the target its AI
    /// chooses, then checks whether its turn is over.
    /// </summary>
    void MoveMonster()
    {
        List<PathFinderNode> path = new List<PathFinderNode>();

        Point target = FindTarget(GetCurrentCombatant().p_AI_Type);
        // Pixel positions become grid cells: a monster at (320,384) starts from cell (10,12).
        Point start = new Point(GetCurrentCombatant().p_FightingPosition.X / COMBAT_MOVE_DISTANCE, GetCurrentCombatant().p_FightingPosition.Y / COMBAT_MOVE_DISTANCE);

        Point end = new Point(target.X / COMBAT_MOVE_DISTANCE, target.Y / COMBAT_MOVE_DISTANCE);

        path = m_PathFinder.FindPath(start, end, true);

        // No route ends the turn after applying any fire wall damage at the current spot.
        if (path == null)
        {
            Log.WriteToLog("Cannot find path to target (Something must be blocking me there).");
            CheckFireWallStepOn();
            IncrementAllCombatantsIterator();
        }
        else
        {
            m_MonsterMoves++;

            Point instructionForMonster = new Point(0, 0);
            Point tmpPoint = new Point(GetCurrentCombatant().p_FightingPosition.X, GetCurrentCombatant().p_FightingPosition.Y);

            if (path.Count != 0)
            {
                //.RemoveAt(0),will give the monster instructions back to itself.
                path.RemoveAt(0);

                instructionForMonster.X = path[0].X;
                instructionForMonster.Y = path[0].Y;

                // Back to pixels: cell (9,12) becomes (288,384), one cell from the start, which
                // ReturnDirectionFromPoints turns into LEFT.
                instructionForMonster.X = instructionForMonster.X * COMBAT_MOVE_DISTANCE;
                instructionForMonster.Y = instructionForMonster.Y * COMBAT_MOVE_DISTANCE;
            }
            else
            {
                Log.WriteToLog("***Warning." + GetCurrentCombatant().p_Name + " cannot find path to target. Skipping turn.");
                CheckFireWallStepOn();
                IncrementAllCombatantsIterator();
                return;
            }

            Direction dir = ReturnDirectionFromPoints(tmpPoint, instructionForMonster);
            CombatCollide cc = PerformAction(dir);

            // Notice the instructionForMonster.X and instructionForMonster.Y needs to be changed,
            // so they go around other monsters.  This is done for monsters with the "closest" attribute.
            if (cc == CombatCollide.FRIEND)
            {
                // When the step lands exactly on another living combatant's square, the monster
                // takes one random open step instead.
                MoveToRandomOpenSpot();
            }

            CheckIfCharactersMoveIsOver();
        }
    }

    /// <summary>
    /// True when a 64 by 64 square at the given point avoids obstacles, force fields, the board
    /// edges and every living combatant except the mover.
    /// </summary>
    bool IsOpenForRandomMove(int futureX, int futureY)
    {
        // See if your next planned position equals any empty spot or combat item.  If it does, then
        // plan to move there.
        Rectangle ourPlannedRec = new Rectangle(futureX, futureY, 64, 64);

        //see if it hits any obstacles
        foreach (CombatObstacle co in g_CurrentCombatObstacles)
        {
            Rectangle coRec = new Rectangle(co.m_LocOnCombat, co.m_Size);
            if (ourPlannedRec.IntersectsWith(coRec))
            {
                return false;
            }
        }

        //See if it hits a forcefield
        foreach (ForceField ff in Combat.forceFieldArray)
        {
            if (ourPlannedRec.IntersectsWith(ff.m_ForceFieldRect))
            {
                return false;
            }
        }

        //See if it hits on the walls on the edge of the grid.
        if (ourPlannedRec.Left < 0 || ourPlannedRec.Right > (TerraAegrus.m_ClientSize.Width - (TerraAegrus.INFO_GAME_WINDOW_SIZE.Width + TerraAegrus.CHARACTER_INFO_BOX_SIZE.Width + TerraAegrus.PARTY_PICTURE_BOX_SIZE.Width)) ||
            ourPlannedRec.Bottom > (TerraAegrus.m_ClientSize.Height - TerraAegrus.Y_OFFSET_BUT_SPECIAL_MOVES_WINDOW) || ourPlannedRec.Top < 0)
        {
            // The right and bottom limits are the client area minus the side panels and the
            // special-moves window.
            return false;
        }

        //Finally determine if it will hit anyone
        int ourX = GetCurrentCombatant().p_FightingPosition.X;
        int ourY = GetCurrentCombatant().p_FightingPosition.Y;
        Rectangle ourRec = new Rectangle(ourX, ourY, 64, 64);

        foreach (BaseCharacter enemy in g_AllCombatants)
        {
            Rectangle enemyRec = new Rectangle(enemy.p_FightingPosition.X, enemy.p_FightingPosition.Y, 64, 64);
            if (!enemy.p_IsDead)
            {
                if (ourPlannedRec.IntersectsWith(enemyRec))
                {
                    if (ourRec.Location != enemyRec.Location)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Maps an AI type to a target point. STRONGEST and CLOSEST both use FindTheClosest, RANGED
    /// picks closest, weakest or magical at random, and any other type returns (0,0).
    /// </summary>
    Point FindTarget(BaseCharacter.AI AIType)
    {
        Point returnPoint = new Point();
        switch (AIType)
        {
            case BaseCharacter.AI.CLOSEST:
                returnPoint = FindTheClosest();
                break;
            case BaseCharacter.AI.STRONGEST:
                returnPoint = FindTheClosest();
                break;
            case BaseCharacter.AI.WEAKEST:
                returnPoint = FindTheWeakest();
                break;
            case BaseCharacter.AI.MAGICAL:
                returnPoint = FindTheMagical();
                break;
            case BaseCharacter.AI.RANGED:
                switch (Utility.Rnd.Next(3) + 1)
                {
                    case 1:
                        returnPoint = FindTheClosest();
                        break;
                    case 2:
                        returnPoint = FindTheWeakest();
                        break;
                    case 3:
                        returnPoint = FindTheMagical();
                        break;
                }
                break;
        }
        return returnPoint;
    }

    /// <summary>
    /// Records the distance from the current combatant to each living party member, with that
    /// member's index in g_AllCombatants, and returns the position of the first entry after
    /// sorting. At least one living party member is needed, or jl[0] is out of range.
    /// </summary>
    Point FindTheClosest()
    {
		Point returnPoint = new Point();
        int counter = 0;
        double d;

        List<CharacterDistance> jl = new List<CharacterDistance>();
        CharacterDistance cd;

        foreach (BaseCharacter ch in g_AllCombatants)
        {
            cd = new CharacterDistance();
            if (!ch.p_IsMonster && !ch.p_IsDead)
            {
                d = Utility.DistanceBetweenPoints(GetCurrentCombatant().p_FightingPosition, ch.p_FightingPosition);
                cd.m_Distance = d;
                cd.m_Counter = counter;
                jl.Add(cd);
            }
            counter++;
        }

        jl.Sort();

        // m_Counter indexes g_AllCombatants, which is why the counter advances for every
        // combatant, not only for those added.
        counter = (int)jl[0].m_Counter;
        returnPoint.X = g_AllCombatants[counter].p_FightingPosition.X;
        returnPoint.Y = g_AllCombatants[counter].p_FightingPosition.Y;

        Log.WriteToLog("Targeting the closest: " + returnPoint + " (" + g_AllCombatants[counter].p_Name + ")");
        return returnPoint;
    }

    /// <summary>
    /// Returns the position of the first living party member after sorting with
    /// BaseCharacter.SortByWeakest.
    /// </summary>
    Point FindTheWeakest()
    {
		Point returnPoint = new Point();
        int counter = 0;

        // Where an array list of all characters.
        List<BaseCharacter> cal = new List<BaseCharacter>();
        Character tmpPC;
        foreach (BaseCharacter ch in g_AllCombatants)
        {
            tmpPC = new Character();
            if (!ch.p_IsMonster && !ch.p_IsDead)
            {
                cal.Add(ch);
            }
            counter++;
        }

        // Sort by the characters with the weakest attribute.
        cal.Sort(new BaseCharacter.SortByWeakest());

        returnPoint.X = cal[0].p_FightingPosition.X;
        returnPoint.Y = cal[0].p_FightingPosition.Y;

        Log.WriteToLog("Targeting the weakest: " + returnPoint + " (" + cal[0].p_Name + ")");
        return returnPoint;
    }

    /// <summary>
    /// Returns the position of the first living party member after sorting with
    /// BaseCharacter.SortByMagical.
    /// </summary>
    Point FindTheMagical()
    {
		Point returnPoint = new Point();
        int counter = 0;

        // Where an array list of all characters.
        List<BaseCharacter> cal = new List<BaseCharacter>();
        Character tmpPC;
        foreach (BaseCharacter ch in g_AllCombatants)
        {
            tmpPC = new Character();
            if (!ch.p_IsMonster && !ch.p_IsDead)
            {
                cal.Add(ch);
            }
            counter++;
        }

        // Sort by the characters with the most magical attribute.
        cal.Sort(new BaseCharacter.SortByMagical());

        returnPoint.X = cal[0].p_FightingPosition.X;
        returnPoint.Y = cal[0].p_FightingPosition.Y;

        Log.WriteToLog("Targeting the weakest: " + returnPoint + " (" + cal[0].p_Name + ")");
        return returnPoint;
    }

    //Each character has special moves window.
    public CombatCollide PerformAction(Direction directionOfMovement)
    {
        // DetectCollision sets m_Target before ENEMY is returned, so the attack below depends on
        // running it first in this same call.
        CombatCollide cc = DetectCollision(directionOfMovement);
        switch (cc)
        {
            case CombatCollide.ENEMY:
                // Melee weapons attack at once. Ranged weapons mark the target and launch a
                // missile at the centre of its square.
                if (!GetCurrentCombatant().m_ActiveWeapon.p_Ranged)
                {
                    AttackCharater(m_Target);
                }
                else
                {
                    m_Target.m_bIsTargetted = true;
                    Point target = new Point(m_Target.p_FightingPosition.X + Combat.COMBAT_MOVE_DISTANCE, m_Target.p_FightingPosition.Y + Combat.COMBAT_MOVE_DISTANCE);

                    if (!TerraAegrus.m_Combat.GetCurrentCombatant().p_IsMonster)
                    {
                        Weapon w = TerraAegrus.m_Combat.GetCurrentCombatant().m_ActiveWeapon;
                        TerraAegrus.m_Combat.GetCurrentCombatant().m_OverLap.startOverLap(TerraAegrus.m_Combat.GetCurrentCombatant().p_FightingPosition);
                        // Party members firing a crossbow, matched by weapon name, launch an XBOW
                        // missile; any other ranged weapon, and every monster, fires an ARROW.
                        if (w.p_WeaponName.Equals("Light X-Bow") || w.p_WeaponName.Equals("Heavy X-Bow"))
                        {
                            TerraAegrus.m_Managers.m_MissileManager.CreateMissile(TerraAegrus.m_Combat.GetCurrentCombatant().p_FightingPosition, target, Missile.TYPE.XBOW, null);
                        }
                        else
                        {
                            TerraAegrus.m_Managers.m_MissileManager.CreateMissile(TerraAegrus.m_Combat.GetCurrentCombatant().p_FightingPosition, target, Missile.TYPE.ARROW, null);
                        }
                    }
                    else
                    {
                        TerraAegrus.m_Managers.m_MissileManager.CreateMissile(TerraAegrus.m_Combat.GetCurrentCombatant().p_FightingPosition, target, Missile.TYPE.ARROW, null);
                    }
                }
                break;
            case CombatCollide.WALL:
                break;
            case CombatCollide.NOTHING:
                // Only a free path moves the combatant. WALL and FRIEND leave it in place, and
                // callers react to the returned value.
                MoveCharacter(directionOfMovement);
                break;
            case CombatCollide.FRIEND:
                break;
        }
        return cc;
    }

    //Make vector to detect all empty spaces adjacent to currentCharacter
    //Make points for left of center, left of center, top of center, bottom of center, can have a ranged class to have available points for ranged.

    CombatCollide DetectCollision(Direction desiredDirection)
    {
        // Classifies a one-cell step for the current combatant in the given direction, checking in
        // this order: board edge, exact overlap with a living combatant, partial overlap with an
        // enemy or ally, obstacles, force fields.
        int futureX = GetCurrentCombatant().p_FightingPosition.X;
        int futureY = GetCurrentCombatant().p_FightingPosition.Y;

        Rectangle currentCharRect = new Rectangle(futureX, futureY, 64, 64);

        //Determine future moves
        Rectangle futureCharRect = new Rectangle();
        switch (desiredDirection)
        {
            case Direction.UP:
                futureCharRect = new Rectangle(futureX, futureY - COMBAT_MOVE_DISTANCE, 64, 64);
                break;
            case Direction.DOWN:
                futureCharRect = new Rectangle(futureX, futureY + COMBAT_MOVE_DISTANCE, 64, 64);
                break;
            case Direction.LEFT:
                futureCharRect = new Rectangle(futureX - COMBAT_MOVE_DISTANCE, futureY, 64, 64);
                // Left and right steps also turn a party member to face that way, even when the
                // step is then blocked.
                if (!GetCurrentCombatant().p_IsMonster)
                {
                    ((Character)GetCurrentCombatant()).bFacingRight = false;
                }
                break;
            case Direction.RIGHT:
                futureCharRect = new Rectangle(futureX + COMBAT_MOVE_DISTANCE, futureY, 64, 64);
                if (!GetCurrentCombatant().p_IsMonster)
                {
                    ((Character)GetCurrentCombatant()).bFacingRight = true;
                }
                break;
        }

        //Detect if the future char rect is a wall
        if (futureCharRect.Left < 0 || futureCharRect.Right > (TerraAegrus.m_ClientSize.Width - (TerraAegrus.INFO_GAME_WINDOW_SIZE.Width + TerraAegrus.CHARACTER_INFO_BOX_SIZE.Width + TerraAegrus.PARTY_PICTURE_BOX_SIZE.Width)) ||
            futureCharRect.Bottom > (TerraAegrus.m_ClientSize.Height - TerraAegrus.Y_OFFSET_BUT_SPECIAL_MOVES_WINDOW) || futureCharRect.Top < 0)
        {
            // The same board limits as IsOpenForRandomMove.
            Log.WriteToLog("Hit Wall!");
            return CombatCollide.WALL;
        }

        //Detect if the future char rect is a friend
        // if all are team monsters or is all are team characters....
        for (int i = 0; i < g_AllCombatants.Count; i++)
        {
            // A destination whose top-left equals any living combatant's position, on either side,
            // counts as FRIEND before overlaps are tested.
            if (!g_AllCombatants[i].p_IsDead)
            {
                if (futureCharRect.Location == g_AllCombatants[i].p_FightingPosition)
                {
                    return CombatCollide.FRIEND;
                }
            }
        }

        BaseCharacter enemy;
        bool isFriend = false;
        foreach (BaseCharacter ch in g_AllCombatants)
        {
            enemy = ch;

            Rectangle enemyRec = new Rectangle(enemy.p_FightingPosition.X, enemy.p_FightingPosition.Y, 64, 64);

            // A partial overlap with a living combatant other than the mover. For example, the
            // mover at (64,288) stepping right to (96,288) overlaps an enemy at (128,320), because
            // the 64-pixel squares share a 32 by 32 area.
            if (futureCharRect.IntersectsWith(enemyRec) && currentCharRect.Location != enemyRec.Location && !enemy.p_IsDead)
            {
                if ((GetCurrentCombatant().p_IsMonster && enemy.p_IsMonster) ||
                    (!GetCurrentCombatant().p_IsMonster && !enemy.p_IsMonster))
                {
                    // An overlapping ally is remembered in m_Target, and the scan goes on in case
                    // an enemy also overlaps.
                    m_Target = enemy;
                    isFriend = true;
                    continue;
                }
                else
                {
                    // The first overlapping opponent becomes m_Target and the result is ENEMY.
                    m_Target = enemy;

                    Log.WriteToLog("");
                    Log.WriteToLog(GetCurrentCombatant().p_Name + " bumps into Enemy Character: " + m_Target.p_Name);

                    // Save currentPosition for overlap graphic
                    if (!GetCurrentCombatant().m_ActiveWeapon.p_Ranged)
                    {
                        // Melee attackers start the overlap graphic at the destination square.
                        GetCurrentCombatant().m_OverLap.startOverLap(futureCharRect.Location);
                    }

                    // Party members turn toward the target when it is to their left or right;
                    // equal X leaves the facing unchanged.
                    if (!GetCurrentCombatant().p_IsMonster)
                    {
                        //Check to see which direction to look 
                        if (GetCurrentCombatant().p_FightingPosition.X < m_Target.p_FightingPosition.X)
                        {
                            ((Character)GetCurrentCombatant()).bFacingRight = true;
                            Log.WriteToLog("Look Right!!!");
                        }
                        else if (GetCurrentCombatant().p_FightingPosition.X > m_Target.p_FightingPosition.X)
                        {
                            ((Character)GetCurrentCombatant()).bFacingRight = false;
                            Log.WriteToLog("Look Left!!!");
                        }
                    }

                    return CombatCollide.ENEMY;
                }
            }
        }

        // Overlapping only allies lets the step go ahead as NOTHING, with the overlap graphic
        // started at the destination.
        if (isFriend)
        {
            // Save currentPosition for overlap graphic
            GetCurrentCombatant().m_OverLap.startOverLap(futureCharRect.Location);
            return CombatCollide.NOTHING;
        }

        // Obstacles and force fields block with WALL and also start the overlap graphic.
        foreach (CombatObstacle co in g_CurrentCombatObstacles)
        {
            Rectangle coRec = new Rectangle(co.m_LocOnCombat, co.m_Size);
            if (futureCharRect.IntersectsWith(coRec))
            {
                Log.WriteToLog("Hit Combat Obstacle!");
                // Save currentPosition for overlap graphic
                GetCurrentCombatant().m_OverLap.startOverLap(futureCharRect.Location);
                return CombatCollide.WALL;
            }
        }

        //See if it hits a forcefield
        foreach (ForceField ff in Combat.forceFieldArray)
        {
            if (futureCharRect.IntersectsWith(ff.m_ForceFieldRect))
            {
                Log.WriteToLog("Hit Force Field!");
                GetCurrentCombatant().m_OverLap.startOverLap(futureCharRect.Location);
                return CombatCollide.WALL;
            }
        }

        return CombatCollide.NOTHING;
    }

    Direction ReturnDirectionFromPoints(Point startPoint, Point endPoint)
    {
        // The larger difference picks the axis: from (64,64) to (96,64), xDif is -32, giving
        // RIGHT. Equal magnitudes, including the same point, give NOWHERE.
        int xDif = startPoint.X - endPoint.X;
        int yDif = startPoint.Y - endPoint.Y;

        if (Math.Abs(xDif) == Math.Abs(yDif))
        {
            Log.WriteToLog("***Error: ReturnDirectionFromPoints detected a diagonal: start: " + startPoint + ". end: " + endPoint);
            return Direction.NOWHERE;
        }
        else if (Math.Abs(xDif) > Math.Abs(yDif))
        {
            if (xDif > 0)
            {
                return Direction.LEFT;
            }
            else
            {
                return Direction.RIGHT;
            }
        }
        else
        {
            if (yDif > 0)
            {
                return Direction.UP;
            }
            else
            {
                return Direction.DOWN;
            }
        }
    }

    public bool CheckIfCharactersMoveIsOver()
    {
        // The turn ends once moves used reach the allowance, or at once when the allowance is 0 or
        // less. A melee attack adds 3 moves, so with an allowance of 3 an attack ends the turn.
        if (GetCurrentCombatant().p_NumOfMovements <= m_CharacterMovements || GetCurrentCombatant().p_NumOfMovements <= 0)
        {
            IncrementAllCombatantsIterator();
            return true;
        }
        return false;
    }

    //This function is only called after making sure the path is clear.
    //Not to be confused with the function in Character Commands.
    void MoveCharacter(Direction moveDir)
    {
        // Moves the current combatant one cell, counts the move, plays a terrain step sound, and
        // then applies fire walls, effect positions and adjacency at the new spot.
        m_CharacterMovements++;

        Point tmpPoint = new Point();
        tmpPoint = GetCurrentCombatant().p_FightingPosition;

        switch (moveDir)
        {
            case Direction.UP:
                // -32 here matches COMBAT_MOVE_DISTANCE.
                tmpPoint.Y += -32;
                GetCurrentCombatant().p_FightingPosition = tmpPoint;
                break;
            case Direction.DOWN:
                tmpPoint.Y += Combat.COMBAT_MOVE_DISTANCE;
                GetCurrentCombatant().p_FightingPosition = tmpPoint;
                break;
            case Direction.LEFT:
                tmpPoint.X += -32;
                GetCurrentCombatant().p_FightingPosition = tmpPoint;
                break;
            case Direction.RIGHT:
                tmpPoint.X += Combat.COMBAT_MOVE_DISTANCE;
                GetCurrentCombatant().p_FightingPosition = tmpPoint;
                break;
        }

        // Play random step sound.
        switch (PartyOfCharacters.m_TerrainType)
        {
            case Globals.TERRAIN.GRASS:
			case Globals.TERRAIN.BADGRASS:
				TerraAegrus.soundController.PlayRandomFileFromDirectory("RandomStepGrass", true);
                break;
            case Globals.TERRAIN.TREES:
			case Globals.TERRAIN.BADTREES:
				TerraAegrus.soundController.PlayRandomFileFromDirectory("RandomStepTrees", true);
                break;
            case Globals.TERRAIN.ROAD:
                // On road terrain the road sound plays only for X from 160 to 384 (cells 5 to 12);
                // elsewhere grass plays.
                if (TerraAegrus.m_Combat.GetCurrentCombatant().p_FightingPosition.X >= Combat.COMBAT_MOVE_DISTANCE * 5 && TerraAegrus.m_Combat.GetCurrentCombatant().p_FightingPosition.X <= Combat.COMBAT_MOVE_DISTANCE * 12)
                {
					TerraAegrus.soundController.PlayRandomFileFromDirectory("RandomStepRoad", true);
                }
                else
                {
					TerraAegrus.soundController.PlayRandomFileFromDirectory("RandomStepGrass", true);
                }
                break;
            case Globals.TERRAIN.CABIN:
				TerraAegrus.soundController.PlayRandomFileFromDirectory("RandomStepRoad", true);
                break;
            case Globals.TERRAIN.DESERT:
				TerraAegrus.soundController.PlayRandomFileFromDirectory("RandomStepDesert", true);
                break;
            case Globals.TERRAIN.SWAMP:
				TerraAegrus.soundController.PlayRandomFileFromDirectory("RandomStepSwamp", true);
                break;
            default:
                Log.WriteToLog("***Warning: Unknown terrain type to play random step. Terrain Type: " + PartyOfCharacters.m_TerrainType);
                TerraAegrus.soundController.PlayRandomFileFromDirectory("RandomStepTrees", true);
                break;
        }

        // Fire wall damage is checked at the new square, and effects attached to the mover follow
        // it.
        CheckFireWallStepOn();
        TerraAegrus.m_Managers.m_SpecialEffectManager.UpdateEpiCenter(GetCurrentCombatant(), GetCurrentCombatant().p_FightingPosition);
        ManagePossibleAdjacentEnemyPoints();
    }

    void ManagePossibleAdjacentEnemyPoints()
    {
        // Only party members keep a list of adjacent enemy points; the call does nothing for
        // monsters.
        if (GetCurrentCombatant().p_IsMonster)
        {
            return;
        }

        Point startPoint = GetCurrentCombatant().p_FightingPosition;
        List<Point> tmpList = ReturnEnemiesAdjacentToCurrentCombatant();
		((Character)GetCurrentCombatant()).m_PossilbAdjacentEnemyPoints.Clear();
        foreach (Point pt in tmpList)
        {
            ((Character)GetCurrentCombatant()).m_PossilbAdjacentEnemyPoints.Add(pt);
        }
    }

    public List<Point> ReturnEnemiesAdjacentToCurrentCombatant()
    {
        // Returns the positions of living opponents of the current combatant whose top-left sits
        // exactly at one of eleven offsets around it. In cell units these are (1,-2), (2,-1),
        // (2,0), (2,1), (1,2), (0,2), (-1,2), (-2,1), (-2,0), (-2,-1), (-1,-2). Opponents at any
        // other offset are not counted.
        List<Point> listToSend = new List<Point>();

        Point startPoint = GetCurrentCombatant().p_FightingPosition;
        List<Point> possilbleEnemies = new List<Point>();
        possilbleEnemies.Add(new Point(startPoint.X + Combat.COMBAT_MOVE_DISTANCE, startPoint.Y - COMBAT_MOVE_DISTANCE * 2));
        possilbleEnemies.Add(new Point(startPoint.X + COMBAT_MOVE_DISTANCE * 2, startPoint.Y - Combat.COMBAT_MOVE_DISTANCE));
        possilbleEnemies.Add(new Point(startPoint.X + COMBAT_MOVE_DISTANCE * 2, startPoint.Y));
        possilbleEnemies.Add(new Point(startPoint.X + COMBAT_MOVE_DISTANCE * 2, startPoint.Y + Combat.COMBAT_MOVE_DISTANCE));
        possilbleEnemies.Add(new Point(startPoint.X + Combat.COMBAT_MOVE_DISTANCE, startPoint.Y + COMBAT_MOVE_DISTANCE * 2));
        possilbleEnemies.Add(new Point(startPoint.X, startPoint.Y + COMBAT_MOVE_DISTANCE * 2));
        possilbleEnemies.Add(new Point(startPoint.X - Combat.COMBAT_MOVE_DISTANCE, startPoint.Y + COMBAT_MOVE_DISTANCE * 2));
        possilbleEnemies.Add(new Point(startPoint.X - COMBAT_MOVE_DISTANCE * 2, startPoint.Y + Combat.COMBAT_MOVE_DISTANCE));
        possilbleEnemies.Add(new Point(startPoint.X - COMBAT_MOVE_DISTANCE * 2, startPoint.Y));
        possilbleEnemies.Add(new Point(startPoint.X - COMBAT_MOVE_DISTANCE * 2, startPoint.Y - Combat.COMBAT_MOVE_DISTANCE));
        possilbleEnemies.Add(new Point(startPoint.X - Combat.COMBAT_MOVE_DISTANCE, startPoint.Y - COMBAT_MOVE_DISTANCE * 2));

        foreach (BaseCharacter b in g_AllCombatants)
        {
            // Comparing p_IsMonster keeps only the other side; dead combatants are left out.
            if (possilbleEnemies.Contains(b.p_FightingPosition) && (b.p_IsMonster != GetCurrentCombatant().p_IsMonster) && (!b.p_IsDead))
            {
                listToSend.Add(b.p_FightingPosition);
            }
        }
        return listToSend;
    }

    // Add characters attack and defense values to calculate speed.
    public void AttackCharater(BaseCharacter target)
    {
        // An attack between two party members is only logged and then carried out.
        if (!GetCurrentCombatant().p_IsMonster && !target.p_IsMonster)
        {
            Log.WriteToLog("***Error: There is no way to hit your own team member!");
        }

        BaseCharacter.ATTACK attack = GetCurrentCombatant().IsAttackSuccessful(target);
        int finalDamage = 0;
        bool isDead = false;
        string combatText = "";
        // Damage text is drawn 10 pixels into the target's square, and a hit moves it 5 more to
        // the right.
        Point loc = new Point(target.p_FightingPosition.X + 10, target.p_FightingPosition.Y + 10);

        switch (attack)
        {
            case BaseCharacter.ATTACK.MISS:
                TerraAegrus.soundController.PlayRandomFileFromDirectory("RandomSwordSwingMiss");
                combatText = GetCurrentCombatant().p_Name + " misses " + target.p_Name + ".";

                break;
            case BaseCharacter.ATTACK.HIT:
                // Hits and cataclysmic hits both go through SendReceiveDamageObject, which fills
                // the combat text, death flag and final damage.
                this.SendReceiveDamageObject( target, out combatText, out isDead, out finalDamage, false);
                loc.X += 5;

                PlayWeaponHitFx();

                if (isDead)
                {
					TerraAegrus.soundController.PlaySound(@"SoundData\Death\" + target.p_SoundDead);

					if (!GetCurrentCombatant().p_IsMonster)
					{
						// The killing party member gets the target's full experience at once, on
						// top of the shared pool paid out by CollectTreasure.
						Log.WriteToLog("Target killed. Recieving following experience: " + target.p_ExperienceValueWorth);
						((Character)GetCurrentCombatant()).p_Experience += target.p_ExperienceValueWorth;
					}
				}
                else
                {
                    // A surviving party member who takes damage gets a portrait blood splat and a
                    // pain sound.
                    if (finalDamage != 0 && !target.p_IsMonster)
                    {
                        DrawBloodSplatOnPotrait bs = new DrawBloodSplatOnPotrait(((Character)target).p_Identifier);
                        PlayPCHitSoundEffect((Character)target);
                    }
                }

                if (finalDamage != 0)
                {
                    // Splats burst from the centre of the target's square; the pixel count passed
                    // is 2 × finalDamage × -1.
                    PopulateBloodSplats(new Point(target.p_FightingPosition.X + Combat.COMBAT_MOVE_DISTANCE, target.p_FightingPosition.Y + Combat.COMBAT_MOVE_DISTANCE), 2 * finalDamage * -1, target.m_BloodColor);
                }
                break;
            case BaseCharacter.ATTACK.CATACLYSMIC:

                this.SendReceiveDamageObject( target, out combatText, out isDead, out finalDamage, true );
                loc.X += 5;

                PlayWeaponHitFx();

                TerraAegrus.soundController.PlaySound(@"SoundData\CatastrophicHit.wav");

                if (isDead)
                {
                    // Blocks the calling thread for 100 ms so the death sound follows the
                    // cataclysmic hit sound.
                    System.Threading.Thread.Sleep(100);
					TerraAegrus.soundController.PlaySound(@"SoundData\Death\" + target.p_SoundDead);

					if (finalDamage != 0)
					{
						// A cataclysmic kill throws 2500 blood pixels over a radius of 100.
						PopulateBloodSplats(new Point(target.p_FightingPosition.X + Combat.COMBAT_MOVE_DISTANCE, target.p_FightingPosition.Y + Combat.COMBAT_MOVE_DISTANCE), 2500, target.m_BloodColor, 100);
					}

					if (!GetCurrentCombatant().p_IsMonster)
					{
						Log.WriteToLog("Target killed. Recieving following experience: " + target.p_ExperienceValueWorth);
						((Character)GetCurrentCombatant()).p_Experience += target.p_ExperienceValueWorth;
					}
				}
                else
                {
                    if (finalDamage != 0)
                    {
                        PopulateBloodSplats(new Point(target.p_FightingPosition.X + Combat.COMBAT_MOVE_DISTANCE, target.p_FightingPosition.Y + Combat.COMBAT_MOVE_DISTANCE), 10 * finalDamage * -1, target.m_BloodColor, 35);
                    }
                }
                if (!target.p_IsMonster)
                {
                    DrawBloodSplatOnPotrait bs = new DrawBloodSplatOnPotrait(((Character)target).p_Identifier);
                }
                break;
        }

        m_CombatTextManager.AddCombatText(combatText);


		// Melee uses up 3 moves; ranged attacks add none here.
		if (!GetCurrentCombatant().m_ActiveWeapon.p_Ranged)
		{
			m_CharacterMovements += 3;
		}

        // The damage number is shown at loc, with the attack result passed along.
        TerraAegrus.DrawTextOnScreen
        powerOutall = new TerraAegrus.DrawTextOnScreen(finalDamage.ToString(), loc, 2, attack);
        ManagePossibleAdjacentEnemyPoints();
    }

    /// <summary>
    /// Plays a random hit sound from the active weapon's list, or "HitPunch1.wav" when the list is
    /// empty.
    /// </summary>
    void PlayWeaponHitFx()
    {
        string sSoundFileName;
		if (GetCurrentCombatant().m_ActiveWeapon.p_HitFx.Count > 0)
		{
			sSoundFileName = GetCurrentCombatant().m_ActiveWeapon.p_HitFx[Utility.Rnd.Next(GetCurrentCombatant().m_ActiveWeapon.p_HitFx.Count)];
		}
		else
		{
			sSoundFileName = "HitPunch1.wav";			
		}
        TerraAegrus.soundController.PlaySound(@"SoundData\HitFx\" + sSoundFileName);

    }

    /// <summary>
    /// Raw damage comes from the attacker, the target reduces it through RecieveBlow, and the text
    /// reports raw damage, the target's absorption percentage and the final damage.
    /// </summary>
    void SendReceiveDamageObject(BaseCharacter target, out string sCombatText, out bool isDead, out int finalDamage, bool isCatastrophicHit)
    {
        int dTmp = GetCurrentCombatant().ReturnDamageToInflict(isCatastrophicHit);

        Damage d = new Damage(isCatastrophicHit, dTmp);

        DamageReturned dr = target.RecieveBlow(d);

        isDead = dr.p_IsDead;
        finalDamage = dr.p_Damage;
        sCombatText = GetCurrentCombatant().p_Name + " hits " + target.p_Name + " for " + dTmp + ". Absorbed " + target.ReturnTotalArmorAbsorption() + "%. Final Dmg = " + finalDamage + ".";
    }

    /// <summary>
    /// Spawns numOfPixels blood pixels around epicenter, each with a jittered colour, a random
    /// distance and angle, and a random scale. Pixels landing outside 0 to 608 across or 0 to 576
    /// down are dropped. A count of 0 or less adds nothing.
    /// </summary>
    public void PopulateBloodSplats(Point epicenter, int numOfPixels, Color c, int blastRadius)
    {
        Rectangle r = new Rectangle();
        Rectangle r2 = new Rectangle();
        Color clr = new Color();

        for (int i = 0; i < numOfPixels; i++)
        {
            // Each channel moves by 0 to 24 in a direction set by Utility.plusMinusOne() and is
            // then clamped to 0 to 255.
            int xVar = c.R + Utility.plusMinusOne() * Utility.Rnd.Next(25);
            int yVar = c.B + Utility.plusMinusOne() * Utility.Rnd.Next(25);
            int zVar = c.G + Utility.plusMinusOne() * Utility.Rnd.Next(25);

            if (xVar < 0)
                xVar = 0;
            if (yVar < 0)
                yVar = 0;
            if (zVar < 0)
                zVar = 0;
            if (xVar > 255)
                xVar = 255;
            if (yVar > 255)
                yVar = 255;
            if (zVar > 255)
                zVar = 255;

            // xVar came from red, zVar from green and yVar from blue, so the arguments are in red,
            // green, blue order.
            clr = Color.FromArgb(xVar, zVar, yVar);

            double nDistribution = 0;
            double nShapeDistribAdjust = 0;

            // A roll of 1 to 100 sets the base distance: 50 % at 0, 30 % at 20, 15 % at 40, 5 % at
            // 60. For example, a roll of 73 gives 20, and NextDouble 0.5 with radius 20 adds 10,
            // placing the pixel 30 away.
            int roll = Utility.Rnd.Next(100) + 1;
            if (roll <= 50)
                nDistribution = 0F;
            else if (roll <= 80)
                nDistribution = 20F;
            else if (roll <= 95)
                nDistribution = 40F;
            else
                nDistribution = 60F;

            nShapeDistribAdjust = nDistribution + (Utility.Rnd.NextDouble() * blastRadius);

            // A random value from 0 up to 360 is used as the Sin and Cos argument to spread pixels
            // around the centre.
            double dir = Utility.Rnd.NextDouble() * 360;

            double x = nShapeDistribAdjust * Math.Sin(dir);
            double y = nShapeDistribAdjust * Math.Cos(dir);

            Point point = new Point(epicenter.X, epicenter.Y);
            point.X += (int)x;
            point.Y += (int)y;

            if (point.X > (0) && point.Y > 0 && point.Y < 576 && point.X < 608)
            {
                r.Location = point;
                r.Width = Utility.Rnd.Next(3) + 1;
                r.Height = Utility.Rnd.Next(3) + 1;
                r2.Location = new Point();
                r2.Width = 1;
                r2.Height = 1;

                // Scale is 0 to 3, rounded to two decimals.
                double scale = 3F * Utility.Rnd.NextDouble();
                scale = Math.Round(scale, 2, MidpointRounding.AwayFromZero);

                m_ArrayListBlootSplatPointf.Add(new BloodSplat(clr, new PointF((float)point.X, (float)point.Y), (float)scale));
            }
        }
    }

    public void PopulateBloodSplats(Point epicenter, int numOfPixels, Color colorPoint)
    {
        // Default blast radius of 20.
        PopulateBloodSplats(epicenter, numOfPixels, colorPoint, 20);  
    }

    /// <summary>
    /// The main character uses a gendered set (male 1 to 2, female 1 to 4); each named companion
    /// has a set of numbered clips. A name matching no case leaves the file name empty, so the path
    /// ends at the directory.
    /// </summary>
    public static void PlayPCHitSoundEffect(Character character)
    {
        string sSoundFile = "";
        int soundNum;
        if (character.p_IsMainCharacter)
        {
            if (character.p_IsMale)
            {
                soundNum = Utility.Rnd.Next(2) + 1;
                sSoundFile = "MainMale" + soundNum + ".wav";
            }
            else
            {
                soundNum = Utility.Rnd.Next(4) + 1;
                sSoundFile = "MainFemale" + soundNum + ".wav";
            }
        }
        else
        {
            switch (character.p_Name)
            {
                case "Gareth":
                    {
                        soundNum = Utility.Rnd.Next(3) + 1;
                        sSoundFile = character.p_Name + soundNum + ".wav";
                    }
                    break;
                case "Urso":
                    {
                        soundNum = Utility.Rnd.Next(3) + 1;
                        sSoundFile = character.p_Name + soundNum + ".wav";
                    }
                    break;
                case "Alit":
                    {
                        soundNum = Utility.Rnd.Next(4) + 1;
                        sSoundFile = character.p_Name + soundNum + ".wav";
                        break;
                    }
                case "Zeke":
                    {
                        soundNum = Utility.Rnd.Next(5) + 1;
                        sSoundFile = character.p_Name + soundNum + ".wav";
                    }
                    break;
                case "Saskia":
                    {
                        soundNum = Utility.Rnd.Next(5) + 1;
                        sSoundFile = character.p_Name + soundNum + ".wav";
                    }
                    break;
                case "Lysander":
                    {
                        soundNum = Utility.Rnd.Next(5) + 1;
                        sSoundFile = character.p_Name + soundNum + ".wav";
                    }
                    break;
                case "Madoc":
                    {
                        soundNum = Utility.Rnd.Next(6) + 1;
                        sSoundFile = character.p_Name + soundNum + ".wav";
                    }
                    break;
                case "Hazma":
                    {
                        soundNum = Utility.Rnd.Next(4) + 1;
                        sSoundFile = character.p_Name + soundNum + ".wav";
                    }
                    break;
             }
        }
        TerraAegrus.soundController.PlaySound(@"SoundData\PartySounds\" + sSoundFile);
    }

    /// <summary>
    /// Applies fire wall damage once for every flame wall overlapping the current combatant, so
    /// standing in two walls means two calls.
    /// </summary>
    void CheckFireWallStepOn()
    {
        foreach (FlameWall f in Combat.flameWallArray)
        {
            if (f.m_FlameWallRect.IntersectsWith(GetCurrentCombatant().p_FightingRectangle))
            {
                MagicSpellManager.DoFireWallDamage(GetCurrentCombatant());
            }
        }
    }
}
