/*
 * Imports measurement data from an Excel file and saves it as XML. OpenDataFromFile picks or
 * checks the input path, reads the sheet's column list and lets the user map the columns in
 * MergedXLSView; in silent mode the view fills them without being shown. It then parses the file
 * on a background task. That task runs the customer binding on the UI thread, converts the result
 * into an XDocument and saves it, while the calling thread pumps window messages until the task
 * ends.
 */
using BriviNia.Meters.Parsers.XLS;
using BriviNia.Structures.Base;
using Helpers;
using Microsoft.Win32;
using NortaTia;
using NortaTia.Factories;
using NortaTia.Factories.BindingClientFromIzytron;
using NortaTia.View;
using BelvoVan;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;

namespace NortaTia.Factories.OpenDataFromFileFactory
{
    public class OpenDataFromXLS : OpenDataFromBase, IDataSource
    {
        /// <summary>
        /// Returns 0 on success. Error codes: 101 for an empty path, 111 for a missing file, 103,
        /// 106 or 107 for column-list errors in silent mode, 107 for other column-list or parse
        /// errors, the mapping view's or binding dialog's own code, 106 when saving fails, and 1
        /// when the mapping view gives no result or an exception is caught.
        /// </summary>
        public int OpenDataFromFile(string inputFile = null, bool silentMode = false, string outputFile = null)
        {
            if (inputFile == null)
            {
                // With no path given, a file dialog asks for one; cancelling leaves the path null,
                // which returns 101 below.
                System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
                ofd.Filter = "XLS files (*.xls,*.xlsx)|*.xls;*.xlsx";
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

            if (!File.Exists(inputFile))
            {
                return 111;
            }

            // Creates the parsing wait window with StopParsing as its cancel action.
            _dailogManager.InitNewParsingDataWaitDialog(StopParsing);
            int errorValue = 0;
            try
            {
                XLSParser parser = new XLSParser(inputFile);

                string[] columnsList = parser.retriveColumnList();
                if (parser.LastError != XLSParser.XLSErrors.OK)
                {
                    if (silentMode)
                    {
                        // Errors not listed here fall through in silent mode too: they show the
                        // localized error dialog and return 107.
                        switch (parser.LastError)
                        {
                            case XLSParser.XLSErrors.FILE_NOT_FOUND:
                                return 106;
                            case XLSParser.XLSErrors.OBJECT_NOT_EXIST:
                                return 107;
                            case XLSParser.XLSErrors.VALUE_NOT_CORRECT:
                                return 103;
                        }
                    }
                    _dailogManager.CallInformationFromLang("XLSErrors_" + parser.LastError);
                    _dailogManager.CloseParsingDataWaitDialog();
                    return 107;
                }

                MergedXLSView dataView = new MergedXLSView(columnsList);
                dataView.WindowStyle = WindowStyle.None;
                dataView.WindowState = WindowState.Normal;
                dataView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                dataView.ResizeMode = ResizeMode.NoResize;

                if (silentMode)
                {
                    // In silent mode the view fills the mapping itself; a nonzero errorValue is
                    // returned as it is.
                    dataView.FillTextBoxes(out errorValue);
                    if (errorValue != 0)
                    {
                        _dailogManager.CloseParsingDataWaitDialog();
                        return errorValue;
                    }
                }
                else
                {
                    dataView.ShowDialog();
                }

                // Null when the user closed the mapping view without a result; the method then
                // falls through to return 1.
                if (dataView.resultOfBinding != null)
                {
                    // A fresh wait window replaces the one created above.
                    _dailogManager.InitNewParsingDataWaitDialog(StopParsing);
                   
                    // The task's return value becomes the method's return value after the wait
                    // loop below.
                    _parsingTask = Task.Run(() =>
                    {
                        var parserResult = parser.ParseFile(dataView.resultOfBinding);
                        if (parser.LastError != XLSParser.XLSErrors.OK)
                        {
                            if (!silentMode)
                            {
                                _dailogManager.CloseParsingDataWaitDialog();
                            }
                            if (silentMode)
                            {
                                Console.Error.WriteLine("OpenDataFromExcel.OpenDataFromFile: Input file open error!");
                            }
                            else
                            {
                                _dailogManager.CallInformationFromLang("XLSErrors_" + parser.LastError.ToString());
                            }
                            return 107;
                        }

                        if (!silentMode)
                        {
                            _dailogManager.CloseParsingDataWaitDialog();
                        }
                        // Runs the binding dialog on the UI thread and waits for its code;
                        // parserResult is updated in place through ref.
                        App.Current.Dispatcher.Invoke(() => errorValue = windowBindingClients.ShowBindgingClientDialog(ref parserResult, silentMode));
                        if (errorValue != 0)
                        {
                            _dailogManager.CloseParsingDataWaitDialog();
                            return errorValue;
                        }

                        DataTypes.Components.TestingDeviceInfo deviceInfo = new DataTypes.Components.TestingDeviceInfo()
                        {
                            Type = BriviNia.Meters.Meter.MeterModel.UNKNOWN,
                            DeviceName = "XLS",
                            SerialNumber = "XLS"
                        };
                        XDocument parsedFile = new BelvoVan.BelvoVan().TryParseDataFromFile(deviceInfo, parserResult, BelvoVan.MemoryConverter.ETCProfileConverters.Profile.Unknown);

                        bool checkExistFileAndAskForOverwrite = true;

                        if (outputFile == null)
                        {
                            // With no output name, the model name is used, e.g. MeterModel.UNKNOWN
                            // gives "UNKNOWN", and no overwrite prompt is requested.
                            outputFile = deviceInfo.Type.ToString();
                            checkExistFileAndAskForOverwrite = false;
                        }

                        if (!SaveResultToFile(parsedFile, outputFile, checkExistFileAndAskForOverwrite, silentMode))
                        {
                            _dailogManager.CloseParsingDataWaitDialog();
                            if (silentMode)
                            {
                                Console.Error.WriteLine("OpenDataFromExcel.OpenDataFromFile: Save error to: " + outputFile);
                            }
                            else
                            {
                                _dailogManager.CallDialogWithHelp("XLSErrors_" + XLSParser.XLSErrors.OBJECT_NOT_EXIST);
                            }
                            return 106;
                        }
                        _dailogManager.CloseParsingDataWaitDialog();
                        if (!silentMode)
                        {
                            _dailogManager.CallDataParsedCorretlyDialog();
                        }
                        return 0;
                    });

                    // DoEvents keeps the calling thread's messages flowing while polling every 100
                    // ms. When that is the UI thread, the task's Dispatcher.Invoke calls can run
                    // instead of waiting on a blocked thread.
                    while (_parsingTask != null && !_parsingTask.IsCompleted)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        Task.Delay(100).Wait();
                    }
                    // Returns the code produced inside the task; a task that threw surfaces its
                    // exception here and is handled by the catch below.
                    return _parsingTask.Result;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one rethrown by the task's Result, is logged and ends
                // in code 1 after the wait window is closed.
                if (!silentMode)
                    _dailogManager.CallInformationFromLang("XLSErrors_" + XLSParser.XLSErrors.OBJECT_NOT_EXIST);
                Logger.LogError(ex);
            }

            _dailogManager.CloseParsingDataWaitDialog();
            return 1;
        }
    }
}
