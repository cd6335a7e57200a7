/*
 * Turns a party position on the world map into a region descriptor: the region code read from the
 * map grid selects the music file, the monster party types that may appear at random, and whether
 * a full license is needed. Each call builds a fresh object, so results are never shared between
 * callers. Codes without a case, including 0, log a warning and produce an object with no music,
 * no monster types and the license requirement still set.
 */
using System.Collections.Generic;
using System.Drawing;

public class WorldMapRegion
{
    /// <summary>
    /// Codes as stored in the map grid; 0 has its own warning case, and any other code without a
    /// constant here, such as 1, 21 or 22, reaches the default case.
    /// </summary>
    public const int REGION_WANDERING_DESERT = 2;
    public const int REGION_WHITEWALL_SOUTH = 3;    //Kobold & Orc (whitewallish landscape)
    public const int REGION_WHITEWALL_WEST = 4;     //Slime & Kobold (lush green landscape)
    public const int REGION_WHITEWALL_CASTLE = 5;   //Slime (lush beautiful green)
    public const int REGION_HAVEN = 6;              //Kobold & Orc
    public const int REGION_SLIME_INN = 7;          //Kobold & Orc & Slime
    public const int REGION_CRYSTAL_GOLEM = 8;      //Kobold & orc & troll
    public const int REGION_WEST_CRYSTAL_GOLEM = 9;      //orc & troll
    public const int REGION_NORTH_STRONGHOLD = 10;  //Orc & Kobold & Troll
    public const int REGION_EAST_STRONGHOLD = 11;   //Kobold & orc & thief
    public const int REGION_SLIME_EAST_STRONGHOLD = 12;      //orc & kobold & troll
    public const int REGION_SOUTH_STRONGHOLD = 13;        //kobold & orc & thief & rat
    public const int REGION_THIEF_PENNINSULA = 14;        //thief & RAT
    public const int REGION_TROLL_ORC_ENCAMPMENT = 15;        //troll & orc & fighter
    public const int REGION_GOBLIN_MOUNTAIN = 16;         //goblin
    public const int REGION_NW_QUADRANT = 17;       //Troll, Fighter, & Goblin
    public const int REGION_SE_QUADRANT = 18;       //Ghoul, SKeleton, Zombie, Haunt, Troll, & Fighter
    public const int REGION_VALLEY_OF_DEAD = 19;    //Ghoul, SKeleton, Zombie, Haunt & Hand
    public const int REGION_LICH_CASTLE = 20;       //Ghoul, SKeleton, Zombie, Haunt, Hand, Golem, Fighter & Demon

    public const int REGION_DESERT_PATH = 23;

    public const int REGION_DEMON_ISLAND = 100;      //imps
    public const int REGION_DEATH_RIDGE_WOODS = 101;  //rats, fighters & thieves
    public const int REGION_DEATH_RIDGE_SWAMPS = 102; //swampfiends
    public const int REGION_SWAMPUS_ISLE = 103;       //Swamps

    /// <summary>
    /// Stays empty when the region code has no case.
    /// </summary>
    public string m_sMusicFile = "";
    /// <summary>
    /// Filled by the switch; the order of the Add calls is the order callers receive.
    /// </summary>
    public List<MonsterParty.TYPE> RandomMonsterType = new List<MonsterParty.TYPE>();
    /// <summary>
    /// Every region built by CreateWorldMapRegion gets 2 whatever its code, and the private
    /// constructor means no instance keeps this default of 0.
    /// </summary>
    public int RandomMonsterFrequency = 0;
    public int RegionID = 0;
    public bool NeedFullLicense = true;     //Trial players have limited map & cannot visit certain region.  By default, all regions need a full license

    /// <summary>
    /// Private so that every instance comes from CreateWorldMapRegion.
    /// </summary>
    private WorldMapRegion()
    {
    }

    public static WorldMapRegion CreateWorldMapRegion(Point partyPosition)
    {
        // The grid is indexed row first, [Y, X]; a position outside the grid throws
        // IndexOutOfRangeException instead of logging.
        int regionID = WorldMapTiles_WorldMap.m_MapCode_WorldMap[partyPosition.Y, partyPosition.X];

        WorldMapRegion region = new WorldMapRegion();
        region.RegionID = regionID;
        region.RandomMonsterFrequency = 2;

        // Each case only sets the music path and appends types to a list that starts empty, so the
        // list holds exactly that case's types.
        switch (regionID)
        {
            // Codes 2 and 23 produce identical regions: the same music and a single BERSERKER
            // type.
            case REGION_WANDERING_DESERT:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\spooker song.ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.BERSERKER);
                break;
            // Codes 3 through 6 are the only cases that clear NeedFullLicense; every other region
            // keeps the full-license requirement.
            case REGION_WHITEWALL_SOUTH:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\WorldMap_03.ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.KOBOLD);
                region.RandomMonsterType.Add(MonsterParty.TYPE.ORC);
                region.NeedFullLicense = false;
                break;
            case REGION_WHITEWALL_WEST:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\WorldMap_02.ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.SLIME);
                region.RandomMonsterType.Add(MonsterParty.TYPE.KOBOLD);
                region.NeedFullLicense = false;
                break;
            case REGION_WHITEWALL_CASTLE:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\Green_Country.ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.SLIME);
                region.NeedFullLicense = false;
                break;
            case REGION_HAVEN:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\WorldMap_01.ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.KOBOLD);
                region.RandomMonsterType.Add(MonsterParty.TYPE.ORC);
                region.NeedFullLicense = false;
                break;
            // Shares WorldMap_01.ogg with Haven and adds SLIME to Haven's KOBOLD and ORC, but
            // unlike Haven keeps the license requirement.
            case REGION_SLIME_INN:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\WorldMap_01.ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.KOBOLD);
                region.RandomMonsterType.Add(MonsterParty.TYPE.ORC);
                region.RandomMonsterType.Add(MonsterParty.TYPE.SLIME);
                break;
            // Codes 8, 9 and 100 share Tower of Fear.ogg; code 9 drops KOBOLD from code 8's list.
            case REGION_CRYSTAL_GOLEM:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\Tower of Fear.ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.KOBOLD);
                region.RandomMonsterType.Add(MonsterParty.TYPE.ORC);
                region.RandomMonsterType.Add(MonsterParty.TYPE.TROLL);
                break;
            case REGION_WEST_CRYSTAL_GOLEM:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\Tower of Fear.ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.ORC);
                region.RandomMonsterType.Add(MonsterParty.TYPE.TROLL);
                break;
            case REGION_NORTH_STRONGHOLD:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\Heroe's March.ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.KOBOLD);
                region.RandomMonsterType.Add(MonsterParty.TYPE.ORC);
                region.RandomMonsterType.Add(MonsterParty.TYPE.TROLL);
                break;
            case REGION_EAST_STRONGHOLD:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\whitewall_castle.ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.KOBOLD);
                region.RandomMonsterType.Add(MonsterParty.TYPE.ORC);
                region.RandomMonsterType.Add(MonsterParty.TYPE.THIEF);
                break;
            // Same three types as code 10, KOBOLD, ORC and TROLL, with different music.
            case REGION_SLIME_EAST_STRONGHOLD:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\tine original vers.ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.KOBOLD);
                region.RandomMonsterType.Add(MonsterParty.TYPE.ORC);
                region.RandomMonsterType.Add(MonsterParty.TYPE.TROLL);
                break;
            // Four types, the most among the stronghold cases.
            case REGION_SOUTH_STRONGHOLD:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\la tonga (salad).ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.KOBOLD);
                region.RandomMonsterType.Add(MonsterParty.TYPE.ORC);
                region.RandomMonsterType.Add(MonsterParty.TYPE.THIEF);
                region.RandomMonsterType.Add(MonsterParty.TYPE.RAT);
                break;
            case REGION_THIEF_PENNINSULA:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\notre_lieu 0.ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.THIEF);
                region.RandomMonsterType.Add(MonsterParty.TYPE.RAT);
                break;
            case REGION_TROLL_ORC_ENCAMPMENT:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\Bayeux.ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.TROLL);
                region.RandomMonsterType.Add(MonsterParty.TYPE.ORC);
                region.RandomMonsterType.Add(MonsterParty.TYPE.FIGHTER);
                break;
            case REGION_GOBLIN_MOUNTAIN:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\creeper_0.ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.GOBLIN);
                break;
            case REGION_NW_QUADRANT:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\Men_at_arms.ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.TROLL);
                region.RandomMonsterType.Add(MonsterParty.TYPE.FIGHTER);
                region.RandomMonsterType.Add(MonsterParty.TYPE.GOBLIN);
                break;
            // Six types; SKELETON, GHOUL, ZOMBIE and HAUNT also appear in codes 19 and 20, which
            // add HAND.
            case REGION_SE_QUADRANT:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\WhiteWallArea.ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.SKELETON);
                region.RandomMonsterType.Add(MonsterParty.TYPE.GHOUL);
                region.RandomMonsterType.Add(MonsterParty.TYPE.ZOMBIE);
                region.RandomMonsterType.Add(MonsterParty.TYPE.HAUNT);
                region.RandomMonsterType.Add(MonsterParty.TYPE.TROLL);
                region.RandomMonsterType.Add(MonsterParty.TYPE.FIGHTER);
                break;
            case REGION_VALLEY_OF_DEAD:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\The dark.ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.SKELETON);
                region.RandomMonsterType.Add(MonsterParty.TYPE.GHOUL);
                region.RandomMonsterType.Add(MonsterParty.TYPE.ZOMBIE);
                region.RandomMonsterType.Add(MonsterParty.TYPE.HAUNT);
                region.RandomMonsterType.Add(MonsterParty.TYPE.HAND);
                break;
            // Eight types, the longest list of any region.
            case REGION_LICH_CASTLE:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\Heroe's Journey.ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.SKELETON);
                region.RandomMonsterType.Add(MonsterParty.TYPE.GHOUL);
                region.RandomMonsterType.Add(MonsterParty.TYPE.ZOMBIE);
                region.RandomMonsterType.Add(MonsterParty.TYPE.HAUNT);
                region.RandomMonsterType.Add(MonsterParty.TYPE.HAND);
                region.RandomMonsterType.Add(MonsterParty.TYPE.GOLEM);
                region.RandomMonsterType.Add(MonsterParty.TYPE.FIGHTER);
                region.RandomMonsterType.Add(MonsterParty.TYPE.DEMON);
                break;
            case REGION_DESERT_PATH:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\spooker song.ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.BERSERKER);
                break;
            case REGION_DEMON_ISLAND:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\Tower of Fear.ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.IMP);
                break;
            case REGION_DEATH_RIDGE_WOODS:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\traveling music.ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.RAT);
                region.RandomMonsterType.Add(MonsterParty.TYPE.FIGHTER);
                region.RandomMonsterType.Add(MonsterParty.TYPE.THIEF);
                break;
            // Five types; case order does not affect switch matching, so placing 103 before 102
            // changes nothing.
            case REGION_SWAMPUS_ISLE:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\Alien Priest.ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.SWAMPFIEND);
                region.RandomMonsterType.Add(MonsterParty.TYPE.RAT);
                region.RandomMonsterType.Add(MonsterParty.TYPE.SKELETON);
                region.RandomMonsterType.Add(MonsterParty.TYPE.ZOMBIE);
                region.RandomMonsterType.Add(MonsterParty.TYPE.GHOUL);
                break;
            case REGION_DEATH_RIDGE_SWAMPS:
                region.m_sMusicFile = "SoundData\\MUSIC\\WorldMap\\krovia (new creeper).ogg";
                region.RandomMonsterType.Add(MonsterParty.TYPE.SWAMPFIEND);
                region.RandomMonsterType.Add(MonsterParty.TYPE.RAT);
                region.RandomMonsterType.Add(MonsterParty.TYPE.GHOUL);
                break;
            // The log text reports this tile's region as not set; the region is still returned,
            // with no music and no monsters.
            case 0:
                Log.WriteToLog("***Warning: Region has not been set: " + partyPosition.ToString());
                break;
            // Logs both the code and the position and returns the same empty result as code 0.
            default:
                Log.WriteToLog("***Warning: Unknown Region in CreateWorldMapRegion: " + regionID.ToString() + ". Party Pos: " + partyPosition.ToString());
                break;
        }

        return region;
    }


    /// <summary>
    /// Builds a full region just to return its list; each call yields a new list, so callers may
    /// change it freely, and an unknown code yields an empty list.
    /// </summary>
    public static List<MonsterParty.TYPE> ReturnMonsterPartyTypesFromRegion(Point partyPosition)
    {
        WorldMapRegion region = CreateWorldMapRegion(partyPosition);

        return region.RandomMonsterType;
    }
}
