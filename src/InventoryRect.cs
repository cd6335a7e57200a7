/*
 * Plain data holder for one inventory slot: its screen rectangle, id, selection and active flags,
 * and its item name, description and price text.
 */
using System.Drawing;

public class InventoryRect
{
    public Rectangle rect;
    public int id;
    public bool bIsSelected;
    public string sItemName;
    public string sDescription;
    public string sPrice;
    public bool bIsActiveItem;

    public InventoryRect()
    {
        rect = new Rectangle(0, 0, 0, 0);
        id = 0;
        bIsSelected = false;
        sItemName = "No Item";
        sDescription = "";
        sPrice = "0";
        bIsActiveItem = false;
    }
}
