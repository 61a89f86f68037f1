/*
 * Turns SeculifeDF replies into program structures. Version replies become basic information, and
 * comma-separated result lines become test nodes whose values carry unit suffixes. Status replies
 * are read as a single integer, and generic replies lose their two-character ending.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BriviNia.Meters.Extensions;
using BriviNia.Meters.Parsers;
using BriviNia.Structures.Base;

namespace BriviNia.Meters
{
    class SeculifeDFParser : ParserBase
    {
        /// <summary>
        /// Backing store for Structure; this parser only stores and returns it.
        /// </summary>
        private MemoryStructure _structure;

        public override Meter.MeterModel MeterModel
        {
            get { return Meter.MeterModel.SeculifeDF; }
        }

        

        public override MemoryStructure Structure
        {
            get { return _structure; }
            set { _structure = value; }
        }




        /// <summary>
        /// Accepts any non-empty reply that the base identity check allows and keeps it whole as
        /// RawData. A null return is what makes SeculifeDF report a failed search.
        /// </summary>
        public override MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            MeterBasicInformation information = new MeterBasicInformation();

            String stringValue = Encoding.ASCII.GetString(data);

            if (stringValue.Length > 0 && base.AllowIdentityFrameToParse(stringValue))
            {
                information.RawData = stringValue;
                return information;
            }

            return null;
        }

        /// <summary>
        /// The reply is not split, so the whole raw identity text becomes the software version.
        /// </summary>
        public override void ParseBasicInformationAccordingToModel(MeterBasicInformation basicInformation)
        {
            basicInformation.MeterName = Meter.MeterModel.SeculifeDF.ToString();
            basicInformation.SoftwareVersion = basicInformation.RawData;
        }



        /// <summary>
        /// Removes CR, LF and spaces, then splits on commas. At least five fields are needed, and
        /// extra fields are ignored. For example, "12.5, 1500, 30, 45, 3.2\r\n" gives energy
        /// "12.5J" and cardioversion delay "45ms". Fields are not checked as numbers, so an empty
        /// field yields only its unit.
        /// </summary>
        public TestMemoryNode ParseDefibrillatorTestResult(byte[] data)
        {
            String tmpResult = Encoding.ASCII.GetString(data);

            tmpResult = tmpResult.Replace("\r", null);
            tmpResult = tmpResult.Replace("\n", null);
            tmpResult = tmpResult.Replace(" ", null);

            string[] tmpStr = tmpResult.Split(',');

            if (tmpStr.Length < 5)
            {
                return null;
            }

            TestMemoryNode result = new TestMemoryNode()
            { 
                NodeType = MemoryStructure.NodeType.Test,
                TestType = MemoryStructure.TestType.DefibrillatorTest
            };

            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.DefibrillatorTest_Energy, tmpStr[0] + ValueOperation.EnumUnit.J);
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.DefibrillatorTest_PeakVoltage, tmpStr[1] + ValueOperation.EnumUnit.V);
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.DefibrillatorTest_PeakCurrent, tmpStr[2] + ValueOperation.EnumUnit.A);
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.DefibrillatorTest_CardioversionDelay, tmpStr[3] + ValueOperation.EnumPrefix.m + ValueOperation.EnumUnit.s);
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.DefibrillatorTest_ChargeTime, tmpStr[4] + ValueOperation.EnumUnit.s);
            
            return result;
        }

        /// <summary>
        /// Uses the same cleanup as the defibrillator result but needs at least eight fields. Pulse
        /// rate uses the literal suffix "ppm" rather than a unit enum.
        /// </summary>
        public TestMemoryNode ParsePacemakerTestResult(byte[] data)
        {
            String tmpResult = Encoding.ASCII.GetString(data);

            tmpResult = tmpResult.Replace("\r", null);
            tmpResult = tmpResult.Replace("\n", null);
            tmpResult = tmpResult.Replace(" ", null);

            string[] tmpStr = tmpResult.Split(',');

            if (tmpStr.Length < 8)
            {
                return null;
            }

            TestMemoryNode result = new TestMemoryNode()   
            { 
                NodeType = MemoryStructure.NodeType.Test,
                TestType = MemoryStructure.TestType.PacemakerTest
            };
            
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.PacemakerTest_PaceEnergy, tmpStr[0] + ValueOperation.EnumUnit.J);
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.PacemakerTest_PulseRate, tmpStr[1] + "ppm");
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.PacemakerTest_PulseWidth, tmpStr[2] + ValueOperation.EnumPrefix.m + ValueOperation.EnumUnit.s);
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.PacemakerTest_PulseCurrent, tmpStr[3] + ValueOperation.EnumPrefix.m + ValueOperation.EnumUnit.A);
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.PacemakerTest_PadsSensitivity, tmpStr[4] + ValueOperation.EnumPrefix.m + ValueOperation.EnumUnit.V);
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.PacemakerTest_PadsECG, tmpStr[5] + ValueOperation.EnumPrefix.m + ValueOperation.EnumUnit.V);
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.PacemakerTest_PacedRefractoryPeriod, tmpStr[6] + ValueOperation.EnumPrefix.m + ValueOperation.EnumUnit.s);
            result.MeasurementResults.Add(MemoryStructure.ResultIdentificator.PacemakerTest_SensedRefractoryPeriod, tmpStr[7] + ValueOperation.EnumPrefix.m + ValueOperation.EnumUnit.s);


            return result; 
        }

        /// <summary>
        /// The whole cleaned text must parse as an integer. Zero maps explicitly to Idle, and any
        /// other integer is cast directly, so a number with no matching Status member still yields
        /// that numeric value. Non-numeric text gives Unknown.
        /// </summary>
        public Extensions.SeculifeDFConfigurator.Status ParseStatusFrame(byte[] data)
        {
            string tmpResult = Encoding.ASCII.GetString(data);

            tmpResult = tmpResult.Replace("\r", null);
            tmpResult = tmpResult.Replace("\n", null);
            tmpResult = tmpResult.Replace(" ", null);

            int i = 0;

            if (Int32.TryParse(tmpResult, out i))
            {
                if (i == 0)
                {
                    return Extensions.SeculifeDFConfigurator.Status.Idle;
                }

                return (Extensions.SeculifeDFConfigurator.Status)i;
            }


            return Extensions.SeculifeDFConfigurator.Status.Unknown;
        }

        /// <summary>
        /// Drops the last two characters only when the text is longer than two. For example,
        /// "OK\r\n" gives "OK", while a bare "\r\n" is returned as it is.
        /// </summary>
        public string ParseDataFrame(byte[] data)
        {
            String str = Encoding.GetEncoding(1252).GetString(data);

            if (str.Length > 2)
            {
                str = str.Remove(str.Length-2);
            }

            return str;
        }
    }
}
