/*
 * Converts an EP OBSALIX XML file. After the path check, a background task parses the file into a
 * structure wrapper and rejects a missing structure, duplicate node IDs or an empty node list. It
 * then lets the user bind the structure to clients on the UI thread, converts it and saves the
 * result. The meter description is constant, while the profile comes from the selected entry under
 * CONFIG/PROFILES of the same XML file. The calling thread shows a wait dialog, pumps window
 * messages until the task completes, and returns the task's code.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using DataTypes.Components;
using BriviNia.DataProviders;
using BriviNia.Meters.Parsers.XLS;
using Helpers;
using NortaTia.Factories.BindingClientFromIzytron;
using BelvoVan;
using BelvoVan.MemoryConverter.ETCProfileConverters;

namespace NortaTia.Factories.OpenDataFromFileFactory
{
    /// <summary>
    /// Same flow as the FLK source, but for EP OBSALIX XML files. In silent mode, structure errors
    /// go to stderr instead of a dialog. The method returns 111 or, once the task ends, its code.
    /// </summary>
    public class OpenDataFromEP_OBSALIX : OpenDataFromBase, IDataSource
    {
        /// <summary>
        /// Open file and parse it to output file.
        /// </summary>
        /// <param name="inputFile">Path to input XML text file</param>
        /// <param name="silentMode">Start application with open waring dialogs</param>
        /// <param name="outputFile"> Path to output Xlsx file</param>
        /// <returns>0 - file parsed correctly</returns>
        public int OpenDataFromFile(string inputFile = null, bool silentMode = false, string outputFile = null)
        {
            EP_OBSALIX_Parser parser = new EP_OBSALIX_Parser();

            // Only a null path opens the picker. If the picker is cancelled, inputFile stays null
            // and File.Exists(null) returns false, so the method returns 111; an empty string ends
            // the same way.
            if (inputFile == null)
            {
                System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
                ofd.Filter = "EP OBSALIX files (*.xml)|*.xml";
                if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    inputFile = ofd.FileName;
                }
            }

            if (!System.IO.File.Exists(inputFile))
            {
                return 111;
            }

            // Set up before the task starts and shown only after Task.Run. No try surrounds these
            // calls or the wait loop, so an exception from them propagates to the caller.
            _dailogManager.InitNewParsingDataWaitDialog(StopParsing);

            _parsingTask = Task.Run(() =>
            {
                try
                {
                    // An exception from ParseFile, or from reading MemoryStructure on a null
                    // wrapper, goes to the catch below and the task returns 1.
                    MemoryStructureWrapper structureWrapper = parser.ParseFile(inputFile);

                    if (structureWrapper.MemoryStructure == null)
                    {
                        _dailogManager.CloseParsingDataWaitDialog();
                        if (silentMode)
                        {
                            Console.Error.WriteLine("OpenDataFromSyleTra.OpenDataFromFile: Input file open error!");
                        }
                        else
                        {
                            _dailogManager.CallStructureEmptyDialog();
                        }

                        return 103;
                    }

                    // A non-null value carries the repeated device node ID. It is passed to the
                    // conflict dialog and the task returns 105, a check made before the empty-node
                    // check.
                    if (structureWrapper.IsDeviceNodeIdRepeatInETCFile != null)
                    {
                        _dailogManager.CloseParsingDataWaitDialog();
                        if (silentMode)
                        {
                            Console.Error.WriteLine("OpenDataFromSyleTra.OpenDataFromFile: Input file open error!");
                        }
                        else
                        {
                            _dailogManager.CallInvalidStructureDueIDConflicts(structureWrapper.IsDeviceNodeIdRepeatInETCFile);
                        }

                        return 105;
                    }

                    if (structureWrapper.MemoryStructure.MemoryNodes.Count == 0)
                    {
                        _dailogManager.CloseParsingDataWaitDialog();
                        if (silentMode)
                        {
                            Console.Error.WriteLine("OpenDataFromSyleTra.OpenDataFromFile: Input file open error!");
                        }
                        else
                        {
                            _dailogManager.CallStructureEmptyDialog();
                        }

                        return 104;
                    }

                    // The wait dialog is closed before the binding dialog opens; the close calls
                    // on the later exit paths repeat this step.
                    _dailogManager.CloseParsingDataWaitDialog();

                    int errorValue = 0;
                    // Dispatcher.Invoke blocks the task until the binding dialog returns on the UI
                    // thread. The structure is passed by ref through the wrapper field and may be
                    // replaced, and a non-zero code ends the task with that code.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        errorValue = BindingClientFromIzytron.windowBindingClients.ShowBindgingClientDialog(ref structureWrapper.MemoryStructure, silentMode);
                    });
                    if (errorValue != 0)
                    {

                        _dailogManager.CloseParsingDataWaitDialog();
                        return errorValue;
                    }

                    // The meter type is fixed as ObsalixEP04, and the file contents are not read
                    // for it.
                    TestingDeviceInfo testingDeviceInfo = GetMeterFromSyleTraFile(inputFile);

                    // Loads the input again as XML, separately from the parser, to find the
                    // selected profile.
                    Profile currentProfile = GetProfileFromEtcFile(inputFile);

                    BelvoVan.BelvoVan parserInstance = new BelvoVan.BelvoVan();
                    // testingDeviceInfo.Type also sets the default output name below, so with the
                    // constant meter a null outputFile becomes "ObsalixEP04".
                    XDocument parsedData = parserInstance.TryParseDataFromFile(testingDeviceInfo, structureWrapper.MemoryStructure, currentProfile);

                    bool removeEndDirectoryPath = true;
                    if (outputFile == null)
                    {
                        outputFile = testingDeviceInfo.Type.ToString();
                        removeEndDirectoryPath = false;
                    }

                    bool result = SaveResultToFile(parsedData, outputFile, removeEndDirectoryPath, silentMode);

                    // This branch closes the wait dialog and shows the message only outside
                    // silentMode.
                    if (result == false)
                    {
                        //End parsing task with error
                        _dailogManager.CloseParsingDataWaitDialog();
                        if (!silentMode)
                            _dailogManager.CallInformationFromLang("XLSErrors_" + XLSParser.XLSErrors.OutputFileWriteError);
                        return 106;
                    }

                    _dailogManager.CloseParsingDataWaitDialog();

                    if (!silentMode)
                        _dailogManager.CallDataParsedCorretlyDialog();

                    return 0;
                }
                catch (Exception e)
                {
                    // The catch returns 1 from the task and shows a dialog only outside
                    // silentMode.
                    Logger.LogText("INSTORM-ERROR");
                    Logger.LogError(e);
                    // The one-second pause comes before the error dialog and before the wait
                    // dialog is closed.
                    System.Threading.Thread.Sleep(1000);
                    if (!silentMode)
                        _dailogManager.CallInformationFromLang("XLSErrors_" + XLSParser.XLSErrors.InputFileOpenError);
                    _dailogManager.CloseParsingDataWaitDialog();
                }

                return 1;
            });

            _dailogManager.ShowParsingDataWaitDialog();

            // Polls every 100 ms, running DoEvents so the calling thread keeps processing window
            // messages while the task works.
            while (_parsingTask != null && !_parsingTask.IsCompleted)
            {
                System.Windows.Forms.Application.DoEvents();
                Task.Delay(100).Wait();
            }

            // The loop ends only after the task completed, so Result returns the code at once.
            return _parsingTask.Result;
        }

        /// <summary>
        /// Loads the file as XML, finds PROFILES under the root's CONFIG element and reads its
        /// selected attribute. It then takes the txt attribute of the first child whose id equals
        /// that value and maps it back to a Profile through ETCProfileMemoryConverter.ProfileNames.
        /// For example, selected="2" uses the txt of the child with id="2"; with no such child the
        /// result stays Profile.Unknown. A load failure, a missing node or a missing attribute
        /// throws, is logged, and yields Profile.Unknown.
        /// </summary>
        private Profile GetProfileFromEtcFile(string etcFilePath)
        {
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(etcFilePath);

                if (doc == null)
                {
                    return Profile.Unknown;
                }

                // SelectSingleNode returns null for a missing node, so the chained call throws
                // NullReferenceException, which the catch turns into Profile.Unknown.
                System.Xml.XmlNode nodeProfiles = doc.DocumentElement.SelectSingleNode("/" + doc.DocumentElement.Name + "/CONFIG").SelectSingleNode("PROFILES");
                string idProfile = nodeProfiles.Attributes["selected"].Value.ToString();

                Profile currentProfile = Profile.Unknown;
                foreach (System.Xml.XmlNode node in nodeProfiles.ChildNodes)
                {
                    if (node.Attributes["id"].Value.ToString() == idProfile)
                    {
                        string etcProfileName = node.Attributes["txt"].Value.ToString();
                        // Picks the first ProfileNames entry whose value equals the txt text, and
                        // break stops at the first child with the selected id.
                        currentProfile = ETCProfileMemoryConverter.ProfileNames.FirstOrDefault(x => x.Value == etcProfileName).Key;
                        break;
                    }

                }
                return currentProfile;
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }

            return Profile.Unknown;
        }

        private TestingDeviceInfo GetMeterFromSyleTraFile(string etcFilePath)
        {
            TestingDeviceInfo device = new TestingDeviceInfo()
            {
                Type = BriviNia.Meters.Meter.MeterModel.ObsalixEP04,
            };
            return device;
        }
    }
}
