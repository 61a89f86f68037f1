/*
 * Gives each property name a short value in declaration order, starting at Changed = 0, with the
 * shared block ending at Devices = 20.
 */
namespace BelvoVan.XmlDataTypes
{
    // sorted by first apearence
    // works for:
    // EasyTransferMachineServiceModel,
    // EasyTransferDistributionCabinetServiceModel,
    internal enum MachineProperties : short
    {
        Changed = 0,
        ChangedBy,
        Created,
        CreatedBy,
        Id,
        Identification,
        Name,
        Remark,
        CostCentre,
        Department,
        DeviceStatus,
        DeviceType,
        LastTestingDate,
        LastTestingResult,
        LocationId,
        Manufacturer,
        Measurements,
        NextTestingDate,
        SerialNumber,
        TestingInterval,
        Devices,
        /// <summary>
        /// Eighteen members follow the shared block, from CableType at 21 to Type at 38. Because
        /// values are positional, inserting any member before Type would move it to 39 and shift
        /// everything in between.
        /// </summary>
        CableType,
        CeIdentifier,
        Characteristic,
        CrossSection,
        ExNumber,
        ExZone,
        IgnitionProtectionKind,
        LeadCount,
        LeadInType,
        MachineNominalPower,
        MachineNominalVoltage,
        MachinePowerFactor,
        MachineProtectionClass,
        NetSystem,
        NominalCurrent,
        NumbersOfWires,
        ProtectionKindIp,
        Type
    }
}
