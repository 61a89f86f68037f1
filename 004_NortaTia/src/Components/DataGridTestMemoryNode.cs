/*
 * Row models for the test-result data grid: DataGridTestSequence pairs a sequence memory node with
 * its display rows and reads evaluation and time from the node's parameters, and
 * DataGridTestMemoryNode holds one numbered row of name, value and unit.
 * DataGridTestMemoryNodeParser fills rows through the parameterless constructor and the property
 * setters.
 */
using Helpers;
using BriviNia.Structures.Base;
using static BriviNia.Structures.Base.MemoryStructure;
using System.Collections.Generic;

namespace NortaTia.Components
{
    public class DataGridTestSequence
    {
        /// <summary>
        /// No is the sequence's display number; result is kept as the list of rows shown under this
        /// sequence.
        /// </summary>
        public DataGridTestSequence(int no, MemoryNode testSequenceNode, List<DataGridTestMemoryNode> result)
        {
            No = no;
            TestSequence = testSequenceNode;
            TestDataToDisplay = result;
        }

        public int No { get; }

        /// <summary>
        /// Translated evaluation of the sequence; empty when the node has no TestSequence_Evaluation parameter.
        /// </summary>
        public string Evaluate
        {
            get
            {
                if (!TestSequence.NodeParameters.ContainsKey(NodeParameter.TestSequence_Evaluation))
                {
                    return string.Empty;
                }

                // The stored evaluation is used as a language key, so the grid shows its
                // translation rather than the raw text.
                return LanguageManager.Lang.ReadString(TestSequence.NodeParameters[NodeParameter.TestSequence_Evaluation]);
            }
        }

        /// <summary>
        /// Raw time text of the sequence; empty when the node has no TestSequence_Time parameter.
        /// </summary>
        public string Time
        {
            get
            {
                if (!TestSequence.NodeParameters.ContainsKey(NodeParameter.TestSequence_Time))
                {
                    return string.Empty;
                }

                return TestSequence.NodeParameters[NodeParameter.TestSequence_Time];
            }
        }

        public MemoryNode TestSequence { get; }
        public List<DataGridTestMemoryNode> TestDataToDisplay { get; }
    }

    public class DataGridTestMemoryNode
    {
        public DataGridTestMemoryNode(int no, string measurementName, string value, string unit)
        {
            No = no;
            MeasurementName = measurementName;
            Value = value;
            Unit = unit;
        }

        /// <summary>
        /// Used by the parser, which sets No after the name, unit and value.
        /// </summary>
        public DataGridTestMemoryNode()
        {

        }

        public int No { get; set; }

        public string MeasurementName { get; set; }

        public string Value { get; set; }

        public string Unit { get; set; }
    }
}
