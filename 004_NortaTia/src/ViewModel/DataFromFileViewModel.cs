/*
 * Tab view model that shows one button per supported data source and parses a file exported by the
 * chosen source. A button press runs OpenDataFromFile, which raises the registration refresh,
 * stops if the product is not registered, and otherwise calls RunParseFile. That method can also
 * be called directly, for example with silentMode and explicit file paths.
 */
using System;
using Helpers;
using DataTypes.Enums;
using NortaTia.Factories.OpenDataFromFileFactory;
using NortaTia.Components;

namespace NortaTia.ViewModel
{
	public class DataFromFileViewModel : CategoryTabItemViewModel
	{
		// Properties
		#region Properties
		public DataFromFileViewModel(string title, VectorIcon icon):base (title, icon)
		{
			InitAppButtonsPanel();
		}

		private AppsButtonsPanel _appsButtonsPanel;
		
		public AppsButtonsPanel AppsButtonsPanel
		{
			get
			{
				return _appsButtonsPanel;
			}
			set
			{
				SetProperty(ref _appsButtonsPanel, value);
			}
		}
		#endregion

		/// <summary>
		/// Returns 100 with a message on standard error when the factory knows no source for the
		/// value; otherwise it returns the data source's own result.
		/// </summary>
		public int RunParseFile(DataSourceApps source, string inputFile = null, bool silentMode = false, String outputFile = null)
		{
			IDataSourceFactory dataSourceFactory = new IDataSourceFactory();
			IDataSource dataSource = dataSourceFactory.CreateDataSource(source);

			if (dataSource == null)
			{
				Console.Error.WriteLine("Unknown source: " + source.ToString());
				return 100;
			}

			return dataSource.OpenDataFromFile(inputFile, silentMode, outputFile);
		}
		
        private void OpenDataFromFile(object source)
 		{
			try
			{
				// Raised before the registration check, so listeners run before it.
				OnRefreshRegistrationInfo();
				if (!Registry.Registration.Reg.isRegistered())
				{
					Logger.LogText("DataFromFileViewModel.NOT_REGISTERED");
					return;
				}

                // An argument that is not a DataSourceApps parses nothing but still reaches the
                // log line below.
                if (source is DataSourceApps)
                {            
					RunParseFile((DataSourceApps)source, null, false);
				}
				Logger.LogText("DATA Parsed");
			}
			catch (Exception ex)
			{
				// Only the message is logged, and the exception is not rethrown.
				Logger.LogText("DataFromFileViewModel.OpenDataFromFile: " + ex.Message);
			}
		}
		private void InitAppButtonsPanel()
		{
			AppsButtonsPanel = new AppsButtonsPanel("Data source", VectorIcon.Magnifier, OpenDataFromFile);
			AppsButtonsPanel.AddButton(DataSourceApps.ETC, VectorIcon.ETC);
			AppsButtonsPanel.AddButton(DataSourceApps.BRITELIN, VectorIcon.BRITELIN);
			AppsButtonsPanel.AddButton(DataSourceApps.XLS, VectorIcon.XLS);
			AppsButtonsPanel.AddButton(DataSourceApps.FLK, VectorIcon.FLUKE);
			AppsButtonsPanel.AddButton(DataSourceApps.EP_OBSALIX, VectorIcon.EP_OBSALIX_Logo);
		}
	}
}
