/*
 * Gives each property name a short value in declaration order, starting at Changed = 0, with the
 * shared block ending at Devices = 20.
 */
namespace BelvoVan.XmlDataTypes
{
    // sorted by first apearence
    // works for:
    // EasyTransferGroundingServiceModel
    internal enum GroundingProperties : short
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
        /// Six members follow the shared block, from GroundComposition at 21 to Purpose at 26.
        /// </summary>
        GroundComposition,
        GroundCrossSection,
        GroundQuality,
        GroundType,
        Material,
        Purpose
    }
}
