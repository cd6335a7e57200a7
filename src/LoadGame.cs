using System;
using static TerraAegrus;
using static Globals;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using Tao.Sdl;
using Tao.OpenGl;


/// <summary>
/// Window to load a saved game. Loads from the SavedGames dir.
/// </summary>
public class LoadGame : GenericWindow {
    #region Class-Level Fields
    private FileInfo[] fi;
    private DirectoryInfo di;
    private List<SaveGameRect> SavedGameRects = new List<SaveGameRect>();
    
    private bool m_bDoubleClick = false;
    private STATE returnToState = STATE.WORLDMAP;
    #endregion

    #region Framework
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="returnTo"> State to return to when the window closes.</param>
    public LoadGame(STATE returnTo) {
        returnToState = returnTo;
        Name = "LoadGame";
        ScreenLocation = new Point(0, 0);
        size = new Size(800, 600);
        Visible = true;
        // The same background serves both the load and save screens.
        surfaceBitmap = MyTexture.CreateSurface("Bitmaps\\ChapterWindows\\LoadSaveGame", true);
        sDeleteConfirmation = MyTexture.CreateSurface("Bitmaps\\m_MsgBox.png", true);

        GenericButton loadButton = new GenericButton(GenericButton.MAIN_MENU_LOADGAME);
        loadButton.LocationOnScreen.Location = DefaultLocationBack;

        // The main-window Delete button; the two confirmation buttons are told apart from it only
        // by m_Name.
        GenericButton mainDeleteButton = new GenericButton(GenericButton.DELETE);
        mainDeleteButton.m_Name = "DeleteFromMainLoadWindow";
        mainDeleteButton.LocationOnScreen.Location = DefaultLocationNext;

        GenericButton mainCancelButton = new GenericButton(GenericButton.CANCEL);
        mainCancelButton.m_Name = "CancelFromMainLoadWindow";
        mainCancelButton.LocationOnScreen.Location = DefaultLocationFinish;

        GenericButton deleteButton = new GenericButton(GenericButton.DELETE);
        deleteButton.m_Name = "DeleteFromConfirmation";
        deleteButton.IsVisible = false;
        deleteButton.LocationOnScreen.Location = new Point(325, 315);

        GenericButton cancelButton = new GenericButton(GenericButton.CANCEL);
        cancelButton.m_Name = "CancelFromConfirmation";
        cancelButton.IsVisible = false;
        cancelButton.LocationOnScreen.Location = new Point(325, 355);

        //
        // Add the buttons to this window.
        Buttons.Add(loadButton);
        Buttons.Add(mainDeleteButton);
        Buttons.Add(mainCancelButton);
        Buttons.Add(deleteButton);
        Buttons.Add(cancelButton);

        // Load filenames into SavedGameRects list
        RefreshLoadSavedGames(0);
    }

    /// <summary>
    /// Refresh the list of saved games to load from.
    /// </summary>
    /// <param name="iSelected"> Index of the saved game to mark as selected.</param>
    public void RefreshLoadSavedGames(int iSelected) {
        SavedGameRects.Clear();

        di = new DirectoryInfo("SavedGames");
        // If the Directory doesnt exist, let's create it.
        if (!di.Exists) {
            // Creates the folder under the current directory so GetFiles below cannot fail on a
            // missing folder.
            String directoryToMake = Globals.LocalPath(Environment.CurrentDirectory + "\\SavedGames");
            Directory.CreateDirectory(directoryToMake);
            di = new DirectoryInfo("SavedGames");
        }

        fi = di.GetFiles("*.sav");

        string fileName;
        SaveGameRect aSavedGameRect;
        for (int i = 0; i < fi.GetLength(0); i++) {
            aSavedGameRect = new SaveGameRect();
            // Keeps only the file name of the full path; for
            // "C:\Game\SavedGames\slot.sav" this leaves "slot.sav".
            fileName = fi[i].Name;
            aSavedGameRect.sSavedGame = fileName;
            // Drops the 4 characters of ".sav" for display.
            aSavedGameRect.sDisplayName = fileName.Substring(0, fileName.Length - 4);
            aSavedGameRect.timeStamp = File.GetLastWriteTime(fi[i].FullName);
            SavedGameRects.Add(aSavedGameRect);
        }

        // added to new method so that we can re-sort the list
        SavedGameRects.Sort(new SaveGameRect.SortByTime());

        for (int i = 0; i < SavedGameRects.Count; i++) {
            aSavedGameRect = (SaveGameRect)SavedGameRects[i];
            if (i == iSelected) {
                aSavedGameRect.bIsSelected = true;
            }
            aSavedGameRect.id = i;
            // Rows are 45 pixels apart from y = 95: row 0 at 95, row 1 at 140.
            aSavedGameRect.rect.Location = new Point(240, 50 + 45 * (i + 1));
            aSavedGameRect.rect.Size = new Size(295, 25);
        }
    }

    /// <summary>
    /// Handle clicking of mouse button.
    /// </summary>
    /// <param name="mouseLoc"> Current location of the mouse cursor.</param>
    public override void HandleOnLeftMouseUp(Point mouseLoc) {
        foreach (GenericButton b in Buttons) {
            if (b.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y) && b.IsVisible) {

                String sFilename = "";
                switch (b.m_ButtonType) {
                    case GenericButton.CANCEL:
                        // Cancel in the confirmation hides only the confirmation; Cancel in the
                        // main window closes it, but not while the confirmation is up.
                        if (b.m_Name.Equals("CancelFromConfirmation")) {
                            bShowDeleteConfirmation = false;
                            foreach (GenericButton delb in Buttons) {
                                if (delb.m_Name.Equals("DeleteFromConfirmation")) delb.IsVisible = false;
                                if (delb.m_Name.Equals("CancelFromConfirmation")) delb.IsVisible = false;
                            }
                        } else {
                            if (bShowDeleteConfirmation) {
                                break;
                            }
                            CloseWindow();
                        }
                        TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");
                        b.ButtonState = GenericButton.STATE.IsPressed;
                        break;
                    case GenericButton.MAIN_MENU_LOADGAME:
                        LoadAGame();
                        b.ButtonState = GenericButton.STATE.IsPressed;
                        break;
                    case GenericButton.DELETE:
                        di = new DirectoryInfo("SavedGames");
                        int i = 0;
 
                        // The main Delete only opens a confirmation, and only when a game is
                        // selected; nothing is deleted here.
                        if (b.m_Name.Equals("DeleteFromMainLoadWindow")) {
                            if (this.bShowDeleteConfirmation) {
                                break;
                            }
                            TerraAegrus.soundController.PlaySound("SoundData\\POPUP.WAV");
                            foreach (SaveGameRect aF in SavedGameRects) {
                                if (aF.bIsSelected) {
                                    this.bShowDeleteConfirmation = true;
                                    foreach (GenericButton del in this.Buttons) {
                                        if (del.m_Name.Equals("DeleteFromConfirmation")) del.IsVisible = true;
                                        if (del.m_Name.Equals("CancelFromConfirmation")) del.IsVisible = true;
                                    }
                                    break;
                                }
                                i++;
                            }
                            b.ButtonState = GenericButton.STATE.IsUnpressed;
                        } else {
                            i = 0;
                            foreach (SaveGameRect aF in SavedGameRects) {
                                if (aF.bIsSelected) {
                                    sFilename = aF.sSavedGame;
                                    // Keeps the text after the first backslash, if any, as the
                                    // name to look up in the folder.
                                    sFilename = sFilename.Substring(sFilename.IndexOf(@"\") + 1);
                                    this.fi = di.GetFiles(sFilename);
                                    this.fi[0].Delete();
                                    this.bShowDeleteConfirmation = false;
                                    foreach (GenericButton del in this.Buttons) {
                                        if (del.m_Name.Equals("DeleteFromConfirmation")) del.IsVisible = false;
                                        if (del.m_Name.Equals("CancelFromConfirmation")) del.IsVisible = false;
                                    }
                                    break;
                                }
                            }
                            TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");

                            b.ButtonState = GenericButton.STATE.IsPressed;
                            // The list is re-read from disk after a delete and the entry at index
                            // i reselected; i stays 0 here.
                            RefreshLoadSavedGames(i);
                        }
                        break;
                    
                    case GenericButton.MAIN_MENU_SAVE_GAME:   //  Not Required....
                        break;
                }
            }
        }

        // While the confirmation shows, clicks on the list are ignored so the selection cannot
        // change under it.
        if (!this.bShowDeleteConfirmation) {
            bool found = false;
            int selOne = -1;
            // Check for selected Saved Game filename
            for (int i = 0; i < SavedGameRects.Count; i++) {
                if (SavedGameRects[i].rect.Contains(mouseLoc.X, mouseLoc.Y)) {
                    SavedGameRects[i].bIsSelected = true;
                    found = true;
                    selOne = i;

                    // A double click only loads when the following mouse-up lands on a row; the
                    // flag is cleared after every mouse-up.
                    if (m_bDoubleClick) {
                        Globals.LoadIntoMemorySavedGame(SavedGameRects[i].sSavedGame);
                        bShowWorldMap_MainMenu = false;
                        genericWindow = null;
                        bDim = false;
                        g_bDrawWorldMap = true;
                    }

                    break;
                }
            }

            // If found, toggle off others as not selected
            if (found) {
                // Only one row stays selected; a click outside all rows keeps the current
                // selection.
                for (int i = 0; i < SavedGameRects.Count; i++) {
                    if (i != selOne) {
                        SavedGameRects[i].bIsSelected = false;
                    }
                }
            }
        }
        m_bDoubleClick = false;
    }

    /// <summary>
    /// Help method to assist with clicking mouse over GenericButtons within the GenericWindow.
    /// </summary>
    /// <param name="mouseLoc"> Current location of the mouse cursor.</param>
    public override void HandleOnLeftMouseDown(Point mouseLoc) {
        foreach (GenericButton b in Buttons) {
            if (b.ButtonState != GenericButton.STATE.IsDisabled) {
                if (b.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y)) {
                    if (bShowDeleteConfirmation) {
                        if (b.m_Name != "DeleteFromConfirmation" || b.m_Name != "CancelFromConfirmation") {
                            b.ButtonState = GenericButton.STATE.IsUnpressed;
                        }
                    } else {
                        b.ButtonState = GenericButton.STATE.IsPressed;
                        break;
                    }
                } else {
                    b.ButtonState = GenericButton.STATE.IsUnpressed;
                }
            }
        }
    }

    /// <summary>
    /// Do Nothing...just here to complete the abstract base class.
    /// </summary>
    public override void OnInit() {
        // Do Nothing
    }

    /// <summary>
    /// Draw all elements of this window.
    /// </summary>
    public override void Draw() {
        OnPaintHelper.DrawBoarderAroundScreen();
        // The border is drawn first, so the background goes over it.
        surfaceBitmap.DrawMyTexture(new Rectangle(new Point(), surfaceBitmap.m_Size), new Point());

        // Draw the title
        m_FontEngine.DrawText("Load a Saved Game...", new Point(320, 32), Color.Black);

        foreach (SaveGameRect r in SavedGameRects) {
            if (r.bIsSelected) {
                OnPaintHelper.DrawFilledRectangle(new Point(r.rect.Location.X, r.rect.Location.Y - 1), new Size(293, r.rect.Size.Height), Color.Azure);
            }
            // Row frames are drawn after the highlight so the highlight sits behind them.
            MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(0, 961), new Size(296, 35)), new Point(r.rect.Location.X, r.rect.Location.Y - 6));
            m_FontEngine.DrawText(r.sDisplayName, new Point(r.rect.X + 8, r.rect.Y + 2), Color.Black);
        }

        if (bShowDeleteConfirmation) {
            sDeleteConfirmation.DrawMyTexture(new Rectangle(new Point(), sDeleteConfirmation.m_Size), new Point(225, 200));
            m_FontEngine.DrawTextInBox("Are you sure you want to delete this file?", 30, new Point(325, 235), Color.Black);
        }

        // Buttons draw last so the confirmation buttons appear above its box.
        foreach (GenericButton b in Buttons) {
            if (b.IsVisible) {
                b.Draw();
            }
        }
    }


    /// <summary>
    /// Handle Disable of certain buttons when confirmation is showing.
    /// </summary>
    /// <param name="mouseLoc"> Current location of the mouse cursor.</param>
    public override void HandleOnMouseMove(Point mouseLoc) {
        // With no confirmation the base rollover applies; with one, only the two confirmation
        // buttons react.
        if (!bShowDeleteConfirmation) {
            base.HandleOnMouseMove(mouseLoc);
            return;
        }

        foreach (GenericButton b in Buttons) {
            if (b.m_Name.Equals("DeleteFromConfirmation") || b.m_Name.Equals("CancelFromConfirmation")) {
                if (b.ButtonState != GenericButton.STATE.IsDisabled) {
                    if (b.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y)) {
                        b.ButtonState = GenericButton.STATE.IsRollOver;
                    } else {
                        b.ButtonState = GenericButton.STATE.IsUnpressed;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Force load upon double clicking active saved game rect.
    /// </summary>
    /// <param name="x"> X position of the mouse cursor.</param>
    /// <param name="y"> Y position of the mouse cursor.</param>
    public override void HandleOnDoubleClick(int x, int y) {
        m_bDoubleClick = true;

    }

    /// <summary>
    /// Handle ENTER keypress
    /// </summary>
    /// <param name="asciiValue"> The ASCII value of the key that was pressed. </param>
    public override void HandleOnKeyPress(int asciiValue) {
        base.HandleOnKeyPress(asciiValue);

        // Hit the Enter key
        if (asciiValue == 13) {
            LoadAGame();
        }
    }

    /// <summary>
    /// Low level method to perform back end processing of loading a saved game.
    /// </summary>
    private void LoadAGame() {
        string fileName = "";

        // Loading is blocked while the delete confirmation shows.
        if (bShowDeleteConfirmation) return;
        
        foreach (SaveGameRect r in SavedGameRects) {
            if (r.bIsSelected) {
                fileName = r.sSavedGame;
                break;
            }
        }

        // Perform NOP if the user has not selected a filename.
        if (fileName.Length == 0 || di.GetFiles(fileName).GetLength(0) == 0) {
            // Do Nothing
        } else {
            // A failed load is only logged; the window still closes and returns to the world map.
            try {
                Globals.LoadIntoMemorySavedGame(fileName);
                TerraAegrus.m_bRequireKeyUpToContinue = false;
            } catch (Exception ex) {
                Log.WriteToLog("***Error: Exception Occurred During Load Game: " + ex.ToString());
            }
            bShowWorldMap_MainMenu = false;
            genericWindow = null;
            bDim = false;
            g_bDrawWorldMap = true;
            TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");
        }
    }

    /// <summary>
    /// Close the window.
    /// </summary>
    public override void CloseWindow() {
        // Opened from the start sequence, closing goes back to the title screen instead of
        // restoring a state.
        if (returnToState == STATE.START_SEQUENCE) {
            TerraAegrus.genericWindow = new TitleScreen();
        } else {
            bShowWorldMap_MainMenu = false;
            genericWindow = null;
            bDim = false;
            g_bDrawWorldMap = true;
            // Set the state back to World Map
            CURRENT_STATE = returnToState;
        }
    }
    #endregion


}
