using System;
using static TerraAegrus;
using static Globals;
using System.Collections;
using System.Drawing;
using Tao.Sdl;
using Tao.OpenGl;

/// <summary>
/// Main menu window with new game, load, save, options and exit buttons.
/// </summary>
public class WorldMapMainMenu : GenericWindow {
    #region Class-Level Fields
    /// <summary>
    /// State restored by CloseWindow; the load, save and options windows are given the current
    /// state rather than this one.
    /// </summary>
    private STATE returnToState = STATE.WORLDMAP;
    #endregion

    #region Framework

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="returnTo"> State to return to when the window closes.</param>
	public WorldMapMainMenu(STATE returnTo) {
        returnToState = returnTo;
		Name = "WorldMapMainMenu";
		this.ScreenLocation = new Point(250, 200);
		this.size = new Size(300, 300);
		this.Visible = true;
        surfaceBitmap = MyTexture.CreateSurface("Bitmaps\\m_MainMenu.png", true);

		//
        // Create the main window buttons
        //
		GenericButton newGameButton = new GenericButton(GenericButton.MAIN_MENU_NEWGAME);
        // Buttons sit in one column 44 pixels apart; with the window at (250, 200) the first is at
        // (331, 227) and the sixth at (331, 447).
        Point loc = new Point(74 + ScreenLocation.X + 7, 42 + ScreenLocation.Y - 15);
        newGameButton.LocationOnScreen.Location = new Point(loc.X, loc.Y);

		GenericButton loadGameButton = new GenericButton(GenericButton.MAIN_MENU_LOADGAME);
		loadGameButton.LocationOnScreen.Location = new Point(loc.X, loc.Y + 44);

        GenericButton saveGameButton = new GenericButton(GenericButton.MAIN_MENU_SAVE_GAME);
        saveGameButton.LocationOnScreen.Location = new Point(loc.X, loc.Y + 88);

        GenericButton optionsButton = new GenericButton(GenericButton.MAIN_MENU_SOUND);
        optionsButton.LocationOnScreen.Location = new Point(loc.X, loc.Y + 132);

		GenericButton exitButton = new GenericButton(GenericButton.MAIN_MENU_QUIT);
		exitButton.LocationOnScreen.Location = new Point(loc.X, loc.Y + 176);

        GenericButton CancelOverlayButton = new GenericButton(GenericButton.MAIN_MENU_RETURN_TO_GAME);
        CancelOverlayButton.LocationOnScreen.Location = new Point(loc.X, loc.Y + 220);

        //
        // Add the buttons to this window.
        Buttons.Add(newGameButton);
		Buttons.Add(loadGameButton);
        Buttons.Add(saveGameButton);
        Buttons.Add(optionsButton);
		Buttons.Add(exitButton);
        Buttons.Add(CancelOverlayButton);
    }

	/// <summary>
	/// Clicking one of the buttons.
	/// </summary>
	/// <param name="mouseLoc"> Current location of the mouse cursor.</param>
	public override void HandleOnLeftMouseUp(Point mouseLoc) 
    {
		foreach (GenericButton aButt in Buttons) 
        {
			if (aButt.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y)) 
            {
                // The click sound plays for any button hit, including ones with no action.
                TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");

				switch(aButt.m_ButtonType) 
                {
                    case GenericButton.MAIN_MENU_NEWGAME:
                        TerraAegrus.bDim = true;
                        // A new game replaces any earlier sequence and starts at index 0; the list
                        // order is the order the player sees: message box, chapter 1 screens,
                        // Lysander's sheet, eight party pages, then confirmation.
                        aNewGameSequence = new ArrayList();
                        aNewGameSequence.Add(new GenericMessageBox(GenericWindow.START_NEW_PARTY_MSG,
                            returnToState, GenericMessageBox.SCREEN_LOC_INTRO, GenericMessageBox.MB_YESNO));

                        foreach (ChapterClass c in Globals.g_All_Chapters_Hash["Chapter 1"])
                        {
                            // Chapter screens return to the state current at the time of the
                            // click, not returnToState.
                            aNewGameSequence.Add(new Chapter(c, TerraAegrus.CURRENT_STATE));
                        }

                        // Add the Character Sheet for Lysander
                        aNewGameSequence.Add(new CharacterSheetStats(new Character(), true, returnToState));

                        // Build the Party Selection Sequence
                        aNewGameSequence.Add(new PartySelection("Lysander", "Bitmaps\\PartySelection\\Lysander.png", false, true));
                        aNewGameSequence.Add(new PartySelection("Urso", "Bitmaps\\PartySelection\\Urso.png", true, true));
                        aNewGameSequence.Add(new PartySelection("Alit", "Bitmaps\\PartySelection\\Alit.png", true, true));
                        aNewGameSequence.Add(new PartySelection("Zeke", "Bitmaps\\PartySelection\\Zeke.png", true, true));
                        aNewGameSequence.Add(new PartySelection("Hazma", "Bitmaps\\PartySelection\\Hazma.png", true, true));
                        aNewGameSequence.Add(new PartySelection("Saskia", "Bitmaps\\PartySelection\\Saskia.png", true, true));
                        aNewGameSequence.Add(new PartySelection("Madoc", "Bitmaps\\PartySelection\\Madoc.png", true, true));
                        aNewGameSequence.Add(new PartySelection("Gareth", "Bitmaps\\PartySelection\\Gareth.png", true, true));

                        // PartyConfirmation must stay last, as its CloseWindow finishes the
                        // sequence.
                        aNewGameSequence.Add(new PartyConfirmation());

                        iNewGameSequenceIterator = 0;
                        // Allows the ESCAPE key to be pressed during the new game sequence.
                        bIsFirstSequence = true;
                        // Set the game state to New Game Sequence
                        TerraAegrus.CURRENT_STATE = STATE.START_SEQUENCE;
                        break;

					case GenericButton.MAIN_MENU_LOADGAME:
						genericWindow = new LoadGame(TerraAegrus.CURRENT_STATE);
						break;

                    case GenericButton.MAIN_MENU_SAVE_GAME:
                        genericWindow = new SaveGame(TerraAegrus.CURRENT_STATE);
                        break;

                    case GenericButton.MAIN_MENU_SOUND:
                        TerraAegrus.bDim = true;
						genericWindow = new SoundOptionsWindow(new Point(155, 185), TerraAegrus.CURRENT_STATE);
						break;

					case GenericButton.MAIN_MENU_QUIT:
						// Exits the process at once with code 0, skipping any later cleanup.
						Sdl.SDL_Quit();
						Environment.Exit(0);
						break;

					case GenericButton.MAIN_MENU_RETURN_TO_GAME :    // Kill this window.
						CloseWindow();
						break;

                    case GenericButton.CANCEL:
                        break;

					// Invalid option selected. 
					default :       
						break;
				}//end switch
			}
		}
	}

    /// <summary>
    /// Handle hitting the enter key.
    /// </summary>
    /// <param name="asciiValue"> The ASCII value of the key that was pressed. </param>
    public override void HandleOnKeyPress(int asciiValue) {
        base.HandleOnKeyPress(asciiValue);

        // Hit the Enter key
        if (asciiValue == 13) {
            CloseWindow();
        }
    }

    /// <summary>
    /// Nothing needs to be initialised here.
    /// </summary>
    public override void OnInit() {
        // Do Nothing
    }


    /// <summary>
    /// Close the window.
    /// </summary>
    public override void CloseWindow() {
        // Clears the world-map menu, dimming and the child window before restoring the state the
        // menu was opened from.
        bShowWorldMap_MainMenu = false;
        g_bDrawWorldMap = true;
        genericWindow = null;
        bDim = false;
        g_bDrawWorldMap = true;
   
        CURRENT_STATE = returnToState;
    }

	#endregion





}
