/*
 * Runs a conversation window with an NPC. The player types a keyword or clicks a highlighted word
 * in the NPC's text, and ProcessText matches it against the NPC's question-answer list to pick a
 * response, complete or add quests, or end the dialog. Draw renders the text each frame and, as it
 * does so, rebuilds the clickable-word list that the mouse handler reads. Timed warning text
 * replaces the NPC text for a few seconds. Once six unmatched or rude entries have been counted,
 * the next ask ends the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

public class NPCInteraction : GenericWindow
{
    private const String INITIAL_TEXT = "Type keyword here.";
    private const String NOMOREQUESTIONS = "No More Questions!";
    private const float DEFAULT_WARNING_TIME = 2.0f;
    /// <summary>
    /// Checked at the start of ProcessText. After the sixth counted bad entry, the seventh ask gets
    /// the final refusal instead of an answer.
    /// </summary>
    private const int MAX_NUM_WRONG_ANS = 6;
    /// <summary>
    /// Makes plain keywords answer with response2 instead of response1. It is set in the
    /// constructor when an influencing quest is done, and by ProcessText when a response completes
    /// a quest.
    /// </summary>
    private bool m_QuestAccomplished = false;
    private NPC m_npc;

    private bool toggleBlink = true;
    public float m_ElapsedTime = 0.0f;
    private float m_ElapsedTimeForWarningText = 0.0f;
    /// <summary>
    /// Once true, typing is ignored except Esc, the caret stops blinking and the text frame turns
    /// brown. It is set when there are no question-answer pairs, when a response ends the dialog,
    /// or after too many bad entries, and is never cleared here.
    /// </summary>
    private bool m_bCeaseDialog = false;

    /// <summary>
    /// The input line. It holds INITIAL_TEXT as a placeholder or NOMOREQUESTIONS once the dialog is
    /// closed, and the handlers compare it against both by exact string.
    /// </summary>
    private String sAskInput = INITIAL_TEXT;
    /// <summary>
    /// While true, Draw shows m_WarningText in red instead of the NPC text, until
    /// m_ElapsedTimeForWarningText reaches m_warningTime.
    /// </summary>
    private bool toggleWarningTest = false;
    private String m_WarningText = "";
    /// <summary>
    /// How long the current warning stays up: 10 seconds for the help text and 2 seconds for
    /// everything else.
    /// </summary>
    private float m_warningTime = DEFAULT_WARNING_TIME;

    private string sTextToDisplay = "";
    private int num_wrong_answers = 0;
    private int title_xOffset = 0;

    /// <summary>
    /// Rebuilt from DrawTextInBox on each Draw that shows normal text. It is null until the first
    /// such Draw and keeps its old contents while a warning is shown.
    /// </summary>
    ArrayList clickableWords;

    /// <summary>
    /// With no question-answer pairs, the window opens already closed to questions and shows only
    /// the default text.
    /// </summary>
    public NPCInteraction(NPC npc)
    {
        // Name this window after the npc,
        this.m_npc = npc;
        this.Name = npc.m_Name;

        // ... put it in the middle of the screen
        this.title_xOffset = CalculateNameOffset(this.Name);
        this.ScreenLocation = new Point(75, 100);
        this.size = new Size(512, 416);
        this.Visible = true;

        // if npc has no question and answers, let't cease dialog
        if (npc.m_QuestionAnswers.Count == 0)
        {
            this.m_bCeaseDialog = true;
        }
        else
        {
            this.m_bCeaseDialog = false;
        }

        // default text display.
        this.sTextToDisplay = this.m_npc.m_sText1;
         // For quest dependent text display.
        foreach( String iQuestID in this.m_npc.m_iQuestInfluenced)
        {
            // Null IDs are skipped. Any one completed quest among them switches the text to
            // m_sText2, so the order of the IDs does not matter.
            if (iQuestID != null)
            {
                if (PartyOfCharacters.g_CharacterParty.m_QuestsCompleted.ContainsKey(iQuestID))
                {
                    if (PartyOfCharacters.g_CharacterParty.m_QuestsCompleted[iQuestID].p_State == Quest.STATE.DONE)
                    {
                      this.m_QuestAccomplished = true;
                      this.sTextToDisplay = this.m_npc.m_sText2;
                    }
                }
            }
        }

        // Load background bitmap.
        this.surfaceBitmap = MyTexture.CreateSurface("Bitmaps\\m_NPCInteraction.png", true);

        // Initialize OK button
        GenericButton OK = new GenericButton(GenericButton.GOOD_BYE);
        Point start_pt = new Point(400 - 20, 480 - 20);
        OK.LocationOnScreen.Location = new Point(start_pt.X, start_pt.Y);

        // Intialize "Ask me" button.
        GenericButton ask = new GenericButton(GenericButton.ASKME);
        ask.m_Name = "ASKME";
        start_pt = new Point(400 - 20, 480 - 20);
        // The ask button sits just left of the input frame, which is drawn at (183, 401).
        ask.LocationOnScreen.Location = new Point(105, 395);

        // Put these subwindow button into window buttons list.
        this.Buttons.Add(OK);
        this.Buttons.Add(ask);
        this.num_wrong_answers = 0;
    }

    /// <summary>
    /// Plays the same greeting sound the healer window plays, and only when a voice file is set.
    /// </summary>
    private void SayHelloSound()
    {
        if (this.m_npc.m_Voice != "")
        {
            TerraAegrus.soundController.PlaySound(
                "SoundData\\Greetings\\" +
                this.m_npc.m_Voice);
        }
    }

    /// <summary>
    /// A button counts as hit if its own rectangle or the Rectangle stored first in m_ExtraInfo
    /// contains the cursor. A hidden button can therefore still be hit through its extra rectangle.
    /// </summary>
    public override void HandleOnLeftMouseUp(Point mouseLoc)
    {
        foreach (GenericButton btn in this.Buttons )
        {
            if ((btn.IsVisible && btn.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y)) ||
                (btn.m_ExtraInfo.Count > 0 && ((Rectangle)btn.m_ExtraInfo[0]).Contains(mouseLoc.X, mouseLoc.Y))  )
            {
                if (btn.ButtonState != GenericButton.STATE.IsDisabled)
                {
                    btn.ButtonState = GenericButton.STATE.IsPressed;
                }
                switch (btn.m_ButtonType)
                {
                    case GenericButton.GOOD_BYE: // OK button
                        TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");
                        CloseWindow();
                        break;

                    // Once ProcessText disables this button, clicks on it only play no sound and
                    // do nothing.
                    case GenericButton.ASKME: // Ask me button
                        if (btn.ButtonState != GenericButton.STATE.IsDisabled)
                        {
                            TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");
                            ProcessText();
                        }
                        break;

                }
            }
        }

        // Should only go here when the npc can talk!
        if (!this.m_bCeaseDialog && this.clickableWords != null)
        {
            // clickableWords stays null until the first Draw, so there is nothing to click before then.
            foreach (List<FontEngine.ClickableWord> sentence_iterator in this.clickableWords)
            {
                if (sentence_iterator.Count == 0)
                {
                    continue;
                }
                foreach (FontEngine.ClickableWord iter in sentence_iterator)
                {
                    foreach (Rectangle iterRect in iter.GetCharRects())
                    {
                        if (iterRect.Contains(mouseLoc))
                        {
                            String sWord = iter.GetWord();
                            // First look for exact match of word.
                            foreach (NPC.QuestionAnswer qa in m_npc.m_QuestionAnswers)
                            {
                                // The loop stops at the first answer that matches either exactly
                                // or partly, so list order decides. With keywords Kingdom then
                                // King, clicking King picks Kingdom by partial match before the
                                // exact one is reached. A click only fills the input line; asking
                                // still needs Ask or Enter.
                                if (sWord.ToUpper().Equals(qa.m_keyword.ToUpper()))
                                {
                                    sAskInput = sWord;
                                    break;
                                }
                                else if (qa.m_keyword.ToUpper().Contains(sWord.ToUpper()))
                                {
                                    // Else look for partial keyword match.
                                    sAskInput = qa.m_keyword;
                                    break;
                                }
                            }
                            Log.WriteToLog("Clicked on clickable word: "
                                + iter.GetWord());
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Nothing happens on mouse down; clicks are handled on release.
    /// </summary>
    public override void HandleOnLeftMouseDown(Point mouseLoc)
    {
        // NPCInteraction window.
    }

    public override void OnInit()
    {
        // NPCInteraction window.
    }

    /// <summary>
    /// Draws the portrait, name, frames, the input line with a blinking caret, and either the NPC
    /// text or a timed warning.
    /// </summary>
    public override void Draw()
    {
        base.Draw();
        // This is a dialog window.  Handle those buttons CLOSE

        // Send info to draw in dialog box.
        OnPaintHelper.DrawPortraitWithBorder(new Point(459, 165), this.m_npc.m_pPortraitLoc);

        // Draw npc name.
        TerraAegrus.m_FontEngine.DrawText(this.m_npc.m_Name, new Point(489 - this.title_xOffset, 245), Color.Black);

        // Draw rectangle that encloses the NPC text.
        if (this.m_bCeaseDialog)
        {
            OnPaintHelper.DrawRectangle(new Rectangle(new Point(105, 140), new Size(315, 250)), Color.Brown, 2.0f);
        }
        else
        {
            OnPaintHelper.DrawRectangle(new Rectangle(new Point(105, 140), new Size(315, 250)), Color.Black, 2.0f);
        }
        // Draw rectangle that encloses the input text.
        OnPaintHelper.DrawRectangle(new Rectangle(new Point(183, 401), new Size(220, 22)), Color.DarkGray, 1);

        // The caret flips visibility each time half a second of frame time has built up.
        this.m_ElapsedTime += TerraAegrus.elapsedTime;
        if (this.m_ElapsedTime >= 0.5f)
        {
            // take care of blink.
            if (this.toggleBlink)
            {
                this.toggleBlink = false;
            }
            else
            {
                this.toggleBlink = true;
            }
            this.m_ElapsedTime = 0.0f;
        }
        if (this.toggleBlink && !this.m_bCeaseDialog)
        {
            // Draw blinker only if we are allow to type input.
            TerraAegrus.m_FontEngine.DrawText(this.sAskInput + "|", new Point(186, 401), Color.Black);
        }
        else
        {
            TerraAegrus.m_FontEngine.DrawText(this.sAskInput, new Point(186, 401), Color.Black);
        }

        // Handle drawing of warning text.
        if (this.toggleWarningTest)
        {
            // The warning timer runs before the text choice below, so the frame on which the time
            // runs out already shows the NPC text again.
            this.m_ElapsedTimeForWarningText += TerraAegrus.elapsedTime;
            if (this.m_ElapsedTimeForWarningText >= this.m_warningTime)
            {
                this.toggleWarningTest = false;
                this.m_ElapsedTimeForWarningText = 0.0f;
            }
        }

         // Draw NPC text
         if (!this.toggleWarningTest)
         {
            // Normal npc dialog text
            this.clickableWords = TerraAegrus.m_FontEngine.DrawTextInBox(this.sTextToDisplay, 42, new Point(110, 145), 
                Color.Black, Color.Blue);
         } else {
            // Special case for use when showing warning text.
            TerraAegrus.m_FontEngine.DrawTextInBox(this.m_WarningText, 42, new Point(110, 145),
                Color.Black, Color.Red);
         }
    }

    /// <summary>
    /// Checks run in a fixed order: the bad-entry limit, hello, the placeholder help, rude words,
    /// then keyword matching. Each earlier check that fires returns before keyword matching.
    /// </summary>
    private void ProcessText()
    {
        // Disables the ask button, ends the dialog and replaces both the input and the display
        // text, so the refusal stays visible after the warning expires.
        if (this.num_wrong_answers >= MAX_NUM_WRONG_ANS)
        {
            // Too many asks for wrong answers.  Need to limit the interactions.
            m_WarningText = "\"You've bugged me way too much now.  I will not answer any more of your nasty questions.  Good bye.\"";
            foreach (GenericButton btn in this.Buttons)
            {
                if (btn.m_Name.Equals("ASKME"))
                {
                    btn.ButtonState = GenericButton.STATE.IsDisabled;
                }
            }
            m_bCeaseDialog = true;
            this.sAskInput = NOMOREQUESTIONS;
            this.sTextToDisplay = m_WarningText;
            this.toggleWarningTest = true;
            this.m_warningTime = DEFAULT_WARNING_TIME;
            return;
        }
        // Hello is matched case-insensitively, replays the greeting, restores the NPC's first text
        // and does not count as a wrong answer.
        if (this.sAskInput.ToLower().Equals("hello"))
        {
            // Process hello
            SayHelloSound();
            this.sTextToDisplay = m_npc.m_sText1;
            return;
        }
        // Asking while the placeholder is still showing brings up a 10-second help text and does
        // not count as a wrong answer.
        if (this.sAskInput.Equals(INITIAL_TEXT))
        {
            m_WarningText = "Type something in and I will tell you about it, "
                + "but if you keep on asking me about stuff I don't know about "
                + "I will eventually get upset and tell you to buzz off. \n"
                + " If I know about the word, I will give you additional information."
                + "  They will be highlighted in blue.";
            this.toggleWarningTest = true;
            this.m_warningTime = 10.0f;
            return;
        }
        // These are substring checks on the upper-cased input. A hit shows a scolding, counts as a
        // wrong answer and leaves the input as typed.
        if (this.sAskInput.ToUpper().Contains("SHIT") ||
            this.sAskInput.ToUpper().Contains("FUCK") ||
            this.sAskInput.ToUpper().Contains("PUSSY") ||
            this.sAskInput.ToUpper().Contains("BITCH") ||
            this.sAskInput.ToUpper().Contains("ASS") )
        {
            m_WarningText = "\"You watch your language!\"";
            this.toggleWarningTest = true;
            this.m_warningTime = DEFAULT_WARNING_TIME;
            this.num_wrong_answers++;
            return;
        }

        // This exact phrase adds 100 gold and then still goes through keyword matching, so it also
        // counts as a wrong answer unless it is a keyword.
        if (this.sAskInput.Equals("Show me the money!"))
        {
            PartyOfCharacters.g_CharacterParty.p_PartyGold += 100;
        }

        // Main control handler, find text to output to box
        bool bFound = false;
        foreach (NPC.QuestionAnswer qa in m_npc.m_QuestionAnswers)
        {
            // Trimming on each pass changes the input only once, and the trimmed value stays in
            // sAskInput.
            sAskInput = sAskInput.Trim();
            // Keywords are compared case-insensitively as whole strings; the first answer that
            // matches is used.
            if (qa.m_keyword.ToUpper().Equals(sAskInput.ToUpper()))
            {
                bFound = true;
                //
                // Two types of responses: response 1 (first), response 2 (succeeding)
                // Quest & Completion state can be used to determine which response to
                // output.
                //
                if (!qa.m_quest_completedFromResponse.Equals(""))
                {
                    // Found quet completion from response.

                    // Figure out if quest has been finished.  Can only be completed once
                    // so if it has already been completed, print out 2nd text.
                    bool already_finish_quest = false;
                    // A quest counts as finished only if it is recorded and its state is DONE.
                    if (PartyOfCharacters.g_CharacterParty.m_QuestsCompleted.ContainsKey(qa.m_quest_completedFromResponse))
                    {
                        if (PartyOfCharacters.g_CharacterParty.m_QuestsCompleted[qa.m_quest_completedFromResponse].p_State == Quest.STATE.DONE)
                        {
                            already_finish_quest = true;
                        }
                    }
                    if (!already_finish_quest)
                    {
                        // Quest not completed but is done now.
                        Log.WriteToLog("Quest Accomplished: " + qa.m_quest_completedFromResponse.ToString());
                        m_QuestAccomplished = true;
                        // The quest is completed here, and the text returned by CompleteQuest is
                        // appended to the first response.
                        sTextToDisplay = qa.m_response1 + Quest.CompleteQuest(qa.m_quest_completedFromResponse);
                    }
                    else
                    {
                        // 2nd time around, since we just want to say the same thing over and over again...
                        this.sTextToDisplay = qa.m_response2;
                    }
                }
                else
                {
                    // Either 1st or second time text.
                    if (this.m_QuestAccomplished)
                    {
                        this.sTextToDisplay = qa.m_response2;
                    }
                    else
                    {
                        this.sTextToDisplay = qa.m_response1;
                    }
                }

                // A response that ends the dialog disables the ask button and locks the input at
                // NOMOREQUESTIONS, so only Esc, which closes the window, still works.
                if (qa.m_bCeaseDialog)
                {
                    m_bCeaseDialog = true;
                    this.sAskInput = NOMOREQUESTIONS;
                    foreach (GenericButton btn in this.Buttons)
                    {
                        if (btn.m_Name.Equals("ASKME"))
                        {
                            btn.ButtonState = GenericButton.STATE.IsDisabled;
                        }
                    }
                }
                else
                {
                    // reset box to intial state
                    this.sAskInput = INITIAL_TEXT;
                }

                // An empty m_questToDo means the answer gives no new quest.
                if (!qa.m_questToDo.Equals(""))
                {
                    PartyOfCharacters.g_CharacterParty.AddQuestToDo(qa.m_questToDo);
                }

                //
                // Completed processing. Break out of loop.
                break;
            }
        }

        // trap error -- cannot find keyword.
        if (!bFound)
        {
            // Randomly pick an error message.
            num_wrong_answers++;
            this.toggleWarningTest = true;
            this.m_warningTime = DEFAULT_WARNING_TIME;
            this.m_ElapsedTimeForWarningText = 0.0f;
            // Next(9) returns 0 to 8, and each value has its own message. The timer is reset here,
            // so this warning always gets its full two seconds.
            switch (Utility.Rnd.Next(9))
            {
                case 0:
                    m_WarningText = "I don't know what you are talking about.";
                    break;
                case 1:
                    m_WarningText = "Never heard of that before.";
                    break;
                case 2:
                    m_WarningText = "What?!";
                    break;
                case 3:
                    m_WarningText = "Come again?";
                    break;
                case 4:
                    m_WarningText = "Look, I just work here, OK?";
                    break;
                case 5:
                    m_WarningText = "Huh?";
                    break;
                case 6:
                    m_WarningText = "I don't know anything about that subject.";
                    break;
                case 7:
                    m_WarningText = "I have no idea what you're talking about.";
                    break;
                case 8:
                    m_WarningText = "You're better off asking someone else about that.";
                    break;
            }

        }
    }

    /// <summary>
    /// Esc, Enter and Backspace are read as ASCII 27, 13 and 8. Other keys are appended if the font
    /// engine can print them.
    /// </summary>
    public override void HandleOnKeyPress(int asciiValue)
    {
        if (this.m_bCeaseDialog)
        {
            // After the dialog ends, only Esc does anything, and only while the input reads
            // NOMOREQUESTIONS.
            if (this.sAskInput.Equals(NOMOREQUESTIONS) && asciiValue == 27)
            {
                // close window (esc)
                CloseWindow();
            }
            else
            {
                return;
            }
        }

        // Make sure the initial message is not print out exactly the way it appears.
        if (this.sAskInput.Equals(INITIAL_TEXT))
        {
            // While the placeholder shows, Esc closes the window and Enter asks for the help text.
            // Any other key first empties the line, so the key replaces the placeholder.
            if (asciiValue == 27)
            {
                // close window (esc)
                CloseWindow();
            }
            if (asciiValue == 13)
            {
                ProcessText();
                return;
            }
            this.sAskInput = "";
        }
        else
        {
            // reset
            if (asciiValue == 27)
            {
                // Esc on typed text restores the placeholder instead of closing the window.
                this.sAskInput = INITIAL_TEXT;
            }
            else
            {
                // Use smaller message display
                this.m_warningTime = DEFAULT_WARNING_TIME;
            }
        }

        // process key press here.
        if (asciiValue == 13)
        {
            // Enter Key
            ProcessText();
        }
        // Backspace on an empty line leaves it unchanged.
        if (asciiValue == 8)
        {
            // Backspace
            if (this.sAskInput.Length != 0)
            {
                this.sAskInput = this.sAskInput.Substring(0, this.sAskInput.Length - 1);
            }
        }
        else
        {
            // The check runs before appending, so a 32-character line still accepts one more key
            // and the line stops at 33 characters.
            if (sAskInput.Length > 32)
            {
                // Tape length in this game -- 32 char.  Do nothing.
            }
            else if (TerraAegrus.m_FontEngine.IsAsciiPrintable(asciiValue))
            {
                this.sAskInput += (char)asciiValue;
            } 
        }
    }

    /// <summary>
    /// Unlike the healer window, this leaves the shared explosion list alone; it only redraws the
    /// buttons and returns to the world map.
    /// </summary>
    public override void CloseWindow()
    {
        // Re-draw buttons
        Game.ta.ManageButtons();
        TerraAegrus.genericWindow = null;
        Globals.g_bDrawWorldMap = true;
    }
}
