/*
 * Runs the model's converter, which may replace data through ref, then writes the converted roots
 * under the Customers element of a new base document.
 */
using DataTypes.Components;
using BriviNia.Structures.Base;
using BelvoVan.Interfaces;
using BelvoVan.MemoryConverter;
using BelvoVan.XmlDataTypes;
using System.Xml.Linq;

namespace BelvoVan.MeterParsers
{
    class MRU200Parser : InstallationMeterParser
    {

        protected override XElement ParseData(MemoryStructure data, TestingDeviceInfo deviceInfo)
        {
            var converter = new MRU200MemoryStructureConverter();
            converter.ConvertMRU200Structure(ref data);
            XElement nodeToFill = GetXmlElementsWithBaseNodes();
            XElement customersNode = GetMainNodeFormIzytronXml(IzytronXmlMainType.Customers, nodeToFill);
            if (customersNode != null)
            {
                ParseElectricalStructure(data.MemoryNodes, customersNode, deviceInfo);
            }

            // Without a Customers element, the base document is returned with no parsed data.
            return nodeToFill;
        }

    }

}
