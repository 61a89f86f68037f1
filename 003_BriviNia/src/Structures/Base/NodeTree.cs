/*
 * Holds a flat list of Node entries that starts empty; the setter may replace it, even with null.
 */
using System.Collections.Generic;

namespace BriviNia.Structures.Base
{
    public class NodeTree
    {
        private List<Node> _results;

        public List<Node> Results
        {
            get
            {
                return _results;
            }

            set
            {
                _results = value;
            }
        }

        public NodeTree()
        {
            _results = new List<Node>();
        }
    }
}
