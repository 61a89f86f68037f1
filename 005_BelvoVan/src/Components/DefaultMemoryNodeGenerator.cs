/*
 * Creates placeholder memory nodes (building, facility, machine, measuring point, ground, circuit,
 * customer, medical device), each named with a localized default prefix plus a zero-padded number.
 * Every factory draws that number from the same GetNextId counter, so consecutive calls of any
 * kind yield 01, 02, 03 and so on, no matter the node type. Only the building factory returns an
 * IdentifiableMemoryNode with a fresh Guid; the others return plain MemoryNode instances.
 */
using BriviNia.Structures.Base;
using static Helpers.LanguageManager;
using BelvoVan.XmlDataTypes;
using System;

namespace BelvoVan.Components
{
    class DefaultMemoryNodeGenerator
    {
        /// <summary>
        /// Upper bound of the counter; its decimal digit count also sets the padded width of every
        /// generated number.
        /// </summary>
        private int _maxIdNumber;
        /// <summary>
        /// Last number handed out. It starts at 0, so the first GetNextId returns 1, and it is
        /// shared by all node kinds.
        /// </summary>
        private int _defaultObjectNumber;

        /// <summary>
        /// Prefix placed before each generated number to form a default node name; it is read from
        /// the language resources when the instance is created.
        /// </summary>
        private string _defaultNodeId = Lang.ReadString("DEFAULT_ID");
        private string _defaultNodeName = Lang.ReadString("DEFAULT_NAME");
        
        public DefaultMemoryNodeGenerator(int maxIdNumber)
        {
            this._maxIdNumber = maxIdNumber;
        }

        /// <summary>
        /// Advances the shared counter, wraps back to 1 once it passes the maximum, and left-pads
        /// it with zeros to the width of the maximum. With max 999 the first call returns "001" and
        /// the call after "999" returns "001" again; with max 50 the counter 7 gives "07".
        /// </summary>
        public string GetNextId()
        {
            this._defaultObjectNumber += 1;

            if (_defaultObjectNumber > _maxIdNumber)
            {
                this._defaultObjectNumber = 1;
            }


            string returnString = _defaultObjectNumber.ToString();

            // Number of zeros to add is the digit count of the maximum minus that of the counter,
            // e.g. 3 - 1 = 2 for counter 7 and max 999; a counter as wide as the maximum gets
            // none.
            var zero_number = _maxIdNumber.ToString().Length - _defaultObjectNumber.ToString().Length;
            for (int i = 0; i < zero_number; i++)
	        {
		        returnString = "0" + returnString;
	        }

            return returnString;
        }

        /// <summary>
        /// This is the only factory that sets an Id, a new random Guid, so the default building is
        /// the only identifiable default node.
        /// </summary>
        IdentifiableMemoryNode GetDefaultIdentifiableMemoryNodeNode(MemoryStructure.NodeType type)
        {
            return new IdentifiableMemoryNode()
                {Id = Guid.NewGuid() , NodeType = type};
        }

        MemoryNode GetDefaultMemoryNodeNode(MemoryStructure.NodeType type)
        {
            return new MemoryNode()
                {NodeType = type};
        }

        internal IdentifiableMemoryNode GetDefaultIdentifiableBuilding()
        {
            var generic_name = Lang.ReadString("BUILDING");

            var building = GetDefaultIdentifiableMemoryNodeNode(MemoryStructure.NodeType.Building);
            // Name is the default prefix followed by the next padded number, e.g. prefix plus
            // "003" on the third call to any factory.
            building.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Name, _defaultNodeId + GetNextId());
            return building;
        }

        internal MemoryNode GetDefaultFacility()
        {
            var genericName = Lang.ReadString("FACILITY");

            var facility = GetDefaultMemoryNodeNode(MemoryStructure.NodeType.Installation);
            facility.NodeParameters.Add(MemoryStructure.NodeParameter.Installation_Name, _defaultNodeId + GetNextId());
            return facility;
        }

        internal MemoryNode GetDefaultMachine()
        {
            var genericName = Lang.ReadString("MACHINE");

            var machine = GetDefaultMemoryNodeNode(MemoryStructure.NodeType.Machine);
            machine.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_Name, _defaultNodeId + GetNextId());
            return machine;
        }

        internal MemoryNode GetDefaultMeasurementPoint()
        {
            var genericName = Lang.ReadString("MEASURING_POINT");

            var measuringPoint = GetDefaultMemoryNodeNode(MemoryStructure.NodeType.MeasuringPoint);
            measuringPoint.NodeParameters.Add(MemoryStructure.NodeParameter.MeasuringPoint_Name, _defaultNodeId + GetNextId());
            return measuringPoint;
        }

        /// <summary>
        /// Builds a Ground node named through Ground_Name; it uses the same counter as every other
        /// default node.
        /// </summary>
        internal MemoryNode GetDefaultGrounding()
        {
            var genericName = Lang.ReadString("MEASURING_POINT");

            var measuringPoint = GetDefaultMemoryNodeNode(MemoryStructure.NodeType.Ground);
            measuringPoint.NodeParameters.Add(MemoryStructure.NodeParameter.Ground_Name, _defaultNodeId + GetNextId());
            return measuringPoint;
        }

        internal MemoryNode GetDefaultCircuit()
        {
            var genericName = Lang.ReadString("CIRCUIT");

            var circuit = GetDefaultMemoryNodeNode(MemoryStructure.NodeType.Circuit);
            circuit.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Name, _defaultNodeId + GetNextId());
            return circuit;
        }

        internal MemoryNode GetDefaultCustomer()
        {
            var genericName = Lang.ReadString("CUSTOMER");

            var customer = GetDefaultMemoryNodeNode(MemoryStructure.NodeType.Customer);
            customer.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Name, _defaultNodeId + GetNextId());
            return customer;
        }

        internal MemoryNode GetDefaultMedicalDevice()
        {
            var genericName = Lang.ReadString("MEDICAL_DEVICE");

            var medicalDevice = GetDefaultMemoryNodeNode(MemoryStructure.NodeType.MedicalDevice);
            medicalDevice.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Name, _defaultNodeId + GetNextId());
            return medicalDevice;
        }
    }
}
