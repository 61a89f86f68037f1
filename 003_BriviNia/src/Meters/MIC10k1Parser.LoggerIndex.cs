/*
 * Finds the position of the first logger structure entry that contains a given page number.
 */
using System;
using System.Linq;


using Helpers;
using BriviNia.Meters.Parsers;

namespace BriviNia.Meters
{
    partial class MIC10k1Parser : ParserBase
    {
        private int SearchIndex(uint page)
        {
            for (int i = 0; i < LoggerStruct.Count; i++)
            {
                if (LoggerStruct[i].Contains(page)) return i;
            }
            // Returns -1 when no entry contains the page, including when the list is empty.
            return -1;
        }

    }
}
