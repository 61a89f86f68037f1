/*
 * Abstract IMeterParser base that only adds the duty to supply a MemoryStructureConverter.
 */
using BelvoVan.Interfaces;
using BelvoVan.MemoryConverter;

namespace BelvoVan.MeterParsers
{
    abstract class MeterParserWithStructureConverter : IMeterParser
    {
        protected MeterParserWithStructureConverter()
        {
        }
        protected abstract MemoryStructureConverter GetMemoryStructureConverter();
    }
}
