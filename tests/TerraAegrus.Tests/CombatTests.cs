/*
 * Drives the running game through its static state from xUnit. Each test rebuilds a four-member
 * party with NewParty, starts a fight through the same window and key handling a player uses, then
 * moves time on by calling Frame or the missile manager directly rather than through a render
 * loop. PlayersTurn gates every action on a quiet board, and PlayPartyMember or a PassTurn click
 * stands in for the player. The collection attribute keeps these tests from running in parallel
 * with others of the same xUnit collection, which matters because TerraAegrus, Combat and
 * Utility.Rnd are shared statics.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Xunit;

/// <summary>
/// Fights: an encounter fought turn by turn to victory or to the party's death, a missile from
/// launch to hit, and the damage, armour and hit rules.
/// </summary>
[Collection("Game")]
public class CombatTests
{
    private const float FRAME = 0.1f;   // seconds per simulated frame, more than Combat.COMBAT_SPEED

    private static Combat Fight { get { return TerraAegrus.m_Combat; } }
    private static MissileManager Missiles { get { return TerraAegrus.m_Managers.m_MissileManager; } }

    /// <summary>
    /// A new game whose party is four companions, made up as PartyConfirmation does, standing on
    /// wooded ground, with random encounters kept away.
    /// </summary>
    private static Character[] NewParty()
    {
        // Each test starts from a new game, and the party is then written into the static
        // PartyOfCharacters.g_CharacterParty that the helpers read.
        GameFixture.NewGame();
        PartyOfCharacters party = PartyOfCharacters.g_CharacterParty;
        for (int i = 0; i < 4; i++)
        {
            // Slot i gets what CloneCharacter returns for the i-th companion template, and
            // p_Identifier is set to the slot number, 0 to 3.
            party.PartyMembers[i] = Globals.g_CompanionsXML[i].CloneCharacter();
            party.PartyMembers[i].p_Identifier = i;
        }
        foreach (Character c in party.PartyMembers)
        {
            // Hit and magic points start full and p_IsMonster is cleared, so PlayersTurn and
            // PlayPartyMember treat all four as party members.
            c.p_CurrentHitPoints = c.p_MaxHitPoints;
            c.p_CurrentMagicPoints = c.p_MaxMagicPoints;
            c.p_IsMonster = false;
        }
        party.m_bGaveFirstCombatDialog = true;
        party.p_AfterCombatModifier = 1000000;
        PartyOfCharacters.m_TerrainType = Globals.TERRAIN.TREES;
        Game.ta.ManageButtons();
        return party.PartyMembers;
    }

    private static MonsterParty Encounter(string name)
    {
        // First throws InvalidOperationException when no monster party in
        // Globals.g_GlobalMonsterPartyList has that name, which fails the test at once.
        return Globals.g_GlobalMonsterPartyList.First(mp => mp.m_MonsterPartyName == name);
    }

    /// <summary>InitCombat shows "Prepare for combat"; Enter closes it and the fight begins.</summary>
    private static void StartCombat(MonsterParty monsters)
    {
        Fight.InitCombat(monsters, false);
        Assert.IsType<PrepareForCombat>(TerraAegrus.genericWindow);
        Game.ta.HandleKeyPress(13);
        Assert.Null(TerraAegrus.genericWindow);
        Assert.Equal(TerraAegrus.STATE.COMBAT, TerraAegrus.CURRENT_STATE);
    }

    /// <summary>One frame of the combat render loop: damage text ages, the missile flies, the combat timer ticks.</summary>
    private static void Frame()
    {
        // The list is walked from its end because aged entries are removed during the walk; going
        // forward would skip the entry after each removal.
        for (int i = Combat.g_CombatTextToWrite.Count - 1; i >= 0; i--)
        {
            TerraAegrus.DrawTextOnScreen text = Combat.g_CombatTextToWrite[i];
            text.Update(FRAME);
            if (text.bRemove)
                Combat.g_CombatTextToWrite.Remove(text);
        }
        Missiles.UpdateMissile(FRAME);
        Fight.CombatTimerTick();
    }

    /// <summary>True when a living party member has the turn and the board is waiting for the player.</summary>
    private static bool PlayersTurn()
    {
        BaseCharacter current = Fight.GetCurrentCombatant();
        // Besides a living combatant who is not a monster, the missile and all floating combat
        // text must be gone, so a member acts only once the previous blow has played out.
        return TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.COMBAT && !current.p_IsMonster && !current.p_IsDead
            && !Missiles.IsMissileInFlight() && Combat.g_CombatTextToWrite.Count == 0;
    }

    /// <summary>Starts a fight with the Kobold Raiders and plays frames until a member's turn.</summary>
    private static void FightKoboldsUpToAPlayersTurn()
    {
        StartCombat(Encounter("Kobold Raiders"));
        // At most 2000 frames, 200 seconds of game time at FRAME, are played; when they run out
        // the helper just returns, and only the arrow test checks PlayersTurn afterwards.
        for (int frame = 0; frame < 2000 && !PlayersTurn(); frame++)
            Frame();
    }

    private static void Click(string button)
    {
        Rectangle r = TerraAegrus.Buttons[button].LocationOnScreen;
        // The point given is the centre of the button's screen rectangle less
        // MyMouse.MOUSE_HOTSPOT_OFFSET on each axis; a 100x40 button at (200, 300) is clicked at
        // (250, 320) minus that offset.
        Game.ta.HandleLeftMouseUp(r.X + r.Width / 2 - MyMouse.MOUSE_HOTSPOT_OFFSET, r.Y + r.Height / 2 - MyMouse.MOUSE_HOTSPOT_OFFSET);
    }

    private static Combat.Direction Toward(Point from, Point to)
    {
        int dx = to.X - from.X, dy = to.Y - from.Y;
        // The larger offset picks the axis, and a tie goes horizontal: from (100, 100) to (164,
        // 36) dx is 64 and dy is -64, giving RIGHT.
        if (Math.Abs(dx) >= Math.Abs(dy))
            return dx < 0 ? Combat.Direction.LEFT : Combat.Direction.RIGHT;
        return dy < 0 ? Combat.Direction.UP : Combat.Direction.DOWN;
    }

    /// <summary>The current member bumps into an adjacent enemy, else steps toward the nearest one, else passes.</summary>
    private static void PlayPartyMember()
    {
        BaseCharacter me = Fight.GetCurrentCombatant();
        List<Point> adjacent = Fight.ReturnEnemiesAdjacentToCurrentCombatant();
        // The goal is the first adjacent enemy position if there is one, else the top-left
        // position of the living monster nearest by straight-line distance; First would throw if
        // no monster were left alive.
        Point goal = adjacent.Count > 0 ? adjacent[0] : Combat.g_AllCombatants
            .Where(b => b.p_IsMonster && !b.p_IsDead)
            .OrderBy(b => Utility.DistanceBetweenPoints(me.p_FightingPosition, b.p_FightingPosition))
            .First().p_FightingPosition;

        Combat.CombatCollide result = Fight.PerformAction(Toward(me.p_FightingPosition, goal));
        // An ENEMY or NOTHING result closes the move with CheckIfCharactersMoveIsOver; any other
        // result, a blocked step among them, spends the turn through the PassTurn button instead.
        if (result == Combat.CombatCollide.ENEMY || result == Combat.CombatCollide.NOTHING)
            Fight.CheckIfCharactersMoveIsOver();
        else
            Click("PassTurn");
    }

    private static Rectangle Square(BaseCharacter b)
    {
        // A combatant covers 64x64 pixels from its fighting position, its top-left corner, and the
        // overlap checks below compare these squares.
        return new Rectangle(b.p_FightingPosition, new Size(64, 64));
    }

    // ---------------------------------------------------------------- whole fights

    [Fact]
    public void AnEncounterIsFoughtTurnByTurnUntilVictoryPaysTheGold()
    {
        // The board's obstacles are random, and a few layouts stop the simple player below, who
        // passes when its straight step toward the nearest enemy is blocked.
        Utility.Rnd = new Random(0);
        NewParty();
        MonsterParty orcs = Encounter("Orc Camp");
        foreach (BaseCharacter orc in orcs.MonstersInMonsterParty)
            orc.p_CurrentHitPoints = 1;   // any blow that lands kills
        int gold = PartyOfCharacters.g_CharacterParty.p_PartyGold;

        StartCombat(orcs);

        int turnsTaken = 0;
        // The loop ends as soon as the state leaves COMBAT, or after 20000 frames; a member acts
        // only on frames where PlayersTurn holds, and Frame runs on every frame either way.
        for (int frame = 0; frame < 20000 && TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.COMBAT; frame++)
        {
            BaseCharacter before = Fight.GetCurrentCombatant();
            if (PlayersTurn())
                PlayPartyMember();
            Frame();
            // A turn is counted whenever the current combatant differs before and after a frame.
            if (Fight.GetCurrentCombatant() != before)
                turnsTaken++;
        }

        Assert.True(turnsTaken > orcs.MonstersInMonsterParty.Count, "turns did not pass between the combatants");
        Assert.IsType<Victory>(TerraAegrus.genericWindow);
        // The state is already back on the world map while the Victory window is still open, and
        // it stays there once Enter closes the window.
        Assert.Equal(TerraAegrus.STATE.WORLDMAP, TerraAegrus.CURRENT_STATE);
        Assert.True(orcs.m_IsMonsterPartyDead);
        Assert.All(orcs.MonstersInMonsterParty, orc => Assert.True(orc.p_IsDead));
        // The gold must rise by strictly more than the camp's m_Treasure_Gold.
        Assert.True(PartyOfCharacters.g_CharacterParty.p_PartyGold > gold + orcs.m_Treasure_Gold);

        Game.ta.HandleKeyPress(13);   // Enter closes the Victory window

        Assert.Null(TerraAegrus.genericWindow);
        Assert.Equal(TerraAegrus.STATE.WORLDMAP, TerraAegrus.CURRENT_STATE);
    }

    [Fact]
    public void EveryMonsterIsPlacedOnASquareOfItsOwnInItsZoneAndObstaclesKeepClearOfAll()
    {
        NewParty();
        MonsterParty kobolds = Encounter("Kobolds with Trunk");   // six monsters

        // Placement and obstacles are random, so the same six kobolds are placed 40 times and
        // every layout is checked.
        for (int encounter = 0; encounter < 40; encounter++)
        {
            // The state is put back to WORLDMAP before each InitCombat, so each of the 40 calls
            // starts from the same state as the first.
            TerraAegrus.CURRENT_STATE = TerraAegrus.STATE.WORLDMAP;
            Fight.InitCombat(kobolds, false);

            // Ten combatants are the four members and the six kobolds, and ten distinct positions
            // mean no two share a top-left corner.
            Assert.Equal(10, Combat.g_AllCombatants.Count);
            Assert.Equal(10, Combat.g_AllCombatants.Select(b => b.p_FightingPosition).Distinct().Count());
            foreach (BaseCharacter kobold in kobolds.MonstersInMonsterParty)
            {
                Assert.DoesNotContain(Combat.g_AllCombatants, b => b != kobold && Square(b).IntersectsWith(Square(kobold)));
                // The kobolds' zone bounds the top-left corner to X 0 to 558 and Y 280 to 526, so
                // with its 64-pixel square a kobold reaches at most x 622 and y 590.
                Assert.InRange(kobold.p_FightingPosition.X, 0, 558);
                Assert.InRange(kobold.p_FightingPosition.Y, 280, 526);
            }
            Assert.NotEmpty(Combat.g_CurrentCombatObstacles);
            // Each obstacle must lie on the board, and its rectangle, from m_LocOnCombat with
            // m_Size, must not touch any combatant's square, members included.
            foreach (CombatObstacle obstacle in Combat.g_CurrentCombatObstacles)
            {
                Assert.True(obstacle.IsOnCombatBoard());
                Rectangle square = new Rectangle(obstacle.m_LocOnCombat, obstacle.m_Size);
                Assert.DoesNotContain(Combat.g_AllCombatants, b => Square(b).IntersectsWith(square));
            }
        }
    }

    [Fact]
    public void APartyThatFallsInARandomEncounterEndsOnTheDeathScreen()
    {
        Character[] party = NewParty();
        foreach (Character member in party)
            member.p_CurrentHitPoints = 1;   // any blow that lands kills
        MonsterParty monsters = MonsterParty.GenerateRandomMonsterParty(PartyOfCharacters.m_TerrainType, PartyOfCharacters.g_CharacterParty.m_PartyPosition);
        monsters.m_IsRandom = true;

        StartCombat(monsters);

        for (int frame = 0; frame < 20000 && TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.COMBAT; frame++)
        {
            // Every member passes, so the party never strikes back and all blows come from the
            // monsters.
            if (PlayersTurn())
                Click("PassTurn");
            Frame();
        }

        Assert.All(party, member => Assert.True(member.p_IsDead));
        Assert.IsType<Death>(TerraAegrus.genericWindow);
        // A dead party leaves combat for START_SEQUENCE with the Death window open, and the
        // monster party is not marked dead.
        Assert.Equal(TerraAegrus.STATE.START_SEQUENCE, TerraAegrus.CURRENT_STATE);
        Assert.False(monsters.m_IsMonsterPartyDead);
    }

    // ---------------------------------------------------------------- missiles

    [Fact]
    public void AnArrowFliesToItsTargetAndStrikesItThroughCombat()
    {
        NewParty();
        FightKoboldsUpToAPlayersTurn();
        // The helper may give up after 2000 frames, so reaching a member's turn is checked before
        // anything is set up.
        Assert.True(PlayersTurn());

        BaseCharacter shooter = Fight.GetCurrentCombatant();
        shooter.m_ActiveWeapon = Weapon.ReturnWeaponFromString("Short Bow");
        shooter.p_FightingSkill = 100;      // the shot cannot miss
        shooter.p_NumOfMovements = 3;       // a shot spends three moves
        BaseCharacter target = Combat.g_AllCombatants.First(b => b.p_IsMonster && !b.p_IsDead);
        target.p_MaxHitPoints = 500;        // one arrow cannot kill it
        target.p_CurrentHitPoints = 500;
        // The destination is the centre of the target's square, the point Missile.HitTarget maps
        // back to a combatant by subtracting Combat.COMBAT_MOVE_DISTANCE from each coordinate and
        // matching p_FightingPosition.
        Point dest = new Point(target.p_FightingPosition.X + 32, target.p_FightingPosition.Y + 32);
        double distance = Utility.DistanceBetweenPoints(shooter.p_FightingPosition, dest);
        int texts = Combat.g_CombatTextToWrite.Count;

        Missiles.CreateMissile(shooter.p_FightingPosition, dest, Missile.TYPE.ARROW, null);

        // A first step of a thousandth of a second moves the arrow 0.4 pixels, so it is still
        // flying, the target is untouched and the shooter keeps the turn.
        Missiles.UpdateMissile(0.001f);
        Assert.True(Missiles.IsMissileInFlight());
        Assert.Equal(500, target.p_CurrentHitPoints);
        Assert.Same(shooter, Fight.GetCurrentCombatant());

        int frames = 0;
        while (Missiles.IsMissileInFlight() && frames < 1000)
        {
            Missiles.UpdateMissile(0.05f);
            frames++;
        }

        Assert.False(Missiles.IsMissileInFlight());
        // At SPEED 400 a 0.05-second frame flies 20 pixels, so a 200-pixel shot takes 10 frames,
        // and up to 2 more are allowed: 10 to 12.
        Assert.InRange(frames, (int)(distance / (Missile.SPEED * 0.05f)), (int)(distance / (Missile.SPEED * 0.05f)) + 2);
        Assert.True(target.p_CurrentHitPoints < 500, "the arrow did not hurt its target");
        // The blow adds exactly one entry to the combat text.
        Assert.Equal(texts + 1, Combat.g_CombatTextToWrite.Count);
        Assert.False(target.m_bIsTargetted);
        // HitTarget adds three to Combat.m_CharacterMovements and then calls
        // CheckIfCharactersMoveIsOver; with the shooter's p_NumOfMovements at 3, the turn is
        // expected to pass.
        Assert.NotSame(shooter, Fight.GetCurrentCombatant());
    }

    [Fact]
    public void AFireBoltPickedWithTheMouseFliesAndLandsItsSpellOnTheTarget()
    {
        NewParty();
        // Fire Bolt joins the party's spell list before the fight, so InitializeCastSpell can name
        // it.
        PartyOfCharacters.g_CharacterParty.m_CurrentSpells.Add("Fire Bolt");
        FightKoboldsUpToAPlayersTurn();
        Character caster = (Character)Fight.GetCurrentCombatant();
        caster.p_MaxMagicPoints = 50;
        caster.p_CurrentMagicPoints = 50;
        BaseCharacter target = Combat.g_AllCombatants.First(b => b.p_IsMonster && !b.p_IsDead);
        target.p_MaxHitPoints = 500;
        target.p_CurrentHitPoints = 500;

        // Casting as MagicWindow does switches targeting on; a click on the target launches.
        TerraAegrus.m_Managers.m_MagicSpellManager.InitializeCastSpell("Fire Bolt", caster, null);
        // The click lands on the target's centre, the same point the arrow test aims at.
        Game.ta.HandleLeftMouseUp(target.p_FightingPosition.X + 32, target.p_FightingPosition.Y + 32);
        Assert.True(Missiles.IsMissileInFlight());
        Assert.Equal(500, target.p_CurrentHitPoints);

        for (int frames = 0; frames < 1000 && Missiles.IsMissileInFlight(); frames++)
            Missiles.UpdateMissile(0.05f);

        // Missile.HitTarget hands a landing missile whose type matches ReturnMissileType to
        // ExecuteSpell; after that the target must have lost hit points, the caster magic points,
        // and the manager must report an empty spell name.
        Assert.True(target.p_CurrentHitPoints < 500, "the bolt did not burn its target");
        Assert.True(caster.p_CurrentMagicPoints < 50, "the bolt cost no magic points");
        Assert.Equal("", TerraAegrus.m_Managers.m_MagicSpellManager.GetMagicSpellName());
    }

    // ---------------------------------------------------------------- damage, armour and hit rules

    [Fact]
    public void ArmorizeThenArmourCutABlowAndOnlyNegativeDamageHurts()
    {
        Character member = NewParty()[0];
        member.m_ActiveArmor = new Armor();
        member.m_ActiveArmor.p_ArmorAbsorptionPercentage = 20;
        member.p_IsArmorized = true;
        member.p_ArmorizedAmount = 25;
        int full = member.p_CurrentHitPoints;

        DamageReturned blow = member.RecieveBlow(new Damage(false, -20));   // -20 * 75% = -15, * 80% = -12

        Assert.Equal(-12, blow.p_Damage);
        Assert.False(blow.p_IsDead);
        Assert.Equal(full - 12, member.p_CurrentHitPoints);

        // A positive amount leaves hit points unchanged; the returned DamageReturned is not
        // checked.
        member.RecieveBlow(new Damage(false, 7));
        Assert.Equal(full - 12, member.p_CurrentHitPoints);
    }

    [Fact]
    public void ABlowToZeroKillsAndAMagicOverdraftIsPaidInHitPoints()
    {
        Character[] party = NewParty();
        BaseCharacter kobold = Globals.g_GlobalMonsterList["Kobold"].Clone();
        kobold.m_ActiveArmor = new Armor();
        kobold.m_ActiveArmor.p_ArmorAbsorptionPercentage = 1;
        kobold.p_CurrentHitPoints = 12;

        DamageReturned blow = kobold.RecieveBlow(new Damage(false, -12));   // -11.88 rounds away from zero

        Assert.Equal(-12, blow.p_Damage);
        Assert.Equal(0, kobold.p_CurrentHitPoints);
        Assert.True(blow.p_IsDead);
        Assert.True(kobold.p_IsDead);

        // The member picked has at least 3 max magic points, so setting current magic to 3 stays
        // within the maximum.
        Character caster = party.First(c => c.p_MaxMagicPoints >= 3);
        caster.p_CurrentMagicPoints = 3;
        caster.p_CurrentHitPoints = 10;

        // Spending 5 with only 3 in hand takes magic to 0 and pays the 2 short from hit points: 10
        // becomes 8, and the caster lives.
        caster.ModifyMagicPoints(-5);

        Assert.Equal(0, caster.p_CurrentMagicPoints);
        Assert.Equal(8, caster.p_CurrentHitPoints);
        Assert.False(caster.p_IsDead);
    }

    [Fact]
    public void DamageToInflictIsNegativeAndTripledByACataclysmicHit()
    {
        NewParty();
        BaseCharacter orc = Globals.g_GlobalMonsterList["Orc"].Clone();
        orc.m_ActiveWeapon = new Weapon();
        orc.m_ActiveWeapon.p_WeaponDamage = 10;
        orc.m_ActiveWeapon.p_WeaponDamagePlusMinus = 0;   // 10 +/- 1
        orc.p_StrDamageModifier = 0;                      // +1%

        // The weapon roll is random, so both kinds of blow are sampled 20 times; a plain blow must
        // be 9 or 11 negated, never 10, and a cataclysmic one three times that, -27 or -33.
        for (int i = 0; i < 20; i++)
        {
            Assert.Contains(orc.ReturnDamageToInflict(false), new[] { -9, -11 });
            Assert.Contains(orc.ReturnDamageToInflict(true), new[] { -27, -33 });
        }
    }

    [Fact]
    public void ASureHitThatKillsCountsTheDeadAndPaysTheKillerTheMonstersExperience()
    {
        NewParty();
        FightKoboldsUpToAPlayersTurn();
        Character killer = (Character)Fight.GetCurrentCombatant();
        killer.m_ActiveWeapon = Weapon.ReturnWeaponFromString("Long Sword");
        // A fighting skill of 100 makes the blow land, and 1 hit point makes any landing blow
        // kill.
        killer.p_FightingSkill = 100;
        BaseCharacter victim = Combat.g_AllCombatants.First(b => b.p_IsMonster && !b.p_IsDead);
        victim.p_CurrentHitPoints = 1;
        int experience = killer.p_Experience;
        int moves = Combat.m_CharacterMovements;

        // AttackCharater is called directly, with no missile, so everything checked below comes
        // from the attack itself: the victim joins Combat.g_AllDeadCombatants, the killer gains
        // p_ExperienceValueWorth, and three moves are spent.
        Fight.AttackCharater(victim);

        Assert.True(victim.p_IsDead);
        Assert.Contains(victim, Combat.g_AllDeadCombatants);
        Assert.Equal(experience + victim.p_ExperienceValueWorth, killer.p_Experience);
        Assert.Equal(moves + 3, Combat.m_CharacterMovements);
    }
}
