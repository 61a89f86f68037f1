/*
 * Rebuilds a tree of memory nodes so that each root customer gets a default facility and a default
 * machine, and every other node is attached under the customer, a matching facility or machine
 * ancestor, or one of those defaults. The type that ConvertToMeterMeasurementType gives a node
 * decides where it goes. ConvertStructureFromFeatcherToIzytron walks each root through
 * ConvertMemoryNode, which copies a node without its children and hands the copy to the customer
 * or non-customer add method. Those methods update the current facility, machine and customer
 * parents by ref, and the values they leave are passed down to the node's children. Once all roots
 * are placed, the base class prunes or collapses the default nodes.
 */
using BriviNia;
using BriviNia.Structures.Base;
using Helpers;
using BelvoVan.Components;
using BelvoVan.XmlDataTypes;
using System;
using System.Linq;

namespace BelvoVan.MemoryConverter
{
    class InstallationMemoryStructureConverter : MemoryStructureConverter
    {
        private DefaultMemoryNodeGenerator _defaultMemoryNodeGenerator;

        public InstallationMemoryStructureConverter() : base()
        {
            _defaultMemoryNodeGenerator = new DefaultMemoryNodeGenerator(9999);
        }

        /// <summary>
        /// Input roots are expected to be customers, because they are converted with null parents
        /// and only the customer path can place them. Any exception is logged, and the structure
        /// built up to that point is returned.
        /// </summary>
        internal MemoryStructure ConvertStructureFromFeatcherToIzytron(MemoryStructure structureToExtract, CustomerMainRootType defaultParentRootType)
        {
            var structureAfterExtract = new MemoryStructure();

            try
            {
                for (int i = 0; i < structureToExtract.MemoryNodes.Count; i++)
                {
                    ConvertMemoryNode(
                        structureToExtract.MemoryNodes[i],
                        null,
                        null,
                        null,
                        null,
                        defaultParentRootType,
                        structureAfterExtract,
                        defaultParentRootType);
                }

                // This runs after all customers exist. Defaults that received no nodes can then be
                // removed, and defaults holding a single matching node can be replaced by that
                // node.
                CheckAndDeleteEmptyNodeFromStrcture(structureAfterExtract);
            }
            catch (Exception x)
            {
                Logger.LogError(x);
            }

            return structureAfterExtract;
        }

        /// <summary>
        /// The facility, machine and customer parents arrive here by value but go into the add
        /// methods by ref. Changes made while placing this node reach its children, but changes
        /// made inside a child's call do not flow back to that child's siblings.
        /// </summary>
        private void ConvertMemoryNode(
            MemoryNode nodeToExtract,
            MemoryNode parent,
            MemoryNode facilityParent,
            MemoryNode machineParent,
            MemoryNode customerParent,
            CustomerMainRootType lastParentNodeType,
            MemoryStructure structureAfterExtract,
            CustomerMainRootType defaultCustomerChildType)
        {
            var newNode = CopyMemoryNodeWithoutChildren(nodeToExtract);

            if(nodeToExtract.NodeType == MemoryStructure.NodeType.Customer)
            {
                AddCustomerToExtractedStructure(ref newNode, ref parent, ref facilityParent, ref machineParent, defaultCustomerChildType, ref customerParent, ref structureAfterExtract);
            }
            else
            {
                AddNonCustomerNodeToExtractedStructure(ref newNode, ref parent, ref facilityParent, ref machineParent, ref customerParent, defaultCustomerChildType);
            }

            // Children are read from the original node but are given the copy as their parent, so
            // a customer's direct children take the AddNodeToCustomer path.
            for(var i = 0; i < nodeToExtract.ChildNodes.Count; i++)
            {
                ConvertMemoryNode(
                    nodeToExtract.ChildNodes[i],
                    newNode,
                    facilityParent,
                    machineParent,
                    customerParent,
                    lastParentNodeType,
                    structureAfterExtract, 
                    defaultCustomerChildType);
            }
        }

        private void AddNonCustomerNodeToExtractedStructure(ref MemoryNode currentNode, ref MemoryNode parent, ref MemoryNode facilityParent, ref MemoryNode machineParent, ref MemoryNode customerParent, CustomerMainRootType defaultCustomerChildType)
        {
            if(parent.NodeType == MemoryStructure.NodeType.Customer)
            {
                AddNodeToCustomer(ref currentNode, ref parent, ref facilityParent, ref machineParent, defaultCustomerChildType);
            }
            else
            {
                AddNodeToNonCustomerParent(ref currentNode, ref parent, ref facilityParent, ref machineParent, ref customerParent);
            }

            // The node is recorded only after it is attached. It then becomes the target for
            // Facility or Machine descendants whose direct parent maps to a different type.
            if(CustomerMainRoot.IsMachineType(currentNode.NodeType))
            {
                machineParent = currentNode;
            }

            if(CustomerMainRoot.IsLocationType(currentNode.NodeType))
            {
                facilityParent = currentNode;
            }
        }

        /// <summary>
        /// Device nodes go straight under the current customer, and Minor nodes stay under their
        /// input parent. A Facility node whose parent maps to another type moves under the recorded
        /// facility parent, and any other non-Minor node moves under the recorded machine parent.
        /// For example, a machine below a facility-type node lands under the last machine seen, or
        /// under the customer's default machine.
        /// </summary>
        private void AddNodeToNonCustomerParent(ref MemoryNode currentNode, ref MemoryNode parent, ref MemoryNode facilityParent, ref MemoryNode machineParent, ref MemoryNode customerParent)
        {
            var currentNodeType = CustomerMainRoot.ConvertToMeterMeasurementType(currentNode.NodeType);

            if (currentNodeType == CustomerMainRootType.Device)
            {
                customerParent.ChildNodes.Add(currentNode);
                return;
            }
            else if (currentNodeType != CustomerMainRootType.Minor)
            {
                var parentType = CustomerMainRoot.ConvertToMeterMeasurementType(parent.NodeType);
                if(parentType != currentNodeType)
                {
                    if (currentNodeType == CustomerMainRootType.Facility)
                    {
                        if(facilityParent != null)
                        {
                            parent = facilityParent;
                        }
                    }
                    else
                    {
                        if (machineParent != null)
                        {
                            parent = machineParent;
                        }
                    }
                }
            }

            parent.ChildNodes.Add(currentNode);
            parent = currentNode;
        }

        /// <summary>
        /// Handles nodes whose input parent is the customer. Minor nodes go under the default child
        /// picked by defaultCustomerChildType, found by its node type (Installation for Facility,
        /// Machine for Machine). Facility nodes go under the facility parent and all others under
        /// the machine parent, which at this level are still the customer's defaults.
        /// </summary>
        private void AddNodeToCustomer(ref MemoryNode currentNode, ref MemoryNode parent, ref MemoryNode facilityParent, ref MemoryNode machineParent, CustomerMainRootType defaultCustomerChildType)
        {
            var currentNodeType = CustomerMainRoot.ConvertToMeterMeasurementType(currentNode.NodeType);

            if (currentNodeType == CustomerMainRootType.Device)
            {
                parent.ChildNodes.Add(currentNode);
                return;
            }

            MemoryNode newParent;

            if (currentNodeType == CustomerMainRootType.Minor)
            {
                newParent = parent.ChildNodes
                    .Where(x => x.NodeType == ConvertToNodeType(defaultCustomerChildType))
                    .FirstOrDefault();
            }
            else
            {
                newParent = currentNodeType == CustomerMainRootType.Facility ? facilityParent : machineParent;
            }

            newParent.ChildNodes.Add(currentNode);
            parent = newParent;

            // The chosen container becomes the recorded parent of its kind, and any container that
            // is not machine-typed is recorded as the facility parent.
            if (CustomerMainRoot.IsMachineType(newParent.NodeType))
            {
                machineParent = newParent;
            }
            else
            {
                facilityParent = newParent;
            }
        }

        /// <summary>
        /// The default facility and machine created here become the initial facility and machine
        /// parents for everything under this customer. The customer becomes the target for Device
        /// nodes anywhere below it.
        /// </summary>
        private void AddCustomerToExtractedStructure(ref MemoryNode customerToAdd, ref MemoryNode parent, ref MemoryNode facilityParent, ref MemoryNode machineParent, CustomerMainRootType defaultCustomerChildType, ref MemoryNode currentCustomerReference, ref MemoryStructure structureAfterExtract)
        {
            structureAfterExtract.MemoryNodes.Add(customerToAdd);

            currentCustomerReference = customerToAdd;
            var defaultFacility = _defaultMemoryNodeGenerator.GetDefaultFacility();

            customerToAdd.ChildNodes.Add(defaultFacility);

            facilityParent = defaultFacility;
            var defaultMachine = _defaultMemoryNodeGenerator.GetDefaultMachine();

            customerToAdd.ChildNodes.Add(defaultMachine);

            machineParent = defaultMachine;

            parent = defaultCustomerChildType == CustomerMainRootType.Facility ? facilityParent : machineParent;
        }

    }
}
