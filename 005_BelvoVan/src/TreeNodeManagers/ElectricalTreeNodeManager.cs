/*
 * Converts in-memory electrical-installation data into XElement tree nodes, one node per customer,
 * facility, machine, protective device, circuit, conductor, device under test or similar entity.
 * CompleteTreeNode asks the node factory for an empty node of the requested
 * EasyTransferServiceModel, then picks the matching mapping table built in the constructor and
 * hands both to a filling routine. The device and medical-device routines first set the Id,
 * LocationId and, for devices, last-test elements, then pass the table to the inherited
 * CompleteNode. AddValueToNode writes a single value in one of three shapes: plain text, a
 * selection-string subtree, or a ranged-value subtree with nested SI prefix and unit elements.
 * Every nested subtree comes from the inherited _nodeFactory, which CreateNodeFactory here
 * supplies as an ElectricalTreeNodeFactory.
 */
using DataTypes.Components;
using static BriviNia.Structures.Base.MemoryStructure;
using BriviNia.Structures.Base;
using Helpers;
using BelvoVan.Components;
using BelvoVan.MemoryConverter;
using BelvoVan.TreeNodeFactories;
using BelvoVan.XmlDataTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BelvoVan.TreeNodeManagers
{
    /// <summary>
    /// Tree node manager for the electrical model family; each supported EasyTransferServiceModel
    /// gets its own property table and one filling path in CompleteTreeNode.
    /// </summary>
    internal class ElectricalTreeNodeManager : TreeNodeManager
    {
        /// <summary>
        /// Mapping tables, one per entity kind, each built once in the constructor and then only
        /// read. Each entry pairs a NodeParameter with a property enum value and an
        /// XmlNodeContainingMethod, which is the same kind AddValueToNode switches on.
        /// </summary>
        private List<XmlNodeProperty<CustomerProperties>> _customerProperties;
        private List<XmlNodeProperty<FacilityProperties>> _facilityProperties;
        private List<XmlNodeProperty<MachineProperties>> _machineProperties;
        /// <summary>
        /// Table for ordinary devices under test; it is used only by the
        /// EasyTransferDeviceUnderTest case of CompleteTreeNode.
        /// </summary>
        private List<XmlNodeProperty<DeviceUnderTestProperties>> _deviceUnderTest;
        /// <summary>
        /// Table for medical devices under test; it is used only by the
        /// EasyTransferMedicalDeviceUnderTest case, which goes through CompleteMedicalDeviceNode
        /// instead of CompleteDeviceNode.
        /// </summary>
        private List<XmlNodeProperty<MedicalDeviceUnderTestProperties>> _medicalDeviceUnderTest;
        private List<XmlNodeProperty<DistributionCabinetProperties>> _distributionCabinetProperties;
        private List<XmlNodeProperty<RcdProperties>> _rcdProperties;
        private List<XmlNodeProperty<RcboProperties>> _rcboProperties;
        private List<XmlNodeProperty<RcmProperties>> _rcmProperties;
        private List<XmlNodeProperty<ImdProperties>> _imdProperties;
        private List<XmlNodeProperty<CircuitProperties>> _circuitProperties;
        private List<XmlNodeProperty<EquipotentialBusBarProperties>> _equipotentialBusBarProperties;
        private List<XmlNodeProperty<EquipotentialConductorProperties>> _equipotentialConductorProperties;
        private List<XmlNodeProperty<GroundingProperties>> _groundingProperties;
        private List<XmlNodeProperty<ElectricalEquipmentProperties>> _electricalEquipmentProperties;
        private List<XmlNodeProperty<MeasuringPointProperties>> _measuringPointProperties;

        /// <summary>
        /// Fills every mapping table in a fixed order. Entry order inside a list is kept, so
        /// whatever walks a list later meets the entries in the order written here.
        /// </summary>
        public ElectricalTreeNodeManager()
        {
            // Every customer entry uses SimpleValue, so customer values are written as plain
            // element text. This table is the only one that CompleteTreeNode passes straight to
            // CompleteNode, skipping the Id, LocationId and last-test handling.
            _customerProperties = new List<XmlNodeProperty<CustomerProperties>>
            {
                // Customer Properties
                new XmlNodeProperty<CustomerProperties>(NodeParameter.Customer_Guid, CustomerProperties.Id, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<CustomerProperties>(NodeParameter.Customer_Name, CustomerProperties.Name, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<CustomerProperties>(NodeParameter.Customer_Id, CustomerProperties.Identification, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<CustomerProperties>(NodeParameter.Customer_Street, CustomerProperties.Street, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<CustomerProperties>(NodeParameter.Customer_Zip, CustomerProperties.Zip, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<CustomerProperties>(NodeParameter.Customer_City, CustomerProperties.City, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<CustomerProperties>(NodeParameter.Customer_Phone, CustomerProperties.PhoneNumber, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<CustomerProperties>(NodeParameter.Customer_Mail, CustomerProperties.EmailAddress, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<CustomerProperties>(NodeParameter.Customer_Comment, CustomerProperties.Remark, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<CustomerProperties>(NodeParameter.Customer_Country, CustomerProperties.Country, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<CustomerProperties>(NodeParameter.Customer_Fax, CustomerProperties.FaxNumber, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<CustomerProperties>(NodeParameter.Customer_HomePage, CustomerProperties.Url, XmlNodeContainingMethod.SimpleValue),
            };

            // Several NodeParameters in this table map to the same FacilityProperties.Name or
            // FacilityProperties.Identification, so a single property can have many source
            // parameters: provider, consumer, printout schema, installation, building and their
            // instance variants. Only voltage, frequency and remark have a single source.
            _facilityProperties = new List<XmlNodeProperty<FacilityProperties>>
            {
                // Provider Electrical Installation Properties
                new XmlNodeProperty<FacilityProperties>(NodeParameter.ProviderPiName, FacilityProperties.Name, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<FacilityProperties>(NodeParameter.ProviderPiIdentification, FacilityProperties.Identification, XmlNodeContainingMethod.SimpleValue),

                // Consumer Electrical Installation Properties
                new XmlNodeProperty<FacilityProperties>(NodeParameter.ConsumerPiName, FacilityProperties.Name, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<FacilityProperties>(NodeParameter.ConsumerPiIdentification, FacilityProperties.Identification, XmlNodeContainingMethod.SimpleValue),

                // Printout Schemas Properties
                new XmlNodeProperty<FacilityProperties>(NodeParameter.PrintoutSchemaName, FacilityProperties.Name, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<FacilityProperties>(NodeParameter.PrintoutSchemaIdentification, FacilityProperties.Identification, XmlNodeContainingMethod.SimpleValue),

                // Facility Properties
                new XmlNodeProperty<FacilityProperties>(NodeParameter.FacilityVoltage, FacilityProperties.NetVoltage, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<FacilityProperties>(NodeParameter.FacilityFrequency, FacilityProperties.NetFrequency, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<FacilityProperties>(NodeParameter.Installation_Comment, FacilityProperties.Remark, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<FacilityProperties>(NodeParameter.Installation_Name, FacilityProperties.Name, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<FacilityProperties>(NodeParameter.Installation_Id, FacilityProperties.Identification, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<FacilityProperties>(NodeParameter.Building_Name, FacilityProperties.Name, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<FacilityProperties>(NodeParameter.Building_Id, FacilityProperties.Identification, XmlNodeContainingMethod.SimpleValue),

                // Facility Instances Properties
                new XmlNodeProperty<FacilityProperties>(NodeParameter.ProviderPcName, FacilityProperties.Name, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<FacilityProperties>(NodeParameter.ProviderPcIdentification, FacilityProperties.Identification, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<FacilityProperties>(NodeParameter.ConsumerPcName, FacilityProperties.Name, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<FacilityProperties>(NodeParameter.ConsumerPcIdentification, FacilityProperties.Identification, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<FacilityProperties>(NodeParameter.PcPrintoutSchemaName, FacilityProperties.Name, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<FacilityProperties>(NodeParameter.PcPrintoutSchemaIdentification, FacilityProperties.Identification, XmlNodeContainingMethod.SimpleValue)
            };

            // Machine entries mix all three containing methods. Nominal current, wire count and
            // cross section become ranged-value subtrees, characteristic and cable type become
            // selection strings, and ids, names and remarks stay plain text.
            _machineProperties = new List<XmlNodeProperty<MachineProperties>>()
            {
                new XmlNodeProperty<MachineProperties>(NodeParameter.Machine_Id, MachineProperties.Identification, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<MachineProperties>(NodeParameter.Machine_Name, MachineProperties.Name, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<MachineProperties>(NodeParameter.Machine_NominalCurrent, MachineProperties.NominalCurrent, XmlNodeContainingMethod.RangedValue),
                new XmlNodeProperty<MachineProperties>(NodeParameter.Machine_Characteristic, MachineProperties.Characteristic, XmlNodeContainingMethod.SelectionString),
                new XmlNodeProperty<MachineProperties>(NodeParameter.Machine_WireType, MachineProperties.CableType, XmlNodeContainingMethod.SelectionString),
                new XmlNodeProperty<MachineProperties>(NodeParameter.Machine_WireCount, MachineProperties.NumbersOfWires, XmlNodeContainingMethod.RangedValue),
                new XmlNodeProperty<MachineProperties>(NodeParameter.Machine_Crosssection, MachineProperties.CrossSection, XmlNodeContainingMethod.RangedValue),
                new XmlNodeProperty<MachineProperties>(NodeParameter.Machine_Remark, MachineProperties.Remark, XmlNodeContainingMethod.SimpleValue)
            };

            _distributionCabinetProperties = new List<XmlNodeProperty<DistributionCabinetProperties>>()
            {
                new XmlNodeProperty<DistributionCabinetProperties>(NodeParameter.DistributionCabinet_Id, DistributionCabinetProperties.Identification, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<DistributionCabinetProperties>(NodeParameter.DistributionCabinet_Name, DistributionCabinetProperties.Name, XmlNodeContainingMethod.SimpleValue)
            };

            // RCD table. Characteristic and Type are selection strings, while both current ratings
            // are ranged values.
            _rcdProperties = new List<XmlNodeProperty<RcdProperties>>()
            {
                new XmlNodeProperty<RcdProperties>(NodeParameter.RCD_Id, RcdProperties.Identification, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<RcdProperties>(NodeParameter.RCD_Name, RcdProperties.Name, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<RcdProperties>(NodeParameter.RCD_Characteristic, RcdProperties.Characteristic, XmlNodeContainingMethod.SelectionString),
                new XmlNodeProperty<RcdProperties>(NodeParameter.RCD_NominalCurrent, RcdProperties.NominalCurrent, XmlNodeContainingMethod.RangedValue),
                new XmlNodeProperty<RcdProperties>(NodeParameter.RCD_NominalFaultCurrent, RcdProperties.NominalFaultCurrent, XmlNodeContainingMethod.RangedValue),
                new XmlNodeProperty<RcdProperties>(NodeParameter.RCD_Type, RcdProperties.Type, XmlNodeContainingMethod.SelectionString)
            };

            // The RCBO table reuses the six RCD_ parameters and adds four Circuit_ parameters, so
            // one RCBO node carries both the device ratings and the cable data.
            // Circuit_Characteristic goes to CircuitCharacteristic, which keeps it apart from the
            // RCD-side Characteristic.
            _rcboProperties = new List<XmlNodeProperty<RcboProperties>>()
            {
                new XmlNodeProperty<RcboProperties>(NodeParameter.RCD_Id, RcboProperties.Identification, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<RcboProperties>(NodeParameter.RCD_Name, RcboProperties.Name, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<RcboProperties>(NodeParameter.RCD_Characteristic, RcboProperties.Characteristic, XmlNodeContainingMethod.SelectionString),
                new XmlNodeProperty<RcboProperties>(NodeParameter.RCD_NominalCurrent, RcboProperties.NominalCurrent, XmlNodeContainingMethod.RangedValue),
                new XmlNodeProperty<RcboProperties>(NodeParameter.RCD_NominalFaultCurrent, RcboProperties.NominalFaultCurrent, XmlNodeContainingMethod.RangedValue),
                new XmlNodeProperty<RcboProperties>(NodeParameter.RCD_Type, RcboProperties.Type, XmlNodeContainingMethod.SelectionString),
                new XmlNodeProperty<RcboProperties>(NodeParameter.Circuit_CrossSection, RcboProperties.CrossSection, XmlNodeContainingMethod.RangedValue),
                new XmlNodeProperty<RcboProperties>(NodeParameter.Circuit_Characteristic, RcboProperties.CircuitCharacteristic, XmlNodeContainingMethod.SelectionString),
                new XmlNodeProperty<RcboProperties>(NodeParameter.Circuit_NumberOfConduction, RcboProperties.NumbersOfWires, XmlNodeContainingMethod.RangedValue),
                new XmlNodeProperty<RcboProperties>(NodeParameter.Circuit_TypeOfConduction, RcboProperties.CableType, XmlNodeContainingMethod.SelectionString)
            };

            // RCM table. The type parameter targets RcmProperties.RcmType, not a property named
            // Type as in the RCD and RCBO tables.
            _rcmProperties = new List<XmlNodeProperty<RcmProperties>>()
            {
                new XmlNodeProperty<RcmProperties>(NodeParameter.RCM_Id, RcmProperties.Identification, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<RcmProperties>(NodeParameter.RCM_Name, RcmProperties.Name, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<RcmProperties>(NodeParameter.RCM_NominalCurrent, RcmProperties.NominalCurrent, XmlNodeContainingMethod.RangedValue),
                new XmlNodeProperty<RcmProperties>(NodeParameter.RCM_Characteristic, RcmProperties.Characteristic, XmlNodeContainingMethod.SelectionString),
                new XmlNodeProperty<RcmProperties>(NodeParameter.RCM_NominalFaultCurrent, RcmProperties.NominalFaultCurrent, XmlNodeContainingMethod.RangedValue),
                new XmlNodeProperty<RcmProperties>(NodeParameter.RCM_Type, RcmProperties.RcmType, XmlNodeContainingMethod.SelectionString)
            };

            _imdProperties = new List<XmlNodeProperty<ImdProperties>>()
            {
                new XmlNodeProperty<ImdProperties>(NodeParameter.IMD_Id, ImdProperties.Identification, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<ImdProperties>(NodeParameter.IMD_Name, ImdProperties.Name, XmlNodeContainingMethod.SimpleValue)
            };

            // Circuit table. It uses the same Circuit_ parameters as the last four RCBO entries,
            // but targets CircuitProperties.
            _circuitProperties = new List<XmlNodeProperty<CircuitProperties>>()
            {
                new XmlNodeProperty<CircuitProperties>(NodeParameter.Circuit_Id, CircuitProperties.Identification, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<CircuitProperties>(NodeParameter.Circuit_Name, CircuitProperties.Name, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<CircuitProperties>(NodeParameter.Circuit_NominalCurrent, CircuitProperties.NominalCurrent, XmlNodeContainingMethod.RangedValue),
                new XmlNodeProperty<CircuitProperties>(NodeParameter.Circuit_CrossSection, CircuitProperties.CrossSection, XmlNodeContainingMethod.RangedValue),
                new XmlNodeProperty<CircuitProperties>(NodeParameter.Circuit_Characteristic, CircuitProperties.Characteristic, XmlNodeContainingMethod.SelectionString),
                new XmlNodeProperty<CircuitProperties>(NodeParameter.Circuit_NumberOfConduction, CircuitProperties.NumbersOfWires, XmlNodeContainingMethod.RangedValue),
                new XmlNodeProperty<CircuitProperties>(NodeParameter.Circuit_TypeOfConduction, CircuitProperties.CableType, XmlNodeContainingMethod.SelectionString)
            };

            _equipotentialBusBarProperties = new List<XmlNodeProperty<EquipotentialBusBarProperties>>()
            {
                new XmlNodeProperty<EquipotentialBusBarProperties>(NodeParameter.EpBusBar_Id, EquipotentialBusBarProperties.Identification, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<EquipotentialBusBarProperties>(NodeParameter.EpBusBar_Name, EquipotentialBusBarProperties.Name, XmlNodeContainingMethod.SimpleValue)
            };

            // The equipotential conductor carries cross section as a ranged value and cable type
            // as a selection string. The bus bar, grounding, IMD, distribution cabinet and
            // measuring point tables hold only Id and Name.
            _equipotentialConductorProperties = new List<XmlNodeProperty<EquipotentialConductorProperties>>()
            {
                new XmlNodeProperty<EquipotentialConductorProperties>(NodeParameter.EpConductor_Id, EquipotentialConductorProperties.Identification, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<EquipotentialConductorProperties>(NodeParameter.EpConductor_Name, EquipotentialConductorProperties.Name, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<EquipotentialConductorProperties>(NodeParameter.EpConductor_CrossSection, EquipotentialConductorProperties.CrossSection, XmlNodeContainingMethod.RangedValue),
                new XmlNodeProperty<EquipotentialConductorProperties>(NodeParameter.EpConductor_TypeOfConduction, EquipotentialConductorProperties.CableType, XmlNodeContainingMethod.SelectionString)
            };

            _groundingProperties = new List<XmlNodeProperty<GroundingProperties>>()
            {
                new XmlNodeProperty<GroundingProperties>(NodeParameter.Ground_Id, GroundingProperties.Identification, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<GroundingProperties>(NodeParameter.Ground_Name, GroundingProperties.Name, XmlNodeContainingMethod.SimpleValue)
            };

            // Electrical equipment uses the same wire-count, cross-section and cable-type pattern
            // as machines, plus a Type selection string.
            _electricalEquipmentProperties = new List<XmlNodeProperty<ElectricalEquipmentProperties>>()
            {
                new XmlNodeProperty<ElectricalEquipmentProperties>(NodeParameter.ElectricalEquipment_Id, ElectricalEquipmentProperties.Identification, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<ElectricalEquipmentProperties>(NodeParameter.ElectricalEquipment_Name, ElectricalEquipmentProperties.Name, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<ElectricalEquipmentProperties>(NodeParameter.ElectricalEquipment_Type, ElectricalEquipmentProperties.Type, XmlNodeContainingMethod.SelectionString),
                new XmlNodeProperty<ElectricalEquipmentProperties>(NodeParameter.ElectricalEquipment_WireCount, ElectricalEquipmentProperties.NumbersOfWires, XmlNodeContainingMethod.RangedValue),
                new XmlNodeProperty<ElectricalEquipmentProperties>(NodeParameter.ElectricalEquipment_CrossSection, ElectricalEquipmentProperties.CrossSection, XmlNodeContainingMethod.RangedValue),
                new XmlNodeProperty<ElectricalEquipmentProperties>(NodeParameter.ElectricalEquipment_ConductionType, ElectricalEquipmentProperties.CableType, XmlNodeContainingMethod.SelectionString)
            };

            _measuringPointProperties = new List<XmlNodeProperty<MeasuringPointProperties>>()
            {
                new XmlNodeProperty<MeasuringPointProperties>(NodeParameter.MeasuringPoint_Id, MeasuringPointProperties.Identification, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<MeasuringPointProperties>(NodeParameter.MeasuringPoint_Name, MeasuringPointProperties.Name, XmlNodeContainingMethod.SimpleValue)
            };

            // Device Under Test Properties
            _deviceUnderTest = new List<XmlNodeProperty<DeviceUnderTestProperties>>
            {
                // Device Identified by ID
                new XmlNodeProperty<DeviceUnderTestProperties>(NodeParameter.Device_Id, DeviceUnderTestProperties.Identification, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<DeviceUnderTestProperties>(NodeParameter.Device_Name, DeviceUnderTestProperties.Name, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<DeviceUnderTestProperties>(NodeParameter.Device_Type, DeviceUnderTestProperties.DeviceType, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<DeviceUnderTestProperties>(NodeParameter.Device_Type, DeviceUnderTestProperties.DutType, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<DeviceUnderTestProperties>(NodeParameter.Device_Manufacturer, DeviceUnderTestProperties.Manufacturer, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<DeviceUnderTestProperties>(NodeParameter.Device_SerialNumber, DeviceUnderTestProperties.SerialNumber, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<DeviceUnderTestProperties>(NodeParameter.Device_CostCentre, DeviceUnderTestProperties.CostCentre, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<DeviceUnderTestProperties>(NodeParameter.Device_Department, DeviceUnderTestProperties.Department, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<DeviceUnderTestProperties>(NodeParameter.Device_Comment, DeviceUnderTestProperties.Remark, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<DeviceUnderTestProperties>(NodeParameter.Device_Description, DeviceUnderTestProperties.Remark, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<DeviceUnderTestProperties>(NodeParameter.Device_TestingInterval, DeviceUnderTestProperties.TestingInterval, XmlNodeContainingMethod.SimpleValue)
            };

            // Mirrors the ordinary device table: Device_Type feeds both DeviceType and DutType,
            // and Device_Comment goes to Remark. Unlike the ordinary table, it has no
            // Device_Description entry, which there also targets Remark.
            _medicalDeviceUnderTest = new List<XmlNodeProperty<MedicalDeviceUnderTestProperties>>
            {
                // Device Identified by ID
                new XmlNodeProperty<MedicalDeviceUnderTestProperties>(NodeParameter.Device_Id, MedicalDeviceUnderTestProperties.Identification, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<MedicalDeviceUnderTestProperties>(NodeParameter.Device_Name, MedicalDeviceUnderTestProperties.Name, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<MedicalDeviceUnderTestProperties>(NodeParameter.Device_Type, MedicalDeviceUnderTestProperties.DeviceType, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<MedicalDeviceUnderTestProperties>(NodeParameter.Device_Type, MedicalDeviceUnderTestProperties.DutType, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<MedicalDeviceUnderTestProperties>(NodeParameter.Device_Manufacturer, MedicalDeviceUnderTestProperties.Manufacturer, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<MedicalDeviceUnderTestProperties>(NodeParameter.Device_SerialNumber, MedicalDeviceUnderTestProperties.SerialNumber, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<MedicalDeviceUnderTestProperties>(NodeParameter.Device_CostCentre, MedicalDeviceUnderTestProperties.CostCentre, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<MedicalDeviceUnderTestProperties>(NodeParameter.Device_Department, MedicalDeviceUnderTestProperties.Department, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<MedicalDeviceUnderTestProperties>(NodeParameter.Device_Comment, MedicalDeviceUnderTestProperties.Remark, XmlNodeContainingMethod.SimpleValue),
                new XmlNodeProperty<MedicalDeviceUnderTestProperties>(NodeParameter.Device_TestingInterval, MedicalDeviceUnderTestProperties.TestingInterval, XmlNodeContainingMethod.SimpleValue),
            };
        }

        /// <summary>
        /// Builds one complete node for the given model type from data. A model type with no case
        /// below still gets the factory's empty node, returned with nothing filled in.
        /// </summary>
        internal override XElement CompleteTreeNode(EasyTransferServiceModel type, MemoryNode data, TestingDeviceInfo deviceInfo)
        {
            // The empty node comes from the factory first, so every filling routine below edits
            // elements that already exist. Fields missing from this template are not created by
            // the routines shown here.
            var currentNode = _nodeFactory.CreateEmptyNodeWithAnytypeNode(type);
            // No default branch, so an unhandled type falls through to the return with the
            // template unchanged.
            switch (type)
            {
                // Customers
                case EasyTransferServiceModel.EasyTransferCustomerServiceModel:
                    // Customers go straight to the inherited CompleteNode, so their Id element is
                    // not replaced with a new GUID and no LocationId or last-test values are
                    // written.
                    CompleteNode(currentNode, data, _customerProperties);
                    break;

                case EasyTransferServiceModel.EasyTransferElectricalUnitServiceModel:
                    // The electrical unit model is filled from the facility table; no case here is
                    // named after facilities.
                    CompleteDeviceNode(currentNode, data, _facilityProperties);
                    break;

                // Machines
                case EasyTransferServiceModel.EasyTransferMachineServiceModel:
                    CompleteDeviceNode(currentNode, data, _machineProperties);
                    break;

                // Devices
                case EasyTransferServiceModel.EasyTransferDeviceUnderTest:
                    CompleteDeviceNode(currentNode, data, _deviceUnderTest);
                    break;

                // Medical devices
                case EasyTransferServiceModel.EasyTransferMedicalDeviceUnderTest:
                    // Medical devices take their own path. It sets Id, LocationId and the
                    // application-part counters, but not the last-test date or result.
                    CompleteMedicalDeviceNode(currentNode, data, _medicalDeviceUnderTest);
                    break;

                // Distribution cabinets
                case EasyTransferServiceModel.EasyTransferDistributionCabinetServiceModel:
                    CompleteDeviceNode(currentNode, data, _distributionCabinetProperties);
                    break;

                //RcdProperties
                case EasyTransferServiceModel.EasyTransferRcdServiceModel:
                    CompleteDeviceNode(currentNode, data, _rcdProperties);
                    break;

                //RcboProperties
                case EasyTransferServiceModel.EasyTransferRcboServiceModel:
                    CompleteDeviceNode(currentNode, data, _rcboProperties);
                    break;

                //RcmProperties
                case EasyTransferServiceModel.EasyTransferRcmServiceModel:
                    CompleteDeviceNode(currentNode, data, _rcmProperties);
                    break;

                //ImdProperties
                case EasyTransferServiceModel.EasyTransferImdServiceModel:
                    CompleteDeviceNode(currentNode, data, _imdProperties);
                    break;

                case EasyTransferServiceModel.EasyTransferCircuitServiceModel:
                    CompleteDeviceNode(currentNode, data, _circuitProperties);
                    break;

                case EasyTransferServiceModel.EasyTransferEquipotentialBusBarServiceModel:
                    CompleteDeviceNode(currentNode, data, _equipotentialBusBarProperties);
                    break;

                case EasyTransferServiceModel.EasyTransferEquipotentialConductorServiceModel:
                    CompleteDeviceNode(currentNode, data, _equipotentialConductorProperties);
                    break;

                case EasyTransferServiceModel.EasyTransferGroundingServiceModel:
                    CompleteDeviceNode(currentNode, data, _groundingProperties);
                    break;

                case EasyTransferServiceModel.EasyTransferElectricalEquipmentServiceModel:
                    CompleteDeviceNode(currentNode, data, _electricalEquipmentProperties);
                    break;

                case EasyTransferServiceModel.EasyTransferMeasuringPointServiceModel:
                    CompleteDeviceNode(currentNode, data, _measuringPointProperties);
                    break;
            }

            // The node was edited in place by the chosen routine, so the same instance created
            // above is returned.
            return currentNode;
        }

        /// <summary>
        /// Supplies the electrical-specific factory that the base class uses as _nodeFactory for
        /// templates and nested child elements.
        /// </summary>
        protected override TreeNodeFactory CreateNodeFactory()
        {
            return new ElectricalTreeNodeFactory();
        }

        /// <summary>
        /// Shared filling path for every non-customer, non-medical type. The order is last-test
        /// info, then a fresh Id, then LocationId, then the mapped properties from parameterList.
        /// </summary>
        private void CompleteDeviceNode<IzytronPropertyType>(XElement treeNode, MemoryNode data,
                                                             List<XmlNodeProperty<IzytronPropertyType>> parameterList)
        {
            // Runs before the mapping step. The date and result elements are found by local name
            // in the template, so this depends on the factory having created them.
            FillNodesWithLastTestingInfo(ref treeNode,data);

            // Takes the first direct child whose local name is Id, ignoring the namespace. If no
            // such child exists, the Id step is skipped without error.
            XElement idNode = treeNode.Elements().ToList().Where(x => string.Equals(x.Name.LocalName, "Id")).FirstOrDefault();
            if (idNode != null)
            {
                // A new GUID is generated on every call, so completing the same data twice gives
                // two nodes with different Ids.
                idNode.Value = Guid.NewGuid().ToString();
                XmlElementsControler.RemoveNullAtribute(idNode);
            }

            var locationId = treeNode.Elements().ToList().Where(x => string.Equals(x.Name.LocalName, "LocationId")).FirstOrDefault();
            if (locationId != null)
            {
                // When data is an IdentifiableMemoryNode, its own Id becomes the LocationId, which
                // links the new node to the memory node it came from.
                if (data is IdentifiableMemoryNode)
                {
                    var tmpData = (IdentifiableMemoryNode)data;
                    locationId.Value = tmpData.Id.ToString();
                }
                else
                {
                    // Non-identifiable data gets the default Guid value here, not a freshly
                    // generated one like the Id above.
                    locationId.Value = new Guid().ToString();
                }
                XmlElementsControler.RemoveNullAtribute(locationId);
            }


            // The mapped properties are applied last, after the structural fields are set.
            CompleteNode(treeNode, data, parameterList);
        }

        /// <summary>
        /// Copies the date and result of the last test from the memory node into the template's
        /// LastTestingDate and LastTestingResult elements, when those elements exist.
        /// </summary>
        private void FillNodesWithLastTestingInfo(ref XElement treeNode, MemoryNode node)
        {
            var lastTestingDateNode = treeNode.Elements().ToList().Where(x => string.Equals(x.Name.LocalName, "LastTestingDate")).FirstOrDefault();
            var lastTestingResultNode = treeNode.Elements().ToList().Where(x => string.Equals(x.Name.LocalName, "LastTestingResult")).FirstOrDefault();
            // Nothing is written unless the date element exists and NodesNameFiller returns a date
            // other than DateTime.MinValue. So data with no recorded test leaves both elements as
            // the template made them.
            if (lastTestingDateNode != null && NodesNameFiller.GetDateOfLastTest(node) != DateTime.MinValue)
            {
                XmlElementsControler.RemoveNullAtribute(lastTestingDateNode);
                // The date text goes through MeasurementNodeManager.GetProperDateTimeFormat, so it
                // takes that helper's format instead of the default DateTime.ToString output.
                lastTestingDateNode.Value = MeasurementNodeManager.GetProperDateTimeFormat(NodesNameFiller.GetDateOfLastTest(node).ToString());
                if(lastTestingResultNode != null)
                {
                    XmlElementsControler.RemoveNullAtribute(lastTestingResultNode);
                    // The result is written only when a date was written. It is looked up in
                    // MeasurementStepNodeManager.LastTestResults, and the entry is cast to short,
                    // so the element holds a number and not a name.
                    lastTestingResultNode.Value = ((short)MeasurementStepNodeManager.LastTestResults[NodesNameFiller.GetResultOfLastTest(node)]).ToString();
                }
            }
        }

        /// <summary>
        /// Same Id and LocationId handling as CompleteDeviceNode, but without the last-test step.
        /// It also resets the three application-part counters before the mapped properties are
        /// applied.
        /// </summary>
        private void CompleteMedicalDeviceNode<IzytronPropertyType>(XElement treeNode, MemoryNode data,
                                                             List<XmlNodeProperty<IzytronPropertyType>> parameterList)
        {
            
            XElement idNode = treeNode.Elements().ToList().Where(x => string.Equals(x.Name.LocalName, "Id")).FirstOrDefault();
            if (idNode != null)
            {
                idNode.Value = Guid.NewGuid().ToString();
                XmlElementsControler.RemoveNullAtribute(idNode);
            }

            var locationId = treeNode.Elements().ToList().Where(x => string.Equals(x.Name.LocalName, "LocationId")).FirstOrDefault();
            if (locationId != null)
            {
                if(data is IdentifiableMemoryNode)
                {
                    var tmpData = (IdentifiableMemoryNode)data;
                    locationId.Value = tmpData.Id.ToString();
                }
                else
                {
                    locationId.Value = new Guid().ToString();
                }
                XmlElementsControler.RemoveNullAtribute(locationId);
            }

            // The three counters are looked up by local name, and each one that exists is set
            // independently to the text 0. Because CompleteNode runs afterwards, a table entry
            // targeting one of them could overwrite that 0.
            var applicationPartCountB = treeNode.Elements().ToList().Where(x => string.Equals(x.Name.LocalName, "ApplicationPartCountB")).FirstOrDefault();
            var applicationPartCountBf = treeNode.Elements().ToList().Where(x => string.Equals(x.Name.LocalName, "ApplicationPartCountBf")).FirstOrDefault();
            var applicationPartCountCf = treeNode.Elements().ToList().Where(x => string.Equals(x.Name.LocalName, "ApplicationPartCountCf")).FirstOrDefault();
            if (applicationPartCountB != null)
            {
                applicationPartCountB.Value = 0.ToString();
                XmlElementsControler.RemoveNullAtribute(applicationPartCountB);
            }

            if (applicationPartCountBf != null)
            {
                applicationPartCountBf.Value = 0.ToString();
                XmlElementsControler.RemoveNullAtribute(applicationPartCountBf);
            }

            if (applicationPartCountCf != null)
            {
                applicationPartCountCf.Value = 0.ToString();
                XmlElementsControler.RemoveNullAtribute(applicationPartCountCf);
            }

            // Runs last, as in CompleteDeviceNode.
            CompleteNode(treeNode, data, parameterList);
        }

        /// <summary>
        /// Override that writes one value into an element. It applies the null-attribute removal
        /// first, then picks the element shape from containingMethod.
        /// </summary>
        protected override void AddValueToNode(XElement nodeToAddValue, string value, XmlNodeContainingMethod containingMethod)
        {
            XmlElementsControler.RemoveNullAtribute(nodeToAddValue);
            // No default branch, so an unknown containing method writes no value at all; only the
            // preceding RemoveNullAtribute call takes effect.
            switch (containingMethod)
            {
                case XmlNodeContainingMethod.SimpleValue:
                    AddSimpleValueToNode(nodeToAddValue, value);
                    break;

                case XmlNodeContainingMethod.SelectionString:
                    AddSelectionStringValueToNode(nodeToAddValue, value);
                    break;

                case XmlNodeContainingMethod.RangedValue:
                    AddSelectionRangedValueToNode(nodeToAddValue, value);
                    break;
            }
        }

        /// <summary>
        /// Turns the element into a selection-string subtree. It adds a type attribute naming
        /// EasyTransferSelectionStringServiceModel, appends the factory's template children, and
        /// puts the value into the SelectionRepresentation child.
        /// </summary>
        protected void AddSelectionStringValueToNode(XElement nodeToAddValue, string value)
        {
            // The attribute name is "type" in the i namespace from XmlNamespaces, and its value is
            // the model name, so the element states which nested model its children follow.
            XAttribute newAtt = new XAttribute(XmlNamespaces.Namespaces[IzytronXmlNamespace.i] + "type", EasyTransferServiceModel.EasyTransferSelectionStringServiceModel.ToString());
            nodeToAddValue.Add(newAtt);

            // A fresh child set is requested on every call, so each value gets its own elements.
            var childNodes = this._nodeFactory.CreateEmptyTreeNodeChilds(EasyTransferServiceModel.EasyTransferSelectionStringServiceModel);
            // The representation child is filled before the children are attached. Setting the
            // value works either way, because the list holds the same element objects that get
            // added.
            var element = childNodes.Where(x => string.Equals(x.Name.LocalName, EasyTransferSelectionStringProperties.SelectionRepresentation.ToString())).FirstOrDefault();
            if (element != null)
            {
                element.Value = value;
                XmlElementsControler.RemoveNullAtribute(element);
            }

            // If an Add throws, the error is logged and the remaining children are not attached.
            // The method still continues to the final RemoveNullAtribute.
            try
            {
                for (int i = 0; i < childNodes.Count; i++)
                {
                    nodeToAddValue.Add(childNodes[i]);
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }
            // RemoveNullAtribute runs again after the type attribute and children have been added.
            XmlElementsControler.RemoveNullAtribute(nodeToAddValue);
        }

        /// <summary>
        /// Builds the selection-ranged shape. The element gets a type attribute for
        /// EasyTransferSelectionRangedServiceModel and the factory's child set, and its ValueRanged
        /// child is then expanded by CompleeteValueRangedNode.
        /// </summary>
        protected void AddSelectionRangedValueToNode(XElement nodeToAddValue, string value)
        {
            XAttribute newAtt = new XAttribute(XmlNamespaces.Namespaces[IzytronXmlNamespace.i] + "type", EasyTransferServiceModel.EasyTransferSelectionRangedServiceModel.ToString());
            nodeToAddValue.Add(newAtt);

            // The children are attached before ValueRanged is looked up. Editing that child
            // through the childNodes list afterwards only reaches the attached element if Add did
            // not copy it; LINQ to XML copies a node only when it already has a parent.
            var childNodes = this._nodeFactory.CreateEmptyTreeNodeChilds(EasyTransferServiceModel.EasyTransferSelectionRangedServiceModel);
            try
            {
                for (int i = 0; i < childNodes.Count; i++)
                {
                    nodeToAddValue.Add(childNodes[i]);
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }
            XmlElementsControler.RemoveNullAtribute(nodeToAddValue);

            // If the template has no ValueRanged child, the value is dropped, and only the type
            // attribute and empty children remain.
            var valueRangedNode = childNodes.Where(x => string.Equals(x.Name.LocalName, EasyTransferSelectionRangedProperties.ValueRanged.ToString())).FirstOrDefault();
            if (valueRangedNode != null)
            {
                CompleeteValueRangedNode(valueRangedNode, value);
            }
        }

        /// <summary>
        /// Fills a ValueRanged element with a ranged-value subtree. The children are Name with the
        /// raw text, Precision 0, RangerResult WithinRange, a Prefix subtree and a Unit subtree
        /// (both SI), and Value with the parsed number. Each child is looked up by local name and
        /// skipped if the template lacks it.
        /// </summary>
        protected void CompleeteValueRangedNode(XElement valueRangedNode, string value)
        {
            XAttribute newAtt = new XAttribute(XmlNamespaces.Namespaces[IzytronXmlNamespace.i] + "type", EasyTransferServiceModel.EasyTransferRangedValueServiceModel.ToString());
            
            valueRangedNode.Add(newAtt);

            // The children are attached before they are filled, so the later edits rely on the
            // same unparented-element rule as in AddSelectionRangedValueToNode.
            var childNodes = this._nodeFactory.CreateEmptyTreeNodeChilds(EasyTransferServiceModel.EasyTransferRangedValueServiceModel);
            try
            {
                for (int i = 0; i < childNodes.Count; i++)
                {
                    valueRangedNode.Add(childNodes[i]);
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }
            XmlElementsControler.RemoveNullAtribute(valueRangedNode);

            // Name gets the incoming text unchanged, unit and prefix included. Only the Value
            // child below gets the parsed number.
            var nameNode = childNodes.Where(x => string.Equals(x.Name.LocalName, EasyTransferRangedValueProperties.Name.ToString())).FirstOrDefault();
            if (nameNode != null)
            {
                nameNode.Value = value;
                XmlElementsControler.RemoveNullAtribute(nameNode);
            }

            // Precision and RangerResult are fixed texts that do not depend on value, so they are
            // written even when value is empty.
            var precisionNode = childNodes.Where(x => string.Equals(x.Name.LocalName, EasyTransferRangedValueProperties.Precision.ToString())).FirstOrDefault();
            if (precisionNode != null)
            {
                precisionNode.Value = "0";
                XmlElementsControler.RemoveNullAtribute(precisionNode);
            }

            var rangerResultNode = childNodes.Where(x => string.Equals(x.Name.LocalName, EasyTransferRangedValueProperties.RangerResult.ToString())).FirstOrDefault();
            if (rangerResultNode != null)
            {
                rangerResultNode.Value = "WithinRange";
                XmlElementsControler.RemoveNullAtribute(rangerResultNode);
            }

            // The Prefix child is typed as EasyTransferSIPrefixServiceModel and gets its own fresh
            // child set. That set is filled first and then attached, the reverse of the order used
            // for the parent.
            var rangedValuePrefixNode = childNodes.Where(x => string.Equals(x.Name.LocalName, EasyTransferRangedValueProperties.Prefix.ToString())).FirstOrDefault();
            if(rangedValuePrefixNode != null)
            {
                var siPrefixChildNodes = this._nodeFactory.CreateEmptyTreeNodeChilds(EasyTransferServiceModel.EasyTransferSIPrefixServiceModel);

                XAttribute siPrefixAtt = new XAttribute(XmlNamespaces.Namespaces[IzytronXmlNamespace.i] + "type", EasyTransferServiceModel.EasyTransferSIPrefixServiceModel.ToString());
                rangedValuePrefixNode.Add(siPrefixAtt);
                XmlElementsControler.RemoveNullAtribute(rangedValuePrefixNode);

                var powerNode = siPrefixChildNodes.Where(x => string.Equals(x.Name.LocalName, EasyTransferSIPrefixProperties.FactorAsPowerOfTen.ToString())).FirstOrDefault();
                // The value is parsed once into a UnitNumber and reused for power, prefix name,
                // representation and symbol.
                var numValue = new UnitNumber(value);
                // FactorAsPowerOfTen is written whenever the value is non-empty, even when the
                // parsed prefix is none.
                if (powerNode != null && !String.IsNullOrEmpty(value))
                {
                    powerNode.Value = Convert.ToString(numValue.Power);
                    XmlElementsControler.RemoveNullAtribute(powerNode);
                }

                var prefixNode = siPrefixChildNodes.Where(x => string.Equals(x.Name.LocalName, EasyTransferSIPrefixProperties.Name.ToString())).FirstOrDefault();
                // Name and Representation are both written with the same prefix enum name, and
                // only when the prefix is not UnitNumber.SIPrefix.none. For example, a plain
                // number with no prefix leaves both children as the template made them, while
                // power and symbol are still set.
                if (prefixNode != null && !String.IsNullOrEmpty(value) && numValue.Prefix != UnitNumber.SIPrefix.none)
                {
                    prefixNode.Value = Convert.ToString(numValue.Prefix.ToString());
                    XmlElementsControler.RemoveNullAtribute(prefixNode);
                }

                var representationNode = siPrefixChildNodes.Where(x => string.Equals(x.Name.LocalName, EasyTransferSIPrefixProperties.Representation.ToString())).FirstOrDefault();
                if (representationNode != null && !String.IsNullOrEmpty(value) && numValue.Prefix != UnitNumber.SIPrefix.none)
                {
                    representationNode.Value = Convert.ToString(numValue.Prefix.ToString());
                    XmlElementsControler.RemoveNullAtribute(representationNode);
                }

                // The symbol is written for any non-empty value, whatever the prefix, so with
                // prefix none it holds whatever PrefixSymbol returns.
                var siSymbol = siPrefixChildNodes.Where(x => string.Equals(x.Name.LocalName, EasyTransferSIPrefixProperties.Symbol.ToString())).FirstOrDefault();
                if (siSymbol != null && !String.IsNullOrEmpty(value))
                {
                    siSymbol.Value = Convert.ToString(numValue.PrefixSymbol);
                    XmlElementsControler.RemoveNullAtribute(siSymbol);
                }
                // The prefix children are attached one at a time, and RemoveNullAtribute is
                // applied to each after it is added. If one Add fails, the error is logged and the
                // rest are skipped.
                try
                {
                    for (int i = 0; i < siPrefixChildNodes.Count; i++)
                    {
                        rangedValuePrefixNode.Add(siPrefixChildNodes[i]);
                        XmlElementsControler.RemoveNullAtribute(siPrefixChildNodes[i]);
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                }
            }

            // The Unit child gets the EasyTransferSIUnitServiceModel type and the factory's
            // template children, but none of them receive a value from the input. Only the type
            // attribute and the structure are written.
            var unitNode = childNodes.Where(x => string.Equals(x.Name.LocalName, EasyTransferRangedValueProperties.Unit.ToString())).FirstOrDefault();
            if(unitNode != null)
            {
                var unitChildNodes = this._nodeFactory.CreateEmptyTreeNodeChilds(EasyTransferServiceModel.EasyTransferSIUnitServiceModel);
                

                XAttribute siPrefixAtt = new XAttribute(XmlNamespaces.Namespaces[IzytronXmlNamespace.i] + "type", EasyTransferServiceModel.EasyTransferSIUnitServiceModel.ToString());
                unitNode.Add(siPrefixAtt);
                XmlElementsControler.RemoveNullAtribute(unitNode);

                try
                {
                    for (int i = 0; i < unitChildNodes.Count; i++)
                    {
                        unitNode.Add(unitChildNodes[i]);
                        XmlElementsControler.RemoveNullAtribute(unitChildNodes[i]);
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                }
            }

            // Value is filled only for non-empty input, so empty input leaves this child as the
            // template made it.
            var valueNode = childNodes.Where(x => string.Equals(x.Name.LocalName, EasyTransferRangedValueProperties.Value.ToString())).FirstOrDefault();
            if (valueNode != null && !String.IsNullOrEmpty(value))
            {
                var numValue = new UnitNumber(value);
                // The parsed number is converted with the current culture and then any comma is
                // replaced by a dot. For example, text that converts to 1,5 is stored as 1.5, so
                // the decimal separator does not depend on the machine's culture.
                valueNode.Value = Convert.ToString(numValue.Number).Replace(',', '.');
                XmlElementsControler.RemoveNullAtribute(valueNode);
            }
        }
    }
}
