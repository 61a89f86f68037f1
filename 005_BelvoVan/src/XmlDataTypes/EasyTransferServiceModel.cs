/*
 * Lists the service model kinds as a short-backed enum of 34 members. Their values are implicit,
 * counting up from 0 in declaration order, so each member's number is its position. The blank
 * lines only group members and do not affect numbering.
 */
namespace BelvoVan.XmlDataTypes
{
    internal enum EasyTransferServiceModel : short
    {
        EasyTransferDeviceDataServiceModel,
        EasyTransferPropertyServiceModel,
        EasyTransferBuildingServiceModel,
        EasyTransferFloorServiceModel,
        EasyTransferRoomServiceModel,
        EasyTransferCustomerServiceModel,
        EasyTransferElectricalUnitServiceModel,
        EasyTransferMachineServiceModel,
        EasyTransferDistributionCabinetServiceModel,

        /// <summary>
        /// Numbering runs on across the blank line, so EasyTransferRcdServiceModel is 9, because
        /// the nine members above it take 0 through 8.
        /// </summary>
        EasyTransferRcdServiceModel,
        EasyTransferRcboServiceModel,
        EasyTransferRcmServiceModel,
        EasyTransferImdServiceModel,

        EasyTransferCircuitServiceModel,

        EasyTransferEquipotentialBusBarServiceModel,
        EasyTransferEquipotentialConductorServiceModel,
        EasyTransferGroundingServiceModel,
        EasyTransferElectricalEquipmentServiceModel,

        EasyTransferMeasuringPointServiceModel,

        EasyTransferDeviceUnderTest,
        EasyTransferMedicalDeviceUnderTest,

        /// <summary>
        /// Inserting a member anywhere shifts every later value by one. For example,
        /// EasyTransferSIUnitServiceModel, now 33, would become 34, and any stored or cast number
        /// would then name a different member.
        /// </summary>
        EasyTransferComplexMeasurementToReplace,
        EasyTransferComplexMeasurementDefServiceModel,
        EasyTransferComplexMeasurementUnratedServiceModel,

        EasyTransferMeasurementStepToReplace,
        EasyTransferMeasurementStepRatedSightcheckServiceModel,
        EasyTransferMeasurementStepRatedMeasurementServiceModel,
        EasyTransferMeasurementStepUnratedMeasurementServiceModel,

        EasyTransferTestingDeviceInfoServiceModel,

        EasyTransferSelectionStringServiceModel,
        EasyTransferSelectionRangedServiceModel,
        EasyTransferRangedValueServiceModel,

        EasyTransferSIPrefixServiceModel,
        EasyTransferSIUnitServiceModel
    }
}
