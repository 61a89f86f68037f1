/*
 * Turns a device memory structure into the output XML document. It builds the base document,
 * converts the structure with DeviceMemoryStructureConverter into separate electrical and location
 * node lists, and writes the electrical tree under the Customers main node through the inherited
 * ParseElectricalStructure. The location tree goes under the Locations main node through this
 * class's own recursive walk. In that walk, each location node is completed by
 * LocationsTreeNodeManager with the model from _easyTransferModels. It is then placed in the
 * container tag picked through _locationTreeContainingNodeName.
 */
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
    class DevicesMeterParser : MeterParserWithStructureConverter
    {

        /// <summary>
        /// Within these files only ParseLocationNode uses this manager, while electrical nodes go
        /// through the inherited managers.
        /// </summary>
        protected LocationsTreeNodeManager _locationsTreeNodeManager;

        /// <summary>
        /// For each parent node type, the tags inside its completed element that may hold child
        /// nodes; Room children may go into a floor's or a building's container.
        /// </summary>
        protected Dictionary<MemoryStructure.NodeType, List<XmlDataTypes.ContainingTagName>> _locationTreeContainingNodeName;

        public DevicesMeterParser() : base()
        {
            _locationsTreeNodeManager = new LocationsTreeNodeManager();

            // ParseLocationNode looks this map up with the type of the child being placed, not the
            // parent, so a Room child can land in a Rooms or an Items tag of the completed parent
            // element. Property has no entry here.
            _locationTreeContainingNodeName = new Dictionary<MemoryStructure.NodeType, List<XmlDataTypes.ContainingTagName>>()
            {
                { MemoryStructure.NodeType.Building, new List<XmlDataTypes.ContainingTagName>(){ XmlDataTypes.ContainingTagName.Buildings} },
                { MemoryStructure.NodeType.Plane,  new List<XmlDataTypes.ContainingTagName>(){ XmlDataTypes.ContainingTagName.Items } },
                { MemoryStructure.NodeType.Room,  new List<XmlDataTypes.ContainingTagName>(){ XmlDataTypes.ContainingTagName.Rooms, XmlDataTypes.ContainingTagName.Items} }
            };
        }

        protected override XElement ParseData(MemoryStructure data, DataTypes.Components.TestingDeviceInfo deviceInfo)
        {
            var xmlIzytronStructure = GetXmlElementsWithBaseNodes();

            var DevicesStructureConvertedIntoIzytronStructure = new DeviceMemoryStructureConverter();
            // The converted result carries two node lists, ElecteicalStructure.MemoryNodes and
            // LocationStructure.MemoryNodes, which are parsed one after the other below.
            var izytronStructure = DevicesStructureConvertedIntoIzytronStructure.ConvertStructureFromFeatcherToIzytron(data);

            var customerMainNode = GetMainNodeFormIzytronXml(XmlDataTypes.IzytronXmlMainType.Customers, xmlIzytronStructure);

            // When the base document has no Customers main node, neither tree is written and the
            // bare base document is returned.
            if (customerMainNode != null)
            {
                ParseElectricalStructure(izytronStructure.ElecteicalStructure.MemoryNodes, customerMainNode, deviceInfo);

                var locationsMainNode = GetMainNodeFormIzytronXml(XmlDataTypes.IzytronXmlMainType.Locations, xmlIzytronStructure);

                // The location tree is written after the electrical one and only inside the
                // Customers check, so a missing Customers node also suppresses locations.
                ParseLocationStructure(izytronStructure.LocationStructure.MemoryNodes, locationsMainNode);
            }
            return xmlIzytronStructure;
        }

        protected void ParseLocationStructure(List<MemoryNode> electricalRoots, XElement customersNode)
        {
            // Each root is inserted with AddFirst, so roots come out in reverse order: roots [A,
            // B] give B before A under the target node.
            for (int i = 0; i < electricalRoots.Count; i++)
            {
                customersNode.AddFirst(ParseLocationNode(electricalRoots[i]));
            }
        }

        protected XElement ParseLocationNode(MemoryNode node)
        {
            // Location nodes are completed with a null device info, unlike electrical nodes. A
            // node type missing from _easyTransferModels makes the dictionary indexer throw
            // KeyNotFoundException.
            XElement treeNodeCompleter = _locationsTreeNodeManager.CompleteTreeNode(_easyTransferModels[node.NodeType], node, null);

            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                // A null container means the completed parent has no tag for this child type, so
                // the child and its whole subtree are dropped from the output.
                XElement childNodeContainer = GetContainingTagToAddChildNode(node.ChildNodes[i].NodeType, treeNodeCompleter, _locationTreeContainingNodeName);

                // Children of a test sequence are never added, so a test sequence is
                // always a leaf in the output.
                if (childNodeContainer != null && MemoryStructure.NodeType.TestSequence != node.NodeType)
                {
                    XmlElementsControler.RemoveNullAtribute(childNodeContainer);
                    // Recursion is depth-first, and AddFirst reverses siblings: children [A, B, C]
                    // end up in the container as C, B, A.
                    childNodeContainer.AddFirst(ParseLocationNode(node.ChildNodes[i]));
                }
            }

            return treeNodeCompleter;
        }

        /// <summary>
        /// Each call returns a new converter instance.
        /// </summary>
        protected override MemoryStructureConverter GetMemoryStructureConverter()
        {
            return new DeviceMemoryStructureConverter();
        }

        /// <summary>
        /// Property, Building, Plane and Room map to their own location models here, unlike the
        /// installation parser, which maps them to the electrical unit.
        /// </summary>
        protected override Dictionary<MemoryStructure.NodeType, XmlDataTypes.EasyTransferServiceModel> GetEasyTransferModels()
        {
            // The map has 21 entries and is rebuilt on every call. Each node type
            // ParseLocationNode meets must be a key, or its indexer lookup throws.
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
    }
}
