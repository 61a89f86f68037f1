/*
 * Base for button panels, keeping the one click action that subclasses hand to every button they
 * create.
 */
using Helpers;
using System;

namespace NortaTia.Components
{
    public abstract class DataSourceButtonsPanel : ObservableObject
    {
        protected Action<object> _buttonsAction;
        public DataSourceButtonsPanel(Action<object> buttonAction) => _buttonsAction = buttonAction;

        public abstract  void ResetButtonList();
    }
}
