using BriviNia.Structures.Base;
using BelvoVan.MemoryConverter;
using BelvoVan.TreeNodeManagers;
using BelvoVan.MeterParsers;
using System.Collections.Generic;
using System.Xml.Linq;

namespace BelvoVan.Interfaces
{
    /// <summary>
    /// Parses installation memory into the customer tree only; no location tree is written.
    /// </summary>
    class InstallationMeterParser : MeterParserWithStructureConverter
    {

        protected LocationsTreeNodeManager _locationsTreeNodeManager;



        public InstallationMeterParser() : base()
        {
            _locationsTreeNodeManager = new LocationsTreeNodeManager();
        }

        /// <summary>
        /// Root type handed to the converter for the customer tree; subclasses can override it to
        /// choose a different root.
        /// </summary>
        protected virtual XmlDataTypes.CustomerMainRootType GetDefaultCustomerRoot()
        {
            return XmlDataTypes.CustomerMainRootType.Facility;
        }

        protected override XElement ParseData(MemoryStructure data, DataTypes.Components.TestingDeviceInfo deviceInfo)
        {
            var InstallationStructureConvertedIntoIzytronStructure = new InstallationMemoryStructureConverter();
            // Conversion happens before the base XML is built, so converter failures surface
            // before any output exists.
            var izytronStructure = InstallationStructureConvertedIntoIzytronStructure.ConvertStructureFromFeatcherToIzytron(data, GetDefaultCustomerRoot());

            var xmlIzytronStructure = GetXmlElementsWithBaseNodes();
            var customerMainNode = GetMainNodeFormIzytronXml(XmlDataTypes.IzytronXmlMainType.Customers, xmlIzytronStructure);


            // Without a customers node in the base XML, the empty base structure is returned.
            if (customerMainNode != null)
            {
                ParseElectricalStructure(izytronStructure.MemoryNodes, customerMainNode, deviceInfo);
            }

            return xmlIzytronStructure;
        }

        protected override MemoryStructureConverter GetMemoryStructureConverter()
        {
            return new InstallationMemoryStructureConverter();
        }

        /// <summary>
        /// Location-side node types (Building, ElectricalCanal, ExposedConductivePart, Location,
        /// Craftman) all map to Part here, since installations have no separate location tree.
        /// </summary>
        protected override Dictionary<MemoryStructure.NodeType, XmlDataTypes.EasyTransferServiceModel> GetEasyTransferModels()
        {
            return new Dictionary<MemoryStructure.NodeType, XmlDataTypes.EasyTransferServiceModel>()
            {
                { MemoryStructure.NodeType.Facility, XmlDataTypes.EasyTransferServiceModel.Building },
                { MemoryStructure.NodeType.ElectricalValueCombination, XmlDataTypes.EasyTransferServiceModel.SecondLevelSwitchableGroup },
                { MemoryStructure.NodeType.SwitchableGroup, XmlDataTypes.EasyTransferServiceModel.LastLevelSwitchableGroup },
                { MemoryStructure.NodeType.RouteFuse, XmlDataTypes.EasyTransferServiceModel.LineFuse },
                { MemoryStructure.NodeType.Part, XmlDataTypes.EasyTransferServiceModel.Part },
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
                { MemoryStructure.NodeType.Building, XmlDataTypes.EasyTransferServiceModel.Part },
                { MemoryStructure.NodeType.ElectricalCanal, XmlDataTypes.EasyTransferServiceModel.Part },
                { MemoryStructure.NodeType.ExposedConductivePart, XmlDataTypes.EasyTransferServiceModel.Part },
                { MemoryStructure.NodeType.Craftman, XmlDataTypes.EasyTransferServiceModel.Part },
                { MemoryStructure.NodeType.Location, XmlDataTypes.EasyTransferServiceModel.Part },
                { MemoryStructure.NodeType.MeasurementPoint, XmlDataTypes.EasyTransferServiceModel.MeasurementPoint },
                { MemoryStructure.NodeType.Device, XmlDataTypes.EasyTransferServiceModel.Device }
            };
        }
    }
}
