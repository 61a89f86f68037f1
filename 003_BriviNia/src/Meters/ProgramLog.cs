/*
 * Appends timestamped text lines and raw byte dumps to one log file shared by the whole process,
 * with every write going through a single lock object. Nothing is written until the PathToErrorLog
 * setter has run. The static constructor only seeds a default path under the common application
 * data folder, and each write path returns early while the location flag is false. After each
 * write, the file's inherited access rules are re-added as FullControl grants, and CleanupLog
 * empties the file once it grows past 3 MiB. Failures inside the write paths are swallowed.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace BriviNia.Meters
{
  /// <summary>
  /// Klasa logow
  /// </summary>
  static class ProgramLog
  {
    /// <summary>
    /// File name joined to whichever folder is in use; both the default path and the setter end
    /// with it.
    /// </summary>
    static string logFilename = "fetcher.log";
    static string _pathToErrorLog;
    public static bool silentMode = false;
    /// <summary>
    /// Gate for every write, false until PathToErrorLog is assigned, so the constructor's default
    /// path on its own enables no logging.
    /// </summary>
    static bool _isLogLocationSet = false;
    /// <summary>
    /// Shared by WriteLog, LogBinaryData and CleanupLog, so line appends, binary dumps and
    /// truncation never interleave on the file.
    /// </summary>
    static object _syncRoot = new object();

    static ProgramLog()
    {
      _pathToErrorLog = Path.GetFullPath(Application.CommonAppDataPath + "\\" + logFilename);
    }

    public static string PathToErrorLog
    {
      get { return ProgramLog._pathToErrorLog; }
      // Takes a folder, not a file: a missing trailing backslash is added, e.g. "C:\Logs" becomes
      // "C:\Logs\fetcher.log". Assigning also turns logging on. A null value throws at EndsWith
      // before any field changes.
      set
      {
        string pathName = value;
        if (!pathName.EndsWith("\\"))
          pathName += "\\";
        _pathToErrorLog = pathName + logFilename;
        _isLogLocationSet = true;
      }
    }

    public static void LogError(string errorText)
    {
      WriteLog(errorText);
    }
    /// <summary>
    /// For bytes {1, 2, 255} this writes "Data Lenght: 3:    -1-2-255": the count, then each byte
    /// in decimal after a dash.
    /// </summary>
    public static void LogError(byte[] data)
    {
      string data_len = "Data Lenght: " + data.Length.ToString() + ":    ";
      string tmp = "";
      for (int i = 0; i < data.Length; i++)
      {
        tmp = tmp + "-" + data[i].ToString();
      }
      WriteLog(data_len + tmp);
    }

    public static void CleanupLog()
    {
      try
      {
        // A file over 3145728 bytes (3 × 1024 × 1024) is emptied by opening a non-appending writer
        // and closing it. Smaller files are left alone. An exception is passed to WriteLog, which
        // discards its own errors.
        if (!_isLogLocationSet) return;
        lock (_syncRoot)
        {
          if (File.Exists(_pathToErrorLog)) //  > 3MB
          {
            if (new FileInfo(ProgramLog._pathToErrorLog).Length > 3145728)
              new StreamWriter(ProgramLog._pathToErrorLog, false).Close();
          }
        }
      }
      catch (Exception ignore)
      {
        ProgramLog.WriteLog(ignore.Message);
      }
    }

    internal static void StartLogSession(string ProgramName, string ProgramVersion)
    {
      // WriteLog puts the timestamp before the text, so the three newlines come after it and the
      // separator line starts without a stamp.
      WriteLog("\n\n\n=============================================================");
      WriteLog("Application: " + ProgramName);
      WriteLog("Version: " + ProgramVersion);
    }

    internal static void LogInfo(string MessageText)
    {
      WriteLog("INFO: " + MessageText);
    }

    private static void WriteLog(string text)
    {
      if (!_isLogLocationSet) return;
      if (ProgramLog._pathToErrorLog != null)
      {
        try
        {
          lock (_syncRoot)
          {
            // The file is opened, appended to and closed for every line under the lock, so no
            // handle stays open between calls. Any IO or permission error is dropped.
            StreamWriter f = new StreamWriter(ProgramLog._pathToErrorLog, true);
            f.WriteLine(DateTime.Now.ToString() + ": " + text);
            f.Close();
            SetFileAttributes(ProgramLog._pathToErrorLog);
          }
        }
        catch (Exception)
        { }
      }
    }
    /// <summary>
    /// Ustawianie uprawnien
    /// </summary>
    /// <param name="plik"></param>
    internal static void SetFileAttributes(string plik)
    {
      if (!_isLogLocationSet) return;
      if (!File.Exists(plik)) return;
      if (Environment.OSVersion.Version.Major < 6) // przerywamy dla XP
        return;
      // GetAccessRules(false, true, ...) returns only inherited rules as account names. Each such
      // account gets an explicit FullControl allow rule, and the whole set is written back.
      // Exceptions here are not caught; WriteLog and LogBinaryData rely on their own try blocks.
      FileSecurity fsec = File.GetAccessControl(plik);
      foreach (FileSystemAccessRule item in fsec.GetAccessRules(false, true, Type.GetType("System.Security.Principal.NTAccount")))
      {
        string name = item.IdentityReference.Value.ToString();
        fsec.AddAccessRule(new FileSystemAccessRule(name, FileSystemRights.FullControl, AccessControlType.Allow));
      }
      File.SetAccessControl(plik, fsec);
    }

    /// <summary>
    /// Dopisuje do logu dane binarne
    /// </summary>
    /// <param name="prefix"></param>
    /// <param name="data"></param>
    public static void LogBinaryData(string prefix, string data)
    {
      // The raw data sits between two timestamped INFO lines and carries no timestamp of its own.
      if (!_isLogLocationSet) return;
      FileStream fs = null;
      ProgramLog.LogInfo(prefix);
      if (ProgramLog._pathToErrorLog != null)
      {
        try
        {
          lock (_syncRoot)
          {
            fs = new FileStream(ProgramLog._pathToErrorLog, FileMode.OpenOrCreate, FileAccess.Write);
            BinaryWriter sw = new BinaryWriter(fs);
            // OpenOrCreate does not append, so the writer seeks to the end first. Without the seek
            // the bytes would overwrite the start of the file.
            sw.Seek(0, SeekOrigin.End);
            sw.Write(System.Text.Encoding.Default.GetBytes(data + Environment.NewLine));
            sw.Close();
            fs.Close(); fs.Dispose();
            SetFileAttributes(ProgramLog._pathToErrorLog);
          }
        }
        catch (Exception)
        {
          if (fs != null)
            fs.Dispose();
        }
      }
      ProgramLog.LogInfo("End of binary data");
    }
  }
}
