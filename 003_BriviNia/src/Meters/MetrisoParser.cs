/*
 * Adapts the Profitest parser to the Metriso. ParseVersionFrame accepts version replies as raw
 * text, and ParseBasicInformationAccordingToModel later splits them into serial number and
 * software version. Document and measurement parsing are passed straight to ProfitestParser.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BriviNia.Structures.Base;
using System.Resources;
using BriviNia.Structures.TextHandlers;
using System.Xml;
using BriviNia.Meters.Parsers;


namespace BriviNia.Meters
{
    class MetrisoParser : ProfitestParser
    {
        

        /// <summary>
        /// Gives the base parser a FieldIdLinker created for the Metriso model.
        /// </summary>
        public MetrisoParser()
        {
            _linker = new FieldIdLinker(Meter.MeterModel.Metriso);
            
        }


 
        #region IParser Members
        
        public override void ParseBasicInformationAccordingToModel(MeterBasicInformation basicInformation)
        {
           string [] data = basicInformation.RawData.Split('\n');
            basicInformation.MeterName = Meter.MeterModel.Metriso.ToString();
            if (data.Length > 2)
            {
                
                basicInformation.SerialNumber = data[1].Replace("0;",null);
                basicInformation.SoftwareVersion = data[2].Replace("0;",null);
                //calibration date is not visible in case of pure gms
            }
        }

        public override MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            MeterBasicInformation basicInformation = new MeterBasicInformation();
            string mess = System.Text.Encoding.ASCII.GetString(data);
            // A reply identical to the four query lines is rejected with null.
            if (mess == "IDN:GET:TYPE\nIDN:GET:SERIALNO\nIDN:GET:FIRMWARE\nIDN:GET:CALIBDATE\n")
                return null;

            // The reply needs more than two parts after splitting on line feeds, and a trailing
            // line feed counts. So "A\nB\n" gives three parts and is accepted, while "A\nB" is
            // not. The whole text is kept in RawData for later splitting.
            string[] message = mess.Split('\n');
            if(message.Length>2)
            {
                basicInformation.RawData = mess;

                return basicInformation;


            }
            else
                return null;
        }

        protected override Dictionary<MemoryStructure.ResultIdentificator,string> ParseMeasurement(XmlNode measurementNode,MemoryStructure.TestType testType)
        {
            return base.ParseMeasurement(measurementNode, testType);
        }

        public override Meter.MeterModel MeterModel
        {
            get { return Meter.MeterModel.Metriso; }
        }

        public override void ParseDocument(XmlDocument doc)
        {
            base.ParseDocument(doc);
        }

        #endregion
    }
}
