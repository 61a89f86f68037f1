/*
 * Builds the meter's command frames by appending a newline to the command text and encoding it as
 * ASCII bytes. The identification frames drive meter detection, and the memory frames take a hex
 * address string.
 */
using System;
using System.Text;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.Meters;

namespace BriviNia.Meters
{
    internal class ProfitestPVCommandBuilder
    {
        /*
        * "MW:READ" - Device memory read
        * "MW:WRITE" - Device memory write
        * "MW:TIME:WRITE" - Set device time
        * "MW:REINIT" - Memory re-initialization
         */
        internal DataFrame GenerateCommandFrame(string command)
        {

            // No length prefix or checksum is added; ReadMemmoryFrame("0001") yields the bytes of
            // "MW:READ0001" plus a newline.
            return new DataFrame(Encoding.ASCII.GetBytes(command + '\n')); ;
        }


        public DataFrame VersionFrame()
        {
            return GenerateCommandFrame("IDN:GET:TYPE");
        }

        public DataFrame SerialNoFrame()
        {
            return GenerateCommandFrame("IDN:GET:SERIALNO");
        }

        public DataFrame FirmwareFrame()
        {
            return GenerateCommandFrame("IDN:GET:FIRMWARE");
        }

        public DataFrame HardwareFrame()
        {
            return GenerateCommandFrame("IDN:GET:HARDWARE");
        }

        /// <summary>
        /// The address is appended as given, so callers pad it to four hex characters first.
        /// </summary>
        public DataFrame ReadMemmoryFrame(string Address)
        {
            return GenerateCommandFrame("MW:READ" + Address);
        }

    }
}
