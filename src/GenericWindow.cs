/*
 * Defines an abstract base for the game's full-screen and pop-up windows, plus three concrete
 * windows: the title menu, a license-code dialog and a generic OK or Yes/No message box. The base
 * keeps a list of GenericButton objects, sets their rollover and pressed states on mouse move and
 * press, and draws an optional dim layer, the background texture and the visible buttons. Each
 * subclass decides what a left mouse release does. Windows are shown by storing them in static
 * fields of TerraAegrus or in the static aNewGameSequence list, which the title screen fills for a
 * new game and the message box steps through. Closing a dialog sends the pressed button to the
 * party's hot spots, tears down any sequence, restores the saved game state and re-enables world
 * map drawing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.Collections;
using Tao.OpenGl;
using Tao.Sdl;

/// <summary>
/// Base for every window: subclasses must implement HandleOnLeftMouseUp, CloseWindow and OnInit,
/// and usually fill Buttons, set ScreenLocation and assign surfaceBitmap in their constructor.
/// </summary>
public abstract class GenericWindow : IDisposable
{
    public static readonly Rectangle DESCRIPTION_RECT = new Rectangle(new Point(34, 448), new Size(545, 120));
    public static readonly Rectangle DESCRIPTION_RECT_INVENTRORY = new Rectangle(new Point(34, 375), new Size(555, 180));
    public static readonly int DESCRIPTION_LENGH = 79;
    /// <summary>
    /// Shown by the Yes/No box that TitleScreen puts at index 0 of the new-game sequence.
    /// </summary>
    public static readonly string START_NEW_PARTY_MSG = "You are about to create your party. Choose wisely because you only do this once in the game!  Ideally you want your party members to have different strengths and weaknesses.  Are you sure you want to continue?";
    public static readonly string FIRST_DIALOG_WARNING = "Be careful!  You are unarmed and there are many monsters in the area.  The cabin to your east sells equipment.";
    public static readonly string FIRST_MONSTER_PARTY_WARNING = "Be careful!  There is a group of monsters in your vicinity.  Some are stationary and will not chase you, but others will start to pursue you.You can easily outrun them if you are on the road, but they can easily catch up to you if you are in the woods.";
    public static readonly string FIRST_BRIDGE_WARNING = "Be careful! The monsters to the south of this bridge are harder than the ones around the castle!";
    protected const int GIVETODIST = 20;

    /// <summary>
    /// Measures the rendered width of aString through the font engine's out parameter, then returns
    /// half that width, truncated, plus 4. For example, a width of 81 gives 40.5, then 40, so the
    /// result is 44. If the font engine is not yet created, width stays 0 and the result is 4.
    /// Registration subtracts this from the window's horizontal centre to centre its title.
    /// </summary>
    public static int CalculateNameOffset(string aString) 
    {
        int width = 0;
        if (TerraAegrus.m_FontEngine != null)//for the second load, don't care anyway
        {
            TerraAegrus.m_FontEngine.DrawText(false, aString, new Point(), Color.Black, Color.Black, Color.Black, out width, false);
        }
        float nameCenter = width / 2.0f;
        int tempDist = (int)nameCenter;
        return tempDist + 4;
    }

    /// <summary>
    /// A selectable party member: the exact name used to look it up in ToggleCompanion, and whether
    /// it is currently chosen.
    /// </summary>
    protected class Companion
    {
        public string name;
        public bool bIsSelected;
        public Companion(string Name)
        {
            name = Name;
        }
    };

    public static int m_NumOfCharacters = 0;
    protected Point m_MouseLocationOnDoubleClick = new Point();
    /// <summary>
    /// Static and shared by every window, so all windows see the same selections; any window's
    /// constructor rebuilds it.
    /// </summary>
    protected static List<Companion> AllCompanions = new List<Companion>();

    public int m_x = 50, m_y = 15;
    private bool m_IsDisposed;
    public string Name="";
    protected bool bShowDeleteConfirmation = false;
    protected Point DefaultLocationBack = new Point(100, 550);
    protected Point DefaultLocationNext = new Point(325, 550);
    protected Point DefaultLocationFinish = new Point(500, 550);
    protected Point ScreenLocation = new Point();
    protected Size size = new Size();
    protected bool Visible = false;
    /// <summary>
    /// surfaceBitmap is the window background, drawn at ScreenLocation, and its OpenGL texture is
    /// deleted on Dispose; sDeleteConfirmation is drawn at a fixed (250, 200) whenever
    /// bShowDeleteConfirmation is set.
    /// </summary>
    protected MyTexture surfaceBitmap = null, sDeleteConfirmation = null;
    /// <summary>
    /// Searched in insertion order by the mouse handlers, so when buttons overlap, the one added
    /// first wins a press.
    /// </summary>
    protected List<GenericButton> Buttons = new List<GenericButton>();
    /// <summary>
    /// iNewGameSequenceIterator is the index of the active window in aNewGameSequence; TitleScreen
    /// builds the list and resets the index to 0, and a Yes in the message box advances it.
    /// </summary>
    public static int iNewGameSequenceIterator = 0;
    public static ArrayList aNewGameSequence = null;
    public static bool bIsFirstSequence = false;
    
    /// <summary>
    /// Each window construction empties the shared companion list and re-adds the same eight names
    /// in a fixed order, all unselected, so creating any window resets earlier selections.
    /// </summary>
    public GenericWindow()
    {
        AllCompanions.Clear();
        if (!AllCompanions.Count.Equals(8))
        {
            AllCompanions.Add(new Companion("Lysander"));
            AllCompanions.Add(new Companion("Urso"));
            AllCompanions.Add(new Companion("Alit"));
            AllCompanions.Add(new Companion("Zeke"));
            AllCompanions.Add(new Companion("Saskia"));
            AllCompanions.Add(new Companion("Madoc"));
            AllCompanions.Add(new Companion("Hazma"));
            AllCompanions.Add(new Companion("Gareth"));
        }
    }

    /// <summary>
    /// Flips bIsSelected on the first companion whose name matches exactly (case-sensitive) and
    /// stops there; an unknown name changes nothing, and a null name throws NullReferenceException.
    /// </summary>
    public void ToggleCompanion(string name)
    {
        foreach (Companion iter in AllCompanions)
        {
            if (name.Equals(iter.name))
            {
                if (iter.bIsSelected)
                {
                    iter.bIsSelected = false;
                }
                else
                {
                    iter.bIsSelected = true;
                }
                return;
            }
        }
    }

    /// <summary>
    /// While a mouse button is held, nothing changes, so a pressed button keeps its pressed look
    /// during a drag. Otherwise each enabled button becomes rollover if the cursor is inside it and
    /// unpressed if not; disabled buttons keep their state.
    /// </summary>
    public virtual void HandleOnMouseMove(Point mouseLoc)
    {
        if (MyMouse.IS_BUTTON_DOWN)
        {
        }//End if button is down
        else
        {
            //The following 2 methods are common to all windows
            foreach (GenericButton b in Buttons)
            {
                if (!b.ButtonState.Equals(GenericButton.STATE.IsDisabled))
                {
                    if (b.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y))
                    {
                        b.ButtonState = GenericButton.STATE.IsRollOver;
                    }
                    else
                    {
                        b.ButtonState = GenericButton.STATE.IsUnpressed;
                    }
                }
            }//End foreach
        }//End else not button is down
    }//End HandleOnMouseMove
    /// <summary>
    /// Marks the first enabled button under the cursor as pressed and returns at once. Enabled
    /// buttons checked before it are reset to unpressed; later ones keep whatever state they had.
    /// </summary>
    public virtual void HandleOnLeftMouseDown(Point mouseLoc)
    {
        //The following method is common to all windows
        foreach (GenericButton b in Buttons)
        {
            if (!b.ButtonState.Equals(GenericButton.STATE.IsDisabled))
            {
                if (b.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y))
                {
                    b.ButtonState = GenericButton.STATE.IsPressed;
                    return;
                }
                else
                {
                    b.ButtonState = GenericButton.STATE.IsUnpressed;
                }
            }
        }//End foreach
    }//End HandleOnLeftMouseDown
    /// <summary>
    /// Subclasses act on the release, not the press, typically by switching on the button type
    /// under the cursor.
    /// </summary>
    public abstract void HandleOnLeftMouseUp(Point mouseLoc);
    public abstract void CloseWindow();
    public abstract void OnInit();
    public virtual void HandleOnRightMouseUp(Point mouseLoc)
    {
    }//End 
    /// <summary>
    /// Only Escape (27) is handled: it calls the subclass's parameterless CloseWindow. Subclasses
    /// that override this without calling base lose that behaviour.
    /// </summary>
    public virtual void HandleOnKeyPress(int asciiValue)
    {
        if (asciiValue == 27)//esc
        {
            CloseWindow();//Call the child
        }
    }//End
    public virtual void HandleOnDoubleClick(int x, int y)
    {
    }//End

    /// <summary>
    /// clickableWords is what FontEngine.DrawTextInBox returned on the last draw: an ArrayList
    /// whose elements must each be a List of ClickableWord, or the foreach cast throws. Every
    /// character rectangle of every word is tested. The first hit whose word contains "http:"
    /// (ignoring case) is logged and opened; hits on other words are ignored and the search goes
    /// on.
    /// </summary>
    public void HandleURLlink(ArrayList clickableWords, Point mouseLoc)
    {
        if (clickableWords == null)
        {
            return;
        }

        foreach (List<FontEngine.ClickableWord> clickableWord in clickableWords)
        {
            if (clickableWord.Count.Equals(0))
            {
                continue;
            }
            foreach (FontEngine.ClickableWord currentWord in clickableWord)
            {
                foreach (Rectangle currentRectangle in currentWord.GetCharRects())
                {
                    if (currentRectangle.Contains(mouseLoc))
                    {
                      if (currentWord.GetWord().ToLower().Contains("http:"))
                        {
                            Log.WriteToLog("Clicked on clickable word: " + currentWord.GetWord());
                            // The URL is opened on a separate thread, so the caller does not wait
                            // for Process.Start.
                            Thread t = new Thread(new ParameterizedThreadStart(LaunchURL));
                            t.Start(currentWord.GetWord());
                            return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Takes object so it fits ParameterizedThreadStart; Process.Start with a URL string hands it
    /// to the shell's default handler.
    /// </summary>
    public static void LaunchURL(object url)
    {
        Process.Start((string)url);
    }

    /// <summary>
    /// Returns the clipboard's text, or an empty string when there is no data object or no text
    /// format. WinForms clipboard calls need an STA thread.
    /// </summary>
    protected string GetStringFromClipBoard()
    {
        string foundString = "";
        IDataObject iData = Clipboard.GetDataObject();
        if (iData == null) 
        { 
            return ""; 
        }

        if (iData.GetDataPresent(DataFormats.Text))
        {
            foundString = iData.GetData(DataFormats.Text).ToString();
        }
        return foundString;
    }

    /// <summary>
    /// Draw order sets the layering: the dim texture over the whole screen from the origin, then
    /// the background at ScreenLocation, then the delete confirmation, then visible buttons on top.
    /// </summary>
    public virtual void Draw()
    {
        if (TerraAegrus.bDim)
        {
            MyTexture.ALL_TEXTURES_HASH["DimBackGround"].DrawMyTexture(new Rectangle(new Point(), MyTexture.ALL_TEXTURES_HASH["DimBackGround"].m_Size), new Point());
        }

        if (surfaceBitmap != null)
        {
            surfaceBitmap.DrawMyTexture(new Rectangle(new Point(), this.surfaceBitmap.m_Size), ScreenLocation);
        }
        if (bShowDeleteConfirmation)
        {
            sDeleteConfirmation.DrawMyTexture(new Rectangle(new Point(), sDeleteConfirmation.m_Size), new Point(250, 200));
        }
        
        // Buttons are not drawn while the game is in the LOADING state.
        if (!(TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.LOADING))
        {
            foreach (GenericButton b in Buttons)
            {
                if (b.IsVisible)
                {
                    b.Draw();
                }
            }
        }
    }
    
    /// <summary>
    /// Only drops the global reference to the current window; it does not call Dispose.
    /// </summary>
    public void KillMe()
    {
        TerraAegrus.genericWindow = null;
    }
    public void KillSoundOptions()
    {
        TerraAegrus.genericSoundOptionsWindow = null;
    }
 
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Standard dispose pattern. The finalizer passes false, so no OpenGL call runs from the
    /// finalizer thread. m_IsDisposed makes later calls skip the texture deletion.
    /// </summary>
    protected void Dispose(bool Disposing)
    {
        if (!m_IsDisposed)
        {
            if (Disposing)
            {
                if (this.surfaceBitmap != null)
                {
                    // Deletes the background's OpenGL texture by id and clears the reference, so a
                    // second dispose cannot delete it again.
                    Gl.glDeleteTextures(1, ref this.surfaceBitmap.m_TextureId);
                    surfaceBitmap = null;
                }
                if (this.sDeleteConfirmation != null)
                {
                    sDeleteConfirmation = null;
                }
            }
        }

        m_IsDisposed = true;

    }
    //For Garbage Collection
    ~GenericWindow()
    {
        Dispose(false);
    }
}//End class

//--------------------------------------------------TITLE------------------------------------------------------

public class TitleScreen : GenericWindow
{
    /// <summary>
    /// File version of the running assembly, drawn in the bottom-left corner by Draw.
    /// </summary>
    private string version;

    /// <summary>
    /// Full 800x600 screen at the origin, using the shared "TitleScreen" texture. Five buttons are
    /// stacked at x 325, 35 px apart: New Game at y 325, Load 360, Sound 395, Credits 430 and Quit
    /// 465.
    /// </summary>
    public TitleScreen()
    {
        FileVersionInfo info = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
        version = info.FileVersion;
        this.Name = "TitleScreen";
        this.ScreenLocation = new Point(0, 0);
        size = new Size(800, 600);
        this.Visible = true;
        surfaceBitmap = MyTexture.ALL_TEXTURES_HASH["TitleScreen"];
        GenericButton b = new GenericButton(GenericButton.MAIN_MENU_NEWGAME);
        Point TempYPoint = new Point(325, 325);
        b.LocationOnScreen.Location = new Point(TempYPoint.X, TempYPoint.Y);

        GenericButton b1 = new GenericButton(GenericButton.MAIN_MENU_LOADGAME);
        b1.LocationOnScreen.Location = new Point(TempYPoint.X, TempYPoint.Y + 35);

        GenericButton b2 = new GenericButton(GenericButton.MAIN_MENU_SOUND);
        b2.LocationOnScreen.Location = new Point(TempYPoint.X, TempYPoint.Y + 70);

        GenericButton b3 = new GenericButton(GenericButton.MAIN_MENU_CREDITS);
        b3.LocationOnScreen.Location = new Point(TempYPoint.X, TempYPoint.Y + 105);

        GenericButton b4 = new GenericButton(GenericButton.MAIN_MENU_QUIT);
        b4.LocationOnScreen.Location = new Point(TempYPoint.X, TempYPoint.Y + 140);

        Buttons.Add(b);
        Buttons.Add(b1);
        Buttons.Add(b2);
        Buttons.Add(b3);
        Buttons.Add(b4);
    }

    /// <summary>
    /// Unlike the other windows, this does not skip disabled buttons: any button whose rectangle
    /// holds the point acts.
    /// </summary>
    public override void HandleOnLeftMouseUp(Point mouseLoc)
    {
        //NOT common:
        foreach (GenericButton b in Buttons)
        {
            if (b.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y))
            {
                switch (b.m_ButtonType)
                {
                    // Builds the new-game sequence in step order. Windows from an earlier sequence
                    // are disposed first. With N chapters in "Chapter 1", index 0 is the Yes/No
                    // confirmation, 1..N are chapters, N+1 is the stats sheet for a new Character,
                    // N+2..N+9 are the eight party selections and N+10 is PartyConfirmation.
                    case GenericButton.MAIN_MENU_NEWGAME:
                        TerraAegrus.bDim = true;
                        if (GenericWindow.aNewGameSequence != null)
                        {
                            foreach (GenericWindow win in aNewGameSequence)
                            {
                                win.Dispose();
                            }
                        }
                        System.GC.Collect();

                        GenericWindow.aNewGameSequence = new ArrayList();
                        GenericWindow.aNewGameSequence.Add(new GenericMessageBox(GenericWindow.START_NEW_PARTY_MSG, TerraAegrus.STATE.START_SEQUENCE,
                                                                GenericMessageBox.SCREEN_LOC_INTRO, GenericMessageBox.MB_YESNO));

                        foreach (ChapterClass iter in Globals.g_All_Chapters_Hash["Chapter 1"])
                        {
                            GenericWindow.aNewGameSequence.Add(new Chapter(iter, TerraAegrus.CURRENT_STATE));
                        }
                        GenericWindow.aNewGameSequence.Add(new CharacterSheetStats(new Character(), true, TerraAegrus.CURRENT_STATE));

                        // Lysander is the only selection built with false as its third argument;
                        // the selection order here differs from AllCompanions (Hazma comes before
                        // Saskia).
                        GenericWindow.aNewGameSequence.Add(new PartySelection("Lysander", "Bitmaps\\PartySelection\\Lysander.png", false, true));
                        GenericWindow.aNewGameSequence.Add(new PartySelection("Urso", "Bitmaps\\PartySelection\\Urso.png", true, true));
                        GenericWindow.aNewGameSequence.Add(new PartySelection("Alit", "Bitmaps\\PartySelection\\Alit.png", true, true));
                        GenericWindow.aNewGameSequence.Add(new PartySelection("Zeke", "Bitmaps\\PartySelection\\Zeke.png", true, true));
                        GenericWindow.aNewGameSequence.Add(new PartySelection("Hazma", "Bitmaps\\PartySelection\\Hazma.png", true, true));
                        GenericWindow.aNewGameSequence.Add(new PartySelection("Saskia", "Bitmaps\\PartySelection\\Saskia.png", true, true));
                        GenericWindow.aNewGameSequence.Add(new PartySelection("Madoc", "Bitmaps\\PartySelection\\Madoc.png", true, true));
                        GenericWindow.aNewGameSequence.Add(new PartySelection("Gareth", "Bitmaps\\PartySelection\\Gareth.png", true, true));
                        GenericWindow.aNewGameSequence.Add(new PartyConfirmation());

                        // Resetting to 0 makes the confirmation box at index 0 the active step.
                        GenericWindow.iNewGameSequenceIterator = 0;
                        GenericWindow.bIsFirstSequence = true;
                        break;

                    case GenericButton.MAIN_MENU_CREDITS:
                        TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");
                        TerraAegrus.genericWindow = new Credits();
                        break;

                    // Stored in its own field rather than genericWindow, so the sound options open
                    // over the title screen without replacing it.
                    case GenericButton.MAIN_MENU_SOUND:
                        TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");
                        TerraAegrus.bDim = true;
                        TerraAegrus.genericSoundOptionsWindow = new SoundOptionsWindow(new Point(225, 200), TerraAegrus.CURRENT_STATE);
                        break;

                    case GenericButton.MAIN_MENU_LOADGAME:
                        TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");
                        TerraAegrus.genericWindow = new LoadGame(TerraAegrus.CURRENT_STATE);
                        break;

                    // Saves the configuration, shuts down SDL and ends the process with code 0;
                    // the break after it is never reached.
                    case GenericButton.MAIN_MENU_QUIT:
                        TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");
                        TerraAegrus.UpdateConfigXML();
                        Sdl.SDL_Quit();
                        System.Environment.Exit(0);
                        break;
                }//End switch ButtonType =---

            }//End if mouse point is in rect
        }//End foreach b 
    }//End HandleOnLeftMouseUp

    public override void Draw()
    {
        base.Draw();
        // Drawn after base.Draw so the version text sits above the background.
        TerraAegrus.m_FontEngine.DrawText(("Version: " + version), new Point(0, 580), Color.Wheat);
    }

    public override void OnInit(){}

    /// <summary>
    /// Escape exits at once; unlike the Quit button, this path does not call UpdateConfigXML.
    /// </summary>
    public override void HandleOnKeyPress(int asciiValue)
    {
        if (asciiValue == 27)
        {
            Sdl.SDL_Quit();
            System.Environment.Exit(0);
        }
    }
    /// <summary>
    /// Closing the title screen always ends the program.
    /// </summary>
    public override void CloseWindow()
    {
        Sdl.SDL_Quit();
        System.Environment.Exit(0);
    }
}//End class

//--------------------------------------------------Registration------------------------------------------------------

public class Registration : GenericWindow
{
    private Rectangle locationOfEnterCodeBox;
    private TerraAegrus.STATE returnToWorldMapState = TerraAegrus.STATE.START_SEQUENCE;
    private Point locationOfTitle = new Point();
    /// <summary>
    /// Cursor blink phase; a "|" follows the typed code while it is true.
    /// </summary>
    private bool toggleBlink = true;
    /// <summary>
    /// Frame time summed since the last blink toggle.
    /// </summary>
    public float m_ElapsedTime;
    /// <summary>
    /// sLicenseCode holds everything typed; sLicenseCodeDisplay is the same text, shortened from
    /// the left with a "..." prefix to fit 200 px.
    /// </summary>
    private string sLicenseCode="";
    private string sLicenseCodeDisplay="";
    private Point pLicenseCodeStringLocation;
    private bool bDisplayInvalidCodeWarning = false;
    private string sINVALID_CODE_WARNING = "Invalid Code. Please make sure you typed it in EXACTLY as you got it.";
    private string sVALID_CODE = "Thank for you purchasing Terra Aegrus 2! You now have unrestricted access to explore the entire kingdom.  Good luck!";
    private Point pDisplayInvalidCodeWarningLoc;
    private bool bIS_FULL_VERSION = true;

    /// <summary>
    /// Lays out the window relative to pScreenLocation: the enter-code button at (+15, +75), the
    /// input box 106 px to its right at 215x32, typed text inset by 5 px, the invalid-code warning
    /// 40 px below the button, and OK at (+198, +185). When the game already counts as the full
    /// version, the stored key is loaded and the enter-code button is hidden.
    /// </summary>
    public Registration(TerraAegrus.STATE inReturnToWorldMapState, Point pScreenLocation)
    {
        returnToWorldMapState = inReturnToWorldMapState;
        this.Name = "Registration";
        this.ScreenLocation = pScreenLocation;
        size = new Size(350, 200);
        // Centres the title: for a window at x 225 and 350 wide, the text starts at 225 + 175
        // minus CalculateNameOffset("Registration").
        locationOfTitle = new Point(this.ScreenLocation.X + size.Width / 2 - GenericWindow.CalculateNameOffset(this.Name), this.ScreenLocation.Y + 5);
        this.Visible = true;
        surfaceBitmap = MyTexture.CreateSurface("Bitmaps\\m_MsgBox.png", true);
        
        GenericButton b = new GenericButton(GenericButton.ENTER_CODE);
        b.IsVisible = true;
        b.LocationOnScreen.Location = new Point(this.ScreenLocation.X + 15, this.ScreenLocation.Y + 75);

        locationOfEnterCodeBox = new Rectangle(new Point(b.LocationOnScreen.X + 96 + 10, b.LocationOnScreen.Y), new Size(215, 32));
        pLicenseCodeStringLocation = new Point(locationOfEnterCodeBox.X + 5, locationOfEnterCodeBox.Y + 5);
        pDisplayInvalidCodeWarningLoc = new Point(b.LocationOnScreen.X, b.LocationOnScreen.Y + 40);

        GenericButton b0 = new GenericButton(GenericButton.OK);
        b0.IsVisible = true;
        b0.LocationOnScreen.Location = new Point((this.ScreenLocation.X + 180) + 18, this.ScreenLocation.Y + 175 + 10);
        
        Buttons.Add(b0);
        Buttons.Add(b);

        bIS_FULL_VERSION = ShareWare.IsFullVersion();
        if (bIS_FULL_VERSION)
        {
            sLicenseCode = ShareWare.GetCurrentLicenseKeyFromRegistry();
            b.IsVisible = false;
        }

        TerraAegrus.soundController.PlaySound("SoundData\\Popup.wav");

    }//End Window 
    
    /// <summary>
    /// OK closes through the overload that reports the pressed button; ENTER_CODE runs the same
    /// validation as the Enter key.
    /// </summary>
    public override void HandleOnLeftMouseUp(Point mouseLoc)
    {
        foreach (GenericButton b in Buttons)
        {
            if (!b.ButtonState.Equals(GenericButton.STATE.IsDisabled))
            {
                if (b.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y))
                {
                    switch (b.m_ButtonType)
                    {
                        case GenericButton.OK:
                            TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");
                            CloseWindow(GenericButton.BUTTON_PRESSED.OK);
                            break;

                        case GenericButton.ENTER_CODE:
                            TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");
                            HandleEnterCodeButtonClick();
                            break;
                    }//End Switch
                }//End If

            }//
        }//End foreach
    }//End Handle

    /// <summary>
    /// Full version shows the thank-you text. Otherwise the prompt, the input box and the typed
    /// code are drawn, and the code's trailing "|" is toggled once the accumulated
    /// TerraAegrus.elapsedTime reaches 0.5, so it is shown for one such interval and hidden for the
    /// next.
    /// </summary>
    public override void Draw()
    {
        base.Draw();
        TerraAegrus.m_FontEngine.DrawText(this.Name, locationOfTitle, Color.Blue);

        if (bIS_FULL_VERSION)
        {
            TerraAegrus.m_FontEngine.DrawTextInBox(sVALID_CODE, 40, new Point(this.ScreenLocation.X + 25, this.ScreenLocation.Y + 25), Color.Black);
        }
        else
        {
            TerraAegrus.m_FontEngine.DrawTextInBox("Please enter your License Code to unlock this game.", 45, new Point(this.ScreenLocation.X + 25, this.ScreenLocation.Y + 25), Color.Black);

            m_ElapsedTime += TerraAegrus.elapsedTime;
            if (this.m_ElapsedTime >= 0.5)
            {
                if (toggleBlink)
                {
                    toggleBlink = false;
                }
                else
                {
                    toggleBlink = true;
                }
                m_ElapsedTime = 0;
            }

            OnPaintHelper.DrawRectangle(locationOfEnterCodeBox, Color.Black, 2f);
            if (toggleBlink)
            {
                TerraAegrus.m_FontEngine.DrawText(sLicenseCodeDisplay+"|", pLicenseCodeStringLocation, Color.Black);
            }
            else
            {
                TerraAegrus.m_FontEngine.DrawText(sLicenseCodeDisplay, pLicenseCodeStringLocation, Color.Black);
            }
        }
        
        // Shown in either state until a later successful entry clears it.
        if (bDisplayInvalidCodeWarning)
        {
            TerraAegrus.m_FontEngine.DrawTextInBox(sINVALID_CODE_WARNING, 45, pDisplayInvalidCodeWarningLoc, Color.Red);
        }
    }//End Draw

    public override void OnInit() 
    { 
    }

    /// <summary>
    /// Enter (13) submits in any state. Once the full version is active, all other keys are
    /// ignored. Backspace (8) removes the last character and does nothing on an empty code. Code 22
    /// appends the whole clipboard text; any other code is appended as one character.
    /// </summary>
    public override void HandleOnKeyPress(int asciiValue)
    {
        if (asciiValue == 13)
        {
            HandleEnterCodeButtonClick();
            return;
        }
        else if (bIS_FULL_VERSION)
        {
            return;
        }
        else if (asciiValue == 8)
        {
            if (sLicenseCode.Length == 0)
            {
            }
            else
            {
                sLicenseCode = sLicenseCode.Substring(0, sLicenseCode.Length - 1);
            }
        }
        else
        {
            string nextChar = ((char)asciiValue).ToString();
            if (asciiValue == 22)//ctrl+v
            {
                nextChar = GetStringFromClipBoard();
            }
            sLicenseCode = sLicenseCode + nextChar;
        }
        // Rebuilds the display string from the full code, then measures it through DrawText at a
        // point above the screen.
        sLicenseCodeDisplay = sLicenseCode;
        int width = 0;
        TerraAegrus.m_FontEngine.DrawText(sLicenseCodeDisplay, new Point(0, -50), Color.Black, Color.Black, Color.Black, out width);
        // While the text is wider than 200 px, adds a "..." prefix if missing, then removes the
        // two characters after it. "ABCDEFG" becomes "...ABCDEFG", then "...CDEFG"; if still too
        // wide, it becomes "...EFG".
        while (width > 200)
        {
            string dots = sLicenseCodeDisplay.Substring(0, 3);
            if(!dots.Equals("..."))
            {
                sLicenseCodeDisplay = "..." + sLicenseCodeDisplay;
            }
            sLicenseCodeDisplay = sLicenseCodeDisplay.Substring(0, 3) + sLicenseCodeDisplay.Substring(5);
            TerraAegrus.m_FontEngine.DrawText(sLicenseCodeDisplay, new Point(0, -50), Color.Black, Color.Black, Color.Black, out width);
        }
    }
    
    /// <summary>
    /// Does nothing once the full version is active. WriteValidKeyToRegistry's result decides
    /// success. On success the full-version flag is re-read from the registry, not taken from that
    /// result, every ENTER_CODE button is hidden and the warning is cleared. On failure an error
    /// sound plays and the warning is shown.
    /// </summary>
    private void HandleEnterCodeButtonClick()
    {
        if (bIS_FULL_VERSION)
        {
            return;
        }
        if (ShareWare.WriteValidKeyToRegistry(sLicenseCode))
        {
            bIS_FULL_VERSION = ShareWare.CheckRegistryForFullVersion();
            foreach (GenericButton b in Buttons)
            {
                if (b.m_ButtonType.Equals(GenericButton.ENTER_CODE))
                {
                    b.IsVisible = false;
                }
            }
            bDisplayInvalidCodeWarning = false;
        }
        else
        {
            TerraAegrus.soundController.PlaySound("SoundData\\Error.wav");
            bDisplayInvalidCodeWarning = true;
        }
    }

    /// <summary>
    /// Does nothing, so closing only goes through the overload that takes the pressed button.
    /// </summary>
    public override void CloseWindow()
    {
    }

    /// <summary>
    /// Sends the button to the party's hot spots first, so PartyOfCharacters.g_CharacterParty must
    /// exist. If a new-game sequence exists, every window in it is disposed and the list is cleared
    /// and nulled. Otherwise the game's buttons are refreshed and the global message box is
    /// cleared. Finally the screen is undimmed, the saved state restored and world map drawing
    /// turned back on.
    /// </summary>
    public void CloseWindow(GenericButton.BUTTON_PRESSED ButtonPressed)
    {
        PartyOfCharacters.g_CharacterParty.m_HotSpots.SendReturnCode(ButtonPressed);

        if (GenericWindow.aNewGameSequence != null)
        {
            foreach (GenericWindow win in aNewGameSequence)
            {
                win.Dispose();
            }
            System.GC.Collect();
            GenericWindow.aNewGameSequence.Clear();
            GenericWindow.aNewGameSequence = null;
            System.GC.Collect();
        }
        else
        {
            Game.ta.ManageButtons();
            TerraAegrus.genericMessageBox = null;
        }

        TerraAegrus.bDim = false;
        TerraAegrus.CURRENT_STATE = returnToWorldMapState;
        Globals.g_bDrawWorldMap = true;
    }//End CloseWindow
}//End class

//--------------------------------------------------MessageBox------------------------------------------------------

public class GenericMessageBox : GenericWindow
{
    /// <summary>
    /// Type codes passed to the constructor: 0 shows a single OK button, 1 shows Yes and No.
    /// </summary>
    public static readonly int MB_OK = 0;
    public static readonly int MB_YESNO = 1;
    /// <summary>
    /// Preset positions: one for boxes over the world map, one for the new-game confirmation.
    /// </summary>
    public static readonly Point SCREEN_LOC_WORLD_MAP = new Point(130, 200);
    public static readonly Point SCREEN_LOC_INTRO = new Point(219, 165);
    private int mb_type;
    private string textInBox = "";
    /// <summary>
    /// Refreshed by every Draw from the text layout, and used by HandleURLlink on mouse release.
    /// </summary>
    private ArrayList clickableWordsMessageBox = null;

    private TerraAegrus.STATE returnToWorldMapState = TerraAegrus.STATE.START_SEQUENCE;

    /// <summary>
    /// Always adds exactly three buttons (OK, Yes, No), in that order. Those not used by MB_TYPE
    /// stay hidden and disabled, so the mouse handlers skip them. For an unknown type all three
    /// stay disabled and only the keyboard can close the box. At SCREEN_LOC_INTRO (219, 165): Yes
    /// sits at (234, 345), No at (417, 345) and OK at (325, 345).
    /// </summary>
    public GenericMessageBox(string str, TerraAegrus.STATE inReturnToWorldMapState, Point pScreenLocation, int MB_TYPE)
    {
        mb_type = MB_TYPE;
        textInBox = str;
        returnToWorldMapState = inReturnToWorldMapState;
        this.Name = "GenericMessageBox";
        this.ScreenLocation = pScreenLocation;
        size = new Size(350, 200);
        this.Visible = true;

        surfaceBitmap = MyTexture.CreateSurface("Bitmaps\\m_MsgBox.png", true);
        GenericButton b = new GenericButton(GenericButton.OK);
        b.IsVisible = false;
        b.ButtonState = GenericButton.STATE.IsDisabled;
        
        
        GenericButton b0 = new GenericButton(GenericButton.YES);
        b0.IsVisible = false;
        b0.ButtonState = GenericButton.STATE.IsDisabled;
        
        GenericButton b1 = new GenericButton(GenericButton.NO);
        b1.IsVisible = false;
        b1.ButtonState = GenericButton.STATE.IsDisabled;
        Point TempPoint;//Height of window is 200 pixels
        if (mb_type == MB_OK)
        {
            b = new GenericButton(GenericButton.OK);
            TempPoint = new Point((this.ScreenLocation.X + 15) + 91, (this.ScreenLocation.Y + 180));
            b.LocationOnScreen.Location = new Point(TempPoint.X, TempPoint.Y);
            b.m_Name = "OK";
            b.IsVisible = true;
            b.ButtonState = GenericButton.STATE.IsUnpressed;
        }
        else if (mb_type == MB_YESNO)
        {
            b0 = new GenericButton(GenericButton.YES);
            TempPoint = new Point(this.ScreenLocation.X + 15, this.ScreenLocation.Y + 180);
            b0.LocationOnScreen.Location = new Point(TempPoint.X, TempPoint.Y);
            b0.m_Name = "Yes";
            b0.IsVisible = true;
            b0.ButtonState = GenericButton.STATE.IsUnpressed;

            b1 = new GenericButton(GenericButton.NO);
            TempPoint = new Point((this.ScreenLocation.X + 180) + 18, this.ScreenLocation.Y + 180);
            b1.LocationOnScreen.Location = new Point(TempPoint.X, TempPoint.Y);
            b1.m_Name = "No";
            b1.IsVisible = true;
            b1.ButtonState = GenericButton.STATE.IsUnpressed;
        }
        Buttons.Add(b);
        Buttons.Add(b0);
        Buttons.Add(b1);

        TerraAegrus.soundController.PlaySound("SoundData\\Popup.wav");
    }//End Window

    /// <summary>
    /// Yes on a box inside the new-game sequence advances to the next step and calls its OnInit
    /// instead of closing. From the confirmation at index 0 that is index 1, the first chapter.
    /// Without a sequence, Yes closes like the other buttons.
    /// </summary>
    public override void HandleOnLeftMouseUp(Point mouseLoc)
    {
        foreach (GenericButton b in Buttons)
        {
            if (!b.ButtonState.Equals(GenericButton.STATE.IsDisabled))
            {
                if (b.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y))
                {
                    switch (b.m_ButtonType)
                    {
                        case GenericButton.YES:
                            TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");
                            GenericWindow.iNewGameSequenceIterator++;

                            if (GenericWindow.aNewGameSequence != null)
                            {
                                ((GenericWindow)GenericWindow.aNewGameSequence[iNewGameSequenceIterator]).OnInit();
                            }
                            else
                            {
                                CloseWindow(GenericButton.BUTTON_PRESSED.YES);
                            }
                            break;
                        case GenericButton.OK:
                            TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");
                            CloseWindow(GenericButton.BUTTON_PRESSED.OK);
                            break;
                        case GenericButton.NO:
                            TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");
                            CloseWindow(GenericButton.BUTTON_PRESSED.NO);
                            break;
                    }//End Switch
                }//End If
            }//
        }//End foreach
        
        // Runs after the button handling on every release, so a click on a link in the text opens
        // it even when no button was hit.
        HandleURLlink(clickableWordsMessageBox, mouseLoc);
    }//End Handle


    /// <summary>
    /// Draws the wrapped text after the background and buttons, with link colours, and keeps the
    /// returned clickable-word layout for the next mouse release.
    /// </summary>
    public override void Draw()
    {
        base.Draw();

        //+-12 here just to center it!
        clickableWordsMessageBox = TerraAegrus.m_FontEngine.DrawTextInBox(textInBox, 45, 
                                    new Point(this.ScreenLocation.X + 25 - 12, this.ScreenLocation.Y + 25), 
                                    Color.Black, 
                                    Color.Blue,
                                    Color.DarkViolet);

    }//End Draw

    public override void OnInit(){}

    /// <summary>
    /// Enter closes with OK even in a Yes/No box. In a Yes/No box, lowercase 'y' (121) and 'n'
    /// (110) answer; uppercase letters and Escape are ignored, since base is not called.
    /// </summary>
    public override void HandleOnKeyPress(int asciiValue)
    {
        if (asciiValue == 13)
        {
            CloseWindow(GenericButton.BUTTON_PRESSED.OK);
        }
        if (mb_type == MB_YESNO)
        {
            if (asciiValue == 121)
            {
                CloseWindow(GenericButton.BUTTON_PRESSED.YES);
            }
            if (asciiValue == 110)
            {
                CloseWindow(GenericButton.BUTTON_PRESSED.NO);
            }
        }
    }
    /// <summary>
    /// Does nothing; boxes close only through the overload that reports the pressed button.
    /// </summary>
    public override void CloseWindow()
    {
    }

    //Not TitleScreen
    public void CloseWindow(GenericButton.BUTTON_PRESSED ButtonPressed)
    {
        // Same teardown as Registration.CloseWindow: the pressed button is reported before any
        // sequence windows are disposed and the saved state is restored.
        PartyOfCharacters.g_CharacterParty.m_HotSpots.SendReturnCode(ButtonPressed);

        if (GenericWindow.aNewGameSequence != null)
        {
            foreach (GenericWindow win in aNewGameSequence)
            {
                win.Dispose();
            }
            System.GC.Collect();
            GenericWindow.aNewGameSequence.Clear();
            GenericWindow.aNewGameSequence = null;
            System.GC.Collect();
        }
        else
        {
            Game.ta.ManageButtons();
            TerraAegrus.genericMessageBox = null;
        }
        
        
        TerraAegrus.bDim = false;
        TerraAegrus.CURRENT_STATE = returnToWorldMapState;
        Globals.g_bDrawWorldMap = true;
    }//End CloseWindow
}//End class
