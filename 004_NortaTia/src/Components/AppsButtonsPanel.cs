/*
 * Holds an observable list of app buttons that share the panel's click action, so a bound view
 * updates as buttons are added or cleared; the caller picks each icon.
 */
using Helpers;
using System;
using System.Collections.ObjectModel;
using DataTypes.Enums;

namespace NortaTia.Components
{
    public class AppsButtonsPanel : DataSourceButtonsPanel
    {
        public ObservableCollection<AppButton> Buttons { get; set; }

        public AppsButtonsPanel(string title,  VectorIcon icon, Action<object> buttonAction) : base(buttonAction)
        {
            Buttons = new ObservableCollection<AppButton>();
        }

        public void AddButton(DataSourceApps appId, VectorIcon vectorIcon)
        {
            Buttons.Add(new AppButton(appId, vectorIcon, _buttonsAction));
        }

        public override void ResetButtonList()
        {
            Buttons.Clear();
        }
    }
}
