using System;
using System.Xml;
using System.Collections.Generic;
using System.Reflection; //For assembly access.  Used in reading in combat obstacle data for obstacles on the combat board.
using System.Resources;  //For reading in combat obstacle data for obstacles on the combat board.
using System.IO;  //For reading in combat obstacle data for obstacles on the combat board.
using System.Drawing;  //For the Point class.

public class CombatObstacle
{
    public string m_Name;
    public Size m_Size;
    public Point m_ImageLoc;

    public Point m_LocOnCombat;


    private bool m_OnCombatBoard;

    public CombatObstacle()
    {
        m_Name = "unknown obstacle";
        m_ImageLoc = new Point();
        m_Size = new Size();

        // (-1, -1) stands for an obstacle that has not been placed yet.
        m_LocOnCombat = new Point(-1, -1);

        m_OnCombatBoard = false;
    }

    public void SetOnCombatBoard(bool isOnBoard)
    {
        m_OnCombatBoard = isOnBoard;
    }
    public bool IsOnCombatBoard()
    {
        return m_OnCombatBoard;
    }

    /// <summary>
    /// The copy always starts off the combat board, since the on-board flag is not carried over.
    /// </summary>
    public CombatObstacle Clone()
    {
        CombatObstacle newObstacle = new CombatObstacle();
        newObstacle.m_Name = m_Name;
        newObstacle.m_Size = m_Size;
        newObstacle.m_ImageLoc = m_ImageLoc;
        newObstacle.m_LocOnCombat = m_LocOnCombat;

        return newObstacle;
    }

    /// <summary>
    /// Clears the passed dictionary first, so it only ever holds the obstacles from the data file.
    /// </summary>
    public static void LoadIntoMemoryCombatObstacles(ref Dictionary<string, CombatObstacle> tempCombatObstacles)
    {
        tempCombatObstacles.Clear();

        XmlDocument doc = new XmlDocument();

        //Do it this way, since we want a way to be able to put all data files in a dll and use them at runtime.
        Assembly assembly = Assembly.GetAssembly(typeof(TerraAegrus));
        Stream stream = assembly.GetManifestResourceStream("Data.CombatObstacles.xml");
        doc.Load(stream);

        XmlNodeList effectsNode = doc.GetElementsByTagName("Obstacle");

        for (int nEffectCount = 0; nEffectCount < effectsNode.Count; nEffectCount++)
        {
            CombatObstacle cbo = new CombatObstacle();

            XmlNodeList childNodes = effectsNode[nEffectCount].ChildNodes;
            for (int nChildCount = 0; nChildCount < childNodes.Count; nChildCount++)
            {
                String name = childNodes[nChildCount].Name;
                String value = childNodes[nChildCount].InnerText;

                switch (name)
                {
                    case "Name": cbo.m_Name = value; break;
                    // Size holds one number used for both width and height, so every obstacle is
                    // square.
                    case "Size": cbo.m_Size = new Size(Int32.Parse(value), Int32.Parse(value)); break;
                    // Point is a struct, so setting X through the field changes this obstacle's
                    // own copy.
                    case "LocX": cbo.m_ImageLoc.X = Int32.Parse(value); break;
                    case "LocY": cbo.m_ImageLoc.Y = Int32.Parse(value); break;
                    
                    // An unknown child element is logged and skipped, so the obstacle is still
                    // added.
                    default: Log.WriteToLog("***Error: Unknown combat obstacle!"); break;
                }

            }

            // Dictionary.Add throws on a duplicate name, and obstacles with no Name element all
            // share "unknown obstacle".
            tempCombatObstacles.Add(cbo.m_Name, cbo);
        }
    }

}
