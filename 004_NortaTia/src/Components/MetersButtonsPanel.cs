/*
 * Keeps an observable list of meter buttons for binding, all sharing the panel's click action;
 * buttons are added one model at a time and cleared together on reset.
 */
using Helpers;
using BriviNia.Meters;
using System;
using System.Collections.ObjectModel;
using DataTypes.Components;
using Meter = BriviNia.Meters.Meter;

namespace NortaTia.Components
{
    public class MetersButtonsPanel : DataSourceButtonsPanel
    {
        public ObservableCollection<MeterButton> Buttons { get; private set; }

        public MetersButtonsPanel(string title,  VectorIcon icon, Action<object> buttonAction) : base(buttonAction)
        {
            Buttons = new ObservableCollection<MeterButton>();
        }

        public void AddButton(Meter.MeterModel meter)
        {
            // Unlike the apps panel, the icon is looked up from the meter model in
            // VectorIcons.IconMap.
            Buttons.Add(new MeterButton(meter, VectorIcons.IconMap[meter], _buttonsAction));
        }

        public override void ResetButtonList()
        {
            Buttons.Clear();
        }
    }
}
