/*
 * Supplies an information dialog with a localized title, the message as its body and two buttons:
 * a localized "more info" button that runs the help action, and an untranslated "OK" button that
 * runs the close action.
 */
using NortaTia.Components;
using System;
using System.Collections.Generic;
using Helpers;

namespace NortaTia.Dialogs
{
    public class DialogWithHelpViewModel : DialogWindowViewModel
    {
        public DialogMessageViewModel ContentViewModel { get; private set; }

        public DialogWithHelpViewModel(Action<object> closeDialogAction, Action<object> helpDialogAction, string message, VectorIcon icon) :
            base(new List<CommandButton>(){
                                               new CommandButton(LanguageManager.Lang.ReadString("MORE_INFO"), "dialogHelp", helpDialogAction),
                                               new CommandButton("OK", "dialogOk", closeDialogAction) },
                                               LanguageManager.Lang.ReadString("INFORMATIONS"), icon)
        {
            ContentViewModel = new DialogMessageViewModel(message);
        }
    }
}
