/*
 * Builds empty XML tree nodes for electrical-installation service models by pairing each model
 * with the properties enum that lists its child elements, then calling the static factory helper
 * inherited from TreeNodeFactory. Models that produce a root node and models that produce only
 * child lists go through two separate switches. Most root nodes go in the DEFAULT namespace;
 * complex measurements and measurement steps use namespace b. A model that neither switch covers
 * still produces output, a placeholder element or an empty list, rather than null.
 */
using BelvoVan.XmlDataTypes;
using System.Collections.Generic;
using System.Xml.Linq;

namespace BelvoVan.TreeNodeFactories
{
    internal class ElectricalTreeNodeFactory : TreeNodeFactory
    {
        /// <summary>
        /// Creates tree node with specified service model node type.
        /// </summary>
        internal override XElement CreateEmptyNodeWithAnytypeNode(EasyTransferServiceModel nodeType)
        {
            // Each case passes the same model value through unchanged, so the helper gets both the
            // model and the enum type that defines the node's child elements.
            switch (nodeType)
            {
                case EasyTransferServiceModel.EasyTransferCustomerServiceModel:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(CustomerProperties), IzytronXmlNamespace.DEFAULT);
                case EasyTransferServiceModel.EasyTransferElectricalUnitServiceModel:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(FacilityProperties), IzytronXmlNamespace.DEFAULT);
                case EasyTransferServiceModel.EasyTransferMachineServiceModel:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(MachineProperties), IzytronXmlNamespace.DEFAULT);
                case EasyTransferServiceModel.EasyTransferDeviceUnderTest:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(DeviceUnderTestProperties), IzytronXmlNamespace.DEFAULT);
                case EasyTransferServiceModel.EasyTransferMedicalDeviceUnderTest:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(MedicalDeviceUnderTestProperties), IzytronXmlNamespace.DEFAULT);
                case EasyTransferServiceModel.EasyTransferDistributionCabinetServiceModel:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(DistributionCabinetProperties), IzytronXmlNamespace.DEFAULT);
                case EasyTransferServiceModel.EasyTransferRcdServiceModel:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(RcdProperties), IzytronXmlNamespace.DEFAULT);
                case EasyTransferServiceModel.EasyTransferRcboServiceModel:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(RcboProperties), IzytronXmlNamespace.DEFAULT);
                case EasyTransferServiceModel.EasyTransferRcmServiceModel:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(RcmProperties), IzytronXmlNamespace.DEFAULT);
                case EasyTransferServiceModel.EasyTransferImdServiceModel:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(ImdProperties), IzytronXmlNamespace.DEFAULT);
                case EasyTransferServiceModel.EasyTransferCircuitServiceModel:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(CircuitProperties), IzytronXmlNamespace.DEFAULT);
                case EasyTransferServiceModel.EasyTransferEquipotentialBusBarServiceModel:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(EquipotentialBusBarProperties), IzytronXmlNamespace.DEFAULT);
                case EasyTransferServiceModel.EasyTransferEquipotentialConductorServiceModel:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(EquipotentialConductorProperties), IzytronXmlNamespace.DEFAULT);
                case EasyTransferServiceModel.EasyTransferGroundingServiceModel:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(GroundingProperties), IzytronXmlNamespace.DEFAULT);
                case EasyTransferServiceModel.EasyTransferElectricalEquipmentServiceModel:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(ElectricalEquipmentProperties), IzytronXmlNamespace.DEFAULT);
                case EasyTransferServiceModel.EasyTransferMeasuringPointServiceModel:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(MeasuringPointProperties), IzytronXmlNamespace.DEFAULT);
                // Both "ToReplace" models use namespace b instead of DEFAULT.
                // MeasurementStepNodeManager builds its step nodes the same way, with
                // MeasurementStep in namespace b.
                case EasyTransferServiceModel.EasyTransferComplexMeasurementToReplace:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(ComplexMeasurement), IzytronXmlNamespace.b);
                case EasyTransferServiceModel.EasyTransferMeasurementStepToReplace:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(MeasurementStep), IzytronXmlNamespace.b);
                case EasyTransferServiceModel.EasyTransferTestingDeviceInfoServiceModel:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(TestingDeviceInfoProperties), IzytronXmlNamespace.DEFAULT);
                // An unmapped model, such as a location type, returns an element named "Undefined"
                // with no namespace. Callers therefore always get a node back and must check its
                // name if they need to detect the miss.
                default:
                    return new XElement("Undefined");
            }
        }


        /// <summary>
        /// Creates child nodes with specified service model node type.
        /// </summary>
        internal override List<XElement> CreateEmptyTreeNodeChilds(EasyTransferServiceModel nodeType)
        {
            // Only selection, ranged-value and SI prefix or unit models produce child lists here.
            // These are value types that are nested inside other nodes rather than standalone tree
            // roots.
            switch (nodeType)
            {
                case EasyTransferServiceModel.EasyTransferSelectionStringServiceModel:
                    return CreateTreeNodeChilds(nodeType, typeof(EasyTransferSelectionStringProperties));
                case EasyTransferServiceModel.EasyTransferSelectionRangedServiceModel:
                    return CreateTreeNodeChilds(nodeType, typeof(EasyTransferSelectionRangedProperties));
                case EasyTransferServiceModel.EasyTransferRangedValueServiceModel:
                    return CreateTreeNodeChilds(nodeType, typeof(EasyTransferRangedValueProperties));
                case EasyTransferServiceModel.EasyTransferSIPrefixServiceModel:
                    return CreateTreeNodeChilds(nodeType, typeof(EasyTransferSIPrefixProperties));
                case EasyTransferServiceModel.EasyTransferSIUnitServiceModel:
                    return CreateTreeNodeChilds(nodeType, typeof(EasyTransferSIUnitProperties));
                // An empty list lets callers add the result without a null check; nothing gets
                // appended for models that are not mapped.
                default:
                    return new List<XElement>();
            }
        }

    }
}
