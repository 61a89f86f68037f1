/*
 * Gives each property name a short value in declaration order, starting at Changed = 0, with the
 * shared block ending at Devices = 20.
 */
namespace BelvoVan.XmlDataTypes
{
    // sorted by first apearence
    // works for:
    // EasyTransferRcdServiceModel
    internal enum RcdProperties : short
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
        /// Nine members follow the shared block, from Characteristic at 21 to Type at 29. A given
        /// number names a different member in RcboProperties: 22 is CrossSection here but
        /// Characteristic there.
        /// </summary>
        Characteristic,
        CrossSection,
        LeadCount,
        LeadType,
        NominalCurrent,
        NominalFaultCurrent,
        OvrCurrProtCharacteristic,
        PoleCount,
        Type
    }
}
