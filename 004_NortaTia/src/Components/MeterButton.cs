using DataTypes.Enums;
using BriviNia.Meters;
using DataTypes.Components;
using Helpers;
using System;
using Meter = BriviNia.Meters.Meter;

namespace NortaTia.Components
{
    /// <summary>
    /// Button for one meter model, labelled with the meter's full name.
    /// </summary>
    public class MeterButton : DataSourceButton<Meter.MeterModel>
    {
        public MeterButton(Meter.MeterModel meterSymbol, VectorIcon icon, Action<object> buttonCommand) : base(meterSymbol, icon, buttonCommand)
        {
       
        }

        /// <summary>
        /// The full name comes from the DataTypes Meter helper, not the BriviNia type.
        /// </summary>
        protected override string CompleteTextButton(Meter.MeterModel meter)
        {
            return DataTypes.Components.Meter.GetFullName(meter);
        }
    }
}
