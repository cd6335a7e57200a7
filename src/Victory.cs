/*
 * Shows the post-battle reward box with the gold amount and a picture from the shared button
 * sheet. OK and Enter both lead to collectTreasureAndExit, which runs the party level-up check and
 * closes the box. It then starts whatever the defeated monster party names next: a chapter, a
 * quest completion or another combat, checked in that order, with the world map as the fallback.
 * The defeated party is read from the static Combat.m_MonsterPartyToFight, so that field must
 * still hold the party just fought.
 */
using System;
using System.Drawing;

public class Victory : GenericWindow
{
    private int m_gold;
    TerraAegrus.STATE returnToState = TerraAegrus.STATE.WORLDMAP;

    public Victory(int gold, TerraAegrus.STATE returnTo)
    {
        returnToState = returnTo;
        // m_gold is used here only for display.
        m_gold = gold;

        this.Name = "Victory";
        this.ScreenLocation = GenericMessageBox.SCREEN_LOC_WORLD_MAP;
        this.size = new Size(300, 200);
        this.Visible = true;

        this.surfaceBitmap = MyTexture.CreateSurface(@"Bitmaps\m_MsgBox.png", true);

        ////BUTTONS:
        GenericButton btnOK = new GenericButton(GenericButton.OK);
        // The OK button is placed relative to ScreenLocation, so moving the box moves the button
        // with it.
        Point p = new Point(ScreenLocation.X + 106, ScreenLocation.Y + 174);
        btnOK.LocationOnScreen.Location = new Point(p.X, p.Y);

        this.Buttons.Add(btnOK);

        TerraAegrus.soundController.PlayRandomFileFromDirectory(@"RandomGold");
    }

    public override void HandleOnLeftMouseUp(Point mouseLoc)
    {
        foreach (GenericButton x in this.Buttons)
        {
            if (x.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y))
            {
                switch (x.m_ButtonType)
                {
                    case GenericButton.OK:
                        this.CloseWindow();
                        break;
                }
            }
        }
    }

    public override void HandleOnKeyPress(int asciiValue)
    {
        base.HandleOnKeyPress(asciiValue);

        //close this window with enter
        if (asciiValue == 13)
        {
            this.collectTreasureAndExit();
        }
    }

    private void collectTreasureAndExit()
    {
        // Level-ups are checked before the window closes and before any follow-up event starts.
        PartyOfCharacters.g_CharacterParty.CheckForLevelUpForAllMembers();

        TerraAegrus.bShowWorldMap_MainMenu = false;
        TerraAegrus.bDim = false;
        TerraAegrus.genericWindow = null;

        // Only the first non-empty field is acted on: a party with both a chapter and a quest
        // opens the chapter and passes the quest name along with it.
        if (!string.IsNullOrEmpty(Combat.m_MonsterPartyToFight.m_ChapterUponVictory))
        {
            Chapter.CreateChapterWindow(Combat.m_MonsterPartyToFight.m_ChapterUponVictory, Combat.m_MonsterPartyToFight.m_QuestUponVictory);
        }
        else if (!string.IsNullOrEmpty(Combat.m_MonsterPartyToFight.m_QuestUponVictory))
        {
            string questMessage = Quest.CompleteQuest(Combat.m_MonsterPartyToFight.m_QuestUponVictory);
            // CompleteQuest returns the text shown in the message box.
            TerraAegrus.genericMessageBox = new GenericMessageBox(questMessage, TerraAegrus.CURRENT_STATE, 
                GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK);
        }
        else if (!string.IsNullOrEmpty(Combat.m_MonsterPartyToFight.m_CombatAfterVictory))
        {
            MonsterParty combatParty = MonsterParty.ReturnMonsterPartyFromName(Combat.m_MonsterPartyToFight.m_CombatAfterVictory);
            // A named follow-up fight begins at once; this branch does not set the world-map
            // state.
            TerraAegrus.m_Combat.InitCombat(combatParty, true);
        }
        else
        {
            // With no follow-up, control returns to the world map.
            Globals.g_bDrawWorldMap = true;
        	TerraAegrus.CURRENT_STATE = TerraAegrus.STATE.WORLDMAP;
        }
    }

    public override void OnInit()
    {
    }

    public override void Draw()
    {
        base.Draw();

        TerraAegrus.m_FontEngine.DrawText("Victory is Yours!", new Point(ScreenLocation.X + 120, ScreenLocation.Y + 15), Color.Black);

        TerraAegrus.m_FontEngine.DrawText("Gold Acquired:", new Point(ScreenLocation.X + 165, ScreenLocation.Y + 80), Color.Black);
        TerraAegrus.m_FontEngine.DrawText("~" + m_gold.ToString() + "~", new Point(ScreenLocation.X + 165, ScreenLocation.Y + 80 + 18), Color.Blue);

        MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(672, 736), new Size(128, 128)), new Point(ScreenLocation.X + 25, ScreenLocation.Y + 48));

    }

    public override void CloseWindow()
    {
        // Closing and collecting are the same action, so OK and Enter behave alike.
        collectTreasureAndExit();
    }
}
