using BriviNia.Structures.Base.MemoryStructure;

namespace NortaTia.Components
{
    /// <summary>
    /// Parser for Seculife ES results. The unit is fixed per result, and the value is passed
    /// through unchanged.
    /// </summary>
    internal class DataGridSeculifeESParser : DataGridTestMemoryNodeParser
    {
        public override string GetResultUnit(ResultIdentificator resultId, string value)
        {
            switch (resultId)
            {
                case ResultIdentificator.SeculifeESPeakMaximalMMG:
                    return "mV";
                case ResultIdentificator.SeculifeESRMSMMG:
                    return "mA";
                case ResultIdentificator.SeculifeESEnergyMMG:
                    return "mW";
                case ResultIdentificator.SeculifeESPeakMaximalSDMD:
                    return "mV";
                case ResultIdentificator.SeculifeESRMSSDMD:
                    return "mV";
                case ResultIdentificator.SeculifeESPeakMaximalSDAD:
                    return "mV";
                case ResultIdentificator.SeculifeESRMSSDAD:
                    return "mV";
                // Evaluation results are text and have no unit.
                case ResultIdentificator.SeculifeESTestEvaluated:
                    return string.Empty;
                case ResultIdentificator.SeculifeESTitanisFrequency:
                    return "Hz";
                case ResultIdentificator.SeculifeESBefore_ES_Titanis:
                    return "ms";
                case ResultIdentificator.SeculifeESAfter_ES_Titanis:
                    return "ms";
                case ResultIdentificator.SeculifeESTEby23Tol:
                    return "ms";
                case ResultIdentificator.SeculifeESTEBy23TolEvaluated:
                    return string.Empty;
                case ResultIdentificator.SeculifeESPeakMaximalESAD:
                    return "mV";
                case ResultIdentificator.SeculifeESRMSESAD:
                    return "mA";
                case ResultIdentificator.SeculifeESEnergyESAD:
                    return "mW";
                default:
                    return string.Empty;
            }
        }

        public override string GetResultValue(ResultIdentificator resultId, string value)
        {
            return value;
        }
    }
}
