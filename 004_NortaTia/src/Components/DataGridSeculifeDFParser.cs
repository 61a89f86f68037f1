using BriviNia.Structures.Base.MemoryStructure;

namespace NortaTia.Components
{
   /// <summary>
   /// Parser for Seculife DF results, which carry their unit inside the value text.
   /// </summary>
   internal class DataGridSeculifeDFParser : DataGridTestMemoryNodeParser
    {
        public override string GetResultUnit(ResultIdentificator resultId, string valued)
        {
            switch (resultId)
            {
                case ResultIdentificator.FirstPeakEnergy:
                    return "J";
                case ResultIdentificator.MaximuPeakVoltage:
                    return "V";
                case ResultIdentificator.MaximumPeakCurrent:
                    return "A";
                case ResultIdentificator.HalfWaveWidth:
                    return "ms";
                case ResultIdentificator.DelsysBaselineQuality:
                    return "s";
                case ResultIdentificator.SecondPeakEnergy:
                // These results have no unit, the same as any result not listed.
                case ResultIdentificator.SeculifeDFEvaluate:
                    return "";

                default:
                    return "";
            }
        }

        public override string GetResultValue(ResultIdentificator resultId, string value)
        {
            switch (resultId)
            {
                case ResultIdentificator.FirstPeakEnergy:
                     // Replace removes every occurrence, not only a trailing unit; for example
                     // "150J" becomes "150".
                     return value.Replace("J", "");
                case ResultIdentificator.MaximuPeakVoltage:
                    return value.Replace("V", "");
                case ResultIdentificator.MaximumPeakCurrent:
                    return value.Replace("A", "");
                case ResultIdentificator.HalfWaveWidth:
                    return value.Replace("ms", "");
                case ResultIdentificator.DelsysBaselineQuality:
                     // Every "s" in the text is removed, so "1.5s" becomes "1.5".
                     return value.Replace("s", "");
                default:
                   return value;
            }
        }
    }
}
