using System.IO;
using Xunit;

/// <summary>
/// Starts the game as Game.Main does (SDL window, OpenGL, TerraAegrus with its settings, data,
/// buttons, textures and fonts) once for all tests, which run one after another on its static state.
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
        MyTexture.ForceLoadAllImagesOnly();
        MyTexture.CreateOpenGLTexturesFromImages();
    }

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
