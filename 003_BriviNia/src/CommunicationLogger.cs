/*
 * Appends timestamped lines to a single log file and can also show errors in a Windows Forms
 * message box. Every logging call funnels into WriteLog, which opens the file in append mode,
 * writes one line prefixed with DateTime.Now, and closes it again, so no file handle stays open
 * between calls. Error entries carry an "ERROR: " prefix and informational ones "INFO: ".
 * CleanupLog empties the file once it grows past a size limit.
 */
using System;
using System.IO;

internal static class CommunicationLogger
    {
        private static string logFilename = "FetcherCom.log";
        private static string pathToErrorCatalog
        {
            get
            {
                // Path.GetFullPath collapses the trailing "..\", giving the parent of
                // CommonAppDataPath with a trailing separator, so pathToErrorLog can append the
                // file name directly.
                return Path.GetFullPath(System.Windows.Forms.Application.CommonAppDataPath + "\\..\\");
            }
        }

        private static string pathToErrorLog
        {
            get {
                return pathToErrorCatalog + logFilename;
            }
        }

        public static string PathToLogFile
        {
            get { return pathToErrorCatalog; }
        }
         public static bool silentMode = false;

         public static void BreakInDebugMode()
         {
         }

        public static void LogError(Exception e)
        {
            // The message is written as an ERROR line and the stack trace as a separate INFO line.
            // The trace is skipped for an exception that was never thrown, whose StackTrace is
            // null.
            CommunicationLogger.WriteError(e.Message);

            if (e.StackTrace != null)
            {
                CommunicationLogger.LogInfo(e.StackTrace.ToString());
            }
        }

        public static void LogError(string errorText)
        {
            CommunicationLogger.WriteError(errorText);
        }

        public static void LogAndDisplayError(Exception ex)
        {
            // The message and stack trace are logged before the message box appears, so the entry
            // is written even while the box waits to be dismissed.
            CommunicationLogger.WriteError(ex);

            System.Windows.Forms.MessageBox.Show(ex.Message);
        }

        public static void LogAndDisplayExErrorMessage(Exception ex)
        {
            CommunicationLogger.WriteError(ex);

            System.Windows.Forms.MessageBox.Show(ex.Message);
        }

        public static void LogAndDisplayError(string ErrorMessageName, Exception ex)
        {
            CommunicationLogger.WriteError(ex);

            // Shows the caller's caption text on one line and the exception message on the next.
            System.Windows.Forms.MessageBox.Show(ErrorMessageName + "\n" + ex.Message);
        }

        public static void ShowErrorWindow(string ErrorMessageName)
        {
            // This method only displays and never logs. A null or empty text is replaced by
            // "Error" so the box is not blank.
            if (String.IsNullOrEmpty(ErrorMessageName))
            {
                ErrorMessageName = "Error";
            }

            System.Windows.Forms.MessageBox.Show(ErrorMessageName);
        }

        public static void CleanupLog(int maxSizeInMegabytes)
        {
            try
            {
                if (File.Exists(pathToErrorLog) == true)
                {
                    System.IO.FileInfo fileLogInfo = new FileInfo(pathToErrorLog);
                    const int megabytes = 1048576;
                    // The limit is in bytes: maxSizeInMegabytes of 5 gives 5 * 1048576 = 5242880,
                    // so a file of 5242881 bytes or more is cleared.
                    if (fileLogInfo.Length > maxSizeInMegabytes * megabytes)
                    {
                        // Opening with append set to false truncates the file to zero length.
                        // Closing it at once leaves an empty file rather than deleting it.
                        StreamWriter s = new StreamWriter(pathToErrorLog, false);
                        s.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while checking or truncating is itself written to the log through
                // WriteLog.
                CommunicationLogger.WriteError(ex);
            }
        }

        static object syncObj = new Object();

        internal static void StartLogSession(string ProgramName, string ProgramVersion)
        {
            // Each WriteLog call stamps its own line, so the separator, name and version land on
            // three timestamped lines. The leading newlines leave blank lines before each new
            // session.
            CommunicationLogger.WriteLog("\n\n\n=============================================================");
            CommunicationLogger.WriteLog("Application: " + ProgramName);
            CommunicationLogger.WriteLog("Version: " + ProgramVersion);
        }

        internal static void LogInfo(string MessageText)
        {
            lock (syncObj)
            {
                CommunicationLogger.WriteLog("INFO: " + MessageText);
            }
        }

        public static void WriteError(Exception ex)
        {
            CommunicationLogger.WriteLog("ERROR: " + ex.Message);
            // The leading CRLF puts the stack trace on its own line after the timestamp. A null
            // StackTrace concatenates as empty text.
            CommunicationLogger.WriteLog("\r\nDetails: " + ex.StackTrace);
        }

        public static void WriteError(string text)
        {
            CommunicationLogger.WriteLog("ERROR: " + text);
        }

        private static void WriteLog(string text)
        {
            if (pathToErrorLog != null)
            {
                try
                {
                    StreamWriter s = new StreamWriter(pathToErrorLog, true);

                    s.WriteLine(DateTime.Now.ToString() + ": " + text);
                    s.Close();
                }
                catch (Exception ex)
                {
                    // A write failure is reported in a message box instead of being rethrown, so
                    // the exception does not reach the caller. The box blocks the calling thread
                    // until it is dismissed.
                    System.Windows.Forms.MessageBox.Show(ex.Message + "\r\n" + ex.StackTrace);
                }
            }
        }
    }
