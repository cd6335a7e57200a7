/*
 * Describes armor items and loads their catalogue from an XML file embedded in the assembly,
 * turning each Armor element into one Armor object whose unset traits keep the constructor
 * defaults. The static lookups scan the shared g_GlobalArmorList by exact, case-sensitive name and
 * take the first match, while the loader writes only into the list it is given. Names with no
 * match fall back to a default "No Armor" object and are logged. Setting the helmet or shield flag
 * clears the main-armor flag, so the type reported by ReturnArmorType depends on the order in
 * which flags are assigned.
 */
using System;
using System.Collections.Generic;

public class Armor
{
    /// <summary>
    /// Slot categories; ReturnArmorType picks one from the three flags, checking helmet before main
    /// armor before shield.
    /// </summary>
    public enum TYPE
    {
        SHIELD,
        HELMET,
        MAINARMOR
    }

    /// <summary>
    /// Shared catalogue read by ReturnArmorFromString, IsArmor, ReturnArmorType and ReturnValue; no
    /// code in this class adds to it, so while it is empty every lookup misses and falls back to
    /// defaults.
    /// </summary>
    public static List<Armor> g_GlobalArmorList = new List<Armor>(); 

    private string m_ArmorName;
    private string m_ArmorDescription;
    private int m_Encumberance;
    private int m_Value;
    private string m_EquipFx;
    private int m_ArmorDefenseSkillModifier;
    private int m_ArmorAbsorptionPercentage;
    /// <summary>
    /// Only the p_IsShield and p_IsHelmet setters change this flag as a side effect; otherwise the
    /// three flags are independent, so more than one can be true at once.
    /// </summary>
    private bool m_IsMainArmor;
    private bool m_IsShield;
    private bool m_IsHelmet;
    private int m_ArmorImagePosX;
    private int m_ArmorImagePosY;
    private int m_PercentAttackBonus;
    /// <summary>
    /// A public field rather than a property, so the loader can assign X and Y in place on the
    /// stored Point; through a property those assignments would act on a copy and not compile.
    /// </summary>
    public System.Drawing.Point m_EquippedImageLoc;
    public System.Drawing.Point m_EquippedImageHotSpot;

    /// <summary>
    /// Defaults describe an empty main-armor slot: named "No Armor", zero stats, image source at
    /// (264, 0) and a hot spot of (32, 32); ReturnArmorFromString hands out one of these for
    /// unmatched names.
    /// </summary>
    public Armor()
    {
        m_ArmorImagePosX = 264;
        m_ArmorImagePosY = 0;
        m_ArmorName = "No Armor";
        m_ArmorDescription = "No Description";
        m_Encumberance = 0;
        m_Value = 0;
        m_ArmorDefenseSkillModifier = 0;
        m_ArmorAbsorptionPercentage = 0;
        m_IsMainArmor = true;
        m_IsShield = false;
        m_IsHelmet = false;
        m_PercentAttackBonus = 0;
        m_EquipFx = null;
        m_EquippedImageLoc = new System.Drawing.Point ();
        m_EquippedImageHotSpot = new System.Drawing.Point(32, 32);
    }

    //Accessors
    public int p_ArmorImagePosX
    {
        get { return m_ArmorImagePosX; }
        set { m_ArmorImagePosX = value; }
    }
    //Accessors
    public int p_ArmorImagePosY
    {
        get { return m_ArmorImagePosY; }
        set { m_ArmorImagePosY = value; }
    }

    public string p_ArmorName
    {
        get { return m_ArmorName; }
        set { m_ArmorName = value; }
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

    public int p_ArmorDefenseSkillModifier
    {
        get { return m_ArmorDefenseSkillModifier; }
        set { m_ArmorDefenseSkillModifier = value; }
    }

    public int p_ArmorAbsorptionPercentage
    {
        get { return m_ArmorAbsorptionPercentage; }
        set { m_ArmorAbsorptionPercentage = value; }
    }

    public bool p_IsMainArmor
    {
        get { return m_IsMainArmor; }
        set { m_IsMainArmor = value; }
    }

    /// <summary>
    /// Setting true also clears m_IsMainArmor; setting false leaves it unchanged, so turning the
    /// shield flag off does not make the item main armor again.
    /// </summary>
    public bool p_IsShield
    {
        get
        {
            return m_IsShield;
        }
        set
        {
            m_IsShield = value;
            if (value == true)
            {
                m_IsMainArmor = false;
            }
        }
    }

    /// <summary>
    /// Same rule as p_IsShield: true clears the main-armor flag, false does not restore it.
    /// </summary>
    public bool p_IsHelmet
    {
        get
        {
            return m_IsHelmet;
        }
        set
        {
            m_IsHelmet = value;
            if (value == true)
            {
                m_IsMainArmor = false;
            }
        }
    }

    public string p_ArmorDescription
    {
        get { return m_ArmorDescription; }
        set { m_ArmorDescription = value; }
    }

    public int p_PercentAttackBonus
    {
        get { return m_PercentAttackBonus; }
        set { m_PercentAttackBonus = value; }
    }

    /// <summary>
    /// Copies every field into a new Armor.
    /// </summary>
    public Armor Clone()
    {
        Armor temp = new Armor();
        temp.m_ArmorImagePosX = m_ArmorImagePosX;
        temp.m_ArmorImagePosY = m_ArmorImagePosY;
        temp.m_ArmorName = m_ArmorName;
        temp.m_ArmorDescription = m_ArmorDescription;
        temp.m_Encumberance = m_Encumberance;
        temp.m_Value = m_Value;
        temp.m_ArmorDefenseSkillModifier = m_ArmorDefenseSkillModifier;
        // Flags are copied straight into the fields, bypassing the setters, so the main-armor flag
        // keeps its source value even when shield or helmet is true.
        temp.m_IsShield = m_IsShield;
        temp.m_IsMainArmor = m_IsMainArmor;
        temp.m_IsHelmet = m_IsHelmet;
        temp.m_ArmorAbsorptionPercentage = m_ArmorAbsorptionPercentage;
        temp.m_PercentAttackBonus = m_PercentAttackBonus;
        temp.m_EquipFx = m_EquipFx;
        // Point is a value type and strings are immutable, so the copy shares no mutable state
        // with the original.
        temp.m_EquippedImageHotSpot = m_EquippedImageHotSpot;
        temp.m_EquippedImageLoc = m_EquippedImageLoc;
        return temp;
    }

    /// <summary>
    /// Clears the given list, then appends one Armor per Armor element in document order and
    /// applies each child element by name; because the list starts empty, tempArmorList[i] is
    /// always the armor just added. Always returns 0; a bad number or boolean makes int.Parse or
    /// bool.Parse throw, leaving the list partly filled.
    /// </summary>
    static public int LoadIntoMemoryAllArmorXML(ref List<Armor> tempArmorList)
    {
        tempArmorList.Clear();

        System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
        // The XML is read from the manifest resource of the assembly that defines TerraAegrus, not
        // from a file on disk.
        System.Reflection.Assembly assembly = System.Reflection.Assembly.GetAssembly(typeof(TerraAegrus));
        System.IO.Stream xmlStream = assembly.GetManifestResourceStream("Data.Armor.xml");

        xmlDoc.Load(xmlStream);

        System.Xml.XmlNodeList allArmor = xmlDoc.GetElementsByTagName("Armor");
        for (int i = 0; i < allArmor.Count; ++i)  //Item types
        {
            //Create & allocate the new item
            Armor newArmor = new Armor();
            tempArmorList.Add(newArmor);
            System.Xml.XmlNodeList allChildrenInArmor = allArmor[i].ChildNodes;
            for (int j = 0; j < allChildrenInArmor.Count; ++j)  //ItemTraits
            {
                string strNodeType = allChildrenInArmor[j].Name;
                string innerText = allChildrenInArmor[j].InnerText;
                string strSpliter = ",";
                char[] delimiter = strSpliter.ToCharArray();
                
                switch (strNodeType)
                {
                    case "Name":
                        tempArmorList[i].p_ArmorName = innerText;
                        break;

                    case "Description":
                        tempArmorList[i].p_ArmorDescription = innerText;
                        break;

                    case "Encumberance":
                        tempArmorList[i].p_Encumberance = int.Parse(innerText);
                        break;

                    case "Value":
                        tempArmorList[i].p_Value = int.Parse(innerText);
                        break;

                    case "DefenseSkillModifier":
                        tempArmorList[i].p_ArmorDefenseSkillModifier = int.Parse(innerText);
                        break;

                    case "ArmorAbsorptionPercentage":
                        tempArmorList[i].p_ArmorAbsorptionPercentage = int.Parse(innerText);
                        break;

                    // Children are applied in document order: an IsShield or IsHelmet of true
                    // clears the main-armor flag, but an IsMainArmor element placed after it can
                    // set the flag again.
                    case "IsShield":
                        tempArmorList[i].p_IsShield = bool.Parse(innerText);
                        break;

                    case "IsMainArmor":
                        tempArmorList[i].p_IsMainArmor = bool.Parse(innerText);
                        break;

                    case "IsHelmet":
                        tempArmorList[i].p_IsHelmet = bool.Parse(innerText);
                        break;

                    case "ImagePosX":
                        tempArmorList[i].p_ArmorImagePosX = int.Parse(innerText);
                        break;

                    case "ImagePosY":
                        tempArmorList[i].p_ArmorImagePosY = int.Parse(innerText);
                        break;

                    // The XML element PercentDamageBonus feeds p_PercentAttackBonus.
                    case "PercentDamageBonus":
                        tempArmorList[i].p_PercentAttackBonus = int.Parse(innerText);
                        break;

                    case "EquipFx":
                        tempArmorList[i].p_EquipFx = innerText;
                        break;

                    // Expects "X,Y", for example "40,12" gives X 40 and Y 12; fewer than two
                    // tokens throws IndexOutOfRangeException, and extra tokens are ignored.
                    case "EquippedImageLoc":
                        string[] theXYToken = innerText.Split(delimiter);
                        tempArmorList[i].m_EquippedImageLoc.X = int.Parse(theXYToken[0]);
                        tempArmorList[i].m_EquippedImageLoc.Y = int.Parse(theXYToken[1]);
                        break;

                    // Any other child name, including comment nodes, which report the name
                    // #comment, is logged and skipped instead of stopping the load.
                    default:
                        Log.WriteToLog("***Error: Unknown Armor trait: " + strNodeType);
                        break;

                }
            }
       }

        return 0;
    }

    /// <summary>
    /// Example: absorption 20 and modifier 2 give the description followed by "\nAbsorption:
    /// ~20%~\nDefence Modifier: ~2~"; ReturnStats builds the same text without the description.
    /// </summary>
    public string ReturnPrettyDescription()
    {
        return m_ArmorDescription + "\nAbsorption: ~" + m_ArmorAbsorptionPercentage + "%~"
                + "\nDefence Modifier: ~" + m_ArmorDefenseSkillModifier + "~";
    }

    public string ReturnStats()
    {
        return "Absorption: ~" + m_ArmorAbsorptionPercentage + "%~" +
                      "\nDefence Modifier: ~" + m_ArmorDefenseSkillModifier + "~";
    }

    //Returns the corresponding armor from a string
    static public Armor ReturnArmorFromString(string sArmorName)
    {
        // Returns the shared catalogue instance itself, not a copy, so changes made to the result
        // show up in every later lookup of that name.
        foreach(Armor armor in Armor.g_GlobalArmorList)
        {
            if(armor.p_ArmorName.Equals(sArmorName))
                return armor;
        }

        // Unmatched names get a fresh default armor; only the literal "No Armor" skips the error
        // log.
        if (sArmorName.Equals("No Armor"))
        {
            return new Armor();
        }
        else
        {
            Log.WriteToLog("***Error: in ReturnArmorFromString: Unknown Armor: " + sArmorName);
            return new Armor();
        }
    }

    //See if this string is an armor item
    static public bool IsArmor(string sArmorName)
    {
        foreach (Armor armor in Armor.g_GlobalArmorList)
        {
            if (armor.p_ArmorName.Equals(sArmorName))
                return true;
        }

        return false;
    }

    static public Armor.TYPE ReturnArmorType(string sArmorName)
    {
        // If the matching entry has none of the three flags set, the loop moves on, and with no
        // later match the name is logged as unknown.
        foreach(Armor armor in Armor.g_GlobalArmorList )
        {
            if (armor.p_ArmorName.Equals(sArmorName))
            {
                if (armor.p_IsHelmet)
                    return Armor.TYPE.HELMET;
                else if (armor.p_IsMainArmor)
                    return Armor.TYPE.MAINARMOR;
                else if (armor.p_IsShield)
                    return Armor.TYPE.SHIELD;
            }
        }

        // Unknown names, and matches with no flag set, fall back to MAINARMOR.
        Log.WriteToLog("***Error in ReturnArmorType: Unknown armor: " + sArmorName);
        return Armor.TYPE.MAINARMOR;
    }

    static public int ReturnValue(string sArmorName)
    {
        Armor temp = ReturnArmorFromString(sArmorName);
        int value = temp.p_Value;
        // A stored value of zero is derived from the stats as (absorption / 2) * 10 plus modifier
        // * 10 with integer division, so absorption 25 and modifier 3 give 12 * 10 + 30 = 150;
        // unknown names resolve to the default armor, whose zero stats give 0.
        if (temp.p_Value == 0)
        {
            value = ((temp.p_ArmorAbsorptionPercentage / 2) * 10) + (temp.p_ArmorDefenseSkillModifier * 10);
        }
        return value;
    }
}
