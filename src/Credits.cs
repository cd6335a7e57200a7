/*
 * Shows a two-page credits screen with page switching, clickable words and a return to the title
 * screen. Draw paints the current page and, as it goes, rebuilds the list of clickable words
 * returned by the font engine. HandleOnLeftMouseUp passes that list to HandleURLlink, so clicks
 * are tested against whatever the last drawn page produced. Next and Back flip m_CurrentPage
 * between 1 and 2 and toggle which buttons are visible. Finish or Enter replaces the current
 * window with a new TitleScreen.
 */
using System;
using System.Drawing;
using System.Collections;

	public class Credits : GenericWindow
	{
		string title = "-=Credits=-";
		/// <summary>
		/// Computed once and subtracted from 400, the horizontal middle of the 800-wide window, to
		/// centre the title.
		/// </summary>
		int title_xOffset;
		/// <summary>
		/// Only pages 1 and 2 have content; any other value draws no credits text.
		/// </summary>
		int m_CurrentPage = 1;
		/// <summary>
		/// Filled by Draw; null until the first frame has been drawn.
		/// </summary>
		ArrayList clickableWordsOnCredit = null;

		public Credits()
		{			
			title_xOffset = CalculateNameOffset(title);
			
			this.Name = "Credits";
			this.ScreenLocation = new Point(0,0);
			this.size = new Size(800, 600);
			this.Visible = true;
			this.surfaceBitmap = null;

			GenericButton b;
			// Initial visibility matches page 1: only Next shows, and Back and Finish appear once
			// Next is pressed.
			b = new GenericButton(GenericButton.BACK); b.LocationOnScreen.Location = this.DefaultLocationBack; 
			b.m_Name = "BACK";
			b.IsVisible = false;
			this.Buttons.Add(b);
			b = new GenericButton(GenericButton.NEXT); b.LocationOnScreen.Location = this.DefaultLocationNext; 
			b.m_Name = "NEXT";
			this.Buttons.Add(b);
			b = new GenericButton(GenericButton.FINISH); b.LocationOnScreen.Location = this.DefaultLocationFinish; 
			b.m_Name = "FINISH";
			b.IsVisible = false;
			this.Buttons.Add(b);

			TerraAegrus.soundController.PlayMusic(@"SoundData\MUSIC\" + "Beats Me.ogg", false);
		}
		
		#region GenericWindow Members
		
		

		public override void HandleOnLeftMouseUp(Point mouseLoc)
		{
			
			foreach (GenericButton b in this.Buttons)
			{				
				if (b.LocationOnScreen.Contains (mouseLoc.X, mouseLoc.Y))
				{
					b.ButtonState = GenericButton.STATE.IsPressed;
					TerraAegrus.soundController.PlaySound(@"SoundData\" + "Click.wav");
					
					switch (b.m_ButtonType)
					{
						// Paging is a fixed toggle. Next sets page 2 and shows Back and Finish;
						// Back sets page 1 and restores Next alone. Buttons are found by m_Name.
						case GenericButton.NEXT: //NEXT
							m_CurrentPage = 2;
							foreach (GenericButton x in Buttons)
							{
								if (x.m_Name.Equals("NEXT")) x.IsVisible = false;
								if (x.m_Name.Equals("BACK")) x.IsVisible = true;
								if (x.m_Name.Equals("FINISH")) x.IsVisible = true;
							}
							break;
						case GenericButton.BACK: //BACK
							m_CurrentPage = 1;
							foreach (GenericButton y in Buttons)
							{
								if (y.m_Name.Equals("NEXT")) y.IsVisible = true;
								if (y.m_Name.Equals("BACK")) y.IsVisible = false;
								if (y.m_Name.Equals("FINISH")) y.IsVisible = false;
							}
							break;
						case GenericButton.FINISH: //FINISH
							this.CloseWindow();
							break;																				
					}
				}
				
			}
			
			// Runs on every left click, whether or not a button was hit, using the list from the
			// latest Draw.
			this.HandleURLlink(this.clickableWordsOnCredit, mouseLoc);
					
		}
		
		public override void HandleOnKeyPress (int asciiValue)
		{
			base.HandleOnKeyPress (asciiValue);
			
			// Enter closes from either page, not only where Finish is visible.
			if (asciiValue == 13)// ENTER KEY
			{
				this.CloseWindow();
			}
		}
		
		public override void OnInit ()
		{
		}
		
		public override void Draw()
		{
			OnPaintHelper.DrawFillScreen(Color.Black);
			OnPaintHelper.DrawBoarderAroundScreen();

			TerraAegrus.m_FontEngine.DrawText(this.title, new Point(400 - title_xOffset, 22),Color.White);


			// Rows step by 20 from y=65, e.g. row 3 is at 125 and row 4 at 145. wrapLength is the
			// box width passed to DrawTextInBox.
			int offset = 20;
			int wrapLength = 95;


			switch (m_CurrentPage)
			{
				case 1:
					// The first clickable box on each page assigns a fresh list and later boxes
					// append with AddRange, so no words carry over from the other page. Plain
					// DrawText headings add nothing.
					this.clickableWordsOnCredit = TerraAegrus.m_FontEngine.DrawTextInBox("This game could not have been completed without the help from various people.  I would like to thank each person individually and give credit where credit is due.", wrapLength, new Point(50,65),Color.White, Color.Red, Color.LightBlue);
					TerraAegrus.m_FontEngine.DrawText("Combat Animations and Weapons and Armor:",new Point(85, 65 + (offset * 3)), Color.Silver, Color.Red, Color.LightBlue);
					this.clickableWordsOnCredit.AddRange(TerraAegrus.m_FontEngine.DrawTextInBox("Drawn by ~Rowan Vell~. You can visit his website, `http://www.portfolio.example/gallery`, to see what other projects he has done.", wrapLength, new Point(85,65 + (offset * 4)),Color.BlanchedAlmond, Color.Red, Color.LightBlue));

					TerraAegrus.m_FontEngine.DrawText("Chapter Graphics, Main Title:",new Point(85, 65 + (offset * 7)), Color.Silver, Color.Red, Color.LightBlue);
					this.clickableWordsOnCredit.AddRange(TerraAegrus.m_FontEngine.DrawTextInBox("~Peter Hale~", 45, new Point(85,65 + (offset * 8)),Color.Silver, Color.Red, Color.LightBlue));
					
					TerraAegrus.m_FontEngine.DrawText("Music:",new Point(85, 65 + (offset * 10)), Color.Silver, Color.Red, Color.LightBlue);
					this.clickableWordsOnCredit.AddRange(TerraAegrus.m_FontEngine.DrawTextInBox("Created by ~Tomas Verner~ `http://www.composer.example/music`.", wrapLength, new Point(85,65 + (offset * 11)),Color.BlanchedAlmond, Color.Red, Color.LightBlue));
					this.clickableWordsOnCredit.AddRange(TerraAegrus.m_FontEngine.DrawTextInBox("Some sound tracks were used from Terra Aegrus, and those were created by ~Clara~. You can check out her website here: `http://portfolio.example/music`\n", wrapLength, new Point(85,65 + (offset * 13)),Color.BlanchedAlmond, Color.Red, Color.LightBlue));
															
					break;
				case 2:
					TerraAegrus.m_FontEngine.DrawText("Sound Engine:",new Point(85, 65), Color.Silver, Color.Red, Color.LightBlue);
					// The heading above is drawn first; the list restarts here for page 2.
					this.clickableWordsOnCredit = TerraAegrus.m_FontEngine.DrawTextInBox("Powered by ~irrKlang~ `http://www.ambiera.com/irrklang` (A sound library used to play .wav and .ogg files.)", wrapLength, new Point(85, 65 + offset),Color.BlanchedAlmond, Color.Red, Color.LightBlue);
					
					TerraAegrus.m_FontEngine.DrawText("World Map Tiles:",new Point(85, 65 + (offset * 4)), Color.Silver, Color.Red, Color.LightBlue);		
					this.clickableWordsOnCredit.AddRange(TerraAegrus.m_FontEngine.DrawTextInBox("By ~Tilewright~, RMXP Outdoor Tileset, at `http://www.rpg-palace.com` or `http://tiles.example/`", wrapLength, new Point(85, 65 + (offset * 5)),Color.BlanchedAlmond, Color.Red, Color.LightBlue));							

					TerraAegrus.m_FontEngine.DrawText("Character Portraits and Town Animations:",new Point(85, 65 + (offset * 8)), Color.Silver, Color.Red, Color.LightBlue);
					this.clickableWordsOnCredit.AddRange(TerraAegrus.m_FontEngine.DrawTextInBox("By First Seed Material, `http://www.tekepon.net/fsm`", wrapLength, new Point(85, 65 + (offset * 9)),Color.BlanchedAlmond, Color.Red, Color.LightBlue));										
									
					// The return values of these closing boxes are dropped, so nothing in them is
					// clickable.
					TerraAegrus.m_FontEngine.DrawTextInBox("Of course, I have to say this:", wrapLength, new Point(50,65 + (offset * 13)), Color.White, Color.Red, Color.LightBlue);
					TerraAegrus.m_FontEngine.DrawTextInBox("This game is a work of fiction.  Names, characters, places, and incidents are either the product of the author's imagination or are used fictitiously, and any resemblance to actual persons, living or dead, business establishments, events, or locals, is entirely coincidental.", wrapLength, new Point(50,65 + (offset * 14)), Color.White, Color.Red, Color.LightBlue);												
					TerraAegrus.m_FontEngine.DrawTextInBox("~-Tornetor-", wrapLength, new Point(50,65 + (offset * 17)), Color.White, Color.Red, Color.LightBlue);	
					
					// Copies a 190x55 region at (0,424) of the shared Buttons texture to
					// (600,450).
					MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(0, 424), new Size(190, 55)), new Point(600, 450));
								

					
					break;
			}

			foreach (GenericButton b in this.Buttons)
			{				
				if (b.IsVisible)
				{
					b.Draw();
				}
			}
		}

		public override void CloseWindow()
		{
			// Once the title screen becomes the current window, this object is no longer
			// referenced as one.
			TerraAegrus.genericWindow = new TitleScreen();
			TerraAegrus.soundController.PlayMusic(@"SoundData\MUSIC\" + "Intro\\Theme.ogg", false);
		}
		
		#endregion
	}	
