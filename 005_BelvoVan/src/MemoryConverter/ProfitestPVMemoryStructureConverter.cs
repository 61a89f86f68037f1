/*
 * Rebuilds each root node's subtree in three levels: the root is copied into a new node sharing
 * its parameters and type, each of its children becomes a default facility named from that child's
 * Building_Name, and each ElectricalEquipment grandchild with a child list becomes a default
 * circuit under that facility. Other grandchildren are dropped. On an exception it is logged and
 * structure.MemoryNodes keeps its old list, since the new list is only assigned at the end.
 */
using BriviNia.Structures.Base;
using Helpers;
using BelvoVan.Components;
using System;
using System.Collections.Generic;

using static BriviNia.Structures.Base.MemoryStructure;

namespace BelvoVan.MemoryConverter
{
    class ProfitestPVMemoryStructureConverter
    {
        private DefaultMemoryNodeGenerator _propertyNodeGen;
        private DefaultMemoryNodeGenerator _circuitNodeGen;
        public ProfitestPVMemoryStructureConverter()
        {
            _propertyNodeGen = new DefaultMemoryNodeGenerator(99999);
            _circuitNodeGen = new DefaultMemoryNodeGenerator(99999);
        }


        public void ConvertProfitestPVStructure(ref MemoryStructure structure)
        {
            try
            {
                ConvertBuildingsIntoProperties(ref structure);
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }
        }

        private void ConvertBuildingsIntoProperties(ref MemoryStructure structure)
        {
            List<MemoryNode> newCustomerList = new List<MemoryNode>();
            for (int i = 0; i < structure.MemoryNodes.Count; i++)
            {
                MemoryNode newCustomer = new MemoryNode();
                newCustomer.ChildNodes = new List<MemoryNode>();
                // Parameters are shared by reference with the old root, not copied.
                newCustomer.NodeParameters = structure.MemoryNodes[i].NodeParameters;
                newCustomer.NodeType = structure.MemoryNodes[i].NodeType;
                ConvertBuildingIntoProperty(structure.MemoryNodes[i], ref newCustomer);
                newCustomerList.Add(newCustomer);
            }
            structure.MemoryNodes = newCustomerList;
        }
        private void ConvertBuildingIntoProperty(MemoryNode customer, ref MemoryNode newCustomer)
        {
            for (int i = 0; i < customer.ChildNodes.Count; i++)
            {
                MemoryNode building = customer.ChildNodes[i];
                MemoryNode property = _propertyNodeGen.GetDefaultFacility();
                property.ChildNodes = new List<MemoryNode>();
                // A child without Building_Name throws KeyNotFoundException, which abandons the
                // whole conversion.
                property.NodeParameters[NodeParameter.Installation_Name] = building.NodeParameters[NodeParameter.Building_Name];
                for (int j = 0; j < building.ChildNodes.Count; j++)
                {
                    MemoryNode eq = building.ChildNodes[j];
                    if (DoesEqContainsMeasurement(eq))
                    {
                        MemoryNode circuit = _circuitNodeGen.GetDefaultCircuit();
                        circuit.NodeParameters[NodeParameter.CircuitBlock] = eq.NodeParameters[NodeParameter.ElectricalEquipment_Name];
                        // The circuit takes the equipment's own child list object, so the children
                        // move over unchanged and stay shared with the old node.
                        circuit.ChildNodes = eq.ChildNodes;
                        property.ChildNodes.Add(circuit);
                    }
                }
                newCustomer.ChildNodes.Add(property);
            }
        }



        /// <summary>
        /// True for any ElectricalEquipment node whose ChildNodes is not null, even an empty list,
        /// so such equipment still yields a circuit with no children.
        /// </summary>
        private bool DoesEqContainsMeasurement(MemoryNode eq)
        {
            if (NodeType.ElectricalEquipment != eq.NodeType)
            { return false; }
            if (eq.ChildNodes != null)
            {
                return true;
            }
            return false;
        }
    }
}
