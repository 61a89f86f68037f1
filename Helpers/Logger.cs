/*
 * Appends timestamped lines to a file per day under the local application data folder. Both public
 * log methods pass through Write, which takes a lock around each append and drops file-system
 * failures.
 */
using System;
using System.IO;

namespace Helpers
{
    /// <summary>
    /// The program's file log: one text file a day in the log folder.
    /// </summary>
    public static class Logger
    {
        private static readonly object _lock = new object();

        /// <summary>
        /// The folder of the log files.
        /// </summary>
        public static string GetLogPathFolder()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NortaTia", "Logs");
            // CreateDirectory does nothing when the folder already exists, so calling it on every
            // write costs nothing more.
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static void LogText(string text)
        {
            Write(text);
        }

        public static void LogError(Exception exception)
        {
            Write("ERROR " + exception);
        }

        /// <summary>
        /// Only IOException and UnauthorizedAccessException are swallowed, so a locked or
        /// unwritable log file never fails the caller; any other exception still propagates.
        /// </summary>
        private static void Write(string text)
        {
            try
            {
                lock (_lock)
                {
                    string file = Path.Combine(GetLogPathFolder(), DateTime.Now.ToString("yyyy-MM-dd") + ".log");
                    File.AppendAllText(file, DateTime.Now.ToString("HH:mm:ss.fff") + " " + text + Environment.NewLine);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
