using System;
using System.IO;

/// <summary>
/// The game's log file, written beside the executable while Globals.g_WRITE_TO_LOG is on.
/// </summary>
public static class Log
{
    public const string LOG_FILE = "TerraAegrus.log";
    private static readonly object m_Lock = new object();

    public static void WriteToLog(string line)
    {
        if (!Globals.g_WRITE_TO_LOG)
            return;
        lock (m_Lock)
        {
            File.AppendAllText(LOG_FILE, DateTime.Now.ToString("HH:mm:ss.fff") + " " + line + Environment.NewLine);
        }
    }
}
