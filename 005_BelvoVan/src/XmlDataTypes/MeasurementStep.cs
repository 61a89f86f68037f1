/*
 * Gives each step field a short value, from Comment = 0 to Measurements = 11, in declaration
 * order. It has no access modifier, which for a namespace-level enum means internal, and it does
 * not share the Changed-based block.
 */
namespace BelvoVan.XmlDataTypes
{
    // sorted by first apearence
    // works for:
    // EasyTransferMeasurementStepToReplace,
    // EasyTransferMeasurementStepRatedSightcheckServiceModel,
    // EasyTransferMeasurementStepRatedMeasurementServiceModel,
    // EasyTransferMeasurementStepUnratedMeasurementServiceModel
    enum MeasurementStep : short
    {
        Comment = 0,
        ManualEvaluation,
        MeasurementData,
        MeasurementStepParameter,
        Name,
        Representation,
        SequenceStepId,
        StepNumber,
        StepType,
        TestingDeviceInfo,
        Result,
        Measurements
    }
}
