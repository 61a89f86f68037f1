/*
 * Gives each property name a short value in declaration order, starting at Changed = 0, with the
 * shared block ending at Devices = 20.
 */
namespace BelvoVan.XmlDataTypes
{
    // sorted by first apearence
    // works for:
    // EasyTransferImdServiceModel
    internal enum ImdProperties : short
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
        /// AlarmValue starts the extra members at 21, and WarningValue, the last, is 26.
        /// </summary>
        AlarmValue,
        ImdKind,
        MeasureCurrent,
        MeasureVoltage,
        NetNominalVoltage,
        WarningValue
    }
}
