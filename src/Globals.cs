/*
 * Holds the game's shared static state and the routines that fill it. PopulateGlobalContainers
 * resets the party and reloads the data lists: weapons, armor, monsters, monster parties, spells,
 * companions, quests, NPCs, towns and chapters. It then calls LoadIntoMemoryTerrain, which builds
 * the tile-id-to-terrain tables and logs ids on the world and town maps that have no entry.
 * SaveGame writes the party, four members and each monster party as key=value lines and bracketed
 * section markers, each passed through Encryption.Encrypt. LoadIntoMemorySavedGame calls
 * PopulateGlobalContainers first, then overlays the lines of a file under SavedGames on those
 * fresh globals, so loading the data must come before parsing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Tao.OpenGl;
using System.IO;
using System.Windows.Forms;
using System.Reflection;

/// <summary>
/// All members shown are static, so each field is one value shared by the whole program and changed
/// in place by the loaders below.
/// </summary>
public class Globals
{
    public static bool g_FULL_SCREEN = true;

    public static bool g_WRITE_TO_LOG              = true;
    public static bool g_SHOW_DEBUG_STATS          = true;

    /// <summary>
    /// Side of one map tile and one combat cell, in pixels.
    /// </summary>
    public const int g_SizeOfSquare = 32;

    /// <summary>
    /// A path written with backslashes, with the separator of the system it runs on.
    /// </summary>
    public static string LocalPath(string path)
    {
        // Only backslashes are rewritten, so a path that already uses forward slashes passes
        // through unchanged. Example: SavedGames\slot1.sav becomes SavedGames/slot1.sav where the
        // separator is '/', and stays as it is on Windows, where the separator is already a
        // backslash. A null path throws NullReferenceException.
        return path.Replace('\\', Path.DirectorySeparatorChar);
    }

    /// <summary>
    /// Per-layer drawing switches, all on at start; as plain static fields they can be toggled at
    /// run time without reloading anything.
    /// </summary>
    public static bool g_bDrawWorldMap             = true;
    public static bool g_bDrawSidePanel            = true;
    public static bool g_bDrawCombatBackGround     = true;

    /// <summary>
    /// Readonly only fixes the list reference, and its contents can still change.
    /// LoadIntoMemorySavedGame matches party members against it by p_Name to copy sound, animation
    /// and hand hot-spot data. A member whose name has no entry here keeps what the save and its
    /// own setup gave it.
    /// </summary>
    public static readonly List<Character> g_CompanionsXML = new List<Character>();

    /// <summary>
    /// Members are numbered from 0 in the order listed and come in TO/FROM pairs, one pair per
    /// place.
    /// </summary>
    public enum DESTINATION
    {
        TODEMONISLE,
        FROMDEMONISLE,
        TODEATHRIDGEISLE,
        FROMDEATHRIDGEISLE,
        TOSWAMPISLE,
        FROMSWAMPISLE,
        TOHERMIT,
        FROMHERMIT,
    }

    public enum HOTSPOTS
    {
        MONSTERPARTY_SCOUT,
        MONSTERPARTY_NOSCOUT,
        WALL,
        NOTHING,
        TOWN,
        LEAVETOWN,
    }

    /// <summary>
    /// Both terrain tables map tile ids to these values. Members are numbered from 0 in the order
    /// listed, so inserting or reordering members changes the number of every later one wherever
    /// the value is cast to int or stored as a number.
    /// </summary>
    public enum TERRAIN
    {
        GRASS,
        DESERT,
        TREES,
        ROAD,
        TOWN,
        CABIN,
        SWAMP,
        BADGRASS,
        BADTREES,
        WALL,
        TROPIC,
        BOAT,
    }

    /// <summary>
    /// Tile-id-to-terrain lookups filled by LoadIntoMemoryTerrain. The world table takes ids 1 to
    /// 560 and the town table ids 1 to 170. Ids found on a map but missing from its table are only
    /// logged during that fill, never added.
    /// </summary>
    public static Dictionary<int, TERRAIN> g_WorldMapTerrainHash        = new Dictionary<int, TERRAIN>();
    public static Dictionary<int, TERRAIN> g_TownTerrainHash            = new Dictionary<int, TERRAIN>();
    public static Dictionary<string, List<ChapterClass>> g_All_Chapters_Hash = new Dictionary<string, List<ChapterClass>>();
    /// <summary>
    /// Passed by ref to BaseCharacter.LoadIntoMemoryAllMonstersXML, so that loader may fill this
    /// dictionary or replace it outright. Code that copied the old reference would then keep the
    /// old dictionary.
    /// </summary>
    public static Dictionary<string, BaseCharacter> g_GlobalMonsterList = new Dictionary<string, BaseCharacter>();
    /// <summary>
    /// Monster parties on the world map. SaveGame writes one [MonsterParty] block per entry.
    /// Loading matches saved blocks to entries here by m_MonsterPartyName, so this list must be
    /// loaded before a save is parsed.
    /// </summary>
    public static List<MonsterParty> g_GlobalMonsterPartyList = new List<MonsterParty>();

    /// <summary>
    /// Resets the party and screen state, then reloads all game data from its sources. Order
    /// matters at the end: LoadIntoMemoryTerrain walks Town.g_AllTowns, so
    /// Town.LoadIntoMemoryAllTowns has to run before it. Lists passed by ref may be replaced by
    /// their loaders. LoadIntoMemorySavedGame calls this first, so a load starts from freshly
    /// loaded data, not from what the previous session left behind.
    /// </summary>
    public static void PopulateGlobalContainers()
    {
        // A new party object replaces the old one. Any code that kept a reference to the previous
        // g_CharacterParty still holds the discarded party.
        PartyOfCharacters.g_CharacterParty = new PartyOfCharacters();
        // Clears the monster parties queued for drawing and then all special effects, so nothing
        // from before the reload stays on screen.
        TerraAegrus.m_MonsterPartiesToDrawOnScreenArray.Clear();

        TerraAegrus.m_Managers.m_SpecialEffectManager.ClearAllSpecialEffects();

        // Equipment and monsters are loaded before any save is parsed. Saved characters turn item
        // names back into objects through Weapon.ReturnWeaponFromString and
        // Armor.ReturnArmorFromString.
        Weapon.LoadIntoMemoryAllWeaponsXML(ref Weapon.g_GlobalWeaponList);
        Armor.LoadIntoMemoryAllArmorXML(ref Armor.g_GlobalArmorList);
        BaseCharacter.LoadIntoMemoryAllMonstersXML(ref g_GlobalMonsterList);

        MonsterParty.LoadIntoMemoryAllMonsterPartiesXML(ref g_GlobalMonsterPartyList);
        CombatObstacle.LoadIntoMemoryCombatObstacles(ref Combat.g_CombatObstacles);

        // Spells and quests are loaded here because saved QuickCast and QuestsCompleted lines are
        // turned back into objects by name through MagicSpell.ReturnMagicSpellFromString and
        // Quest.ReturnQuestFromString.
        MagicSpell.LoadIntoMemoryAllMagicSpells(ref MagicSpell.m_MagicSpellList);
        Character.LoadIntoMemoryCompanionsXML();
        Quest.LoadIntoMemoryAllQuests();
        NPC.LoadIntoMemoryAllNPCs(ref NPC.g_GlobalNPCs);

        // Towns must be in Town.g_AllTowns before LoadIntoMemoryTerrain runs, because its tile
        // check reads each town's m_CurrentTownMap.
        Town.LoadIntoMemoryAllTowns();
        ChapterClass.LoadIntoMemoryAllChapters();

        LoadIntoMemoryTerrain();

        // Forces a full garbage collection, so the objects dropped by the reloads above are
        // reclaimed now rather than at some later point.
        GC.Collect();
    }

    /// <summary>
    /// Each character goes to the font engine's ReturnCharSet and the result is thrown away, so any
    /// effect of this check, such as a log line or an exception, comes from that call. An empty
    /// string makes no calls, and a null string throws at sText.Length.
    /// </summary>
    public static void TestValidXMLString(string sText)
    {
        for (int iIndex = 0; iIndex < sText.Length; iIndex++)
        {
            char cChar = sText[iIndex];
            TerraAegrus.m_FontEngine.ReturnCharSet(cChar);
        }
    }

    /// <summary>
    /// Writes the save to SavedGames under sFileName with .sav appended, replacing any file of that
    /// name. Each line, the blank separators included, passes through Encryption.Encrypt before it
    /// is written. The lines come in this order: the [CharacterParty] header and party values, one
    /// QuestsCompleted line, sound settings, QuickCast lines, two blank lines, Spell lines, a blank
    /// line, four [Character]...[EndCharacter] blocks, then one [MonsterParty]...[EndMonsterParty]
    /// block per monster party.
    /// </summary>
    public static int SaveGame(string sFileName)
    {
        // The StreamWriter(string) constructor creates the file or truncates an existing one. The
        // SavedGames directory is not created here, so if it is missing the constructor throws
        // DirectoryNotFoundException.
        StreamWriter savedCharacterFile = new StreamWriter(LocalPath("SavedGames\\" + sFileName + ".sav"));
        savedCharacterFile.WriteLine(Encryption.Encrypt("[CharacterParty]"));
        // The state is stored by name, and loading parses it back with Enum.Parse. Renaming a
        // TerraAegrus.STATE member makes files that hold the old name fail to load.
        savedCharacterFile.WriteLine(Encryption.Encrypt("CurrentState=" + TerraAegrus.CURRENT_STATE.ToString()));
        savedCharacterFile.WriteLine(Encryption.Encrypt("PartyGold=" + PartyOfCharacters.g_CharacterParty.p_PartyGold.ToString()));
        savedCharacterFile.WriteLine(Encryption.Encrypt("PartyPosX=" + PartyOfCharacters.g_CharacterParty.m_PartyPosition.X.ToString()));
        savedCharacterFile.WriteLine(Encryption.Encrypt("PartyPosY=" + PartyOfCharacters.g_CharacterParty.m_PartyPosition.Y.ToString()));
        savedCharacterFile.WriteLine(Encryption.Encrypt("PartyPosX_Town=" + PartyOfCharacters.g_CharacterParty.m_PartyTownPosition.X.ToString()));
        savedCharacterFile.WriteLine(Encryption.Encrypt("PartyPosY_Town=" + PartyOfCharacters.g_CharacterParty.m_PartyTownPosition.Y.ToString()));
        // Flags are written as True or False by bool.ToString and read back by bool.Parse, which
        // ignores letter case.
        savedCharacterFile.WriteLine(Encryption.Encrypt("GaveFirstTimeDialog=" + PartyOfCharacters.g_CharacterParty.m_bGaveFirstTimeDialog.ToString()));
        savedCharacterFile.WriteLine(Encryption.Encrypt("GaveFirstBridgeDialog=" + PartyOfCharacters.g_CharacterParty.m_bGaveFirstBridgeDialog.ToString()));
        savedCharacterFile.WriteLine(Encryption.Encrypt("GaveFirstTimeMonsterPartyDialog=" + PartyOfCharacters.g_CharacterParty.m_bGaveFirstMonsterPartyDialog.ToString()));
        savedCharacterFile.WriteLine(Encryption.Encrypt("NumOfFreeResurrect=" + PartyOfCharacters.g_CharacterParty.p_iNumOfFreeResurrect.ToString()));
        savedCharacterFile.WriteLine(Encryption.Encrypt("GaveFirstTimeCombatDialog=" + PartyOfCharacters.g_CharacterParty.m_bGaveFirstCombatDialog.ToString()));

        // Far-sight steps are read through GetNumberOfFarSightSteps here and restored through
        // SetNumberOfFarSightSteps on load, not through a field.
        savedCharacterFile.WriteLine(Encryption.Encrypt("FarSightSteps=" + PartyOfCharacters.g_CharacterParty.GetNumberOfFarSightSteps().ToString()));
        // Each boat's location is written as separate X and Y lines, picked by the ORIGINOFBOAT
        // value cast to an index. The loader rebuilds each Point from its two lines.
        savedCharacterFile.WriteLine(Encryption.Encrypt("Boat1X=" + PartyOfCharacters.g_CharacterParty.BoatLocations[(int)PartyOfCharacters.ORIGINOFBOAT.BOAT1].m_BoatLocation.X.ToString()));
        savedCharacterFile.WriteLine(Encryption.Encrypt("Boat1Y=" + PartyOfCharacters.g_CharacterParty.BoatLocations[(int)PartyOfCharacters.ORIGINOFBOAT.BOAT1].m_BoatLocation.Y.ToString()));
        savedCharacterFile.WriteLine(Encryption.Encrypt("Boat2X=" + PartyOfCharacters.g_CharacterParty.BoatLocations[(int)PartyOfCharacters.ORIGINOFBOAT.BOAT2].m_BoatLocation.X.ToString()));
        savedCharacterFile.WriteLine(Encryption.Encrypt("Boat2Y=" + PartyOfCharacters.g_CharacterParty.BoatLocations[(int)PartyOfCharacters.ORIGINOFBOAT.BOAT2].m_BoatLocation.Y.ToString()));

        // All completed quests share one line as Name:State pairs separated by commas. Example:
        // quests A and B in states S and T build QuestsCompleted=A:S,B:T, and the trailing comma
        // is cut below. With no quests the line stays QuestsCompleted=.
        string sQuestsCompletedLine = "QuestsCompleted=";
        foreach (string sKey in PartyOfCharacters.g_CharacterParty.m_QuestsCompleted.Keys)
        {
            // A quest in state NONE is logged but still written, so the save keeps it with that
            // state.
            if (PartyOfCharacters.g_CharacterParty.m_QuestsCompleted[sKey].p_State == Quest.STATE.NONE)
            {                
                Log.WriteToLog("***Error: Saving a quest whos state is None!");
            }

            // Quest names must not contain a comma, and no colon may come before the state. The
            // loader splits pairs at ',' and each pair at its first ':'.
            sQuestsCompletedLine += PartyOfCharacters.g_CharacterParty.m_QuestsCompleted[sKey].p_Name +
                ":" + PartyOfCharacters.g_CharacterParty.m_QuestsCompleted[sKey].p_State.ToString() + ",";
        }

        // Drops only a trailing comma. With no quests the last character is '=', so nothing is
        // cut. The line is never empty here because it always starts with the key.
        if (sQuestsCompletedLine.Substring(sQuestsCompletedLine.Length - 1).Equals(","))
        {
            sQuestsCompletedLine = sQuestsCompletedLine.Substring(0, sQuestsCompletedLine.Length - 1);
        }
        savedCharacterFile.WriteLine(Encryption.Encrypt(sQuestsCompletedLine));

        // Sound settings are program-wide statics, not party data, but they travel with the save
        // and are restored on load. Music volume is set there through SetMusicVolume.
        savedCharacterFile.WriteLine(Encryption.Encrypt("PlaySnds=" + SoundController.g_bPlaySound.ToString()));
        savedCharacterFile.WriteLine(Encryption.Encrypt("SndEfxVol=" + SoundController.g_volSndEfx.ToString()));
        savedCharacterFile.WriteLine(Encryption.Encrypt("PlayMusic=" + SoundController.g_bPlayMusic.ToString()));
        savedCharacterFile.WriteLine(Encryption.Encrypt("MusicVol=" + TerraAegrus.soundController.GetMusicVolume().ToString()));

        // One line per queued spell, in queue order, storing only the spell name. Load appends
        // them in file order, so the order of the queue is kept.
        foreach (MagicSpell spell in PartyOfCharacters.g_CharacterParty.m_CombatQuickCastQueue)
        {
            savedCharacterFile.WriteLine(Encryption.Encrypt("QuickCast=" + spell.p_Name));
        }

        // Two blank separator lines, also passed through Encrypt. The loader skips empty lines, so
        // they carry no data.
        savedCharacterFile.WriteLine(Encryption.Encrypt(""));
        savedCharacterFile.WriteLine(Encryption.Encrypt(""));

        // m_CurrentSpells holds strings, which are written verbatim, one Spell line each, and
        // added back one per line on load.
        foreach (string sSpell in PartyOfCharacters.g_CharacterParty.m_CurrentSpells)
        {
            savedCharacterFile.WriteLine(Encryption.Encrypt("Spell=" + sSpell));
        }
        savedCharacterFile.WriteLine(Encryption.Encrypt(""));

        // Exactly four members are written, PartyMembers[0] to [3], so PartyMembers must have at
        // least four entries. Members beyond the fourth are not saved.
        for (int iIndex = 0; iIndex < 4; iIndex++)
        {
            savedCharacterFile.WriteLine(Encryption.Encrypt("[Character]"));

            // Current hit and magic points are saved as they are. On load they are put back only
            // after the character's modifiers are recalculated.
            savedCharacterFile.WriteLine(Encryption.Encrypt("IsMainCharacter=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].p_IsMainCharacter.ToString()));
            savedCharacterFile.WriteLine(Encryption.Encrypt("Name=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].p_Name));
            savedCharacterFile.WriteLine(Encryption.Encrypt("ID=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].p_Identifier.ToString()));
            savedCharacterFile.WriteLine(Encryption.Encrypt("Strength=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].p_Strength.ToString()));
            savedCharacterFile.WriteLine(Encryption.Encrypt("Dexterity=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].p_Dexterity.ToString()));
            savedCharacterFile.WriteLine(Encryption.Encrypt("Intelligence=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].p_Intelligence.ToString()));
            savedCharacterFile.WriteLine(Encryption.Encrypt("Endurance=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].p_Endurance.ToString()));
            savedCharacterFile.WriteLine(Encryption.Encrypt("HitPoints=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].p_CurrentHitPoints.ToString()));
            savedCharacterFile.WriteLine(Encryption.Encrypt("MagicPoints=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].p_CurrentMagicPoints.ToString()));
            savedCharacterFile.WriteLine(Encryption.Encrypt("Experience=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].p_Experience.ToString()));
            savedCharacterFile.WriteLine(Encryption.Encrypt("LevelUpPoints=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].p_LevelUpPoints.ToString()));
            // Portrait and death-portrait coordinates are saved. On load the portrait point is
            // passed to SetSexAnimeAndSndBasedOnPortrait instead of those values being stored.
            savedCharacterFile.WriteLine(Encryption.Encrypt("xPort=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].p_CharacterPortraitLocationX.ToString()));
            savedCharacterFile.WriteLine(Encryption.Encrypt("yPort=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].p_CharacterPortraitLocationY.ToString()));
            savedCharacterFile.WriteLine(Encryption.Encrypt("IsDead=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].p_IsDead.ToString()));
            savedCharacterFile.WriteLine(Encryption.Encrypt("DeadPortX=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].p_DeathPortrait.X.ToString()));
            savedCharacterFile.WriteLine(Encryption.Encrypt("DeadPortY=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].p_DeathPortrait.Y.ToString()));

            // Equipped items are saved by name only, so all four slots must hold an object here,
            // or the property access throws. Load turns each name back into an object with
            // Weapon.ReturnWeaponFromString or Armor.ReturnArmorFromString.
            savedCharacterFile.WriteLine(Encryption.Encrypt("ActiveWeapon=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].m_ActiveWeapon.p_WeaponName.ToString()));
            savedCharacterFile.WriteLine(Encryption.Encrypt("ActiveArmor=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].m_ActiveArmor.p_ArmorName.ToString()));
            savedCharacterFile.WriteLine(Encryption.Encrypt("ActiveShield=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].m_ActiveShield.p_ArmorName.ToString()));
            savedCharacterFile.WriteLine(Encryption.Encrypt("ActiveHelmet=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].m_ActiveHelmet.p_ArmorName.ToString()));

            savedCharacterFile.WriteLine(Encryption.Encrypt("AnimationType=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].p_AnimationType.ToString()));

            // Inventory follows as one Weapon or Armor line per item, by name. Two copies of an
            // item give two lines and come back as two separate entries.
            for (int t = 0; t < PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].m_CurrentInventory.m_MainWeaponInventory.Count; t++)
            {
                savedCharacterFile.WriteLine(Encryption.Encrypt("Weapon=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].m_CurrentInventory.m_MainWeaponInventory[t].p_WeaponName));
            }

            for (int t = 0; t < PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].m_CurrentInventory.m_MainArmorInventory.Count; t++)
            {
                savedCharacterFile.WriteLine(Encryption.Encrypt("Armor=" + PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex].m_CurrentInventory.m_MainArmorInventory[t].p_ArmorName));
            }

            // This end marker stops the loader's inner character loop. Without it the loader keeps
            // reading the following lines as attributes of this character.
            savedCharacterFile.WriteLine(Encryption.Encrypt("[EndCharacter]"));
            savedCharacterFile.WriteLine(Encryption.Encrypt(""));
        }


        // Each monster party is saved, dead ones included, with its name, position and dead flag.
        // All its other data comes from the data files when a save is loaded.
        foreach (MonsterParty monsterParty in g_GlobalMonsterPartyList)
        {
            savedCharacterFile.WriteLine(Encryption.Encrypt(""));
            savedCharacterFile.WriteLine(Encryption.Encrypt("[MonsterParty]"));


            // The name is the key the loader matches on to find the party in the freshly loaded
            // list.
            savedCharacterFile.WriteLine(Encryption.Encrypt("Name=" + monsterParty.m_MonsterPartyName));
            savedCharacterFile.WriteLine(Encryption.Encrypt("PosX=" + monsterParty.m_MonsterPartyPos.X.ToString()));
            savedCharacterFile.WriteLine(Encryption.Encrypt("PosY=" + monsterParty.m_MonsterPartyPos.Y.ToString()));
            savedCharacterFile.WriteLine(Encryption.Encrypt("IsDead=" + monsterParty.m_IsMonsterPartyDead.ToString()));

            savedCharacterFile.WriteLine(Encryption.Encrypt("[EndMonsterParty]"));
        }
        // Closing flushes the buffered lines to disk.
        savedCharacterFile.Close();

        // Returns 0 whenever the method returns normally. Failures show up as exceptions, not as a
        // return code.
        return (0);
    }

    /// <summary>
    /// Reloads all globals from the data files, then applies the named save on top. Returns false
    /// if no [CharacterParty] line was read. By that point the data has already been reloaded and
    /// every line read has been applied, so false does not bring back the previous session. On
    /// true, the world region, map objects, buttons and the town entrance or music are set up from
    /// the loaded position. A malformed number, boolean or enum name throws from its Parse call,
    /// and nothing here catches it.
    /// </summary>
    public static bool LoadIntoMemorySavedGame(string savedGame)
    {
        Log.WriteToLog("Loading game: " + savedGame);

        // Must run before parsing. Monster-party blocks update the list it loads. Items, spells
        // and quests are looked up by name in the data it loads. It also creates the party object
        // that the values below are written into.
        PopulateGlobalContainers();

        bool bLoadedCharacter = false;
        // The name is used as given under SavedGames, with no extension added. The file is read
        // whole and closed at once, so a failed or broken load leaves it free to be saved over.
        StreamReader srSavedCharacter = new StreamReader(new MemoryStream(File.ReadAllBytes(LocalPath("SavedGames\\" + savedGame))));
        string line;
        int iCharacterIndex     = -1;
        // The PartyMembers slot that the next [Character] block fills. It starts at 0 and rises
        // once per block.
        int iIndex              = 0;
        // Reads line by line to the end of the file. The character and monster-party cases read
        // more lines from this same reader, so the outer loop resumes after their end markers.
        while ((line = srSavedCharacter.ReadLine()) != null)
        {
            // Empty lines carry no data and are skipped.
            if (string.IsNullOrEmpty(line))
            {
                continue;
            }

            // The party header resets the global party to its defaults and marks the load as
            // valid. Only this line sets bLoadedCharacter, so a file without it returns false at
            // the end.
            if (line.Equals("[CharacterParty]"))
            {
                PartyOfCharacters pot = new PartyOfCharacters();

                PartyOfCharacters.g_CharacterParty.ResetDefaultValues();

                iCharacterIndex++;
                bLoadedCharacter = true;
                continue;
            }

            int iEqualPos = 0;
            string sAttrId = "";
            string sAttrData = "";

            // Splits at the first '=', so a value may itself contain '='. Example: PartyGold=250
            // gives iEqualPos 9 and length 13, so the value is the 13 - 1 - 9 = 3 characters from
            // index 10, which is 250. A line without '=' becomes a key with an empty value. That
            // is how the [Character] and [MonsterParty] markers reach the switch.
            iEqualPos = line.IndexOf('=');
            if (iEqualPos != -1)
            {
                sAttrId = line.Substring(0, iEqualPos);
                sAttrData = line.Substring(iEqualPos + 1, line.Length - 1 - iEqualPos);
            }
            else
            {
                sAttrId = line;
            }

            // Declared before the switch because all its cases share one scope; each case assigns
            // before it reads.
            Quest quest;
            string[] sEachQuest;
            Character c;
            Point pTSLoc;
            switch (sAttrId)
            {
                // Each Spell line appends one name exactly as written.
                case "Spell":
                    {
                        PartyOfCharacters.g_CharacterParty.m_CurrentSpells.Add(sAttrData);
                        break;
                    }
                case "PartyGold":
                    {
                        // int.Parse throws FormatException for text that is not a number and
                        // OverflowException for a value outside int. Either one ends the load.
                        PartyOfCharacters.g_CharacterParty.p_PartyGold = int.Parse(sAttrData);
                        break;
                    }
                case "CurrentState":
                    {
                        // Enum.Parse with ignoreCase true accepts the name in any letter case and
                        // throws ArgumentException for an unknown name. The state set here
                        // decides, after the loop, whether the town entrance is rebuilt or world
                        // music starts.
                        TerraAegrus.CURRENT_STATE = (TerraAegrus.STATE)Enum.Parse(typeof(TerraAegrus.STATE), sAttrData, true);
                        break;
                    }
                case "PartyPosX":
                    {
                        // Position is set one coordinate per line. If a line is missing, that
                        // coordinate keeps whatever the reset party held.
                        PartyOfCharacters.g_CharacterParty.m_PartyPosition.X = int.Parse(sAttrData);
                        break;
                    }
                case "PartyPosY":
                    {
                        PartyOfCharacters.g_CharacterParty.m_PartyPosition.Y = int.Parse(sAttrData);
                        break;
                    }
                case "PartyPosX_Town":
                    {
                        PartyOfCharacters.g_CharacterParty.m_PartyTownPosition.X = int.Parse(sAttrData);
                        break;
                    }
                case "PartyPosY_Town":
                    {
                        PartyOfCharacters.g_CharacterParty.m_PartyTownPosition.Y = int.Parse(sAttrData);
                        break;
                    }
                case "PlaySnds":
                    {
                        // Sound settings go straight into static fields, so they apply to the
                        // whole program, not just to this party.
                        SoundController.g_bPlaySound = bool.Parse(sAttrData);
                        break;
                    }
                case "PlayMusic":
                    {
                        SoundController.g_bPlayMusic = bool.Parse(sAttrData);
                        break;
                    }
                case "SndEfxVol":
                    {
                        SoundController.g_volSndEfx = float.Parse(sAttrData);
                        break;
                    }
                case "MusicVol":
                    {
                        // Music volume goes through SetMusicVolume with two flag arguments instead
                        // of a field; what those flags select is decided inside that method.
                        TerraAegrus.soundController.SetMusicVolume(float.Parse(sAttrData), false, true);
                        break;
                    }
                // SaveGame writes none of these keys. Lines that carry them are recognized and
                // their values dropped.
                case "GaveMPWarning":
                    {
                        break;
                    }
                case "GaveEnterTownFirstTime":
                    {
                        break;
                    }
                case "GaveFirstTimeCombatDialog":
                    {
                        PartyOfCharacters.g_CharacterParty.m_bGaveFirstCombatDialog = bool.Parse(sAttrData);
                        break;
                    }
                case "GaveFirstBridgeDialog":
                    {
                        PartyOfCharacters.g_CharacterParty.m_bGaveFirstBridgeDialog = bool.Parse(sAttrData);
                        break;
                    }
                case "GaveFirstTimeDialog":
                    {
                        PartyOfCharacters.g_CharacterParty.m_bGaveFirstTimeDialog = bool.Parse(sAttrData);
                        break;
                    }
                case "GaveFirstTimeMonsterPartyDialog":
                    {
                        PartyOfCharacters.g_CharacterParty.m_bGaveFirstMonsterPartyDialog = bool.Parse(sAttrData);
                        break;
                    }
                case "NumOfFreeResurrect":
                    {
                        PartyOfCharacters.g_CharacterParty.p_iNumOfFreeResurrect = int.Parse(sAttrData);
                        break;
                    }
                case "GaveFirstHelixWarning":
                    {
                        break;
                    }
                case "FarSightSteps":
                    {
                        // Goes through the setter, matching the getter that SaveGame uses.
                        PartyOfCharacters.g_CharacterParty.SetNumberOfFarSightSteps(int.Parse(sAttrData));
                        break;
                    }
                case "Boat1X":
                    {
                        // Point is a value type, so the location is copied out, one coordinate is
                        // changed, and the whole Point is stored back. X and Y come on separate
                        // lines, and each case keeps the other coordinate unchanged. The next
                        // three cases repeat this for the other coordinate and for the second
                        // boat.
                        pTSLoc = PartyOfCharacters.g_CharacterParty.BoatLocations[(int)PartyOfCharacters.ORIGINOFBOAT.BOAT1].m_BoatLocation;
                        pTSLoc.X = int.Parse(sAttrData);
                        PartyOfCharacters.g_CharacterParty.BoatLocations[(int)PartyOfCharacters.ORIGINOFBOAT.BOAT1].m_BoatLocation = pTSLoc;
                        break;
                    }
                case "Boat1Y":
                    {
                        pTSLoc = PartyOfCharacters.g_CharacterParty.BoatLocations[(int)PartyOfCharacters.ORIGINOFBOAT.BOAT1].m_BoatLocation;
                        pTSLoc.Y = int.Parse(sAttrData);
                        PartyOfCharacters.g_CharacterParty.BoatLocations[(int)PartyOfCharacters.ORIGINOFBOAT.BOAT1].m_BoatLocation = pTSLoc;
                        break;
                    }
                case "Boat2X":
                    {
                        pTSLoc = PartyOfCharacters.g_CharacterParty.BoatLocations[(int)PartyOfCharacters.ORIGINOFBOAT.BOAT2].m_BoatLocation;
                        pTSLoc.X = int.Parse(sAttrData);
                        PartyOfCharacters.g_CharacterParty.BoatLocations[(int)PartyOfCharacters.ORIGINOFBOAT.BOAT2].m_BoatLocation = pTSLoc;
                        break;
                    }
                case "Boat2Y":
                    {
                        pTSLoc = PartyOfCharacters.g_CharacterParty.BoatLocations[(int)PartyOfCharacters.ORIGINOFBOAT.BOAT2].m_BoatLocation;
                        pTSLoc.Y = int.Parse(sAttrData);
                        PartyOfCharacters.g_CharacterParty.BoatLocations[(int)PartyOfCharacters.ORIGINOFBOAT.BOAT2].m_BoatLocation = pTSLoc;
                        break;
                    }
                case "GaveFirstLevelUpDialog":
                    {
                        break;
                    }
                case "StepsInWanderingDesert":
                    {
                        break;
                    }
                // Rebuilds the completed quests from the single comma list. Example: A:S,B:T
                // splits into A:S and B:T. For A:S, IndexOf(':') is 1, so the name is A and the
                // state is S. An empty value, as written when no quests are done, splits into one
                // empty string and adds nothing.
                case "QuestsCompleted":
                    {
                        char[] cPipe3 = ",".ToCharArray();
                        sEachQuest = sAttrData.Split(cPipe3);

                        foreach (string questAndState in sEachQuest)
                        {
                            // Skips empty pieces, such as the one that comes from an empty value.
                            if (questAndState != "")
                            {
                                // A piece with no ':' gives -1 here, and Substring(0, -1) then
                                // throws, which ends the load.
                                int iStateIndex = questAndState.IndexOf(':');
                                string sQuestName = questAndState.Substring(0, iStateIndex);
                                string sQuestState = questAndState.Substring(iStateIndex + 1);

                                // The quest object comes from Quest.ReturnQuestFromString and is
                                // stored under its own p_Name, not under the text read.
                                // Dictionary.Add throws if the same name is added twice.
                                quest = Quest.ReturnQuestFromString(sQuestName);
                                quest.p_State = (Quest.STATE)Enum.Parse(typeof(Quest.STATE), sQuestState, true);                                
                                PartyOfCharacters.g_CharacterParty.m_QuestsCompleted.Add(quest.p_Name, quest);
                            }
                        }
                        break;
                    }
                case "QuickCast":
                    {
                        // Each QuickCast name is turned back into a spell object and appended, so
                        // the queue keeps the order of the file.
                        PartyOfCharacters.g_CharacterParty.m_CombatQuickCastQueue.Add(MagicSpell.ReturnMagicSpellFromString(sAttrData));
                        break;
                    }
                // Reads one character block with its own loop on the same reader. It consumes
                // lines up to [EndCharacter] or the end of the file, then stores the character in
                // PartyMembers[iIndex]. Stats are set directly, while equipment and inventory are
                // looked up by name.
                case "[Character]":
                    {
                        c                        = new Character();
                        // Kept false while the character is filled in. The loop after parsing
                        // turns it back on for each party member.
                        c.p_DoPlayLevelUpSound = false;
                        string cLine            = "";
                        int cEqualPos           = 0;
                        string cAtrrId          = "";
                        string cAttrData        = "";

                        // Hit and magic points are held here instead of being set at once. They
                        // are applied only after UpdateAllModifiersAndUpperTraits, so the saved
                        // values are the ones left in place whatever that call does.
                        int cLine_CurrentHitPoints = 0;
                        int cLine_CurrentMagicPoints = 0;
                        while ((cLine = srSavedCharacter.ReadLine()) != null)
                        {
                            // A repeated [Character] marker is skipped the same way as an empty
                            // line.
                            if (string.IsNullOrEmpty(cLine) || cLine.Equals("[Character]"))
                            {
                                continue;
                            }

                            // The end marker leaves the inner loop. If the file ends first, the
                            // character read so far is still stored.
                            if (cLine.Equals("[EndCharacter]"))
                            {
                                break;
                            }

                            cEqualPos = 0;
                            cAtrrId = "";
                            cAttrData = "";
                            // For a line without '=', IndexOf returns -1 and Substring(0, -1)
                            // throws. The empty catch swallows that, cAtrrId stays empty, and the
                            // empty case below ignores the line. Parse errors inside the switch
                            // are outside this try and still escape.
                            try
                            {
                                cEqualPos = cLine.IndexOf('=');
                                cAtrrId = cLine.Substring(0, cEqualPos);
                                cAttrData = cLine.Substring(cEqualPos + 1, cLine.Length - 1 - cEqualPos);
                            }
                            catch
                            {
                            }

                            switch (cAtrrId)
                            {
                                case "Name":
                                    {
                                        c.p_Name = cAttrData;
                                        break;
                                    }
                                case "IsMainCharacter":
                                    {
                                        c.p_IsMainCharacter = bool.Parse(cAttrData);
                                        break;
                                    }
                                case "Strength":
                                    {
                                        c.p_Strength = int.Parse(cAttrData);
                                        break;
                                    }
                                case "Dexterity":
                                    {
                                        c.p_Dexterity = int.Parse(cAttrData);
                                        break;
                                    }
                                case "Intelligence":
                                    {
                                        c.p_Intelligence = int.Parse(cAttrData);
                                        break;
                                    }
                                case "Endurance":
                                    {
                                        c.p_Endurance = int.Parse(cAttrData);
                                        break;
                                    }
                                case "HitPoints":
                                    {
                                        cLine_CurrentHitPoints = int.Parse(cAttrData);
                                        break;
                                    }
                                case "MagicPoints":
                                    {
                                        cLine_CurrentMagicPoints = int.Parse(cAttrData);
                                        break;
                                    }
                                case "Experience":
                                    {
                                        c.p_Experience = int.Parse(cAttrData);
                                        break;
                                    }
                                case "LevelUpPoints":
                                    {
                                        c.p_LevelUpPoints = int.Parse(cAttrData);
                                        break;
                                    }
                                case "xPort":
                                    {
                                        c.p_CharacterPortraitLocationX = int.Parse(cAttrData);
                                        break;
                                    }
                                case "yPort":
                                    {
                                        c.p_CharacterPortraitLocationY = int.Parse(cAttrData);
                                        break;
                                    }
                                case "IsDead":
                                    {
                                        c.p_IsDead = bool.Parse(cAttrData);
                                        break;
                                    }
                                case "DeadPortX":
                                    {
                                        c.p_DeathPortraitX = int.Parse(cAttrData);
                                        break;
                                    }
                                case "DeadPortY":
                                    {
                                        c.p_DeathPortraitY = int.Parse(cAttrData);
                                        break;
                                    }
                                case "ID":
                                    {
                                        c.p_Identifier = int.Parse(cAttrData);
                                        break;
                                    }
                                case "AnimationType":
                                    {
                                        c.p_AnimationType = int.Parse(cAttrData);
                                        break;
                                    }
                                // The weapon is looked up by name and equipped through
                                // EquipWeaponFromLoadGame.
                                case "ActiveWeapon":
                                    {
                                        Weapon weapon = Weapon.ReturnWeaponFromString(cAttrData);
                                        c.EquipWeaponFromLoadGame(weapon);
                                        break;
                                    }
                                // All three slot keys take the same path. Only the Armor found by
                                // name is passed to EquipActiveArmorFromLoadGame; which key it
                                // came from is not passed on.
                                case "ActiveArmor":
                                case "ActiveHelmet":
                                case "ActiveShield":
                                    {
                                        Armor activeArmor = Armor.ReturnArmorFromString(cAttrData);
                                        c.EquipActiveArmorFromLoadGame(activeArmor);
                                        break;
                                    }
                                // Inventory items are appended in file order, one per line, and
                                // duplicates stay separate entries.
                                case "Weapon":
                                    {
                                        c.m_CurrentInventory.m_MainWeaponInventory.Add(Weapon.ReturnWeaponFromString(cAttrData));
                                        break;
                                    }
                                case "Armor":
                                    {
                                        c.m_CurrentInventory.m_MainArmorInventory.Add(Armor.ReturnArmorFromString(cAttrData));
                                        break;
                                    }
                                // Reached by lines without '=' (see the try above) and by a line
                                // that starts with '=', since Substring(0, 0) is empty. Both kinds
                                // are ignored.
                                case "":                                    
                                    {
                                        break;
                                    }
                                // Unknown character keys are logged and otherwise ignored. A key
                                // added to SaveGame therefore needs a case here, or it is dropped
                                // on load.
                                default:
                                    {
                                        Log.WriteToLog("***Unknown Attribute: " + cAtrrId);
                                        break;
                                    }
                            }
                        }

                        // Runs once every attribute has been read, so the recalculation sees the
                        // final stats and equipment. After it come the held current points, the
                        // non-monster mark and the portrait-based setup.
                        c.UpdateAllModifiersAndUpperTraits();
                        c.p_CurrentHitPoints = cLine_CurrentHitPoints;
                        c.p_CurrentMagicPoints = cLine_CurrentMagicPoints;
                        c.p_IsMonster = false;
                        c.SetSexAnimeAndSndBasedOnPortrait(new Point(c.p_CharacterPortraitLocationX, c.p_CharacterPortraitLocationY));

                        // Blocks fill slots in file order: the first goes to PartyMembers[0], the
                        // second to [1], and so on.
                        PartyOfCharacters.g_CharacterParty.PartyMembers[iIndex] = c;
                        iIndex++;
                        break;
                    }
                // Parses one monster-party block into a temporary object. It then copies only the
                // position and dead flag onto the party of the same name in
                // g_GlobalMonsterPartyList. That party keeps all its other data from the data
                // files.
                case "[MonsterParty]":
                    {
                        MonsterParty monsterParty = new MonsterParty();
                        string mLine = "";

                        int mEqualPos = 0;
                        string mAtrrId = "";
                        string mAttrData = "";

                        // Reads up to [EndMonsterParty] or the end of the file. A repeated
                        // [MonsterParty] marker or an empty line is skipped.
                        while ((mLine = srSavedCharacter.ReadLine()) != null)
                        {
                            if (string.IsNullOrEmpty(mLine) || mLine.Equals("[MonsterParty]"))
                            {
                                continue;
                            }

                            if (mLine.Equals("[EndMonsterParty]"))
                            {
                                break;
                            }

                            mEqualPos = 0;
                            mAtrrId = "";
                            mAttrData = "";

                            // Same split as the outer loop: the first '=' divides key and value,
                            // and a line without one becomes a key with an empty value.
                            mEqualPos = mLine.IndexOf('=');
                            if (mEqualPos != -1)
                            {
                                mAtrrId = mLine.Substring(0, mEqualPos);
                                mAttrData = mLine.Substring(mEqualPos + 1, mLine.Length - 1 - mEqualPos);
                            }
                            else
                            {
                                mAtrrId = mLine;
                            }

                            switch (mAtrrId)
                            {
                                case "Name":
                                    {
                                        monsterParty.m_MonsterPartyName = mAttrData;
                                        break;
                                    }
                                case "PosX":
                                    {
                                        monsterParty.m_MonsterPartyPos.X = int.Parse(mAttrData);
                                        break;
                                    }
                                case "PosY":
                                    {
                                        monsterParty.m_MonsterPartyPos.Y = int.Parse(mAttrData);
                                        break;
                                    }
                                case "IsDead":
                                    {
                                        monsterParty.m_IsMonsterPartyDead = bool.Parse(mAttrData);
                                        break;
                                    }
                                // Unknown keys in a monster-party block, bare lines without '='
                                // among them, are logged and skipped.
                                default:
                                    {
                                        Log.WriteToLog("***Error: Unknown attr3: " + mAtrrId);
                                        break;
                                    }
                            }
                        }

                        // The name match is exact and case-sensitive. The loop does not stop at
                        // the first match, so each party with that name gets the saved position
                        // and flag.
                        bool bFound = false;
                        foreach (MonsterParty mp in g_GlobalMonsterPartyList)
                        {
                            if (monsterParty.m_MonsterPartyName.Equals(mp.m_MonsterPartyName))
                            {
                                bFound = true;
                                mp.m_MonsterPartyPos          = monsterParty.m_MonsterPartyPos;
                                mp.m_IsMonsterPartyDead       = monsterParty.m_IsMonsterPartyDead;
                            }
                        }

                        // A saved party with no match is only logged, and the load goes on.
                        if (!bFound)
                        {
                            Log.WriteToLog("Cannot find SavedGame MonsterParty: " + monsterParty.m_MonsterPartyName);
                        }
                        break;
                    }
                // Each comma piece is parsed and checked. Values above 500 are logged, and nothing
                // from this line is stored. A piece that is not a number throws from int.Parse.
                case "CabinsAndHotSpotsCompleted":
                    {
                        char[] cPipe3 = ",".ToCharArray();
                        string[] sEachChapter = sAttrData.Split(cPipe3);

                        foreach (string cabinOrHotSpotIndex in sEachChapter)
                        {
                            if (!string.IsNullOrEmpty(cabinOrHotSpotIndex))
                            {
                                if (int.Parse(cabinOrHotSpotIndex) > 500)
                                {
                                    Log.WriteToLog("***Error:  Unknown CabinAndHotSpot.  Not Saving!");
                                }
                            }
                        }
                        break;
                    }
                // Any other top-level key is ignored without a log entry, unlike unknown keys in
                // the character and monster-party sections.
                default:
                    {
                        break;
                    }
            }
        }

        // Combat positions are not in the file. Each slot gets its fixed position from Character
        // by slot index, which needs at least four party members.
        PartyOfCharacters.g_CharacterParty.PartyMembers[0].p_FightingPosition = Character.Player0CombatPos;
        PartyOfCharacters.g_CharacterParty.PartyMembers[1].p_FightingPosition = Character.Player1CombatPos;
        PartyOfCharacters.g_CharacterParty.PartyMembers[2].p_FightingPosition = Character.Player2CombatPos;
        PartyOfCharacters.g_CharacterParty.PartyMembers[3].p_FightingPosition = Character.Player3CombatPos;

        // Turns the level-up sound back on for each member. Where a companion in g_CompanionsXML
        // has the same p_Name, it copies that companion's death sound, animation start point, hand
        // hot spots and hand angle, then reruns the portrait-based setup. The name comparison is
        // exact, and a member with no match keeps its values.
        foreach (Character c in PartyOfCharacters.g_CharacterParty.PartyMembers)
        {
            c.p_DoPlayLevelUpSound = true;
            foreach (Character comp in g_CompanionsXML)
            {
                if (c.p_Name == comp.p_Name)
                {
                    c.p_SoundDead               = comp.p_SoundDead;
                    c.m_AnimationStartPoint     = comp.m_AnimationStartPoint;
                    c.m_WeaponHandHotSpot       = comp.m_WeaponHandHotSpot;
                    c.m_ShieldHandHotSpot       = comp.m_ShieldHandHotSpot;
                    c.m_HandAngle               = comp.m_HandAngle;

                    c.SetSexAnimeAndSndBasedOnPortrait(new Point(c.p_CharacterPortraitLocationX, c.p_CharacterPortraitLocationY));
                }
            }
        }

        // The remaining steps set up the screen from the party's position, so they only run once a
        // party header has been read.
        if (!bLoadedCharacter)
        {
            return (false);
        }

        // The region must be built from the loaded position before music is chosen, because the
        // world-map branch below reads m_sMusicFile from it.
        PartyOfCharacters.g_CharacterParty.m_WorldMapRegion = WorldMapRegion.CreateWorldMapRegion(PartyOfCharacters.g_CharacterParty.m_PartyPosition);

        // The file was already read into memory whole, so this only releases the in-memory reader.
        srSavedCharacter.Close();

        // Rebuilds what is drawn on the world map from the loaded state, collects the garbage left
        // by parsing, then refreshes the buttons.
        Game.ta.PopulateObjectsToDrawOnWorldMap();
        GC.Collect();

        Game.ta.ManageButtons();

        // In town, the entrance is rebuilt at the party's world position with
        // Combat.Direction.NOWHERE, and Town.m_bWait4KeyUp is cleared. In any other state the
        // region's music plays, with true as the second argument.
        if (TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.TOWN)
        {
            Game.ta.InitTownEntrance(PartyOfCharacters.g_CharacterParty.m_PartyPosition, Combat.Direction.NOWHERE);
            Town.m_bWait4KeyUp = false;
        }
        else
        {
            TerraAegrus.soundController.PlayMusic(PartyOfCharacters.g_CharacterParty.m_WorldMapRegion.m_sMusicFile, true);
        }

        // The terrain under the party is determined last, after the map objects and the town or
        // world setup are in place.
        Game.ta.DetermineTerrainType();

        return (true);
    }

    /// <summary>
    /// Fills the two id-to-terrain tables, then checks the maps against them. Both tables are
    /// cleared first, because Dictionary.Add throws on an existing key and this runs on every
    /// PopulateGlobalContainers call. After filling, each id on the 400 by 400 world map and on
    /// each town's 75 by 75 map is looked up. Each missing id is logged once, with the first place
    /// it was found.
    /// </summary>
    public static void LoadIntoMemoryTerrain()
    {
        g_WorldMapTerrainHash.Clear();
        g_TownTerrainHash.Clear();

        // The world entries come in 16 groups. Group k starts at id k and rises by 16 up to 544 +
        // k, giving 35 ids per group and 560 in all, each id from 1 to 560 exactly once. Example:
        // id 17 is the second entry of group 1, and id 546 is the last entry of group 2. Adding
        // any id a second time would throw.
        g_WorldMapTerrainHash.Add(1, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(17, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(33, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(49, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(65, TERRAIN.CABIN);
        g_WorldMapTerrainHash.Add(81, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(97, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(113, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(129, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(145, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(161, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(177, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(193, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(209, TERRAIN.CABIN);
        g_WorldMapTerrainHash.Add(225, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(241, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(257, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(273, TERRAIN.SWAMP);
        g_WorldMapTerrainHash.Add(289, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(305, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(321, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(337, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(353, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(369, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(385, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(401, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(417, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(433, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(449, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(465, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(481, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(497, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(513, TERRAIN.SWAMP);
        g_WorldMapTerrainHash.Add(529, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(545, TERRAIN.TOWN);

        g_WorldMapTerrainHash.Add(2, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(18, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(34, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(50, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(66, TERRAIN.CABIN);
        g_WorldMapTerrainHash.Add(82, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(98, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(114, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(130, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(146, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(162, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(178, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(194, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(210, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(226, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(242, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(258, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(274, TERRAIN.SWAMP);
        g_WorldMapTerrainHash.Add(290, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(306, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(322, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(338, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(354, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(370, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(386, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(402, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(418, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(434, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(450, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(466, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(482, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(498, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(514, TERRAIN.SWAMP);
        g_WorldMapTerrainHash.Add(530, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(546, TERRAIN.TOWN);

        g_WorldMapTerrainHash.Add(3, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(19, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(35, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(51, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(67, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(83, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(99, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(115, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(131, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(147, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(163, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(179, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(195, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(211, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(227, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(243, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(259, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(275, TERRAIN.SWAMP);
        g_WorldMapTerrainHash.Add(291, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(307, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(323, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(339, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(355, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(371, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(387, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(403, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(419, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(435, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(451, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(467, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(483, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(499, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(515, TERRAIN.TROPIC);
        g_WorldMapTerrainHash.Add(531, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(547, TERRAIN.GRASS);

        g_WorldMapTerrainHash.Add(4, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(20, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(36, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(52, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(68, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(84, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(100, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(116, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(132, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(148, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(164, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(180, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(196, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(212, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(228, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(244, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(260, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(276, TERRAIN.SWAMP);
        g_WorldMapTerrainHash.Add(292, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(308, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(324, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(340, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(356, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(372, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(388, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(404, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(420, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(436, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(452, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(468, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(484, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(500, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(516, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(532, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(548, TERRAIN.SWAMP);


        g_WorldMapTerrainHash.Add(5, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(21, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(37, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(53, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(69, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(85, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(101, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(117, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(133, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(149, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(165, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(181, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(197, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(213, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(229, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(245, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(261, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(277, TERRAIN.SWAMP);
        g_WorldMapTerrainHash.Add(293, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(309, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(325, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(341, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(357, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(373, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(389, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(405, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(421, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(437, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(453, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(469, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(485, TERRAIN.SWAMP);
        g_WorldMapTerrainHash.Add(501, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(517, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(533, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(549, TERRAIN.TROPIC);

        g_WorldMapTerrainHash.Add(6, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(22, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(38, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(54, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(70, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(86, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(102, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(118, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(134, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(150, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(166, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(182, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(198, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(214, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(230, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(246, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(262, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(278, TERRAIN.SWAMP);
        g_WorldMapTerrainHash.Add(294, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(310, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(326, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(342, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(358, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(374, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(390, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(406, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(422, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(438, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(454, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(470, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(486, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(502, TERRAIN.TROPIC);
        g_WorldMapTerrainHash.Add(518, TERRAIN.TROPIC);
        g_WorldMapTerrainHash.Add(534, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(550, TERRAIN.TROPIC);

        g_WorldMapTerrainHash.Add(7, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(23, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(39, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(55, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(71, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(87, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(103, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(119, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(135, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(151, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(167, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(183, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(199, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(215, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(231, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(247, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(263, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(279, TERRAIN.SWAMP);
        g_WorldMapTerrainHash.Add(295, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(311, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(327, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(343, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(359, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(375, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(391, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(407, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(423, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(439, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(455, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(471, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(487, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(503, TERRAIN.TROPIC);
        g_WorldMapTerrainHash.Add(519, TERRAIN.TROPIC);
        g_WorldMapTerrainHash.Add(535, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(551, TERRAIN.TROPIC);

        g_WorldMapTerrainHash.Add(8, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(24, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(40, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(56, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(72, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(88, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(104, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(120, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(136, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(152, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(168, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(184, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(200, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(216, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(232, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(248, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(264, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(280, TERRAIN.SWAMP);
        g_WorldMapTerrainHash.Add(296, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(312, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(328, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(344, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(360, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(376, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(392, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(408, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(424, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(440, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(456, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(472, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(488, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(504, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(520, TERRAIN.TROPIC);
        g_WorldMapTerrainHash.Add(536, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(552, TERRAIN.TROPIC);

        g_WorldMapTerrainHash.Add(9, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(25, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(41, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(57, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(73, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(89, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(105, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(121, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(137, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(153, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(169, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(185, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(201, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(217, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(233, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(249, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(265, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(281, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(297, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(313, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(329, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(345, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(361, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(377, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(393, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(409, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(425, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(441, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(457, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(473, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(489, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(505, TERRAIN.TROPIC);
        g_WorldMapTerrainHash.Add(521, TERRAIN.TROPIC);
        g_WorldMapTerrainHash.Add(537, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(553, TERRAIN.TROPIC);

        g_WorldMapTerrainHash.Add(10, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(26, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(42, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(58, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(74, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(90, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(106, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(122, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(138, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(154, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(170, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(186, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(202, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(218, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(234, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(250, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(266, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(282, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(298, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(314, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(330, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(346, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(362, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(378, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(394, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(410, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(426, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(442, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(458, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(474, TERRAIN.TROPIC);
        g_WorldMapTerrainHash.Add(490, TERRAIN.TROPIC);
        g_WorldMapTerrainHash.Add(506, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(522, TERRAIN.TROPIC);
        g_WorldMapTerrainHash.Add(538, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(554, TERRAIN.TROPIC);

        g_WorldMapTerrainHash.Add(11, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(27, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(43, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(59, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(75, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(91, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(107, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(123, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(139, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(155, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(171, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(187, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(203, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(219, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(235, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(251, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(267, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(283, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(299, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(315, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(331, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(347, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(363, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(379, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(395, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(411, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(427, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(443, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(459, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(475, TERRAIN.TROPIC);
        g_WorldMapTerrainHash.Add(491, TERRAIN.TROPIC);
        g_WorldMapTerrainHash.Add(507, TERRAIN.TROPIC);
        g_WorldMapTerrainHash.Add(523, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(539, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(555, TERRAIN.TROPIC);

        g_WorldMapTerrainHash.Add(12, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(28, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(44, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(60, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(76, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(92, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(108, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(124, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(140, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(156, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(172, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(188, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(204, TERRAIN.CABIN);
        g_WorldMapTerrainHash.Add(220, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(236, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(252, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(268, TERRAIN.SWAMP);
        g_WorldMapTerrainHash.Add(284, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(300, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(316, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(332, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(348, TERRAIN.CABIN);
        g_WorldMapTerrainHash.Add(364, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(380, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(396, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(412, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(428, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(444, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(460, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(476, TERRAIN.TROPIC);
        g_WorldMapTerrainHash.Add(492, TERRAIN.SWAMP);
        g_WorldMapTerrainHash.Add(508, TERRAIN.TROPIC);
        g_WorldMapTerrainHash.Add(524, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(540, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(556, TERRAIN.GRASS);

        g_WorldMapTerrainHash.Add(13, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(29, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(45, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(61, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(77, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(93, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(109, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(125, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(141, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(157, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(173, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(189, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(205, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(221, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(237, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(253, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(269, TERRAIN.SWAMP);
        g_WorldMapTerrainHash.Add(285, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(301, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(317, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(333, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(349, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(365, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(381, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(397, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(413, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(429, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(445, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(461, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(477, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(493, TERRAIN.TROPIC);
        g_WorldMapTerrainHash.Add(509, TERRAIN.SWAMP);
        g_WorldMapTerrainHash.Add(525, TERRAIN.SWAMP);
        g_WorldMapTerrainHash.Add(541, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(557, TERRAIN.BOAT);

        g_WorldMapTerrainHash.Add(14, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(30, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(46, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(62, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(78, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(94, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(110, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(126, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(142, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(158, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(174, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(190, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(206, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(222, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(238, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(254, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(270, TERRAIN.SWAMP);
        g_WorldMapTerrainHash.Add(286, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(302, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(318, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(334, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(350, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(366, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(382, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(398, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(414, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(430, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(446, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(462, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(478, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(494, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(510, TERRAIN.SWAMP);
        g_WorldMapTerrainHash.Add(526, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(542, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(558, TERRAIN.WALL);

        g_WorldMapTerrainHash.Add(15, TERRAIN.DESERT);
        g_WorldMapTerrainHash.Add(31, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(47, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(63, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(79, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(95, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(111, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(127, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(143, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(159, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(175, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(191, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(207, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(223, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(239, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(255, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(271, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(287, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(303, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(319, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(335, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(351, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(367, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(383, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(399, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(415, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(431, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(447, TERRAIN.BADTREES);
        g_WorldMapTerrainHash.Add(463, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(479, TERRAIN.TROPIC);
        g_WorldMapTerrainHash.Add(495, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(511, TERRAIN.TROPIC);
        g_WorldMapTerrainHash.Add(527, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(543, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(559, TERRAIN.WALL);

        g_WorldMapTerrainHash.Add(16, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(32, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(48, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(64, TERRAIN.WALL);
        g_WorldMapTerrainHash.Add(80, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(96, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(112, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(128, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(144, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(160, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(176, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(192, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(208, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(224, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(240, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(256, TERRAIN.ROAD);
        g_WorldMapTerrainHash.Add(272, TERRAIN.SWAMP);
        g_WorldMapTerrainHash.Add(288, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(304, TERRAIN.TREES);
        g_WorldMapTerrainHash.Add(320, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(336, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(352, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(368, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(384, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(400, TERRAIN.BADGRASS);
        g_WorldMapTerrainHash.Add(416, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(432, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(448, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(464, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(480, TERRAIN.SWAMP);
        g_WorldMapTerrainHash.Add(496, TERRAIN.BOAT);
        g_WorldMapTerrainHash.Add(512, TERRAIN.TROPIC);
        g_WorldMapTerrainHash.Add(528, TERRAIN.TOWN);
        g_WorldMapTerrainHash.Add(544, TERRAIN.GRASS);
        g_WorldMapTerrainHash.Add(560, TERRAIN.WALL);

        /////////////////////////////////////////////////////////////////////

        g_TownTerrainHash.Add(1, TERRAIN.GRASS);
        // Town ids, starting with the entry above and running through 170, are listed once each in
        // rising order. A town tile whose id falls outside 1 to 170 has no entry.
        g_TownTerrainHash.Add(2, TERRAIN.GRASS);
        g_TownTerrainHash.Add(3, TERRAIN.ROAD);
        g_TownTerrainHash.Add(4, TERRAIN.GRASS);
        g_TownTerrainHash.Add(5, TERRAIN.GRASS);
        g_TownTerrainHash.Add(6, TERRAIN.GRASS);
        g_TownTerrainHash.Add(7, TERRAIN.GRASS);
        g_TownTerrainHash.Add(8, TERRAIN.GRASS);
        g_TownTerrainHash.Add(9, TERRAIN.GRASS);
        g_TownTerrainHash.Add(10, TERRAIN.GRASS);
        g_TownTerrainHash.Add(11, TERRAIN.GRASS);
        g_TownTerrainHash.Add(12, TERRAIN.GRASS);
        g_TownTerrainHash.Add(13, TERRAIN.GRASS);
        g_TownTerrainHash.Add(14, TERRAIN.WALL);
        g_TownTerrainHash.Add(15, TERRAIN.WALL);
        g_TownTerrainHash.Add(16, TERRAIN.WALL);
        g_TownTerrainHash.Add(17, TERRAIN.WALL);
        g_TownTerrainHash.Add(18, TERRAIN.WALL);
        g_TownTerrainHash.Add(19, TERRAIN.WALL);
        g_TownTerrainHash.Add(20, TERRAIN.WALL);
        g_TownTerrainHash.Add(21, TERRAIN.WALL);
        g_TownTerrainHash.Add(22, TERRAIN.WALL);
        g_TownTerrainHash.Add(23, TERRAIN.WALL);
        g_TownTerrainHash.Add(24, TERRAIN.GRASS);
        g_TownTerrainHash.Add(25, TERRAIN.GRASS);
        g_TownTerrainHash.Add(26, TERRAIN.WALL);
        g_TownTerrainHash.Add(27, TERRAIN.WALL);
        g_TownTerrainHash.Add(28, TERRAIN.WALL);
        g_TownTerrainHash.Add(29, TERRAIN.WALL);
        g_TownTerrainHash.Add(30, TERRAIN.ROAD);
        g_TownTerrainHash.Add(31, TERRAIN.WALL);
        g_TownTerrainHash.Add(32, TERRAIN.GRASS);
        g_TownTerrainHash.Add(33, TERRAIN.GRASS);
        g_TownTerrainHash.Add(34, TERRAIN.GRASS);
        g_TownTerrainHash.Add(35, TERRAIN.GRASS);
        g_TownTerrainHash.Add(36, TERRAIN.WALL);
        g_TownTerrainHash.Add(37, TERRAIN.GRASS);
        g_TownTerrainHash.Add(38, TERRAIN.GRASS);
        g_TownTerrainHash.Add(39, TERRAIN.GRASS);
        g_TownTerrainHash.Add(40, TERRAIN.GRASS);
        g_TownTerrainHash.Add(41, TERRAIN.WALL);
        g_TownTerrainHash.Add(42, TERRAIN.WALL);
        g_TownTerrainHash.Add(43, TERRAIN.WALL);
        g_TownTerrainHash.Add(44, TERRAIN.WALL);
        g_TownTerrainHash.Add(45, TERRAIN.WALL);
        g_TownTerrainHash.Add(46, TERRAIN.WALL);
        g_TownTerrainHash.Add(47, TERRAIN.WALL);
        g_TownTerrainHash.Add(48, TERRAIN.WALL);
        g_TownTerrainHash.Add(49, TERRAIN.WALL);
        g_TownTerrainHash.Add(50, TERRAIN.GRASS);
        g_TownTerrainHash.Add(51, TERRAIN.GRASS);
        g_TownTerrainHash.Add(52, TERRAIN.GRASS);
        g_TownTerrainHash.Add(53, TERRAIN.GRASS);
        g_TownTerrainHash.Add(54, TERRAIN.GRASS);
        g_TownTerrainHash.Add(55, TERRAIN.GRASS);
        g_TownTerrainHash.Add(56, TERRAIN.GRASS);
        g_TownTerrainHash.Add(57, TERRAIN.GRASS);
        g_TownTerrainHash.Add(58, TERRAIN.GRASS);
        g_TownTerrainHash.Add(59, TERRAIN.GRASS);
        g_TownTerrainHash.Add(60, TERRAIN.ROAD);
        g_TownTerrainHash.Add(61, TERRAIN.GRASS);
        g_TownTerrainHash.Add(62, TERRAIN.WALL);
        g_TownTerrainHash.Add(63, TERRAIN.WALL);
        g_TownTerrainHash.Add(64, TERRAIN.GRASS);
        g_TownTerrainHash.Add(65, TERRAIN.TOWN);
        g_TownTerrainHash.Add(66, TERRAIN.GRASS);
        g_TownTerrainHash.Add(67, TERRAIN.WALL);
        g_TownTerrainHash.Add(68, TERRAIN.WALL);
        g_TownTerrainHash.Add(69, TERRAIN.GRASS);
        g_TownTerrainHash.Add(70, TERRAIN.GRASS);
        g_TownTerrainHash.Add(71, TERRAIN.GRASS);
        g_TownTerrainHash.Add(72, TERRAIN.ROAD);
        g_TownTerrainHash.Add(73, TERRAIN.ROAD);
        g_TownTerrainHash.Add(74, TERRAIN.ROAD);
        g_TownTerrainHash.Add(75, TERRAIN.GRASS);
        g_TownTerrainHash.Add(76, TERRAIN.ROAD);
        g_TownTerrainHash.Add(77, TERRAIN.GRASS);
        g_TownTerrainHash.Add(78, TERRAIN.WALL);
        g_TownTerrainHash.Add(79, TERRAIN.TOWN);
        g_TownTerrainHash.Add(80, TERRAIN.TOWN);
        g_TownTerrainHash.Add(81, TERRAIN.TOWN);
        g_TownTerrainHash.Add(82, TERRAIN.WALL);
        g_TownTerrainHash.Add(83, TERRAIN.GRASS);
        g_TownTerrainHash.Add(84, TERRAIN.WALL);
        g_TownTerrainHash.Add(85, TERRAIN.WALL);
        g_TownTerrainHash.Add(86, TERRAIN.WALL);
        g_TownTerrainHash.Add(87, TERRAIN.WALL);
        g_TownTerrainHash.Add(88, TERRAIN.WALL);
        g_TownTerrainHash.Add(89, TERRAIN.GRASS);
        g_TownTerrainHash.Add(90, TERRAIN.GRASS);
        g_TownTerrainHash.Add(91, TERRAIN.GRASS);
        g_TownTerrainHash.Add(92, TERRAIN.GRASS);
        g_TownTerrainHash.Add(93, TERRAIN.GRASS);
        g_TownTerrainHash.Add(94, TERRAIN.GRASS);
        g_TownTerrainHash.Add(95, TERRAIN.GRASS);
        g_TownTerrainHash.Add(96, TERRAIN.GRASS);
        g_TownTerrainHash.Add(97, TERRAIN.GRASS);
        g_TownTerrainHash.Add(98, TERRAIN.GRASS);
        g_TownTerrainHash.Add(99, TERRAIN.GRASS);
        g_TownTerrainHash.Add(100, TERRAIN.GRASS);
        g_TownTerrainHash.Add(101, TERRAIN.TOWN);
        g_TownTerrainHash.Add(102, TERRAIN.GRASS);
        g_TownTerrainHash.Add(103, TERRAIN.GRASS);
        g_TownTerrainHash.Add(104, TERRAIN.GRASS);
        g_TownTerrainHash.Add(105, TERRAIN.TOWN);
        g_TownTerrainHash.Add(106, TERRAIN.TOWN);
        g_TownTerrainHash.Add(107, TERRAIN.TOWN);
        g_TownTerrainHash.Add(108, TERRAIN.TOWN);
        g_TownTerrainHash.Add(109, TERRAIN.WALL);
        g_TownTerrainHash.Add(110, TERRAIN.TOWN);
        g_TownTerrainHash.Add(111, TERRAIN.WALL);
        g_TownTerrainHash.Add(112, TERRAIN.GRASS);
        g_TownTerrainHash.Add(113, TERRAIN.GRASS);
        g_TownTerrainHash.Add(114, TERRAIN.GRASS);
        g_TownTerrainHash.Add(115, TERRAIN.GRASS);
        g_TownTerrainHash.Add(116, TERRAIN.GRASS);
        g_TownTerrainHash.Add(117, TERRAIN.GRASS);
        g_TownTerrainHash.Add(118, TERRAIN.GRASS);
        g_TownTerrainHash.Add(119, TERRAIN.TOWN);
        g_TownTerrainHash.Add(120, TERRAIN.GRASS);
        g_TownTerrainHash.Add(121, TERRAIN.BADGRASS);
        g_TownTerrainHash.Add(122, TERRAIN.BADGRASS);
        g_TownTerrainHash.Add(123, TERRAIN.BADGRASS);
        g_TownTerrainHash.Add(124, TERRAIN.BADGRASS);
        g_TownTerrainHash.Add(125, TERRAIN.BADGRASS);
        g_TownTerrainHash.Add(126, TERRAIN.BADGRASS);
        g_TownTerrainHash.Add(127, TERRAIN.BADGRASS);
        g_TownTerrainHash.Add(128, TERRAIN.BADGRASS);
        g_TownTerrainHash.Add(129, TERRAIN.BADGRASS);
        g_TownTerrainHash.Add(130, TERRAIN.BADGRASS);
        g_TownTerrainHash.Add(131, TERRAIN.WALL);
        g_TownTerrainHash.Add(132, TERRAIN.TOWN);
        g_TownTerrainHash.Add(133, TERRAIN.GRASS);
        g_TownTerrainHash.Add(134, TERRAIN.GRASS);
        g_TownTerrainHash.Add(135, TERRAIN.TOWN);
        g_TownTerrainHash.Add(136, TERRAIN.TOWN);
        g_TownTerrainHash.Add(137, TERRAIN.TOWN);
        g_TownTerrainHash.Add(138, TERRAIN.TOWN);
        g_TownTerrainHash.Add(139, TERRAIN.TOWN);
        g_TownTerrainHash.Add(140, TERRAIN.TOWN);
        g_TownTerrainHash.Add(141, TERRAIN.BADGRASS);
        g_TownTerrainHash.Add(142, TERRAIN.TOWN);
        g_TownTerrainHash.Add(143, TERRAIN.TOWN);
        g_TownTerrainHash.Add(144, TERRAIN.TOWN);
        g_TownTerrainHash.Add(145, TERRAIN.TOWN);
        g_TownTerrainHash.Add(146, TERRAIN.TOWN);
        g_TownTerrainHash.Add(147, TERRAIN.TOWN);
        g_TownTerrainHash.Add(148, TERRAIN.WALL);
        g_TownTerrainHash.Add(149, TERRAIN.WALL);
        g_TownTerrainHash.Add(150, TERRAIN.TOWN);
        g_TownTerrainHash.Add(151, TERRAIN.WALL);
        g_TownTerrainHash.Add(152, TERRAIN.BADGRASS);
        g_TownTerrainHash.Add(153, TERRAIN.BADGRASS);
        g_TownTerrainHash.Add(154, TERRAIN.WALL);
        g_TownTerrainHash.Add(155, TERRAIN.BADGRASS);
        g_TownTerrainHash.Add(156, TERRAIN.BADGRASS);
        g_TownTerrainHash.Add(157, TERRAIN.WALL);
        g_TownTerrainHash.Add(158, TERRAIN.GRASS);
        g_TownTerrainHash.Add(159, TERRAIN.GRASS);
        g_TownTerrainHash.Add(160, TERRAIN.GRASS);
        g_TownTerrainHash.Add(161, TERRAIN.TOWN);
        g_TownTerrainHash.Add(162, TERRAIN.TOWN);
        g_TownTerrainHash.Add(163, TERRAIN.TOWN);
        g_TownTerrainHash.Add(164, TERRAIN.TOWN);
        g_TownTerrainHash.Add(165, TERRAIN.WALL);
        g_TownTerrainHash.Add(166, TERRAIN.TOWN);
        g_TownTerrainHash.Add(167, TERRAIN.WALL);
        g_TownTerrainHash.Add(168, TERRAIN.GRASS);
        g_TownTerrainHash.Add(169, TERRAIN.GRASS);
        g_TownTerrainHash.Add(170, TERRAIN.GRASS);

        // Used only as a set of ids already reported. The WALL values stored in it are never read.
        Dictionary<int, TERRAIN> reportedTiles = new Dictionary<int, TERRAIN>();
        for (int iRow = 0; iRow < 400; iRow++)
        {
            for (int iCol = 0; iCol < 400; iCol++)
            {
                // Rows are the first index and columns the second, so the logged Point is (column,
                // row). m_Map_WorldMap must be at least 400 by 400, or this indexing throws.
                int iTileId = WorldMapTiles_WorldMap.m_Map_WorldMap[iRow, iCol];
                // An id is logged only the first time it is seen. A missing id used on thousands
                // of tiles gives one line, with the first location in row-by-row order.
                if (!g_WorldMapTerrainHash.ContainsKey(iTileId) && !reportedTiles.ContainsKey(iTileId))
                {
                    Log.WriteToLog("***Warning: Missing WM tile. ID: " + iTileId.ToString() + ". TSLoc: " + new Point(iCol, iRow).ToString());
                    reportedTiles.Add(iTileId, TERRAIN.WALL);
                }
            }
        }
        // Cleared once before all towns, not once per town. An id missing from several towns is
        // logged only for the first town where it turns up.
        reportedTiles.Clear();

        foreach (Town town in Town.g_AllTowns)
        {
            // Null slots in Town.g_AllTowns are skipped.
            if (town == null)
            {
                continue;
            }

            // Each town map is read as 75 by 75. The log line names the town and gives the
            // (column, row) of the first tile found with that id.
            for (int iRow = 0; iRow < 75; iRow++)
            {
                for (int iCol = 0; iCol < 75; iCol++)
                {
                    int iTileId = town.m_CurrentTownMap[iRow, iCol];
                    if (!g_TownTerrainHash.ContainsKey(iTileId) && !reportedTiles.ContainsKey(iTileId))
                    {
                        Log.WriteToLog("***Warning: Missing " + town.m_TownName + " tile. ID: " + iTileId.ToString() + ". TSLoc: " + new Point(iCol, iRow).ToString());
                        reportedTiles.Add(iTileId, TERRAIN.WALL);
                    }
                }
            }
        }
    }
}
