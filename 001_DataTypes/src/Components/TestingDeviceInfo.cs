/*
 * Holds a measuring device's model and descriptive strings, either set by hand through the
 * properties or copied from a meter, whose model is read first and whose other details are copied
 * only as far as the meter provides them.
 */
using System;
using BriviNia.Meters;

namespace DataTypes.Components
{
    public class TestingDeviceInfo
    {
        private string _calibrationDate = string.Empty;
        private string _manufacturer = string.Empty;
        private string _deviceName = string.Empty;
        /// <summary>
        /// Unlike the other strings, this defaults to "Unknown" and neither constructor sets it, so
        /// only its setter changes it.
        /// </summary>
        private string _measurementDeviceType = "Unknown";
        private string _serialNumber = string.Empty;
        private BriviNia.Meters.Meter.MeterModel _type;

        public TestingDeviceInfo()
        {

        }

        public TestingDeviceInfo(BriviNia.Meters.Meter meter)
        {
            // A null meter leaves every field at its default, the same as the parameterless
            // constructor.
            if (meter == null) return;

            _type = meter.Model;
            if (meter.InterfaceDescription != null)
            {

                _deviceName = meter.InterfaceDescription;

                // With no interface description this block is skipped, so serial number,
                // calibration date and manufacturer stay empty even if the meter has them.
                if (meter.BasicInformation != null)
                {
                    _serialNumber = meter.BasicInformation.SerialNumber;
                    _calibrationDate = meter.BasicInformation.calibrationDate;
                    _manufacturer = meter.BasicInformation.Manufacturer;
                }
            }
        }

        public string CalibrationDate { get { return _calibrationDate; } set { _calibrationDate = value; } }
        public string Manufacturer { get { return _manufacturer; } set { _manufacturer = value; } }
        public string DeviceName { get { return _deviceName; } set { _deviceName = value; } }
        public string MeasurementDeviceType { get { return _measurementDeviceType; } set { _measurementDeviceType = value; } }
        public string SerialNumber { get { return _serialNumber; } set { _serialNumber = value; } }
        public BriviNia.Meters.Meter.MeterModel Type { get { return _type; } set { _type = value; } }
    }
}
