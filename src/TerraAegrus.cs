/*
 * Runs the whole game from one class. The constructor builds the sound controller, the config
 * values and the named on-screen buttons. After that, the input handlers and the per-frame
 * OnRender all branch on the static CURRENT_STATE. Keyboard and mouse events go first to whichever
 * overlay is open (genericMessageBox, genericWindow or genericSoundOptionsWindow); only when none
 * is open do they move the party, pick combat targets or fire the buttons in the Buttons
 * dictionary. A world-map step runs through MoveWorldParty: future position, collision, town entry
 * or exit, terrain, hotspots, regeneration, ambush zones, random encounters, and finally a
 * background thread that walks chasing monster parties toward the party. That thread and BoatRide
 * set party flags that make every input handler drop events until they finish, and ManageButtons
 * is re-run after anything that changes which buttons apply.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Tao.OpenGl;
using Tao.Sdl;
using System.Threading;
using System.Configuration;
using System.Xml;
using System.Xml.Serialization;


public class TerraAegrus
{

	public const float DESIRED_FRAME_RATE = 50;

    // The 800x600 layout: the combat board is the 608 pixels left of the side panel (member
    // buttons 608-723, portraits 723-787, edge to 800) and 576 pixels tall, 18 rows of 32.
    public static readonly Size CHARACTER_INFO_BOX_SIZE = new Size(115, 96);
    public static readonly Size PARTY_PICTURE_BOX_SIZE = new Size(64, 64);
    public static readonly Size INFO_GAME_WINDOW_SIZE = new Size(13, 600);
    public const int Y_OFFSET_BUT_SPECIAL_MOVES_WINDOW = 24;

    // Our absoluate dimensions for game play
    public static Size m_ClientSize;
    /// <summary>
    /// Created in InitializeGraphicsAndSound and used by every DrawText call in OnRender and in
    /// DrawTextOnScreen.Draw, so it has to exist before the first frame is drawn.
    /// </summary>
    public static FontEngine m_FontEngine;

    /// <summary>
    /// Single holder for the targeting, spell, missile, special-effect and blink-button managers.
    /// The constructor creates it before anything else so later setup code can reach them.
    /// </summary>
    public static Managers m_Managers;

    /// <summary>
    /// One Combat object for the whole run, created when the type is initialized. InitCombat reuses
    /// it for every fight instead of replacing it.
    /// </summary>
    public static Combat m_Combat = new Combat();

    /// <summary>
    /// Button registry keyed by each button's m_Name. The constructor fills it, ManageButtons and
    /// ManageWorldMapButtons look buttons up by name, and the mouse-up handlers dispatch on the
    /// same strings, so a renamed button has to be changed in all of these places.
    /// </summary>
    public static Dictionary<string, GenericButton> Buttons = new Dictionary<string, GenericButton>();
    /// <summary>
    /// Main overlay window. When it is non-null it takes keys and clicks before the map or combat
    /// board does. Assigning a new window here is how most actions open a screen.
    /// </summary>
    public static GenericWindow genericWindow;
    /// <summary>
    /// Sound options overlay, checked before genericWindow for mouse events in START_SEQUENCE. In
    /// COMBAT it is checked before genericWindow on mouse up but after it on mouse down and mouse
    /// move.
    /// </summary>
    public static GenericWindow genericSoundOptionsWindow;
    /// <summary>
    /// Modal message box. On the world map it gets keys ahead of genericWindow, and in OnRender it
    /// is drawn after the window so it appears on top.
    /// </summary>
    public static GenericWindow genericMessageBox;
    /// <summary>
    /// Created first in the constructor; if construction fails the process exits. LoadConfigXML and
    /// most later code call into it without null checks.
    /// </summary>
    public static SoundController soundController;

    /// <summary>
    /// World-map hotspots currently inside the draw box. PopulateObjectsToDrawOnWorldMap adds and
    /// removes them, and OnRender draws them.
    /// </summary>
    public static List<HotSpots.Hotspot> m_HotSpotsToDrawOnScreenArray = new List<HotSpots.Hotspot>();
    /// <summary>
    /// Monster parties to draw on the world map. PopulateObjectsToDrawOnWorldMap adds them, and
    /// OnRender removes dead ones while drawing. The chase thread also reads this list to block the
    /// cells of other parties.
    /// </summary>
    public static List<MonsterParty> m_MonsterPartiesToDrawOnScreenArray = new List<MonsterParty>();
    /// <summary>
    /// Scout parties close enough to pursue the player. After each step their m_NumOfChaseSteps is
    /// re-rolled, and CheckIfMonstersCaughtUp walks them on a background thread.
    /// </summary>
    public static List<MonsterParty> m_MonsterPartiesThatIsChasingYouArray = new List<MonsterParty>();

    /// <summary>
    /// World-map key-repeat gate. While true, HandleKeyPress drops world-map keys until
    /// HandleKeyUpEvent clears it. It is set when a scout starts chasing, after leaving a town, and
    /// on the first key pressed while a chase is on.
    /// </summary>
    public static bool m_bRequireKeyUpToContinue = false;

    /// <summary>
    /// Set when the main menu is opened from a button. While true, world-map and town mouse events
    /// go straight to genericWindow, ahead of the message box.
    /// </summary>
    public static bool bShowWorldMap_MainMenu = false;

    /// <summary>
    /// Starts in LOADING. OnRender moves it to START_SEQUENCE once loading finishes; after that,
    /// input, button setup and movement all switch on it.
    /// </summary>
    public static STATE CURRENT_STATE = STATE.LOADING;

    /// <summary>
    /// Seconds since the previous frame, refreshed at the start of every OnRender. It drives sound,
    /// mouse timing, combat timers and all animations.
    /// </summary>
    public static float elapsedTime = 0;
    public static float CurrentFrameRate = 0;
    public static uint LastStatsUpdateFrames = 0;
    public static double LastStatsUpdateTime = 0;
    public static float lastFrameTime = 0;

    /// <summary>
    /// When true, OnRender draws the full-screen DimBackGround texture over the map, behind the
    /// side panel and any open window.
    /// </summary>
    public static bool bDim = false;

    /// <summary>
    /// X of the melee button. The ranged, magic and pass-turn buttons follow at 37-pixel steps: 59,
    /// 96, 133 and 170.
    /// </summary>
    int CombatButtonXLocation = 59;

    /// <summary>
    /// Double-click window in seconds. A mouse-down that arrives while MyMouse.mouse_elapsedTime is
    /// still below 0.4 counts as a double click.
    /// </summary>
    private float m_DoubleClickTime;

    /// <summary>
    /// Tile codes per row in the Tiles and TownTiles textures (texture width / 32). They stay 0
    /// until the LOADING state has created the textures, and the map drawing divides by them.
    /// </summary>
    private static int m_WorldMapTilesWidth = 0;
    private static int m_TownTilesWidth = 0;

    /// <summary>
    /// Scratch point and rectangles reused by the drawing code in OnRender. Values from one draw
    /// carry over into the next unless they are overwritten, so each draw sets every field it
    /// relies on.
    /// </summary>
    private Point aPoint = new Point();
    private Point aMousePoint = new Point();

    private Rectangle aRect = new Rectangle(0, 0, 0, 0);
    private Rectangle aRect2 = new Rectangle(0, 0, 0, 0);



    /// <summary>
    /// OnRender reads this thread's ThreadState every LOADING frame. The loading screen only
    /// advances once the field is set and the thread no longer reports Running.
    /// </summary>
    public Thread m_ThreadLoading;
    /// <summary>
    /// Lock held for the whole of CheckIfMonstersCaughtUp. A second chase thread started while one
    /// is running waits here and then runs its own pass.
    /// </summary>
    static private readonly Object CheckIfMonstersCaughtUp_locker = new Object();

    // SDL
    public static IntPtr m_SdlPointer;

    // Define constructor for class
    public TerraAegrus() {

        // Created first because LoadConfigXML and the button setup below do not need it, but input
        // and rendering reach all the managers through it.
        m_Managers = new Managers();
        m_ClientSize = new Size(800, 600);
        m_DoubleClickTime = 0.4f;
        // Sound setup is the one step guarded here: a failure logs the exception, shows an error
        // dialog and ends the process with exit code -1, so no later step runs without a sound
        // controller.
        try{
            soundController = new SoundController();
        }catch(Exception e){
            Log.WriteToLog("***Error: Could not load SoundController. Exception: " + e.Message);
            MessageBox.Show("Could not loud Sound Engine. Please send the log file located in install directory (if one exists) to support@studio.example.  Sorry for the inconvenience.", "Internal Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            System.Environment.Exit(-1);
        }
        // Has to come after the sound controller exists, because it sets the music volume through
        // soundController.
        LoadConfigXML(true);

        Globals.PopulateGlobalContainers();

        // The four member rows of the side panel start at y 146, 242, 338 and 434, 96 pixels apart
        // (the height of CHARACTER_INFO_BOX_SIZE). Within a row, the magic button is at x 632,
        // inventory at 662 and stats at 692.
        int offset = 610;
        // The trailing digit in each name is the party member index; HandleLeftMouseUp maps it to
        // PartyMembers[n] and ManageWorldMapButtons rebuilds it from p_Identifier.
        GenericButton aButton = new GenericButton(GenericButton.CHARACTER_INVENTORY);
        aButton.LocationOnScreen.Location = new Point(offset + 52, 146);
        aButton.m_Name = "Inventory0";

        GenericButton aButton2 = new GenericButton(GenericButton.CHARACTER_INVENTORY);
        aButton2.LocationOnScreen.Location = new Point(offset + 52, 242);
        aButton2.m_Name = "Inventory1";

        GenericButton aButton3 = new GenericButton(GenericButton.CHARACTER_INVENTORY);
        aButton3.LocationOnScreen.Location = new Point(offset + 52, 338);
        aButton3.m_Name = "Inventory2";

        GenericButton aButton4 = new GenericButton(GenericButton.CHARACTER_INVENTORY);
        aButton4.LocationOnScreen.Location = new Point(offset + 52, 434);
        aButton4.m_Name = "Inventory3";

        GenericButton aButton5 = new GenericButton(GenericButton.CHARACTER_STATS);
        aButton5.LocationOnScreen.Location = new Point(offset + 82, 146);
        aButton5.m_Name = "Stats0";

        GenericButton aButton6 = new GenericButton(GenericButton.CHARACTER_STATS);
        aButton6.LocationOnScreen.Location = new Point(offset + 82, 242);
        aButton6.m_Name = "Stats1";

        GenericButton aButton7 = new GenericButton(GenericButton.CHARACTER_STATS);
        aButton7.LocationOnScreen.Location = new Point(offset + 82, 338);
        aButton7.m_Name = "Stats2";

        GenericButton aButton8 = new GenericButton(GenericButton.CHARACTER_STATS);
        aButton8.LocationOnScreen.Location = new Point(offset + 82, 434);
        aButton8.m_Name = "Stats3";

        GenericButton aButton9 = new GenericButton(GenericButton.CHARACTER_MAGIC);
        aButton9.LocationOnScreen.Location = new Point(offset + 22, 146);
        aButton9.m_Name = "Magic0";

        GenericButton aButton10 = new GenericButton(GenericButton.CHARACTER_MAGIC);
        aButton10.LocationOnScreen.Location = new Point(offset + 22, 242);
        aButton10.m_Name = "Magic1";

        GenericButton aButton11 = new GenericButton(GenericButton.CHARACTER_MAGIC);
        aButton11.LocationOnScreen.Location = new Point(offset + 22, 338);
        aButton11.m_Name = "Magic2";

        GenericButton aButton12 = new GenericButton(GenericButton.CHARACTER_MAGIC);
        aButton12.LocationOnScreen.Location = new Point(offset + 22, 434);
        aButton12.m_Name = "Magic3";

        // Main menu shares the bottom-left slot (0,568) with the hidden combat sound button;
        // ManageButtons decides which of the two is visible.
        GenericButton aButton14 = new GenericButton(GenericButton.MAIN_MENU_WORLDMAP);
        aButton14.LocationOnScreen.Location = new Point(0, 568);
        aButton14.m_Name = "MainMenu";

        // Reads the registry before choosing the image, so the lock button shows UNLOCK only when
        // ShareWare.IsFullVersion reports a full version.
        ShareWare.CheckRegistryForFullVersion();
        GenericButton aButton18;
        if (ShareWare.IsFullVersion())
        {
            aButton18 = new GenericButton(GenericButton.UNLOCK);
        }
        else
        {
            aButton18 = new GenericButton(GenericButton.LOCK);
        }
        aButton18.LocationOnScreen.Location = new Point(101, 568);
        aButton18.m_Name = "ShareWareLock";

        // All combat buttons start hidden; Combat.ManageCombatButtons (called through
        // ManageButtons) shows the ones that apply when a fight starts.
        GenericButton Combat0 = new GenericButton(GenericButton.COMBAT_SOUND_OPTIONS);
        Combat0.LocationOnScreen.Location = new Point(0, 568);
        Combat0.m_Name = "CombatSoundButton";
        Combat0.IsVisible = false;

        GenericButton Combat1 = new GenericButton(GenericButton.MELEE_BUTTON);
        Combat1.LocationOnScreen.Location = new Point(CombatButtonXLocation, 568);
        Combat1.m_Name = "MeleeButton";
        Combat1.IsVisible = false;

        GenericButton Combat2 = new GenericButton(GenericButton.RANGED_BUTTON);
        Combat2.LocationOnScreen.Location = new Point(CombatButtonXLocation + 37, 568);
        Combat2.m_Name = "RangedButton";
        Combat2.IsVisible = false;

        GenericButton Combat3 = new GenericButton(GenericButton.MAGIC_BUTTON);
        Combat3.LocationOnScreen.Location = new Point(CombatButtonXLocation + 74, 568);
        Combat3.m_Name = "MagicButton";
        Combat3.IsVisible = false;

        GenericButton Combat9 = new GenericButton(GenericButton.PASS_TURN);
        Combat9.LocationOnScreen.Location = new Point(CombatButtonXLocation + 111, 568);
        Combat9.m_Name = "PassTurn";
        Combat9.IsVisible = false;

        // Quick-cast slots sit at x 411 and 512, 101 pixels apart. This matches the 101-pixel step
        // OnRender uses when writing the spell names in these slots.
        GenericButton Combat10 = new GenericButton(GenericButton.QUICK_CAST);
        Combat10.LocationOnScreen.Location = new Point(411, 568);
        Combat10.m_Name = "QuickCastOne";
        Combat10.IsVisible = false;

        GenericButton Combat11 = new GenericButton(GenericButton.QUICK_CAST);
        Combat11.LocationOnScreen.Location = new Point(411 + 101, 568);
        Combat11.m_Name = "QuickCastTwo";
        Combat11.IsVisible = false;

        // Reorder arrows: up at x 612, down at x 622, each 5 pixels below the top of its member's
        // row (151, 247, 343, 439).
        GenericButton aButton19 = new GenericButton(GenericButton.CHANGE_POS_UP);
        aButton19.LocationOnScreen.Location = new Point(612 + 0, 151);
        aButton19.m_Name = "ChangeUp0";

        GenericButton aButton20 = new GenericButton(GenericButton.CHANGE_POS_DOWN);
        aButton20.LocationOnScreen.Location = new Point(612 + 10, 151);
        aButton20.m_Name = "ChangeDown0";

        GenericButton aButton21 = new GenericButton(GenericButton.CHANGE_POS_UP);
        aButton21.LocationOnScreen.Location = new Point(612 + 0, 247);
        aButton21.m_Name = "ChangeUp1";

        GenericButton aButton22 = new GenericButton(GenericButton.CHANGE_POS_DOWN);
        aButton22.LocationOnScreen.Location = new Point(612 + 10, 247);
        aButton22.m_Name = "ChangeDown1";

        GenericButton aButton23 = new GenericButton(GenericButton.CHANGE_POS_UP);
        aButton23.LocationOnScreen.Location = new Point(612 + 0, 343);
        aButton23.m_Name = "ChangeUp2";

        GenericButton aButton24 = new GenericButton(GenericButton.CHANGE_POS_DOWN);
        aButton24.LocationOnScreen.Location = new Point(612 + 10, 343);
        aButton24.m_Name = "ChangeDown2";

        GenericButton aButton25 = new GenericButton(GenericButton.CHANGE_POS_UP);
        aButton25.LocationOnScreen.Location = new Point(612 + 0, 439);
        aButton25.m_Name = "ChangeUp3";

        GenericButton aButton26 = new GenericButton(GenericButton.CHANGE_POS_DOWN);
        aButton26.LocationOnScreen.Location = new Point(612 + 10, 439);
        aButton26.m_Name = "ChangeDown3";

        GenericButton TalkButton = new GenericButton(GenericButton.TALK);
        TalkButton.LocationOnScreen.Location = new Point(430, 568);
        TalkButton.IsVisible = false;
        TalkButton.m_Name = "Talk";

        // The four talk arrows form a cross 32 pixels from (288,288). That is the screen position
        // of view tile (9,9), where the party stands, because the map view starts 9 tiles left of
        // and above the party.
        GenericButton TalkUpButton = new GenericButton(GenericButton.ARROW_UP);
        TalkUpButton.LocationOnScreen.Location = new Point(288, 256);
        TalkUpButton.IsVisible = false;
        TalkUpButton.m_Name = "TalkUp";
        GenericButton TalkDownButton = new GenericButton(GenericButton.ARROW_DOWN);
        TalkDownButton.LocationOnScreen.Location = new Point(288, 320);
        TalkDownButton.IsVisible = false;
        TalkDownButton.m_Name = "TalkDown";
        GenericButton TalkLeftButton = new GenericButton(GenericButton.ARROW_LEFT);
        TalkLeftButton.LocationOnScreen.Location = new Point(256, 288);
        TalkLeftButton.IsVisible = false;
        TalkLeftButton.m_Name = "TalkLeft";
        GenericButton TalkRightButton = new GenericButton(GenericButton.ARROW_RIGHT);
        TalkRightButton.LocationOnScreen.Location = new Point(320, 288);
        TalkRightButton.IsVisible = false;
        TalkRightButton.m_Name = "TalkRight";

        // Help sits in the top-right corner at (784,0) and is the only button constructed as
        // visible.
        GenericButton HelpButton = new GenericButton(GenericButton.HELP);
        HelpButton.LocationOnScreen.Location = new Point(784, 0);
        HelpButton.IsVisible = true;
        HelpButton.m_Name = "Help";

        GenericButton JournalButton = new GenericButton(GenericButton.JOURNAL);
        // Journal and map buttons continue the bottom bar to the right of the lock button: 101+37
        // = 138 and 101+138 = 239.
        JournalButton.LocationOnScreen.Location = new Point(101 + 37, 568);
        JournalButton.m_Name = "Journal";

        GenericButton MapButton = new GenericButton(GenericButton.MAP);
        MapButton.LocationOnScreen.Location = new Point(101 + 138, 568);
        MapButton.m_Name = "Map";

        // Dictionary.Add throws ArgumentException on a repeated key, so every m_Name set above
        // must be unique.
        Buttons.Add(aButton.m_Name, aButton);
        Buttons.Add(aButton2.m_Name, aButton2);
        Buttons.Add(aButton3.m_Name, aButton3);
        Buttons.Add(aButton4.m_Name, aButton4);
        Buttons.Add(aButton5.m_Name, aButton5);
        Buttons.Add(aButton6.m_Name, aButton6);
        Buttons.Add(aButton7.m_Name, aButton7);
        Buttons.Add(aButton8.m_Name, aButton8);
        Buttons.Add(aButton9.m_Name, aButton9);
        Buttons.Add(aButton10.m_Name, aButton10);
        Buttons.Add(aButton11.m_Name, aButton11);
        Buttons.Add(aButton12.m_Name, aButton12);
        Buttons.Add(aButton14.m_Name, aButton14);
        Buttons.Add(aButton18.m_Name, aButton18);
        Buttons.Add(Combat0.m_Name, Combat0);
        Buttons.Add(Combat1.m_Name, Combat1);
        Buttons.Add(Combat2.m_Name, Combat2);
        Buttons.Add(Combat9.m_Name, Combat9);
        Buttons.Add(Combat3.m_Name, Combat3);
        Buttons.Add(Combat10.m_Name, Combat10);
        Buttons.Add(Combat11.m_Name, Combat11);
        Buttons.Add(aButton19.m_Name, aButton19);
        Buttons.Add(aButton20.m_Name, aButton20);
        Buttons.Add(aButton21.m_Name, aButton21);
        Buttons.Add(aButton22.m_Name, aButton22);
        Buttons.Add(aButton23.m_Name, aButton23);
        Buttons.Add(aButton24.m_Name, aButton24);
        Buttons.Add(aButton25.m_Name, aButton25);
        Buttons.Add(aButton26.m_Name, aButton26);
        Buttons.Add(TalkButton.m_Name, TalkButton);
        Buttons.Add(TalkUpButton.m_Name, TalkUpButton);
        Buttons.Add(TalkDownButton.m_Name, TalkDownButton);
        Buttons.Add(TalkLeftButton.m_Name, TalkLeftButton);
        Buttons.Add(TalkRightButton.m_Name, TalkRightButton);
        Buttons.Add(HelpButton.m_Name, HelpButton);
        Buttons.Add(JournalButton.m_Name, JournalButton);
        Buttons.Add(MapButton.m_Name, MapButton);

        // Starts with the world map flagged for drawing; OnRender sets this flag again every
        // WORLDMAP/TOWN frame.
        Globals.g_bDrawWorldMap = true;

        // Turn this guy on.
        InitializeGraphicsAndSound();

        // Starts the intro theme as soon as construction finishes, while the loading screen is
        // still up.
        soundController.PlayMusic(@"SoundData\MUSIC\Intro\Theme.ogg", false);

    }

    /// <summary>
    /// Prepares the texture table and font engine and makes the title screen the first overlay. It
    /// then checks the text of every loaded NPC.
    /// </summary>
    private void InitializeGraphicsAndSound() {


        // Fills MyTexture.ALL_TEXTURES_HASH. The OpenGL textures themselves are created later, in
        // OnRender's LOADING branch.
        MyTexture.InitAllTexturesHash();

        m_FontEngine = new FontEngine();

        // The title screen is drawn behind the loading banner in LOADING and as the main window in
        // START_SEQUENCE.
        genericWindow = new TitleScreen();

        // Do some unit testing!

        foreach (string npcKey in NPC.g_GlobalNPCs.Keys) {
            NPC npc = NPC.g_GlobalNPCs[npcKey];

            // Runs TestValidXMLString over each NPC's name, both texts and every question/answer
            // keyword and response, once at startup.
            Globals.TestValidXMLString(npc.m_Name);
            Globals.TestValidXMLString(npc.m_sText1);
            Globals.TestValidXMLString(npc.m_sText2);

            foreach (NPC.QuestionAnswer q in npc.m_QuestionAnswers) {
                Globals.TestValidXMLString(q.m_keyword);
                Globals.TestValidXMLString(q.m_response1);
                Globals.TestValidXMLString(q.m_response2);
            }
        }
    }

    // Our event handlers
    public void HandleKeyPress(int asciiValue) {

        // While a boat ride or monster chase thread is running, every key is dropped. Those
        // threads set the two flags at their start and clear them when they finish.
        if (PartyOfCharacters.g_CharacterParty.p_IsRidingboat || PartyOfCharacters.g_CharacterParty.p_AreMonsterPartiesChasingYou) {
            Log.WriteToLog("Ignoring keypress.  Waiting for thread to finish.");
            return;
        }

        // A key only reaches the game when no overlay in the current state claims it; each state
        // has its own order of overlays to check.
        switch (CURRENT_STATE) {
            case STATE.START_SEQUENCE:
                // During the new-game sequence, the key goes to the window at
                // iNewGameSequenceIterator; before the sequence exists, it goes to the title
                // window.
                if (GenericWindow.aNewGameSequence != null) {
                    ((GenericWindow)GenericWindow.aNewGameSequence[GenericWindow.iNewGameSequenceIterator]).HandleOnKeyPress(asciiValue);
                } else if (genericWindow != null) {
                    genericWindow.HandleOnKeyPress(asciiValue);
                }
                break;
            case STATE.TOWN:
                // In town an open window takes the key. Otherwise Escape opens the menu, and the
                // same key still runs through the movement and talk checks below.
                if (genericWindow != null) {
                    genericWindow.HandleOnKeyPress(asciiValue);
                } else {

                    // Escape creates the menu window but does not return, so a direction check on
                    // the same key value still runs.
                    if (asciiValue == (int)Keys.Escape) {
                        genericWindow = new WorldMapMainMenu(CURRENT_STATE);
                    }

                    // Movement mode. After entering a town, Town.m_bWait4KeyUp blocks steps until
                    // a key-up arrives, so a key held while entering does not keep walking.
                    if (!PartyOfCharacters.g_CharacterParty.m_bTalkDirection) {
                        if (Town.m_bWait4KeyUp) {
                            return;
                        }

                        // Here we map movement to actual mevements with equivilent ASCII codes.
                        if (asciiValue == (int)Combat.Direction.DOWN || asciiValue == (int)Combat.Direction.UP || asciiValue == (int)Combat.Direction.LEFT || asciiValue == (int)Combat.Direction.RIGHT) {
                            // The false argument makes MoveWorldParty read and write
                            // m_PartyTownPosition instead of the world position.
                            Game.ta.MoveWorldParty((Combat.Direction)asciiValue, false);
                        }
                    } else {
                        // Talk mode: a direction key talks to the NPC on the adjacent tile. Any
                        // key, direction or not, then leaves talk mode and refreshes the buttons.
                        if (asciiValue == (int)Combat.Direction.DOWN || asciiValue == (int)Combat.Direction.UP || asciiValue == (int)Combat.Direction.LEFT || asciiValue == (int)Combat.Direction.RIGHT) {
                            TalkToDirection((Combat.Direction)asciiValue);
                        }
                        PartyOfCharacters.g_CharacterParty.m_bTalkDirection = false;
                        Game.ta.ManageButtons();
                    }

                    // Here we handle keys from the main interface.
                    if ((ushort)asciiValue == 't') {
                        // Pressing 't' while already in talk mode first clears the flag in the
                        // branch above and then sets it again here, so talk mode stays on.
                        PartyOfCharacters.g_CharacterParty.m_bTalkDirection = true;
                        Game.ta.ManageButtons();
                    }
                }
                break;
            case STATE.WORLDMAP:

                // World-map priority is message box, then window, then the map itself.
                if (genericMessageBox != null) {
                    genericMessageBox.HandleOnKeyPress(asciiValue);

                } else if (genericWindow != null) {
                    genericWindow.HandleOnKeyPress(asciiValue);

                } else {

                    // With a chase in progress, a press goes through and arms the gate, so every
                    // further press needs a key-up first. Without a chase, presses are blocked
                    // only if the gate was already set, for example after leaving a town.
                    if (m_MonsterPartiesThatIsChasingYouArray.Count > 0) {
                        if (m_bRequireKeyUpToContinue) {
                            Trace.WriteLine("Monster is chasing. Need Key Up to Continue. Cancel keypress!");
                            return;
                        } else {
                            m_bRequireKeyUpToContinue = true;
                        }
                    } else {
                        if (m_bRequireKeyUpToContinue) {
                            Trace.WriteLine("Basic Need Key Up to Continue. Cancel keypress!");
                            return;
                        }
                    }

                    // World-map hotkeys always act on PartyMembers[0]. 'i' and 'z' pass the
                    // current state to the window and then switch to CHARSTATS, so the window can
                    // hand back the state it came from.
                    switch (asciiValue) {
                        case (int)Keys.Escape:
                            genericWindow = new WorldMapMainMenu(CURRENT_STATE);
                            break;
                        case (int)Combat.Direction.LEFT:
                        case (int)Combat.Direction.RIGHT:
                        case (int)Combat.Direction.UP:
                        case (int)Combat.Direction.DOWN:
                            Game.ta.MoveWorldParty((Combat.Direction)asciiValue, true);
                            break;
                        case 's':
                            genericWindow = new MagicWindow(PartyOfCharacters.g_CharacterParty.PartyMembers[0]);
                            break;
                        case 'i':
                            genericWindow = new CharacterInventory(PartyOfCharacters.g_CharacterParty.PartyMembers[0], CURRENT_STATE);
                            CURRENT_STATE = STATE.CHARSTATS;
                            break;
                        case 'z':
                            genericWindow = new CharacterSheetStats(PartyOfCharacters.g_CharacterParty.PartyMembers[0], false, CURRENT_STATE);
                            CURRENT_STATE = STATE.CHARSTATS;
                            break;
                        case 'j':
                            genericWindow = new QuestJournal();
                            break;
                    }
                }
                // Requests a world-map redraw after every world-map key, whatever branch handled
                // it.
                Globals.g_bDrawWorldMap = true;
                break;
            case STATE.COMBAT:
                // Combat guards, in order: an open message box takes the key; a monster's turn or
                // an unfinished missile or blood splat drops it; a dead party member's turn is
                // skipped.
                if (genericMessageBox != null) {
                    genericMessageBox.HandleOnKeyPress(asciiValue);
                } else if(m_Combat.GetCurrentCombatant().p_IsMonster){
                    return;
                } else if (m_Combat.GetCurrentCombatant().p_IsDead) {
                    Log.WriteToLog("Key Ignored: " + asciiValue.ToString() + " Combatant is a PC... but is Dead! incrementing counter...");
                    // A dead party member's turn is skipped as soon as any key arrives, and that
                    // key is consumed.
                    m_Combat.IncrementAllCombatantsIterator();
                    return;
                } else if (m_Combat.m_bWait4KeyUpDuringCombat && asciiValue < 0) {
                    // Only negative key codes are held back by the after-attack key-up gate here.
                    // Other keys continue to the handling below.
                    Log.WriteToLog("Key Ignored: " + asciiValue.ToString() + " Waiting for m_bWait4KeyUpDuringCombat to be false...");
                    return;
                } else if (m_Managers.m_MissileManager.IsMissileInFlight()) {
                    Log.WriteToLog("Key Ignored: " + asciiValue.ToString() + " Waiting for Missile to hit target.");
                    return;
                } else if (Combat.m_ArrayListBlootSplatPointf.Count > 0) {
                    Log.WriteToLog("Key Ignored: " + asciiValue.ToString() + " Waiting for blood splat to finish drawing.");
                    return;
                } else {
                    // In target-selection mode the keyboard picks targets by the letter shown over
                    // each combatant, not by direction.
                    if (m_Managers.m_TargetManager.IsWaitingForUserToSelectTarget()) {

                        // Escape clears targeting only when nothing is still flying or exploding;
                        // otherwise the key is ignored.
                        if (asciiValue == (int)Keys.Escape) {

                            if (!m_Managers.m_MissileManager.IsMissileInFlight() && Combat.m_ExplosionsArray.Count == 0) {
                                m_Managers.m_TargetManager.DisableAllTargetting();
                            }

                        } else if (asciiValue >= 'a' && asciiValue <= 'z') {

                            // Letters are compared against p_TargettingID, the same label OnRender
                            // draws over each combatant while targeting.
                            bool bFound = false;

                            foreach (BaseCharacter bc in Combat.g_AllCombatants) {
                                if ((ushort)asciiValue == bc.p_TargettingID) {
                                    bc.m_bIsTargetted = true;
                                    bFound = true;

                                    // Faces the attacker toward the target. For example, an
                                    // attacker at x 128 and a target at x 192 sets bFacingRight.
                                    if (m_Combat.GetCurrentCombatant().p_FightingPosition.X < bc.p_FightingPosition.X) {
                                        ((Character)m_Combat.GetCurrentCombatant()).bFacingRight = true;
                                    } else {
                                        ((Character)m_Combat.GetCurrentCombatant()).bFacingRight = false;
                                    }

                                    // Passes the target's center, because combatant sprites are
                                    // 64x64 and their fighting position is the top-left corner.
                                    PerformActionOnTarget(bc, new Point(bc.p_FightingPosition.X + 32, bc.p_FightingPosition.Y + 32));
                                    break;
                                }
                            }
                            // A letter that matches no combatant cancels the pending spell,
                            // whatever kind of targeting was active.
                            if (!bFound) {
                                // Cancel spell

                                m_Managers.m_MagicSpellManager.CancelSpell();

                            }
                        }
                    } else {
                        // Normal combat keys: directions step or bump, Space passes, and letters
                        // open targeting or character windows.
                        switch (asciiValue) {

                            case (int)Keys.Escape:
                                if (!m_Managers.m_MissileManager.IsMissileInFlight() && Combat.m_ExplosionsArray.Count == 0) {
                                    m_Managers.m_TargetManager.DisableAllTargetting();
                                }
                                break;
                            case (int)Combat.Direction.LEFT:
                                // After a bump attack, direction keys are refused until
                                // HandleKeyUpEvent clears m_bWait4KeyUpDuringCombat.
                                if (m_Combat.m_bWait4KeyUpDuringCombat) {
                                    Trace.WriteLine("You attacked enemy. Need keep up to continue!");
                                    return;
                                }
                                // Moving into an enemy returns ENEMY. That arms the key-up gate so
                                // the next direction key is refused until the key is released.
                                if (m_Combat.PerformAction(Combat.Direction.LEFT) == Combat.CombatCollide.ENEMY) {
                                    m_Combat.m_bWait4KeyUpDuringCombat = true;
                                }
                                // Runs after every step so the turn passes once the combatant's
                                // movement allowance is used up.
                                m_Combat.CheckIfCharactersMoveIsOver();
                                break;
                            case (int)Combat.Direction.RIGHT:
                                if (m_Combat.m_bWait4KeyUpDuringCombat) {
                                    Trace.WriteLine("You attacked enemy. Need keep up to continue!");
                                    return;
                                }
                                if (m_Combat.PerformAction(Combat.Direction.RIGHT) == Combat.CombatCollide.ENEMY) {
                                    m_Combat.m_bWait4KeyUpDuringCombat = true;
                                }
                                m_Combat.CheckIfCharactersMoveIsOver();
                                break;
                            case (int)Combat.Direction.UP:
                                if (m_Combat.m_bWait4KeyUpDuringCombat) {
                                    Trace.WriteLine("You attacked enemy. Need keep up to continue!");
                                    return;
                                }
                                if (m_Combat.PerformAction(Combat.Direction.UP) == Combat.CombatCollide.ENEMY) {
                                    m_Combat.m_bWait4KeyUpDuringCombat = true;
                                }
                                m_Combat.CheckIfCharactersMoveIsOver();

                                break;
                            case (int)Combat.Direction.DOWN:
                                if (m_Combat.m_bWait4KeyUpDuringCombat) {
                                    Trace.WriteLine("You attacked enemy. Need keep up to continue!");
                                    return;
                                }
                                if (m_Combat.PerformAction(Combat.Direction.DOWN) == Combat.CombatCollide.ENEMY) {
                                    m_Combat.m_bWait4KeyUpDuringCombat = true;
                                }
                                m_Combat.CheckIfCharactersMoveIsOver();
                                break;
                            // Space ends the current combatant's turn without acting.
                            case (int)Keys.Space:
                                // Character skips turn.
                                m_Combat.IncrementAllCombatantsIterator();
                                break;
                            // Drops the current combatant's hit points by 10000 and moves to the
                            // next combatant.
                            case 'k':
                                // Kill Character that you're on and move to next combatant.
                                m_Combat.GetCurrentCombatant().ModifyHitPoints(-10000);
                                // Advances the turn after the hit-point change above.
                                m_Combat.IncrementAllCombatantsIterator();
                                break;
                            // Melee targeting: refused with a warning when the active weapon is
                            // ranged. Pressing 'a' again while sword targeting is on switches it
                            // off.
                            case 'a':
                                if (((Character)m_Combat.GetCurrentCombatant()).m_ActiveWeapon.p_Ranged) {
                                    m_Managers.m_TargetManager.SetWarning(TargetManager.WARNING.NO_MELEE_WEAPON);
                                    return;
                                }

                                // Sword targeting is offered only when
                                // m_PossilbAdjacentEnemyPoints lists at least one adjacent enemy;
                                // otherwise a warning appears.
                                if (m_Managers.m_TargetManager.GetCurrentTargetting() == TargetManager.TYPE.SWORD) {
                                    m_Managers.m_TargetManager.EnableTargeting(TargetManager.TYPE.NONE);
                                } else {
                                    if (((Character)m_Combat.GetCurrentCombatant()).m_PossilbAdjacentEnemyPoints.Count > 0) {
                                        m_Managers.m_TargetManager.EnableTargeting(TargetManager.TYPE.SWORD);
                                    } else {
                                        m_Managers.m_TargetManager.SetWarning(TargetManager.WARNING.NO_ADJACENT_ENEMIES);
                                    }
                                }

                                break;
                            // Ranged targeting, the mirror of 'a': refused with a warning for a
                            // melee weapon, and pressing 'f' again toggles it off.
                            case 'f':
                                if (!((Character)m_Combat.GetCurrentCombatant()).m_ActiveWeapon.p_Ranged) {
                                    m_Managers.m_TargetManager.SetWarning(TargetManager.WARNING.NO_RANGED_WEAPON);
                                    return;
                                }

                                if (m_Managers.m_TargetManager.GetCurrentTargetting() == TargetManager.TYPE.BOWARROW) {
                                    m_Managers.m_TargetManager.EnableTargeting(TargetManager.TYPE.NONE);
                                } else {
                                    m_Managers.m_TargetManager.EnableTargeting(TargetManager.TYPE.BOWARROW);
                                    // Replays the current mouse position so the target under the
                                    // cursor is picked up at once, without waiting for the mouse
                                    // to move.
                                    MouseMove(MyMouse.MOUSE_SCREEN_LOC.X, MyMouse.MOUSE_SCREEN_LOC.Y);
                                }

                                break;
                            // These keys cast the current combatant to Character. The monster-turn
                            // guard above ensures only party members reach here.
                            case 'i':
                                genericWindow = new CharacterInventory((Character)m_Combat.GetCurrentCombatant(), CURRENT_STATE);
                                CURRENT_STATE = STATE.CHARSTATS;
                                break;
                            case 's':
                                genericWindow = new MagicWindow((Character)m_Combat.GetCurrentCombatant());
                                break;
                            case 'z':
                                genericWindow = new CharacterSheetStats((Character)m_Combat.GetCurrentCombatant(), false, CURRENT_STATE);
                                CURRENT_STATE = STATE.CHARSTATS;
                                break;
                        }
                    }
                }
                break;
            // Character screens handle their own keys and restore the previous state themselves.
            case STATE.CHARSTATS:
                if (genericWindow != null) {
                    genericWindow.HandleOnKeyPress(asciiValue);
                }
                break;
        }

    }
    // a function to handle key up events
    public void HandleKeyUpEvent() {
        // Clears the key-repeat gate of the current state. The mouse handlers also call this
        // before faking a key press, so clicks are never held back by the gates.
        Trace.WriteLine("Key Up!");

        // START_SEQUENCE, CHARSTATS and LOADING have no key-up gate, so a key-up changes nothing
        // in those states.
        switch (CURRENT_STATE) {
            case STATE.TOWN:
                // Lets town movement resume after InitTownEntrance armed the gate.
                Town.m_bWait4KeyUp = false;
                break;
            case STATE.WORLDMAP:
                if (m_bRequireKeyUpToContinue) {
                    Trace.WriteLine("Setting requireKeyUpToContinue to False...");
                    m_bRequireKeyUpToContinue = false;
                }
                break;
            case STATE.COMBAT:
                // Re-enables direction keys after a bump attack.
                m_Combat.m_bWait4KeyUpDuringCombat = false;
                break;
        }

    }


    // a function to handle mouse move events
    public void MouseMove(int x, int y) {

        // Mouse moves use the raw coordinates. The click handlers instead add
        // MyMouse.MOUSE_HOTSPOT_OFFSET before hit-testing.
        Point aPoint = new Point(x, y);

        // Keeps MyMouse's position current; the 'f' key handler and the cursor drawing read it.
        MyMouse.UpdateMouse(x, y);

        // Rollover highlighting is computed only when no overlay in the current state takes the
        // move.
        switch (CURRENT_STATE) {
            case STATE.START_SEQUENCE:
                if (GenericWindow.aNewGameSequence != null) {
                    // The sequence index is bounds-checked here but not in the click and key
                    // handlers.
                    if (GenericWindow.iNewGameSequenceIterator < GenericWindow.aNewGameSequence.Count) {
                        ((GenericWindow)GenericWindow.aNewGameSequence[GenericWindow.iNewGameSequenceIterator]).HandleOnMouseMove(aPoint);
                    }
                } else if (genericSoundOptionsWindow != null) {
                    genericSoundOptionsWindow.HandleOnMouseMove(aPoint);
                } else if (genericWindow != null) {
                    genericWindow.HandleOnMouseMove(aPoint);
                }
                break;
            case STATE.WORLDMAP:
            case STATE.TOWN:
                // With the main menu open from the button, mouse moves go straight to
                // genericWindow, ahead of any message box.
                if (bShowWorldMap_MainMenu) {
                    if (genericWindow != null) {
                        genericWindow.HandleOnMouseMove(aPoint);
                    }
                } else if (genericMessageBox != null) {
                    genericMessageBox.HandleOnMouseMove(aPoint);
                } else if (genericWindow != null) {
                    genericWindow.HandleOnMouseMove(aPoint);
                } else {

                    // While a button is held down, rollover is frozen so the pressed look set in
                    // HandleLeftMouseDown survives until release.
                    if (MyMouse.IS_BUTTON_DOWN) {
                        return;
                    }
                    // Every enabled button becomes rollover when under the cursor and unpressed
                    // otherwise. Hidden buttons are skipped only because ManageButtons also
                    // disables them.
                    foreach (KeyValuePair<string, GenericButton> pair in Buttons) {
                        if (pair.Value.ButtonState != GenericButton.STATE.IsDisabled) {
                            if (pair.Value.LocationOnScreen.Contains(aPoint.X, aPoint.Y)) {
                                pair.Value.ButtonState = GenericButton.STATE.IsRollOver;
                            } else {
                                pair.Value.ButtonState = GenericButton.STATE.IsUnpressed;
                            }
                        }
                    }
                }
                break;
            case STATE.COMBAT:
                // In combat an open window takes precedence over sound options and message boxes.
                if (genericWindow != null) {
                    genericWindow.HandleOnMouseMove(aPoint);
                } else if (genericSoundOptionsWindow != null) {
                    genericSoundOptionsWindow.HandleOnMouseMove(aPoint);
                } else if (genericMessageBox != null) {
                    genericMessageBox.HandleOnMouseMove(aPoint);
                } else {

                    // Keeps a copy of the combat mouse position in the instance field before the
                    // rollover pass.
                    aMousePoint.X = aPoint.X;
                    aMousePoint.Y = aPoint.Y;

                    // Same pressed-state freeze as on the world map.
                    if (MyMouse.IS_BUTTON_DOWN) {
                        return;
                    }

                    foreach (KeyValuePair<string, GenericButton> pair in TerraAegrus.Buttons) {
                        if (pair.Value.ButtonState != GenericButton.STATE.IsDisabled) {
                            if (pair.Value.LocationOnScreen.Contains(aPoint.X, aPoint.Y)) {
                                pair.Value.ButtonState = GenericButton.STATE.IsRollOver;
                            } else {
                                pair.Value.ButtonState = GenericButton.STATE.IsUnpressed;
                            }
                        }
                    }
                }
                break;
            // CHARSTATS is only entered by opening a character window, so genericWindow is
            // dereferenced without a null check.
            case STATE.CHARSTATS:
                genericWindow.HandleOnMouseMove(aPoint);
                break;
        }

        // CheckWhosAbove mouse
        m_Managers.m_TargetManager.DetermineIfMouseIsAboveTarget(CURRENT_STATE);
    }

    // a function to handle mouse down events
    public void HandleLeftMouseDown(int x, int y) {

        // Same boat-ride and chase guard as HandleKeyPress: clicks are dropped while either thread
        // runs.
        if (PartyOfCharacters.g_CharacterParty.p_IsRidingboat || PartyOfCharacters.g_CharacterParty.p_AreMonsterPartiesChasingYou) {
            Log.WriteToLog("Ignoring keypress.  Waiting for thread to finish.");
            return;
        }

        // Shifts the click to the cursor's hotspot so hit-tests match where the pointer image
        // points.
        Point aPoint = new Point(x + MyMouse.MOUSE_HOTSPOT_OFFSET, y + MyMouse.MOUSE_HOTSPOT_OFFSET);

        // This direction is only written to the log; the branches below compute it again when they
        // need it.
        int mouseDir = ConvertMouseDownToDirection(aPoint);
        Combat.Direction dir = (Combat.Direction)mouseDir;
        Log.WriteToLog(dir.ToString());

        // Marks the button as held; MouseMove stops updating rollover until HandleLeftMouseUp
        // clears it.
        MyMouse.IS_BUTTON_DOWN = true;

        // If the previous click reset the timer less than 0.4 s ago, this counts as a double click
        // and the timer is not reset. For example, clicks at 0 s and 0.3 s give a double click.
        // The normal single-click handling below still runs afterwards.
        if (MyMouse.mouse_elapsedTime < m_DoubleClickTime) {
            Log.WriteToLog("Double Click Down!");
            HandleDoubleClick(aPoint.X, aPoint.Y);
        } else {
            MyMouse.mouse_elapsedTime = 0;
        }

        switch (CURRENT_STATE) {
            case STATE.START_SEQUENCE:
                // Skips the sequence when its index is -1 and falls back to the sound options or
                // title window.
                if (GenericWindow.aNewGameSequence != null && GenericWindow.iNewGameSequenceIterator != -1) {
                    ((GenericWindow)GenericWindow.aNewGameSequence[GenericWindow.iNewGameSequenceIterator]).HandleOnLeftMouseDown(aPoint);
                } else if (genericSoundOptionsWindow != null) {
                    genericSoundOptionsWindow.HandleOnLeftMouseDown(aPoint);
                } else if (genericWindow != null) {
                    genericWindow.HandleOnLeftMouseDown(aPoint);
                }
                break;
            case STATE.WORLDMAP:
            case STATE.TOWN:
                // The menu window receives the click directly, with no null check, while the
                // button-opened main menu is showing.
                if (bShowWorldMap_MainMenu) {
                    genericWindow.HandleOnLeftMouseDown(aPoint);
                } else if (genericMessageBox != null) {
                    genericMessageBox.HandleOnLeftMouseDown(aPoint);
                } else if (genericWindow != null) {
                    genericWindow.HandleOnLeftMouseDown(aPoint);
                } else {

                    // Pressing only changes the button's look; the action runs on mouse up. The
                    // first enabled button under the point wins and ends the method, and buttons
                    // enumerated before it are reset to unpressed.
                    foreach (KeyValuePair<string, GenericButton> p in Buttons) {
                        if (p.Value.ButtonState != GenericButton.STATE.IsDisabled) {
                            if (p.Value.LocationOnScreen.Contains(aPoint.X, aPoint.Y)) {
                                p.Value.ButtonState = GenericButton.STATE.IsPressed;
                                return;
                            } else {
                                p.Value.ButtonState = GenericButton.STATE.IsUnpressed;
                            }
                        }
                    }

                    // Check if this is a spell cast attempt on a player
                    if (m_Managers.m_TargetManager.IsWaitingForUserToSelectTarget()) {
                        // Outside combat, target selection comes from spells cast from a window. A
                        // click on a valid target executes the spell and refreshes the buttons; a
                        // click elsewhere cancels it.
                        object o = m_Managers.m_TargetManager.ReturnMouseClickTarget(CURRENT_STATE, aPoint);
                        if (o != null) {
                            m_Managers.m_MagicSpellManager.SetTarget(o);
                            m_Managers.m_MagicSpellManager.ExecuteSpell();
                            Game.ta.ManageButtons();
                        } else {
                            m_Managers.m_MagicSpellManager.CancelSpell();
                        }
                    } else {
                        // If we make it here, an empty space was clicked, movement should happen

                        int moveDir = ConvertMouseDownToDirection(aPoint);
                        // -5 means the click was outside the play field. Otherwise the gates are
                        // cleared first, and the click then acts as a key press of that direction.
                        if (moveDir != -5) {
                            HandleKeyUpEvent();
                            HandleKeyPress(moveDir);
                        }
                    }
                }

                break;
            case STATE.COMBAT:
                if (genericWindow != null) {
                    genericWindow.HandleOnLeftMouseDown(aPoint);
                } else if (genericSoundOptionsWindow != null) {
                    genericSoundOptionsWindow.HandleOnLeftMouseDown(aPoint);
                } else if (genericMessageBox != null) {
                    genericMessageBox.HandleOnLeftMouseDown(aPoint);
                } else {

                    // In combat a click only moves the combatant when no spell is waiting for a
                    // target and no missile is flying. Target clicks are resolved on mouse up
                    // instead.
                    bool bCurrentlyTargettingSpell = m_Managers.m_TargetManager.IsWaitingForUserToSelectTarget();
                    bool bMissileInFlight = m_Managers.m_MissileManager.IsMissileInFlight();

                    if (!bCurrentlyTargettingSpell && !bMissileInFlight) {
                        int moveDir = ConvertMouseDownToDirection(aPoint);
                        if (moveDir == -5) {
                        } else {
                            HandleKeyUpEvent();
                            HandleKeyPress(moveDir);
                        }
                    }

                }

                break;
            // Character screens take every click.
            case STATE.CHARSTATS:
                genericWindow.HandleOnLeftMouseDown(aPoint);
                break;
        }

    }




    // a function to handle mouse up events
    public void HandleLeftMouseUp(int x, int y) {

        // Same guard as the other mouse handlers: releases are ignored while a boat ride or chase
        // thread runs.
        if (PartyOfCharacters.g_CharacterParty.p_IsRidingboat || PartyOfCharacters.g_CharacterParty.p_AreMonsterPartiesChasingYou) {
            Log.WriteToLog("Ignoring keypress.  Waiting for thread to finish.");
            return;
        }

        Point aPoint = new Point(x + MyMouse.MOUSE_HOTSPOT_OFFSET, y + MyMouse.MOUSE_HOTSPOT_OFFSET);

        // Releases the rollover freeze set on mouse down.
        MyMouse.IS_BUTTON_DOWN = false;
        bool buttonPressWasOverVisibleButtons;
        KeyValuePair<string, GenericButton> pair;
        switch (CURRENT_STATE) {
            case STATE.START_SEQUENCE:
                if (GenericWindow.aNewGameSequence != null) {
                    ((GenericWindow)GenericWindow.aNewGameSequence[GenericWindow.iNewGameSequenceIterator]).HandleOnLeftMouseUp(aPoint);
                } else if (genericSoundOptionsWindow != null) {
                    genericSoundOptionsWindow.HandleOnLeftMouseUp(aPoint);
                } else if (genericWindow != null) {
                    genericWindow.HandleOnLeftMouseUp(aPoint);
                }
                break;
            case STATE.WORLDMAP:
            case STATE.TOWN:

                // Same overlay order as mouse down: menu, then message box, then window; only then
                // the button bar.
                if (bShowWorldMap_MainMenu) {
                    genericWindow.HandleOnLeftMouseUp(aPoint);
                } else if (genericMessageBox != null) {
                    genericMessageBox.HandleOnLeftMouseUp(aPoint);
                } else if (genericWindow != null) {
                    genericWindow.HandleOnLeftMouseUp(aPoint);
                } else {

                    // World map and town: the first enabled button under the point fires and the
                    // loop breaks. This loop does not test IsVisible, so hidden buttons are
                    // excluded only by their disabled state.
                    foreach (KeyValuePair<string, GenericButton> p in Buttons) {
                        pair = p;
                        if (pair.Value.ButtonState != GenericButton.STATE.IsDisabled) {
                            if (pair.Value.LocationOnScreen.Contains(aPoint.X, aPoint.Y)) {
                                pair.Value.ButtonState = GenericButton.STATE.IsPressed;
                                // Every button that fires plays the same click sound before its
                                // action runs.
                                soundController.PlaySound(@"SoundData\Click.wav");

                                string s = pair.Value.m_Name;
                                switch (s) {
                                    // Help opens as a message box, so it sits above any window
                                    // that is already open.
                                    case "Help":
                                        genericMessageBox = new Help(CURRENT_STATE);
                                        break;
                                    // Opens the main menu and dims the map. bShowWorldMap_MainMenu
                                    // then routes mouse input straight to the menu.
                                    case "MainMenu":
                                        bShowWorldMap_MainMenu = true;
                                        bDim = true;
                                        genericWindow = new WorldMapMainMenu(CURRENT_STATE);
                                        break;
                                    // The registration dialog also dims the background.
                                    case "ShareWareLock":
                                        genericMessageBox = new Registration(CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP);
                                        bDim = true;
                                        break;
                                    case "Journal":
                                        genericWindow = new QuestJournal();
                                        break;
                                    case "Map":
                                        genericWindow = new Map();
                                        break;
                                    #region StatsButtons
                                    // The digit selects the party member. Stats and inventory
                                    // windows receive the current state before CHARSTATS replaces
                                    // it, so they can switch back when closed.
                                    case "Stats0":
                                        genericWindow = new CharacterSheetStats(PartyOfCharacters.g_CharacterParty.PartyMembers[0], false, CURRENT_STATE);
                                        CURRENT_STATE = STATE.CHARSTATS;
                                        break;
                                    case "Stats1":
                                        genericWindow = new CharacterSheetStats(PartyOfCharacters.g_CharacterParty.PartyMembers[1], false, CURRENT_STATE);
                                        CURRENT_STATE = STATE.CHARSTATS;
                                        break;
                                    case "Stats2":
                                        genericWindow = new CharacterSheetStats(PartyOfCharacters.g_CharacterParty.PartyMembers[2], false, CURRENT_STATE);
                                        CURRENT_STATE = STATE.CHARSTATS;
                                        break;
                                    case "Stats3":
                                        genericWindow = new CharacterSheetStats(PartyOfCharacters.g_CharacterParty.PartyMembers[3], false, CURRENT_STATE);
                                        CURRENT_STATE = STATE.CHARSTATS;
                                        break;
                                    #endregion StatsButtons
                                    #region InventoryButtons
                                    case "Inventory0":
                                        genericWindow = new CharacterInventory(PartyOfCharacters.g_CharacterParty.PartyMembers[0], CURRENT_STATE);
                                        CURRENT_STATE = STATE.CHARSTATS;
                                        break;
                                    case "Inventory1":
                                        genericWindow = new CharacterInventory(PartyOfCharacters.g_CharacterParty.PartyMembers[1], CURRENT_STATE);
                                        CURRENT_STATE = STATE.CHARSTATS;
                                        break;
                                    case "Inventory2":
                                        genericWindow = new CharacterInventory(PartyOfCharacters.g_CharacterParty.PartyMembers[2], CURRENT_STATE);
                                        CURRENT_STATE = STATE.CHARSTATS;
                                        break;
                                    case "Inventory3":
                                        genericWindow = new CharacterInventory(PartyOfCharacters.g_CharacterParty.PartyMembers[3], CURRENT_STATE);
                                        CURRENT_STATE = STATE.CHARSTATS;
                                        break;
                                    #endregion InventoryButtons
                                    #region MagicButtons
                                    // Magic windows do not change CURRENT_STATE, so the map stays
                                    // live behind them.
                                    case "Magic0":
                                        genericWindow = new MagicWindow(PartyOfCharacters.g_CharacterParty.PartyMembers[0]);
                                        break;
                                    case "Magic1":
                                        genericWindow = new MagicWindow(PartyOfCharacters.g_CharacterParty.PartyMembers[1]);
                                        break;
                                    case "Magic2":
                                        genericWindow = new MagicWindow(PartyOfCharacters.g_CharacterParty.PartyMembers[2]);
                                        break;
                                    case "Magic3":
                                        genericWindow = new MagicWindow(PartyOfCharacters.g_CharacterParty.PartyMembers[3]);
                                        break;
                                    #endregion MagicButton
                                    #region ChangeButtons
                                    // Up passes -1 and down passes +1 to MoveCharacterPosition,
                                    // which reorders that member within the party.
                                    case "ChangeUp0":
                                        PartyOfCharacters.g_CharacterParty.PartyMembers[0].MoveCharacterPosition(-1);
                                        break;
                                    case "ChangeDown0":
                                        PartyOfCharacters.g_CharacterParty.PartyMembers[0].MoveCharacterPosition(1);
                                        break;
                                    case "ChangeUp1":
                                        PartyOfCharacters.g_CharacterParty.PartyMembers[1].MoveCharacterPosition(-1);
                                        break;
                                    case "ChangeDown1":
                                        PartyOfCharacters.g_CharacterParty.PartyMembers[1].MoveCharacterPosition(1);
                                        break;
                                    case "ChangeUp2":
                                        PartyOfCharacters.g_CharacterParty.PartyMembers[2].MoveCharacterPosition(-1);
                                        break;
                                    case "ChangeDown2":
                                        PartyOfCharacters.g_CharacterParty.PartyMembers[2].MoveCharacterPosition(1);
                                        break;
                                    case "ChangeUp3":
                                        PartyOfCharacters.g_CharacterParty.PartyMembers[3].MoveCharacterPosition(-1);
                                        break;
                                    case "ChangeDown3":
                                        PartyOfCharacters.g_CharacterParty.PartyMembers[3].MoveCharacterPosition(1);
                                        break;
                                    #endregion ChangeButtons
                                    #region Speak Buttons
                                    // Turns on talk mode. ManageButtons below then shows the four
                                    // direction arrows.
                                    case "Talk":
                                        PartyOfCharacters.g_CharacterParty.m_bTalkDirection = true;
                                        break;
                                    // Each arrow talks in its direction and leaves talk mode;
                                    // TalkToDirection also refreshes the buttons.
                                    case "TalkUp":
                                        TalkToDirection(Combat.Direction.UP);
                                        PartyOfCharacters.g_CharacterParty.m_bTalkDirection = false;
                                        break;
                                    case "TalkDown":
                                        TalkToDirection(Combat.Direction.DOWN);
                                        PartyOfCharacters.g_CharacterParty.m_bTalkDirection = false;
                                        break;
                                    case "TalkLeft":
                                        TalkToDirection(Combat.Direction.LEFT);
                                        PartyOfCharacters.g_CharacterParty.m_bTalkDirection = false;
                                        break;
                                    case "TalkRight":
                                        TalkToDirection(Combat.Direction.RIGHT);
                                        PartyOfCharacters.g_CharacterParty.m_bTalkDirection = false;
                                        break;
                                    #endregion
                                }
                                // Refreshes visibility after any button action, for example to
                                // hide the talk arrows or to reflect a reordered party.
                                Game.ta.ManageButtons();
                                break;
                            } else {
                                pair.Value.ButtonState = GenericButton.STATE.IsUnpressed;
                            }
                        }
                    }
                }

                break;
            case STATE.COMBAT:

                // Any combat click first clears the warning text shown by the targeting manager.
                m_Managers.m_TargetManager.SetWarning(TargetManager.WARNING.NONE);

                // An open sound options window takes the click outright, and nothing else is
                // checked.
                if (genericSoundOptionsWindow != null) {
                    genericSoundOptionsWindow.HandleOnLeftMouseUp(aPoint);
                    return;
                }

                if (genericWindow != null) {
                    genericWindow.HandleOnLeftMouseUp(aPoint);
                }
                else if (genericMessageBox != null) {
                    genericMessageBox.HandleOnLeftMouseUp(aPoint);
                }
                else {

                    // Records whether the click landed on any visible button; if not, the click is
                    // treated as a target pick below.
                    buttonPressWasOverVisibleButtons = false;

                    foreach (KeyValuePair<string, GenericButton> p in Buttons) {
                        pair = p;
                        // Unlike the world-map loop, this one checks IsVisible and does not stop
                        // at the first match, so every visible button containing the point is
                        // handled.
                        if (pair.Value.LocationOnScreen.Contains(aPoint.X, aPoint.Y) && pair.Value.IsVisible) {

                            buttonPressWasOverVisibleButtons = true;

                            // Disabled buttons do not fire but still count as clicked, so a click
                            // on them never falls through to targeting.
                            if (pair.Value.ButtonState != GenericButton.STATE.IsDisabled) {

                                pair.Value.ButtonState = GenericButton.STATE.IsPressed;
                                soundController.PlaySound(@"SoundData\Click.wav");

                                string s = pair.Value.m_Name;
                                switch (s) {
                                    case "Help":
                                        genericMessageBox = new Help(CURRENT_STATE);
                                        break;
                                    case "MainMenu":
                                        bShowWorldMap_MainMenu = true;
                                        bDim = true;
                                        genericWindow = new WorldMapMainMenu(CURRENT_STATE);
                                        break;
                                    #region StatsButtons
                                    case "Stats0":
                                        genericWindow = new CharacterSheetStats(PartyOfCharacters.g_CharacterParty.PartyMembers[0], false, CURRENT_STATE);
                                        CURRENT_STATE = STATE.CHARSTATS;
                                        break;
                                    case "Stats1":
                                        genericWindow = new CharacterSheetStats(PartyOfCharacters.g_CharacterParty.PartyMembers[1], false, CURRENT_STATE);
                                        CURRENT_STATE = STATE.CHARSTATS;
                                        break;
                                    case "Stats2":
                                        genericWindow = new CharacterSheetStats(PartyOfCharacters.g_CharacterParty.PartyMembers[2], false, CURRENT_STATE);
                                        CURRENT_STATE = STATE.CHARSTATS;
                                        break;
                                    case "Stats3":
                                        genericWindow = new CharacterSheetStats(PartyOfCharacters.g_CharacterParty.PartyMembers[3], false, CURRENT_STATE);
                                        CURRENT_STATE = STATE.CHARSTATS;
                                        break;
                                    #endregion StatsButtons
                                    #region InventoryButtons
                                    case "Inventory0":
                                        genericWindow = new CharacterInventory(PartyOfCharacters.g_CharacterParty.PartyMembers[0], CURRENT_STATE);
                                        CURRENT_STATE = STATE.CHARSTATS;
                                        break;
                                    case "Inventory1":
                                        genericWindow = new CharacterInventory(PartyOfCharacters.g_CharacterParty.PartyMembers[1], CURRENT_STATE);
                                        CURRENT_STATE = STATE.CHARSTATS;
                                        break;
                                    case "Inventory2":
                                        genericWindow = new CharacterInventory(PartyOfCharacters.g_CharacterParty.PartyMembers[2], CURRENT_STATE);
                                        CURRENT_STATE = STATE.CHARSTATS;
                                        break;
                                    case "Inventory3":
                                        genericWindow = new CharacterInventory(PartyOfCharacters.g_CharacterParty.PartyMembers[3], CURRENT_STATE);
                                        CURRENT_STATE = STATE.CHARSTATS;
                                        break;
                                    #endregion InventoryButtons
                                    // Opens the spell list only when nothing is in flight or
                                    // exploding, clearing any active targeting first; otherwise a
                                    // wait-for-spell warning appears.
                                    case "MagicButton":
                                        if (!m_Managers.m_MissileManager.IsMissileInFlight() && Combat.m_ExplosionsArray.Count == 0) {
                                            m_Managers.m_TargetManager.DisableAllTargetting();
                                            genericWindow = new MagicWindow((Character)m_Combat.GetCurrentCombatant());
                                        } else {
                                            m_Managers.m_TargetManager.SetWarning(TargetManager.WARNING.WAIT_FOR_SPELL);
                                        }
                                        break;
                                    // Toggles sword targeting, same rule as the 'a' key: it is
                                    // offered only with an adjacent enemy.
                                    case "MeleeButton":
                                        if (m_Managers.m_TargetManager.GetCurrentTargetting() == TargetManager.TYPE.SWORD) {
                                            m_Managers.m_TargetManager.EnableTargeting(TargetManager.TYPE.NONE);
                                        } else {
                                            if (((Character)m_Combat.GetCurrentCombatant()).m_PossilbAdjacentEnemyPoints.Count > 0) {
                                                m_Managers.m_TargetManager.EnableTargeting(TargetManager.TYPE.SWORD);
                                            } else {
                                                m_Managers.m_TargetManager.SetWarning(TargetManager.WARNING.NO_ADJACENT_ENEMIES);
                                            }
                                        }

                                        break;
                                    case "PassTurn":
                                        m_Combat.IncrementAllCombatantsIterator();
                                        break;
                                    // Opens sound options at a fixed position. While it is open,
                                    // the sound window takes every combat mouse-up first.
                                    case "CombatSoundButton":
                                        genericSoundOptionsWindow = new SoundOptionsWindow(new Point(200, 250), CURRENT_STATE);
                                        break;
                                    // Toggles bow targeting without a weapon check here; a
                                    // disabled ranged button is handled by the warning branch
                                    // below instead.
                                    case "RangedButton":
                                        if (m_Managers.m_TargetManager.GetCurrentTargetting() == TargetManager.TYPE.BOWARROW) {
                                            m_Managers.m_TargetManager.EnableTargeting(TargetManager.TYPE.NONE);
                                        } else {
                                            m_Managers.m_TargetManager.EnableTargeting(TargetManager.TYPE.BOWARROW);
                                        }
                                        break;
                                    // Casts the spell in quick-cast slot 0 with no preset target,
                                    // provided nothing is in flight or exploding.
                                    case "QuickCastOne":
                                        if (!m_Managers.m_MissileManager.IsMissileInFlight() && Combat.m_ExplosionsArray.Count == 0) {
                                            m_Managers.m_TargetManager.DisableAllTargetting();
                                            // A null target lets InitializeCastSpell either
                                            // resolve the spell at once or switch the targeting
                                            // manager into waiting for a pick.
                                            m_Managers.m_MagicSpellManager.InitializeCastSpell(PartyOfCharacters.g_CharacterParty.m_CombatQuickCastQueue[0].p_Name, m_Combat.GetCurrentCombatant(), null);
                                            m_Managers.m_TargetManager.SetWarning(TargetManager.WARNING.NONE);
                                            // For a spell that still needs a target, magic points
                                            // are expended here. Any result other than NoProblem
                                            // clears the combat text and shows the reason in red.
                                            if (m_Managers.m_TargetManager.IsWaitingForUserToSelectTarget()) {
                                                MagicSpellManager.CastResults result = m_Managers.m_MagicSpellManager.ExpendMagicPointsOnSpell(true,
                                                    MagicSpell.ReturnMagicSpellFromString(PartyOfCharacters.g_CharacterParty.m_CombatQuickCastQueue[0].p_Name), m_Combat.GetCurrentCombatant());

                                                if (result != MagicSpellManager.CastResults.NoProblem) {
                                                    m_Combat.m_CombatTextManager.ClearAllText();
                                                    string sCastsResults = MagicSpellManager.ReturnPrettyStringFromCastResults(result);
                                                    m_Combat.m_CombatTextManager.AddCombatText(sCastsResults, Color.Red);
                                                }
                                            }
                                        } else {
                                            m_Managers.m_TargetManager.SetWarning(TargetManager.WARNING.WAIT_FOR_SPELL);
                                        }
                                        break;
                                    // Slot 1 of m_CombatQuickCastQueue, so this button expects the
                                    // queue to hold at least two spells.
                                    case "QuickCastTwo":
                                        if (!m_Managers.m_MissileManager.IsMissileInFlight() && Combat.m_ExplosionsArray.Count == 0) {
                                            m_Managers.m_TargetManager.DisableAllTargetting();
                                            m_Managers.m_MagicSpellManager.InitializeCastSpell(PartyOfCharacters.g_CharacterParty.m_CombatQuickCastQueue[1].p_Name, m_Combat.GetCurrentCombatant(), null);
                                            m_Managers.m_TargetManager.SetWarning(TargetManager.WARNING.NONE);
                                        } else {
                                            m_Managers.m_TargetManager.SetWarning(TargetManager.WARNING.WAIT_FOR_SPELL);
                                        }
                                        break;
                                }
                            } else if (pair.Value.ButtonState == GenericButton.STATE.IsDisabled) {
                                // Clicking a disabled melee or ranged button tells the player why
                                // it is unavailable.
                                switch (pair.Value.m_Name) {
                                    case "MeleeButton":
                                        m_Managers.m_TargetManager.SetWarning(TargetManager.WARNING.NO_MELEE_WEAPON);
                                        break;
                                    case "RangedButton":
                                        m_Managers.m_TargetManager.SetWarning(TargetManager.WARNING.NO_RANGED_WEAPON);
                                        break;
                                }

                            }
                        }
                    }

                    // A click that missed every visible button is a target pick, but only while a
                    // target is awaited and no missile is flying.
                    if (!buttonPressWasOverVisibleButtons) {
                        //if button wasn't clicked on directly
                        // Here we check if we're waiting for a user input
                        if (m_Managers.m_TargetManager.IsWaitingForUserToSelectTarget() && !m_Managers.m_MissileManager.IsMissileInFlight()) {
                            // Returns whatever the targeting manager accepts at that point: a
                            // combatant, or for ground spells such as Flame Wall a Point.
                            object o = m_Managers.m_TargetManager.ReturnMouseClickTarget(CURRENT_STATE, aPoint);
                            if (o != null) {
                                //Set the direction you're facing

                                if (m_Combat.GetCurrentCombatant().p_FightingPosition.X < aPoint.X) {
                                    ((Character)m_Combat.GetCurrentCombatant()).bFacingRight = true;
                                } else {
                                    ((Character)m_Combat.GetCurrentCombatant()).bFacingRight = false;
                                }

                                // Facing is set by comparing the combatant's left edge with the
                                // click position, then the chosen action runs against the picked
                                // target.
                                PerformActionOnTarget(o, aPoint);
                            } else {
                                // Clicking where there is no valid target cancels the pending
                                // spell.
                                m_Managers.m_MagicSpellManager.CancelSpell();

                            }
                        }
                    }
                }
                break;
            // Character screens take every release.
            case STATE.CHARSTATS:
                genericWindow.HandleOnLeftMouseUp(aPoint);
                break;

        }
    }

    /// <summary>
    /// Right-click acts as cancel. In combat it drops all targeting; in every other state it
    /// forwards to the open window.
    /// </summary>
    public void HandleRightMouseUp(int x, int y) {

        // Same boat-ride and chase guard as the other handlers.
        if (PartyOfCharacters.g_CharacterParty.p_IsRidingboat || PartyOfCharacters.g_CharacterParty.p_AreMonsterPartiesChasingYou) {
            Log.WriteToLog("Ignoring keypress.  Waiting for thread to finish.");
           return;
        }

        // Offset by the cursor hotspot like the left-click handlers.
        Point aPoint = new Point(x + MyMouse.MOUSE_HOTSPOT_OFFSET, y + MyMouse.MOUSE_HOTSPOT_OFFSET);

        Log.WriteToLog("Right Up!");

        switch (CURRENT_STATE) {

            case STATE.COMBAT:
                // Targeting is kept while a missile or explosion is still playing, so an action
                // already under way finishes.
                if (!m_Managers.m_MissileManager.IsMissileInFlight() && Combat.m_ExplosionsArray.Count == 0) {
                    m_Managers.m_TargetManager.DisableAllTargetting();
                }
                break;
            // Every state other than COMBAT forwards the right-click to genericWindow, if one is
            // open.
            default:

                if (genericWindow != null) {
                    genericWindow.HandleOnRightMouseUp(aPoint);
                }
                break;

        }

    }
    /// <summary>
    /// Carries out the pending targeted action against a picked target, based on the targeting
    /// manager's current mode. For sword and bow modes the target is cast to BaseCharacter; for a
    /// Flame Wall spell it is cast to Point. Every mode ends with CheckIfCharactersMoveIsOver so
    /// the turn can advance.
    /// </summary>
    private void PerformActionOnTarget(object target, Point mouseLoc) {

        int x, y;
        Rectangle attackLocation;

        // A targeting mode with no case here does nothing except the final move check.
        switch (m_Managers.m_TargetManager.GetCurrentTargetting()) {
            case TargetManager.TYPE.SWORD:

                // Grid cells are 64 pixels, so an adjacent target sits exactly 64 pixels away on
                // one axis.
                x = m_Combat.GetCurrentCombatant().p_FightingPosition.X;
                y = m_Combat.GetCurrentCombatant().p_FightingPosition.Y;
                Rectangle myPos = new Rectangle(x, y, 64, 64);
                attackLocation = new Rectangle();

                // Direction codes: -1 up, -2 down, -3 left, -4 right. For example, an attacker at
                // (192,128) and a target at (128,128) give -3. A diagonal target matches no test,
                // and direction stays 0.
                int direction = 0;
                if (((BaseCharacter)target).p_FightingPosition.X == (x - 64)) {
                    // Attacking from the left
                    direction = -3;
                } else if (((BaseCharacter)target).p_FightingPosition.X == (x + 64)) {
                    // Comes from the right.
                    direction = -4;
                } else if (((BaseCharacter)target).p_FightingPosition.Y == (y - 64)) {
                    direction = -1;// up
                } else if (((BaseCharacter)target).p_FightingPosition.Y == (y + 64)) {
                    direction = -2; // down
                }

                // The lunge point is half a cell toward the target. For -3 from (192,128) it is
                // (160,128); OnRender draws the attacker there while the overlap is active.
                switch (direction) {
                    case -1:
                        attackLocation = new Rectangle(x, y - 32, 64, 64);
                        break;
                    case -2:
                        attackLocation = new Rectangle(x, y + 32, 64, 64);
                        break;
                    case -3:
                        attackLocation = new Rectangle(x - 32, y, 64, 64);
                        break;
                    case -4:
                        attackLocation = new Rectangle(x + 32, y, 64, 64);
                        break;
                }

                // The overlap has to start before the attack so the attacker is drawn at the lunge
                // point during the hit.
                m_Combat.GetCurrentCombatant().m_OverLap.startOverLap(attackLocation.Location);
                // After the attack the method turns all targeting off, so one melee action is
                // spent per selection.
                m_Combat.AttackCharater((BaseCharacter)target);

                // Disable wevaponss since you've already performed one
                m_Managers.m_TargetManager.DisableAllTargetting();

                break;

            // Arrows aim at the target's center, 32 pixels in from its 64-pixel sprite corner.
            case TargetManager.TYPE.BOWARROW:
                Point targetArrow = new Point(((BaseCharacter)target).p_FightingPosition.X + 32, ((BaseCharacter)target).p_FightingPosition.Y + 32);

                // Party members get a brief overlap at their own position and pick the bolt
                // graphic by weapon name; monsters always shoot plain arrows.
                if (!m_Combat.GetCurrentCombatant().p_IsMonster) {
                    Weapon w = m_Combat.GetCurrentCombatant().m_ActiveWeapon;
                    m_Combat.GetCurrentCombatant().m_OverLap.startOverLap(m_Combat.GetCurrentCombatant().p_FightingPosition);
                    // Only the two weapon names compared here produce XBOW missiles; any other
                    // ranged weapon shoots ARROW.
                    if (w.p_WeaponName.Equals("Light X-Bow") || w.p_WeaponName.Equals("Heavy X-Bow")) {
                        m_Managers.m_MissileManager.CreateMissile(m_Combat.GetCurrentCombatant().p_FightingPosition, targetArrow, Missile.TYPE.XBOW, null);
                    } else {
                        m_Managers.m_MissileManager.CreateMissile(m_Combat.GetCurrentCombatant().p_FightingPosition, targetArrow, Missile.TYPE.ARROW, null);
                    }
                } else {
                    m_Managers.m_MissileManager.CreateMissile(m_Combat.GetCurrentCombatant().p_FightingPosition, targetArrow, Missile.TYPE.ARROW, null);
                }
                break;
            // Spells: the target is handed to the spell manager first. Non-missile spells run
            // immediately; missile spells launch toward the mouse point rather than the target's
            // center.
            case TargetManager.TYPE.GENERICSPELL:

                m_Managers.m_MagicSpellManager.SetTarget(target);

                if (m_Managers.m_MagicSpellManager.ReturnMissileType() == Missile.TYPE.NOTAMISSILE) {
                    m_Managers.m_MagicSpellManager.ExecuteSpell();
                } else {

                    bool cancelSpell = false;

                    // Flame Wall cannot be cast on a cell that already holds one; a match cancels
                    // the spell and shows a warning.
                    if (m_Managers.m_MagicSpellManager.GetMagicSpellName().Equals("Flame Wall")) {

                        // Snaps the target point to the 32-pixel grid by integer division. For
                        // example, (200,77) becomes (192,64), the form stored in
                        // m_FlameWallTargetPoint.
                        Point p = new Point(((Point)target).X / 32 * 32, ((Point)target).Y / 32 * 32);

                        foreach (Combat.FlameWall fw in Combat.flameWallArray) {
                            if (p == fw.m_FlameWallTargetPoint) {
                                m_Managers.m_MagicSpellManager.CancelSpell();
                                m_Managers.m_TargetManager.SetWarning(TargetManager.WARNING.FLAMEWALL_SAME_LOC);
                                cancelSpell = true;
                            }
                        }
                    }

                    // The missile carries the spell's own missile type and launch sound; the spell
                    // resolves when the missile manager finishes the flight.
                    if (!cancelSpell) {
                        m_Managers.m_MissileManager.CreateMissile(m_Combat.GetCurrentCombatant().p_FightingPosition, mouseLoc, m_Managers.m_MagicSpellManager.ReturnMissileType(), m_Managers.m_MagicSpellManager.ReturnMissileLaunchSound());
                    }
                }
                break;
        }

        // Runs after every action type so a finished turn advances immediately.
        m_Combat.CheckIfCharactersMoveIsOver();
    }

    /// <summary>
    /// Converts a click on the play field into a movement direction, split by the two diagonals through the party (or the active combatant).
    /// </summary>
    /// <param name="mouseLoc"></param>
    /// <returns>The direction as an int, or -5 when the click is outside the play field.</returns>
    private int ConvertMouseDownToDirection(Point mouseLoc) {

        // Stays -5 for clicks on the side panel (x 608 and up) or the bottom bar (y 568 and up).
        int r = -5;

        // The play field is the area left of x 608 and above y 568.
        if (mouseLoc.Y < 568 && mouseLoc.X < 608) {

            float slope = 1;
            // On the map the party stands at view tile (9,9), whose pixel box starts at (288,288);
            // its center is 288 + 16 = 304 on each axis.
            float offsetFromOriginX = 304;
            float offsetFromOriginY = 304;

            // In combat the origin is the center of the current combatant's 64x64 sprite: fighting
            // position + 32.
            if (CURRENT_STATE == STATE.COMBAT) {
                offsetFromOriginX = m_Combat.GetCurrentCombatant().p_FightingPosition.X + 32;
                offsetFromOriginY = m_Combat.GetCurrentCombatant().p_FightingPosition.Y + 32;
            }

            float x = slope * (mouseLoc.X - offsetFromOriginX);
            float invX = -1 * x;

            bool man1Above = true;
            bool man2Above = true;

            // For example, a map click at (400,304) gives dx 96, dy 0. Then 0 >= 96 fails, so
            // man1Above is true; 0 >= -96 holds, so man2Above is false; the result is RIGHT. A
            // point exactly on a diagonal counts as below it.
            if ((mouseLoc.Y - offsetFromOriginY) >= x) {
                Log.WriteToLog("Point is below line 1.");
                man1Above = false;
            } else {
                Log.WriteToLog("Point is above line 1.");
                man1Above = true;
            }


            if ((mouseLoc.Y - offsetFromOriginY) >= invX) {
                Log.WriteToLog("Point is below line 2.");
                man2Above = false;
            } else {
                Log.WriteToLog("Point is above line 2.");

                man2Above = true;
            }

            // The four combinations cover every point, so any click inside the field yields one of
            // the four directions.
            if (man1Above && man2Above) {
                r = (int)Combat.Direction.UP;
            } else if (man1Above && !man2Above) {
                r = (int)Combat.Direction.RIGHT;
            } else if (!man1Above && !man2Above) {
                r = (int)Combat.Direction.DOWN;
            } else if (!man1Above && man2Above) {
                r = (int)Combat.Direction.LEFT;
            }


        }
        // Callers compare against -5 before treating the result as a direction.
        return r;
    }

    /// <summary>
    /// OnRender draws a frame, then switches the buffers.
    /// </summary>
    public void OnRender() {

        // The whole frame is wrapped so that an exception is logged and the buffer swap after the
        // catch still happens.
        try {

            // Yields the thread for about a millisecond on every frame.
            Thread.Sleep(1);

            // Clears color and depth before drawing. The clear color set next applies from the
            // following frame on.
            Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT);
            Gl.glClearColor(0, 0, 0, 0);

            // Blending is on by default; the combat branch turns it off only to draw its opaque
            // background.
            OnPaintHelper.Transparency(true);

            // This frame time feeds every timer below: sound updates, mouse double-click timing,
            // combat ticks and animations.
            elapsedTime = Utility.Timer(DirectXTimer.GetElapsedTime);
            Utility.UpdateFrameStats();

            soundController.Update(elapsedTime);
            MyMouse.UpdateMouseTime(elapsedTime);

            switch (CURRENT_STATE) {
                // Loading screen: the title window plus the "Loading" strip from the loading
                // texture, drawn only while genericWindow exists.
                case STATE.LOADING:
                    if (genericWindow != null) {
                        genericWindow.Draw();

                        MyTexture.ALL_TEXTURES_HASH["Loading"].DrawMyTexture(new Rectangle(0, 0, 256, 32), new Point(272, 175));
                    }

                    // Once the loading thread stops reporting Running, the images it prepared are
                    // turned into OpenGL textures here, on the rendering thread.
                    if (m_ThreadLoading.ThreadState != System.Threading.ThreadState.Running) {
                        Log.WriteToLog("Thread Complete. Creating Textures!");
                        MyTexture.CreateOpenGLTexturesFromImages();

                        // Tiles per row of each tile sheet. For example, a 512-pixel-wide sheet
                        // gives 16 codes per row, which the tile drawing uses to find each code's
                        // source cell.
                        m_WorldMapTilesWidth = MyTexture.ALL_TEXTURES_HASH["Tiles"].m_Size.Width / 32;
                        m_TownTilesWidth = MyTexture.ALL_TEXTURES_HASH["TownTiles"].m_Size.Width / 32;

                        // Leaves LOADING for good; the next frame draws the start sequence.
                        CURRENT_STATE = STATE.START_SEQUENCE;
                    }
                    break;
                // Title window first, then the new-game sequence page over it, then sound options
                // on top.
                case STATE.START_SEQUENCE:
                    if (genericWindow != null) {
                        genericWindow.Draw();

                        // Missiles are updated only while genericWindow exists.
                        m_Managers.m_MissileManager.UpdateMissile(elapsedTime);
                    }

                    if (GenericWindow.aNewGameSequence != null) {
                        ((GenericWindow)GenericWindow.aNewGameSequence[GenericWindow.iNewGameSequenceIterator]).Draw();
                    }

                    if (genericSoundOptionsWindow != null) {
                        genericSoundOptionsWindow.Draw();
                    }
                    break;
                case STATE.WORLDMAP: // Cycle through all MapCode * BottomTiles + Regular Tiles.
                case STATE.TOWN:

                    // These named windows are drawn alone, and the break skips the map, HUD and
                    // effects for the frame.
                    if (genericWindow != null) {
                        if (genericWindow.Name.Equals("Transaction") || genericWindow.Name.Equals("LoadGame")
                                || genericWindow.Name.Equals("SaveGame") || genericWindow.Name.Equals("Quest") || genericWindow.Name.Equals("Map")) {
                            genericWindow.Draw();

                            break;
                        }
                    }

                    // Draw tiles from arrays!
                    Globals.g_bDrawWorldMap = true;

                    // Becomes true when the party stands on a parked boat's tile, so the boat
                    // image replaces the party sprite.
                    bool bDrawPartyMember = false;

                    // World map and town draw the same 19 x 18 tile window, but from different
                    // position and tile arrays.
                    if (CURRENT_STATE == STATE.WORLDMAP) {
                        if (Globals.g_bDrawWorldMap) {

                            // The view spans columns sx-9 to sx+9 and rows sy-9 to sy+8, drawn at
                            // 32 pixels per tile: x 0 to 576, y 0 to 544.
                            int sx = PartyOfCharacters.g_CharacterParty.m_PartyPosition.X;
                            int sy = PartyOfCharacters.g_CharacterParty.m_PartyPosition.Y;

                            int left = sx - 9;
                            int top = sy - 9;
                            int i = left;
                            int ii = 0;
                            int j;
                            int jj;

                            int tileCode;

                            // Outer loop over columns (ii) and inner loop over rows (jj), so the
                            // screen position is (ii*32, jj*32).
                            for (; i < left + 19; i++) {
                                j = top;
                                jj = 0;
                                for (; j < (top + 18); j++) {

                                    // Map arrays are indexed [row, column], i.e. [y, x].
                                    tileCode = WorldMapTiles_WorldMap.m_Map_WorldMap[j, i];
                                    // Map codes are 1-based. For example, code 37 on a 16-wide
                                    // sheet gives index 36, i.e. source cell (36 % 16, 36 / 16) =
                                    // (4, 2), or pixel (128,64).
                                    tileCode = tileCode - 1;
                                    if (tileCode == -1) {
                                        Log.WriteToLog("***Error: ID of worldmap tile is -1?");
                                    } else {
                                        if (tileCode != 0) {
                                            // get the top tile.
                                            aPoint.X = ((tileCode) % m_WorldMapTilesWidth) * 32;
                                            aPoint.Y = ((tileCode) / m_WorldMapTilesWidth) * 32;
                                        }
                                        aPoint.X = ((tileCode) % m_WorldMapTilesWidth) * 32;
                                        aPoint.Y = ((tileCode) / m_WorldMapTilesWidth) * 32;
                                    }

                                    // Each tile draw is guarded so one bad tile logs an error
                                    // instead of ending the frame.
                                    try {
                                        MyTexture.ALL_TEXTURES_HASH["Tiles"].DrawMyTexture(new Rectangle(aPoint.X, aPoint.Y, 32, 32), new Point(ii * 32, jj * 32));
                                    } catch (Exception e) {
                                        Log.WriteToLog(e.ToString());
                                    }

                                    jj += 1;
                                }
                                ii += 1;
                            }

                            // Each Loop, draw hot spot
                            if (m_HotSpotsToDrawOnScreenArray.Count > 0) {
                                // Hotspot positions are in world tiles and are converted to view
                                // tiles by subtracting left and top.
                                for (i = m_HotSpotsToDrawOnScreenArray.Count - 1; i >= 0; i--) {
                                    int x = m_HotSpotsToDrawOnScreenArray[i].m_Location.X - left;
                                    int y = m_HotSpotsToDrawOnScreenArray[i].m_Location.Y - top;

                                    aRect.Width = 32;
                                    aRect.Height = 32;
                                    aPoint.X = x * 32;
                                    aPoint.Y = y * 32;

                                    try {
                                        // Road signs take the Buttons sheet cell at (64,480);
                                        // every other hotspot uses (0,480).
                                        if (m_HotSpotsToDrawOnScreenArray[i].m_IsRoadSign) {
                                            aRect.X = 64;
                                            aRect.Y = 480;
                                            MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(aRect, aPoint);
                                        } else {
                                            aRect.X = 0;
                                            aRect.Y = 480;
                                            MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(aRect, aPoint);
                                        }
                                    } catch {
                                        Log.WriteToLog("***Error: Exception in Drawing HotSpots!");
                                    }
                                }
                            }
                            // Boats are drawn only when their tile lies inside the view box from
                            // left/top to left+18/top+18.
                            for (i = 0; i < PartyOfCharacters.g_CharacterParty.BoatLocations.Count; i++) {
                                Point p = PartyOfCharacters.g_CharacterParty.BoatLocations[i].m_BoatLocation;

                                if (p.X < left || p.X > left + 18 || p.Y < top || p.Y > top + 18) {
                                    continue;
                                } else {
                                    // Large boats are drawn one tile up and left of their
                                    // location. For example, a boat at (left+10, top+9) is drawn
                                    // from pixel (288,256) and spans 96 x 64.
                                    int x = p.X - left - 1;
                                    int y = p.Y - top - 1;
                                    int charBoatIndex = 8;
                                    // Large boats use the 96x64 image and charBoatIndex 8; small
                                    // boats use the 32x32 image at their own tile and index 9.
                                    if (PartyOfCharacters.g_CharacterParty.BoatLocations[i].m_IsLarge) {
                                        aRect.X = 224;
                                        aRect.Y = 448;
                                        aRect.Width = 96;
                                        aRect.Height = 64;
                                        aPoint.X = x * 32;
                                        aPoint.Y = y * 32;
                                    } else {
                                        x++;
                                        y++;
                                        aRect.X = 320;
                                        aRect.Y = 448;
                                        aRect.Width = 32;
                                        aRect.Height = 32;
                                        aPoint.X = x * 32;
                                        aPoint.Y = y * 32;
                                        charBoatIndex = 9;
                                    }

                                    // While sailing, the boat is pinned at pixel (index*32,
                                    // index*32): (256,256) for large and (288,288) for small.
                                    // Either way it covers the party's center tile; it is mirrored
                                    // when facing right.
                                    if (PartyOfCharacters.g_CharacterParty.p_IsRidingboat) {
                                        bool mirrorTexture = false;
                                        if (PartyOfCharacters.g_CharacterParty.DirectionFacting == PartyOfCharacters.DIRECTION.RIGHT) {
                                            mirrorTexture = true;
                                        }
                                        MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(aRect, new Point(charBoatIndex * 32, charBoatIndex * 32), mirrorTexture);
                                    } else {
                                        MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(aRect, aPoint);
                                        // When the party stands on a parked boat's tile, only the
                                        // boat is drawn.
                                        if (PartyOfCharacters.g_CharacterParty.m_PartyPosition.X == p.X && PartyOfCharacters.g_CharacterParty.m_PartyPosition.Y == p.Y) {
                                            bDrawPartyMember = true;
                                        }
                                    }
                                }

                            }

                            // The party sprite is drawn unless it is hidden by a boat.
                            if (!bDrawPartyMember && !PartyOfCharacters.g_CharacterParty.p_IsRidingboat) {
                                // Not on boat, so draw it
                                OnPaintHelper.DrawCharacterParty(PartyOfCharacters.g_CharacterParty.DirectionFacting, PartyOfCharacters.g_CharacterParty.GetPartyFrame());
                            }

                            // Each Look, draw Montster Parties.
                            if (m_MonsterPartiesToDrawOnScreenArray.Count > 0) {
                                // Walks the list backwards so the RemoveAt below does not skip
                                // entries.
                                for (i = m_MonsterPartiesToDrawOnScreenArray.Count - 1; i >= 0; i--) {

                                    // Living parties share one 32x32 marker at (230,368) on the
                                    // Buttons sheet.
                                    if (!m_MonsterPartiesToDrawOnScreenArray[i].m_IsMonsterPartyDead) {

                                        int x = m_MonsterPartiesToDrawOnScreenArray[i].m_MonsterPartyPos.X - left;
                                        int y = m_MonsterPartiesToDrawOnScreenArray[i].m_MonsterPartyPos.Y - top;

                                        aRect.X = 230;
                                        aRect.Y = 368;
                                        aRect.Width = 32;
                                        aRect.Height = 32;
                                        aPoint.X = x * 32;
                                        aPoint.Y = y * 32;

                                        try {
                                            MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(aRect, aPoint);
                                        } catch {
                                            Log.WriteToLog("***Error: Exception in Drawing Monster Parties!");
                                        }
                                    } else {
                                        // Dead parties are removed from the draw list here, while
                                        // drawing.
                                        m_MonsterPartiesToDrawOnScreenArray.RemoveAt(i);
                                    }
                                }
                            }
                            // Cleared after drawing; the flag is set again at the top of the next
                            // WORLDMAP/TOWN frame.
                            Globals.g_bDrawWorldMap = false;


                        }
                    } else {
                        // In town! Draw Town Tiles!

                        int sx = PartyOfCharacters.g_CharacterParty.m_PartyTownPosition.X;
                        // The town view uses the same 19 x 18 window, built from
                        // m_PartyTownPosition and the TownTiles sheet.
                        int sy = PartyOfCharacters.g_CharacterParty.m_PartyTownPosition.Y;

                        int left = sx - 9;
                        int top = sy - 9;
                        int i = left;
                        int ii = 0;
                        int j;
                        int jj;

                        int tileCode;
                        for (; i < left + 19; i++) {
                            j = top;
                            jj = 0;
                            for (; j < (top + 18); j++) {

                                // Town maps use the same [row, column], 1-based coding as the
                                // world map.
                                tileCode = Town.Current_Town.m_CurrentTownMap[j, i];
                                tileCode = tileCode - 1;
                                if (tileCode == -1) {
                                    Log.WriteToLog("***Error: ID of worldmap tile in town is -1?");
                                } else {
                                    if (tileCode != 0) {
                                        // get the top tile.
                                        aPoint.X = ((tileCode) % m_TownTilesWidth) * 32;
                                        aPoint.Y = ((tileCode) / m_TownTilesWidth) * 32;
                                    }

                                    aPoint.X = ((tileCode) % m_TownTilesWidth) * 32;
                                    aPoint.Y = ((tileCode) / m_TownTilesWidth) * 32;
                                }

                                // Unlike the world-map tiles, these draws have no per-tile guard;
                                // an error here falls to the frame-wide catch.
                                MyTexture.ALL_TEXTURES_HASH["TownTiles"].DrawMyTexture(new Rectangle(aPoint.X, aPoint.Y, 32, 32), new Point(ii * 32, jj * 32));

                                jj += 1;
                            }
                            ii += 1;
                        }

                        OnPaintHelper.DrawCharacterParty(PartyOfCharacters.g_CharacterParty.DirectionFacting, PartyOfCharacters.g_CharacterParty.GetPartyFrame());

                        // Draw NPCS
                        foreach (NPC npc in Town.Current_Town.m_NPCsInTown) {
                            // Null entries in the town's NPC list are skipped.
                            if (npc == null) {
                                continue;
                            }

                            // Every NPC is updated each frame, including those off screen or
                            // hidden by m_DrawNPC.
                            npc.Update(elapsedTime);

                            // Draw Npcs that haven't disapeared because of quests.
                            if (npc.m_DrawNPC) {
                                // Visible when inside columns left to left+18 and rows top to
                                // top+17. The 24-pixel-wide body is shifted 4 pixels right to
                                // center it in the 32-pixel tile.
                                if (npc.m_LocationInTown.X >= left && npc.m_LocationInTown.X <= (left + 18) && npc.m_LocationInTown.Y >= top && npc.m_LocationInTown.Y <= (top + 17)) {
                                    // Draw NPC
                                    aRect.X = npc.m_pBodyImageLoc.X;
                                    aRect.Y = npc.m_pBodyImageLoc.Y;
                                    aRect.Width = 24;
                                    aRect.Height = 32;
                                    aPoint.X = (npc.m_LocationInTown.X - left) * 32 + 4;
                                    aPoint.Y = (npc.m_LocationInTown.Y - top) * 32;

                                    try {
                                        MyTexture.ALL_TEXTURES_HASH["Portraits"].DrawMyTexture(aRect, aPoint);
                                    } catch {
                                        Log.WriteToLog("***Error: Exception in drawing NPC.");
                                    }
                                }
                            }
                        }
                    }

                    // The dim layer covers the whole 800 x 600 screen, beneath the side panel and
                    // windows drawn after it.
                    if (bDim) {
                        MyTexture.ALL_TEXTURES_HASH["DimBackGround"].DrawMyTexture(new Rectangle(new Point(), new Size(800, 600)), new Point());
                    }


                    // Side panel: the Buttons sheet region at (832,424), 192 x 600, is drawn at
                    // (608,0).
                    MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(32 * 26, 53 * 8), new Size(32 * 6, 75 * 8)), new Point(608, 0));
                    // Bottom bar: the Buttons sheet region at (0,928), 608 x 32, is drawn at
                    // (0,568).
                    MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(0, 32 * 29), new Size(32 * 19, 32)), new Point(0, 568));


                    #region Combat Animation
                    // Explosions advance even on the map; finished clouds are removed, walking
                    // backwards so removal does not skip entries.
                    int j2 = Combat.m_ExplosionsArray.Count - 1;
                    for (; j2 >= 0; j2--) {
                        Combat.m_ExplosionsArray[j2].Update(elapsedTime);
                        if (Combat.m_ExplosionsArray[j2].m_BCloudDone) {
                            Combat.m_ExplosionsArray.RemoveAt(j2);
                        }

                    }
                    #endregion

                    // Portraits, stats and portrait blood splats are drawn before the buttons so
                    // the buttons appear over them.
                    OnPaintHelper.DrawPortraits();
                    OnPaintHelper.DrawCharacterStats();
                    OnPaintHelper.DrawPortraitBloodSplats();

                    #region Draw Buttons
                    // Every button draws itself, hidden ones included; GenericButton.Draw decides
                    // what a hidden button shows.
                    foreach (KeyValuePair<string, GenericButton> p in Buttons) {
                        p.Value.Draw();
                    }
                    #endregion

                    #region Draw Gold
                    // Gold box: a 96 x 32 background at (512,568) with the party's gold written
                    // over it.
                    MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(10 * 32, 21 * 32), new Size(3 * 32, 1 * 32)), new Point(512, 568));
                    m_FontEngine.DrawText("Gold: " + PartyOfCharacters.g_CharacterParty.p_PartyGold.ToString(), new Point(520, 574), System.Drawing.Color.Gold);
                    #endregion

                    // The open window is drawn after the HUD, so it covers the panel and map.
                    if (genericWindow != null) {
                        genericWindow.Draw();
                    }
                    // While far sight is active, an icon at the top-left and the remaining step
                    // count below it are shown.
                    if (PartyOfCharacters.g_CharacterParty.IsFarSightEnabled()) {
                        MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(13 * 32, 9 * 32), new Size(1 * 32, 1 * 32)), new Point(0, 0));
                        m_FontEngine.DrawText(PartyOfCharacters.g_CharacterParty.GetNumberOfFarSightSteps().ToString(), new Point(0, 32), Color.AliceBlue);
                    }

                    OnPaintHelper.DrawBoarderAroundSelectedCharacterPortrait();
                    
                    OnPaintHelper.DrawBottomRightCorner();

                    foreach (ParticleCloud cloud in Combat.m_ExplosionsArray) {
                        cloud.Draw(MyTexture.ALL_TEXTURES_HASH["Explosions"]);
                    }

                    // Message boxes are drawn after the window and therefore sit above it.
                    if (genericMessageBox != null) {
                        genericMessageBox.Draw();
                    }

                    // Special effects are skipped while any window is open.
                    if (genericWindow == null) {
                        m_Managers.m_SpecialEffectManager.DrawSpecialEffects(elapsedTime);
                    }

                    // Hotspot results are processed once per frame, here inside rendering.
                    PartyOfCharacters.g_CharacterParty.m_HotSpots.ProcessHotSpotReturnCode();

                    // The targeting warning fades on the frame timer, outside combat as well.
                    m_Managers.m_TargetManager.DrawWarning(elapsedTime);

                    // Button blinking advances only with no window open or while an NPC
                    // conversation is showing.
                    if (genericWindow == null || genericWindow.GetType().Name.Equals("NPCInteraction")) {
                        m_Managers.m_BlinkButtonManager.Update(elapsedTime);
                    }
                    break;
                case STATE.COMBAT:

                    // Two accumulators: one for the turn tick and one for the 0.2 s animation
                    // step.
                    Combat.m_ElapsedTime_CombatSpeed += elapsedTime;
                    Combat.m_ElapsedTime_FrameChange += elapsedTime;

                    #region Draw Explosions

                    // Same backwards update-and-remove of finished explosions as on the map.
                    int explosionIndex = Combat.m_ExplosionsArray.Count - 1;
                    for (; explosionIndex >= 0; explosionIndex--) {
                        Combat.m_ExplosionsArray[explosionIndex].Update(elapsedTime);
                        if (Combat.m_ExplosionsArray[explosionIndex].m_BCloudDone) {
                            Combat.m_ExplosionsArray.RemoveAt(explosionIndex);
                        }

                    }
                    #endregion

                    #region Draw Overlaps
                    // Advances every combatant's lunge timer so overlap locations expire.
                    foreach (BaseCharacter bc in Combat.g_AllCombatants) {
                        bc.m_OverLap.updateOverLapTime(elapsedTime);
                    }
                    #endregion

                    #region Draw all combat Text

                    // Iterate backwards for clean removal 
                    for (int i = Combat.g_CombatTextToWrite.Count - 1; i >= 0; i--) {

                        // Combat text is updated here and drawn further down; entries flagged for
                        // removal are dropped.
                        DrawTextOnScreen t = Combat.g_CombatTextToWrite[i];

                        t.Update(elapsedTime);

                        // Remove(t) drops the object itself. The backwards loop keeps the
                        // remaining indices valid.
                        if (t.bRemove) {
                            Combat.g_CombatTextToWrite.Remove(t);
                        }
                    }

                    #endregion


                    // Once the accumulated time reaches COMBAT_SPEED (read from the CombatSpeed
                    // setting), one combat tick runs and the counter resets to 0. For example,
                    // with 0.5 and 0.02 s frames that is every 25 frames; time past the threshold
                    // is discarded.
                    if (Combat.m_ElapsedTime_CombatSpeed >= Combat.COMBAT_SPEED) {

                        m_Combat.CombatTimerTick();
                        Combat.m_ElapsedTime_CombatSpeed = 0;
                    }

                    // Every 0.2 s the active-combatant highlight toggles and animation frames
                    // advance.
                    if (Combat.m_ElapsedTime_FrameChange >= 0.2f) {
                        if (Combat.m_bBlinkActiveCharacter) {
                            Combat.m_bBlinkActiveCharacter = false;
                        } else {
                            Combat.m_bBlinkActiveCharacter = true;
                        }

                        foreach (BaseCharacter bc in Combat.g_AllCombatants) {
                            if (!bc.p_IsStunned) {

                                // Monsters cycle frames 0 to 3 and party members 0 to 1; stunned
                                // combatants keep their current frame.
                                int max = 3;
                                if (!bc.p_IsMonster) {
                                    max = 1;
                                }

                                bc.m_CurrentAnimationFrame++;
                                if (bc.m_CurrentAnimationFrame > max) {
                                    bc.m_CurrentAnimationFrame = 0;
                                }
                            }
                        }
                        
                        Combat.m_ElapsedTime_FrameChange = 0;
                    }

                    // The arena background is drawn without blending, covering 608 x 544 from the
                    // top-left.
                    OnPaintHelper.Transparency(false);
                    MyTexture.ALL_TEXTURES_HASH["CombatBackGround"].DrawMyTexture(new Rectangle(new Point(), new Size(19 * 32, 17 * 32)), new Point());

                    // While blood splats exist, they are drawn and then the whole background
                    // texture is replaced from the screen. The following frames therefore draw the
                    // splats as part of the background.
                    if (Combat.m_ArrayListBlootSplatPointf.Count > 0) {
                        OnPaintHelper.DrawBloodPoints();
                        MyTexture.ALL_TEXTURES_HASH["CombatBackGround"].ReplaceWithWhatsOnScreen(new Rectangle(new Point(), MyTexture.ALL_TEXTURES_HASH["CombatBackGround"].m_Size), new Point());
                    }

                    // Blending goes back on for the sprites drawn after the background.
                    OnPaintHelper.Transparency(true);

                    // Obstacles take their source cell from m_ImageLoc and are drawn at
                    // m_LocOnCombat.
                    foreach (CombatObstacle bg in Combat.g_CurrentCombatObstacles) {

                        aRect.Width = bg.m_Size.Width;
                        aRect.Height = bg.m_Size.Width;
                        aRect.X = bg.m_ImageLoc.X;
                        aRect.Y = bg.m_ImageLoc.Y;
                        aPoint.X = bg.m_LocOnCombat.X;
                        aPoint.Y = bg.m_LocOnCombat.Y;

                        try {

                            MyTexture.ALL_TEXTURES_HASH["Objects"].DrawMyTexture(aRect, bg.m_LocOnCombat);

                        } catch (Exception e) {
                            Log.WriteToLog("***Error: Exception: " + e.ToString());
                        }
                    }

                    // Dead combatants are drawn at 64 x 64 under the living ones, at their
                    // fighting position.
                    aRect.Width = 64;
                    aRect.Height = 64;

                    foreach (BaseCharacter combatant in Combat.g_AllDeadCombatants) {
                        aPoint = combatant.p_FightingPosition;

                        // A monster's corpse image is 256 pixels (four 64-pixel frames) below its
                        // animation start. A party member's is 1024 - 896 = 128 pixels to the
                        // right on the PartyAnimations sheet.
                        if (combatant.p_IsMonster) {
                            aRect.X = combatant.m_AnimationStartPoint.X;
                            aRect.Y = combatant.m_AnimationStartPoint.Y + (256);
                            MyTexture.ALL_TEXTURES_HASH["Animation"].DrawMyTexture(aRect, aPoint);
                        }
                        else {
                            aRect.X = combatant.m_AnimationStartPoint.X + (1024 - 128*7);
                            aRect.Y = combatant.m_AnimationStartPoint.Y;
                            MyTexture.ALL_TEXTURES_HASH["PartyAnimations"].DrawMyTexture(aRect, aPoint);

                        }
                    }
                    
                    // Starts at the combatant after the current one and wraps, so the current
                    // combatant is drawn last and on top. For example, with 5 combatants and
                    // iterator 2 the order is 3, 4, 0, 1, 2.
                    int indexCombatants = Combat.AllCombatantsIterator + 1;

                    // Draw combatant images on the combat background screen.
                    if (indexCombatants == Combat.g_AllCombatants.Count) {
                        // Wraps to 0 when the current combatant is the last one; the modulo in the
                        // loop covers the same case.
                        indexCombatants = 0;
                    }

                    for (int i = 0; i < Combat.g_AllCombatants.Count; i++, indexCombatants++) {
                        // The modulo keeps the running index inside the list as it passes the end.
                        BaseCharacter combatant = Combat.g_AllCombatants[indexCombatants % Combat.g_AllCombatants.Count];

                        if (combatant.p_IsDead) {
                            continue;
                        }

                        // During a lunge the sprite is drawn at the overlap location instead of
                        // the fighting position.
                        if (combatant.m_OverLap.isOverLapped()) {
                            aPoint = combatant.m_OverLap.pOverlapLocation;
                        } else {
                            aPoint = combatant.p_FightingPosition;
                        }

                        // Monster frames are stacked vertically, 64 pixels apart, on the Animation
                        // sheet.
                        if (combatant.p_IsMonster) {
                            aRect.X = combatant.m_AnimationStartPoint.X;
                            aRect.Y = combatant.m_AnimationStartPoint.Y + (combatant.m_CurrentAnimationFrame * 64); 
                            MyTexture.ALL_TEXTURES_HASH["Animation"].DrawMyTexture(aRect, aPoint);
                        } else {
                            // Party members are composed from their equipped items rather than a
                            // single frame.
                            OnPaintHelper.DrawCharacterWithEquippedItems((Character)combatant, aPoint);
                        }
                    }

                    #region Draw Combat Bottom Buttons
                    // The side panel and bottom bar are redrawn after the sprites so nothing
                    // crosses into them.
                    MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(26 * 32, 53 * 8), new Size(6 * 32, 75 * 8)), new Point(608, 0));
                    MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(0, 29 * 32, 19 * 32, 32), new Point(0, 568));
                    #endregion

                    // The portrait border is drawn right after the portraits so later stats text
                    // stays on top.
                    OnPaintHelper.DrawPortraits();
                    OnPaintHelper.DrawBoarderAroundSelectedCharacterPortrait();

                    OnPaintHelper.DrawCharacterStats();

                    #region Draw Buttons
                    foreach (KeyValuePair<string, GenericButton> p in Buttons) {
                        p.Value.Draw();
                    }
                    #endregion


                    // A health bar is drawn above each living combatant, following its lunge
                    // position.
                    foreach (BaseCharacter bc in Combat.g_AllCombatants) {
                        if (!bc.p_IsDead) {
                            // Paint health bars

                            aRect.X = bc.m_AnimationStartPoint.X;
                            // These frame values are overwritten a few lines below with the
                            // black-strip coordinates.
                            aRect.Y = bc.m_AnimationStartPoint.Y + (bc.m_CurrentAnimationFrame * 64);

                            if (bc.m_OverLap.isOverLapped()) {
                                aPoint = bc.m_OverLap.pOverlapLocation;
                            } else {
                                aPoint = bc.p_FightingPosition;
                            }
                            // Paint Black
                            aRect.Width = 32;
                            // Black strip: a 32 x 3 cell at (133,368), placed 3 pixels above the
                            // sprite and 16 pixels in from its left edge.
                            aRect.Height = 3;

                            aRect.X = 133;
                            aRect.Y = 368;
                            aPoint.Y = aPoint.Y - 3;
                            aPoint.X = aPoint.X + 16;

                            // Bars that would start above the top edge of the screen are skipped.
                            if (aPoint.Y >= 0) {
                                MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(aRect, aPoint);
                            }
                            // PAint Red
                            float myHP = (float)bc.p_CurrentHitPoints / (float)bc.p_MaxHitPoints;

                            // Red length is HP/max * 30 truncated, with a minimum of 1. For
                            // example, 45/60 gives 0.75 * 30 = 22.5, so 22 pixels.
                            int bleh = (int)(myHP * 30.0);

                            if (bleh == 0) {
                                bleh = 1;
                            }

                            if (bc.m_OverLap.isOverLapped()) {
                                aPoint = bc.m_OverLap.pOverlapLocation;
                            } else {
                                aPoint = bc.p_FightingPosition;
                            }

                            // The red line starts one pixel inside the black strip: 17 pixels
                            // right, 1 pixel up.
                            aPoint.X += 17;
                            aPoint.Y += -1;
                            if(aPoint.Y >= 0)
                                OnPaintHelper.DrawLine(aPoint, new Point(aPoint.X + bleh, aPoint.Y), Color.Red, 1);
                        }
                    }

                    // Display active character
                    if (Combat.m_bBlinkActiveCharacter) {
                        // The highlight frame at (384,448) shows on every other 0.2 s interval,
                        // and only for a living party member.
                        aRect.X = 384;
                        aRect.Y = 448;
                        if (!m_Combat.GetCurrentCombatant().p_IsMonster && !m_Combat.GetCurrentCombatant().p_IsDead) {
                            if (m_Combat.GetCurrentCombatant().m_OverLap.isOverLapped()) {
                                aPoint = m_Combat.GetCurrentCombatant().m_OverLap.pOverlapLocation;
                            } else {
                                aPoint = m_Combat.GetCurrentCombatant().p_FightingPosition;
                            }

                            aRect.Width = 64;
                            aRect.Height = 64;
                            MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(aRect, aPoint);
                        }
                    }

                    // The moves-left counter and quick-cast label show only on a living party
                    // member's turn with no missile flying.
                    if (!m_Combat.GetCurrentCombatant().p_IsMonster && !m_Combat.GetCurrentCombatant().p_IsDead && !m_Managers.m_MissileManager.IsMissileInFlight()) {
                        // Display Moves Left and quick cast players

                        int n = m_Combat.GetCurrentCombatant().p_NumOfMovements - Combat.m_CharacterMovements;

                        // Draws the 64 x 32 Buttons cell at (544,608) as a backing at (247,568),
                        // then writes the remaining movements over it.
                        aRect.Width = 64;
                        aRect.Height = 32;
                        aPoint.X = (540+4);
                        aPoint.Y = 19 * 32;
                        aRect.Location = aPoint;
                        MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(aRect, new Point(247, 568));

                        // Remaining moves = p_NumOfMovements minus the moves already taken. For
                        // example, 4 allowed and 1 used shows 3.
                        m_FontEngine.DrawText(n.ToString(), new Point(247 + 38, 568 + 5), System.Drawing.Color.White);

                        m_FontEngine.DrawText("Quick Cast:", new Point(247 + 87, 568 + 5), System.Drawing.Color.Red);
                    }

                    // While picking a target, each marked combatant gets a red 64 x 64 outline.
                    if (m_Managers.m_TargetManager.IsWaitingForUserToSelectTarget()) {
                        foreach (BaseCharacter combatant in Combat.g_AllCombatants) {
                            if (combatant.m_bIsTargetted) {
                                OnPaintHelper.DrawRectangle(new Rectangle(combatant.p_FightingPosition, new Size(64, 64)), Color.Red, 1);
                            }
                        }
                    }

                    // Yellow frame around the active member's side-panel row. The top is 86 + 96 *
                    // p_Identifier, so identifier 2 gives y 278.
                    if (!m_Combat.GetCurrentCombatant().p_IsMonster && !m_Combat.GetCurrentCombatant().p_IsDead) {
                        OnPaintHelper.DrawRectangle(new Rectangle(new Point(608 + 2, 86 + 96 * ((Character)m_Combat.GetCurrentCombatant()).p_Identifier), new Size(183, 93)), Color.Yellow, 5);
                    }


                    // Buff icons: armor draws the (512,608) cell at the sprite's top-left corner;
                    // bless draws the (512,640) cell at its top-right corner.
                    foreach (BaseCharacter bc in Combat.g_AllCombatants) {
                        if (!bc.p_IsMonster) {
                            if (((Character)bc).p_IsArmorized) {

                                aPoint.X = 512;
                                aPoint.Y = 608;
                                aRect.Location = aPoint;
                                aRect.Width = 32;
                                aRect.Height = 32;

                                if (bc.m_OverLap.isOverLapped()) {
                                    aPoint = bc.m_OverLap.pOverlapLocation;
                                } else {
                                    aPoint = bc.p_FightingPosition;
                                }

                                MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(aRect, aPoint);

                            }
                            if (((Character)bc).p_IsBlessed) {

                                aPoint.X = 512;
                                aPoint.Y = 640;
                                aRect.Location = aPoint;
                                aRect.Width = 32;
                                aRect.Height = 32;

                                if (bc.m_OverLap.isOverLapped()) {
                                    aPoint = bc.m_OverLap.pOverlapLocation;
                                } else {
                                    aPoint = bc.p_FightingPosition;
                                }

                                // The right-hand position is x + 64 - 32, so the icon's right edge
                                // lines up with the sprite's.
                                aPoint.X = (aPoint.X + 64) - aRect.Width;

                                MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(aRect, aPoint);

                            }
                        }
                    }

                    // Flame walls animate frames 0 to 3, advancing every 0.2 s, along row 0 of the
                    // Fire sheet.
                    foreach (Combat.FlameWall fw in Combat.flameWallArray) {

                        if (fw.m_FlameWallDraw) {
                            fw.m_FlameWallTime += elapsedTime;
                            if (fw.m_FlameWallTime > .2) {
                                fw.m_FlameWallTime = 0;
                                fw.m_FlameWallFrame++;
                                if (fw.m_FlameWallFrame > 3) {
                                    fw.m_FlameWallFrame = 0;
                                }
                            }

                            aRect.X = fw.m_FlameWallFrame * 64;
                            aRect.Y = 0;

                            //Special Case for bottom row
                            if (fw.m_FlameWallTargetPoint.X == 36 * 16) {
                                // At x 576 (36 * 16) a 64-pixel image would reach 640, past the
                                // 608-pixel arena, so only 32 pixels are drawn.
                                aRect.Width = 32;
                            } else {
                                aRect.Width = 64;
                            }
                            aRect.Height = 64;

                            // Each wall is drawn at its snapped target point.
                            MyTexture.ALL_TEXTURES_HASH["Fire"].DrawMyTexture(aRect, fw.m_FlameWallTargetPoint);
                        }
                    }

                    // Combat text is drawn after sprites and buffs so damage numbers stay
                    // readable.
                    if (Combat.g_CombatTextToWrite.Count != 0) {
                        foreach (DrawTextOnScreen t in Combat.g_CombatTextToWrite) {
                            t.Draw();
                        }
                    }

                    // Portrait blood splats are redrawn over the side panel that was just
                    // repainted.
                    OnPaintHelper.DrawPortraitBloodSplats();

                    // Explosion clouds are drawn over the sprites, using the Explosions sheet.
                    foreach (ParticleCloud cloud in Combat.m_ExplosionsArray) {
                        cloud.Draw(MyTexture.ALL_TEXTURES_HASH["Explosions"]);
                    }

                    // Force fields animate like flame walls but use row 64 of the Fire sheet, with
                    // the same 32-pixel clip at x 576.
                    foreach (Combat.ForceField ff in Combat.forceFieldArray) {

                        if (ff.m_ForceFieldDraw) {
                            ff.m_ForceFieldTime += elapsedTime;
                            if (ff.m_ForceFieldTime > .2) {
                                ff.m_ForceFieldTime = 0;
                                ff.m_ForceFieldFrame++;
                                if (ff.m_ForceFieldFrame > 3) {
                                    ff.m_ForceFieldFrame = 0;
                                }
                            }

                            aRect.X = ff.m_ForceFieldFrame * 64;
                            aRect.Y = 64;

                            //Special Case for bottom row
                            if (ff.m_ForceFieldTargetPoint.X == 36 * 16) {
                                aRect.Width = 32;
                            } else {
                                aRect.Width = 64;
                            }
                            aRect.Height = 64;

                            MyTexture.ALL_TEXTURES_HASH["Fire"].DrawMyTexture(aRect, ff.m_ForceFieldTargetPoint);
                        }
                    }

                    m_Managers.m_TargetManager.DrawAnyTargettingSpecialEffetcs();
                    // Missiles are updated and drawn after targeting effects.
                    m_Managers.m_MissileManager.UpdateMissile(elapsedTime);

                    m_Managers.m_TargetManager.DrawWarning(elapsedTime);

                    // A returning inventory window sets this flag so the combat buttons can
                    // reflect changed equipment; it is cleared before the refresh.
                    if (Combat.m_bReturnFromInventory) {
                        // inventory window has come back, update button
                        Combat.m_bReturnFromInventory = false;
                        Game.ta.ManageButtons();
                    }

                    // Quick-cast names are written only under the same conditions as the moves
                    // counter.
                    if (!m_Combat.GetCurrentCombatant().p_IsMonster && !m_Combat.GetCurrentCombatant().p_IsDead && !m_Managers.m_MissileManager.IsMissileInFlight()) {

                        // Each slot is 101 pixels to the right of the previous one, matching the
                        // two quick-cast buttons.
                        int quickCastX = 0;
                        // A spell whose group is not one of the three below keeps the previous
                        // spell's color, starting from black.
                        Color currentColor = Color.Black;
                        foreach (MagicSpell ms in PartyOfCharacters.g_CharacterParty.m_CombatQuickCastQueue) {
                            string s = ms.p_Name;
                            // Names of 10 or more characters are cut to 9 plus a dot. For example,
                            // "Lightning Bolt" becomes "Lightning.".
                            if (s.Length >= 10) {
                                s = s.Substring(0, 9) + ".";
                            }

                            switch (ms.p_GroupType) {
                                case "Defensive":
                                    currentColor = Color.LightBlue;
                                    break;
                                case "Offensive":
                                    currentColor = Color.Red;
                                    break;
                                case "Enduring":
                                    currentColor = Color.LightGreen;
                                    break;
                            }

                            // X = 423 + slot offset + (38 - p_NameLength), so longer names start
                            // further left within the slot.
                            m_FontEngine.DrawText(s, new Point((423 + quickCastX) + (48 - 10 - ms.p_NameLength), 573), currentColor);

                            quickCastX += 101;
                        }
                    }


                    // Special effects are drawn every combat frame; they are not hidden by open
                    // windows as they are on the map.
                    m_Managers.m_SpecialEffectManager.DrawSpecialEffects(elapsedTime);

                    m_Combat.m_CombatTextManager.Draw(elapsedTime);

                    // Overlays are drawn with blending on and then switched back off for the next
                    // draw.
                    if (genericWindow != null) {
                        OnPaintHelper.Transparency(true);
                        genericWindow.Draw();
                        OnPaintHelper.Transparency(false);
                    }

                    // The bottom-right corner piece sits above windows but below sound options and
                    // message boxes.
                    OnPaintHelper.DrawBottomRightCorner();

                    if (genericSoundOptionsWindow != null) {
                        OnPaintHelper.Transparency(true);
                        genericSoundOptionsWindow.Draw();
                        OnPaintHelper.Transparency(false);
                    }

                    if (genericMessageBox != null) {
                        OnPaintHelper.Transparency(true);
                        genericMessageBox.Draw();
                        OnPaintHelper.Transparency(false);
                    }

                    // Target letters are drawn last so they are never hidden; these are the same
                    // labels HandleKeyPress matches against.
                    if (m_Managers.m_TargetManager.IsWaitingForUserToSelectTarget()) {
                        OnPaintHelper.Transparency(true);
                        foreach (BaseCharacter combatant in Combat.g_AllCombatants) {
                            // Only combatants with a label, i.e. with a non-null p_TargettingID,
                            // are lettered.
                            if (combatant.p_TargettingID != null) {

                                m_FontEngine.DrawText(combatant.p_TargettingID.ToString(), combatant.p_FightingPosition, System.Drawing.Color.Azure);
                            }
                        }
                        OnPaintHelper.Transparency(false);
                    }
                    break;
                // Character screens are drawn alone with nothing behind them.
                case STATE.CHARSTATS:
                    genericWindow.Draw();
                    break;
            }

            // The cursor is drawn after everything else in every state.
            OnPaintHelper.DrawMouse();

            // The debug stats overlay is controlled by the ShowFrameRate config key.
            if (Globals.g_SHOW_DEBUG_STATS) {
                OnPaintHelper.DrawDebugStats();
            }

        } catch (Exception e) {
            // Any exception ends the frame's drawing early and is logged; the flush and swap below
            // still run.
            string s = e.ToString();
            Log.WriteToLog("***Error: Exception Occurred: " + s);
        }

        // Flushes the OpenGL commands, then presents the frame with SDL's buffer swap.
        Gl.glFlush();
        Sdl.SDL_GL_SwapBuffers();
    }

    /// <summary>
    /// Passes double clicks to the open window only. Callers give the hotspot-adjusted point.
    /// </summary>
    public void HandleDoubleClick(int x, int y) {

        if (genericWindow != null) {
            genericWindow.HandleOnDoubleClick(x, y);
        }
    }

    /// <summary>
    /// Looks for an NPC on the tile one step from the party in the given direction and opens its
    /// merchant, healer or conversation window. It always leaves talk mode afterwards.
    /// </summary>
    private void TalkToDirection(Combat.Direction direction) {

        // Point is a struct, so the copy taken from the party position below is changed without
        // moving the party.
        Point p = new Point();

        // Every non-null NPC is compared. If several shared the tile, the last match's window
        // replaces the earlier ones.
        foreach (NPC npc in Town.Current_Town.m_NPCsInTown) {
            if (npc == null) {
                continue;
            }
            p = PartyOfCharacters.g_CharacterParty.m_PartyTownPosition;

            // For example, a party at (30,20) talking LEFT checks tile (29,20).
            switch (direction) {
                case Combat.Direction.UP:
                    p.Y -= 1;
                    break;
                case Combat.Direction.DOWN:
                    p.Y += 1;
                    break;
                case Combat.Direction.LEFT:
                    p.X -= 1;
                    break;
                case Combat.Direction.RIGHT:
                    p.X += 1;
                    break;
            }
            if (npc.m_LocationInTown == p) {

                // Merchants trade with PartyMembers[0]; healers and plain NPCs get their own
                // windows.
                if (npc.m_bIsMerchant) {
                    genericWindow = new Transaction(PartyOfCharacters.g_CharacterParty.PartyMembers[0], npc, CURRENT_STATE);
                } else if (npc.m_bIsHealer) {
                    genericWindow = new NPCHealer(npc);
                } else {
                    genericWindow = new NPCInteraction(npc);
                }
            }
        }

        // Leaves talk mode and refreshes the buttons, whether or not anyone was found.
        PartyOfCharacters.g_CharacterParty.m_bTalkDirection = false;
        Game.ta.ManageButtons();
    }

    /// <summary>
    /// Rebuilds button visibility from scratch: everything is hidden and disabled first, then the
    /// buttons that apply to the current state are enabled.
    /// </summary>
    public void ManageButtons() {
        // Disable all buttons
        foreach (KeyValuePair<string, GenericButton> p in Buttons) {
            // Hidden buttons are also disabled, which is what keeps the world-map click loops from
            // firing them.
            p.Value.IsVisible = false;
            p.Value.ButtonState = GenericButton.STATE.IsDisabled;
        }

        switch (CURRENT_STATE) {
            // Combat decides its own set of buttons.
            case STATE.COMBAT:
                m_Combat.ManageCombatButtons();
                break;
            // Town uses the world-map set plus the Talk button; the four arrows appear only while
            // talk mode is on.
            case STATE.TOWN:
                Game.ta.ManageWorldMapButtons();
                Buttons["Talk"].IsVisible = true;
                Buttons["Talk"].ButtonState = GenericButton.STATE.IsUnpressed;

                if (PartyOfCharacters.g_CharacterParty.m_bTalkDirection) {
                    Buttons["TalkUp"].IsVisible = true;
                    Buttons["TalkUp"].ButtonState = GenericButton.STATE.IsUnpressed;

                    Buttons["TalkDown"].IsVisible = true;
                    Buttons["TalkDown"].ButtonState = GenericButton.STATE.IsUnpressed;

                    Buttons["TalkLeft"].IsVisible = true;
                    Buttons["TalkLeft"].ButtonState = GenericButton.STATE.IsUnpressed;

                    Buttons["TalkRight"].IsVisible = true;
                    Buttons["TalkRight"].ButtonState = GenericButton.STATE.IsUnpressed;

                } else {

                    Buttons["TalkUp"].IsVisible = false;
                    Buttons["TalkUp"].ButtonState = GenericButton.STATE.IsDisabled;

                    Buttons["TalkDown"].IsVisible = false;
                    Buttons["TalkDown"].ButtonState = GenericButton.STATE.IsDisabled;

                    Buttons["TalkLeft"].IsVisible = false;
                    Buttons["TalkLeft"].ButtonState = GenericButton.STATE.IsDisabled;

                    Buttons["TalkRight"].IsVisible = false;
                    Buttons["TalkRight"].ButtonState = GenericButton.STATE.IsDisabled;

                }


                break;
            case STATE.WORLDMAP:
                Game.ta.ManageWorldMapButtons();
                break;
            // START_SEQUENCE, CHARSTATS and LOADING also get the world-map set.
            default:
                Game.ta.ManageWorldMapButtons();
                break;
        }
    }

    /// <summary>
    /// Shows the world-map button set. Per-member buttons are built by name from each member's
    /// p_Identifier, so identifiers 0 to 3 must match the names registered in the constructor, or
    /// the lookups throw KeyNotFoundException.
    /// </summary>
    private void ManageWorldMapButtons() {
        Buttons["MainMenu"].IsVisible = true;
        Buttons["MainMenu"].ButtonState = GenericButton.STATE.IsUnpressed;

        Buttons["ShareWareLock"].IsVisible = true;
        Buttons["ShareWareLock"].ButtonState = GenericButton.STATE.IsUnpressed;

        Buttons["Journal"].IsVisible = true;
        Buttons["Journal"].ButtonState = GenericButton.STATE.IsUnpressed;

        // The map button appears only after the quest keyed "Ethreathi" is accomplished;
        // ManageButtons hid it beforehand.
        if (PartyOfCharacters.g_CharacterParty.IsQuestAccomplished("Ethreathi")) {
            Buttons["Map"].IsVisible = true;
            Buttons["Map"].ButtonState = GenericButton.STATE.IsUnpressed;
        }

        Buttons["Help"].IsVisible = true;
        Buttons["Help"].ButtonState = GenericButton.STATE.IsUnpressed;

        foreach (Character c in PartyOfCharacters.g_CharacterParty.PartyMembers) {
            string bname = "Magic" + c.p_Identifier.ToString();

            // A member's magic button is hidden when the member is dead or has no magic points
            // left.
            if (c.p_IsDead || c.p_CurrentMagicPoints <= 0) {
                Buttons[bname].IsVisible = false;
                Buttons[bname].ButtonState = GenericButton.STATE.IsDisabled;
            } else {
                Buttons[bname].IsVisible = true;
                Buttons[bname].ButtonState = GenericButton.STATE.IsUnpressed;
            }

            bname = "Stats" + c.p_Identifier.ToString();
            Buttons[bname].IsVisible = true;
            Buttons[bname].ButtonState = GenericButton.STATE.IsUnpressed;

            bname = "Inventory" + c.p_Identifier.ToString();
            Buttons[bname].IsVisible = true;
            Buttons[bname].ButtonState = GenericButton.STATE.IsUnpressed;

            bname = "ChangeUp" + c.p_Identifier.ToString();
            Buttons[bname].IsVisible = true;
            Buttons[bname].ButtonState = GenericButton.STATE.IsUnpressed;

            bname = "ChangeDown" + c.p_Identifier.ToString();
            Buttons[bname].IsVisible = true;
            Buttons[bname].ButtonState = GenericButton.STATE.IsUnpressed;
        }
    }

    /// <summary>
    /// Recomputes which monster parties and hotspots around the party are drawn and which scouts
    /// chase. It uses two boxes: a 9 x 9 chase box and a draw box that grows with far sight.
    /// </summary>
    public void PopulateObjectsToDrawOnWorldMap() {

        int sx = PartyOfCharacters.g_CharacterParty.m_PartyPosition.X;
        int sy = PartyOfCharacters.g_CharacterParty.m_PartyPosition.Y;

        // left and top are the view's top-left tile, 9 tiles up and left of the party.
        int left = sx - 9;
        int top = sy - 9;

        int maxRightDraw = 0;
        int maxBottomDraw = 0;
        int increaseTopDrawBy = 0;

        // With far sight the draw box is columns left to left+29 and rows top to top+27. Without
        // it, the box is columns and rows left+5 to left+13 (and top+5 to top+13), the same 9 x 9
        // area as the chase box.
        if (PartyOfCharacters.g_CharacterParty.IsFarSightEnabled()) {
            maxRightDraw = 13 + 8 + 8;
            maxBottomDraw = 13 + 8 + 6;
            increaseTopDrawBy = 0;
        } else {
            maxRightDraw = 13;
            maxBottomDraw = 13;
            increaseTopDrawBy = 5;
        }



        foreach (MonsterParty party in Globals.g_GlobalMonsterPartyList) {

            // First test to see if all quests have been accomplished, so the MonsterParty will exist
            if (party.m_IsMonsterPartyDead || (party.m_hiddenUntilQuestAccomplished != null && !PartyOfCharacters.g_CharacterParty.m_QuestsCompleted.ContainsKey(party.m_hiddenUntilQuestAccomplished))) {
                // Dead parties and parties hidden until an uncompleted quest stop chasing and are
                // skipped.
                if (m_MonsterPartiesThatIsChasingYouArray.Contains(party)) {
                    m_MonsterPartiesThatIsChasingYouArray.Remove(party);
                }
                continue;
            }

            // Chase box: 4 tiles either side of the party. For example, with the party at
            // (100,100) it spans x and y 96 to 104.
            if (party.m_MonsterPartyPos.X >= left + 5 && party.m_MonsterPartyPos.X <= (left + 18 - 5) &&
                party.m_MonsterPartyPos.Y >= top + 5 && party.m_MonsterPartyPos.Y <= (top + 18 - 5)) {

                // A scout inside the chase box starts chasing. Adding it arms the key-up gate, so
                // the next world-map key needs a release first.
                if (party.m_IsScout) {
                    party.m_bGiveChase = true;
                    if (!m_MonsterPartiesThatIsChasingYouArray.Contains(party)) {
                        m_MonsterPartiesThatIsChasingYouArray.Add(party);
                        m_bRequireKeyUpToContinue = true;
                    }
                }
                // Anything inside the chase box is drawn.
                if (!m_MonsterPartiesToDrawOnScreenArray.Contains(party)) {
                    m_MonsterPartiesToDrawOnScreenArray.Add(party);
                }
            } else {
                // Leaving the chase box ends the chase for that party.
                party.m_bGiveChase = false;
                if (m_MonsterPartiesThatIsChasingYouArray.Contains(party)) {
                    m_MonsterPartiesThatIsChasingYouArray.Remove(party);
                }
            }

            // Parties inside the draw box join the draw list; those outside are removed from it.
            if (party.m_MonsterPartyPos.X >= left + increaseTopDrawBy && party.m_MonsterPartyPos.X <= (left + maxRightDraw) &&
                party.m_MonsterPartyPos.Y >= top + increaseTopDrawBy && party.m_MonsterPartyPos.Y <= (top + maxBottomDraw)) {

                if (!m_MonsterPartiesToDrawOnScreenArray.Contains(party)) {
                    m_MonsterPartiesToDrawOnScreenArray.Add(party);
                }
            } else {
                if (m_MonsterPartiesToDrawOnScreenArray.Contains(party)) {
                    m_MonsterPartiesToDrawOnScreenArray.Remove(party);
                } else {
                    // A party that was neither drawn nor in the draw box is also told to stop
                    // chasing.
                    party.m_bGiveChase = false;
                }
            }
        }

        // When nothing is left to draw, all chases are dropped.
        if (m_MonsterPartiesToDrawOnScreenArray.Count == 0) {
            m_MonsterPartiesThatIsChasingYouArray.Clear();
        }

        Point testHotSpotPoint;
        foreach (HotSpots.Hotspot h in PartyOfCharacters.g_CharacterParty.m_HotSpots.m_HotSpots) {
            testHotSpotPoint = new Point(h.m_Location.X, h.m_Location.Y);
            // Only hotspots with a visible image are added or removed; the others are never placed
            // on screen.
            if (h.m_DisplayHotspotImage) {
                if (testHotSpotPoint.X >= left + increaseTopDrawBy && testHotSpotPoint.X <= (left + maxRightDraw) && testHotSpotPoint.Y >= top + increaseTopDrawBy && testHotSpotPoint.Y <= (top + maxBottomDraw)) {
                    // If in bounds, add to array
                    if (!m_HotSpotsToDrawOnScreenArray.Contains(h)) {
                        m_HotSpotsToDrawOnScreenArray.Add(h);
                    }
                } else {
                    // If out of bounds, remove
                    if (m_HotSpotsToDrawOnScreenArray.Contains(h)) {
                        m_HotSpotsToDrawOnScreenArray.Remove(h);
                    }
                }
            }

        }

    }

    /// <summary>
    /// Performs one step of the party, on the world map or in town. The steps are: collision, town
    /// entry or exit, regional and licensing checks, committing the new position, terrain, then
    /// either forced combat or hotspots, regeneration, ambush zones, random encounters and monster
    /// chases.
    /// </summary>
    public void MoveWorldParty(Combat.Direction moveDir, bool bInWorldMap) {

        // Computing the future point already turns the party and advances its walk frame, even
        // when the step is later refused.
        Point myFuturePoint = Game.ta.GetFutureWorldPartyPosition(moveDir, bInWorldMap);

        // Get tile that character party is trying to move into.
        Globals.HOTSPOTS hspot = Game.ta.DetectWorldCollision(myFuturePoint);

        // Set when the target tile holds a monster party. Combat starts only after the party has
        // moved onto that tile.
        bool forcedCombat = false;

        switch (hspot) {
            case Globals.HOTSPOTS.MONSTERPARTY_SCOUT:
            case Globals.HOTSPOTS.MONSTERPARTY_NOSCOUT:
                forcedCombat = true;
                break;
            // Walls end the step with the party unmoved.
            case Globals.HOTSPOTS.WALL:
                return;
            case Globals.HOTSPOTS.NOTHING:
                break;
            // Entering a town switches CURRENT_STATE to TOWN. The world position is still
            // committed to the town tile further below, because bInWorldMap is true.
            case Globals.HOTSPOTS.TOWN:
                Game.ta.InitTownEntrance(myFuturePoint, moveDir);
                break;
            case Globals.HOTSPOTS.LEAVETOWN:
                // Leaving a town arms the town key gate, moves the world position one tile past
                // the town and switches the music to the destination region.
                Town.m_bWait4KeyUp = true;
                Game.ta.LeaveTown(moveDir);
                WorldMapRegion bkgMusicToChangeRegion = WorldMapRegion.CreateWorldMapRegion(myFuturePoint);
                soundController.PlayMusic(bkgMusicToChangeRegion.m_sMusicFile, true);
                break;
        }

        // Buttons are refreshed now, since the state may have changed above.
        Game.ta.ManageButtons();

        WorldMapRegion currentRegion = WorldMapRegion.CreateWorldMapRegion(myFuturePoint);
        // Region 2 hurts: each plain world-map step deals a random 1 to 10 damage to every member,
        // with a blood splat and hit sound.
        if (currentRegion.RegionID == 2 && CURRENT_STATE == STATE.WORLDMAP && hspot == Globals.HOTSPOTS.NOTHING) {

            foreach (Character c in PartyOfCharacters.g_CharacterParty.PartyMembers) {

                int damageToDeal = Utility.randomRange(1, 10) * -1;
                DrawBloodSplatOnPotrait b = new DrawBloodSplatOnPotrait(c.p_Identifier);

                Combat.PlayPCHitSoundEffect(c);

                c.ModifyHitPoints(damageToDeal);
            }
        }

        // Region 0 refuses the step, and the position stays unchanged.
        if (currentRegion.RegionID == 0) {
            return;
        }


        if (CURRENT_STATE == STATE.WORLDMAP) {

            if (hspot != Globals.HOTSPOTS.LEAVETOWN) {
                // Regions that need a full license refuse unlicensed players with a message box,
                // except on the step that leaves a town.
                if (currentRegion.NeedFullLicense && !ShareWare.IsFullVersion()) {
                    genericMessageBox = new GenericMessageBox("I'm sorry, but you need to purchase a license key to go here. Go to `http://www.norlelixsoftware.com` to purchase a key.", CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK);
                    return;
                }
            }
        }

        // The step is committed here. World steps also count down far sight; town steps update the
        // town position.
        if (bInWorldMap) {

            Trace.WriteLine("Moving World party.  Current Location: " + myFuturePoint.ToString());

            PartyOfCharacters.g_CharacterParty.DecrementFarSightCounterUponStep();

            // Move party.
            PartyOfCharacters.g_CharacterParty.m_PartyPosition = myFuturePoint;
        } else {
            PartyOfCharacters.g_CharacterParty.m_PartyTownPosition = myFuturePoint;
        }

        // Determine Terrain Type
        Game.ta.DetermineTerrainType();

        // Stepping onto a monster party starts combat with that party instead of the normal step
        // effects.
        if (forcedCombat) {
            m_Combat.InitCombat(MonsterParty.ReturnMonsterPartyFromPoint(myFuturePoint), false);
        } else {

            // Runs the normal step effects: first it refreshes which parties and hotspots are
            // drawn and which scouts chase.
            Game.ta.PopulateObjectsToDrawOnWorldMap();

            // The first time any monster party comes into view, a one-off warning replaces this
            // step's remaining effects.
            if (m_MonsterPartiesToDrawOnScreenArray.Count > 0 && !PartyOfCharacters.g_CharacterParty.m_bGaveFirstMonsterPartyDialog) {
                PartyOfCharacters.g_CharacterParty.m_bGaveFirstMonsterPartyDialog = true;
                genericMessageBox = new GenericMessageBox(GenericWindow.FIRST_MONSTER_PARTY_WARNING, CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK);
            } else {
                // Play background audio for World Map.
                if (hspot == Globals.HOTSPOTS.LEAVETOWN) {
                    // After leaving a town, the music for the new world position starts.
                    soundController.PlayMusic(WorldMapRegion.CreateWorldMapRegion(PartyOfCharacters.g_CharacterParty.m_PartyPosition).m_sMusicFile, true);
                }

                // Music changes only when the region's track differs, and never while in town.
                if (!PartyOfCharacters.g_CharacterParty.m_WorldMapRegion.m_sMusicFile.Equals(currentRegion.m_sMusicFile)) {
                    if (CURRENT_STATE != STATE.TOWN) {
                        soundController.PlayMusic(currentRegion.m_sMusicFile, true);
                    }
                }
                PartyOfCharacters.g_CharacterParty.m_WorldMapRegion = currentRegion;

                // The hotspot check always uses the world position. A hotspot that fires
                // suppresses this step's random encounter and chase.
                bool bExecutedHotSpot = PartyOfCharacters.g_CharacterParty.m_HotSpots.ExecuteHotSpotIfValidLocation(PartyOfCharacters.g_CharacterParty.m_PartyPosition, GenericButton.BUTTON_PRESSED.NONE);

                // goldArmorModifier is the percentage chance per member of regaining a hit point
                // this step. goldWierdZoneSquares is added to the region's random-encounter
                // frequency.
                int goldArmorModifier = 0;
                int goldWierdZoneSquares = 0;

                switch (PartyOfCharacters.m_TerrainType) {
                    case Globals.TERRAIN.GRASS:
                    case Globals.TERRAIN.BADGRASS:
                        soundController.PlayRandomFileFromDirectory("RandomStepGrass", true);
                        goldArmorModifier = 7;
                        goldWierdZoneSquares = 2;
                        break;
                    case Globals.TERRAIN.TREES:
                    case Globals.TERRAIN.BADTREES:
                        soundController.PlayRandomFileFromDirectory("RandomStepTrees", true);
                        goldArmorModifier = 6;
                        goldWierdZoneSquares = 3;
                        break;
                    case Globals.TERRAIN.ROAD:
                    case Globals.TERRAIN.TOWN:
                    case Globals.TERRAIN.CABIN:
                        soundController.PlayRandomFileFromDirectory("RandomStepRoad", true);
                        goldArmorModifier = 8;
                        goldWierdZoneSquares = 1;
                        break;
                    case Globals.TERRAIN.DESERT:
                        soundController.PlayRandomFileFromDirectory("RandomStepDesert", true);
                        goldArmorModifier = 5;
                        goldWierdZoneSquares = 2;
                        break;
                    case Globals.TERRAIN.SWAMP:
                        soundController.PlayRandomFileFromDirectory("RandomStepSwamp", true);
                        goldArmorModifier = 2;
                        goldWierdZoneSquares = 3;
                        break;
                    // Unknown terrain plays tree steps and leaves both modifiers at 0: no
                    // hit-point regeneration, and no terrain bonus to encounters.
                    default:
                        Log.WriteToLog("***Warning: Unknown terrain type to play random step. Terrain Type: " + PartyOfCharacters.m_TerrainType.ToString());
                        soundController.PlayRandomFileFromDirectory("RandomStepTrees", true);
                        break;

                }

                // Magic regeneration chance is the terrain value plus 10 percentage points.
                int researchArmorModifier = 10;

                if (CURRENT_STATE == STATE.WORLDMAP) {
                    foreach (Character c in PartyOfCharacters.g_CharacterParty.PartyMembers) {
                        if (!c.p_IsDead) {

                            // Next(100)+1 is 1 to 100, so on grass a living member regains 1 HP
                            // with 7% chance and 1 MP with 17% chance each world-map step.
                            if ((Utility.Rnd.Next(100) + 1) <= goldArmorModifier) {
                                c.p_CurrentHitPoints += 1;
                            }
                            if ((Utility.Rnd.Next(100) + 1) <= (goldArmorModifier + researchArmorModifier)) {
                                c.p_CurrentMagicPoints += 1;
                            }

                        }
                    }
                }

                // Check if Dialog Boxes neeed to be displayed

                if (!PartyOfCharacters.g_CharacterParty.m_bGaveFirstTimeDialog) {
                    // At most one first-time dialog per step, and a step that shows one skips the
                    // ambush zones and random encounters.
                    PartyOfCharacters.g_CharacterParty.m_bGaveFirstTimeDialog = true;
                    genericMessageBox = new GenericMessageBox(GenericWindow.FIRST_DIALOG_WARNING, CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK);
                } else if (!PartyOfCharacters.g_CharacterParty.m_bGaveFirstBridgeDialog && PartyOfCharacters.g_CharacterParty.m_PartyPosition.Equals(new Point(343, 39))) {
                    // The bridge dialog fires once, only on world tile (343,39).
                    PartyOfCharacters.g_CharacterParty.m_bGaveFirstBridgeDialog = true;
                    genericMessageBox = new GenericMessageBox(GenericWindow.FIRST_BRIDGE_WARNING, CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK);
                } else {

                    // Check for Castle of Moss
                    if (!PartyOfCharacters.g_CharacterParty.IsQuestAccomplished("KillMoss")) {
                        // The castle occupies the 3 x 3 ring around (291,198), center excluded.
                        // Standing on any of those 8 tiles draws archer fire until the KillMoss
                        // quest is done.
                        List<Point> mossCastle = new List<Point>();
                        mossCastle.Add(new Point(290, 197));
                        mossCastle.Add(new Point(291, 197));
                        mossCastle.Add(new Point(292, 197));
                        mossCastle.Add(new Point(290, 198));
                        mossCastle.Add(new Point(292, 198));
                        mossCastle.Add(new Point(290, 199));
                        mossCastle.Add(new Point(291, 199));
                        mossCastle.Add(new Point(292, 199));

                        if (mossCastle.Contains(PartyOfCharacters.g_CharacterParty.m_PartyPosition)) {
                            foreach (Character c in PartyOfCharacters.g_CharacterParty.PartyMembers) {
                                // Each member is hit only when Utility.plusMinusOne returns 1, for
                                // 0 to 10 damage (Next(11)).
                                if (Utility.plusMinusOne() == 1) {
                                    DrawBloodSplatOnPotrait b = new DrawBloodSplatOnPotrait(c.p_Identifier);

                                    Combat.PlayPCHitSoundEffect(c);

                                    c.ModifyHitPoints((-1) * Utility.Rnd.Next(11));
                                }
                            }
                            genericMessageBox = new GenericMessageBox("The archers from the tower shoot arrows at you!", CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK);

                            // An archer volley ends the step: no random encounter and no chase
                            // update.
                            return;
                        }
                    }

                    // Check for White Outposts
                    if (!PartyOfCharacters.g_CharacterParty.IsQuestAccomplished("Outpost1")) {
                        // Each outpost lists 7 tiles of a 3 x 3 block around its fort. Fire
                        // continues until that outpost's quest is done; hits deal 0 to 14 damage
                        // (Next(15)).
                        List<Point> outpost1 = new List<Point>();
                        outpost1.Add(new Point(162, 138));
                        outpost1.Add(new Point(162, 139));
                        outpost1.Add(new Point(162, 140));
                        outpost1.Add(new Point(163, 140));
                        outpost1.Add(new Point(164, 140));
                        outpost1.Add(new Point(164, 139));
                        outpost1.Add(new Point(164, 138));

                        if (outpost1.Contains(PartyOfCharacters.g_CharacterParty.m_PartyPosition)) {
                            foreach (Character c in PartyOfCharacters.g_CharacterParty.PartyMembers) {
                                if (Utility.plusMinusOne() == 1) {
                                    DrawBloodSplatOnPotrait b = new DrawBloodSplatOnPotrait(c.p_Identifier);

                                    Combat.PlayPCHitSoundEffect(c);


                                    c.ModifyHitPoints((-1) * Utility.Rnd.Next(15));
                                }
                            }
                            genericMessageBox = new GenericMessageBox("The archers from the fort shoot arrows at you!", CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK);
                            return;
                        }
                    }

                    if (!PartyOfCharacters.g_CharacterParty.IsQuestAccomplished("Outpost2")) {
                        List<Point> outpost2 = new List<Point>();
                        outpost2.Add(new Point(158, 159));
                        outpost2.Add(new Point(159, 159));
                        outpost2.Add(new Point(160, 159));
                        outpost2.Add(new Point(158, 160));
                        outpost2.Add(new Point(160, 160));
                        outpost2.Add(new Point(158, 161));
                        outpost2.Add(new Point(160, 161));

                        if (outpost2.Contains(PartyOfCharacters.g_CharacterParty.m_PartyPosition)) {
                            foreach (Character c in PartyOfCharacters.g_CharacterParty.PartyMembers) {
                                if (Utility.plusMinusOne() == 1) {
                                    DrawBloodSplatOnPotrait b = new DrawBloodSplatOnPotrait(c.p_Identifier);

                                    Combat.PlayPCHitSoundEffect(c);

                                    c.ModifyHitPoints((-1) * Utility.Rnd.Next(15));
                                }
                            }
                            genericMessageBox = new GenericMessageBox("The archers from the fort shoot arrows at you!", CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK);
                            return;
                        }
                    }

                    if (!PartyOfCharacters.g_CharacterParty.IsQuestAccomplished("Outpost3")) {
                        List<Point> outpost3 = new List<Point>();
                        outpost3.Add(new Point(180, 169));
                        outpost3.Add(new Point(179, 169));
                        outpost3.Add(new Point(178, 169));
                        outpost3.Add(new Point(178, 170));
                        outpost3.Add(new Point(178, 171));
                        outpost3.Add(new Point(179, 171));
                        outpost3.Add(new Point(180, 171));

                        if (outpost3.Contains(PartyOfCharacters.g_CharacterParty.m_PartyPosition)) {
                            foreach (Character c in PartyOfCharacters.g_CharacterParty.PartyMembers) {
                                if (Utility.plusMinusOne() == 1) {
                                    DrawBloodSplatOnPotrait b = new DrawBloodSplatOnPotrait(c.p_Identifier);

                                    Combat.PlayPCHitSoundEffect(c);

                                    c.ModifyHitPoints((-1) * Utility.Rnd.Next(15));
                                }
                            }
                            genericMessageBox = new GenericMessageBox("The archers from the fort shoot arrows at you!", CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK);
                            return;
                        }

                    }

                    if (!PartyOfCharacters.g_CharacterParty.IsQuestAccomplished("Outpost4")) {
                        List<Point> outpost4 = new List<Point>();
                        outpost4.Add(new Point(157, 189));
                        outpost4.Add(new Point(158, 189));
                        outpost4.Add(new Point(159, 189));
                        outpost4.Add(new Point(159, 190));
                        outpost4.Add(new Point(159, 191));
                        outpost4.Add(new Point(158, 191));
                        outpost4.Add(new Point(157, 191));

                        if (outpost4.Contains(PartyOfCharacters.g_CharacterParty.m_PartyPosition)) {
                            foreach (Character c in PartyOfCharacters.g_CharacterParty.PartyMembers) {
                                if (Utility.plusMinusOne() == 1) {
                                    DrawBloodSplatOnPotrait b = new DrawBloodSplatOnPotrait(c.p_Identifier);

                                    Combat.PlayPCHitSoundEffect(c);

                                    c.ModifyHitPoints((-1) * Utility.Rnd.Next(15));
                                }
                            }
                            genericMessageBox = new GenericMessageBox("The archers from the fort shoot arrows at you!", CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK);
                            return;
                        }
                    }



                    // Encounters and chases happen only on the world map and only when no hotspot
                    // fired this step.
                    if (!bExecutedHotSpot) {
                        if (CURRENT_STATE == STATE.WORLDMAP) {
                            // A random encounter starts combat at once and skips the chase update.
                            if (!CheckForRandomMonsterParties(goldWierdZoneSquares)) {

                                // Update elapsed move for all MonsterParties that are chsing you
                                for (int i = m_MonsterPartiesThatIsChasingYouArray.Count - 1; i >= 0; i--) {
                                    // Dead chasers leave the list. Living ones get a fresh number
                                    // of chase steps for the current terrain, replacing any they
                                    // had left.
                                    if (m_MonsterPartiesThatIsChasingYouArray[i].m_IsMonsterPartyDead) {
                                        m_MonsterPartiesThatIsChasingYouArray.Remove(m_MonsterPartiesThatIsChasingYouArray[i]);
                                    } else {
                                        m_MonsterPartiesThatIsChasingYouArray[i].m_NumOfChaseSteps =
                                            Game.ta.AddNumOfMovementsToMonterPartyChasing(PartyOfCharacters.m_TerrainType);
                                    }
                                }

                                // Render chasing MonsterParties
                                if (m_MonsterPartiesThatIsChasingYouArray.Count > 0 && DoMonsterPartiesChasingYouStillHaveMovements()) {
                                    // The chase runs on a background thread. It sets
                                    // p_AreMonsterPartiesChasingYou, which blocks all input until
                                    // the monsters have used their steps or caught the party.
                                    Thread tMonstersChasing = new Thread(CheckIfMonstersCaughtUp);
                                    tMonstersChasing.Name = "Monster Party Thread";
                                    // As a background thread it does not keep the process alive on
                                    // exit.
                                    tMonstersChasing.IsBackground = true;
                                    tMonstersChasing.Start();
                                }
                            }
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// Sets PartyOfCharacters.m_TerrainType from the raw tile code under the party in the current
    /// state's map. Codes missing from the terrain table count as WALL, and other states leave the
    /// value unchanged.
    /// </summary>
    public void DetermineTerrainType() {

        int currentTile = -1;

        if (CURRENT_STATE == STATE.WORLDMAP) {

            // Uses the raw 1-based code; the rendering code subtracts 1, but the terrain tables
            // are keyed by the raw value.
            currentTile = WorldMapTiles_WorldMap.m_Map_WorldMap[PartyOfCharacters.g_CharacterParty.m_PartyPosition.Y, PartyOfCharacters.g_CharacterParty.m_PartyPosition.X];
            Log.WriteToLog("Current Tile: " + currentTile.ToString());

            if (Globals.g_WorldMapTerrainHash.ContainsKey(currentTile)) {
                PartyOfCharacters.m_TerrainType = Globals.g_WorldMapTerrainHash[currentTile];
            } else {
                Log.WriteToLog("***Error: Unknown WorldMap Tile ID: " + currentTile.ToString());
                PartyOfCharacters.m_TerrainType = Globals.TERRAIN.WALL;
            }
        } else if (CURRENT_STATE == STATE.TOWN) {

            currentTile = Town.Current_Town.m_CurrentTownMap[PartyOfCharacters.g_CharacterParty.m_PartyTownPosition.Y, PartyOfCharacters.g_CharacterParty.m_PartyTownPosition.X];

            if (Globals.g_TownTerrainHash.ContainsKey(currentTile)) {
                PartyOfCharacters.m_TerrainType = Globals.g_TownTerrainHash[currentTile];
            } else {
                Log.WriteToLog("***Warning: Unknown Town Tile ID: " + currentTile.ToString());
                PartyOfCharacters.m_TerrainType = Globals.TERRAIN.WALL;
            }
        }
    }

    /// <summary>
    /// Sails the party along a fixed route on its own thread. It takes the destination as object so
    /// it fits a parameterized thread start.
    /// </summary>
    public static void BoatRide(object obj) {
        Globals.DESTINATION destination = (Globals.DESTINATION)obj;

        // Setting this flag drops all input while the boat moves and makes OnRender draw the boat
        // pinned at the screen center.
        PartyOfCharacters.g_CharacterParty.p_IsRidingboat = true;
        List<Combat.Direction> directionsToMove = new List<Combat.Direction>();
        // Which entry of BoatLocations moves along with the party; -1 means no boat is moved.
        int boatLocationIndex = 0;

        switch (destination) {

            // Each destination has a fixed route, and the return trip is the same legs reversed.
            // For example, TODEMONISLE is 15 down, 10 left, 15 down: 40 steps.
            case Globals.DESTINATION.TODEMONISLE:
                boatLocationIndex = 0;
                for (int i = 0; i < 15; i++) directionsToMove.Add(Combat.Direction.DOWN);
                for (int i = 0; i < 10; i++) directionsToMove.Add(Combat.Direction.LEFT);
                for (int i = 0; i < 15; i++) directionsToMove.Add(Combat.Direction.DOWN);
                break;
            case Globals.DESTINATION.FROMDEMONISLE:
                boatLocationIndex = 0;
                for (int i = 0; i < 15; i++) directionsToMove.Add(Combat.Direction.UP);
                for (int i = 0; i < 10; i++) directionsToMove.Add(Combat.Direction.RIGHT);
                for (int i = 0; i < 15; i++) directionsToMove.Add(Combat.Direction.UP);
                break;
            case Globals.DESTINATION.TODEATHRIDGEISLE:
                boatLocationIndex = 1;
                for (int i = 0; i < 3; i++) directionsToMove.Add(Combat.Direction.DOWN);
                for (int i = 0; i < 41; i++) directionsToMove.Add(Combat.Direction.RIGHT);
                for (int i = 0; i < 11; i++) directionsToMove.Add(Combat.Direction.DOWN);
                break;
            case Globals.DESTINATION.FROMDEATHRIDGEISLE:
                boatLocationIndex = 1;
                for (int i = 0; i < 11; i++) directionsToMove.Add(Combat.Direction.UP);
                for (int i = 0; i < 41; i++) directionsToMove.Add(Combat.Direction.LEFT);
                for (int i = 0; i < 3; i++) directionsToMove.Add(Combat.Direction.UP);
                break;
            // The swamp isle routes add no steps, so the party does not move and the flag is
            // cleared almost immediately.
            case Globals.DESTINATION.TOSWAMPISLE:
                boatLocationIndex = -1;
                break;
            case Globals.DESTINATION.FROMSWAMPISLE:
                boatLocationIndex = -1;
                break;
            case Globals.DESTINATION.TOHERMIT:
                boatLocationIndex = 2;
                for (int i = 0; i < 13; i++) directionsToMove.Add(Combat.Direction.RIGHT);
                for (int i = 0; i < 11; i++) directionsToMove.Add(Combat.Direction.UP);
                break;
            case Globals.DESTINATION.FROMHERMIT:
                boatLocationIndex = 2;
                for (int i = 0; i < 11; i++) directionsToMove.Add(Combat.Direction.DOWN);
                for (int i = 0; i < 13; i++) directionsToMove.Add(Combat.Direction.LEFT);
                break;
            // An unknown destination is logged and no steps are taken.
            default:
                Log.WriteToLog("***Error: Unknown boat destination: " + destination.ToString());
                break;
        }

        Point p = new Point();
        // Each step moves the party one tile, sets its facing and, when a boat index is set, moves
        // the boat with it.
        foreach (Combat.Direction d in directionsToMove) {
            switch (d) {

                case Combat.Direction.UP:
                    PartyOfCharacters.g_CharacterParty.m_PartyPosition.Y += -1;
                    PartyOfCharacters.g_CharacterParty.DirectionFacting = PartyOfCharacters.DIRECTION.NORTH;
                    if (boatLocationIndex != -1) {
                        // Point is a value type, so the boat's location is copied out, changed and
                        // assigned back.
                        p = PartyOfCharacters.g_CharacterParty.BoatLocations[boatLocationIndex].m_BoatLocation;
                        p.Y += -1;
                        PartyOfCharacters.g_CharacterParty.BoatLocations[boatLocationIndex].m_BoatLocation = p;
                    }
                    break;
                case Combat.Direction.DOWN:
                    PartyOfCharacters.g_CharacterParty.m_PartyPosition.Y += 1;
                    PartyOfCharacters.g_CharacterParty.DirectionFacting = PartyOfCharacters.DIRECTION.SOUTH;
                    if (boatLocationIndex != -1) {
                        p = PartyOfCharacters.g_CharacterParty.BoatLocations[boatLocationIndex].m_BoatLocation;
                        p.Y += 1;
                        PartyOfCharacters.g_CharacterParty.BoatLocations[boatLocationIndex].m_BoatLocation = p;
                    }
                    break;
                case Combat.Direction.LEFT:
                    PartyOfCharacters.g_CharacterParty.m_PartyPosition.X += -1;
                    PartyOfCharacters.g_CharacterParty.DirectionFacting = PartyOfCharacters.DIRECTION.LEFT;

                    if (boatLocationIndex != -1) {
                        p = PartyOfCharacters.g_CharacterParty.BoatLocations[boatLocationIndex].m_BoatLocation;
                        p.X += -1;
                        PartyOfCharacters.g_CharacterParty.BoatLocations[boatLocationIndex].m_BoatLocation = p;
                    }
                    break;
                case Combat.Direction.RIGHT:
                    PartyOfCharacters.g_CharacterParty.m_PartyPosition.X += 1;
                    PartyOfCharacters.g_CharacterParty.DirectionFacting = PartyOfCharacters.DIRECTION.RIGHT;

                    if (boatLocationIndex != -1) {
                        p = PartyOfCharacters.g_CharacterParty.BoatLocations[boatLocationIndex].m_BoatLocation;
                        p.X += 1;
                        PartyOfCharacters.g_CharacterParty.BoatLocations[boatLocationIndex].m_BoatLocation = p;
                    }
                    break;
                default:
                    Log.WriteToLog("***Error: Unknown boat direction: " + d.ToString());
                    break;
            }

            // 100 ms per tile, so the 40-step Demon Isle trip takes about 4 seconds.
            Thread.Sleep(100);

        }

        // Input is accepted again once the route is finished.
        PartyOfCharacters.g_CharacterParty.p_IsRidingboat = false;
    }

    /// <summary>
    /// Walks every chasing monster party toward the player, one tile per step, until each has used
    /// its chase steps or one lands on the player. A catch is posted as an SDL user event rather
    /// than starting combat from this thread.
    /// </summary>
    private static void CheckIfMonstersCaughtUp() {

        // One chase pass at a time; input stays blocked for the whole pass.
        lock (CheckIfMonstersCaughtUp_locker) {
            PartyOfCharacters.g_CharacterParty.p_AreMonsterPartiesChasingYou = true;

            // Outside the world map the pass does nothing except clear the chase flag.
            if (CURRENT_STATE == STATE.WORLDMAP) {


                // Keeps cycling through the chasers while any of them still has steps; each pass
                // moves each chaser at most one tile.
                while (DoMonsterPartiesChasingYouStillHaveMovements()) {
                    foreach (MonsterParty monsterParty in m_MonsterPartiesThatIsChasingYouArray) {

                        if (monsterParty.m_NumOfChaseSteps > 0) {

                            // Grid of the visible 19 x 18 view, indexed [x, y]: 1 is passable and
                            // 0 is blocked.
                            byte[,] maze = new byte[19, 18];

                            // Set maze to all 1s.
                            for (int i = 0; i < maze.GetUpperBound(0) + 1; i++) {
                                // GetUpperBound is the last index, so the bounds are 18 + 1 and 17
                                // + 1: the whole grid starts passable.
                                for (int j = 0; j < maze.GetUpperBound(1) + 1; j++) maze[i, j] = 1;
                            }

                            // The path finder holds a reference to this grid, so the blocks
                            // written below still reach it.
                            Algorithms.IPathFinder pathFinder = new Algorithms.PathFinder(maze);

                            // The same view origin as the renderer, so grid cell (ii, jj) is world
                            // tile (left + ii, top + jj).
                            int left = PartyOfCharacters.g_CharacterParty.m_PartyPosition.X - 9;
                            int top = PartyOfCharacters.g_CharacterParty.m_PartyPosition.Y - 9;

                            // Draw view
                            for (int i = left, ii = 0; i < left + 19; i++, ii++) {
                                for (int j = top, jj = 0; j < (top + 18); j++, jj++) {
                                    // Map code 0 blocks a cell.
                                    int mazenum = WorldMapTiles_WorldMap.m_MapCode_WorldMap[(j), (i)];
                                    if (mazenum == 0) {
                                        // A map code of 0 is blocked.
                                        maze[ii, jj] = 0;
                                    }
                                    // Block out mesa castle
                                    if (i == 196 && j == 130) {
                                        // World tile (196,130) is always blocked for chasers.
                                        maze[ii, jj] = 0;
                                    }
                                }
                            }

                            // Position of them
                            Point posOfThem = new Point(9, 9);

                            // Block out other MonsterParties!
                            foreach (MonsterParty tempParty in m_MonsterPartiesToDrawOnScreenArray) {
                                // Living parties in the draw list, the chaser itself included,
                                // block their cells when they fall inside the grid.
                                if (!tempParty.m_IsMonsterPartyDead) {
                                    Point relativePoint = new Point();
                                    // The player is at grid (9,9), so a world position maps to 9 +
                                    // (position - player position). For example, with the player
                                    // at (100,100), a party at (103,98) maps to (12,7).
                                    relativePoint.X = posOfThem.X + (tempParty.m_MonsterPartyPos.X - PartyOfCharacters.g_CharacterParty.m_PartyPosition.X);
                                    relativePoint.Y = posOfThem.Y + (tempParty.m_MonsterPartyPos.Y - PartyOfCharacters.g_CharacterParty.m_PartyPosition.Y);
                                    if (relativePoint.X >= 0 && relativePoint.X < maze.GetLength(0) && relativePoint.Y >= 0 && relativePoint.Y < maze.GetLength(1)) {
                                        maze[relativePoint.X, relativePoint.Y] = 0;
                                    }
                                }
                            }

                            List<Algorithms.PathFinderNode> path = new List<Algorithms.PathFinderNode>();

                            Point currentMonsterLocationPointf = new Point();
                            // The chaser's start cell uses the same mapping.
                            currentMonsterLocationPointf.X = posOfThem.X + (monsterParty.m_MonsterPartyPos.X - PartyOfCharacters.g_CharacterParty.m_PartyPosition.X);
                            currentMonsterLocationPointf.Y = posOfThem.Y + (monsterParty.m_MonsterPartyPos.Y - PartyOfCharacters.g_CharacterParty.m_PartyPosition.Y);

                            // Finds a path from the chaser to the player's cell.
                            path = pathFinder.FindPath(currentMonsterLocationPointf, posOfThem, false);

                            // With no path (null), the chaser stays put but still loses a step
                            // below.
                            if (path != null) {
                                if (path.Count != 0) {
                                    // The first node is the start cell, so it is removed and the
                                    // next node becomes the move.
                                    path.RemoveAt(0);
                                    Point nextMove = new Point(path[0].X, path[0].Y);
                                    nextMove.X = nextMove.X;
                                    nextMove.Y = nextMove.Y;
                                    // Converts back to world tiles. For example, with left and top
                                    // at 91, next node (11,8) puts the party at (102,99).
                                    monsterParty.m_MonsterPartyPos.X = left + nextMove.X;
                                    monsterParty.m_MonsterPartyPos.Y = top + nextMove.Y;
                                }
                                Trace.WriteLine("Moving Monster Party...");
                                // Each chaser move is followed by a 100 ms pause, so the chase
                                // plays out over several frames.
                                Thread.Sleep(100); // We need it in quick succession, beacuase if user moves quick, at 10000 it doesn't work!
                            }

                            // Check if character party has been caught
                            if (monsterParty.m_MonsterPartyPos.X == PartyOfCharacters.g_CharacterParty.m_PartyPosition.X && monsterParty.m_MonsterPartyPos.Y == PartyOfCharacters.g_CharacterParty.m_PartyPosition.Y) {

                                // A catch starts combat only if no fight is already running.
                                if (CURRENT_STATE != STATE.COMBAT) {

                                    // UNKNOWN direction means the lookup uses the player's own
                                    // tile, which the chaser now shares.
                                    int code = Game.ta.ReturnMonsterPartyID(PartyOfCharacters.DIRECTION.UNKNOWN);
                                    // Find monster party that we're currently on!
                                    Log.WriteToLog("Uh-oh. Monster Party has caught up with us. Initialize Combat: " + code.ToString());

                                    // Set event to show screen now rather then from infinite thread
                                    Sdl.SDL_Event Event = new Sdl.SDL_Event();
                                    // A user event carrying the party's list index is pushed into
                                    // SDL's event queue for the main loop's event handling.
                                    Event.type = Sdl.SDL_USEREVENT;
                                    // The code holds the caught party's index in the global
                                    // monster party list, or -1 if none was found.
                                    Event.user.code = code;
                                    Sdl.SDL_PushEvent(out Event);

                                    // Finish combat event
                                    Log.WriteToLog("X: " + PartyOfCharacters.g_CharacterParty.m_PartyPosition.X.ToString() + " Y: " + PartyOfCharacters.g_CharacterParty.m_PartyPosition.Y.ToString());

                                    // The flag is cleared before returning so input resumes when
                                    // the fight starts.
                                    PartyOfCharacters.g_CharacterParty.p_AreMonsterPartiesChasingYou = false;
                                    return;
                                }
                            } else {
                                // This is where it rejiggers the number of steps the monsters have left
                                monsterParty.m_NumOfChaseSteps--;
                            }
                        }
                    }
                }
            }
            // Reached when every chaser is out of steps, or when not on the world map.
            PartyOfCharacters.g_CharacterParty.p_AreMonsterPartiesChasingYou = false;
        }
    }

    /// <summary>
    /// True as soon as any chaser has steps left; an empty list gives false.
    /// </summary>
    private static bool DoMonsterPartiesChasingYouStillHaveMovements() {
        foreach (MonsterParty monsterParty in m_MonsterPartiesThatIsChasingYouArray) {
            if (monsterParty.m_NumOfChaseSteps > 0) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Rolls for a random encounter on this step. A miss makes the next step's encounter more
    /// likely by lowering p_AfterCombatModifier by 10.
    /// </summary>
    private static bool CheckForRandomMonsterParties(int randomMonsterTerrainModifier) {

        // Die size = 500 + 4 per total party level + p_AfterCombatModifier. For example, total
        // level 20 and modifier 0 give 580.
        int maxDeterminingRandomMonsterParty = 500 + PartyOfCharacters.g_CharacterParty.ReturnAllLevels() * 4 + PartyOfCharacters.g_CharacterParty.p_AfterCombatModifier;

        // Random.Next needs a non-negative argument; the roll is 1 to the die size.
        int rand = Utility.Rnd.Next(maxDeterminingRandomMonsterParty) + 1;

        // Encounter threshold = region frequency + terrain bonus. For example, 10 + 2 on grass
        // with a 580 die gives 12/580, about 2%.
        int combinedFrequency = (PartyOfCharacters.g_CharacterParty.m_WorldMapRegion.RandomMonsterFrequency) + randomMonsterTerrainModifier;
        // A roll at or below the threshold starts combat at once against a generated party.
        if (rand <= combinedFrequency) {
            // MonsterParty encounter!!!
            Log.WriteToLog("Uh-oh. Random Monster Party! Rolled a " + rand.ToString() + "/" + maxDeterminingRandomMonsterParty.ToString() + ", and it's less than or equal to " + combinedFrequency.ToString() + ".");
            // The random party is built for the current terrain at the party's position and marked
            // random.
            MonsterParty randomMp = MonsterParty.GenerateRandomMonsterParty(PartyOfCharacters.m_TerrainType, PartyOfCharacters.g_CharacterParty.m_PartyPosition);
            randomMp.m_IsRandom = true;
            m_Combat.InitCombat(randomMp, false);
            return true;
        } else {
            // Each quiet step shrinks the die by 10. For example, 580 falls to 500 after 8 misses,
            // raising the odds to 12/500.
            PartyOfCharacters.g_CharacterParty.p_AfterCombatModifier -= 10;
        }

        return false;

    }

    /// <summary>
    /// Returns the tile one step away without moving the party. As side effects it turns the party
    /// and advances its walk frame.
    /// </summary>
    private Point GetFutureWorldPartyPosition(Combat.Direction moveDir, bool bInWorldMap) {
        // Point is a struct, so changes to currentPoint below never touch the stored position.
        Point currentPoint = new Point();

        if (bInWorldMap) {
            currentPoint = PartyOfCharacters.g_CharacterParty.m_PartyPosition;
        } else {
            currentPoint = PartyOfCharacters.g_CharacterParty.m_PartyTownPosition;
        }


        switch (moveDir) {
            case Combat.Direction.UP:
                PartyOfCharacters.g_CharacterParty.DirectionFacting = PartyOfCharacters.DIRECTION.NORTH;
                PartyOfCharacters.g_CharacterParty.IncrementPartyFrame();
                currentPoint.Y += -1;
                break;
            case Combat.Direction.DOWN:
                PartyOfCharacters.g_CharacterParty.DirectionFacting = PartyOfCharacters.DIRECTION.SOUTH;
                PartyOfCharacters.g_CharacterParty.IncrementPartyFrame();
                currentPoint.Y += 1;
                break;
            case Combat.Direction.LEFT:
                PartyOfCharacters.g_CharacterParty.DirectionFacting = PartyOfCharacters.DIRECTION.LEFT;
                PartyOfCharacters.g_CharacterParty.IncrementPartyFrame();
                currentPoint.X += -1;
                break;
            case Combat.Direction.RIGHT:
                PartyOfCharacters.g_CharacterParty.DirectionFacting = PartyOfCharacters.DIRECTION.RIGHT;
                PartyOfCharacters.g_CharacterParty.IncrementPartyFrame();
                currentPoint.X += 1;
                break;

            // An unrecognized direction returns the current tile unchanged.
            default:
                break;
        }

        return currentPoint;
    }

    /// <summary>
    /// Classifies the tile the party is about to enter. Outside town it reports a monster party, a
    /// town, the world edge or nothing; in town it reports leaving, a wall or nothing.
    /// </summary>
    private Globals.HOTSPOTS DetectWorldCollision(Point futureLocation) {

        if (CURRENT_STATE != STATE.TOWN) {

            // Check MonsterParties
            foreach (MonsterParty mp in Globals.g_GlobalMonsterPartyList) {

                // Parties that are dead, or hidden until a quest not yet completed, do not block
                // or fight.
                if (mp.m_IsMonsterPartyDead || (mp.m_hiddenUntilQuestAccomplished != null && !PartyOfCharacters.g_CharacterParty.m_QuestsCompleted.ContainsKey(mp.m_hiddenUntilQuestAccomplished))) {
                    continue; // Invisible until quest accomplished.  Ignore it.
                }

                // A live party on the target tile is reported as scout or non-scout; both start
                // combat in MoveWorldParty.
                if (futureLocation == mp.m_MonsterPartyPos) {
                    if (mp.m_IsScout) {
                        Log.WriteToLog("You've stumbled across a Scouting MonsterParty!!!");
                        return Globals.HOTSPOTS.MONSTERPARTY_SCOUT;
                    } else if (!mp.m_IsScout) {
                        Log.WriteToLog("You've stumbled across a NON-Scouting MonsterParty!!!");
                        return Globals.HOTSPOTS.MONSTERPARTY_NOSCOUT;
                    }
                }
            }

            // Check for towns
            foreach (Town t in Town.g_AllTowns) {
                // Null town entries are skipped.
                if (t == null) {
                    continue;
                }
                // Any town whose m_TownLocation contains the target tile is entered.
                if (t.m_TownLocation.Contains(futureLocation)) {
                    return Globals.HOTSPOTS.TOWN;
                }
            }

            if (CURRENT_STATE != STATE.TOWN) {
                // Check for wall edge
                if (futureLocation.Y == (8) || futureLocation.Y == (392) || futureLocation.X == (8) || futureLocation.X == (391)) {
                    // Rows 8 and 392 and columns 8 and 391 act as the world border.
                    return Globals.HOTSPOTS.WALL;
                }
            }
        } else {
            // Check to see if you're leaving the town
            if (futureLocation.X > (65) || futureLocation.Y > (65) || futureLocation.X < 9 || futureLocation.Y < 9) {
                // A town map's walkable area is 9 to 65 on each axis. For example, moving right
                // from (65,37) to (66,37) leaves the town.
                return Globals.HOTSPOTS.LEAVETOWN;
            }

            // Check should a person exist in the town...
            foreach (NPC rand in Town.Current_Town.m_NPCsInTown) {
                // Null NPC entries are skipped.
                if (rand == null) {
                    continue;
                }
                // If they are with this disclaimer, don't process hit detection.
                // Because this is a quest related NPC that wasn't filled in for whatever reason
                if (!rand.m_DrawNPC) {
                    // NPCs that are not drawn do not block movement.
                    continue;
                }

                // Test person
                if (futureLocation == rand.m_LocationInTown) {
                    // Walking into a visible NPC blocks the step and prompts the player to press
                    // talk.
                    m_Managers.m_TargetManager.SetWarning(TargetManager.WARNING.PRESS_TALK);
                    return Globals.HOTSPOTS.WALL;
                }
            }

            // Get type form character tile
            int tileId = Town.Current_Town.m_CurrentTownMap[futureLocation.Y, futureLocation.X];
            // Town tile codes are logged on every attempted town step.
            Log.WriteToLog("ID that you're walking on is: " + tileId.ToString());

            // Only tiles that map to WALL block; codes missing from the table are walkable.
            if (Globals.g_TownTerrainHash.ContainsKey(tileId)) {
                if (Globals.g_TownTerrainHash[tileId] == Globals.TERRAIN.WALL) {
                    Log.WriteToLog("ID that you're trying to walk into is: " + tileId.ToString());
                    return Globals.HOTSPOTS.WALL;
                }
            }
        }
        // Nothing in the way.
        return Globals.HOTSPOTS.NOTHING;
    }

    /// <summary>
    /// Places the party just inside the town edge it walked through, loads the town map and music,
    /// and switches to TOWN.
    /// </summary>
    public void InitTownEntrance(Point pTownPoint, Combat.Direction moveDir) {

        Log.WriteToLog("Entering Town from: " + moveDir.ToString());

        switch (moveDir) {
            case Combat.Direction.DOWN:
                // The entry point is one tile inside the opposite edge. For example, walking down
                // enters at (37,10) near the top edge; two steps back up (to y 8) leave again.
                PartyOfCharacters.g_CharacterParty.m_PartyTownPosition = new Point(37, 10);
                break;
            case Combat.Direction.UP:
                PartyOfCharacters.g_CharacterParty.m_PartyTownPosition = new Point(37, 64);
                break;
            case Combat.Direction.LEFT:
                PartyOfCharacters.g_CharacterParty.m_PartyTownPosition = new Point(64, 37);
                break;
            case Combat.Direction.RIGHT:
                PartyOfCharacters.g_CharacterParty.m_PartyTownPosition = new Point(10, 37);
                break;
        }

        // The town is chosen by the world tile being entered.
        Town.InitTownMap(pTownPoint);

        soundController.PlayMusic(Town.Current_Town.m_MusicFileName, true);

        // Must be set before ManageButtons so the town button set, with Talk, is shown.
        CURRENT_STATE = STATE.TOWN;

        Game.ta.ManageButtons();

        // Arms the town key gate so the key that entered the town does not also move the party
        // inside it.
        Town.m_bWait4KeyUp = true;
    }

    /// <summary>
    /// Moves the world position one tile past the town tile in the direction of travel and returns
    /// to the world map. One town overrides the exit column.
    /// </summary>
    private void LeaveTown(Combat.Direction moveDir) {

        switch (moveDir) {
            case Combat.Direction.DOWN:
                PartyOfCharacters.g_CharacterParty.m_PartyPosition.Y += 1;
                break;
            case Combat.Direction.UP:
                PartyOfCharacters.g_CharacterParty.m_PartyPosition.Y += -1;
                break;
            case Combat.Direction.LEFT:
                PartyOfCharacters.g_CharacterParty.m_PartyPosition.X += -1;

                // Leaving "Stone Hold" sideways sets X directly to 196 (left) or 199 (right)
                // instead of stepping one tile.
                if (Town.Current_Town.m_TownName.Equals("Stone Hold")) {
                    PartyOfCharacters.g_CharacterParty.m_PartyPosition.X = 196;
                }
                break;
            case Combat.Direction.RIGHT:
                PartyOfCharacters.g_CharacterParty.m_PartyPosition.X += 1;

                if (Town.Current_Town.m_TownName.Equals("Stone Hold")) {
                    PartyOfCharacters.g_CharacterParty.m_PartyPosition.X = 199;
                }
                break;
        }

        // Arms the world-map key gate so the held key does not keep walking after the exit.
        m_bRequireKeyUpToContinue = true;
        CURRENT_STATE = STATE.WORLDMAP;
    }

    /// <summary>
    /// Rolls how many tiles a chasing party may move this turn on the given terrain.
    /// </summary>
    private int AddNumOfMovementsToMonterPartyChasing(Globals.TERRAIN nTerrainType) {
        int returnVal = 0;
        // Roll is (1 to 25) * 4: one of 25 equally likely values from 4 to 100 in steps of 4.
        int randValue = (Utility.Rnd.Next(25) + 1) * 4;

        switch (nTerrainType) {
            // Swamp: 4 values below 20 (16%) give 3 steps, 8 values below 50 (32%) give 2, 10
            // values below 90 (40%) give 1, and 3 values (12%) give 0.
            case Globals.TERRAIN.SWAMP:

                Log.WriteToLog("Swamp Terrain! Monsters may move a lot!");
                if (randValue < 20) {
                    returnVal = 3;
                } else if (randValue < 50) {
                    returnVal = 2;
                } else if (randValue < 90) {
                    returnVal = 1;
                } else {
                    returnVal = 0;
                }

                break;
            // Roads, towns, cabins and boats: 12 of 25 values (48%) give 1 step; the rest give 0.
            case Globals.TERRAIN.ROAD:
            case Globals.TERRAIN.TOWN:
            case Globals.TERRAIN.CABIN:
            case Globals.TERRAIN.BOAT:
                if (randValue < 50) {
                    Log.WriteToLog("Road Terrain! MonsterParty moves 1.");
                    returnVal = 1;
                } else {
                    Log.WriteToLog("Road Terrain! MonsterParty moves 0.");
                    returnVal = 0;
                }
                break;
            // Trees: 48% give 2 steps; the rest give 1.
            case Globals.TERRAIN.TREES:
            case Globals.TERRAIN.BADTREES:
                if (randValue < 50) {
                    Log.WriteToLog("Trees Terrain! MonsterParty moves 1.");
                    returnVal = 2;
                } else {
                    Log.WriteToLog("Trees Terrain! MonsterParty moves 0.");
                    returnVal = 1;
                }
                break;
            // Open ground: 3 values below 14 (12%) give 2 steps, 15 values below 74 (60%) give 1,
            // and 7 values (28%) give 0.
            case Globals.TERRAIN.GRASS:
            case Globals.TERRAIN.DESERT:
            case Globals.TERRAIN.BADGRASS:
            case Globals.TERRAIN.WALL:
            case Globals.TERRAIN.TROPIC:

                Log.WriteToLog("Grass Terrain! Monsters may move 2,1 or 0 spaces!");
                if (randValue < 14) {
                    returnVal = 2;
                } else if (randValue < 74) {
                    returnVal = 1;
                } else {
                    returnVal = 0;
                }

                break;
            // Any other terrain gives 0 steps.
            default:
                Log.WriteToLog("***Error: Cannot determine terrain type to move monster party.");
                break;
        }

        return returnVal;
    }
    /// <summary>
    /// Returns the index in Globals.g_GlobalMonsterPartyList of the living party on the player's
    /// tile, or on the adjacent tile in the given direction; -1 when none.
    /// </summary>
    private int ReturnMonsterPartyID(PartyOfCharacters.DIRECTION moveDir) {

        int count = 0;
        int currentX = PartyOfCharacters.g_CharacterParty.m_PartyPosition.X;
        int currentY = PartyOfCharacters.g_CharacterParty.m_PartyPosition.Y;

        // UNKNOWN keeps the player's own tile.
        if (moveDir != PartyOfCharacters.DIRECTION.UNKNOWN) {
            switch (moveDir) {
                case PartyOfCharacters.DIRECTION.NORTH:
                    currentY += -1;
                    break;
                case PartyOfCharacters.DIRECTION.SOUTH:
                    currentY += +1;
                    break;
                case PartyOfCharacters.DIRECTION.LEFT:
                    currentX += -1;
                    break;
                case PartyOfCharacters.DIRECTION.RIGHT:
                    currentX += 1;
                    break;
            }
        }

        // The count includes dead parties, so the result indexes the full list.
        foreach (MonsterParty mp in Globals.g_GlobalMonsterPartyList) {
            if (currentX == mp.m_MonsterPartyPos.X && currentY == mp.m_MonsterPartyPos.Y && !mp.m_IsMonsterPartyDead) {
                return count;
            }
            count++;
        }

        Log.WriteToLog("***Error: ReturnMonsterPartyID could not find monster party!");
        return -1;
    }
    /// <summary>
    /// Reads startup settings from the application config's appSettings into static fields. A
    /// missing key passes null to Parse, and a malformed value also makes Parse throw.
    /// </summary>
    private void LoadConfigXML(bool bSetValuesFromXML) {

        // Logs the config file's path before any value is read.
        Log.WriteToLog("Reading Config file from: " + System.AppDomain.CurrentDomain.SetupInformation.ConfigurationFile.ToString());

        Globals.g_FULL_SCREEN = Boolean.Parse(ConfigurationManager.AppSettings.Get("FullScreen"));
        Globals.g_WRITE_TO_LOG = Boolean.Parse(ConfigurationManager.AppSettings.Get("WriteToLog"));
        SoundController.g_bPlayMusic = Boolean.Parse(ConfigurationManager.AppSettings.Get("PlayMusic"));
        SoundController.g_bPlaySound = Boolean.Parse(ConfigurationManager.AppSettings.Get("PlaySoundEffects"));

        // This is the line that needs soundController constructed.
        soundController.SetMusicVolume(float.Parse(ConfigurationManager.AppSettings.Get("VolMusic")), true, true);
        // float.Parse uses the current culture, so the decimal separator in the file must match
        // it.
        SoundController.g_volSndEfx = float.Parse(ConfigurationManager.AppSettings.Get("VolSound"));
        Globals.g_SHOW_DEBUG_STATS = Boolean.Parse(ConfigurationManager.AppSettings.Get("ShowFrameRate"));

        // CombatSpeed and ShowFrameRate are read here but are not among the keys UpdateConfigXML
        // writes back.
        Combat.COMBAT_SPEED = float.Parse(ConfigurationManager.AppSettings.Get("CombatSpeed"));

    }

    /// <summary>
    /// Writes six settings back to the config file. Each call loads and saves the whole file once.
    /// </summary>
    public static void UpdateConfigXML() {
        UpdateKey("FullScreen", Globals.g_FULL_SCREEN.ToString());
        UpdateKey("WriteToLog", Globals.g_WRITE_TO_LOG.ToString());
        UpdateKey("PlayMusic", SoundController.g_bPlayMusic.ToString());
        UpdateKey("PlaySoundEffects", SoundController.g_bPlaySound.ToString());
        UpdateKey("VolSound", SoundController.g_volSndEfx.ToString());
        // The music volume is taken from the live sound controller rather than a stored field.
        UpdateKey("VolMusic", soundController.GetMusicVolume().ToString());
    }

    /// <summary>
    /// Rewrites one appSettings value in the application's config file on disk. A key that is not
    /// present changes nothing, but the file is still saved.
    /// </summary>
    public static void UpdateKey(string strKey, string newValue) {
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, external resources referenced by the file are not resolved while it
        // loads.
        xmlDoc.XmlResolver = null;
        xmlDoc.Load(System.AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
        // Expects the usual configuration/appSettings layout.
        XmlNode xmlNode = xmlDoc.SelectSingleNode("configuration/appSettings");

        // Every child of appSettings is read as an element with key and value attributes.
        foreach (XmlNode node in xmlNode) {
            if (node.Attributes["key"].Value == strKey) {
                node.Attributes["value"].Value = newValue;
            }
        }

        // Saves back to the same path the config was loaded from.
        xmlDoc.Save(System.AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
    }

    // All Managers
    public class Managers {
        /// <summary>
        /// One instance lives in TerraAegrus.m_Managers; input, combat and rendering all share
        /// these five managers through it.
        /// </summary>
        public TargetManager m_TargetManager;
        public MagicSpellManager m_MagicSpellManager;
        public MissileManager m_MissileManager;
        public SpecialEffectManager m_SpecialEffectManager;
        public BlinkButtonManager m_BlinkButtonManager;

        public Managers() {
            m_TargetManager = new TargetManager();
            m_MagicSpellManager = new MagicSpellManager();
            m_MissileManager = new MissileManager();
            m_SpecialEffectManager = new SpecialEffectManager();
            m_BlinkButtonManager = new BlinkButtonManager();
        }
    }



    /// <summary>
    /// Game modes switched on by input, rendering and button setup. TESTING has no branch in this
    /// class's switches.
    /// </summary>
    public enum STATE{ 
        START_SEQUENCE	= 0,
        COMBAT			= 1,
        WORLDMAP		= 2,
        TOWN			= 3,
        CHARSTATS		= 4,
	    LOADING			= 5,
        TESTING         = 6,
    }

    /// <summary>
    /// Blink state for the journal button.
    /// </summary>
    public class JournalData {
        public bool m_IsJournalBlinking = false;
        public float m_JournalElapsedTime = 0;
        public float m_JournalElapsedTimeIncrement = 0;

        /// <summary>
        /// Restarts the blink timers and lights the journal button with the rollover look. The
        /// "Journal" button must already be registered.
        /// </summary>
        public void BlinkJournal() {
            m_IsJournalBlinking = true;
            m_JournalElapsedTime = 0;
            m_JournalElapsedTimeIncrement = 0;
            TerraAegrus.Buttons["Journal"].ButtonState = GenericButton.STATE.IsRollOver;
        }
    }

    /// <summary>
    /// Floating combat text. One constructor shows plain colored text; the other shows damage
    /// digits from sprite glyphs over an explosion burst. Both add themselves to
    /// Combat.g_CombatTextToWrite, where OnRender updates them each frame, drops them once bRemove
    /// is set, and draws the rest.
    /// </summary>
    public class DrawTextOnScreen {
        /// <summary>
        /// Top-left of the text. Damage text is jittered and clamped to non-negative coordinates
        /// before it is stored.
        /// </summary>
        private Point m_Location;
        /// <summary>
        /// startTime is stored, but expiry compares only currentTime against endTime.
        /// </summary>
        private float startTime;
        private float endTime;
        private float currentTime;
        /// <summary>
        /// Set by Update once the display time has passed; OnRender removes the entry on that
        /// frame.
        /// </summary>
        public bool bRemove = false;

        private Rectangle aRect = new Rectangle(0, 0, 0, 0);

        /// <summary>
        /// One glyph rectangle per character of the damage string, drawn left to right.
        /// </summary>
        private List<Rectangle> textArray = new List<Rectangle>();
        private BaseCharacter.ATTACK combatTextType;
        /// <summary>
        /// Offset from m_Location to the explosion image's top-left, chosen together with
        /// rectExplosion.
        /// </summary>
        private int textOffsetX; 
        private int textOffsetY;
        private Rectangle rectExplosion;

        public enum TYPE {
            NONE,
            BLESS,
            ARMOR,
            HEAL
        }
        /// <summary>
        /// NONE marks damage text; the other values select the font color for plain text.
        /// </summary>
        private TYPE type;
        private string text;
        private System.Drawing.Color color;

        #region constructor

        /// <summary>
        /// Plain colored text. Lifetime is secondsToDisplay of frame time: for example, starting at
        /// 0.3 with 1.5 s gives endTime 1.8, reached after 75 frames of 0.02 s.
        /// </summary>
        public DrawTextOnScreen(string s, Point loc, float secondsToDisplay, TYPE t) {
            m_Location = loc;
            startTime = Combat.m_ElapsedTime_CombatSpeed;
            currentTime = Combat.m_ElapsedTime_CombatSpeed;
            endTime = Combat.m_ElapsedTime_CombatSpeed + secondsToDisplay;
            type = t;
            text = s;
            // Registering in the shared list is what makes the text appear.
            Combat.g_CombatTextToWrite.Add(this);
        }

        /// <summary>
        /// Damage text: converts the digits to glyphs, jitters the position, and picks an explosion
        /// image by attack type and text length.
        /// </summary>
        public DrawTextOnScreen(string t, Point loc, float secondsToDisplay, BaseCharacter.ATTACK combatTextType) {
            type = TYPE.NONE;
            // A "0" damage becomes empty text: no digits, only the burst chosen for the empty
            // case.
            if (t.Equals("0")) {
                t = "";
            }
            this.combatTextType = combatTextType;


           // Only '-' and the digits 0 to 9 have glyphs; any other character is logged and
           // skipped.
           for(int i = 0; i < t.Length; i++){
                char c = t[i];

                switch (c) {
                    case '-':
                        textArray.Add(Combat._Minus);
                        break;
                    case '0':
                        textArray.Add(Combat._Zero);
                        break;
                    case '1':
                        textArray.Add(Combat._One);
                        break;
                    case '2':
                        textArray.Add(Combat._Two);
                        break;
                    case '3':
                        textArray.Add(Combat._Three);
                        break;
                    case '4':
                        textArray.Add(Combat._Four);
                        break;
                    case '5':
                        textArray.Add(Combat._Five);
                        break;
                    case '6':
                        textArray.Add(Combat._Six);
                        break;
                    case '7':
                        textArray.Add(Combat._Seven);
                        break;
                    case '8':
                        textArray.Add(Combat._Eight);
                        break;
                    case '9':
                        textArray.Add(Combat._Nine);
                        break;
                    default:
                        Log.WriteToLog("***Error: Unknown character: " + c);
                        break;

                }
           }

            // The same random sign is applied to both axes, with independent magnitudes of 1 to
            // 15. For example, plus with 7 and 12 moves (x, y) to (x+7, y+12).
            int bRand = 0;
            int plusMinus = 1;
            const int MAX_DIST = 15;

            bRand = Utility.Rnd.Next(2);
            switch (bRand) {
                case 0:
                    plusMinus = 1;
                    break;
                case 1:
                    plusMinus = -1;
                    break;
            }
            loc.X += (plusMinus) * (Utility.Rnd.Next(MAX_DIST) + 1);
            loc.Y += (plusMinus) * (Utility.Rnd.Next(MAX_DIST) + 1);
            
            // The position is clamped to the top-left edge of the screen.
            if (loc.X < 0) {
                loc.X = 0;
            }
            if (loc.Y < 0) {
                loc.Y = 0;
            }

            m_Location = loc;

            // Same lifetime rule as the other constructor.
            startTime = Combat.m_ElapsedTime_CombatSpeed;
            currentTime = Combat.m_ElapsedTime_CombatSpeed;
            endTime = Combat.m_ElapsedTime_CombatSpeed + secondsToDisplay;

            // Empty text gets the burst at (290,579), 65 x 27, offset (-24,-19). Next(1) always
            // returns 0, so that case is the one taken.
            if (String.IsNullOrEmpty(t)) {
                bRand = Utility.Rnd.Next(1);
                switch (bRand) {
                    case 0:
                        textOffsetX = -24;
                        textOffsetY = -19;
                        rectExplosion = new Rectangle(290, 579, 65, 27);
                        break;
                    default:
                        Log.WriteToLog("***Error: 1 Unknown rand: " + bRand);
                        break;
                }
            }
            else if (t.Length == 2 && this.combatTextType == BaseCharacter.ATTACK.CATACLYSMIC) {
                // Two-digit cataclysmic hits get the 72 x 51 burst at (207,571).
                bRand = Utility.Rnd.Next(1);
                switch (bRand) {
                    case 0:
                        textOffsetX = -24;
                        textOffsetY = -19;
                        rectExplosion = new Rectangle(207, 571, 72, 51);
                        break;
                    default:
                        Log.WriteToLog("***Error: 1 Unknown rand: " + bRand);
                        break;
                }
            } else if (this.combatTextType == BaseCharacter.ATTACK.CATACLYSMIC) {
                // Other cataclysmic hits get one of two larger bursts, with offsets sized to
                // center them.
                bRand = Utility.Rnd.Next(2);
                switch (bRand) {
                    case 0:
                        textOffsetX = -39;
                        textOffsetY = -43;
                        rectExplosion = new Rectangle(3, 594, 114, 80);
                        break;
                    case 1:
                        textOffsetX = -26;
                        textOffsetY = -29;
                        rectExplosion = new Rectangle(119, 601, 82, 67);
                        break;
                    default:
                        Log.WriteToLog("***Error: 2 Unknown rand: " + bRand);
                        break;

                }
            } else if (this.combatTextType == BaseCharacter.ATTACK.HIT) {
                // Normal hits pick one of four 48 x 28 bursts, all with offset (-6,-7).
                bRand = Utility.Rnd.Next(4);
                switch (bRand) {
                    case 0:
                        textOffsetX = -6;
                        textOffsetY = -7;
                        rectExplosion = new Rectangle(216, 623, 48, 28);
                        break;
                    case 1:
                        textOffsetX = -6;
                        textOffsetY = -7;
                        rectExplosion = new Rectangle(215, 653, 48, 28);
                        break;
                    case 2:
                        textOffsetX = -6;
                        textOffsetY = -7;
                        rectExplosion = new Rectangle(267, 652, 48, 28);
                        break;
                    case 3:
                        textOffsetX = -6;
                        textOffsetY = -7;
                        rectExplosion = new Rectangle(266, 623, 48, 28);
                        break;
                    default:
                        Log.WriteToLog("***Error: 3 Unknown rand: " + bRand);
                        break;

                }
            } else {
                // Any other attack type gets the 34 x 34 burst at (152,566); Draw only shows a
                // burst for HIT and CATACLYSMIC.
                textOffsetX = -18;
                textOffsetY = -11;
                rectExplosion = new Rectangle(152, 566, 34, 34);
            }
            

            // Registers the damage text in the shared list.
            Combat.g_CombatTextToWrite.Add(this);
        }

        #endregion constructor

        /// <summary>
        /// Advances by frame time; once endTime is reached the entry is flagged and OnRender
        /// removes it.
        /// </summary>
        public void Update(float elapsedTime) {
            currentTime += elapsedTime;

            if (currentTime >= endTime) {
                bRemove = true;
            }
        }

        /// <summary>
        /// Damage text draws the burst then the digits and returns. Plain text picks a color by
        /// type and draws through the font engine.
        /// </summary>
        public void Draw() {
            switch (type) {
                case TYPE.NONE:

                    int numTens = 0;

                    // Only hit and cataclysmic attacks get a burst behind the digits.
                    if (combatTextType == BaseCharacter.ATTACK.HIT || combatTextType == BaseCharacter.ATTACK.CATACLYSMIC) {
                        // Draw explosion at left and right point
                        // Left
                        this.aRect = rectExplosion;
                        
                        // When the burst would start off the left or top edge, the source
                        // rectangle is trimmed by the overflow and the burst is drawn at 0. For
                        // example, leftX -10 shifts the source 10 pixels right, narrows it by 10
                        // and draws at x 0.
                        int leftX = m_Location.X + textOffsetX;
                        int leftY = m_Location.Y + textOffsetY;
                        if (leftX < 0) {
                            aRect.X -= leftX;
                            aRect.Width += leftX;
                            leftX = 0;
                        }
                        if (leftY < 0) {
                            aRect.Y -= leftY;
                            aRect.Height+= leftY;
                            leftY = 0;
                        }
                        
                        try {
                            MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(aRect, new Point((int)leftX, (int)leftY));
                        } catch{
                            Log.WriteToLog("***Error: exception in drawing explosive hit!");
                        }
                    }

                    // Draw specific tile!
                    foreach (Rectangle specificRect in textArray) {
                        try {
                            // Digits sit 10 pixels apart, starting at m_Location.
                            MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(specificRect, new Point((int)m_Location.X + numTens, (int)m_Location.Y));
                        } catch {
                            Log.WriteToLog("***Error: exception in drawing damage text hit!");
                        }       
                        numTens += 10;
                    }

                    // Damage text never reaches the font drawing below.
                    return;
                case TYPE.ARMOR:
                    color = System.Drawing.Color.LightGreen;
                    break;
                case TYPE.BLESS:
                    color = System.Drawing.Color.LightSkyBlue;
                    break;
                case TYPE.HEAL:
                    color = System.Drawing.Color.LightBlue;
                    break;
            }

            // Plain text is drawn with the color chosen for its type.
            m_FontEngine.DrawText(text, m_Location, color, true);


        }



    }

}
