using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.IO;
using System.Windows.Forms;

using Tao;
using Tao.OpenGl;
using Tao.Sdl;

using System.Xml;          // For XML Document import

/// <summary>
/// One loaded weapon definition, looked up by name. Stats, sound names and image locations come
/// from the embedded Weapons.xml.
/// </summary>
public class Weapon
{
    /// <summary>
    /// The master list that name lookups scan. Lookups return these shared instances, so callers
    /// that change one should Clone it first.
    /// </summary>
    public static List<Weapon> g_GlobalWeaponList = new List<Weapon>();

    private Int32 m_WeaponDamage;        // Stickable variable for final damage
    private Int32 m_WeaponDamagePlusMinus;        // Stickable variable for final damage variance +/- this number
    private bool m_RotateOnOverlap;         // Do you rotate the weapon when you scroll over one another?
    private bool m_RotateOnIdleToMatchHands; // Do you rotate the weapon when you aren't attacking to match your hand weapon angle
    private string m_WeaponName; // Stickable variable for name of the weapon
    private string m_WeaponDescription;  // Stickable variable for description of the weapon
    private Int32 m_Encumberance;      // Stickable variable for weapon's encumberance
    private Int32 m_Value;        // Stickable variable for weapon's monetary value
    private string m_EquipFx; // This is the sound that will play for a commensement attack.  If the weapon has dual phases, then there will be more sounds, otherwise this is it.
    private bool m_Ranged;        // Stickable variable for weapon's attack type - ranged or close range
    private Int32 m_NumberOfHands;       // Stickable variable for how many hands it takes to fire this weapon - 1 or 2 allowed
    private Int32 m_WeaponImagePosX;      // Variables for storing the weapon portrait icon location
    private Int32 m_WeaponImagePosY;    // Variables for storing the weapon portrait icon location
    private bool m_IsConsumable;  // Can the item be consumed/drank/eaten?
    private Int32 m_RangedSpeedModifier;  // Sets additional points of AT that get added per turn.
    private List<String> m_HitFx;    // List of various HitFx to add variety
    public Point m_EquippedImageLoc;    // Location of the weapon in the TALoot.png image file
    public Point m_EquippedWeaponImageHotSpot;  // Location of where the weapon image should be placed in relation to the hand location

    /// <summary>
    /// These defaults describe bare hands. A &lt;Weapon&gt; entry that leaves out a tag keeps the
    /// value set here.
    /// </summary>
    public Weapon()
    {
        // Fill with defaults
        m_WeaponDamage = 2;
        m_WeaponDamagePlusMinus = 1;
        m_WeaponImagePosX = 0;
        m_WeaponImagePosY = 0;
        m_WeaponName = "Hands";
        m_WeaponDescription = "Your mitts";
        m_Ranged = false;
        m_NumberOfHands = 0;
        m_IsConsumable = false;
        m_RangedSpeedModifier = 0;
        m_EquipFx = null;
        m_EquippedImageLoc = new Point();
        // The hotspot defaults to 32,32, the centre of a 64x64 tile, so an entry with no
        // EquippedImageHotSpot is anchored at its middle.
        m_EquippedWeaponImageHotSpot = new Point(32, 32);
        m_HitFx = new List<string>();
        m_RotateOnOverlap = false;
        m_RotateOnIdleToMatchHands = false;
    }
    #region Properties
    public int p_WeaponImagePosX
    {
        get { return m_WeaponImagePosX; }
        set { m_WeaponImagePosX = value; }
    }
    public int p_WeaponImagePosY
    {
        get { return m_WeaponImagePosY; }
        set { m_WeaponImagePosY = value; }
    }
    public string p_WeaponName
    {
        get { return m_WeaponName; }
        set { m_WeaponName = value; }
    }
    public string p_EquipFx
    {
        get { return m_EquipFx; }
        set { m_EquipFx = value; }
    }
    public int p_Encumberance
    {
        get { return m_Encumberance; }
        set { m_Encumberance = value; }
    }
    public int p_Value
    {
        get { return m_Value; }
        set { m_Value = value; }
    }
    public bool p_Ranged
    {
        get { return m_Ranged; }
        set { m_Ranged = value; }
    }
    public bool p_RotateOnOverlap
    {
        get { return m_RotateOnOverlap; }
        set { m_RotateOnOverlap = value; }
    }
    public bool p_RotateOnIdleToMatchHands
    {
        get { return m_RotateOnIdleToMatchHands; }
        set { m_RotateOnIdleToMatchHands = value; }
    }

    public int p_NumberOfHands
    {
        get { return m_NumberOfHands; }
        set { m_NumberOfHands = value; }
    }
    public String p_WeaponDescription
    {
        get { return m_WeaponDescription; }
        set { m_WeaponDescription = value; }
    }
    public Int32 p_WeaponDamage
    {
        get { return m_WeaponDamage; }
        set { m_WeaponDamage = value; }
    }
    public Int32 p_WeaponDamagePlusMinus
    {
        get { return m_WeaponDamagePlusMinus; }
        set { m_WeaponDamagePlusMinus = value; }
    }
    public bool p_IsConsumable
    {
        get { return m_IsConsumable; }
        set { m_IsConsumable = value; }
    }
    public int p_RangedSpeedModifier
    {
        get { return m_RangedSpeedModifier; }
        set { m_RangedSpeedModifier = value; }
    }
    #endregion Properties
    public List<String> p_HitFx
    {
        get { return m_HitFx; }
        set { m_HitFx = value; }
    }

    /// <summary>
    /// Every field is copied by value except m_HitFx, which gets its own list so that editing one
    /// copy's hit sounds leaves the other alone. Point is a struct, so the two image points are
    /// copied too.
    /// </summary>
    public Weapon Clone()
    {
        // This method creates a copy of the current object and returns it.
        Weapon newWeapon = new Weapon();

        newWeapon.m_WeaponDamage = m_WeaponDamage;
        newWeapon.m_WeaponDamagePlusMinus = m_WeaponDamagePlusMinus;
        newWeapon.m_WeaponImagePosX = m_WeaponImagePosX;
        newWeapon.m_WeaponImagePosY = m_WeaponImagePosY;
        newWeapon.m_WeaponName = m_WeaponName;
        newWeapon.m_WeaponDescription = m_WeaponDescription;
        newWeapon.m_Encumberance = m_Encumberance;
        newWeapon.m_Value = m_Value;
        newWeapon.m_Ranged = m_Ranged;
        newWeapon.m_NumberOfHands = m_NumberOfHands;
        newWeapon.m_IsConsumable = m_IsConsumable;
        newWeapon.m_RangedSpeedModifier = m_RangedSpeedModifier;
        newWeapon.m_EquipFx = m_EquipFx;
        newWeapon.m_HitFx = new List<String>(m_HitFx);
        newWeapon.m_EquippedWeaponImageHotSpot = m_EquippedWeaponImageHotSpot;
        newWeapon.m_EquippedImageLoc = m_EquippedImageLoc;
        newWeapon.m_RotateOnOverlap = m_RotateOnOverlap;
        newWeapon.m_RotateOnIdleToMatchHands = m_RotateOnIdleToMatchHands;

        return newWeapon;
    }

    /// <summary>
    /// Clears the list passed in and refills it, one Weapon per &lt;Weapon&gt; element in document
    /// order. Any parse failure throws out of the method and leaves the list half filled. The
    /// return value is always 0.
    /// </summary>
    public static int LoadIntoMemoryAllWeaponsXML(ref List<Weapon> tempWeaponList)
    {
        // Takes in the tempWeaponList (found in Weapons.xml), and fills the passed in 'tempWeaponList' with their attributes.
        // This should only occur on the title screen, as it fills the g_GlobalWeaponList with values from Weapons.xml

        tempWeaponList.Clear();

        XmlDocument doc = new XmlDocument();                        // Create an XMLDocment object to stash all the tagged data
        Assembly assembly = Assembly.GetAssembly(typeof(TerraAegrus));  // Need for embedded documents
        Stream stream;                                              // Need for loading an XML stream
        // If the resource name does not match, stream is null and doc.Load throws.
        stream = assembly.GetManifestResourceStream("Data.Weapons.xml"); // Load the document into the stream
        doc.Load(stream);                                           // Char doc is now filled with the xml data

        XmlNodeList root = doc.GetElementsByTagName("Weapon");      // Get all <Weapon> tags

        for (int i = 0; i < root.Count; i++)                        // For how many <Weapon> there are...
        {
            // tempWeaponList[i] below depends on the list having been cleared first, so that index
            // i is the weapon just added.
            tempWeaponList.Add(new Weapon());                       // Add a new weapon, after this, we fill it's attributes

            XmlNodeList childNodeList = root[i].ChildNodes;
            for (int j = 0; j < childNodeList.Count; j++)           // Go through the weapon attributes
            {
                string tagName = childNodeList[j].Name;             // Store node name (i.e. <Flavor>)

                string tempStr = childNodeList[j].InnerText;         // Store the value of the tag <Flavor>Value</flavor>
                
                switch (tagName)
                {
                    case "NumberOfHands":
                        // Int32.Parse and bool.Parse throw on empty or malformed text, so every
                        // numeric or true/false tag must hold a valid value.
                        tempWeaponList[i].p_NumberOfHands = Int32.Parse(tempStr);

                        break;
                    case "Ranged":
                        tempWeaponList[i].p_Ranged = bool.Parse(tempStr);
                        break;
                    case "Name":
                        tempWeaponList[i].p_WeaponName = tempStr;
                        break;
                    case "PlusMinus":
                        tempWeaponList[i].p_WeaponDamagePlusMinus = Int32.Parse(tempStr);
                        break;
                    case "Damage":
                        tempWeaponList[i].p_WeaponDamage = Int32.Parse(tempStr);
                        break;
                    // The tag is spelled "Encumbrance" even though the member is spelled
                    // "Encumberance". A mismatch falls to the default case and is only logged.
                    case "Encumbrance":
                        tempWeaponList[i].p_Encumberance = Int32.Parse(tempStr);

                        break;
                    case "Value":
                        tempWeaponList[i].p_Value = Int32.Parse(tempStr);

                        break;

                    case "ImagePosX":
                        tempWeaponList[i].p_WeaponImagePosX = Int32.Parse(tempStr);
                        break;
                    case "ImagePosY":
                        tempWeaponList[i].p_WeaponImagePosY = Int32.Parse(tempStr);
                        break;
                    case "Description":
                        tempWeaponList[i].p_WeaponDescription = tempStr;

                        break;
                    case "IsConsumable":
                        tempWeaponList[i].p_IsConsumable = bool.Parse(tempStr);

                        break;
                    case "RotateOnOverlap":
                        tempWeaponList[i].p_RotateOnOverlap = bool.Parse(tempStr);

                        break;
                    case "RotateOnIdleToMatchHands":
                        tempWeaponList[i].p_RotateOnIdleToMatchHands = bool.Parse(tempStr);

                        break;
                    case "RangedModifier":
                        tempWeaponList[i].m_RangedSpeedModifier = Int32.Parse(tempStr);
                        break;
                    case "EquipFx":
                        tempWeaponList[i].p_EquipFx = tempStr;
                        break;
                    case "HitFx":
                        // Commas split the list with no trimming. "a, b" yields "a" and " b", and
                        // an empty tag yields a single empty string.
                        char[] split2 = ",".ToCharArray();
                        string[] tempStrArray;

                        tempStrArray = tempStr.Split(split2);


                        tempWeaponList[i].m_HitFx =
                            new List<string>(tempStrArray.Length);
                        tempWeaponList[i].m_HitFx.AddRange(tempStrArray);

                        break;
                    // The format is "X,Y", for example "64,128". Fewer than two parts throws
                    // IndexOutOfRangeException.
                    case "EquippedImageLoc":
                        char[] split3 = ",".ToCharArray();
                        string[] tempStrArray2;

                        tempStrArray2 = tempStr.Split(split3);

                        tempWeaponList[i].m_EquippedImageLoc.X = Int32.Parse(tempStrArray2[0]);
                        tempWeaponList[i].m_EquippedImageLoc.Y = Int32.Parse(tempStrArray2[1]);
                        break;
                    case "EquippedImageHotSpot":
                        char[] split4 = ",".ToCharArray();
                        string[] tempStrArray4;

                        tempStrArray4 = tempStr.Split(split4);

                        tempWeaponList[i].m_EquippedWeaponImageHotSpot.X =
                            Int32.Parse(tempStrArray4[0]);
                        tempWeaponList[i].m_EquippedWeaponImageHotSpot.Y =
                            Int32.Parse(tempStrArray4[1]);
                        break;
                    // Unknown tags are logged and skipped. XML comment nodes inside a <Weapon>
                    // also land here, because ChildNodes includes them.
                    default:
                        Log.WriteToLog("***Error: LoadIntoMemoryAllWeapons: " + tagName);
                        break;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns the first exact, case-sensitive name match. An unknown name is logged and gets a
    /// fresh "Hands" default, so callers never receive null.
    /// </summary>
    public static Weapon ReturnWeaponFromString(string sWeaponName)
    {
        foreach (Weapon wep in g_GlobalWeaponList)
        {
            if (wep.p_WeaponName.Equals(sWeaponName))
            {
                return wep;
            }
        }
        Log.WriteToLog("***Error: in ReturnWeaponFromString: Unknown weapon: " + sWeaponName);

        return new Weapon();     // Should never get here, this is just to get VS2008 to shut up about failed return.
    }

    public string ReturnPrettyDescription()
    {
        // This method returns the description of the weapon along with any nice chraracter stats that need to be displayed.

        return(p_WeaponDescription + "\n" + ReturnStats());
    }

    /// <summary>
    /// The ~ characters wrap the numbers, which the text renderer presumably uses for colouring.
    /// Char 177 is ±, so damage 5 with plus/minus 2 reads "Damage: ~5±2~".
    /// </summary>
    public string ReturnStats()
    {
        // This method returns just the stats of the weapon (i.e. damage, or amount restored for consumables).
        
        char TILDA = '~';       // Use char TILDA so we don't need to toggle red color syntax in string

        if (m_IsConsumable)
        {
            return ("Restores: " + TILDA + p_WeaponDamage.ToString() + Convert.ToChar(177) +
                p_WeaponDamagePlusMinus.ToString() + TILDA);
        }

        return ("Damage: " + TILDA + p_WeaponDamage.ToString() + Convert.ToChar(177) +
            p_WeaponDamagePlusMinus.ToString() + TILDA);
    }

    /// <summary>
    /// Uses the same exact-match comparison as ReturnWeaponFromString, so a true result means that
    /// lookup will succeed.
    /// </summary>
    public static bool IsWeapon(string sWeaponName)
    {
        // This method determines if this onject is a weapon.

        foreach (Weapon wep in g_GlobalWeaponList)
        {
            if (wep.p_WeaponName.Equals(sWeaponName))
            {
                return true;
            }
        }
        return false;
    }
    public static int ReturnValue(string sWeaponName)
    {
        // This method returns the value of this weapon, either the value field or the damage damageplusminus
        // ..value calculation.

        Weapon tempWeapon = Weapon.ReturnWeaponFromString(sWeaponName);

        int retVal = tempWeapon.p_Value;
        // A Value of 0 means the price is derived from stats. For example, damage 5 with
        // plus/minus 2 gives 5*10 + 2*5 = 60.
        if (tempWeapon.p_Value == 0)
        {
            retVal = (tempWeapon.p_WeaponDamage * 10) + (tempWeapon.p_WeaponDamagePlusMinus * 5);
        }

        return retVal;
    }
}
