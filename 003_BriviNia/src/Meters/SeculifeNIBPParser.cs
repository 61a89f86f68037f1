using System;
using System.Xml.Linq;
using BriviNia.Meters.Parsers;
using BriviNia.Structures.Base;
using System.Text;
using BriviNia.CommunicationHandlers.Serial;
using BriviNia.CommunicationHandlers.MessageHandlers;
namespace BriviNia.Meters
{
    /// <summary>
    /// Parses Seculife NIBP results.
    /// </summary>
    internal class SeculifeNIBPParser : ParserBase
    {
        /// <summary>
        /// Memory structure.
        /// </summary>
        private Structures.Base.MemoryStructure _structure;
        /// <summary>
        /// Gets memory structure.
        /// </summary>
        public override Structures.Base.MemoryStructure Structure
        {
            get { return this._structure; }
            set { this._structure = value; }
        }

        /// <summary>
        /// Parses identity frame (meter identification)
        /// </summary>
        /// <param name="data">Received identity frame.</param>
        public override MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            MeterBasicInformation information = new MeterBasicInformation();

            // The identity frame is decoded as ASCII and is not split into fields. It is stored
            // whole as raw data.
            string result = Encoding.ASCII.GetString(data);
            // Null is returned for an empty reply or one the base class refuses, which ends the
            // search as not found.
            if (result.Length > 0 && AllowIdentityFrameToParse(result))
            {
                information.RawData = result;
                return information;
            }
            else
                return null;
            
        }

        /// <summary>
        /// Parses basic information accoding to model.
        /// </summary>
        /// <param name="basicInformation">Basic information.</param>
        public override void ParseBasicInformationAccordingToModel(MeterBasicInformation basicInformation)
        {
            basicInformation.MeterName = Meter.MeterModel.SeculifeNIBP.ToString();
            // The software version is the whole raw identity reply, with no trimming.
            basicInformation.SoftwareVersion = basicInformation.RawData;
        }
        /// <summary>
        /// Gets model of meter.
        /// </summary>
        public override Meter.MeterModel MeterModel
        {
            get { return Meter.MeterModel.SeculifeNIBP; }
        }

        /// <summary>
        /// Parses data
        /// </summary>
        /// <param name="data">Received data.</param>
        /// <returns>Returns data without the line ending.</returns>
        public string ParseDataFrame(byte[] data)
        {
            var result = Encoding.GetEncoding(1252).GetString(data);

            // Only a reply longer than two characters loses its final two as the line ending. A
            // two-character reply is kept as it stands.
            if (result.Length > 2) //Remove line ending at the end
                result = result.Remove(result.Length - 2);

            return result;
        }
    }
}
