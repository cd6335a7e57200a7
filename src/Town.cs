/*
 * Loads town definitions from the embedded Data.Towns.xml resource into the static g_AllTowns
 * array, then picks the current town by world position. Each Town element gives a name, one or two
 * coordinates, music and NPC children, and known names get their tile map from the WorldMapTiles
 * classes. InitTownMap finds the town at a point and stores a shallow clone from
 * ReturnTownFromString in Current_Town. It then turns on NPCs whose required quest is completed,
 * so LoadIntoMemoryAllTowns must run first.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.Reflection;

public class Town
{
    public Town(string name, List<Point> location, string music)
    {
        m_TownName = name;
        m_TownLocation =  location;
        m_MusicFileName = music; 
        m_CurrentTownMap = new int[75, 75]; // max a towns size
        m_NPCsInTown = new List<NPC>(); 
    }

    /// <summary>
    /// A shallow copy: the clone is a new Town, but it shares the map array, location list and NPC
    /// list with the source. Changes to NPCs in Current_Town therefore also appear in the matching
    /// g_AllTowns entry.
    /// </summary>
    public Town Clone()
    {
        Town townClone = new Town("No Name", new List<Point>(), "No Music");
        townClone.m_TownName = this.m_TownName;
        townClone.m_TownLocation = this.m_TownLocation;
        townClone.m_CurrentTownMap = this.m_CurrentTownMap;
        townClone.m_NPCsInTown = this.m_NPCsInTown;
        townClone.m_MusicFileName = m_MusicFileName;
        return townClone;
    }

	// read
    public static Town ReturnTownFromString(string sTownName)
    {
        // Names are compared exactly, case included. An unknown or empty name is logged and gives
        // a placeholder named No Name, with no NPCs and a fresh 75 by 75 map.
        foreach (Town town in g_AllTowns)
        {
            if (town != null)
            {
                if (sTownName.Equals(town.m_TownName))
                {
                    return town.Clone();
                }
            }
        }

        Log.WriteToLog("***Error: Unknown Town: " + sTownName);
        return new Town("No Name", new List<Point>(), "No Music");
    }
	
	// read
    public static void LoadIntoMemoryAllTowns()
    {
        // Holds eight towns, with index i following the order of Town elements; a ninth element
        // would run past the array's end.
        g_AllTowns = new Town[8];
        XmlDocument xmlDocument = new XmlDocument();
        Assembly assembly = Assembly.GetAssembly(typeof(TerraAegrus));
        System.IO.Stream aStream = assembly.GetManifestResourceStream("Data.Towns.xml");
        xmlDocument.Load(aStream);
        XmlNodeList townNodes = xmlDocument.GetElementsByTagName("Town");
        for (int i = 0; i < townNodes.Count; i++)
        {
            string townName = townNodes[i].Attributes["name"].Value;
            List<Point> listOfLocationsForTown = new List<Point>();
            // loc and the optional loc2 are read as "x,y", so one town can be entered from up to
            // two world points.
            string[] locationSplit = townNodes[i].Attributes["loc"].Value.Split(",".ToCharArray());
            listOfLocationsForTown.Add(new Point(Int32.Parse(locationSplit[0]), Int32.Parse(locationSplit[1])));
            if (townNodes[i].Attributes["loc2"] != null)
            {
                locationSplit = townNodes[i].Attributes["loc2"].Value.Split(",".ToCharArray());
                listOfLocationsForTown.Add(new Point(Int32.Parse(locationSplit[0]), Int32.Parse(locationSplit[1])));
            }
            string townMusic = townNodes[i].Attributes["music"].Value;
            g_AllTowns[i] = new Town(townName, listOfLocationsForTown, townMusic);

            // now look at childnodes
            XmlNodeList npcs = townNodes[i].ChildNodes;
            int npcCount = 0;
            for (int index = 0; index < npcs.Count; index++)
            {
                string nameOfTag = npcs[index].Name;
                // Only child elements named NPC are used. Each one comes from NPC.ReturnNPCFromID
                // and gets its in-town position from its own loc attribute.
                if (nameOfTag.Equals("NPC"))
                {
                    string idOfNPC = npcs[index].Attributes["id"].Value;
                    string locationOfNpsStr = npcs[index].Attributes["loc"].Value;
                    locationSplit = locationOfNpsStr.Split(",".ToCharArray());
                    NPC aNPC = NPC.ReturnNPCFromID(idOfNPC);
                    aNPC.m_LocationInTown = new Point(int.Parse(locationSplit[0]), Int32.Parse(locationSplit[1]));
                    g_AllTowns[i].m_NPCsInTown.Add(aNPC);
                    npcCount++;
                }
            }

            // Names not listed here keep the empty 75 by 75 map made by the constructor and log a
            // warning.
            switch (g_AllTowns[i].m_TownName)
            {
                case "White Wall":
                    g_AllTowns[i].m_CurrentTownMap = WorldMapTiles_WhiteWall.m_Map_WhiteWall;
                    break;
                case "Haven":
                    g_AllTowns[i].m_CurrentTownMap = WorldMapTiles_Haven.m_Map_Haven;
                    break;
                case "Stone Hold":
                    g_AllTowns[i].m_CurrentTownMap = WorldMapTiles_Stronghold.m_Map_Stronghold;
                    break;

                default:
                    Log.WriteToLog("***Warning: Cannot extract map name: " + g_AllTowns[i].m_TownName);
                    break;
            }

        }
    }
	
	// read
    public static void InitTownMap(Point p)
    {
        string sTownName = "";
        // The first town whose location list contains p wins. If none does, the name stays empty
        // and Current_Town becomes the placeholder town.
        foreach(Town town in g_AllTowns)
        {
            if (town != null && town.m_TownLocation.Contains(p))
            {
                sTownName = town.m_TownName;
                break;
            }
        }

        Current_Town = Town.ReturnTownFromString(sTownName);

        // determine if npc needs to be visible
        foreach (NPC npc in Current_Town.m_NPCsInTown)
        {
            // NPCs are only switched on here, never off, and the change is made on the same NPC
            // objects held in g_AllTowns.
            if (npc.m_AppearOnlyIfQuestAccomplished != null)
            {
                if (PartyOfCharacters.g_CharacterParty.m_QuestsCompleted.ContainsKey(npc.m_AppearOnlyIfQuestAccomplished))
                {
                    npc.m_DrawNPC = true;
                }
            }

        }

    }

    public List<NPC> m_NPCsInTown;
    public int[,] m_CurrentTownMap = new int[75,75];
    public string m_TownName = "";
    public List<Point> m_TownLocation = new List<Point>();
    public string m_MusicFileName = "";
    public static Town[] g_AllTowns = new Town[8];
    public static Town Current_Town = new Town("No Town", new List<Point>(), "No Music");
    public static bool m_bWait4KeyUp = false;
}
