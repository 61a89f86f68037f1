/*
 * Builds the command frames sent to the SeculifeDF. Each frame is the command text followed by a
 * carriage return, encoded with code page 1252 and wrapped in a DataFrame.
 */
using System.Text;
using BriviNia.CommunicationHandlers.MessageHandlers;

namespace BriviNia.Meters
{
    class SeculifeDFCommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return GenerateCommandFrame("V");
        }

        /// <summary>
        /// Appends the terminator and encodes the result. For example, "STAT?" becomes the six
        /// bytes of "STAT?\r", one byte per character in code page 1252.
        /// </summary>
        public DataFrame GenerateCommandFrame(string command)
        {
            var buffer = Encoding.GetEncoding(1252).GetBytes(command + "\r");
            return new DataFrame(buffer);
        }

        public DataFrame StatusFrame()
        {
            return GenerateCommandFrame("STAT?");
        }

        /// <summary>
        /// Consists of the terminator alone, with no command text, so it gives the same bytes as
        /// GenerateCommandFrame("").
        /// </summary>
        public DataFrame UnlockTesterFrame()
        {
            var content = "\r";
            return new DataFrame(Encoding.GetEncoding(1252).GetBytes(content));
        }

        /// <summary>
        /// Pads the number to at least two digits: 5 gives "A05\r", while 123 gives "A123\r"
        /// unchanged.
        /// </summary>
        public DataFrame RetrieveAutoSequenece(int sequneceNumber)
        {
            return GenerateCommandFrame("A" + sequneceNumber.ToString("00"));
        }

        public DataFrame SetPacemakerModeFrame()
        {
            return GenerateCommandFrame("SENS:RANG PAC");
        }

        public DataFrame SetDefibrillatorHighRangeModeFrame()
        {
            return GenerateCommandFrame("SENS:RANG DHI");
        }

        public DataFrame SetDefibrillatorLowRangeModeFrame()
        {
            return GenerateCommandFrame("SENS:RANG DLO");
        }

        public DataFrame StartSelfTestFrame()
        {
            return GenerateCommandFrame("INIT:STE");
        }

        public DataFrame StartDefibChargeTimerTestFrame()
        {
            return GenerateCommandFrame("INIT:CHG");
        }
        public DataFrame StartSensitivityTestFrame()
        {
            return GenerateCommandFrame("INIT:SENS");
        }
        public DataFrame StartRefractoryTestFrame()
        {
            return GenerateCommandFrame("INIT:REF");
        }

        public DataFrame AbortTestFrame()
        {
            return GenerateCommandFrame("INIT:ABORT");
        }

        public DataFrame RetrieveDefibrillatorTestResultsFrame()
        {
            return GenerateCommandFrame("SENS:DEF?");
        }

        public DataFrame RetrievePacemakerTestResultsFrame()
        {
            return GenerateCommandFrame("SENS:PAC?");
        }

        public DataFrame RetrieveRangeModeFrame()
        {
            return GenerateCommandFrame("SENS:RANG?");
        }
    }
}
