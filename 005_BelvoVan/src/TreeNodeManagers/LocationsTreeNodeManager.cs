/*
 * Builds the XML elements for location records (property, building, floor, room) out of memory
 * nodes. Four lists, fixed in the constructor, pair each source NodeParameter with the element it
 * fills. CompleteTreeNode picks a list by service model, creates an empty node through
 * _nodeFactory and hands both to CompleteLocationNode. That method sets the Id element first and
 * then passes the remaining fields to the inherited CompleteNode.
 */
using BriviNia.Structures.Base;
using static BriviNia.Structures.Base.MemoryStructure;
using BelvoVan.TreeNodeFactories;
using BelvoVan.XmlDataTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BelvoVan.TreeNodeManagers
{
    /// <summary>
    /// A class that serves as a component for filling up Location (Building, Floor ...) type of data
    /// </summary>
    internal class LocationsTreeNodeManager : TreeNodeManager
    {
        /// <summary>
        /// Each entry pairs a NodeParameter read from the memory node with the target element it
        /// fills. The lists are built once per manager and only read afterwards.
        /// </summary>
        private List<XmlNodeProperty<MeterParsers.PropertyProperties>> _locationProperties;
        private List<XmlNodeProperty<MeterParsers.BuildingProperties>> _buildingProperties;
        private List<XmlNodeProperty<MeterParsers.ItemProperties>> _itemProperties;
        private List<XmlNodeProperty<MeterParsers.RoomProperties>> _roomProperties;

        public LocationsTreeNodeManager() : base()
        {
            _locationProperties = new List<XmlNodeProperty<MeterParsers.PropertyProperties>>{
                new XmlNodeProperty<MeterParsers.PropertyProperties>(NodeParameter.Property_Name, MeterParsers.PropertyProperties.Name ),
                new XmlNodeProperty<MeterParsers.PropertyProperties>(NodeParameter.Property_Id, MeterParsers.PropertyProperties.Identification ),
                new XmlNodeProperty<MeterParsers.PropertyProperties>(NodeParameter.Property_Address, MeterParsers.PropertyProperties.Street ),
                new XmlNodeProperty<MeterParsers.PropertyProperties>(NodeParameter.Property_Zip, MeterParsers.PropertyProperties.Zip ),
                new XmlNodeProperty<MeterParsers.PropertyProperties>(NodeParameter.Property_City, MeterParsers.PropertyProperties.City ),
            };
            _buildingProperties = new List<XmlNodeProperty<MeterParsers.BuildingProperties>>
            {
                new XmlNodeProperty<MeterParsers.BuildingProperties>(NodeParameter.Building_Name, MeterParsers.BuildingProperties.Name ),
                new XmlNodeProperty<MeterParsers.BuildingProperties>(NodeParameter.Building_Id, MeterParsers.BuildingProperties.Identification ),
                new XmlNodeProperty<MeterParsers.BuildingProperties>(NodeParameter.Building_Street, MeterParsers.BuildingProperties.Street ),
                new XmlNodeProperty<MeterParsers.BuildingProperties>(NodeParameter.Building_Zip, MeterParsers.BuildingProperties.Zip ),
                new XmlNodeProperty<MeterParsers.BuildingProperties>(NodeParameter.Building_City, MeterParsers.BuildingProperties.City ),
                new XmlNodeProperty<MeterParsers.BuildingProperties>(NodeParameter.Building_Remark, MeterParsers.BuildingProperties.Remark ),
            };
            // Both the Plane_* and the Property_* parameters target the same Name and
            // Identification elements, so a floor node has two possible source keys for each.
            _itemProperties = new List<XmlNodeProperty<MeterParsers.ItemProperties>>
            {
                new XmlNodeProperty<MeterParsers.ItemProperties>(NodeParameter.Plane_Name, MeterParsers.ItemProperties.Name ),
                new XmlNodeProperty<MeterParsers.ItemProperties>(NodeParameter.Plane_Id, MeterParsers.ItemProperties.Identification ),
                new XmlNodeProperty<MeterParsers.ItemProperties>(NodeParameter.Property_Name, MeterParsers.ItemProperties.Name ),
                new XmlNodeProperty<MeterParsers.ItemProperties>(NodeParameter.Property_Id, MeterParsers.ItemProperties.Identification ),
            };
            _roomProperties = new List<XmlNodeProperty<MeterParsers.RoomProperties>>
            {
                new XmlNodeProperty<MeterParsers.RoomProperties>(NodeParameter.Room_Name, MeterParsers.RoomProperties.Name ),
                new XmlNodeProperty<MeterParsers.RoomProperties>(NodeParameter.Room_Id, MeterParsers.RoomProperties.Identification ),
            };
        }

        internal override XElement CompleteTreeNode(EasyTransferServiceModel type, MemoryNode data, DataTypes.Components.TestingDeviceInfo deviceInfo)
        {
            // The factory supplies the empty node for the requested model. A model outside the
            // four cases below comes back as that empty node, unfilled.
            XElement locationXmlNode = _nodeFactory.CreateEmptyNodeWithAnytypeNode(type);
            switch (type)
            {
                case EasyTransferServiceModel.EasyTransferPropertyServiceModel: CompleteLocationNode(locationXmlNode, data, _locationProperties); break;
                case EasyTransferServiceModel.EasyTransferBuildingServiceModel: CompleteLocationNode(locationXmlNode, data, _buildingProperties); break;
                // Floor models use the item list, not a floor-named one.
                case EasyTransferServiceModel.EasyTransferFloorServiceModel: CompleteLocationNode(locationXmlNode, data, _itemProperties); break;
                case EasyTransferServiceModel.EasyTransferRoomServiceModel: CompleteLocationNode(locationXmlNode, data, _roomProperties); break;
            }
            return locationXmlNode;
        }

        private void CompleteLocationNode<IzytronPropertyType>(XElement treeNode,
            MemoryNode data, List<XmlNodeProperty<IzytronPropertyType>> parameterList)
        {
            // Only direct children are searched, and the match is on the local name "Id", so the
            // element's namespace does not matter. With no such child the Id step is skipped and
            // only CompleteNode runs.
            var idNode = treeNode.Elements().ToList().Where(x => string.Equals(x.Name.LocalName, "Id")).FirstOrDefault();
            if (idNode != null)
            {
                // A node that carries an identity keeps it in the output. Any other node gets a
                // Guid built with the parameterless constructor instead of Guid.NewGuid, so that
                // value is identical on every call.
                if (data is IdentifiableMemoryNode idObject)
                {
                    idNode.Value = idObject.Id.ToString();
                }
                else
                {
                    idNode.Value = new Guid().ToString();
                }
                
                // Runs after the value is written, on both branches, so the filled Id element
                // loses its null attribute whichever source the value came from.
                Components.XmlElementsControler.RemoveNullAtribute(idNode);
            }
            // The Id element is handled above because none of the lists has an entry named Id.
            // Identification is a separate element.
            CompleteNode(treeNode, data, parameterList);
        }

        protected override TreeNodeFactory CreateNodeFactory()
        {
            return new LocationsTreeNodeFactory();
        }

        protected override void AddValueToNode(XElement nodeToAddValue, string value, XmlNodeContainingMethod containingMethod)
        {
            AddSimpleValueToNode(nodeToAddValue, value);
        }
    }
}
