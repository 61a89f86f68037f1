/*
 * Enums naming fields of EasyTransfer XML records: property indices for circuits, complex
 * measurements, customers, devices under test, distribution cabinets and ranged values, SI
 * prefixes and units, and the two selection kinds. ContainingTagName lists the element names that
 * child nodes are placed under, and CustomerMainRootType lists four root categories.
 */
namespace BelvoVan.XmlDataTypes
{
    /// <summary>
    /// Shares values 0 to 19 with DeviceUnderTestProperties and DistributionCabinetProperties; like
    /// the cabinet enum, it continues with Devices = 20 before its cable and protection fields.
    /// </summary>
    internal enum CircuitProperties : short
    {
        Changed = 0,
        ChangedBy = 1,
        Created = 2,
        CreatedBy = 3,
        Id = 4,
        Identification = 5,
        Name = 6,
        Remark = 7,
        CostCentre = 8,
        Department = 9,
        DeviceStatus = 10,
        DeviceType = 11,
        LastTestingDate = 12,
        LastTestingResult = 13,
        LocationId = 14,
        Manufacturer = 15,
        Measurements = 16,
        NextTestingDate = 17,
        SerialNumber = 18,
        TestingInterval = 19,
        Devices = 20,
        CableType = 21,
        Characteristic = 22,
        CrossSection = 23,
        NominalCurrent = 24,
        NumbersOfWires = 25,
        PoleCount = 26,
    }

    /// <summary>
    /// Members run in alphabetical order, so Id is 6 here rather than 4 as in the record enums.
    /// </summary>
    internal enum ComplexMeasurement : short
    {
        BaseSequenceVersion = 0,
        Changed = 1,
        ChangedBy = 2,
        Comment = 3,
        Created = 4,
        CreatedBy = 5,
        Id = 6,
        IsContainer = 7,
        MeasurementSteps = 8,
        Measurements = 9,
        Name = 10,
        Parameters = 11,
        Representation = 12,
        Result = 13,
        TestTime = 14,
        Tester = 15,
    }

    /// <summary>
    /// Has no explicit values, so members count from 0 in declared order. IMeterParser compares
    /// each name, through ToString, with element local names, so renaming a member changes which
    /// XML element matches.
    /// </summary>
    public enum ContainingTagName : short
    {
        EasyTransferDeviceDataServiceModel,
        Devices,
        MedicalDevices,
        CrossSection,
        ValueRanged,
        Prefix,
        Unit,
        ElectricalEquipmentProtectionClass,
        NumbersOfWires,
        Type,
        GroundType,
        Material,
        Purpose,
        CableType,
        LeadMaterial,
        Characteristic,
        NominalCurrent,
        NominalFaultCurrent,
        RcmType,
        LeadCount,
        LeadType,
        NetSystem,
        ProtectionClassId,
        NetFrequency,
        LeadInType,
        MachineProtectionClass,
        /// <summary>
        /// In IMeterParser's container map, Measurements holds TestSequence children and
        /// MeasurementSteps holds Test children.
        /// </summary>
        Measurements,
        MeasurementSteps,
        Buildings,
        Items,
        Rooms,
        Locations
    }

    /// <summary>
    /// Implicit values 0 to 3 in declared order.
    /// </summary>
    public enum CustomerMainRootType : short
    {
        Facility,
        Machine,
        Device,
        Minor
    }

    /// <summary>
    /// Shares every value with PropertyProperties, which adds Buildings = 19.
    /// </summary>
    internal enum CustomerProperties : short
    {
        Changed = 0,
        ChangedBy = 1,
        Created = 2,
        CreatedBy = 3,
        Id = 4,
        Identification = 5,
        Name = 6,
        Remark = 7,
        City = 8,
        Country = 9,
        Devices = 10,
        EmailAddress = 11,
        FaxNumber = 12,
        PhoneNumber = 13,
        PostOfficeBox = 14,
        Street = 15,
        Url = 16,
        VatId = 17,
        Zip = 18,
    }

    /// <summary>
    /// From 20 on it lists ratings and protection fields, where circuits and cabinets place Devices
    /// at 20.
    /// </summary>
    internal enum DeviceUnderTestProperties : short
    {
        Changed = 0,
        ChangedBy = 1,
        Created = 2,
        CreatedBy = 3,
        Id = 4,
        Identification = 5,
        Name = 6,
        Remark = 7,
        CostCentre = 8,
        Department = 9,
        DeviceStatus = 10,
        DeviceType = 11,
        LastTestingDate = 12,
        LastTestingResult = 13,
        LocationId = 14,
        Manufacturer = 15,
        Measurements = 16,
        NextTestingDate = 17,
        SerialNumber = 18,
        TestingInterval = 19,
        NominalCurrent = 20,
        NominalFrequency = 21,
        NominalPower = 22,
        NominalVoltage = 23,
        CeMark = 24,
        CrossSection = 25,
        DutType = 26,
        EnergySupply = 27,
        HasHeatingElements = 28,
        LeadCount = 29,
        PowerFactor = 30,
        ProtectionCategoryIp = 31,
        ProtectionClass = 32,
        RcdKind = 33,
        RcdType = 34,
        ResidualCurrent = 35,
        SecondaryVoltage = 36,
        SecondaryVoltageKind = 37,
        UtilizationCategory = 38,
        WireKind = 39,
    }

    /// <summary>
    /// Values 8 to 19 match the circuit and device enums; cabinet-specific fields start at 21.
    /// </summary>
    internal enum DistributionCabinetProperties : short
    {
        Changed = 0,
        ChangedBy = 1,
        Created = 2,
        CreatedBy = 3,
        Id = 4,
        Identification = 5,
        Name = 6,
        Remark = 7,
        CostCentre = 8,
        Department = 9,
        DeviceStatus = 10,
        DeviceType = 11,
        LastTestingDate = 12,
        LastTestingResult = 13,
        LocationId = 14,
        Manufacturer = 15,
        Measurements = 16,
        NextTestingDate = 17,
        SerialNumber = 18,
        TestingInterval = 19,
        Devices = 20,
        DistributorKind = 21,
        InstallationKind = 22,
        Material = 23,
        NetSystem = 24,
        ProtectionClassId = 25,
        ProtectionKind = 26,
    }

    /// <summary>
    /// Matches the record enums for 0 to 4, but Name comes at 5 because there is no Identification
    /// field.
    /// </summary>
    internal enum EasyTransferRangedValueProperties : short
    {
        Changed = 0,
        ChangedBy = 1,
        Created = 2,
        CreatedBy = 3,
        Id = 4,
        Name = 5,
        Precision = 6,
        Prefix = 7,
        RangerResult = 8,
        Unit = 9,
        Value = 10,
    }

    internal enum EasyTransferSIPrefixProperties : short
    {
        FactorAsPowerOfTen = 0,
        Name = 1,
        Representation = 2,
        Symbol = 3,
    }

    /// <summary>
    /// Consists of the prefix fields without FactorAsPowerOfTen, so each value is one lower: Name
    /// is 0 here and 1 in the prefix enum.
    /// </summary>
    internal enum EasyTransferSIUnitProperties : short
    {
        Name = 0,
        Representation = 1,
        Symbol = 2,
    }

    /// <summary>
    /// The two selection enums agree on 0 to 2 and differ only at 3, a ranged value here and a
    /// translation key in the string variant.
    /// </summary>
    internal enum EasyTransferSelectionRangedProperties : short
    {
        SelectionId = 0,
        SelectionRemark = 1,
        SelectionRepresentation = 2,
        ValueRanged = 3,
    }

    internal enum EasyTransferSelectionStringProperties : short
    {
        SelectionId = 0,
        SelectionRemark = 1,
        SelectionRepresentation = 2,
        TranslationKey = 3,
    }
}
