/*
 * Splits one memory tree into an electrical tree and a location tree.
 * ConvertStructureFromFeatcherToIzytron walks each root depth-first through ConvertMemoryNode.
 * That method copies every node with CopyMemoryNodeWithoutChildren and hands the copy to the
 * location adder when CustomerMainRoot.IsLocationType accepts its type, otherwise to the
 * electrical adder. Each child gets its own copy of the location context, so siblings never see
 * each other's location changes. The customer reference is passed by ref, so the electrical adder
 * can update it.
 */
using BriviNia.Structures.Base;
using Helpers;
using BelvoVan.XmlDataTypes;
using System;

namespace BelvoVan.MemoryConverter
{
    class DeviceMemoryStructureConverter : MemoryStructureConverter
    {
        internal DeviceMemoryStructureConverter()
        {
            ElectricalAdder = new ElectricalStructureAdder();
            LocationAdder = new LocationStructureAdder();
        }
        private ElectricalStructureAdder ElectricalAdder { get; set; }
        private LocationStructureAdder LocationAdder { get; set; }

        internal DeviceMemoryStructure ConvertStructureFromFeatcherToIzytron(MemoryStructure structureToExtract)
        {
            MemoryStructure structureAfterElecExtracts = new MemoryStructure();
            MemoryStructure structureAfterLocationExtracts = new MemoryStructure();
            // Any exception stops the whole walk, and the two structures are returned holding
            // whatever was added before it.
            try
            {
                for (int i = 0; i < structureToExtract.MemoryNodes.Count; i++)
                {
                    ConvertMemoryNode(structureToExtract.MemoryNodes[i], null, null, new LocationNodeParents(), structureAfterElecExtracts, structureAfterLocationExtracts);
                }
            }
            catch(Exception ex)
            {
                Logger.LogError(ex);
            }
            return new DeviceMemoryStructure(structureAfterElecExtracts, structureAfterLocationExtracts);
        }

        private void ConvertMemoryNode(MemoryNode nodeToExtract, MemoryNode parent,MemoryNode customerParent, LocationNodeParents locationParents, MemoryStructure electricalStructureAfterExtract, MemoryStructure locationStructureAfterExtract)
        {
            MemoryNode nodeToAdd = CopyMemoryNodeWithoutChildren(nodeToExtract);

            if (CustomerMainRoot.IsLocationType(nodeToAdd.NodeType)) LocationAdder.AddNodeToLocationStructure(ref nodeToAdd, locationParents, ref locationStructureAfterExtract);
            else ElectricalAdder.AddNodeToElectricalStructure(ref nodeToAdd,ref parent, ref customerParent, locationParents, ref electricalStructureAfterExtract);

            for (int i = 0; i < nodeToExtract.ChildNodes.Count; i++)
            {
                // Children get nodeToAdd as their parent and customerParent as possibly reassigned
                // by the adder above, so nodes below a customer attach to that customer.
                ConvertMemoryNode(nodeToExtract.ChildNodes[i], nodeToAdd, customerParent, new LocationNodeParents(locationParents), electricalStructureAfterExtract, locationStructureAfterExtract);
            }
        }

    }
}
