/*
 * Template for turning a test memory node's measurement results into numbered data-grid rows:
 * ParseTestNode walks the results, and each subclass decides how a raw reading is split into
 * displayed value and unit. NullDataGridTestMemoryNodeParser fills every row with fixed
 * placeholder text instead.
 */
using BriviNia.Structures.Base;
using System.Collections.Generic;
using System.Windows;

namespace NortaTia.Components
{
    public abstract class DataGridTestMemoryNodeParser
    {
        public List<DataGridTestMemoryNode> ParseTestNode(TestMemoryNode testNode)
        {
            var dataToDisplay = new List<DataGridTestMemoryNode>();
            // Rows are numbered from 1 in the enumeration order of MeasurementResults; an empty
            // collection yields an empty list.
            var cnt = 1;
            foreach (var nodeParameters in testNode.MeasurementResults)
            {
                var dataToDisplayWithotNo = ParseSingleResult(nodeParameters.Key, nodeParameters.Value);
                dataToDisplayWithotNo.No = cnt++;
                dataToDisplay.Add(dataToDisplayWithotNo);
            }
            return dataToDisplay;
        }

        private DataGridTestMemoryNode ParseSingleResult(BriviNia.Structures.Base.MemoryStructure.ResultIdentificator resultId, string value)
        {
            var result = new DataGridTestMemoryNode();
            result.MeasurementName = GetTranslatedResultName(resultId);
            // Both overrides receive the same raw reading, so the unit can be found in text that
            // the value step later strips.
            result.Unit = GetResultUnit(resultId, value);
            result.Value = GetResultValue(resultId, value);
            return result;
        }

        private string GetTranslatedResultName(BriviNia.Structures.Base.MemoryStructure.ResultIdentificator resultId)
        {
            // The result identifier's enum name is the key looked up for its display name.
            return Helpers.LanguageManager.Lang.ReadString(resultId.ToString());
        }

        public abstract string GetResultValue(BriviNia.Structures.Base.MemoryStructure.ResultIdentificator resultId, string value);
        public abstract string GetResultUnit(BriviNia.Structures.Base.MemoryStructure.ResultIdentificator resultId, string value);
    }

    internal class NullDataGridTestMemoryNodeParser : DataGridTestMemoryNodeParser
    {
        public override string GetResultUnit(BriviNia.Structures.Base.MemoryStructure.ResultIdentificator resultId, string value)
        {
            return "Unknown unit";
        }

        public override string GetResultValue(BriviNia.Structures.Base.MemoryStructure.ResultIdentificator resultId, string value)
        {
            return "Unknown value";
        }
    }
}
