/// <summary>
/// The world map: m_Map_WorldMap holds the tile code of each cell (counted from 1, drawn from the
/// "Tiles" atlas, terrain from Globals.g_WorldMapTerrainHash) and m_MapCode_WorldMap its region
/// code (WorldMapRegion; 0 blocks the cell). Both are indexed [row, column], that is [Y, X].
/// The land is White Wall's country (free regions) with locked regions to the west, a river with
/// a bridge, a wall, the Demon Island across the sea to the south, the north-west quadrant (whose
/// regions a step in town reads too, as MoveWorldParty looks up the town position on this map)
/// and the sea everywhere else.
/// </summary>
public static class WorldMapTiles_WorldMap
{
    public const int SIZE = 400;
    public const int GRASS = 1;
    public const int WATER = 17;
    public const int TOWN = 97;
    public const int ROAD = 129;
    public const int WALL = 481;

    public static int[,] m_Map_WorldMap = new int[SIZE, SIZE];
    public static int[,] m_MapCode_WorldMap = new int[SIZE, SIZE];

    static WorldMapTiles_WorldMap()
    {
        for (int y = 0; y < SIZE; y++)
        {
            for (int x = 0; x < SIZE; x++)
            {
                m_Map_WorldMap[y, x] = WATER;
                if (x >= 300 && x <= 385 && y >= 9 && y <= 125)
                    Set(x, y, GRASS, y < 40 ? WorldMapRegion.REGION_WHITEWALL_CASTLE : x < 330 ? WorldMapRegion.REGION_WHITEWALL_WEST
                        : y <= 100 ? WorldMapRegion.REGION_HAVEN : WorldMapRegion.REGION_WHITEWALL_SOUTH);
                else if (x >= 190 && x < 300 && y >= 9 && y <= 135)
                    Set(x, y, GRASS, y < 100 ? WorldMapRegion.REGION_SLIME_INN : WorldMapRegion.REGION_NORTH_STRONGHOLD);
                else if (x >= 325 && x <= 345 && y >= 150 && y <= 180)
                    Set(x, y, GRASS, WorldMapRegion.REGION_DEMON_ISLAND);
                else if (x < 80 && y < 80)
                    Set(x, y, GRASS, WorldMapRegion.REGION_NW_QUADRANT);
            }
        }
        // The river and its bridge, and a wall east of the party's start.
        for (int x = 190; x <= 385; x++)
            Set(x, 40, WATER, 0);
        Set(343, 40, ROAD, WorldMapRegion.REGION_WHITEWALL_CASTLE);
        for (int y = 15; y <= 30; y++)
            Set(365, y, WALL, 0);
        // The towns of Data.Towns.xml and the boat to Demon Island at its dock on the south coast.
        Set(355, 22, TOWN, WorldMapRegion.REGION_WHITEWALL_CASTLE);
        Set(345, 70, TOWN, WorldMapRegion.REGION_HAVEN);
        Set(197, 130, TOWN, WorldMapRegion.REGION_NORTH_STRONGHOLD);
        Set(198, 130, TOWN, WorldMapRegion.REGION_NORTH_STRONGHOLD);
        Set(343, 126, WATER, WorldMapRegion.REGION_WHITEWALL_SOUTH);
        // Demon Island's dock, where the boat lands, and the step beside it are open to all, so the
        // party can step back onto the dock for the boat home.
        Set(333, 156, GRASS, WorldMapRegion.REGION_WHITEWALL_SOUTH);
        Set(334, 156, GRASS, WorldMapRegion.REGION_WHITEWALL_SOUTH);
    }

    private static void Set(int x, int y, int tile, int region)
    {
        m_Map_WorldMap[y, x] = tile;
        m_MapCode_WorldMap[y, x] = region;
    }
}

/// <summary>
/// A 75x75 town: town floor walled in on rows and columns 9 and 65, with a gate in the middle of
/// each wall where the party enters and leaves, and grass outside. Codes come from
/// Globals.g_TownTerrainHash; maps are indexed [row, column].
/// </summary>
public static class TownMap
{
    public const int SIZE = 75;
    public const int GRASS = 10;
    public const int WALL = 131;

    public static int[,] Build(int floor)
    {
        int[,] map = new int[SIZE, SIZE];
        for (int y = 0; y < SIZE; y++)
        {
            for (int x = 0; x < SIZE; x++)
            {
                bool inside = x >= 9 && x <= 65 && y >= 9 && y <= 65;
                bool onWall = x == 9 || x == 65 || y == 9 || y == 65;
                bool gate = (x >= 36 && x <= 38) || (y >= 36 && y <= 38);
                map[y, x] = !inside ? GRASS : onWall && !gate ? WALL : floor;
            }
        }
        return map;
    }
}

public static class WorldMapTiles_WhiteWall
{
    public static int[,] m_Map_WhiteWall = TownMap.Build(119);
}

public static class WorldMapTiles_Haven
{
    public static int[,] m_Map_Haven = TownMap.Build(132);
}

public static class WorldMapTiles_Stronghold
{
    public static int[,] m_Map_Stronghold = TownMap.Build(135);
}
