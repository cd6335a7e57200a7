/*
 * Runs the healer's shop window. The constructor reads the healer's four spell prices from its
 * merchant items, lays out four spell radio buttons, a Cast button, an OK button and two arrows,
 * and starts with party member 0 as the target. Clicking a radio button stores the chosen spell
 * name. Clicking Cast checks party gold and whether the target is dead or alive, then either
 * applies the heal or resurrect, spends the gold and queues a particle effect, or sets a red
 * warning that Draw shows for three seconds. The arrows step the target through the party by
 * identifier. CloseWindow clears the effects and hands control back to the world map.
 */
using System;
using System.Drawing;

public class NPCHealer : GenericWindow
{
    /// <summary>
    /// The healer NPC. Its merchant items act as the price list: the constructor reads them once
    /// for the labels, and returnSpellCost reads them again at cast time. Only items named Light,
    /// Medium, Full or Resurrect are recognised.
    /// </summary>
    private NPC m_npc = null;
    /// <summary>
    /// When true, Draw prints sCastSepllErrorMsg in red and counts frame time until three seconds
    /// have passed, then clears the flag. Every failed cast sets it.
    /// </summary>
    private bool toggleWarningText = false;
    public float m_ElapsedTime = 0.0f;
    /// <summary>
    /// Counts up only while a warning is shown, and is reset to zero only when the warning expires.
    /// A failure that happens during a visible warning therefore gets only the time that is left.
    /// For example, a second failure two seconds into a warning shows its text for about one more
    /// second.
    /// </summary>
    private float m_ElapsedTimeForWarningText = 0.0f;
    private string sCastSepllErrorMsg = "";
    /// <summary>
    /// The current spell target. It starts as party member 0 and only the arrow handlers replace
    /// it, so each cast, the portrait and the name drawn in Draw all refer to it.
    /// </summary>
    private Character character = null;
    /// <summary>
    /// Kept as fields, unlike the other buttons, so handleRightLeftArrowImages can disable them
    /// when the target is at either end of the identifiers.
    /// </summary>
    private GenericButton buttonLeftChar;
    private GenericButton buttonRightChar;

    /// <summary>
    /// These messages are copied into sCastSepllErrorMsg by the cast handler and shown in red by
    /// Draw.
    /// </summary>
    private readonly string STR_SELECT_SPELL = "Please select a spell to cast.";
    private readonly string STR_NOMONEY = "Sorry. You don't have enough money.";
    private readonly string STR_CHAR_IS_ALIVE = "Resurrect is only for dead people!";
    private readonly string STR_CHAR_IS_DEAD = "This spell is only for the living!";

    // Spell choise variables
    private string sHealSpell = "";

    // For managing left right character arrows
    private Point ArrowPoint = new Point(115, 415);
    /// <summary>
    /// Pixel offsets from CalculateNameOffset. Draw subtracts them from the x position of the
    /// player name and the healer name. ioffset is recomputed whenever the arrows change the
    /// target.
    /// </summary>
    private int ioffset = 0;
    private int ioffset_healer_name = 0;

    // Point to draw the character portrait
    private Point PortraitLocation = new Point(161, 350);

    // spell cost
    private int cost_light = 0;
    /// <summary>
    /// Prices read in the constructor and used only for the labels in Draw; casting looks the price
    /// up again with returnSpellCost. A spell the healer does not list keeps 0 here.
    /// </summary>
    private int cost_medium = 0;
    private int cost_full = 0;
    private int cost_resurrect = 0;

    /// <summary>
    /// Order matters here. The prices must be filled before the first Draw, and
    /// handleRightLeftArrowImages needs both arrow fields to be assigned, which is why it is called
    /// last.
    /// </summary>
    public NPCHealer(NPC npc)
    {
        // get player character
        character = PartyOfCharacters.g_CharacterParty.PartyMembers[0];

        this.m_npc = npc;
        this.Name = "NPCInteraction";
        //... put it in the middle of the screen
        this.ScreenLocation = new Point(75, 100);
        this.size = new Size(512, 416);
        this.Visible = true;

        // Load background bitmap
        this.surfaceBitmap = MyTexture.CreateSurface("Bitmaps\\m_NPCInteraction.png", true);

        // Intialize OK button
        GenericButton OK = new GenericButton(GenericButton.OK);
        // This is an absolute screen position, (380, 460), and not an offset from ScreenLocation
        // like the spell buttons below.
        Point start_pt = new Point(800 - 420, 480 - 20);
        OK.LocationOnScreen.Location = new Point(start_pt.X, start_pt.Y);

        // Initialize spell button.
        int offset_y = 45;
        // The radio buttons stack 45 pixels apart, starting at ScreenLocation plus (50, 50). With
        // ScreenLocation (75, 100) they sit at x 125 and y 150, 195, 240 and 285. Their m_Name
        // values become the spell key stored by the click handler.
        GenericButton heal_light = new GenericButton(GenericButton.RADIOBUTTON);
        heal_light.LocationOnScreen.Location = new Point(this.ScreenLocation.X + 50,
            this.ScreenLocation.Y + 50);
        heal_light.m_Name = "Light";

        GenericButton heal_medium = new GenericButton(GenericButton.RADIOBUTTON);
        heal_medium.LocationOnScreen.Location = new Point(this.ScreenLocation.X + 50,
            this.ScreenLocation.Y + 50 + offset_y);
        heal_medium.m_Name = "Medium";

        GenericButton heal_full = new GenericButton(GenericButton.RADIOBUTTON);
        heal_full.LocationOnScreen.Location = new Point(this.ScreenLocation.X + 50,
            this.ScreenLocation.Y + 50 + offset_y * 2);
        heal_full.m_Name = "Full";

        GenericButton resurrect = new GenericButton(GenericButton.RADIOBUTTON);
        resurrect.LocationOnScreen.Location = new Point(this.ScreenLocation.X + 50,
            this.ScreenLocation.Y + 50 + offset_y * 3);
        resurrect.m_Name = "Resurrect";

        // The y offset is truncated from 45 * 4.5 = 202.5 to 202, giving y = 100 + 50 + 202 = 352.
        // The x of 280 is absolute.
        GenericButton cast = new GenericButton(GenericButton.CAST_SPELL);
        cast.LocationOnScreen.Location = new Point(280,
            this.ScreenLocation.Y + 50 + (int)(offset_y * 4.5));
        cast.m_Name = "Cast Spell";

        // Left arrow at ArrowPoint (115, 415), right arrow 125 pixels further right at (240, 415).
        // The player name is drawn between them in Draw.
        this.buttonLeftChar = new GenericButton(GenericButton.ARROW_LEFT);
        this.buttonLeftChar.LocationOnScreen.Location = ArrowPoint;
        this.buttonRightChar = new GenericButton(GenericButton.ARROW_RIGHT);
        this.buttonRightChar.LocationOnScreen.Location =
            new Point(ArrowPoint.X + 125, ArrowPoint.Y);

        // The click and mouse-move loops visit buttons in the order of this list.
        this.Buttons.Add(OK);
        this.Buttons.Add(heal_light);
        this.Buttons.Add(heal_medium);
        this.Buttons.Add(heal_full);
        this.Buttons.Add(resurrect);
        this.Buttons.Add(cast);
        this.Buttons.Add(this.buttonLeftChar);
        this.Buttons.Add(this.buttonRightChar);

        // The greeting plays only when the NPC has a voice file name; the name is appended to the
        // greetings folder path.
        if (npc.m_Voice != "")
        {
            TerraAegrus.soundController.PlaySound(
                "SoundData\\Greetings\\" +
                npc.m_Voice);
        }

        // Calculate offset for printing out character name
        this.ioffset = CalculateNameOffset(character.p_Name);
        this.ioffset_healer_name = CalculateNameOffset(npc.m_Name);

        // Fill in prices
        foreach (NPC.MerchantItem item in this.m_npc.m_MerchantItems)
        {
            // Names are matched exactly and case-sensitively. If a name appears twice, the later
            // item's value overwrites the earlier one in this loop.
            String sSpellName = item.m_ItemName;
            switch (sSpellName)
            {
                case "Light":
                    this.cost_light = item.m_ItemValue;
                    break;
                case "Medium":
                    this.cost_medium = item.m_ItemValue;
                    break;
                case "Full":
                    this.cost_full = item.m_ItemValue;
                    break;
                case "Resurrect":
                    this.cost_resurrect = item.m_ItemValue;
                    break;
                default:
                    Log.WriteToLog("***Error: Unknown Healer Spell Item!");
                    break;
            }
        }
        // A price of 0 is treated as a missing spell and only logged; the window still opens. An
        // unlisted spell is charged 0 at cast time, because returnSpellCost falls back to 0.
        if (cost_full == 0 || cost_light == 0 ||
            cost_medium == 0 || cost_resurrect == 0)
        {
            Log.WriteToLog("***Error: Healer does not have all required spells!");
        }
        // Sets the arrow states for the starting target: with identifier 0, the left arrow starts
        // disabled.
        handleRightLeftArrowImages();
    }

    /// <summary>
    /// Reacts to every visible, enabled button under the cursor. Disabled buttons, such as an arrow
    /// at the end of the party, are skipped entirely, with no sound.
    /// </summary>
    public override void HandleOnLeftMouseUp(Point mouseLoc)
    {
        foreach (GenericButton btn in this.Buttons)
        {
            if (btn.IsVisible && btn.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y) &&
                btn.ButtonState != GenericButton.STATE.IsDisabled)
            {
                // Makes the radio buttons mutually exclusive by unpressing all of them before
                // pressing the one that was clicked.
                if (btn.m_ButtonType == GenericButton.RADIOBUTTON)
                {
                    foreach (GenericButton i in this.Buttons)
                    {
                        if (i.m_ButtonType == GenericButton.RADIOBUTTON)
                        {
                            i.ButtonState = GenericButton.STATE.IsUnpressed;
                        }
                    }
                    if (btn.ButtonState != GenericButton.STATE.IsDisabled)
                    {
                        // Mutually exclusive pressing spell choice
                        btn.ButtonState = GenericButton.STATE.IsPressed;
                        // The button's m_Name becomes the key that the Cast switch and
                        // returnSpellCost both match on, so it must equal the merchant item names.
                        sHealSpell = btn.m_Name;
                    }
                }
                // generic sound here
                TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");

                switch (btn.m_ButtonType)
                {
                    case GenericButton.OK:
                        this.CloseWindow();
                        break;
                    case GenericButton.CAST_SPELL:
                        // Cast Spell button
                        int iRnd = 0;
                        int cost = 0;
                        // Each branch checks gold before the target's state. A party short of gold
                        // sees the money message even when the spell would not suit the target.
                        // Gold is deducted only after the effect has been applied.
                        switch (sHealSpell)
                        {
                            case "Light":
                                // The spell object supplies only the launch sound. Light and
                                // Medium both use Heal, Full uses Full Heal and Resurrect uses
                                // Resurrect.
                                MagicSpell s = MagicSpell.ReturnMagicSpellFromString("Heal");
                                cost = returnSpellCost(sHealSpell);
                                if (PartyOfCharacters.g_CharacterParty.p_PartyGold >= cost)
                                {
                                    if (!character.p_IsDead)
                                    {
                                        // Next(6) is 0 to 5, so Light heals 15 to 20.
                                        iRnd = Utility.Rnd.Next(6);
                                        character.ModifyHitPoints(15 + iRnd);
                                        TerraAegrus.soundController.PlaySound(s.p_LaunchSoundFile);
                                        // The particle cloud is placed 6 pixels inside the
                                        // portrait, at (167, 356). CloseWindow clears this shared
                                        // list.
                                        Combat.m_ExplosionsArray.Add(new ParticleCloud(32, 256,
                                                TerraAegrus.elapsedTime, -1.0,
                                                new Point(PortraitLocation.X + 6,
                                                  PortraitLocation.Y + 6)));
                                        PartyOfCharacters.g_CharacterParty.p_PartyGold -= cost;
                                        Log.WriteToLog("Bought light magic spell!");
                                    }
                                    else
                                    {
                                        this.toggleWarningText = true;
                                        this.sCastSepllErrorMsg = STR_CHAR_IS_DEAD;
                                    }
                                }
                                else
                                {
                                    Log.WriteToLog("Sorry, no money for light magic spell");
                                    this.toggleWarningText = true;
                                    this.sCastSepllErrorMsg = STR_NOMONEY;
                                }
                                break;
                            case "Medium":
                                MagicSpell s2 = MagicSpell.ReturnMagicSpellFromString("Heal");
                                cost = returnSpellCost(sHealSpell);
                                if (PartyOfCharacters.g_CharacterParty.p_PartyGold >= cost)
                                {
                                    if (!character.p_IsDead)
                                    {
                                        // Next(16) returns 0 to 15, so Medium heals 45 to 60 hit
                                        // points, which matches its label.
                                        iRnd = Utility.Rnd.Next(16);
                                        character.ModifyHitPoints(45 + iRnd);
                                        TerraAegrus.soundController.PlaySound(s2.p_LaunchSoundFile);
                                        Combat.m_ExplosionsArray.Add(new ParticleCloud(32, 256,
                                                TerraAegrus.elapsedTime, -1.0,
                                                new Point(PortraitLocation.X + 6,
                                                  PortraitLocation.Y + 6)));
                                        PartyOfCharacters.g_CharacterParty.p_PartyGold -= cost;
                                        Log.WriteToLog("Bought medium magic spell!");
                                    }
                                    else
                                    {
                                        this.toggleWarningText = true;
                                        this.sCastSepllErrorMsg = STR_CHAR_IS_DEAD;
                                    }
                                }
                                else
                                {
                                    Log.WriteToLog("Sorry, no money for medium magic spell");
                                    this.toggleWarningText = true;
                                    this.sCastSepllErrorMsg = STR_NOMONEY;
                                }
                                break;
                            case "Full":
                                MagicSpell s3 = MagicSpell.ReturnMagicSpellFromString("Full Heal");
                                cost = returnSpellCost(sHealSpell);
                                if (PartyOfCharacters.g_CharacterParty.p_PartyGold >= cost)
                                {
                                    if (!character.p_IsDead)
                                    {
                                        iRnd = Utility.Rnd.Next(6);
                                        // Passes the target's maximum hit points to
                                        // ModifyHitPoints; how much is actually restored is left
                                        // to that method.
                                        character.ModifyHitPoints(character.p_MaxHitPoints);
                                        TerraAegrus.soundController.PlaySound(s3.p_LaunchSoundFile);
                                        Combat.m_ExplosionsArray.Add(new ParticleCloud(32, 320,
                                                TerraAegrus.elapsedTime, -1.0,
                                                new Point(PortraitLocation.X + 6,
                                                  PortraitLocation.Y + 6)));
                                        PartyOfCharacters.g_CharacterParty.p_PartyGold -= cost;
                                        Log.WriteToLog("Bought full magic spell!");
                                    }
                                    else
                                    {
                                        this.toggleWarningText = true;
                                        this.sCastSepllErrorMsg = STR_CHAR_IS_DEAD;
                                    }
                                }
                                else
                                {
                                    Log.WriteToLog("Sorry, no money for full magic spell");
                                    this.toggleWarningText = true;
                                    this.sCastSepllErrorMsg = STR_NOMONEY;
                                }
                                break;
                            case "Resurrect":
                                MagicSpell s4 = MagicSpell.ReturnMagicSpellFromString("Resurrect");

                                // Used free resurrect?
                                if (PartyOfCharacters.g_CharacterParty.p_iNumOfFreeResurrect > 0)
                                {
                                    // A free resurrect costs 0, so the gold check below passes
                                    // whenever party gold is not negative.
                                    cost = 0;
                                }
                                else
                                {
                                    cost = returnSpellCost(sHealSpell);
                                }
                                if (PartyOfCharacters.g_CharacterParty.p_PartyGold >= cost)
                                {
                                    // Resurrect is the only spell that requires a dead target; the
                                    // others refuse a dead one.
                                    if (character.p_IsDead)
                                    {
                                        // The dead flag is cleared first, then RestoreAllLife is
                                        // called on the now-living character.
                                        character.p_IsDead = false;
                                        character.RestoreAllLife();
                                        TerraAegrus.soundController.PlaySound(s4.p_LaunchSoundFile);
                                        Combat.m_ExplosionsArray.Add(new ParticleCloud(32, 384,
                                                TerraAegrus.elapsedTime, -1.0,
                                                new Point(PortraitLocation.X + 6,
                                                  PortraitLocation.Y + 6)));
                                        PartyOfCharacters.g_CharacterParty.p_PartyGold -= cost;
                                        // Decremented on each successful resurrect, whether it was
                                        // free or paid. Draw shows the free offer only while the
                                        // count is above zero.
                                        PartyOfCharacters.g_CharacterParty.p_iNumOfFreeResurrect -= 1;
                                        Log.WriteToLog("Bought resurrect magic spell!");
                                    }
                                    else
                                    {
                                        this.toggleWarningText = true;
                                        this.sCastSepllErrorMsg = STR_CHAR_IS_ALIVE;
                                    }
                                }
                                else
                                {
                                    Log.WriteToLog("Sorry, no money for resurrect magic spell");
                                    this.toggleWarningText = true;
                                    this.sCastSepllErrorMsg = STR_NOMONEY;
                                }
                                break;
                            // Reached when no spell is chosen. This includes a second Cast click
                            // right after a cast, because sHealSpell is cleared below even though
                            // the radio button was set pressed.
                            default:
                                this.sCastSepllErrorMsg = STR_SELECT_SPELL;
                                this.toggleWarningText = true;
                                Log.WriteToLog("***Warning: You didn't click on a spell to buy:" +
                                    sHealSpell);
                                break;
                        }
                        // reset button
                        this.sHealSpell = "";
                        // Clearing the choice here means each cast needs a fresh spell selection.
                        Game.ta.ManageButtons();
                        break;
                    // Looks for the member whose identifier is one higher than the target's,
                    // comparing identifiers rather than list positions. If none matches, the
                    // target stays the same.
                    case GenericButton.ARROW_RIGHT:
                        // right arrow
                        foreach (Character c in PartyOfCharacters.g_CharacterParty.PartyMembers)
                        {
                            if ((character.p_Identifier + 1) == c.p_Identifier)
                            {
                                character = c;
                                this.ioffset =
                                    CalculateNameOffset(character.p_Name);
                                break;
                            }
                        }
                        // Refreshes the arrow states after every step, so reaching identifier 3
                        // disables the right arrow at once.
                        handleRightLeftArrowImages();
                        break;
                    case GenericButton.ARROW_LEFT:
                        // left arrow
                        foreach (Character c in PartyOfCharacters.g_CharacterParty.PartyMembers)
                        {
                            if ((character.p_Identifier - 1) == c.p_Identifier)
                            {
                                character = c;
                                this.ioffset =
                                    CalculateNameOffset(character.p_Name);
                                break;
                            }
                        }
                        handleRightLeftArrowImages();
                        break;
                    
                }
            }
        }
    }

    /// <summary>
    /// Disables the left arrow at identifier 0 and the right arrow at identifier 3, and enables
    /// each one otherwise. Because the click and mouse-move handlers skip disabled buttons, the
    /// target cannot be stepped past either end.
    /// </summary>
    private void handleRightLeftArrowImages()
    {
        if (character.p_Identifier == 0)
        {
            this.buttonLeftChar.ButtonState = GenericButton.STATE.IsDisabled;
        }
        else
        {
            this.buttonLeftChar.ButtonState = GenericButton.STATE.IsUnpressed;
        }
        if (character.p_Identifier == 3)
        {
            this.buttonRightChar.ButtonState = GenericButton.STATE.IsDisabled;
        }
        else
        {
            this.buttonRightChar.ButtonState = GenericButton.STATE.IsUnpressed;
        }
    }

    /// <summary>
    /// Returns the value of the first merchant item whose name exactly equals spellName. If nothing
    /// matches, it logs an error and returns 0. iCost is never changed, so every miss logs the
    /// error.
    /// </summary>
    private int returnSpellCost(String spellName)
    {
        int iCost = 0;
        foreach (NPC.MerchantItem item in this.m_npc.m_MerchantItems)
        {
            if (spellName.Equals(item.m_ItemName))
            {
                return item.m_ItemValue;
            }
        }
        if (iCost == 0)
        {
            Log.WriteToLog("***Error: Cannot determine spell cost!");
        }
        return iCost;
    }

    /// <summary>
    /// Sets hover or normal images only on enabled buttons that are not radio buttons. This keeps
    /// the chosen spell pressed and leaves disabled arrows disabled.
    /// </summary>
    public override void HandleOnMouseMove(Point mouseLoc)
    {
        foreach (GenericButton btn in this.Buttons)
        {
            // Spell list keeps its pressed state
            if (btn.m_ButtonType != GenericButton.RADIOBUTTON)
            {
                if (btn.ButtonState != GenericButton.STATE.IsDisabled)
                {
                    if (btn.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y))
                    {
                        // set button image accordingly.
                        btn.ButtonState = GenericButton.STATE.IsRollOver;
                    }
                    else
                    {
                        // set button image accordingly.
                        btn.ButtonState = GenericButton.STATE.IsUnpressed;
                    }
                }
            }
        }
    }

    public override void OnInit()
    {
        // NPCInteraction window.
    }

    /// <summary>
    /// Draws the base window, the healer's portrait and name, the target's portrait and name, the
    /// framed spell list with prices, and any warning, with the title last.
    /// </summary>
    public override void Draw()
    {
        base.Draw();
        // This is a dialog window.  Handle those buttons CLOSE

        // Send info to draw in dialog box.
        OnPaintHelper.DrawPortraitWithBorder(new Point(459, 165), this.m_npc.m_pPortraitLoc);

        // Draw npc name.
        TerraAegrus.m_FontEngine.DrawText(this.m_npc.m_Name, new Point(491 - this.ioffset_healer_name, 245), Color.Black);

        // A dead target is shown with its death portrait, which signals that only Resurrect
        // applies.
        if (this.character.p_IsDead)
        {
            OnPaintHelper.DrawPortraitWithBorder(PortraitLocation,
              this.character.p_DeathPortrait);
        }
        else
        {
            OnPaintHelper.DrawPortraitWithBorder(PortraitLocation,
                new Point(character.p_CharacterPortraitLocationX,
                  character.p_CharacterPortraitLocationY));
        }

        // Draw player name.
        TerraAegrus.m_FontEngine.DrawText(this.character.p_Name,
            new Point(PortraitLocation.X - this.ioffset + 32 + 6,
              this.ArrowPoint.Y + 10),
            Color.Black);

        // Draw rectangle that encloses the NPC text.
        OnPaintHelper.DrawRectangle(new Rectangle(new Point(115, 140), new Size(310, 200)), Color.Brown, 2.0f);

        // Each radio button gets its label drawn 25 pixels to its right. The price sits between
        // tildes on a call that also passes a second colour, blue.
        foreach (GenericButton btn in this.Buttons)
        {
            if (btn.m_ButtonType == GenericButton.RADIOBUTTON)
            {
                // Draw NPC text
                switch (btn.m_Name)
                {
                    case "Light":
                        TerraAegrus.m_FontEngine.DrawText("Heal Light Wounds: Heals around 15-20",
                            new Point(btn.LocationOnScreen.X + 25, btn.LocationOnScreen.Y), Color.Black);
                        TerraAegrus.m_FontEngine.DrawText("hitpoints. ~" + this.cost_light.ToString() + "~",
                            new Point(btn.LocationOnScreen.X + 25, btn.LocationOnScreen.Y + 20),
                            Color.Black, Color.Blue);
                        break;
                    case "Medium":
                        TerraAegrus.m_FontEngine.DrawText("Heal Sever Wounds: Heals around 45-",
                            new Point(btn.LocationOnScreen.X + 25, btn.LocationOnScreen.Y), Color.Black);
                        TerraAegrus.m_FontEngine.DrawText("60 hitpoints. ~" + this.cost_medium.ToString() + "~",
                            new Point(btn.LocationOnScreen.X + 25, btn.LocationOnScreen.Y + 20), Color.Black, Color.Blue);
                        break;
                    case "Full":
                        TerraAegrus.m_FontEngine.DrawText("Full Heal: Restores all hitpoints. ~" + this.cost_full.ToString() + "~",
                            new Point(btn.LocationOnScreen.X + 25, btn.LocationOnScreen.Y), Color.Black, Color.Blue);
                        break;
                    case "Resurrect":
                        TerraAegrus.m_FontEngine.DrawText("Resurrect: Brings back to life a fallen",
                            new Point(btn.LocationOnScreen.X + 25, btn.LocationOnScreen.Y), Color.Black);
                        // While free resurrects remain, the count replaces the price, mirroring
                        // the cost choice made in the cast handler.
                        if (PartyOfCharacters.g_CharacterParty.p_iNumOfFreeResurrect > 0)
                        {
                            TerraAegrus.m_FontEngine.DrawText("comrade. ~FREE " +
                                PartyOfCharacters.g_CharacterParty.p_iNumOfFreeResurrect.ToString() +
                                " times!~",
                                new Point(btn.LocationOnScreen.X + 25, btn.LocationOnScreen.Y + 20), Color.Black, Color.Blue);
                        }
                        else
                        {
                            TerraAegrus.m_FontEngine.DrawText("comrade. ~" + this.cost_resurrect.ToString() + "~",
                                new Point(btn.LocationOnScreen.X + 25, btn.LocationOnScreen.Y + 20), Color.Black, Color.Blue);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
       
        // Handle drawing of warning text.
        if (this.toggleWarningText)
        {
            // Drawn at y = 100 + 50 + 247 = 397 with the current ScreenLocation. The timer adds
            // frame elapsed time, so the warning lasts three seconds regardless of frame rate.
            TerraAegrus.m_FontEngine.DrawText(this.sCastSepllErrorMsg,
                new Point(280, this.ScreenLocation.Y + 50 + 247), Color.Red);
            this.m_ElapsedTimeForWarningText += TerraAegrus.elapsedTime;
            if (this.m_ElapsedTimeForWarningText >= 3.0f)
            {
                this.toggleWarningText = false;
                this.m_ElapsedTimeForWarningText = 0.0f;
            }
        }

        // Draw NPC text
        TerraAegrus.m_FontEngine.DrawText("Master Healer", new Point(280, 113), Color.Black);
    }

    /// <summary>
    /// Adds no keys of its own and passes every key to the base window.
    /// </summary>
    public override void HandleOnKeyPress(int asciiValue)
    {
        base.HandleOnKeyPress(asciiValue);
    }

    /// <summary>
    /// Clears every queued particle cloud, including those from casts here. It then redraws the
    /// buttons, drops the global window reference and re-enables world-map drawing.
    /// </summary>
    public override void CloseWindow()
    {
        Combat.m_ExplosionsArray.Clear();
        // Re-draw buttons
        Game.ta.ManageButtons();
        TerraAegrus.genericWindow = null;
        Globals.g_bDrawWorldMap = true;
    }
}
