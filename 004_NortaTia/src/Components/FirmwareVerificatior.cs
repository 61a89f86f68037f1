/*
 * Decides whether a meter's firmware can be parsed, dispatching on the meter model. Profitest and
 * models with no case are accepted; a SecutestS4 is rejected only when its dot-separated software
 * version equals 2.1 numerically, compared part by part by CompareFirmwareVersion.
 */
using BriviNia.Meters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NortaTia.Components
{
    internal class FirmwareVerificatior
    {
        public bool IsFirmwareAvalibleToParse(Meter meter)
        {
            switch (meter.Model)
            {
                case BriviNia.Meters.Meter.MeterModel.Profitest:
                    return CheckProfitestFirmware(meter.BasicInformation);
                case BriviNia.Meters.Meter.MeterModel.SecutestS4:
                    return CheckSeutestS4Firmware(meter.BasicInformation);
                default:
                    return true;
            }
        }

        private bool CheckProfitestFirmware(MeterBasicInformation meterInfo)
        {
            return true;
        }

        private bool CheckSeutestS4Firmware(MeterBasicInformation meterInfo)
        {
            // Versions "2.1" and "2.1.0" give 0 and are rejected, while "2.2", "1.9" or a
            // non-numeric part such as "2.x" give a non-zero result and are accepted.
            var firstUnableProfitestFirmwareInfo = new List<string> {"2", "1"};
            var splitedProfitestFirmwareInfo = new List<string>(meterInfo.SoftwareVersion.Split('.'));
            return CompareFirmwareVersion(splitedProfitestFirmwareInfo, firstUnableProfitestFirmwareInfo) != 0;
        }
        /// <summary>
        /// Returns 1 when the first version is higher, 2 when the second is, -1 when a part reached
        /// before any difference is not an integer, and 0 when all parts match; the shorter list is
        /// padded in place with "00", so the callers' lists grow.
        /// </summary>
        private int CompareFirmwareVersion(List<string> splitedProfitestFirmwareInfo, List<string> firstUnableProfitestFirmwareInfo)
        {
            var maxCount = Math.Max(splitedProfitestFirmwareInfo.Count(), firstUnableProfitestFirmwareInfo.Count());
            for (var i = 0; i < maxCount; i++)
            {
                
                if (splitedProfitestFirmwareInfo.Count() <= i)
                {
                    splitedProfitestFirmwareInfo.Add("00");
                }

                if (firstUnableProfitestFirmwareInfo.Count() <= i)
                {
                    firstUnableProfitestFirmwareInfo.Add("00");
                }
                int firstVersionPart;
                int secondVersionPart;
                if (int.TryParse(splitedProfitestFirmwareInfo[i], out firstVersionPart) && int.TryParse(firstUnableProfitestFirmwareInfo[i], out secondVersionPart))
                {
                    if (firstVersionPart > secondVersionPart)
                    {
                        return 1;
                    }
                    if (secondVersionPart > firstVersionPart)
                    {
                        return 2;
                    }
                }
                else
                {
                    return -1;
                }
            }
            return 0;
        }
    }
}
