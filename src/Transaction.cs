/*
 * Runs the full-screen merchant window. In it the current party member buys from an NPC's stock
 * with party gold, sells carried or equipped items for half their catalog value, or hands an item
 * to another party member. RefreshInventory rebuilds the clickable row lists from the character
 * and merchant whenever state changes. The mouse handlers set and read the rows' selection flags
 * to decide what Buy, Sell and the give-to box act on, and Draw only reads the resulting fields.
 * Closing hands control back to the game state passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

public class Transaction : GenericWindow {
	
	/// <summary>
	/// Subtracted from the portrait's X to place the arrow buttons, the "Change Buyer" label and
	/// the stats block under the portrait.
	/// </summary>
	private const int	xOffsetForCentering	= 45;
	/// <summary>
	/// X of the merchant list rows. RefreshInventory also uses it as the base Y of the player rows,
	/// and Draw uses it as the Y of the merchant portrait and welcome text.
	/// </summary>
	private const int	xLocOfMerchantItemBoxes = 30;
	
	/// <summary>
	/// Party member whose items are listed. The arrow buttons replace it with the member whose
	/// p_Identifier is one higher or one lower.
	/// </summary>
	private Character	character;
	private NPC			merchant;
	
	/// <summary>
	/// Popup opened by a right click on a player row. It is 80 pixels tall: a 20-pixel header, then
	/// three 20-pixel name bands whose hit areas are the three rectangles below.
	/// HandleOnRightMouseUp moves all four to the click point.
	/// </summary>
	private Rectangle	rGiveToBoxRect = new Rectangle(new Point(0, 0), new Size(180, 80));
	private Rectangle	rGiveChar1Rect = new Rectangle(new Point(0, 0), new Size(180, 20));
	private Rectangle	rGiveChar2Rect = new Rectangle(new Point(0, 0), new Size(180, 20));
	private Rectangle	rGiveChar3Rect = new Rectangle(new Point(0,0), new Size(180, 20));
	private bool		bDrawGiveToBox = false;
	/// <summary>
	/// Both warnings are cleared on every left mouse down and every button press, so each message
	/// lasts only until the next click.
	/// </summary>
	private bool		bDrawInventoryFullMSGTransaction = false;
	private bool		bDrawNoMoneyWarning = false;

	/// <summary>
	/// Rows for the character's items, rebuilt by RefreshInventory. The row with bIsSelected set is
	/// what Sell and the give-to box act on.
	/// </summary>
	List<InventoryRect>	InventoryRects = new List<InventoryRect>();
	List<string>		DescriptionLines = new List<string>();
	/// <summary>
	/// Names of the other party members in party order, some with a full-inventory suffix.
	/// HandleOnLeftMouseUp and Draw index entries 0 to 2.
	/// </summary>
	List<string>		GiveToNames = new List<string>();
	/// <summary>
	/// Rows for the merchant's stock. The selected row is what Buy purchases, at the price stored
	/// as text in its sPrice.
	/// </summary>
	List<InventoryRect>	MerchantItemsRects = new List<InventoryRect>();
	
	string 	sTransactionDescription = "";
	Point	pPortrait = new Point(660, 36);
	/// <summary>
	/// Half the catalog value of the last clicked weapon or armor, set by SetSellValue. It is
	/// zeroed when a merchant row is clicked, shown under the Sell button, and credited to the
	/// party by Sell.
	/// </summary>
	int		m_sellValue = 0;

	GenericButton	buttonLeftChar;
	GenericButton	buttonRightChar;
	GenericButton	buttonBuy;
	GenericButton	buttonSell;
	
	/// <summary>
	/// State restored by CloseWindow; defaults to the world map.
	/// </summary>
	TerraAegrus.STATE returnToState = TerraAegrus.STATE.WORLDMAP;
	
	public Transaction(Character aCharacter, NPC aMerchant, TerraAegrus.STATE returnTo){
		returnToState = returnTo;
		
		character	= aCharacter;
		merchant	= aMerchant;
		
		Name			= "Transaction";
		ScreenLocation	= new Point(0, 0);
		size			= new Size(800, 600);
		Visible			= true;
		surfaceBitmap	= null;
		
		// The finish button is kept only as a local; the click handler finds it again through
		// Buttons and its m_ButtonType.
		GenericButton done	= new GenericButton(GenericButton.FINISH);
		done.LocationOnScreen.Location			= new Point(600, 550);
		
		buttonLeftChar	= new GenericButton(GenericButton.ARROW_LEFT);	// left
		buttonLeftChar.LocationOnScreen.Location	= new Point(pPortrait.X - xOffsetForCentering, pPortrait.Y + 69);
			
		buttonRightChar	= new GenericButton(GenericButton.ARROW_RIGHT);	// right
		buttonRightChar.LocationOnScreen.Location	= new Point(pPortrait.X + 135 - xOffsetForCentering, pPortrait.Y + 69);


		// Buy and Sell share one spot on screen. Only one of them is ever enabled at a time, and
		// the click loop skips disabled buttons, so a click there reaches just the active one.
		buttonBuy	= new GenericButton(GenericButton.BUY);
		buttonBuy.LocationOnScreen.Location = new Point(580, 441);
		buttonBuy.m_Name = "BuyButton";
		
		buttonSell	= new GenericButton(GenericButton.SELL);
		buttonSell.LocationOnScreen.Location = new Point(580, 441);
		buttonSell.m_Name = "SellButton";

		Buttons.Add(done);
		Buttons.Add(buttonLeftChar);
		Buttons.Add(buttonRightChar);
		Buttons.Add(buttonBuy);
		Buttons.Add(buttonSell);
		
		// Both buttons stay hidden until a row is clicked. RefreshInventory then builds the lists,
		// sets the arrow button states and fills GiveToNames.
		TurnOffBuySell();
		RefreshInventory();
		
		Log.WriteToLog("==========================Merchant!===========================");
		TerraAegrus.soundController.PlayMusic("SoundData\\MUSIC\\Merchant.ogg", true);
	}
	
	
	
	# region - - - - - - METHODS - - - - -
	
	
	
	/// <summary>
	/// Rebuilds both row lists from scratch, which also drops any selection, then refreshes the
	/// arrow buttons and the give-to names. Player rows run down x = 400 and merchant rows down x =
	/// 30, each 200 by 20 and spaced 25 pixels apart, with ids counting from 0 in each list. So the
	/// third player row (id 2) lands at y = 30 + 25 * 3 = 105, and the first merchant row at y =
	/// 180 + 25 = 205.
	/// </summary>
	public void RefreshInventory() {
		int x	= 400;
						
		InventoryRects.Clear();
		MerchantItemsRects.Clear();
		
		int		itemID	= 0;
		
		InventoryRect rect;
		
		// Equipped items are listed first and flagged bIsActiveItem. A slot holding the "No Armor"
		// placeholder, or "Hands" for the weapon, counts as empty and gets no row, so ids stay
		// contiguous.
		if (!character.m_ActiveArmor.p_ArmorName.Equals("No Armor")){
			rect				= new InventoryRect();
			rect.id				= itemID;
			rect.rect.Location	= new Point(x, xLocOfMerchantItemBoxes + 25 * (itemID + 1));
			rect.rect.Size		= new Size(200, 20);
			rect.sItemName		= character.m_ActiveArmor.p_ArmorName;
			rect.bIsSelected	= false;
			rect.sDescription	= character.m_ActiveArmor.ReturnPrettyDescription();
			rect.bIsActiveItem	= true;
			
			InventoryRects.Add(rect);
			itemID++;
		}

		if (!character.m_ActiveHelmet.p_ArmorName.Equals("No Armor")) {
			rect				= new InventoryRect();
			rect.id				= itemID;
			rect.rect.Location	= new Point(x, xLocOfMerchantItemBoxes + 25 * (itemID + 1));
			rect.rect.Size		= new Size(200, 20);
			rect.sItemName		= character.m_ActiveHelmet.p_ArmorName;
			rect.bIsSelected	= false;
			rect.sDescription	= character.m_ActiveHelmet.ReturnPrettyDescription();
			rect.bIsActiveItem	= true;
			
			InventoryRects.Add(rect);
			itemID++;
		}


		if (!character.m_ActiveShield.p_ArmorName.Equals("No Armor")) {
			rect				= new InventoryRect();
			rect.id				= itemID;
			rect.rect.Location	= new Point(x, xLocOfMerchantItemBoxes + 25 * (itemID + 1));
			rect.rect.Size		= new Size(200, 20);
			rect.sItemName		= character.m_ActiveShield.p_ArmorName;
			rect.bIsSelected	= false;
			rect.sDescription	= character.m_ActiveShield.ReturnPrettyDescription();
			rect.bIsActiveItem	= true;
			
			InventoryRects.Add(rect);
			itemID++;
		}

		if (!character.m_ActiveWeapon.p_WeaponName.Equals("Hands")) {
			rect				= new InventoryRect();
			rect.id				= itemID;
			rect.rect.Location	= new Point(x, xLocOfMerchantItemBoxes + 25 * (itemID + 1));
			rect.rect.Size		= new Size(200, 20);
			rect.sItemName		= character.m_ActiveWeapon.p_WeaponName;
			rect.bIsSelected	= false;
			rect.sDescription	= character.m_ActiveWeapon.ReturnPrettyDescription();
			rect.bIsActiveItem	= true;
			
			InventoryRects.Add(rect);
			itemID++;
		}
		
		// Backpack weapons, then backpack armor, follow on the same id counter, so their rows
		// stack directly under the equipped ones.
		for (int i = 0; i < character.m_CurrentInventory.m_MainWeaponInventory.Count; i++) {
			Weapon item			= character.m_CurrentInventory.m_MainWeaponInventory[i];
			
			rect				= new InventoryRect();
			rect.id				= itemID;
			rect.rect.Location	= new Point(x, xLocOfMerchantItemBoxes + 25 * (itemID + 1));
			rect.rect.Size		= new Size(200, 20);
			rect.sItemName		= item.p_WeaponName;
			rect.bIsSelected	= false;
			rect.sDescription	= item.ReturnPrettyDescription();
			
			InventoryRects.Add(rect);
			itemID++;
		}
		
		for (int i = 0; i < character.m_CurrentInventory.m_MainArmorInventory.Count; i++) {
			Armor item			= character.m_CurrentInventory.m_MainArmorInventory[i];
			
			rect				= new InventoryRect();
			rect.id				= itemID;
			rect.rect.Location	= new Point(x, xLocOfMerchantItemBoxes + 25 * (itemID + 1));
			rect.rect.Size		= new Size(200, 20);
			rect.sItemName		= item.p_ArmorName;
			rect.bIsSelected	= false;
			rect.sDescription	= item.ReturnPrettyDescription();
			
			InventoryRects.Add(rect);
			itemID++;
		}
		
		
		// The merchant list restarts ids at 0 because it is laid out in its own column.
		itemID = 0;
		for (int i = 0; i < merchant.m_MerchantItems.Count; i++) {
			NPC.MerchantItem item	= merchant.m_MerchantItems[i];
			
			rect				= new InventoryRect();
			rect.id				= itemID;
			rect.rect.Location	= new Point(xLocOfMerchantItemBoxes, 180 + 25 * (itemID + 1));
			rect.rect.Size		= new Size(200, 20);
			rect.sItemName		= item.m_ItemName;
			rect.bIsSelected	= false;
			// The default price is the merchant's own value. Known weapons and armor replace it
			// with the catalog value below, so Buy charges them the catalog price.
			rect.sPrice			= item.m_ItemValue.ToString();
			
			if (Weapon.IsWeapon(item.m_ItemName)) {
				Weapon weap			= Weapon.ReturnWeaponFromString(item.m_ItemName);
				rect.sDescription	= weap.ReturnPrettyDescription();
				rect.sPrice			= Weapon.ReturnValue(item.m_ItemName).ToString();
				
			}else if(Armor.IsArmor(item.m_ItemName)){
				Armor weap			= Armor.ReturnArmorFromString(item.m_ItemName);
				rect.sDescription	= weap.ReturnPrettyDescription();
				rect.sPrice			= Armor.ReturnValue(item.m_ItemName).ToString();
			}else{
				rect.sDescription	= "Unknown Merchant Item: " + item.m_ItemName;
				Log.WriteToLog("***Error: Unknown Merchant Item Type: " + item.m_ItemName);
			}
			
			MerchantItemsRects.Add(rect);
			itemID++;
		}
		
		

		// The arrows are disabled at identifiers 0 and 3, the ends of the range they step through.
		if(character.p_Identifier == 0){
			buttonLeftChar.ButtonState = GenericButton.STATE.IsDisabled;
		}else{
			buttonLeftChar.ButtonState = GenericButton.STATE.IsUnpressed;
		}
		
		if(character.p_Identifier == 3){
			buttonRightChar.ButtonState = GenericButton.STATE.IsDisabled;
		}else{
			buttonRightChar.ButtonState = GenericButton.STATE.IsUnpressed;
		}

		GiveToNames.Clear();
		
		// Every member except the current character is listed. A member with 11 or more backpack
		// weapons and armor gets the suffix, so its entry no longer equals its p_Name; the give-to
		// handler then finds no match and transfers nothing.
		foreach(Character partyChar in PartyOfCharacters.g_CharacterParty.PartyMembers){
			if(character.p_Identifier == partyChar.p_Identifier){
				continue;
			}

			if(partyChar.m_CurrentInventory.m_MainWeaponInventory.Count + partyChar.m_CurrentInventory.m_MainArmorInventory.Count < 11){	// 11 cuz it should return 10 (ie not have an inv full msg)
				GiveToNames.Add(partyChar.p_Name);
			}else{
				GiveToNames.Add(partyChar.p_Name + " (Inventory Full!)");
			}
		}
	}	// end RefreshInventory()
	
	
	
    #endregion
	
	#region - - - - - - - - - OVERRIDE METHODS - - - - - - - - -
	/// <summary>
	/// Handles a left click in three stages: an enabled button under the cursor acts first, then an
	/// open give-to box, and otherwise the click selects a row. Buy and Sell read the selection
	/// left by the previous click, because the row stage calls RefreshInventory, which clears every
	/// selection before marking the clicked row.
	/// </summary>
	public override void HandleOnLeftMouseUp(Point mouseLoc){
		// Mouse up routine (ie if there's a button, it gets called here)
        m_MouseLocationOnDoubleClick.X					= mouseLoc.X;
        m_MouseLocationOnDoubleClick.Y					= mouseLoc.Y;
 
		bool isSelected = false;

		// The arrow cases only break out of the switch. After a character change, control
		// therefore falls through to the RefreshInventory call below, which rebuilds the lists for
		// the new character.
		foreach(GenericButton button in Buttons) {
			if (button.LocationOnScreen.Contains(mouseLoc.X, mouseLoc.Y) && button.ButtonState != GenericButton.STATE.IsDisabled) {
				isSelected				= true;
				button.ButtonState		= GenericButton.STATE.IsPressed;
				
				TerraAegrus.soundController.PlaySound("SoundData\\Click.wav");
				
				bDrawInventoryFullMSGTransaction = false;
				bDrawNoMoneyWarning              = false;
				
				switch (button.m_ButtonType) {
					case GenericButton.FINISH: // done (main menu button) - goes back to main menu
						CloseWindow();
						return;
					case GenericButton.ARROW_RIGHT: // Change char (right)
						foreach(Character curChar in PartyOfCharacters.g_CharacterParty.PartyMembers){
							
							if(character.p_Identifier + 1 == curChar.p_Identifier){
								character = curChar;
								DescriptionLines.Clear();
								sTransactionDescription = "";
								break;
							}
						}
						break;
					case GenericButton.ARROW_LEFT: // Change char (left)
						foreach(Character curChar in PartyOfCharacters.g_CharacterParty.PartyMembers){
							
							if(character.p_Identifier - 1 == curChar.p_Identifier){
								character = curChar;
								DescriptionLines.Clear();
								sTransactionDescription = "";
								break;
							}
						}
						break;
					case GenericButton.BUY:	// Buy Button
						
						// A full backpack refuses the purchase, shows the message and rebuilds the
						// lists, which drops the selection.
						if(character.ReturnNumOfItemsInBackpack() >= 11){	// 11 cuz it should return 10 (ie not have an inv full msg)
							bDrawInventoryFullMSGTransaction = true;
							TurnOffBuySell();
							RefreshInventory();
							return;
						}
						
						int selectedIndex = -1;
						
						for(int i = 0; i < MerchantItemsRects.Count; i++){
							if(MerchantItemsRects[i].bIsSelected == true){
								selectedIndex = i;
								break;
							}
						}
						
						if(selectedIndex == -1){
							Log.WriteToLog("***Error: Selected Item to buy, but could not figure out which it was!");
							return;
						}
						
						// sPrice was written by RefreshInventory with int.ToString, so parsing
						// recovers the price. With 50 gold and a price of 40, the item is added
						// and gold falls to 10. A price of 60 leaves gold unchanged and sets the
						// warning instead.
						int itemValue = int.Parse(MerchantItemsRects[selectedIndex].sPrice);
						
						if(PartyOfCharacters.g_CharacterParty.p_PartyGold >= itemValue){
							TerraAegrus.soundController.PlayRandomFileFromDirectory("RandomGold");
							
							character.m_CurrentInventory.AddItemToInventory(MerchantItemsRects[selectedIndex].sItemName);
							
							PartyOfCharacters.g_CharacterParty.p_PartyGold -= itemValue;
						}else{
							bDrawNoMoneyWarning = true;	
						}
						
						// Whether or not the purchase went through, both buttons are hidden and
						// the lists are rebuilt with nothing selected.
						TurnOffBuySell();
						RefreshInventory();
						
						return;  // grr.. break doesn't cut it, need the return (no other real way to do this..)
					case GenericButton.SELL:	// Sell Button
						int selectedIndex2 = -1;
						
						for(int i = 0; i < InventoryRects.Count; i++){
							if(InventoryRects[i].bIsSelected == true){
								selectedIndex2 = i;
								break;
							}
						}
						
						if(selectedIndex2 == -1){
							Log.WriteToLog("***Error: Selected Item to sell, but could not figure out which it was!");
							return;
						}
						
						// The sound plays before the type check, so a selected item that is
						// neither weapon nor armor plays it but changes nothing.
						TerraAegrus.soundController.PlayRandomFileFromDirectory("RandomGold");
						
						if(Weapon.IsWeapon(InventoryRects[selectedIndex2].sItemName)){
							
							// An equipped weapon is unequipped before the item is dropped from the
							// inventory by name.
							if(InventoryRects[selectedIndex2].bIsActiveItem == true){
								character.UnEquipActiveWeapon();
							}
							
							character.m_CurrentInventory.DropItemFromInventory(InventoryRects[selectedIndex2].sItemName);
							
							// Credits the value SetSellValue stored when the row was clicked. A
							// weapon with catalog value 25 earns 12 gold, because integer division
							// rounds down.
							PartyOfCharacters.g_CharacterParty.p_PartyGold += m_sellValue;
						}else if(Armor.IsArmor(InventoryRects[selectedIndex2].sItemName)){
							
							if(InventoryRects[selectedIndex2].bIsActiveItem == true){
								UnEquipActiveArmor(InventoryRects[selectedIndex2].sItemName);
							}
							
							character.m_CurrentInventory.DropItemFromInventory(InventoryRects[selectedIndex2].sItemName);
							
							PartyOfCharacters.g_CharacterParty.p_PartyGold += m_sellValue;
						}
						
						TurnOffBuySell();
						RefreshInventory();
						
						return;
				}
			}
		}
		
		// Reached only when no button case returned. A click inside the box picks a name by the
		// 20-pixel band it falls in; the header band picks none. The name is compared with each
		// member's p_Name. On a match, the selected row's item is added to that member and dropped
		// from the current character, then the box closes and the lists are rebuilt.
		if(bDrawGiveToBox){
			isSelected = true;
			
			if(rGiveToBoxRect.Contains(mouseLoc.X, mouseLoc.Y)){	// then get character
				string sCharName = "";
				
				if(rGiveChar1Rect.Contains(mouseLoc.X, mouseLoc.Y)){
					sCharName = GiveToNames[0].ToString();
				}else if(rGiveChar2Rect.Contains(mouseLoc.X, mouseLoc.Y)){
					sCharName = GiveToNames[1].ToString();
				}else if(rGiveChar3Rect.Contains(mouseLoc.X, mouseLoc.Y)){
					sCharName = GiveToNames[2].ToString();
				}
				
				foreach(Character character2 in PartyOfCharacters.g_CharacterParty.PartyMembers){
					
					if(character2.p_Name == sCharName){
						
						string sItemToTransfer = "";
						
						for(int i = 0; i < InventoryRects.Count; i++){
							if(InventoryRects[i].bIsSelected == true){
								sItemToTransfer = InventoryRects[i].sItemName;
								
								// An equipped item is unequipped before it is handed over by name.
								if(InventoryRects[i].bIsActiveItem == true){
									if(Weapon.IsWeapon(sItemToTransfer)){
										character.UnEquipActiveWeapon();
									}else if(Armor.IsArmor(sItemToTransfer)){
										UnEquipActiveArmor(sItemToTransfer);
									}
								}
								break;
							}
						}
						
						character2.m_CurrentInventory.AddItemToInventory(sItemToTransfer);
						character.m_CurrentInventory.DropItemFromInventory(sItemToTransfer);
						
						bDrawGiveToBox = false;
						RefreshInventory();
						break;
					}
				}
				
				// Any click inside the box ends here, even when no member matched, so it never
				// selects a row underneath the box.
				return;
			}
		}
		
		// Clears all selections before hit-testing, so only the row under this click ends up
		// selected.
		RefreshInventory();
		bool isInvRectSelected	= false;
		int	 invRectPosition	= -1;
		
		for(int i = 0; i < InventoryRects.Count; i++){
			if (InventoryRects[i].rect.Contains(mouseLoc.X, mouseLoc.Y)) {
				isSelected				= true;
				InventoryRects[i].bIsSelected	= true;
				isInvRectSelected		= true;
				invRectPosition			= i;
				sTransactionDescription	= InventoryRects[i].sDescription;
				// The sell price is stored now; a later click on Sell credits this value.
				SetSellValue(InventoryRects[i].sItemName);

				buttonBuy.ButtonState		= GenericButton.STATE.IsDisabled;
				buttonBuy.IsVisible		= false;
				
				buttonSell.ButtonState		= GenericButton.STATE.IsUnpressed;
				buttonSell.IsVisible		= true;

				break;
			}
		}
		
		// The two lists sit in separate columns (x 400 to 600 and x 30 to 230), so at most one of
		// them contains the click. A merchant hit zeroes m_sellValue so no earlier sell price
		// stays on screen.
		for(int i = 0; i < MerchantItemsRects.Count; i++){
			if (MerchantItemsRects[i].rect.Contains(mouseLoc.X, mouseLoc.Y)) {
				m_sellValue = 0;
				isSelected				= true;
				MerchantItemsRects[i].bIsSelected	= true;
				sTransactionDescription	= MerchantItemsRects[i].sDescription;

				buttonBuy.ButtonState		= GenericButton.STATE.IsUnpressed;
				buttonBuy.IsVisible		= true;
				
				buttonSell.ButtonState		= GenericButton.STATE.IsDisabled;
				buttonSell.IsVisible		= false;

				break;
			}
		}
		
		if(isInvRectSelected == true){	// then turn off the other's
			for(int i = 0; i < InventoryRects.Count; i++){
				if(i != invRectPosition){
					InventoryRects[i].bIsSelected = false;
				}
			}
		}
		
		// A click that hit no button, box or row hides both Buy and Sell.
		if(isSelected == false){		// turn off the buy/sell buttons
			TurnOffBuySell();
		}
	}	// end HandleOnLeftMouseUp()
	
	/// <summary>
	/// A right click on a player row selects only that row, sets the description and sell value,
	/// and opens the give-to box at the click point, with its name bands 20, 40 and 60 pixels
	/// below. A right click anywhere else closes the box. This handler does not rebuild the lists,
	/// so the loop at the end clears the old selection itself.
	/// </summary>
	public override void HandleOnRightMouseUp(Point mouseLoc){
		base.HandleOnRightMouseUp(mouseLoc);
		
		int selectedInvRectPos	= -1;
		bool isSelected			= false;
		bool isInvRectSelected	= false;
		
		for(int i = 0; i < InventoryRects.Count; i++){
			if (InventoryRects[i].rect.Contains(mouseLoc.X, mouseLoc.Y)) {
				InventoryRects[i].bIsSelected	= true;
				isInvRectSelected				= true;
				
				selectedInvRectPos				= i;
				
				sTransactionDescription			= InventoryRects[i].sDescription;
				SetSellValue(InventoryRects[i].sItemName);
				
				rGiveToBoxRect.Location			= new Point(mouseLoc.X, mouseLoc.Y);
				rGiveChar1Rect.Location			= new Point(mouseLoc.X, mouseLoc.Y + 20);
				rGiveChar2Rect.Location			= new Point(mouseLoc.X, mouseLoc.Y + 40);
				rGiveChar3Rect.Location			= new Point(mouseLoc.X, mouseLoc.Y + 60);

				bDrawGiveToBox					= true;
				isSelected						= true;
				
				break;
			}
		}
		
		if(isSelected == false){		// hide the give-to box
			bDrawGiveToBox = false;
		}
		
		if(isInvRectSelected == true){	// then turn off the other's
			for(int i = 0; i < InventoryRects.Count; i++){
				if(i != selectedInvRectPos){
					InventoryRects[i].bIsSelected = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Mouse down closes the give-to box unless the press lands inside it. The following mouse up
	/// therefore reaches the box stage only when the press started on the box.
	/// </summary>
	public override void HandleOnLeftMouseDown(Point mouseLoc) {
		base.HandleOnLeftMouseDown(mouseLoc);
		
		bDrawInventoryFullMSGTransaction = false;
		bDrawNoMoneyWarning              = false;
		
		if(!rGiveToBoxRect.Contains(mouseLoc.X, mouseLoc.Y)){
			bDrawGiveToBox = false;
		}
	}
	
	public override void HandleOnDoubleClick(int x, int y) {
		//noop
	}
	
	public override void HandleOnKeyPress(int asciiValue) {
		base.HandleOnKeyPress(asciiValue);
		// Enter (ASCII 13) closes the window, the same as the finish button.
		if (asciiValue == 13) {		// then its the return key
			CloseWindow();
		}
	}
	
	public override void OnInit() {
	}
	
	/// <summary>
	/// Repaints the whole screen on each call from the current fields, back to front: background
	/// and dividers, buttons, both lists, merchant panel, description, portrait, and finally the
	/// give-to box and warnings on top.
	/// </summary>
	public override void Draw() {
		int yOffset		= 10;
		int boarderSize = 15;


		// Paint screen gray
		OnPaintHelper.DrawFillScreen(Color.LightGray);
		
		
		// Two adjacent 32-pixel tile columns at x 352 and 384, cut from the "Buttons" texture,
		// form the vertical divider: 13 tiles tall plus one more at y 408.
		for(int i = 0; i < 13; i++){
			MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(576, 640), new Size(32,32)), new Point(384, i * 32));			
			MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(544, 640), new Size(32,32)), new Point(352, i * 32));
		}
		MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(576, 640), new Size(32,32)), new Point(384, 408));			
		MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(544, 640), new Size(32,32)), new Point(352, 408));
		
		for(int i = 0; i < 25; i++){			// 0 - 24
			// 25 tiles of 32 pixels span the full 800-pixel width, placed one border size above
			// the description box.
			MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(352, 640), new Size(32,32)), new Point(i * 32, DESCRIPTION_RECT.Location.Y - boarderSize));
		}
		
		OnPaintHelper.DrawBoarderAroundScreen();

		// Draw Bottom Buttons
		foreach(GenericButton button in Buttons) {
			button.Draw();
		}
		// The sell price shows only while a player row is selected, 35 pixels below the Sell
		// button.
		if(buttonSell.IsVisible){
			TerraAegrus.m_FontEngine.DrawText("Sell Price: " + m_sellValue.ToString(), new Point(buttonSell.LocationOnScreen.X, buttonSell.LocationOnScreen.Y + 35), Color.Blue);
		}

		// Draw Character Stats Under portrait.
		OnPaintHelper.DrawCharacterDetailStats(new Point(pPortrait.X - xOffsetForCentering, pPortrait.Y + 109), character);
		
		TerraAegrus.m_FontEngine.DrawText("Change Buyer", new Point(pPortrait.X + 35 - xOffsetForCentering, pPortrait.Y + 76), Color.Black);
		
		
		// Draw Bag Text
		TerraAegrus.m_FontEngine.DrawText("Your Stuff:", new Point(400, 25), Color.Black);
		
		// Draw Inventory
		foreach(InventoryRect refRect in InventoryRects){
			
			// The outline is widened one pixel on the left, right and top, with the bottom edge
			// unchanged, so it frames the Azure highlight drawn at the row's own bounds.
			Rectangle rect = refRect.rect;
			rect.Size = new Size(rect.Size.Width + 2, rect.Size.Height + 1);
			rect.Location = new Point(rect.Location.X - 1, rect.Location.Y - 1);
			
			if(refRect.bIsSelected){
				OnPaintHelper.DrawFilledRectangle(refRect.rect.Location, refRect.rect.Size, Color.Azure);
			}
			
			OnPaintHelper.DrawRectangle(rect, Color.Black, 1f);
			// Equipped items are written in blue, backpack items in black.
			if(refRect.bIsActiveItem){
				TerraAegrus.m_FontEngine.DrawText(refRect.sItemName, new Point(refRect.rect.X + 2, refRect.rect.Y - 1), Color.Blue);
			}else{
				TerraAegrus.m_FontEngine.DrawText(refRect.sItemName, new Point(refRect.rect.X + 2, refRect.rect.Y - 1), Color.Black);
			}
		}
		
		OnPaintHelper.DrawRectangle(new Rectangle(new Point(xLocOfMerchantItemBoxes, 25), new Size(325, 150)), Color.Black, 2f);
		
		OnPaintHelper.DrawPortraitWithBorder(new Point(35, xLocOfMerchantItemBoxes), merchant.m_pPortraitLoc);
		

		string sBuyerWelcome = "Welcome!  Feel free to browse my wares.  Rest assure I only sell the highest of quality items.";
		
		// Draw Merchant Text
		TerraAegrus.m_FontEngine.DrawTextInBox(sBuyerWelcome, 35, new Point(110, xLocOfMerchantItemBoxes), Color.Black);
		
		string sWarning = "~Please Note:~ If you sell an item to me, I will not sell it back to you!  Sorry, store policy.";
		
		TerraAegrus.m_FontEngine.DrawTextInBox(sWarning, 50, new Point(35, 100), Color.Red, Color.Black);
		
		TerraAegrus.m_FontEngine.DrawText("My Wares:", new Point(xLocOfMerchantItemBoxes, 180), Color.Black);
		
		TerraAegrus.m_FontEngine.DrawText("Price:", new Point(250, 180), Color.Black);
		
		// Draw Inventory
		foreach(InventoryRect refRect in MerchantItemsRects){
			
			Rectangle rect = refRect.rect;
			rect.Size = new Size(rect.Size.Width + 2, rect.Size.Height + 1);
			rect.Location = new Point(rect.Location.X - 1, rect.Location.Y - 1);
			
			if(refRect.bIsSelected){
				OnPaintHelper.DrawFilledRectangle(refRect.rect.Location, refRect.rect.Size, Color.Azure);
			}
			
			OnPaintHelper.DrawRectangle(rect, Color.Black, 1f);
			
			TerraAegrus.m_FontEngine.DrawText(refRect.sItemName, new Point(refRect.rect.X + 2, refRect.rect.Y - 1), Color.Black);
			
			// Prices go in a fixed column at x 250, just right of the 200-pixel merchant rows and
			// under the "Price:" heading.
			TerraAegrus.m_FontEngine.DrawText(refRect.sPrice, new Point(250, refRect.rect.Y + 2), Color.Black);
		}
		
		TerraAegrus.m_FontEngine.DrawText("Description:", new Point(DESCRIPTION_RECT.Location.X, DESCRIPTION_RECT.Location.Y - 18 + yOffset), Color.Black);

		TerraAegrus.m_FontEngine.DrawTextInBox(sTransactionDescription, DESCRIPTION_LENGH - 5, new Point(yOffset + 26, 433 + 15 + yOffset), Color.Black, Color.Blue);
		OnPaintHelper.DrawRectangle(new Rectangle(new Point(DESCRIPTION_RECT.Location.X, DESCRIPTION_RECT.Location.Y + yOffset), DESCRIPTION_RECT.Size), Color.Black, 1f);
		
		// Display character along with armor
		OnPaintHelper.DrawPortraitWithBorder(pPortrait, new Point(character.p_CharacterPortraitLocationX, character.p_CharacterPortraitLocationY));
		
		// Drawn after the lists so it covers them. Its lines at 20, 40 and 60 pixels match the
		// bands HandleOnLeftMouseUp tests, and it reads GiveToNames entries 0 to 2.
		if(bDrawGiveToBox == true){
			OnPaintHelper.DrawFilledRectangle(rGiveToBoxRect.Location, rGiveToBoxRect.Size, Color.DarkKhaki);
			OnPaintHelper.DrawRectangle(rGiveToBoxRect, Color.Black, 1f);
			
			int ySpacerBetweenBoxes = 20;

			OnPaintHelper.DrawLine(new Point(rGiveToBoxRect.X, rGiveToBoxRect.Y + ySpacerBetweenBoxes), new Point(rGiveToBoxRect.X + rGiveToBoxRect.Size.Width, rGiveToBoxRect.Y + ySpacerBetweenBoxes), Color.Black, 1f);
			OnPaintHelper.DrawLine(new Point(rGiveToBoxRect.X, rGiveToBoxRect.Y + ySpacerBetweenBoxes * 2), new Point(rGiveToBoxRect.X + rGiveToBoxRect.Size.Width, rGiveToBoxRect.Y + ySpacerBetweenBoxes * 2), Color.Black, 1f);
			OnPaintHelper.DrawLine(new Point(rGiveToBoxRect.X, rGiveToBoxRect.Y + ySpacerBetweenBoxes * 3), new Point(rGiveToBoxRect.X + rGiveToBoxRect.Size.Width, rGiveToBoxRect.Y + ySpacerBetweenBoxes * 3), Color.Black, 1f);

			int xText = rGiveToBoxRect.X + 3;
			int yText = rGiveToBoxRect.Y + 1;
			
			ySpacerBetweenBoxes = 20;
			
			TerraAegrus.m_FontEngine.DrawText("Give Item to:", new Point(xText, yText), Color.Black);

			TerraAegrus.m_FontEngine.DrawText(GiveToNames[0].ToString(), new Point(xText, yText + ySpacerBetweenBoxes), Color.Black);
			TerraAegrus.m_FontEngine.DrawText(GiveToNames[1].ToString(), new Point(xText, yText + ySpacerBetweenBoxes * 2), Color.Black);
			TerraAegrus.m_FontEngine.DrawText(GiveToNames[2].ToString(), new Point(xText, yText + ySpacerBetweenBoxes * 3), Color.Black);
		}
		
		// Set by a refused purchase and cleared by the next mouse down, so the message shows for a
		// single click cycle.
		if(bDrawInventoryFullMSGTransaction){
			TerraAegrus.m_FontEngine.DrawText("Inventory is Full!", new Point(xLocOfMerchantItemBoxes, 390), Color.Red);
			TerraAegrus.m_FontEngine.DrawText("Free up some space first!", new Point(xLocOfMerchantItemBoxes, 410), Color.Red);
		}
		
		if(bDrawNoMoneyWarning){
			TerraAegrus.m_FontEngine.DrawText("You don't have enough money for this!!!", new Point(xLocOfMerchantItemBoxes, 370), Color.Red);
		}
		
		
		// Gold counter drawn over a texture plate beside the Buy and Sell spot, read from the
		// party on every frame so purchases and sales show at once.
		MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(320, 672), new Size(96,32)), new Point(699, 440));
		TerraAegrus.m_FontEngine.DrawText("Gold: " + PartyOfCharacters.g_CharacterParty.p_PartyGold.ToString(), new Point(707, 446), Color.Gold);
	}
	
	/// <summary>
	/// Restores the previous song, clears the window reference held in TerraAegrus.genericWindow,
	/// turns world map drawing back on, and switches to the state given to the constructor.
	/// </summary>
	public override void CloseWindow() {
		Log.WriteToLog("================== Closing Merchant Window. And will play  ==============");
		
		TerraAegrus.soundController.PlayMusic(SoundController.g_PreviousSong, false);
		
		TerraAegrus.genericWindow = null;
		
		Globals.g_bDrawWorldMap = true;

		
		TerraAegrus.CURRENT_STATE = returnToState;
	}
	
	/// <summary>
	/// Hides and disables both buttons, so the click loop ignores a click on their shared spot
	/// until a row is selected again.
	/// </summary>
	private void TurnOffBuySell(){
		buttonBuy.IsVisible			= false;
		buttonBuy.ButtonState		= GenericButton.STATE.IsDisabled;
		
		buttonSell.IsVisible		= false;
		buttonSell.ButtonState		= GenericButton.STATE.IsDisabled;
	}
	
	/// <summary>
	/// Sell price is half the catalog value, rounded down. Other items keep the last price.
	/// </summary>
	private void SetSellValue(string sItemName){
		if(Weapon.IsWeapon(sItemName)){
			m_sellValue = Weapon.ReturnValue(sItemName) / 2;
		}else if(Armor.IsArmor(sItemName)){
			m_sellValue = Armor.ReturnValue(sItemName) / 2;
		}
	}
	
	/// <summary>
	/// Empties the helmet, main armor or shield slot that the named armor is worn in.
	/// </summary>
	private void UnEquipActiveArmor(string sArmorName){
		// An armor type with no case here leaves every slot as it is.
		switch(Armor.ReturnArmorType(sArmorName)){
			case Armor.TYPE.HELMET:
				character.UnEquipActiveHelmet();
				break;
			case Armor.TYPE.MAINARMOR:
				character.UnEquipActiveArmor();
				break;
			case Armor.TYPE.SHIELD:
				character.UnEquipActiveShield();
				break;
		}
	}
	
	#endregion
}
