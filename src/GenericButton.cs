/*
 * Builds clickable on-screen buttons whose look comes from frames cut out of one shared sprite
 * sheet, the texture stored under the key "Buttons". The constructor takes one of the integer type
 * ids and fills in four frame origins and a pixel size for that type. Draw then picks a frame from
 * ButtonState, or from IsChecked for the two checkbox types, and draws it at LocationOnScreen.
 * Callers must set LocationOnScreen.Location and update ButtonState themselves, because only the
 * size is set here.
 */
using System.Drawing;
using System.Collections;

public class GenericButton
{
    //types
    public const int NO_BUTTON_PRESSED = -1;
    public const int MAIN_MENU_NEWGAME = 0;
    public const int MAIN_MENU_LOADGAME = 1;
    public const int MAIN_MENU_SOUND = 2;
    public const int MAIN_MENU_CREDITS = 3;
    public const int MAIN_MENU_QUIT = 4;
    public const int NEXT = 5;
    public const int BACK = 6;
    public const int OK = 7;
    public const int FINISH = 8;
    public const int PARTYSELECTION_CHECKBOX = 9;
    public const int PARTY_SMALL_CHECKBOX = 10;
    public const int ARROW_UP = 11;
    public const int ARROW_DOWN = 12;
    public const int ARROW_RIGHT = 13;
    public const int ARROW_LEFT = 14;
    public const int CHARACTER_INVENTORY = 15;
    public const int CHARACTER_STATS = 16;
    public const int CHARACTER_MAGIC = 17;
    public const int MAIN_MENU_WORLDMAP = 18;
    public const int MAIN_MENU_RETURN_TO_GAME = 19;
    public const int CANCEL = 20;
    public const int MAIN_MENU_SAVE_GAME = 21;
    public const int DELETE = 22;
    public const int CAST_SPELL = 23;
    public const int MELEE_BUTTON = 24;
    public const int RANGED_BUTTON = 25;
    public const int RADIOBUTTON = 26;
    public const int MAGIC_BUTTON = 27;
    public const int QUICK_CAST = 28;
    public const int CHANGE_POS_UP = 29;
    public const int CHANGE_POS_DOWN = 30;
    public const int COMBAT_SOUND_OPTIONS = 31;
    public const int BUY = 32;
    public const int SELL = 33;
    public const int YES = 34;
    public const int NO = 35;
    public const int GOOD_BYE = 36;
    public const int LOCK = 37;
    public const int UNLOCK = 38;
    public const int ENTER_CODE = 39;
    public const int PASS_TURN = 40;
    public const int TALK = 41;
    public const int HELP = 42;
    public const int ASKME = 43;
    public const int JOURNAL = 44;
    public const int MAP = 45;

    /// <summary>
    /// Draw compares this with the two checkbox ids to choose between checkbox drawing and
    /// state-based drawing.
    /// </summary>
    public int m_ButtonType;
    public string m_Name = "Button";
    /// <summary>
    /// The constructor sets only the size, so the location stays (0,0) until a caller places the
    /// button. The size serves both as the drawn extent on screen and as the size of the piece cut
    /// from the sheet.
    /// </summary>
    public Rectangle LocationOnScreen = new Rectangle();
    /// <summary>
    /// Holds the default enum value, IsUnpressed, until a caller changes it.
    /// </summary>
    public STATE ButtonState;

    /// <summary>
    /// Top-left corners on the "Buttons" sheet of the four state frames. An id the switch does not
    /// list leaves all four at (0,0) and the size empty.
    /// </summary>
    private Point LocationOfUnpressed = new Point();
    private Point LocationOfRollOver = new Point();
    private Point LocationOfPressed = new Point();
    private Point LocationOfDisabled = new Point();
    /// <summary>
    /// Starts true; the constructor sets it to false only for the two checkbox types and
    /// RADIOBUTTON. Draw reads it only for the two checkbox types.
    /// </summary>
    public bool IsChecked = true;
    /// <summary>
    /// Only the state-based branch of Draw checks this, so hiding a checkbox has no effect on
    /// whether it is drawn.
    /// </summary>
    public bool IsVisible = true;
    public ArrayList m_ExtraInfo = new ArrayList();

    public GenericButton(int type)
    {
        m_ButtonType = type;
     

        // Each case sets the frame origins and size for one type. Where the disabled frame is not
        // given its own position, it copies the unpressed frame, so a disabled button looks the
        // same as an idle one.
        switch (type)
        {
            // Main menu and dialog buttons sit in three columns 137 pixels apart: unpressed at x
            // 0, rollover at 137, pressed at 274. Rows are 32 apart, and BUY (32) gives both the
            // row step and the height. For example, MAIN_MENU_SOUND uses row y 64, so its frames
            // are (0,64), (137,64) and (274,64), each 137 by 32.
            case MAIN_MENU_NEWGAME:
                LocationOfPressed = new Point(274, 0);
                LocationOfRollOver = new Point(137, 0);
                LocationOfUnpressed = new Point(0, 0);
                LocationOnScreen.Size = new Size(137, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            case MAIN_MENU_LOADGAME:
                LocationOfPressed = new Point(274, BUY);
                LocationOfRollOver = new Point(137, BUY);
                LocationOfUnpressed = new Point(0, BUY);
                LocationOnScreen.Size = new Size(137, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            case MAIN_MENU_SOUND:
                LocationOfPressed = new Point(274, 64);
                LocationOfRollOver = new Point(137, 64);
                LocationOfUnpressed = new Point(0, 64);
                LocationOnScreen.Size = new Size(137, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            case MAIN_MENU_CREDITS:
                LocationOfPressed = new Point(274, 96);
                LocationOfRollOver = new Point(137, 96);
                LocationOfUnpressed = new Point(0, 96);
                LocationOnScreen.Size = new Size(137, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            case MAIN_MENU_QUIT:
                LocationOfPressed = new Point(274, 128);
                LocationOfRollOver = new Point(137, 128);
                LocationOfUnpressed = new Point(0, 128);
                LocationOnScreen.Size = new Size(137, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            case NEXT:
                LocationOfPressed = new Point(274, 160);
                LocationOfRollOver = new Point(137, 160);
                LocationOfUnpressed = new Point(0, 160);
                LocationOnScreen.Size = new Size(137, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            case BACK:
                LocationOfPressed = new Point(274, 192);
                LocationOfRollOver = new Point(137, 192);
                LocationOfUnpressed = new Point(0, 192);
                LocationOnScreen.Size = new Size(137, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            case OK:
                LocationOfPressed = new Point(274, 224);
                LocationOfRollOver = new Point(137, 224);
                LocationOfUnpressed = new Point(0, 224);
                LocationOnScreen.Size = new Size(137, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            // A second block of three columns at x 582, 719 and 856 follows the same 32-pixel row
            // pattern, starting at y 0.
            case FINISH:
                LocationOfPressed = new Point(856, 0);
                LocationOfRollOver = new Point(719, 0);
                LocationOfUnpressed = new Point(582, 0);
                LocationOnScreen.Size = new Size(137, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            case MAIN_MENU_RETURN_TO_GAME:
                LocationOfPressed = new Point(856, BUY);
                LocationOfRollOver = new Point(719, BUY);
                LocationOfUnpressed = new Point(582, BUY);
                LocationOnScreen.Size = new Size(137, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            case CANCEL:
                LocationOfPressed = new Point(856, 64);
                LocationOfRollOver = new Point(719, 64);
                LocationOfUnpressed = new Point(582, 64);
                LocationOnScreen.Size = new Size(137, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            case MAIN_MENU_SAVE_GAME:
                LocationOfPressed = new Point(856, 96);
                LocationOfRollOver = new Point(719, 96);
                LocationOfUnpressed = new Point(582, 96);
                LocationOnScreen.Size = new Size(137, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            case DELETE:
                LocationOfPressed = new Point(856, 128);
                LocationOfRollOver = new Point(719, 128);
                LocationOfUnpressed = new Point(582, 128);
                LocationOnScreen.Size = new Size(137, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            case CAST_SPELL:
                LocationOfPressed = new Point(856, 160);
                LocationOfRollOver = new Point(719, 160);
                LocationOfUnpressed = new Point(582, 160);
                LocationOnScreen.Size = new Size(137, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            case YES:
                LocationOfPressed = new Point(856, 192);
                LocationOfRollOver = new Point(719, 192);
                LocationOfUnpressed = new Point(582, 192);
                LocationOnScreen.Size = new Size(137, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            case NO:
                LocationOfPressed = new Point(856, 224);
                LocationOfRollOver = new Point(719, 224);
                LocationOfUnpressed = new Point(582, 224);
                LocationOnScreen.Size = new Size(137, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            case GOOD_BYE:
                LocationOfPressed = new Point(856, 256);
                LocationOfRollOver = new Point(719, 256);
                LocationOfUnpressed = new Point(582, 256);
                LocationOnScreen.Size = new Size(137, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            // These two types stack their frames in one column at x 44, 33 pixels apart, with
            // unpressed at the top, then rollover, then pressed. Each frame is 96 by 32.
            case MAIN_MENU_WORLDMAP:
                LocationOfPressed = new Point(44, 750);
                LocationOfRollOver = new Point(44, 717);
                LocationOfUnpressed = new Point(44, 684);
                LocationOnScreen.Size = new Size(96, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            case ENTER_CODE:
                LocationOfPressed = new Point(44, 849);
                LocationOfRollOver = new Point(44, 816);
                LocationOfUnpressed = new Point(44, 783);
                LocationOnScreen.Size = new Size(96, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            // Character tabs are 28 by 28, because QUICK_CAST is 28. Their frames run left to
            // right 29 pixels apart in the order unpressed, pressed, rollover.
            case CHARACTER_INVENTORY:
                LocationOfPressed = new Point(356, 270);
                LocationOfRollOver = new Point(385, 270);
                LocationOfUnpressed = new Point(327, 270);
                LocationOnScreen.Size = new Size(QUICK_CAST, QUICK_CAST);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            case CHARACTER_STATS:
                LocationOfPressed = new Point(356, 299);
                LocationOfRollOver = new Point(385, 299);
                LocationOfUnpressed = new Point(327, 299);
                LocationOnScreen.Size = new Size(QUICK_CAST, QUICK_CAST);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            case CHARACTER_MAGIC:
                LocationOfPressed = new Point(358, 328);
                LocationOfRollOver = new Point(387, 328);
                LocationOfUnpressed = new Point(329, 328);
                LocationOnScreen.Size = new Size(QUICK_CAST, QUICK_CAST);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            // Checkboxes start unchecked. Draw uses the pressed frame as the checked look and the
            // unpressed frame as the unchecked look, then lays the rollover frame over either one.
            case PARTYSELECTION_CHECKBOX:
                IsChecked = false;
                LocationOfPressed = new Point(132, 270);
                LocationOfUnpressed = new Point(197, 270);
                LocationOfRollOver = new Point(262, 270);
                LocationOnScreen.Size = new Size(64, 64);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            case PARTY_SMALL_CHECKBOX:
                IsChecked = false;
                LocationOfPressed = new Point(132, 335);
                LocationOfUnpressed = new Point(164, 335);
                LocationOfRollOver = new Point(197, 335);
                LocationOnScreen.Size = new Size(BUY, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            // Pressed and rollover share the frame at (476,496), and the size is 22 by 22 from
            // DELETE. RADIOBUTTON is not in Draw's checkbox branch, so its look follows
            // ButtonState and not IsChecked.
            case RADIOBUTTON:
                IsChecked = false;
                LocationOfPressed = new Point(476, 496);
                LocationOfUnpressed = new Point(453, 496);
                LocationOfRollOver = new Point(476, 496);
                LocationOnScreen.Size = new Size(DELETE, DELETE);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            // Arrows have their own disabled frame at x 99 and their rollover frame at x 33
            // (SELL). They are 32 by 32, and each arrow's row is 33 below the previous one.
            case ARROW_UP:
                LocationOfDisabled = new Point(99, 270);
                LocationOfPressed = new Point(66, 270);
                LocationOfRollOver = new Point(SELL, 270);
                LocationOfUnpressed = new Point(0, 270);
                LocationOnScreen.Size = new Size(BUY, BUY);
                break;
            case ARROW_DOWN:
                LocationOfDisabled = new Point(99, 303);
                LocationOfPressed = new Point(66, 303);
                LocationOfRollOver = new Point(SELL, 303);
                LocationOfUnpressed = new Point(0, 303);
                LocationOnScreen.Size = new Size(BUY, BUY);
                break;
            case ARROW_RIGHT:
                LocationOfDisabled = new Point(99, 336);
                LocationOfPressed = new Point(66, 336);
                LocationOfRollOver = new Point(SELL, 336);
                LocationOfUnpressed = new Point(0, 336);
                LocationOnScreen.Size = new Size(BUY, BUY);
                break;
            case ARROW_LEFT:
                LocationOfDisabled = new Point(99, 369);
                LocationOfPressed = new Point(66, 369);
                LocationOfRollOver = new Point(SELL, 369);
                LocationOfUnpressed = new Point(0, 369);
                LocationOnScreen.Size = new Size(BUY, BUY);
                break;
            // For the combat mode buttons, pressed and rollover use the same frame, and the
            // disabled frame sits one 32-pixel step to its right.
            case MELEE_BUTTON:
                LocationOfDisabled = new Point(576, 512);
                LocationOfPressed = new Point(544, 512);
                LocationOfRollOver = new Point(544, 512);
                LocationOfUnpressed = new Point(512, 512);
                LocationOnScreen.Size = new Size(BUY, BUY);
                break;
            case RANGED_BUTTON:
                LocationOfDisabled = new Point(576, 544);
                LocationOfPressed = new Point(544, 544);
                LocationOfRollOver = new Point(544, 544);
                LocationOfUnpressed = new Point(512, 544);
                LocationOnScreen.Size = new Size(BUY, BUY);
                break;
            case MAGIC_BUTTON:
                LocationOfDisabled = new Point(576, 576);
                LocationOfPressed = new Point(544, 576);
                LocationOfRollOver = new Point(544, 576);
                LocationOfUnpressed = new Point(512, 576);
                LocationOnScreen.Size = new Size(BUY, BUY);
                break;
            // A wider combat button, 96 by 32, with frames 96 apart and pressed equal to rollover.
            case QUICK_CAST:
                LocationOfDisabled = new Point(512, 672);
                LocationOfPressed = new Point(416, 672);
                LocationOfRollOver = new Point(416, 672);
                LocationOfUnpressed = new Point(320, 672);
                LocationOnScreen.Size = new Size(96, BUY);
                break;
            // A small 9 by 18 button (MAIN_MENU_WORLDMAP is 18). Its disabled frame is set to the
            // same point as the unpressed one, and pressed and rollover share the frame 10 pixels
            // to the right.
            case CHANGE_POS_UP:
                LocationOfDisabled = new Point(263, 367);
                LocationOfPressed = new Point(273, 367);
                LocationOfRollOver = new Point(273, 367);
                LocationOfUnpressed = new Point(263, 367);
                LocationOnScreen.Size = new Size(9, MAIN_MENU_WORLDMAP);
                break;
            case CHANGE_POS_DOWN:
                LocationOfDisabled = new Point(283, 367);
                LocationOfPressed = new Point(293, 367);
                LocationOfRollOver = new Point(293, 367);
                LocationOfUnpressed = new Point(283, 367);
                LocationOnScreen.Size = new Size(9, MAIN_MENU_WORLDMAP);
                break;
            // Disabled, pressed and rollover all share (375,705), so only the idle state looks
            // different. The button is 54 by 32.
            case COMBAT_SOUND_OPTIONS:
                LocationOfDisabled = new Point(375, 705);
                LocationOfPressed = new Point(375, 705);
                LocationOfRollOver = new Point(375, 705);
                LocationOfUnpressed = new Point(320, 705);
                LocationOnScreen.Size = new Size(54, BUY);
                break;
            // Disabled and pressed share one frame, and rollover sits 33 above it. For BUY the
            // frames are unpressed y 684, rollover y 717 and pressed y 750.
            case BUY:
                LocationOfDisabled = new Point(141, 750);
                LocationOfPressed = new Point(141, 750);
                LocationOfRollOver = new Point(141, 717);
                LocationOfUnpressed = new Point(141, 684);
                LocationOnScreen.Size = new Size(96, BUY);
                break;
            case SELL:
                LocationOfDisabled = new Point(141, 849);
                LocationOfPressed = new Point(141, 849);
                LocationOfRollOver = new Point(141, 816);
                LocationOfUnpressed = new Point(141, 783);
                LocationOnScreen.Size = new Size(96, BUY);
                break;
            // Lock buttons draw the same frame for pressed and rollover, 32 to the right of the
            // unpressed frame.
            case LOCK:
                LocationOfPressed = new Point(640, 512);
                LocationOfRollOver = new Point(640, 512);
                LocationOfUnpressed = new Point(608, 512);
                LocationOnScreen.Size = new Size(BUY, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            case UNLOCK:
                LocationOfPressed = new Point(640, 544);
                LocationOfRollOver = new Point(640, 544);
                LocationOfUnpressed = new Point(608, 544);
                LocationOnScreen.Size = new Size(BUY, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            // Pressed uses the same frame as unpressed at (238,684), so only rollover changes the
            // look.
            case PASS_TURN:
                LocationOfPressed = new Point(238, 684);
                LocationOfRollOver = new Point(238, 717);
                LocationOfUnpressed = new Point(238, 684);
                LocationOnScreen.Size = new Size(72, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            case TALK:
                LocationOfPressed = new Point(238, 849);
                LocationOfRollOver = new Point(238, 816);
                LocationOfUnpressed = new Point(238, 783);
                LocationOnScreen.Size = new Size(72, BUY);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            // A 16 by 16 button whose frames are 17 apart: unpressed at x 433, rollover at 450,
            // pressed at 467.
            case HELP:
                LocationOfPressed = new Point(467, 705);
                LocationOfRollOver = new Point(450, 705);
                LocationOfUnpressed = new Point(433, 705);
                LocationOnScreen.Size = new Size(CHARACTER_STATS, CHARACTER_STATS);
                LocationOfDisabled = LocationOfUnpressed;
                break;
            // Unlike most vertical buttons, ASKME has its own disabled frame at y 750, one step
            // above unpressed.
            case ASKME:
                LocationOfPressed = new Point(311, 849);
                LocationOfRollOver = new Point(311, 816);
                LocationOfUnpressed = new Point(311, 783);
                LocationOnScreen.Size = new Size(72, BUY);
                LocationOfDisabled = new Point(311, 750);
                break;
            case JOURNAL:
                LocationOfPressed = new Point(609, 643);
                LocationOfRollOver = new Point(609, 610);
                LocationOfUnpressed = new Point(609, 577);
                LocationOnScreen.Size = new Size(96, BUY);
                LocationOfDisabled = new Point(609, 577);                
                break;
            // Pressed, unpressed and disabled all use (706,577), so only rollover shows a
            // different frame.
            case MAP:
                LocationOfPressed = new Point(706, 577);
                LocationOfRollOver = new Point(706, 610);
                LocationOfUnpressed = new Point(706, 577);
                LocationOnScreen.Size = new Size(96, BUY);
                LocationOfDisabled = new Point(706, 577);                
                break;
        }
    }

    /// <summary>
    /// Every branch draws from the "Buttons" texture. It passes a rectangle made from the chosen
    /// frame origin and LocationOnScreen.Size, together with LocationOnScreen.Location as the place
    /// on screen.
    /// </summary>
    public void Draw()
    {
        // The checkbox types ignore IsVisible. They also ignore ButtonState except for the
        // rollover overlay, so a pressed or disabled state shows nothing extra.
        if (m_ButtonType == PARTYSELECTION_CHECKBOX || m_ButtonType == PARTY_SMALL_CHECKBOX)
        {
            if (IsChecked)
            {
                MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(LocationOfPressed, LocationOnScreen.Size), LocationOnScreen.Location);
            }
            else
            {
                MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(LocationOfUnpressed, LocationOnScreen.Size), LocationOnScreen.Location);
            }

            // The overlay is drawn after the base frame so that it lies on top of the checked or
            // unchecked image.
            if (ButtonState == STATE.IsRollOver)
            {
                MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(LocationOfRollOver, LocationOnScreen.Size), LocationOnScreen.Location);
            }
        }
        else
        {
            // A hidden button of any other type draws nothing, whatever its state.
            if (!IsVisible)
                return;

            // Each of the four states maps to one frame. A value outside the enum falls to the
            // default case and draws nothing.
            switch (ButtonState)
            {
                case STATE.IsPressed:
                    MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(LocationOfPressed, LocationOnScreen.Size), LocationOnScreen.Location);
                    break;
                case STATE.IsRollOver:
                    MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(LocationOfRollOver, LocationOnScreen.Size), LocationOnScreen.Location);
                    break;
                case STATE.IsUnpressed:
                    MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(LocationOfUnpressed, LocationOnScreen.Size), LocationOnScreen.Location);
                    break;
                case STATE.IsDisabled:
                    MyTexture.ALL_TEXTURES_HASH["Buttons"].DrawMyTexture(new Rectangle(LocationOfDisabled, LocationOnScreen.Size), LocationOnScreen.Location);
                    break;
                default:
                    break;
            }
        }
    }
    
    /// <summary>
    /// The order matters: IsUnpressed is first, so it is the value a new button starts with.
    /// </summary>
    public enum STATE
    {
        IsUnpressed,
        IsPressed,
        IsRollOver,
        IsDisabled
    }
    public enum BUTTON_PRESSED
    {
        OK,
        YES,
        NO,
        NONE,
        CHAPTER_FINISH,
    }
}
