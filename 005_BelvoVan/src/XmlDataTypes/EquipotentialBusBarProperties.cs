/*
 * Gives each property name a short value in declaration order from Changed = 0. It holds only the
 * shared block ending at Devices = 20, with nothing after it, so its members and values match
 * MeasuringPointProperties exactly.
 */
namespace BelvoVan.XmlDataTypes
{
    // sorted by first apearence
    // works for:
    // EasyTransferEquipotentialBusBarServiceModel
    internal enum EquipotentialBusBarProperties : short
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
        Devices
    }
}
