/*
 * Shows the party's known spells as a grid of radio buttons over a spell-book background, lets the
 * player pick one, and starts casting it through the magic spell manager. The constructor adds the
 * Cast and Cancel buttons first, so Buttons[0] is the Cast button that the click handler shows and
 * hides. It then adds one radio button per known spell, with that spell's layout and MagicSpell
 * stored in m_ExtraInfo. Clicking a spell fills SpellToCast and SpellDescription, and a later
 * click on Cast reads SpellToCast. Closing hands control back by clearing
 * TerraAegrus.genericWindow.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

public class MagicWindow : GenericWindow
{
    /// <summary>
    /// Text shown in the box under the spell grid. Each spell click replaces it with the spell's
    /// description and cast result, or with a reason the spell can't be used in the current state.
    /// </summary>
    private string SpellDescription;

    private Character m_caster;

    /// <summary>
    /// Name of the last enabled spell the player clicked. It is empty until then and is read only
    /// by the Cast button branch.
    /// </summary>
    private string SpellToCast = "";
    /// <summary>
    /// Fixed corner for the description box, independent of ScreenLocation. Draw subtracts 25 from
    /// y, so the box starts at (120, 333).
    /// </summary>
    private int x_temp = 120;
    private int y_temp = 358;

    /// <summary>
    /// Maps each spell name to three layout numbers: [0] is the row of its label in the Buttons
    /// texture (33 pixels per row), [1] is the grid column, and [2] is the row within that column.
    /// A known spell whose name is missing here makes the constructor's indexer throw
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<string,int[]> magicButton_SrcYLoc_HashTable = new System.Collections.Generic.Dictionary<string,int[]>();
    private int title_xOffset = 0;

    public MagicWindow(Character aCaster)
    {
        m_caster = aCaster;

        Name = "-=Your Magic Book=-";
        // Draw subtracts this offset from half the 512-pixel window width to centre the title.
        title_xOffset = CalculateNameOffset(Name);

        ScreenLocation = new Point(75, 75);
        size = new Size(512, 441);
        Visible = true;
        surfaceBitmap = MyTexture.CreateSurface("Bitmaps\\m_MagicWindow.png", true);

        // Cast stays hidden until an enabled spell is clicked. The click handler reaches it as
        // Buttons[0].
        GenericButton CastSpell = new GenericButton(GenericButton.CAST_SPELL);
        Point myLoc = new Point(125, 460);
        CastSpell.LocationOnScreen.Location = new Point(myLoc.X, myLoc.Y);
        CastSpell.IsVisible = false;

        GenericButton cancelButton = new GenericButton(GenericButton.CANCEL);
        myLoc = new Point(380, 460);
        cancelButton.LocationOnScreen.Location = new Point(myLoc.X, myLoc.Y);

        magicButton_SrcYLoc_HashTable.Add("Fire Bolt", new int[] { 0, 0, 0 });
        magicButton_SrcYLoc_HashTable.Add("Flame Wall", new int[] { 1, 0, 1 });
        magicButton_SrcYLoc_HashTable.Add("Acid Ball", new int[] { 2, 0, 2 });
        magicButton_SrcYLoc_HashTable.Add("Stun", new int[] { 3, 0, 3 });
        magicButton_SrcYLoc_HashTable.Add("Fire Ball", new int[] { 4, 0, 4 });

        magicButton_SrcYLoc_HashTable.Add("Heal", new int[] { 5, 1, 0 });
        magicButton_SrcYLoc_HashTable.Add("Party Heal", new int[] { 6, 1, 1 });
        magicButton_SrcYLoc_HashTable.Add("Full Heal", new int[] { 7, 1, 2 });
        magicButton_SrcYLoc_HashTable.Add("Force Field", new int[] { 8, 1, 3 });
        magicButton_SrcYLoc_HashTable.Add("Resurrect", new int[] { 9, 1, 4 });

        magicButton_SrcYLoc_HashTable.Add("Armorize", new int[] { 10, 2, 0 });
        magicButton_SrcYLoc_HashTable.Add("Party Armorize", new int[] { 11, 2, 1 });
        magicButton_SrcYLoc_HashTable.Add("Bless", new int[] { 12, 2, 2 });
        magicButton_SrcYLoc_HashTable.Add("Party Bless", new int[] { 13, 2, 3 });
        magicButton_SrcYLoc_HashTable.Add("Far Sight", new int[] { 14, 2, 4 });

        // The order matters: Cast becomes Buttons[0] and Cancel Buttons[1], ahead of every spell
        // button.
        Buttons.Add(CastSpell);
        Buttons.Add(cancelButton);

        // Rectangle is a struct, so each Add into m_ExtraInfo boxes a copy. Reusing okRect and
        // titleRect across loop iterations therefore never changes earlier buttons.
        Rectangle okRect = new Rectangle(new Point(), new Size(128, 32));
        Rectangle titleRect = new Rectangle(new Point(), new Size(128, 32));
        // With ScreenLocation at (75, 75), the grid origin is (35, 70) relative to the window.
        // Columns are 165 pixels apart and rows 35.
        int startShowingSpells = ScreenLocation.X-40;
        int yBalance = ScreenLocation.Y - 30 + 25;
        int width = 165,
            height = 35;
        int xBalance = 25,
            yBalance_offset = 5;

        foreach (String s in PartyOfCharacters.g_CharacterParty.m_CurrentSpells)
        {
            MagicSpell magicSpell = MagicSpell.ReturnMagicSpellFromString(s);
            GenericButton magicButton = new GenericButton(GenericButton.RADIOBUTTON);
            magicButton.m_Name = magicSpell.p_Name;
            int X_texLoc = magicButton_SrcYLoc_HashTable[s][0];
            int Y_texLoc = magicButton_SrcYLoc_HashTable[s][1];
            int bottomOffset = magicButton_SrcYLoc_HashTable[s][2];

            // Worked example for Heal {5, 1, 0}: okRect = (35 + 165*1, 70 + 35*0) = (200, 70). The
            // label source is (453, 33*5) = (453, 165). The button lands at (200 - 25 + 75, 70 + 5
            // + 75) = (250, 150) on screen.
            okRect.Location = new Point(startShowingSpells + (width * Y_texLoc),yBalance + (height*bottomOffset));
            titleRect.Location = new Point(453, 33 * X_texLoc );
            magicButton.LocationOnScreen.Location = new Point(okRect.Location.X - xBalance + ScreenLocation.X,
                                                              okRect.Location.Y + yBalance_offset + ScreenLocation.Y);

            // Other methods rely on this m_ExtraInfo layout: [0] is a screen hit area 148 wide
            // starting at the button, [1] the MagicSpell, [2] the label position relative to the
            // window, and [3] the label source rectangle in the Buttons texture.
            magicButton.m_ExtraInfo.Add(new Rectangle(magicButton.LocationOnScreen.Location, new Size(okRect.Size.Width + 20, okRect.Size.Height)));
            magicButton.m_ExtraInfo.Add(MagicSpell.ReturnMagicSpellFromString(s));
            magicButton.m_ExtraInfo.Add(okRect);
            magicButton.m_ExtraInfo.Add(titleRect);

            magicButton.m_Name = s;

            // This must run after m_ExtraInfo is filled, because the check reads index 1. The
            // disabled state is fixed here from the game state at construction time.
            if (ShouldButtonBeDisabled(magicButton))
            {
                
                magicButton.ButtonState = GenericButton.STATE.IsDisabled;
            }

            Buttons.Add(magicButton);

         }

        // An empty spell list gets a hint message instead of the click prompt.
        if(PartyOfCharacters.g_CharacterParty.m_CurrentSpells.Count == 0)
            SpellDescription = "Your party does not know any spells! Search out the spells! You cannot buy spells, but you can aquire them by accomplishing quests. They are very useful...";
        else
            SpellDescription = "Click on a spell.";
    }

    /// <summary>
    /// The first button whose visible bounds or spell hit area contains the point is handled, and
    /// the loop then stops. A single click acts on at most one button.
    /// </summary>
    public override void HandleOnLeftMouseUp(Point mouseLoc)
    {
        MagicSpell magicSpell;
        MagicSpellManager.CastResults castResults;
        foreach (GenericButton b in Buttons)
        {
            // && binds tighter than ||, so a spell button is hit through its m_ExtraInfo[0] area
            // even when IsVisible is false.
            if ((b.IsVisible && b.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y)) || b.m_ExtraInfo.Count > 0 && ((Rectangle)b.m_ExtraInfo[0]).Contains(mouseLoc.X, mouseLoc.Y))
            {
                if (b.ButtonState != GenericButton.STATE.IsDisabled)
                {
                    b.ButtonState = GenericButton.STATE.IsPressed;
                }
                // The click sound plays even for disabled buttons.
                TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");

                switch (b.m_ButtonType)
                {
                    case GenericButton.CANCEL: // Cancel button
                        CloseWindow();
                        break;

                    case GenericButton.CAST_SPELL: // Cast spell button
                        // Casting starts only when the spell's flag matches the current state:
                        // world-map spells in WORLDMAP or TOWN, combat spells in COMBAT.
                        // InitializeCastSpell gets a null target, and the window closes whether or
                        // not a cast started.
                        magicSpell = MagicSpell.ReturnMagicSpellFromString(SpellToCast);

                        if ((magicSpell.p_WorldMapOnly && (TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.WORLDMAP ||
                            TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.TOWN)) ||
                            (magicSpell.p_CombatOnly && TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.COMBAT))
                        {
                            TerraAegrus.m_Managers.m_MagicSpellManager.InitializeCastSpell(magicSpell.p_Name, m_caster, null);
                        }
                        CloseWindow();
                        break;

                    case GenericButton.RADIOBUTTON: // Magic button
                            // A disabled spell never becomes the selection. The player only gets
                            // an explanation, and the Cast button is hidden so the earlier
                            // SpellToCast is no longer offered.
                            if (b.ButtonState == GenericButton.STATE.IsDisabled && b.m_ExtraInfo.Count>0)
                            {
                                if ((TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.WORLDMAP ||
                                    TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.TOWN) &&
                                    (((MagicSpell)b.m_ExtraInfo[1]).p_CombatOnly || !((MagicSpell)b.m_ExtraInfo[1]).p_WorldMapOnly))
                                {
                                    SpellDescription = "This is a combat only spell.";
                                    SpellDescription += "\n" + ((MagicSpell)b.m_ExtraInfo[1]).ReturnPrettyDescription();
                                    Buttons[0].IsVisible = false;
                                    
                                }
                                if (TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.COMBAT &&
                                    (((MagicSpell)b.m_ExtraInfo[1]).p_WorldMapOnly || !((MagicSpell)b.m_ExtraInfo[1]).p_CombatOnly))
                                {
                                    SpellDescription = "This is a world map only spell.";
                                    SpellDescription += "\n" + ((MagicSpell)b.m_ExtraInfo[1]).ReturnPrettyDescription();
                                    Buttons[0].IsVisible = false;
                                    
                                }
                            }
                            else
                            {
                                // Unpressing every other button gives radio behaviour. Disabled
                                // buttons keep their state so their grey overlay still draws.
                                foreach (GenericButton x in Buttons)
                                {
                                    if (x.ButtonState != GenericButton.STATE.IsDisabled)
                                    {
                                        x.ButtonState = GenericButton.STATE.IsUnpressed;
                                    }
                                }
                                Buttons[0].IsVisible = true;
                                b.ButtonState = GenericButton.STATE.IsPressed;
                                SpellToCast = b.m_Name;

                                SpellDescription = ((MagicSpell)b.m_ExtraInfo[1]).ReturnPrettyDescription();
                                // The returned CastResults is only turned into text and appended
                                // to the description. Which spell Cast will use is decided by
                                // SpellToCast alone.
                                castResults = TerraAegrus.m_Managers.m_MagicSpellManager.ExpendMagicPointsOnSpell(true,
                                    MagicSpell.ReturnMagicSpellFromString(b.m_Name), m_caster);
                                SpellDescription += MagicSpellManager.ReturnPrettyStringFromCastResults(castResults);
                            }
                        break;

                }
                // Leaving the button loop after the first hit keeps overlapping hit areas from
                // handling the same click twice.
                break;
            }
        }
    }

    /// <summary>
    /// Returns true only when the spell is limited to the other mode: combat-only in WORLDMAP or
    /// TOWN, or world-map-only in COMBAT. A spell with both flags, a spell with neither flag, and a
    /// button with no m_ExtraInfo all stay enabled.
    /// </summary>
    private bool ShouldButtonBeDisabled(GenericButton b)
    {
        if (b.m_ExtraInfo.Count > 0)
        {
            if (((MagicSpell)b.m_ExtraInfo[1]).p_CombatOnly &&
                ((MagicSpell)b.m_ExtraInfo[1]).p_WorldMapOnly)
            {
                return false;
            }
            else if ((TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.WORLDMAP
                || TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.TOWN) &&
                ((MagicSpell)b.m_ExtraInfo[1]).p_CombatOnly)
                return true;
            else if(TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.COMBAT &&
                ((MagicSpell)b.m_ExtraInfo[1]).p_WorldMapOnly)
                return true;
        }
        return false;

    }

    /// <summary>
    /// Only Cast and Cancel get rollover feedback, and spell buttons keep their pressed state as
    /// the mouse moves. Moving off a non-disabled Cast or Cancel resets it to IsUnpressed.
    /// </summary>
    public override void HandleOnMouseMove(Point mouseLoc)
    {
        foreach (GenericButton b in Buttons)
        {
            if (b.m_ButtonType == GenericButton.CAST_SPELL || b.m_ButtonType == GenericButton.CANCEL)
            {
                if (b.ButtonState != GenericButton.STATE.IsDisabled)
                {
                    if (b.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y))
                    {
                        b.ButtonState = GenericButton.STATE.IsRollOver;
                    }
                    else
                    {
                        b.ButtonState = GenericButton.STATE.IsUnpressed;
                    }
                }
            }
        }
    }

    public override void HandleOnKeyPress(int asciiValue)
    {
        base.HandleOnKeyPress(asciiValue);
        // 13 is the carriage-return code sent by Enter. It closes the window without casting.
        if (asciiValue == 13)
        {
            CloseWindow();
        }
    }

    public override void OnInit()
    {
    }

    /// <summary>
    /// This does all the drawing to the screen.
    /// </summary>
    public override void Draw()
    {
        surfaceBitmap.DrawMyTexture(new Rectangle(new Point(), size), ScreenLocation);
        TerraAegrus.m_FontEngine.DrawText(Name, new Point(ScreenLocation.X + 256 - title_xOffset,ScreenLocation.Y + 30), Color.White);

        if (bShowDeleteConfirmation)
        {
            sDeleteConfirmation.DrawMyTexture(
            new Rectangle(new Point(), sDeleteConfirmation.m_Size), new Point(205, 200));
        }

        // Each visible button is drawn first, then its spell label, then the disabled overlay on
        // top of both. The order of these calls decides what ends up visible.
        foreach (GenericButton b in Buttons)
        {
            if (b.IsVisible)
            {
                b.Draw();
                if (b.m_ExtraInfo.Count > 0)
                {
                    try
                    {
                        // m_ExtraInfo[2] is relative to the window, so ScreenLocation is added
                        // here. With the default location, Heal's label draws at (200 + 75, 70 +
                        // 75) = (275, 145).
                        Point myLoc = ((Rectangle)b.m_ExtraInfo[2]).Location;
                        myLoc.X += ScreenLocation.X; myLoc.Y += ScreenLocation.Y;
                        MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture((Rectangle)b.m_ExtraInfo[3], myLoc);
                        if (b.ButtonState == GenericButton.STATE.IsDisabled)
                        {
                            // The overlay source is 128x32, the same size as a label, so it covers
                            // the whole label.
                            MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(
                                new Rectangle(new Point(384, 576), new Size(128, 32)),
                                new Point(((Rectangle)b.m_ExtraInfo[2]).Location.X + ScreenLocation.X, ((Rectangle)b.m_ExtraInfo[2]).Location.Y + ScreenLocation.Y));
                        }
                    }
                    catch
                    {
                        Log.WriteToLog("***Error: Drawing disable button for spell!");
                    }
                }
            }
        }

        // The description box uses the fixed x_temp and y_temp position rather than
        // ScreenLocation.
        TerraAegrus.m_FontEngine.DrawTextInBox(SpellDescription, 65, new Point(x_temp, y_temp - 25), Color.White, Color.LightBlue, Color.Red);

    }

    /// <summary>
    /// Closes the window to take you back to the world map.
    /// </summary>
    public override void CloseWindow()
    {
        // Drops the global reference to this window and turns world map drawing back on. No spell
        // selection is cleared here.
        Game.ta.ManageButtons();
        TerraAegrus.genericWindow = null;
        Globals.g_bDrawWorldMap = true;
    }
}
