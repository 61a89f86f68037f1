using System;
using System.Windows;

namespace Helpers
{
    public static class DispatcherUtil
    {
        /// <summary>
        /// Runs the action on the WPF dispatcher when there is an application, else directly.
        /// </summary>
        public static void Invoke(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }
    }
}
