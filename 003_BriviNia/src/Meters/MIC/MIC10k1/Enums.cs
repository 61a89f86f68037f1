/*
 * Declares three enumerations whose members take implicit integer values counted from zero in
 * declared order: a four-state verdict, a list of customer, device and installation fields, and a
 * list of installation element kinds.
 */
using BriviNia.Meters.MIC.MIC10k1;
using BriviNia.Structures.Base;

namespace BriviNia.Meters.MIC.MIC10k1
{
    /// <summary>
    /// NO_DECISION is 0, so a default-initialized Verdict reads as no decision rather than OK.
    /// </summary>
    public enum Verdict { NO_DECISION, OK, NOT_OK, N_A }; // N_A = nicht ausgewertet

}
namespace NortaTia.View.XLSImport
{
    /// <summary>
    /// InstallationID, for example, is 25; inserting or reordering members shifts each later
    /// member's integer.
    /// </summary>
    public enum BindProperty
    {
        CustomerID,
        CustomerDesignatio,
        PostOfficeBox,
        Street,
        PostalCode,
        City,
        Country,
        Phone,
        Fax,
        Emai,
        Url,
        VATID,
        Comment,
        DeviceID,
        DeviceDesignation,
        DeviceSerialNumber,
        DeviceManufacturer,
        DeviceStatus,
        DeviceType,
        DeviceDepartment,
        DeviceCostCenter,
        DeviceComment,
        InstallationsElementsID,
        InstallationsElementsType,
        InstallationElementsName,
        InstallationID,
        InstallationName,
        InstallationDescription
    }
    public enum InstallationElementsTypes
    {
        Installation,
        ElectricalCabinet,
        RCD,
        RCM,
        IMD,
        Circuit,
        GroundingBusbar,
        GroundingCircuit,
        GroundElectrode,
        MeasuringPoint,
        Equipment
    }
}
