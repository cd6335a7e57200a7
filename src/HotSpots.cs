/*
 * Maps fixed world-map points to event handlers and runs a short prompt-and-answer loop for each
 * one. The constructor fills m_HotSpots. ExecuteHotSpotIfValidLocation finds the first entry whose
 * point equals a given position, marks the object active and calls that entry's handler with an
 * action code. A handler reacts to NONE by opening a message box, chapter window, shop, NPC
 * dialog, combat or boat-ride thread. SendReturnCode stores the player's answer, and
 * ProcessHotSpotReturnCode passes it to the handler at the party's current position, then closes
 * the hotspot unless that handler asked to stay open for one more answer. Multi-step dialogs keep
 * their progress in the static m_GeneralPurposeVar and in quest flags read through
 * IsQuestAccomplished.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading;


/// <summary>
/// One instance holds both the registration table and the dialog state flags.
/// ProcessHotSpotReturnCode works on the instance stored in
/// PartyOfCharacters.g_CharacterParty.m_HotSpots, so the flags that drive the loop are that
/// instance's.
/// </summary>
public class HotSpots
{

	#region Hotspot

	/// <summary>
	/// One registered trigger point. Inside this class only m_Location, for the exact-match lookup,
	/// and m_MethodToInvoke, the handler, are read; the two flags are stored exactly as passed in.
	/// </summary>
	public class Hotspot
	{
		/// <summary>
		/// Full form, used by the signpost entries that pass true as the fourth argument.
		/// </summary>
		public Hotspot( Point location, HotSpots.MethodToInvoke methodToInvoke, bool bDisplayHotspotImage, bool isRoadSign )
		{
			InitHotspot( location, methodToInvoke, bDisplayHotspotImage, isRoadSign );
		}


		/// <summary>
		/// Shorter form for the common case. It forwards isRoadSign as false, the same value as the
		/// field's own initializer.
		/// </summary>
		public Hotspot( Point location, HotSpots.MethodToInvoke methodToInvoke, bool bDisplayHotspotImage )
		{
			InitHotspot( location, methodToInvoke, bDisplayHotspotImage, false );
		}


		/// <summary>
		/// Both constructors route through here, so all four fields are set in one place whichever
		/// form is used.
		/// </summary>
		private void InitHotspot( Point location, HotSpots.MethodToInvoke methodToInvoke, bool bDisplayHotspotImage, bool isRoadSign )
		{
			m_Location = location;
			m_IsRoadSign = isRoadSign;
			m_MethodToInvoke = methodToInvoke;
			m_DisplayHotspotImage = bDisplayHotspotImage;
		}

		/// <summary>
		/// Handler called when the party's position equals m_Location. Several entries may share
		/// one handler, as the seven guard posts do.
		/// </summary>
		public HotSpots.MethodToInvoke m_MethodToInvoke;
		
		public bool m_DisplayHotspotImage;

        public bool m_IsRoadSign = false; 

		/// <summary>
		/// Compared with ==, which for Point requires both X and Y to be equal; there is no radius
		/// or tolerance, so a party one tile away does not trigger the entry.
		/// </summary>
		public Point m_Location = new Point();
	}


	/// <summary>
	/// Signature every handler shares. Handlers branch on the code: NONE produces the opening
	/// prompt, and YES, NO, OK or CHAPTER_FINISH carry a later answer back in through
	/// ProcessHotSpotReturnCode. A code a handler does not test for matches no branch and does
	/// nothing.
	/// </summary>
	public delegate void MethodToInvoke( GenericButton.BUTTON_PRESSED iActionCode );

    /// <summary>
    /// Registration table. Order matters: the lookup stops at the first entry whose point matches,
    /// so an earlier entry shadows any later one at the same point.
    /// </summary>
    public List<Hotspot> m_HotSpots = new List<Hotspot>();

	#endregion


	/// <summary>
	/// Set by ActivateHotSpot whenever a handler is dispatched and cleared by CloseHotSpot. While
	/// it is false, ProcessHotSpotReturnCode ignores any stored return code.
	/// </summary>
	private bool m_IsActive = false;

	/// <summary>
	/// Set by SendReturnCode. It is cleared on activation, on close and after a kept-open dispatch,
	/// so each sent code is dispatched at most once.
	/// </summary>
	private bool m_ReturnCodeSent = false;

	/// <summary>
	/// One-shot request from a handler to keep the hotspot open after the current dispatch.
	/// ProcessHotSpotReturnCode reads it right after the dispatch and clears it.
	/// </summary>
	private bool m_IgnoreOneShutDownRequest = false;

	/// <summary>
	/// Last code passed to SendReturnCode. It is never reset after dispatch, only overwritten by
	/// the next send; m_ReturnCodeSent, not this value, decides whether anything is pending.
	/// </summary>
	private GenericButton.BUTTON_PRESSED RETURN_CODE = GenericButton.BUTTON_PRESSED.NONE;


	/// <summary>
	/// Registers every trigger point. Points are exact world-map positions. The third argument is
	/// the display flag and the optional fourth marks road signs. Neighbouring tiles are separate
	/// triggers even when they belong to one place.
	/// </summary>
	public HotSpots()
	{
		m_HotSpots.Add( new Hotspot( new Point( 352, 18 ), new MethodToInvoke( NorthCabin ), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 346, 22 ), new MethodToInvoke( WestCabin ), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 351, 23 ), new MethodToInvoke( EastCabin ), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 331, 30 ), new MethodToInvoke( RightFarmCabin ), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 327, 30 ), new MethodToInvoke( BerserkerCabin ), false ) );
		// Inn keeper at (296, 49) and inn at (296, 48) sit on vertically adjacent tiles, so each
		// has its own prompt and outcome.
		m_HotSpots.Add( new Hotspot( new Point( 296, 49 ), new MethodToInvoke( SlimeInnKeeper ), true ) );
		m_HotSpots.Add( new Hotspot( new Point( 296, 48 ), new MethodToInvoke( SlimeInn ), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 247, 57 ), new MethodToInvoke( CrystalGolem ), true ) );
		m_HotSpots.Add( new Hotspot( new Point( 308, 14 ), new MethodToInvoke( CrazyOldManBySlimeInn), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 101, 92 ), new MethodToInvoke( WanderingDesertSign), true, true ) );
		
		// The two docks show the same prompt text but start boat rides toward opposite
		// destinations.
		m_HotSpots.Add( new Hotspot( new Point( 45, 162), new MethodToInvoke( HermitBoatStart), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 58, 151), new MethodToInvoke( HermitBoatEnd), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 70, 144), new MethodToInvoke( Hermit), false ) );

		// Ticket seller on the mainland and return dock on the island. The ticket seller only
		// offers passage once the kobold quest is accomplished.
		m_HotSpots.Add( new Hotspot( new Point( 343, 126), new MethodToInvoke( PurchaseTicketToDemonIsle), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 333, 156), new MethodToInvoke( ReturnFromDemonIsle), false ) );
        m_HotSpots.Add(new Hotspot(new Point(215, 193), new MethodToInvoke(YouSeeSwampIslandToSouth), true));

		m_HotSpots.Add( new Hotspot( new Point( 359, 173), new MethodToInvoke( DemonIslandRetirement), true ) );
		// Tunnel pair. Each handler moves the party to the tile one step east of the other
		// tunnel's point, (176, 287) and (161, 359), rather than onto it.
		m_HotSpots.Add( new Hotspot( new Point( 160, 359), new MethodToInvoke( TunnelToSwampIsland), true ) );
		m_HotSpots.Add( new Hotspot( new Point( 175, 287), new MethodToInvoke( TunnelFromSwampIsland), true ) );
		m_HotSpots.Add( new Hotspot( new Point( 332, 157), new MethodToInvoke( WelcomeToDemonIsland), true, true ) );
		m_HotSpots.Add( new Hotspot( new Point( 331, 41), new MethodToInvoke( WhiteWallRiverJunction), true ) );
		m_HotSpots.Add( new Hotspot( new Point( 279, 68), new MethodToInvoke( OverLookingLandBySlimeInn), true ) );
		m_HotSpots.Add( new Hotspot( new Point( 362, 77), new MethodToInvoke( KoboldsWithTrunkForSextant), true ) );
		m_HotSpots.Add( new Hotspot( new Point( 342, 178), new MethodToInvoke( DemonWithCrystalSword), true ) );
		m_HotSpots.Add( new Hotspot( new Point( 354, 47), new MethodToInvoke( HouseWith500Gold), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 379, 81), new MethodToInvoke( SpiritForHealSpell), true ) );
		
		// Places with one-shot events or merchants; most take their next step from the quest flags
		// rather than from the action code alone.
		m_HotSpots.Add( new Hotspot( new Point( 380, 21), new MethodToInvoke( GypsyMerchant), true ) );
		m_HotSpots.Add( new Hotspot( new Point( 318, 107), new MethodToInvoke( SwampMonsterBoy), true ) );
		// Three peninsula points in one column: tower at Y 198, bandit camp at Y 200 and ship at Y
		// 201. Declining at either ship point lowers the party's Y by one.
		m_HotSpots.Add( new Hotspot( new Point( 291, 200), new MethodToInvoke( ShipOnThiefPeninsula), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 291, 201), new MethodToInvoke( ShipOnPeninsula), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 332, 215), new MethodToInvoke( ReturnFromDeathRidgeIsle), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 291, 198), new MethodToInvoke( ThiefTower), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 265, 167), new MethodToInvoke( ThiefSign), true, true ) );
		m_HotSpots.Add( new Hotspot( new Point( 280, 91), new MethodToInvoke( ThiefRoadBlock), true ) );
		m_HotSpots.Add( new Hotspot( new Point( 265, 167), new MethodToInvoke( ThiefSign), true, true ) );
		m_HotSpots.Add( new Hotspot( new Point( 329, 77), new MethodToInvoke( HavenWhiteWallStrongHold), true, true ) );
		m_HotSpots.Add( new Hotspot( new Point( 217, 272), new MethodToInvoke( SwampAltar), false ) );

		// Nine one-time gold finds, each tied to a quest with the handler's own name.
		m_HotSpots.Add( new Hotspot( new Point( 339, 83), new MethodToInvoke( FindGold1), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 361, 94), new MethodToInvoke( FindGold2), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 365, 103), new MethodToInvoke( FindGold3), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 306, 104), new MethodToInvoke( FindGold4), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 288, 96), new MethodToInvoke( FindGold5), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 295, 81), new MethodToInvoke( FindGold6), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 267, 85), new MethodToInvoke( FindGold7), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 253, 82), new MethodToInvoke( FindGold8), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 277, 110), new MethodToInvoke( FindGold9), false ) );

		// Four shield finds. All give the same item, but each has its own quest, so each spot can
		// be collected once.
		m_HotSpots.Add( new Hotspot( new Point( 372, 122), new MethodToInvoke( FindTurtleShell1), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 281, 171), new MethodToInvoke( FindTurtleShell2), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 264, 185), new MethodToInvoke( FindTurtleShell3), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 315, 159), new MethodToInvoke( FindTurtleShell4), false ) );

		// Ten mushroom finds. The first five give a Red Mushroom and the last five a Magic
		// Mushroom.
		m_HotSpots.Add( new Hotspot( new Point( 206, 288), new MethodToInvoke( FindMushroom1), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 227, 261), new MethodToInvoke( FindMushroom2), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 217, 332), new MethodToInvoke( FindMushroom3), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 309, 287), new MethodToInvoke( FindMushroom4), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 271, 280), new MethodToInvoke( FindMushroom5), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 297, 317), new MethodToInvoke( FindMushroom6), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 204, 265), new MethodToInvoke( FindMushroom7), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 257, 328), new MethodToInvoke( FindMushroom8), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 255, 293), new MethodToInvoke( FindMushroom9), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 248, 242), new MethodToInvoke( FindMushroom10), false ) );

		// Seven points along Y 9 share one handler, which pushes the party back down off the wall.
		m_HotSpots.Add( new Hotspot( new Point( 314, 9), new MethodToInvoke(WhiteWallGuardPosts), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 322, 9), new MethodToInvoke(WhiteWallGuardPosts), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 330, 9), new MethodToInvoke(WhiteWallGuardPosts), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 338, 9), new MethodToInvoke(WhiteWallGuardPosts), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 351, 9), new MethodToInvoke(WhiteWallGuardPosts), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 359, 9), new MethodToInvoke(WhiteWallGuardPosts), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 369, 9), new MethodToInvoke(WhiteWallGuardPosts), false ) );

		// Fishing man and goblin camp are linked through the GoblinsWithCauldron quest: the
		// fisherman's text changes once that quest is done.
		m_HotSpots.Add( new Hotspot( new Point( 168, 57), new MethodToInvoke(FishingManLookingAtGoblins), true ) );
		m_HotSpots.Add( new Hotspot( new Point( 162, 60), new MethodToInvoke(GoblinsWithCauldron), true ) );
		m_HotSpots.Add( new Hotspot( new Point( 19, 317), new MethodToInvoke(ElegantArmorInCave), true ) );
		m_HotSpots.Add( new Hotspot( new Point( 119, 151), new MethodToInvoke(RainBowFairy), true ) );
		m_HotSpots.Add( new Hotspot( new Point( 312, 116), new MethodToInvoke(WhaleCarcass), true ) );
		m_HotSpots.Add( new Hotspot( new Point( 260, 234), new MethodToInvoke(SwampusHealer), true ) );
		// Four outposts. Each uses a quest and a monster party that share its name.
		m_HotSpots.Add( new Hotspot( new Point( 163, 139), new MethodToInvoke(Outpost1), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 162, 157), new MethodToInvoke(Outpost2), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 157, 192), new MethodToInvoke(Outpost3), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 179, 168), new MethodToInvoke(Outpost4), false ) );
		m_HotSpots.Add( new Hotspot( new Point( 120, 116), new MethodToInvoke(GoblinsAndSlaves), true ) );
		m_HotSpots.Add( new Hotspot( new Point( 115, 254), new MethodToInvoke(GolemFort), true ) );
	}


	#region Get, Set, And Send

	// The return code determines, in some cases a different course of action depending on the return code.
	// In some cases only specific return codes are valid.
	// See the different Hotspot Methods for all the options.
	private bool DoIgnoreShutDownRequest()
	{
		return m_IgnoreOneShutDownRequest;
	}

	/// <summary>
	/// A handler calls this just before it opens a follow-up prompt. Without it the hotspot closes
	/// after the current dispatch, and the answer to that prompt would be stored but never
	/// dispatched.
	/// </summary>
	private void IgnoreShutDownRequest()
	{
		m_IgnoreOneShutDownRequest = true;
	}

	/// <summary>
	/// Clears the one-shot request once ProcessHotSpotReturnCode has honoured it, so the following
	/// answer closes the dialog unless the handler asks again.
	/// </summary>
	private void ResetIgnoreShutDownRequest()
	{
		m_IgnoreOneShutDownRequest = false;
	}

    /// <summary>
    /// Marks a dispatch in progress and clears the pending-code flag. A new SendReturnCode is then
    /// needed before ProcessHotSpotReturnCode acts again.
    /// </summary>
    private void ActivateHotSpot()
    {
        m_IsActive = true;
        m_ReturnCodeSent = false;
    }


	private bool IsActive()
	{
		return m_IsActive;
	}


	private GenericButton.BUTTON_PRESSED GetReturnCode()
	{
		return RETURN_CODE;
	}


	private bool HasReturnCodeBeenSent()
	{
		return m_ReturnCodeSent;
	}


	/// <summary>
	/// Ends the dialog. Later SendReturnCode calls still store their code, but nothing is
	/// dispatched until ExecuteHotSpotIfValidLocation activates the object again.
	/// </summary>
	private void CloseHotSpot()
	{
		m_IsActive = false;
		m_ReturnCodeSent = false;
	}

	#endregion


	/// <summary>
	/// Runs one step of the answer loop. Nothing happens unless the party's hotspot object is
	/// active and holds a sent code. The code goes to whatever hotspot lies at the party's position
	/// now, so a handler that moved the party hands later codes to another entry or to none.
	/// Example: at the empty farmhouse the first and second YES each call IgnoreShutDownRequest, so
	/// the object stays active; the third YES sets no request and the hotspot closes.
	/// </summary>
	public void ProcessHotSpotReturnCode()
	{
		// Both checks read the instance held by the global party rather than this one; the two are
		// the same when this method is called on that instance.
		if( PartyOfCharacters.g_CharacterParty.m_HotSpots.IsActive() &&
			PartyOfCharacters.g_CharacterParty.m_HotSpots.HasReturnCodeBeenSent() )
		{
			// When a hotspot matches, the dispatch activates the object again, which already
			// clears m_ReturnCodeSent. When no hotspot matches, nothing is activated and the close
			// below still runs.
			PartyOfCharacters.g_CharacterParty.m_HotSpots.ExecuteHotSpotIfValidLocation( PartyOfCharacters.g_CharacterParty.m_PartyPosition, PartyOfCharacters.g_CharacterParty.m_HotSpots.GetReturnCode() );

			// The request is read after the dispatch, so the handler just called decides whether
			// the dialog continues.
			if( DoIgnoreShutDownRequest() )
			{ 
				// Stay active but wait for a fresh SendReturnCode. The request is then cleared, so
				// the next answer closes the dialog unless the handler asks again.
				m_ReturnCodeSent = false;	
				ResetIgnoreShutDownRequest();
			}
			else
			{
				PartyOfCharacters.g_CharacterParty.m_HotSpots.CloseHotSpot();
			}
		}
	}

    /// <summary>
    /// Stores the answer for ProcessHotSpotReturnCode. A second send before processing overwrites
    /// the first code, and only the last one is dispatched.
    /// </summary>
    public void SendReturnCode(GenericButton.BUTTON_PRESSED returnCode)
    {
		RETURN_CODE = returnCode;
		m_ReturnCodeSent = true;
    }


	/// <summary>
	/// Linear scan over m_HotSpots using exact point equality. On the first match it activates the
	/// object before calling the handler, so a handler that calls IgnoreShutDownRequest or opens a
	/// prompt does so while the object is active. Returns true on a match. Returns false, with no
	/// state change, when no entry matches, including when the list is empty.
	/// </summary>
	public bool ExecuteHotSpotIfValidLocation( Point location, GenericButton.BUTTON_PRESSED iActionCode )
	{
		foreach( Hotspot hotspot in m_HotSpots )
		{
			if( location == hotspot.m_Location )
			{
                ActivateHotSpot();
				// The handler runs on the caller's thread and finishes before true is returned;
				// only the boat rides start a separate thread.
				hotspot.m_MethodToInvoke( iActionCode );
				
				return true;
			}
		}
		
		return false;
	}

	
	/// <summary>
	/// No action-code filter. The first dispatch of any code completes the quest and shows the text
	/// returned by Quest.CompleteQuest. A later dispatch, such as the OK that closes that message,
	/// finds the quest accomplished and does nothing.
	/// </summary>
	private void FindGold1( GenericButton.BUTTON_PRESSED iActionCode ) 
	{
		if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindGold1" ) )
		{
			string msg;
		
			msg = Quest.CompleteQuest( "FindGold1" );
			
			TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
		}
	}
	
	
	/// <summary>
	/// Same flow as FindGold1 under its own quest name, so this spot pays out once.
	/// </summary>
	private void FindGold2( GenericButton.BUTTON_PRESSED iActionCode ) 
	{
		if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindGold2" ) )
		{
			string msg;
		
			msg = Quest.CompleteQuest( "FindGold2" );
			
			TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
		}
	}
	
	
	/// <summary>
	/// Same flow as FindGold1; the quest name is the only difference.
	/// </summary>
	private void FindGold3( GenericButton.BUTTON_PRESSED iActionCode ) 
	{
		if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindGold3" ) )
		{
			string msg;
		
			msg = Quest.CompleteQuest( "FindGold3" );
			
			TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
		}
	}

	
	/// <summary>
	/// Same flow as FindGold1; the quest name is the only difference.
	/// </summary>
	private void FindGold4( GenericButton.BUTTON_PRESSED iActionCode ) 
	{
		if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindGold4" ) )
		{
			string msg;
		
			msg = Quest.CompleteQuest( "FindGold4" );
			
			TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
		}
	}

	
	/// <summary>
	/// Same flow as FindGold1; the quest name is the only difference.
	/// </summary>
	private void FindGold5( GenericButton.BUTTON_PRESSED iActionCode ) 
	{
		if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindGold5" ) )
		{
			string msg;
		
			msg = Quest.CompleteQuest( "FindGold5" );
			
			TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
		}
	}

	
	/// <summary>
	/// Same flow as FindGold1; the quest name is the only difference.
	/// </summary>
	private void FindGold6( GenericButton.BUTTON_PRESSED iActionCode ) 
	{
		if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindGold6" ) )
		{
			string msg;
		
			msg = Quest.CompleteQuest( "FindGold6" );
			
			TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
		}
	}

	
	/// <summary>
	/// Same flow as FindGold1; the quest name is the only difference.
	/// </summary>
	private void FindGold7( GenericButton.BUTTON_PRESSED iActionCode ) 
	{
		if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindGold7" ) )
		{
			string msg;
		
			msg = Quest.CompleteQuest( "FindGold7" );
			
			TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
		}
	}

	
	/// <summary>
	/// Same flow as FindGold1; the quest name is the only difference.
	/// </summary>
	private void FindGold8( GenericButton.BUTTON_PRESSED iActionCode ) 
	{
		if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindGold8" ) )
		{
			string msg;
		
			msg = Quest.CompleteQuest( "FindGold8" );
			
			TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
		}
	}

	
	/// <summary>
	/// Same flow as FindGold1; the quest name is the only difference.
	/// </summary>
	private void FindGold9( GenericButton.BUTTON_PRESSED iActionCode ) 
	{
		if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindGold9" ) )
		{
			string msg;
		
			msg = Quest.CompleteQuest( "FindGold9" );
			
			TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
		}
	}


	// ---------------------------------------------------
	// Turtle ShellShields
	
	private void FindTurtleShell1( GenericButton.BUTTON_PRESSED iActionCode ) 
	{
		// Only the arrival code acts, so the OK that closes the message falls through. The item is
		// handed over first, and the quest is completed only if that worked. With a full inventory
		// the quest stays open and the shell can be picked up on a later visit.
		if ( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{		
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindTurtleShell1" ) )
			{
				if( !PartyOfCharacters.g_CharacterParty.GiveItemToParty( "Turtle Shield" ) )
				{
					// Failure path: the quest is not completed, so IsQuestAccomplished stays false
					// and the next arrival retries the hand-over.
					TerraAegrus.genericMessageBox = new GenericMessageBox( "You have found a Turtle Shield, but you have no room in your inventory.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
				else
				{
					string msg;
		
					msg = Quest.CompleteQuest( "FindTurtleShell1" );
			
					TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
			}
		}
	}
	

	/// <summary>
	/// Same flow as FindTurtleShell1 with its own quest; all four shell quests give the same item.
	/// </summary>
	private void FindTurtleShell2( GenericButton.BUTTON_PRESSED iActionCode ) 
	{
		if ( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{		
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindTurtleShell2" ) )
			{
				if( !PartyOfCharacters.g_CharacterParty.GiveItemToParty( "Turtle Shield" ) )
				{
					TerraAegrus.genericMessageBox = new GenericMessageBox( "You have found a Turtle Shield, but you have no room in your inventory.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
				else
				{
					string msg;
		
					msg = Quest.CompleteQuest( "FindTurtleShell2" );
			
					TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
			}
		}
	}
	

	/// <summary>
	/// Same flow as FindTurtleShell1 with its own quest name.
	/// </summary>
	private void FindTurtleShell3( GenericButton.BUTTON_PRESSED iActionCode ) 
	{
		if ( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{		
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindTurtleShell3" ) )
			{
				if( !PartyOfCharacters.g_CharacterParty.GiveItemToParty( "Turtle Shield" ) )
				{
					TerraAegrus.genericMessageBox = new GenericMessageBox( "You have found a Turtle Shield, but you have no room in your inventory.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
				else
				{
					string msg;
		
					msg = Quest.CompleteQuest( "FindTurtleShell3" );
			
					TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
			}
		}
	}
	

	/// <summary>
	/// Same flow as FindTurtleShell1 with its own quest name.
	/// </summary>
	private void FindTurtleShell4( GenericButton.BUTTON_PRESSED iActionCode ) 
	{
		if ( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{		
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindTurtleShell4" ) )
			{
				if( !PartyOfCharacters.g_CharacterParty.GiveItemToParty( "Turtle Shield" ) )
				{
					TerraAegrus.genericMessageBox = new GenericMessageBox( "You have found a Turtle Shield, but you have no room in your inventory.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
				else
				{
					string msg;
		
					msg = Quest.CompleteQuest( "FindTurtleShell4" );
			
					TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
			}
		}
	}


	// ---------------------------------------------------
	// Mushrooms

	private void FindMushroom1( GenericButton.BUTTON_PRESSED iActionCode )
	{
		// Give-then-complete order as with the shells: a full inventory shows a message and leaves
		// FindMushroom1 open, so the mushroom can be collected on a later visit.
		if ( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindMushroom1" ) )
			{
				if( !PartyOfCharacters.g_CharacterParty.GiveItemToParty( "Red Mushroom" ) )
				{
					TerraAegrus.genericMessageBox = new GenericMessageBox( "You have found a Red Mushroom, but you have no room in your inventory.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
				else
				{
					string msg;

					msg = Quest.CompleteQuest( "FindMushroom1" );

					TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
			}
		}
	}

	/// <summary>
	/// Same flow as FindMushroom1 with its own quest; still a Red Mushroom.
	/// </summary>
	private void FindMushroom2( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if ( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindMushroom2" ) )
			{
				if( !PartyOfCharacters.g_CharacterParty.GiveItemToParty( "Red Mushroom" ) )
				{
					TerraAegrus.genericMessageBox = new GenericMessageBox( "You have found a Red Mushroom, but you have no room in your inventory.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
				else
				{
					string msg;

					msg = Quest.CompleteQuest( "FindMushroom2" );

					TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
			}
		}
	}

	/// <summary>
	/// Same flow as FindMushroom1 with its own quest; still a Red Mushroom.
	/// </summary>
	private void FindMushroom3( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if ( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindMushroom3" ) )
			{
				if( !PartyOfCharacters.g_CharacterParty.GiveItemToParty( "Red Mushroom" ) )
				{
					TerraAegrus.genericMessageBox = new GenericMessageBox( "You have found a Red Mushroom, but you have no room in your inventory.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
				else
				{
					string msg;

					msg = Quest.CompleteQuest( "FindMushroom3" );

					TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
			}
		}
	}

	/// <summary>
	/// Same flow as FindMushroom1 with its own quest; still a Red Mushroom.
	/// </summary>
	private void FindMushroom4( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if ( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindMushroom4" ) )
			{
				if( !PartyOfCharacters.g_CharacterParty.GiveItemToParty( "Red Mushroom" ) )
				{
					TerraAegrus.genericMessageBox = new GenericMessageBox( "You have found a Red Mushroom, but you have no room in your inventory.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
				else
				{
					string msg;

					msg = Quest.CompleteQuest( "FindMushroom4" );

					TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
			}
		}
	}

	/// <summary>
	/// Same flow as FindMushroom1 with its own quest; the last of the five Red Mushroom spots.
	/// </summary>
	private void FindMushroom5( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if ( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindMushroom5" ) )
			{
				if( !PartyOfCharacters.g_CharacterParty.GiveItemToParty( "Red Mushroom" ) )
				{
					TerraAegrus.genericMessageBox = new GenericMessageBox( "You have found a Red Mushroom, but you have no room in your inventory.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
				else
				{
					string msg;

					msg = Quest.CompleteQuest( "FindMushroom5" );

					TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
			}
		}
	}

	/// <summary>
	/// First of the five Magic Mushroom spots. The flow is otherwise identical to FindMushroom1.
	/// </summary>
	private void FindMushroom6( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if ( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindMushroom6" ) )
			{
				if( !PartyOfCharacters.g_CharacterParty.GiveItemToParty( "Magic Mushroom" ) )
				{
					TerraAegrus.genericMessageBox = new GenericMessageBox( "You have found a Magic Mushroom, but you have no room in your inventory.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
				else
				{
					string msg;

					msg = Quest.CompleteQuest( "FindMushroom6" );

					TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
			}
		}
	}

	/// <summary>
	/// Magic Mushroom spot, same flow as FindMushroom6.
	/// </summary>
	private void FindMushroom7( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if ( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindMushroom7" ) )
			{
				if( !PartyOfCharacters.g_CharacterParty.GiveItemToParty( "Magic Mushroom" ) )
				{
					TerraAegrus.genericMessageBox = new GenericMessageBox( "You have found a Magic Mushroom, but you have no room in your inventory.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
				else
				{
					string msg;

					msg = Quest.CompleteQuest( "FindMushroom7" );

					TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
			}
		}
	}

	/// <summary>
	/// Magic Mushroom spot, same flow as FindMushroom6.
	/// </summary>
	private void FindMushroom8( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if ( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindMushroom8" ) )
			{
				if( !PartyOfCharacters.g_CharacterParty.GiveItemToParty( "Magic Mushroom" ) )
				{
					TerraAegrus.genericMessageBox = new GenericMessageBox( "You have found a Magic Mushroom, but you have no room in your inventory.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
				else
				{
					string msg;

					msg = Quest.CompleteQuest( "FindMushroom8" );

					TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
			}
		}
	}

	/// <summary>
	/// Magic Mushroom spot, same flow as FindMushroom6.
	/// </summary>
	private void FindMushroom9( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if ( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindMushroom9" ) )
			{
				if( !PartyOfCharacters.g_CharacterParty.GiveItemToParty( "Magic Mushroom" ) )
				{
					TerraAegrus.genericMessageBox = new GenericMessageBox( "You have found a Magic Mushroom, but you have no room in your inventory.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
				else
				{
					string msg;

					msg = Quest.CompleteQuest( "FindMushroom9" );

					TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
			}
		}
	}

	/// <summary>
	/// Last Magic Mushroom spot, same flow as FindMushroom6.
	/// </summary>
	private void FindMushroom10( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if ( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "FindMushroom10" ) )
			{
				if( !PartyOfCharacters.g_CharacterParty.GiveItemToParty( "Magic Mushroom" ) )
				{
					TerraAegrus.genericMessageBox = new GenericMessageBox( "You have found a Magic Mushroom, but you have no room in your inventory.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
				else
				{
					string msg;

					msg = Quest.CompleteQuest( "FindMushroom10" );

					TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
			}
		}
	}
	

	/// <summary>
	/// Two-step dialog. NONE asks yes or no, and a dispatched YES opens the dialog for NPC "7". A
	/// NO matches no branch, and ProcessHotSpotReturnCode then closes the hotspot.
	/// </summary>
	private void NorthCabin( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a badly damaged farm house.  It looks like a battle took place here. Do you wish to approach this house?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			NPC npc = NPC.ReturnNPCFromID( "7" );
			TerraAegrus.genericWindow = new NPCInteraction( npc );
		}
	}
	
	
	/// <summary>
	/// Same yes/no pattern as NorthCabin. YES opens the dialog for NPC "8" directly from the
	/// lookup.
	/// </summary>
	private void WestCabin( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a well kept cabin.  There is a small garden outside and a few chickens running about.  Do you wish to knock on the door?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			TerraAegrus.genericWindow = new NPCInteraction( NPC.ReturnNPCFromID( "8" ) );
		}
	}


	/// <summary>
	/// YES opens a trade window between PartyMembers[0] and NPC "12", so the party must hold at
	/// least one member when this runs.
	/// </summary>
	private void EastCabin( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a small shop.  It's a bit rundown, but there are some people looking at some of the items for sale.  Do you wish to enter?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			TerraAegrus.genericWindow = new Transaction( PartyOfCharacters.g_CharacterParty.PartyMembers[0], NPC.ReturnNPCFromID( "12" ), TerraAegrus.CURRENT_STATE );
		}
	}
	
	
	// WhiteWall Guard Posts
	private void WhiteWallGuardPosts( GenericButton.BUTTON_PRESSED iActionCode )
	{
		// The guards' message has only an OK button. That OK is dispatched back here and moves the
		// party one step DOWN, off the wall line at Y 9, so all seven guard posts push the party
		// back the same way.
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "The White Wall guards do not let anyone pass these great walls.  The Wandering Desert is too dangerous, even for the likes of you.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.OK )
		{
			Game.ta.MoveWorldParty( Combat.Direction.DOWN, true );
		}
	}
	
	
	/// <summary>
	/// Same yes/no pattern as NorthCabin; YES opens the dialog for NPC "9".
	/// </summary>
	private void RightFarmCabin( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a farm house. It looks well kept. Do you wish to approach this house?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			TerraAegrus.genericWindow = new NPCInteraction( NPC.ReturnNPCFromID( "9" ) );
		}
	}
	
	
	/// <summary>
	/// YES starts combat only while the named monster party is alive. Once m_IsMonsterPartyDead is
	/// set, the same YES shows the empty-house search text instead. The lookup's result is
	/// dereferenced directly, so the name must match a registered monster party.
	/// </summary>
	private void BerserkerCabin( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a rundown, spooky looking farmhouse. Do you wish to approach this house?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			MonsterParty berserkerParty = MonsterParty.ReturnMonsterPartyFromName( "Berserkers In Cabin" );
			
			if( !berserkerParty.m_IsMonsterPartyDead )
			{
				TerraAegrus.m_Combat.InitCombat( berserkerParty, true );
			}
			else
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You search the house but you don't find any treasure.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
		}
	}

	
	/// <summary>
	/// Same yes/no pattern as NorthCabin; YES opens the dialog for NPC "14".
	/// </summary>
	private void SlimeInnKeeper( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a man standing in front of a large Inn.  Do you wish to approach him?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			TerraAegrus.genericWindow = new NPCInteraction( NPC.ReturnNPCFromID( "14" ) );
		}
	}
	
	
	/// <summary>
	/// Same alive-or-dead choice as BerserkerCabin, using the party named "Slimes at SlimeInn".
	/// </summary>
	private void SlimeInn( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "You see the infamous inn and from the windows you see slimes inside.  Do you wish to enter?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			MonsterParty slimePartyParty = MonsterParty.ReturnMonsterPartyFromName( "Slimes at SlimeInn" );
			
			if( !slimePartyParty.m_IsMonsterPartyDead )
			{
				TerraAegrus.m_Combat.InitCombat( slimePartyParty, true );
			}
			else
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You search the inn for more slimes, but it looks like you killed them all.  Unfortunately you don't find any treasure.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
		}
	}
	
	
	/// <summary>
	/// Same yes/no pattern as NorthCabin; YES opens the dialog for NPC "15".
	/// </summary>
	private void CrazyOldManBySlimeInn( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a small cabin that belongs to the local inn.  It looks like there is someone living inside! Do you wish to enter?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			TerraAegrus.genericWindow = new NPCInteraction( NPC.ReturnNPCFromID( "15" ) );
		}
	}
	
	
	/// <summary>
	/// CHAPTER_FINISH returns at once; every other code takes the quest path. Until
	/// KillCrystalGolem is accomplished the chapter window is shown: "Crystal Golem II" with the
	/// quest name if KillDemonWithCrystalSword is done, otherwise "Crystal Golem I" with null. For
	/// example, a party that has killed the demon but not the golem gets the second chapter.
	/// </summary>
	private void CrystalGolem( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.CHAPTER_FINISH )
		{
			return;
		}
		else if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "KillCrystalGolem" ) )
		{
			if( PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "KillDemonWithCrystalSword" ) )
			{
				Chapter.CreateChapterWindow( "Crystal Golem II", "KillCrystalGolem" );
			}
			else
			{
				Chapter.CreateChapterWindow( "Crystal Golem I", null );
			}
		}
		else
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "You see the remains of the crystal golem you've slain with the crstal sword.  You don't find anything else of interest.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
		}
	}
	
	
	/// <summary>
	/// Ignores the action code and shows the sign for whatever code is dispatched.
	/// </summary>
	private void WanderingDesertSign( GenericButton.BUTTON_PRESSED iActionCode )
	{
		TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a sign: WARNING! The Wandering Desert will drain your life force! Do not enter!", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
	}

	
	/// <summary>
	/// YES starts a new thread running TerraAegrus.BoatRide, with TOHERMIT as its start argument.
	/// The handler, and with it the dispatch, returns without waiting for the ride to finish.
	/// </summary>
	private void HermitBoatStart( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a small row boat tied to a makeshift dock.  Across the lake you see another dock.  Do you want to paddle to the other side?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			Thread thread = new Thread( TerraAegrus.BoatRide );
			thread.Start( Globals.DESTINATION.TOHERMIT );
		}
	}
	
	
	/// <summary>
	/// Mirror of HermitBoatStart that passes FROMHERMIT as the destination.
	/// </summary>
	private void HermitBoatEnd( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a small row boat tied to a makeshift dock.  Across the lake you see another dock.  Do you want to paddle to the other side?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			Thread thread = new Thread( TerraAegrus.BoatRide );
			thread.Start( Globals.DESTINATION.FROMHERMIT );
		}
	}
	
	
	/// <summary>
	/// Same yes/no pattern as NorthCabin; YES opens the dialog for NPC "16".
	/// </summary>
	private void Hermit( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a well kept hunting cabin. Do you wish to approach it?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			TerraAegrus.genericWindow = new NPCInteraction( NPC.ReturnNPCFromID( "16" ) );
		}
	}
	

	/// <summary>
	/// The kobold quest decides the branch on every dispatch. Once it is done: NONE offers a free
	/// trip and YES starts the boat thread to TODEMONISLE. Before that: NONE shows an OK-only
	/// refusal, and its OK matches nothing, so no ride can start.
	/// </summary>
	private void PurchaseTicketToDemonIsle( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "KillKoboldsWithTrunkForSextant") )
		{
			if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "Thank you for returning the ship's sextant!  Your ticket is free, of course.  Would you like to go to Demon Island right now?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
			}
			else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
			{
				Thread thread = new Thread( TerraAegrus.BoatRide );
				thread.Start( Globals.DESTINATION.TODEMONISLE );
			}
		}
		else
		{
			if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a man selling tickets to Demon Island. \"I would sell you a ticket, but we can't set sail without the ship's sextant! A kobold raiding party stole it!\"", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
		}
	}
	
	
	/// <summary>
	/// Yes/no prompt; YES starts the boat thread with FROMDEMONISLE.
	/// </summary>
	private void ReturnFromDemonIsle( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "Do you wish to return to the main land?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			Thread thread = new Thread( TerraAegrus.BoatRide );
			thread.Start( Globals.DESTINATION.FROMDEMONISLE );
		}
	}
	
	
	/// <summary>
	/// View text only; any answer code after NONE does nothing.
	/// </summary>
	private void YouSeeSwampIslandToSouth( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "Far to the south you see an island.  It looks... scary and... \"swampy\"?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
		}
	}
	
	
	/// <summary>
	/// View text only; any answer code after NONE does nothing.
	/// </summary>
	private void DemonIslandRetirement( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "If this island wasn't filled with monsters it would actually be a nice retirement location! It's remote, next to the ocean, many trees... If only you didn't have to save the world...", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
		}
	}

	
	/// <summary>
	/// Three stages. NONE opens the chapter while the demon quest is open and shows the carcass
	/// text once it is done. CHAPTER_FINISH asks whether to fight. YES starts combat with the named
	/// monster party.
	/// </summary>
	private void DemonWithCrystalSword( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "KillDemonWithCrystalSword" ) )
			{
				Chapter.CreateChapterWindow( "Demon With Crystal Sword", null );
			}
			else
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "The carcass of the demon is still there.  You gingerly walk around it.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.CHAPTER_FINISH )
		{
			// Needed because CHAPTER_FINISH is itself a dispatched answer. Without the request the
			// hotspot would close, and the YES to this prompt would never reach the combat branch.
			IgnoreShutDownRequest();
			
			TerraAegrus.genericMessageBox = new GenericMessageBox( "Are you tough enough to accept this challenge and fight the demon?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			MonsterParty monsterParty = MonsterParty.ReturnMonsterPartyFromName( "Demon with Crystal Sword" );
			TerraAegrus.m_Combat.InitCombat( monsterParty, true );
		}
	}

	
	/// <summary>
	/// YES writes the party position directly to (176, 287), one step east of the return tunnel at
	/// (175, 287). Lookups need an exact match, so arriving there does not hit the return tunnel's
	/// entry. ProcessHotSpotReturnCode then closes the dialog.
	/// </summary>
	private void TunnelToSwampIsland( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a man made tunnel leading underground.  Do you wish to enter?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			PartyOfCharacters.g_CharacterParty.m_PartyPosition = new Point( 176, 287 );
		}
	}

	
	/// <summary>
	/// Mirror of TunnelToSwampIsland. YES lands on (161, 359), one step east of the entry tunnel at
	/// (160, 359).
	/// </summary>
	private void TunnelFromSwampIsland( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a man made tunnel leading underground.  Do you wish to enter?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			PartyOfCharacters.g_CharacterParty.m_PartyPosition = new Point( 161, 359 );
		}
	}

	
	/// <summary>
	/// Road-sign entry: only NONE shows the text.
	/// </summary>
	private void WelcomeToDemonIsland( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a sign: \"Welcome to Demon Island!\".", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
		}
	}

	
	/// <summary>
	/// View text only, shown on NONE.
	/// </summary>
	private void WhiteWallRiverJunction( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "All three rivers flow *from* the Wandering Desert, far to the north.  You see no living creatures in the waters.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
		}
	}

	
	/// <summary>
	/// View text only, shown on NONE.
	/// </summary>
	private void OverLookingLandBySlimeInn( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "The land to the north east looks like acid rain fell there.  There is not too much vegetation, and only a few trees have leaves.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
		}
	}
	

	/// <summary>
	/// The monster party is looked up on every dispatch. NONE offers battle only while it is alive.
	/// YES checks again before combat, so a YES arriving after the kobolds died starts nothing.
	/// PurchaseTicketToDemonIsle gates its boat on the quest KillKoboldsWithTrunkForSextant.
	/// </summary>
	private void KoboldsWithTrunkForSextant( GenericButton.BUTTON_PRESSED iActionCode )
	{
		MonsterParty koboldsPartyParty = MonsterParty.ReturnMonsterPartyFromName( "Kobolds with Trunk" );
		
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !koboldsPartyParty.m_IsMonsterPartyDead )
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a formidable sized group of kobolds guarding a trunk.  This will most likely be a tough battle.  Do you wish to strike now?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
			}
			else
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "This is the spot where you battled the kobolds for the ship's sextant.  You don't find anything else useful here.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{			
			if( !koboldsPartyParty.m_IsMonsterPartyDead )
			{
				TerraAegrus.m_Combat.InitCombat( koboldsPartyParty, true );
			}
		}	
	}
	

	private void LichAmulet( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "LichAmulet" ) )
			{
				Chapter.CreateChapterWindow( "Lich Amulet", "LichAmulet" );
			}
			else
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "The carcass of the demon is still there.  You gingerly walk around it.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
		}
	}
	

	/// <summary>
	/// Three independent blocks keyed on two quests, with m_GeneralPurposeVar as the step counter.
	/// Not stolen: arrive, knock, enter, take. Stolen but not returned: the couple asks for the 500
	/// gold back. Both done: a locked door. The blocks are not chained with else, so a quest
	/// completed in one block is already visible to the blocks after it in the same call.
	/// </summary>
	private void HouseWith500Gold( GenericButton.BUTTON_PRESSED iActionCode )
	{
		// Trace: NONE sets the counter to 0; YES at 0 moves it to 1; YES at 1 moves it to 2; YES
		// at 2 completes YouStole500Gold. A NO at step 0 or 1 matches no branch and the hotspot
		// closes.
		if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "YouStole500Gold" ) && !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "YouReturnedThe500Gold" ) )
		{
			if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a well kept farm house. Do you wish to approach it?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
				// Reset on every fresh arrival, so an abandoned dialog starts again from the knock
				// instead of resuming mid-way.
				m_GeneralPurposeVar = 0;
			}
			else if( iActionCode == GenericButton.BUTTON_PRESSED.YES && m_GeneralPurposeVar == 0 )
			{
				// Keeps the hotspot open so the answer to the next prompt is dispatched here.
				IgnoreShutDownRequest();
				TerraAegrus.genericMessageBox = new GenericMessageBox( "Hmmm... No one is home.  Do you wish to enter?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
				m_GeneralPurposeVar = 1;
			}
			else if( iActionCode == GenericButton.BUTTON_PRESSED.YES && m_GeneralPurposeVar == 1 )
			{
				// Same reason as the step before: the box prompt needs one more answer dispatched.
				IgnoreShutDownRequest();
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You find a box with 500 gold coins!!! Will you take it?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
				m_GeneralPurposeVar = 2;
			}
			else if( iActionCode == GenericButton.BUTTON_PRESSED.YES && m_GeneralPurposeVar == 2 )
			{
				// The text returned by CompleteQuest is not shown here. The next block is checked
				// in the same call and now sees the theft, but with the counter at 2 none of its
				// branches match.
				Quest.CompleteQuest( "YouStole500Gold" );
			}
			else if( iActionCode == GenericButton.BUTTON_PRESSED.NO && m_GeneralPurposeVar == 2 )
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You leave the money where it is.  The owners of the house are probably not home.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
				m_GeneralPurposeVar = 0;
			}						
		}

		// Return dialog: NONE resets the counter to 0, YES at 0 asks about returning the gold and
		// moves it to 1, and YES at 1 checks p_PartyGold against 500.
		if( PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "YouStole500Gold" ) && !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "YouReturnedThe500Gold" ) )
		{
			if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a well kept farm house. Do you wish to approach it?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
				m_GeneralPurposeVar = 0;
			}
			else if( iActionCode == GenericButton.BUTTON_PRESSED.YES && m_GeneralPurposeVar == 0 )
			{
				IgnoreShutDownRequest();
				TerraAegrus.genericMessageBox = new GenericMessageBox( "A young couple answers the door.  The woman is crying.  Someone walked in and stole their money while they were out back. Do you wish to return the 500 gold coins that you took?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
				m_GeneralPurposeVar = 1;
			}
			else if( iActionCode == GenericButton.BUTTON_PRESSED.YES && m_GeneralPurposeVar == 1 && PartyOfCharacters.g_CharacterParty.p_PartyGold < 500 )
			{
				// Not enough gold: an OK-only message with no IgnoreShutDownRequest, so the dialog
				// closes and the counter stays at 1 until the next arrival resets it. For example,
				// 499 gold lands here and 500 takes the next branch.
				TerraAegrus.genericMessageBox = new GenericMessageBox( "Shame on you. You don't have enough money!", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
			else if( iActionCode == GenericButton.BUTTON_PRESSED.YES && m_GeneralPurposeVar == 1 && PartyOfCharacters.g_CharacterParty.p_PartyGold >= 500 )
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You give them the money.  They thank you, and they tell you they will lock the door from now on.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				// Completing YouReturnedThe500Gold switches every later visit to the third block.
				Quest.CompleteQuest( "YouReturnedThe500Gold" );
			}
		}

		// Final state: only the locked-door text on arrival.
		if( PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "YouStole500Gold" ) && PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "YouReturnedThe500Gold" ) )
		{
			if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a well kept farm house. You knock, but no one is home and the door is locked.  I guess the couple in side is more careful now.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				m_GeneralPurposeVar = 0;
			}
		}
	}

	
	/// <summary>
	/// Until SpiritGaveYouHealSpell is done, the chapter depends on the farmhouse dialog. If the
	/// gold was stolen and not returned, "Spirit No Spell" is shown with null; otherwise "Spirit
	/// Heal Spell" with the quest name. For example, returning the gold later turns a refused visit
	/// into one that gets the heal-spell chapter.
	/// </summary>
	private void SpiritForHealSpell( GenericButton.BUTTON_PRESSED iActionCode ) 
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "SpiritGaveYouHealSpell" ) )
			{
				if( PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "YouStole500Gold" ) && !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "YouReturnedThe500Gold" ) )
				{
					Chapter.CreateChapterWindow( "Spirit No Spell", null );
				}
				else
				{
					Chapter.CreateChapterWindow( "Spirit Heal Spell", "SpiritGaveYouHealSpell" );
				}
			}
			else
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "This is the location of where the spirit gave you the heal spell.  It seems quite peaceful around here.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
		}
	}

	/// <summary>
	/// The chapter is the first step, and combat starts when CHAPTER_FINISH is dispatched. No
	/// IgnoreShutDownRequest is needed here, because that code is the first answer after the
	/// arrival activation.
	/// </summary>
	private void SwampMonsterBoy( GenericButton.BUTTON_PRESSED iActionCode ) 
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "RescueSwampBoy" ) )
			{
				Chapter.CreateChapterWindow( "Swamp Boy", null );
			}
			else
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "This is the tree where the swamp monsters tied a bunch of people to eat at their leisure.  You pay your respects to the people you buried.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.CHAPTER_FINISH )
		{
			MonsterParty monsterParty = MonsterParty.ReturnMonsterPartyFromName( "Swamp Boy Monsters" );
			TerraAegrus.m_Combat.InitCombat( monsterParty, true );
		}
	}

	
	/// <summary>
	/// Yes/no prompt; YES opens a trade window between PartyMembers[0] and NPC "19", so the party
	/// must not be empty.
	/// </summary>
	private void GypsyMerchant( GenericButton.BUTTON_PRESSED iActionCode ) 
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a small camp of gypys.  One of them is a merchant and wants to show you his wares.  Do you wish to enter the camp and do a little shopping?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			TerraAegrus.genericWindow = new Transaction( PartyOfCharacters.g_CharacterParty.PartyMembers[0], NPC.ReturnNPCFromID( "19" ), TerraAegrus.CURRENT_STATE );
		}
	}
	
	
	/// <summary>
	/// Until DestroyAllThreeLichItems is done, the "All Items" chapter opens only when LichAmulet,
	/// KillCrystalGolem and LichScepter are all accomplished. A party missing any one of the three
	/// gets "No Items" with null.
	/// </summary>
	private void SwampAltar( GenericButton.BUTTON_PRESSED iActionCode ) 
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "DestroyAllThreeLichItems" ) )
			{
				if( PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "LichAmulet" ) &&
					PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "KillCrystalGolem" ) &&
					PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "LichScepter" ) )
				{
					Chapter.CreateChapterWindow( "Swamp Altar All Items", "DestroyAllThreeLichItems" );
				}
				else
				{
					Chapter.CreateChapterWindow( "Swamp Altar No Items", null );
				}
			}
			else
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox("This is the location where you destroyed the lich's three items.  The hammer is too heavy for a weapon, so you just leave it there.  The man is no where in sight.  You leave.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
		}
	}

	
	/// <summary>
	/// Every answer branch also requires the thieves to be alive. YES fights the party "Thieves
	/// Guarding Ship". NO lowers Y by one, from 200 to 199, stepping the party off this point. Once
	/// the quest is done, the arrival shows nothing.
	/// </summary>
	private void ShipOnThiefPeninsula( GenericButton.BUTTON_PRESSED iActionCode ) 
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "KillThievesGuardingShip" ) )
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a group of bandits guarding a ship. Do you wish to attack?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
			}
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES &&
				 !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "KillThievesGuardingShip" ) )
		{
			MonsterParty monsterParty = MonsterParty.ReturnMonsterPartyFromName( "Thieves Guarding Ship" );
			TerraAegrus.m_Combat.InitCombat( monsterParty, true );
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.NO &&
				 !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "KillThievesGuardingShip" ) )
		{
			PartyOfCharacters.g_CharacterParty.m_PartyPosition.Y -= 1;
		}
	}
	
	
	/// <summary>
	/// NONE picks one of three messages from the two quests: thieves alive, Moss alive, or the
	/// boarding offer. OK while the thieves live steps the party back. YES with the counter at -1
	/// starts the voyage.
	/// </summary>
	private void ShipOnPeninsula( GenericButton.BUTTON_PRESSED iActionCode ) 
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "KillThievesGuardingShip" ) )
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "The ship is not boardable! You have to kill the thieves guarding it first!", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
			else if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "KillMoss" ) )
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "The ship's captain thanks for you for resucing him, but the leader of the thieves has the key to unlock the rudder of this ship. Get the key from Moss.  He's in the tower.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
			else if( PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "KillMoss" ) )
			{
				// Marks the boarding question as pending. Only a YES with the counter at -1 starts
				// the voyage, so a YES left over from another dialog cannot.
				m_GeneralPurposeVar = -1;
				TerraAegrus.genericMessageBox = new GenericMessageBox( "Moss's key has unlocked the ship's rudder.  The ship's captain says he can take you as far as Death Ridge Island.  Do you wish to go now?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
			}
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.OK && !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "KillThievesGuardingShip" ) )
		{
			// Answering OK to the "not boardable" message lowers Y from 201 to 200.
			PartyOfCharacters.g_CharacterParty.m_PartyPosition.Y -= 1;
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES && m_GeneralPurposeVar == -1 )
		{
			// Reset before the thread starts, so the pending flag is used up by this one voyage.
			m_GeneralPurposeVar = 0;
			Thread thread = new Thread( TerraAegrus.BoatRide );
			thread.Start( Globals.DESTINATION.TODEATHRIDGEISLE ); 
		}
	}
	
	
	/// <summary>
	/// Yes/no prompt; YES starts the boat thread with FROMDEATHRIDGEISLE.
	/// </summary>
	private void ReturnFromDeathRidgeIsle( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "Do you wish to return to the main land?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			Thread thread = new Thread( TerraAegrus.BoatRide );
			thread.Start( Globals.DESTINATION.FROMDEATHRIDGEISLE );
		}
	}

	
	/// <summary>
	/// YES starts the tower fight with "TowerThief1". NONE asks the question only while KillMoss is
	/// open; once it is done the arrival shows nothing.
	/// </summary>
	private void ThiefTower( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "KillMoss" ) )
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You approach the base thief's tower.  You can bash the door down and start your attack, or you can leave and recover.  Do you wish to attack now?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
			}
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			MonsterParty monsterParty = MonsterParty.ReturnMonsterPartyFromName( "TowerThief1" );
			TerraAegrus.m_Combat.InitCombat( monsterParty, true );
		}
	}
	
	
	/// <summary>
	/// Road-sign entry: only NONE shows the text.
	/// </summary>
	private void ThiefSign( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a sign: \"This area is really safe to explore! -Lord Moss-\".", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
		}
	}
	
	
	/// <summary>
	/// NONE resets the counter to 0 and asks for the toll until DestroyThiefRoadBlock is done.
	/// Paying with enough gold ends the dialog. Refusing, or saying YES with less than 20 gold,
	/// sets the counter to -1 and keeps the hotspot open for an OK. Example: a party with 15 gold
	/// answers YES, sees the attack message, and its OK starts combat.
	/// </summary>
	private void ThiefRoadBlock( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			m_GeneralPurposeVar = 0;
			
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "DestroyThiefRoadBlock" ) )
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "As you approach the bridge a large group of heavily armed bandits surround you. One of them says, \"Pay 20 gold and we'll let you go.  Lord Moss's order\".  Do you pay 20 gold?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
			}
			else
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "The bridge is safe to cross now.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES && !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "DestroyThiefRoadBlock" ) )
		{
			if( PartyOfCharacters.g_CharacterParty.p_PartyGold < 20 )
			{
				m_GeneralPurposeVar = -1;
				IgnoreShutDownRequest();
				TerraAegrus.genericMessageBox = new GenericMessageBox( "They don't find it amusing you don't have enough gold.  They attack immediately.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
			else
			{
				// Paying ends the dialog: no follow-up prompt and no request to stay open.
				PartyOfCharacters.g_CharacterParty.p_PartyGold -= 20;
			}
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.NO && !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "DestroyThiefRoadBlock" ) )
		{
			// Counter -1 records that the next OK must start the fight.
			m_GeneralPurposeVar = -1;
			
			IgnoreShutDownRequest();
			TerraAegrus.genericMessageBox = new GenericMessageBox( "They attack immediately.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.OK && m_GeneralPurposeVar == -1 )
		{
			// Reached only after one of the attack messages set the counter to -1. An OK to "The
			// bridge is safe" arrives with the counter at 0 and does nothing.
			MonsterParty monsterParty = MonsterParty.ReturnMonsterPartyFromName( "ThiefRoadBlock" );
			TerraAegrus.m_Combat.InitCombat( monsterParty, true );
		}
	}
	
	
	/// <summary>
	/// Road-sign entry; the \n escapes put each direction on its own line of the message.
	/// </summary>
	private void HavenWhiteWallStrongHold( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a sign: \"Haven - South\nStrong Hold - West\n White Wall - North\".", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
		}
	}

	
	/// <summary>
	/// NONE asks for the fight while the GoblinsWithCauldron quest is open. Afterwards it tries to
	/// hand over the shield until SpikedShield is done, with the same full-inventory retry as the
	/// shells. When both quests are done the arrival shows nothing.
	/// </summary>
	private void GoblinsWithCauldron( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "GoblinsWithCauldron" ) )
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a formidable sized group of goblins carrying a cauldron of human remains! Yuck! Do you wish to attack these goblins now?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
			}
			else if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "SpikedShield" ) )
			{
				if( !PartyOfCharacters.g_CharacterParty.GiveItemToParty( "Spiked Shield" ) )
				{
					TerraAegrus.genericMessageBox = new GenericMessageBox( "You have found a Spiked Shield, but you have no room in your inventory.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
				else
				{
					string msg;

					msg = Quest.CompleteQuest( "SpikedShield" );

					TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
				}
			}
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			MonsterParty monsterParty = MonsterParty.ReturnMonsterPartyFromName( "GoblinsWithCauldron" );
			TerraAegrus.m_Combat.InitCombat( monsterParty, true );
		}
	}
	
	
	/// <summary>
	/// Text only. Which message appears depends on whether GoblinsWithCauldron is accomplished.
	/// </summary>
	private void FishingManLookingAtGoblins( GenericButton.BUTTON_PRESSED iActionCode )
	{		
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "GoblinsWithCauldron" ) )
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a man fishing by the river.  When you approach he says to look across the river.  You can barely make out some sort of encampment.  He says there are goblins there. \"Go kill them.\", says, and goes back to fishing.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
			else
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a man fishing by the river.  He thanks you for killing the goblins.  He says he knew some of the people that were in the cauldron. \"Thank you for putting them to rest.\", and goes back to fishing.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
		}
	}
	
	/// <summary>
	/// NONE opens the chapter until ObtainedElegantArmor is done, and CHAPTER_FINISH hands over the
	/// armor. With a full inventory the quest stays open, so the next arrival opens the chapter
	/// again and the hand-over is retried.
	/// </summary>
	private void ElegantArmorInCave( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "ObtainedElegantArmor" ) )
			{
                Chapter.CreateChapterWindow("ElegantArmorInCave");
			}
			else
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You enter the cave where you found the magic armor.  You find nothing else of interest. You can come back to spot after you've cleared some room in your inventory.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.CHAPTER_FINISH )
		{
			if( !PartyOfCharacters.g_CharacterParty.GiveItemToParty( "Elegant Armor of Steel" ) )
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You have found magic armor, but you have no room in your inventory.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
			else
			{
				string msg;

				msg = Quest.CompleteQuest( "ObtainedElegantArmor" );

				TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
		}
	}
	
	/// <summary>
	/// NONE either offers the fight or, once the undead party is dead and the bow is not yet owned,
	/// retries the hand-over. CHAPTER_FINISH performs the same hand-over. The quest is completed
	/// only when GiveItemToParty succeeds, so a full inventory leaves the bow claimable on a later
	/// visit.
	/// </summary>
	private void RainBowFairy( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "ObtainedRainBow" ) )
			{
				MonsterParty monsterParty = MonsterParty.ReturnMonsterPartyFromName( "UndeadAttackingRainBowFairy" );
				
				if( monsterParty.m_IsMonsterPartyDead )
				{
					if( !PartyOfCharacters.g_CharacterParty.GiveItemToParty( "Rain Bow" ) )
					{
						TerraAegrus.genericMessageBox = new GenericMessageBox( "You have been given a powerful bow, but you have no room in your inventory! Clear up some space and come back to this place to clain your prize.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
					}
					else
					{
						string msg;
		
						msg = Quest.CompleteQuest( "ObtainedRainBow" );
		
						TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
					}
				}
				else
				{
					TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a small childlike creature jumping from tree branch to tree branch, shooting arrows into a horde of undead that are trying to catch her.  You cannot tell if the undead are ignoring you, or if they just haven't seen you yet. Do you wish to attack the undead now?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
				}
			}
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			// Keeps the hotspot open after combat starts, so the next code sent while the party
			// stays on this point, such as CHAPTER_FINISH, is dispatched here again.
			IgnoreShutDownRequest();
			
			MonsterParty monsterParty = MonsterParty.ReturnMonsterPartyFromName( "UndeadAttackingRainBowFairy" );
			TerraAegrus.m_Combat.InitCombat( monsterParty, true );
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.CHAPTER_FINISH )
		{
			if( !PartyOfCharacters.g_CharacterParty.GiveItemToParty( "Rain Bow" ) )
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You have been given a powerful bow, but you have no room in your inventory! Clear up some space and come back to this place to clain your prize.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
			else
			{
				string msg;
			
				msg = Quest.CompleteQuest( "ObtainedRainBow" );
			
				TerraAegrus.genericMessageBox = new GenericMessageBox( msg, TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
		}

	}
	
	/// <summary>
	/// View text only, shown on NONE.
	/// </summary>
	private void WhaleCarcass( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "You find the carcass of a large whale.  It seems the Wandering Desert is not only killing life on land, but also life in the oceans.  This is very troubling.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
		}
	}
	
	/// <summary>
	/// Yes/no prompt; YES opens a healer window for NPC "50" rather than a dialog or shop.
	/// </summary>
	private void SwampusHealer( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a rundown little cabin in the middle of the swamp.  Do you wish to approach?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			TerraAegrus.genericWindow = new NPCHealer( NPC.ReturnNPCFromID( "50" ) );
		}
	}
	
	/// <summary>
	/// NONE offers the assault until the Outpost1 quest is done, then shows the search text. YES
	/// fights the monster party with the same name.
	/// </summary>
	private void Outpost1( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "Outpost1" ) )
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a fortified outpost bristling with armed trolls and orcs.   You see a blood red flag flying on the roof.  Storming this output will be hard work, but destroying this will be a severe blow to the lich's army.  Do you wish to attach now?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
			}
			else
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You search the destroyed fort but you don't find any more treasure.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			MonsterParty monsterParty = MonsterParty.ReturnMonsterPartyFromName( "Outpost1" );
			TerraAegrus.m_Combat.InitCombat( monsterParty, true );
		}
	}
	
	
	/// <summary>
	/// Same flow as Outpost1 with the name Outpost2 for both quest and monster party.
	/// </summary>
	private void Outpost2( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "Outpost2" ) )
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a fortified outpost bristling with armed trolls and orcs.   You see a flag with 3 skulls flying on the roof.  Storming this output will be hard work, but destroying this will be a severe blow to the lich's army.  Do you wish to attach now?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
			}
			else
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You search the destroyed fort but you don't find any more treasure.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			MonsterParty monsterParty = MonsterParty.ReturnMonsterPartyFromName( "Outpost2" );
			TerraAegrus.m_Combat.InitCombat( monsterParty, true );
		}
	}
	
	
	/// <summary>
	/// Same flow as Outpost1 with the name Outpost3 for both quest and monster party.
	/// </summary>
	private void Outpost3( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "Outpost3" ) )
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a fortified outpost bristling with armed trolls and orcs.   You see a flag with 2 spears flying on the roof.  Storming this output will be hard work, but destroying this will be a severe blow to the lich's army.  Do you wish to attach now?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
			}
			else
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You search the destroyed fort but you don't find any more treasure.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			MonsterParty monsterParty = MonsterParty.ReturnMonsterPartyFromName( "Outpost3" );
			TerraAegrus.m_Combat.InitCombat( monsterParty, true );
		}
	}
	
	
	/// <summary>
	/// Same flow as Outpost1 with the name Outpost4 for both quest and monster party.
	/// </summary>
	private void Outpost4( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "Outpost4" ) )
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You see a fortified outpost bristling with armed trolls and orcs.   You see a flag with a burning fist flying on the roof.  Storming this output will be hard work, but destroying this will be a severe blow to the lich's army.  Do you wish to attach now?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
			}
			else
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "You search the destroyed fort but you don't find any more treasure.", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			MonsterParty monsterParty = MonsterParty.ReturnMonsterPartyFromName( "Outpost4" );
			TerraAegrus.m_Combat.InitCombat( monsterParty, true );
		}
	}
	
	
	/// <summary>
	/// NONE offers the fight until killgoblinandsaveslaves is done, then shows the victory text.
	/// YES fights "Goblins And Slaves".
	/// </summary>
	private void GoblinsAndSlaves( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "killgoblinandsaveslaves" ) )
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "Do you want to engage the Goblins?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_YESNO );
			}
			else
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "Mark this day as the day you freed the slaves from the awful goblins!", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
		}
		else if( iActionCode == GenericButton.BUTTON_PRESSED.YES )
		{
			MonsterParty monsterParty = MonsterParty.ReturnMonsterPartyFromName( "Goblins And Slaves" );
			TerraAegrus.m_Combat.InitCombat( monsterParty, true );
		}
	}
	
	
	/// <summary>
	/// The first arrival marks StuckInGolemValley and shows the warning; every later arrival shows
	/// the second text.
	/// </summary>
	private void GolemFort( GenericButton.BUTTON_PRESSED iActionCode )
	{
		if( iActionCode == GenericButton.BUTTON_PRESSED.NONE )
		{
			if( !PartyOfCharacters.g_CharacterParty.IsQuestAccomplished( "StuckInGolemValley" ) )
			{
				// Uses the three-argument overload and does not show its result; the message below
				// is fixed text.
				Quest.CompleteQuest( "StuckInGolemValley", false, false );
				TerraAegrus.genericMessageBox = new GenericMessageBox( "Fools! What are you doing here! Don't you know there is no way out of this valley?", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
			else
			{
				TerraAegrus.genericMessageBox = new GenericMessageBox( "The only way out is the way you came in!", TerraAegrus.CURRENT_STATE, GenericMessageBox.SCREEN_LOC_WORLD_MAP, GenericMessageBox.MB_OK );
			}
		}
	}



    /// <summary>
    /// Step counter shared by HouseWith500Gold, ShipOnPeninsula and ThiefRoadBlock. It is static,
    /// so all HotSpots instances and all three handlers share one value. HouseWith500Gold and
    /// ThiefRoadBlock reset it to 0 on arrival, and ShipOnPeninsula sets it to -1 only when it asks
    /// the boarding question.
    /// </summary>
    private static int m_GeneralPurposeVar = 0;
}
