/*
 * Every test starts with NewParty, which resets the static game through GameFixture.NewGame and
 * rebuilds a four-member party. The test then drives that shared state (the current party,
 * TerraAegrus.genericWindow, CURRENT_STATE) through key and mouse handlers and checks the party
 * afterwards. Town tests follow the order EnterTown, walk, TalkTo, then clicks at the window's
 * layout coordinates. Clicks either go straight to a window's own handlers or through Game.ta,
 * which reaches both the open window and the side panel. Being in the "Game" collection keeps
 * xUnit from running these tests in parallel with others in that collection.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using Xunit;

/// <summary>
/// Towns (shop, healer, talk), quests, the character sheet, the inventory, magic on the world map
/// and the party order, driven the way a player drives them: keys through Game.ta.HandleKeyPress,
/// clicks through Game.ta.HandleLeftMouseDown/Up or the open window, at the positions the
/// windows lay out.
/// </summary>
[Collection("Game")]
public class TownAndPartyTests
{
    /// <summary>
    /// Negative codes for arrows, so they cannot clash with character keys, which Press receives as
    /// non-negative char values.
    /// </summary>
    const int UP = -1, DOWN = -2, RIGHT = -4;

    // ---------------------------------------------------------------- helpers

    /// <summary>
    /// A fresh game with a full party: a copy of the companion Zeke (intelligence 11, so a caster)
    /// in the player's slot in place of a character made on the creation screen, then Lysander,
    /// Urso and Alit ticked on the party confirmation screen, which numbers them and fills their
    /// hit and magic points.
    /// </summary>
    static Character[] NewParty()
    {
        GameFixture.NewGame();
        PartyOfCharacters party = PartyOfCharacters.g_CharacterParty;
        party.p_AfterCombatModifier = 1000000;
        TerraAegrus.m_Managers.m_TargetManager.DisableAllTargetting();
        TerraAegrus.bShowWorldMap_MainMenu = false;
        // Marks the last click as long past, so the first click of a test is not taken as the
        // second half of a double click.
        MyMouse.mouse_elapsedTime = 1f;

        // List.Find returns null if no companion is named Zeke, and the CloneCharacter call would
        // then throw.
        party.PartyMembers[0] = Globals.g_CompanionsXML.Find(c => c.p_Name == "Zeke").CloneCharacter();
        // A static counter persists between tests in the process, so it is zeroed before the
        // confirmation screen counts the ticked companions.
        GenericWindow.m_NumOfCharacters = 0;
        PartyConfirmation confirmation = new PartyConfirmation();
        confirmation.HandleOnLeftMouseUp(new Point(105, 135));     // Lysander
        confirmation.HandleOnLeftMouseUp(new Point(105, 180));     // Urso
        confirmation.HandleOnLeftMouseUp(new Point(105, 232));     // Alit
        // 13 is Enter, which confirms the ticked companions.
        confirmation.HandleOnKeyPress(13);
        // Slots end up as 0 Zeke, 1 Lysander, 2 Urso, 3 Alit. Later tests rely on members[1] being
        // Lysander.
        Assert.Equal("Alit", party.PartyMembers[3].p_Name);
        return party.PartyMembers;
    }

    /// <summary>
    /// Re-reads the static on each use, so it never holds a party from before the latest NewGame.
    /// </summary>
    static PartyOfCharacters Party { get { return PartyOfCharacters.g_CharacterParty; } }

    /// <summary>Steps onto the town's tile from the west, as MoveWorldParty does, and lets go of the key.</summary>
    static void EnterTown(string townName)
    {
        Game.ta.InitTownEntrance(Town.ReturnTownFromString(townName).m_TownLocation[0], Combat.Direction.RIGHT);
        Game.ta.HandleKeyUpEvent();
    }

    /// <summary>
    /// Walks from the west gate (10, 37) across the open town floor to the tile left of the NPC,
    /// then talks to it with 't' and the right arrow, as TalkToDirection opens its window.
    /// </summary>
    static GenericWindow TalkTo(string npcId)
    {
        // A missing id makes Find return null, and reading its location then throws.
        Point npc = Town.Current_Town.m_NPCsInTown.Find(n => n.m_ID == npcId).m_LocationInTown;
        while (Party.m_PartyTownPosition.X < npc.X - 1) Press(RIGHT);
        while (Party.m_PartyTownPosition.Y > npc.Y) Press(UP);
        while (Party.m_PartyTownPosition.Y < npc.Y) Press(DOWN);
        // The walk only steps right, up or down, so a start east of the NPC's column fails here.
        Assert.Equal(new Point(npc.X - 1, npc.Y), Party.m_PartyTownPosition);

        // 't' starts a talk and the arrow names the tile to the right, which the walk above left
        // the NPC on.
        Press('t');
        Press(RIGHT);
        Assert.NotNull(TerraAegrus.genericWindow);
        return TerraAegrus.genericWindow;
    }

    /// <summary>
    /// Enters the named town first, then walks from its gate to the NPC.
    /// </summary>
    static GenericWindow TalkTo(string townName, string npcId)
    {
        EnterTown(townName);
        return TalkTo(npcId);
    }

    /// <summary>A key goes down and comes up again.</summary>
    static void Press(int key)
    {
        Game.ta.HandleKeyPress(key);
        Game.ta.HandleKeyUpEvent();
    }

    static void Click(int x, int y)
    {
        // Goes through the game's own mouse routing rather than a window's handler, so side-panel
        // buttons and the open window are both reachable.
        Game.ta.HandleLeftMouseDown(x, y);
        Game.ta.HandleLeftMouseUp(x, y);
    }

    static void DoubleClick(int x, int y)
    {
        MyMouse.mouse_elapsedTime = 1f;     // the previous click was long ago
        // Two clicks with nothing in between count as one double click.
        Click(x, y);
        Click(x, y);
    }

    static void Type(string text)
    {
        foreach (char c in text)
        {
            Press(c);
        }
        // Enter submits the typed word.
        Press(13);
    }

    /// <summary>What a window shows but keeps to itself (its text on screen, its journal lines).</summary>
    static T Shown<T>(object window, string field)
    {
        // With only Instance and NonPublic, GetField does not find private fields declared on a
        // base class of the runtime type. f is then null and GetValue throws.
        FieldInfo f = window.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
        // A T that does not match the field's type throws InvalidCastException.
        return (T)f.GetValue(window);
    }

    // Transaction layout: merchant rows at x 30, y 205 + 25 * row; Buy at (580, 441); the
    // "change buyer" right arrow at (750, 105).
    static void ClickMerchantRow(GenericWindow shop, int row) { shop.HandleOnLeftMouseUp(new Point(40, 210 + 25 * row)); }
    /// <summary>
    /// (600, 450) lies inside the button at (580, 441). The same point is Sell when a buyer's row
    /// is picked. Only the mouse-up is sent.
    /// </summary>
    static void ClickBuy(GenericWindow shop) { shop.HandleOnLeftMouseUp(new Point(600, 450)); }

    // NPCHealer layout: spell radio buttons at (125, 150 + 45 * n), Cast at (280, 352),
    // right arrow at (240, 415).
    static readonly Point HealLight = new Point(130, 155),
                          HealResurrect = new Point(130, 290), HealCast = new Point(300, 360),
                          HealNextMember = new Point(245, 420);

    // ---------------------------------------------------------------- 1. towns: shop

    [Fact]
    public void BuyingFromTheWeaponsmithTakesThePriceAndGivesTheItem()
    {
        Character[] members = NewParty();
        for (int i = 0; i < 6; i++)
        {
            Press(RIGHT);                   // from the start, six steps east to White Wall's gate
        }
        // Stepping onto the town's tile switches the game into the town state.
        Assert.Equal(TerraAegrus.STATE.TOWN, TerraAegrus.CURRENT_STATE);
        Assert.Equal("White Wall", Town.Current_Town.m_TownName);
        // Already in town, so the one-argument overload walks from where entering placed the
        // party.
        GenericWindow shop = TalkTo("2");
        Assert.IsType<Transaction>(shop);

        ClickMerchantRow(shop, 0);          // Dagger, 30 gold
        ClickBuy(shop);

        // A new game starts the party with 300 gold. Member 0 is the default buyer.
        Assert.Equal(300 - 30, Party.p_PartyGold);
        Assert.Contains(members[0].m_CurrentInventory.m_MainWeaponInventory, w => w.p_WeaponName == "Dagger");
    }

    [Fact]
    public void BuyingWithTooLittleGoldIsRefused()
    {
        Character[] members = NewParty();
        GenericWindow shop = TalkTo("White Wall", "2");
        // Gold is set after opening the shop, one short of the Dagger's 30.
        Party.p_PartyGold = 29;

        ClickMerchantRow(shop, 0);          // Dagger, 30 gold
        ClickBuy(shop);

        Assert.Equal(29, Party.p_PartyGold);
        Assert.Empty(members[0].m_CurrentInventory.m_MainWeaponInventory);
    }

    [Fact]
    public void BuyingForAnotherMemberPutsTheItemInTheirPack()
    {
        Character[] members = NewParty();
        GenericWindow shop = TalkTo("White Wall", "2");
        Party.p_PartyGold = 70;

        shop.HandleOnLeftMouseUp(new Point(755, 110));     // change buyer: next member
        ClickMerchantRow(shop, 1);                          // Short Sword, 70 gold: all of it
        ClickBuy(shop);

        // 70 gold against a 70 price is accepted: 70 - 70 = 0.
        Assert.Equal(0, Party.p_PartyGold);
        Assert.Empty(members[0].m_CurrentInventory.m_MainWeaponInventory);
        Assert.Contains(members[1].m_CurrentInventory.m_MainWeaponInventory, w => w.p_WeaponName == "Short Sword");
    }

    [Fact]
    public void BuyingIntoAFullBackpackIsRefusedAndCostsNothing()
    {
        Character[] members = NewParty();
        // These tests treat eleven items as a full backpack.
        for (int i = 0; i < 11; i++)
        {
            members[0].m_CurrentInventory.AddItemToInventory("Leather Cap");
        }
        GenericWindow shop = TalkTo("White Wall", "2");

        ClickMerchantRow(shop, 0);
        ClickBuy(shop);

        Assert.Equal(300, Party.p_PartyGold);
        Assert.Empty(members[0].m_CurrentInventory.m_MainWeaponInventory);
    }

    // The buyer's rows run from (400, 55), 25 px apart: equipped items first, then the backpack.

    [Fact]
    public void AnEquippedWeaponGivenToAnotherMemberLeavesTheGiversHands()
    {
        Character[] members = NewParty();
        members[0].m_CurrentInventory.AddItemToInventory("Dagger");
        // Equips the Dagger just added as element 0, which takes it out of the backpack list.
        members[0].EquipActiveWeaponFromInventory(members[0].m_CurrentInventory.m_MainWeaponInventory[0]);
        GenericWindow shop = TalkTo("White Wall", "2");

        // y 60 is row 0, 55 + 5, which is the equipped Dagger because equipped items are listed
        // first.
        shop.HandleOnRightMouseUp(new Point(410, 60));      // the equipped Dagger opens "Give Item to:"
        shop.HandleOnLeftMouseDown(new Point(420, 85));     // its first name, Lysander
        shop.HandleOnLeftMouseUp(new Point(420, 85));

        Assert.Equal("Hands", members[0].m_ActiveWeapon.p_WeaponName);
        Assert.Empty(members[0].m_CurrentInventory.m_MainWeaponInventory);
        // Single also proves the Dagger was moved and not duplicated.
        Assert.Single(members[1].m_CurrentInventory.m_MainWeaponInventory, w => w.p_WeaponName == "Dagger");
    }

    [Fact]
    public void SellingARowPickedWithTheRightButtonPaysHalfItsOwnValue()
    {
        Character[] members = NewParty();
        members[0].m_CurrentInventory.AddItemToInventory("Dagger");          // 30 gold
        members[0].m_CurrentInventory.AddItemToInventory("Short Sword");     // 70 gold
        GenericWindow shop = TalkTo("White Wall", "2");

        // y 60 is row 0, 55 + 5; y 85 below is row 1, 55 + 25 + 5.
        shop.HandleOnLeftMouseUp(new Point(410, 60));       // the Dagger: Sell shows
        shop.HandleOnRightMouseUp(new Point(410, 85));      // the Short Sword is picked instead
        shop.HandleOnLeftMouseDown(new Point(600, 450));    // Sell
        shop.HandleOnLeftMouseUp(new Point(600, 450));

        // Half of the Short Sword's 70 is 35, so 335. Selling the Dagger would have given 315.
        Assert.Equal(300 + 35, Party.p_PartyGold);
        Assert.Equal(new[] { "Dagger" }, members[0].m_CurrentInventory.m_MainWeaponInventory.ConvertAll(w => w.p_WeaponName));
    }

    [Fact]
    public void LeavingTheShopReturnsToTheTown()
    {
        NewParty();
        GenericWindow shop = TalkTo("White Wall", "2");

        // Done is the window's exit button.
        shop.HandleOnLeftMouseUp(new Point(610, 560));     // Done

        Assert.Null(TerraAegrus.genericWindow);
        Assert.Equal(TerraAegrus.STATE.TOWN, TerraAegrus.CURRENT_STATE);
    }

    // ---------------------------------------------------------------- 1. towns: healer

    [Fact]
    public void TheHealerHealsAWoundedMemberForGold()
    {
        Character[] members = NewParty();
        // A 30-point wound leaves room for the 15 to 20 heal, so the roll is never cut by the
        // maximum.
        members[0].p_CurrentHitPoints = members[0].p_MaxHitPoints - 30;
        GenericWindow healer = TalkTo("Haven", "4");
        Assert.IsType<NPCHealer>(healer);

        healer.HandleOnLeftMouseUp(HealLight);
        healer.HandleOnLeftMouseUp(HealCast);

        // Amount healed is the current hit points minus the wounded value set above.
        int healed = members[0].p_CurrentHitPoints - (members[0].p_MaxHitPoints - 30);
        Assert.InRange(healed, 15, 20);
        // The Light heal costs 10 gold.
        Assert.Equal(300 - 10, Party.p_PartyGold);
    }

    [Fact]
    public void TheHealerRefusesWhenGoldIsShort()
    {
        Character[] members = NewParty();
        int wounded = members[0].p_MaxHitPoints - 30;
        members[0].p_CurrentHitPoints = wounded;
        GenericWindow healer = TalkTo("Haven", "4");
        // One gold short of the 10 the Light heal costs.
        Party.p_PartyGold = 9;

        healer.HandleOnLeftMouseUp(HealLight);
        healer.HandleOnLeftMouseUp(HealCast);

        Assert.Equal(wounded, members[0].p_CurrentHitPoints);
        Assert.Equal(9, Party.p_PartyGold);
    }

    [Fact]
    public void TheHealerHealsTheMemberChosenWithTheArrows()
    {
        Character[] members = NewParty();
        members[1].p_CurrentHitPoints = 1;
        GenericWindow healer = TalkTo("Haven", "4");

        // One arrow click moves the healer's target from member 0 to member 1.
        healer.HandleOnLeftMouseUp(HealNextMember);
        healer.HandleOnLeftMouseUp(HealLight);
        healer.HandleOnLeftMouseUp(HealCast);

        Assert.True(members[1].p_CurrentHitPoints > 1);
    }

    [Fact]
    public void TheHealerResurrectsTheDeadForFreeAtFirstAndHealsOnlyTheLiving()
    {
        Character[] members = NewParty();
        // Subtracting all current hit points brings the member to 0, which marks them dead.
        members[1].ModifyHitPoints(-members[1].p_CurrentHitPoints);
        Assert.True(members[1].p_IsDead);
        GenericWindow healer = TalkTo("Haven", "4");

        healer.HandleOnLeftMouseUp(HealResurrect);          // member 0 is alive: refused
        healer.HandleOnLeftMouseUp(HealCast);
        // Still 3: the refused cast used no free resurrection.
        Assert.Equal(3, Party.p_iNumOfFreeResurrect);

        healer.HandleOnLeftMouseUp(HealNextMember);
        healer.HandleOnLeftMouseUp(HealLight);               // member 1 is dead: refused, free
        healer.HandleOnLeftMouseUp(HealCast);
        Assert.True(members[1].p_IsDead);
        Assert.Equal(300, Party.p_PartyGold);

        healer.HandleOnLeftMouseUp(HealResurrect);
        healer.HandleOnLeftMouseUp(HealCast);

        Assert.False(members[1].p_IsDead);
        // Resurrection restores full hit points.
        Assert.Equal(members[1].p_MaxHitPoints, members[1].p_CurrentHitPoints);
        Assert.Equal(300, Party.p_PartyGold);
        // A free resurrection takes one from the count and no gold.
        Assert.Equal(2, Party.p_iNumOfFreeResurrect);
    }

    // ---------------------------------------------------------------- 2. NPC talk

    [Fact]
    public void AskingAKeywordGivesItsAnswerAndItsQuest()
    {
        NewParty();
        GenericWindow riddler = TalkTo("White Wall", "1");
        Assert.IsType<NPCInteraction>(riddler);
        // Used for the expected text. A missing keyword would give null here.
        NPC.QuestionAnswer riddle = NPC.ReturnNPCFromID("1").m_QuestionAnswers.Find(q => q.m_keyword == "riddle");

        Type("riddle");

        // response1 is shown while the quest is not yet done. Compare response2 in a later test.
        Assert.Equal(riddle.m_response1, Shown<string>(riddler, "sTextToDisplay"));
        Assert.True(Party.m_QuestsCompleted.ContainsKey("WhiteWallRiddler312211"));
        Assert.Equal(Quest.STATE.TODO, Party.m_QuestsCompleted["WhiteWallRiddler312211"].p_State);
    }

    [Fact]
    public void AnUnknownKeywordIsRefused()
    {
        NewParty();
        GenericWindow riddler = TalkTo("White Wall", "1");
        // Kept so the check below can show a refused word leaves the main text as it was.
        string greeting = Shown<string>(riddler, "sTextToDisplay");

        Type("dragons");

        // A refused word shows a warning line and leaves the main text alone.
        Assert.True(Shown<bool>(riddler, "toggleWarningTest"));
        Assert.Contains(Shown<string>(riddler, "m_WarningText"), new[] {
            "I don't know what you are talking about.", "Never heard of that before.", "What?!",
            "Come again?", "Look, I just work here, OK?", "Huh?", "I don't know anything about that subject.",
            "I have no idea what you're talking about.", "You're better off asking someone else about that." });
        Assert.Equal(greeting, Shown<string>(riddler, "sTextToDisplay"));
        // A refused word adds no quest.
        Assert.Empty(Party.m_QuestsCompleted);
    }

    [Fact]
    public void AnsweringTheRiddleInTheSameTalkCompletesTheQuestAndPays()
    {
        NewParty();
        GenericWindow riddler = TalkTo("White Wall", "1");

        Type("riddle");
        // The answer is typed like a keyword, after "riddle" has given the quest.
        Type("312211");

        Assert.True(Party.IsQuestAccomplished("WhiteWallRiddler312211"));
        // Solving pays 75 gold.
        Assert.Equal(300 + 75, Party.p_PartyGold);
        Assert.StartsWith("Yes! That is the answer!", Shown<string>(riddler, "sTextToDisplay"));

        Type("312211");                     // a second time: no second reward
        Assert.Equal(300 + 75, Party.p_PartyGold);
    }

    [Fact]
    public void OnceHisQuestIsDoneTheRiddlerGreetsAndAnswersWithHisSecondLines()
    {
        NewParty();
        // Completes the quest without it ever being given, before the talk opens.
        Quest.CompleteQuest("WhiteWallRiddler312211");
        NPC data = NPC.ReturnNPCFromID("1");

        GenericWindow riddler = TalkTo("White Wall", "1");
        // With the quest done, the greeting is m_sText2.
        Assert.Equal(data.m_sText2, Shown<string>(riddler, "sTextToDisplay"));
        Type("riddle");

        Assert.Equal(data.m_QuestionAnswers.Find(q => q.m_keyword == "riddle").m_response2,
                     Shown<string>(riddler, "sTextToDisplay"));
        Assert.True(Party.IsQuestAccomplished("WhiteWallRiddler312211"));
    }

    [Fact]
    public void AfterSixUnknownKeywordsTheNPCStopsAnswering()
    {
        NewParty();
        GenericWindow riddler = TalkTo("White Wall", "1");
        // Six refused words in one talk.
        for (int i = 0; i < 6; i++)
        {
            Type("dragons");
            Press(27);                      // Esc clears the box after a refused word
        }

        // A known keyword after the refusals gives no quest.
        Type("riddle");

        Assert.False(Party.m_QuestsCompleted.ContainsKey("WhiteWallRiddler312211"));
        Press(27);         // Esc closes the silenced dialog
        Assert.Null(TerraAegrus.genericWindow);
    }

    // ---------------------------------------------------------------- 3. quests

    [Fact]
    public void AGivenQuestBlinksTheJournalAndIsListedThenCompletedWithItsReward()
    {
        NewParty();
        // The side-panel Journal button, checked for the blink.
        GenericButton journal = TerraAegrus.Buttons["Journal"];

        Party.AddQuestToDo("SadOldManToKillKobolds");
        // Advancing the blink manager one interval shows the given quest as a blink on the Journal
        // button.
        TerraAegrus.m_Managers.m_BlinkButtonManager.Update(BlinkButtonManager.BLINK_INTERVAL);

        Assert.Equal(GenericButton.STATE.IsRollOver, journal.ButtonState);
        // A new QuestJournal builds its lists from the party's quests, each entry indented four
        // spaces.
        Assert.Contains("    To Do: " + Quest.g_MasterQuestList["SadOldManToKillKobolds"].p_ToDoDescription,
                        Shown<List<string>>(new QuestJournal(), "m_questToDo"));

        Quest.CompleteQuest("SadOldManToKillKobolds");

        Assert.True(Party.IsQuestAccomplished("SadOldManToKillKobolds"));
        // Completion pays 225 gold and teaches Armorize.
        Assert.Equal(300 + 225, Party.p_PartyGold);
        Assert.Contains("Armorize", Party.m_CurrentSpells);
        Assert.Contains("    Done: " + Quest.g_MasterQuestList["SadOldManToKillKobolds"].p_DoneDescription,
                        Shown<List<string>>(new QuestJournal(), "m_questDone"));
        TerraAegrus.m_Managers.m_BlinkButtonManager.Update(BlinkButtonManager.DEFAULT_BLINK_SECONDS);
    }

    [Fact]
    public void GivingAQuestAgainDoesNotUndoItsCompletion()
    {
        NewParty();
        Quest.CompleteQuest("WhiteWallRiddler312211");

        Party.AddQuestToDo("WhiteWallRiddler312211");

        // Adding an already completed quest leaves it completed.
        Assert.True(Party.IsQuestAccomplished("WhiteWallRiddler312211"));
    }

    // ---------------------------------------------------------------- 4. character sheet

    static Character LevelUp(Character member)
    {
        // Gives every member exactly the gap to this member's next threshold. With 0 experience
        // and a threshold of 100, each member gets 100.
        Party.GiveExpericneToEveryone(member.GetNextExperiencePointLevel() - member.p_Experience);
        Assert.Equal(1, member.p_LevelUpPoints);
        return member;
    }

    [Fact]
    public void ALevelUpPointSpentOnStrengthIsKeptWithFinish()
    {
        Character[] members = NewParty();
        Character lysander = LevelUp(members[1]);
        int strength = lysander.p_Strength;

        // Stats1 opens the sheet for the member in slot 1, Lysander, who holds the point.
        Click(700, 250);                    // Stats1 on the side panel
        Assert.IsType<CharacterSheetStats>(TerraAegrus.genericWindow);
        // (60, 85) is Strength up and (60, 118) Strength down.
        Click(60, 85);                      // Strength up
        Click(510, 560);                    // Finish

        Assert.Equal(strength + 1, lysander.p_Strength);
        Assert.Equal(0, lysander.p_LevelUpPoints);
        Assert.Null(TerraAegrus.genericWindow);
        Assert.Equal(TerraAegrus.STATE.WORLDMAP, TerraAegrus.CURRENT_STATE);
    }

    [Fact]
    public void LevelUpArrowsStopAtTheLastPointAndAtTheEntryValue()
    {
        Character[] members = NewParty();
        Character lysander = LevelUp(members[1]);
        int strength = lysander.p_Strength;
        Click(700, 250);

        // Down is refused at the value the sheet opened with.
        Click(60, 118);                     // Strength down at the entry value: nothing
        Assert.Equal(strength, lysander.p_Strength);
        Click(60, 85);                      // up: spends the only point
        // No points left, so the second up does nothing.
        Click(60, 85);                      // up again: no point left
        Assert.Equal(strength + 1, lysander.p_Strength);
        Assert.Equal(0, lysander.p_LevelUpPoints);
        // Down gives the spent point back, but cannot go below the entry value.
        Click(60, 118);                     // down: the point comes back
        Click(60, 118);                     // down below the entry value: nothing
        Assert.Equal(strength, lysander.p_Strength);
        Assert.Equal(1, lysander.p_LevelUpPoints);
    }

    // ---------------------------------------------------------------- 5. inventory

    // CharacterInventory layout: backpack rows at (35, 55 + 25 * row), weapon slot at (267, 185).
    static readonly Point FirstRow = new Point(40, 60), SecondRow = new Point(40, 85), WeaponSlot = new Point(290, 210);

    [Fact]
    public void AWeaponIsEquippedFromTheBackpackAndUnequippedFromItsSlot()
    {
        Character[] members = NewParty();
        members[0].m_CurrentInventory.AddItemToInventory("Dagger");
        // 'i' opens the inventory of member 0.
        Press('i');
        Assert.IsType<CharacterInventory>(TerraAegrus.genericWindow);

        // Row 0 holds the Dagger, the only item.
        DoubleClick(FirstRow.X, FirstRow.Y);

        Assert.Equal("Dagger", members[0].m_ActiveWeapon.p_WeaponName);
        // Equipping moves the weapon out of the backpack.
        Assert.Empty(members[0].m_CurrentInventory.m_MainWeaponInventory);

        // Unequipping puts the weapon back in the backpack and leaves "Hands" in the slot.
        DoubleClick(WeaponSlot.X, WeaponSlot.Y);

        Assert.Equal("Hands", members[0].m_ActiveWeapon.p_WeaponName);
        Assert.Contains(members[0].m_CurrentInventory.m_MainWeaponInventory, w => w.p_WeaponName == "Dagger");
    }

    [Fact]
    public void EquippingAnotherWeaponPutsTheFirstBackInTheBackpack()
    {
        Character[] members = NewParty();
        members[0].m_CurrentInventory.AddItemToInventory("Dagger");
        members[0].m_CurrentInventory.AddItemToInventory("Battle Axe");
        Press('i');

        DoubleClick(FirstRow.X, FirstRow.Y);            // Dagger; the axe moves up to row 0
        DoubleClick(FirstRow.X, FirstRow.Y);            // Battle Axe, two hands

        Assert.Equal("Battle Axe", members[0].m_ActiveWeapon.p_WeaponName);
        // The two-handed axe uses both hands.
        Assert.Equal(0, members[0].p_NumberOfFreeHands);
        Assert.Contains(members[0].m_CurrentInventory.m_MainWeaponInventory, w => w.p_WeaponName == "Dagger");
    }

    [Fact]
    public void ATwoHandedWeaponIsRefusedWhileAShieldIsEquipped()
    {
        Character[] members = NewParty();
        members[0].m_CurrentInventory.AddItemToInventory("Battle Axe");
        members[0].m_CurrentInventory.AddItemToInventory("Wooden Shield");
        Press('i');

        DoubleClick(SecondRow.X, SecondRow.Y);          // Wooden Shield (armor rows follow weapons)
        Assert.Equal("Wooden Shield", members[0].m_ActiveShield.p_ArmorName);
        DoubleClick(FirstRow.X, FirstRow.Y);            // Battle Axe

        // With the shield worn, the axe stays in the backpack and the weapon remains "Hands".
        Assert.Equal("Hands", members[0].m_ActiveWeapon.p_WeaponName);
        Assert.Contains(members[0].m_CurrentInventory.m_MainWeaponInventory, w => w.p_WeaponName == "Battle Axe");
    }

    [Fact]
    public void UnequippingIntoAFullBackpackIsRefused()
    {
        Character[] members = NewParty();
        members[0].m_CurrentInventory.AddItemToInventory("Dagger");
        Press('i');
        // Equipping the Dagger empties the backpack, and the eleven caps then fill it.
        DoubleClick(FirstRow.X, FirstRow.Y);
        for (int i = 0; i < 11; i++)
        {
            members[0].m_CurrentInventory.AddItemToInventory("Leather Cap");
        }

        DoubleClick(WeaponSlot.X, WeaponSlot.Y);

        Assert.Equal("Dagger", members[0].m_ActiveWeapon.p_WeaponName);
        // Still 11, so the Dagger did not enter the backpack.
        Assert.Equal(11, members[0].ReturnNumOfItemsInBackpack());
    }

    // ---------------------------------------------------------------- 6. magic on the world map

    // MagicWindow layout: Heal (column 1, row 0) at (250, 150), Cast at (125, 460). The party
    // panel's portrait of member n is at (610, 86 + 96 n); the spell cursor clicks from its centre.
    static void CastHealFromTheBookOn(int member)
    {
        // 's' opens the spell book.
        Press('s');
        Assert.IsType<MagicWindow>(TerraAegrus.genericWindow);
        Click(255, 155);                    // Heal
        Click(130, 465);                    // Cast
        // Cast closes the book and leaves the game waiting for a target.
        Assert.Null(TerraAegrus.genericWindow);
        Assert.True(TerraAegrus.m_Managers.m_TargetManager.IsWaitingForUserToSelectTarget());
        // For member 1 the click is at y 100 + 96 = 196, inside the portrait that starts at 86 +
        // 96 = 182. x is shifted by the cursor's hotspot offset.
        Click(750 - MyMouse.MOUSE_HOTSPOT_OFFSET, 100 + 96 * member);
    }

    static Character[] PartyKnowingHeal()
    {
        Character[] members = NewParty();
        // Completing this quest teaches Heal, as the earlier quest taught Armorize.
        Quest.CompleteQuest("SpiritGaveYouHealSpell");
        Assert.Contains("Heal", Party.m_CurrentSpells);
        return members;
    }

    [Fact]
    public void CastingHealOnTheWorldMapHealsTheTargetAndSpendsMagicPoints()
    {
        Character[] members = PartyKnowingHeal();
        Character zeke = members[0], target = members[1];
        // A 40-point wound leaves room for the heal to show.
        int wounded = target.p_MaxHitPoints - 40;
        target.p_CurrentHitPoints = wounded;
        int magic = zeke.p_CurrentMagicPoints;

        CastHealFromTheBookOn(1);

        Assert.True(target.p_CurrentHitPoints > wounded);
        Assert.InRange(magic - zeke.p_CurrentMagicPoints, 4, 6);        // cost 3 + 1..3
        // Zeke had enough magic points, so casting costs him no hit points.
        Assert.Equal(zeke.p_MaxHitPoints, zeke.p_CurrentHitPoints);
        // The cast ends the wait for a target.
        Assert.False(TerraAegrus.m_Managers.m_TargetManager.IsWaitingForUserToSelectTarget());
    }

    [Fact]
    public void CastingHealWithTooFewMagicPointsHurtsTheCaster()
    {
        Character[] members = PartyKnowingHeal();
        Character zeke = members[0], target = members[1];
        target.p_CurrentHitPoints = target.p_MaxHitPoints - 40;
        // One magic point against a cost of 4 to 6 leaves 3 to 5 missing, so 9 to 15 hit points at
        // 3 each.
        zeke.p_CurrentMagicPoints = 1;

        CastHealFromTheBookOn(1);

        Assert.Equal(0, zeke.p_CurrentMagicPoints);
        Assert.InRange(zeke.p_MaxHitPoints - zeke.p_CurrentHitPoints, 9, 15);   // 3 per missing point
        // The heal still lands despite the shortfall.
        Assert.True(target.p_CurrentHitPoints > target.p_MaxHitPoints - 40);
    }

    [Fact]
    public void HealOnADeadMemberIsRefusedAndCostsNothing()
    {
        Character[] members = PartyKnowingHeal();
        Character zeke = members[0], target = members[1];
        // Brings the target to 0 hit points, which marks them dead.
        target.ModifyHitPoints(-target.p_CurrentHitPoints);
        int magic = zeke.p_CurrentMagicPoints;

        CastHealFromTheBookOn(1);

        Assert.True(target.p_IsDead);
        // The refused heal spends no magic points.
        Assert.Equal(magic, zeke.p_CurrentMagicPoints);
    }

    // ---------------------------------------------------------------- 7. party order

    [Fact]
    public void TheSidePanelArrowsSwapMembers()
    {
        // Array.Clone copies the references only, so before holds the same Character objects.
        // Assert.Same can then check where each one lands after the reorder.
        Character[] before = (Character[])NewParty().Clone();

        Click(614, 252);                    // ChangeUp1: second member moves up

        Character[] members = Party.PartyMembers;
        Assert.Same(before[1], members[0]);
        Assert.Same(before[0], members[1]);
        // Identifiers are renumbered to the members' new slots.
        Assert.Equal(0, members[0].p_Identifier);
        Assert.Equal(1, members[1].p_Identifier);

        Click(624, 156);                    // ChangeDown0: and back down

        Assert.Same(before[0], Party.PartyMembers[0]);
        Assert.Same(before[1], Party.PartyMembers[1]);
    }

    [Fact]
    public void MovingTheFirstMemberUpWrapsToTheEnd()
    {
        Character[] before = (Character[])NewParty().Clone();

        // Moving slot 0 up swaps it with the last slot, 3.
        Click(614, 156);                    // ChangeUp0

        Character[] members = Party.PartyMembers;
        Assert.Same(before[0], members[3]);
        Assert.Same(before[3], members[0]);
        // The members in between stay where they were.
        Assert.Same(before[1], members[1]);
        Assert.Equal(3, members[3].p_Identifier);
    }
}
