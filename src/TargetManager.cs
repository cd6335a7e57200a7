/*
 * Drives targeting for combat and the party. EnableTargeting records a target type, raises a
 * waiting flag, picks the mouse pointer and gives letters to eligible combatants. Each frame,
 * DetermineIfMouseIsAboveTarget marks whatever lies under the offset mouse hotspot as targeted,
 * and ReturnMouseClickTarget turns a click into a character, a ground point or null.
 * DisableAllTargetting undoes all of this. Hit tests share one static rectangle that is moved
 * before each test, and party slots sit 96 pixels apart. A separate warning slot plays an error
 * sound when set and shows its message until WARNING_DURATION has passed.
 */
using System;
using System.Drawing;

// Checks for enabling targetting and for targetting boxes for Sword and Bow and Arrow types of Attacks.  Checks for the fireball. 
// Checks for mouse behaviors involving spells.  This is mostly used with combat related. 

public class TargetManager
{
    /// <summary>
    /// The kind of targeting in progress. It selects the mouse pointer, which characters get
    /// letters, how hovering is tested and how a click is resolved.
    /// </summary>
    public enum TYPE
    {
        NONE,
        SWORD,
        BOWARROW,
        GENERICSPELL,
    }

    // used with combat only
    public enum WARNING
    {
        NONE,

        WAIT_FOR_SPELL,
        NO_RANGED_WEAPON,
        NO_MELEE_WEAPON,
        NO_ADJACENT_ENEMIES,
        CHAR_IS_DEAD,
        CHAR_IS_ALIVE,
        PRESS_TALK,
        FLAMEWALL_SAME_LOC,
    }

    /// <summary>
    /// new WARNING() is the enum's zero value, NONE, so no message is drawn until SetWarning stores
    /// another value.
    /// </summary>
    TargetManager.WARNING m_Warning = new WARNING();

    /// <summary>
    /// EnableTargeting raises this for any type other than NONE. The hover pass and the effect
    /// drawing do nothing while it is false.
    /// </summary>
    bool m_IsWaitingForUserToSelectTarget = false;
    TargetManager.TYPE m_TargetType = TYPE.NONE;

    // returns the current targetting type
    public TargetManager.TYPE GetCurrentTargetting()
    {
        return m_TargetType;
    }

    // is the user waiting to select a target
    public bool IsWaitingForUserToSelectTarget()
    {
        return m_IsWaitingForUserToSelectTarget;
    }


    /// <summary>
    /// Must run before a click is resolved, because ReturnMouseClickTarget reads the type stored
    /// here during combat. The waiting flag is raised first and lowered again only for NONE. An
    /// unrecognised type is logged, but it still leaves the flag raised and the pointer at POINT.
    /// </summary>
    public void EnableTargeting(TYPE type)
    {

        m_TargetType = type;
        m_IsWaitingForUserToSelectTarget = true;

        MyMouse.POINTER pointer = MyMouse.POINTER.POINT;

        switch (type)
        {
            case TYPE.NONE:
                pointer = MyMouse.POINTER.POINT;
                m_IsWaitingForUserToSelectTarget = false;
                break;

            case TYPE.SWORD:
                pointer = MyMouse.POINTER.SWORD;
                SetLetterToPotentalTargets(true /*Target_ monster */, true /*Adjacent _*/);
                break;

            case TYPE.BOWARROW:
                pointer = MyMouse.POINTER.BOWARROW;
                SetLetterToPotentalTargets(true /*Target_ monster */, false/*Adjacent _*/);
                break;

            case TYPE.GENERICSPELL:
                pointer = MyMouse.POINTER.SPELL;

                // Spell targeting depends on the missile of the spell being cast. Non-missile
                // spells letter living non-monsters, and single-target missiles letter living
                // monsters. FIREBALL and FLAMEWALL assign no letters because they aim at a ground
                // area, and missile types not listed here also assign none.
                switch (TerraAegrus.m_Managers.m_MagicSpellManager.ReturnMissileType())
                {
                    case Missile.TYPE.NOTAMISSILE:
                        SetLetterToPotentalTargets(false /*Target_ monster */, false/*Adjacent _*/);
                        break;

                    case Missile.TYPE.STUN:
                    case Missile.TYPE.ACIDBALL:
                    case Missile.TYPE.FIREBOLT:

                        SetLetterToPotentalTargets(true  /*Target_ monster */, false/*Adjacent _*/);
                        break;

                    case Missile.TYPE.FIREBALL:
                        // nothing to do
                        break;
                    case Missile.TYPE.FLAMEWALL:
                        // nothing to do
                        break;
                }

                break;

            default:
                Log.WriteToLog("***Error: Unknown target type: " + type);
                break;
        }

        MyMouse.ChangeMousePointer(pointer);
    }

	// assign letters to targets_ is a general method used in combat only
    private void SetLetterToPotentalTargets(bool targetEnemies, bool targetAdjacent)
    {
        // Outside combat this does nothing. In combat it clears every combatant's letter, then
        // hands out 'a', 'b', 'c' and so on, in g_AllCombatants order, to living characters that
        // qualify. Monsters qualify when targetEnemies is true, limited to adjacent ones when
        // targetAdjacent is true; otherwise non-monsters qualify. For example, with monsters M1
        // dead, M2 alive and M3 alive, a bow attack labels M2 'a' and M3 'b'.
        if (TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.COMBAT)
        {
            char month = 'a';
            foreach (BaseCharacter baseCharacter in Combat.g_AllCombatants)
            {
                baseCharacter.p_TargettingID = null;

                if (targetEnemies && baseCharacter.p_IsMonster && !baseCharacter.p_IsDead)
                {
                    if (!targetAdjacent)
                    {
                        baseCharacter.p_TargettingID = month;
                        month++;
                    }
                    else
                    {
                        // The current combatant is cast to Character to read its adjacent
                        // positions. A monster gets a letter only if its fighting position is in
                        // that list.
                        if (((Character)TerraAegrus.m_Combat.GetCurrentCombatant()).m_PossilbAdjacentEnemyPoints.Contains(baseCharacter.p_FightingPosition))
                        {
                            baseCharacter.p_TargettingID = month;
                            month++;
                        }

                    }
                }
                else if (!targetEnemies && !baseCharacter.p_IsMonster && !baseCharacter.p_IsDead)
                {
                    baseCharacter.p_TargettingID = month;
                    month++;
                }


            }
        }
    }
	
	// used for combat => targetting to clear letters
    private void ClearAllLettersFromTargest()
    {
        // Outside combat the letters are cleared on party members instead of on combatants.
        if (TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.COMBAT)
        {
            foreach (BaseCharacter baseCharacter in Combat.g_AllCombatants)
            {
                baseCharacter.p_TargettingID = null;
            }
        }
        else
        {
            foreach (Character character in PartyOfCharacters.g_CharacterParty.PartyMembers)
            {
                character.p_TargettingID = null;
            }
        }
    }

    /// <summary>
    /// Clears letters and targeted flags, on combatants during combat and on party members
    /// otherwise. It then calls EnableTargeting(NONE), which lowers the waiting flag and restores
    /// the POINT pointer.
    /// </summary>
    public void DisableAllTargetting()
    {
        ClearAllLettersFromTargest();

        if (TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.COMBAT)
        {
            foreach (BaseCharacter baseCharacter in Combat.g_AllCombatants)
            {
                baseCharacter.m_bIsTargetted = false;
            }
        }
        else
        {
            foreach (Character character in PartyOfCharacters.g_CharacterParty.PartyMembers)
            {
                character.m_bIsTargetted = false;
            }
        }

        EnableTargeting(TYPE.NONE);
    }

    /// <summary>
    /// Scratch point, size and rectangle shared by the hit tests below and by every instance.
    /// Rectangle is a struct, so each test sets Location, and in one method also Size, on this
    /// stored value before calling Contains. The last position set stays in place between calls.
    /// </summary>
    static Point m_APoint = new Point();
    static Size m_ASize = new Size(64, 64);
    static Rectangle m_ARect = new Rectangle(m_APoint, m_ASize);


    // Determine which characters people will be able to target using the mouse. 
    public void DetermineIfMouseIsAboveTarget(TerraAegrus.STATE worldMapState) // or combat
    {
        // Skips everything while a missile is in flight. Otherwise, if a target is awaited, it
        // updates targeted flags for the given state, reading the waiting flag through
        // TerraAegrus.m_Managers.m_TargetManager. The hotspot is the mouse position shifted by
        // MOUSE_HOTSPOT_OFFSET on both axes.
        if (TerraAegrus.m_Managers.m_MissileManager.IsMissileInFlight())
        {
            // NoOP
        }else
        {
            Point aBiggerHotSpot = new Point(MyMouse.MOUSE_SCREEN_LOC.X + MyMouse.MOUSE_HOTSPOT_OFFSET, MyMouse.MOUSE_SCREEN_LOC.Y + MyMouse.MOUSE_HOTSPOT_OFFSET);
            if (TerraAegrus.m_Managers.m_TargetManager.IsWaitingForUserToSelectTarget())
            {
                switch (worldMapState)
                {

                    case TerraAegrus.STATE.WORLDMAP:
                    case TerraAegrus.STATE.TOWN:
                        foreach (Character character in PartyOfCharacters.g_CharacterParty.PartyMembers)
                        {
                            m_APoint.X = 723;
                            // Each party member has a 64 by 64 box at X 723 whose top moves down
                            // 96 pixels per p_Identifier. For identifier 2 it starts at (723,
                            // 301), and Rectangle.Contains accepts X 723–786 and Y 301–364.
                            m_APoint.Y = 109 + 96 * character.p_Identifier;
                            m_ARect.Location = m_APoint;
                            if (m_ARect.Contains(aBiggerHotSpot))
                            {
                                character.m_bIsTargetted = true;
                            }
                            else
                            {
                                character.m_bIsTargetted = false;
                            }
                        }

                        break;

                    case TerraAegrus.STATE.COMBAT:
                        switch (GetCurrentTargetting())
                        {
                            case TargetManager.TYPE.BOWARROW:
                                TargetBaseCharacterIfMouseIsOver(aBiggerHotSpot, true /*target Monster_*/);
                                break;

                            case TargetManager.TYPE.GENERICSPELL:

                                // FireBall and FlameWalls are different because their targetting system is different.
                                switch (TerraAegrus.m_Managers.m_MagicSpellManager.ReturnMissileType())
                                {
                                    case Missile.TYPE.FIREBALL:

                                        // Snaps the raw mouse position, without the hotspot
                                        // offset, to the 32-pixel grid and moves two cells up and
                                        // left to place the fireball area. A mouse at (150, 200)
                                        // gives (128 - 64, 192 - 64) = (64, 128).
                                        m_APoint.X = (MyMouse.MOUSE_SCREEN_LOC.X / 32) * 32 - 64;
                                        m_APoint.Y = (MyMouse.MOUSE_SCREEN_LOC.Y / 32) * 32 - 64;
                                        Combat.fireBallRect.Location = m_APoint;
                                        TargetBaseCharacterIfMouseIsOver(aBiggerHotSpot, true /*target Monster_*/);
                                        break;

                                    case Missile.TYPE.FLAMEWALL:
                                    case Missile.TYPE.FORCEFIELD:
                                        // Wall-type spells use the grid cell under the raw mouse
                                        // position without the two-cell shift, so (150, 200) gives
                                        // (128, 192).
                                        m_APoint.X = (MyMouse.MOUSE_SCREEN_LOC.X / 32) * 32;
                                        m_APoint.Y = (MyMouse.MOUSE_SCREEN_LOC.Y / 32) * 32;
                                        Combat.FlameWall.SetFlameWallTargetingLoc(m_APoint.X, m_APoint.Y);
                                        TargetBaseCharacterIfMouseIsOver(aBiggerHotSpot, true /*target Monster_*/);
                                        break;

                                    case Missile.TYPE.NOTAMISSILE:
                                        TargetBaseCharacterIfMouseIsOver(aBiggerHotSpot, false /*target Monster_*/); // look for AC or player characters
                                        break;

                                    default:
                                        TargetBaseCharacterIfMouseIsOver(aBiggerHotSpot, true /*target Monster_*/);
                                        break;
                                }

                                break;

                            // Sword hovering reconsiders only monsters standing on positions
                            // adjacent to the current combatant. A monster elsewhere keeps
                            // whatever flag it had, while every non-monster combatant is cleared.
                            case TargetManager.TYPE.SWORD:
                                foreach (BaseCharacter baseCharacter in Combat.g_AllCombatants)
                                {
                                    if (baseCharacter.p_IsMonster)
                                    {
                                        if (((Character)TerraAegrus.m_Combat.GetCurrentCombatant()).m_PossilbAdjacentEnemyPoints.Contains(baseCharacter.p_FightingPosition))
                                        {
                                            bool bSet = false;
                                            if (new Rectangle(baseCharacter.p_FightingPosition, new Size(64, 64)).Contains(aBiggerHotSpot))
                                            {
                                                bSet = true;
                                            }
                                            baseCharacter.m_bIsTargetted = bSet;
                                        }
                                    }
                                    else
                                    {
                                        baseCharacter.m_bIsTargetted = false;
                                    }
                                }


                                break;
                        }

                        break;
                }

            }
        }
    }

    
    /// <summary>
    /// Touches only combatants on the requested side. Living ones are flagged when the hotspot
    /// falls in their box, and here the test includes the right and bottom edges, X to X + 64. Dead
    /// ones are cleared, and the other side's flags are left as they were.
    /// </summary>
    private void TargetBaseCharacterIfMouseIsOver(Point hotspot, bool isTargetMonster)
    {
        bool bTargetFoundOnPartyMember = false;
        foreach (BaseCharacter baseCharacter in Combat.g_AllCombatants)
        {
            if (baseCharacter.p_IsMonster == isTargetMonster)
            {
                if (!baseCharacter.p_IsDead)
                {
                    if (hotspot.X >= baseCharacter.p_FightingPosition.X &&
                        hotspot.X <= baseCharacter.p_FightingPosition.X + 64 &&
                        hotspot.Y >= baseCharacter.p_FightingPosition.Y &&
                        hotspot.Y <= baseCharacter.p_FightingPosition.Y + 64)
                    {
                        baseCharacter.m_bIsTargetted = true;
                        bTargetFoundOnPartyMember = true;
                    }
                    else
                    {
                        baseCharacter.m_bIsTargetted = false;
                    }
                }
                else
                {
                    baseCharacter.m_bIsTargetted = false;
                }
            }
        }

        // The party-slot test runs only when no combatant was hit and the non-monster side is
        // being aimed at. A hit on a combatant therefore leaves party-slot flags unchanged.
        if (!bTargetFoundOnPartyMember)
        {
            if (!isTargetMonster)
            {
                foreach (Character character in PartyOfCharacters.g_CharacterParty.PartyMembers)
                {
                    m_APoint.X = 723;
                    m_APoint.Y = 109 + 96 * character.p_Identifier;
                    m_ARect.Location = m_APoint;
                    if (m_ARect.Contains(hotspot))
                    {
                        character.m_bIsTargetted = true;
                    }
                    else
                    {
                        character.m_bIsTargetted = false;
                    }
                }
            }
        }

    }

    // Returns the character or ground location that was clicked, depending on the targetting type.
	public object ReturnMouseClickTarget( TerraAegrus.STATE worldMapState, Point hotSpotLoc)
    {
        // In the world map or town, returns the first party member whose 183 by 93 box at (610, 86
        // + 96 × p_Identifier) contains the point; for identifier 1 that is X 610–792 and Y
        // 182–274. In combat, returns a combatant or a ground point chosen by the stored target
        // type and current missile. Returns null when nothing matches, for TYPE.NONE, or for any
        // other state.
        object targetOrLocation = null;

        switch (worldMapState)
        {

            case TerraAegrus.STATE.WORLDMAP:
            case TerraAegrus.STATE.TOWN:
                foreach (Character character in PartyOfCharacters.g_CharacterParty.PartyMembers)
                {
                    Point location = new Point(610, 86 + 96 * character.p_Identifier);
                    Rectangle charRect = new Rectangle(location, new Size(183, 93));
                    if (charRect.Contains(hotSpotLoc))
                    {
                        targetOrLocation = character;
                        break;
                    }
                }

                break;

            case TerraAegrus.STATE.COMBAT:
                switch (TerraAegrus.m_Managers.m_TargetManager.GetCurrentTargetting())
                {
                    case TargetManager.TYPE.SWORD:
                        targetOrLocation = ReturnBaseCharacterFromMousePoint(hotSpotLoc, true /* Target monster */);
                        break;

                    case TargetManager.TYPE.BOWARROW:
                        targetOrLocation = ReturnBaseCharacterFromMousePoint(hotSpotLoc, true /*Target monster */);
                        break;

                    case TargetManager.TYPE.GENERICSPELL:

                        switch (TerraAegrus.m_Managers.m_MagicSpellManager.ReturnMissileType())
                        {
                            case Missile.TYPE.FIREBOLT:
                            case Missile.TYPE.ACIDBALL:
                            case Missile.TYPE.STUN:
                                targetOrLocation = ReturnBaseCharacterFromMousePoint(hotSpotLoc, true /*Target Monster */); // look for monster
                                break;

                            case Missile.TYPE.NOTAMISSILE:
                                targetOrLocation = ReturnBaseCharacterFromMousePoint(hotSpotLoc, false); // look for AC or player characters
                                break;

                            // Every other missile type, including FIREBALL, FLAMEWALL and
                            // FORCEFIELD, resolves to a ground point instead of a character. It
                            // resolves to null if the point lies outside the allowed area.
                            default:
                                targetOrLocation = ReturnPointIfGroundPointValid(hotSpotLoc);
                                break;
                        }

                        break;
                }

                break;
        }

        return targetOrLocation;
    }

    // determines which character was clicked during combat
    private object ReturnBaseCharacterFromMousePoint(Point mousePoint, bool bIsTargetMonster)
    {
        // Returns the first living combatant on the requested side, in g_AllCombatants order,
        // whose 64 by 64 box contains the point, so overlapping boxes resolve to the earlier
        // combatant. The shared rectangle's size is reset first. For the non-monster side the
        // fixed party slots are tried next, and null means nothing was hit.
        foreach (BaseCharacter baseCharacter in Combat.g_AllCombatants)
        {
            if (baseCharacter.p_IsMonster == bIsTargetMonster)
            {
                if (!baseCharacter.p_IsDead)
                {
                    m_ASize.Width = 64; m_ASize.Height = 64;
                    m_ARect.Size = m_ASize;
                    m_ARect.Location = baseCharacter.p_FightingPosition;
                    if (m_ARect.Contains(mousePoint))
                    {
                        return baseCharacter;
                    }
                }
            }
        }

        if (!bIsTargetMonster)
        {
            foreach (Character character in PartyOfCharacters.g_CharacterParty.PartyMembers)
            {
                m_APoint.X = 723;
                m_APoint.Y = 109 + 96 * character.p_Identifier;
                m_ARect.Location = m_APoint;
                if (m_ARect.Contains(mousePoint))
                {
                    return character;
                }
            }

        }
		
        return null;
    }
	
    /// <summary>
    /// Accepts only points left of X 608 and above Y 576; anything at or past either limit is
    /// logged and gives null. For example, (608, 10) is rejected, while (607, 575) is returned as a
    /// boxed Point.
    /// </summary>
    private object ReturnPointIfGroundPointValid(Point groundPoint)
    {
        if (groundPoint.X >= 608 || groundPoint.Y >= 576)
        {
            Log.WriteToLog("***Info: Invalid ground point: " + groundPoint);
            return null;
        }

        return groundPoint;
    }


    // ex: special for fireballs
    public void DrawAnyTargettingSpecialEffetcs()
    {
        // Draws a red aiming circle around the offset hotspot while a fireball is being targeted
        // and no missile is in flight. Other types and missiles draw nothing here.
        if (TerraAegrus.m_Managers.m_MissileManager.IsMissileInFlight())
        {
            // NoOP

        }else
        {
            if (TerraAegrus.m_Managers.m_TargetManager.IsWaitingForUserToSelectTarget())
            {
                TargetManager.TYPE aType = TerraAegrus.m_Managers.m_TargetManager.GetCurrentTargetting();
                switch (aType)
                {
                    case TargetManager.TYPE.GENERICSPELL:

                        Missile.TYPE missileType = TerraAegrus.m_Managers.m_MagicSpellManager.ReturnMissileType();
                        switch (missileType)
                        {
                            case Missile.TYPE.FIREBALL:
                                // position with offset_ & draw circle. 
                                OnPaintHelper.DrawCircle(new Point(MyMouse.MOUSE_SCREEN_LOC.X + MyMouse.MOUSE_HOTSPOT_OFFSET, MyMouse.MOUSE_SCREEN_LOC.Y + MyMouse.MOUSE_HOTSPOT_OFFSET),
                                    112, 2, Color.Red);
                                break;


                        }

                        break;
                }
            }
        }
    }

	// warnings system for the combat.
    public void SetWarning(TargetManager.WARNING warningType)
    {
        // Any warning other than NONE plays the error sound. Every call, NONE included, restarts
        // the display timer, so repeating a warning keeps it on screen longer.
        if (warningType != WARNING.NONE)
        { 
            TerraAegrus.soundController.PlaySound(@"SoundData\Error.wav");
        }

        m_DrawWarningElapsedTime = 0;
        m_Warning = warningType;
    }

    public TargetManager.WARNING GetWarning()
    {
        return m_Warning; 
    }

    float m_DrawWarningElapsedTime = 0;

    /// <summary>
    /// Call once per frame with the time since the last frame. The timer is checked before drawing,
    /// and clearing goes through SetWarning(NONE), so the frame that passes the duration draws
    /// nothing. With 1.0 per call, a warning shows at totals 1, 2 and 3 and is cleared on the
    /// fourth call, when 4.0 &gt; 3.0.
    /// </summary>
    public void DrawWarning(float elapsedTime)
    {
        if (m_Warning != WARNING.NONE)
        {
            m_DrawWarningElapsedTime += elapsedTime;
            if (m_DrawWarningElapsedTime > TargetManager.WARNING_DURATION)
            {
                SetWarning(WARNING.NONE);
            }

            // Each warning other than NONE has its own message, drawn in white at the fixed point
            // (180, 550).
            Point drawAt = new Point(180, 550);
            switch (m_Warning)
            {
                case WARNING.NO_ADJACENT_ENEMIES:
                    TerraAegrus.m_FontEngine.DrawText("There are no adjacent enemies!", drawAt, Color.White);
                    break;

                case WARNING.NO_MELEE_WEAPON:
                    TerraAegrus.m_FontEngine.DrawText("You must equip a melee weapon!", drawAt, Color.White);
                    break;

                case WARNING.NO_RANGED_WEAPON:
                    TerraAegrus.m_FontEngine.DrawText("You must equip a ranged weapon!", drawAt, Color.White);
                    break;

                case WARNING.WAIT_FOR_SPELL:
                    TerraAegrus.m_FontEngine.DrawText("Please wait for current spell to finish.", drawAt, Color.White);
                    break;

                case WARNING.CHAR_IS_DEAD:
                    TerraAegrus.m_FontEngine.DrawText("Character is dead! Cast spell cancelled", drawAt, Color.White);
                    break;

                case WARNING.CHAR_IS_ALIVE:
                    TerraAegrus.m_FontEngine.DrawText("Character is alive! Cast spell cancelled", drawAt, Color.White);
                    break;

                case WARNING.PRESS_TALK:
                    TerraAegrus.m_FontEngine.DrawText("Press the Talk button to talk to this person.", drawAt, Color.White);
                    break;
                case WARNING.FLAMEWALL_SAME_LOC:
                    TerraAegrus.m_FontEngine.DrawText("Cannot stack Flame Walls!", drawAt, Color.White);
                    break;
            }
        }
    }


    /// <summary>
    /// How long a warning stays up, in the same units as the elapsedTime passed to DrawWarning.
    /// </summary>
    public const float WARNING_DURATION = 3.0f;
}
