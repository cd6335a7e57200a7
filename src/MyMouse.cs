/*
 * Holds global mouse cursor state: screen position, accumulated time, a hotspot offset, and the
 * source rectangle of the current cursor image in a single column of 32-pixel frames.
 * ChangeMousePointer picks the frame and hotspot for each POINTER value, and the static
 * constructor starts on POINT.
 */
using System.Drawing;
using System.Windows.Forms;

public static class MyMouse
{
        #region Fields

    public const int MOUSE_SIZE = 32;
    public static System.Drawing.Point MOUSE_SCREEN_LOC;
    public static int MOUSE_HOTSPOT_OFFSET;  // this is the hotspot of the cursor. We need to know this so that when a player clicks on a menu, the buttons highlight when selected.
    /// <summary>
    /// After setup only Location changes, and its Y value selects the frame row.
    /// </summary>
    public static Rectangle MOUSE_IMAGE_RECTAGLE;
    
    public static POINTER MOUSE_TYPE = POINTER.POINT;

    public static bool IS_BUTTON_DOWN = false;
    public static float mouse_elapsedTime;
        #endregion
        #region Constructors

    static MyMouse()
    {
        mouse_elapsedTime = 0.0f;
        MOUSE_SCREEN_LOC = new Point();
        MOUSE_HOTSPOT_OFFSET = 0;  //default mouse hotspot from way top left.
        MOUSE_IMAGE_RECTAGLE = new Rectangle(new Point(0, 96), new Size(MOUSE_SIZE, MOUSE_SIZE));
        ChangeMousePointer(MyMouse.POINTER.POINT);
    }


        #endregion
        #region Functions

    /// <summary>
    /// Changes the struct field in place, which works because MOUSE_SCREEN_LOC is a field rather
    /// than a property.
    /// </summary>
    public static void UpdateMouse(int x, int y)
    {
        MOUSE_SCREEN_LOC.X = x;
        MOUSE_SCREEN_LOC.Y = y;




    }	
    /// <summary>
    /// Only accumulates; nothing here resets it.
    /// </summary>
    public static void UpdateMouseTime(float elapsedTime)
    {
        mouse_elapsedTime += elapsedTime;
    }

    /// <summary>
    /// Frame rows from the top are SWORD 0, SPELL 32, BOWARROW 64 and POINT 96. Only SPELL moves
    /// the hotspot, to 16, which is half a frame.
    /// </summary>
    public static void ChangeMousePointer(POINTER type)
    {
        switch (type)
        {
            case POINTER.POINT :
                MOUSE_HOTSPOT_OFFSET = 0;
                MOUSE_IMAGE_RECTAGLE.Location = new Point(0, 3 * MOUSE_SIZE);
                break;
            case POINTER.SWORD :
                MOUSE_HOTSPOT_OFFSET = 0;
                MOUSE_IMAGE_RECTAGLE.Location = new Point(0, 0);
                break;
            case POINTER.BOWARROW :
                MOUSE_HOTSPOT_OFFSET = 0;
                MOUSE_IMAGE_RECTAGLE.Location = new Point(0, 2 * MOUSE_SIZE);
                break;
            case POINTER.SPELL :
                MOUSE_HOTSPOT_OFFSET = MOUSE_SIZE/2;
                MOUSE_IMAGE_RECTAGLE.Location = new Point(0, 1 * MOUSE_SIZE);
                break;

        }
        
        
    }
        #endregion

        #region Structs
        public enum POINTER { POINT, SWORD, BOWARROW, SPELL}
        #endregion
}
