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
    /// Device parser variant whose model map leaves out ElectricalValueCombination; a node of that
    /// type would make the model lookup throw.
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
                { MemoryStructure.NodeType.Facility, XmlDataTypes.EasyTransferServiceModel.Building },
                { MemoryStructure.NodeType.SwitchableGroup, XmlDataTypes.EasyTransferServiceModel.LastLevelSwitchableGroup },
                { MemoryStructure.NodeType.RouteFuse, XmlDataTypes.EasyTransferServiceModel.LineFuse },
                { MemoryStructure.NodeType.AcCharger, XmlDataTypes.EasyTransferServiceModel.AcCharger },
                { MemoryStructure.NodeType.DcCharger, XmlDataTypes.EasyTransferServiceModel.DcCharger },
                { MemoryStructure.NodeType.AcFilestat, XmlDataTypes.EasyTransferServiceModel.AcFilestat },
                { MemoryStructure.NodeType.DcFilestat, XmlDataTypes.EasyTransferServiceModel.DcFilestat },
                { MemoryStructure.NodeType.AcFilestatGroup, XmlDataTypes.EasyTransferServiceModel.AcFilestatGroup },
                { MemoryStructure.NodeType.Resistor, XmlDataTypes.EasyTransferServiceModel.Resistor },
                { MemoryStructure.NodeType.StripLight, XmlDataTypes.EasyTransferServiceModel.StripLight },
                { MemoryStructure.NodeType.DottedLight, XmlDataTypes.EasyTransferServiceModel.DottedLight },
                { MemoryStructure.NodeType.Diode, XmlDataTypes.EasyTransferServiceModel.Diode },
                { MemoryStructure.NodeType.DiodeGroup, XmlDataTypes.EasyTransferServiceModel.DiodeGroup },
                { MemoryStructure.NodeType.Transistor, XmlDataTypes.EasyTransferServiceModel.Transistor },
                { MemoryStructure.NodeType.Part, XmlDataTypes.EasyTransferServiceModel.Part },
                { MemoryStructure.NodeType.Building, XmlDataTypes.EasyTransferServiceModel.LocationBuilding },
                { MemoryStructure.NodeType.ElectricalCanal, XmlDataTypes.EasyTransferServiceModel.ElectricalCanal },
                { MemoryStructure.NodeType.ExposedConductivePart, XmlDataTypes.EasyTransferServiceModel.ExposedConductivePart },
                { MemoryStructure.NodeType.Craftman, XmlDataTypes.EasyTransferServiceModel.Part },
                { MemoryStructure.NodeType.Location, XmlDataTypes.EasyTransferServiceModel.Location },
                { MemoryStructure.NodeType.MeasurementPoint, XmlDataTypes.EasyTransferServiceModel.MeasurementPoint },
                { MemoryStructure.NodeType.Device, XmlDataTypes.EasyTransferServiceModel.Device },
            };
        }

        protected XElement ParseElectricalNode(MemoryNode node, DataTypes.Components.TestingDeviceInfo deviceInfo)
        {
            // Measurement points are completed by the measurement manager, and all other types by
            // the electrical manager.
            var treeNodeCompleter = node.NodeType == MemoryStructure.NodeType.MeasurementPoint ? _measurementNodeManager.CompleteTreeNode(_easyTransferModels[node.NodeType], node, deviceInfo) : _electricalTreeNodeManager.CompleteTreeNode(_easyTransferModels[node.NodeType], node, deviceInfo);

            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                // A child type with no container under its parent is skipped together with its
                // subtree.
                XElement childNodeContainer = GetContainingTagToAddChildNode(node.ChildNodes[i].NodeType, treeNodeCompleter, _electricalTreeContainingNodeNames);

                // Measurement points keep no children in the output.
                if (childNodeContainer != null && MemoryStructure.NodeType.MeasurementPoint != node.NodeType)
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
