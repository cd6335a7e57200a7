/*
 * Decides whether the full version is unlocked by reading a license value from the local-machine
 * registry and testing it. CheckRegistryForFullVersion must run first; until then IsFullVersion
 * logs an error and reports false. A value counts as valid when Encryption.Decrypt of it matches,
 * ignoring case, the Name child of some Monster element in the embedded Data.Monsters.xml
 * resource. WriteValidKeyToRegistry applies the same test before storing a value.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using Microsoft.Win32;

public class ShareWare
{
    //used for saving/retrieving the full version in registry
    private static string m_SHLKM = @"Software\SysaLia_TerraAegrus2";

    /// <summary>
    /// Set to true only by a successful check; nothing in this class sets it back to false.
    /// </summary>
    private static bool m_Xblnmk = false; //default: not full version
    private static bool m_BHasRegistryBeenChecked = false;

    public static bool IsFullVersion()
    {
        if (m_BHasRegistryBeenChecked == false)
        {
            Log.WriteToLog("***Error:  Cannot check if full version until registry has been checked.");
            return false;
        }

        return m_Xblnmk;
    }

    public static bool CheckRegistryForFullVersion()
    {
        // The flag is set before the lookup, so after any check IsFullVersion returns the stored
        // result instead of the error.
        m_BHasRegistryBeenChecked = true;

        RegistryKey rk = Registry.LocalMachine.OpenSubKey(m_SHLKM);

        if (rk != null)
        {
            Log.WriteToLog("Registry Key exists.");

            string val = (string)rk.GetValue("License Key");

            if (val == null)
            {
                Log.WriteToLog("License Key does not exist! Game is locked.");
                return false;
            }
            else
            {
                Log.WriteToLog("License Key exists!");

                bool bValidKey = IsKeyValid(val);

                if (bValidKey)
                {
                    m_Xblnmk = true;
                    return true;
                }

                return false;
            }
        }
        else
        {
            Log.WriteToLog("Registry Key does not exist. Game is locked.");
            return false;
        }
    }

    private static bool IsKeyValid(string val)
    {
        // Reassigning val changes only this method's copy of the parameter, so
        // WriteValidKeyToRegistry still stores the value exactly as the caller supplied it.
        val = Encryption.Decrypt(val);

        if (val == null)
        {
            Log.WriteToLog("Invalid Key: " + val);
            return false;
        }

        //Check monsters for a match
        XmlDocument doc = new XmlDocument();
        Assembly a = Assembly.GetAssembly(typeof(TerraAegrus));
        Stream mapResourceStream = a.GetManifestResourceStream("Data.Monsters.xml");
        try
        {
            doc.Load(mapResourceStream);
            XmlNodeList nodes = doc.GetElementsByTagName("Monster");
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNodeList nlist = nodes[i].ChildNodes;
                for (int e = 0; e < nlist.Count; e++)
                {
                    string name = nlist[e].Name;

                    string text = nlist[e].InnerText;

                    if (name.Equals("Name"))
                    {
                        // Both sides are upper-cased, so the comparison ignores case. The first
                        // matching Name ends the search.
                        if (val.ToUpper().Equals(text.ToUpper()))
                        {
                            Log.WriteToLog("Key is Valid!");
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        catch (Exception e)
        {
            Log.WriteToLog("***Error in embedded Monsters.xml: " + e.ToString());
            return false;
        }

    }

    public static bool WriteValidKeyToRegistry(string val)
    {
        if (IsKeyValid(val))
        {
            RegistryKey rk = Registry.LocalMachine.CreateSubKey(m_SHLKM);
            rk.SetValue("License Key", val);
            return true;
        }
        else
        {
            return false;
        }
    }

    public static string GetCurrentLicenseKeyFromRegistry()
    {
        string ret = "No License Key";

        // The registry is read only once the check has succeeded, which means the subkey and its
        // value were both found by that check.
        if (IsFullVersion())
        {
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(m_SHLKM);

            ret = (string)rk.GetValue("License Key");
        }

        return ret;
    }
}
