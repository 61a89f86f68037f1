/*
 * Builds command frames for the device: an identity query, a remote on/off switch and two
 * measurement queries. Each is framed as the text, then a carriage return, encoded as code page
 * 1252 bytes.
 */
using System.Text;
using BriviNia.CommunicationHandlers.MessageHandlers;

namespace BriviNia.Meters
{
    internal class SeculifeSRCommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return GenerateCommandFrame("IDN?");
        }
        public DataFrame RemoteControlFrame(bool setRemote)
        {
            // true sends "MES:SET:REMOTE 1" and false sends "MES:SET:REMOTE 0".
            var controlVal = setRemote ? "1" : "0";
            return GenerateCommandFrame("MES:SET:REMOTE " + controlVal);
        }
        public DataFrame MesurmentStatusFrame()
        {
            return GenerateCommandFrame("MES:GET:STATUS");
        }
        public DataFrame GetMeasurmentResultsFrame()
        {
            return GenerateCommandFrame("MES:GET:VALUES");
        }
        public DataFrame GenerateCommandFrame(string command)
        {
            var cmdBytes = Encoding.GetEncoding(1252).GetBytes(command + "\r");
            return new DataFrame(cmdBytes);
        }
    }
}
