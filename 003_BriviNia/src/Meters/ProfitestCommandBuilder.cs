using System.IO;
using System.Text;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.Structures.Base;

namespace BriviNia.Meters
{
    /// <summary>
    /// Class that builds the commands which are send to a PROFITEST device.
    /// </summary>
    class ProfitestCommandBuilder
    {
        #region Methods

        /// <summary>
        /// Creates a <see cref="DataFrame"/> that requests the meter version.
        /// </summary>
        public DataFrame VersionFrame()
        {
            string command = "IDN:GET:FIRMWARE\n";
            // All commands are newline-terminated ASCII text encoded with code page 1252.
            return new DataFrame(Encoding.GetEncoding(1252).GetBytes(command));
        }

        /// <summary>
        /// Creates a <see cref="DataFrame"/> that requests the calibration date information.
        /// </summary>
        public DataFrame CalibrationDateFrame()
        {
            string command = "IDN:GET:CALIBDATE\n";
            return new DataFrame(Encoding.GetEncoding(1252).GetBytes(command));
        }

        /// <summary>
        /// Creates a <see cref="DataFrame"/> that requests the meter's serial number.
        /// </summary>
        public DataFrame SerialNumberFrame()
        {
            string command = "IDN:GET:SERIALNO\n";
            return new DataFrame(Encoding.GetEncoding(1252).GetBytes(command));
        }

        /// <summary>
        /// Creates a <see cref="DataFrame"/> that requests the meter's name.
        /// </summary>
        public DataFrame IdentificationFrame()
        {
            string command = "IDN:GET:TYPE\n";
            return new DataFrame(Encoding.GetEncoding(1252).GetBytes(command));
        }

        /// <summary>
        /// Creates a frame to unlock the meter, if the meter has reached it's data synchronization timeout (30 sec.)
        /// </summary>
        public DataFrame UnlockTesterFrame()
        {
            // The close tag is sent twice in one frame. It ends any transfer the meter is still
            // waiting on, which is the synchronization timeout the summary mentions.
            string command = "</PROFITEST_M>\n";
            command += command;
            return new DataFrame(Encoding.GetEncoding(1252).GetBytes(command));
        }

        /// <summary>
        /// Creates a <see cref="DataFrame"/> with a given command.
        /// </summary>
        public DataFrame CreateFrame(string value)
        {
            return new DataFrame(Encoding.GetEncoding(1252).GetBytes(value));
        }

        /// <summary>
        /// Creates a <see cref="DataFrame"/> that requests a database structure.
        /// </summary>
        public DataFrame ReadStructureFrame()
        {
            string command = "XML:GET:DATABASE\n";
            return new DataFrame(Encoding.GetEncoding(1252).GetBytes(command));
        }

        /// <summary>
        /// Creates a <see cref="DataFrame"/> that initializes transmission of a database structure.
        /// </summary>
        public DataFrame InitializeSendStructureFrame()
        {
            return new DataFrame(Encoding.GetEncoding(1252).GetBytes("XML:SET:DATABASE\n"));
        }

        /// <summary>
        /// Creates a stream which contains a database structure.
        /// </summary>
        public MemoryStream SendStructureStream(MemoryStructure memoryStructure)
        {
            StructureBuilder builder = new StructureBuilder();
            System.Xml.XmlDocument doc = builder.CreateXmlStructure(memoryStructure);
            MemoryStream buffer = new MemoryStream();
            // A null document gives an empty stream, which the caller treats as an invalid
            // structure.
            if (doc != null)
            {
                doc.Save(buffer);
            }
            return buffer;
        }

        /// <summary>
        /// Sends a single frame containing part of the structure to be sent.
        /// </summary>
        public DataFrame SendStructureFrame(char[] buffer, int count)
        {
            // Only the first count characters are encoded, so a final partial block carries no
            // padding.
            return new DataFrame(Encoding.GetEncoding(1252).GetBytes(new string(buffer, 0, count)));
        }

        #endregion
    }
}
