/*
 * Describes a block of memory as a MemoryType plus two lists, one of MemoryNode items and one of
 * SettingsNode items. It also nests the enums that name evaluation results, limit comparison
 * signs, memory kinds, node parameters, node types and protection classes. The two constructors
 * fill different fields: the typed one sets only the memory type, the parameterless one only the
 * lists. Callers therefore pick one and assign the rest through the properties. All three
 * properties are plain get/set wrappers with no checks.
 */
using System.Collections.Generic;

namespace BriviNia.Structures.Base
{
    public partial class MemoryStructure
    {
        /// <summary>
        /// When the parameterless constructor runs, this keeps its default of NoMemoryAvailable,
        /// the first enum member with value 0, because that constructor never assigns it.
        /// </summary>
        private MemoryType _structureType;
        /// <summary>
        /// This is null after the typed constructor and an empty list after the parameterless one.
        /// </summary>
        private List<MemoryNode> _memoryNodes;
        private List<SettingsNode> _settingNodes;

        /// <summary>
        /// The type can change after construction independently of the lists, and nothing here
        /// keeps the type and the list contents consistent with each other.
        /// </summary>
        public MemoryType StructureType
        {
            get
            {
                return _structureType;
            }
            set
            {
                _structureType = value;
            }
        }

        /// <summary>
        /// Only the type is assigned, so MemoryNodes and SettingNodes stay null until a caller sets
        /// them. Calling Add on either list straight after this constructor throws a
        /// NullReferenceException.
        /// </summary>
        public MemoryStructure(MemoryType structureType)
        {
            _structureType = structureType;
        }

        /// <summary>
        /// The getter returns the stored list itself, so items added through it change this
        /// structure directly. The setter replaces the reference, so a list obtained earlier is no
        /// longer the one this object holds.
        /// </summary>
        public List<MemoryNode> MemoryNodes
        {
            get
            {
                return _memoryNodes;
            }
            set
            {
                _memoryNodes = value;
            }
        }

        /// <summary>
        /// The setter stores whatever reference it is given, including null, and later reads return
        /// that same reference.
        /// </summary>
        public List<SettingsNode> SettingNodes
        {
            get
            {
                return _settingNodes;
            }
            set
            {
                _settingNodes = value;
            }
        }

        /// <summary>
        /// Creates both lists empty so nodes can be appended at once. StructureType stays at
        /// NoMemoryAvailable until it is set.
        /// </summary>
        public MemoryStructure()
        {
            _memoryNodes = new List<MemoryNode>();
            _settingNodes = new List<SettingsNode>();
        }

        /// <summary>
        /// Values are explicit, so a stored or cast integer maps back to one result. For example,
        /// (Evaluate)(-1) is FAIL, and default(Evaluate) is SKIP because SKIP holds 0.
        /// </summary>
        public enum Evaluate
        {
            PASS = 1,
            FAIL = -1,
            SKIP = 0,
            OTHER = 2
        }

        /// <summary>
        /// Members take implicit values 0 to 8 in declaration order, with None at 0 as the default.
        /// Inserting a member would shift the number of every member after it.
        /// </summary>
        public enum LimitSign
        {
            None,
            Greater,
            GreaterOrEqual,
            Lesser,
            LesserOrEqual,
            AbsGreater,
            AbsGreaterOrEqual,
            AbsLesser,
            AbsLesserOrEqual
        }

        /// <summary>
        /// NoMemoryAvailable holds 0, so it is the value an unassigned field of this type reads as.
        /// </summary>
        public enum MemoryType
        {
            NoMemoryAvailable,
            CELLS,
            BANKSANDCELLS,
            TREE,
            LOGGER,
            SNAPSHOT,
            Settings,
            Files
        }

        /// <summary>
        /// Numbering is implicit, from Customer_Guid at 0 up to MsgLen as the last member. Any
        /// integer kept for one of these members is tied to its position, and reordering or
        /// inserting members changes the number of every later one.
        /// </summary>
        public enum NodeParameter
        {
            Customer_Guid,
            Customer_Name,
            Customer_Id,
            Customer_Street,
            Customer_Zip,
            Customer_City,
            Customer_Phone,
            Customer_Mail,
            Customer_Comment,
            Customer_Country,
            Customer_Fax,
            Customer_HomePage,
            Property_Name,
            Property_Id,
            Property_Address,
            Property_Zip,
            Property_City,
            Plane_Name,
            Plane_Id,
            Building_Name,
            Building_Id,
            Building_Street,
            Building_Zip,
            Building_City,
            Building_Mains,
            Building_MainsVoltage,
            Building_MainsFrequency,
            Building_MeterNumber,
            Building_MeterReading,
            Building_Remark,
            Group_Name,
            Group_Id,
            Room_Name,
            Room_Id,
            Room_Length,
            Room_Width,
            Room_Height,
            Room_Areanet,
            Room_Volumenet,
            Room_FlooringType,
            Room_FlooringManufacturer,
            Room_FlooringIdentity,
            Room_FlooringColor,
            Device_Description,
            Device_Name,
            Device_Id,
            Device_Type,
            Device_Information,
            Device_Manufacturer,
            Device_SerialNumber,
            Device_CostCentre,
            Device_CalibrationDate,
            Device_Department,
            Device_Comment,
            TestSequence_Tester,
            TestSequence_Time,
            TestSequence_SequenceName,
            TestSequence_Evaluation,
            TestSequence_ProtectionClass,
            TestSequence_MeasurementMode,
            TestSequence_Connection,
            TestSequence_UsedMeter,
            TestSequence_Comment,
            Test_Name,
            Test_TxtAttrib,
            DistributionCabinet_Id,
            DistributionCabinet_Name,
            DistributionCabinet_NominalCurrent,
            DistributionCabinet_Characteristic,
            DistributionCabinet_WireType,
            DistributionCabinet_WireCount,
            DistributionCabinet_Crosssection,
            RCD_Id,
            RCD_Name,
            RCD_Characteristic,
            RCD_NominalCurrent,
            RCD_NominalFaultCurrent,
            RCD_Type,
            Circuit_Id,
            Circuit_Name,
            Circuit_NominalCurrent,
            Circuit_TypeOfConduction,
            Circuit_NumberOfConduction,
            Circuit_CrossSection,
            Circuit_Characteristic,
            ElectricalEquipment_Id,
            ElectricalEquipment_Name,
            ElectricalEquipment_Type,
            ElectricalEquipment_WireCount,
            ElectricalEquipment_CrossSection,
            ElectricalEquipment_ConductionType,
            Machine_Id,
            Machine_Name,
            Machine_NominalCurrent,
            Machine_Characteristic,
            Machine_WireType,
            Machine_WireCount,
            Machine_Crosssection,
            Machine_Remark,
            Ground_Id,
            Ground_Name,
            Installation_Id,
            Installation_Name,
            Installation_Comment,
            EpConductor_Id,
            EpConductor_Name,
            EpConductor_CrossSection,
            EpConductor_TypeOfConduction,
            EpBusBar_Id,
            EpBusBar_Name,
            MeasuringPoint_Id,
            MeasuringPoint_Name,
            IMD_Id,
            IMD_Name,
            RCM_Id,
            RCM_Name,
            RCM_NominalCurrent,
            RCM_Characteristic,
            RCM_NominalFaultCurrent,
            RCM_Type,
            Device_TestingInterval,
            // Parameters the 005 export reads that no member above stands for: facility supply
            // data, sequence description and step comment, ETC profile fields, MIC10k1 fields,
            // ETC location fields, and the two "not found" results of the name scans.
            ProviderPiName,
            ProviderPiIdentification,
            ConsumerPiName,
            ConsumerPiIdentification,
            PrintoutSchemaName,
            PrintoutSchemaIdentification,
            FacilityVoltage,
            FacilityFrequency,
            ProviderPcName,
            ProviderPcIdentification,
            ConsumerPcName,
            ConsumerPcIdentification,
            PcPrintoutSchemaName,
            PcPrintoutSchemaIdentification,
            Description,
            COMMENT,
            MachBlock,
            MachLoc,
            MachMod,
            MachUrl,
            MachLimitDeg1,
            MachLimitDeg2,
            DistrBlock,
            DistrLoc,
            DistrMod,
            DistrUrl,
            DistrLimitDeg1,
            DistrLimitDeg2,
            CircuitBlock,
            CircuitLoc,
            CircuitMod,
            CircuitLimitDeg,
            CircuitLimitVa1,
            System_Name,
            Connection_ConnDsc,
            Test_Type,
            Label_Text,
            MessStelle_RecNo,
            MessStelle_Date,
            location,
            locationBuilding,
            locationGroup,
            locationUnit,
            locationWeight,
            symbol,
            building,
            group,
            unit,
            weight,
            ParameterError,
            MsgLen,
        }

        /// <summary>
        /// Room holds 0, so an unassigned NodeType reads as Room rather than as a neutral value. As
        /// with NodeParameter, the numbers follow declaration order.
        /// </summary>
        public enum NodeType
        {
            Room,
            Customer,
            Property,
            Group,
            Building,
            Device,
            MedicalDevice,
            TestSequence,
            Test,
            DistributionCabinet,
            RCD,
            Circuit,
            Plane,
            ElectricalEquipment,
            Machine,
            Ground,
            Installation,
            EpConductor,
            EpBusBar,
            MeasuringPoint,
            IMD,
            RCM,
            RCBO,
            // Node types the 005 export uses that no member above stands for: the "no default
            // node" result and the MIC10k1 system, connection and test result levels.
            MinorDefault,
            System,
            Connection,
            TestResult
        }

        /// <summary>
        /// UNKNOWN holds 0 and is the default. The combined members are separate values, not bit
        /// flags: FIRST | SECOND gives 3, which is THIRD, not FIRST_WITH_SECOND.
        /// </summary>
        public enum ProtectionClass
        {
            UNKNOWN,
            FIRST,
            SECOND,
            THIRD,
            BATTERY,
            FIRST_WITH_SECOND,
            FIRST_WITH_THIRD,
            SECOND_WITH_THIRD,
            FIRST_SECOND_THIRD
        }
    }
}
