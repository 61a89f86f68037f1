/*
 * Decides whether a memory tree holds device records. The search starts at the children of each
 * root, since the roots themselves are never checked, and goes depth-first until it finds a Device
 * node. A branch ends early at any installation element type, so devices below one are never seen.
 * DetectStructureType therefore returns only Devices, EmptyStructure for a null structure, or
 * NotDetected; an Installation result never leaves the helpers.
 */
using BriviNia.Structures.Base;
using Helpers;
using BelvoVan.XmlDataTypes;
using System;
using System.Collections.Generic;

namespace BelvoVan.MeterParsers
{
    class MemoryStructureTypeDetector
    {
        internal MemoryStructureType DetectStructureType(MemoryStructure structure)
        {
            try
            {
                if (structure == null) return MemoryStructureType.EmptyStructure;

                for (int i = 0; i < structure.MemoryNodes.Count; i++)
                {
                    var check = IsAnyDeviceNodeInStructure(structure.MemoryNodes[i]);
                    // Example: Customer > Building > Device yields Devices, while Customer >
                    // Circuit > Device yields NotDetected because the Circuit ends that branch.
                    if (check == MemoryStructureType.Devices || check == MemoryStructureType.EmptyStructure) return check;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }

            return MemoryStructureType.NotDetected;
        }

        private MemoryStructureType IsAnyDeviceNodeInStructure(MemoryNode node)
        {
            try
            {
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    var check = IsNodeOrItsChildDevice(node.ChildNodes[i]);
                    if (check == MemoryStructureType.Devices || check == MemoryStructureType.EmptyStructure) return check;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged, the remaining siblings at this level are skipped, and
                // this part of the tree reports NotDetected.
                Logger.LogError(ex);
            }
            return MemoryStructureType.NotDetected;
        }

        private MemoryStructureType IsNodeOrItsChildDevice(MemoryNode node)
        {
            if (node.NodeType == MemoryStructure.NodeType.Device) return MemoryStructureType.Devices;
            if (IsInstallationElement(node.NodeType)) return MemoryStructureType.Installation;

            try
            {
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    var check = IsNodeOrItsChildDevice(node.ChildNodes[i]);
                    if (check == MemoryStructureType.Devices || check == MemoryStructureType.EmptyStructure) return check;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }

            return MemoryStructureType.NotDetected;
        }


        private bool IsInstallationElement(MemoryStructure.NodeType type)
        {
            return _InstallationElementTypes.Contains(type);
        }
        /// <summary>
        /// A node of any type in this set ends the device search in its branch.
        /// </summary>
        public static HashSet<MemoryStructure.NodeType> _InstallationElementTypes = new HashSet<MemoryStructure.NodeType>()
        {
            MemoryStructure.NodeType.Installation,
            MemoryStructure.NodeType.DistributionCabinet,
            MemoryStructure.NodeType.RCD,
            MemoryStructure.NodeType.RCBO,
            MemoryStructure.NodeType.RCM,
            MemoryStructure.NodeType.IMD,
            MemoryStructure.NodeType.Circuit,
            MemoryStructure.NodeType.Machine,
            MemoryStructure.NodeType.EpBusBar,
            MemoryStructure.NodeType.EpConductor,
            MemoryStructure.NodeType.Ground
        };
    }
}
