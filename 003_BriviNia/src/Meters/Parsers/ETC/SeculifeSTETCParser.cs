/*
 * ParseDocument hands the whole XML document to a new SecutestS4ETCParser and returns its result;
 * the constructor builds a field linker for the SeculifeST model.
 */
using BriviNia.Structures.Base;
using System.Xml;

namespace BriviNia.Meters.Parsers.ETC
{
    class SeculifeSTETCParser : SecutestS2ETCParser
    {
        private ETCFieldIdLinker _linker;

        public SeculifeSTETCParser() : base() 
        {
            _linker = new ETCFieldIdLinker(Meter.MeterModel.SeculifeST);
        }


        public override MemoryStructure ParseDocument(XmlDocument document)
        {
            return new SecutestS4ETCParser().ParseDocument(document);
        }
    }
}
