/*
 * Starts the game and runs its main loop. It adds the lib folder next to the executable to PATH,
 * logs the start time, file version and each PATH entry, then initializes SDL and OpenGL. It
 * creates the shared TerraAegrus instance and starts a foreground thread that loads images. Each
 * pass of the loop drains the SDL event queue, hands input and timer events to ta, and then
 * renders one frame; this repeats until SDL_QUIT arrives. Exceptions from rendering are logged and
 * the loop carries on, while other exceptions are logged before the finally block shuts SDL down
 * and exits.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;

using Tao.Sdl;
using Tao.OpenGl;
using System.Reflection;
using System.IO;
using System.Threading;

public class Game
{
    public static TerraAegrus ta;
    
	[STAThread]
	public static void Main(string[] args)
    {
        // Appending rather than replacing keeps the existing search path, and the lib folder is
        // searched last when this process looks up native libraries.
        Environment.SetEnvironmentVariable("PATH", Environment.GetEnvironmentVariable("PATH") + ";" + Path.Combine(System.Windows.Forms.Application.StartupPath, "lib"));
        
        DateTime date = System.DateTime.Now;
        Log.WriteToLog("++++++++++++++++++++++++ Game Started At: " + date.ToString() + " ++++++++++++++++++++++++");
        Log.WriteToLog("Version: " + FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);

        bool bQuitGame = false;
        try
        {
            try
            {
                Log.WriteToLog("================= PATH ENVIRONMENT VARIABLE =====================");
                string[] paths = Environment.GetEnvironmentVariable("PATH").Split(';');
                foreach (string s in paths)
                {
                    Log.WriteToLog(s);
                }
                Log.WriteToLog("===================== GAME IS EXITING ===========================");
                // SDL must be initialized before OpenGL and before TerraAegrus is built, since
                // both are used by what follows.
                TerraAegrus.m_SdlPointer = OnPaintHelper.InitSDL(false);
                OnPaintHelper.InitOpenGL();
                
                ta = new TerraAegrus();
                ta.PopulateObjectsToDrawOnWorldMap();

                ta.m_ThreadLoading = new Thread(MyTexture.ForceLoadAllImagesOnly);
                // A foreground thread would normally keep the process alive after Main returns,
                // but the Exit call in finally ends the process regardless.
                ta.m_ThreadLoading.IsBackground = false;
                ta.m_ThreadLoading.Name = "Loading Thread";
                ta.m_ThreadLoading.Start();
                // Passing -1 only queries the current state, so this checks whether enabling took
                // effect; keysym.unicode, used for ordinary keys below, depends on it.
                Sdl.SDL_EnableUNICODE(1);
                if (Sdl.SDL_EnableUNICODE(-1) != 1)
                {
                    Log.WriteToLog("***Error: Unicode failed to initialize! Keyboard input may not work.");
                }

                while (!bQuitGame)
                {
                    Sdl.SDL_Event evt;
                    // Every queued event is handled before the next render, so one frame absorbs
                    // all input that arrived since the previous one.
                    while (Sdl.SDL_PollEvent(out evt) == 1)
                    {
                        switch (evt.type)
                        {
                            //Timer INITIATE COMBAT, Normally called from TERRA AEGRUS
                            //evt.user.code is the index of the monster Party
                            case Sdl.SDL_USEREVENT:
                                // An exception here, such as an out-of-range party index, is
                                // outside the render try block, so it reaches the outer handler
                                // and ends the game.
                                TerraAegrus.m_Combat.InitCombat(Globals.g_GlobalMonsterPartyList[evt.user.code], false);
                                break;                       
                            
                            case Sdl.SDL_KEYDOWN:
                                switch (evt.key.keysym.sym)
                                {
                                    // Arrow keys are sent as negative codes -1 to -4, kept apart
                                    // from the character codes that the default branch passes on.
                                    case 273: ta.HandleKeyPress(-1); break; //UP
                                    case 274: ta.HandleKeyPress(-2); break; //DOWN
                                    case 276: ta.HandleKeyPress(-3); break; //LEFT
                                    case 275: ta.HandleKeyPress(-4); break; //RIGHT
                                    default:
                                        ta.HandleKeyPress(evt.key.keysym.unicode);
                                        break;
                                }
                                break;
                            case Sdl.SDL_KEYUP:
                                ta.HandleKeyUpEvent();
                                break;
                            case Sdl.SDL_QUIT:
                                bQuitGame = true;
                                break;
                            case Sdl.SDL_MOUSEMOTION:
                                ta.MouseMove(evt.motion.x, evt.motion.y);
                                break;
                            case Sdl.SDL_MOUSEBUTTONDOWN:   //presso left mouse button down
                                // Only the left button starts a press; other buttons are ignored
                                // on mouse-down.
                                if (evt.button.button == 1)
                                {
                                    ta.HandleLeftMouseDown(evt.button.x, evt.button.y);
                                }
                                break;

                            case Sdl.SDL_MOUSEBUTTONUP: //release mouse button up
                                if (evt.button.button == 1)
                                {
                                    ta.HandleLeftMouseUp(evt.button.x, evt.button.y);
                                }
                                if (evt.button.button == 3) //(SDL_BUTTON_RIGHT)
                                {
                                    ta.HandleRightMouseUp(evt.button.x, evt.button.y);
                                }
                                break;
                            // Joystick events are consumed here and deliberately do nothing.
                            case Sdl.SDL_JOYAXISMOTION:
                                break;
                            case Sdl.SDL_JOYBALLMOTION:
                                break;
                            case Sdl.SDL_JOYHATMOTION:
                                break;
                            case Sdl.SDL_JOYBUTTONDOWN:
                                break;
                            case Sdl.SDL_JOYBUTTONUP:
                                break;
                        }
                    }
                    try
                    {
                        // Catching here keeps one failing frame from stopping the event loop.
                        ta.OnRender();
                    }
                    catch (Exception e)
                    {
                        Log.WriteToLog("***Error: " + e.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                Log.WriteToLog("***Error: " + e.ToString());
                Sdl.SDL_Quit();       
                // After this rethrow, the finally block runs and its Exit call terminates the
                // process, so the exception never leaves Main.
                throw;
            }
        }
        finally
        {
            // SDL is shut down first, because Exit ends the process immediately with code -1,
            // even after a normal quit.
            Sdl.SDL_Quit();
            System.Environment.Exit(-1);
        }
	}
}
