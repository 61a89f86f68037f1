/*
 * Parser that gives every result an empty unit and shows the raw reading unchanged, so the data
 * grid displays values exactly as stored.
 */
using static BriviNia.Structures.Base.MemoryStructure;

namespace NortaTia.Components
{
    internal class DataGridSeculifeIFPROViewModel: DataGridTestMemoryNodeParser
    {
        public override string GetResultUnit(ResultIdentificator resultId, string valued)
        {
            return "";
        }

        public override string GetResultValue(ResultIdentificator resultId, string value)
        {
            return value;
        }
    }
}
