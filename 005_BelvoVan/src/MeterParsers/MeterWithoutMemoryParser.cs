/*
 * Writes memory data to the transfer XML as read, with no conversion step: the roots go under the
 * Customers element, and only four node types get a service model.
 */
using DataTypes.Components;
using BriviNia.Structures.Base;
using BelvoVan.Interfaces;
using BelvoVan.XmlDataTypes;
using System.Collections.Generic;
using System.Xml.Linq;

namespace BelvoVan.MeterParsers
{
    class MeterWithoutMemoryParser : IMeterParser
    {
        protected override XElement ParseData(MemoryStructure data, TestingDeviceInfo deviceInfo)
        {
            XElement nodeToFill = GetXmlElementsWithBaseNodes();
            XElement customersNode = GetMainNodeFormIzytronXml(IzytronXmlMainType.Customers, nodeToFill);
            if (customersNode != null)
            {
                ParseElectricalStructure(data.MemoryNodes, customersNode, deviceInfo);
            }

            return nodeToFill;
        }

        /// <summary>
        /// Customers and medical devices map to their own models, while tests and test sequences
        /// map to the ToReplace measurement models; no other node type has an entry.
        /// </summary>
        protected override Dictionary<MemoryStructure.NodeType, EasyTransferServiceModel> GetEasyTransferModels()
        {
            return new Dictionary<MemoryStructure.NodeType, EasyTransferServiceModel>()
            {
                {MemoryStructure.NodeType.Customer, EasyTransferServiceModel.EasyTransferCustomerServiceModel },
                {MemoryStructure.NodeType.MedicalDevice, EasyTransferServiceModel.EasyTransferMedicalDeviceUnderTest },
                {MemoryStructure.NodeType.Test, EasyTransferServiceModel.EasyTransferMeasurementStepToReplace},
                {MemoryStructure.NodeType.TestSequence, EasyTransferServiceModel.EasyTransferComplexMeasurementToReplace },
            };
        }

    }

}
