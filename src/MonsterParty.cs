/*
 * Builds and finds the monster parties that sit on the world map.
 * LoadIntoMemoryAllMonsterPartiesXML turns each MP element of an embedded XML resource into a
 * party and fills it with clones of template monsters looked up by name in
 * Globals.g_GlobalMonsterList, so those templates must be loaded first. The point and name lookups
 * search Globals.g_GlobalMonsterPartyList. GenerateRandomMonsterParty builds a party outside that
 * list, taking its size from the terrain and its monster type from the map region.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Xml;
using System.Reflection;
using System.IO;

public class MonsterParty
{
	public enum TYPE
	{
		KOBOLD,
		SLIME,
		ORC,
		TROLL,
		GOBLIN,
		THIEF,
		SWAMPFIEND,
		RAT,
		FIGHTER,
		BERSERKER,
		SKELETON,
		GHOUL,
		ZOMBIE,
		HAUNT,
		HAND,
		IMP,
		DEMON,
		GOLEM,
		BLACKKNIGHT,
		HEARTGUARDIAN
	};

	public bool m_bGiveChase;
	public int m_NumOfChaseSteps;
	public string m_MonsterPartyName;

	public string m_QuestUponVictory;
	public string m_ChapterUponVictory;
	public string m_CombatAfterVictory;
	public bool m_IsScout;

	public bool m_IsMonsterPartyDead;
	public bool m_IsRandom;
	public string m_CustomMusic;
	
	public Point m_MonsterPartyPos; // Where on the world map is the current location of the monster party. In grid unit coordinates.
	public string m_hiddenUntilQuestAccomplished;
	//Characters in monster party
	public List<BaseCharacter> MonstersInMonsterParty;
	
	//Treasure data
	public int m_Treasure_Food;
	public int m_Treasure_Gold;
	public List<Weapon> m_Treasure_Weapons;
	public List<Armor> m_Treasure_Armor;

	#region Monster Party Methods
	/// <summary>
	/// Every list starts empty and every optional string starts null, so loaders and generators can
	/// add to the lists at once. m_CombatAfterVictory is not set here and keeps its null default.
	/// </summary>
	public MonsterParty() // Constructor
	{
		m_bGiveChase = false;
		m_NumOfChaseSteps = 0;
		m_Treasure_Weapons = new List<Weapon>();
		m_Treasure_Armor = new List<Armor>();

		m_QuestUponVictory = null;
		m_ChapterUponVictory = null;
		MonstersInMonsterParty = new List<BaseCharacter>();
		m_MonsterPartyName = "No MonsterParty Name";
		m_IsMonsterPartyDead = false;
		m_IsScout = false;
		m_MonsterPartyPos = new Point();
		m_IsRandom = false;
		m_Treasure_Gold = 0;
		m_Treasure_Food = 0;
		m_CustomMusic = null;
		m_hiddenUntilQuestAccomplished = null;
	}
	/// <summary>
	/// The three lists are copied into new List objects, so adding or removing entries on the clone
	/// leaves this party's lists untouched, but the entries themselves are not cloned here. The
	/// position is a Point struct and is copied by value.
	/// </summary>
	public MonsterParty Clone() // Copy method
	{
		MonsterParty clone = new MonsterParty();
		clone.m_bGiveChase = m_bGiveChase;
		clone.m_NumOfChaseSteps = m_NumOfChaseSteps;
		clone.m_Treasure_Weapons = new List<Weapon>(m_Treasure_Weapons);
		clone.m_Treasure_Armor = new List<Armor>(m_Treasure_Armor);
		clone.m_QuestUponVictory = m_QuestUponVictory;
		clone.m_ChapterUponVictory = m_ChapterUponVictory;
		clone.MonstersInMonsterParty = new List<BaseCharacter>(MonstersInMonsterParty);
		clone.m_MonsterPartyName = m_MonsterPartyName;
		clone.m_IsMonsterPartyDead = m_IsMonsterPartyDead;
		clone.m_IsScout = m_IsScout;
		clone.m_MonsterPartyPos = m_MonsterPartyPos;
		clone.m_IsRandom = m_IsRandom;
		clone.m_Treasure_Food = m_Treasure_Food;
		clone.m_Treasure_Gold = m_Treasure_Gold;
		clone.m_CombatAfterVictory = m_CombatAfterVictory;
		clone.m_CustomMusic = m_CustomMusic;
		clone.m_hiddenUntilQuestAccomplished = m_hiddenUntilQuestAccomplished;
		return clone;
	}
	/// <summary>
	/// Reads the party passed in, not this instance, and picks the sound from its first monster's
	/// type only, so that party needs at least one monster or the index throws. Slime, rat and
	/// golem use files from the Death folder. Every TYPE value has a case, so the empty string
	/// comes back only for a value outside the enum.
	/// </summary>
	public string ReturnLaughFromMonsterParty(MonsterParty monsterPartyToFight)
	{
		string soundFileLocation = "";
		switch (monsterPartyToFight.MonstersInMonsterParty[0].m_MonsterType)
		{
			case TYPE.KOBOLD:
				soundFileLocation = "SoundData\\Laugh\\Kobold_Laugh.wav";
				break;
			case TYPE.SLIME:
				soundFileLocation = "SoundData\\Death\\GreenSlime.wav";
				break;
			case TYPE.ORC:
			case TYPE.TROLL:
			case TYPE.GOBLIN:
			soundFileLocation = "SoundData\\Laugh\\Troll_Laugh.wav";
				break;
			case TYPE.THIEF:
				soundFileLocation = "SoundData\\Laugh\\Thief_Laugh.wav";
				break;
			case TYPE.SWAMPFIEND:
				soundFileLocation = "SoundData\\Laugh\\Swamp_Laugh.wav";
				break;
			case TYPE.RAT:
				soundFileLocation = "SoundData\\Death\\GiantDiseasedRat.wav";
				break;
			case TYPE.FIGHTER:
				soundFileLocation = "SoundData\\Laugh\\Fighter_Laugh.wav";
				break;
			case TYPE.BERSERKER:
				soundFileLocation = "SoundData\\Laugh\\Demon_Laugh.wav";
				break;
			case TYPE.SKELETON:
				soundFileLocation = "SoundData\\Laugh\\Skeleton_Laugh.wav";
				break;
			case TYPE.GHOUL:
			case TYPE.ZOMBIE:
				soundFileLocation = "SoundData\\Laugh\\Undead_Laugh.wav";
				break;
			case TYPE.HAUNT:
				soundFileLocation = "SoundData\\Laugh\\Ghost_Laugh.wav";
				break;
			case TYPE.HAND:
				soundFileLocation = "SoundData\\Laugh\\Hand_Laugh.wav";
				break;
			case TYPE.IMP:
				soundFileLocation = "SoundData\\Laugh\\Imp_Laugh.wav";
				break;
			case TYPE.DEMON:
				soundFileLocation = "SoundData\\Laugh\\Demon_Laugh.wav";
				break;
			case TYPE.GOLEM:
				soundFileLocation = "SoundData\\Death\\ClayGolem.wav";
				break;
			case TYPE.BLACKKNIGHT:
				soundFileLocation = "SoundData\\Laugh\\HeartGuardian_Laugh.wav";
				break;
			case TYPE.HEARTGUARDIAN:
				soundFileLocation = "SoundData\\Laugh\\HeartGuardian_Laugh.wav";
				break;
		}
		return soundFileLocation;
	}
	/// <summary>
	/// Clears the list, loads the Data.MonsterParties.xml manifest resource from the assembly
	/// holding TerraAegrus, and appends one party per MP element in document order. The return is
	/// always 0, and an uncaught parse exception stops the load part way.
	/// </summary>
	public static int LoadIntoMemoryAllMonsterPartiesXML(ref List<MonsterParty> tempMonsterPartyList)
	{
		tempMonsterPartyList.Clear();
		XmlDocument monsterPartiesDoc = new XmlDocument();
		Assembly assembly = Assembly.GetAssembly(typeof(TerraAegrus));
		Stream s = assembly.GetManifestResourceStream("Data.MonsterParties.xml");
		monsterPartiesDoc.Load(s);
		
		XmlNodeList listOfMonsterParties = monsterPartiesDoc.GetElementsByTagName("MP");
		for (int i = 0; i < listOfMonsterParties.Count; i++)
		{
			//Create a new MonsterParty object.
			MonsterParty monsterParty = new MonsterParty();
			// The party is appended before it is filled, and since the list was cleared first,
			// tempMonsterPartyList[i] below is this same party.
			tempMonsterPartyList.Add(monsterParty);

			//Load information for this MonsterParty
			string monsterPartyName = listOfMonsterParties[i].Attributes["n"].Value;
			string monsterPartyPosX = listOfMonsterParties[i].Attributes["x"].Value;
			string monsterPartyPosY = listOfMonsterParties[i].Attributes["y"].Value;
			string customMusic = null;
			if (listOfMonsterParties[i].Attributes["quest"] != null)
			{
				tempMonsterPartyList[i].m_QuestUponVictory = listOfMonsterParties[i].Attributes["quest"].Value.Trim();
			}
			if (listOfMonsterParties[i].Attributes["chapter"] != null)
			{	
				tempMonsterPartyList[i].m_ChapterUponVictory = listOfMonsterParties[i].Attributes["chapter"].Value;
			}
			if (listOfMonsterParties[i].Attributes["customMusic"] != null)
			{
				customMusic = listOfMonsterParties[i].Attributes["customMusic"].Value;
			}
			if (listOfMonsterParties[i].Attributes["hiddenUntilQuestAccomplished"] != null)
			{
				tempMonsterPartyList[i].m_hiddenUntilQuestAccomplished = listOfMonsterParties[i].Attributes["hiddenUntilQuestAccomplished"].Value;
			}
			// isScout defaults to False when absent, and bool.Parse throws on anything other than
			// True or False.
			string tempIsScout = "False";
			if (listOfMonsterParties[i].Attributes["isScout"] != null)
			{
				tempIsScout = listOfMonsterParties[i].Attributes["isScout"].Value;
			}
			if (listOfMonsterParties[i].Attributes["combatAfterVictory"] != null)
			{
				tempMonsterPartyList[i].m_CombatAfterVictory = listOfMonsterParties[i].Attributes["combatAfterVictory"].Value;
			}

			//Check to see if this monster hasn't already been defined. The MonsterParty NAME should be unique for each
			//MonsterParty.
			foreach (MonsterParty existingMonsterParty in tempMonsterPartyList)
			{
				if (monsterPartyName.Equals(existingMonsterParty.m_MonsterPartyName))
				{
					Log.WriteToLog("***Error: MonsterPartyName already exists: " + monsterPartyName);
				}
			}

			tempMonsterPartyList[i].m_MonsterPartyName = monsterPartyName;
			// A bad x is caught and logged as an empty line, leaving X at 0, but a bad y below is
			// not caught and ends the load.
			try
			{
				tempMonsterPartyList[i].m_MonsterPartyPos.X = int.Parse(monsterPartyPosX);
			}
			catch
			{
				Log.WriteToLog("");
			}
			tempMonsterPartyList[i].m_MonsterPartyPos.Y = int.Parse(monsterPartyPosY);
			tempMonsterPartyList[i].m_IsScout = bool.Parse(tempIsScout);
			tempMonsterPartyList[i].m_IsMonsterPartyDead = false;
			tempMonsterPartyList[i].m_CustomMusic = customMusic;

			//Now we want to loop through this monsters ChildNodes and get the childNode with the tag "M".
			XmlNodeList listOfMonsterPartyChildNodes = listOfMonsterParties[i].ChildNodes;
			// Children are matched by element name. M adds monsters and Treasure fills loot, while
			// anything else, including comment nodes named #comment, is logged and skipped.
			for (int j = 0; j < listOfMonsterPartyChildNodes.Count; j++)
			{
				String tempTag = listOfMonsterPartyChildNodes[j].Name;
				if (tempTag.Equals("M"))
				{
					String tempMonsterName = listOfMonsterPartyChildNodes[j].Attributes["n"].Value;
					String tempMonsterNum = listOfMonsterPartyChildNodes[j].Attributes["num"].Value;
					// Each of the num copies is a separate Clone of the template keyed by n, so
					// num="3" adds three monsters.
					for (int k = 0; k < int.Parse(tempMonsterNum); k++)
					{
						BaseCharacter newMonster = Globals.g_GlobalMonsterList[tempMonsterName].Clone();
						tempMonsterPartyList[i].MonstersInMonsterParty.Add(newMonster);
					}
				}
				else if (tempTag.Equals("Treasure"))
				{
					//There is no guarantee that TreasureTag with have either of these attributes
					try
					{
						// f and g are optional and default to "0". Gold is parsed first, so a bad
						// g stores neither value, while a bad f still stores the gold. Either
						// failure is logged, and the weapons and armor are still read. A second
						// Treasure element overwrites gold and food but adds to the item lists.
						string tempFoodStr = "0";
						string tempGoldStr = "0";
						//Get the food and gold that is held in a Treasure
						for (int k = 0; k < listOfMonsterPartyChildNodes[j].Attributes.Count; k++)
						{
							if (listOfMonsterPartyChildNodes[j].Attributes[k].Name.Equals("f"))
							{
								tempFoodStr = listOfMonsterPartyChildNodes[j].Attributes[k].Value;
							}
							if (listOfMonsterPartyChildNodes[j].Attributes[k].Name.Equals("g"))
							{
								tempGoldStr = listOfMonsterPartyChildNodes[j].Attributes[k].Value;
							}
						}
						tempMonsterPartyList[i].m_Treasure_Gold = int.Parse(tempGoldStr);
						tempMonsterPartyList[i].m_Treasure_Food = int.Parse(tempFoodStr);
					}
					catch
					{
						Log.WriteToLog("***Error: Exception Thrown in LoadIntoMemoryMonsteryPartyXML");
					}

					//We will add weapons and armor to this treasure
					XmlNodeList listOfTreasureChildNodes = listOfMonsterPartyChildNodes[j].ChildNodes;
					for (int k = 0; k < listOfTreasureChildNodes.Count; k++)
					{
						string tempTag2 = listOfTreasureChildNodes[k].Name;
						if (tempTag2.Equals("W"))
						{
							//Add weapons to monster treasurechest
							String tempWeaponType = listOfTreasureChildNodes[k].Attributes.Item(0).InnerText;
							String tempWeaponNum = listOfTreasureChildNodes[k].Attributes.Item(1).InnerText;
							for (int m = 0; m < int.Parse(tempWeaponNum); m++)
							{
								tempMonsterPartyList[i].m_Treasure_Weapons.Add(Weapon.ReturnWeaponFromString(tempWeaponType));
							}
						}
						else if (tempTag2.Equals("A"))
						{
							//Add armor to monster treasurechest
							String tempWeaponType = listOfTreasureChildNodes[k].Attributes.Item(0).InnerText;
							String tempWeaponNum = listOfTreasureChildNodes[k].Attributes.Item(1).InnerText;
							for (int m = 0; m < int.Parse(tempWeaponNum); m++)
							{
								tempMonsterPartyList[i].m_Treasure_Armor.Add(Armor.ReturnArmorFromString(tempWeaponType));
							}
						}
						else
						{
							Log.WriteToLog("***Error: LoadIntoMemoryAllMonsterPartiesXML: " + tempTag2);
						}
					}
				}
				else
				{
					Log.WriteToLog("***Error: LoadIntoMemoryAllMonsterParties: " + tempTag);
				}
			}
		}
		return 0;
	}
	/// <summary>
	/// Gathers the p_Name of every template whose m_MonsterType matches, picks one with
	/// Utility.Rnd, and returns a fresh Clone. The picked name is then used as a key, so each
	/// template's p_Name must equal its key in g_GlobalMonsterList.
	/// </summary>
	public static BaseCharacter ReturnRandomMonsterFromType(MonsterParty.TYPE randomMonsterType)
	{
		List<string> randomMonsterTypeList = new List<string>();
		foreach (string key in Globals.g_GlobalMonsterList.Keys)
		{
			if (Globals.g_GlobalMonsterList[key].m_MonsterType == randomMonsterType)
			{
				randomMonsterTypeList.Add(Globals.g_GlobalMonsterList[key].p_Name);
			}
		}
		//If we have no characters added to this randomMonsterTypeList, then it is likely the type passed in is incorrect.
		if (randomMonsterTypeList.Count == 0)
		{
			Log.WriteToLog("***Error: Unknown monster type: " + randomMonsterType.ToString());
		}
		//Now pick a random one from the randomMonsterTypeList.
		int randomIndex = Utility.Rnd.Next(randomMonsterTypeList.Count);
		string randomMonsterName = randomMonsterTypeList[randomIndex];
		BaseCharacter returnMonster = Globals.g_GlobalMonsterList[randomMonsterName].Clone();

		return returnMonster;
	}
	/// <summary>
	/// Matches the exact grid point, skips dead parties, and returns the first living match in list
	/// order. On a miss it logs and returns a new empty party that is not in the global list.
	/// </summary>
	public static MonsterParty ReturnMonsterPartyFromPoint(Point location)
	{
		foreach (MonsterParty monsterParty in Globals.g_GlobalMonsterPartyList)
		{
			if (location == monsterParty.m_MonsterPartyPos && !monsterParty.m_IsMonsterPartyDead)
			{
				return monsterParty;
			}
		}
		Log.WriteToLog("***Error: Can not find monster party!");
		return new MonsterParty();
	}
	/// <summary>
	/// Unlike the point lookup, this does not skip dead parties. The match is an exact,
	/// case-sensitive string comparison, and the first match in list order wins. A miss logs and
	/// returns a new empty party.
	/// </summary>
	public static MonsterParty ReturnMonsterPartyFromName(string monsterPartyName)
	{
		foreach (MonsterParty monsterParty in Globals.g_GlobalMonsterPartyList)
		{
			if (monsterParty.m_MonsterPartyName.Equals(monsterPartyName))
			{
				return monsterParty;
			}
		}
		Log.WriteToLog("***Error: Unknown MonsterPartyName: " + monsterPartyName);
		return new MonsterParty();
	}
	/// <summary>
	/// Uses partyPosition only to choose the monster type, so the returned party's
	/// m_MonsterPartyPos stays at the default Point.
	/// </summary>
	public static MonsterParty GenerateRandomMonsterParty(Globals.TERRAIN terrainType, Point partyPosition)
	{
		MonsterParty monsterPartyReturn = new MonsterParty(); // new generated monster party to be returned by this method.
		int numbersOfMonstersInReturn = 3; // default enemy count.
		switch (terrainType)
		{
			case Globals.TERRAIN.GRASS:
			case Globals.TERRAIN.BADGRASS:
				numbersOfMonstersInReturn = numbersOfMonstersInReturn + Utility.Rnd.Next(2);
				break;
			case Globals.TERRAIN.TREES:
			case Globals.TERRAIN.BADTREES:
				// Trees add Rnd.Next(5) + 1, so a roll of 2 gives 3 + 2 + 1 = 6 monsters. Swamp,
				// desert and cabin follow the same form with their own limits, while road and
				// unknown terrain stay at 3.
				numbersOfMonstersInReturn = numbersOfMonstersInReturn + Utility.Rnd.Next(5) + 1;
				break;
			case Globals.TERRAIN.ROAD:
				numbersOfMonstersInReturn = numbersOfMonstersInReturn;
				break;
			case Globals.TERRAIN.SWAMP:
				numbersOfMonstersInReturn = numbersOfMonstersInReturn + Utility.Rnd.Next(6) + 1;
				break;
			case Globals.TERRAIN.DESERT:
				numbersOfMonstersInReturn = numbersOfMonstersInReturn + Utility.Rnd.Next(4) + 1;
				break;
			case Globals.TERRAIN.CABIN:
				numbersOfMonstersInReturn = numbersOfMonstersInReturn + Utility.Rnd.Next(1) + 1;
				break;
			default:
				Log.WriteToLog("***Warning: Unknown TerrainType in generating random monster party!");
				break;
		}

		// Get a random MonsterType appropriate for the region located at the current WorldMap location.
		List<MonsterParty.TYPE> listOfReturnMonsterTypes = WorldMapRegion.ReturnMonsterPartyTypesFromRegion(partyPosition);
		if (listOfReturnMonsterTypes.Count == 0)
		{
			Log.WriteToLog("***Error: Could not determine monster party types in region.");
		}
		// One type is drawn for the whole party, but each member comes from a separate
		// ReturnRandomMonsterFromType call. That lets the party mix different monsters of that
		// type.
		MonsterParty.TYPE returnMonsterType = listOfReturnMonsterTypes[Utility.Rnd.Next(listOfReturnMonsterTypes.Count)];

		for (int i = 0; i < numbersOfMonstersInReturn; i++)
		{
			monsterPartyReturn.MonstersInMonsterParty.Add(ReturnRandomMonsterFromType(returnMonsterType));
		}

		return monsterPartyReturn;
	}
	#endregion
}
