/*
 * Gives each property name a short value from Changed = 0 to Devices = 20 in declaration order.
 * These are the same members and values as EquipotentialBusBarProperties, with nothing added after
 * the shared block.
 */
namespace BelvoVan.XmlDataTypes
{
    // sorted by first apearence
    // works for:
    // EasyTransferMeasuringPointServiceModel
    internal enum MeasuringPointProperties : short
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
