/*
 * Gives each property name a short value in declaration order, starting at Changed = 0, with the
 * shared block ending at Devices = 20.
 */
namespace BelvoVan.XmlDataTypes
{
    // sorted by first apearence
    // works for:
    // EasyTransferRcmServiceModel
    internal enum RcmProperties : short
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
        /// Seven members follow the shared block, from AlarmThreshold at 21 to Type at 27.
        /// </summary>
        AlarmThreshold,
        Characteristic,
        NominalCurrent,
        NominalFaultCurrent,
        PoleCount,
        RcmType,
        Type
    }
}
