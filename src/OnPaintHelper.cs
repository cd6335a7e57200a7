using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Tao.OpenGl;
using Tao.Sdl;

/// <summary>
/// Static drawing helpers for an 800x600 OpenGL screen, built on Tao's Gl and Sdl wrappers. Most
/// flat-colour primitives follow one pattern: save the current colour (and line width), turn
/// Transparency off, draw, then restore the colour and call Transparency(true). So they leave
/// blending on whatever the state was before.
/// </summary>
class OnPaintHelper
{
    //ScratchVariables...
    static Rectangle scratchRect1 = new Rectangle();
    static Point scratchPoint1 = new Point();
    static Point scratchPoint2 = new Point();

    /// <summary>
    /// Set by Transparency to the last value passed in, before any GL state changes.
    /// </summary>
    public static bool m_IsTransparent = false;

    /// <summary>
    /// Draws every queued blood splat as one smoothed GL point, then empties the queue, so a splat
    /// shows for one frame unless it is queued again. The list is sorted first so equal sizes sit
    /// together and glPointSize runs only when the size changes: sizes 3,3,5 cost two glPointSize
    /// calls, not three.
    /// </summary>
    public static void DrawBloodPoints()
    {
        float[] originalColor = new float[4];
        // Sentinel start value, so the first splat always sets the point size unless its size
        // happens to be -100.
        float oldPointSize = -100;
        int nDrawer = 0;
        // The colour is saved as four floats, but only RGB is written back at the end, so alpha is
        // not restored.
        Gl.glGetFloatv(Gl.GL_CURRENT_COLOR, originalColor);

        // Blending is off while the opaque points draw. Transparency(true) afterwards leaves it on
        // regardless of the caller's earlier state.
        Transparency(false);
        Gl.glEnable(Gl.GL_POINT_SMOOTH);

        // Passed by ref, so the sort may swap in a different list object. The loop below reads the
        // field again afterwards.
        BloodSplat.SortBloodSplatArray(ref Combat.m_ArrayListBlootSplatPointf);
        foreach (BloodSplat bp in Combat.m_ArrayListBlootSplatPointf)
        {
            if (oldPointSize != bp.p_SplatSize)
            {
                // glPointSize may not be called inside glBegin/glEnd, which is why each point gets
                // its own begin/end pair below.
                Gl.glPointSize(bp.p_SplatSize);
                oldPointSize = bp.p_SplatSize;
                nDrawer++;
            }
            // Colour bytes are scaled to 0..1, e.g. R 128 becomes 0.502.
            Gl.glColor3f(bp.p_Color.R / 255f, bp.p_Color.G / 255f, bp.p_Color.B / 255f);

            Gl.glBegin(Gl.GL_POINTS);
            Gl.glVertex2f(bp.p_Pointf.X, bp.p_Pointf.Y);
            Gl.glEnd();
        }

        Gl.glDisable(Gl.GL_POINT_SMOOTH);
        Transparency(true);

        Gl.glColor3f(originalColor[0], originalColor[1], originalColor[2]);

        // Clearing here makes the draw one-shot: callers must re-add splats every frame to keep
        // them visible.
        Combat.m_ArrayListBlootSplatPointf.Clear();
    }
    /// <summary>
    /// Tiles 32x32 pieces from the "Buttons" texture around the 800x600 screen edge. The corners
    /// sit at x 768 = 800-32 and y 568 = 600-32.
    /// </summary>
    public static void DrawBoarderAroundScreen()
    {
        //Corners 32x32
        MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(384, 640), new Size(32, 32)), new Point(0, 0));
        // Each call takes a source rectangle inside the texture and the screen point for its
        // top-left.
        MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(480, 640), new Size(32, 32)), new Point(768, 0));
        MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(416, 640), new Size(32, 32)), new Point(0, 568));
        MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(448, 640), new Size(32, 32)), new Point(768, 568));

        //Along Top and Bottom
        for (int i = 0; i < 23; i++)
        {
            // 23 tiles at x = 32..736 fill exactly the 736 px between the two top corners (32 +
            // 23*32 = 768).
            MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(352, 640), new Size(32, 32)), new Point((i + 1) * 32, 0));
            MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(320, 640), new Size(32, 32)), new Point((i + 1) * 32, 568));
        }

        //Along Sides
        for (int i = 0; i < 16; i++)
        {
            // 16 tiles at y = 32..512 cover down to 544, which is 24 px short of the bottom corner
            // at 568.
            MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(576, 640), new Size(32, 32)), new Point(0, (i + 1) * 32));
            MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(544, 640), new Size(32, 32)), new Point(768, (i + 1) * 32));
        }
        // One extra side tile at y 536 closes that gap. It overlaps the last loop tile by 8 px and
        // ends exactly at 568.
        MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(576, 640), new Size(32, 32)), new Point(0, 536));
        MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(new Point(544, 640), new Size(32, 32)), new Point(768, 536));
    }
    /// <summary>
    /// Runs only while the target manager is waiting for a target. It outlines each targeted member
    /// with a 3 px light-blue box on the same 723/109/96 grid DrawPortraits uses.
    /// </summary>
    public static void DrawBoarderAroundSelectedCharacterPortrait()
    {
        if (TerraAegrus.m_Managers.m_TargetManager.IsWaitingForUserToSelectTarget())
        {
            foreach (Character c in PartyOfCharacters.g_CharacterParty.PartyMembers)
            {
                if (c.m_bIsTargetted)
                {
                    // The slot comes from p_Identifier, not list position: identifier 0 lands at y
                    // 109, 1 at y 205. Outlines match the portraits only when identifiers follow
                    // party order.
                    OnPaintHelper.DrawRectangle(new Rectangle(new Point(723, 109 + 96 * c.p_Identifier), new Size(64, 64)), Color.LightBlue, 3);
                }
            }
        }
    }
    /// <summary>
    /// Fills the 176x116 bottom-right panel at (612,473), ending at (788,589), with the top-left
    /// 176x116 of one texture.
    /// </summary>
    public static void DrawBottomRightCorner()
    {
        //Bottom Right ~ 176x116
        Point scrnLoc = new Point(612, 473);
        Rectangle region = new Rectangle(new Point(0, 0), new Size(176, 116));
        // The combat and town states take priority over terrain. Only otherwise does the party's
        // terrain pick the texture, and a terrain value not listed in the switch draws nothing.
        if (TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.COMBAT)
        {
            MyTexture.ALL_TEXTURES_HASH["Combat"].DrawMyTexture(region, scrnLoc);
        }
        else if (TerraAegrus.CURRENT_STATE == TerraAegrus.STATE.TOWN)
        {
            MyTexture.ALL_TEXTURES_HASH["Town"].DrawMyTexture(region, scrnLoc);
        }
        else
        {
            switch (PartyOfCharacters.m_TerrainType)
            {
                case Globals.TERRAIN.BADGRASS:
                    MyTexture.ALL_TEXTURES_HASH["BadGrass"].DrawMyTexture(region, scrnLoc);
                    break;
                case Globals.TERRAIN.BADTREES:
                    MyTexture.ALL_TEXTURES_HASH["BadTrees"].DrawMyTexture(region, scrnLoc);
                    break;
                case Globals.TERRAIN.CABIN:
                    MyTexture.ALL_TEXTURES_HASH["Cabin"].DrawMyTexture(region, scrnLoc);
                    break;
                case Globals.TERRAIN.TOWN:
                    MyTexture.ALL_TEXTURES_HASH["Town"].DrawMyTexture(region, scrnLoc);
                    break;
                case Globals.TERRAIN.DESERT:
                    MyTexture.ALL_TEXTURES_HASH["Desert"].DrawMyTexture(region, scrnLoc);
                    break;
                case Globals.TERRAIN.GRASS:
                    MyTexture.ALL_TEXTURES_HASH["Grass"].DrawMyTexture(region, scrnLoc);
                    break;
                case Globals.TERRAIN.ROAD:
                    MyTexture.ALL_TEXTURES_HASH["Road"].DrawMyTexture(region, scrnLoc);
                    break;
                case Globals.TERRAIN.SWAMP:
                    MyTexture.ALL_TEXTURES_HASH["Swamp"].DrawMyTexture(region, scrnLoc);
                    break;
                case Globals.TERRAIN.TREES:
                    MyTexture.ALL_TEXTURES_HASH["Trees"].DrawMyTexture(region, scrnLoc);
                    break;
                case Globals.TERRAIN.WALL:
                    MyTexture.ALL_TEXTURES_HASH["Wall"].DrawMyTexture(region, scrnLoc);
                    break;
                case Globals.TERRAIN.BOAT:
                    MyTexture.ALL_TEXTURES_HASH["Boat"].DrawMyTexture(region, scrnLoc);
                    break;
            }
        }
    }
    public static void DrawCharacterDetailStats(Point location, Character character)
    {
        // Same as the three-argument overload with the name row drawn.
        OnPaintHelper.DrawCharacterDetailStats(location, character, true);
    }
    /// <summary>
    /// Draws one stat per row, 17 px apart, measured from location. Rows 1, 4, 7 and 11 are skipped
    /// to leave blank gaps between groups. If bDrawName is false, row 0 stays empty, so the other
    /// rows don't shift.
    /// </summary>
    public static void DrawCharacterDetailStats(Point location, Character character, bool bDrawName)
    {
        int x = location.X;
        int y = location.Y;
        int jump = 17;
        // (char)177 is the plus-minus sign in Latin-1, used to show damage with its spread, e.g.
        // "10±2".
        char pm = (char)177;

        if (bDrawName)
        {
            // Each string carries ~ markers, and DrawText receives a second colour along with the
            // first.
            TerraAegrus.m_FontEngine.DrawText("Name: ~" + character.p_Name + "~", new Point(x, y), Color.Black, Color.Blue);
        }
        TerraAegrus.m_FontEngine.DrawText("Hit Points: ~" + character.p_CurrentHitPoints.ToString() + "~/~" + character.p_MaxHitPoints.ToString() + "~", new Point(x, y + (jump * 2)), Color.Black, Color.Blue);
        TerraAegrus.m_FontEngine.DrawText("Magic Points: ~" + character.p_CurrentMagicPoints.ToString() + "~/~" + character.p_MaxMagicPoints.ToString() + "~", new Point(x, y + (jump * 3)), Color.Black, Color.Blue);
        TerraAegrus.m_FontEngine.DrawText("Level: ~" + character.p_Level.ToString() + "~", new Point(x, y + (jump * 5)), Color.Black, Color.Blue);
        TerraAegrus.m_FontEngine.DrawText("Experience: ~" + character.p_Experience.ToString() + "/" + character.GetNextExperiencePointLevel().ToString() + "~", new Point(x, y + (jump * 6)), Color.Black, Color.Blue);
        TerraAegrus.m_FontEngine.DrawText("Fighting Skill: ~" + character.p_FightingSkill.ToString() + "~", new Point(x, y + (jump * 8)), Color.Black, Color.Blue);
        TerraAegrus.m_FontEngine.DrawText("Damage: ~" + character.m_ActiveWeapon.p_WeaponDamage.ToString() + pm.ToString() + character.m_ActiveWeapon.p_WeaponDamagePlusMinus.ToString() + "~", new Point(x, y + (jump * 9)), Color.Black, Color.Blue);
        TerraAegrus.m_FontEngine.DrawText("Str. Dmg. Bonus: ~1-" + character.p_StrDamageModifier.ToString() + "%~", new Point(x, y + (jump * 10)), Color.Black, Color.Blue);

        TerraAegrus.m_FontEngine.DrawText("Defense Skill: ~" + character.p_DefenseSkill.ToString() + "~", new Point(x, y + (jump * 12)), Color.Black, Color.Blue);
        TerraAegrus.m_FontEngine.DrawText("Damage Absorbtion: ~" + character.ReturnTotalArmorAbsorption().ToString() + "%~", new Point(x, y + (jump * 13)), Color.Black, Color.Blue);
        // The armorize row appears only while armorized. Otherwise row 14 stays blank, so the
        // Level Up Points row keeps its place.
        if (character.p_IsArmorized)
        {
            TerraAegrus.m_FontEngine.DrawText("Armorize Bonus: ~" + character.p_ArmorizedAmount.ToString() + "%~", new Point(x, y + (jump * 14)), Color.DarkGreen, Color.DarkOliveGreen);
        }
        TerraAegrus.m_FontEngine.DrawText("Level Up Points: ~" + character.p_LevelUpPoints.ToString() + "~", new Point(x, y + (jump * 15)), Color.Black, Color.Red);
    }
    /// <summary>
    /// Draws the party sprite at the fixed screen point (288,288) from 32x32 cells of "NPCBodies".
    /// The column is 32 * nFrameNumber (frame 2 gives X 64), and the row is picked by direction.
    /// </summary>
    public static void DrawCharacterParty(PartyOfCharacters.DIRECTION directionFacing, int nFrameNumber)
    {
        Point loc = new Point();
        //Note: I'm assuming that there are 3 images across the file and that
        //  there are 4 images in the file titled NPCBodies
        //After Town Creation, direction angle-degrees arent all that important
        //  didnt want to put all the character images from Terra Aegrus 1 into the SW 2 file
        loc.X = 32 * nFrameNumber;
        // The switch reads the party's stored DirectionFacting. A direction not listed keeps Y at
        // 0, the NORTH row.
        switch (PartyOfCharacters.g_CharacterParty.DirectionFacting)
        {
            case PartyOfCharacters.DIRECTION.NORTH: loc.Y = 0; break;
            case PartyOfCharacters.DIRECTION.RIGHT: loc.Y = 32; break;
            case PartyOfCharacters.DIRECTION.SOUTH: loc.Y = 64; break;
            case PartyOfCharacters.DIRECTION.LEFT: loc.Y = 96; break;
        }
        MyTexture.ALL_TEXTURES_HASH["NPCBodies"].DrawMyTexture(new Rectangle(loc.X, loc.Y, 32, 32), new Point(288, 288));
    }
    public static void DrawCharacterStats()
    {
        // Text column at x 615, just inside the 612 panel edge. Each member's block is 96 px below
        // the last, the same spacing as the portraits.
        int x = 3 + 612, y = 90;

        foreach (Character pc in PartyOfCharacters.g_CharacterParty.PartyMembers)
        {
            TerraAegrus.m_FontEngine.DrawText(pc.p_Name, new Point(x, y - 2), Color.Black);
            TerraAegrus.m_FontEngine.DrawText("Life:  " + pc.p_CurrentHitPoints.ToString() + "/" + pc.p_MaxHitPoints.ToString(), new Point(x, y + 18), Color.Red);
            TerraAegrus.m_FontEngine.DrawText("Magic: " + pc.p_CurrentMagicPoints.ToString() + "/" + pc.p_MaxMagicPoints.ToString(), new Point(x, y + 35), Color.Blue);

            y += 96;
        }
    }
    /// <summary>
    /// Draws a circle outline as a GL line loop, about 629 vertices for 0..2π in 0.01 steps.
    /// Texturing is off during the draw so the lines take the flat colour, and it is switched back
    /// on afterwards.
    /// </summary>
    public static void DrawCircle(Point origin, float radius, float thickness, Color c)
    {
        Gl.glDisable(Gl.GL_TEXTURE_2D);
        float oldlineWidth;
        Gl.glGetFloatv(Gl.GL_LINE_WIDTH, out oldlineWidth);
        float[] originalColor = new float[4];
        Gl.glGetFloatv(Gl.GL_CURRENT_COLOR, originalColor);

        Gl.glLineWidth(thickness);
        Gl.glColor3f(c.R / 255f, c.G / 255f, c.B / 255f);
        Transparency(false);

        // The first vertex is angle 0 (sin 0, cos 1), i.e. origin.Y + radius. With the y-down
        // projection from InitOpenGL, that point is below the centre.
        float x2, y2, x1 = origin.X, y1 = origin.Y + radius;

        Gl.glBegin(Gl.GL_LINE_LOOP);
        for (float i = 0; i <= 2 * Math.PI; i += 0.01f)
        {
            x2 = (float)(origin.X + radius * Math.Sin(i));
            y2 = (float)(origin.Y + radius * Math.Cos(i));
            // Each iteration submits the previous point and then advances, so vertices lag one
            // step behind the angle. GL_LINE_LOOP joins the last point back to the first.
            Gl.glVertex2d(x1, y1);
            y1 = y2;
            x1 = x2;
        }
        Gl.glEnd();

        Gl.glColor3f(originalColor[0], originalColor[1], originalColor[2]);
        Gl.glLineWidth(oldlineWidth);
        Transparency(true);
        Gl.glEnable(Gl.GL_TEXTURE_2D);
    }
    public static void DrawDebugStats()
    {
        // Debug lines start at (615,475), 15 px apart. This places them over the bottom-right
        // panel area drawn by DrawBottomRightCorner.
        int x = 3 + 612, y = 475, jump = 15;
        TerraAegrus.m_FontEngine.DrawText("Terra Aegrus 2", new Point(x, y), Color.Red);
        TerraAegrus.m_FontEngine.DrawText("FPS:" + TerraAegrus.CurrentFrameRate.ToString(), new Point(x, y + jump), Color.Red);
        TerraAegrus.m_FontEngine.DrawText("Press D to Dim", new Point(x, y + (jump * 2)), Color.Red);
        TerraAegrus.m_FontEngine.DrawText("Press M for MainMenu", new Point(x, y + (jump * 3)), Color.Red);
        TerraAegrus.m_FontEngine.DrawText("Press Esc to Quit", new Point(x, y + (jump * 4)), Color.Red);
        TerraAegrus.m_FontEngine.DrawText(PartyOfCharacters.g_CharacterParty.m_PartyPosition.ToString(), new Point(x, y + (jump * 5)), Color.Red);
        TerraAegrus.m_FontEngine.DrawText(MyMouse.MOUSE_SCREEN_LOC.ToString(), new Point(x, y + (jump * 6)), Color.Red);
    }
    /// <summary>
    /// Draws the body frame, then the weapon, then the shield, so the shield ends up on top. The
    /// body frame comes from 64x64 cells of "PartyAnimations". Weapon and shield images are placed
    /// so their own hot spot lands on the hand hot spot for the current frame.
    /// </summary>
    public static void DrawCharacterWithEquippedItems(Character el, Point locToDraw)
    {
        scratchRect1.Width = 64;
        scratchRect1.Height = 64;

        //This is because when they are overlapped their frame number is different than
        // what would regularly be displayed, so i created a routine to find the
        // animation frame information.
        if (el.m_OverLap.isOverLapped())
        {
            // An overlapped character uses the row 64 px above its start point and the overlap
            // frame index. Example: start X 256 with overlap frame 2 gives X 384.
            scratchRect1.X = el.m_AnimationStartPoint.X + (el.m_OverLap.getOverLapFrame() * 64);
            scratchRect1.Y = el.m_AnimationStartPoint.Y - 64;
        }
        else
        {
            scratchRect1.X = el.m_AnimationStartPoint.X + (el.m_CurrentAnimationFrame * 64);
            scratchRect1.Y = el.m_AnimationStartPoint.Y;
        }
        // The last argument mirrors the body when bFacingRight is true.
        MyTexture.ALL_TEXTURES_HASH["PartyAnimations"].DrawMyTexture(scratchRect1, locToDraw, el.bFacingRight);

        //Second, draw the weapon, there is a set file in weapon/Equipped items that has the
        //  equipped items so, we need only crop the right part of that picture.  After we do that
        //  there is a hot spot that tells us the relative x,y on the equipped items picture of
        //  the HOT spot (the spot on the item that lines up with the character's moving hand
        // Pass it the current hand hot spow (avoid garbage collection)

        //Find out the current frame of the character so we know where the hot spot should be.
        int currentFrame = 0;
        Point handHotSpot = new Point();
        if (el.m_OverLap.isOverLapped())
        {
            // Overlap frames follow two entries in the hot spot and hand angle arrays: overlap
            // frame 1 reads index 3. scratchPoint2 gets the same cell origin as the body rectangle
            // above.
            currentFrame = 2 + el.m_OverLap.getOverLapFrame();
            scratchPoint2.X = el.m_AnimationStartPoint.X + (el.m_OverLap.getOverLapFrame() * 64);
            scratchPoint2.Y = el.m_AnimationStartPoint.Y - 64;
        }
        else
        {
            currentFrame = el.m_CurrentAnimationFrame;
            scratchPoint2.X = el.m_AnimationStartPoint.X + (el.m_CurrentAnimationFrame * 64);
            scratchPoint2.Y = el.m_AnimationStartPoint.Y;
        }

        // A weapon named "Hands" has no image and is skipped.
        if (!el.m_ActiveWeapon.p_WeaponName.Equals("Hands"))
        {
            scratchRect1.Width = 64;
            scratchRect1.Height = 64;
            scratchRect1.Location = el.m_ActiveWeapon.m_EquippedImageLoc;
            handHotSpot = el.m_WeaponHandHotSpot[currentFrame];
            // This turns the stored hand hot spot into an offset inside the current 64 px cell.
            // Each animation type adds 256 px back. Example: stored X 90, cell X 320, type 1 gives
            // 90 - (320 - 256) = 26.
            handHotSpot.X = handHotSpot.X - (scratchPoint2.X - el.p_AnimationType * 256);
            handHotSpot.Y = handHotSpot.Y - scratchPoint2.Y;

            // Point is a struct, so this copies locToDraw and the caller's value is untouched.
            scratchPoint1 = locToDraw;
            if (el.bFacingRight)
            {
                // Mirrored placement. This works out to loc - handX + weaponHotX. Example: loc
                // 100, hand 26, weapon hot spot 10 gives 84 here, while the facing-left branch
                // gives 100 + 26 - 10 = 116.
                scratchPoint1.X = scratchPoint1.X - (handHotSpot.X) - (64 - el.m_ActiveWeapon.m_EquippedWeaponImageHotSpot.X) + 64;
                scratchPoint1.Y = scratchPoint1.Y + handHotSpot.Y - el.m_ActiveWeapon.m_EquippedWeaponImageHotSpot.Y;
            }
            else
            {
                scratchPoint1.X = scratchPoint1.X + handHotSpot.X - el.m_ActiveWeapon.m_EquippedWeaponImageHotSpot.X;
                scratchPoint1.Y = scratchPoint1.Y + handHotSpot.Y - el.m_ActiveWeapon.m_EquippedWeaponImageHotSpot.Y;
            }

            if (el.m_OverLap.isOverLapped())
            {
                if (el.m_ActiveWeapon.p_RotateOnOverlap)
                {
                    // Swing rotation grows 25 degrees per overlap frame: frame 0 is 25, frame 2 is
                    // 75. It is negated when facing left so the swing mirrors too.
                    float angle = (el.m_OverLap.getOverLapFrame() + 1) * 25;
                    if (!el.bFacingRight)
                    {
                        angle = -angle;
                    }
                    // The weapon's hot spot is passed along with the angle for the rotation.
                    MyTexture.ALL_TEXTURES_HASH["EquippedItems"].DrawMyTexture(scratchRect1, scratchPoint1, angle, el.m_ActiveWeapon.m_EquippedWeaponImageHotSpot, el.bFacingRight);
                }
                else if (el.m_ActiveWeapon.p_RotateOnIdleToMatchHands)
                {
                    float angle = 0f;
                    // Uses the per-frame hand angle, indexed with the shifted overlap index.
                    angle = el.m_HandAngle[currentFrame];

                    if (!el.bFacingRight)
                    {
                        angle = -angle;
                    }
                    MyTexture.ALL_TEXTURES_HASH["EquippedItems"].DrawMyTexture(scratchRect1, scratchPoint1, angle, el.m_ActiveWeapon.m_EquippedWeaponImageHotSpot, el.bFacingRight);
                }
                else
                {
                    MyTexture.ALL_TEXTURES_HASH["EquippedItems"].DrawMyTexture(scratchRect1, scratchPoint1, el.bFacingRight);
                }
            }
            else
            {
                if (el.m_ActiveWeapon.p_RotateOnIdleToMatchHands)
                {
                    float angle = 0f;
                    // Outside overlap, m_CurrentAnimationFrame equals currentFrame, so this reads
                    // the same entry.
                    angle = el.m_HandAngle[el.m_CurrentAnimationFrame];

                    if (!el.bFacingRight)
                    {
                        angle = -angle;
                    }
                    MyTexture.ALL_TEXTURES_HASH["EquippedItems"].DrawMyTexture(scratchRect1, scratchPoint1, angle, el.m_ActiveWeapon.m_EquippedWeaponImageHotSpot, el.bFacingRight);
                }
                else
                {
                    MyTexture.ALL_TEXTURES_HASH["EquippedItems"].DrawMyTexture(scratchRect1, scratchPoint1, el.bFacingRight);
                }
            }
        }
        // The "No Armor" name means no shield image. Shields use the same placement maths with the
        // shield hot spot arrays but are never rotated.
        if (!el.m_ActiveShield.p_ArmorName.Equals("No Armor"))
        {
            scratchRect1.Width = 64;
            scratchRect1.Height = 64;
            scratchRect1.Location = el.m_ActiveShield.m_EquippedImageLoc;
            handHotSpot = el.m_ShieldHandHotSpot[currentFrame];
            handHotSpot.X = handHotSpot.X - (scratchPoint2.X - el.p_AnimationType * 256);
            handHotSpot.Y = handHotSpot.Y - scratchPoint2.Y;

            scratchPoint1 = locToDraw;
            if (el.bFacingRight)
            {
                scratchPoint1.X = scratchPoint1.X - (handHotSpot.X) - (64 - el.m_ActiveShield.m_EquippedImageHotSpot.X) + 64;
                scratchPoint1.Y = scratchPoint1.Y + handHotSpot.Y - el.m_ActiveShield.m_EquippedImageHotSpot.Y;
            }
            else
            {
                scratchPoint1.X = scratchPoint1.X + handHotSpot.X - el.m_ActiveShield.m_EquippedImageHotSpot.X;
                scratchPoint1.Y = scratchPoint1.Y + handHotSpot.Y - el.m_ActiveShield.m_EquippedImageHotSpot.Y;
            }

            MyTexture.ALL_TEXTURES_HASH["EquippedItems"].DrawMyTexture(scratchRect1, scratchPoint1, el.bFacingRight);
        }
    }
    /// <summary>
    /// Fills an axis-aligned quad with a flat colour. Texturing is off while drawing and is always
    /// re-enabled afterwards.
    /// </summary>
    public static void DrawFilledRectangle(Point locOnScreen, Size sizeOfRect, Color c)
    {
        float[] originalColor = new float[4];
        Gl.glGetFloatv(Gl.GL_CURRENT_COLOR, originalColor);

        Transparency(false);
        Gl.glColor3f(c.R / 255f, c.G / 255f, c.B / 255f);
        Gl.glDisable(Gl.GL_TEXTURE_2D);
        Gl.glBegin(Gl.GL_QUADS);
        // Corners go bottom-left, top-left, top-right, bottom-right in screen coordinates, so the
        // quad's winding stays consistent.
        Gl.glVertex2f(locOnScreen.X, locOnScreen.Y + sizeOfRect.Height);
        Gl.glVertex2f(locOnScreen.X, locOnScreen.Y);
        Gl.glVertex2f(locOnScreen.X + sizeOfRect.Width, locOnScreen.Y);
        Gl.glVertex2f(locOnScreen.X + sizeOfRect.Width, locOnScreen.Y + sizeOfRect.Height);
        Gl.glEnd();
        Gl.glEnable(Gl.GL_TEXTURE_2D);
        Transparency(true);
        Gl.glColor3f(originalColor[0], originalColor[1], originalColor[2]);
    }
    public static void DrawFillScreen(Color c)
    {
        // Covers the whole 800x600 viewport set in InitOpenGL.
        OnPaintHelper.DrawFilledRectangle(new Point(0, 0), new Size(800, 600), c);
    }
    /// <summary>
    /// Draws one straight line of the given width and colour. The previous width and colour are
    /// read back from GL and restored afterwards.
    /// </summary>
    public static void DrawLine(Point startPoint, Point endPoint, Color c, float thickness = 1f)
    {
        float oldlineWidth;
        Gl.glGetFloatv(Gl.GL_LINE_WIDTH, out oldlineWidth);
        float[] originalColor = new float[4];
        Gl.glGetFloatv(Gl.GL_CURRENT_COLOR, originalColor);

        Gl.glLineWidth(thickness);
        Gl.glColor3f(c.R / 255f, c.G / 255f, c.B / 255f);
        Transparency(false);
        Gl.glBegin(Gl.GL_LINES);
        Gl.glVertex2f(startPoint.X, startPoint.Y);
        Gl.glVertex2f(endPoint.X, endPoint.Y);
        Gl.glEnd();
        Gl.glColor3f(originalColor[0], originalColor[1], originalColor[2]);
        Gl.glLineWidth(oldlineWidth);
        Transparency(true);
    }
    /// <summary>
    /// Draws the cursor with blending on so its alpha shows. Unlike the other helpers, it ends with
    /// Transparency(false), leaving blending off for whatever draws next.
    /// </summary>
    public static void DrawMouse()
    {
        Transparency(true);
        // SDL's own cursor is hidden in InitSDL, so this sprite is the only visible pointer.
        MyTexture.ALL_TEXTURES_HASH["MousePointers"].DrawMyTexture(MyMouse.MOUSE_IMAGE_RECTAGLE, MyMouse.MOUSE_SCREEN_LOC);
        Transparency(false);
    }
    /// <summary>
    /// Advances each portrait splat by the elapsed time, then removes it if its m_bRemove flag is
    /// set or draws it otherwise.
    /// </summary>
    public static void DrawPortraitBloodSplats()
    {
        // Walking backwards means removing the current entry does not shift any entry still
        // waiting to be visited.
        for (int i = DrawBloodSplatOnPotrait.g_PortraitBloodSplat.Count - 1; i >= 0; i--)
        {
            DrawBloodSplatOnPotrait bs = DrawBloodSplatOnPotrait.g_PortraitBloodSplat[i];
            bs.Update(TerraAegrus.elapsedTime);

            if (bs.m_bRemove)
            {
                // Remove takes out the first matching entry, which is bs itself unless the same
                // object is listed twice.
                DrawBloodSplatOnPotrait.g_PortraitBloodSplat.Remove(bs);
            }
            else
            {
                MyTexture.ALL_TEXTURES_HASH["Portraits"].DrawMyTexture(bs.m_BloodSplatLoc, bs.m_DestinationPoint);
            }
        }
    }
    /// <summary>
    /// Draws each member's 64x64 portrait at x 723, y 109 + 96 per list position. Dead members use
    /// p_DeathPortrait as the source corner.
    /// </summary>
    public static void DrawPortraits()
    {
        int x, y = 0;
        Rectangle srcRect = new Rectangle();

        int ImagesJump = 0;
        Point upperLeftSize = new Point();

        Character pc;

        foreach (Character c in PartyOfCharacters.g_CharacterParty.PartyMembers)
        {
            x = 723;
            y = 109 + ImagesJump;

            pc = c as Character;
            if (!pc.p_IsDead)
            {
                srcRect.X = pc.p_CharacterPortraitLocationX;
                srcRect.Y = pc.p_CharacterPortraitLocationY;
                srcRect.Width = 64;
                srcRect.Height = 64;
            }
            else
            {
                upperLeftSize = pc.p_DeathPortrait;
                srcRect.X = upperLeftSize.X;
                upperLeftSize = pc.p_DeathPortrait;
                srcRect.Y = upperLeftSize.Y;
                srcRect.Width = 64;
                srcRect.Height = 64;
            }

            MyTexture.ALL_TEXTURES_HASH["Portraits"].DrawMyTexture(srcRect, new Point(x, y));

            // "Level Up" sits in the bottom 20 px of the portrait. It shows only for living
            // members with unspent points.
            if (((Character)c).p_LevelUpPoints > 0 && !((Character)c).p_IsDead)
            {
                Color textColor = Color.OrangeRed;
                TerraAegrus.m_FontEngine.DrawText("Level Up", new Point(x + 1, y + 64 - 20), textColor);
            }

            ImagesJump += 96;
        }
    }
    /// <summary>
    /// Draws a 72x72 frame, then the 64x64 portrait inset by 4 px. This leaves a 4 px border on
    /// every side (72 - 64 = 8). The frame is drawn first so the portrait covers its middle.
    /// </summary>
    public static void DrawPortraitWithBorder(Point frameSreenLoc, Point portraitSrcPoint)
    {
        Rectangle portraitSrcRect = new Rectangle(portraitSrcPoint, new Size(64, 64));
        Rectangle borderSrcRect = new Rectangle(new Point(864, 772), new Size(72, 72));
        Point actorDestinationLoc = new Point(frameSreenLoc.X + 4, frameSreenLoc.Y + 4);

        MyTexture.ALL_TEXTURES_HASH["Portraits"].DrawMyTexture(borderSrcRect, frameSreenLoc);
        MyTexture.ALL_TEXTURES_HASH["Portraits"].DrawMyTexture(portraitSrcRect, actorDestinationLoc);
    }
    /// <summary>
    /// Draws the outline as four separate GL_LINES segments, restoring the saved line width and
    /// colour afterwards.
    /// </summary>
    public static void DrawRectangle(Rectangle rect, Color c, float thickness = 1f)
    {
        float oldlineWidth;
        Gl.glGetFloatv(Gl.GL_LINE_WIDTH, out oldlineWidth);
        float[] originalColor = new float[4];
        Gl.glGetFloatv(Gl.GL_CURRENT_COLOR, originalColor);

        Gl.glLineWidth(thickness);
        Gl.glColor3f(c.R / 255f, c.G / 255f, c.B / 255f);
        Transparency(false);
        //This is done so that thickness is consistent (half outside half inside).
        Gl.glBegin(Gl.GL_LINES);
        //Left and Right
        Gl.glVertex2f(rect.X, rect.Y + rect.Height + thickness / 2);
        Gl.glVertex2f(rect.X, rect.Y - thickness / 2);

        Gl.glVertex2f(rect.X + rect.Width, rect.Y - thickness / 2);
        Gl.glVertex2f(rect.X + rect.Width, rect.Y + rect.Height + thickness / 2);

        //Top
        Gl.glVertex2f(rect.X, rect.Y);
        Gl.glVertex2f(rect.X + rect.Width, rect.Y);

        //Bottom
        Gl.glVertex2f(rect.X, rect.Y + rect.Height);
        Gl.glVertex2f(rect.X + rect.Width, rect.Y + rect.Height);

        Gl.glEnd();
        Gl.glColor3f(originalColor[0], originalColor[1], originalColor[2]);
        Gl.glLineWidth(oldlineWidth);
        Transparency(true);
    }
    /// <summary>
    /// Sets up 2D drawing on the 800x600 viewport.
    /// </summary>
    public static void InitOpenGL()
    {
        // The clear here uses whatever clear colour was set before. The white colour set next
        // takes effect from the following clear.
        Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT);
        Gl.glClearColor(1.0f, 1.0f, 1.0f, 0.0f);
        Gl.glViewport(0, 0, 800, 600);
        Gl.glMatrixMode(Gl.GL_PROJECTION);
        Gl.glLoadIdentity();
        // Top at 0 and bottom at 600 make y grow downward. Every helper in this class relies on
        // that, with the origin at the top-left.
        Gl.glOrtho(0.0f, 800f, 600f, 0.0f, -1.0f, 1.0f);

        //OpenGl to normal...dont know if these are correct...
        Gl.glMatrixMode(Gl.GL_MODELVIEW);
        Gl.glDisable(Gl.GL_DEPTH_TEST);
        Gl.glLoadIdentity();

        //Start Enables/Disables...
        Gl.glEnable(Gl.GL_TEXTURE_2D);
        Gl.glEnable(Gl.GL_DITHER);
        // Depth and lighting state are saved before lighting is turned off.
        Gl.glPushAttrib(Gl.GL_DEPTH_BUFFER_BIT | Gl.GL_LIGHTING_BIT);
        Gl.glDisable(Gl.GL_LIGHTING);
    }
    /// <summary>
    /// Creates the 800x600, 32-bit SDL window with an OpenGL context and returns the screen
    /// surface. The GL calls in InitOpenGL need that context, so this runs first.
    /// </summary>
    public static IntPtr InitSDL(bool fullScreen)
    {
        //800 x 600 = 4:3 ratio,  height, width, 32 bpp
        int bits = 32;
        int width = 800;
        int height = 600;
        Sdl.SDL_Init(Sdl.SDL_INIT_EVERYTHING);
        Sdl.SDL_WM_SetCaption("Terra Aegrus 2", "");

        // The icon bitmap is loaded from a path under the program's local folder.
        Sdl.SDL_WM_SetIcon(Sdl.SDL_LoadBMP(Globals.LocalPath("Bitmaps\\TA2.bmp")), null);

        IntPtr mScr;
        if (fullScreen)
        {
            mScr = Sdl.SDL_SetVideoMode(width, height, bits, Sdl.SDL_OPENGL | Sdl.SDL_FULLSCREEN);
            Sdl.SDL_GL_SetAttribute(Sdl.SDL_GL_DOUBLEBUFFER, 1);
        }
        else
        {
            mScr = Sdl.SDL_SetVideoMode(width, height, bits, Sdl.SDL_OPENGL);
            Sdl.SDL_GL_SetAttribute(Sdl.SDL_GL_DOUBLEBUFFER, 1);
        }

        //only want to cut off the SDL drawing area, but if i try clipping nothing
        // is drawn to the screen, tried clipping in both fullscreen and windowed...
        Sdl.SDL_Rect Rect = new Sdl.SDL_Rect(0, 0, (short)width, (short)height);
        // The clip rectangle matches the full window.
        Sdl.SDL_SetClipRect(mScr, ref Rect);

        // Hides SDL's cursor because DrawMouse draws its own.
        Sdl.SDL_ShowCursor(0);

        // Key repeat starts after 500 ms and then fires every 30 ms.
        Sdl.SDL_EnableKeyRepeat(500, 30);

        return mScr;
    }
    /// <summary>
    /// Switches between two GL states. On enables alpha blending and the alpha test, with REPLACE
    /// so textures draw with their own colours and ignore glColor. Off disables both, with MODULATE
    /// so the current glColor tints what is drawn.
    /// </summary>
    public static void Transparency(bool bTurnOn)
    {
        m_IsTransparent = bTurnOn;
        if (bTurnOn)
        {
            Gl.glEnable(Gl.GL_BLEND);       //i think this is left on, raises performance..
            Gl.glEnable(Gl.GL_ALPHA_TEST);
            Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
            Gl.glTexEnvf(Gl.GL_TEXTURE_ENV, Gl.GL_TEXTURE_ENV_MODE, Gl.GL_REPLACE);

        }
        else
        {
            Gl.glDisable(Gl.GL_BLEND);
            Gl.glDisable(Gl.GL_ALPHA_TEST);
            Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
            Gl.glTexEnvf(Gl.GL_TEXTURE_ENV, Gl.GL_TEXTURE_ENV_MODE, Gl.GL_MODULATE);
        }
    }
}
