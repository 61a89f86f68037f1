/*
 * Parser that ignores both the memory structure and the device info and returns only the base XML
 * document. Its empty model map and device converter just fill in the required overrides.
 */
using BriviNia.Structures.Base;
using BelvoVan.MemoryConverter;
using BelvoVan.MeterParsers;
using System.Collections.Generic;
using System.Xml.Linq;

namespace BelvoVan.Interfaces
{
    class NullStructureParser : MeterParserWithStructureConverter
    {
        protected override XElement ParseData(MemoryStructure data, DataTypes.Components.TestingDeviceInfo deviceInfo)
        {
            return GetXmlElementsWithBaseNodes();
        }

        protected override Dictionary<MemoryStructure.NodeType, XmlDataTypes.EasyTransferServiceModel> GetEasyTransferModels()
        {
            // Empty, since ParseData never completes a node.
            return new Dictionary<MemoryStructure.NodeType, XmlDataTypes.EasyTransferServiceModel>();
        }

        protected override MemoryStructureConverter GetMemoryStructureConverter()
        {
            return new DeviceMemoryStructureConverter();
        }
    }
}
