/*
 * Runs the save screen: it lists the *.sav files in the SavedGames folder as clickable rows, keeps
 * a text-entry row for the name to save under, and writes the game through Globals.SaveGame.
 * Mouse-down on a row copies its name into the entry row, mouse-up on a row selects it for
 * deletion, and the key handler edits the name. Two modal sub-dialogs, delete confirmation and
 * overwrite confirmation, share one message-box texture. While either is open, toggleBaseButtons
 * disables the three main buttons and the click handlers also check the dialog flags.
 * RefreshLoadSavedGames rebuilds the rows after a delete.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using IrrKlang;

public class SaveGame : GenericWindow
{
    private SaveGameRect saveNewGameRect;
    private string sSavedGame = "New Saved Game";
    /// <summary>
    /// Seconds added up by Draw toward the next caret blink; reset to zero every half second.
    /// </summary>
    public float m_ElapsedTime;
    private bool toggleBlink = true;
    private List<SaveGameRect> SavedGameRects = new List<SaveGameRect>();
    /// <summary>
    /// Set when ten or more saves exist; it blocks the save button and shows a warning, and only a
    /// delete clears it.
    /// </summary>
    private bool bMaxSavedGamesReached = false;
    /// <summary>
    /// Where CloseWindow sends the game: START_SEQUENCE means back to the title screen, and any
    /// other value is restored as CURRENT_STATE.
    /// </summary>
    TerraAegrus.STATE returnToState = TerraAegrus.STATE.WORLDMAP;
    /// <summary>
    /// True while the overwrite dialog is open; the YES and NO handlers clear it.
    /// </summary>
    private bool bShowConfirmOverWrite = false;
    

    public SaveGame(TerraAegrus.STATE returnTo)
    {
        returnToState = returnTo;
        this.Name = "SaveGame";
        this.ScreenLocation = new Point(0, 0);
        this.size = new Size(800, 600);
        this.Visible = true;

        surfaceBitmap = MyTexture.CreateSurface(@"Bitmaps\ChapterWindows\LoadSaveGame", true);
        // The message-box texture is the backdrop of both confirmation dialogs.
        sDeleteConfirmation = MyTexture.CreateSurface(@"Bitmaps\m_MsgBox.png", true);
        
        ////BUTTONS:
        GenericButton LoadSaveGame = new GenericButton(GenericButton.MAIN_MENU_SAVE_GAME);
        LoadSaveGame.m_Name = "SaveFromMainLoadWindow";
        LoadSaveGame.LocationOnScreen.Location = DefaultLocationBack;

        GenericButton DeleteSaveGame = new GenericButton(GenericButton.DELETE);
        DeleteSaveGame.m_Name = "DeleteFromMainLoadWindow";
        DeleteSaveGame.LocationOnScreen.Location = DefaultLocationNext;

        GenericButton ExitSave = new GenericButton(GenericButton.CANCEL);
        ExitSave.m_Name = "CancelFromMainLoadWindow";
        ExitSave.LocationOnScreen.Location = DefaultLocationFinish;
        
        // The four confirmation buttons start hidden, and the mouse-up handler ignores invisible
        // buttons. Delete and YES share one spot and Cancel and NO the spot below it; only one
        // dialog opens at a time because each opening path checks the other dialog's flag.
        GenericButton btnDeleteConfirm = new GenericButton(GenericButton.DELETE);
        btnDeleteConfirm.m_Name = "DeleteFromConfirmation";
        btnDeleteConfirm.IsVisible = false;
        btnDeleteConfirm.LocationOnScreen.Location = new Point(325, 315);

        GenericButton btnCancelConfirm = new GenericButton(GenericButton.CANCEL);
        btnCancelConfirm.m_Name = "CancelFromConfirmation";
        btnCancelConfirm.IsVisible = false;
        btnCancelConfirm.LocationOnScreen.Location = new Point(325, 355);

        GenericButton btnYesForOverWrite = new GenericButton(GenericButton.YES);
        btnYesForOverWrite.m_Name = "YES_FOR_OVERWRITE";
        btnYesForOverWrite.IsVisible = false;
        btnYesForOverWrite.LocationOnScreen.Location = new Point(325, 315);

        GenericButton btnNoForOverWrite = new GenericButton(GenericButton.NO);
        btnNoForOverWrite.m_Name = "NO_FOR_OVERWRITE";
        btnNoForOverWrite.IsVisible = false;
        btnNoForOverWrite.LocationOnScreen.Location = new Point(325, 355);

        this.Buttons.Add(LoadSaveGame);
        this.Buttons.Add(DeleteSaveGame);
        this.Buttons.Add(ExitSave);
        this.Buttons.Add(btnDeleteConfirm);
        this.Buttons.Add(btnCancelConfirm);
        this.Buttons.Add(btnYesForOverWrite);
        this.Buttons.Add(btnNoForOverWrite);

        // Builds the rows with the first one, if any, selected.
        RefreshLoadSavedGames(0);
    }

    /// <summary>
    /// Rebuilds SavedGameRects from the folder, lays the rows out and marks row iSelected as
    /// selected; an index past the end selects nothing. The entry row is recreated too, so any
    /// typed name goes back to the default "New Saved Game".
    /// </summary>
    public void RefreshLoadSavedGames(Int32 iSelected)
    {
        this.SavedGameRects.Clear();

        DirectoryInfo d = new DirectoryInfo("SavedGames");
        // A missing folder is created so that GetFiles below returns an empty list instead of
        // throwing.
        if (!d.Exists)
        {
            string path = Globals.LocalPath(Directory.GetCurrentDirectory() + @"\SavedGames");
            Directory.CreateDirectory(path);
            d = new DirectoryInfo("SavedGames");
        }

        FileInfo[] Files = d.GetFiles("*.sav");
        // With ten or more files the save button stops working; the flag is never cleared here,
        // only by a delete.
        if (Files.Length >= 10)
        {
            this.bMaxSavedGamesReached = true;
        }


        for (int i = 0; i < Files.GetLength(0); i++)
        {
            // Only the file name of the full path; "C:\Game\SavedGames\hero.sav" gives "hero.sav".
            string str = Files[i].Name;

            SaveGameRect s = new SaveGameRect();
            s.sSavedGame = str;
            // Drops the last four characters, the extension: "hero.sav" gives "hero".
            s.sDisplayName = str.Substring(0, str.Length - 4);
            s.timeStamp = File.GetLastWriteTime(Files[i].FullName);
            SavedGameRects.Add(s);
        }
        ////the saveNewGameRect gets attached to any new or existing save game ////
        saveNewGameRect = new SaveGameRect();
        // The entry row sits at y = 100, above the list, and is wider than the file rows.
        saveNewGameRect.rect.Location = new Point(248, 100);
        saveNewGameRect.rect.Size = new Size(400, 25);
        saveNewGameRect.sSavedGame = sSavedGame;
        
        // Sorting has to come before the layout loop, because ids and positions are handed out in
        // sorted order.
        SavedGameRects.Sort(new SaveGameRect.SortByTime()); 

        for (int i = 0; i < SavedGameRects.Count; i++)
        {
            SaveGameRect sClick = SavedGameRects[i];
            sClick.id = i;
            // Rows step 40 pixels below the entry row: row 0 at y = 140, row 1 at 180, row 9 at
            // 500.
            sClick.rect.Location = new Point(248, 100 + ((i + 1) * 40));
            sClick.rect.Size = new Size(295, 25);
            if (i == iSelected)
            {
                sClick.bIsSelected = true;
            }
        }
    }

    /// <summary>
    /// Handles button clicks first, then, unless the delete dialog is open, selects the file row
    /// under the mouse. It returns early when the overwrite dialog opens, so that click does not
    /// also select a row.
    /// </summary>
    public override void HandleOnLeftMouseUp(Point mouseLoc)
    {
        foreach (GenericButton x in this.Buttons)
        {
            // Hidden confirmation buttons share coordinates with each other, so the IsVisible test
            // keeps them from firing.
            if (x.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y) && x.IsVisible)
            {
                switch (x.m_ButtonType)
                {
                    case GenericButton.MAIN_MENU_SAVE_GAME:
                        if (bMaxSavedGamesReached)
                        {
                            break;
                        }

                        // Disabled main buttons still reach this handler, so the dialog flags are
                        // what stop a second save while a dialog is open.
                        if (bShowDeleteConfirmation || bShowConfirmOverWrite)
                            break;
                        
                        //// check if file already exists!
                        DirectoryInfo d = new DirectoryInfo("SavedGames");
                        FileInfo[] Files = d.GetFiles("*.sav");
                        this.bShowConfirmOverWrite = false;

                        for (int i = 0; i < Files.GetLength(0); i++)
                        {
                            string str = Files[i].Name;

                            // The match ignores case: typing "Hero" finds "hero.sav" and opens the
                            // overwrite dialog instead of saving.
                            if (str.ToLower().Equals(saveNewGameRect.sSavedGame.ToLower() + ".sav"))
                            {
                                toggleBaseButtons(false);
                                this.bShowConfirmOverWrite = true;
                                TerraAegrus.soundController.PlaySound(@"SoundData\Popup.wav");

                                foreach (GenericButton b in this.Buttons)
                                {
                                    if (b.m_Name.Equals("YES_FOR_OVERWRITE"))
                                        b.IsVisible = true;
                                    if (b.m_Name.Equals("NO_FOR_OVERWRITE"))
                                        b.IsVisible = true;
                                    if (b.m_Name.Equals("NO_FOR_OVERWRITE"))
                                        b.IsVisible = true;
                                }
                                break; //this will jump out of for loop
                            }
                        }

                        if (!bShowConfirmOverWrite)
                        {
                            this.SaveGameFile(saveNewGameRect.sSavedGame);
                        }
                        else
                            return;

                        TerraAegrus.soundController.PlaySound(@"SoundData\Click.wav");
                        TerraAegrus.bShowWorldMap_MainMenu = false;
                        // The window closes by clearing genericWindow directly rather than through
                        // CloseWindow, so CURRENT_STATE and returnToState are left as they are.
                        TerraAegrus.genericWindow = null;
                        TerraAegrus.bDim = false;
                        Globals.g_bDrawWorldMap = true;
                        break;

                    case GenericButton.CANCEL:

                        // Cancel inside a dialog only closes the dialog; the main Cancel closes
                        // the whole window, but not while a dialog is open.
                        if (x.m_Name.Equals("CancelFromConfirmation"))
                        {
                            this.bShowDeleteConfirmation = false;
                            this.toggleBaseButtons(true);

                            foreach (GenericButton b in this.Buttons)
                            {
                                if (b.m_Name.Equals("DeleteFromConfirmation"))
                                    b.IsVisible = false;
                                if (b.m_Name.Equals("CancelFromConfirmation"))
                                    b.IsVisible = false;
                            }
                        }
                        else //this is the cancel from the main load window
                        {
                            if (bShowDeleteConfirmation || bShowConfirmOverWrite)
                                break;

                            this.CloseWindow();
                        }
                        TerraAegrus.soundController.PlaySound(@"SoundData\Click.wav");
                        x.ButtonState = GenericButton.STATE.IsPressed;
                        break;

                    case GenericButton.DELETE:
                        DirectoryInfo directoryInfo = new DirectoryInfo("SavedGames");
                        int iSelectedIndex = 0;

                        // The first press of Delete only opens the confirmation, and only if a row
                        // is selected; with none selected, just the popup sound plays.
                        if (x.m_Name.Equals("DeleteFromMainLoadWindow"))
                        {
                            if (bShowDeleteConfirmation || bShowConfirmOverWrite)
                                break;

                            TerraAegrus.soundController.PlaySound(@"SoundData\POPUP.WAV");
                            //Show confirmation
                            foreach (SaveGameRect s in this.SavedGameRects)
                            {
                                if (s.bIsSelected)
                                {
                                    this.bShowDeleteConfirmation = true;
                                    toggleBaseButtons(false);
                                    TerraAegrus.soundController.PlaySound(@"SoundData\Popup.wav");

                                    foreach (GenericButton b in this.Buttons)
                                    {
                                        if (b.m_Name.Equals("DeleteFromConfirmation"))
                                            b.IsVisible = true;
                                        if (b.m_Name.Equals("CancelFromConfirmation"))
                                            b.IsVisible = true;
                                    }

                                    break; //this will jump out of foreach loop
                                }
                                else
                                    iSelectedIndex++;
                            }

                        }
                        else //Delete Confirmation was true
                        {
                            #region delete file
                            ////SavedGames\MyGameName.sav
                            iSelectedIndex = 0;
                            foreach (SaveGameRect s in this.SavedGameRects)
                            {
                                if (s.bIsSelected)
                                {
                                    string sDelete;
                                    sDelete = s.sSavedGame;
                                    // Names come from FileInfo.Name and hold no backslash, so
                                    // IndexOf gives -1 and Substring(0) keeps the whole name, e.g.
                                    // "hero.sav".
                                    sDelete = sDelete.Substring(sDelete.IndexOf(@"\") + 1);

                                    // The name is passed as a search pattern, and the first match
                                    // is the file deleted.
                                    FileInfo[] fileInfo = directoryInfo.GetFiles(sDelete);

                                    fileInfo[0].Delete();
                                    this.bShowDeleteConfirmation = false;
                                    this.toggleBaseButtons(true);

                                    foreach (GenericButton b in this.Buttons)
                                    {
                                        if (b.m_Name.Equals("DeleteFromConfirmation"))
                                            b.IsVisible = false;
                                        if (b.m_Name.Equals("CancelFromConfirmation"))
                                            b.IsVisible = false;
                                    }
                                    // One file fewer means the ten-save limit no longer applies.
                                    bMaxSavedGamesReached = false;

                                    break; //this will jump out of foreach loop
                                }
                            }
                            #endregion
                            //rebuild the Saved Games Points
                            TerraAegrus.soundController.PlaySound(@"SoundData\Click.wav");
                            x.ButtonState = GenericButton.STATE.IsPressed;
                            // iSelectedIndex is 0 in this branch, so the rebuilt list has its
                            // first row selected and the entry row shows the default name again.
                            RefreshLoadSavedGames(iSelectedIndex);
                        }
                        break;
                    #region CONFIRM OVERWRITE
                    case GenericButton.YES:
                        // Saves under the typed name, replacing the existing file, then closes the
                        // same way as a plain save.
                        this.SaveGameFile(saveNewGameRect.sSavedGame);
                        this.bShowConfirmOverWrite = false;
                        this.toggleBaseButtons(true);
                        foreach (GenericButton b in this.Buttons)
                        {
                            if (b.m_Name.Equals("YES_FOR_OVERWRITE"))
                                b.IsVisible = false;
                            if (b.m_Name.Equals("NO_FOR_OVERWRITE"))
                                b.IsVisible = false;
                        }

                        TerraAegrus.soundController.PlaySound(@"SoundData\Click.wav");
                        TerraAegrus.bShowWorldMap_MainMenu = false;
                        TerraAegrus.genericWindow = null;
                        TerraAegrus.bDim = false;
                        Globals.g_bDrawWorldMap = true;
                        break;

                    // NO only hides the dialog; the typed name stays, so it can be edited.
                    case GenericButton.NO:
                        this.bShowConfirmOverWrite = false;
                        this.toggleBaseButtons(true);
                        foreach (GenericButton b in this.Buttons)
                        {
                            if (b.m_Name.Equals("YES_FOR_OVERWRITE"))
                                b.IsVisible = false;
                            if (b.m_Name.Equals("NO_FOR_OVERWRITE"))
                                b.IsVisible = false;
                        }
                        TerraAegrus.soundController.PlaySound(@"SoundData\Click.wav");
                        break;
                    #endregion

                }
            }
        }
        
        // With the delete dialog open, clicks on rows don't change which file is selected.
        if(!bShowDeleteConfirmation)
        {
            bool bSelectedOne = false;
            int iNeedsDeselected = -1;
            //// they clicked on one of the saved games above
            for (int i = 0; i < SavedGameRects.Count; i++)
            {
                if (SavedGameRects[i].rect.Contains(mouseLoc.X, mouseLoc.Y))
                {
                    SavedGameRects[i].bIsSelected = true;
                    bSelectedOne = true;
                    iNeedsDeselected = i;
                    break; //only one should ever be able to be selected
                }
            }

            // A click outside every row leaves the current selection as it was.
            if (bSelectedOne)
            {
                //rebuild the Saved Games Points
                for (int i = 0; i < SavedGameRects.Count; i++)
                {
                    if (i != iNeedsDeselected)
                    {
                        SavedGameRects[i].bIsSelected = false;
                    }
                }
            }
        }
            
    }

    /// <summary>
    /// Strips a typed ".sav" extension before passing the name to Globals.SaveGame: "hero.SAV"
    /// becomes "hero". Only names longer than four characters are checked, so a name of exactly
    /// ".sav" is passed unchanged. The suffix is read from the entry row while the trim applies to
    /// sFileName, which both callers pass as that same string.
    /// </summary>
    private void SaveGameFile(string sFileName)
    {
        if (saveNewGameRect.sSavedGame.Length > 4)
        {
            string suffix = saveNewGameRect.sSavedGame.ToLower().Substring(saveNewGameRect.sSavedGame.Length - 4);
            if (suffix.Contains(".sav"))
            {
                sFileName = sFileName.Substring(0, sFileName.Length - 4);
            }
        }
        Globals.SaveGame(sFileName);
    }

    /// <summary>
    /// Mouse-down on a file row copies its display name into the entry row, so the next save
    /// targets that file and opens the overwrite dialog. It returns at once, leaving button states
    /// untouched.
    /// </summary>
    public override void HandleOnLeftMouseDown(Point mouseLoc)
    {
        for(int i = 0; i < SavedGameRects.Count; i++)
        {
            if (SavedGameRects[i].rect.Contains(mouseLoc.X, mouseLoc.Y))
            {
                saveNewGameRect.sSavedGame = SavedGameRects[i].sDisplayName;
                return; //only one should ever be able to be selected
            }
        }

        foreach (GenericButton x in this.Buttons)
        {
            // Disabled buttons keep their state, so the main buttons stay disabled while a dialog
            // is open.
            if (x.ButtonState != GenericButton.STATE.IsDisabled) //if the button is disabled don't care about it.
            {
                if (x.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y))
                {
                    if (bShowDeleteConfirmation)
                    {
                        if (x.m_Name != "DeleteFromConfirmation" || x.m_Name != "CancelFromConfirmation")
                        {
                            x.ButtonState = GenericButton.STATE.IsUnpressed;
                        }
                    }
                    else
                    {
                        // Only the first button under the mouse is pressed; buttons after it in
                        // the list are not visited.
                        x.ButtonState = GenericButton.STATE.IsPressed;
                        return;
                    }
                }
                else
                {
                    // Buttons not under the mouse are reset, which clears a press left from an
                    // earlier click.
                    x.ButtonState = GenericButton.STATE.IsUnpressed;
                }
            }
        }
    }

    public override void OnInit()
    {
    }

    public override void Draw()
    {
        // Drawing runs background, rows, dialogs and then buttons, so a dialog covers the rows and
        // its buttons sit on top of it.
        OnPaintHelper.DrawBoarderAroundScreen();

        //draw the background
        MyTexture surface = this.surfaceBitmap;
        surface.DrawMyTexture(new Rectangle(new Point(), this.surfaceBitmap.m_Size), new Point());

        TerraAegrus.m_FontEngine.DrawText("Save Your Game...", new Point(320, 32), Color.Black);
        
        /////Draw Saved Games Pointer backgrounds first
        foreach (SaveGameRect sClick in this.SavedGameRects)
        {
            if (sClick.bIsSelected)
            {
                // The highlight is drawn before the row frame so the frame and text stay visible
                // over it; it is shifted 7 pixels left and 1 up from the row.
                OnPaintHelper.DrawFilledRectangle(new Point(sClick.rect.Location.X - 7, sClick.rect.Location.Y - 1), new Size(sClick.rect.Size.Width - 2, sClick.rect.Size.Height), Color.Azure);
            }

            MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(0, 961), new Size(415, 35)), new Point(sClick.rect.Location.X - 8, sClick.rect.Location.Y - 6));
            TerraAegrus.m_FontEngine.DrawText(sClick.sDisplayName, new Point(sClick.rect.X + 2, sClick.rect.Y + 2), Color.Black);
                
        }
        #region Delete Confirmation

        if (bShowDeleteConfirmation)
        {
            MyTexture sConfirm = this.sDeleteConfirmation;
            sConfirm.DrawMyTexture(new Rectangle(new Point(), this.sDeleteConfirmation.m_Size), new Point(225, 200));
            
            TerraAegrus.m_FontEngine.DrawTextInBox("Are you sure you want to delete this file?", 30, new Point(325, 235), Color.Black);
            
        }
        if (bShowConfirmOverWrite)
        {
            MyTexture sConfirm = this.sDeleteConfirmation;
            sConfirm.DrawMyTexture(new Rectangle(new Point(), this.sDeleteConfirmation.m_Size), new Point(225, 200));

            TerraAegrus.m_FontEngine.DrawTextInBox("File already exists!\nAre you sure you want to overwrite this file?", 30, new Point(325, 235), Color.Black);
        }
        #endregion

        //draw the bottons
        foreach (GenericButton x in this.Buttons)
        {
            if (x.IsVisible)
            {
                x.Draw();
            }
        }

        // elapsedTime is added every frame, and every half second toggleBlink flips, so the caret
        // is on for 0.5 s and off for 0.5 s.
        this.m_ElapsedTime += TerraAegrus.elapsedTime;
        if (this.m_ElapsedTime >= 0.5f)
        {
            if (this.toggleBlink)
            {
                this.toggleBlink = false;
            }
            else
            {
                this.toggleBlink = true;
            }
            this.m_ElapsedTime = 0;
        }
        // The caret is hidden while a dialog is open, since typing is ignored then.
        if (this.toggleBlink && (this.bShowDeleteConfirmation == false && this.bShowConfirmOverWrite == false))
        {
            TerraAegrus.m_FontEngine.DrawText(saveNewGameRect.sSavedGame + "|", new Point(saveNewGameRect.rect.X + 5, saveNewGameRect.rect.Y + 5), Color.Blue);
        }
        else
        {
            TerraAegrus.m_FontEngine.DrawText(saveNewGameRect.sSavedGame, new Point(saveNewGameRect.rect.X + 5, saveNewGameRect.rect.Y + 5), Color.Blue);
        }


        if (this.bMaxSavedGamesReached)
        {
            // The five warning lines are stacked 15 pixels apart, from y = 440 to y = 500,
            // starting 90 pixels left of the Back button position.
            int xLoc = DefaultLocationBack.X - 90;
            int yLoc = 425;
            int yOffset = 15;

            TerraAegrus.m_FontEngine.DrawText("You have reached the", new Point(xLoc, yLoc + yOffset), Color.Red);
            TerraAegrus.m_FontEngine.DrawText("maximum number of ", new Point(xLoc, yLoc + yOffset * 2), Color.Red);
            TerraAegrus.m_FontEngine.DrawText("saved games allowed!", new Point(xLoc, yLoc + yOffset * 3), Color.Red);
            TerraAegrus.m_FontEngine.DrawText("Please delete some", new Point(xLoc, yLoc + yOffset * 4), Color.Red);
            TerraAegrus.m_FontEngine.DrawText("saved games.", new Point(xLoc, yLoc + yOffset * 5), Color.Red);
        }
    }

    /// <summary>
    /// Edits the name held in the entry row.
    /// </summary>
    public override void HandleOnKeyPress(int asciiValue)
    {
        base.HandleOnKeyPress(asciiValue);

        // Enter does nothing beyond the base handler; saving needs the save button.
        if (asciiValue == 13)
        {
        }
        else if (bShowDeleteConfirmation || bShowConfirmOverWrite)
        {
            return;
        }
        else if (asciiValue == (char)8) //backspace
        {
            // Backspace on an empty name does nothing.
            if (saveNewGameRect.sSavedGame.Length != 0)
            {
                saveNewGameRect.sSavedGame = saveNewGameRect.sSavedGame.Substring(0, saveNewGameRect.sSavedGame.Length - 1);
            }
        }
        else
        {
            // Control codes below 32 are dropped. The length check runs before appending, so the
            // name can reach 26 characters: at 25 one more is added, at 26 nothing is.
            if (asciiValue < 32)
                return;
            if (saveNewGameRect.sSavedGame.Length > 25)
                return;

            saveNewGameRect.sSavedGame += (char)asciiValue;
        }
    }

    /// <summary>
    /// Only the three main-window buttons are switched, chosen by name; disabling them also makes
    /// HandleOnLeftMouseDown skip them.
    /// </summary>
    private void toggleBaseButtons(bool bEnableThem)
    {
        foreach(GenericButton g in Buttons)
        {
            switch(g.m_Name)
            {
                case "SaveFromMainLoadWindow":
                case "DeleteFromMainLoadWindow":
                case "CancelFromMainLoadWindow":
                    if (bEnableThem)
                    {
                        g.ButtonState = GenericButton.STATE.IsUnpressed;
                    }
                    else
                    {
                        g.ButtonState = GenericButton.STATE.IsDisabled;
                    }
                    break;
            }
        }
    }

    public override void CloseWindow()
    {
        // When the screen was opened from the start sequence, leaving goes to a new title screen;
        // otherwise the world map is redrawn and the stored state is restored.
        if (returnToState == TerraAegrus.STATE.START_SEQUENCE)
        {
            TerraAegrus.genericWindow = new TitleScreen();
        }
        else
        {
            TerraAegrus.bShowWorldMap_MainMenu = false;
            TerraAegrus.genericWindow = null;
            TerraAegrus.bDim = false;
            Globals.g_bDrawWorldMap = true;

            TerraAegrus.CURRENT_STATE = returnToState;
        }
    }
}
