/*
 * Rewrites the memory structure in place with the model's converter, then writes its roots under
 * the Customers element of a new base document.
 */
using DataTypes.Components;
using BriviNia.Structures.Base;
using BelvoVan.Interfaces;
using BelvoVan.MemoryConverter;
using BelvoVan.XmlDataTypes;
using System.Xml.Linq;

namespace BelvoVan.MeterParsers
{
    class MIC10k1Parser : InstallationMeterParser
    {
        protected override XElement ParseData(MemoryStructure data, TestingDeviceInfo deviceInfo)
        {
            var converter = new MIC10k1MemoryStructureConverter();
            converter.ConvertMIC10k1Structure(ref data);
            XElement nodeToFill = GetXmlElementsWithBaseNodes();
            XElement customersNode = GetMainNodeFormIzytronXml(IzytronXmlMainType.Customers, nodeToFill);
            if (customersNode != null)
            {
                // The fixed device name and manufacturer strings and an empty calibration date are
                // set only when the Customers element exists.
                deviceInfo.DeviceName = "Metriso Prime 10";
                deviceInfo.Manufacturer = "DRANELOR METRWATT";
                deviceInfo.CalibrationDate = "";
                ParseElectricalStructure(data.MemoryNodes, customersNode, deviceInfo);
            }
            return nodeToFill;
        }
    }

}
