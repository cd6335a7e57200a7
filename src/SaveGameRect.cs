/*
 * Holds one saved-game slot's rectangle, selection flag, save data and time stamp, plus a comparer
 * that orders slots by time, newest first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

public class SaveGameRect
{
    public Rectangle rect;
    public int id;
    public bool bIsSelected;
    public bool bHasFile;
    public String sSavedGame;
    public string sDisplayName; // only display this...
    public DateTime timeStamp;

    /// <summary>
    /// timeStamp keeps default(DateTime), the minimum value, so empty slots sort after any slot
    /// with a real time.
    /// </summary>
    public SaveGameRect()
    {
        this.rect = new Rectangle(0, 0, 0, 0);
        this.id = 0;
        this.bIsSelected = false;
        this.bHasFile = false;
        this.sSavedGame = "No Saved Game";
    }

    /// <summary>
    /// Compare is implemented explicitly, so it is reachable only through
    /// IComparer&lt;SaveGameRect&gt;, for example List.Sort(new SortByTime()).
    /// </summary>
    public class SortByTime :
        System.Collections.Generic.IComparer<SaveGameRect>
    {
        int
        System.Collections.Generic.IComparer<SaveGameRect>.Compare(
            SaveGameRect x, SaveGameRect y)
        {
            // A later x returns -1 so it sorts first; equal times return 0.
            if (DateTime.Compare(x.timeStamp, y.timeStamp) > 0)
                return -1;
            else if (DateTime.Compare(x.timeStamp, y.timeStamp) < 0)
                return 1;
            else
                return 0;
        }
    }
}
