/*
 * Shows a help pop-up whose title, text and icon legend depend on TerraAegrus.CURRENT_STATE, with
 * separate content for combat, world map and town. The constructor picks the title and body text
 * once. Draw re-reads CURRENT_STATE every frame to choose which legend of icons to paint from the
 * shared Buttons texture. The OK button, Enter and Escape all reach CloseWindow(int), which clears
 * TerraAegrus.genericMessageBox and restores the state handed to the constructor.
 */
using System;
using System.Drawing;
using Tao.OpenGl;

/// <summary>
/// A pop-up that contains specific help messages for the user
/// </summary>
public class Help : GenericWindow
{
    public static readonly int MB_OK = 0;
    public static readonly Point SCREEN_LOC_WORLD_MAP = new Point(130, 200);
    public static readonly Point SCREEN_LOC_INTRO = new Point(219, 165);
    private Point titleLocation, textLocation;
    /// <summary>
    /// The constructor argument overwrites this, and CloseWindow(int) writes it back to
    /// CURRENT_STATE.
    /// </summary>
    private TerraAegrus.STATE returnToWorldMapState = TerraAegrus.STATE.START_SEQUENCE;
    string textInBox = "", sTitle= "";

    /// <summary>
    /// Automatically starts up the window.
    /// </summary>
    /// <param name="inReturnToWorldMapState">What world map state will it be returning to.</param>
    public Help(TerraAegrus.STATE inReturnToWorldMapState)
    {
        Name = "GenericMessageBox";
        ScreenLocation = new Point(75, 100);
        size = new Size(512, 416);
        Visible = true;

        // Default body text. It is kept, with an empty title, for any state other than COMBAT,
        // WORLDMAP or TOWN.
        textInBox = "Help Window";

        switch (TerraAegrus.CURRENT_STATE)
        {
            case TerraAegrus.STATE.COMBAT:
                sTitle = "-=Combat Help=-";
                textInBox = "Attacking monsters is super easy.  Just walk into them!  Alternatively you can click the sword button and select an adjacent monster to you.  If you have a ranged weapon you can press the arrow button and then select your target.";
                break;
            case TerraAegrus.STATE.WORLDMAP:
                sTitle = "-=World Map Help=-";
                textInBox = "As you walk around the world map you will recover your life and magic, but beware of monsters!  There is always a chance of a random monster encounter, but the ones that you can see will sometimes chase you.  Depending on the terrain, you can sometimes outrun them.";
                break;
            case TerraAegrus.STATE.TOWN:
                sTitle = "-=Town Help=-";
                textInBox = "Towns are a great place to buy equipment and get information on quests.  Unlike the world map, you do  not recover your life and magic while walking around.";
                break;
        }

        int xOffset = CalculateNameOffset(sTitle);
        // Centres the title at half the 512-pixel width from the window's left edge, less the
        // title's offset. The body text starts 25 pixels in and 50 pixels down.
        titleLocation = new Point(ScreenLocation.X + (size.Width / 2) - xOffset, ScreenLocation.Y + 25);
        textLocation = new Point(ScreenLocation.X + 25, ScreenLocation.Y + 50);

        returnToWorldMapState = inReturnToWorldMapState;

        surfaceBitmap = MyTexture.CreateSurface("Bitmaps\\m_NPCInteraction.png", true);

        GenericButton okButton = new GenericButton(GenericButton.OK);
        // Unlike the text, the OK button uses a fixed screen position rather than one relative to
        // ScreenLocation.
        okButton.LocationOnScreen.Location = new Point(380, 460);
        okButton.m_Name = "OK";
        okButton.IsVisible = true;
        okButton.ButtonState = GenericButton.STATE.IsUnpressed;
        Buttons.Add(okButton);

        // The popup sound plays once, when the window is built.
        TerraAegrus.soundController.PlaySound("SoundData\\Popup.wav");
    }

    /// <summary>
    /// When the user lets off the buttons, this function gets called.
    /// </summary>
    /// <param name="mouseLoc">Where the mouse is when it is let off</param>
    public override void HandleOnLeftMouseUp(Point mouseLoc)
    {
        foreach (GenericButton b in Buttons)
        {
            // Disabled buttons are skipped before the hit test. Only the OK type has a case, so
            // hits on other button types do nothing.
            if(b.ButtonState != GenericButton.STATE.IsDisabled)
            if (b.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y))
            {
                switch (b.m_ButtonType)
                {
                    case GenericButton.OK: // OK Button
                        TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");
                        // The button type is passed along, but CloseWindow(int) never reads it.
                        CloseWindow(b.m_ButtonType);
                        break;
                }
            }
        }

    }

    /// <summary>
    /// Draws the window and contents of the window to the screen
    /// </summary>
    public override void Draw()
    {
        base.Draw();
        TerraAegrus.m_FontEngine.DrawText(sTitle,titleLocation, Color.DarkBlue);
        TerraAegrus.m_FontEngine.DrawTextInBox(textInBox, 65, textLocation, Color.Black);

        // The legend follows CURRENT_STATE at draw time, while the title and text were fixed at
        // construction. If the state changes while the window is open, the two can disagree.
        switch(TerraAegrus.CURRENT_STATE)
        {
            case TerraAegrus.STATE.WORLDMAP:
                // World map legend: one 192x215 image at the left. The journal label sits at x
                // offset 220, and the other labels at 190, 30 pixels apart starting at y offset
                // 240.
                int indent = 220;
                MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(582, 289), new Size(192, 215)), new Point(ScreenLocation.X + 25, ScreenLocation.Y + 145));
                TerraAegrus.m_FontEngine.DrawText("To view your Journal:", new Point(ScreenLocation.X + indent, ScreenLocation.Y + 150), Color.Blue);
                TerraAegrus.m_FontEngine.DrawText("              (Shortcut Key: 'j' )", new Point(ScreenLocation.X + indent, ScreenLocation.Y + 170), Color.Blue);
                TerraAegrus.m_FontEngine.DrawText("Your stats. (Shortcut Key: 'z')", new Point(ScreenLocation.X + (indent - 30), ScreenLocation.Y + 240), Color.Blue);
                TerraAegrus.m_FontEngine.DrawText("Your inventory. (Shortcut Key: 'i')", new Point(ScreenLocation.X + (indent - 30), ScreenLocation.Y + 240 + 30), Color.Blue);
                TerraAegrus.m_FontEngine.DrawText("Cast a spell. (Shortcut Key: 's')", new Point(ScreenLocation.X + (indent - 30), ScreenLocation.Y + 240 + 60), Color.Blue);
                TerraAegrus.m_FontEngine.DrawText("Change your combat position.", new Point(ScreenLocation.X + (indent - 30), ScreenLocation.Y + 240 + 90), Color.Blue);
                break;
            case TerraAegrus.STATE.COMBAT:
                // Combat legend rows are 35 pixels apart. Icons sit at y offsets 145, 180, 215,
                // 250 and 285, with each label 5 pixels lower at x offset 100.
                MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(320, 705), new Size(54, 32)), new Point(ScreenLocation.X + 25, ScreenLocation.Y + 145));
                TerraAegrus.m_FontEngine.DrawText("Sound Options.", new Point(ScreenLocation.X + 100, ScreenLocation.Y + 150), Color.Blue);

                MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(512, 512), new Size(32, 32)), new Point(ScreenLocation.X + 25, ScreenLocation.Y + 145 + 35));
                MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(512, 544), new Size(32, 32)), new Point(ScreenLocation.X + 25 + 35, ScreenLocation.Y + 145 + 35));
                TerraAegrus.m_FontEngine.DrawText("Melee/Ranged attack buttons. (Shortcut Key: 'a/f')", new Point(ScreenLocation.X + 100, ScreenLocation.Y + 150 + 35), Color.Blue);

                MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(512, 576), new Size(32, 32)), new Point(ScreenLocation.X + 25, ScreenLocation.Y + 145 + 70));
                TerraAegrus.m_FontEngine.DrawText("Select a spell from your spell book. (Shortcut Key: 's')", new Point(ScreenLocation.X + 100, ScreenLocation.Y + 150 + 70), Color.Blue);

                MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(544, 608), new Size(64, 32)), new Point(ScreenLocation.X + 25, ScreenLocation.Y + 145 + 105));
                TerraAegrus.m_FontEngine.DrawText("Number of remaining steps.", new Point(ScreenLocation.X + 100, ScreenLocation.Y + 150 + 105), Color.Blue);

                MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(238, 684), new Size(72, 32)), new Point(ScreenLocation.X + 25, ScreenLocation.Y + 145 + 140));
                TerraAegrus.m_FontEngine.DrawText("Skip your turn. (Shortcut Key: 'space bar')", new Point(ScreenLocation.X + 100, ScreenLocation.Y + 150 + 140), Color.Blue);
                break;
            case TerraAegrus.STATE.TOWN:
                MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(238, 783), new Size(72, 32)), new Point(ScreenLocation.X + 25, ScreenLocation.Y + 145));
                TerraAegrus.m_FontEngine.DrawText("The Talk Button. (Shortcut Key: 't')", new Point(ScreenLocation.X + 100, ScreenLocation.Y + 150), Color.Blue);
                TerraAegrus.m_FontEngine.DrawText("Note, when talking type ~hello~ to re-greet them.", new Point(ScreenLocation.X + 100, ScreenLocation.Y + 150 + 35), Color.Blue, Color.Crimson);
                break;
        }
    }

    public override void OnInit()
    {
    }

    /// <summary>
    /// This closes the window down when the user presses either the enter or esc key.
    /// </summary>
    /// <param name="asciiValue">The ascii value of the key that was pressed.</param>
    public override void HandleOnKeyPress(int asciiValue)
    {
        // 13 is Enter and 27 is Escape. Unlike the other windows, this handler does not call
        // base.HandleOnKeyPress first.
        if (asciiValue == 13 || asciiValue == 27)
        {
            // CloseWindow(int) ignores the value 7.
            CloseWindow(7);
        }
    }

    /// <summary>
    /// Unused here; this window is closed through CloseWindow(int).
    /// </summary>
    public override void CloseWindow()
    {
    }

    /// <summary>
    /// Closes the window and kills all the right values.
    /// </summary>
    /// <param name="ButtonPressed">The Button that was pressed</param>
    public void CloseWindow(int ButtonPressed)
    {
        // Clears TerraAegrus.genericMessageBox rather than genericWindow. It then restores the
        // state saved at construction and turns world map drawing back on.
        Game.ta.ManageButtons();
        TerraAegrus.genericMessageBox = null;
        TerraAegrus.CURRENT_STATE = returnToWorldMapState;
        Globals.g_bDrawWorldMap = true;
    }
}
