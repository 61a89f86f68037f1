/*
 * Carries a memory type that is fixed at construction, because the property has no setter.
 */
namespace BriviNia.Structures.Base
{
    public class StructureConfig
    {
        private MemoryStructure.MemoryType _memoryType;
        public MemoryStructure.MemoryType MemoryType { get { return _memoryType; }  }

        public StructureConfig(MemoryStructure.MemoryType memoryType)
        {
            _memoryType = memoryType;
        }
    }
}
