/*
 * Parses SeculifeST identity replies as semicolon-separated text and inherits all other parsing
 * from SecutestS2Parser.
 */
using System;
using System.Text;
using BriviNia.Meters.Parsers;
using BriviNia.Structures.Base;

namespace BriviNia.Meters
{
    class SeculifeSTParser : SecutestS2Parser
    {

        public override Meter.MeterModel MeterModel
        {
            get { return Meter.MeterModel.SeculifeST; }
        }

        /// <summary>
        /// Accepts a reply with at least four fields. For example, "a;b;c;d" passes and "a;b;c"
        /// gives null.
        /// </summary>
        public override MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            MeterBasicInformation information = new MeterBasicInformation();

            String stringValue = Encoding.ASCII.GetString(data);
            string[] tmpStr = stringValue.Split(';');

            if (tmpStr.Length > 3)
            {
                information.RawData = stringValue;
                return information;
            }

            return null;
        }

        /// <summary>
        /// Serial number and version need at least five fields, at indexes 3 and 4. A four-field
        /// reply passes ParseVersionFrame but receives only the meter name here.
        /// </summary>
        public override void ParseBasicInformationAccordingToModel(MeterBasicInformation basicInformation)
        {
            string[] tmpStr = basicInformation.RawData.Split(';');
            basicInformation.MeterName = Meter.MeterModel.SeculifeST.ToString();

            if (tmpStr.Length > 4)
            {
                basicInformation.SerialNumber = tmpStr[3];
                basicInformation.SoftwareVersion = tmpStr[4];
            }
        }
    }
}
