/*
 * Builds the byte frames sent to the meter: each command is fixed, line-feed-terminated text
 * encoded as Windows-1252, and a structure is serialized to XML for the caller to split into
 * packages.
 */
using System.IO;
using System.Text;
using System.Xml;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.Structures.Base;

namespace BriviNia.Meters
{
    internal class ProfitestPrimeCommandBuilder
    {
        public DataFrame VersionFrame()
        {
            string command = "IDN:GET:FIRMWARE\n";
            return new DataFrame(Encoding.GetEncoding(1252).GetBytes(command));
        }

        public DataFrame SerialNumberFrame()
        {
            string command = "IDN:GET:SERIALNO\n";
            return new DataFrame(Encoding.GetEncoding(1252).GetBytes(command));
        }

        public DataFrame IdentificationFrame()
        {
            string command = "IDN:GET:TYPE\n";
            return new DataFrame(Encoding.GetEncoding(1252).GetBytes(command));
        }

        public DataFrame UnlockTesterFrame()
        {
            string command = "</PROFITEST_M>\n</PROFITEST_M>\n";
            return new DataFrame(Encoding.GetEncoding(1252).GetBytes(command));
        }

        public DataFrame CreateFrame(string value)
        {
            return new DataFrame(Encoding.GetEncoding(1252).GetBytes(value));
        }



        #region Struktúra olvasása

        public DataFrame ReadStructureFrame()
        {
            string command = "DATABASE:GET:DATA\n";
            return new DataFrame(Encoding.GetEncoding(1252).GetBytes(command));
        }

        #endregion

        #region Struktúra küldése

        public DataFrame InitializeSendStructureFrame()
        {
            return new DataFrame(Encoding.GetEncoding(1252).GetBytes("XML:SET:DATABASE\n"));
        }

        /// <summary>
        /// Returns an empty stream when StructureBuilder yields no document, which SendStructure
        /// reports as StructureIsInvalid. After Save the stream is positioned at its end.
        /// </summary>
        public MemoryStream SendStructureStream(MemoryStructure memoryStructure)
        {
            StructureBuilder builder = new StructureBuilder();
            XmlDocument doc = builder.CreateXmlStructure(memoryStructure);

            MemoryStream result = new MemoryStream();
            if (doc != null)
                doc.Save(result);

            return result;
        }

        /// <summary>
        /// Only the first count characters are encoded, so the unfilled tail of the last
        /// 1024-character buffer is not sent.
        /// </summary>
        public DataFrame SendStructureFrame(char[] buffer, int count)
        {
            return new DataFrame(Encoding.GetEncoding(1252).GetBytes(new string(buffer, 0, count)));
        }

        #endregion

    }
}
