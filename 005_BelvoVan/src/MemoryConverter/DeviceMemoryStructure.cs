/*
 * Pairs the electrical tree and the location tree that one memory conversion produces; both are
 * set at construction and are read-only from outside afterwards.
 */
using BriviNia.Structures.Base;
using BelvoVan.XmlDataTypes;

namespace BelvoVan.MemoryConverter
{
    public class DeviceMemoryStructure
    {
        public DeviceMemoryStructure(MemoryStructure electeicalStructure, MemoryStructure locationStructure)
        {
            ElecteicalStructure = electeicalStructure;
            LocationStructure = locationStructure;
        }
        public MemoryStructure ElecteicalStructure { get; private set; }
        public MemoryStructure LocationStructure { get; private set; }
    }
}
