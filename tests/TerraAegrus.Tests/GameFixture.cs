using System.IO;
using Xunit;

/// <summary>
/// Starts the game as Game.Main does (SDL window, OpenGL, TerraAegrus with its settings, data,
/// buttons and fonts, the loading thread, then frames until LOADING ends) once for all tests, which run one after another on its static state.
/// </summary>
public class GameFixture : System.IDisposable
{
    public GameFixture()
    {
        Directory.SetCurrentDirectory(System.AppDomain.CurrentDomain.BaseDirectory);
        // xvfb-run can start the tests a moment before its display takes clients.
        for (int i = 0; i < 50 && Tao.Sdl.Sdl.SDL_Init(Tao.Sdl.Sdl.SDL_INIT_VIDEO) != 0; i++)
            System.Threading.Thread.Sleep(100);
        TerraAegrus.m_SdlPointer = OnPaintHelper.InitSDL(false);
        OnPaintHelper.InitOpenGL();
        Game.ta = new TerraAegrus();
        Game.ta.PopulateObjectsToDrawOnWorldMap();
        Game.ta.m_ThreadLoading = new System.Threading.Thread(MyTexture.ForceLoadAllImagesOnly);
        Game.ta.m_ThreadLoading.Start();
        // The loop's frames, while LOADING, end the start.
        StateBeforeFrames = TerraAegrus.CURRENT_STATE;
        while (TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.LOADING)
            Game.ta.OnRender();
        StateAfterFrames = TerraAegrus.CURRENT_STATE;
        WindowAfterFrames = TerraAegrus.genericWindow;
    }

    /// <summary>What the start left, for its test: the other tests change the game's state.</summary>
    public static TerraAegrus.STATE StateBeforeFrames, StateAfterFrames;
    public static GenericWindow WindowAfterFrames;

    /// <summary>Closes SDL, which the game's own exit leaves to the process, before the test host ends.</summary>
    public void Dispose()
    {
        Tao.Sdl.Sdl.SDL_Quit();
    }

    /// <summary>A fresh game on the world map at the party's start, as after a new game.</summary>
    public static void NewGame()
    {
        Globals.PopulateGlobalContainers();
        TerraAegrus.genericWindow = null;
        TerraAegrus.genericMessageBox = null;
        TerraAegrus.m_bRequireKeyUpToContinue = false;
        PartyOfCharacters.g_CharacterParty.m_bGaveFirstTimeDialog = true;
        PartyOfCharacters.g_CharacterParty.m_bGaveFirstMonsterPartyDialog = true;
        TerraAegrus.CURRENT_STATE = TerraAegrus.STATE.WORLDMAP;
    }
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}
