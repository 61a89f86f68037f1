/*
 * Drives reading a connected meter, either from buttons in the UI or headless in silent mode, and
 * turns the result into a saved document. A search creates a fresh FetcherController, subscribes
 * to its events and adds a button for each recognised meter. Choosing a meter runs
 * DownloadDataFromMeter, which checks firmware and registration and then either reads the memory
 * structure or raises MeterWithoutMemoryConnected. The structure arrives in
 * OnStructureReadingFinished, which may pass it through the data grid and the client-binding
 * dialog, then parses and saves it. Outcomes go into the static errorCode, and the static endApp
 * flag releases the message-pumping loop that waits for the reading to end.
 */
using BriviNia;
using BriviNia.DataProviders;
using BriviNia.Meters;
using BriviNia.Meters.Parsers.XLS;
using MiveVo;
using Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using NortaTia.Components;
using NortaTia.Dialogs;
using NortaTia.Factories;
using NortaTia.Properties;
using static NortaTia.Registry.Registration;
using NortaTia.ViewModel.CurrentResults.DataTypes.EventArguments;
using NortaTia.View;
using BelvoVan;
using BriviNia.Structures.Base;
using static BriviNia.Meters.OperationErrorEventArgs;

namespace NortaTia.ViewModel
{
    public class DataFromMeterViewModel : CategoryTabItemViewModel
    {
        private MetersButtonsPanel _metersButtonsPanel;
        /// <summary>
        /// Counts the searches started since the last MeterSearchingFinished, which resets it to
        /// zero.
        /// </summary>
        private int _searchCount = 0;
        private bool _isMeterFound = false;
        /// <summary>
        /// Parsed as 1.16.0. Profitest meters reporting a lower SoftwareVersion are refused in
        /// DownloadDataFromMeter; for example, "01.15.02" becomes 1.15.2 and fails the check.
        /// </summary>
        private readonly System.Version ProfitestFirmwareVersion = new System.Version("01.16.00");
        /// <summary>
        /// Only meters in this list open the editable data grid, and only when editing of data is
        /// enabled in settings and the run is not silent.
        /// </summary>
        private static readonly IList<BriviNia.Meters.Meter.MeterModel> ProperMetersToDisplayDataGrid =
            new ReadOnlyCollection<BriviNia.Meters.Meter.MeterModel>(new List<BriviNia.Meters.Meter.MeterModel>
                { BriviNia.Meters.Meter.MeterModel.SeculifeESxtra }
            );

        /// <summary>
        /// Interactive constructor. Found meters appear as buttons whose clicks call
        /// DownloadDataFromMeter. The Search button starts a search with no time limit and
        /// silentMode false. Exceptions raised while starting a search are logged and not rethrown.
        /// </summary>
        public DataFromMeterViewModel(string title, VectorIcon icon) : base(title, icon)
        {
            _saveDialogCaller = new XmlDocSaveDialogCaller();
            MetersButtonsPanel = new MetersButtonsPanel("Found meters",
                                                            VectorIcon.Magnifier, DownloadDataFromMeter);
            MainButtonsPanel.AddButtons("Search Metter", "searchMetter", VectorIcon.Magnifier,
                                    x =>
                                    {
                                        try
                                        {
                                            Logger.LogText("ButtonClicked searching");
                                            StartSearchingMeter();
                                        }
                                        catch (Exception ex)
                                        {
                                            Logger.LogError(ex);
                                        }
                                    });
        }
        /// <summary>
        /// Set only by the silent constructor. With the other constructor it stays false and
        /// _outputPath stays null.
        /// </summary>
        private bool _silentMode { get; set; }
        private string _outputPath { get; set; }

        /// <summary>
        /// Headless constructor. It creates no MetersButtonsPanel, so the panel is touched only in
        /// non-silent branches or through a null-conditional call.
        /// </summary>
        public DataFromMeterViewModel(bool silentMode, string outputpath) : base(silentMode)
        {
            _saveDialogCaller = new XmlDocSaveDialogCaller();
            _silentMode = silentMode;
            _outputPath = outputpath;
        }
        /// <summary>
        /// Runs on the finalizer thread. The controller may already be null after CancelParsing,
        /// which is why the dispose call is null-conditional.
        /// </summary>
        ~DataFromMeterViewModel()
        {
            _fetcherController?.Dispose();
            GC.Collect();
        }
        /// <summary>
        /// Raised by DownloadDataFromMeter for a recognised meter that is in _metersWithoutMemory
        /// but not in the with-memory list. Subscribers receive the controller's current meter.
        /// </summary>
        public event EventHandler<MeterEventArgs> MeterWithoutMemoryConnected;
        /// <summary>
        /// Static, so all instances share it. It is set to 3 when a silent search times out without
        /// a meter, 1 for a reading error after CancelParsing, 501 for a model not supported
        /// without memory, 502 for unparseable firmware in silent mode, 503 when there is no
        /// current meter, 505 for a silent reading error and 106 for a failed silent save. The
        /// return values of SearchMeters and ReadMeterStructure also overwrite it.
        /// </summary>
        public static int errorCode = 0;
        /// <summary>
        /// Static flag that ends the wait loop in DownloadDataFromMeter. CancelParsing,
        /// OnReadingError and every exit of OnStructureReadingFinished after its null check set it
        /// to true, and nothing in this class sets it back to false.
        /// </summary>
        public static bool endApp = false;
        public MetersButtonsPanel MetersButtonsPanel
        {
            get
            {
                return _metersButtonsPanel;
            }

            set
            {
                SetProperty(ref _metersButtonsPanel, value);
            }
        }
        /// <summary>
        /// Searches for at most searchingTime milliseconds. It returns errorCode as it stands when
        /// StartSearchingMeter returns, which can be before the queued search task writes its own
        /// value.
        /// </summary>
        public int SearchForMetersSilent(int searchingTime)
        {
            return StartSearchingMeter(searchingTime, _silentMode);
        }
        /// <summary>
        /// Set by the silent-search watchdog when the time runs out or a meter is found, which ends
        /// its loop. Nothing in this class sets it back to false.
        /// </summary>
        private bool stopApp = false;
        /// <summary>
        /// Replaces the controller with a new instance that has no handlers attached. A search
        /// calls ConnectGosenFeacher right after this, but the reset at the end of
        /// OnStructureReadingFinished leaves the new controller unsubscribed until the next search.
        /// </summary>
        private void ReinitializeFetcherController()
        {
            Logger.LogText($"ReinitializeFetcherController() ");
            _fetcherController = new FetcherController();
        }
        private int StartSearchingMeter(int searchingTime = 0, bool silentMode = false)
        {
            // Watchdog, used only for a silent search with a positive time. It pumps messages on
            // the UI thread every 10 ms until searchingTime milliseconds pass or
            // Fetcher.MeterFound turns true. For example, with 5000 and no meter, the search is
            // stopped after about 5 s and errorCode becomes 3.
            if (silentMode && searchingTime > 0)
            {
                Task.Run(() =>
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        System.Diagnostics.Stopwatch metterConnectionTimer = new System.Diagnostics.Stopwatch();
                        metterConnectionTimer.Start();
                        while (!stopApp)
                        {
                            if (metterConnectionTimer.ElapsedMilliseconds > searchingTime || Fetcher.MeterFound)
                            {
                                stopApp = true;
                            }
                            System.Windows.Forms.Application.DoEvents();
                            Task.Delay(10).Wait();
                        }
                        if (stopApp && !Fetcher.MeterFound)
                        {
                            _fetcherController.StopSearching();
                            errorCode = 3;
                            return;
                        }
                    }));

                });
            }
            // The search runs on the UI thread through the dispatcher. The controller is recreated
            // before ConnectGosenFeacher so the handlers attach to the instance that actually
            // searches.
            Task.Run(() =>
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    Logger.LogText($"StartSearchingMeter() ");
                    ReinitializeFetcherController();
                    ConnectGosenFeacher();
                    if (!silentMode)
                    {
                        MetersButtonsPanel.Buttons.Clear();
                    }
                    // The controller's return value becomes the shared errorCode.
                    errorCode = _fetcherController.SearchMeters();
                    _searchCount++;
                }));
            });
            // The cancel lambda reads _fetcherController when the dialog is cancelled, not when it
            // is created, so it stops whichever controller exists at that moment.
            _dailogManager.InitNewSearchingMeterDialog(() => { _fetcherController.StopSearching(); });
            _dailogManager.ShowSearchingMeterWaitDialog();
            return errorCode;
        }
        /// <summary>
        /// Handles the controller's search-finished event. On the UI thread it closes the search
        /// dialog and detaches the two search handlers. The structure-reading and error handlers
        /// stay attached for a later download.
        /// </summary>
        public void MeterSearchingFinished(object source, EventArgs args)
        {
            Logger.LogText($"MeterSearchingFinished() ");
            DispatcherUtil.Invoke(new Action(() =>
            {
                Logger.LogText($"MeterSearchingFinished() _isMeterFound = true");
                _dailogManager.CloseSearchingMeterWaitDialog();
                _fetcherController.MeterSearchingUpdate -= this.LoadFoundMeter;
                _fetcherController.MeterSearchingFinished -= this.MeterSearchingFinished;
                _searchCount = 0;

                _dailogManager.CloseSearchingMeterWaitDialog();
            }));
        }

        /// <summary>
        /// Adds a button for the detected meter to the MetersButtonsPanel
        /// </summary>
        /// <param name="source"></param>
        /// <param name="meterName"></param>
        protected void LoadFoundMeter(object source, string meterName)
        {
            // Names that convert to UNKNOWN, or to a model in neither _metersWithMemory nor
            // _metersWithoutMemory, are ignored. A button is added only outside silent mode, and a
            // failure to add it is logged so the search goes on.
            DispatcherUtil.Invoke(new Action(() =>
            {
                Logger.LogText($"LoadFoundMeter()");
                var enumMeterModel = DataTypes.Components.Meter.ConvertFromString(meterName);
                if (enumMeterModel != Meter.MeterModel.UNKNOWN)
                {
                    if (_metersWithMemory.Contains(enumMeterModel) || _metersWithoutMemory.Contains(enumMeterModel))
                    {
                        Logger.LogText($"LoadFoundMeter()  _isMeterFound = true Meter: {enumMeterModel.ToString()}");
                        _isMeterFound = true;
                        try
                        {
                            if (!_silentMode)
                            {
                                MetersButtonsPanel.AddButton(enumMeterModel);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError(ex);
                        }
                    }
                }
                Logger.LogText($"LoadFoundMeter()  CloseSearchingMeterWaitDialog()");
            }));
        }
        /// <summary>
        /// Cancel callback of the parsing wait dialog. Dropping the controller reference makes
        /// OnStructureReadingFinished return early and OnReadingError set errorCode 1 if the reader
        /// still raises those events. Setting endApp releases the wait loop in
        /// DownloadDataFromMeter.
        /// </summary>
        protected void CancelParsing()
        {
            Logger.LogText($"CancelParsing()");
            _fetcherController = null;
            GC.Collect();
            if (!_silentMode) { _dailogManager.CloseParsingDataWaitDialog(); }
            endApp = true;
        }

        /// <summary>
        /// Click handler of the meter buttons, also callable in silent mode. The checks run in
        /// order and the first failure returns: no current meter (503), Profitest below 1.16.0
        /// (message only), unparseable firmware (logged, or 502 in silent mode), then registration.
        /// After that, the model decides between reading memory and raising
        /// MeterWithoutMemoryConnected.
        /// </summary>
        internal void DownloadDataFromMeter(object meterName)
        {
            FirmwareVerificatior firmwareVerificator = new FirmwareVerificatior();
            errorCode = 0;
            if (_fetcherController?.CurrentMeter == null)
            {
                MetersButtonsPanel?.ResetButtonList();
                errorCode = 503;
                return;
            }
            if (meterName.ToString() == "Profitest" && new Version(_fetcherController.CurrentMeter.BasicInformation.SoftwareVersion) < ProfitestFirmwareVersion)
            {
                _dailogManager.CallInformationFromString(Helpers.LanguageManager.Lang.ReadString("ProfitestVersionError1")   + _fetcherController.CurrentMeter.BasicInformation.SoftwareVersion + Helpers.LanguageManager.Lang.ReadString("ProfitestVersionError2"));    
                return;
            }
            if (!firmwareVerificator.IsFirmwareAvalibleToParse(_fetcherController.CurrentMeter) && !_silentMode)
            {
                Logger.LogText("Unavalible firmware");
                return;
            }
            else if (_silentMode && !firmwareVerificator.IsFirmwareAvalibleToParse(_fetcherController.CurrentMeter))
            {
                errorCode = 502;
                return;
            }
            // An unregistered install returns here with errorCode still 0.
            OnRefreshRegistrationInfo();
            if (!Reg.isRegistered())
            {
                Logger.LogText("NOT_REGISTERED");
                return;
            }
            // The button's value is converted through its string form, and the same model lists
            // used by LoadFoundMeter then choose the path.
            var enumMeterModel = DataTypes.Components.Meter.ConvertFromString(meterName.ToString());

            if (_metersWithMemory.Contains(enumMeterModel))
            {
                // Passes the enum value, so the Metriso test in
                // StartDownloadDataFromMeterWithMemory compares against its ToString name.
                StartDownloadDataFromMeterWithMemory(enumMeterModel);

                // Blocks while pumping messages until the reading ends, fails or is cancelled and
                // endApp is set.
                while (!endApp)
                {
                    System.Windows.Forms.Application.DoEvents();
                    Task.Delay(100).Wait();

                }
                return;
            }

            // In silent mode, a missing meter gives 503 and a model outside _metersWithoutMemory
            // gives 501. In the UI, both cases return without a code.
            if (_fetcherController.CurrentMeter == null)
            {
                if (_silentMode)
                {
                    errorCode = 503;
                }
                return;
            }
            if (!_metersWithoutMemory.Contains(enumMeterModel))
            {
                if (_silentMode)
                {
                    errorCode = 501;
                }
                return;
            }

            OnMeterWithoutMemoryConnected(_fetcherController.CurrentMeter);
        }

        protected virtual void OnMeterWithoutMemoryConnected(Meter meter)
        {
            MeterWithoutMemoryConnected?.Invoke(this, new ViewModel.CurrentResults.DataTypes.EventArguments.MeterEventArgs
            {
                Meter = meter
            });
        }

        private void TestResultsFromMetterWithoutMemoryRetrieved(object sender, BriviNia.Meters.Extensions.TestResultsRetrievedEventArgs e)
        {
            var results = e.TestMemoryNode.MeasurementResults;

        }

        /// <summary>
        /// Starts reading the memory structure on a worker task and shows the parsing wait dialog
        /// on the UI thread. The result is handled by OnStructureReadingFinished or OnReadingError
        /// when the controller raises those events, not here. For Metriso, the calling thread first
        /// sleeps for 3 s.
        /// </summary>
        protected void StartDownloadDataFromMeterWithMemory(object meterName)
        {
            if (meterName.ToString() == DataTypes.Components.Meter.GetFullName(Meter.MeterModel.Metriso))
            {

                System.Threading.Thread.Sleep(3000);
            }
            // Only the interactive run gets a cancel action, and that action is CancelParsing.
            if (!_silentMode) { _dailogManager.InitNewParsingDataWaitDialog(CancelParsing); }
            Task.Run(() =>
            {
                // errorCode is written from the worker task when ReadMeterStructure returns, and
                // that write is not ordered against the writes made by the reading handlers.
                int? assignmentResult = _fetcherController?.ReadMeterStructure();
                errorCode = assignmentResult.Value;

            });
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                _dailogManager.ShowParsingDataWaitDialog();

            }));

        }
            /// <summary>
            /// Attaches all five handlers to the current controller. It must run after
            /// ReinitializeFetcherController, or the handlers would stay on the old instance.
            /// </summary>
            private void ConnectGosenFeacher()
        {
            Logger.LogText($"ConnectGosenFeacher()");
            _fetcherController.MeterSearchingUpdate += this.LoadFoundMeter;
            _fetcherController.MeterSearchingFinished += this.MeterSearchingFinished;
            _fetcherController.StructureReadingFinished += this.OnStructureReadingFinished;
            _fetcherController.StructureReadingProgress += this.OnStructureReadingProgress;
            _fetcherController.ReadingError += this.OnReadingError;

        }

        /// <summary>
        /// On a reading failure, it detaches the reading and error handlers so later events are
        /// ignored. In the UI it closes the dialog, clears the buttons and shows a critical error;
        /// in silent mode it sets errorCode 505. Both paths set endApp. A null controller means
        /// CancelParsing already ran and gives errorCode 1.
        /// </summary>
        private void OnReadingError(OperationErrorType errorType)
        {
            if (_fetcherController == null)
            {
                errorCode = 1;
                return;
            }
            _fetcherController.StructureReadingFinished -= this.OnStructureReadingFinished;
            _fetcherController.StructureReadingProgress -= this.OnStructureReadingProgress;
            _fetcherController.ReadingError -= this.OnReadingError;

            if (!_silentMode)
            {
                _dailogManager.CloseParsingDataWaitDialog();
                MetersButtonsPanel.Buttons.Clear();
                _dailogManager.CallInformationFromLang(Helpers.LanguageManager.Lang.ReadString("XLSErrors_CriticalError"));
                endApp = true;
            }
            else
            {
                errorCode = 505;
                endApp = true;
            }
        }

        private void OnStructureReadingProgress(object source, int percentageProgress)
        {
        }

        /// <summary>
        /// Final step of a memory read. It returns at once after CancelParsing, then detaches the
        /// finished and progress handlers so a second event is not handled.
        /// </summary>
        protected void OnStructureReadingFinished(object source, MemoryStructure structure, Meter meter)
        {

            if (_fetcherController == null)
            {
                return;
            }

            _fetcherController.StructureReadingFinished -= this.OnStructureReadingFinished;
            _fetcherController.StructureReadingProgress -= this.OnStructureReadingProgress;

            // An empty structure stops the run here only in the UI. In silent mode it is parsed
            // and saved like any other structure.
            if (structure.MemoryNodes.Count == 0 && !_silentMode)
            {
                _dailogManager.CloseParsingDataWaitDialog();
                _dailogManager.CallStructureEmptyDialog();
                endApp = true;
                return;
            }
            // With editing enabled, an interactive run on a meter in ProperMetersToDisplayDataGrid
            // replaces the structure with the one returned by the grid. A null result ends the run
            // without parsing or saving.
            if (IsEditOfDataEnabledSettingManager.IsEditOfDataEnabled())
            {
                if (!_silentMode && IsPluggedProperMeterToDisplayDataGrid(meter))
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        structure = OpenMeasurementDataGridView(structure);

                    }));
                }
                if (structure == null)
                {
                    if (!_silentMode)
                    {
                        _dailogManager.CloseParsingDataWaitDialog();
                    }
                    endApp = true;
                    return;
                }
            }
            if (!_silentMode)
            {
                if (!_dailogManager.IsParsingDataDialogNull())
                {
                    _dailogManager.CloseParsingDataWaitDialog();
                }
            }
            // The binding dialog receives the structure by reference, so it can swap in another
            // instance before parsing. It runs on the UI thread in silent mode too, with the flag
            // passed along.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Factories.BindingClientFromIzytron.windowBindingClients.ShowBindgingClientDialog(ref structure, _silentMode);
            }));
            var parser = new BelvoVan.BelvoVan();
            var deviceInfo = new DataTypes.Components.TestingDeviceInfo(meter);

            var doc = parser.TryParseDataFromDeviceWithMemory(deviceInfo, structure);

            // Base of the file name: Metriso becomes "MetrisoPrime10" and MRU200 becomes "GEOHM".
            // Any other model uses its enum name, so SeculifeESxtra stays "SeculifeESxtra".
            string deviceModelName = string.Empty;
            if (Meter.MeterModel.Metriso == meter.Model)
            {
                deviceModelName = "MetrisoPrime10";
            }
            else if (Meter.MeterModel.MRU200 == meter.Model)
            {
                deviceModelName = "GEOHM";
            }
            else
            {
                deviceModelName = meter.Model.ToString();
            }
            // A failed save shows the XLS error message in the UI or sets errorCode 106 in silent
            // mode. A successful save in the UI shows the success dialog and empties the meter
            // buttons.
            if (!SaveResultToFile(doc, deviceModelName, _silentMode, _outputPath))
            {
                if (!_silentMode)
                {
                    _dailogManager.CloseParsingDataWaitDialog();
                    _dailogManager.CallInformationFromLang("XLSErrors_" + XLSParser.XLSErrors.XLSError.ToString());
                }
                else
                {
                    errorCode = 106;
                }
            }
            else if (!_silentMode)
            {
                _dailogManager.CloseParsingDataWaitDialog();
                _dailogManager.CallDataParsedCorretlyDialog();
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    MetersButtonsPanel.ResetButtonList();
                    // This sleep runs inside the dispatcher call, so it holds the UI thread for
                    // 500 ms.
                    System.Threading.Thread.Sleep(500);
                }));

            }
            // The fresh controller has no handlers attached. Setting endApp then releases the wait
            // loop in DownloadDataFromMeter on both the failure and success paths.
            ReinitializeFetcherController();
            endApp = true;
        }
        /// <summary>
        /// A membership test against ProperMetersToDisplayDataGrid, so only SeculifeESxtra
        /// qualifies.
        /// </summary>
        private bool IsPluggedProperMeterToDisplayDataGrid(Meter meter)
        {
            if (ProperMetersToDisplayDataGrid.Contains(meter.Model))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Must run on the UI thread, as OnStructureReadingFinished ensures through the dispatcher.
        /// ShowDialog blocks until the borderless, fixed-size, centred window closes, and whatever
        /// NewStructure holds at that point is returned. If the view has no element named
        /// MeasurementDataGrid, the view model receives null for the grid.
        /// </summary>
        private MemoryStructure OpenMeasurementDataGridView(MemoryStructure structure)
        {
            var measurementDataGridView = new MeasurementDataGridView();
            var dataGrid = measurementDataGridView.FindName("MeasurementDataGrid") as DataGrid;
            var measurementDataGridViewModel = new MeasurementDataGridViewModel(structure, dataGrid, measurementDataGridView);
            measurementDataGridView.DataContext = measurementDataGridViewModel;
            measurementDataGridView.WindowStyle = WindowStyle.None;
            measurementDataGridView.WindowState = WindowState.Normal;
            measurementDataGridView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            measurementDataGridView.ResizeMode = ResizeMode.NoResize;
            measurementDataGridView.ShowDialog();
            return measurementDataGridViewModel.NewStructure;
        }
    }
}
