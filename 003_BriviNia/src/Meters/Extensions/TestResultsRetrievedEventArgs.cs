/*
 * Event data that carries a single test record to handlers; the property can replace the record
 * given to the constructor.
 */
using BriviNia.CommunicationHandlers;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.Structures.Base;
using System;

namespace BriviNia.Meters.Extensions
{
    public class TestResultsRetrievedEventArgs : EventArgs
    {
        private TestMemoryNode _testMemoryNode;
        public TestMemoryNode TestMemoryNode
        {
            get { return _testMemoryNode; }
            set { _testMemoryNode = value; }
        }

        public TestResultsRetrievedEventArgs(TestMemoryNode memoryNode)
        {
            _testMemoryNode = memoryNode;
        }
    }
}
