/*
 * Memory node for a single test. It adds a test type, a description, result values keyed by
 * identificator, and an evaluation. GMSTsmartParser fills the type, the evaluation and the results
 * for each measurement element.
 */
using System.Collections.Generic;

namespace BriviNia.Structures.Base
{
    public class TestMemoryNode : MemoryNode
    {
        /// <summary>
        /// Holds 0, which is IDN_UIDN and not Unknown, until assigned.
        /// </summary>
        private MemoryStructure.TestType _testType;
        private string _measurementDescription;
        private Dictionary<MemoryStructure.ResultIdentificator, string> _measurementResults;
        private Base.MemoryStructure.Evaluate _evaluation;

       public MemoryStructure.TestType TestType
        {
            get
            {
                return _testType;
            }

            set
            {
                _testType = value;
            }
        }

        public string MeasurementDescription
        {
            get
            {
                return _measurementDescription;
            }

            set
            {
                _measurementDescription = value;
            }
        }

        public Dictionary<MemoryStructure.ResultIdentificator, string> MeasurementResults
        {
            get
            {
                return _measurementResults;
            }

            set
            {
                _measurementResults = value;
            }
        }

        public MemoryStructure.Evaluate Evaluation
        {
            get
            {
                return _evaluation;
            }

            set
            {
                _evaluation = value;
            }
        }

        /// <summary>
        /// The results map starts empty and the description as an empty string, so neither is null
        /// unless a setter assigns null. Evaluation starts at its enum's zero value.
        /// </summary>
        public TestMemoryNode()
        {
            _measurementResults = new Dictionary<MemoryStructure.ResultIdentificator, string>();
            _measurementDescription = "";
        }
    }
}
