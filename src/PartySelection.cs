/*
 * Presents one selectable companion per page of a new-game sequence: portrait, description, stats,
 * and a checkbox that adds or removes that companion from the party. The number selected lives in
 * the static GenericWindow.m_NumOfCharacters, shared by every page, and is capped at 3. Next,
 * Enter and CloseWindow advance the shared sequence iterator and Back steps it back. OnInit
 * resyncs the checkbox from GenericWindow.AllCompanions whenever the page becomes current.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

public class PartySelection : GenericWindow
{
	Point character_description_location;
	Point check_box_location;
	
	/// <summary>
	/// Also added to Buttons, so the click loop and OnInit work on the same instance.
	/// </summary>
	GenericButton buttonCheckBox = new GenericButton(GenericButton.PARTYSELECTION_CHECKBOX);
	
	Character character;
	
	/// <summary>
	/// Set when a fourth selection is refused; cleared by a successful check, or by OnInit once
	/// fewer than 3 are chosen.
	/// </summary>
	bool bDrawWarningText = false;
	
	int title_xOffset = 0;
	
	public PartySelection(	string sCompanion,
							string sBitmap,
							bool bBack,
							bool bNext)
	{		
		// Layout anchors: the checkbox sits at (384,182) and the description near (384,297); the
		// other elements are placed relative to these.
		character_description_location = new Point(384,312);
		check_box_location = new Point(character_description_location.X, 182);
	
		this.Name = sCompanion;
		title_xOffset = CalculateNameOffset(this.Name);
		this.ScreenLocation = new Point(0,0);
		this.size = new Size(800, 600);
		this.Visible = true;
		this.surfaceBitmap = MyTexture.CreateSurface(sBitmap, true);
						

		GenericButton b;
		
		if (bBack == true)
		{
			b = new GenericButton(GenericButton.BACK);
			b.LocationOnScreen.Location = this.DefaultLocationBack;
			this.Buttons.Add(b);
		}
		if (bNext == true)
		{
			b = new GenericButton(GenericButton.NEXT);
			b.LocationOnScreen.Location = this.DefaultLocationNext;
			this.Buttons.Add(b);
		}
		
		this.buttonCheckBox.LocationOnScreen.Location = this.check_box_location;
		this.Buttons.Add(this.buttonCheckBox);
		
		// Name must equal a p_Name in Globals.g_CompanionsXML; the first exact match is cloned
		// with CloneCharacter and kept for drawing.
		foreach(Character ch in Globals.g_CompanionsXML)
		{
			if (ch.p_Name.Equals(sCompanion))
			{
				this.character = ch.CloneCharacter();			
				break;
			}
		}
	}
	#region GenericWindow Members
	
	

	public override void HandleOnLeftMouseUp(Point mouseLoc)
	{
		
		foreach (GenericButton b in this.Buttons)
		{				
			if (b.LocationOnScreen.Contains (mouseLoc.X, mouseLoc.Y))
			{
				b.ButtonState = GenericButton.STATE.IsPressed;
				
				switch (b.m_ButtonType)
				{
					case GenericButton.NEXT: this.CloseWindow(); //NEXT
											TerraAegrus.soundController.PlaySound(@"SoundData\" + "Click.wav");
										break;
					case GenericButton.BACK: iNewGameSequenceIterator = iNewGameSequenceIterator - 1; //BACK
									((GenericWindow)aNewGameSequence[iNewGameSequenceIterator]).OnInit();
									TerraAegrus.soundController.PlaySound(@"SoundData\" + "Click.wav");
									break;
					case GenericButton.PARTYSELECTION_CHECKBOX: //CHECKBOX
						// Unchecking always succeeds and decrements the count. Checking with 3
						// already chosen plays the error sound and shows the warning, leaving the
						// count at 3. Otherwise the count rises to at most 3. Both branches call
						// ToggleCompanion with this page's name.
						if (b.IsChecked)
						{
							GenericWindow.m_NumOfCharacters--;
							this.ToggleCompanion(this.Name);
							b.IsChecked = false;
							
						}
						else
						{
							if (GenericWindow.m_NumOfCharacters >= 3)
							{
								TerraAegrus.soundController.PlaySound(@"SoundData\" + "Error.wav");
								this.bDrawWarningText = true;
							}
							else
							{
								GenericWindow.m_NumOfCharacters++;
								this.ToggleCompanion(this.Name);
								b.IsChecked = true;
								this.bDrawWarningText = false;
								TerraAegrus.soundController.PlaySound(@"SoundData\" + "Click.wav");								
							}
						}
						break;									
				}
			}
		}		
	}
	
	public override void HandleOnKeyPress (int asciiValue)
	{
		base.HandleOnKeyPress (asciiValue);
		
		// Enter advances through CloseWindow whatever buttons this page has.
		if (asciiValue == 13)// ENTER KEY
		{
			this.CloseWindow();
		}
	}
	
	public override void OnInit ()
	{
		// The checkbox is rebuilt from the AllCompanions entry whose name matches, so its state
		// follows the shared list.
		if (GenericWindow.m_NumOfCharacters < 3)
		{
			this.bDrawWarningText = false;
		}
		
		foreach (GenericWindow.Companion comp in GenericWindow.AllCompanions)
		{
			if (comp.name == this.Name)
			{
				if (comp.bIsSelected)
				{
					this.buttonCheckBox.IsChecked = true;
				}
				else
				{
					this.buttonCheckBox.IsChecked = false;
				}
			}
		}
	}
	


	public override void Draw()
	{
		OnPaintHelper.DrawFillScreen(Color.Black);
		
		// The bitmap goes at (35,92), 90 pixels above the checkbox row.
		surfaceBitmap.DrawMyTexture(new Rectangle(new Point(0,0), this.surfaceBitmap.m_Size),new Point(35, this.check_box_location.Y - 75 - 15)); 		

		// Buttons are hidden while the game state is LOADING.
		if (TerraAegrus.CURRENT_STATE != TerraAegrus.STATE.LOADING)
		{		
			foreach (GenericButton b in this.Buttons)
			{
				if (b.IsVisible)
				{
					b.Draw();
				}
			}
		}
		
		TerraAegrus.m_FontEngine.DrawText("-=" + this.Name + "=-", new Point(400 - this.title_xOffset, 35), Color.LightBlue);
		OnPaintHelper.DrawPortraitWithBorder(new Point(this.check_box_location.X, this.check_box_location.Y - 75 - 15 - 15), new Point(this.character.p_CharacterPortraitLocationX, this.character.p_CharacterPortraitLocationY));
		
		TerraAegrus.m_FontEngine.DrawTextInBox("This is " + this.character.p_Name + "'s portrait during the game.", 50, new Point(check_box_location.X + 75, this.check_box_location.Y - 75 - 15 - 15),Color.White);
		TerraAegrus.m_FontEngine.DrawTextInBox("Click this button if you want this character in your party.", 50, new Point(check_box_location.X + 75, this.check_box_location.Y - 5), Color.White);
		TerraAegrus.m_FontEngine.DrawText("Description", new Point(this.character_description_location.X + 80 + 15 + 10, this.character_description_location.Y - 20 - 15),Color.White);
		TerraAegrus.m_FontEngine.DrawTextInBox(this.character.p_Description, 55, new Point(this.character_description_location.X, this.character_description_location.Y - 15),Color.White);
		// Stats show one higher than stored, e.g. a p_Strength of 4 displays as 5.
		TerraAegrus.m_FontEngine.DrawText("Strength:      ~" + (this.character.p_Strength + 1).ToString() + "~"	, new Point(this.character_description_location.X, this.character_description_location.Y + 140)	, Color.White, Color.LightBlue);
		TerraAegrus.m_FontEngine.DrawText("Dexterity:    ~" + (this.character.p_Dexterity + 1).ToString() + "~"	, new Point(this.character_description_location.X, this.character_description_location.Y + 140 + 18)	, Color.White, Color.LightBlue);
		TerraAegrus.m_FontEngine.DrawText("Intelligence:  ~" + (this.character.p_Intelligence + 1).ToString() + "~"	, new Point(this.character_description_location.X + 175, this.character_description_location.Y + 140)		, Color.White, Color.LightBlue);
		TerraAegrus.m_FontEngine.DrawText("Endurance:    ~" + (this.character.p_Endurance + 1).ToString() + "~"	, new Point(this.character_description_location.X + 175, this.character_description_location.Y + 140 + 18)		, Color.White, Color.LightBlue);
				
		
		if (this.bDrawWarningText)
		{
			int x = 550;
			int y = 250;
			int yspacing = 40;

			// Drawn at (550,490): y is 250 plus 6 rows of 40.
			TerraAegrus.m_FontEngine.DrawText("You can only select 3 companions.", new Point(x, y + yspacing * 6), Color.Red);
		}
	}

	public override void CloseWindow()
	{
			
			// Only advances the shared iterator and calls OnInit on the new entry; selections
			// persist in the static count.
			GenericWindow.iNewGameSequenceIterator = iNewGameSequenceIterator + 1;
			((GenericWindow)aNewGameSequence[iNewGameSequenceIterator]).OnInit();			
	}

	#endregion
}
