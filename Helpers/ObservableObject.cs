/*
 * Base class for change notification: derived property setters call SetProperty, which stores a
 * value and notifies only when it really changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Helpers
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged when SetProperty changes a value.
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Values that are equal by the type's default comparer return false and raise no
            // event.
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }
            // The value is stored before the event is raised, so handlers read the new value.
            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
