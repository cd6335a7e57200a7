/*
 * Lets the player switch sound effects and music on or off, and set each volume by clicking along
 * a bar track. The constructor adds OK, the effects checkbox and the music checkbox in that order,
 * and later code reaches the checkboxes as Buttons[1] and Buttons[2]. Each volume is held as a bar
 * count, with one bar worth 2 percent. Mouse-down turns a click position into a bar count and a
 * volume, mouse-up toggles the SoundController flags, and Draw paints one bar every 4 pixels.
 * Closing calls TerraAegrus.UpdateConfigXML and picks the next window from the current state.
 */
using System;
using System.Drawing;

/// <summary>
/// The window that contians the sound options, such as turning the volume and music down and on as well as
/// being able to turn the sound and music completely off and on.
/// </summary>
public class SoundOptionsWindow : GenericWindow
{
    /// <summary>
    /// rectSndEffect and rectMusicEffect are the clickable tracks in screen coordinates. rectSrcBar
    /// and rectSrcBarDisable are 3x12 source cells in the Buttons texture, one for an active bar
    /// and one for a greyed bar.
    /// </summary>
    private Rectangle rectSndEffect, rectMusicEffect, rectSrcBar,
                      rectSrcBarDisable;
    /// <summary>
    /// Bar counts per track. A count times 2, divided by 100, gives the volume, so 30 bars means
    /// 0.6.
    /// </summary>
    private int numOfSndFxBars = 0,
                numOfMusicBars = 0;

    /// <summary>
    /// State restored on close, but only when closing outside combat and outside the start
    /// sequence.
    /// </summary>
    private TerraAegrus.STATE returnToState = TerraAegrus.STATE.WORLDMAP;

    /// <summary>
    /// Calls the windows automatically.
    /// </summary>
    /// <param name="pScreenLocation">The screenlocation of the window.</param>
    /// <param name="returnTo">The state to return to on escape.</param>
    public SoundOptionsWindow(Point pScreenLocation,TerraAegrus.STATE returnTo)
    {
        returnToState = returnTo;
        Name = "SoundEffects";
        ScreenLocation = pScreenLocation;
        size = new Size(350, 200);
        Visible = true;

        surfaceBitmap = MyTexture.CreateSurface("Bitmaps\\m_MsgBox.png", true);
        
        
        GenericButton okButton = new GenericButton(GenericButton.OK);
        // Every control is placed relative to ScreenLocation, so the whole window moves with the
        // constructor argument.
        Point myLoc = new Point(ScreenLocation.X + 175, ScreenLocation.Y + 160 + 32);
        okButton.LocationOnScreen.Location = new Point(myLoc.X, myLoc.Y);

        GenericButton SoundEnable = new GenericButton(GenericButton.PARTY_SMALL_CHECKBOX);
        myLoc = new Point(ScreenLocation.X + 35, ScreenLocation.Y + 44);
        // The checkboxes start from the global flags, so the window shows settings made elsewhere.
        SoundEnable.IsChecked = SoundController.g_bPlaySound;
        SoundEnable.LocationOnScreen.Location = new Point(myLoc.X, myLoc.Y);
        SoundEnable.m_Name = "SoundSFXButton";

        GenericButton MusicEnable = new GenericButton(GenericButton.PARTY_SMALL_CHECKBOX);
        myLoc = new Point(ScreenLocation.X + 35, ScreenLocation.Y + 98);
        MusicEnable.IsChecked = SoundController.g_bPlayMusic;
        MusicEnable.LocationOnScreen.Location = new Point(myLoc.X, myLoc.Y);
        MusicEnable.m_Name = "MusicButton";

        Buttons.Add(okButton);
        Buttons.Add(SoundEnable);
        Buttons.Add(MusicEnable);

        rectSrcBar = new Rectangle(new Point(133, 379), new Size(3, 12));
        rectSndEffect = new Rectangle(new Point(ScreenLocation.X + 74, ScreenLocation.Y + 59), new Size(201, 14));
        rectMusicEffect = new Rectangle(new Point(ScreenLocation.X + 74, ScreenLocation.Y + 113), new Size(201, 14));
        rectSrcBarDisable = new Rectangle(new Point(137, 379), new Size(3, 12));

        // Converts a volume to a bar count, truncating. A music volume of 0.6 gives (int)(60 / 2)
        // = 30 bars, and 0.55 gives 27.
        numOfMusicBars = (int)((TerraAegrus.soundController.GetMusicVolume() * 100) / 2);
        numOfSndFxBars = (int)((SoundController.g_volSndEfx * 100) / 2);
    }

    /// <summary>
    /// When the user lets off the buttons this funciton then gets called, I REPEAT then this gets called.
    /// </summary>
    /// <param name="mouseLoc">The location of the mouse when the button is let off.</param>
    public override void HandleOnLeftMouseUp(Point mouseLoc)
    {
        Log.WriteToLog("Inside Sound Options On Handle UP!!!");
        foreach (GenericButton b in Buttons)
        {
            // The loop does not stop at a hit, so every button containing the point is processed.
            if (b.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y))
            {
                switch (b.m_ButtonType)
                {
                    case GenericButton.OK: // OK Button
                        TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");
                        CloseWindow();
                        break;
                    case GenericButton.PARTY_SMALL_CHECKBOX: // Radio button
                        // Unchecking only clears the flag, and pauses music for the music box. The
                        // bar count is kept, so checking the box again restores the same level.
                        if (b.IsChecked)
                        {
                            b.IsChecked = false;
                            if (b.m_Name.Equals("MusicButton"))
                            {
                                SoundController.g_bPlayMusic = false;
                                TerraAegrus.soundController.PauseMusic();
                            }
                            else
                            {
                                SoundController.g_bPlaySound = false;
                            }
                            
                        }
                        else
                        {
                            b.IsChecked = true;
                            if (b.m_Name.Equals("MusicButton"))
                            {
                                // Reapplies the stored level before music is enabled. For example,
                                // 30 bars gives 30*2/100 = 0.6.
                                TerraAegrus.soundController.SetMusicVolume(((float)numOfMusicBars*2)/100, true, false);
                                SoundController.g_bPlayMusic = true;
                                // With no current playback handle, the current song is started.
                                // Otherwise the paused music resumes.
                                if (TerraAegrus.soundController.playingsound == null)
                                {
                                        TerraAegrus.soundController.PlayMusic(SoundController.g_CurrentSong, false);
                                }
                                else
                                    TerraAegrus.soundController.UnPauseMusic();
                            }
                            else
                            {
                                SoundController.g_bPlaySound = true;
                            }
                        }
                        break;
                }
            }
        }

    }

    /// <summary>
    /// Occurs when the user presses a key in the window.  Since there is only the ok button,
    /// we just close if the user press enter.
    /// </summary>
    /// <param name="asciiValue">The value of the key that is pressed</param>
    public override void HandleOnKeyPress(int asciiValue)
    {
        base.HandleOnKeyPress(asciiValue);
        if (asciiValue == 13)
        {
            CloseWindow();
        }
    }
    /// <summary>
    /// When the user initially clicks down on the mouse.
    /// </summary>
    /// <param name="mouseLoc">The location of where the mouse is</param>
    public override void HandleOnLeftMouseDown(Point mouseLoc)
    {
        base.HandleOnLeftMouseDown(mouseLoc);

        float pClicked, bars;
        // A track responds only while its checkbox is checked. The checkboxes are read by
        // position: Buttons[2] for music and Buttons[1] for effects.
        if (rectMusicEffect.Contains(mouseLoc.X, mouseLoc.Y) && Buttons[2].IsChecked)
        {       
            // Worked example: a click 100 pixels into the 201-pixel track gives bars = 100/201*100
            // ≈ 49.75, a count of (int)24.875 + 1 = 25, and a volume of about 0.4975. Because of
            // the +1, even a click at the left edge (offset 0, volume 0) shows one bar.
            pClicked = (float)mouseLoc.X - rectMusicEffect.Location.X;
            bars = (pClicked / rectMusicEffect.Width) * 100;
            numOfMusicBars = (int)(bars /2f)+1;
            // Contains allows offsets 0 to 200. Offsets 199 and 200 both give a count of 50, and
            // the volume is then forced to exactly 1.0 instead of about 0.99.
            if (numOfMusicBars == 50) bars = 100;
            TerraAegrus.soundController.SetMusicVolume((float)(bars) / 100, true,true);
        }
        if (rectSndEffect.Contains(mouseLoc.X, mouseLoc.Y) && Buttons[1].IsChecked)
        {
            pClicked = (float)mouseLoc.X - rectSndEffect.Location.X;
            bars = (pClicked / rectSndEffect.Width)*100;
            numOfSndFxBars = (int)(bars / 2f)+1;
            if (numOfSndFxBars == 50) bars = 100;
            // The effects volume is written straight to the global, and the popup sound plays
            // right away as a sample.
            SoundController.g_volSndEfx = (float)(bars) / 100;
            TerraAegrus.soundController.PlaySound("SoundData\\POPUP.WAV");
        }
    }

    public override void OnInit()
    {
    }

    /// <summary>
    /// Draws everything that was Initialized and created in the constructor.
    /// </summary>
    public override void Draw()
    {
        base.Draw();
        TerraAegrus.m_FontEngine.DrawText("Options", new Point(ScreenLocation.X + (140), ScreenLocation.Y + 15), Color.Black);

        TerraAegrus.m_FontEngine.DrawText("Effect Volume:", new Point(rectSndEffect.Location.X, rectSndEffect.Location.Y - 20), Color.Black);
        // The 205x18 outline sits 3 pixels left of and 2 above the 201x14 track, framing it.
        OnPaintHelper.DrawRectangle(new Rectangle(new Point(rectSndEffect.Location.X - 3, rectSndEffect.Location.Y - 2), new Size(205, 18)), Color.Black, 1f);

        TerraAegrus.m_FontEngine.DrawText("Music Volume:", new Point(rectMusicEffect.Location.X, rectMusicEffect.Location.Y - 20), Color.Black);
        // This uses the effects track's X, which equals the music track's because both are
        // ScreenLocation.X + 74.
        OnPaintHelper.DrawRectangle(new Rectangle(new Point(rectSndEffect.Location.X - 3, rectMusicEffect.Location.Y - 2), new Size(205, 18)), Color.Black, 1f);
        
        int iterator = 0;
        // Bars are spaced 4 pixels apart, so 50 bars span offsets 0 to 199 inside the 201-pixel
        // track. Greyed bars are drawn while the checkbox is off.
        for (int i = 0; i < numOfMusicBars; ++i)
        {
            if(Buttons[2].IsChecked)
                MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(rectSrcBar, new Point(rectMusicEffect.X + iterator, rectMusicEffect.Y + 1));
            else
                MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(rectSrcBarDisable, new Point(rectMusicEffect.X + iterator, rectMusicEffect.Y + 1));
            iterator += 4;
        }

        iterator = 0;
        for (int i = 0; i < numOfSndFxBars; ++i)
        {
            if (Buttons[1].IsChecked)
                MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(rectSrcBar, new Point(rectSndEffect.X + iterator, rectSndEffect.Y + 1));
            else
                MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(rectSrcBarDisable, new Point(rectSndEffect.X + iterator, rectSndEffect.Y + 1));
            iterator += 4;
        }
    }

    /// <summary>
    /// Closes the window to take you back to the world map.
    /// </summary>
    public override void CloseWindow()
    {
        Game.ta.ManageButtons();
        TerraAegrus.UpdateConfigXML();
        // Picks the next window by state: the title screen during the start sequence, the
        // world-map main menu outside combat, and no replacement window in combat.
        if (TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.START_SEQUENCE)
        {
            TerraAegrus.genericWindow = new TitleScreen();
        }
        else if (TerraAegrus.CURRENT_STATE != TerraAegrus.STATE.COMBAT)
        {
            TerraAegrus.bShowWorldMap_MainMenu = true;
            TerraAegrus.bDim = true;
            // The menu is built with the current state before CURRENT_STATE is reset to
            // returnToState, so these two steps must stay in this order.
            TerraAegrus.genericWindow = new WorldMapMainMenu(TerraAegrus.CURRENT_STATE);
            Globals.g_bDrawWorldMap = true;
            TerraAegrus.CURRENT_STATE = returnToState;
        }
        // Dispose and KillSoundOptions run on every path, after the next window has been chosen.
        this.Dispose();
        KillSoundOptions();
    }
}
