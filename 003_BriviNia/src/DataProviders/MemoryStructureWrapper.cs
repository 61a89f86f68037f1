/*
 * Pairs a MemoryStructure with the IsDeviceNodeIdRepeatInETCFile string, both stored unchanged by
 * the constructor as public, reassignable fields.
 */
using BriviNia.Structures.Base;

namespace BriviNia.DataProviders
{
  public class MemoryStructureWrapper
  {
      public MemoryStructure MemoryStructure;
    public string IsDeviceNodeIdRepeatInETCFile;
    public MemoryStructureWrapper(MemoryStructure memoryStructure, string isDeviceNodeIdRepeatInETCFile)
    {
      MemoryStructure = memoryStructure;
      IsDeviceNodeIdRepeatInETCFile = isDeviceNodeIdRepeatInETCFile;
    }
  }
}
