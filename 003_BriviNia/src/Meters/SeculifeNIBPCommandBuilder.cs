using BriviNia.CommunicationHandlers.MessageHandlers;
using System.Text;

namespace BriviNia.Meters
{
    /// <summary>
    /// Builds commands for Seculife NIBP.
    /// </summary>
    internal class SeculifeNIBPCommandBuilder
    {
        /// <summary>
        /// Gets command frame.
        /// </summary>
        /// <param name="command">Command.</param>
        /// <returns>Returns command frame.</returns>
        internal DataFrame GenerateCommandFrame(string command)
        {
            // Commands end with a carriage return and are encoded with code page 1252, the same
            // framing the IFPRO builder uses.
            return new DataFrame(Encoding.GetEncoding(1252).GetBytes(command + "\r"));
        }

        /// <summary>
        /// Gets version.
        /// </summary>
        public DataFrame VersionFrame()
        {
            // The version query that the search sends as its first real command.
            return GenerateCommandFrame("SYST:VER?");
        }

        /// <summary>
        /// Builds command for getting serial number.
        /// </summary>
        public DataFrame SerialNumber()
        {
            // A query, marked by the trailing question mark, that reads the serial number. The
            // search sends it as step 2.
            return GenerateCommandFrame("CAL:SET_SERIAL_NUMBER?");
        }

        /// <summary>
        /// Generates command for conf ecg.
        /// </summary>
        public DataFrame ConfECG()
        {
            return GenerateCommandFrame("CONF:ECG:SEL?");
        }

        /// <summary>
        /// Generates command for conf NIBP.
        /// </summary>
        public DataFrame ConfNIBP()
        {
            return GenerateCommandFrame("CONF:NIBP:SEL?");
        }

        /// <summary>
        /// Generates command for conf temperature.
        /// </summary>
        public DataFrame ConfTemperature()
        {
            return GenerateCommandFrame("CONF:TEMP?");
        }

        /// <summary>
        /// Generates command for conf IBP static.
        /// </summary>
        public DataFrame ConfIBPStatic()
        {
            return GenerateCommandFrame("CONF:IBP:STAT?");
        }

        /// <summary>
        /// Generates command for conf IBP sensitivity.
        /// </summary>
        public DataFrame ConfIBPSensitivity()
        {
            return GenerateCommandFrame("CONF:IBP:SENS?");
        }

        /// <summary>
        /// Generates command for Systolic.
        /// </summary>
        public DataFrame SystemSystolic()
        {
            // SYST:SYST? asks for systolic, while SYST:VER? asks for the version, under the same
            // SYST prefix.
            return GenerateCommandFrame("SYST:SYST?");
        }

        /// <summary>
        /// Generates command for Diastolic.
        /// </summary>
        public DataFrame SystemDiastolic()
        {
            return GenerateCommandFrame("SYST:DIAS?");
        }

        /// <summary>
        /// Generates command for System SPO2.
        /// </summary>
        public DataFrame SystemSPO2()
        {
            return GenerateCommandFrame("SYST:SPO2?");
        }

        /// <summary>
        /// Generates command for sense pressure.
        /// </summary>
        public DataFrame SensePressure()
        {
            return GenerateCommandFrame("SENS:PRES?");
        }

        /// <summary>
        /// Generates command for sense Peak.
        /// </summary>
        public DataFrame SensePeak()
        {
            return GenerateCommandFrame("SENS:PEAK?");
        }

        /// <summary>
        /// Generates command for sense LDROP.
        /// </summary>
        public DataFrame SenseLDrop()
        {
            return GenerateCommandFrame("SENS:LDR?");
        }

        /// <summary>
        /// Generates command for sense Ltime.
        /// </summary>
        public DataFrame SenseLTime()
        {
            return GenerateCommandFrame("SENS:LTIM?");
        }

        /// <summary>
        /// Generates command for sense Lrate.
        /// </summary>
        public DataFrame SenseLRate()
        {
            return GenerateCommandFrame("SENS:LRA?");
        }
    }
}
