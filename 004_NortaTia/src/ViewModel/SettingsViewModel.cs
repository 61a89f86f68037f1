/*
 * Backs the settings tab: the constructor loads localized captions, the language list and the
 * edit-of-data options, and exposes them as bindable properties that raise change notifications
 * through SetProperty. Selections flow back out through setters: the chosen language goes to
 * LanguageManager via OnLanguageChanged, and the edit-of-data choice goes to
 * IsEditOfDataEnabledSettingManager. Commands route button presses to private handlers that write
 * Settings.Default, open a folder browser or Explorer, delete log files, or show an information
 * dialog. The _wasFirstRun flag is state shared by the ChoosenLanguage getter and
 * OnLanguageChanged, so the first language application is silent and later ones prompt for a
 * restart.
 */
using Helpers;
using NortaTia.Components;
using NortaTia.Dialogs;
using NortaTia.Properties;
using static NortaTia.Registry.Registration;
using NortaTia.View;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using MessageBox = System.Windows.MessageBox;

namespace NortaTia.ViewModel
{
    /// <summary>
    /// view model for settings page
    /// </summary>
    public class SettingsViewModel : CategoryTabItemViewModel
    {
        /// <summary>
        /// Filled once in the constructor with the values of LanguageManager.Lang.LangFullNames, in
        /// that collection's enumeration order.
        /// </summary>
        private ObservableCollection<string> _languages;
        private ObservableCollection<string> _isEditOfDataItemsSource;
        /// <summary>
        /// Backing fields for the commands; each command getter assigns a fresh RelayCommand here
        /// on every read before returning it.
        /// </summary>
        private ICommand _fileSavePathButtonPressed;
        private ICommand _openLogDirPressed;
        private ICommand _restoreSettings;
        private ICommand _openProgramInfoDialog;

        private string _languageText1;
        private string _languageText2;
        private string _saveFilePath1;
        private string _saveFilePath2;
        /// <summary>
        /// Holds a full language name, not a key; OnLanguageChanged maps it back to a key by
        /// comparing it with the values of LangFullNames.
        /// </summary>
        private string _choosenLanguage;
        private string _fileSavePathButtonText;
        private string _settingsRestoreText;
        private string _settingsText;
        private string _logFilesHeaderText;
        private string _logsText;
        private string _openLogDirButtonText;
        private string _aboutText;
        private string _infoText;
        private string _aboutCyletixButtonText;
        private string _downloadingDataText;
        private string _editionText;
        /// <summary>
        /// Starts as IsEditOfDataEnabledSettingManager.GetSettingValue() and is written back to
        /// that manager on every set of the property.
        /// </summary>
        private string _choosenIsEditOfDataSettings;
        //first start application up
        private bool _wasFirstRun = true;

        /// <summary>
        /// constructor of class
        /// </summary>
        /// <param name="title"></param>
        /// <param name="icon"></param>
        public SettingsViewModel(string title, VectorIcon icon) : base(title, icon)
        {
            // Assigned to the field rather than the property, so no language switch or restart
            // prompt runs during construction; the full name is looked up by the current language
            // key.
            _choosenLanguage = LanguageManager.Lang.LangFullNames[Helpers.LanguageManager.Lang.CurrentLanguage()];
            // The button caption starts as the currently stored save path.
            _fileSavePathButtonText = XmlDocSaveDialogCaller.GetFileSavePath();

            _settingsRestoreText = LanguageManager.Lang.ReadString("SETTINGS_RESTORE");
            _settingsText = LanguageManager.Lang.ReadString("SETTINGS");
            _logFilesHeaderText = LanguageManager.Lang.ReadString("LOG_FILES");
            _logsText = LanguageManager.Lang.ReadString("LOGS");
            _openLogDirButtonText = LanguageManager.Lang.ReadString("OPEN_LOGS_DIRECTORY");
            _languageText1 = LanguageManager.Lang.ReadString("LANGUAGE1");
            _languageText2 = LanguageManager.Lang.ReadString("LANGUAGE2");
            _saveFilePath1 = LanguageManager.Lang.ReadString("SAVE_FILE_PATH1");
            _saveFilePath2 = LanguageManager.Lang.ReadString("SAVE_FILE_PATH2");
            _aboutText = LanguageManager.Lang.ReadString("ABOUT"); ;
            _infoText = LanguageManager.Lang.ReadString("INFORMATIONS");
            _aboutCyletixButtonText = LanguageManager.Lang.ReadString("ABOUT_CYLETIX_BUTTON");
            DownloadingDataText = LanguageManager.Lang.ReadString("DOWNLOADING_DATA_TEXT");
            EditionText = LanguageManager.Lang.ReadString("EDITION");

            _isEditOfDataItemsSource = new ObservableCollection<String>();
            // The option names are copied into the ObservableCollection that the selector binds
            // to.
            foreach (var name in IsEditOfDataEnabledSettingManager.GetCollectionOfNames())
            {
                IsEditOfDataItemsSource.Add(name);
            }
            _choosenIsEditOfDataSettings = IsEditOfDataEnabledSettingManager.GetSettingValue();

            _languages = new ObservableCollection<string>();
   
            foreach (var lang in LanguageManager.Lang.LangFullNames)
            {
                Languages.Add(lang.Value);
            }
        }

        #region Properties

        /// <summary>
        /// LanguageText1 get/set
        /// </summary>
        public string LanguageText1
        {
            get { return _languageText1; }
            set { SetProperty(ref _languageText1, value); }
        }

        /// <summary>
        /// LanguageText2 get/set
        /// </summary>
        public string LanguageText2
        {
            get { return _languageText2; }
            set { SetProperty(ref _languageText2, value); }
        }

        /// <summary>
        /// SaveFilePath1 get/set
        /// </summary>
        public string SaveFilePath1
        {
            get { return _saveFilePath1; }
            set { SetProperty(ref _saveFilePath1, value); }
        }

        /// <summary>
        /// SaveFIlePath2 get/set
        /// </summary>
        public string SaveFilePath2
        {
            get { return _saveFilePath2; }
            set { SetProperty(ref _saveFilePath2, value); }
        }

        /// <summary>
        /// list of options for the edit of data setting
        /// </summary>
        public ObservableCollection<string> IsEditOfDataItemsSource
        {
            get { return _isEditOfDataItemsSource; }
            set { SetProperty(ref _isEditOfDataItemsSource, value); }
        }

        /// <summary>
        /// list of full language names
        /// </summary>
        public ObservableCollection<string> Languages
        {
            get { return _languages; }
            set { SetProperty(ref _languages, value); }
        }

        /// <summary>
        /// Every set, even with an unchanged value, persists the choice; OnEditOfDataChanged runs
        /// after SetProperty so it reads the new value.
        /// </summary>
        public string ChoosenIsEditOfDataSettings
        {
            get
            {
                return _choosenIsEditOfDataSettings;
            }
            set
            {
                SetProperty(ref _choosenIsEditOfDataSettings, value);
                OnEditOfDataChanged();
            }
        }
        /// <summary>
        /// get/set of ChoosenLanguage
        /// </summary>
        public string ChoosenLanguage
        {
            // The first read of the getter only sets the language; a later change of the value
            // asks for a restart. If the user dismisses the dialog with a false result, the
            // application restarts.
            get
            {
                // On the first read this runs before the value is returned, because it switches
                // the current language to whichever entry matches _choosenLanguage.
                if (_wasFirstRun)
                {
                    OnLanguageChanged();
                }
                return _choosenLanguage;
            }

            set
            {
                // The setter stores the value and applies the language only when it changes.
                bool changed = value != _choosenLanguage;
                // changed is computed before SetProperty because afterwards the field already
                // equals value; setting the same name again therefore neither switches language
                // nor prompts.
                SetProperty(ref _choosenLanguage, value);
                if (changed)
                {
                    OnLanguageChanged();
                }
            }
        }

        /// <summary>
        /// get/set of FileSavePathButtonText
        /// </summary>
        public string FileSavePathButtonText
        {
            get
            {
                return _fileSavePathButtonText;
            }

            set
            {
                SetProperty(ref _fileSavePathButtonText, value);
            }
        }

        public string SettingsRestoreText
        {
            get { return _settingsRestoreText; }
            set { SetProperty(ref _settingsRestoreText, value); }
        }
        public string SettingsText
        {
            get { return _settingsText; }
            set { SetProperty(ref _settingsText, value); }
        }
        public string LogFilesHeaderText
        {
            get { return _logFilesHeaderText; }
            set { SetProperty(ref _logFilesHeaderText, value); }
        }
        public string LogsText
        {
            get { return _logsText; }
            set { SetProperty(ref _logsText, value); }
        }
        public string OpenLogDirButtonText
        {
            get { return _openLogDirButtonText; }
            set { SetProperty(ref _openLogDirButtonText, value); }
        }

        /// <summary>
        /// get/set of FileSavePathButton
        /// </summary>
        public ICommand FileSavePathButtonPressed
        {
            get
            {
                _fileSavePathButtonPressed = new RelayCommand<object>((x) => OnFileSavePathButtonPressed());
                return _fileSavePathButtonPressed;
            }
        }

        /// <summary>
        /// get/set of RestoreSettings
        /// </summary>
        public ICommand RestoreSettings
        {
            get
            {
                _restoreSettings = new RelayCommand<object>((x) => AskForSettingsRestore());
                return _restoreSettings;
            }
        }

        /// <summary>
        /// get/set of OpenLogDirButton
        /// </summary>
        public ICommand OpenLogDirPressed
        {
            get
            {
                _openLogDirPressed = new RelayCommand<object>((x) => OpenLogDirDialog());
                return _openLogDirPressed;
            }
        }

        /// <summary>
        /// get/set of OpenProgramInfo
        /// </summary>
        public ICommand OpenProgramInfoDialog
        {
            get
            {
                _openProgramInfoDialog = new RelayCommand<object>((x) => OnProgramInfoButtonPressed());
                return _openProgramInfoDialog;
            }
        }

        public string AboutText
        {
            get { return _aboutText; }
            set { SetProperty(ref _aboutText, value); }
        }
        public string InfoText
        {
            get { return _infoText; }
            set { SetProperty(ref _infoText, value); }
        }
        public string AboutCyletixButtonText
        {
            get { return _aboutCyletixButtonText; }
            set { SetProperty(ref _aboutCyletixButtonText, value); }
        }
        public string DownloadingDataText
        {
            get { return _downloadingDataText; }
            set { SetProperty(ref _downloadingDataText, value); }
        }
        public string EditionText
        {
            get { return _editionText; }
            set { SetProperty(ref _editionText, value); }
        }
        #endregion

        #region Private methods

        private void OnEditOfDataChanged()
        {
            IsEditOfDataEnabledSettingManager.SetSettingValue(ChoosenIsEditOfDataSettings);
        }

        /// <summary>
        /// shows program version and license info if OpenProgramInfo button is pressed
        /// </summary>
        void OnProgramInfoButtonPressed()
        {
            // The version comes from the file version of the running assembly's file on disk.
            var programVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;

            // content is built as lines of the form label, colon, tab, value: first the VERSION
            // line, then a LICENSE line whose value spans two lines.
            var content = LanguageManager.Lang.ReadString("VERSION") + ":\t" + programVersion + "\n";
            // The license text defaults to the unregistered pair and is replaced only when
            // Reg.isRegistered() returns true.
            var license = LanguageManager.Lang.ReadString("NOT_REGISTERED") + "\n" + LanguageManager.Lang.ReadString("USB_KEY_NOT_DETECTED");
            if (Reg.isRegistered())
            {
                license = LanguageManager.Lang.ReadString("REGISTERED") + "\n" + LanguageManager.Lang.ReadString("USB_KEY_DETECTED");
            }
            content += LanguageManager.Lang.ReadString("LICENSE") + ":\t" + license + "\n";

            DialogWindow dialog = new DialogWindow();
            // The close callback captures dialog, so the dialog's action closes this same window.
            DialogWindowViewModel viewModel = new InformationDialogViewModel((x) => dialog?.Close(), content, VectorIcon.Info);
            // Aligns the multi-line content to the top-left of the dialog.
            viewModel.ContentHAlignment = "Left";
            viewModel.ContentVAlignment = "Top";
            dialog.DataContext = viewModel;
            // Modal: the command does not return until the dialog is closed.
            dialog.ShowDialog();
        }

        /// <summary>
        /// Restores the default save path and deletes the log files.
        /// </summary>
        void AskForSettingsRestore()
        {
            // The save path is reset and saved before the log folder is checked, so it is restored
            // even when the log folder path is invalid.
            Settings.Default.SaveFilePath = XmlDocSaveDialogCaller.GetDefaultFileSavePathDir();
            Settings.Default.Save();
            // Set through the property so the bound button caption refreshes.
            FileSavePathButtonText = Settings.Default.SaveFilePath;
            try
            {
                // Path.GetFullPath throws for an unusable path; any exception here ends the method
                // without touching the logs.
                Path.GetFullPath(Logger.GetLogPathFolder());
            } catch (Exception e)
            {
                return;
            }
            DirectoryInfo dir = new DirectoryInfo(Logger.GetLogPathFolder());
            // Only files directly inside the log folder are deleted. Subfolders are left in place.
            // A missing folder or a locked file is skipped.
            try
            {
                // GetFiles on a missing folder throws DirectoryNotFoundException, an IOException,
                // which the outer catch absorbs.
                foreach (FileInfo file in dir.GetFiles())
                {
                    try
                    {
                        file.Delete();
                    }
                    catch (IOException)
                    {
                    }
                }
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Opens the log folder in Explorer, or does nothing when the log path fails the same
        /// GetFullPath check used by AskForSettingsRestore.
        /// </summary>
        void OpenLogDirDialog()
        {
            try
            {
                Path.GetFullPath(Logger.GetLogPathFolder());
            }
            catch (Exception e)
            {
                return;
            }
            // Explorer is started with the folder path as its argument.
            Process.Start("explorer.exe", Logger.GetLogPathFolder());
        }

        /// <summary>
        /// Opens FolderBrowserDialog if FileSavePath button is pressed
        /// </summary>
        void OnFileSavePathButtonPressed()
        {
            using (FolderBrowserDialog browserDialog = new FolderBrowserDialog())
            {
                // A cancelled dialog or a blank selection leaves the stored path and the caption
                // unchanged.
                if (browserDialog.ShowDialog() == DialogResult.OK &&
                    !string.IsNullOrWhiteSpace(browserDialog.SelectedPath))
                {
                    Settings.Default.SaveFilePath = browserDialog.SelectedPath;
                    Settings.Default.Save();
                    // The caption is read back through XmlDocSaveDialogCaller.GetFileSavePath
                    // rather than taken straight from SelectedPath.
                    FileSavePathButtonText = XmlDocSaveDialogCaller.GetFileSavePath();
                }
            }
        }

        /// <summary>
        /// Sets selected language as current and shows restart window
        /// </summary>
        void OnLanguageChanged()
        {
            // Every entry whose full name equals _choosenLanguage is applied; if none matches, the
            // current language stays as it was.
            foreach (var lang in LanguageManager.Lang.LangFullNames)
            {
                if (lang.Value == _choosenLanguage)
                {
                    LanguageManager.Lang.SetCurrentLanguage(lang.Key);
                }
            }

            //plays it only after software was started not during first run
            if (_wasFirstRun == false)
            {
                string content = LanguageManager.Lang.ReadString("RESET_TO_APPLY_1") + "\n" + LanguageManager.Lang.ReadString("RESET_TO_APPLY_2");
                
                DialogWindow dialog = new DialogWindow();
                DialogWindowViewModel viewModel = new InformationDialogViewModel((x) => dialog?.Close(), content, VectorIcon.Info);
                dialog.DataContext = viewModel;
                dialog.ShowDialog();
                // Only a false result triggers the restart; any other result keeps this instance
                // running.
                if (dialog.DialogResult == false)
                {
                    // Restart launches a new instance; the WPF Application.Shutdown that follows
                    // ends the current one.
                    System.Windows.Forms.Application.Restart();
                    System.Windows.Application.Current.Shutdown();
                }
            }
            // Cleared on every call, so only the first OnLanguageChanged, whether reached from the
            // getter or the setter, skips the restart dialog.
            _wasFirstRun = false;
        }
        #endregion
    }
}
