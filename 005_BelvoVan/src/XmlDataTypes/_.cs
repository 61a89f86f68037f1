/*
 * Declares two small enums, the first public and the second internal. Both use the default int
 * backing rather than short.
 */
namespace BelvoVan.XmlDataTypes
{
    public enum XmlNodeContainingMethod
    {
        SimpleValue,
        SelectionString,
        RangedValue,
        Unknown
    }
}

namespace BelvoVan.XmlDataTypes
{
    internal enum MemoryStructureType
    {
        Installation = 0,
        Devices = 1,
        EmptyStructure = 2,
        NotDetected = 3
    }
}
