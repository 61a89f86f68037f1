/*
 * Parses SecutestS3 identity replies as semicolon-separated text and inherits all other parsing
 * from SecutestS2Parser.
 */
using System;
using System.Text;
using BriviNia.Meters.Parsers;
using BriviNia.Structures.Base;

namespace BriviNia.Meters
{
    class SecutestS3Parser : SecutestS2Parser
    {
        public override Meter.MeterModel MeterModel
        {
            get { return Meter.MeterModel.SecutestS3; }
        }

        /// <summary>
        /// Accepts a reply with at least four fields and keeps it whole as RawData.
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
        /// Details need at least ten fields. A reply with four to nine fields passes
        /// ParseVersionFrame but receives only the meter name here.
        /// </summary>
        public override void ParseBasicInformationAccordingToModel(MeterBasicInformation basicInformation)
        {
            string[] tmpStr = basicInformation.RawData.Split(';');
            basicInformation.MeterName = Meter.MeterModel.SecutestS3.ToString();

            if (tmpStr.Length > 9)
            {
                // Manufacturer is set only when the second field matches; otherwise it is left as
                // it was.
                if (tmpStr[1] == "GMN")
                {
                    basicInformation.Manufacturer = "DRANELOR FENVANEX";
                }

                basicInformation.calibrationDate = "";

                basicInformation.SerialNumber = tmpStr[4];

                // The version is the text before the first '$', so "1.23$x" gives "1.23". Without
                // a '$', the last character is dropped, so "1.23\r" gives "1.23", and an empty
                // field stays empty.
                int indexOfSoftwareVersionDelimiter = tmpStr[9].IndexOf('$');

                if (indexOfSoftwareVersionDelimiter > -1)
                {
                    basicInformation.SoftwareVersion = tmpStr[9].Substring(0, indexOfSoftwareVersionDelimiter);
                }
                else if (tmpStr[9].Length > 0)
                {
                    basicInformation.SoftwareVersion = tmpStr[9].Substring(0, tmpStr[9].Length - 1);
                }
                else
                {
                    basicInformation.SoftwareVersion = tmpStr[9];
                }
            }

        }
    }
}
