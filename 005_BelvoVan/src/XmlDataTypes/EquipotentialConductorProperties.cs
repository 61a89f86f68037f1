/*
 * Gives each property name a short value in declaration order, starting at Changed = 0, with the
 * shared block ending at Devices = 20.
 */
namespace BelvoVan.XmlDataTypes
{
    // sorted by first apearence
    // works for:
    // EasyTransferEquipotentialConductorServiceModel,
    internal enum EquipotentialConductorProperties : short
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
        /// The members past the shared block follow as CableType 21, CrossSection 22 and
        /// LeadMaterial 23.
        /// </summary>
        CableType,
        CrossSection,
        LeadMaterial
    }
}
