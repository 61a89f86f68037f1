using System;
using System.Text;
using System.Text.RegularExpressions;

namespace BriviNia.Meters
{
    internal class SecutestS2Parser : SecutestPSIParser
    {
        public override Meter.MeterModel MeterModel
        {
            get { return Meter.MeterModel.SecutestS2; }
        }

        public override MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            //expected frame is ASCII text: "ID Secutest S2-KL  01.00.00.00; Serien-Nr:  00   1;    25"
            //modified to work with other firmware versions -> "ID Secutest S2-KL; Serien-Nr:..."
            //or in this format -> $FOR$1;01.30;Secutest S2/S1 KL  0
            //or in this format -> ID Secutest S2-KL; Serien-Nr: 78 12; 480213;   0000031
            MeterBasicInformation basicInformation = new MeterBasicInformation();

            // The reply is accepted once it has at least four semicolon-separated fields. The raw
            // text is kept for ParseBasicInformationAccordingToModel to split later.
            String versionString = Encoding.ASCII.GetString(data);
            String[] split = versionString.Split(';');
            if (split.Length > 3)
            {
                basicInformation.RawData = versionString;
                return basicInformation;
            }

            return null;
        }
 

        public override void ParseBasicInformationAccordingToModel(MeterBasicInformation basicInformation)
        {
            //expected format is "ID Secutest S2-KL  01.00.00.00; Serien-Nr:  00   1;    25"
            //modified to work with other firmware versions -> "ID Secutest S2-KL; Serien-Nr:..."

            Char[] separator = { ';' };
            String[] split = basicInformation.RawData.Split(separator);

            basicInformation.MeterName = Meter.MeterModel.SecutestS2.ToString();
            // Serial number and name come from fields 4 and 6, and are read only when there are at
            // least 9 fields. The software version is set only when field 9 contains '$', and it
            // is the text before that '$'.
            if (split.Length >= 9)
            {
                basicInformation.SerialNumber = split[4];
                basicInformation.MeterName += " " + split[6];
                if (split.Length >= 10)
                {
                    int index = split[9].IndexOf('$'); //fix for "ID Secutest S2-KL; Serien-Nr: 78 12; 480213;   0000031" -> "   0000031$R3213"
                    if (index > -1)
                        basicInformation.SoftwareVersion = split[9].Substring(0,index);
                }
            }
        }

        /// <summary>
        /// Returns null when a recognised reply cannot be parsed. Any other text falls through to
        /// the last branch, which keeps only its digits and returns 0 if none are left. Callers
        /// treat null and 0 alike as no results.
        /// </summary>
        public Int32? ParseMeasurementsCount(String measurementsCountData)
        {
            //comes in this format: PRX0=X;$R63
            //or this format:
            //PRX0=12         -->   12 measurements


            try
            {
                int indexOfRecordCount = measurementsCountData.IndexOf("PRX0=");
                // LastIndexOf is used so that the count runs up to the final '$'. For
                // "PRX0=12;$R63" the substring is "12;", and its trailing ';' is trimmed
                // before parsing.
                int indexOfD = measurementsCountData.LastIndexOf("$");

                if (indexOfRecordCount > -1 && indexOfD > -1)
                {
                    // Skips the five characters of "PRX0=" so the count starts right after the
                    // '='.
                    indexOfRecordCount = indexOfRecordCount + 5;
                    int result;
                    if (Int32.TryParse(measurementsCountData.Substring(indexOfRecordCount, indexOfD - indexOfRecordCount).TrimEnd(';'), out result))
                        return result;
                    else
                        return null;
                }

                int startsWithResult;
                if (!String.IsNullOrEmpty(measurementsCountData) && measurementsCountData.StartsWith("PRX0=") && Int32.TryParse(measurementsCountData.Replace("PRX0=", "").Trim(), out startsWithResult))
                {
                    return startsWithResult;
                }
                else if (!String.IsNullOrEmpty(measurementsCountData) && measurementsCountData.Contains("PRXx="))
                {
                    string strippedBuffer = measurementsCountData.Replace("\r", "").Replace("\n", "");
                    indexOfRecordCount = strippedBuffer.IndexOf("PRXx=");
                    indexOfD = strippedBuffer.LastIndexOf("$");

                    if (indexOfRecordCount > -1 && indexOfD > -1)
                    {
                        indexOfRecordCount = indexOfRecordCount + 5;
                        int result;
                        if (Int32.TryParse(strippedBuffer.Substring(indexOfRecordCount, indexOfD - indexOfRecordCount), out result))
                            return result;
                        else
                            return null;
                    }
                    else
                    {
                        string strippedBuffer2 = measurementsCountData.Replace("\r", "").Replace("\n", "");
                        indexOfRecordCount = strippedBuffer2.IndexOf("PRXx=");
                        // Used when no '$' is present: the count then runs up to the last control
                        // character 17.
                        indexOfD = strippedBuffer2.LastIndexOf(Convert.ToChar(17));

                        if (indexOfRecordCount > -1 && indexOfD > -1)
                        {
                            indexOfRecordCount = indexOfRecordCount + 5;
                            int result;
                            if (Int32.TryParse(strippedBuffer2.Substring(indexOfRecordCount, indexOfD - indexOfRecordCount), out result))
                                return result;
                            else
                                return null;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    measurementsCountData = Regex.Replace(measurementsCountData, @"\D", "");
                    int result;
                    return Int32.TryParse(measurementsCountData, out result) ? result : 0;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public String CorrectFieldCount(String buffer, int fieldCount)
        {
            // Counts only semicolons, and pads until there are at least fieldCount of them. A
            // buffer that already has more is returned unchanged.
            while (Regex.Replace(buffer, @"[^;]", string.Empty).Length < fieldCount)
            {
                buffer += ";";
            }

            return buffer;
        }

        /// <summary>
        /// Any exception, such as a missing ':' or ';' or an empty frame, gives an empty string.
        /// The caller's padding then turns that into a record of empty fields.
        /// </summary>
        public String ParseMeasurementFrame(string frame, int record, int part)
        {
            try
            {
                switch (part)
                {
                    case 1:
                        //#12:0003348;$*02-04=13163;$RESE;00001;$CLRD;00004096
                        frame = frame.Replace("\r", "").Replace("\n", ""); //remove any CR and LF
                        // Drops the characters after the first one, up to and including the ':'.
                        // For "#12:0003348;..." this leaves "#0003348;...".
                        frame = frame.Remove(1, frame.IndexOf(':'));
                        // Replaces the frame's last character with ';' so that the final field
                        // ends with a separator.
                        frame = frame.Remove(frame.Length - 1) + ";";
                        if (record > 1)
                        {
                            frame = frame.Remove(0, 1); //remove leading char for next records
                        }
                        if (frame.Contains("$"))
                        {
                            //remove data from the first $ up to the last ;
                            frame = frame.Remove(frame.IndexOf('$'), frame.LastIndexOf(';') - frame.IndexOf('$'));
                        }
                        frame = CorrectFieldCount(frame, 6); //we expect 6 fields without record number
                        break;
                    case 2:
                        //2;;;0;117;;;25;128;;113;;;;0; 5;4;  0; 0;;;;;;;;;;0;92;;11;;;20;;
                        frame = frame.Replace("\r", "").Replace("\n", ""); //remove any CR and LF
                        // Drops the leading part number and its ';'. For "2;;;0;..." this leaves
                        // ";;0;...".
                        frame = frame.Remove(0, frame.IndexOf(';') + 1);
                        frame = frame.Substring(0, frame.Length - 1) + ";";
                        if (frame.Contains("$"))
                        {
                            //remove data from the first $ up to the last ;
                            frame = frame.Remove(frame.IndexOf('$'), frame.LastIndexOf(';') - frame.IndexOf('$'));
                        }
                        frame = CorrectFieldCount(frame, 24); //we expect 24 fields without record number
                        break;
                    case 3:
                        //3;;;;100;;;;240;;;;;;  0; 0;4;  0; 0;;;;;;;;;;0;;;1 0;;;;;
                        frame = frame.Replace("\r", "").Replace("\n", ""); //remove any CR and LF
                        frame = frame.Remove(0, frame.IndexOf(';') + 1);
                        frame = frame.Substring(0, frame.Length - 1) + ";";
                        if (frame.Contains("$"))
                        {
                            //remove data from the first $ up to the last ;
                            frame = frame.Remove(frame.IndexOf('$'), frame.LastIndexOf(';') - frame.IndexOf('$'));
                        }
                        frame = CorrectFieldCount(frame, 24); //we expect 24 fields without record number
                        break;
                }

                return frame;
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }
    }
}
