/*
 * Bindable description of a button: its label, automation id and a command that forwards execution
 * to a caller-supplied action.
 */
using Helpers;
using System;
using System.Windows.Input;

namespace NortaTia.Components
{
	public class CommandButton 
	{
	    private ICommand _buttonCommand;

	    public CommandButton(string text, string automationId, Action<object> buttonComman = null)
	    {
	        ButtonText = text;
	        AutomationId = automationId;
            // The null-conditional call lets a button built without an action still carry a
            // command; executing it then does nothing.
            ButtonCommand = new RelayCommand<object>(x => buttonComman?.Invoke(x));
	    }

        public string ButtonText { get; protected set; }
        public string AutomationId { get; protected set; }

        public ICommand ButtonCommand
        {
            get
            {
                return _buttonCommand;
            }
            set
            {
                _buttonCommand = value;
            }
        }
	}
}
