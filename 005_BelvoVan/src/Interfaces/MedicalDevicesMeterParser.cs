using BriviNia.Structures.Base;
using BelvoVan.MemoryConverter;
using BelvoVan.Components;
using BelvoVan.TreeNodeManagers;
using System.Collections.Generic;
using System.Xml.Linq;
using BelvoVan;
using BelvoVan.MeterParsers;

namespace BelvoVan.Interfaces
{
    /// <summary>
    /// Device parser variant that completes test sequences through the measurement manager in its
    /// own tree walk.
    /// </summary>
    class MedicalDevicesMeterParser : DevicesMeterParser
    {


        public MedicalDevicesMeterParser() : base()
        {
        }

        protected override XElement ParseElectricalNode(MemoryNode node, DataTypes.Components.TestingDeviceInfo deviceInfo)
        {
            // Test sequences are completed by the measurement manager, and all other types by
            // the electrical manager.
            var treeNodeCompleter = node.NodeType == MemoryStructure.NodeType.TestSequence ? _measurementNodeManager.CompleteTreeNode(_easyTransferModels[node.NodeType], node, deviceInfo) : _electricalTreeNodeManager.CompleteTreeNode(_easyTransferModels[node.NodeType], node, deviceInfo);

            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                // A child type with no container under its parent is skipped together with its
                // subtree.
                XElement childNodeContainer = GetContainingTagToAddChildNode(node.ChildNodes[i].NodeType, treeNodeCompleter, _electricalTreeContainingNodeNames);

                // Test sequences keep no children in the output.
                if (childNodeContainer != null && MemoryStructure.NodeType.TestSequence != node.NodeType)
                {
                    XmlElementsControler.RemoveNullAtribute(childNodeContainer);
                    // The recursion passes deviceInfo down so that every level is completed with
                    // the same tester information.
                    childNodeContainer.AddFirst(ParseElectricalNode(node.ChildNodes[i], deviceInfo));
                }
            }

            return treeNodeCompleter;
        }
    }

}
