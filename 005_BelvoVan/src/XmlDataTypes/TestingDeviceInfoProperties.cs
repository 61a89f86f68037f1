/*
 * Gives six device info names implicit short values, from CalibrationDate = 0 to Type = 5, without
 * the shared block.
 */
namespace BelvoVan.XmlDataTypes
{
    internal enum TestingDeviceInfoProperties : short
    {
        CalibrationDate,
        DeviceName,
        Manufacturer,
        MeasurementDeviceType,
        SerialNumber,
        Type
    }
}
