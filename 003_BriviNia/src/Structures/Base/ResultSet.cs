/*
 * Groups Result objects into one set, with the list created empty so results can be added at once;
 * Node.Value holds several such sets.
 */
using System.Collections.Generic;

namespace BriviNia.Structures.Base
{
    public class ResultSet
    {
        private List<Result> _results;

        public List<Result> Results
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

        public ResultSet()
        {
            _results = new List<Result>();
        }
    }
}
