/*
 * Sorts NodeType values into root categories: MedicalDevice maps to Machine, Device to Device,
 * Property, Building, Plane, Room and Group to Facility, and every other type to Minor.
 */
using BriviNia.Structures.Base;
using System.Collections.Generic;
using System.Linq;
using static BriviNia.Structures.Base.MemoryStructure;

namespace BelvoVan.XmlDataTypes
{
    public class CustomerMainRoot
    {
        /// <summary>
        /// Public and mutable, so entries changed at runtime also change the results of
        /// IsLocationType and ConvertToMeterMeasurementType.
        /// </summary>
        public static HashSet<NodeType> _locationElementsTypes = new HashSet<NodeType>()
        {
            NodeType.Property,
            NodeType.Building,
            NodeType.Plane,
            NodeType.Room,
            NodeType.Group,
        };

        public static bool IsLocationType(NodeType nodeType)
        {
            return _locationElementsTypes.Contains(nodeType);
        }

        public static bool IsMachineType(NodeType nodeType)
        {
            return nodeType == NodeType.MedicalDevice;
        }

        public static CustomerMainRootType ConvertToMeterMeasurementType(NodeType type)
        {
            if (type == NodeType.MedicalDevice) return CustomerMainRootType.Machine;
            if (type == NodeType.Device) return CustomerMainRootType.Device;
            if (IsLocationType(type)) return CustomerMainRootType.Facility;
            return CustomerMainRootType.Minor;
        }            
    }
}
