/*
 * Shared base for the application's category tabs. It builds a main buttons panel, a save-dialog
 * caller, a dialog caller and two fixed lists that split meter models into those with and without
 * result memory; the titled constructor also builds a title bar. Subclasses save an XDocument
 * through SaveResultToFile, show and close a modal parsing wait window, and raise SwitchView or
 * RefreshRegistrationInfo so the hosting view can react. The wait window field is shared between
 * CallParsingWaitForm and CloseParsingWaitForm, so the first must run before the second.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using Helpers;
using NortaTia.Components;
using NortaTia.Dialogs;
using BriviNia.Meters;
using BriviNia.Meters.Extensions;
using BriviNia.Meters.Parsers.XLS;
using BriviNia.Structures.Base;
using NortaTia.Factories.OpenDataFromFileFactory;
using MiveVo;
using NortaTia.View;
using DataTypes.Components;
using System.Xml.Linq;
using BelvoVan;
using DataTypes.Enums;
using MeterModel = BriviNia.Meters.Meter.MeterModel;


namespace NortaTia.ViewModel
{
	public abstract class CategoryTabItemViewModel : ObservableObject
	{
		#region Vars

		protected FetcherController _fetcherController;
		public XmlDocSaveDialogCaller _saveDialogCaller;
		/// <summary>
		/// Set by CallParsingWaitForm and used by CloseParsingWaitForm; it is null until the first
		/// call.
		/// </summary>
		private WaitWindow _parsingWaitWindow;
		protected DialogCaller _dailogManager;
		protected List<MeterModel> _metersWithMemory;
		protected List<MeterModel> _metersWithoutMemory;

		#endregion


		#region Events

		/// <summary>
		/// Raised through OnSwitchView; the event args carry the id of the view to show.
		/// </summary>
		public event EventHandler <ViewEventArgs> SwitchView;
		public event EventHandler RefreshRegistrationInfo;

		#endregion

		#region Properties

		public CategoryBarViewModel TitleBar { get; private set; }


		private MainButtonsPanel _mainButtonsPanel;
		public MainButtonsPanel MainButtonsPanel
		{
			get
			{
				return _mainButtonsPanel;
			}
			set
			{
				SetProperty(ref _mainButtonsPanel, value);
			}
		}
		#endregion

		/// <summary>
		/// Full constructor: the tab title bar is built from the given title and icon.
		/// </summary>
		public CategoryTabItemViewModel(string title, VectorIcon icon)
		{
			MainButtonsPanel = new MainButtonsPanel();
			_saveDialogCaller = new XmlDocSaveDialogCaller();
		
			TitleBar = new CategoryBarViewModel(title, icon);
			_dailogManager = new DialogCaller();

			// Meters listed here keep results in their own memory; the list is fixed per instance
			// and holds no duplicates. The detected models (the meter search reports the BriviNia
			// model names) follow the names of the first lines.
			_metersWithMemory = new List<MeterModel> { MeterModel.eT3000, MeterModel.eT3000P, MeterModel.eT3000LinePartner, MeterModel.ETCLinePartner,
				MeterModel.ISPS, MeterModel.ImpulsoTFDT6000, MeterModel.ImpulsoTF_T3000Ex, MeterModel.ImpulsoTFDT3320Ex, MeterModel.ISMI32ETC, MeterModel.FlukeT3000FC_EU,
				MeterModel.SecutestPSI, MeterModel.SecutestS2, MeterModel.SecutestS3, MeterModel.SeculifeST, MeterModel.SecutestS4, MeterModel.ProfitestPrime,
				MeterModel.Profitest, MeterModel.Profitest204, MeterModel.ProfitestPV, MeterModel.GMSTsmart, MeterModel.Metriso, MeterModel.MRU200, MeterModel.MIC10k1};

			// Models kept apart from those with memory; no model appears in both lists.
			_metersWithoutMemory = new List<MeterModel> { MeterModel.MC , MeterModel.ISM, MeterModel.FlukeT3000FC_SAT, MeterModel.EtcV2,
				MeterModel.SeculifeESxtra, MeterModel.SeculifeDF, MeterModel.SeculifeNIBP, MeterModel.SeculifeIFPRO};
		}

		/// <summary>
		/// Constructor without a title: TitleBar is not created here and stays null, so anything
		/// bound to it sees no value.
		/// </summary>
		public CategoryTabItemViewModel (bool silentMode)
		{
			MainButtonsPanel = new MainButtonsPanel();
			_saveDialogCaller = new XmlDocSaveDialogCaller();

			_dailogManager = new DialogCaller();

			_metersWithMemory = new List<MeterModel> { MeterModel.eT3000, MeterModel.eT3000P, MeterModel.eT3000LinePartner, MeterModel.ETCLinePartner,
				MeterModel.ISPS, MeterModel.ImpulsoTFDT6000, MeterModel.ImpulsoTF_T3000Ex, MeterModel.ImpulsoTFDT3320Ex, MeterModel.ISMI32ETC, MeterModel.FlukeT3000FC_EU,
				MeterModel.SecutestPSI, MeterModel.SecutestS2, MeterModel.SecutestS3, MeterModel.SeculifeST, MeterModel.SecutestS4, MeterModel.ProfitestPrime,
				MeterModel.Profitest, MeterModel.Profitest204, MeterModel.ProfitestPV, MeterModel.GMSTsmart, MeterModel.Metriso, MeterModel.MRU200, MeterModel.MIC10k1};

			_metersWithoutMemory = new List<MeterModel> { MeterModel.MC , MeterModel.ISM, MeterModel.FlukeT3000FC_SAT, MeterModel.EtcV2,
				MeterModel.SeculifeESxtra, MeterModel.SeculifeDF, MeterModel.SeculifeNIBP, MeterModel.SeculifeIFPRO};
		}

		#region Methods
		#region Saving to file

		/// <summary>
		/// Delegates to the save dialog caller, passing outputPath before silentMode and a fixed
		/// false as the last argument; the result is whatever that caller returns, and
		/// CurrentResultsViewModel shows a file-exists notice when it is false.
		/// </summary>
		protected bool SaveResultToFile(XDocument doc, string fileName, bool silentMode = false, String outputPath = "")
		{
			return _saveDialogCaller.CallSaveDialog(doc, fileName, outputPath, silentMode, false);
		}

		#endregion

		#region Data parsing based on signal

		/// <summary>
		/// ShowDialog blocks the caller until the window is closed; the owner handed to the view
		/// model is the single active window, or null if none is active.
		/// </summary>
		protected void CallParsingWaitForm()
		{
			_parsingWaitWindow = new WaitWindow();

			WaitWindowViewModel vm = new WaitWindowViewModel(Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive));
			vm.StatusText = "Parsing data...";
			vm.ButtonVisibility = false;

			_parsingWaitWindow.DataContext = vm;
			_parsingWaitWindow.WindowStyle = WindowStyle.None;
			_parsingWaitWindow.ShowDialog();
		}
		
		protected void CloseParsingWaitForm()
		{
			// Throws NullReferenceException if CallParsingWaitForm has not run on this instance,
			// since the field starts null.
			_parsingWaitWindow.Close();
		}

		#endregion


		#region View switch
		protected virtual void OnSwitchView(ViewId view)
		{
			// With no subscribers the null-conditional call does nothing.
			SwitchView?.Invoke(this, new ViewEventArgs { View = view });
		}
		protected virtual void OnRefreshRegistrationInfo()
		{
			RefreshRegistrationInfo?.Invoke(this, EventArgs.Empty);
		}
		#endregion

		#endregion
	}
}
