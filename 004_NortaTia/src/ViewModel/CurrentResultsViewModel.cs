/*
 * Base view model that reads current results from a connected meter one test at a time and
 * converts them to an XML file. Import subscribes to the configurator's TestResultsRetrieved event
 * and asks the subclass to request a result. Each result arrives through OnTestResultRetrived, is
 * parsed into grid rows on the UI dispatcher and appended to TestSequences, after which loading
 * stops. GenerateXML turns all listed sequences into one XDocument via BelvoVan, clears the lists,
 * switches to the data sources view and saves the file. Subclasses supply the configurator, the
 * row parser and the request, and may adjust data through two correction hooks.
 */
using NortaTia.Components;
using System;
using DataTypes.Components;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Helpers;
using BriviNia.Meters.Extensions;
using BriviNia.Meters;
using BriviNia.Structures.Base;
using Meter = BriviNia.Meters.Meter;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Linq;
using BriviNia.Meters.Parsers.XLS;
using NortaTia.View;
using MiveVo;
using static BriviNia.Structures.Base.MemoryStructure;
using Sys = System;
using DataTypes.Enums;

namespace NortaTia.ViewModel
{
    public abstract class CurrentResultsViewModel : CategoryTabItemViewModel
    {
		#region Properties
		protected MeterConfiguratorBase _meterConfigutator;
		protected Meter _meter;

		private ICommand _showMeasurementDetailsCommand;
		private ObservableCollection<DataGridTestMemoryNode> _tests;

		protected DataGridTestMemoryNodeParser _measurementResultParser;
		/// <summary>
		/// Called from the constructor before the subclass constructor body runs, so overrides
		/// cannot rely on fields the subclass sets there; the same holds for GetDataGridNodeParser.
		/// </summary>
		protected abstract MeterConfiguratorBase GetConfigurator(Meter meter);
		protected abstract void CallForCurrentResultFromMeter();
		protected abstract DataGridTestMemoryNodeParser GetDataGridNodeParser();

		public MainButtonsPanel NavigationPanel { get; }

		public ICommand ShowMeasurementDetailsCommand
		{
			get
			{
				// A new command is created on every read; arguments that are not a
				// DataGridTestSequence arrive as null and are ignored.
				_showMeasurementDetailsCommand = new RelayCommand<object>(x => ShowMeasurementDetails(x as DataGridTestSequence));
				return _showMeasurementDetailsCommand;
			}
		}

		public ObservableCollection<DataGridTestSequence> TestSequences { get; set; }
		public ObservableCollection<DataGridTestMemoryNode> Tests
		{
			get
			{
				return _tests;
			}
			set
			{
				SetProperty(ref _tests, value);
			}
		}

		public DataGridTestSequence SelectedMeasurement { get; set; }

		private DataGridTestSequence _selectedMeasurement;
		
		#endregion

		/// <summary>
		/// meter must be non-null, because its model name is read for the tab title before the body
		/// runs.
		/// </summary>
		public CurrentResultsViewModel(Meter meter, VectorIcon icon) : base(meter.Model.ToString(), icon)
		{
			TranslateHeaders();

			TestSequences = new ObservableCollection<DataGridTestSequence>();
			Tests = new ObservableCollection<DataGridTestMemoryNode>();

			// Must be set before any result arrives, because OnTestResultRetrived parses with it;
			// a null parser makes the log line below throw.
			_measurementResultParser = GetDataGridNodeParser();

            Logger.LogText("CurrentResultsViewModel - data grid parser " + _measurementResultParser.ToString()); 

			_meterConfigutator = GetConfigurator(meter);

			Logger.LogText("CurrentResultsViewModel - configurator " + _measurementResultParser.ToString());

			_meter = meter;

			NavigationPanel = new MainButtonsPanel();

			// Each button routes to one action: Import loads one result, GenerateXML converts the
			// list and Delete removes the selected row.
			NavigationPanel.AddButtons("", "Import", VectorIcon.Import, x => StartLoadingData());
			NavigationPanel.AddButtons("", "GenerateXML", VectorIcon.GenerateXML, x => StartParse());
			NavigationPanel.AddButtons("", "Delete", VectorIcon.Delete, x => DeleteSelectedMeasurement());
		}

		#region Properties

		public string NoHeaderText { get; set; }
		public string EvaluateHeaderText { get; set; }
		public string DateHeaderText { get; set; }
		public string MeasurementHeaderText { get; set; }
		public string ValueHeaderText { get; set; }
		public string UnitHeaderText { get; set; }

		/// <summary>
		/// Subscribes before requesting so that a result raised right away is still caught; every
		/// start adds one handler and StopLoadingData removes one, so each start must be matched by
		/// a stop, or a single result is handled twice.
		/// </summary>
		private void StartLoadingData()
        {
            if (_meterConfigutator != null)
			{
				_meterConfigutator.TestResultsRetrieved += OnTestResultRetrived;
			}

            CallForCurrentResultFromMeter();

			// The callback given to the wait dialog runs StopLoadingData, which detaches the
			// handler.
			_dailogManager.InitNewLoadingDataFromMeterWaitDialog(() =>
			{ 
				StopLoadingData();
				return;
			});

			_dailogManager.ShowLoadingDataFromMeterWaitDialog();
		}

		private void StopLoadingData()
		{
			if (_meterConfigutator != null)
			{
				_meterConfigutator.TestResultsRetrieved -= OnTestResultRetrived;
			}

			_dailogManager.CloseLoadingDataFromMeterWaitDialog();
		}

		protected void StartParse()
		{
			Logger.LogText("CurrentResultsViewModel - Start pasre results");

			// Nothing happens when there is no meter or no listed sequence; this check comes
			// before the wait dialog is set up.
			if (_meter == null || TestSequences.Count == 0)
			{
				return;
			}

			_dailogManager.InitNewParsingDataWaitDialog(() =>
			{
				return;
			});

			List<MemoryNode> testSequences = new List<MemoryNode>();
			// An exception stops the conversion with an error message; nothing is saved and the
			// listed sequences stay.
			try
			{
				foreach (var dataGridSequence in TestSequences)
				{
					// The subclass hook runs on each sequence in list order before it is
					// collected, so the converter sees corrected data.
					CorrectTestSequenceBeforeParsing(dataGridSequence.TestSequence);
					testSequences.Add(dataGridSequence.TestSequence);
				}
			}
			catch (Sys.Exception ex)
			{
				Logger.LogError(ex);
				_dailogManager.CallInformationFromLang("XLSErrors_" + XLSParser.XLSErrors.XLSError.ToString());
				return;
			}

            // One document holds every listed sequence; the device info is taken from the current
            // meter.
            XDocument resultDataDoc = new BelvoVan.BelvoVan().TryParseDataFromDeviceWithoutMemory(new TestingDeviceInfo(_meter), testSequences);

            // Lists are emptied before saving, so the shown results are gone whether or not the
            // save succeeds.
            TestSequences.Clear();
			Tests.Clear();

			OnSwitchView(ViewId.DataSources);
            
            _dailogManager.CloseParsingDataWaitDialog();
            _dailogManager.CallDataParsedCorretlyDialog();

			// The file name is the meter model name; a false result shows the file-exists notice.
			if (!SaveResultToFile(resultDataDoc,_meter.Model.ToString()))
			{
			    _dailogManager.CallInformationFromLang("XLSErrors_" + XLSParser.XLSErrors.FileExistSKIP.ToString());
			}
						
			return;
		}


		protected void DeleteSelectedMeasurement()
		{
			if (SelectedMeasurement == null)
			{
				return;
			}

			// Tests is cleared because its detail rows may belong to the removed sequence; the
			// numbers of the remaining sequences are kept as they are.
			TestSequences.Remove(SelectedMeasurement);
			Tests.Clear();
			
		}

		private void ShowMeasurementDetails(DataGridTestSequence testNode)
		{
			if (testNode == null)
			{
				return;
			}
			
			// Replaces the collection rather than its items, so SetProperty notifies the grid of
			// the new detail rows.
			Tests = new ObservableCollection<DataGridTestMemoryNode>(testNode.TestDataToDisplay);
		}

		/// <summary>
		/// The meter may raise this off the UI thread; all collection changes are marshalled to the
		/// dispatcher. Errors while queueing or during the work inside are logged.
		/// </summary>
		private void OnTestResultRetrived(object o, TestResultsRetrievedEventArgs e)
		{
			try
			{
				Logger.LogText("CurrentResultsViewModel - result recived");

				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					try
					{
					// The meter node is corrected first, then wrapped into a sequence node and
					// parsed into rows; the wrapped node is what StartParse later converts.
					TestMemoryNode testMemNode = e.TestMemoryNode;

					CorrectTestMemoryNodeAfterLoadedFromMeter(testMemNode);

					MemoryNode testSequences = CreateTestSequencesBasedOnTestMemoryNode(testMemNode);

					List <DataGridTestMemoryNode> dataGridNodes = _measurementResultParser.ParseTestNode(testMemNode);

					// A result that yields no rows is dropped, ending loading with an
					// empty-measurement notice.
					if (dataGridNodes.Count == 0)
					{
						StopLoadingData();
						_dailogManager.CallEmptyMeasurementDialog();
						return;
					}

                    // Numbers follow the list size: with two sequences listed the new one gets 3.
                    var dataGridTestSequence = new DataGridTestSequence(TestSequences.Count + 1, testSequences, dataGridNodes);

                    TestSequences.Add(dataGridTestSequence);

					StopLoadingData();
					}
					catch (Sys.Exception ex)
					{
						Logger.LogError(ex);
						// StopLoadingData also runs on failure, so the wait dialog does not stay
						// open.
						StopLoadingData();
					}
				}));
			}
			catch (Sys.Exception ex)
			{
				Logger.LogError(ex);
			}
		}

		/// <summary>
		/// The default does nothing; subclasses override it to fix meter data before it is wrapped
		/// and parsed.
		/// </summary>
		protected virtual void CorrectTestMemoryNodeAfterLoadedFromMeter(TestMemoryNode memoryNode)
		{
		}

		/// <summary>
		/// The default does nothing; it is called once per listed sequence on each GenerateXML run.
		/// </summary>
		protected virtual void CorrectTestSequenceBeforeParsing(MemoryNode testSequence)
		{
        }

        /// <summary>
        /// Wraps a single test in a TestSequence node stamped with the local time of receipt and the
        /// test's evaluation.
        /// </summary>
        private MemoryNode CreateTestSequencesBasedOnTestMemoryNode(TestMemoryNode test)
		{
			// The time string comes from DateTime.Now in the current culture's default format.
			MemoryNode memoryNode = new MemoryNode
			{
				NodeType = NodeType.TestSequence,
				ChildNodes = { test},
				NodeParameters =
				{
					{NodeParameter.TestSequence_Time, DateTime.Now.ToString()},
					{NodeParameter.TestSequence_Evaluation, test.Evaluation.ToString()}
				},
			};
			return memoryNode;
		}
		#endregion

		/// <summary>
		/// Headers are read once at construction, so a later language change does not update them.
		/// </summary>
		private void TranslateHeaders()
		{
			NoHeaderText = LanguageManager.Lang.ReadString("NO");
			EvaluateHeaderText = LanguageManager.Lang.ReadString("EVALUATE");
			DateHeaderText = LanguageManager.Lang.ReadString("DATE");
			MeasurementHeaderText = LanguageManager.Lang.ReadString("MEASUREMENT");
			ValueHeaderText = LanguageManager.Lang.ReadString("VALUE");
			UnitHeaderText = LanguageManager.Lang.ReadString("UNIT");
		}

	}
}
