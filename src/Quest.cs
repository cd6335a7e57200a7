/*
 * Keeps a static catalog of named quests and applies each quest's outcome to the shared party.
 * LoadIntoMemoryAllQuests fills g_MasterQuestList. CompleteQuest fetches a copy of a quest through
 * ReturnQuestFromString, records it as DONE in
 * PartyOfCharacters.g_CharacterParty.m_QuestsCompleted, then grants the gold, experience or spells
 * tied to that name in one switch. A testOnly mode runs the same switch without changing the
 * party, and the constructor and the loader use it so that any quest name the switch lacks gets
 * logged. The catalog must be loaded before real completions, because a name missing from it falls
 * back to an "Unknown" quest.
 */
using System;
using System.Collections.Generic;

public class Quest
{
    /// <summary>
    /// Progress of a quest. Every constructed quest starts at NONE, and CompleteQuest sets DONE on
    /// the copy it records for the party.
    /// </summary>
    public enum STATE
    {
        NONE,
        TODO,
        DONE
    }

    /// <summary>
    /// The name doubles as the dictionary key: the catalog stores each quest under it, and
    /// CompleteQuest files the party's completed copy under p_Name.
    /// </summary>
    private string m_Name;
    /// <summary>
    /// Descriptions may be null. Entries for found items are built with null descriptions, which
    /// also makes the constructor skip its self-check.
    /// </summary>
    private string m_ToDoDescription;
    private string m_DoneDescription;
    private STATE m_State;

    public string p_Name
    {
        get { return m_Name; }
        set { m_Name = value; }
    }

    public string p_ToDoDescription
    {
        get { return m_ToDoDescription; }
        set { m_ToDoDescription = value; }
    }

    public string p_DoneDescription
    {
        get { return m_DoneDescription; }
        set { m_DoneDescription = value; }
    }

    public STATE p_State
    {
        get { return m_State; }
        set { m_State = value; }
    }

    /// <summary>
    /// Catalog of template quests keyed by name, filled by LoadIntoMemoryAllQuests. Callers get
    /// clones from ReturnQuestFromString, so the stored templates keep their NONE state.
    /// </summary>
    public static Dictionary<string, Quest> g_MasterQuestList = new Dictionary<string, Quest>();

    /// <summary>
    /// New quests always start at NONE. When all three strings are present, the constructor also
    /// runs a test-only completion for its own name.
    /// </summary>
    public Quest(string name, string toDoDescription, string doneDescription)
    {
        m_Name = name;
        m_ToDoDescription = toDoDescription;
        m_DoneDescription = doneDescription;
        m_State = STATE.NONE;

        // This runs only when all three strings are non-null, so Clone's temporary object and the
        // null-description catalog entries skip it. Because testOnly is true, the party is left
        // unchanged, and a name with no case in the switch reaches the default branch and is
        // logged.
        if (name != null && toDoDescription != null && doneDescription != null)
        {
            CompleteQuest(name, true);
        }
    }

    /// <summary>
    /// Builds the copy through the all-null constructor so the self-check does not run, then copies
    /// all four fields directly. Setting State on the copy leaves the original untouched, because
    /// State is a value-type enum.
    /// </summary>
    public Quest Clone()
    {
        Quest temp = new Quest(null, null, null);
        temp.m_Name = m_Name;
        temp.m_ToDoDescription = m_ToDoDescription;
        temp.m_DoneDescription = m_DoneDescription;
        temp.m_State = m_State;

        return temp;
    }

    /// <summary>
    /// Does a linear scan of the catalog keys using case-sensitive, ordinal string.Equals, so
    /// "killmoss" does not find "KillMoss". A null name matches no key and takes the fallback path
    /// below.
    /// </summary>
    public static Quest ReturnQuestFromString(string questName)
    {
        foreach (string q in g_MasterQuestList.Keys)
        {
            if (q.Equals(questName))
            {
                // Returns a clone because CompleteQuest sets DONE on the result and adds it to the
                // party; the catalog entry stays at NONE.
                return g_MasterQuestList[q].Clone();
            }
        }

        Log.WriteToLog("***Error: Unknown quest in ReturnQuestFromString: " + questName);
        // The fallback quest has three non-null strings, so building it triggers the constructor's
        // test-only completion for "Unknown". That hits the switch default and logs a second
        // error.
        return new Quest("Unknown", "Unknown", "Unknown");
    }

    /// <summary>
    /// Real completion with the quest sound. This is the only overload that passes bPlayMusic as
    /// true.
    /// </summary>
    public static string CompleteQuest(string questName)
    {
        string ret = CompleteQuest(questName, false, true);
        return ret;
    }

    /// <summary>
    /// The caller chooses testOnly, and no sound is played either way. The constructor and the
    /// loader call this with true to validate names.
    /// </summary>
    public static string CompleteQuest(string questName, bool testOnly)
    {
        string ret = CompleteQuest(questName, testOnly, false);
        return ret;
    }

    /// <summary>
    /// The result starts as a generic congratulation. Each case then replaces it with "=" or
    /// appends to it with "+=". For example, ("KillSlimesAtInn", false, true) plays the sound,
    /// records a DONE copy, adds 200 gold and 150 experience, and returns only "\nYour reward is
    /// ~200 gold~ and ~150 experience~ each!". By contrast, "YouReturnedThe500Gold" keeps the
    /// congratulation and adds its line after it.
    /// </summary>
    public static string CompleteQuest(string questName, bool testOnly, bool bPlayMusic)
    {
        string ret = "Congratulations!  You have accomplished a quest! ";

        // This check only writes to the log. The recording and reward steps below still run
        // whether or not the party already has the quest.
        if (PartyOfCharacters.g_CharacterParty.IsQuestAccomplished(questName, testOnly))
        {
            Log.WriteToLog("***Error: Attempting to add a quest you already have. Quest number attempting to add: " + questName);
        }

        // In test mode, playing the sound and touching m_QuestsCompleted are skipped, but the
        // switch below still runs so unknown names are reported.
        if (testOnly == false)
        {
            if (bPlayMusic)
            {
                TerraAegrus.soundController.PlaySound("SoundData\\QuestAccomplished.wav");
            }

            // A first completion adds a DONE clone under its p_Name. For catalog entries p_Name
            // equals questName, which the loader verifies. For a name missing from the catalog,
            // the clone is the "Unknown" fallback and is filed under "Unknown".
            if (!PartyOfCharacters.g_CharacterParty.m_QuestsCompleted.ContainsKey(questName))
            {
                Quest q = ReturnQuestFromString(questName);
                q.p_State = Quest.STATE.DONE;
                PartyOfCharacters.g_CharacterParty.m_QuestsCompleted.Add(q.p_Name, q);
            }
            else //mark it done
            {
                // A repeat completion updates the stored entry in place instead of adding a second
                // one.
                PartyOfCharacters.g_CharacterParty.m_QuestsCompleted[questName].p_State = Quest.STATE.DONE;
            }
        }

        // Holds the random amount for the FindGold cases, so the same number appears in the
        // message and in the party's gold.
        int tempmoney = 0;
        // Every key the loader adds needs a case here. Otherwise the validation pass at load time
        // logs it through the default branch.
        switch (questName)
        {
            // This is the only case that assigns its reward text before the testOnly check. A test
            // call for it therefore returns the reward text, while other test calls return the
            // generic congratulation.
            case "WestCabinFletcherRiddler":
                ret = "\nYour reward is ~75 gold~ and ~75 experience~ each. Congratulations!";
                if (testOnly == true)
                {
                    break;
                }
                PartyOfCharacters.g_CharacterParty.p_PartyGold += 75;
                PartyOfCharacters.g_CharacterParty.GiveExpericneToEveryone(75);
                break;

            // Spells are granted by adding their display name as a string to m_CurrentSpells.
            case "SadOldManToKillKobolds":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYour reward is ~225 gold~,~350 experience~ each and the ~Armorize Spell~! Congratulations!";
                PartyOfCharacters.g_CharacterParty.m_CurrentSpells.Add("Armorize");
                PartyOfCharacters.g_CharacterParty.p_PartyGold += 225;
                PartyOfCharacters.g_CharacterParty.GiveExpericneToEveryone(350);
                break;

            case "WhiteWallRiddler312211":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYour reward is ~75 gold~ and ~50 experience~ each!";
                PartyOfCharacters.g_CharacterParty.p_PartyGold += 75;
                PartyOfCharacters.g_CharacterParty.GiveExpericneToEveryone(50);
                break;

            case "KoboldRaidingPartyForSadOldMan":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYour reward is ~125 gold~ and ~125 experience~ each!";
                PartyOfCharacters.g_CharacterParty.p_PartyGold += 125;
                PartyOfCharacters.g_CharacterParty.GiveExpericneToEveryone(125);
                break;

            case "KillSlimesAtInn":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYour reward is ~200 gold~ and ~150 experience~ each!";
                PartyOfCharacters.g_CharacterParty.p_PartyGold += 200;
                PartyOfCharacters.g_CharacterParty.GiveExpericneToEveryone(150);
                break;

            case "BerserkersInCabin":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYour find ~125 gold~ inside the house!";
                PartyOfCharacters.g_CharacterParty.p_PartyGold += 125;
                break;

            case "CrazyOldManBySlimeInn":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYou have now learned the ~Acid Ball spell~ and ~120 experience~ each! Congratulations!";
                PartyOfCharacters.g_CharacterParty.m_CurrentSpells.Add("Acid Ball");
                PartyOfCharacters.g_CharacterParty.GiveExpericneToEveryone(120);
                break;

            case "KillDemonWithCrystalSword":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYou have killed the demon and you now have the ~Crystal Sword~!";
                ret += "\nYour reward is ~350 experience~ each!";
                PartyOfCharacters.g_CharacterParty.GiveExpericneToEveryone(350);
                break;

            case "KillCrystalGolem":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYou have slain the Crystal Golem with the Crystal Sword!";
                ret += "\nYour reward is ~250 experience~ each!";
                PartyOfCharacters.g_CharacterParty.GiveExpericneToEveryone(250);
                break;

            case "KillKoboldsWithTrunkForSextant":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nInside the trunk you find a ship's sextant. It is quite beautiful and probably worth a lot of money!";
                ret += "\nYou also get ~150 experience~ each!";
                PartyOfCharacters.g_CharacterParty.GiveExpericneToEveryone(150);
                break;

            // This case sets no message, so the caller gets the generic congratulation. The 500
            // gold is added with no text naming the amount.
            case "YouStole500Gold":
                if (testOnly == true)
                {
                    break;
                }
                PartyOfCharacters.g_CharacterParty.p_PartyGold += 500;
                break;
            // The returned text is the generic congratulation followed by the experience line.
            // Only experience is granted here; party gold is not changed in this case.
            case "YouReturnedThe500Gold":
                if (testOnly == true)
                {
                    break;
                }
                ret += "\nYou get ~150 experience~ each!";
                PartyOfCharacters.g_CharacterParty.GiveExpericneToEveryone(150);
                break;
            case "SpiritGaveYouHealSpell":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYou have now learned the ~Heal spell~ and ~150 experience~ each! Congratulations!";
                PartyOfCharacters.g_CharacterParty.GiveExpericneToEveryone(150);
                PartyOfCharacters.g_CharacterParty.m_CurrentSpells.Add("Heal");
                break;

            case "DestroyAllThreeLichItems":
                if (testOnly == true)
                {
                    break;
                }
                ret += "\nYou get ~3000 experience~ each!";
                PartyOfCharacters.g_CharacterParty.GiveExpericneToEveryone(3000);
                break;
            case "KillTheLichKing":
                if (testOnly == true)
                {
                    break;
                }
                ret += "\nYou get ~5000 experience~ each!";
                PartyOfCharacters.g_CharacterParty.GiveExpericneToEveryone(5000);
                break;
            // Both this case and StuckInGolemValley have no effect beyond the recording done
            // above. They exist so that validation does not log them as unknown.
            case "LichScepter":

                break;

            case "HorseRiddle375":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYou get ~175 experience~ each!";
                PartyOfCharacters.g_CharacterParty.GiveExpericneToEveryone(175);
                break;

            case "Ethreathi":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYou get ~175 experience~ each and a map of the realm!!!";
                PartyOfCharacters.g_CharacterParty.GiveExpericneToEveryone(175);
                break;

            // Appends its story text to the generic congratulation rather than replacing it, as
            // the later "+=" cases do.
            case "RescueSwampBoy":
                if (testOnly == true)
                {
                    break;
                }
                ret += "\nYou get ~160 experience~ each!  You untie the boy and he tells you to come see him in Haven, before running back into the swamp.  You spend the rest of the day burying the dead.";
                PartyOfCharacters.g_CharacterParty.GiveExpericneToEveryone(160);

                break;
            case "KillThievesGuardingShip":
                if (testOnly == true)
                {
                    break;
                }
                ret += "\nYou get ~280 experience~ each!";
                PartyOfCharacters.g_CharacterParty.GiveExpericneToEveryone(280);

                break;
            case "KillMoss":
                if (testOnly == true)
                {
                    break;
                }
                ret += "\nYou get ~350 experience~ each!  The leader of the thieves was an elite lich guard! You also find an iron key, engraved with ship's anchor.";
                PartyOfCharacters.g_CharacterParty.GiveExpericneToEveryone(350);
                break;

            // The amount comes from Utility.randomRange(20, 40). If it returns 31, the message
            // reads "You get ~31 gold~!" and the party gains exactly 31 gold.
            case "FindGold1":
                if (testOnly == true)
                {
                    break;
                }
                tempmoney = Utility.randomRange(20, 40);
                ret = "\nYou've found a stash of gold! You get ~" + tempmoney.ToString() + " gold~!";
                PartyOfCharacters.g_CharacterParty.p_PartyGold += tempmoney;
                break;
            case "FindGold2":
                if (testOnly == true)
                {
                    break;
                }
                tempmoney = Utility.randomRange(20, 40);
                ret = "\nYou've found a stash of gold! You get ~" + tempmoney.ToString() + " gold~!";
                PartyOfCharacters.g_CharacterParty.p_PartyGold += tempmoney;
                break;
            case "FindGold3":
                if (testOnly == true)
                {
                    break;
                }
                tempmoney = Utility.randomRange(20, 40);
                ret = "\nYou've found a stash of gold! You get ~" + tempmoney.ToString() + " gold~!";
                PartyOfCharacters.g_CharacterParty.p_PartyGold += tempmoney;
                break;
            case "FindGold4":
                if (testOnly == true)
                {
                    break;
                }
                tempmoney = Utility.randomRange(20, 40);
                ret = "\nYou've found a stash of gold! You get ~" + tempmoney.ToString() + " gold~!";
                PartyOfCharacters.g_CharacterParty.p_PartyGold += tempmoney;
                break;
            case "FindGold5":
                if (testOnly == true)
                {
                    break;
                }
                tempmoney = Utility.randomRange(20, 40);
                ret = "\nYou've found a stash of gold! You get ~" + tempmoney.ToString() + " gold~!";
                PartyOfCharacters.g_CharacterParty.p_PartyGold += tempmoney;
                break;
            case "FindGold6":
                if (testOnly == true)
                {
                    break;
                }
                tempmoney = Utility.randomRange(20, 40);
                ret = "\nYou've found a stash of gold! You get ~" + tempmoney.ToString() + " gold~!";
                PartyOfCharacters.g_CharacterParty.p_PartyGold += tempmoney;
                break;
            case "FindGold7":
                if (testOnly == true)
                {
                    break;
                }
                tempmoney = Utility.randomRange(20, 40);
                ret = "\nYou've found a stash of gold! You get ~" + tempmoney.ToString() + " gold~!";
                PartyOfCharacters.g_CharacterParty.p_PartyGold += tempmoney;
                break;

            case "FindGold8":
                if (testOnly == true)
                {
                    break;
                }
                tempmoney = Utility.randomRange(20, 40);
                ret = "\nYou've found a stash of gold! You get ~" + tempmoney.ToString() + " gold~!";
                PartyOfCharacters.g_CharacterParty.p_PartyGold += tempmoney;
                break;

            case "FindGold9":
                if (testOnly == true)
                {
                    break;
                }
                // The last gold stash draws from the larger range of 80 to 120 passed to
                // randomRange, instead of 20 to 40.
                tempmoney = Utility.randomRange(80, 120);
                ret = "\nYou've found a stash of gold! You get ~" + tempmoney.ToString() + " gold~!";
                PartyOfCharacters.g_CharacterParty.p_PartyGold += tempmoney;
                break;

            case "DestroyThiefRoadBlock":
                if (testOnly == true)
                {
                    break;
                }
                ret += "\nAgainst all odds you've defeated the thieves.  You find a mighty treasure stashed nearby!  You get ~400 gold~, but more importantly you find the ~Fire Bolt~ Spell!!!";
                PartyOfCharacters.g_CharacterParty.p_PartyGold += 400;
                PartyOfCharacters.g_CharacterParty.m_CurrentSpells.Add("Fire Bolt");
                break;

            // The turtle shell, mushroom and other found-item cases below only set a message. No
            // item or stat change is made in this method.
            case "FindTurtleShell1":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYou've found a Turtle Shield! It doesn't offer too much protection, but it's worth a bit of money.";
                break;
            case "FindTurtleShell2":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYou've found a Turtle Shield! It doesn't offer too much protection, but it's worth a bit of money.";
                break;
            case "FindTurtleShell3":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYou've found a Turtle Shield! It doesn't offer too much protection, but it's worth a bit of money.";
                break;
            case "FindTurtleShell4":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYou've found a Turtle Shield! It doesn't offer too much protection, but it's worth a bit of money.";
                break;

            case "FindMushroom1":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYou've found a Red Mushroom! It's tastes aweful, but it will refill a lot of your spent magic points.";
                break;
            case "FindMushroom2":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYou've found a Red Mushroom! It's tastes aweful, but it will refill a lot of your spent magic points.";
                break;
            case "FindMushroom3":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYou've found a Red Mushroom! It's tastes aweful, but it will refill a lot of your spent magic points.";
                break;
            case "FindMushroom4":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYou've found a Red Mushroom! It's tastes aweful, but it will refill a lot of your spent magic points.";
                break;
            case "FindMushroom5":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYou've found a Red Mushroom! It's tastes aweful, but it will refill a lot of your spent magic points.";
                break;
            case "FindMushroom6":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nCongratulations! You've found a Magic Mushroom! It's tastes absolutely horrible, but it will refill almost all of your spent magic points.";
                break;
            case "FindMushroom7":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nCongratulations! You've found a Magic Mushroom! It's tastes absolutely horrible, but it will refill almost all of your spent magic points.";
                break;
            case "FindMushroom8":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nCongratulations! You've found a Magic Mushroom! It's tastes absolutely horrible, but it will refill almost all of your spent magic points.";
                break;
            case "FindMushroom9":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nCongratulations! You've found a Magic Mushroom! It's tastes absolutely horrible, but it will refill almost all of your spent magic points.";
                break;
            case "FindMushroom10":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nCongratulations! You've found a Magic Mushroom! It's tastes absolutely horrible, but it will refill almost all of your spent magic points.";
                break;

            case "GoblinsWithCauldron":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYou kill the last of the goblin party and spend the rest of the afternoon burying the human remains... You leave the goblins to the crows.";
                break;

            case "SpikedShield":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYou've found a Spiked Shield! It's a pretty good shield, and it gives you an attack bonus too!";
                break;

            case "ObtainedElegantArmor":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYou've found magic armor! With this armor equipped, you'll have a much better chance at fighting the lich!";
                break;

            case "ObtainedRainBow":
                if (testOnly == true)
                {
                    break;
                }
                ret = "\nYou've been given a very powerful bow! Congratulations!";
                break;

            // The four outposts share one body through stacked case labels, so each one grants the
            // same 250 experience when it is completed.
            case "Outpost1":
            case "Outpost2":
            case "Outpost3":
            case "Outpost4":
                if (testOnly == true)
                {
                    break;
                }
                ret += "\nYou've delivered a devastating blow against lich. You get ~250 experience~ each!";
                PartyOfCharacters.g_CharacterParty.GiveExpericneToEveryone(250);
                break;

            case "killgoblinandsaveslaves":
                if (testOnly == true)
                {
                    break;
                }
                ret += "\nYou've freed the slaves from the tyranny of the evil goblins! They thank you and they scatter into the mountains back to their families. You get ~300 experience~ each!";
                PartyOfCharacters.g_CharacterParty.GiveExpericneToEveryone(300);
                break;

            // Needs no test-mode check because it changes nothing; it only keeps the name from
            // being reported as unknown.
            case "StuckInGolemValley":
                break;

            // Unknown names are logged both in test and in real calls. In a real call the fallback
            // "Unknown" quest has already been recorded by this point.
            default:
                Log.WriteToLog("***Error: Unknown Quest: " + questName.ToString());
                break;
        }

        return ret;
    }

    /// <summary>
    /// Clear comes first so that loading again does not make Dictionary.Add throw on keys that
    /// already exist. Entries with three descriptions check themselves during construction; the
    /// closing loop then checks all of them.
    /// </summary>
    public static void LoadIntoMemoryAllQuests()
    {
        g_MasterQuestList.Clear();

        g_MasterQuestList.Add("WestCabinFletcherRiddler", new Quest("WestCabinFletcherRiddler", "There is a cabin owned by a fletcher by White Wall Castle who has a riddle for you.", "You have solved the fletcher riddle."));
        g_MasterQuestList.Add("SadOldManToKillKobolds", new Quest("SadOldManToKillKobolds", "The old man in a cabin north of White Wall Castle is asking you to kill a kobold raiding party.", "You have killed the kobold war party for the old man."));
        g_MasterQuestList.Add("WhiteWallRiddler312211", new Quest("WhiteWallRiddler312211", "There is a riddler in White Wall Castle who has asked you to solve a riddle.", "You have solved the riddle given to you in White Wall Castle."));
        g_MasterQuestList.Add("KoboldRaidingPartyForSadOldMan", new Quest("KoboldRaidingPartyForSadOldMan", "The kobold raiding party was lead by a skeleton, created by the lich.", "The kobold raiding party was lead by a skeleton, created by the lich."));
        g_MasterQuestList.Add("KillSlimesAtInn", new Quest("KillSlimesAtInn", "The slimes in the inn are terrorizing the area.", "You have destroyed the slimes in the Inn."));
        g_MasterQuestList.Add("CrazyOldManBySlimeInn", new Quest("CrazyOldManBySlimeInn", "You've obtained the Acid Ball spell from the crazy old man by Slime Inn.", "You have obtained the Acid Ball spell."));
        g_MasterQuestList.Add("KillDemonWithCrystalSword", new Quest("KillDemonWithCrystalSword", "Kill the demon on Demon Isle to get the crystal sword.", "You've killed the demon and obtained the Crystal Sword."));
        g_MasterQuestList.Add("KillCrystalGolem", new Quest("KillCrystalGolem", "Kill the Crystal Golem in the forest west of White Wall Castle.", "You've defeated the Crystal Golem and have retrieved the lich's Crown."));
        g_MasterQuestList.Add("KillKoboldsWithTrunkForSextant", new Quest("KillKoboldsWithTrunkForSextant", "The kobolds are guarding a trunk in the woods north of Haven.", "You have defeated the kobolds and retrieved the sextant."));
        g_MasterQuestList.Add("BerserkersInCabin", new Quest("BerserkersInCabin", "Kill the berserkers in the cabin west of White Wall.", "You killed the berserkers in the cabin west of White Wall."));
        g_MasterQuestList.Add("YouStole500Gold", new Quest("YouStole500Gold", "You walked into a house and took 500 gold coins.", "You walked into a house and took 500 gold coins."));
        g_MasterQuestList.Add("YouReturnedThe500Gold", new Quest("YouReturnedThe500Gold", "You returned the 500 gold coins that you took from a house.", "You returned the 500 gold coins that you took from a house."));
        g_MasterQuestList.Add("SpiritGaveYouHealSpell", new Quest("SpiritGaveYouHealSpell", "Go find an adventurer between White Wall and Haven, towards the east.", "A spirit in the mountains gave you the heal spell."));
        g_MasterQuestList.Add("DestroyAllThreeLichItems", new Quest("DestroyAllThreeLichItems", "There is an altar on Swampus Island of immense magical powers.", "An altar deep in the swamp destroyed all three items of the lich."));
        g_MasterQuestList.Add("LichScepter", new Quest("LichScepter", "TODO", "TODO"));

        g_MasterQuestList.Add("HorseRiddle375", new Quest("HorseRiddle375", "A little girl in Haven needs help in her homework.", "You have helped a little girl on her homework in Haven."));
        g_MasterQuestList.Add("Ethreathi", new Quest("Ethreathi", "A little boy in Haven is trying to figure out his homework assignment.", "You have helped a little boy on his homework, and he has given you a map of the realm!"));
        g_MasterQuestList.Add("RescueSwampBoy", new Quest("RescueSwampBoy", "Rescue a lost boy in the swamp north east of Haven.", "You rescued a boy from some swamp monsters near Haven."));
        g_MasterQuestList.Add("KillThievesGuardingShip", new Quest("KillThievesGuardingShip", "Kill the thieves guarding a ship.", "You killed the thieves guarding the ship."));
        g_MasterQuestList.Add("KillMoss", new Quest("KillMoss", "Kill the leader of thieves, Lord Moss.", "You've killed the leader of the thieves, an elite lich guard."));
        // These entries have null descriptions, so their constructor skips the self-check. The
        // closing loop is what validates them against the switch.
        g_MasterQuestList.Add("FindGold1", new Quest("FindGold1", null, null));
        g_MasterQuestList.Add("FindGold2", new Quest("FindGold2", null, null));
        g_MasterQuestList.Add("FindGold3", new Quest("FindGold3", null, null));
        g_MasterQuestList.Add("FindGold4", new Quest("FindGold4", null, null));
        g_MasterQuestList.Add("FindGold5", new Quest("FindGold5", null, null));
        g_MasterQuestList.Add("FindGold6", new Quest("FindGold6", null, null));
        g_MasterQuestList.Add("FindGold7", new Quest("FindGold7", null, null));
        g_MasterQuestList.Add("FindGold8", new Quest("FindGold8", null, null));
        g_MasterQuestList.Add("FindGold9", new Quest("FindGold9", null, null));
        g_MasterQuestList.Add("KillTheLichKing", new Quest("KillTheLichKing", "Save this land from the evil lich king.", "Against all odds you have saved this land from the evil lich king."));
        g_MasterQuestList.Add("FindTurtleShell1", new Quest("FindTurtleShell1", null, null));
        g_MasterQuestList.Add("FindTurtleShell2", new Quest("FindTurtleShell2", null, null));
        g_MasterQuestList.Add("FindTurtleShell3", new Quest("FindTurtleShell3", null, null));
        g_MasterQuestList.Add("FindTurtleShell4", new Quest("FindTurtleShell4", null, null));
        g_MasterQuestList.Add("FindMushroom1", new Quest("FindMushroom1", null, null));
        g_MasterQuestList.Add("FindMushroom2", new Quest("FindMushroom2", null, null));
        g_MasterQuestList.Add("FindMushroom3", new Quest("FindMushroom3", null, null));
        g_MasterQuestList.Add("FindMushroom4", new Quest("FindMushroom4", null, null));
        g_MasterQuestList.Add("FindMushroom5", new Quest("FindMushroom5", null, null));
        g_MasterQuestList.Add("FindMushroom6", new Quest("FindMushroom6", null, null));
        g_MasterQuestList.Add("FindMushroom7", new Quest("FindMushroom7", null, null));
        g_MasterQuestList.Add("FindMushroom8", new Quest("FindMushroom8", null, null));
        g_MasterQuestList.Add("FindMushroom9", new Quest("FindMushroom9", null, null));
        g_MasterQuestList.Add("FindMushroom10", new Quest("FindMushroom10", null, null));

        g_MasterQuestList.Add("SpikedShield", new Quest("SpikedShield", null, null));

        g_MasterQuestList.Add("ObtainedElegantArmor", new Quest("ObtainedElegantArmor", "Find a cave south west of the lich's castle.  It should contain magic armor.", "You have found magic armor in a cave south west of the liche's castle."));
        g_MasterQuestList.Add("DestroyThiefRoadBlock", new Quest("DestroyThiefRoadBlock", "There are theives guarding a bridge.", "Theives were guarding a bridge, collecting gold to cross."));
        g_MasterQuestList.Add("ObtainedRainBow", new Quest("ObtainedRainBow", "The fairy can give you a magical bow.", "You saved a fairy from undead, and as a reward she gave you her magic bow."));

        g_MasterQuestList.Add("Outpost1", new Quest("Outpost1", "You must destroy the output with a blood red flag.", "You have destroyed the fort with the blood red flag."));
        g_MasterQuestList.Add("Outpost2", new Quest("Outpost2", "You must destroy the output with a 3 skull flag.", "You have destroyed the fort with the 3 skull flag."));
        g_MasterQuestList.Add("Outpost3", new Quest("Outpost3", "You must destroy the output with a 2 spear flag.", "You have destroyed the fort with the 2 spear flag."));
        g_MasterQuestList.Add("Outpost4", new Quest("Outpost4", "You must destroy the output with a burning fist flag.", "You have destroyed the fort with the burning fist flag."));

        g_MasterQuestList.Add("killgoblinandsaveslaves", new Quest("killgoblinandsaveslaves", "There are slaves being held by goblins somewhere in the mountains.", "You have freed the slaves from the goblins in the mountains."));

        g_MasterQuestList.Add("StuckInGolemValley", new Quest("StuckInGolemValley", null, null));

        //Compare masterlist keys to stuff I hard coded!!!
        foreach (string q in g_MasterQuestList.Keys)
        {
            // Test mode never modifies g_MasterQuestList, so the dictionary can be enumerated
            // while each key is checked against the switch.
            CompleteQuest(q, true);

            // The key must equal p_Name, because CompleteQuest files the completed copy under
            // p_Name. A mismatch would store it under a different key than later lookups by
            // questName use.
            if (!q.Equals(g_MasterQuestList[q].p_Name))
            {
                Log.WriteToLog("***Error: Quest name does not match quest key: " + q);
            }
        }
    }
}
