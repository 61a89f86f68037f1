/*
 * Message view model whose text can be replaced after construction, used as a wait dialog's
 * content.
 */
namespace NortaTia.Dialogs
{
    public class WaitFormViewModel : DialogMessageViewModel
    {
        public WaitFormViewModel(string message) : base(message)
        {
        }

        public void SetNewMessage(string newMessage)
        {
            Message = newMessage;
        }
    }
}
