/*
 * Runs the stat screen for both new-character creation and in-game stat viewing and level-up,
 * editing a shared Character directly as the player clicks. The constructor picks the mode, copies
 * or seeds the four stats, and sets which arrow buttons start enabled. HandleOnLeftMouseUp spends
 * or refunds level-up points one at a time, and keeps the Up/Down, portrait and animation arrows
 * enabled or disabled through the helpers at the end. HandleOnKeyPress edits the main character's
 * name, and Return or Escape call CloseWindow, which checks the result and then either moves along
 * the new-game sequence or restores the game state it was given. Draw paints everything and also
 * advances the cursor-blink and combat-animation timers, so it has to run every frame.
 */
using System;
using Tao.OpenGl;
using Tao.Sdl;
using System.Drawing;

/// <summary>
/// Character creation and character stats/level-up screen.
/// </summary>
public class CharacterSheetStats : GenericWindow
{
    /// <summary>
    /// Character codes of the keys HandleKeyPress acts on.
    /// </summary>
    public enum KEYS
    {
        /// <summary>
        /// These are the standard ASCII codes for backspace, carriage return and escape, compared
        /// against the int value that HandleOnKeyPress receives.
        /// </summary>
        BACKSPACE = 8,
        RETURN = 13,
        ESC = 27
    }

    /// <summary>
    /// These four description strings are wrapped by DrawTextInBox beside each stat's arrows in
    /// Draw and are never changed.
    /// </summary>
    private String strength = "Strength determines how much damage you can" +
                              " inflict in hand-to-hand combat. It also" +
                              " affects your ability to land a successful blow." +
                              "  Strength also allows a character to carry" +
                              " more with less effort.";

    private String dexterity = "Dexterity affects a wide range of traits. It" +
                                " determines the chances of a character's" +
                                " ability to dodge an attack and land a blow," +
                                " both ranged and melee.";

    private String intelligence = "If you are planning on making magic your" +
                                  " forte, high intelligence is what you need." +
                                  " Intelligence determines how much magic" +
                                  " points your character will have and how" +
                                  " strong the spells are. You need a minimum" +
                                  " of 8 to cast spells.";

    private String endurance = "Endurance determines the overall hardiness of" +
                                " a character.  Endurance determines how many" +
                                " hit-points a character has.  If a character's" + 
                                " hit-points reach zero, that character is dead." ;

    //Tick-tock for the blinking cursor.
    public float m_ElapsedTimeCharaSheetStatsBlinkCursor = 0;

    //Tick-tock for the combat animations.
    public float m_ElapsedTimeCharaSheetStatsCombatAnimation = 0; 

    /// <summary>
    /// Flipped every half second in Draw; while true, a '|' cursor is drawn after the main
    /// character's name.
    /// </summary>
    private bool toggleBlink = true;

    /// <summary>
    /// Represents the portrait location in the the Portrait array that is 
    /// currently being used/viewed
    /// </summary>
    private int PortraitNumber = 0;

    /// <summary>
    /// Values for properties
    /// </summary>
    private int Str = 7;
    /// <summary>
    /// These local copies must move in step with the Character's stats, because the Max/Min/Initial
    /// checks and EnableAllNonMaxedButtons read these fields and not the Character.
    /// </summary>
    private int Dex = 7;
    private int Intel = 7;
    private int Endurance = 7;

    /// <summary>
    /// Used to determine when up/down buttons should be enabled.
    /// </summary>
    private int MinimalValue = 4;
    /// <summary>
    /// The constructor lowers this to 11 in creation mode; in level-up mode it stays 14, and an Up
    /// button is disabled once its stat equals it.
    /// </summary>
    private int MaximumValue = 14;

    /// <summary>
    /// For warnings on not allocating all the stats
    /// </summary>
    private bool bDrawWarningText = false;

    /// <summary>
    /// Set by IsNewCharacterNameValid on a rejected name, and cleared by the next mouse-up anywhere
    /// in the window.
    /// </summary>
    private bool bDrawSameNameWarningText = false;

    /// <summary>
    /// Members related to Character Chreation level-up warnings.
    /// </summary>
    private int InitialStr;
    /// <summary>
    /// These are snapshots taken only in level-up mode, and they act as the floor for each Down
    /// button, so points already in a stat before this screen opened cannot be taken back.
    /// </summary>
    private int InitialDex;
    private int InitialIntel;
    private int InitialEndurance;

    /// <summary>
    /// Member variables
    /// </summary>
    private bool isCharCreation = false;
    private string sTitle;
    /// <summary>
    /// This is the state that TerraAegrus.CURRENT_STATE is set back to when a level-up view closes;
    /// creation mode does not use it.
    /// </summary>
    private TerraAegrus.STATE returnToState = TerraAegrus.STATE.WORLDMAP;
    private Character CharacterToModify;
    /// <summary>
    /// This offset is subtracted from the 800-pixel screen's midpoint (400) in Draw so that the
    /// title is centred.
    /// </summary>
    private int title_xOffset = 0;

    /// <summary>
    /// ctor
    /// For character creation or to view characterstats when in game.
    /// </summary>
    public CharacterSheetStats(Character character, bool IsCharCreation, 
                               TerraAegrus.STATE returnTo)
    {
        // Creation mode pushes the default 7s into the Character, while level-up mode does the
        // reverse and pulls the Character's stats into the locals and the Initial snapshots.
        returnToState = returnTo;

        CharacterToModify = character;

        isCharCreation = IsCharCreation;
        if (isCharCreation)
        {
            sTitle = "-=Create Your Character=-";
            // A creation cap of 11 with a floor of 4 means each starting stat of 7 can move by at
            // most 4 up or 3 down.
            MaximumValue = 11;

            //Default values
            CharacterToModify.p_Strength = Str;
            // Whatever values the Character had are overwritten here, so the screen and the
            // Character start out equal.
            CharacterToModify.p_Dexterity = Dex;
            CharacterToModify.p_Intelligence = Intel;
            CharacterToModify.p_Endurance = Endurance;
            CharacterToModify.p_IsMainCharacter = true;

            // The current hit and magic points are refilled from the maxima once the new stats are
            // in place.
            CharacterToModify.p_CurrentHitPoints = CharacterToModify.p_MaxHitPoints;
            CharacterToModify.p_CurrentMagicPoints = CharacterToModify.p_MaxMagicPoints;

            //Portrait is 0 by default.
            PortraitNumber = 0;

            // This applies the portrait-dependent settings for the portrait coordinates the
            // Character already holds.
            CharacterToModify.SetSexAnimeAndSndBasedOnPortrait(new Point(
                                  CharacterToModify.p_CharacterPortraitLocationX,
                                CharacterToModify.p_CharacterPortraitLocationY));
        }
        else
        {
            sTitle = "-=Character Stats=-";

            ///level-up. Initalize values of stats from character.
            Str = CharacterToModify.p_Strength;
            // In level-up mode the portrait index still starts at 0 no matter which portrait the
            // Character holds.
            Dex = CharacterToModify.p_Dexterity;
            Intel = CharacterToModify.p_Intelligence;
            Endurance = CharacterToModify.p_Endurance;

            InitialStr = CharacterToModify.p_Strength;
            InitialDex = CharacterToModify.p_Dexterity;
            InitialIntel = CharacterToModify.p_Intelligence;
            InitialEndurance = CharacterToModify.p_Endurance;
        }

        // The title is fixed per mode, so its centring offset is worked out once here.
        title_xOffset = CalculateNameOffset(sTitle);

        Name = "CharacterSheetStats";
        // The window covers the whole 800x600 screen, starting at the top-left corner.
        ScreenLocation = new Point(0, 0);
        size = new Size(800, 600);
        Visible = true;
        surfaceBitmap = null;

        /******
         * Buttons
         * ****/
        GenericButton bntBack = new GenericButton(GenericButton.BACK);
        bntBack.LocationOnScreen.Location = DefaultLocationBack;

        GenericButton bntFinish = new GenericButton(GenericButton.FINISH);
        bntFinish.LocationOnScreen.Location = DefaultLocationFinish;

        GenericButton bntStrUp = new GenericButton(GenericButton.ARROW_UP);
        bntStrUp.LocationOnScreen.Location = new Point(56, 79);
        bntStrUp.m_Name = "StrUp";
        
        GenericButton bntStrDown = new GenericButton(GenericButton.ARROW_DOWN);
        bntStrDown.LocationOnScreen.Location = new Point(56, 112);
        bntStrDown.m_Name = "StrDown";
        
        GenericButton bntDexUp = new GenericButton(GenericButton.ARROW_UP);
        bntDexUp.LocationOnScreen.Location = new Point(55, 212);
        bntDexUp.m_Name = "DexUp";
        
        GenericButton bntDexDown = new GenericButton(GenericButton.ARROW_DOWN);
        bntDexDown.LocationOnScreen.Location = new Point(55, 245);
        bntDexDown.m_Name = "DexDown";

        GenericButton bntIntelUp = new GenericButton(GenericButton.ARROW_UP);
        bntIntelUp.LocationOnScreen.Location = new Point(55, 318);
        bntIntelUp.m_Name = "IntelUp";
        
        GenericButton bntIntelDown = new GenericButton(GenericButton.ARROW_DOWN);
        bntIntelDown.LocationOnScreen.Location = new Point(55, 351);
        bntIntelDown.m_Name = "IntelDown";

        GenericButton bntEndUp = new GenericButton(GenericButton.ARROW_UP);
        bntEndUp.LocationOnScreen.Location = new Point(56, 449);
        bntEndUp.m_Name = "EndUp";
        
        GenericButton bntEndDown = new GenericButton(GenericButton.ARROW_DOWN);
        bntEndDown.LocationOnScreen.Location = new Point(56, 482);
        bntEndDown.m_Name = "EndDown";

        GenericButton bntPortraitLeft = new GenericButton(GenericButton.ARROW_LEFT);
        bntPortraitLeft.LocationOnScreen.Location = new Point(634, 107);
        bntPortraitLeft.m_Name = "PortLeft";
        // Both portrait arrows and both animation arrows start disabled, and the block at the end
        // of the constructor enables only the direction that can move.
        bntPortraitLeft.ButtonState = GenericButton.STATE.IsDisabled;

        GenericButton bntPortraitRight = new GenericButton(GenericButton.ARROW_RIGHT);
        bntPortraitRight.LocationOnScreen.Location = new Point(688, 107);
        bntPortraitRight.m_Name = "PortRight";
        bntPortraitRight.ButtonState = GenericButton.STATE.IsDisabled;

        GenericButton bntAnimeLeft = new GenericButton(GenericButton.ARROW_LEFT);
        bntAnimeLeft.LocationOnScreen.Location = new Point(613, 500);
        bntAnimeLeft.m_Name = "AnimeLeft";
        bntAnimeLeft.ButtonState = GenericButton.STATE.IsDisabled;

        GenericButton bntAnimeRight = new GenericButton(GenericButton.ARROW_RIGHT);
        bntAnimeRight.LocationOnScreen.Location = new Point(715, 500);
        bntAnimeRight.m_Name = "AnimeRight";
        bntAnimeRight.ButtonState = GenericButton.STATE.IsDisabled;

        if (isCharCreation)
        {
            // Back only makes sense inside the new-game sequence, so it exists only in creation
            // mode, while Finish is always added.
            Buttons.Add(bntBack);
        }

        Buttons.Add(bntFinish);
        Buttons.Add(bntStrUp);
        Buttons.Add(bntStrDown);
        Buttons.Add(bntDexUp);
        Buttons.Add(bntDexDown);
        Buttons.Add(bntIntelUp);
        Buttons.Add(bntIntelDown);
        Buttons.Add(bntEndUp);
        Buttons.Add(bntEndDown);
        Buttons.Add(bntPortraitLeft);
        Buttons.Add(bntPortraitRight);
        Buttons.Add(bntAnimeLeft);
        Buttons.Add(bntAnimeRight);

        //First disable all up buttons from being used, if all points allocated.
        if (CharacterToModify.p_LevelUpPoints == 0)
        {
            // With no points to spend, no stat can go up; the Down buttons are left enabled here
            // so that creation can still refund points.
            bntStrUp.ButtonState = GenericButton.STATE.IsDisabled;
            bntDexUp.ButtonState = GenericButton.STATE.IsDisabled;
            bntIntelUp.ButtonState = GenericButton.STATE.IsDisabled;
            bntEndUp.ButtonState = GenericButton.STATE.IsDisabled;
        }

        //Disable/Enable properly on level-up
        if (!IsCharCreation)
        {
            // In level-up mode every Down starts disabled because each stat begins at its Initial
            // floor, and a Down is enabled only after the matching Up is clicked.
            bntStrDown.ButtonState = GenericButton.STATE.IsDisabled;
            bntDexDown.ButtonState = GenericButton.STATE.IsDisabled;
            bntIntelDown.ButtonState = GenericButton.STATE.IsDisabled;
            bntEndDown.ButtonState = GenericButton.STATE.IsDisabled;

            // A stat that is already at 14 when the level-up screen opens cannot be raised any
            // further.
            if (Str == MaximumValue)
            {
                bntStrUp.ButtonState = GenericButton.STATE.IsDisabled;
            }

            if (Dex == MaximumValue)
            {
                bntDexUp.ButtonState = GenericButton.STATE.IsDisabled;
            }

            if (Intel == MaximumValue)
            {
                bntIntelUp.ButtonState = GenericButton.STATE.IsDisabled;
            } 
            
            if (Endurance == MaximumValue)
            {
                bntEndUp.ButtonState = GenericButton.STATE.IsDisabled;
            }
        }

        // Only the main character may change portrait, so the arrows are hidden for anyone else,
        // and hidden buttons ignore clicks in HandleOnLeftMouseUp.
        if (!CharacterToModify.p_IsMainCharacter)
        {
            bntPortraitLeft.IsVisible = false;
            bntPortraitRight.IsVisible = false;
        }
        else
        {
            // At index 0 there is nothing to the left, so only the right arrow is enabled.
            if (PortraitNumber == 0)
            {
                bntPortraitLeft.ButtonState = GenericButton.STATE.IsDisabled;
                EnableSpecificButton("PortRight");
            }

            // At the last index there is nothing to the right; if the list had a single entry,
            // this block would run after the one above and leave Left enabled.
            if (PortraitNumber ==  (Character.m_PortraitLocs.Count - 1))
            {
                bntPortraitRight.ButtonState = GenericButton.STATE.IsDisabled;
                EnableSpecificButton("PortLeft");
            }

            /*Position the portrait left and right buttons.*/
            bntPortraitLeft.LocationOnScreen.X -= 21;
            // The two arrows are pushed 21 pixels left and 27 pixels right, spreading them apart
            // around the portrait label drawn in Draw.
            bntPortraitRight.LocationOnScreen.X += 27;
        }

        // The animation type takes only the values 0 and 1 in the click handlers, so this enables
        // the arrow that points toward the other value.
        if (CharacterToModify.p_AnimationType == 0)
        {
            EnableSpecificButton("AnimeRight");
        }
        else
        {
            EnableSpecificButton("AnimeLeft");
        }
    }

    /// <summary>
    /// Handles the Mouse events!
    /// </summary>
    public override void HandleOnLeftMouseUp(Point mouseLoc)
    {
        //Hide the unique name warning, if shown, when buttons pressed.
        if (bDrawSameNameWarningText)
        {
            // Any click clears the unique-name warning, even one that misses every button.
            bDrawSameNameWarningText = false;
        }

        // A click acts only on the first enabled, visible button that contains the point, and
        // every branch returns after handling it.
        foreach (GenericButton button in Buttons)
        {
            if (button.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y)
                && button.ButtonState != GenericButton.STATE.IsDisabled
                && button.IsVisible == true)
            {
                // The pressed state set here may be overwritten later in the same branch with
                // IsDisabled when a limit is reached.
                button.ButtonState = GenericButton.STATE.IsPressed;
                TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");
                
                /**
                 * Strength
                 *******/
                if (button.m_Name == "StrUp")
                {
                    bDrawWarningText = false;

                    // Each Up moves exactly one point from the pool into both the local copy and
                    // the Character, so the sum of the pool and the four stats stays the same.
                    CharacterToModify.p_LevelUpPoints -= 1;
                    Str += 1;
                    CharacterToModify.p_Strength += 1;

                    // For example, during creation Str goes 10 to 11, which equals MaximumValue,
                    // so StrUp disables itself.
                    if (Str == MaximumValue)
                    {
                        button.ButtonState = GenericButton.STATE.IsDisabled;
                    }

                    // Spending the last point locks all four Up buttons, not only this one.
                    if (CharacterToModify.p_LevelUpPoints == 0)
                    {
                        DisableAllUpButtons();
                    }

                    // After a raise the stat is above its floor, so the matching Down can be used
                    // again.
                    EnableSpecificButton("StrDown");
                    return;
                }
                else if (button.m_Name == "StrDown")
                {
                    bDrawWarningText = false;

                    // A Down refunds the point before EnableAllNonMaxedButtons runs, so the Up
                    // buttons that were locked because the pool was empty come back.
                    CharacterToModify.p_LevelUpPoints += 1;
                    Str -= 1;

                    // Str has already been decremented here, so StrUp is re-enabled too, since Str
                    // is now below the maximum.
                    EnableAllNonMaxedButtons();
                    CharacterToModify.p_Strength -= 1;

                    // The creation floor is 4; for example, Str going 5 to 4 disables StrDown.
                    if (Str == MinimalValue)
                    {
                        button.ButtonState = GenericButton.STATE.IsDisabled;
                    }

                    // In level-up mode the floor is the Initial value instead, so a stat that
                    // returns to its value from when the screen opened cannot be lowered further.
                    if (!isCharCreation)
                    {
                        if (Str == InitialStr)
                        {
                            button.ButtonState = GenericButton.STATE.IsDisabled;
                        }
                    }
                    return;
                }
                /******
                 * Dexterity
                 * ****/
                else if (button.m_Name == "DexUp")
                {
                    // Dexterity follows the same spend-and-lock steps as Strength, using Dex and
                    // DexDown.
                    bDrawWarningText = false;

                    CharacterToModify.p_LevelUpPoints -= 1;
                    Dex += 1;
                    CharacterToModify.p_Dexterity += 1;

                    if (Dex == MaximumValue)
                    {
                        button.ButtonState = GenericButton.STATE.IsDisabled;
                    }

                    if (CharacterToModify.p_LevelUpPoints == 0)
                    {
                        DisableAllUpButtons();
                    }

                    EnableSpecificButton("DexDown");
                    return;
                }
                else if (button.m_Name == "DexDown")
                {
                    bDrawWarningText = false;

                    CharacterToModify.p_LevelUpPoints += 1;
                    // The refund and re-enable order matches StrDown, and InitialDex is the
                    // level-up floor.
                    Dex -= 1;

                    EnableAllNonMaxedButtons();
                    CharacterToModify.p_Dexterity -= 1;

                    if (Dex == MinimalValue)
                    {
                        button.ButtonState = GenericButton.STATE.IsDisabled;
                    }

                    if (!isCharCreation)
                    {
                        if (Dex == InitialDex)
                        {
                            button.ButtonState = GenericButton.STATE.IsDisabled;
                        }
                    }
                    return;
                }
                /******
                 * Intel
                 * *****/
                else if (button.m_Name == "IntelUp")
                {
                    // Intelligence follows the same steps, using Intel, IntelDown and
                    // InitialIntel.
                    bDrawWarningText = false;

                    CharacterToModify.p_LevelUpPoints -= 1;
                    Intel += 1;
                    CharacterToModify.p_Intelligence += 1;

                    if (Intel == MaximumValue)
                    {
                        button.ButtonState = GenericButton.STATE.IsDisabled;
                    }

                    if (CharacterToModify.p_LevelUpPoints == 0)
                    {
                        DisableAllUpButtons();
                    }

                    EnableSpecificButton("IntelDown");
                    return;
                }
                else if (button.m_Name == "IntelDown")
                {
                    bDrawWarningText = false;

                    CharacterToModify.p_LevelUpPoints += 1;
                    Intel -= 1;

                    EnableAllNonMaxedButtons();
                    CharacterToModify.p_Intelligence -= 1;

                    if (Intel == MinimalValue)
                    {
                        button.ButtonState = GenericButton.STATE.IsDisabled;
                    }

                    if (!isCharCreation)
                    {
                        if (Intel == InitialIntel)
                        {
                            button.ButtonState = GenericButton.STATE.IsDisabled;
                        }
                    }
                    return;
                }
                /******
                 * Endurance
                 * *****/
                else if (button.m_Name == "EndUp")
                {
                    // Endurance follows the same steps, using Endurance, EndDown and
                    // InitialEndurance.
                    bDrawWarningText = false;

                    CharacterToModify.p_LevelUpPoints -= 1;
                    Endurance += 1;
                    CharacterToModify.p_Endurance += 1;

                    if (Endurance == MaximumValue)
                    {
                        button.ButtonState = GenericButton.STATE.IsDisabled;
                    }

                    if (CharacterToModify.p_LevelUpPoints == 0)
                    {
                        DisableAllUpButtons();
                    }

                    EnableSpecificButton("EndDown");
                    return;
                }
                else if (button.m_Name == "EndDown")
                {
                    bDrawWarningText = false;

                    CharacterToModify.p_LevelUpPoints += 1;
                    Endurance -= 1;

                    EnableAllNonMaxedButtons();
                    CharacterToModify.p_Endurance -= 1;

                    if (Endurance == MinimalValue)
                    {
                        button.ButtonState = GenericButton.STATE.IsDisabled;
                    }

                    if (!isCharCreation)
                    {
                        if (Endurance == InitialEndurance)
                        {
                            button.ButtonState = GenericButton.STATE.IsDisabled;
                        }
                    }
                    return;
                }
                /******
                 * Portrait, Anime, Sound
                 * ****/
                else if (button.m_Name == "PortLeft")
                {
                    // Left is enabled only when the index is above 0, so this never goes below 0.
                    PortraitNumber -= 1;

                        /*Save the point to the char.*/
                        CharacterToModify.p_CharacterPortraitLocationX =
                            Character.m_PortraitLocs[PortraitNumber].X;

                        CharacterToModify.p_CharacterPortraitLocationY =
                            Character.m_PortraitLocs[PortraitNumber].Y;

                    // Reaching the first portrait disables Left, and Right is always re-enabled
                    // because moving left leaves at least one portrait to the right.
                    if (PortraitNumber == 0)
                    {
                        button.ButtonState = GenericButton.STATE.IsDisabled;
                    }

                    EnableSpecificButton("PortRight");

                    // This is re-applied after every portrait change so that the settings tied to
                    // the portrait follow the new coordinates at once.
                    CharacterToModify.SetSexAnimeAndSndBasedOnPortrait(new Point(
                                  CharacterToModify.p_CharacterPortraitLocationX,
                                CharacterToModify.p_CharacterPortraitLocationY));

                    return;
                }
                else if (button.m_Name == "PortRight")
                {
                    // Right is enabled only below the last index, so the list lookup stays within
                    // range.
                    PortraitNumber += 1;

                    //Save the point to the char.
                    CharacterToModify.p_CharacterPortraitLocationX =
                        Character.m_PortraitLocs[PortraitNumber].X;

                    CharacterToModify.p_CharacterPortraitLocationY =
                        Character.m_PortraitLocs[PortraitNumber].Y;

                    // For example, with 6 portraits, reaching index 5 disables Right.
                    if (PortraitNumber == (Character.m_PortraitLocs.Count - 1))
                    {
                        button.ButtonState = GenericButton.STATE.IsDisabled;
                    }

                    EnableSpecificButton("PortLeft");

                    CharacterToModify.SetSexAnimeAndSndBasedOnPortrait(new Point(
                                  CharacterToModify.p_CharacterPortraitLocationX,
                                CharacterToModify.p_CharacterPortraitLocationY));

                    return;
                }
                else if (button.m_Name == "AnimeLeft")
                {
                    // AnimeLeft is enabled only while the type is 1, so this steps it to 0 and
                    // disables itself.
                    CharacterToModify.p_AnimationType -= 1;

                    // Leaving the animation arrows untouched otherwise is fine, since the type
                    // only flips between 0 and 1.
                    if (CharacterToModify.p_AnimationType == 0)
                    {
                        button.ButtonState = GenericButton.STATE.IsDisabled;
                        EnableSpecificButton("AnimeRight");
                    }

                    CharacterToModify.SetSexAnimeAndSndBasedOnPortrait(new Point(
                                  CharacterToModify.p_CharacterPortraitLocationX,
                                CharacterToModify.p_CharacterPortraitLocationY));

                    return;
                }
                else if (button.m_Name == "AnimeRight")
                {
                    // AnimeRight is enabled only while the type is 0, so this steps it to 1.
                    CharacterToModify.p_AnimationType += 1;

                    // This is followed by the same portrait-based refresh as the other branches.
                    if (CharacterToModify.p_AnimationType == 1)
                    {
                        button.ButtonState = GenericButton.STATE.IsDisabled;
                        EnableSpecificButton("AnimeLeft");
                    }

                    CharacterToModify.SetSexAnimeAndSndBasedOnPortrait(new Point(
                                  CharacterToModify.p_CharacterPortraitLocationX,
                                CharacterToModify.p_CharacterPortraitLocationY));

                    return;
                }
                /*****
                 * Buttons
                 * ***/
                else
                {
                    // Buttons without a stat, portrait or animation name are dispatched by their
                    // button type instead.
                    switch (button.m_ButtonType)
                    {
                        case GenericButton.NEXT:
                        {
                            // This advances the shared new-game sequence index and calls OnInit on
                            // the window now at that position.
                            iNewGameSequenceIterator++;
                            ((GenericWindow)aNewGameSequence[iNewGameSequenceIterator]).OnInit();
                            return;
                        }
                        case GenericButton.BACK:
                        {
                            // Back steps the sequence index down by one and re-initialises that
                            // earlier window.
                            iNewGameSequenceIterator--;
                            ((GenericWindow)aNewGameSequence[iNewGameSequenceIterator]).OnInit();
                            return;
                        }
                        case GenericButton.FINISH:
                        {
                            // Finish does not close unconditionally; CloseWindow may refuse and
                            // leave the screen open.
                            CloseWindow();
                            return;
                        }
                        default:
                        {
                            return;
                        }
                    }
                }
            }
        }
    }

    public override void HandleOnLeftMouseDown(Point mouseLoc)
    {
        // Mouse-down needs nothing extra here, so the base behaviour is kept.
        base.HandleOnLeftMouseDown(mouseLoc);
    }

    /// <summary>
    /// OnInit does nothing, so when the sequence steps back to this window its fields, stats and
    /// button states stay as they were left.
    /// </summary>
    public override void OnInit()
    {
    }

    /// <summary>
    /// Handles the event when the character sheet window needs to be closed.
    /// Note, that when we close the window, we must change
    /// TerraAegrus.state back to what it was before the level up window was
    /// activated.
    /// </summary>
    public override void CloseWindow()
    {
        // The portrait-based settings are applied again before any check, so they are current even
        // if the close is refused below.
        CharacterToModify.SetSexAnimeAndSndBasedOnPortrait(new Point(
                                  CharacterToModify.p_CharacterPortraitLocationX,
                                CharacterToModify.p_CharacterPortraitLocationY));

        //Check that all points are spent.
        //But only during character creation.
        if (isCharCreation)
        {
            // Creation cannot finish with unspent points: the error sound plays, the red warning
            // is raised and the window stays open; level-up mode does not check this.
            if (CharacterToModify.p_LevelUpPoints != 0)
            {
                TerraAegrus.soundController.PlaySound("SoundData\\Error.wav");
                bDrawWarningText = true;
                return;
            }
        }

        //Check that name is unique.
        if (isCharCreation)
        {
            if (CharacterToModify.p_IsMainCharacter)
            {
                // A rejected name sets the same-name warning inside IsNewCharacterNameValid and
                // keeps the window open.
                if (!IsNewCharacterNameValid())
                {
                    TerraAegrus.soundController.PlaySound("SoundData\\Error.wav");
                    return;
                }
            }

            //Char created as it's first sequence screen.
            if (!bIsFirstSequence)
            {
                ///We have finished character creation, therefore 
                ///reset the members.
                aNewGameSequence = null;
                // The sequence array is released and the index is reset to -1, and control goes
                // back to the world map by clearing the active window.
                iNewGameSequenceIterator = -1;

                Globals.g_bDrawWorldMap = true;
                TerraAegrus.genericWindow = null;
            }
            else///First char in seq, keep going to intro seq screens.
            {
                //Create char only make the party now.
                m_NumOfCharacters = 0;
                // In the first-screen path the character count is zeroed and the global containers
                // are filled before a new party is built around this character.
                Globals.PopulateGlobalContainers();

                PartyOfCharacters.g_CharacterParty = new PartyOfCharacters();

                CharacterToModify.p_CharacterPortraitLocationX =
                    CharacterToModify.p_CharacterPortraitLocationX;

                // The edited Character becomes party slot 0, and the sequence then moves on to its
                // next screen.
                PartyOfCharacters.g_CharacterParty.PartyMembers[0]
                    = CharacterToModify;

                //Trigger next window.
                iNewGameSequenceIterator++;
                ((GenericWindow)aNewGameSequence[iNewGameSequenceIterator]).OnInit();
            }
        }
        else //Level up
        {
            //Check name for main char.
            if (CharacterToModify.p_IsMainCharacter)
            {
                //Don't close window if the name is not valid
                if (!IsNewCharacterNameValid())
                {
                    // In level-up mode an invalid main-character name also blocks closing, while
                    // spare points are allowed to remain.
                    return;
                }
            }

            // Coming back to combat also turns off the world-map menu flag and the dimming before
            // the state is restored.
            if (returnToState == TerraAegrus.STATE.COMBAT)
            {
                TerraAegrus.bShowWorldMap_MainMenu = false;
                TerraAegrus.bDim = false;
            }
            // Clearing the window and then setting CURRENT_STATE hands control back to whichever
            // state opened this screen.
            TerraAegrus.genericWindow = null;
            Globals.g_bDrawWorldMap = true;
            TerraAegrus.CURRENT_STATE = returnToState;
        }
    }

    /// <summary>
    /// Draw all images and text.
    /// </summary>
    public override void Draw()
    {
        OnPaintHelper.DrawFillScreen(Color.LightGray);
        OnPaintHelper.DrawBoarderAroundScreen();

        // This is centred with the offset from the constructor and drawn in a fixed line near the
        // top.
        TerraAegrus.m_FontEngine.DrawText(sTitle, new Point(400 - title_xOffset,35), Color.Blue);

        //Portraits label.
        if (CharacterToModify.p_IsMainCharacter)
        {
            // The portrait label is drawn only for the main character, matching the portrait
            // arrows that are hidden otherwise.
            TerraAegrus.m_FontEngine.DrawText("Select", new Point(659,105), Color.Blue);
            TerraAegrus.m_FontEngine.DrawText("Portrait", new Point(653, 118), Color.Blue);
        }

        //Draw the buttons
        foreach (GenericButton button in Buttons)
        {
            // Every button is drawn, including disabled ones, and GenericButton decides how hidden
            // or disabled buttons look.
            button.Draw();
        }

        //Draw the stat images beside the up/down arrows.
        int startX = 89;
       

        //Str
        MyTexture.ALL_TEXTURES_HASH["CharacterStats"].DrawMyTexture(
           new Rectangle(CharacterToModify.p_StrImageLocation, new Size(50,50)),
           new Point(startX, 79));

        //Dex
        MyTexture.ALL_TEXTURES_HASH["CharacterStats"].DrawMyTexture(
             new Rectangle(CharacterToModify.p_DexImageLocation, new Size(50, 50)),
             new Point(88, 212));

        //Int
        MyTexture.ALL_TEXTURES_HASH["CharacterStats"].DrawMyTexture(
             new Rectangle(CharacterToModify.p_IntImageLocation, new Size(50, 50)),
             new Point(startX, 318));

        //End
        MyTexture.ALL_TEXTURES_HASH["CharacterStats"].DrawMyTexture(
             new Rectangle(CharacterToModify.p_EndImageLocation, new Size(50, 50)),
             new Point(startX, 449));


        /*******
         * Draw the text for the Strength, Dexterity, Intelligence, 
         * and Endurance.
         * ********/
        TerraAegrus.m_FontEngine.DrawTextInBox(strength, 50, 
            new Point(165, 74), Color.Black);

        // Each description box is aligned with the stat image and arrows that sit at the same
        // height on the left.
        TerraAegrus.m_FontEngine.DrawTextInBox(dexterity, 50, 
            new Point(165,207), Color.Black);

        TerraAegrus.m_FontEngine.DrawTextInBox(intelligence, 50, 
            new Point(165, 313), Color.Black);

        TerraAegrus.m_FontEngine.DrawTextInBox(endurance, 50, 
            new Point(165, 444), Color.Black);

        /******
         * Portrait image of the character.
         * **/
        OnPaintHelper.DrawPortraitWithBorder(new Point(644,31), 
            new Point(CharacterToModify.p_CharacterPortraitLocationX,
                      CharacterToModify.p_CharacterPortraitLocationY));

        //Draws the number in the middle of the up/down arrows.
        TerraAegrus.m_FontEngine.DrawText((CharacterToModify.p_Strength + 1).ToString(), new Point(103, 138), Color.Black);
        // Each figure shown between the arrows is the Character's stat value plus one.
        TerraAegrus.m_FontEngine.DrawText((CharacterToModify.p_Dexterity + 1).ToString(), new Point(103, 267), Color.Black);
        TerraAegrus.m_FontEngine.DrawText((CharacterToModify.p_Intelligence + 1).ToString(), new Point(103, 374), Color.Black);
        TerraAegrus.m_FontEngine.DrawText((CharacterToModify.p_Endurance + 1).ToString(), new Point(103, 503), Color.Black);

        //Name and stats are drawn here.
        int startDrawCharacterSheetStatsXLoc = 615;
        // The name, the detail stats and the warnings are all laid out from this corner, with
        // 20-pixel rows.
        int startDrawCharacterSheetStatsYLoc = 150;

        int incDrawCharacterSheetStatsYLoc = 20;

        //Spin the combat frames for anime.

        m_ElapsedTimeCharaSheetStatsCombatAnimation += TerraAegrus.elapsedTime;

        // After 0.2 s of accumulated frame time, the combat frame moves on, cycling 0, 1, 0, 1.
        if (m_ElapsedTimeCharaSheetStatsCombatAnimation >= 0.2f)
        {
            m_ElapsedTimeCharaSheetStatsCombatAnimation = 0f;
            CharacterToModify.m_CurrentAnimationFrame += 1;
            // Any frame number above 1 wraps back to 0, so only two frames are ever shown here.
            if (CharacterToModify.m_CurrentAnimationFrame > 1)
            {
                CharacterToModify.m_CurrentAnimationFrame = 0;
            }
        }

        OnPaintHelper.DrawCharacterWithEquippedItems(CharacterToModify,
                                        new Point(648, 455));

        //Blink the cursor.
        m_ElapsedTimeCharaSheetStatsBlinkCursor += TerraAegrus.elapsedTime;
        // Every half second the blink flag flips and the timer resets, so the cursor is visible
        // for 0.5 s and hidden for 0.5 s.
        if (m_ElapsedTimeCharaSheetStatsBlinkCursor >= 0.5f)
        {
            if (toggleBlink)
            {
                toggleBlink = false;
            }
            else
            {
                toggleBlink = true;
            }
            m_ElapsedTimeCharaSheetStatsBlinkCursor = 0;
        }

        // The cursor appears only for the main character, the only one whose name HandleOnKeyPress
        // edits; the '~' marks delimit the part of the text drawn in the second colour.
        if (toggleBlink && CharacterToModify.p_IsMainCharacter)
        {
            TerraAegrus.m_FontEngine.DrawText("Name: ~" + CharacterToModify.p_Name + "|~", 
                new Point(startDrawCharacterSheetStatsXLoc, startDrawCharacterSheetStatsYLoc), Color.Black, Color.Blue);
        }
        else
        {
            TerraAegrus.m_FontEngine.DrawText("Name: ~" + CharacterToModify.p_Name + "~", 
                new Point(startDrawCharacterSheetStatsXLoc, startDrawCharacterSheetStatsYLoc), Color.Black, Color.Blue);
        }

        OnPaintHelper.DrawCharacterDetailStats(new Point(
                 startDrawCharacterSheetStatsXLoc, startDrawCharacterSheetStatsYLoc),
                                          CharacterToModify, false);

        //Level up! Points remain warning.
        if (bDrawWarningText)
        {
            // This is drawn 14 rows down: 150 + 20 * 14 = 430, at x = 605.
            TerraAegrus.m_FontEngine.DrawText(
                "Please distribute all points!", new System.Drawing.Point(
                    startDrawCharacterSheetStatsXLoc - 10,
                    startDrawCharacterSheetStatsYLoc + incDrawCharacterSheetStatsYLoc * 14),
                Color.Red);
        }

        if (bDrawSameNameWarningText)
        {
            // This uses the same row of 430 but starts at x = 595; the two flags can both be set,
            // since a close is refused for unspent points before the name is checked.
            TerraAegrus.m_FontEngine.DrawText(
                "Please select a unique name!", new System.Drawing.Point(
                    startDrawCharacterSheetStatsXLoc - 20,
                    startDrawCharacterSheetStatsYLoc + incDrawCharacterSheetStatsYLoc * 14),
                Color.Red);
        }
    }

    /// <summary>
    /// Handles events on kb input for changing name of char.
    /// </summary>
    /// <param name="asciiValue"></param>
    public override void HandleOnKeyPress(int asciiValue)
    {
        // Return and Escape both try to close, and the method does not return here, so the same
        // key value still goes through the name-editing steps below.
        if (asciiValue == (int)KEYS.RETURN 
            || asciiValue == (int)KEYS.ESC)
        {
            CloseWindow();
        }

        //All else return for anything except main char.
        if (!CharacterToModify.p_IsMainCharacter)
        {
            // Every character other than the main one has a fixed name, so all remaining keys are
            // ignored.
            return;
        }

        //---------------Name: char------------

        if (asciiValue == (int)KEYS.BACKSPACE)//Backspace char.
        {
            // Backspace on an empty name does nothing instead of cutting a negative length.
            if (CharacterToModify.p_Name.Length != 0)
            {
                CharacterToModify.p_Name = CharacterToModify.p_Name.Substring(0, 
                    (CharacterToModify.p_Name.Length - 1));
            }
        }
        else
        {
            // A character is appended while the length is at most 15, so names top out at 16; for
            // example, length 15 accepts one more key and reaches 16, after which further keys are
            // ignored.
            if (CharacterToModify.p_Name.Length <= 15)
            {
                //Accept all ascii values in for name
                if (TerraAegrus.m_FontEngine.IsAsciiPrintable(asciiValue))
                {
                    // Only keys that the font engine reports as printable are added, and each one
                    // is cast straight from its ASCII code.
                    CharacterToModify.p_Name += (char)asciiValue;
                }
            }
        }
    }

    /// <summary>
    /// Disables all up/increment buttons (for use when points all 
    /// allocated).
    /// </summary>
    public void DisableAllUpButtons()
    {
        // This works by name rather than by reference, so it reaches the four Up buttons however
        // they were created.
        foreach (GenericButton button in Buttons)
        {
            switch (button.m_Name)
            {
                case "StrUp":
                    {
                        button.ButtonState = GenericButton.STATE.IsDisabled;
                        break;
                    }
                case "DexUp":
                    {
                        button.ButtonState = GenericButton.STATE.IsDisabled;
                        break;
                    }
                case "IntelUp":
                    {
                        button.ButtonState = GenericButton.STATE.IsDisabled;
                        break;
                    }
                case "EndUp":
                    {
                        button.ButtonState = GenericButton.STATE.IsDisabled;
                        break;
                    }

                default:
                    {
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Enables all the buttons (for cases when we remove an assigned pt,
    /// but those buttons would be disabled for some reason).
    /// </summary>
    public void EnableAllNonMaxedButtons()
    {
        foreach (GenericButton button in Buttons)
        {
            switch (button.m_Name)
            {
                case "StrUp":
                    {
                        // An Up button is re-enabled only when its local stat is below the mode's
                        // maximum, and one at the cap stays disabled.
                        if (Str != MaximumValue)
                        {
                            button.ButtonState = GenericButton.STATE.IsUnpressed;
                        }
                        break;
                    }
                case "DexUp":
                    {
                        if (Dex != MaximumValue)
                        {
                            button.ButtonState = GenericButton.STATE.IsUnpressed;
                        }
                        break;
                    }
                case "IntelUp":
                    {
                        if (Intel != MaximumValue)
                        {
                            button.ButtonState = GenericButton.STATE.IsUnpressed;
                        }
                        break;
                    }
                case "EndUp":
                    {
                        if (Endurance != MaximumValue)
                        {
                            button.ButtonState = GenericButton.STATE.IsUnpressed;
                        }
                        break;
                    }

                default:
                    {
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Enables a specific button (used when a down button goes out of might).
    /// </summary>
    /// <param name="buttonName"></param>
    public void EnableSpecificButton(string buttonName)
    {
        // Only the first button with a matching name changes; every name used here is given to
        // just one button.
        foreach (GenericButton button in Buttons)
        {
            if (button.m_Name == buttonName)
            {
                // Setting IsUnpressed also clears any disabled state, so the button becomes
                // clickable at once.
                button.ButtonState = GenericButton.STATE.IsUnpressed;
                break;
            }
        }
    }

    /// <summary>
    /// All names must be unique for main character.  These names are taken
    /// by NPC's!
    /// </summary>
    /// <returns></returns>
    private bool IsNewCharacterNameValid()
    {
 
        // The name must differ exactly, with case counted, from each entry in this fixed list, and
        // a blank name is refused too.
        if (CharacterToModify.p_Name.Equals("Lysander")
            || CharacterToModify.p_Name.Equals("Urso")
            || CharacterToModify.p_Name.Equals("Saskia")
            || CharacterToModify.p_Name.Equals("Alit")
            || CharacterToModify.p_Name.Equals("Zeke")
            || CharacterToModify.p_Name.Equals("Madoc")
            || CharacterToModify.p_Name.Equals("Hazma")
            || CharacterToModify.p_Name.Equals("Gareth")
            || CharacterToModify.p_Name.Equals("No Name")
            || CharacterToModify.p_Name.Equals(""))
        {
            // A refused name raises the warning that Draw shows in red until the next mouse click.
            bDrawSameNameWarningText = true;
            return false;
        }

        return true;
    }
}
