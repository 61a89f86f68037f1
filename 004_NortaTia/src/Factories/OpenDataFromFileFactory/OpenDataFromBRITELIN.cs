/*
 * Converts one XLS export into the output document. The path comes from the caller or an open-file
 * dialog. A background task then parses the file into a memory structure and lets the user bind it
 * to clients on the UI thread. It converts the structure with a constant device description and
 * the general profile, and saves the result. The calling thread shows a wait dialog and pumps
 * window messages until the task ends, then returns the task's code. Each exit path inside the
 * task closes the wait dialog and reports to stderr in silent mode, or through a dialog otherwise.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using DataTypes.Components;
using static BriviNia.Meters.Meter;
using BriviNia.Meters.Parsers.BRITELIN;
using BriviNia.Meters.Parsers.XLS;
using Helpers;
using NortaTia.Factories.BindingClientFromIzytron;
using BelvoVan;
using BelvoVan.MemoryConverter.ETCProfileConverters;

namespace NortaTia.Factories.OpenDataFromFileFactory
{
    /// <summary>
    /// Converts a BRITELIN XLS export. There is no ID-conflict check, and the device details are fixed
    /// instead of being read from the file. Returns 101 or 102 for a bad path, otherwise the task
    /// result.
    /// </summary>
    public class OpenDataFromBRITELIN : OpenDataFromBase, IDataSource
    {
        /// <summary>
        /// Open file and parse it to output file.
        /// </summary>
        /// <param name="inputFile">Path to input XLS file</param>
        /// <param name="silentMode">Start application with open waring dialogs</param>
        /// <param name="outputFile"> Path to output Xlsx file</param>
        /// <returns>0 - file parsed correctly</returns>
        public int OpenDataFromFile(string inputFile = null, bool silentMode = false, string outputFile = null)
        {
            BRITELINParser parser = new BRITELINParser();

            // Only a null path opens the picker. A cancelled dialog leaves inputFile null, and
            // that null, like an empty string passed in, is rejected just below with 101.
            if (inputFile == null)
            {
                System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
                ofd.Filter = "XLS files (*.xls)|*.xls";
                if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    inputFile = ofd.FileName;
                }
            }
            if (string.IsNullOrEmpty(inputFile))
            {
                Console.Error.WriteLine("Path to input file is empty!");
                return 101;
            }

            // A set path that names no existing file returns 102 before any dialog or task is
            // started, so nothing needs closing on this path.
            if (!System.IO.File.Exists(inputFile))
            {
                return 102;
            }

            // The wait dialog is prepared with StopParsing as its handler before the task starts,
            // but it is shown only after Task.Run returns.
            _dailogManager.InitNewParsingDataWaitDialog(StopParsing);




            try
            {
                // Every return inside this lambda becomes _parsingTask.Result, which the method
                // returns: 103 for no structure, 104 for no nodes, the binding dialog's non-zero
                // code, 106 when saving fails, 0 on success, and 1 after an exception.
                _parsingTask = Task.Run(() =>
                {
                    try
                    {

                        BriviNia.Structures.Base.MemoryStructure structure = parser.ParseFile(inputFile);

                        // A null result from ParseFile is reported as an input open error, kept
                        // apart from a structure that exists but has zero nodes.
                        if (structure == null)
                        {
                            _dailogManager.CloseParsingDataWaitDialog();
                            if (silentMode)
                            {
                                System.Console.Error.WriteLine("OpenDataFromBRITELIN.OpenDataFromFile: Input file open error!");
                            }
                            else
                            {
                                Logger.LogText("BRITELIN-ERROR");
                                _dailogManager.CallDialogWithHelp("XLSErrors_" + XLSParser.XLSErrors.InputFileOpenError);
                            }
                            return 103;
                        }
                        if (structure.MemoryNodes.Count == 0)
                        {
                            _dailogManager.CloseParsingDataWaitDialog();
                            if (silentMode)
                            {
                                System.Console.Error.WriteLine("OpenDataFromBRITELIN.OpenDataFromFile: Empty strucutre");
                            }
                            else
                            {
                                _dailogManager.CallStructureEmptyDialog();
                            }

                            return 104;
                        }

                        // These values go straight into TryParseDataFromFile, and Type also names
                        // the output file when outputFile is null.
                        TestingDeviceInfo device = new TestingDeviceInfo()
                        {
                            MeasurementDeviceType = "Secutest S2 N+W",
                            Type = BriviNia.Meters.Meter.MeterModel.SecutestS2,
                            DeviceName = "Secutest S2 N+W",
                            SerialNumber = "WC4913750001",
                            Manufacturer = "DRANELOR METRAWATT"
                        };

                        // The general profile is used for every file; no profile is read from the
                        // input.
                        Profile profileName = Profile.GeneralProfile;

                        int errorValue = 0;
                        // The binding dialog runs on the UI thread, so the task blocks in
                        // Dispatcher.Invoke until it returns. structure is passed by ref and may
                        // come back replaced, and any non-zero code ends the task with that code.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            errorValue = BindingClientFromIzytron.windowBindingClients.ShowBindgingClientDialog(ref structure, silentMode);
                        });
                        if (errorValue != 0)
                        {

                            _dailogManager.CloseParsingDataWaitDialog();
                            return errorValue;
                        }

                        BelvoVan.BelvoVan parserInstance = new BelvoVan.BelvoVan();

                        // With DeviceName set to its longer constant above, this equality does not
                        // hold, so Type keeps the value from the initializer.
                        if ("Secutest S2" == device.DeviceName)
                        {
                            device.Type = MeterModel.SecutestS2;
                        }

                        XDocument parsedData = parserInstance.TryParseDataFromFile(device, structure, profileName);

                        // When no output path is given, the meter type's enum name becomes the
                        // output name and the flag passed to SaveResultToFile is false; a
                        // caller-supplied path passes true.
                        bool removeEndDirectoryPath = true;
                        if (outputFile == null)
                        {
                            outputFile = device.Type.ToString();
                            removeEndDirectoryPath = false;
                        }

                        bool result = SaveResultToFile(parsedData, outputFile, removeEndDirectoryPath, silentMode);

                        // A failed save is reported with the InputFileFormatError help text and
                        // ends the task with 106.
                        if (result == false)
                        {
                            _dailogManager.CloseParsingDataWaitDialog();
                            if (silentMode)
                            {
                                System.Console.Error.WriteLine("OpenDataFromBRITELIN.OpenDataFromFile: Save error to: " + outputFile);
                            }
                            else
                            {
                                _dailogManager.CallDialogWithHelp("XLSErrors_" + XLSParser.XLSErrors.InputFileFormatError);
                            }
                            //End parsing task with error
                            return 106;
                        }

                        _dailogManager.CloseParsingDataWaitDialog();

                        if (!silentMode)
                            _dailogManager.CallDataParsedCorretlyDialog();

                        return 0;
                    }
                    catch (Exception e)
                    {
                        // Any exception inside the task is logged with its stack and closes the
                        // wait dialog, then control falls through to the return of 1 below.
                        Logger.LogText("OpenDataFromBRITELIN.OpenDataFromFile: task exception:" + e.Message + "\nStack:" + e.StackTrace);
                        _dailogManager.CloseParsingDataWaitDialog();
                        if (silentMode)
                        {
                            System.Console.Error.WriteLine("OpenDataFromBRITELIN.OpenDataFromFile: task exception: " + e.Message);
                        }
                        else
                        {
                            _dailogManager.CallDialogWithHelp("XLSErrors_" + XLSParser.XLSErrors.InputFileFormatError);
                        }
                    }

                    // Reached only after the catch above. The message names ETC, but this is the
                    // BRITELIN source.
                    Console.WriteLine("OpenDataFromETC.OpenDataFromFile: End Task without result!");
                    return 1;
                });

                _dailogManager.ShowParsingDataWaitDialog();

                // Polls every 100 ms. DoEvents keeps the calling thread processing window
                // messages, the wait dialog's included, while Task.Delay(100).Wait() blocks it
                // between polls.
                while (_parsingTask != null && !_parsingTask.IsCompleted)
                {
                    System.Windows.Forms.Application.DoEvents();
                    Task.Delay(100).Wait();
                }

                if(_parsingTask != null)
                {
                    // The loop has ended only because the task completed, so Result returns its
                    // code at once.
                    return _parsingTask.Result;
                }

                Console.WriteLine("OpenDataFromBRITELIN: Error: Task not run!");
                return 1;
            }
            catch (Exception e)
            {
                // Catches exceptions raised on the calling thread, for example from showing the
                // wait dialog or from the wait loop, closes the dialog and returns 1.
                _dailogManager.CloseParsingDataWaitDialog();
                Logger.LogError(e);
                if (silentMode)
                {
                    System.Console.Error.WriteLine("OpenDataFromBRITELIN.OpenDataFromFile: exception: " + e.Message);
                }
                else
                {
                    _dailogManager.CallDialogWithHelp("XLSErrors_" + XLSParser.XLSErrors.InputFileFormatError);
                }
                return 1;
            }
        }
    }
}
