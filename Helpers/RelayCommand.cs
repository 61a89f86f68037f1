using System;
using System.Windows.Input;

namespace Helpers
{
    /// <summary>
    /// A command that runs an action with the command parameter.
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public RelayCommand(Action<T> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute(parameter is T typed ? typed : default(T));
        }
    }
}
