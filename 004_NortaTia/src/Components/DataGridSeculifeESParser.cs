/*
 * Assigns a unit to each RMS, peak, timing and cycle result identifier for the data grid, while
 * GetResultValue passes the reading through unchanged.
 */
using static BriviNia.Structures.Base.MemoryStructure;

namespace NortaTia.Components
{
    internal class DataGridSeculifeESParser : DataGridTestMemoryNodeParser
    {
        /// <summary>
        /// The unit depends only on the identifier, never on the reading text: the mV results give
        /// mV, the mA results mA, the W results mW, the time results ms and Frequency Hz.
        /// </summary>
        public override string GetResultUnit(ResultIdentificator resultId, string value)
        {
            switch (resultId)
            {
                case ResultIdentificator.mV_RMS:
                    return "mV";
                case ResultIdentificator.mA_RMS:
                    return "mA";
                case ResultIdentificator.W_RMS:
                    return "mW";
                case ResultIdentificator.mV_Peak:
                    return "mV";
                case ResultIdentificator.mV_PeakToPeak:
                    return "mV";
                case ResultIdentificator.mV_PeakOverPeakToPeak:
                    return "mV";
                case ResultIdentificator.mV_PositivePeak:
                    return "mV";
                // CrestFactor and DutyCycle, like unknown identifiers, get an empty unit.
                case ResultIdentificator.CrestFactor:
                    return string.Empty;
                case ResultIdentificator.Frequency:
                    return "Hz";
                case ResultIdentificator.TimePulseOn:
                    return "ms";
                case ResultIdentificator.TimePulseOff:
                    return "ms";
                case ResultIdentificator.TimeTotalCycle:
                    return "ms";
                case ResultIdentificator.DutyCycle:
                    return string.Empty;
                case ResultIdentificator.mV_TotalCycle:
                    return "mV";
                case ResultIdentificator.mA_TotalCycle:
                    return "mA";
                case ResultIdentificator.W_TotalCycle:
                    return "mW";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The reading is returned as-is, so any unit text inside it is not removed.
        /// </summary>
        public override string GetResultValue(ResultIdentificator resultId, string value)
        {
            return value;
        }
    }
}
