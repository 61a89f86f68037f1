/*
 * Provides shared clean-up and copy helpers for converters that regroup nodes under customers.
 * After a structure is built, CheckAndDeleteEmptyNodeFromStrcture visits each root customer. It
 * first removes a default facility or machine child that holds nothing, then lifts the single
 * matching child of a remaining default up to the customer in place of that default.
 * ConvertToNodeType maps the facility and machine kinds to the node types these defaults are found
 * by.
 */
using BriviNia.Structures.Base;
using Helpers;
using BelvoVan.XmlDataTypes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelvoVan.MemoryConverter
{
    abstract class MemoryStructureConverter
    {
        private HashSet<MemoryStructure.NodeType> _locationElementsTypes;

        protected MemoryStructureConverter()
        {
            _locationElementsTypes = new HashSet<MemoryStructure.NodeType>()
            {
                MemoryStructure.NodeType.Property,
                MemoryStructure.NodeType.Building,
                MemoryStructure.NodeType.Installation,
                MemoryStructure.NodeType.Room,
                MemoryStructure.NodeType.Plane
            };
        }

        /// <summary>
        /// Each root node is treated as a customer. If an exception is logged, the customers after
        /// the failing one are left unprocessed.
        /// </summary>
        protected void CheckAndDeleteEmptyNodeFromStrcture(MemoryStructure structure)
        {
            try
            {
                for (var i = 0; i < structure.MemoryNodes.Count; i++)
                {
                    var customer = structure.MemoryNodes[i];

                    DeleteUnnecessaryDefaultNode(customer.ChildNodes, CustomerMainRootType.Facility);
                    DeleteUnnecessaryDefaultNode(customer.ChildNodes, CustomerMainRootType.Machine);

                    ReplaceRedundantNode(customer, CustomerMainRootType.Facility);
                    ReplaceRedundantNode(customer, CustomerMainRootType.Machine);
                }
            }
            catch (Exception x)
            {
                Logger.LogError(x);
            }
        }

        private void DeleteUnnecessaryDefaultNode(List<MemoryNode> nodes, CustomerMainRootType type)
        {
            if (type == CustomerMainRootType.Minor)
            {
                return;
            }

            // Only the first child of the mapped type is considered, and it is removed only when
            // it has no children.
            var defaultNode = nodes.Where(x => x.NodeType == ConvertToNodeType(type)).FirstOrDefault();

            if (defaultNode == null)
            {
                return;
            }
            else if (defaultNode.ChildNodes.Count != 0)
            {
                return;
            }
            else
            {
                nodes.Remove(defaultNode);
            }
        }

        private void ReplaceRedundantNode(MemoryNode customer, CustomerMainRootType type)
        {
            if (type == CustomerMainRootType.Minor || type == CustomerMainRootType.Device)
            {
                return;
            }

            // For Facility, the default facility's type (Installation) is looked for, as in
            // DeleteUnnecessaryDefaultNode, so a real location node is never taken for it.
            var defaultNode = type == CustomerMainRootType.Machine ?
                    customer.ChildNodes.Where(x => x.NodeType == MemoryStructure.NodeType.Machine).FirstOrDefault() :
                    customer.ChildNodes.Where(x => x.NodeType == ConvertToNodeType(type)).FirstOrDefault();

            if (defaultNode == null)
            {
                return;
            }

            // Only a default with exactly one child is collapsed. For example, a default machine
            // whose sole child is machine M is removed, and M is appended to the end of the
            // customer's children. A default with two children, or a single child of the other
            // kind, is left in place.
            if (defaultNode.ChildNodes.Count != 1)
            {
                return;
            }

            var child = defaultNode.ChildNodes.First();
            if (type == CustomerMainRootType.Machine && !CustomerMainRoot.IsMachineType(child.NodeType))
            {
                return;
            }
            else if (type == CustomerMainRootType.Facility && !CustomerMainRoot.IsLocationType(child.NodeType))
            {
                return;
            }

            customer.ChildNodes.Add(child);
            customer.ChildNodes.Remove(defaultNode);
        }

        /// <summary>
        /// Facility maps to Installation and Machine to Machine, the types of the default nodes
        /// DefaultMemoryNodeGenerator builds; anything else maps to MinorDefault.
        /// </summary>
        protected MemoryStructure.NodeType ConvertToNodeType(CustomerMainRootType type)
        {
            if (type == CustomerMainRootType.Facility)
            {
                return MemoryStructure.NodeType.Installation;
            }
            else if (type == CustomerMainRootType.Machine)
            {
                return MemoryStructure.NodeType.Machine;
            }

            return MemoryStructure.NodeType.MinorDefault;
        }

        /// <summary>
        /// Test nodes come back as the same object cast to TestMemoryNode, so they keep their
        /// children. Other nodes become a new MemoryNode with the same type and parameters and no
        /// children copied over.
        /// </summary>
        protected MemoryNode CopyMemoryNodeWithoutChildren(MemoryNode node)
        {
            if (node.NodeType == MemoryStructure.NodeType.Test)
            {
                return (TestMemoryNode)node;
            }

            return new MemoryNode()
            {
                NodeType = node.NodeType,
                NodeParameters = node.NodeParameters
            };
        }
    }
}
