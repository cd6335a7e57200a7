/*
 * Shows one page of a multi-page chapter as a full-screen window, and moves between pages through
 * the static sequence list and iterator inherited from GenericWindow. CreateChapterWindow builds
 * one Chapter for each ChapterClass page of a titled chapter, resets the iterator to 0 and
 * switches the game state to START_SEQUENCE. Next and Back, by mouse or key, shift the iterator
 * and call OnInit on the window now indexed. Finish calls CloseWindow, which either ends the
 * sequence and restores the state captured at creation, or only advances the iterator when the
 * first-sequence flag is set.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

public class Chapter : GenericWindow
{
	ChapterClass m_chapterClass;
	/// <summary>
	/// Restored in CloseWindow when the sequence ends; the constructors always overwrite this
	/// default.
	/// </summary>
	TerraAegrus.STATE m_ReturnToState = TerraAegrus.STATE.WORLDMAP;
	/// <summary>
	/// Quest completed in CloseWindow; null means no quest and no message box.
	/// </summary>
	string m_QuestToCompleteUponClose = null;
			
	public Chapter(ChapterClass c, TerraAegrus.STATE returnTo, string questToCompleteUponClose, bool bPlayMusic)
	{
		m_QuestToCompleteUponClose = questToCompleteUponClose;
		m_ReturnToState = returnTo;
		
		bool bDrawBackButton = false;
		bool bDrawNextButton = false;
		bool bDrawFinishButton = false;

		m_chapterClass = c;

		// Buttons follow page position: with 3 pages, page 1 gets Next, page 2 Back and Next, page
		// 3 Back and Finish; a one-page chapter gets Finish only.
		if (c.p_PageNumber != 1)
		{
			bDrawBackButton = true;
		}
		
		if (c.p_PageNumber == c.p_TotalNumberOfPages)
		{
			bDrawFinishButton = true;
		}
		
		if (c.p_PageNumber < c.p_TotalNumberOfPages)
		{
			bDrawNextButton = true;
		}
		
		
		
		this.Name = "Chapter";
		this.ScreenLocation = new Point(0,0);
		this.size = new Size(800, 600);
		this.Visible = true;
		this.surfaceBitmap = MyTexture.CreateSurface(m_chapterClass.p_BitmapFileName, true);

		GenericButton b;
		
		if (bDrawBackButton)
		{
			// m_Name lets HandleOnKeyPress look the button up, so a key acts only when its button
			// exists on this page.
			b = new GenericButton(GenericButton.BACK); b.LocationOnScreen.Location = this.DefaultLocationBack; 
			b.m_Name = "BACK";
			this.Buttons.Add(b);
		}
		
		if (bDrawNextButton)
		{
			b = new GenericButton(GenericButton.NEXT); b.LocationOnScreen.Location = this.DefaultLocationNext;	
			b.m_Name = "NEXT";
			this.Buttons.Add(b);
		}
		
		if (bDrawFinishButton)
		{
			b = new GenericButton(GenericButton.FINISH); b.LocationOnScreen.Location = this.DefaultLocationFinish;
			b.m_Name = "FINISH";
			this.Buttons.Add(b);
		}
		
		// This runs in the constructor, so building a chapter with music on issues the call once
		// per page.
		if (bPlayMusic)
		{
			TerraAegrus.soundController.PlayMusic(@"SoundData\MUSIC\" + "I'll Be Bach.ogg", false, false);
		}
	}
	
	/// <summary>
	/// No quest to complete and no music.
	/// </summary>
	public Chapter(ChapterClass c, TerraAegrus.STATE returnTo) : this(c, returnTo, null, false)
	{
		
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
					// Only the shared iterator changes here; OnInit lets the newly indexed window
					// refresh itself, which matters when the sequence holds other window types.
					case GenericButton.NEXT: iNewGameSequenceIterator = iNewGameSequenceIterator + 1; //NEXT
										((GenericWindow)aNewGameSequence[iNewGameSequenceIterator]).OnInit();
										TerraAegrus.soundController.PlaySound(@"SoundData\" + "Click.wav");
										break;
										
					case GenericButton.BACK: iNewGameSequenceIterator = iNewGameSequenceIterator - 1; //BACK
									((GenericWindow)aNewGameSequence[iNewGameSequenceIterator]).OnInit();
									TerraAegrus.soundController.PlaySound(@"SoundData\" + "Click.wav");
									break;
									
					case GenericButton.FINISH: this.CloseWindow(); //FINISH
											TerraAegrus.soundController.PlaySound(@"SoundData\" + "Click.wav");
											break;									
				}
			}
		}
	}
	
	public override void HandleOnKeyPress (int asciiValue)
	{
		base.HandleOnKeyPress (asciiValue);
				
		// Codes -3, -4 and 13 mirror Back, Next and Finish. A key cannot step before the first
		// page or past the last, because the matching button is missing there; the inner break
		// ends the button search, the outer one ends the case.
		switch (asciiValue)
		{
			case -3:	//BACK
				foreach (GenericButton b in this.Buttons)
				{
					if (b.m_Name.Equals("BACK"))
					{
						iNewGameSequenceIterator = iNewGameSequenceIterator - 1;
						((GenericWindow)aNewGameSequence[iNewGameSequenceIterator]).OnInit();
						TerraAegrus.soundController.PlaySound(@"SoundData\" + "Click.wav");
						break;
					}
				}
				break;
				
			case -4: //NEXT
				foreach (GenericButton b in this.Buttons)
				{
					if (b.m_Name.Equals("NEXT"))
					{
						iNewGameSequenceIterator = iNewGameSequenceIterator + 1;
						((GenericWindow)aNewGameSequence[iNewGameSequenceIterator]).OnInit();
						TerraAegrus.soundController.PlaySound(@"SoundData\" + "Click.wav");
						break;
					}
				}
				break;				
				
			case 13: //FINISH
				foreach (GenericButton b in this.Buttons)
				{
					if (b.m_Name.Equals("FINISH"))
					{
						this.CloseWindow();
						TerraAegrus.soundController.PlaySound(@"SoundData\" + "Click.wav");
						break;
					}
				}
				break;				
		}
	}
	
	public override void OnInit ()
	{
	}
	

	public override void Draw()
	{
		// Painted back to front, so the image sits under the border, the text and the buttons.
		OnPaintHelper.DrawFillScreen(Color.Black);
		
		surfaceBitmap.DrawMyTexture(new Rectangle(new Point(0,0), this.surfaceBitmap.m_Size),this.m_chapterClass.p_ImageLocOnScreen);
		OnPaintHelper.DrawBoarderAroundScreen();
		
		TerraAegrus.m_FontEngine.DrawText(this.m_chapterClass.p_ChapterTitle, new Point(380, 35), Color.White);

		TerraAegrus.m_FontEngine.DrawTextInBox(this.m_chapterClass.p_ChapterText, 42, new Point(465,100), Color.White, Color.Red);
		
		
		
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
		// With the first-sequence flag clear, Finish ends the chapter: it sends CHAPTER_FINISH to
		// the hot spots, completes the optional quest and shows its returned text in an OK box,
		// clears the sequence (iterator -1) and the current window, restores the captured state
		// and plays the next song. With the flag set, it only advances the sequence.
		if (GenericWindow.bIsFirstSequence == false)
		{		
			PartyOfCharacters.g_CharacterParty.m_HotSpots.SendReturnCode(GenericButton.BUTTON_PRESSED.CHAPTER_FINISH);
			
			if (m_QuestToCompleteUponClose != null)
			{
				string value = Quest.CompleteQuest(m_QuestToCompleteUponClose);				
				TerraAegrus.genericMessageBox = new GenericMessageBox(value,  m_ReturnToState, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK);
			}			
			
			aNewGameSequence = null;
			iNewGameSequenceIterator = -1;
			TerraAegrus.genericWindow = null;
			
			TerraAegrus.CURRENT_STATE = this.m_ReturnToState;
			
			TerraAegrus.soundController.PlayMusic(SoundController.g_NextSong, true, true);
		}
		else
		{
			iNewGameSequenceIterator = iNewGameSequenceIterator + 1;
			((GenericWindow)aNewGameSequence[iNewGameSequenceIterator]).OnInit();
		}
	}

	#endregion
	
	/// <summary>
	/// The defaults are no quest and music on.
	/// </summary>
	public static void CreateChapterWindow(string chapterTitle)
	{
		CreateChapterWindow(chapterTitle, null);
	}
	
	public static void CreateChapterWindow(string chapterTitle, string questToAccomplishAtEndOfChapter )
	{
		CreateChapterWindow(chapterTitle, questToAccomplishAtEndOfChapter, true);
	}
	
	public static void CreateChapterWindow(string chapterTitle, string questToAccomplishAtEndOfChapter, bool bPlayMusic)
	{
		GenericWindow.iNewGameSequenceIterator = 0;
		GenericWindow.aNewGameSequence = new System.Collections.ArrayList();
		
		foreach (ChapterClass c in Globals.g_All_Chapters_Hash[chapterTitle])
		{
			// CURRENT_STATE is read here before it is set to START_SEQUENCE below, so every page
			// returns to the state the game was in when the chapter opened.
			GenericWindow.aNewGameSequence.Add(new Chapter(c, TerraAegrus.CURRENT_STATE, questToAccomplishAtEndOfChapter, bPlayMusic));		
		}
		
		Globals.g_bDrawWorldMap = true;
		TerraAegrus.CURRENT_STATE = TerraAegrus.STATE.START_SEQUENCE;
	}
}
