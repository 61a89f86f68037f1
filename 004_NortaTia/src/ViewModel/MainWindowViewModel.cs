/*
 * Main-window view model that the window binds to. It builds the data-source and settings child
 * view models, listens to their view-switch and registration-refresh events, and routes every view
 * change through one shared ViewsVisibilityManager. When a meter without memory connects, it
 * builds a results view model through a factory, wires that model to the same handlers, and shows
 * it. Window commands for exit, drag, minimize and help act directly on
 * Application.Current.MainWindow or start a process.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using System.Windows.Media;
using System.Diagnostics;
using Helpers;
using NortaTia.Components;
using static NortaTia.Registry.Registration;
using NortaTia.ViewModel.CurrentResults;
using System.Windows.Controls;
using NortaTia.ViewModel.CurrentResults.DataTypes.EventArguments;


namespace NortaTia.ViewModel
{
    public class MainWindowViewModel : ObservableObject
    {

        /// <summary>
        /// Built once, when the instance is created, by appending a fixed relative part to the
        /// application base directory.
        /// </summary>
        public string BackgroundPath { get; private set; } = AppDomain.CurrentDomain.BaseDirectory +
            @"//Images//MyScreenBackground.png";


        private ICommand _exitCommand;
        private ICommand _mouseEnterCommand;
        private ICommand _minimizeWindowCommand;
        private ICommand _switchToSettingsViewCommand;
        private ICommand _goToHelpCommand;
        private ICommand _switchToDataSourcesViewCommand;

        private String _isRegisteredText;
        private String _isRegisteredColor;

        private ViewsVisibilityManager _viewsVisibilityManager;

        private CurrentResultsViewModelFactory _currentResultsViewModelFactory;

        /// <summary>
        /// Each command getter builds a new RelayCommand on every read and overwrites its backing
        /// field, so the field only holds the most recently returned instance.
        /// </summary>
        public ICommand ExitCommand
        {
            get
            {
                _exitCommand = new RelayCommand<Object>(x => { ExitMethod(); });
                return _exitCommand;
            }
        }
        /// <summary>
        /// The command name says mouse enter, but it runs MoveWindow, which calls DragMove on the
        /// main window.
        /// </summary>
        public ICommand MouseEnterCommand
        {
            get
            {
                _mouseEnterCommand = new RelayCommand<Object>(x => { MoveWindow(); });
                return _mouseEnterCommand;
            }
        }
        public ICommand MinimizeWindowCommand
        {
            get
            {
                _minimizeWindowCommand = new RelayCommand<Object>(x => { MinimizeWindow(); });
                return _minimizeWindowCommand;
            }
        }

        public ICommand SwitchToSettingsViewCommand
        {
            get
            {
                _switchToSettingsViewCommand = new RelayCommand<Object>(x => { SwitchToSettingsView(); });
                return _switchToSettingsViewCommand;
            }
        }

        public ICommand GoToHelpCommand
        {
            get
            {
                _goToHelpCommand = new RelayCommand<Object>(x => { OpenBrowserWithHelp(); });
                return _goToHelpCommand;
            }
        }

        public ICommand SwitchToDataSourcesViewCommand
        {
            get
            {
                _switchToDataSourcesViewCommand = new RelayCommand<Object>(x => { SwitchToDataSourcesView(); });
                return _switchToDataSourcesViewCommand;
            }
        }

        /// <summary>
        /// Shared with the results factory and used by every view switch, so replacing it after
        /// construction would leave the factory holding the old instance.
        /// </summary>
        public ViewsVisibilityManager ViewsVisibilityManager
        {
            get
            {
                return _viewsVisibilityManager;
            }
            set
            {
                // The string passed to SetProperty matches the property name; the two must stay
                // equal for bindings to pick up the change.
                SetProperty(ref _viewsVisibilityManager, value, "ViewsVisibilityManager");
            }
        }

        public string IsRegisteredText
        {
            get
            {
                return _isRegisteredText;
            }
            set
            {
                SetProperty(ref _isRegisteredText, value, "IsRegisteredText");
            }
        }

        public string IsRegisteredColor
        {
            get
            {
                return _isRegisteredColor;
            }
            set
            {
                SetProperty(ref _isRegisteredColor, value, "IsRegisteredColor");
            }
        }

        /// <summary>
        /// Replaced each time a memoryless meter connects; its setter raises change notification so
        /// the view can rebind.
        /// </summary>
        public CurrentResultsViewModel CurrentResultsVM
        {
            get
            {
                return _currentResultsVM;
            }
            set
            {
                SetProperty(ref _currentResultsVM, value, "CurrentResultsVM");
            }
        }

        public DataFromFileViewModel DataFromFileVM { get; private set; }
        public DataFromMeterViewModel DataFromMeterVM { get; private set; }
        public SettingsViewModel SettingsVM { get; private set; }
        public CurrentResultsViewModel _currentResultsVM;

        /// <summary>
        /// Order matters: the visibility manager must exist before the factory that receives it,
        /// and the event subscriptions are made before the first registration check and before the
        /// initial DataSources view is shown.
        /// </summary>
        public MainWindowViewModel()
        {
            ViewsVisibilityManager = new ViewsVisibilityManager();
            _currentResultsViewModelFactory = new CurrentResultsViewModelFactory(ViewsVisibilityManager);
            DataFromFileVM = new DataFromFileViewModel(LanguageManager.Lang.ReadString("DATA_FROM_FILE"), VectorIcon.File);
            DataFromMeterVM = new DataFromMeterViewModel(LanguageManager.Lang.ReadString("DATA_FROM_METER"), VectorIcon.Secu_Profi);
            SettingsVM = new SettingsViewModel(LanguageManager.Lang.ReadString("SETTINGS"), VectorIcon.Settings);

            DataFromFileVM.SwitchView += OnSwitchView;
            DataFromMeterVM.SwitchView += OnSwitchView;
            SettingsVM.SwitchView += OnSwitchView;

            DataFromFileVM.RefreshRegistrationInfo += OnRefreshRegistrationInfo;
            DataFromMeterVM.RefreshRegistrationInfo += OnRefreshRegistrationInfo;
            SettingsVM.RefreshRegistrationInfo += OnRefreshRegistrationInfo;

            // Only the meter view model raises this event, so the file and settings models get no
            // subscription here.
            DataFromMeterVM.MeterWithoutMemoryConnected += OnMeterWithoutMemoryConnected;

            CheckForRegistration();

            ViewsVisibilityManager.ShowView(ViewId.DataSources);
        }
        /// <summary>
        /// If the factory throws, the error is logged and the method returns before any
        /// subscription or view switch, so CurrentResultsVM keeps its previous value and the
        /// current view stays.
        /// </summary>
        private void OnMeterWithoutMemoryConnected(object source, MeterEventArgs e)
        {
            Logger.LogText("Results from Meter without memory - loading screen for " + e.Meter);
            try
            {
                CurrentResultsVM = _currentResultsViewModelFactory.CreateCurrentResultsViewModel(e.Meter);
                Logger.LogText("created screen " + CurrentResultsVM);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                return;
            }

            // Each newly created results model is subscribed here. Models that were replaced
            // earlier are not unsubscribed, so they keep their handlers.
            CurrentResultsVM.SwitchView += OnSwitchView;
            CurrentResultsVM.RefreshRegistrationInfo += OnRefreshRegistrationInfo;

            _viewsVisibilityManager.ShowView(ViewId.CurrentResults);
        }

        /// <summary>
        /// Single handler shared by every child view model; the target view comes from the event
        /// arguments.
        /// </summary>
        private void OnSwitchView(object source, ViewEventArgs e)
        {
            _viewsVisibilityManager.ShowView(e.View);
        }
        /// <summary>
        /// Protected and virtual, so a derived class can change what a registration-refresh event
        /// does.
        /// </summary>
        protected virtual void OnRefreshRegistrationInfo(object source, EventArgs e)
        {
            CheckForRegistration();
        }
        /// <summary>
        /// The registration check runs on the calling thread. Only the two bound property
        /// assignments are passed to DispatcherUtil.Invoke.
        /// </summary>
        private void CheckForRegistration()
        {
            Boolean isRegistered = Reg.isRegistered();
            DispatcherUtil.Invoke(() =>
            {
                if (isRegistered)
                {
                    // Colour is given as a string, either a hex colour value or a colour name, for
                    // the view to convert when it binds.
                    IsRegisteredColor = "#41a22a";
                    IsRegisteredText = LanguageManager.Lang.ReadString("REGISTERED");
                }
                else
                {
                    IsRegisteredColor = "red";
                    IsRegisteredText = LanguageManager.Lang.ReadString("DEMO");
                }
            });
        }
        /// <summary>
        /// Hides the window first, then ends the process at once with exit code 0. Environment.Exit
        /// skips WPF's normal shutdown sequence.
        /// </summary>
        private void ExitMethod()
        {
            Application.Current.MainWindow.Hide();
            Environment.Exit(0);
        }
        private void MoveWindow()
        {
            // DragMove only works while the left mouse button is held down; otherwise WPF throws
            // InvalidOperationException.
            Application.Current.MainWindow.DragMove();
        }

        private void MinimizeWindow()
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        private void SwitchToSettingsView()
        {
            ViewsVisibilityManager.ShowView(ViewId.Settings);
        }

        private void SwitchToDataSourcesView()
        {
            ViewsVisibilityManager.ShowView(ViewId.DataSources);
        }

        /// <summary>
        /// Loads Styles.xaml into a new ResourceDictionary on every call and returns the resource
        /// under the given key, cast to Geometry. The result is null if the resource is not a
        /// Geometry.
        /// </summary>
        private Geometry GetGeometryIconStyle(string geometryTag)
        {
            ResourceDictionary dict = new ResourceDictionary();
            dict.Source = new Uri("NortaTia;component/Styles/Styles.xaml", UriKind.RelativeOrAbsolute);
            return dict[geometryTag] as Geometry;
        }

        private void OpenBrowserWithHelp()
        {
            // The help target comes from the language resources, so each language can point to its
            // own page. Process.Start receives that string as the file name to open.
            Process.Start(LanguageManager.Lang.ReadString("HELP_ADDRESS"));
        }
    }
}
