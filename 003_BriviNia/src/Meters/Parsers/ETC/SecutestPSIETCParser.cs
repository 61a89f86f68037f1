/*
 * Parses documents with the inherited parser unchanged; the constructor only runs the base
 * constructor.
 */
using BriviNia.Structures.Base;
using System.Data.SqlClient;

namespace BriviNia.Meters.Parsers.ETC
{
    class SecutestPSIETCParser : SecutestS2ETCParser
    {
        public SecutestPSIETCParser()
            : base()
        { 
        
        }
    }
}
