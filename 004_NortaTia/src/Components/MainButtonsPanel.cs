/*
 * Holds the main panel's buttons in an observable collection, so bound views update as AddButtons
 * appends each button.
 */
using Helpers;
using System;
using System.Collections.ObjectModel;

namespace NortaTia.Components
{
    public class MainButtonsPanel
    {
        public MainButtonsPanel()
        {
            Buttons = new ObservableCollection<CommandButton>();
        }

        public void AddButtons(string buttonText, string automationId, VectorIcon icon, Action<object> buttonComman)
        {
            Buttons.Add(new CommandButtonWithVectorImage(buttonText, automationId, icon, buttonComman));
        }

        /// <summary>
        /// Typed as the base CommandButton, though AddButtons only adds the vector-image subclass.
        /// </summary>
        public ObservableCollection<CommandButton> Buttons { get; private set; } 
    }
}
