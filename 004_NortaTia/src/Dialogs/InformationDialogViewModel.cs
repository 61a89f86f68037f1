/*
 * Information dialog with one OK button that runs the caller's close action, a translated
 * INFORMATIONS title and the message as content.
 */
using NortaTia.Components;
using System;
using System.Collections.Generic;

namespace NortaTia.Dialogs
{
    public class InformationDialogViewModel : DialogWindowViewModel
    {
        /// <summary>
        /// The OK label is passed as fixed text, not looked up for translation.
        /// </summary>
        public InformationDialogViewModel(Action<object> closeDialogAction, string message,VectorIcon icon) : base(new List<CommandButton> { new CommandButton("OK", "dialogOk", closeDialogAction) }, Helpers.LanguageManager.Lang.ReadString("INFORMATIONS"),icon)
        {
            ContentViewModel = new DialogMessageViewModel(message);
        }

        public DialogMessageViewModel ContentViewModel { get; private set; }
    }
}
