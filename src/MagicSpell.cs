/*
 * Describes magic spells and keeps a static registry of them, filled from the embedded XML
 * resource "Data.Spells.xml". LoadIntoMemoryAllMagicSpells clears the list it is given and adds
 * one spell per Spell element, setting fields from the element's child tags and logging tags or
 * referenced files it cannot match. The lookup methods scan m_MagicSpellList and hand back clones,
 * so callers can change their copy without touching the registry. The p_Name setter keeps a cached
 * name length in step with the name.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using System.IO;
using System.Drawing;

public class MagicSpell
{

    /// <summary>
    /// The shared registry that the lookup methods scan in order. The loader fills whichever list
    /// it is passed, so this list holds spells only after a caller passes it in.
    /// </summary>
    public static List<MagicSpell> m_MagicSpellList = new List<MagicSpell>();
    private string m_Name;
    /// <summary>
    /// Set only by the p_Name setter, from GenericWindow.CalculateNameOffset.
    /// </summary>
    private int m_NameLength;
    private int m_Cost;
    private int m_CostRandom;
    private string m_LaunchSoundFile;
    private string m_OnHitSoundFile;
    private bool m_WorldMapOnly;
    private bool m_CombatOnly;
    private string m_Description;
    private Point m_ImagePos;
    private string m_MissileResource;
    private TargetManager.TYPE m_TargetIcon;
    private string m_GroupType;
    private string m_FunctionToExecute;
    private Missile.TYPE m_MissileType;

    public string p_Name
    {
        get { return m_Name; }
        // Writing m_Name directly would skip recomputing the length, which is why the constructor,
        // Clone and the loader all assign the name through this setter.
        set { m_Name = value; m_NameLength = GenericWindow.CalculateNameOffset(m_Name); }
    }
    public int p_NameLength { get { return m_NameLength; } }
    public int p_Cost
    {
        get { return m_Cost; }
        set { m_Cost = value; }
    }
    public int p_CostRandom
    {
        get { return m_CostRandom; }
        set { m_CostRandom = value; }
    }
    public string p_LaunchSoundFile
    {
        get { return m_LaunchSoundFile; }
        set { m_LaunchSoundFile = value; }
    }
    public string p_OnHitSoundFile
    {
        get { return m_OnHitSoundFile; }
        set { m_OnHitSoundFile = value; }
    }
    public bool p_WorldMapOnly
    {
        get { return m_WorldMapOnly; }
        set { m_WorldMapOnly = value; }
    }
    public bool p_CombatOnly
    {
        get { return m_CombatOnly; }
        set { m_CombatOnly = value; }
    }
    public Point p_ImagePos
    {
        get { return m_ImagePos; }
        set { m_ImagePos = value; }
    }
    public string p_MissileResource
    {
        get { return m_MissileResource; }
        set { m_MissileResource = value; }
    }
    public TargetManager.TYPE p_TargetIcon
    {
        get { return m_TargetIcon; }
        set { m_TargetIcon = value; }
    }
    public string p_GroupType
    {
        get { return m_GroupType; }
        set { m_GroupType = value; }
    }
    public string p_FunctionToExecute
    {
        get { return m_FunctionToExecute; }
        set { m_FunctionToExecute = value; }
    }

    public Missile.TYPE p_MissileType
    {
        get { return m_MissileType; }
        set { m_MissileType = value; }
    }

    /// <summary>
    /// These defaults stay in place for any field whose tag is missing from a Spell element.
    /// </summary>
    public MagicSpell()
    {
        p_Name = "unknown spell";
        m_Cost = 0;
        m_CostRandom = 0;
        m_LaunchSoundFile = "unknown spell wav";
        m_OnHitSoundFile = "unknown spell wav";
        m_WorldMapOnly = false;
        m_CombatOnly = false;
        m_Description = "No Description";
        m_ImagePos = new Point();
        m_MissileResource = "No Missile Resource";
        m_GroupType = "No group type";
        m_TargetIcon = TargetManager.TYPE.NONE;
        m_FunctionToExecute = "";
        m_MissileType = Missile.TYPE.NOTAMISSILE;        
    }

    /// <summary>
    /// Copies field by field. The name goes through p_Name so the clone recomputes its own name
    /// length. Point is a struct and strings are immutable, so later changes to the clone's fields
    /// leave the original spell unchanged.
    /// </summary>
    public MagicSpell Clone()
    {
        MagicSpell tempMagicSpell = new MagicSpell();
        tempMagicSpell.p_Name = this.m_Name;
        tempMagicSpell.m_CostRandom = this.m_CostRandom;
        tempMagicSpell.m_Cost = this.m_Cost;
        tempMagicSpell.m_LaunchSoundFile = this.m_LaunchSoundFile;
        tempMagicSpell.m_OnHitSoundFile = this.m_OnHitSoundFile;
        tempMagicSpell.m_WorldMapOnly = this.m_WorldMapOnly;
        tempMagicSpell.m_CombatOnly = this.m_CombatOnly;
        tempMagicSpell.m_Description = this.m_Description;
        tempMagicSpell.m_ImagePos = this.m_ImagePos;
        tempMagicSpell.m_MissileResource = this.m_MissileResource;
        tempMagicSpell.m_GroupType = this.m_GroupType;
        tempMagicSpell.m_TargetIcon = this.m_TargetIcon;
        tempMagicSpell.m_FunctionToExecute = this.m_FunctionToExecute;
        tempMagicSpell.m_MissileType = this.m_MissileType;
    
        return tempMagicSpell;
    }

    /// <summary>
    /// Returns a clone of the first spell whose name matches exactly, using case-sensitive string
    /// equality. An unknown name is logged and yields a default "unknown spell" object, never null.
    /// </summary>
    public static MagicSpell ReturnMagicSpellFromString(string spellName)
    {
        foreach (MagicSpell ms in MagicSpell.m_MagicSpellList)
        {
            if (spellName == ms.p_Name)
                return ms.Clone();
        }

        //error should never have gotten here
        Log.WriteToLog("***Error: Magic Spell Unknown: " + spellName);
        return new MagicSpell();
    }

    /// <summary>
    /// Returns a clone of the first spell with this missile type, or null when none matches. Spells
    /// without a MissileType tag hold NOTAMISSILE, so asking for NOTAMISSILE returns the first of
    /// those.
    /// </summary>
    public static MagicSpell ReturnMagicSpellFromMissileType(Missile.TYPE missileType)
    {
        foreach (MagicSpell ms in MagicSpell.m_MagicSpellList)
        {
            if (missileType.Equals(ms.m_MissileType))
                return ms.Clone();
        }

        return null;
    }

    /// <summary>
    /// Uses the same exact name match as ReturnMagicSpellFromString, but without cloning or
    /// logging.
    /// </summary>
    public static bool IsMagicSpell(string spellName)
    {
        foreach (MagicSpell ms in MagicSpell.m_MagicSpellList)
        {
            if (spellName == ms.p_Name)
                return true;
        }
        return false;
    }
    public string ReturnPrettyDescription()
    {        
        // For example, description "Heals", cost 5 and random 3 give "Heals\nCost: ~5+ (1-3)~".
        return m_Description + "\nCost: ~" + m_Cost + "+ (1-" + m_CostRandom + ")~";
    }

    /// <summary>
    /// Returns 0 whenever it finishes. A parse failure throws and is not caught here, which leaves
    /// the list holding only the spells added before the error.
    /// </summary>
    public static int LoadIntoMemoryAllMagicSpells(ref List<MagicSpell> tempSpellList)
    {
        tempSpellList.Clear();

        XmlDocument iConfigFile = new XmlDocument();

        //Get the assembly
        Assembly thisExe = System.Reflection.Assembly.GetAssembly(typeof(TerraAegrus));

        //Get the embeded XML file (see the project properties... there is a field called build Action that is now 'embeded resource'
        Stream file = thisExe.GetManifestResourceStream("Data.Spells.xml");

        iConfigFile.Load(file);

        // GetElementsByTagName finds Spell elements at any depth, in document order.
        XmlNodeList partyList = iConfigFile.GetElementsByTagName("Spell");

        for (int i = 0; i < partyList.Count; ++i)
        {
            MagicSpell tempSpell = new MagicSpell();
            // The spell is added before its fields are read, and the list was cleared first, so
            // tempSpellList[i] is always this same tempSpell.
            tempSpellList.Add(tempSpell);

            XmlNodeList childrenMembers = partyList[i].ChildNodes;
            for (int j = 0; j < childrenMembers.Count; ++j)
            {
                string text = childrenMembers[j].Name;
                string text2 = childrenMembers[j].InnerText;

                // Each child tag sets one field, and a repeated tag overwrites the earlier value.
                // int.Parse and bool.Parse throw on text they cannot read.
                switch (text)
                {
                    case "Name":
                        tempSpellList[i].p_Name = text2;
                        break;
                    case "Cost":
                        tempSpellList[i].m_Cost = int.Parse(text2);
                        break;
                    case "CostRandom":
                        tempSpellList[i].m_CostRandom = int.Parse(text2);
                        break;
                    case "LaunchSound":
                        // The path is relative to the current working directory. A missing file is
                        // only logged; the path is stored anyway.
                        if (!File.Exists("SoundData\\Magic\\" + text2))
                            Log.WriteToLog("***Error: Sound File for Magic Spell does not exist: SoundData\\Magic\\" + text2);
                        tempSpellList[i].m_LaunchSoundFile = "SoundData\\Magic\\" + text2;
                        break;
                    case "OnHitSound":
                        if (!File.Exists("SoundData\\Magic\\" + text2))
                            Log.WriteToLog("***Error: Sound File for Magic Spell does not exist: SoundData\\Magic\\" + text2);
                        tempSpellList[i].m_OnHitSoundFile = "SoundData\\Magic\\" + text2;
                        break;                    
                    case "WorldMapOnly":
                        tempSpellList[i].m_WorldMapOnly = bool.Parse(text2);
                        break;
                    case "CombatOnly":
                        tempSpellList[i].m_CombatOnly = bool.Parse(text2);
                        break;
                    case "Description":
                        tempSpellList[i].m_Description = text2;
                        break;
                    case "PosX":
                        tempSpellList[i].m_ImagePos.X = int.Parse(text2);
                        break;
                    case "PosY":
                        tempSpellList[i].m_ImagePos.Y = int.Parse(text2);
                        break;
                    case "Resource":
                        tempSpellList[i].m_MissileResource = text2;
                        break;
                    case "Type":
                        tempSpellList[i].m_GroupType = text2;
                        break;
                    case "TargetIcon":
                        // Enum.Parse ignores case here and throws if the name is not a member of
                        // the enum.
                        tempSpellList[i].m_TargetIcon = (TargetManager.TYPE)(Enum.Parse(typeof(TargetManager.TYPE), text2, true));
                        break;
                    case "FunctionToExecute":
                        bool bFunctionFound = false;
                        // Looks for a non-public instance method of MagicSpellManager with this
                        // exact name. The name is stored even when no such method is found.
                        foreach (MethodInfo mi in typeof(MagicSpellManager).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
                        {
                            if (mi.Name.Equals(text2))
                                bFunctionFound = true;
                        }
                        if (!bFunctionFound)
                            Log.WriteToLog("***Error: Function to execute spell does not exist: " + text2);
                        tempSpellList[i].m_FunctionToExecute = text2;
                        break;
                    case "MissileType":
                        tempSpellList[i].m_MissileType = (Missile.TYPE)(Enum.Parse(typeof(Missile.TYPE), text2, true));
                            break;
                    default:
                        // Unrecognised tags are logged with their inner text rather than the tag
                        // name.
                        Log.WriteToLog("***Error in LoadIntoMemoryMagicSpells: " + text2.ToString());
                        break;
                }
            }
        }
        return 0;
    }   
}
