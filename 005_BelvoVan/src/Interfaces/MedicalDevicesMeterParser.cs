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

        protected override Dictionary<MemoryStructure.NodeType, XmlDataTypes.EasyTransferServiceModel> GetEasyTransferModels()
        {
            return new Dictionary<MemoryStructure.NodeType, XmlDataTypes.EasyTransferServiceModel>()
            {
                { MemoryStructure.NodeType.Customer, XmlDataTypes.EasyTransferServiceModel.EasyTransferCustomerServiceModel },
                { MemoryStructure.NodeType.Installation, XmlDataTypes.EasyTransferServiceModel.EasyTransferElectricalUnitServiceModel },
                { MemoryStructure.NodeType.Machine, XmlDataTypes.EasyTransferServiceModel.EasyTransferMachineServiceModel },
                { MemoryStructure.NodeType.DistributionCabinet, XmlDataTypes.EasyTransferServiceModel.EasyTransferDistributionCabinetServiceModel },
                { MemoryStructure.NodeType.RCD, XmlDataTypes.EasyTransferServiceModel.EasyTransferRcdServiceModel },
                { MemoryStructure.NodeType.RCBO, XmlDataTypes.EasyTransferServiceModel.EasyTransferRcboServiceModel },
                { MemoryStructure.NodeType.RCM, XmlDataTypes.EasyTransferServiceModel.EasyTransferRcmServiceModel },
                { MemoryStructure.NodeType.IMD, XmlDataTypes.EasyTransferServiceModel.EasyTransferImdServiceModel },
                { MemoryStructure.NodeType.Circuit, XmlDataTypes.EasyTransferServiceModel.EasyTransferCircuitServiceModel },
                { MemoryStructure.NodeType.EpBusBar, XmlDataTypes.EasyTransferServiceModel.EasyTransferEquipotentialBusBarServiceModel },
                { MemoryStructure.NodeType.EpConductor, XmlDataTypes.EasyTransferServiceModel.EasyTransferEquipotentialConductorServiceModel },
                { MemoryStructure.NodeType.Ground, XmlDataTypes.EasyTransferServiceModel.EasyTransferGroundingServiceModel },
                { MemoryStructure.NodeType.ElectricalEquipment, XmlDataTypes.EasyTransferServiceModel.EasyTransferElectricalEquipmentServiceModel },
                { MemoryStructure.NodeType.MeasuringPoint, XmlDataTypes.EasyTransferServiceModel.EasyTransferMeasuringPointServiceModel },
                { MemoryStructure.NodeType.Device, XmlDataTypes.EasyTransferServiceModel.EasyTransferDeviceUnderTest },
                { MemoryStructure.NodeType.MedicalDevice, XmlDataTypes.EasyTransferServiceModel.EasyTransferMedicalDeviceUnderTest },
                { MemoryStructure.NodeType.TestSequence, XmlDataTypes.EasyTransferServiceModel.EasyTransferComplexMeasurementToReplace },
                { MemoryStructure.NodeType.Property, XmlDataTypes.EasyTransferServiceModel.EasyTransferPropertyServiceModel },
                { MemoryStructure.NodeType.Building, XmlDataTypes.EasyTransferServiceModel.EasyTransferBuildingServiceModel },
                { MemoryStructure.NodeType.Plane, XmlDataTypes.EasyTransferServiceModel.EasyTransferFloorServiceModel },
                { MemoryStructure.NodeType.Room, XmlDataTypes.EasyTransferServiceModel.EasyTransferRoomServiceModel },
            };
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
