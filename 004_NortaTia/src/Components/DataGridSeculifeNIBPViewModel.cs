/*
 * Splits ECG and IBP sensitivity readings into value and unit by looking for known unit text
 * inside the reading; other results get no unit and keep their reading.
 */
using static BriviNia.Structures.Base.MemoryStructure;

namespace NortaTia.Components
{
    internal class DataGridSeculifeNIBPViewModel: DataGridTestMemoryNodeParser
    {


        public override string GetResultUnit(ResultIdentificator resultId, string valued)
        {
            switch (resultId)
            {
                // bpm is checked before Hz, so a reading containing both reports bpm; a reading
                // with neither falls through to the empty unit.
                case ResultIdentificator.ECG:
                    if (valued.Contains("bpm"))
                    {
                        return "bpm";
                    }

                    if (valued.Contains("Hz"))
                    {
                        return "Hz";
                    }
                    break;
                case ResultIdentificator.IBP_SENSitivity:
                {
                    if (valued.Contains("uV/V/mmHg"))
                    {
                        return "uV/V/mmHg";
                    }
                }
                    break;
            }

            return "";
        }

        public override string GetResultValue(ResultIdentificator resultId, string value)
        {
            switch (resultId)
            {
                case ResultIdentificator.ECG:
                    // Both unit texts are stripped regardless of which one GetResultUnit found,
                    // e.g. "72bpm" becomes "72".
                    return value.Replace("bpm", "").Replace("Hz", "");
                case ResultIdentificator.IBP_SENSitivity:
                    return value.Replace("uV/V/mmHg", "");
                default:
                    return value;
            }

        }
    }
}
