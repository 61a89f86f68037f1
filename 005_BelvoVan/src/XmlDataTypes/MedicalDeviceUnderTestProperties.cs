/*
 * Gives each property name a short value in declaration order, starting at Changed = 0. Unlike
 * every other enum here that starts with Changed, it has no Devices member, so its own members
 * begin one place earlier.
 */
namespace BelvoVan.XmlDataTypes
{
    // sorted by first apearence
    // works for:
    // EasyTransferMedicalDeviceUnderTest
    internal enum MedicalDeviceUnderTestProperties : short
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
        /// <summary>
        /// NominalCurrent is therefore 20, the slot Devices holds elsewhere, and the list runs to
        /// WireKind at 40. The same name can carry a different number in another enum: CrossSection
        /// is 29 here but 22 in EquipotentialConductorProperties.
        /// </summary>
        NominalCurrent,
        NominalFrequency,
        NominalPower,
        NominalVoltage,
        ApplicationPartCountB,
        ApplicationPartCountBf,
        ApplicationPartCountCf,
        CeMark,
        Connection,
        CrossSection,
        DutType,
        EnergySupply,
        LeadCount,
        PowerFactor,
        ProtectionCategoryIp,
        ProtectionClass,
        RcdKind,
        RcdType,
        ResidualCurrent,
        Responsible,
        WireKind
    }

}
