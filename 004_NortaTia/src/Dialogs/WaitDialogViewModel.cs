/*
 * Wait dialog with no buttons, showing a message that SetNewMessage can replace while the dialog
 * is shown.
 */
using NortaTia.Components;
using System.Collections.Generic;

namespace NortaTia.Dialogs
{
    public class WaitDialogViewModel : DialogWindowViewModel
    {
        public WaitDialogViewModel(string message, string title, VectorIcon icon) : base(new List<CommandButton>(), title, icon)
        {
            ContentViewModel = new WaitFormViewModel(message);
        }

        /// <summary>
        /// Only forwards to the content view model, which holds the text.
        /// </summary>
        public void SetNewMessage(string message)
        {
            ContentViewModel.SetNewMessage(message);
        }

        public WaitFormViewModel ContentViewModel { get; private set; }
    }
}
