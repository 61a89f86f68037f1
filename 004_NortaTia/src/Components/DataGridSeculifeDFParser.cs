/*
 * Splits defibrillator test readings into a number and a unit for the data grid: GetResultUnit
 * names the unit for each known result identifier, and GetResultValue strips that same unit text
 * from the raw reading. Identifiers outside these five get an empty unit and keep the reading
 * unchanged.
 */
using static BriviNia.Structures.Base.MemoryStructure;

namespace NortaTia.Components
{
   internal class DataGridSeculifeDFParser : DataGridTestMemoryNodeParser
    {
        public override string GetResultUnit(ResultIdentificator resultId, string valued)
        {
            switch (resultId)
            {
                case ResultIdentificator.DefibrillatorTest_Energy:
                    return "J";
                case ResultIdentificator.DefibrillatorTest_PeakVoltage:
                    return "V";
                case ResultIdentificator.DefibrillatorTest_PeakCurrent:
                    return "A";
                case ResultIdentificator.DefibrillatorTest_CardioversionDelay:
                    return "ms";
                case ResultIdentificator.DefibrillatorTest_ChargeTime:
                    return "s";

                default:
                    return "";
            }
        }

        /// <summary>
        /// Each case removes every occurrence of its unit text, so a raw "200J" becomes "200"; any
        /// other letters in the reading are kept.
        /// </summary>
        public override string GetResultValue(ResultIdentificator resultId, string value)
        {
            switch (resultId)
            {
                case ResultIdentificator.DefibrillatorTest_Energy:
                     return value.Replace("J", "");
                case ResultIdentificator.DefibrillatorTest_PeakVoltage:
                    return value.Replace("V", "");
                case ResultIdentificator.DefibrillatorTest_PeakCurrent:
                    return value.Replace("A", "");
                case ResultIdentificator.DefibrillatorTest_CardioversionDelay:
                    return value.Replace("ms", "");
                case ResultIdentificator.DefibrillatorTest_ChargeTime:
                     // Removes every lowercase s, for example "3.5s" becomes "3.5".
                     return value.Replace("s", "");
                default:
                   return value;
            }
        }
    }
}
