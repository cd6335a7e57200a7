/*
 * Lists the party's to-do and completed quests on one screen, closed by Back or Enter. The
 * constructor reads every entry of the party's m_QuestsCompleted once, sorts descriptions into two
 * string lists by quest state and works out where the second list starts. Draw only paints those
 * lists, so quest changes made while the window is open appear only in a newly built journal.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

	public class QuestJournal : GenericWindow
	{
		string title = "-=Quest Journal=-";
		int title_xOffset;
		
		System.Collections.Generic.List<string> m_questToDo = new System.Collections.Generic.List<string>();
		System.Collections.Generic.List<string> m_questDone = new System.Collections.Generic.List<string>();

		int yLocForDone = 0;
		int yLocForToDo = 50;
		
		/// <summary>
		/// Vertical step shared by both lists and by the start of the done section.
		/// </summary>
		int distanceBetweenLines = 18;
				
		public QuestJournal()
		{
			title_xOffset = CalculateNameOffset(title);
			
			this.Name = "Quest";
			this.ScreenLocation = new Point(0,0);
			this.size = new Size(800, 600);
			this.Visible = true;
			this.surfaceBitmap = null;

			GenericButton b;
			b = new GenericButton(GenericButton.BACK); Point temp = new Point(325, 500);	b.LocationOnScreen.Location = new Point(temp.X, temp.Y);
			this.Buttons.Add(b);
			
			int numberOfCompletedQuests = 0;			
			int numberOfToDoQuests = 0;
			foreach (string s in PartyOfCharacters.g_CharacterParty.m_QuestsCompleted.Keys)
			{
				if (PartyOfCharacters.g_CharacterParty.m_QuestsCompleted[s].p_State == Quest.STATE.TODO)
				{
					numberOfToDoQuests++;
					m_questToDo.Add("    To Do: " + PartyOfCharacters.g_CharacterParty.m_QuestsCompleted[s].p_ToDoDescription);					
				}
				else if (PartyOfCharacters.g_CharacterParty.m_QuestsCompleted[s].p_State == Quest.STATE.DONE)
				{
					if (PartyOfCharacters.g_CharacterParty.m_QuestsCompleted[s].p_ToDoDescription != null)
					{
						numberOfCompletedQuests++;
						m_questDone.Add("    Done: " + PartyOfCharacters.g_CharacterParty.m_QuestsCompleted[s].p_DoneDescription);		
					}
				}
				else
				{
					Log.WriteToLog("***Error: quest state is NONE: " + PartyOfCharacters.g_CharacterParty.m_QuestsCompleted[s].p_Name);
				}
			}
			
			// An empty list gets a placeholder line, so each list always draws at least one entry.
			if (numberOfCompletedQuests == 0) m_questDone.Add("    You have not completed any quests.");
			if (numberOfToDoQuests == 0) m_questToDo.Add("    You have no quests to do.");
			
			// The done section starts three steps below the last to-do entry slot: with 2 to-do
			// lines it is (2 + 3) * 18 + 50 = 140, and those entries sit at 68 and 86. The count
			// includes any placeholder.
			this.yLocForDone = (m_questToDo.Count + 3) * this.distanceBetweenLines + this.yLocForToDo;							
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
						case GenericButton.BACK: this.CloseWindow(); //BACK
							break;
					}
				}
				
			}
					
		}
		
		public override void HandleOnKeyPress (int asciiValue)
		{
			base.HandleOnKeyPress (asciiValue);
			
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
			
			TerraAegrus.m_FontEngine.DrawText(this.title, new Point(400 - this.title_xOffset, 22), Color.LightBlue);

			TerraAegrus.m_FontEngine.DrawText("Your To-Do List:",new Point(35, this.yLocForToDo), Color.Red);
			// Entries start one step below their heading and move down 18 per line.
			int currLocForToDo = this.yLocForToDo + this.distanceBetweenLines;
			foreach (string s in this.m_questToDo)
			{
				TerraAegrus.m_FontEngine.DrawText(s ,new Point(35, currLocForToDo), Color.White);
				currLocForToDo = currLocForToDo + this.distanceBetweenLines;	
			}
			
			TerraAegrus.m_FontEngine.DrawText("Quests Accomplished:",new Point(35, this.yLocForDone), Color.Blue);
			int currLocForDone = this.yLocForDone + this.distanceBetweenLines;
			foreach (string s in this.m_questDone)
			{
				TerraAegrus.m_FontEngine.DrawText(s ,new Point(35, currLocForDone), Color.LightGray);
				currLocForDone = currLocForDone + this.distanceBetweenLines;	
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
			TerraAegrus.soundController.PlaySound(@"SoundData\" + "Click.wav");
			// Clears the current window rather than opening another.
			TerraAegrus.genericWindow = null;
		}
		
		#endregion
	}
