/*
 * Saves XML documents and resolves the folder they go to. GetFileSavePath falls back to, and
 * stores, a folder under the user's Documents when the setting is empty or malformed;
 * CallSaveDialog picks the target path, saves, and may reveal the file in Explorer.
 */
using Helpers;
using NortaTia.Properties;
using System;
using System.Diagnostics;
using System.IO;
using System.Data.SQLite;
using System.Windows;
using System.Xml.Linq;

namespace NortaTia.Components
{
    public class XmlDocSaveDialogCaller
    {        
        /// <summary>
        /// Message of the most recent failed save; a later successful save does not reset it.
        /// </summary>
        internal string lastError = "";

        public static bool IsPathValid(string path)
        {
            bool result = false;
            try
            {
                // GetFullPath throws for malformed paths, and any exception counts as invalid.
                Path.GetFullPath(path);
                result = true;
            }
            catch (Exception) { }
            return result;
        }

        public static string GetDefaultFileSavePathDir()
        {
            string pathToCreate = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string dirName = @"CYLETIX data files";
            // CreateDirectory does nothing if the folder already exists and returns it either way,
            // so the returned path exists.
            return Directory.CreateDirectory($@"{pathToCreate}{Path.DirectorySeparatorChar}{dirName}").FullName;
            
        }

        public static string GetFileSavePath()
        {
            if (string.IsNullOrEmpty(Settings.Default.SaveFilePath) || !IsPathValid(Settings.Default.SaveFilePath))
            {
                // Written back so the setting holds a usable folder from now on.
                Settings.Default.SaveFilePath = GetDefaultFileSavePathDir();
                Settings.Default.Save();
            }
            return Settings.Default.SaveFilePath;
        }

        internal bool CallSaveDialog(XDocument doc, string fileName, string outputPath = "", bool silentMode = false, bool isComplitPath = false)
        {
            string savePath = "";

            try
            {
                if (isComplitPath)
                {
                    savePath = fileName;
                }
                else if (!string.IsNullOrEmpty(outputPath) & silentMode)
                {
                    savePath = outputPath;
                }
                else
                {
                    // Example: fileName "Report" becomes "Report " plus a yyyy-MM-dd_HH.mm.ss
                    // timestamp and ".xml" in the save folder, so saves only collide within the
                    // same second.
                    savePath = $@"{GetFileSavePath()}{Path.DirectorySeparatorChar}{fileName} {DateTime.Now.ToString("yyyy-MM-dd_HH.mm.ss")}.xml";
                }
            }
            catch (Exception exception)
            {
                Logger.LogError(exception);
            }

            try
            {
                doc.Save(savePath);
                Logger.LogText("File Saved");
                if (!silentMode && File.Exists(savePath))
                {
                    // Quotes are stripped so the path stays one quoted /select argument; if this
                    // call throws, the method returns false though the file was written.
                    Process.Start("explorer.exe", "/select, \"" + savePath.Replace("\"", "") + "\"");
                }
                return true;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("XmlDocSaveDialogCaller:CallSaveDialog exception: " + e.Message);
                Logger.LogError(e);
                lastError = e.Message;
            }
            return false;
        }
    }
}
