/*
 * Shows eight companion checkboxes and lets the player tick at most three, then builds the party
 * from them when Finish or Enter is used. A click on a checkbox changes the shared counter
 * m_NumOfCharacters and calls ToggleCompanion with a name chosen from the button's list index, so
 * the first eight entries of Buttons must stay in the same order as the index switches in
 * HandleOnLeftMouseUp and OnInit. OnInit works the other way, setting each checkbox from the
 * bIsSelected flags in AllCompanions. CloseWindow only goes ahead when the counter is exactly
 * three. It then clones the matching characters from Globals.g_CompanionsXML into party slots 1 to
 * 3, clears the new-game sequence and switches to the world map.
 */
using System;
using static TerraAegrus;
using static Globals;
using System.Drawing;
using Tao.Sdl;
using Tao.OpenGl;

/// <summary>
/// Lets the player confirm the three companions chosen for the party.
/// </summary>
public class PartyConfirmation : GenericWindow {

	#region Class-Level Fields
    /// <summary>
    /// Set by CloseWindow when the count is not three and cleared by any button click; Draw shows
    /// the red warning only while it is true.
    /// </summary>
    private bool bDrawWarningText = false;
    /// <summary>
    /// Subtracted from 400 in Draw to place the title; it is computed once in the constructor from
    /// Name.
    /// </summary>
    private int title_xOffset = 0;
    /// <summary>
    /// Anchors the explanatory text box; the handshake image is drawn yOffsetForHandShake pixels
    /// lower, at (416, 219).
    /// </summary>
    private Point pHandShakePoint = new Point(416, 129);
    private int yOffsetForHandShake = 90;
	#endregion

	#region Framework

	/// <summary>
	/// Constructor.
	/// </summary>
	public PartyConfirmation() {
		Name = "-=Party Confirmation=-";
        // Must come after Name is assigned, because the offset is derived from it.
        title_xOffset = CalculateNameOffset(Name);
		this.ScreenLocation = new Point(0, 0);
		this.size = new Size(800, 600);
		this.Visible = true;
		// No background bitmap; Draw fills the screen with black instead.
		this.surfaceBitmap = null;

		GenericButton backButton = new GenericButton(GenericButton.BACK);
		backButton.LocationOnScreen.Location = this.DefaultLocationBack;
		// Draw prints every visible button's m_Name beside it, so the empty name leaves Back and
		// Next without a text label.
		backButton.m_Name = "";

		GenericButton nextButton = new GenericButton(GenericButton.NEXT);
		nextButton.LocationOnScreen.Location = this.DefaultLocationFinish;
		nextButton.m_Name = "";

        // Uses the Back button's X so that the checkbox column lines up with it.
        int x = DefaultLocationBack.X;
        GenericButton lysanderCheckBox = new GenericButton(GenericButton.PARTY_SMALL_CHECKBOX);
        // The name is both the label drawn next to the box and the key CloseWindow matches against
        // p_Name in g_CompanionsXML.
        lysanderCheckBox.m_Name = "Lysander";
        lysanderCheckBox.LocationOnScreen.Location = new Point(x, 129);

        GenericButton ursoCheckBox = new GenericButton(GenericButton.PARTY_SMALL_CHECKBOX);
        ursoCheckBox.m_Name = "Urso";
        ursoCheckBox.LocationOnScreen.Location = new Point(x, 175);

        GenericButton alitCheckBox = new GenericButton(GenericButton.PARTY_SMALL_CHECKBOX);
        alitCheckBox.m_Name = "Alit";
        alitCheckBox.LocationOnScreen.Location = new Point(x, 227);

        GenericButton zekeCheckBox = new GenericButton(GenericButton.PARTY_SMALL_CHECKBOX);
        zekeCheckBox.m_Name = "Zeke";
        zekeCheckBox.LocationOnScreen.Location = new Point(x, 274);

        GenericButton saskiaCheckBox = new GenericButton(GenericButton.PARTY_SMALL_CHECKBOX);
        saskiaCheckBox.m_Name = "Saskia";
        saskiaCheckBox.LocationOnScreen.Location = new Point(x, 323);

        GenericButton madocCheckBox = new GenericButton(GenericButton.PARTY_SMALL_CHECKBOX);
        madocCheckBox.m_Name = "Madoc";
        madocCheckBox.LocationOnScreen.Location = new Point(x, 374);

        GenericButton hazmaCheckBox = new GenericButton(GenericButton.PARTY_SMALL_CHECKBOX);
        hazmaCheckBox.m_Name = "Hazma";
        hazmaCheckBox.LocationOnScreen.Location = new Point(x, 428);

        GenericButton garethCheckBox = new GenericButton(GenericButton.PARTY_SMALL_CHECKBOX);
        garethCheckBox.m_Name = "Gareth";
        garethCheckBox.LocationOnScreen.Location = new Point(x, 480);


        // The add order fixes the indexes: 0 to 7 are the companions in the order the index
        // switches expect, followed by Next and Back.
        Buttons.Add(lysanderCheckBox);
        Buttons.Add(ursoCheckBox);
        Buttons.Add(alitCheckBox);
        Buttons.Add(zekeCheckBox);
        Buttons.Add(saskiaCheckBox);
        Buttons.Add(madocCheckBox);
        Buttons.Add(hazmaCheckBox);
        Buttons.Add(garethCheckBox);
        Buttons.Add(nextButton);
		Buttons.Add(backButton);
	}

	/// <summary>
	/// Clicking one of the buttons.
	/// </summary>
	/// <param name="mouseLoc"> Current location of the mouse cursor.</param>
	public override void HandleOnLeftMouseUp(Point mouseLoc) {

		for (int i = 0; i < Buttons.Count; i++) {
			if (Buttons[i].LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y)) {
                // Any click on a button hides the warning, so it only reappears if CloseWindow
                // rejects the count again.
                bDrawWarningText = false;
                Buttons[i].ButtonState = GenericButton.STATE.IsPressed;

                String selectedCompanion;

                switch(Buttons[i].m_ButtonType) {
					// BACK moves the shared new-game iterator back one step and re-runs OnInit on
					// that earlier window so it can refresh itself.
					case GenericButton.BACK :
						// Goes back to the last window seen.
                        GenericWindow.iNewGameSequenceIterator--;
                        ((GenericWindow)GenericWindow.aNewGameSequence[GenericWindow.iNewGameSequenceIterator]).OnInit();
						break;

                // Every companion box is created with the PARTY_SMALL_CHECKBOX type, so this one case
                // serves all eight and the button index tells them apart.
                case GenericButton.PARTY_SMALL_CHECKBOX:
                    // A checked box is unchecked: the counter drops by one, and ToggleCompanion
                    // receives the name for this index.
                    if (Buttons[i].IsChecked) {
                        m_NumOfCharacters--;
                        // De select Companion
                        selectedCompanion = "";
                        switch (i) {
                            case 0:
                                selectedCompanion = "Lysander";
                                break;
                            case 1:
                                selectedCompanion = "Urso";
                                break;
                            case 2:
                                selectedCompanion = "Alit";
                                break;
                            case 3:
                                selectedCompanion = "Zeke";
                                break;
                            case 4:
                                selectedCompanion = "Saskia";
                                break;
                            case 5:
                                selectedCompanion = "Madoc";
                                break;
                            case 6:
                                selectedCompanion = "Hazma";
                                break;
                            case 7:
                                selectedCompanion = "Gareth";
                                break;
                        }

                        ToggleCompanion(selectedCompanion);
                        Buttons[i].IsChecked = false;

                    } else {
                        // The cap is three. With three already ticked, a click on a fourth box
                        // leaves it unchecked and the counter stays at 3, though the click sound
                        // at the end still plays.
                        if (m_NumOfCharacters >= 3) {
                            // Do Nothing

                        } else {
                            m_NumOfCharacters++;
                            // Select Companion

                            selectedCompanion = "";
                            switch (i) {
                                case 0:
                                    selectedCompanion = "Lysander";
                                    break;
                                case 1:
                                    selectedCompanion = "Urso";
                                    break;
                                case 2:
                                    selectedCompanion = "Alit";
                                    break;
                                case 3:
                                    selectedCompanion = "Zeke";
                                    break;
                                case 4:
                                    selectedCompanion = "Saskia";
                                    break;
                                case 5:
                                    selectedCompanion = "Madoc";
                                    break;
                                case 6:
                                    selectedCompanion = "Hazma";
                                    break;
                                case 7:
                                    selectedCompanion = "Gareth";
                                    break;
                            }
                            ToggleCompanion(selectedCompanion);
                            Buttons[i].IsChecked = true;

                        }
                    }
                    // Plays for every checkbox click, including one ignored by the three-companion
                    // cap.
                    TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");
                    break;

                // Next does not always leave the window, because CloseWindow may only show the
                // warning.
                case GenericButton.NEXT:
                    CloseWindow();
                    TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");
                    break;
         
                }
			}
		}
	}

    /// <summary>
    /// Handle hitting the enter key.
    /// </summary>
    /// <param name="asciiValue"> The ASCII value of the key that was pressed. </param>
    public override void HandleOnKeyPress(int asciiValue) {
        // The base handler runs first; Enter (ASCII 13) then does the same as clicking Next.
        base.HandleOnKeyPress(asciiValue);
        if (asciiValue == 13) {
            CloseWindow();
        }
    }


    /// <summary>
    /// Get info from other windows.
    /// </summary>
    public override void OnInit() {
        // Only the checkboxes are set here; m_NumOfCharacters is not recounted. Any companion
        // whose name is not one of the eight cases is skipped.
        foreach (Companion c in AllCompanions) {
            if (c.bIsSelected) {
                switch (c.name) {
                    case "Lysander":
                        Buttons[0].IsChecked = true;
                        break;
                    case "Urso":
                        Buttons[1].IsChecked = true;
                        break;
                    case "Alit":
                        Buttons[2].IsChecked = true;
                        break;
                    case "Zeke":
                        Buttons[3].IsChecked = true;
                        break;
                    case "Saskia":
                        Buttons[4].IsChecked = true;
                        break;
                    case "Madoc":
                        Buttons[5].IsChecked = true;
                        break;
                    case "Hazma":
                        Buttons[6].IsChecked = true;
                        break;
                    case "Gareth":
                        Buttons[7].IsChecked = true;
                        break;
                }
            } else {
                switch (c.name) {
                    case "Lysander":
                        Buttons[0].IsChecked = false;
                        break;
                    case "Urso":
                        Buttons[1].IsChecked = false;
                        break;
                    case "Alit":
                        Buttons[2].IsChecked = false;
                        break;
                    case "Zeke":
                        Buttons[3].IsChecked = false;
                        break;
                    case "Saskia":
                        Buttons[4].IsChecked = false;
                        break;
                    case "Madoc":
                        Buttons[5].IsChecked = false;
                        break;
                    case "Hazma":
                        Buttons[6].IsChecked = false;
                        break;
                    case "Gareth":
                        Buttons[7].IsChecked = false;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Draw the PartyConfirmation window.  
    /// </summary>
    public override void Draw() {
        // Fills the whole screen with black, since the window has no surfaceBitmap.
        OnPaintHelper.DrawFillScreen(Color.Black);
        m_FontEngine.DrawText(Name, new Point(400 - title_xOffset, 50), Color.LightBlue);

        // While the state is LOADING, the buttons and their labels are hidden, but the title,
        // image and text are still drawn.
        if (CURRENT_STATE != STATE.LOADING) {
            foreach (GenericButton button in Buttons) {
                if (button.IsVisible) {
                    button.Draw();
                    // Each label sits 40 pixels to the right of its button, level with its top.
                    m_FontEngine.DrawText(button.m_Name, new Point(button.LocationOnScreen.X + 40, button.LocationOnScreen.Y), Color.White);
                }
            }
        }

        //
        // Draw the image that will compliment the text.
        //
        MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(384, 738), new Size(280, 167)), new Point(pHandShakePoint.X, pHandShakePoint.Y + yOffsetForHandShake));

        // The text is drawn at pHandShakePoint, and the handshake image lies 90 pixels lower.
        m_FontEngine.DrawTextInBox("These are the companions that you have selected.  When you are sure you are satisfied with your selection, click Finish.", 40, pHandShakePoint, Color.White);


        if (bDrawWarningText) {
            int x = 550;
            int y = 20;
            // The two warning lines sit at x 550, at y 490 and 510.
            m_FontEngine.DrawText("Please select three companions", new Point(x, 490), Color.Red);
            m_FontEngine.DrawText("before continuing!", new Point(x, 490 + y), Color.Red);
        }

    }


    /// <summary>
    /// Builds the party from the selected companions and switches to the world map,
    /// or shows a warning if not exactly three companions are selected.
    /// </summary>
   	public override void CloseWindow() {
        // Exactly three are required. With two ticked, this plays the error sound and sets the
        // warning, and nothing else changes.
        if (m_NumOfCharacters != 3) {
            bDrawWarningText = true;
            TerraAegrus.soundController.PlaySound("SoundData\\Error.wav");
        } else {
            //
            // We need to fill in our selectedCharacters list with the characters that were selected.
            //

            int currID = 1;
            // Slot 0 keeps its current character and gets identifier 0; the chosen companions fill
            // slots 1 to 3.
            PartyOfCharacters.g_CharacterParty.PartyMembers[0].p_Identifier = 0;

            // Iterate through the PartySelectionSheets Buttons to see who was selected.
            //
            for (int i = 0; i < Buttons.Count; i++) {
                
                // Once they are selected, go through our companions list and make a deep copy
                // of them and add them to our selectedCharaceters list.
                if (Buttons[i].IsChecked) {
                    // Checked boxes are scanned in button order. If Urso, Zeke and Gareth are
                    // ticked, they land in slots 1, 2 and 3 with identifiers to match.
                    bool found = false;
                    foreach (Character c in Globals.g_CompanionsXML) {
                        if (c.p_Name.Equals(Buttons[i].m_Name)) {
                            // A clone is stored, so changes to the party member do not affect the
                            // entry in g_CompanionsXML.
                            PartyOfCharacters.g_CharacterParty.PartyMembers[currID] = (Character) c.CloneCharacter();
                            PartyOfCharacters.g_CharacterParty.PartyMembers[currID].p_Identifier = currID;
                            found = true;
                            break;
                        }
                    }

                    // Check to make sure we found the character.
                    //
                    if (!found) {
                        // currID still advances after this log, so the slot keeps whatever
                        // character it already held.
                        Log.WriteToLog("***Error: Could not find companion from global list!");
                    }
                    currID++;
                    // Stops once slot 3 is filled, so no further checked buttons are considered.
                    if (currID > 3) break;
                }
            }//end iterate buttons list

            // Since we only clones the characters, we need to set magic and hitpoints.
            foreach (Character c in PartyOfCharacters.g_CharacterParty.PartyMembers) {
                // Runs for every party slot, including slot 0: hit points and magic points are
                // refilled to their maxima and each member is marked as not a monster.
                c.p_CurrentHitPoints = c.p_MaxHitPoints;
                c.p_CurrentMagicPoints = c.p_MaxMagicPoints;
                c.p_IsMonster = false;
            }

            // Clean-up
            aNewGameSequence = null;
            // Together with nulling the sequence, this ends the new-game sequence that the main
            // menu started at iterator 0.
            iNewGameSequenceIterator = -1;
            genericWindow = null;
            bDim = false;
            g_bDrawWorldMap = true;
            bShowWorldMap_MainMenu = false;
            // The music comes from the world-map region that the party is currently in.
            TerraAegrus.soundController.PlayMusic(PartyOfCharacters.g_CharacterParty.m_WorldMapRegion.m_sMusicFile, true);
            // Clears the flag the main menu sets when a new-game sequence starts.
            bIsFirstSequence = false;

            // Set the state back to World Map
            CURRENT_STATE = STATE.WORLDMAP;

            // Called last, after the state has been set to WORLDMAP.
            Game.ta.ManageButtons();

        }   // is party confirmed??
    }


	#endregion



}
