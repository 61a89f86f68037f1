/*
 * Gives each property name a short value in declaration order, starting at Changed = 0, with the
 * shared block ending at Devices = 20.
 */
namespace BelvoVan.XmlDataTypes
{
    // sorted by first apearence
    // works for:
    // EasyTransferRcboServiceModel
    internal enum RcboProperties : short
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
        /// Twelve members follow the shared block, from CableType at 21 to Type at 32. Extra
        /// entries such as CableType and CircuitCharacteristic shift names it shares with
        /// RcdProperties: NominalCurrent is 27 here but 25 there.
        /// </summary>
        CableType,
        Characteristic,
        CircuitCharacteristic,
        CrossSection,
        LeadCount,
        LeadType,
        NominalCurrent,
        NominalFaultCurrent,
        OvrCurrProtCharacteristic,
        NumbersOfWires,
        PoleCount,
        Type
    }
}
