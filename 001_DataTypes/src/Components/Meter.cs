using System;
using BriviNia.Meters;

namespace DataTypes.Components
{
    public static class Meter
    {
        public static BriviNia.Meters.Meter.MeterModel ConvertFromString(string meterName)
        {
            BriviNia.Meters.Meter.MeterModel meterModel = BriviNia.Meters.Meter.MeterModel.UNKNOWN;
            // Enum.TryParse is case-sensitive here and also accepts numeric strings, so "3" yields
            // whatever model has that value. Unknown names, null or empty input fall back to
            // UNKNOWN.
            if (!Enum.TryParse(meterName, out meterModel))
            {
                return BriviNia.Meters.Meter.MeterModel.UNKNOWN;
            }
            return meterModel;
        }

        public static string GetFullName(BriviNia.Meters.Meter.MeterModel meter)
        {
            // Only these three models get a custom display name; any other returns its enum
            // identifier unchanged.
            switch(meter)
            {
                case BriviNia.Meters.Meter.MeterModel.MRU200:
                    return "GEOHM PRO";
                case BriviNia.Meters.Meter.MeterModel.MIC10k1:
                    return "MP 10";
                case BriviNia.Meters.Meter.MeterModel.SecutestPSI:
                    return "Secutest (P)SI";
                default:
                    return meter.ToString();
            }
        }
    }
}
