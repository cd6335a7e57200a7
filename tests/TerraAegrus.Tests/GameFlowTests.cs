using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

/// <summary>
/// The player's flows through the game's own input handlers: a new game from the title screen,
/// walking the world map, saving and loading, the sound settings, the registration window and the
/// world-map main menu.
/// </summary>
[Collection("Game")]
public class GameFlowTests
{
    // ------------------------------------------------------------------ helpers

    /// <summary>A fresh party on the world map, with no window, sequence or menu left over.</summary>
    private static PartyOfCharacters Fresh()
    {
        GameFixture.NewGame();
        GenericWindow.aNewGameSequence = null;
        GenericWindow.iNewGameSequenceIterator = -1;
        GenericWindow.bIsFirstSequence = false;
        TerraAegrus.genericSoundOptionsWindow = null;
        TerraAegrus.bShowWorldMap_MainMenu = false;
        TerraAegrus.bDim = false;
        Town.m_bWait4KeyUp = false;
        PartyOfCharacters.g_CharacterParty.p_AfterCombatModifier = 1000000;
        return PartyOfCharacters.g_CharacterParty;
    }

    /// <summary>A left click as SDL delivers it: button down, then up, at the same spot.</summary>
    private static void Click(int x, int y)
    {
        MyMouse.mouse_elapsedTime = 1f; // no double click
        Game.ta.HandleLeftMouseDown(x, y);
        Game.ta.HandleLeftMouseUp(x, y);
    }

    private static void Type(string text)
    {
        foreach (char c in text)
        {
            Game.ta.HandleKeyPress(c);
        }
    }

    private static GenericWindow CurrentSequenceWindow()
    {
        return (GenericWindow)GenericWindow.aNewGameSequence[GenericWindow.iNewGameSequenceIterator];
    }

    private static string SavedGamesDir()
    {
        return Path.Combine(Directory.GetCurrentDirectory(), "SavedGames");
    }

    private static void ClearSavedGames()
    {
        Directory.CreateDirectory(SavedGamesDir());
        foreach (string f in Directory.GetFiles(SavedGamesDir(), "*.sav"))
        {
            File.Delete(f);
        }
    }

    private static string ConfigFile()
    {
        return AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
    }

    /// <summary>Puts the config file and the sound settings back as they were.</summary>
    private sealed class ConfigBackup : IDisposable
    {
        private readonly byte[] file = File.ReadAllBytes(ConfigFile());
        private readonly bool music = SoundController.g_bPlayMusic, sound = SoundController.g_bPlaySound;
        private readonly float musicVolume = TerraAegrus.soundController.GetMusicVolume(), soundVolume = SoundController.g_volSndEfx;

        public void Dispose()
        {
            File.WriteAllBytes(ConfigFile(), file);
            SoundController.g_bPlayMusic = music;
            SoundController.g_bPlaySound = sound;
            TerraAegrus.soundController.SetMusicVolume(musicVolume, true, true);
            SoundController.g_volSndEfx = soundVolume;
            TerraAegrus.genericWindow = null;
            TerraAegrus.bShowWorldMap_MainMenu = false;
            TerraAegrus.bDim = false;
        }
    }

    // Title screen and new-game sequence positions (the windows' own layout).
    private const int NewGameX = 330, NewGameY = 330;          // TitleScreen, first button at (325,325)
    private const int YesX = 239, YesY = 350;                  // intro box at (219,165), Yes at +15,+180
    private const int FinishX = 505, FinishY = 555;            // DefaultLocationFinish (500,550)
    private const int NextX = 330, NextY = 555;               // DefaultLocationNext (325,550)
    private const int BackX = 105, BackY = 555;                // DefaultLocationBack (100,550)
    private const int CheckBoxX = 390, CheckBoxY = 190;        // PartySelection check box (384,182)

    /// <summary>
    /// Title screen: New Game, Yes on the start message, Finish on the chapter, leaving the
    /// character sheet on screen.
    /// </summary>
    private static void ClickNewGameUpToCharacterSheet()
    {
        Fresh();
        TerraAegrus.genericWindow = new TitleScreen();
        TerraAegrus.CURRENT_STATE = TerraAegrus.STATE.START_SEQUENCE;

        Click(NewGameX, NewGameY);
        Assert.IsType<GenericMessageBox>(CurrentSequenceWindow());
        Click(YesX, YesY);
        Assert.IsType<Chapter>(CurrentSequenceWindow());
        Click(FinishX, FinishY);
        Assert.IsType<CharacterSheetStats>(CurrentSequenceWindow());
    }

    /// <summary>On the character sheet: types the name and spends the five points with the up arrows.</summary>
    private static void NameAndSpendPoints(string name)
    {
        for (int i = 0; i < 16; i++)
        {
            Game.ta.HandleKeyPress(8); // backspace over "No Name"
        }
        Type(name);
        Click(61, 84);   // StrUp (56,79)
        Click(61, 84);
        Click(60, 217);  // DexUp (55,212)
        Click(60, 323);  // IntelUp (55,318)
        Click(61, 454);  // EndUp (56,449)
    }

    /// <summary>Pages through the eight PartySelection pages, checking the given companions.</summary>
    private static void SelectCompanions(params string[] chosen)
    {
        for (int page = 0; page < 8; page++)
        {
            GenericWindow w = CurrentSequenceWindow();
            Assert.IsType<PartySelection>(w);
            if (chosen.Contains(w.Name))
            {
                Click(CheckBoxX, CheckBoxY);
            }
            Click(NextX, NextY);
        }
        Assert.IsType<PartyConfirmation>(CurrentSequenceWindow());
    }

    // ------------------------------------------------------------------ 1. new game

    [Fact]
    public void NewGameFromTheTitleScreenBuildsThePartyAndGoesToTheWorldMap()
    {
        ClickNewGameUpToCharacterSheet();
        NameAndSpendPoints("Aldric");
        Click(FinishX, FinishY);
        SelectCompanions("Urso", "Zeke", "Gareth");
        Click(FinishX, FinishY);

        Character[] members = PartyOfCharacters.g_CharacterParty.PartyMembers;
        Assert.Equal(TerraAegrus.STATE.WORLDMAP, TerraAegrus.CURRENT_STATE);
        Assert.Null(GenericWindow.aNewGameSequence);
        Assert.Equal(new[] { "Aldric", "Urso", "Zeke", "Gareth" }, members.Select(m => m.p_Name).ToArray());
        Assert.True(members[0].p_IsMainCharacter);
        Assert.Equal(0, members[0].p_LevelUpPoints);
        Assert.Equal(new[] { 9, 8, 8, 8 },
            new[] { members[0].p_Strength, members[0].p_Dexterity, members[0].p_Intelligence, members[0].p_Endurance });
        Assert.Equal(new[] { 0, 1, 2, 3 }, members.Select(m => m.p_Identifier).ToArray());
        Assert.All(members, m => Assert.Equal(m.p_MaxHitPoints, m.p_CurrentHitPoints));
    }

    [Fact]
    public void NewGameRefusesFinishWithUnspentPointsAndPartyConfirmationWithoutThreeCompanions()
    {
        ClickNewGameUpToCharacterSheet();
        int sheet = GenericWindow.iNewGameSequenceIterator;

        // Finish with the five points unspent: the sheet stays, no party is made.
        Game.ta.HandleKeyPress('Q');
        Click(FinishX, FinishY);
        Assert.Equal(sheet, GenericWindow.iNewGameSequenceIterator);
        Assert.IsType<CharacterSheetStats>(CurrentSequenceWindow());

        NameAndSpendPoints("Brenna");
        Click(FinishX, FinishY);
        Assert.Equal("Brenna", PartyOfCharacters.g_CharacterParty.PartyMembers[0].p_Name);

        // Two companions only: Finish is refused and the confirmation stays.
        SelectCompanions("Urso", "Zeke");
        Click(FinishX, FinishY);
        Assert.Equal(TerraAegrus.STATE.START_SEQUENCE, TerraAegrus.CURRENT_STATE);
        Assert.IsType<PartyConfirmation>(CurrentSequenceWindow());

        // A fourth pick on the confirmation is ignored; unchecking one frees a slot.
        Click(105, 485);  // Gareth's box (100,480): the third pick
        Click(105, 379);  // Madoc's box (100,374): refused, three are chosen
        Click(105, 180);  // Urso's box (100,175): unchecked
        Click(105, 379);  // Madoc's box: now the third pick
        Click(FinishX, FinishY);

        Assert.Equal(TerraAegrus.STATE.WORLDMAP, TerraAegrus.CURRENT_STATE);
        Assert.Equal(new[] { "Brenna", "Zeke", "Madoc", "Gareth" },
            PartyOfCharacters.g_CharacterParty.PartyMembers.Select(m => m.p_Name).ToArray());
    }

    // ------------------------------------------------------------------ 2. world map

    [Fact]
    public void WorldMapMovesBlocksRefusesTheLockedRegionAndEntersAndLeavesATown()
    {
        PartyOfCharacters party = Fresh();
        Assert.Equal(new Point(349, 22), party.m_PartyPosition);

        // A move.
        Game.ta.HandleKeyPress((int)Combat.Direction.RIGHT);
        Assert.Equal(new Point(350, 22), party.m_PartyPosition);

        // The wall at x = 365 blocks.
        party.m_PartyPosition = new Point(364, 20);
        Game.ta.HandleKeyPress((int)Combat.Direction.RIGHT);
        Assert.Equal(new Point(364, 20), party.m_PartyPosition);
        Assert.Null(TerraAegrus.genericMessageBox);

        // The locked region west of x = 300 refuses the shareware game.
        party.m_PartyPosition = new Point(300, 50);
        Game.ta.HandleKeyPress((int)Combat.Direction.LEFT);
        Assert.False(ShareWare.IsFullVersion());
        Assert.IsType<GenericMessageBox>(TerraAegrus.genericMessageBox);
        Assert.Equal(new Point(300, 50), party.m_PartyPosition);
        Game.ta.HandleKeyPress(13); // OK
        Assert.Null(TerraAegrus.genericMessageBox);
        Assert.Equal(TerraAegrus.STATE.WORLDMAP, TerraAegrus.CURRENT_STATE);

        // Walking onto White Wall at (355,22) enters it.
        party.m_PartyPosition = new Point(354, 22);
        Game.ta.HandleKeyPress((int)Combat.Direction.RIGHT);
        Assert.Equal(TerraAegrus.STATE.TOWN, TerraAegrus.CURRENT_STATE);
        Assert.Equal("White Wall", Town.Current_Town.m_TownName);
        Assert.Equal(new Point(10, 37), party.m_PartyTownPosition);

        // Off the west gate it leaves, one tile west of the town.
        Game.ta.HandleKeyUpEvent();
        Game.ta.HandleKeyPress((int)Combat.Direction.LEFT);
        Assert.Equal(new Point(9, 37), party.m_PartyTownPosition);
        Game.ta.HandleKeyPress((int)Combat.Direction.LEFT);
        Assert.Equal(TerraAegrus.STATE.WORLDMAP, TerraAegrus.CURRENT_STATE);
        Assert.Equal(new Point(354, 22), party.m_PartyPosition);

        // The key that left the town has to be released before the next step.
        Game.ta.HandleKeyPress((int)Combat.Direction.LEFT);
        Assert.Equal(new Point(354, 22), party.m_PartyPosition);
        Game.ta.HandleKeyUpEvent();
        Game.ta.HandleKeyPress((int)Combat.Direction.LEFT);
        Assert.Equal(new Point(353, 22), party.m_PartyPosition);
    }

    [Fact]
    public void TheBoatCarriesThePartyToDemonIslandAndItsDockOffersTheWayBack()
    {
        PartyOfCharacters party = Fresh();
        Quest.CompleteQuest("KillKoboldsWithTrunkForSextant");
        party.m_PartyPosition = new Point(343, 125);

        // Stepping onto the boat offers the voyage; Yes sets sail as the render loop hands it on.
        Game.ta.HandleKeyPress((int)Combat.Direction.DOWN);
        Assert.IsType<GenericMessageBox>(TerraAegrus.genericMessageBox);
        Click(200, 395); // Yes at (145,380)
        party.m_HotSpots.ProcessHotSpotReturnCode();
        for (int i = 0; i < 100 && (i == 0 || party.p_IsRidingboat); i++)
            System.Threading.Thread.Sleep(100);

        Assert.False(party.p_IsRidingboat);
        Assert.Equal(new Point(333, 156), party.m_PartyPosition);

        // The island itself needs the full version, but the dock and the step beside it do not.
        Game.ta.HandleKeyPress((int)Combat.Direction.LEFT);
        Assert.Equal(new Point(333, 156), party.m_PartyPosition);
        Game.ta.HandleKeyPress(13);
        Game.ta.HandleKeyPress((int)Combat.Direction.RIGHT);
        Game.ta.HandleKeyPress((int)Combat.Direction.LEFT);
        Assert.Equal(new Point(333, 156), party.m_PartyPosition);
        Assert.IsType<GenericMessageBox>(TerraAegrus.genericMessageBox);
    }

    [Fact]
    public void AScoutingMonsterPartyGivesChaseUnderFarSightAndCatchingUpStartsCombat()
    {
        PartyOfCharacters party = Fresh();
        MonsterParty orcs = Globals.g_GlobalMonsterPartyList.First(mp => mp.m_MonsterPartyName == "Orc Camp");
        party.m_PartyPosition = new Point(325, 60);
        TerraAegrus.m_MonsterPartiesThatIsChasingYouArray.Clear();
        // The chasers' steps are random, and some runs of them never catch a party that zigzags.
        Utility.Rnd = new Random(0);
        // Far sight draws a monster party that lies outside the chasers' 19 by 18 grid.
        party.SetNumberOfFarSightSteps(50);
        MonsterParty far = Globals.g_GlobalMonsterPartyList.First(mp => mp != orcs && !mp.m_IsScout);
        far.m_MonsterPartyPos = new Point(party.m_PartyPosition.X + 12, party.m_PartyPosition.Y + 12);

        // Stepping within four tiles of the scouts sets them chasing; each later step lets them
        // walk after the party on the chase thread until they catch it.
        int code = -1;
        Combat.Direction[] steps = { Combat.Direction.LEFT, Combat.Direction.UP, Combat.Direction.DOWN };
        for (int i = 0; i < 30 && code < 0; i++)
        {
            Game.ta.HandleKeyUpEvent();
            Game.ta.HandleKeyPress((int)steps[Math.Min(i, 1 + i % 2)]);
            // The chase thread has run once the chasers' steps are spent or they stand on the party.
            for (int wait = 0; wait < 100 && (party.p_AreMonsterPartiesChasingYou
                    || orcs.m_bGiveChase && orcs.m_NumOfChaseSteps > 0 && orcs.m_MonsterPartyPos != party.m_PartyPosition); wait++)
                System.Threading.Thread.Sleep(50);
            Tao.Sdl.Sdl.SDL_Event evt;
            while (code < 0 && Tao.Sdl.Sdl.SDL_PollEvent(out evt) == 1)
                if (evt.type == Tao.Sdl.Sdl.SDL_USEREVENT)
                    code = evt.user.code;
        }
        Assert.Contains(orcs, TerraAegrus.m_MonsterPartiesThatIsChasingYouArray);
        Assert.Contains(far, TerraAegrus.m_MonsterPartiesToDrawOnScreenArray);
        Assert.Equal(party.m_PartyPosition, orcs.m_MonsterPartyPos);

        // The main loop starts the fight with the party the event names.
        TerraAegrus.m_Combat.InitCombat(Globals.g_GlobalMonsterPartyList[code], false);
        Assert.IsType<PrepareForCombat>(TerraAegrus.genericWindow);
        Assert.Same(orcs, Globals.g_GlobalMonsterPartyList[code]);
        TerraAegrus.m_MonsterPartiesThatIsChasingYouArray.Clear();
    }

    [Fact]
    public void TheHomeworkQuestDoneShowsTheMapWhichOpensAndClosesAsDoesHelp()
    {
        Fresh();
        Game.ta.ManageButtons();
        Assert.False(TerraAegrus.Buttons["Map"].IsVisible);

        Quest.CompleteQuest("Ethreathi");
        Game.ta.ManageButtons();
        Assert.True(TerraAegrus.Buttons["Map"].IsVisible);
        Click(280, 580);
        Assert.IsType<Map>(TerraAegrus.genericWindow);
        Game.ta.HandleKeyPress(13);
        Assert.Null(TerraAegrus.genericWindow);

        Click(790, 6);
        Assert.IsType<Help>(TerraAegrus.genericMessageBox);
        Game.ta.HandleKeyPress(27);
        Assert.Null(TerraAegrus.genericMessageBox);
    }

    [Fact]
    public void AHotspotsChapterShowsAndItsFinishCompletesTheQuestItCarries()
    {
        PartyOfCharacters party = Fresh();
        party.m_PartyPosition = new Point(379, 80);

        Game.ta.HandleKeyPress((int)Combat.Direction.DOWN);   // onto the spirit at (379,81)
        Assert.Equal(TerraAegrus.STATE.START_SEQUENCE, TerraAegrus.CURRENT_STATE);
        Assert.IsType<Chapter>(CurrentSequenceWindow());
        Assert.False(party.IsQuestAccomplished("SpiritGaveYouHealSpell"));

        Click(FinishX, FinishY);

        Assert.Equal(TerraAegrus.STATE.WORLDMAP, TerraAegrus.CURRENT_STATE);
        Assert.Null(GenericWindow.aNewGameSequence);
        Assert.True(party.IsQuestAccomplished("SpiritGaveYouHealSpell"));
        Assert.Contains("Heal", party.m_CurrentSpells);
        Assert.IsType<GenericMessageBox>(TerraAegrus.genericMessageBox);
    }

    // ------------------------------------------------------------------ 3. save and load

    [Fact]
    public void SaveThenChangeThenLoadRestoresTheParty()
    {
        ClearSavedGames();
        PartyOfCharacters party = Fresh();
        party.PartyMembers[0].p_Name = "Aldric";
        party.PartyMembers[0].p_IsMainCharacter = true;
        for (int i = 1; i < 4; i++)
        {
            party.PartyMembers[i] = Globals.g_CompanionsXML[i].CloneCharacter();
            party.PartyMembers[i].p_Identifier = i;
        }
        party.p_PartyGold = 1234;
        party.m_PartyPosition = new Point(351, 25);
        Character member = party.PartyMembers[2];
        member.p_Strength = 12;
        member.m_CurrentInventory.m_MainWeaponInventory.Add(Weapon.g_GlobalWeaponList[1]);
        member.m_CurrentInventory.m_MainArmorInventory.Add(Armor.g_GlobalArmorList[1]);
        string[] names = party.PartyMembers.Select(m => m.p_Name).ToArray();
        string[] weapons = member.m_CurrentInventory.m_MainWeaponInventory.Select(w => w.p_WeaponName).ToArray();
        string[] armor = member.m_CurrentInventory.m_MainArmorInventory.Select(a => a.p_ArmorName).ToArray();
        int hitPoints = member.p_CurrentHitPoints;

        // Save through the SaveGame window under a typed name.
        TerraAegrus.genericWindow = new SaveGame(TerraAegrus.STATE.WORLDMAP);
        for (int i = 0; i < 30; i++)
        {
            Game.ta.HandleKeyPress(8);
        }
        Type("flowsave");
        Click(BackX, BackY); // Save
        Assert.Null(TerraAegrus.genericWindow);
        Assert.True(File.Exists(Path.Combine(SavedGamesDir(), "flowsave.sav")));

        // Change the party.
        party.p_PartyGold = 5;
        party.m_PartyPosition = new Point(320, 30);
        party.PartyMembers[0].p_Name = "Changed";
        member.p_Strength = 4;
        member.m_CurrentInventory.m_MainWeaponInventory.Clear();
        member.m_CurrentInventory.m_MainArmorInventory.Clear();

        // Load it back as LoadGame does with the save picked. (The window itself names the saves
        // by the startup path, which the test host does not share with the working folder.)
        Globals.LoadIntoMemorySavedGame("flowsave.sav");

        PartyOfCharacters loaded = PartyOfCharacters.g_CharacterParty;
        Character back = loaded.PartyMembers[2];
        Assert.Equal(TerraAegrus.STATE.WORLDMAP, TerraAegrus.CURRENT_STATE);
        Assert.Equal(names, loaded.PartyMembers.Select(m => m.p_Name).ToArray());
        Assert.True(loaded.PartyMembers[0].p_IsMainCharacter);
        Assert.Equal(1234, loaded.p_PartyGold);
        Assert.Equal(new Point(351, 25), loaded.m_PartyPosition);
        Assert.Equal(12, back.p_Strength);
        Assert.Equal(hitPoints, back.p_CurrentHitPoints);
        Assert.Equal(weapons, back.m_CurrentInventory.m_MainWeaponInventory.Select(w => w.p_WeaponName).ToArray());
        Assert.Equal(armor, back.m_CurrentInventory.m_MainArmorInventory.Select(a => a.p_ArmorName).ToArray());

        // A save with no party header fails to load and is left free to be saved over.
        File.WriteAllText(Path.Combine(SavedGamesDir(), "flowsave.sav"), "");
        Assert.False(Globals.LoadIntoMemorySavedGame("flowsave.sav"));
        Assert.Equal(0, Globals.SaveGame("flowsave"));
        Assert.True(Globals.LoadIntoMemorySavedGame("flowsave.sav"));
        ClearSavedGames();
    }

    [Fact]
    public void LoadGameWithNothingPickedDoesNothing()
    {
        ClearSavedGames();
        PartyOfCharacters party = Fresh();

        LoadGame window = new LoadGame(TerraAegrus.STATE.WORLDMAP);
        TerraAegrus.genericWindow = window;
        Click(BackX, BackY);
        Assert.Same(window, TerraAegrus.genericWindow);
        Assert.Same(party, PartyOfCharacters.g_CharacterParty);
    }

    // ------------------------------------------------------------------ 4. sound settings

    [Fact]
    public void SoundOptionsWriteMusicAndSoundSettingsToTheConfigFileAndTheyReadBack()
    {
        using (new ConfigBackup())
        {
            Fresh();
            SoundController.g_bPlayMusic = true;
            SoundController.g_bPlaySound = true;
            TerraAegrus.soundController.SetMusicVolume(1f, true, true);
            SoundController.g_volSndEfx = 1f;

            // The window at (155,185): tracks at (229,244) and (229,298), 201 wide; check boxes
            // at (190,229) and (190,283); OK at (330,377).
            TerraAegrus.bDim = true;
            TerraAegrus.genericWindow = new SoundOptionsWindow(new Point(155, 185), TerraAegrus.CURRENT_STATE);
            Click(229 + 100, 298 + 5); // music volume half way
            Click(229 + 50, 244 + 5);  // sound volume a quarter
            Click(195, 234);           // sound off
            Click(195, 288);           // music off
            Click(335, 382);           // OK
            Assert.IsType<WorldMapMainMenu>(TerraAegrus.genericWindow);

            // Read back the keys LoadConfigXML reads, parsed as it parses them. (Mono's
            // RefreshSection does not reload appSettings, so the file is opened afresh.)
            KeyValueConfigurationCollection settings = ConfigurationManager.OpenMappedExeConfiguration(
                new ExeConfigurationFileMap { ExeConfigFilename = ConfigFile() }, ConfigurationUserLevel.None).AppSettings.Settings;
            Assert.False(Boolean.Parse(settings["PlayMusic"].Value));
            Assert.False(Boolean.Parse(settings["PlaySoundEffects"].Value));
            Assert.Equal(100f / 201f, float.Parse(settings["VolMusic"].Value), 4);
            Assert.Equal(50f / 201f, float.Parse(settings["VolSound"].Value), 4);
            Assert.Equal("0.05", settings["CombatSpeed"].Value);
        }
    }

    // ------------------------------------------------------------------ 5. registration

    [Fact]
    public void RegistrationRefusesAWrongCodeAndTheGameStaysShareware()
    {
        Fresh();
        Game.ta.ManageButtons();
        Click(106, 573); // the lock button at (101,568)
        Registration window = Assert.IsType<Registration>(TerraAegrus.genericMessageBox);

        Type("WRONG-CODE");
        Click(150, 280); // Enter Code at (145,275)

        FieldInfo warning = typeof(Registration).GetField("bDisplayInvalidCodeWarning", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.True((bool)warning.GetValue(window));
        Assert.False(ShareWare.IsFullVersion());
        Assert.Same(window, TerraAegrus.genericMessageBox);

        Click(333, 390); // OK at (328,385)
        Assert.Null(TerraAegrus.genericMessageBox);
        Assert.Equal(TerraAegrus.STATE.WORLDMAP, TerraAegrus.CURRENT_STATE);
        Assert.False(ShareWare.IsFullVersion());
    }

    // ------------------------------------------------------------------ 6. world-map main menu

    [Fact]
    public void WorldMapMainMenuOpensSaveLoadSoundAndReturnsToTheGame()
    {
        using (new ConfigBackup())
        {
            ClearSavedGames();
            Fresh();
            Game.ta.ManageButtons();
            // Menu at (250,200): buttons at x 331, y 227 + 44 per row.
            Click(5, 573);     // MainMenu
            Assert.IsType<WorldMapMainMenu>(TerraAegrus.genericWindow);
            Click(336, 320);   // Save
            Assert.IsType<SaveGame>(TerraAegrus.genericWindow);
            Click(FinishX, FinishY); // Cancel
            Assert.Null(TerraAegrus.genericWindow);

            Click(5, 573);
            Click(336, 276);   // Load
            Assert.IsType<LoadGame>(TerraAegrus.genericWindow);
            Click(FinishX, FinishY); // Cancel
            Assert.Null(TerraAegrus.genericWindow);

            Click(5, 573);
            Click(336, 364);   // Sound
            Assert.IsType<SoundOptionsWindow>(TerraAegrus.genericWindow);
            Click(335, 382);   // OK, back to the menu
            Assert.IsType<WorldMapMainMenu>(TerraAegrus.genericWindow);

            Click(336, 452);   // Return to game
            Assert.Null(TerraAegrus.genericWindow);
            Assert.False(TerraAegrus.bShowWorldMap_MainMenu);
            Assert.False(TerraAegrus.bDim);
            Assert.Equal(TerraAegrus.STATE.WORLDMAP, TerraAegrus.CURRENT_STATE);
            Assert.Equal(new Point(349, 22), PartyOfCharacters.g_CharacterParty.m_PartyPosition);
        }
    }
}
