using BriviNia.Structures.Base;
using Helpers;
using BelvoVan.XmlDataTypes;

namespace BelvoVan.MemoryConverter
{
    /// <summary>
    /// Places non-location nodes into the electrical tree under their customer.
    /// </summary>
    class ElectricalStructureAdder
    {
        internal void AddNodeToElectricalStructure(ref MemoryNode currentNode, ref MemoryNode parent, ref MemoryNode customerParent, LocationNodeParents locationParents, ref MemoryStructure electricalStructureAfterExtract)
        {
            if (currentNode.NodeType == MemoryStructure.NodeType.Customer)
            {
                // A customer becomes a new root and the current customer for nodes below it.
                AddCustomerNodeToElectricalStructure(ref currentNode, ref parent, ref customerParent, ref electricalStructureAfterExtract);
            }
            else
            {
                AddNonCustomerNodeToElectricalStructure(ref currentNode, ref parent, ref locationParents, ref customerParent);
            }

        }
        private void AddCustomerNodeToElectricalStructure(ref MemoryNode customerToAdd, ref MemoryNode parent, ref MemoryNode currentCustomerReference, ref MemoryStructure electricalStructureAfterExtract)
        {
            electricalStructureAfterExtract.MemoryNodes.Add(customerToAdd);
            currentCustomerReference = customerToAdd;
            parent = customerToAdd;
        }
        private void AddNonCustomerNodeToElectricalStructure(ref MemoryNode currentNode, ref MemoryNode  parent, ref LocationNodeParents locationParents, ref MemoryNode customerParent)
        {
            // Wiring systems and report files stay under their direct parent and are not moved up
            // to the customer.
            if (currentNode.NodeType == MemoryStructure.NodeType.TestSequence || currentNode.NodeType == MemoryStructure.NodeType.Test)
            {
                parent.ChildNodes.Add(currentNode);
                return;
            }
            AddDeviceToElectricalStructure(ref currentNode, locationParents, ref customerParent);
        }
        private void AddDeviceToElectricalStructure(ref MemoryNode currentNode, LocationNodeParents locationParents, ref MemoryNode customerParent)
        {
            // Devices found before any customer are logged and dropped.
            if (customerParent == null)
            {
                Logger.LogText("AddDeviceToElectricalStructure: customerParent null");
                return;
            }
            // Without a location above it, the device goes under the customer unchanged.
            if (locationParents.DirectLocationParent == null)
            {
                customerParent.ChildNodes.Add(currentNode);
                return;
            }
            // The wrapped node takes the Id of the nearest location parent, which is how a device
            // is linked to its location.
            var currentNodeWithLocation = new IdentifiableMemoryNode(currentNode);
            currentNodeWithLocation.Id = locationParents.DirectLocationParent.Id;
            customerParent.ChildNodes.Add((MemoryNode)currentNodeWithLocation);
        }

        private IdentifiableMemoryNode GetDefaultBuilding()
        {
            return new IdentifiableMemoryNode()
            {
                NodeType = MemoryStructure.NodeType.Building
            };
        }
    }
}
