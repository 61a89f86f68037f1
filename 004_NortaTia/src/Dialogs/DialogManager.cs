/*
 * Builds and shows the program's modal dialogs. Small view models supply the content of a
 * text-input dialog, a cancelable wait dialog and a plain message, and DialogCaller creates
 * DialogWindow instances around them. Each of the three wait dialogs has an Init method that
 * creates the window and its Cancel button, plus Show and Close methods that use that stored
 * window, so Init must run before Show or Close. Information dialogs are built, shown and
 * discarded in a single call. Most calls run on the application dispatcher, and because the
 * windows use ShowDialog, a Show call returns only after its window closes.
 */
using NortaTia.View;
using NortaTia.Dialogs;
using System.Windows;
using System;
using Helpers;
using NortaTia.Components;

namespace NortaTia.Dialogs
{
    /// <summary>
    /// Dialog whose body is an input view model; the buttons, title and icon pass unchanged to the
    /// base window model.
    /// </summary>
    public class InputDataDialogViewModel : DialogWindowViewModel
    {
        public InputDataViewModel ContentViewModel { get; private set; }

        public InputDataDialogViewModel(System.Collections.Generic.List<CommandButton> buttons, string title, VectorIcon icon) : base(buttons, title, icon)
        {
            ContentViewModel = new InputDataViewModel();
        }
    }

    public class InputDataViewModel : ObservableObject
    {
        private string _text;

        public InputDataViewModel()
        {
            // The localized label gets a trailing colon, e.g. a translation "New name" becomes
            // "New name:".
            EnterNewNameLabelText = LanguageManager.Lang.ReadString("ENTER_NEW_NAME_LABEL_TEXT") + ":";
            // Starts true. Unlike Text, this property and the label are plain properties that
            // raise no change notification, so bindings don't see later changes to them.
            IsTextBoxFocused = true;
        }

        public string Text
        {
            get => _text;
            // SetProperty stores the value and raises change notification, so bound text stays in
            // sync with the view model.
            set => SetProperty(ref _text, value);
        }

        public string EnterNewNameLabelText { get; set; }
        public bool IsTextBoxFocused { get; set; }
    }

    public class CancelableWaitDialogViewModel : DialogWindowViewModel
    {
        public WaitFormViewModel ContentViewModel { get; private set; }

        /// <summary>
        /// The only button is a localized Cancel tagged "dialogCancel" that runs the given action;
        /// the body is a wait form showing the message.
        /// </summary>
        public CancelableWaitDialogViewModel(Action<object> onCancelClickAction, string message, string title, VectorIcon icon) : base(new System.Collections.Generic.List<CommandButton>() { new CommandButton(LanguageManager.Lang.ReadString("CANCEL"), "dialogCancel", onCancelClickAction) }, title, icon)
        {
            ContentViewModel = new WaitFormViewModel(message);
        }
    }

    public class DialogMessageViewModel : ObservableObject
    {
        private string _message;

        public DialogMessageViewModel(string message)
        {
            Message = message;
        }

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }
    }
}

namespace NortaTia.Dialogs
{
    public class DialogCaller
    {
        /// <summary>
        /// Each wait window is created by its Init method and reused by the matching Show and Close
        /// methods; these fields stay null until then.
        /// </summary>
        private DialogWindow _searchingMeterWaitDialog;
        private DialogWindow _parsingDataWaitDialog;
        private DialogWindow _loadingDataFromMeterWaitDialog;

        public void ShowSearchingMeterWaitDialog()
        {
            // Invoke is synchronous and ShowDialog is modal, so the caller is blocked until this
            // window closes. InitNewSearchingMeterDialog must have run first, because the field is
            // not null-checked here.
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                _searchingMeterWaitDialog.ShowDialog();
            }));
        }

        public void CloseSearchingMeterWaitDialog()
        {
            // Close is called directly rather than through the dispatcher, so this must run on the
            // thread that owns the window.
            _searchingMeterWaitDialog.Close();
        }

        public void ShowParsingDataWaitDialog()
        {
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                // The null-conditional makes this a no-op before InitNewParsingDataWaitDialog has
                // run.
                _parsingDataWaitDialog?.ShowDialog();
            }));
        }

        public bool IsParsingDataDialogNull()
        {
            return _parsingDataWaitDialog == null;
        }

        public void CloseParsingDataWaitDialog()
        {
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                _parsingDataWaitDialog.Close();
            }));
        }

        public void ShowLoadingDataFromMeterWaitDialog()
        {
            // Runs on the calling thread without the dispatcher and does nothing before
            // InitNewLoadingDataFromMeterWaitDialog has run.
            _loadingDataFromMeterWaitDialog?.ShowDialog();
        }

        public void CloseLoadingDataFromMeterWaitDialog()
        {
            
            // Unlike the matching Show method, closing is sent to the dispatcher, so it can be
            // called from a worker thread.
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                _loadingDataFromMeterWaitDialog.Close();
            }));
        }

        private void CallInformationDialog(string message)
        {
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                // The window variable is assigned before the view model is built, so the OK action
                // captured below closes this very window.
                DialogWindow dialog = new DialogWindow();

                DialogWindowViewModel windowModel = new InformationDialogViewModel(x =>
                {
                    dialog?.Close();
                }, message, VectorIcon.Info);

                dialog.DataContext = windowModel;
                // Blocks inside Invoke until the user closes the dialog.
                dialog?.ShowDialog();
            }));
        }

        public void CallDialogWithHelp(string tag)
        {
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                DialogWindow dialog = new DialogWindow();

                DialogWindowViewModel windowModel = new DialogWithHelpViewModel(x =>
                {
                    dialog?.Close();
                }, x =>
                {
                    // The help button opens the localized help address through the shell; the
                    // message shown is the translation of the given tag.
                    System.Diagnostics.Process.Start(LanguageManager.Lang.ReadString("HELP_ADDRESS"));
                }, LanguageManager.Lang.ReadString(tag), VectorIcon.Info);
                dialog.DataContext = windowModel;
                dialog?.ShowDialog();
            }));
        }

        public void CallInformationFromLang(string tag)
        {
            CallInformationDialog(LanguageManager.Lang.ReadString(tag));
        }

        public void CallInformationFromString(string text)
        {
            CallInformationDialog(text);
        }

        public void CallProgramInfoDialog()
        {
            CallInformationDialog(LanguageManager.Lang.ReadString("PROGRAM_INFO"));
        }

        public void CallInvalidStructureDueIDConflicts(string id)
        {
            // Each "%1%" in the localized text is replaced with the id, e.g. id "A7" turns
            // "Duplicate %1%" into "Duplicate A7".
            CallInformationDialog(LanguageManager.Lang.ReadString("INVALID_STRUCTURE_DUE_ID_CONFLICTS").Replace("%1%", id));
        }

        public void CallStructureEmptyDialog()
        {
            CallInformationDialog(LanguageManager.Lang.ReadString("EMPTY_STRUCTURE"));
        }

        public void CallDataParsedCorretlyDialog()
        {
            CallInformationDialog(LanguageManager.Lang.ReadString("DATA_FROM_METER_PARSED_CORRECTLY"));
        }

        public void CallEmptyMeasurementDialog()
        {
            CallInformationDialog(LanguageManager.Lang.ReadString("EMPTY_MEASUREMENT"));
        }

        public void CallUnavalibleFirmwareDialog()
        {
            // Two localized lines joined by a newline.
            string text = LanguageManager.Lang.ReadString("UNAVALIBLE_METER_FIRMWARE1") + "\n" + LanguageManager.Lang.ReadString("UNAVALIBLE_METER_FIRMWARE2");
            CallInformationDialog(text);
        }

        public void InitNewSearchingMeterDialog(Action onCancelClickAction)
        {
            _searchingMeterWaitDialog = new DialogWindow();
            // The cancel action first runs the caller's callback, then closes whichever window the
            // field holds at click time.
            DialogWindowViewModel windowModel = new CancelableWaitDialogViewModel(x =>
            {
                onCancelClickAction.Invoke();
                _searchingMeterWaitDialog.Close();
            }, LanguageManager.Lang.ReadString("SEARCHING_CONNECTED_METER"), LanguageManager.Lang.ReadString("SEARCHING"), VectorIcon.Searching);
            _searchingMeterWaitDialog.DataContext = windowModel;
        }

        public void InitNewParsingDataWaitDialog(Action onCancelClickAction)
        {
            _parsingDataWaitDialog = new DialogWindow();
            DialogWindowViewModel windowModel = new CancelableWaitDialogViewModel(x =>
            {
                onCancelClickAction.Invoke();
                _parsingDataWaitDialog.Close();
            }, LanguageManager.Lang.ReadString("PARSING_DATA_FROM_METER_TO_XML_FORMAT"), LanguageManager.Lang.ReadString("PARSING"), VectorIcon.Import);
            _parsingDataWaitDialog.DataContext = windowModel;
        }

        public void InitNewLoadingDataFromMeterWaitDialog(Action onCancelClickAction)
        {
            // Calling an Init method again replaces the stored window; the older window is not
            // closed here.
            _loadingDataFromMeterWaitDialog = new DialogWindow();
            DialogWindowViewModel windowModel = new CancelableWaitDialogViewModel(x =>
            {
                onCancelClickAction.Invoke();
                _loadingDataFromMeterWaitDialog.Close();
            }, LanguageManager.Lang.ReadString("LOADING_DATA_FROM_METER"), LanguageManager.Lang.ReadString("LOADING"), VectorIcon.Import);
            _loadingDataFromMeterWaitDialog.DataContext = windowModel;
        }
    }
}
