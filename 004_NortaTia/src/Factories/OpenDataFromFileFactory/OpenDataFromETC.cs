/*
 * Converts an ETC file. The path comes from the caller or an open-file dialog. A background task
 * parses the file with ETCParser and stops on an outdated file version, a missing wrapper or
 * structure, duplicate node IDs or an empty node list. It then lets the user bind the structure to
 * clients on the UI thread, converts it and saves the result. Both the meter description and the
 * profile are read from the same file as XML: the root element name picks the meter model,
 * TESTDEVICE attributes fill in its details, and CONFIG/PROFILES gives the profile. Most steps on
 * the calling thread sit in their own try blocks that only log, so a failure there lets the method
 * go on to the next step.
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
    /// ETC flow. This method returns the task's own result code once the task finishes.
    /// </summary>
    public class OpenDataFromETC : OpenDataFromBase, IDataSource
    {
        /// <summary>
        /// Open file and parse it to output file.
        /// </summary>
        /// <param name="inputFile">Path to input ETC text file</param>
        /// <param name="silentMode">Start application with open waring dialogs</param>
        /// <param name="outputFile"> Path to output Xlsx file</param>
        /// <returns>0 - file parsed correctly</returns>
        public int OpenDataFromFile(string inputFile = null, bool silentMode = false, string outputFile = null)
        {
            // The parser's language lookups are routed through LanguageManager.Lang.ReadString.
            ETCParser etcParser = new ETCParser { ProvideLanguageDataHandler = LanguageManager.Lang.ReadString };

            // If the picker throws, the error is only logged and inputFile stays null, which is
            // then rejected with 101.
            try
            {
                if (inputFile == null)
                {
                    System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
                    ofd.Filter = "ETC files (*.etc)|*.etc";
                    if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        inputFile = ofd.FileName;
                    }
                }
            }
            catch (Exception ex1)
            {
                Logger.LogText("OpenDataFromETC:OpenDataFromFile:OpenFileDialog " + ex1.Message);
            }

            try
            {
                // A null path, such as after a cancelled picker, or an empty string returns 101.
                if (string.IsNullOrEmpty(inputFile))
                {
                    Console.Error.WriteLine("Path to input file is empty!");
                    return 101;
                }
            }
            catch (Exception ex)
            {
                Logger.LogText("OpenDataFromETC:OpenDataFromFile:imputFileNull " + ex.Message);
            }

            try
            {
                // A path to a missing file returns 111 before the wait dialog or the task is set
                // up.
                if (!System.IO.File.Exists(inputFile))
                {
                    return 111;
                }
            }
            catch (Exception ex)
            {
                Logger.LogText("OpenDataFromETC:OpenDataFromFile:inputFileExists " + ex.Message);
            }

            // A failure while preparing the wait dialog is only logged, and the task still starts.
            try
            {
                _dailogManager.InitNewParsingDataWaitDialog(StopParsing);
            }
            catch (Exception ex)
            {
                Logger.LogText("OpenDataFromETC:OpenDataFromFile:parsingDialog " + ex.Message);
            }



            // InitNewParsingDataWaitDialog dialog must be called on UI thread
            _parsingTask = Task.Run(() =>
            {
                // Return codes from this lambda become the method's result: 112 for an outdated
                // file version, 103 for no wrapper, 104 for no structure or no nodes, 105 for
                // duplicate IDs, the binding dialog's non-zero code, 106 when saving fails, 0 on
                // success, and 1 after an exception.
                try
                {
                    MemoryStructureWrapper structureWrapper = null;
                    // Exceptions from ParseFile are logged here and not rethrown, which leaves
                    // structureWrapper null so the check below returns 103.
                    try
                    {
                        structureWrapper = etcParser.ParseFile(inputFile);

                        // The version check comes before every structure check, so an outdated
                        // file returns 112 even when a wrapper was produced. In silent mode
                        // nothing is printed for it, and otherwise the message wraps
                        // etcFileVersion between two language strings.
                        if (etcParser.etcFileNeedUpdate)
                        {
                            _dailogManager.CloseParsingDataWaitDialog();
                            if (!silentMode)
                            {
                                _dailogManager.CallInformationFromString(LanguageManager.Lang.ReadString("ETCError_oldETCFile1") + etcParser.etcFileVersion +
                                                                         LanguageManager.Lang.ReadString("ETCError_oldETCFile2"));
                            }

                            return 112;
                        }
                        else
                        {
                            Logger.LogText("ETC Version Good");
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogText("OpenDataFromETC:OpenDataFromFile:etcParser.ParseFile " + ex.Message);
                    }

                    // The help key here joins "ETCError" directly to the InputFileOpenError name,
                    // while the other paths use the "XLSErrors_" prefix.
                    if (structureWrapper == null)
                    {
                        _dailogManager.CloseParsingDataWaitDialog();
                        if (silentMode)
                        {
                            Console.WriteLine("OpenDataFromETC.OpenDataFromFile: Input file open error!");
                        }
                        else
                        {
                            Logger.LogText("ETC2-ERROR");
                            _dailogManager.CallDialogWithHelp("ETCError" + XLSParser.XLSErrors.InputFileOpenError);
                        }

                        Logger.LogText("InputFileOpenError");
                        return 103;
                    }

                    // A null structure returns 104 here, where the FLK and EP OBSALIX sources
                    // return 103 for the same case.
                    if (structureWrapper.MemoryStructure == null)
                    {
                        _dailogManager.CloseParsingDataWaitDialog();
                        if (silentMode)
                        {
                            Console.WriteLine("OpenDataFromETC.OpenDataFromFile: Empty strucutre");
                        }
                        else
                        {
                            _dailogManager.CallStructureEmptyDialog();
                        }

                        Logger.LogText("InputFileIsEmpty");
                        return 104;
                    }

                    // A non-null value carries the conflicting ID text. Outside silent mode it
                    // goes to the conflict dialog; in silent mode it is written to stdout inside
                    // the message.
                    if (structureWrapper.IsDeviceNodeIdRepeatInETCFile != null)
                    {
                        _dailogManager.CloseParsingDataWaitDialog();
                        if (!silentMode)
                        {
                            _dailogManager.CallInvalidStructureDueIDConflicts(structureWrapper.IsDeviceNodeIdRepeatInETCFile);
                        }
                        else
                        {
                            Console.WriteLine("OpenDataFromETC: Double ID has been identified for objects (" + structureWrapper.IsDeviceNodeIdRepeatInETCFile + " ). Data transmission to Cyletix is not possible");
                        }

                        Logger.LogText("InputFileDoubleID");
                        return 105;
                    }

                    if (structureWrapper.MemoryStructure.MemoryNodes.Count == 0)
                    {
                        _dailogManager.CloseParsingDataWaitDialog();
                        if (silentMode)
                        {
                            Console.WriteLine("OpenDataFromETC.OpenDataFromFile: Empty strucutre");
                        }
                        else
                        {
                            _dailogManager.CallStructureEmptyDialog();
                        }

                        Logger.LogText("InputFileIsEmpty");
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

                    // The device and the profile are read from the input again as XML, separately
                    // from the ETCParser pass. Both helpers catch their own exceptions and return
                    // a fallback value.
                    TestingDeviceInfo testingDeviceInfo = GetMeterFromEtcFile(inputFile);


                    Profile currentProfile = GetProfileFromEtcFile(inputFile);

                    BelvoVan.BelvoVan parserInstance = new BelvoVan.BelvoVan();
                    // The device's Type also sets the default output name below; for example, a
                    // GMSTsmart root gives the output name "GMSTsmart".
                    XDocument parsedData = parserInstance.TryParseDataFromFile(testingDeviceInfo, structureWrapper.MemoryStructure, currentProfile);

                    // When no output path is given, the meter type's enum name becomes the output
                    // name and the flag passed to SaveResultToFile is false; a caller-supplied
                    // path passes true.
                    bool removeEndDirectoryPath = true;
                    if (outputFile == null)
                    {
                        outputFile = testingDeviceInfo.Type.ToString();
                        removeEndDirectoryPath = false;
                    }

                    bool result = SaveResultToFile(parsedData, outputFile, removeEndDirectoryPath, silentMode);

                    if (result == false)
                    {
                        _dailogManager.CloseParsingDataWaitDialog();
                        //End parsing task with error
                        if (silentMode)
                        {
                            Console.Error.WriteLine("OpenDataFromETC.OpenDataFromFile: Save error to: " + outputFile);
                        }
                        else
                        {
                            _dailogManager.CallInformationFromLang("XLSErrors_" + XLSParser.XLSErrors.OutputFileWriteError);
                        }

                        return 106;
                    }

                    _dailogManager.CloseParsingDataWaitDialog();

                    if (!silentMode)
                        _dailogManager.CallDataParsedCorretlyDialog();

                    return 0;
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                    // The pause comes before the error dialog and before the wait dialog is
                    // closed.
                    System.Threading.Thread.Sleep(1000);
                    // In silent mode only the log records the failure; the wait dialog is closed in
                    // both modes. The task then returns 1.
                    if (!silentMode)
                    {
                        Logger.LogText("ETC-ERROR");
                        _dailogManager.CallInformationFromLang("ETCError" + XLSParser.XLSErrors.InputFileOpenError);
                    }
                    _dailogManager.CloseParsingDataWaitDialog();
                }

                Logger.LogText("UnknownError");
                return 1;
            });

            // The wait dialog is shown only after the task has been started.
            _dailogManager.ShowParsingDataWaitDialog();

            try
            {
                // Polls every 100 ms, running DoEvents so the calling thread keeps processing
                // window messages while the task works; the Delay wait blocks it between polls.
                while (_parsingTask != null && !_parsingTask.IsCompleted)
                {
                    System.Windows.Forms.Application.DoEvents();
                    Task.Delay(100).Wait();
                }

                if (_parsingTask != null)
                {
                    return _parsingTask.Result;
                }
            }
            catch (Exception ex)
            {
                Logger.LogText("OpenDataFromETC:OpenDataFromFile:parsingTask " + ex.Message);
            }

            // Reached if _parsingTask is null, or if an exception from the loop or from reading
            // Result was caught above; the method then returns 1.
            Console.WriteLine("OpenDataFromETC.OpenDataFromFile: End Task without result!");
            Logger.LogText("UnknownError");
            return 1;
        }

        /// <summary>
        /// Follows CONFIG/PROFILES under the root element to the child whose id equals the selected
        /// attribute, and maps that child's txt through ETCProfileMemoryConverter.ProfileNames to a
        /// Profile. Without a matching child the result stays Profile.Unknown, and any exception is
        /// logged and also gives Profile.Unknown.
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

                // A missing CONFIG or PROFILES node makes SelectSingleNode return null, so the
                // chained call or the attribute read throws and the catch returns Profile.Unknown.
                System.Xml.XmlNode nodeProfiles = doc.DocumentElement.SelectSingleNode("/" + doc.DocumentElement.Name + "/CONFIG").SelectSingleNode("PROFILES");
                string idProfile = nodeProfiles.Attributes["selected"].Value.ToString();

                Profile currentProfile = Profile.Unknown;
                foreach (System.Xml.XmlNode node in nodeProfiles.ChildNodes)
                {
                    if (node.Attributes["id"].Value.ToString() == idProfile)
                    {
                        string etcProfileName = node.Attributes["txt"].Value.ToString();
                        // Takes the first ProfileNames entry whose value equals the txt text, and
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

        /// <summary>
        /// Builds the device description from the file. The root element name selects the
        /// MeterModel, and a TESTDEVICE child of the root supplies the name, serial number,
        /// calibration date and manufacturer. Any exception, such as a load failure or a missing
        /// attribute, is logged, and the device is returned with whatever fields were set before
        /// it.
        /// </summary>
        private TestingDeviceInfo GetMeterFromEtcFile(string etcFilePath)
        {
            TestingDeviceInfo device = new TestingDeviceInfo();
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(etcFilePath);

                if (doc == null)
                {
                    return device;
                }

                // Root names not listed here leave Type as the TestingDeviceInfo constructor set
                // it.
                switch (doc.DocumentElement.Name)
                {
                    case "GMSTsmart":
                        device.Type = BriviNia.Meters.Meter.MeterModel.GMSTsmart;
                        break;
                    case "PROFITEST_M":
                        // PROFITEST_M fills the manufacturer, serial number and calibration date
                        // here; without a TESTDEVICE node it keeps only the type.
                        System.Xml.XmlNode nodeTestingDeviceM = doc.DocumentElement.SelectSingleNode("/" + doc.DocumentElement.Name + "/TESTDEVICE");
                        device.Type = BriviNia.Meters.Meter.MeterModel.Profitest;
                        if (nodeTestingDeviceM == null)
                        {
                            break;
                        }
                        device.Manufacturer = nodeTestingDeviceM.Attributes["manufacturer"].Value;
                        device.SerialNumber = nodeTestingDeviceM.Attributes["serialno"].Value;
                        device.CalibrationDate = nodeTestingDeviceM.Attributes["calibdate"].Value;
                        break;
                    case "SECUTEST_PSI":
                        device.Type = BriviNia.Meters.Meter.MeterModel.SecutestPSI;
                        break;
                    case "SECULIFE_ST":
                        device.Type = BriviNia.Meters.Meter.MeterModel.SeculifeST;
                        break;
                    case "SECUTEST":
                        System.Xml.XmlNode nodeTestingDeviceS = doc.DocumentElement.SelectSingleNode("/" + doc.DocumentElement.Name + "/TESTDEVICE");
                        if (nodeTestingDeviceS != null)
                        {
                            // The tests run in order and the first match wins. "Secutest SIII"
                            // also contains "Secutest SII", so the SIII test must come first. The
                            // SIII and S4 tests ignore case, while the S2/SII test uses
                            // case-sensitive Contains: "SECUTEST SIII-3" gives SecutestS3, but
                            // "secutest s2" matches nothing and gives UNKNOWN.
                            if (nodeTestingDeviceS.Attributes["type"].Value.IndexOf("Secutest SIII", StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                device.Type = BriviNia.Meters.Meter.MeterModel.SecutestS3;
                            }
                            else if (nodeTestingDeviceS.Attributes["type"].Value.IndexOf("SecuTest S4", StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                device.Type = BriviNia.Meters.Meter.MeterModel.SecutestS4;
                            }
                            else if (nodeTestingDeviceS.Attributes["type"].Value.Equals(string.Empty))       // bug in data1212.etc SecutestType=""
                            {
                                device.Type = BriviNia.Meters.Meter.MeterModel.SecutestS4;
                            }
                            else if (nodeTestingDeviceS.Attributes["type"].Value.Contains("Secutest S2") || nodeTestingDeviceS.Attributes["type"].Value.Contains("Secutest SII"))
                            {
                                // These attributes are read again by the block after the switch,
                                // since Type is no longer UNKNOWN.
                                device.Type = BriviNia.Meters.Meter.MeterModel.SecutestS2;
                                device.Manufacturer = nodeTestingDeviceS.Attributes["manufacturer"].Value;
                                device.SerialNumber = nodeTestingDeviceS.Attributes["serialno"].Value;
                                device.CalibrationDate = nodeTestingDeviceS.Attributes["calibdate"].Value;
                            }
                            else
                            {
                                // UNKNOWN skips the TESTDEVICE block below, so DeviceName and the
                                // other details stay unset.
                                device.Type = BriviNia.Meters.Meter.MeterModel.UNKNOWN;
                            }
                        }
                        else
                        {
                            // A SECUTEST root without a TESTDEVICE node is treated as S4.
                            device.Type = BriviNia.Meters.Meter.MeterModel.SecutestS4;
                        }
                        break;
                    case "SECULIFE_SR":
                        device.Type = BriviNia.Meters.Meter.MeterModel.SeculifeSR;
                        break;
                    case "PROFITEST_204":
                        device.Type = BriviNia.Meters.Meter.MeterModel.Profitest204;
                        break;
                }

                // Runs for every type except UNKNOWN. It overwrites the details set in the switch
                // with the TESTDEVICE attributes and adds DeviceName from type. A missing
                // attribute throws here, and the fields after it stay as they were.
                if (device.Type != BriviNia.Meters.Meter.MeterModel.UNKNOWN)
                {
                    System.Xml.XmlNode nodeTestingDevice = doc.DocumentElement.SelectSingleNode("/" + doc.DocumentElement.Name + "/TESTDEVICE");
                    if (nodeTestingDevice != null)
                    {
                        device.DeviceName = nodeTestingDevice.Attributes["type"].Value;
                        device.SerialNumber = nodeTestingDevice.Attributes["serialno"].Value;
                        device.CalibrationDate = nodeTestingDevice.Attributes["calibdate"].Value;
                        device.Manufacturer = nodeTestingDevice.Attributes["manufacturer"].Value;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }

            return device;
        }
    }
}
