using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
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
    /// Reads a Fluke file, lets the user bind the tested objects to clients, then writes the
    /// converted result. Returns a code: 111 when no file exists, otherwise the background task's
    /// code once it ends.
    /// </summary>
    public class OpenDataFromFLK : OpenDataFromBase, IDataSource
    {
        /// <summary>
        /// Open file and parse it to output file.
        /// </summary>
        /// <param name="inputFile">Path to input FLK text file</param>
        /// <param name="silentMode">Start application with open waring dialogs</param>
        /// <param name="outputFile"> Path to output Xlsx file</param>
        /// <returns>0 - file parsed correctly</returns>
        public int OpenDataFromFile(string inputFile = null, bool silentMode = false, string outputFile = null)
        {
            FLKParser parser = new FLKParser();

            // When no path is given a file dialog is shown. If it is cancelled, inputFile stays
            // null and the File.Exists check below returns 111.
            if (inputFile == null)
            {
                System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
                ofd.Filter = "Fluke files (*.flk)|*.flk";
                if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    inputFile = ofd.FileName;
                }
            }

            if (!System.IO.File.Exists(inputFile))
            {
                return 111;
            }

            _dailogManager.InitNewParsingDataWaitDialog(StopParsing);

            // All parsing runs off the UI thread. The return codes inside this lambda (103, 104,
            // 105, 106, 1) land in the task result, which this method returns.
            _parsingTask = Task.Run(() =>
            {
                try
                {
                    MemoryStructureWrapper structureWrapper = parser.ParseFile(inputFile);

                    if (structureWrapper.MemoryStructure == null)
                    {

                        _dailogManager.CloseParsingDataWaitDialog();
                        _dailogManager.CallStructureEmptyDialog();

                        return 103;
                    }

                    // A non-null value means a device node id occurs more than once. The
                    // conversion stops with 105 before any client binding.
                    if (structureWrapper.IsDeviceNodeIdRepeatInETCFile != null)
                    {
                        _dailogManager.CloseParsingDataWaitDialog();
                        _dailogManager.CallInvalidStructureDueIDConflicts(structureWrapper.IsDeviceNodeIdRepeatInETCFile);

                        return 105;
                    }

                    if (structureWrapper.MemoryStructure.MemoryNodes.Count == 0)
                    {
                        _dailogManager.CloseParsingDataWaitDialog();
                        _dailogManager.CallStructureEmptyDialog();

                        return 104;
                    }

                    _dailogManager.CloseParsingDataWaitDialog();

                    int errorValue = 0;
                    // The client-binding window has to be created on the WPF dispatcher thread.
                    // Invoke blocks this task until the dialog returns, and
                    // structureWrapper.MemoryStructure may be replaced through the ref.
                    Application.Current.Dispatcher.Invoke(() => 
                    {
                        errorValue = BindingClientFromIzytron.windowBindingClients.ShowBindgingClientDialog(ref structureWrapper.MemoryStructure, silentMode);
                    });

                    if (errorValue != 0)
                    {

                        _dailogManager.CloseParsingDataWaitDialog();
                        return errorValue;
                    }

                    // The meter model and serial number are read from the parser's state, so this
                    // has to come after ParseFile.
                    TestingDeviceInfo testingDeviceInfo = GetMeterFromOpenDataFromFLKFile(parser);

                    Profile currentProfile = GetProfileFromFLKFile(inputFile);

                    BelvoVan.BelvoVan parserInstance = new BelvoVan.BelvoVan();
                    XDocument parsedData = parserInstance.TryParseDataFromFile(testingDeviceInfo, structureWrapper.MemoryStructure, currentProfile);

                    // With an explicit output path the flag is true. With no path, the meter model
                    // name becomes the output name and the flag is false. For example, a model
                    // value X gives an output named "X".
                    bool removeEndDirectoryPath = true;
                    if (outputFile == null)
                    {
                        outputFile = testingDeviceInfo.Type.ToString();
                        removeEndDirectoryPath = false;
                    }

                    bool result = SaveResultToFile(parsedData, outputFile, removeEndDirectoryPath, silentMode);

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
                    Logger.LogText("FLK-ERROR");
                    Logger.LogError(e);
                    // The one-second pause comes before the error dialog, shown only outside
                    // silentMode, and before the wait dialog is closed.
                    System.Threading.Thread.Sleep(1000);
                    if (!silentMode)
                        _dailogManager.CallInformationFromLang("XLSErrors_" + XLSParser.XLSErrors.InputFileOpenError);
                    _dailogManager.CloseParsingDataWaitDialog();
                }

                return 1;
            });

            _dailogManager.ShowParsingDataWaitDialog();

            // Pumps Windows Forms messages every 100 ms so the wait dialog and dispatcher calls
            // keep running while the task is busy. The loop exits once the task has completed.
            while (_parsingTask != null && !_parsingTask.IsCompleted)
            {
                System.Windows.Forms.Application.DoEvents();
                Task.Delay(100).Wait();
            }

            return _parsingTask.Result;
        }

        /// <summary>
        /// Always returns UnknownProfileName; the file path is not read.
        /// </summary>
        private Profile GetProfileFromFLKFile(string etcFilePath)
        {
            try
            {
                Profile currentProfile = Profile.Unknown;
                return currentProfile;
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }

            return Profile.Unknown;
        }

        private TestingDeviceInfo GetMeterFromOpenDataFromFLKFile(FLKParser parser)
        {
            TestingDeviceInfo device = new TestingDeviceInfo()
            {
                Type = parser.MeterModel,
                SerialNumber = parser.SerialNumber,                
            };
            return device;
        }
    }
}
