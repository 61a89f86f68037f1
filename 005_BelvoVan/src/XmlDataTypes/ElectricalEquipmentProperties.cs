/*
 * Gives each property name a short value in declaration order, starting at Changed = 0. The first
 * 21 members, ending at Devices = 20, are the same block that starts most other property enums
 * here.
 */
namespace BelvoVan.XmlDataTypes
{
    // sorted by first apearence
    // works for:
    // EasyTransferElectricalEquipmentServiceModel
    internal enum ElectricalEquipmentProperties : short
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
        /// CableType is 21, the first member after that shared block, and Type ends the list at 26.
        /// </summary>
        CableType,
        CrossSection,
        ElectricalEquipmentProtectionClass,
        NumbersOfWires,
        ProtectionKind,
        Type
    }
}
