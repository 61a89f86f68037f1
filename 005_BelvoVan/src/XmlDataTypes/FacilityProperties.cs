/*
 * Gives each property name a short value in declaration order, starting at Changed = 0. The shared
 * block ends at Devices = 20, and 13 further members follow it.
 */
namespace BelvoVan.XmlDataTypes
{
    // sorted by first apearence
    // works for:
    // EasyTransferBuildingServiceModel,
    // EasyTransferFloorServiceModel,
    // EasyTransferRoomServiceModel,
    // EasyTransferPropertyServiceModel,
    internal enum FacilityProperties : short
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
        /// Characteristic is 21 and values rise by one per member down to VnbEvu at 33. Inserting a
        /// member in the middle would renumber every member after it.
        /// </summary>
        Characteristic,
        CrossSection,
        ErectionYear,
        FacilityManager,
        FacilityOperator,
        FacilityRaiser,
        LeadCount,
        LeadType,
        NetFrequency,
        NetSystem,
        NetVoltage,
        NominalCurrent,
        VnbEvu
    }
}
