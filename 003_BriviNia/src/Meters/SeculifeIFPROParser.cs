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
    /// Parses SeculifeIFPRO results.
    /// </summary>
    internal class SeculifeIFPROParser : ParserBase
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

            // The identity frame is decoded as ASCII, while data frames are decoded with code page
            // 1252, so bytes above 127 decode differently in the two paths.
            string result = Encoding.ASCII.GetString(data);
            // An empty reply, or one the base class check refuses, yields null, which the caller
            // reads as no device.
            if (result.Length > 0 && AllowIdentityFrameToParse(result))
            {
                information.RawData = result;
                information.MeterName = Meter.MeterModel.SeculifeIFPRO.ToString();
                try
                {
                    // Fields are split on commas, and each one is matched by substring. A field
                    // holding both Software and S/N would set both values, and when a key repeats
                    // the last field wins.
                    foreach (var part in result.Split(new char[] { ',' }))
                    {
                        if (part.Contains("Software"))
                        {
                            // Only the exact prefix "Software:" is stripped, so any other spelling
                            // leaves its label in the value.
                            information.SoftwareVersion = part.Replace("Software:", "").Trim();
                        }
                        if (part.Contains("S/N"))
                        {
                            information.SerialNumber = part.Replace("S/N:", "").Trim();
                        }

                    }
                }
                catch (Exception) { }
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
            basicInformation.MeterName = Meter.MeterModel.SeculifeIFPRO.ToString();
            // This overwrites any version parsed from the fields with the whole raw reply.
            basicInformation.SoftwareVersion = basicInformation.RawData;
        }
        /// <summary>
        /// Gets model of meter.
        /// </summary>
        public override Meter.MeterModel MeterModel
        {
            get { return Meter.MeterModel.SeculifeIFPRO; }
        }

        /// <summary>
        /// Parses data
        /// </summary>
        /// <param name="data">Received data.</param>
        /// <returns>Returns data without the line ending.</returns>
        public string ParseDataFrame(byte[] data)
        {
            var result = Encoding.GetEncoding(1252).GetString(data);

            // The last two characters are dropped as the line ending only when the text is longer
            // than two. A reply of exactly two characters is returned whole, ending included.
            if (result.Length > 2) //Remove line ending at the end
                result = result.Remove(result.Length - 2);

            return result;
        }   
    }
}
