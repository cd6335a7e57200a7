/*
 * Announces an upcoming fight in a small message box, with a title that depends on whether the
 * monster party is random. Closing it, by the NEXT button or by Enter, drops the window, switches
 * the global game state to COMBAT, refreshes the main buttons and shows a one-time combat
 * tutorial. The shown-once flag for that tutorial lives on the global party object, so it carries
 * over between fights.
 */
using System;
using System.Drawing;

public class PrepareForCombat : GenericWindow
{
    private String sTitle;
    private int title_xOffset = 0;

    public PrepareForCombat(MonsterParty mp)
    {
        if (mp.m_IsRandom)
        {
            sTitle = "You've stumbled upon random monsters!";
        }
        else
        {
            sTitle = "Prepare for combat!";
        }

        // The offset is computed once from the chosen title and subtracted from x = 317 at draw
        // time, so the title's start point moves left as the offset grows.
        this.title_xOffset = CalculateNameOffset(sTitle);

        this.Name = "PrepareForCombat";
        this.ScreenLocation = new Point(150, 175);
        this.size = new Size(300, 200);
        this.Visible = true;

        this.surfaceBitmap = MyTexture.CreateSurface(@"Bitmaps\m_MsgBox.png", true);

        ////BUTTONS:
        GenericButton btnProceed = new GenericButton(GenericButton.NEXT);
        Point p = new Point(250, 360);
        btnProceed.LocationOnScreen.Location = new Point(p.X, p.Y);

        this.Buttons.Add(btnProceed);
    }

    public override void HandleOnLeftMouseUp(Point mouseLoc)
    {
        foreach (GenericButton x in this.Buttons)
        {
            if (x.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y))
            {
                switch (x.m_ButtonType)
                {
                    case GenericButton.NEXT:
                        TerraAegrus.soundController.PlaySound(@"SoundData\Click.wav");
                        this.CloseWindow();
                        break;
                }
            }
        }
    }

    public override void OnInit()
    {
    }

    public override void HandleOnKeyPress(int asciiValue)
    {
        base.HandleOnKeyPress(asciiValue);

        //close this window with enter
        if (asciiValue == 13)
        {
            this.CloseWindow();
        }
    }

    public override void HandleOnMouseMove(Point mouseLoc)
    {
        base.HandleOnMouseMove(mouseLoc);
    }

    public override void Draw()
    {
        base.Draw();
        // Draws a 131x145 region of the shared Buttons sheet, taken from (672, 864), as the box's
        // picture.
        MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(672, 864), new Size(131, 145)), new Point(255, 210));
        TerraAegrus.m_FontEngine.DrawText(sTitle, new Point(317 - title_xOffset, 190), Color.Black);
    }

    public override void CloseWindow()
    {
        TerraAegrus.bShowWorldMap_MainMenu = false;
        TerraAegrus.genericWindow = null;
        TerraAegrus.bDim = false;
        Globals.g_bDrawWorldMap = true;
        // CURRENT_STATE must be COMBAT before ManageButtons runs, and it is also the state handed
        // to the tutorial box below.
        TerraAegrus.CURRENT_STATE = TerraAegrus.STATE.COMBAT;
        Game.ta.ManageButtons();

        // The flag is set right after the box is created, so the tutorial appears only at the
        // party's first fight.
        if (!PartyOfCharacters.g_CharacterParty.m_bGaveFirstCombatDialog)
        {
            TerraAegrus.genericMessageBox = new GenericMessageBox("Combat is super easy.  If you have a melee weapon, just use the arrow keys to walk into an enemy.  If you have a ranged weapon, you can press 'f' (or the Bow & Arrow button) and target an enemy.  Good luck! If a character dies, you can can resurrect them in the castle!", TerraAegrus.CURRENT_STATE,
                GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK);
            PartyOfCharacters.g_CharacterParty.m_bGaveFirstCombatDialog = true;
        }
    }
}
