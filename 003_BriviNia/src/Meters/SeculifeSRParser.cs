/*
 * Turns raw text frames from the SeculifeSR meter into application objects. Identity frames are
 * split on ';', taking the serial number from field 3 and firmware and hardware from fields 4 and
 * 5. Status frames become a Status or MeasurmentStatus from a numeric code. Result frames become a
 * TestMemoryNode: the test name in field 1 selects which later fields fill its MeasurementResults
 * dictionary. Each value is then passed through IsZeroOrInAcceptable, and values it flags are
 * dropped before the node is returned.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using BriviNia.Meters.Extensions;
using BriviNia.Meters.Parsers;
using BriviNia.Structures.Base;

namespace BriviNia.Meters
{
    internal class SeculifeSRParser : ParserBase
    {
        #region Fields
        /// <summary>
        /// Matches every character that is not a digit, so Replace with an empty string keeps only
        /// the digits; IsZeroOrInAcceptable relies on this, e.g. "0.25 mA" becomes "025".
        /// </summary>
        private static readonly Regex digitsOnly = new Regex(@"[^\d]");

        /// <summary>
        /// Backing store for Structure; this class only passes it through the property and never
        /// fills it itself.
        /// </summary>
        private MemoryStructure _structure;
        #endregion

        #region Properties

        /// <summary>
        /// Defines specific meter data structure, according to the meter model and software version.
        /// </summary>
        public override MemoryStructure Structure
        {
            get => _structure;
            set => _structure = value;
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Returns null for empty data or when AllowIdentityFrameToParse rejects the frame. An
        /// accepted frame with fewer than 8 fields still returns an object, but only RawData is
        /// set. Example: "a;b;c;SN1;F2;H3;g;h" gives SerialNumber "SN1" and SoftwareVersion
        /// "Firmware:F2 Hardware:H3".
        /// </summary>
        public override MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            var frameBasicInformation = new MeterBasicInformation();

            var frame = Encoding.ASCII.GetString(data);
            if (frame.Length > 0)
            {
                if (AllowIdentityFrameToParse(frame))
                {
                    string[] identityData = frame.Split(';');
                    // At least 8 fields are required even though only indexes 3 to 5 are read.
                    if (identityData.Length >= 8)
                    {
                        frameBasicInformation.MeterName = Meter.MeterModel.SeculifeSR.ToString();
                        frameBasicInformation.SerialNumber = identityData[3];
                        frameBasicInformation.SoftwareVersion = "Firmware:" + identityData[4] + " Hardware:" + identityData[5];
                    }
                    // RawData is stored whether or not the fields were parsed, so
                    // ParseBasicInformationAccordingToModel can split the same text again later.
                    frameBasicInformation.RawData = frame;
                    return frameBasicInformation;
                }
            }
            return null;
        }

        /// <summary>
        /// Repeats the identity split of ParseVersionFrame on an already stored RawData; RawData
        /// must not be null, because reading its Length would throw.
        /// </summary>
        public override void ParseBasicInformationAccordingToModel(MeterBasicInformation basicInformation)
        {
            if (basicInformation.RawData.Length > 0)
            {
                string[] identityData = basicInformation.RawData.Split(';');
                if (identityData.Length >= 8)
                {
                    basicInformation.MeterName = Meter.MeterModel.SeculifeSR.ToString();
                    basicInformation.SerialNumber = identityData[3];
                    basicInformation.SoftwareVersion = "Firmware:" + identityData[4] + " Hardware:" + identityData[5];
                }
            }
        }

        public override Meter.MeterModel MeterModel => Meter.MeterModel.SeculifeSR;

        #endregion
       
        #region ParsingProcedures

        #region Statuses

        /// <summary>
        /// Newlines are removed and only the last ';'-separated field is parsed as the code. The
        /// branch order matters: 303 is tested before the 301–306 range, so it yields Busy, and 310
        /// before the 307–399 range, so it yields ConfirmRequired. Example: "A;303\n" becomes
        /// "303", giving Busy. Codes 1–199, 204–299 and 400 or above, including negatives, give
        /// CommunicationError; non-numeric text gives Unknown.
        /// </summary>
        public SeculifeSRConfigurator.Status ParseStatusFrame(string frame)
        {
            frame = frame.Replace("\n", "");
            string[] frameData = frame.Split(';');
            // A frame without ';' keeps its whole text as the candidate code.
            if (frameData != null && frameData.Length > 1)
            {
                frame = frameData[frameData.Length - 1];
            }
            int statusCode = 0;
            if (int.TryParse(frame, out statusCode))
            {
                if (statusCode == 0)
                {
                    return SeculifeSRConfigurator.Status.Ok;
                }
                else if (statusCode >= 200 && statusCode <= 203)
                {
                    return SeculifeSRConfigurator.Status.MeasureFailed;
                }
                else if (statusCode == 303)
                {
                    return SeculifeSRConfigurator.Status.Busy;
                }
                else if (statusCode == 300)
                {
                    return SeculifeSRConfigurator.Status.MeasureFailed;
                }
                else if (statusCode > 300 && statusCode <= 306)
                {
                    return SeculifeSRConfigurator.Status.CheckTester;
                }
                else if (statusCode == 310)
                {
                    return SeculifeSRConfigurator.Status.ConfirmRequired;
                }
                else if (statusCode >= 307 && statusCode < 400)
                {
                    return SeculifeSRConfigurator.Status.CheckTester;
                }
                else
                {
                    return SeculifeSRConfigurator.Status.CommunicationError;
                }
            }
            else
            {
                return SeculifeSRConfigurator.Status.Unknown;
            }
        }

        /// <summary>
        /// Decoded as code page 1252. With three or more fields, field 1 is the status; if it does
        /// not parse, TryParse leaves status at 0 and (MeasurmentStatus)0 is returned. A single
        /// field is trimmed of trailing whitespace and parsed. Two fields, or an unparsable single
        /// field, give Unknown. The casts do not check that the number is a defined enum member.
        /// </summary>
        public SeculifeSRConfigurator.MeasurmentStatus ParseMeasurmentStatusFrame(byte[] data)
        {
            string dat = Encoding.GetEncoding(1252).GetString(data);
            string[] frame = dat.Split(';');
            int status = -1;
            if (frame.Length >= 3)
            {
                int.TryParse(frame[1], out status);
                return (SeculifeSRConfigurator.MeasurmentStatus)status;
            }
            if (frame.Length == 1)
            {
                string st = frame[0].TrimEnd();
                if (int.TryParse(st, out status))
                {
                    return (SeculifeSRConfigurator.MeasurmentStatus)status;
                }
            }
            return SeculifeSRConfigurator.MeasurmentStatus.Unknown;
        }

        #endregion

        /// <summary>
        /// Null or empty input gives string.Empty. Text longer than two characters loses its final
        /// character, so bytes for "ABC" give "AB"; one or two characters are returned unchanged.
        /// </summary>
        public string ParseDataFrame(byte[] data)
        {
            if (data != null && data.Length > 0)
            {
                string ret = Encoding.GetEncoding(1252).GetString(data);
                if (ret.Length > 2)
                    ret = ret.Remove(ret.Length - 1);
                return ret;
            }
            return string.Empty;
        }

        #region ParseResults

        /// <summary>
        /// Returns null when field 1 is numeric, which marks a status frame rather than a result.
        /// It also returns null when any step throws, such as too few fields, or a test name that
        /// Enum.Parse does not know under its default case-sensitive match.
        /// </summary>
        public TestMemoryNode ParseResultFrame(string frame)
        {
            try
            {
                // The trailing '0' is checked before the trailing newline, so "…\n0" loses both
                // characters while "…0\n" loses only the newline.
                if (frame.EndsWith("0"))
                {
                    frame = frame.Remove(frame.Length - 1);
                }
                if (frame.EndsWith("\n"))
                {
                    frame = frame.Remove(frame.Length - 1);
                }
                TestMemoryNode ret = new TestMemoryNode();
                string[] content = frame.Split(';');

                int isStatus = -1;
                // A frame with fewer than two fields throws here and ends in the catch, returning
                // null.
                if (!int.TryParse(content[1], out isStatus))
                {
                    SeculifeSRConfigurator.AvailableTests storedTest = SeculifeSRConfigurator.AvailableTests.FunctionalTest;
                    // "FUNCTEST" is compared after upper-casing, so any casing maps to
                    // FunctionalTest; every other name must match an AvailableTests member
                    // exactly.
                    if (content[1].ToUpper() != "FUNCTEST")
                    { 
                        storedTest = (SeculifeSRConfigurator.AvailableTests)Enum.Parse(typeof(SeculifeSRConfigurator.AvailableTests), content[1]); 
                    }
                    switch (storedTest)
                    {
                        case SeculifeSRConfigurator.AvailableTests.RPE:
                            ret.NodeType = MemoryStructure.NodeType.Test;
                            ret.TestType = MemoryStructure.TestType.RPE;
                            ret.MeasurementResults = new Dictionary<MemoryStructure.ResultIdentificator, string>();
                            // Only this value has '.' replaced with the current culture's currency
                            // decimal separator. Example: in a culture using ',', "R 0.12OHM"
                            // becomes "0,12Ω".
                            string rpe_value = content[2].Replace("R ", "").Replace("OHM", "Ω").Replace(".", System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyDecimalSeparator);
                            ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RPE_RPE, rpe_value);
                            ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RPE_ROffset, content[3].Replace("ROFFSET ", "").Replace("OHM", "Ω"));
                            // After the prefix is removed, every remaining 'U' character is
                            // stripped too.
                            ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RPE_UP, content[4].Replace("PVtest_U ", "").Replace("U", ""));
                            ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RPE_IP, content[5].Replace("I ", ""));
                            break;
                        case SeculifeSRConfigurator.AvailableTests.RINS:
                            ret.NodeType = MemoryStructure.NodeType.Test;
                            ret.TestType = MemoryStructure.TestType.RINS;
                            ret.MeasurementResults = new Dictionary<MemoryStructure.ResultIdentificator, string>();
                            ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RINS_RINS, content[2].Replace("R ", "").Replace("OHM", "Ω"));
                            ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RINS_UISO, content[3].Replace("UDC ", ""));
                            ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RINS_IISO, content[4].Replace("IDC ", ""));
                            break;
                        case SeculifeSRConfigurator.AvailableTests.IE:
                            ret.NodeType = MemoryStructure.NodeType.Test;
                            ret.TestType = MemoryStructure.TestType.IE;
                            ret.MeasurementResults = new Dictionary<MemoryStructure.ResultIdentificator, string>();
                            // Exactly 4 fields hold AC current and voltage; more than 4 hold rms,
                            // AC, DC and voltage in fields 2–5. Fewer than 4 leave the dictionary
                            // empty. The IT and IAP cases use the same layout.
                            if (content.Length == 4)
                            {
                                ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IE_AC, content[2].Replace("IAC ", ""));
                                ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IE_ULN, content[3].Replace("PVtest_U ", ""));
                            }
                            else if (content.Length > 4)
                            {
                                ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IE_rms, content[2].Replace("I ", ""));
                                ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IE_AC, content[3].Replace("IAC ", ""));
                                ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IE_DC, content[4].Replace("IDC ", ""));
                                ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IE_ULN, content[5].Replace("PVtest_U ", ""));
                            }
                            break;
                        case SeculifeSRConfigurator.AvailableTests.IT:
                            ret.NodeType = MemoryStructure.NodeType.Test;
                            ret.TestType = MemoryStructure.TestType.IT;
                            ret.MeasurementResults = new Dictionary<MemoryStructure.ResultIdentificator, string>();
                            if (content.Length == 4)
                            {
                                ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IT_AC, content[2].Replace("IAC ", ""));
                                ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IT_ULN, content[3].Replace("PVtest_U ", ""));
                            }
                            else if (content.Length > 4)
                            {
                                ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IT_rms, content[2].Replace("I ", ""));
                                ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IT_AC, content[3].Replace("IAC ", ""));
                                ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IT_DC, content[4].Replace("IDC ", ""));
                                ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IT_ULN, content[5].Replace("PVtest_U ", ""));
                            }
                            break;
                        case SeculifeSRConfigurator.AvailableTests.IP:
                            ret.NodeType = MemoryStructure.NodeType.Test;
                            ret.TestType = MemoryStructure.TestType.IP;
                            ret.MeasurementResults = new Dictionary<MemoryStructure.ResultIdentificator, string>();
                            // IP always reads fields 2–5, so a shorter frame throws and the method
                            // returns null.
                            ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IP_rms, content[2].Replace("I ", ""));
                            ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IP_AC, content[3].Replace("IAC ", ""));
                            ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IP_DC, content[4].Replace("IDC ", ""));
                            ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IP_ULN, content[5].Replace("PVtest_U ", ""));
                            break;
                        case SeculifeSRConfigurator.AvailableTests.IAP:
                            ret.NodeType = MemoryStructure.NodeType.Test;
                            ret.TestType = MemoryStructure.TestType.IAP;
                            ret.MeasurementResults = new Dictionary<MemoryStructure.ResultIdentificator, string>();
                            if (content.Length == 4)
                            {
                                ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IAP_AC, content[2].Replace("IAC ", ""));
                                ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IAP_U, content[3].Replace("PVtest_U ", ""));
                            }
                            else if (content.Length > 4)
                            {
                                ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IAP_I, content[2].Replace("I ", ""));
                                ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IAP_AC, content[3].Replace("IAC ", ""));
                                ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IAP_DC, content[4].Replace("IDC ", ""));
                                ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IAP_U, content[5].Replace("PVtest_U ", ""));
                            }
                            break;
                        case SeculifeSRConfigurator.AvailableTests.FunctionalTest:
                            ret.NodeType = MemoryStructure.NodeType.Test;
                            ret.TestType = MemoryStructure.TestType.FunctionalTest;
                            ret.MeasurementResults = new Dictionary<MemoryStructure.ResultIdentificator, string>();
                            ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.FunctionalTest_U, content[2].Replace("PVtest_U ", ""));
                            ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.FunctionalTest_I, content[3].Replace("I ", ""));
                            ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.FunctionalTest_P, content[4].Replace("P ", ""));
                            ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.FunctionalTest_S, content[5].Replace("S ", ""));
                            // These starting values are overwritten by TryParse, which sets its
                            // out value to 0 on failure.
                            double p = 1d;
                            double s = 1d;
                            // The " VA" and " W" units are removed and both values are parsed in
                            // the current culture; if either parse fails, no power factor is
                            // added. Example: P "50 W" and S "100 VA" give PF 0.5. 0/0 gives NaN
                            // and is skipped, while a non-zero P over zero S gives Infinity, which
                            // is stored.
                            if (double.TryParse(ret.MeasurementResults[MemoryStructure.ResultIdentificator.FunctionalTest_S].Replace(" VA", "").ToLower(), out s) && double.TryParse(ret.MeasurementResults[MemoryStructure.ResultIdentificator.FunctionalTest_P].Replace(" W","").ToLower(),out p))
                            {
                                double PF = p / s;
                                if (!double.IsNaN(PF))
                                {
                                    ret.MeasurementResults.Add(MemoryStructure.ResultIdentificator.FunctionalTest_PF, PF.ToString());
                                }
                            }
                            break;
                    }
                    #region Solve zero or unacceptable value
                    // The dictionary can be null for test types this switch does not handle. Keys
                    // are collected first and removed in a second loop, because removing entries
                    // while enumerating a Dictionary throws InvalidOperationException.
                    if(ret.MeasurementResults != null && ret.MeasurementResults.Keys.Count > 0)
                    {
                        List<MemoryStructure.ResultIdentificator> rem = new List<MemoryStructure.ResultIdentificator>();
                        foreach(var k in ret.MeasurementResults.Keys)
                        {
                            if(IsZeroOrInAcceptable(ret.MeasurementResults[k]))
                            {
                                rem.Add(k);
                            }
                        }
                        foreach(var k in rem)
                        {
                            ret.MeasurementResults.Remove(k);
                        }
                    }
                    #endregion

                    return ret;
                }
            }
            catch (Exception)
            {

                return null;
            }
            return null;
        }

        /// <summary>
        /// True only when at least two measurements remain after zero filtering; a node whose
        /// values were mostly removed counts as invalid.
        /// </summary>
        public bool ValidateFunctionalTests(TestMemoryNode test)
        {
            if(test != null && test.MeasurementResults.Count > 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Null or empty values are flagged. If the value contains no digits at all, such as "---",
        /// it is kept. Otherwise only the digits are parsed, so the decimal point and sign are
        /// ignored: "0.00 V" becomes "000", which is 0 and flagged; "-3.5" becomes "35" and is
        /// kept.
        /// </summary>
        public bool IsZeroOrInAcceptable(string value)
        {
            if (String.IsNullOrEmpty(value))
                return true;
            string ret = digitsOnly.Replace(value,"");
            if (ret.Length < 1)
                return false;

            double test = -1d;
            if (double.TryParse(ret, out test))
            {
                if (test > 0d)
                    return false;
            }
            // Reached when the digits parse to zero, or in the unlikely case that they fail to
            // parse.
            return true;
        }
        #endregion
        #endregion
    }
}
