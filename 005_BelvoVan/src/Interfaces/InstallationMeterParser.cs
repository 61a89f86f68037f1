/*
 * Converts an installation memory structure into the output XML. It first runs
 * InstallationMemoryStructureConverter with the customer root type from GetDefaultCustomerRoot. It
 * then builds the base document and writes the converted nodes under the Customers main node
 * through the inherited ParseElectricalStructure. Its model map sends every location-side node
 * type to the electrical unit model. Subclasses can change the root type by overriding
 * GetDefaultCustomerRoot, or replace the whole flow by overriding ParseData, as
 * ETCInstallationParser does.
 */
using BriviNia.Structures.Base;
using BelvoVan.MemoryConverter;
using BelvoVan.TreeNodeManagers;
using BelvoVan.MeterParsers;
using System.Collections.Generic;
using System.Xml.Linq;

namespace BelvoVan.Interfaces
{
    class InstallationMeterParser : MeterParserWithStructureConverter
    {

        protected LocationsTreeNodeManager _locationsTreeNodeManager;



        public InstallationMeterParser() : base()
        {
            _locationsTreeNodeManager = new LocationsTreeNodeManager();
        }

        /// <summary>
        /// This is an override point read once per ParseData call and passed to the converter. The
        /// base version always answers Facility.
        /// </summary>
        protected virtual XmlDataTypes.CustomerMainRootType GetDefaultCustomerRoot()
        {
            return XmlDataTypes.CustomerMainRootType.Facility;
        }

        protected override XElement ParseData(MemoryStructure data, DataTypes.Components.TestingDeviceInfo deviceInfo)
        {
            var InstallationStructureConvertedIntoIzytronStructure = new InstallationMemoryStructureConverter();
            // Conversion happens before the XML skeleton is built, so the converter sees the raw
            // input together with the chosen default root type.
            var izytronStructure = InstallationStructureConvertedIntoIzytronStructure.ConvertStructureFromFeatcherToIzytron(data, GetDefaultCustomerRoot());

            var xmlIzytronStructure = GetXmlElementsWithBaseNodes();
            var customerMainNode = GetMainNodeFormIzytronXml(XmlDataTypes.IzytronXmlMainType.Customers, xmlIzytronStructure);


            // Without a Customers main node, the converted nodes are discarded and only the base
            // document is returned.
            if (customerMainNode != null)
            {
                ParseElectricalStructure(izytronStructure.MemoryNodes, customerMainNode, deviceInfo);
            }

            return xmlIzytronStructure;
        }

        /// <summary>
        /// Each call returns a new converter instance.
        /// </summary>
        protected override MemoryStructureConverter GetMemoryStructureConverter()
        {
            return new InstallationMemoryStructureConverter();
        }

        /// <summary>
        /// Location-side node types (Property, Building, Plane, Room) all map to the electrical
        /// unit here, since installations have no separate location tree.
        /// </summary>
        protected override Dictionary<MemoryStructure.NodeType, XmlDataTypes.EasyTransferServiceModel> GetEasyTransferModels()
        {
            // The map has 21 entries and is rebuilt on each call. Property, Building, Plane and
            // Room all share the electrical unit model, so they appear in the output like
            // installations.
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
                { MemoryStructure.NodeType.Property, XmlDataTypes.EasyTransferServiceModel.EasyTransferElectricalUnitServiceModel },
                { MemoryStructure.NodeType.Building, XmlDataTypes.EasyTransferServiceModel.EasyTransferElectricalUnitServiceModel },
                { MemoryStructure.NodeType.Plane, XmlDataTypes.EasyTransferServiceModel.EasyTransferElectricalUnitServiceModel },
                { MemoryStructure.NodeType.Room, XmlDataTypes.EasyTransferServiceModel.EasyTransferElectricalUnitServiceModel },
            };
        }
    }
}
