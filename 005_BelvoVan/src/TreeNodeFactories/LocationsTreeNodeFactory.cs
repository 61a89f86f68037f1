/*
 * Builds empty XML nodes for location service models (property, building, floor and room), each in
 * the DEFAULT namespace. Floors reuse the ItemProperties enum rather than having their own. Any
 * other model gives an "Undefined" element, and location models never produce child lists.
 */
using BelvoVan.XmlDataTypes;
using BelvoVan.MeterParsers;
using System.Collections.Generic;
using System.Xml.Linq;

namespace BelvoVan.TreeNodeFactories
{
    internal  class LocationsTreeNodeFactory : TreeNodeFactory
    {
        internal override XElement CreateEmptyNodeWithAnytypeNode(EasyTransferServiceModel nodeType)
        {
            switch (nodeType)
            {
                case EasyTransferServiceModel.EasyTransferPropertyServiceModel:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(PropertyProperties), IzytronXmlNamespace.DEFAULT);
                case EasyTransferServiceModel.EasyTransferBuildingServiceModel:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(BuildingProperties), IzytronXmlNamespace.DEFAULT);
                // Floor is the one case whose properties enum name does not match its model name.
                case EasyTransferServiceModel.EasyTransferFloorServiceModel:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(ItemProperties), IzytronXmlNamespace.DEFAULT);
                case EasyTransferServiceModel.EasyTransferRoomServiceModel:
                    return CreateTreeNodeWithAnytypeRoot(nodeType, typeof(RoomProperties), IzytronXmlNamespace.DEFAULT);
                default:
                    return new XElement("Undefined");
            }
        }


        internal override List<XElement> CreateEmptyTreeNodeChilds(EasyTransferServiceModel nodeType)
        {
            // Location nodes have no nested value children, so every model, including an unknown
            // one, gets an empty list.
            return new List<XElement>();
        }
    }
}
