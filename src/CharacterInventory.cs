/*
 * Runs the full-screen inventory window for one party member: it lists backpack weapons and armor
 * as clickable rows, shows the equipped weapon, armor, shield and helm beside a silhouette, and
 * fills a Details pane for whatever was last clicked. RefreshInventory rebuilds the row list, the
 * arrow button states and the give-to names from the current character, and the mouse handlers
 * call it after each change. Left clicks select rows or equipped slots. A double click, flagged by
 * HandleOnDoubleClick, is acted on by HandleOnLeftMouseUp to equip, consume or unequip. Right
 * clicking a row opens a give-to box, and a later left click on one of its rows moves the item to
 * that member. Draw reads this shared state every frame, and CloseWindow hands control back to the
 * state given at construction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

public class CharacterInventory : GenericWindow
{
    #region Class Variables

    /// <summary>
    /// Holds what the Details pane shows: the sprite region in the WeaponsArmor texture, its size,
    /// name, stats and description. Draw only shows the image, name and stats when m_IsItem is
    /// true; otherwise it shows the default instructions text.
    /// </summary>
    private class ActiveItem
    {
        public string m_Description;
        public string m_Name;
        public string m_Stats;
        public Rectangle m_SrcRect;
        /// <summary>
        /// Draw uses m_Size.Height to place the description: 65 for square sprites, 100 for main
        /// body armor.
        /// </summary>
        public Size m_Size;
        public bool m_IsItem;

        public ActiveItem(string description, string name, string stats, Rectangle srcRect, Size size, bool isItem)
        {
            m_Description = description;
            m_Name = name;
            m_Stats = stats;
            m_SrcRect = srcRect;
            m_Size = size;
            m_IsItem = isItem;
        }

        /// <summary>
        /// Overwrites every field in one call, with the same parameter order as the constructor.
        /// </summary>
        public void Update(string description, string name, string stats, Rectangle srcRect, Size size, bool isItem)
        {
            m_Description = description;
            m_Name = name;
            m_Stats = stats;
            m_SrcRect = srcRect;
            m_Size = size;
            m_IsItem = isItem;
        }
    }

    /// <summary>
    /// Shifts the equipped-slot, portrait and silhouette anchors left. It is read when those fields
    /// are initialised, so changing it later does not move a window that is already built.
    /// </summary>
    public static int xoffset = 30;

    Character character;
    /// <summary>
    /// Default Details text, shown whenever no item is active.
    /// </summary>
    readonly string sDESCRIPTION = "Double click to equip an item.  Right click to transfer an item to another party member.";
    /// <summary>
    /// State restored by CloseWindow; COMBAT also hides the character switch arrows and their
    /// label.
    /// </summary>
    TerraAegrus.STATE returnToState = TerraAegrus.STATE.WORLDMAP;

    // inv rect list - mouse over
    List<InventoryRect> InventoryRects = new List<InventoryRect>();
    // list of description text
    List<String> DescriptionLines = new List<String>();

    /// <summary>
    /// Shared between the click handlers, which fill it, and Draw, which renders it.
    /// </summary>
    ActiveItem m_ActiveItem;

    // active weapon/armor
    Point pSillouette = new Point(384 - xoffset, 32);
    /// <summary>
    /// Also anchors the character stats block, drawn at the portrait's x and y 115.
    /// </summary>
    Point pPortrait = new Point(640 - xoffset, 36);
    Point pArmor = new Point(550 - xoffset, 80);
    Point pWeapon = new Point(297 - xoffset, 185);
    Point pShield = new Point(550 - xoffset, 185);
    Point pHelm = new Point(297 - xoffset, 80);

    // char toggle
    GenericButton buttonLeftChar, buttonRightChar;

    // give to box
    Rectangle rGiveToBoxRect = new Rectangle(new Point(0, 0), new Size(180, 80));
    /// <summary>
    /// Each row is 20 pixels high and is moved to 20, 40 and 60 below the box top when the box
    /// opens, under the box's header row. Row one maps to GiveToNames[0], row two to [1], row three
    /// to [2].
    /// </summary>
    Rectangle rGiveChar1Rect = new Rectangle(new Point(0, 0), new Size(180, 20));
    Rectangle rGiveChar2Rect = new Rectangle(new Point(0, 0), new Size(180, 20));
    Rectangle rGiveChar3Rect = new Rectangle(new Point(0, 0), new Size(180, 20));
    List<String> GiveToNames = new List<String>();
    bool bDrawGiveToBox = false;

    // inventory is full
    bool bDrawInventoryFullMSG = false;

    // error string
    String bErrorString = "";

    // blinking text
    float m_ElapsedTimeToggleBlink = 0.0f;
    /// <summary>
    /// Frame time since the blink color last flipped; the toggle timer above counts total blink
    /// time.
    /// </summary>
    float m_ElapsedTimeIntervalBlink = 0.0f;
    /// <summary>
    /// Set by HandleOnLeftMouseUp when the movement count drops; Draw clears it once the total
    /// blink time passes 1.5.
    /// </summary>
    bool m_bToggleMovementBlink = false;
    /// <summary>
    /// Picks red or blue for the movement text while blinking.
    /// </summary>
    bool m_bToggleBlinkColor = false;

    // active item rect (to set non-cull rect clickable on the weapon/armor)
    Rectangle rectActiveWeapon;
    /// <summary>
    /// Hit areas for the equipped slots, built in the constructor at the same anchors Draw uses:
    /// 65x65 for weapon, helm and shield, 65x100 for body armor.
    /// </summary>
    Rectangle rectActiveHelm;
    Rectangle rectActiveShield;
    Rectangle rectActiveArmor;

    // double click
    bool m_bDoubleClick = false;
    #endregion

    public CharacterInventory(Character aCharacter, TerraAegrus.STATE returnTo)
    {
        // Starts with m_IsItem false so Draw shows the instructions until something is clicked;
        // the null name is also treated as no item at the end of HandleOnLeftMouseUp.
        m_ActiveItem = new ActiveItem(sDESCRIPTION, null, null, new Rectangle(), new Size(), false);
        character = aCharacter;
        returnToState = returnTo;

        Name = "CharacterInventory";

        ScreenLocation = new Point(0, 0);
        size = new Size(800, 600);
        Visible = true;
        surfaceBitmap = null;

        GenericButton closeButton = new GenericButton(GenericButton.OK);
        closeButton.LocationOnScreen.Location = new Point(610, 550);
        
        // Both arrow buttons are built even in combat, because RefreshInventory writes their
        // states; only adding them to Buttons is skipped.
        buttonLeftChar = new GenericButton(GenericButton.ARROW_LEFT);
        buttonLeftChar.LocationOnScreen.Location = new Point(635, 505);
        buttonRightChar = new GenericButton(GenericButton.ARROW_RIGHT);
        buttonRightChar.LocationOnScreen.Location = new Point(680, 505);

        Buttons.Add(closeButton);

        // In combat the arrows are not in Buttons, so they are neither drawn nor hit by clicks.
        if (returnToState != TerraAegrus.STATE.COMBAT)
        {
            Buttons.Add(buttonLeftChar);
            Buttons.Add(buttonRightChar);
        }

        // Must run after the arrow buttons exist, since it sets their ButtonState.
        RefreshInventory();

        // set active item rects
        rectActiveWeapon = new Rectangle(pWeapon, new Size(65, 65));
        rectActiveHelm = new Rectangle(pHelm, new Size(65, 65));
        rectActiveShield = new Rectangle(pShield, new Size(65, 65));
        rectActiveArmor = new Rectangle(pArmor, new Size(65, 100));
 
    }

    /// <summary>
    /// Rebuilds the backpack rows from the current character's inventory, weapons first and then
    /// armor, with one continuous id sequence so each row sits 25 pixels below the last. With 3
    /// weapons and 2 armor pieces, ids 0 to 2 are weapons at y 55, 80 and 105, and ids 3 and 4 are
    /// armor at y 130 and 155. Every row is created unselected, so callers that need the current
    /// selection read it before calling. It also resets the switch arrows and the give-to list.
    /// </summary>
    public void RefreshInventory()
    {
        InventoryRects.Clear();
        int ids = 0;

        ids = 0;
        for (; ids < character.m_CurrentInventory.m_MainWeaponInventory.Count; ids++)
        {
            Weapon nextItem = character.m_CurrentInventory.m_MainWeaponInventory[ids];
            InventoryRect rect = new InventoryRect();
            rect.id = ids;
            // Row y is 30 + 25 * (id + 1), the same formula Draw uses for its 11 empty slot
            // outlines.
            rect.rect.Location = new Point(35, 30 + 25 * (ids + 1));
            rect.rect.Size = new Size(200, 20);
            rect.sItemName = nextItem.p_WeaponName;
            rect.bIsSelected = false;
            rect.sDescription = nextItem.p_WeaponDescription;
            InventoryRects.Add(rect);
        }

        // ids carries on from the weapon loop, so armor rows follow directly below the weapons.
        for (int i = 0; i < character.m_CurrentInventory.m_MainArmorInventory.Count; i++, ids++)
        {
            Armor nextItem = character.m_CurrentInventory.m_MainArmorInventory[i];
            InventoryRect rect = new InventoryRect();
            rect.id = ids;
            rect.rect.Location = new Point(35, 30 + 25 * (ids + 1));
            rect.rect.Size = new Size(200, 20);
            rect.sItemName = nextItem.p_ArmorName;
            rect.bIsSelected = false;
            rect.sDescription = nextItem.p_ArmorDescription;
            InventoryRects.Add(rect);
        }

        // update buttons
        if (character.p_Identifier == 0)
        {
            // Identifier 0 gets no left move and identifier 3 no right move; the arrow handlers
            // search the party for the identifier one lower or one higher.
            buttonLeftChar.ButtonState = GenericButton.STATE.IsDisabled;
        }
        else
        {
            buttonLeftChar.ButtonState = GenericButton.STATE.IsUnpressed;
        }
        if (character.p_Identifier == 3)
        {
            buttonRightChar.ButtonState = GenericButton.STATE.IsDisabled;
        }
        else
        {
            buttonRightChar.ButtonState = GenericButton.STATE.IsUnpressed;
        }

        // update give to buttons
        GiveToNames.Clear();
        // Lists every other party member in party order; the give-to box rows index this list
        // directly.
        foreach (Character nextCharacter in PartyOfCharacters.g_CharacterParty.PartyMembers)
        {
            if (character.p_Identifier != nextCharacter.p_Identifier)
            {
                // 11 matches the backpack slot count drawn by Draw; the suffix becomes part of the
                // stored name string.
                if (nextCharacter.ReturnNumOfItemsInBackpack() >= 11)
                {
                    GiveToNames.Add(nextCharacter.p_Name + " (Inventory Full!)");
                }
                else
                {
                    GiveToNames.Add(nextCharacter.p_Name);
                }
            }
        }
    }

    /// <summary>
    /// Handles a left click in a fixed order: buttons, then the give-to box, then backpack rows,
    /// then each equipped slot, and last the movement blink check. A pending m_bDoubleClick turns a
    /// row click into equip or consume and a slot click into unequip, and each branch resets the
    /// flag once it uses it.
    /// </summary>
    public override void HandleOnLeftMouseUp(Point mouseLoc)
    {
        // Snapshot compared at the end: if anything in this click lowered the character's movement
        // count, the movement text blinks.
        int startMovements = character.p_NumOfMovements;
        bDrawInventoryFullMSG = false;

        bErrorString = "";

        // Saved for HandleOnDoubleClick, which hit-tests this point rather than its own arguments.
        m_MouseLocationOnDoubleClick.X = mouseLoc.X;
        m_MouseLocationOnDoubleClick.Y = mouseLoc.Y;

        bool buttonClicked = false;
        // buttons
        foreach (GenericButton nextButton in Buttons)
        {
            // Disabled arrows ignore clicks, which keeps switching within identifiers 0 to 3.
            if (nextButton.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y) && nextButton.ButtonState != GenericButton.STATE.IsDisabled)
            {
                nextButton.ButtonState = GenericButton.STATE.IsPressed;
                TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");
                buttonClicked = true;

                switch (nextButton.m_ButtonType)
                {
                    case GenericButton.OK:
                        // Returns at once so nothing else reacts to the closing click.
                        CloseWindow();
                        return;
                    case GenericButton.ARROW_RIGHT:
                        // Switches to the member whose identifier is one higher; clearing the
                        // details makes the pane fall back to the instructions for the new
                        // character.
                        foreach (Character nextCharacter in PartyOfCharacters.g_CharacterParty.PartyMembers)
                        {
                            if (character.p_Identifier + 1 == nextCharacter.p_Identifier)
                            {
                                character = nextCharacter;
                                DescriptionLines.Clear();
                                m_ActiveItem.m_IsItem = false;
                                break;
                            }
                        }
                        break;
                    case GenericButton.ARROW_LEFT:
                        foreach (Character nextCharacter in PartyOfCharacters.g_CharacterParty.PartyMembers)
                        {
                            if (character.p_Identifier - 1 == nextCharacter.p_Identifier)
                            {
                                character = nextCharacter;
                                DescriptionLines.Clear();
                                m_ActiveItem.m_IsItem = false;
                                break;
                            }
                        }
                        break;
                }
            }
        }

        // if give box is shown and clicked inside of it, transfer the item
        if (bDrawGiveToBox)
        {
            // Only presses that began inside the box reach here with it still open, because
            // HandleOnLeftMouseDown hides it for presses outside.
            if (rGiveToBoxRect.Contains(mouseLoc.X, mouseLoc.Y))
            {
                // check which name in box, get the character name
                String name = "";
                // The rows sit 20, 40 and 60 pixels below the box top; a click on the header row
                // matches none of them and leaves name empty.
                if (rGiveChar1Rect.Contains(mouseLoc.X, mouseLoc.Y))
                {
                    name = GiveToNames[0].ToString();
                }
                else if (rGiveChar2Rect.Contains(mouseLoc.X, mouseLoc.Y))
                {
                    name = GiveToNames[1].ToString();
                }
                else if (rGiveChar3Rect.Contains(mouseLoc.X, mouseLoc.Y))
                {
                    name = GiveToNames[2].ToString();
                }

                // find that character
                foreach (Character nextCharacter in PartyOfCharacters.g_CharacterParty.PartyMembers)
                {
                    if (nextCharacter.p_Name == name)
                    {                  
                        // get inventory item clicked
                        String sItemName = "";
                        // The item to give is the row selected by the right click that opened the
                        // box; this runs before any RefreshInventory, which would clear that flag.
                        for (int i = 0; i < InventoryRects.Count; i++)
                        {
                            if (InventoryRects[i].bIsSelected)
                            {
                                sItemName = InventoryRects[i].sItemName;
                                break;
                            }
                        }

                        // transfer item
                        nextCharacter.m_CurrentInventory.AddItemToInventory(sItemName);
                        // The recipient receives the item by name before this character drops it,
                        // then the rebuild updates rows and give-to names for both inventories.
                        character.m_CurrentInventory.DropItemFromInventory(sItemName);
                        bDrawGiveToBox = false;
                        RefreshInventory();

                        break;
                    }
                }
                // Any click inside the box stops here, so it never also selects a backpack row
                // lying under the box.
                return;
            }
        }

        // Rebuilds first, which clears every selection and picks up a character switched above;
        // the loop below then selects only the row under the cursor.
        RefreshInventory();
        bool bIsSelected = false;
        int selectedID = -1;
        for (int i = 0; i < InventoryRects.Count; i++)
        {
            if (InventoryRects[i].rect.Contains(mouseLoc.X, mouseLoc.Y))
            {
                InventoryRects[i].bIsSelected = true;
                m_ActiveItem.m_IsItem = true;
                this.m_ActiveItem.m_Name = InventoryRects[i].sItemName;
                bIsSelected = true;
                selectedID = i;

                // Anything that is not a weapon is handled as armor. Main body armor uses a 65x100
                // sprite and other armor a 65x65 one.
                bool isWeapon = Weapon.IsWeapon(InventoryRects[i].sItemName);
                Weapon aWeapon = new Weapon();
                Armor armor = new Armor();
                if (isWeapon)
                {
                    aWeapon = Weapon.ReturnWeaponFromString(InventoryRects[i].sItemName);
                    m_ActiveItem.m_SrcRect = new Rectangle(new Point(aWeapon.p_WeaponImagePosX, aWeapon.p_WeaponImagePosY), new Size(65, 65));
                    m_ActiveItem.m_Size = new Size(65, 65);
                    m_ActiveItem.m_Description = aWeapon.p_WeaponDescription;
                    m_ActiveItem.m_Stats = aWeapon.ReturnStats();
                }
                else
                {
                    // armor
                    armor = Armor.ReturnArmorFromString(InventoryRects[i].sItemName);
                    if (armor.p_IsMainArmor)
                    {
                        m_ActiveItem.m_SrcRect = new Rectangle(new Point(armor.p_ArmorImagePosX, armor.p_ArmorImagePosY), new Size(65, 100));
                        m_ActiveItem.m_Size = new Size(65, 100);
                        m_ActiveItem.m_Description = armor.p_ArmorDescription;
                        m_ActiveItem.m_Stats = armor.ReturnStats();
                    }
                    else
                    {
                        m_ActiveItem.m_SrcRect = new Rectangle(new Point(armor.p_ArmorImagePosX, armor.p_ArmorImagePosY), new Size(65, 65));
                        m_ActiveItem.m_Size = new Size(65, 65);
                        m_ActiveItem.m_Description = armor.p_ArmorDescription;
                        m_ActiveItem.m_Stats = armor.ReturnStats();
                    }

                    // not a shield
                    if (!armor.p_IsShield)
                    {
                        // Appended to the stats of every armor piece that is not a shield, main
                        // armor and helms alike.
                        m_ActiveItem.m_Stats += "\n(Body armor and helms will not change animation.)";
                    }

                    // nothing armor
                    if (m_ActiveItem.m_Name.Equals("No Armor"))
                    {
                        // The "No Armor" placeholder shows no details.
                        m_ActiveItem.m_IsItem = false;
                    }
                }

                // if double clicking, attempt to equip
                if (m_bDoubleClick)
                {
                    // Reset here so one double click triggers a single equip or use.
                    m_bDoubleClick = false;

                    // is weapon
                    if (isWeapon)
                    {
                        // consumable - eat it to restore magic points
                        if (aWeapon.p_IsConsumable)
                        {
                            // Restores a weighted random amount bounded by 1 and the item's damage
                            // value, then removes that item from the inventory by name.
                            int amount = WeightedRandomNumber.RandomNumWeighted(1, aWeapon.p_WeaponDamage);
                            character.p_CurrentMagicPoints += amount;
                            character.m_CurrentInventory.DropItemFromInventory(aWeapon.p_WeaponName);
                            TerraAegrus.soundController.PlayRandomFileFromDirectory("RandomReceiveFood", true);
                        }
                        else
                        {
                            // An empty string means the equip succeeded; any other text is drawn
                            // in red until the next left click clears it.
                            bErrorString = character.EquipActiveWeaponFromInventory(aWeapon);
                            if (bErrorString == "")
                            {
                                TerraAegrus.soundController.PlaySound("SoundData\\Equip\\" + aWeapon.p_EquipFx);
                            }
                            else
                            {
                                TerraAegrus.soundController.PlaySound("SoundData\\Error.wav");
                            }
                        }
                    }
                    else
                    {
                        // armor
                        bErrorString = character.EquipActiveArmorFromInventory(armor);
                        // The armor path plays the equip sound whatever error text comes back.
                        TerraAegrus.soundController.PlaySound("SoundData\\Equip\\" + armor.p_EquipFx);
                    }
                    // Rebuild so the rows show the inventory after the change.
                    RefreshInventory();
                }
                break;
            }
        }

        // Only the clicked row keeps its highlight. A click on no row resets the pane to the
        // instructions, which the slot checks below can still override.
        if (bIsSelected)
        {
            for (int i = 0; i < InventoryRects.Count; i++)
            {
                if (i != selectedID)
                {
                    InventoryRects[i].bIsSelected = false;
                }
            }
        }
        else
        {
            m_ActiveItem.m_Description = this.sDESCRIPTION;
            m_ActiveItem.m_IsItem = false;
        }

        // armor was clicked
        if (rectActiveArmor.Contains(mouseLoc.X, mouseLoc.Y))
        {
            // Clicking an equipped slot shows that item even when no row was hit; body armor uses
            // the 65x100 sprite.
            m_ActiveItem.m_SrcRect = new Rectangle(new Point(character.m_ActiveArmor.p_ArmorImagePosX, character.m_ActiveArmor.p_ArmorImagePosY), new Size(65, 100));
            m_ActiveItem.m_IsItem = true;
            m_ActiveItem.m_Size = new Size(65, 100);
            m_ActiveItem.m_Name = character.m_ActiveArmor.p_ArmorName;
            m_ActiveItem.m_Description = character.m_ActiveArmor.p_ArmorDescription;
            m_ActiveItem.m_Stats = character.m_ActiveArmor.ReturnStats();
            m_ActiveItem.m_Stats += "\n(Body armor and helms will not change animation.)";

            if (m_bDoubleClick)
            {
                m_bDoubleClick = false;

                // Unequipping needs a free backpack slot: with exactly 11 items the full message
                // shows instead, unless the slot holds the "No Armor" placeholder.
                if (character.ReturnNumOfItemsInBackpack() == 11 &&
                    !character.m_ActiveArmor.p_ArmorName.Equals("No Armor"))
                {
                    // busted
                    bDrawInventoryFullMSG = true;
                }
                else
                {
                    // good to go
                    character.UnEquipActiveArmor();
                }
                RefreshInventory();
            }
        }

        // helm was clicked
        if (rectActiveHelm.Contains(mouseLoc.X, mouseLoc.Y))
        {
            // Same flow as body armor, with a 65x65 sprite.
            m_ActiveItem.m_SrcRect = new Rectangle(new Point(character.m_ActiveHelmet.p_ArmorImagePosX, character.m_ActiveHelmet.p_ArmorImagePosY), new Size(65, 65));
            m_ActiveItem.m_IsItem = true;
            m_ActiveItem.m_Size = new Size(65, 65);
            m_ActiveItem.m_Name = character.m_ActiveHelmet.p_ArmorName;
            m_ActiveItem.m_Description = character.m_ActiveHelmet.p_ArmorDescription;
            m_ActiveItem.m_Stats = character.m_ActiveHelmet.ReturnStats();
            m_ActiveItem.m_Stats += "\n(Body armor and helms will not change animation.)";

            if (m_bDoubleClick)
            {
                m_bDoubleClick = false;

                if (character.ReturnNumOfItemsInBackpack() == 11 &&
                    !character.m_ActiveHelmet.p_ArmorName.Equals("No Armor"))
                {
                    // busted
                    bDrawInventoryFullMSG = true;
                }
                else
                {
                    // good to go   
                    character.UnEquipActiveHelmet();
                }
                RefreshInventory();
            }   
        }

        // shield was clicked
        if (rectActiveShield.Contains(mouseLoc.X, mouseLoc.Y))
        {
            // Shields do not get the animation note that armor and helms get.
            m_ActiveItem.m_SrcRect = new Rectangle(new Point(character.m_ActiveShield.p_ArmorImagePosX, character.m_ActiveShield.p_ArmorImagePosY), new Size(65, 65));
            m_ActiveItem.m_IsItem = true;
            m_ActiveItem.m_Size = new Size(65, 65);
            m_ActiveItem.m_Description = character.m_ActiveShield.p_ArmorDescription;
            m_ActiveItem.m_Stats = character.m_ActiveShield.ReturnStats();
            m_ActiveItem.m_Name = character.m_ActiveShield.p_ArmorName;

            if (m_bDoubleClick)
            {
                m_bDoubleClick = false;

                if (character.ReturnNumOfItemsInBackpack() == 11
                    && !character.m_ActiveShield.p_ArmorName.Equals("No Armor"))
                {
                    // busted
                    bDrawInventoryFullMSG = true;
                }
                else
                {
                    // good to go   
                    character.UnEquipActiveShield();
                }
                RefreshInventory();
            }
        }

        // weapon was clicked
        if (rectActiveWeapon.Contains(mouseLoc.X, mouseLoc.Y))
        {
            // Same flow for the weapon slot.
            m_ActiveItem.m_SrcRect = new Rectangle(new Point(character.m_ActiveWeapon.p_WeaponImagePosX, character.m_ActiveWeapon.p_WeaponImagePosY), new Size(65, 65));
            m_ActiveItem.m_IsItem = true;
            m_ActiveItem.m_Size = new Size(65, 65);
            m_ActiveItem.m_Name = character.m_ActiveWeapon.p_WeaponName;
            m_ActiveItem.m_Description = character.m_ActiveWeapon.p_WeaponDescription;
            m_ActiveItem.m_Stats = character.m_ActiveWeapon.ReturnStats();

            if (m_bDoubleClick)
            {
                m_bDoubleClick = false;
                // For weapons the placeholder that skips the full check is "Hands".
                if (character.ReturnNumOfItemsInBackpack() == 11
                    && !character.m_ActiveWeapon.p_WeaponName.Equals("Hands"))
                {
                    // busted
                    bDrawInventoryFullMSG = true;
                }
                else
                {
                    // good to go   
                    character.UnEquipActiveWeapon();
                }
                RefreshInventory();
            }
        }

        // A null name means nothing has been picked since the window opened; either case hides the
        // image, name and stats.
        if (m_ActiveItem.m_Name == null || m_ActiveItem.m_Name.Equals("No Armor"))
        {
            m_ActiveItem.m_IsItem = false;
        }

        // no movements (blink if clicking)
        if (startMovements > character.p_NumOfMovements && !buttonClicked)
        {
            // blink tries//movement text
            m_bToggleMovementBlink = true;
            // The drop is measured against the count saved on entry, and button clicks are
            // excluded, so switching character never starts a blink. Both timers restart so the
            // blink runs its full length.
            m_ElapsedTimeIntervalBlink = 0.0f;
            m_ElapsedTimeToggleBlink = 0.0f;
        }
    }

    /// <summary>
    /// Selects the row under the cursor, shows its details and opens the give-to box at the cursor;
    /// a right click on no row closes the box.
    /// </summary>
    public override void HandleOnRightMouseUp(System.Drawing.Point mouseLoc)
    {
        base.HandleOnRightMouseUp(mouseLoc);

        int selectedID = -1;
        bool bIsSelected = false;
        bool bIsInventory = false;

        // inventory items
        for (int i = 0; i < InventoryRects.Count; i++)
        {
            if (InventoryRects[i].rect.Contains(mouseLoc.X, mouseLoc.Y))
            {
                InventoryRects[i].bIsSelected = true;
                bIsInventory = true;
                selectedID = i;
                m_ActiveItem.m_IsItem = true;
                this.m_ActiveItem.m_Name = InventoryRects[i].sItemName;
                
                // weapon
                if (Weapon.IsWeapon(InventoryRects[i].sItemName))
                {
                    // Same detail setup as the left-click path, without the placeholder or
                    // animation notes; an item that is neither weapon nor armor only updates the
                    // name and keeps the earlier sprite and text.
                    Weapon aWeapon = Weapon.ReturnWeaponFromString(InventoryRects[i].sItemName);
                    m_ActiveItem.m_SrcRect = new Rectangle(new Point(aWeapon.p_WeaponImagePosX, aWeapon.p_WeaponImagePosY), new Size(65, 65));
                    m_ActiveItem.m_Size = new Size(65, 65);
                    m_ActiveItem.m_Description = aWeapon.p_WeaponDescription;
                    m_ActiveItem.m_Stats = aWeapon.ReturnStats();
                }
                else if (Armor.IsArmor(InventoryRects[i].sItemName))
                {
                    // armor
                    Armor armor = Armor.ReturnArmorFromString(InventoryRects[i].sItemName);
                    if (armor.p_IsMainArmor)
                    {
                        m_ActiveItem.m_SrcRect = new Rectangle(new Point(armor.p_ArmorImagePosX, armor.p_ArmorImagePosY), new Size(65, 100));
                        m_ActiveItem.m_Size = new Size(65, 100);
                        m_ActiveItem.m_Description = armor.p_ArmorDescription;
                        m_ActiveItem.m_Stats = armor.ReturnStats();
                    }
                    else
                    {
                        m_ActiveItem.m_SrcRect = new Rectangle(new Point(armor.p_ArmorImagePosX, armor.p_ArmorImagePosY), new Size(65, 65));
                        m_ActiveItem.m_Size = new Size(65, 65);
                        m_ActiveItem.m_Description = armor.p_ArmorDescription;
                        m_ActiveItem.m_Stats = armor.ReturnStats();
                    }
                }

                // redraw give to box at mouse location 
                rGiveToBoxRect.Location = new Point(mouseLoc.X, mouseLoc.Y);

                // Rows sit below the 20-pixel header, matching the separator lines Draw puts at
                // 20, 40 and 60.
                rGiveChar1Rect.Location = new Point(mouseLoc.X, mouseLoc.Y + 20);
                rGiveChar2Rect.Location = new Point(mouseLoc.X, mouseLoc.Y + 40);
                rGiveChar3Rect.Location = new Point(mouseLoc.X, mouseLoc.Y + 60);

                bDrawGiveToBox = true;

                // on breakout
                bIsSelected = true;
                break;
            }
        }

        // if nothing was clicked/selected, turn off the give to box
        if (!bIsSelected)
        {
            // Also closes a box opened earlier when this right click misses every row.
            bDrawGiveToBox = false;
        }

        if (bIsInventory)
        {
            for (int i = 0; i < InventoryRects.Count; i++)
            {
                if (i != selectedID)
                {
                    InventoryRects[i].bIsSelected = false;
                }
            }
        }
    }

    /// <summary>
    /// Hides the give-to box on any press outside it, so the following mouse up does not act on it.
    /// </summary>
    public override void HandleOnLeftMouseDown(System.Drawing.Point mouseLoc)
    {
        base.HandleOnLeftMouseDown(mouseLoc);

        // if give box is shown, but not clicked inside of it, close the box 
        if (bDrawGiveToBox)
        {
            if (!rGiveToBoxRect.Contains(mouseLoc.X, mouseLoc.Y))
            {
                bDrawGiveToBox = false;
            }
        }
    }

    public override void HandleOnKeyPress(int asciiValue)
    {
        base.HandleOnKeyPress(asciiValue);
        // 13 is carriage return, so Enter closes the window like the OK button.
        if (asciiValue == 13)
        {
            CloseWindow();
        }
    }

    /// <summary>
    /// Only sets m_bDoubleClick when the point saved by the last left mouse up is over a backpack
    /// row or an equipped slot; the x and y passed in are not read. HandleOnLeftMouseUp reads and
    /// resets the flag.
    /// </summary>
    public override void HandleOnDoubleClick(int x, int y)
    {
        m_bDoubleClick = false;

        // inventory items
        for (int i = 0; i < InventoryRects.Count; i++)
        {
            if (InventoryRects[i].rect.Contains(m_MouseLocationOnDoubleClick))
            {
                m_bDoubleClick = true;
                break;
            }
        }

        // armor was clicked
        if (rectActiveArmor.Contains(m_MouseLocationOnDoubleClick))
        {
            m_bDoubleClick = true;
        }

        // helm was clicked
        if (rectActiveHelm.Contains(m_MouseLocationOnDoubleClick))
        {
            m_bDoubleClick = true;
        }

        // shield was clicked
        if (rectActiveShield.Contains(m_MouseLocationOnDoubleClick))
        {
            m_bDoubleClick = true;
        }

        // weapon was clicked
        if (rectActiveWeapon.Contains(m_MouseLocationOnDoubleClick))
        {
            m_bDoubleClick = true;
        }
    }

    public override void OnInit()
    {
    }

    /// <summary>
    /// Paints the whole window each frame from the shared state: background, buttons, stats, rows,
    /// details, equipped items, silhouette, encumbrance, movement text with its blink timer, the
    /// give-to box and the error line, in that order.
    /// </summary>
    public override void Draw()
    {
        // BG
        OnPaintHelper.DrawFillScreen(System.Drawing.Color.LightGray);

        // draw buttons
        foreach (GenericButton button in Buttons)
        {
            if (button.IsVisible)
            {
                button.Draw();
            }
        }

        // The switch label is hidden in combat, matching the arrows left out of Buttons.
        if (returnToState != TerraAegrus.STATE.COMBAT)
        {
            TerraAegrus.m_FontEngine.DrawText("Switch Character", new System.Drawing.Point(620, 485), Color.Blue);
        }

        // character stats
        OnPaintHelper.DrawCharacterDetailStats(new Point(pPortrait.X, 115), character);

        TerraAegrus.m_FontEngine.DrawText("Inventory:", new System.Drawing.Point(35, 20), System.Drawing.Color.Black);
        foreach (InventoryRect nextRect in InventoryRects)
        {
            // A selected row gets a fill behind its text.
            if (nextRect.bIsSelected)
            {
                OnPaintHelper.DrawFilledRectangle(nextRect.rect.Location, nextRect.rect.Size, System.Drawing.Color.Azure);
            }
            TerraAegrus.m_FontEngine.DrawText(nextRect.sItemName, new System.Drawing.Point(nextRect.rect.X + 2, nextRect.rect.Y), System.Drawing.Color.Black);
        }

        // backpack slots
        for (int i = 0; i < 11; i++)
        {
            // Outlines all 11 slots at the positions RefreshInventory assigns, so empty slots
            // still show.
            Rectangle rect = new Rectangle(new Point(35, 30 + 25 * (i + 1)), new Size(200, 20));
            OnPaintHelper.DrawRectangle(rect, System.Drawing.Color.Black);
        }
        
        // desc
        TerraAegrus.m_FontEngine.DrawText("Details:", new System.Drawing.Point(34, 350), System.Drawing.Color.Black);
        if (m_ActiveItem.m_IsItem)
        {
            // image
            MyTexture.ALL_TEXTURES_HASH["WeaponsArmor"].DrawMyTexture(m_ActiveItem.m_SrcRect, new Point(35 + 1, 350 + 28));

            // name
            TerraAegrus.m_FontEngine.DrawText("Name: " + m_ActiveItem.m_Name, new System.Drawing.Point(105, 375), System.Drawing.Color.Black);

            // stats
            TerraAegrus.m_FontEngine.DrawText("Stats: ", new System.Drawing.Point(105, 395), System.Drawing.Color.Black);
            TerraAegrus.m_FontEngine.DrawTextInBox(m_ActiveItem.m_Stats, 60, new System.Drawing.Point(150, 395), System.Drawing.Color.Black, System.Drawing.Color.Blue);
            // The description goes below the image: 98 pixels down for a 65-high sprite, 130 for
            // the 100-high body armor.
            if (m_ActiveItem.m_Size.Height == 65)
            {
                TerraAegrus.m_FontEngine.DrawTextInBox(m_ActiveItem.m_Description, DESCRIPTION_LENGH, new System.Drawing.Point(35 + 1, 350 + 98), System.Drawing.Color.Black, System.Drawing.Color.Blue);
            }
            else
            {
                TerraAegrus.m_FontEngine.DrawTextInBox(m_ActiveItem.m_Description, DESCRIPTION_LENGH, new System.Drawing.Point(35 + 1, 350 + 130), System.Drawing.Color.Black, System.Drawing.Color.Blue);
            }
        }
        else
        {
            // With no active item, only the instructions are shown.
            TerraAegrus.m_FontEngine.DrawTextInBox(this.sDESCRIPTION, DESCRIPTION_LENGH, new System.Drawing.Point(35 + 1, 350 + 25), System.Drawing.Color.Black, System.Drawing.Color.Blue);
        }

        OnPaintHelper.DrawRectangle(DESCRIPTION_RECT_INVENTRORY, System.Drawing.Color.Black);

        // portrait
        OnPaintHelper.DrawPortraitWithBorder(pPortrait, new Point(character.p_CharacterPortraitLocationX, character.p_CharacterPortraitLocationY));

        // active weapon
        MyTexture.ALL_TEXTURES_HASH["WeaponsArmor"].DrawMyTexture(new Rectangle(new Point(character.m_ActiveWeapon.p_WeaponImagePosX, character.m_ActiveWeapon.p_WeaponImagePosY), new Size(65, 65)), pWeapon);

        // active armor
        MyTexture.ALL_TEXTURES_HASH["WeaponsArmor"].DrawMyTexture(new Rectangle(new Point(character.m_ActiveArmor.p_ArmorImagePosX, character.m_ActiveArmor.p_ArmorImagePosY), new Size(65, 100)), pArmor);

        // active shield
        MyTexture.ALL_TEXTURES_HASH["WeaponsArmor"].DrawMyTexture(new Rectangle(new Point(character.m_ActiveShield.p_ArmorImagePosX, character.m_ActiveShield.p_ArmorImagePosY), new Size(65, 65)), pShield);

        // active helm
        MyTexture.ALL_TEXTURES_HASH["WeaponsArmor"].DrawMyTexture(new Rectangle(new Point(character.m_ActiveHelmet.p_ArmorImagePosX, character.m_ActiveHelmet.p_ArmorImagePosY), new Size(65, 65)), pHelm);

        // silhouette
        if (character.p_IsMale)
        {
            // The two silhouettes differ only in source x, 528 here and 673 otherwise, both
            // 144x300.
            MyTexture.ALL_TEXTURES_HASH["WeaponsArmor"].DrawMyTexture(new Rectangle(new Point(528, 0), new Size(144, 300)), pSillouette);
        }
        else
        {
            MyTexture.ALL_TEXTURES_HASH["WeaponsArmor"].DrawMyTexture(new Rectangle(new Point(673, 0), new Size(144, 300)), pSillouette);
        }

        // encumberance box - weapon box x
        TerraAegrus.m_FontEngine.DrawText("Encumbrance: ~" + character.p_Encumberance + "/" + character.GetNextEncumbrancePenalty() + "~", new Point(pWeapon.X, 350), Color.Black, Color.Blue);

        // movement
        if (m_bToggleMovementBlink)
        {
            // Both timers only advance while the blink is running.
            m_ElapsedTimeToggleBlink += TerraAegrus.elapsedTime;
            m_ElapsedTimeIntervalBlink += TerraAegrus.elapsedTime;
            // finished
            if (m_ElapsedTimeToggleBlink > 1.5)
            {
                // Stops once total blink time exceeds 1.5.
                m_bToggleMovementBlink = false;
            }
            // proc blink color change
            else
            {
                // Each time the interval passes 0.15 the color flips, giving about ten flips over
                // a full blink.
                if (m_ElapsedTimeIntervalBlink > 0.15)
                {
                    m_ElapsedTimeIntervalBlink = 0.0f;
                    if (m_bToggleBlinkColor)
                    {
                        m_bToggleBlinkColor = false;
                    }
                    else
                    {
                        m_bToggleBlinkColor = true;
                    }
                }

                if (m_bToggleBlinkColor)
                {
                    TerraAegrus.m_FontEngine.DrawText("Movement: ~" + character.p_NumOfMovements + "~", new Point(485, 350), Color.Black, Color.Red);
                }
                else
                {
                    TerraAegrus.m_FontEngine.DrawText("Movement: ~" + character.p_NumOfMovements + "~", new Point(485, 350), Color.Black, Color.Blue);
                }
            }
        }
        else
        {
            TerraAegrus.m_FontEngine.DrawText("Movement: ~" + character.p_NumOfMovements + "~", new Point(485, 350), Color.Black, Color.Blue);
        }

        // give to box
        if (bDrawGiveToBox)
        {
            // The box is 180x80: a header and three 20-pixel rows, with separators at 20, 40 and
            // 60 below its top, matching the hit rects set by the right click handler.
            OnPaintHelper.DrawFilledRectangle(rGiveToBoxRect.Location, rGiveToBoxRect.Size, Color.DarkKhaki);
            OnPaintHelper.DrawRectangle(rGiveToBoxRect, Color.Black);

            int iYLocOffset = 20;
            OnPaintHelper.DrawLine(new Point(rGiveToBoxRect.X, rGiveToBoxRect.Y + iYLocOffset), new Point(rGiveToBoxRect.X + rGiveToBoxRect.Size.Width, rGiveToBoxRect.Y + iYLocOffset), Color.Black);
            OnPaintHelper.DrawLine(new Point(rGiveToBoxRect.X, rGiveToBoxRect.Y + iYLocOffset * 2), new Point(rGiveToBoxRect.X + rGiveToBoxRect.Size.Width, rGiveToBoxRect.Y + iYLocOffset * 2), Color.Black);
            OnPaintHelper.DrawLine(new Point(rGiveToBoxRect.X, rGiveToBoxRect.Y + iYLocOffset * 3), new Point(rGiveToBoxRect.X + rGiveToBoxRect.Size.Width, rGiveToBoxRect.Y + iYLocOffset * 3), Color.Black);

            int xloc = rGiveToBoxRect.X + 3;
            int yloc = rGiveToBoxRect.Y + 1;
            int spacing = 20;
            TerraAegrus.m_FontEngine.DrawText("Give Item to:", new Point(xloc, yloc), Color.Black);
            // The three names are drawn in the rows that the left click maps to GiveToNames 0, 1
            // and 2.
            TerraAegrus.m_FontEngine.DrawText(GiveToNames[0].ToString(), new Point(xloc, yloc + spacing), Color.Black);
            TerraAegrus.m_FontEngine.DrawText(GiveToNames[1].ToString(), new Point(xloc, yloc + spacing * 2), Color.Black);
            TerraAegrus.m_FontEngine.DrawText(GiveToNames[2].ToString(), new Point(xloc, yloc + spacing * 3), Color.Black);
        }

        // error
        int xerrorloc = 34;
        // The full-inventory message takes precedence over any equip error on the same line.
        int yerrorloc = 350 + 205;
        if (bDrawInventoryFullMSG)
        {
            TerraAegrus.m_FontEngine.DrawText("Inventory is full!", new Point(xerrorloc, yerrorloc), Color.Red);
        }
        else if (!String.IsNullOrEmpty(bErrorString))
        {
            TerraAegrus.m_FontEngine.DrawText(bErrorString, new Point(xerrorloc, yerrorloc), Color.Red);
        }
    }

    /// <summary>
    /// Returns to the state given at construction; when that is combat it first clears the world
    /// map menu and dim flags. It then removes this window from TerraAegrus, sets the world map
    /// draw flag and Combat's return-from-inventory flag, and rebuilds the game's buttons.
    /// </summary>
    public override void CloseWindow()
    {
        if (returnToState == TerraAegrus.STATE.COMBAT)
        {
            TerraAegrus.bShowWorldMap_MainMenu = false;
            TerraAegrus.bDim = false;
        }

        TerraAegrus.genericWindow = null;
        Globals.g_bDrawWorldMap = true;
        TerraAegrus.CURRENT_STATE = returnToState;
        Combat.m_bReturnFromInventory = true;
        Game.ta.ManageButtons();
    }
}
