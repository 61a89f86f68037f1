/*
 * Turns the text dump read from a test meter into a tree of customer, device, test-sequence and
 * test nodes. ParseBinaryData checks the framing characters and splits the regular stream into ';'
 * fields. It groups those fields into records, each ending at a field that holds '$', and pairs
 * every record with the functional-test fields up to the next '$' in the second stream.
 * CreateStructure walks the records in order, lets each Create… and Parse… helper read fixed field
 * positions, then merges customers and devices whose parameters match. The norm code decoded from
 * the visual-inspection field is kept in _currentNorm and changes how later helpers read the same
 * positions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using static BriviNia.Meters.Meter;
using BriviNia.Structures.Base;
using BriviNia.Meters.Parsers;

namespace BriviNia.Meters
{
    /// <summary>
    /// Parser for one meter model. It keeps the records of the last ParseBinaryData call and the
    /// tree built from them in instance fields that every call overwrites, so two parses must not
    /// run at the same time on one instance.
    /// </summary>
    class SecutestPSIParser : ParserBase
    {
        /// <summary>
        /// Records of the regular stream, one inner list of fields per test record, in stream
        /// order. Index k here belongs to index k of _functionalTestsDataRows.
        /// </summary>
        private List<List<string>> _regularDataRows;
        /// <summary>
        /// Functional-test fields grouped the same way. A record is opened here every time one is
        /// opened in _regularDataRows, so both lists keep the same count and CreateStructure can
        /// read them with one index.
        /// </summary>
        private List<List<string>> _functionalTestsDataRows;
        /// <summary>
        /// One customer node per record that has customer data, plus one root node that collects
        /// the rest. CreateStructure fills it again on every run and then merges it into
        /// _structure.
        /// </summary>
        List<MemoryNode> _customerNodes;
        private MemoryStructure _structure;
        /// <summary>
        /// Norm code (N1 to N15, or N00) taken from the last field 1 of exactly 40 characters. It
        /// is never reset between records, so a record whose field 1 has another length is read
        /// with the norm of the record before it.
        /// </summary>
        private string _currentNorm = String.Empty;

        /// <summary>
        /// Constant model tag that tells the caller which meter model this parser serves.
        /// </summary>
        public override MeterModel MeterModel
        {
            get { return MeterModel.SecutestPSI; }
        }

        /// <summary>
        /// Decodes the reply as ASCII and accepts it when it splits into more than three ';'
        /// fields. For example "a;b;c;d" gives four fields and is kept, while "a;b;c" gives null.
        /// Only the raw text is stored here; ParseBasicInformationAccordingToModel splits it again.
        /// </summary>
        public override MeterBasicInformation ParseVersionFrame(byte[] data)
        {

            MeterBasicInformation basicInfo = new MeterBasicInformation();
            string frame = Encoding.ASCII.GetString(data);
            if (frame.Split(';').Length > 3)
            {
                basicInfo.RawData = frame;
                return basicInfo;
            }
            return null;
        }

        /// <summary>
        /// Reads RawData stored by ParseVersionFrame. Field 5 is read only when the frame has it.
        /// </summary>
        public override void ParseBasicInformationAccordingToModel(MeterBasicInformation basicInformation)
        {
            // Fields are read by zero-based index: field 1 selects the manufacturer text, field 4
            // is the software version and field 5 the calibration date.
            string[] version = basicInformation.RawData.Split(';');

            // 1.Voltage
            // 2.Manufacturer
            // 3.MeterName+SerialNumber
            // 4.MeterVersion
            // 5.CalibrationDate                

            basicInformation.MeterName = MeterModel.SecutestPSI.ToString();

            // Needs at least five fields. A frame with exactly four is still accepted by
            // ParseVersionFrame, but it only gets MeterName.
            if (version.Length > 4)
            {
                basicInformation.SerialNumber = "  ";
                basicInformation.SoftwareVersion = version[4];

                // Field 1 is compared with one fixed code. Any other value leaves Manufacturer as
                // an empty string.
                if (version[1] == "GMN")
                    basicInformation.Manufacturer = "DRANELOR FENVANEX";
                else basicInformation.Manufacturer = "";
                // The date field is split on spaces. When field 5 is missing the array is empty,
                // so the loop below appends nothing.
                string[] calibrationDate = version.Length > 5 ? version[5].Split(' ') : new string[0];

                // Only a date of exactly five tokens is cleaned. The fifth token is cut at '$' to
                // drop the trailing part, and the month token is replaced by a digit when it
                // equals the German name shown.
                if (calibrationDate.Length == 5)
                {
                    string[] year = calibrationDate[4].Split('$');
                    calibrationDate[4] = year[0];
                    if (calibrationDate[1] == "März")
                        calibrationDate[1] = "3"; // month as number
                }
                // Each token is appended with a leading space to whatever calibrationDate already
                // holds. The text therefore starts with a space: tokens a, b and c give " a b c".
                foreach (string line in calibrationDate)
                    basicInformation.calibrationDate += " " + line;
            }
        }


        /// <summary>
        /// Returns the tree built by the last ParseBinaryData call. A value set here is replaced on
        /// the next parse.
        /// </summary>
        public override MemoryStructure Structure
        {
            get { return _structure; }
            set { _structure = value; }
        }

        /// <summary>
        /// Validates both streams, splits them into paired records and hands over to
        /// CreateStructure, which raises completion or error. The early returns for empty input or
        /// a missing marker only log and raise neither completion nor error. The abort flag raises
        /// an error. Any exception, for example a null functional stream reaching Trim, ends in
        /// RaiseOperationError through the outer catch.
        /// </summary>
        public void ParseBinaryData(string regularTestsData, string functionalTestsData)
        {
            try
            {
                // Abort is checked once before any work and again for every regular field in the
                // loop below.
                if (_isMarkedForAbort)
                {
                    RaiseOperationError();
                    return;
                }
                // Both streams are logged before validation, so rejected input still shows up in
                // the log.
                ProgramLog.LogBinaryData("Binary regular tests data:", regularTestsData);
                ProgramLog.LogBinaryData("Binary functional tests data:", functionalTestsData);

                if (regularTestsData == null || regularTestsData.Length <= 0)
                {
                    ProgramLog.LogError("PARSER:No Data available!");
                    return;
                }
                // The stream must start with char 0x13 and end with char 0x11. A one-character
                // string is tested for both on the same character, so it always fails one of the
                // two checks.
                if (regularTestsData[0] != 0x13)
                {
                    ProgramLog.LogError("PARSER:Begin data marker missing!");
                    return;
                }
                if (regularTestsData[regularTestsData.Length - 1] != 0x11)
                {
                    ProgramLog.LogError("PARSER:Finish data marker missing!");
                    return;
                }

                // Trim removes every leading and trailing 0x11 and 0x13, not only one of each. The
                // functional stream is never marker-checked; it is only trimmed.
                regularTestsData = regularTestsData.Trim(new char[] { '\u0011', '\u0013' });
                functionalTestsData = functionalTestsData.Trim(new char[] { '\u0011', '\u0013' });

                // Each list starts with one open, empty record, which the first fields go into.
                _regularDataRows = new List<List<string>>();
                _regularDataRows.Add(new List<string>());
                _functionalTestsDataRows = new List<List<string>>();
                _functionalTestsDataRows.Add(new List<string>());

                //special case where no data exists in the testequipment – at least one data structure should be 
                //offered to the customer	
                if (regularTestsData == ".Nx$18\r\n") // no data available on device
                {
                    // Completion is raised here directly with an empty node list. CreateStructure
                    // is not called, so no progress events are sent.
                    _structure = new MemoryStructure();
                    _structure.MemoryNodes = new List<MemoryNode>();
                    RaiseOperationCompleted();
                    return;
                }

                // Read position in the functional field array. It only moves forward, so each
                // functional field is copied into exactly one record.
                int functionalTestIndexer = 0;

                // Split data into lines
                string[] dataRows = regularTestsData.Split(';');
                // Functional fields use the same ';' separator and '$' record end as the regular
                // ones.
                string[] functionalTestsDataRows = functionalTestsData.Split(';');

                Byte currentCheckSum = 0;
                Byte functionalTestCheckSum = 0;

                foreach (string line in dataRows)
                {
                    if (_isMarkedForAbort)
                    {
                        RaiseOperationError();
                        return;
                    }
                    // A field is split at '$', and part 0 is the stored value. Exactly two parts
                    // means the field ends a record. A field with more than one '$' is stored, but
                    // it does not close the record.
                    string[] row = line.Split('$');
                    string cleanLine = row[0];
                    if (row.Length == 1) cleanLine += ";";

                    try
                    {
                        for (int i = 0; i < cleanLine.Length; i++) currentCheckSum += Convert.ToByte(cleanLine[i]);
                    }
                    catch (Exception)
                    {
                        ProgramLog.LogError("Invalid CheckSum for frame fragment:" + line + "\n");
                    }

                    // cleanLine is reset to part 0 so that the ';' appended above never reaches
                    // the stored field.
                    cleanLine = row[0];
                    // Two single-byte characters are replaced by 'Ω' and 'μ', so that HasUnit and
                    // the prefix switch in CheckResult can match units in these values.
                    cleanLine = cleanLine.Replace(Convert.ToChar(0xea), 'Ω');
                    cleanLine = cleanLine.Replace(Convert.ToChar(0xe6), 'μ');
                    // Always appends to the last, still open record.
                    _regularDataRows[_regularDataRows.Count - 1].Add(cleanLine);

                    // Closing a record: after the '$' suffix is read, functional fields from
                    // functionalTestIndexer onward are copied into the matching functional record,
                    // up to and including the next field that carries a '$'. Then both lists open
                    // a fresh record.
                    if (row.Length == 2)
                    {
                        Byte protocolCheckSum = 0;
                        Byte functionalTestProtocolCheckSum = 0;
                        cleanLine = row[1];
                        cleanLine = cleanLine.Replace("\n", "");
                        cleanLine = cleanLine.Replace("\r", "");
                        Byte.TryParse(cleanLine, System.Globalization.NumberStyles.HexNumber, null, out protocolCheckSum);

                        currentCheckSum += Convert.ToByte('$');

                        // If the functional stream has no further '$' field, this loop copies all
                        // remaining functional fields into the current record. Later regular
                        // records then get empty functional records, and CreateFunctionalTest
                        // returns null for them.
                        for (int i = functionalTestIndexer; i < functionalTestsDataRows.Length; i++)
                        {
                            string[] functionalTestRow = functionalTestsDataRows[i].Split('$');
                            string functionalTestCleanLine = functionalTestRow[0];
                            if (functionalTestRow.Length == 1)
                                functionalTestCleanLine += ";";
                            for (int j = 0; j < functionalTestCleanLine.Length; j++)
                                functionalTestCheckSum += Convert.ToByte(functionalTestCleanLine[j]);
                            functionalTestCleanLine = functionalTestRow[0];

                            // The functional field is stored without its '$' suffix, just like the
                            // regular fields.
                            _functionalTestsDataRows[_functionalTestsDataRows.Count - 1].Add(functionalTestCleanLine);

                            // still increase even if parse of checksum is failed so can continue to work
                            functionalTestIndexer = i + 1;

                            if (functionalTestRow.Length == 2)
                            {
                                functionalTestCleanLine = functionalTestRow[1];
                                functionalTestCleanLine = functionalTestCleanLine.Replace("\n", "");
                                functionalTestCleanLine = functionalTestCleanLine.Replace("\r", "");
                                Byte.TryParse(functionalTestCleanLine, System.Globalization.NumberStyles.HexNumber, null, out functionalTestProtocolCheckSum);
                                functionalTestCheckSum += Convert.ToByte('$');
                                break;
                            }
                        }
                        // Both lists get their new record together, which keeps index k paired in
                        // both.
                        _regularDataRows.Add(new List<string>());
                        _functionalTestsDataRows.Add(new List<string>());
                        currentCheckSum = 0;
                        functionalTestCheckSum = 0;
                    }
                }

                // A '$' on the last field leaves an empty record open; it is removed from both
                // lists so CreateStructure never sees an empty record. If any field came after the
                // last '$' field, that record holds it and is kept.
                if (_regularDataRows[_regularDataRows.Count - 1].Count == 0)
                {
                    _regularDataRows.Remove(_regularDataRows[_regularDataRows.Count - 1]);
                    _functionalTestsDataRows.Remove(_functionalTestsDataRows[_functionalTestsDataRows.Count - 1]);
                }
                // CreateStructure raises completion or error itself, so nothing follows it here.
                CreateStructure();
            }
            catch (Exception)
            {
                RaiseOperationError();
            }
        }

        /// <summary>
        /// True when both dictionaries have the same count and every key of the first maps to an
        /// equal string in the second. Key order does not matter, and two empty dictionaries match.
        /// CreateStructure uses this to merge customer nodes.
        /// </summary>
        private bool CompareCustomerParameters(Dictionary<MemoryStructure.NodeParameter, string> firstCustomer, Dictionary<MemoryStructure.NodeParameter, string> secondCustomer)
        {
            if (firstCustomer.Count != secondCustomer.Count)
                return false;

            foreach (KeyValuePair<MemoryStructure.NodeParameter, string> entry in firstCustomer)
            {
                string newValue = String.Empty;
                if (!secondCustomer.TryGetValue(entry.Key, out newValue))
                    return false;

                if (entry.Value != newValue)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Same rule for device parameters: equal counts, the same keys and ordinal string equality
        /// of every value. A record where one device field is empty has fewer keys, so its device
        /// is not merged with a record where that field is filled.
        /// </summary>
        private bool CompareDeviceParameters(Dictionary<MemoryStructure.NodeParameter, string> firstDevice, Dictionary<MemoryStructure.NodeParameter, string> secondDevice)
        {
            if (firstDevice.Count != secondDevice.Count)
                return false;

            foreach (KeyValuePair<MemoryStructure.NodeParameter, string> entry in firstDevice)
            {
                string newValue = String.Empty;
                if (!secondDevice.TryGetValue(entry.Key, out newValue))
                    return false;
                if (entry.Value != newValue)
                    return false;

            }
            return true;
        }

        /// <summary>
        /// Reads customer name, street, zip and city from fields 60 to 63. Frames with fewer than
        /// 64 fields give an empty dictionary, which places the record's device under the root
        /// node. Empty fields add no key, so records that differ only by a blank city become
        /// different customers.
        /// </summary>
        private Dictionary<MemoryStructure.NodeParameter, string> ParseCustomerParameters(string[] frame)
        {
            try
            {
                Dictionary<MemoryStructure.NodeParameter, string> parameters = new Dictionary<MemoryStructure.NodeParameter, string>();

                if (frame.Length < 64)
                    return parameters;

                string CustomerName = frame[60];
                string CustomerStreet = frame[61];
                string CustomerZip = frame[62];
                string CustomerCity = frame[63];

                if (!String.IsNullOrEmpty(CustomerName)) parameters.Add(MemoryStructure.NodeParameter.Customer_Name, CustomerName);
                if (!String.IsNullOrEmpty(CustomerStreet)) parameters.Add(MemoryStructure.NodeParameter.Customer_Street, CustomerStreet);
                if (!String.IsNullOrEmpty(CustomerZip)) parameters.Add(MemoryStructure.NodeParameter.Customer_Zip, CustomerZip);
                if (!String.IsNullOrEmpty(CustomerCity)) parameters.Add(MemoryStructure.NodeParameter.Customer_City, CustomerCity);

                return parameters;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(ex.ToString() + ex.StackTrace.ToString());
                return new Dictionary<MemoryStructure.NodeParameter, string>();
            }
        }

        /// <summary>
        /// Builds the device key set from fields 2, 4, 5 and 54 to 59. Frames with fewer than 60
        /// fields give an empty dictionary, and their devices can then only merge with other
        /// devices that have no parameters.
        /// </summary>
        private Dictionary<MemoryStructure.NodeParameter, string> ParseDeviceParameters(string[] frame)
        {
            try
            {
                Dictionary<MemoryStructure.NodeParameter, string> parameters = new Dictionary<MemoryStructure.NodeParameter, string>();

                if (frame.Length < 60)
                    return parameters;

                string DeviceId = frame[59];
                // The device id falls back from field 59 to field 2, and below, to manufacturer
                // and name from fields 4 and 5 joined by a space.
                if (String.IsNullOrEmpty(DeviceId)) DeviceId = frame[2];
                string DeviceManufacturer = frame[4];
                string DeviceName = frame[5];
                string DevicePresetId = frame[54];
                string DevicePresetName = frame[55];

                if (String.IsNullOrEmpty(DeviceId)) DeviceId = DeviceManufacturer + " " + DeviceName;
                if (String.IsNullOrEmpty(DeviceId)) DeviceId = DevicePresetId + " " + DevicePresetName;

                string DeviceType = frame[58];
                string DeviceStandard = frame[57];
                string DeviceProductName = frame[56];

                // Keys are filled from the id and from fields 58, 57 and 56, in that order. An
                // empty field adds no key, which also changes the count that
                // CompareDeviceParameters checks first.
                if (!String.IsNullOrEmpty(DeviceId)) parameters.Add(MemoryStructure.NodeParameter.Device_Id, DeviceId);
                if (!String.IsNullOrEmpty(DeviceType)) parameters.Add(MemoryStructure.NodeParameter.Device_Type, DeviceType);
                if (!String.IsNullOrEmpty(DeviceStandard)) parameters.Add(MemoryStructure.NodeParameter.Device_Manufacturer, DeviceStandard);
                if (!String.IsNullOrEmpty(DeviceProductName)) parameters.Add(MemoryStructure.NodeParameter.Device_Name, DeviceProductName);

                return parameters;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(ex.ToString() + ex.StackTrace.ToString());
                return new Dictionary<MemoryStructure.NodeParameter, string>();
            }
        }

        /// <summary>
        /// Returns the sequence time and protection class of a record with at least 56 fields. Any
        /// exception, such as field 1 being shorter than four characters, is logged and returns an
        /// empty dictionary, so the date is lost as well.
        /// </summary>
        private Dictionary<MemoryStructure.NodeParameter, string> ParseTestSequenceParameters(string[] frame)
        {
            try
            {
                Dictionary<MemoryStructure.NodeParameter, string> parameters = new Dictionary<MemoryStructure.NodeParameter, string>();

                if (frame.Length < 56)
                    return parameters;

                // Fields 4 and 5 hold date and time. Each one is replaced on its own by field 54
                // or 55 when that field is not empty.
                string TestSequenceDate = frame[4];
                string TestSequenceTime = frame[5];

                string TestSequenceDevicePresetDate = frame[54];
                string TestSequenceDevicePresetTime = frame[55];
                // Characters 2 and 3 of field 1 form a hex byte whose lowest two bits give the
                // protection class.
                string TestSequenceProtectionClass = frame[1].Substring(2, 2);

                if (!String.IsNullOrEmpty(TestSequenceDevicePresetDate)) TestSequenceDate = TestSequenceDevicePresetDate;
                if (!String.IsNullOrEmpty(TestSequenceDevicePresetTime)) TestSequenceTime = TestSequenceDevicePresetTime;

                // Stored as date, a space, then time. With an empty date nothing is stored, even
                // when a time exists.
                if (!String.IsNullOrEmpty(TestSequenceDate))
                    parameters.Add(MemoryStructure.NodeParameter.TestSequence_Time, TestSequenceDate + " " + TestSequenceTime);

                if (!String.IsNullOrEmpty(TestSequenceProtectionClass))
                {
                    int pk;
                    // Only bits 0 and 1 count. "06" is 6, and 6 & 3 = 2 gives binary "10", so
                    // THIRD. "03" gives "11" and falls to the default FIRST. Hex that fails to
                    // parse leaves 0, which gives "0" and SECOND.
                    Int32.TryParse(TestSequenceProtectionClass, System.Globalization.NumberStyles.HexNumber, null, out pk);
                    pk &= Convert.ToInt32("00000011", 2);
                    TestSequenceProtectionClass = Convert.ToString(pk, 2);

                    switch (TestSequenceProtectionClass)
                    {
                        case "1":
                            TestSequenceProtectionClass = MemoryStructure.ProtectionClass.FIRST.ToString();
                            break;
                        case "0":
                            TestSequenceProtectionClass = MemoryStructure.ProtectionClass.SECOND.ToString();
                            break;
                        case "10":
                            TestSequenceProtectionClass = MemoryStructure.ProtectionClass.THIRD.ToString();
                            break;
                        default:
                            TestSequenceProtectionClass = MemoryStructure.ProtectionClass.FIRST.ToString();
                            break;
                    }
                    parameters.Add(MemoryStructure.NodeParameter.TestSequence_ProtectionClass, TestSequenceProtectionClass);
                }
                return parameters;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(ex.ToString() + ex.StackTrace.ToString());
                return new Dictionary<MemoryStructure.NodeParameter, string>();
            }
        }

        /// <summary>
        /// Reads field 1, which must be exactly 40 characters, as three hex bytes at offsets 4, 8
        /// and 12: temporary flags, checkbox flags and the norm code. Setting _currentNorm is a
        /// side effect, and CreateStructure calls this first so the other builders see the norm. A
        /// node is returned only when checkbox results were produced.
        /// </summary>
        private TestMemoryNode CreateVisualInscpectionResult(string[] frame)
        {
            try
            {
                if (frame.Length < 2)
                    return null;

                String visualInspectionTempCheckboxes;
                String visualInspectionCheckboxes;
                String normCode;
                String visualInspection_Results_Checkboxes = String.Empty;
                String visualInspection_Results_States = String.Empty;


                String visualInspectionFrame = frame[1];

                // Any other length returns null before _currentNorm is changed, so the norm of the
                // previous record stays in force.
                if (visualInspectionFrame.Length == 40)
                {
                    visualInspectionTempCheckboxes = visualInspectionFrame.Substring(4, 2);
                    visualInspectionCheckboxes = visualInspectionFrame.Substring(8, 2);
                    normCode = visualInspectionFrame.Substring(12, 2);
                }
                else
                    return null;

                // The node is built before the checkboxes are read, but it is only returned if
                // results are added to it further down.
                TestMemoryNode visualInspectionResult = new TestMemoryNode();
                visualInspectionResult.NodeType = MemoryStructure.NodeType.Test;
                visualInspectionResult.TestType = MemoryStructure.TestType.VisualInspection;

                // normCode is always two characters at this point, so this block runs for every
                // 40-character field.
                if (!String.IsNullOrEmpty(normCode))
                {
                    // update the language of the norms in visual inspection results
                    Int32 num;
                    // Only the high nibble counts, matched as a binary string without leading
                    // zeros. "35" is 0x35, and & 0xF0 gives 0x30, binary "110000", so N3. "D2"
                    // gives "11010000", so N15. A zero high nibble, or hex that fails to parse,
                    // yields "0" and N00.
                    Int32.TryParse(normCode, System.Globalization.NumberStyles.HexNumber, null, out num);
                    num &= Convert.ToInt32("11110000", 2);
                    normCode = Convert.ToString(num, 2);
                    switch (normCode)
                    {
                        case "10000":
                            normCode = "N1";
                            break;
                        case "100000":
                            normCode = "N2";
                            break;
                        case "110000":
                            normCode = "N3";
                            break;
                        case "1000000":
                            normCode = "N4";
                            break;
                        case "1010000":
                            normCode = "N5";
                            break;
                        case "1100000":
                            normCode = "N6";
                            break;
                        case "1110000":
                            normCode = "N7";
                            break;
                        // The language data names no N8, so 0x80 is read as N7 as well.
                        case "10000000":
                            normCode = "N7";
                            break;
                        case "10010000":
                            normCode = "N9";
                            break;
                        case "10100000":
                            normCode = "N10";
                            break;
                        case "10110000":
                            normCode = "N11";
                            break;
                        case "11000000":
                            normCode = "N12";
                            break;
                        case "11010000":
                            normCode = "N15";
                            break;
                        default:
                            normCode = "N00";
                            break;
                    }
                    // Stored for the later builders, most of which branch on whether the norm is
                    // N15, and for the sequence name in CreateStructure.
                    _currentNorm = normCode;
                }

                // parse of result of visual inspection Temp or not both are processed in the same way, problem here is that
                // Temporary inspection is treated in the same way. Its just that results of temporary inspection cannot be watched on the testequipment
                // for that reason the temporary states data is ignored

                if (!String.IsNullOrEmpty(visualInspectionCheckboxes))
                {
                    Int32 tempFlags;
                    Int32.TryParse(visualInspectionTempCheckboxes, System.Globalization.NumberStyles.HexNumber, null, out tempFlags);

                    // When bit 0 of the temporary flags is set, no checkbox results are built at
                    // all, so the method returns null.
                    if ((tempFlags & Convert.ToInt32("00000001", 2)) == 0)
                    {
                        Int32 x;
                        // Each of bits 0 to 5 of the checkbox byte becomes one entry. A clear bit
                        // is stored as "True" and a set bit as "False".
                        Int32.TryParse(visualInspectionCheckboxes, System.Globalization.NumberStyles.HexNumber, null, out x);

                        // N1 and N6 take their labels from language keys with a suffix; every
                        // other norm uses the plain keys.
                        string normp = string.Empty;
                        if (_currentNorm == "N1")
                            normp = "_1";
                        else if (_currentNorm == "N6")
                            normp = "_6";


                        // Labels and states form two parallel lists, each entry followed by char
                        // 0x01, so entry k in one matches entry k in the other. For example x =
                        // 0x05 gives the states False, True, False, True, True, True.
                        visualInspection_Results_Checkboxes += RequestLanguageData("POM_WO_SZBZ" + normp) + Convert.ToChar(0x01);
                        visualInspection_Results_States += ((x & Convert.ToInt32("00000001", 2)) <= 0).ToString() + Convert.ToChar(0x01);

                        visualInspection_Results_Checkboxes += RequestLanguageData("POM_WO_SIBZ" + normp) + Convert.ToChar(0x01);
                        visualInspection_Results_States += ((x & Convert.ToInt32("00000010", 2)) <= 0).ToString() + Convert.ToChar(0x01);

                        visualInspection_Results_Checkboxes += RequestLanguageData("POM_WO_OIEUBZ" + normp) + Convert.ToChar(0x01);
                        visualInspection_Results_States += ((x & Convert.ToInt32("00000100", 2)) <= 0).ToString() + Convert.ToChar(0x01);

                        visualInspection_Results_Checkboxes += RequestLanguageData("POM_WO_SPWOGBZ" + normp) + Convert.ToChar(0x01);
                        visualInspection_Results_States += ((x & Convert.ToInt32("00001000", 2)) <= 0).ToString() + Convert.ToChar(0x01);

                        visualInspection_Results_Checkboxes += RequestLanguageData("POM_WO_IKOWPOT" + normp) + Convert.ToChar(0x01);
                        visualInspection_Results_States += ((x & Convert.ToInt32("00010000", 2)) <= 0).ToString() + Convert.ToChar(0x01);

                        visualInspection_Results_Checkboxes += RequestLanguageData("POM_WO_MIS" + normp) + Convert.ToChar(0x01);
                        visualInspection_Results_States += ((x & Convert.ToInt32("00100000", 2)) <= 0).ToString() + Convert.ToChar(0x01);
                    }
                }

                if (!String.IsNullOrEmpty(visualInspection_Results_Checkboxes) && !String.IsNullOrEmpty(visualInspection_Results_States))
                {
                    visualInspectionResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.VisualInspection_Checked, visualInspection_Results_Checkboxes);
                    visualInspectionResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.VisualInspection_Results, visualInspection_Results_States);
                }
                // A single "False" state fails the whole inspection. With no states the result is
                // PASS, but such a node has no measurements and is dropped below.
                if (visualInspection_Results_States.Contains("False")) { visualInspectionResult.Evaluation = MemoryStructure.Evaluate.FAIL; }
                else visualInspectionResult.Evaluation = MemoryStructure.Evaluate.PASS;

                if (visualInspectionResult.MeasurementResults.Count > 0)
                    return visualInspectionResult;
                return null;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(ex.ToString() + ex.StackTrace.ToString());
                return null;
            }
        }

        /// <summary>
        /// Fields 6 and 7 hold the value and its limit. The node is returned when either one is
        /// present. Evaluation is set only when a limit exists, and an empty value with a limit
        /// gives SKIP, because CheckResult returns an empty string.
        /// </summary>
        private TestMemoryNode CreateRPEResult(string[] frame)
        {
            try
            {
                if (frame.Length < 8)
                    return null;

                TestMemoryNode rpeResult = new TestMemoryNode();
                rpeResult.NodeType = MemoryStructure.NodeType.Test;
                rpeResult.TestType = MemoryStructure.TestType.RPE;

                string RPEValue = frame[6];
                string RPEMaxValue = frame[7];
                if (!String.IsNullOrEmpty(RPEValue)) rpeResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RPE_RPE, RPEValue);
                if (!String.IsNullOrEmpty(RPEMaxValue))
                {
                    rpeResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RPE_RPE_Max, RPEMaxValue);
                    rpeResult.Evaluation = ParseEvaluation(CheckResult(RPEValue, RPEMaxValue));
                }
                if (rpeResult.MeasurementResults.Count > 0)
                    return rpeResult;
                return null;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(ex.ToString() + ex.StackTrace.ToString());
                return null;
            }
        }

        /// <summary>
        /// Same pattern on fields 8 and 9, which needs a frame of at least ten fields.
        /// </summary>
        private TestMemoryNode CreateRPEDELTAResult(string[] frame)
        {
            try
            {
                if (frame.Length < 10)
                    return null;

                TestMemoryNode rpeDeltaResult = new TestMemoryNode();
                rpeDeltaResult.NodeType = MemoryStructure.NodeType.Test;
                rpeDeltaResult.TestType = MemoryStructure.TestType.RPEDELTA;

                string RPEDELTAValue = frame[8];
                string RPEDELTAMaxValue = frame[9];
                if (!String.IsNullOrEmpty(RPEDELTAValue)) rpeDeltaResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RPEDELTA_RPEDELTA, RPEDELTAValue);
                if (!String.IsNullOrEmpty(RPEDELTAMaxValue))
                {
                    rpeDeltaResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RPEDELTA_RPEDELTA_Max, RPEDELTAMaxValue);
                    rpeDeltaResult.Evaluation = ParseEvaluation(CheckResult(RPEDELTAValue, RPEDELTAMaxValue));
                }
                if (rpeDeltaResult.MeasurementResults.Count > 0)
                    return rpeDeltaResult;
                return null;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(ex.ToString() + ex.StackTrace.ToString());
                return null;
            }
        }

        /// <summary>
        /// Field 10 is evaluated against the limit in field 11. Fields 12 and 13 are added as plain
        /// values and have no effect on the evaluation.
        /// </summary>
        private TestMemoryNode CreateRINSResult(string[] frame)
        {
            try
            {
                if (frame.Length < 14)
                    return null;

                TestMemoryNode rinsResult = new TestMemoryNode();
                rinsResult.NodeType = MemoryStructure.NodeType.Test;
                rinsResult.TestType = MemoryStructure.TestType.RINS;

                string rinsValue = frame[10];
                string rinsMinValue = frame[11];
                if (!String.IsNullOrEmpty(rinsValue)) rinsResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RINS_RINS, rinsValue);
                if (!String.IsNullOrEmpty(rinsMinValue))
                {
                    rinsResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RINS_RINS_Min, rinsMinValue);
                    rinsResult.Evaluation = ParseEvaluation(CheckResult(rinsValue, rinsMinValue));
                }

                // A node that has only these two values still counts as a result and is returned
                // with no evaluation set.
                string uIsoValue = frame[12];
                if (!String.IsNullOrEmpty(uIsoValue)) rinsResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RINS_UISO, uIsoValue);
                string uIsoMinValue = frame[13];
                if (!String.IsNullOrEmpty(uIsoMinValue)) rinsResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RINS_UISO_Min, uIsoMinValue);

                if (rinsResult.MeasurementResults.Count > 0)
                    return rinsResult;
                return null;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(ex.ToString() + ex.StackTrace.ToString());
                return null;
            }
        }

        /// <summary>
        /// Applies only under N15: fields 42/43 give an RSPE node and fields 44/45 an RLNS node.
        /// Under other norms CreatePatientPortMeasurementResults reads these four fields instead,
        /// so each position is used by only one builder per record.
        /// </summary>
        private List<MemoryNode> CreateRINS5001000Results(string[] frame)
        {
            try
            {
                if (frame.Length < 46)
                    return null;

                // these values are only valid with N15 
                if (_currentNorm != "N15") return null;

                List<MemoryNode> rins5001000Results = new List<MemoryNode>();

                TestMemoryNode rsepResult = new TestMemoryNode();
                rsepResult.NodeType = MemoryStructure.NodeType.Test;
                rsepResult.TestType = MemoryStructure.TestType.RSPE;

                string rsepValue = frame[42];
                string rsepMinValue = frame[43];
                if (!String.IsNullOrEmpty(rsepValue)) rsepResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RSPE_RSPE, rsepValue);
                if (!String.IsNullOrEmpty(rsepMinValue))
                {
                    rsepResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RSPE_RSPE_Min, rsepMinValue);
                    rsepResult.Evaluation = ParseEvaluation(CheckResult(rsepValue, rsepMinValue));
                }

                // Each node is added on its own, so a record can yield RSPE without RLNS or the
                // other way round.
                if (rsepResult.MeasurementResults.Count > 0)
                    rins5001000Results.Add(rsepResult);

                string rlnsValue = frame[44];
                string rlnsMinValue = frame[45];


                TestMemoryNode rlnsResult = new TestMemoryNode();
                rlnsResult.NodeType = MemoryStructure.NodeType.Test;
                rlnsResult.TestType = MemoryStructure.TestType.RLNS;

                if (!String.IsNullOrEmpty(rlnsValue)) rlnsResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RLNS_RLNS, rlnsValue);
                if (!String.IsNullOrEmpty(rlnsMinValue))
                {
                    rlnsResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RLNS_RLNS_Min, rlnsMinValue);
                    rlnsResult.Evaluation = ParseEvaluation(CheckResult(rlnsValue, rlnsMinValue));
                }

                if (rlnsResult.MeasurementResults.Count > 0)
                    rins5001000Results.Add(rlnsResult);


                if (rins5001000Results.Count > 0)
                    return rins5001000Results;
                return null;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(ex.ToString() + ex.StackTrace.ToString());
                return null;
            }
        }

        /// <summary>
        /// Fields 14 and 15 form one value/limit pair, and its test type depends on the norm: IPE
        /// under N15, IDELTA otherwise. The IPE node also gets a mode entry from a language key.
        /// That entry is added only after a value or limit is present, so an empty pair still
        /// returns null.
        /// </summary>
        private TestMemoryNode CreateIDELTAOrIPEResult(string[] frame)
        {
            try
            {
                if (frame.Length < 16)
                    return null;

                string iDeltaOrIPE = frame[14];
                string iDeltaOrIPEMaxValue = frame[15];

                if (_currentNorm == "N15")
                {
                    TestMemoryNode ipeResult = new TestMemoryNode();
                    ipeResult.NodeType = MemoryStructure.NodeType.Test;
                    ipeResult.TestType = MemoryStructure.TestType.IPE;

                    if (!String.IsNullOrEmpty(iDeltaOrIPE)) ipeResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPE_IPE, iDeltaOrIPE);
                    if (!String.IsNullOrEmpty(iDeltaOrIPEMaxValue))
                    {
                        ipeResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPE_IPE_Max, iDeltaOrIPEMaxValue);
                        ipeResult.Evaluation = ParseEvaluation(CheckResult(iDeltaOrIPE, iDeltaOrIPEMaxValue));
                    }
                    if (ipeResult.MeasurementResults.Count > 0)
                    {
                        ipeResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPE_Mode, RequestLanguageData("POM_MW_IPESPAWARKI1")); // IPE Differential
                        return ipeResult;
                    }
                    return null;
                }
                //direct parse of results  for Menu 0..8 and for Menu 11 (Messung Diff. Strom: IDELTA) at 16 Byte and 17 Byte:
                {
                    TestMemoryNode iDeltaResult = new TestMemoryNode();
                    iDeltaResult.NodeType = MemoryStructure.NodeType.Test;
                    iDeltaResult.TestType = MemoryStructure.TestType.IDELTA;

                    if (!String.IsNullOrEmpty(iDeltaOrIPE)) iDeltaResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IDELTA_IDELTA, iDeltaOrIPE);
                    if (!String.IsNullOrEmpty(iDeltaOrIPEMaxValue))
                    {
                        iDeltaResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IDELTA_IDELTA_Max, iDeltaOrIPEMaxValue);
                        iDeltaResult.Evaluation = ParseEvaluation(CheckResult(iDeltaOrIPE, iDeltaOrIPEMaxValue));
                    }
                    if (iDeltaResult.MeasurementResults.Count > 0)
                        return iDeltaResult;
                    return null;
                }
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(ex.ToString() + ex.StackTrace.ToString());
                return null;
            }
        }

        /// <summary>
        /// Reads four pairs from fields 24 to 31 into up to four nodes, each named by a language
        /// key. Pairs 24/25 and 26/27 are always IPE, and pair 30/31 is always ILC. Under N15 the
        /// first pair gets a different name key, and pair 28/29 becomes IPE instead of ILC. Nodes
        /// with neither value nor limit are left out.
        /// </summary>
        private List<MemoryNode> CreateIPE_ILResults(string[] frame)
        {
            try
            {
                if (frame.Length < 32)
                    return null;

                List<MemoryNode> ipe_ilResults = new List<MemoryNode>();

                string ipeCalibrationWithMeterValue = frame[24];
                string ipeCalibrationWithMeterMaxValue = frame[25];

                TestMemoryNode ipeCalibrationWithMeterResult = new TestMemoryNode();
                // Both branches build the same IPE node from fields 24/25; they differ only in the
                // language key used for Test_Name.
                if (_currentNorm == "N15")
                {
                    ipeCalibrationWithMeterResult.NodeType = MemoryStructure.NodeType.Test;
                    ipeCalibrationWithMeterResult.TestType = MemoryStructure.TestType.IPE;

                    if (!String.IsNullOrEmpty(ipeCalibrationWithMeterValue)) ipeCalibrationWithMeterResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPE_IPE, ipeCalibrationWithMeterValue);
                    if (!String.IsNullOrEmpty(ipeCalibrationWithMeterMaxValue))
                    {
                        ipeCalibrationWithMeterResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPE_IPE_Max, ipeCalibrationWithMeterMaxValue);
                        ipeCalibrationWithMeterResult.Evaluation = ParseEvaluation(CheckResult(ipeCalibrationWithMeterValue, ipeCalibrationWithMeterMaxValue));
                    }
                    if (ipeCalibrationWithMeterResult.MeasurementResults.Count > 0)
                    {
                        ipeCalibrationWithMeterResult.NodeParameters.Add(MemoryStructure.NodeParameter.Test_Name, RequestLanguageData("POM_MW_IPESPAWARKI2")); // IPE Sparbetrieb
                        ipe_ilResults.Add(ipeCalibrationWithMeterResult);
                    }
                }
                else
                {
                    ipeCalibrationWithMeterResult.NodeType = MemoryStructure.NodeType.Test;
                    ipeCalibrationWithMeterResult.TestType = MemoryStructure.TestType.IPE;

                    if (!String.IsNullOrEmpty(ipeCalibrationWithMeterValue)) ipeCalibrationWithMeterResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPE_IPE, ipeCalibrationWithMeterValue);
                    if (!String.IsNullOrEmpty(ipeCalibrationWithMeterMaxValue))
                    {
                        ipeCalibrationWithMeterResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPE_IPE_Max, ipeCalibrationWithMeterMaxValue);
                        ipeCalibrationWithMeterResult.Evaluation = ParseEvaluation(CheckResult(ipeCalibrationWithMeterValue, ipeCalibrationWithMeterMaxValue));
                    }
                    if (ipeCalibrationWithMeterResult.MeasurementResults.Count > 0)
                    {
                        ipeCalibrationWithMeterResult.NodeParameters.Add(MemoryStructure.NodeParameter.Test_Name, RequestLanguageData("POM_MW_IEANC")); // Netzanschluβ
                        ipe_ilResults.Add(ipeCalibrationWithMeterResult);
                    }
                }


                // spare mode test
                string spareModeCalibrationWithMeterValue = frame[26];
                string spareModeCalibrationWithMeterMaxValue = frame[27];

                // The variable is pointed at a new node, so the node already added to the list is
                // not changed.
                ipeCalibrationWithMeterResult = new TestMemoryNode();

                ipeCalibrationWithMeterResult.NodeType = MemoryStructure.NodeType.Test;
                ipeCalibrationWithMeterResult.TestType = MemoryStructure.TestType.IPE;

                if (!String.IsNullOrEmpty(spareModeCalibrationWithMeterValue)) ipeCalibrationWithMeterResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPE_IPE, spareModeCalibrationWithMeterValue);
                if (!String.IsNullOrEmpty(spareModeCalibrationWithMeterMaxValue))
                {
                    ipeCalibrationWithMeterResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPE_IPE_Max, spareModeCalibrationWithMeterMaxValue);
                    ipeCalibrationWithMeterResult.Evaluation = ParseEvaluation(CheckResult(spareModeCalibrationWithMeterValue, spareModeCalibrationWithMeterMaxValue));
                }
                if (ipeCalibrationWithMeterResult.MeasurementResults.Count > 0)
                {
                    ipeCalibrationWithMeterResult.NodeParameters.Add(MemoryStructure.NodeParameter.Test_Name, RequestLanguageData("POM_MW_IEASFC")); // IEASFC
                    ipe_ilResults.Add(ipeCalibrationWithMeterResult);
                }

                // Fields 28/29 change test type with the norm, and with it the result keys and the
                // name key.
                if (_currentNorm == "N15")
                {
                    string ipeCalibrationWithoutMeterValue = frame[28];
                    string ipeCalibrationWithoutMeterMaxValue = frame[29];

                    TestMemoryNode ipeCalibrationWithoutMeterResult = new TestMemoryNode();
                    ipeCalibrationWithoutMeterResult.NodeType = MemoryStructure.NodeType.Test;
                    ipeCalibrationWithoutMeterResult.TestType = MemoryStructure.TestType.IPE;

                    if (!String.IsNullOrEmpty(ipeCalibrationWithoutMeterValue)) ipeCalibrationWithoutMeterResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPE_IPE, ipeCalibrationWithoutMeterValue);
                    if (!String.IsNullOrEmpty(ipeCalibrationWithoutMeterMaxValue))
                    {
                        ipeCalibrationWithoutMeterResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPE_IPE_Max, ipeCalibrationWithoutMeterMaxValue);
                        ipeCalibrationWithoutMeterResult.Evaluation = ParseEvaluation(CheckResult(ipeCalibrationWithoutMeterValue, ipeCalibrationWithoutMeterMaxValue));
                    }
                    if (ipeCalibrationWithoutMeterResult.MeasurementResults.Count > 0)
                    {
                        ipeCalibrationWithoutMeterResult.NodeParameters.Add(MemoryStructure.NodeParameter.Test_Name, RequestLanguageData("POM_MW_IPESPAWARKI3")); // IPE Sparbetrieb
                        ipe_ilResults.Add(ipeCalibrationWithoutMeterResult);
                    }
                }
                else
                {
                    string ilCalibrationWithMeterValue = frame[28];
                    string ilCalibrationWithMeterMaxValue = frame[29];

                    TestMemoryNode ilCalibrationWithMeterResult = new TestMemoryNode();
                    ilCalibrationWithMeterResult.NodeType = MemoryStructure.NodeType.Test;
                    ilCalibrationWithMeterResult.TestType = MemoryStructure.TestType.ILC;

                    if (!String.IsNullOrEmpty(ilCalibrationWithMeterValue)) ilCalibrationWithMeterResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.ILC_ILC, ilCalibrationWithMeterValue);
                    if (!String.IsNullOrEmpty(ilCalibrationWithMeterMaxValue))
                    {
                        ilCalibrationWithMeterResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.ILC_ILC_Max, ilCalibrationWithMeterMaxValue);
                        ilCalibrationWithMeterResult.Evaluation = ParseEvaluation(CheckResult(ilCalibrationWithMeterValue, ilCalibrationWithMeterMaxValue));
                    }
                    if (ilCalibrationWithMeterResult.MeasurementResults.Count > 0)
                    {
                        ilCalibrationWithMeterResult.NodeParameters.Add(MemoryStructure.NodeParameter.Test_Name, RequestLanguageData("POM_MW_IGNC")); // Netzanschluβ
                        ipe_ilResults.Add(ilCalibrationWithMeterResult);
                    }

                }

                // spare mode test
                string ilCalibrationWithoutMeterValue = frame[30];
                string ilCalibrationWithoutMeterMaxValue = frame[31];

                TestMemoryNode ilCalibrationWithoutMeterResult = new TestMemoryNode();
                ilCalibrationWithoutMeterResult.NodeType = MemoryStructure.NodeType.Test;
                ilCalibrationWithoutMeterResult.TestType = MemoryStructure.TestType.ILC;

                if (!String.IsNullOrEmpty(ilCalibrationWithoutMeterValue)) ilCalibrationWithoutMeterResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.ILC_ILC, ilCalibrationWithoutMeterValue);
                if (!String.IsNullOrEmpty(ilCalibrationWithoutMeterMaxValue))
                {
                    ilCalibrationWithoutMeterResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.ILC_ILC_Max, ilCalibrationWithoutMeterMaxValue);
                    ilCalibrationWithoutMeterResult.Evaluation = ParseEvaluation(CheckResult(ilCalibrationWithoutMeterValue, ilCalibrationWithoutMeterMaxValue));
                }
                if (ilCalibrationWithoutMeterResult.MeasurementResults.Count > 0)
                {
                    ilCalibrationWithoutMeterResult.NodeParameters.Add(MemoryStructure.NodeParameter.Test_Name, RequestLanguageData("POM_MW_IGSFC")); // IGSFC
                    ipe_ilResults.Add(ilCalibrationWithoutMeterResult);
                }


                // Returns null rather than an empty list, so CreateStructure's null check is the
                // only test it needs.
                if (ipe_ilResults.Count > 0)
                    return ipe_ilResults;
                return null;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(ex.ToString() + ex.StackTrace.ToString());
                return null;
            }
        }

        /// <summary>
        /// Builds a test-voltage node from fields 50/51 and a U node from fields 18/19, whose
        /// result keys depend on the norm. Both nodes are kept only when value and limit are both
        /// present, which is the count-above-one check.
        /// </summary>
        private List<MemoryNode> CreateUResults(string[] frame)
        {
            try
            {
                if (frame.Length < 20)
                    return null;

                List<MemoryNode> uResults = new List<MemoryNode>();

                // added for TESTVOLTAGE
                TestMemoryNode uResult = new TestMemoryNode();
                uResult.NodeType = MemoryStructure.NodeType.Test;
                uResult.TestType = MemoryStructure.TestType.TestVoltage;


                string uValue2Col = frame[50];
                string uMaxValue2Col = frame[51];

                if (!String.IsNullOrEmpty(uValue2Col)) uResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.U, uValue2Col);
                if (!String.IsNullOrEmpty(uMaxValue2Col))
                {
                    // A limit without a trailing V, such as "250", is stored as "250V". The
                    // test-voltage node is never evaluated.
                    if (!uMaxValue2Col.TrimEnd().EndsWith("V")) uMaxValue2Col += "V";
                    uResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.U_U_Max, uMaxValue2Col);
                }
                if (uResult.MeasurementResults.Count > 1)
                    uResults.Add(uResult);

                string uDcValue = frame[18];
                string uDcMaxValue = frame[19];

                // Under N15 the pair is stored under the DC keys, otherwise under the voltage
                // keys. The evaluation works the same way in both cases.
                if (_currentNorm == "N15")
                {
                    // U is also included in N15
                    uResult = new TestMemoryNode();
                    uResult.NodeType = MemoryStructure.NodeType.Test;
                    uResult.TestType = MemoryStructure.TestType.U;

                    if (!String.IsNullOrEmpty(uDcValue)) uResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.U_DC, uDcValue);
                    if (!String.IsNullOrEmpty(uDcMaxValue))
                    {
                        uResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.U_DC_Max, uDcMaxValue);
                        uResult.Evaluation = ParseEvaluation(CheckResult(uDcValue, uDcMaxValue));
                    }
                    if (uResult.MeasurementResults.Count > 1)
                        uResults.Add(uResult);

                }
                else
                {
                    uResult = new TestMemoryNode();
                    uResult.NodeType = MemoryStructure.NodeType.Test;
                    uResult.TestType = MemoryStructure.TestType.U;

                    if (!String.IsNullOrEmpty(uDcValue)) uResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.U_Voltage, uDcValue);
                    if (!String.IsNullOrEmpty(uDcMaxValue))
                    {
                        uResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.U_Voltage_Max, uDcMaxValue);
                        uResult.Evaluation = ParseEvaluation(CheckResult(uDcValue, uDcMaxValue));
                    }
                    if (uResult.MeasurementResults.Count > 1)
                        uResults.Add(uResult);
                }


                if (uResults.Count > 0)
                    return uResults;
                return null;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(ex.ToString() + ex.StackTrace.ToString());
                return null;
            }
        }

        /// <summary>
        /// Fields 20/21 give the ISUB pair. The node is returned when either value is present, and
        /// it needs at least 22 fields.
        /// </summary>
        private TestMemoryNode CreateISUBResults(string[] frame)
        {
            try
            {
                if (frame.Length < 22)
                    return null;

                TestMemoryNode iSubResult = new TestMemoryNode();
                iSubResult.NodeType = MemoryStructure.NodeType.Test;
                iSubResult.TestType = MemoryStructure.TestType.ISUB;


                string iSubValue = frame[20];
                string iSubMaxValue = frame[21];
                if (!String.IsNullOrEmpty(iSubValue)) iSubResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.ISUB_ISUB, iSubValue);
                if (!String.IsNullOrEmpty(iSubMaxValue))
                {
                    iSubResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.ISUB_ISUB_Max, iSubMaxValue);
                    iSubResult.Evaluation = ParseEvaluation(CheckResult(iSubValue, iSubMaxValue));
                }
                if (iSubResult.MeasurementResults.Count > 0)
                    return iSubResult;
                return null;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(ex.ToString() + ex.StackTrace.ToString());
                return null;
            }
        }

        /// <summary>
        /// For frames of at least 50 fields, turns pair 22/23 and the pairs in fields 32 to 47 into
        /// IPA and IPL nodes. Every node needs both value and limit. Each IPL node gets a Test_Name
        /// from its own language key, while the IPA node gets none.
        /// </summary>
        private List<MemoryNode> CreatePatientPortMeasurementResults(string[] frame) // Measurements for Norm  IEC/EN 60601-1 (VDE 0750-1)
        {
            try
            {
                if (frame.Length < 50)
                    return null;

                List<MemoryNode> patientPortMeasurementResults = new List<MemoryNode>();

                TestMemoryNode patientPortAppliedPartRMeasurementResult = new TestMemoryNode();
                patientPortAppliedPartRMeasurementResult.NodeType = MemoryStructure.NodeType.Test;
                patientPortAppliedPartRMeasurementResult.TestType = MemoryStructure.TestType.IPA;

                string patientPortAppliedPartRMeasurementValue = frame[22];
                string patientPortAppliedPartRMeasurementMaxValue = frame[23];
                if (!String.IsNullOrEmpty(patientPortAppliedPartRMeasurementValue)) patientPortAppliedPartRMeasurementResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPA_IPA, patientPortAppliedPartRMeasurementValue);
                if (!String.IsNullOrEmpty(patientPortAppliedPartRMeasurementMaxValue))
                {
                    patientPortAppliedPartRMeasurementResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPA_IPA_Max, patientPortAppliedPartRMeasurementMaxValue);
                    patientPortAppliedPartRMeasurementResult.Evaluation = ParseEvaluation(CheckResult(patientPortAppliedPartRMeasurementValue, patientPortAppliedPartRMeasurementMaxValue));
                }
                if (patientPortAppliedPartRMeasurementResult.MeasurementResults.Count > 1)
                    patientPortMeasurementResults.Add(patientPortAppliedPartRMeasurementResult);



                string patientPortAppliedPartACNominalCurrentValue = frame[32];
                string patientPortAppliedPartACNominalCurrentMaxValue = frame[33];

                TestMemoryNode patientPortAppliedPartACNominalCurrentResult = new TestMemoryNode();
                patientPortAppliedPartACNominalCurrentResult.NodeType = MemoryStructure.NodeType.Test;
                patientPortAppliedPartACNominalCurrentResult.TestType = MemoryStructure.TestType.IPL;

                if (!String.IsNullOrEmpty(patientPortAppliedPartACNominalCurrentValue)) patientPortAppliedPartACNominalCurrentResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPL_IPL, patientPortAppliedPartACNominalCurrentValue);
                if (!String.IsNullOrEmpty(patientPortAppliedPartACNominalCurrentMaxValue))
                {
                    patientPortAppliedPartACNominalCurrentResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPL_IPL_Max, patientPortAppliedPartACNominalCurrentMaxValue);
                    patientPortAppliedPartACNominalCurrentResult.Evaluation = ParseEvaluation(CheckResult(patientPortAppliedPartACNominalCurrentValue, patientPortAppliedPartACNominalCurrentMaxValue));
                }
                if (patientPortAppliedPartACNominalCurrentResult.MeasurementResults.Count > 1)
                {
                    patientPortAppliedPartACNominalCurrentResult.NodeParameters.Add(MemoryStructure.NodeParameter.Test_Name, RequestLanguageData("POM_MW_IPAACNC")); // Nominaler Strom, AC
                    patientPortMeasurementResults.Add(patientPortAppliedPartACNominalCurrentResult);
                }

                string patientPortAppliedPartACSingleFaultCurrentValue = frame[34];
                string patientPortAppliedPartACSingleFaultCurrentMaxValue = frame[35];

                TestMemoryNode patientPortAppliedPartACSingleFaultCurrentResult = new TestMemoryNode();
                patientPortAppliedPartACSingleFaultCurrentResult.NodeType = MemoryStructure.NodeType.Test;
                patientPortAppliedPartACSingleFaultCurrentResult.TestType = MemoryStructure.TestType.IPL;

                if (!String.IsNullOrEmpty(patientPortAppliedPartACSingleFaultCurrentValue)) patientPortAppliedPartACSingleFaultCurrentResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPL_IPL, patientPortAppliedPartACSingleFaultCurrentValue);
                if (!String.IsNullOrEmpty(patientPortAppliedPartACSingleFaultCurrentMaxValue))
                {
                    patientPortAppliedPartACSingleFaultCurrentResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPL_IPL_Max, patientPortAppliedPartACSingleFaultCurrentMaxValue);
                    patientPortAppliedPartACSingleFaultCurrentResult.Evaluation = ParseEvaluation(CheckResult(patientPortAppliedPartACSingleFaultCurrentValue, patientPortAppliedPartACSingleFaultCurrentMaxValue));
                }
                if (patientPortAppliedPartACSingleFaultCurrentResult.MeasurementResults.Count > 1)
                {
                    patientPortAppliedPartACSingleFaultCurrentResult.NodeParameters.Add(MemoryStructure.NodeParameter.Test_Name, RequestLanguageData("POM_MW_IPAACSFC")); // Fehlerbedingungsstrom, AC
                    patientPortMeasurementResults.Add(patientPortAppliedPartACSingleFaultCurrentResult);
                }

                string patientPortApiiliedPartDCNominalCurrentValue = frame[36];
                string patientPortAppliedPartDCNominalCurrentMaxValue = frame[37];

                TestMemoryNode patientPortAppliedPartDCNominalCurrentResult = new TestMemoryNode();
                patientPortAppliedPartDCNominalCurrentResult.NodeType = MemoryStructure.NodeType.Test;
                patientPortAppliedPartDCNominalCurrentResult.TestType = MemoryStructure.TestType.IPL;

                if (!String.IsNullOrEmpty(patientPortApiiliedPartDCNominalCurrentValue)) patientPortAppliedPartDCNominalCurrentResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPL_IPL, patientPortApiiliedPartDCNominalCurrentValue);
                if (!String.IsNullOrEmpty(patientPortAppliedPartDCNominalCurrentMaxValue))
                {
                    patientPortAppliedPartDCNominalCurrentResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPL_IPL_Max, patientPortAppliedPartDCNominalCurrentMaxValue);
                    patientPortAppliedPartDCNominalCurrentResult.Evaluation = ParseEvaluation(CheckResult(patientPortApiiliedPartDCNominalCurrentValue, patientPortAppliedPartDCNominalCurrentMaxValue));
                }
                if (patientPortAppliedPartDCNominalCurrentResult.MeasurementResults.Count > 1)
                {
                    patientPortAppliedPartDCNominalCurrentResult.NodeParameters.Add(MemoryStructure.NodeParameter.Test_Name, RequestLanguageData("POM_MW_IPADCNC")); // Nominaler Strom, DC
                    patientPortMeasurementResults.Add(patientPortAppliedPartDCNominalCurrentResult);
                }

                string patientPortAppliedPartDCSingleFaultCurrentValue = frame[38];
                string patientPortAppliedPartDCSingleFaultCurrentMaxValue = frame[39];

                TestMemoryNode patientPortAppliedPartDCSingleFaultCurrentResult = new TestMemoryNode();
                patientPortAppliedPartDCSingleFaultCurrentResult.NodeType = MemoryStructure.NodeType.Test;
                patientPortAppliedPartDCSingleFaultCurrentResult.TestType = MemoryStructure.TestType.IPL;

                if (!String.IsNullOrEmpty(patientPortAppliedPartDCSingleFaultCurrentValue)) patientPortAppliedPartDCSingleFaultCurrentResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPL_IPL, patientPortAppliedPartDCSingleFaultCurrentValue);
                if (!String.IsNullOrEmpty(patientPortAppliedPartDCSingleFaultCurrentMaxValue))
                {
                    patientPortAppliedPartDCSingleFaultCurrentResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPL_IPL_Max, patientPortAppliedPartDCSingleFaultCurrentMaxValue);
                    patientPortAppliedPartDCSingleFaultCurrentResult.Evaluation = ParseEvaluation(CheckResult(patientPortAppliedPartDCSingleFaultCurrentValue, patientPortAppliedPartDCSingleFaultCurrentMaxValue));
                }
                if (patientPortAppliedPartDCSingleFaultCurrentResult.MeasurementResults.Count > 1)
                {
                    patientPortAppliedPartDCSingleFaultCurrentResult.NodeParameters.Add(MemoryStructure.NodeParameter.Test_Name, RequestLanguageData("POM_MW_IPADCSFC")); // Fehlerbedingungsstrom, DC
                    patientPortMeasurementResults.Add(patientPortAppliedPartDCSingleFaultCurrentResult);
                }

                string patientPortHFCurrentNominalConditionsValue = frame[40];
                string patientPortHFCurrentNominalConditionsMaxValue = frame[41];

                TestMemoryNode patientPortHFCurrentNominalConditionsResult = new TestMemoryNode();
                patientPortHFCurrentNominalConditionsResult.NodeType = MemoryStructure.NodeType.Test;
                patientPortHFCurrentNominalConditionsResult.TestType = MemoryStructure.TestType.IPL;

                if (!String.IsNullOrEmpty(patientPortHFCurrentNominalConditionsValue)) patientPortHFCurrentNominalConditionsResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPL_IPL, patientPortHFCurrentNominalConditionsValue);
                if (!String.IsNullOrEmpty(patientPortHFCurrentNominalConditionsMaxValue))
                {
                    patientPortHFCurrentNominalConditionsResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPL_IPL_Max, patientPortHFCurrentNominalConditionsMaxValue);
                    patientPortHFCurrentNominalConditionsResult.Evaluation = ParseEvaluation(CheckResult(patientPortHFCurrentNominalConditionsValue, patientPortHFCurrentNominalConditionsMaxValue));
                }
                if (patientPortHFCurrentNominalConditionsResult.MeasurementResults.Count > 1)
                {
                    patientPortHFCurrentNominalConditionsResult.NodeParameters.Add(MemoryStructure.NodeParameter.Test_Name, RequestLanguageData("POM_MW_IPHACNC")); // Max. HF-Strom, Nominal Condition
                    patientPortMeasurementResults.Add(patientPortHFCurrentNominalConditionsResult);
                }

                // Pairs 42/43 and 44/45 are skipped under N15, because CreateRINS5001000Results
                // reads those fields in that case.
                if (_currentNorm != "N15")
                {
                    // for N15 not used
                    string patientPortHFCurrentSingleFaultConditionValue = frame[42];
                    string patientPortHFCurrentSingleFaultConditionMaxValue = frame[43];


                    TestMemoryNode patientPortHFCurrentSingleFaultConditionResult = new TestMemoryNode();
                    patientPortHFCurrentSingleFaultConditionResult.NodeType = MemoryStructure.NodeType.Test;
                    patientPortHFCurrentSingleFaultConditionResult.TestType = MemoryStructure.TestType.IPL;

                    if (!String.IsNullOrEmpty(patientPortHFCurrentSingleFaultConditionValue)) patientPortHFCurrentSingleFaultConditionResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPL_IPL, patientPortHFCurrentSingleFaultConditionValue);
                    if (!String.IsNullOrEmpty(patientPortHFCurrentSingleFaultConditionMaxValue))
                    {
                        patientPortHFCurrentSingleFaultConditionResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPL_IPL_Max, patientPortHFCurrentSingleFaultConditionMaxValue);
                        patientPortHFCurrentSingleFaultConditionResult.Evaluation = ParseEvaluation(CheckResult(patientPortHFCurrentSingleFaultConditionValue, patientPortHFCurrentSingleFaultConditionMaxValue));
                    }
                    if (patientPortHFCurrentSingleFaultConditionResult.MeasurementResults.Count > 1)
                    {
                        patientPortHFCurrentSingleFaultConditionResult.NodeParameters.Add(MemoryStructure.NodeParameter.Test_Name, RequestLanguageData("POM_MW_IPHACSFC")); // Max. HF-Strom, Single Fault Condition
                        patientPortMeasurementResults.Add(patientPortHFCurrentSingleFaultConditionResult);
                    }
                }

                // for N15 not used
                if (_currentNorm != "N15")
                {
                    string patientPortHFDCCurrentNominalConditionsValue = frame[44];
                    string patientPortHFDCCurrentNominalConditionsMaxValue = frame[45];

                    TestMemoryNode patientPortHFDCCurrentNominalConditionsResult = new TestMemoryNode();
                    patientPortHFDCCurrentNominalConditionsResult.NodeType = MemoryStructure.NodeType.Test;
                    patientPortHFDCCurrentNominalConditionsResult.TestType = MemoryStructure.TestType.IPL;

                    if (!String.IsNullOrEmpty(patientPortHFDCCurrentNominalConditionsValue)) patientPortHFDCCurrentNominalConditionsResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPL_IPL, patientPortHFDCCurrentNominalConditionsValue);
                    if (!String.IsNullOrEmpty(patientPortHFDCCurrentNominalConditionsMaxValue))
                    {
                        patientPortHFDCCurrentNominalConditionsResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPL_IPL_Max, patientPortHFDCCurrentNominalConditionsMaxValue);
                        patientPortHFDCCurrentNominalConditionsResult.Evaluation = ParseEvaluation(CheckResult(patientPortHFDCCurrentNominalConditionsValue, patientPortHFDCCurrentNominalConditionsMaxValue));
                    }
                    if (patientPortHFDCCurrentNominalConditionsResult.MeasurementResults.Count > 1)
                    {
                        patientPortHFDCCurrentNominalConditionsResult.NodeParameters.Add(MemoryStructure.NodeParameter.Test_Name, RequestLanguageData("POM_MW_IPHDCNC")); // Max. HF-Gleichsspannung, Nominal Condition
                        patientPortMeasurementResults.Add(patientPortHFDCCurrentNominalConditionsResult);
                    }
                }

                // Pair 46/47 is read under every norm.
                string patientPortHFDCCurrentSingleFaultConditionValue = frame[46];
                string patientPortHFDCCurrentSingleFaultConditionMaxValue = frame[47];

                TestMemoryNode patientPortHFDCCurrentSingleFaultConditionResult = new TestMemoryNode();
                patientPortHFDCCurrentSingleFaultConditionResult.NodeType = MemoryStructure.NodeType.Test;
                patientPortHFDCCurrentSingleFaultConditionResult.TestType = MemoryStructure.TestType.IPL;

                if (!String.IsNullOrEmpty(patientPortHFDCCurrentSingleFaultConditionValue)) patientPortHFDCCurrentSingleFaultConditionResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPL_IPL, patientPortHFDCCurrentSingleFaultConditionValue);
                if (!String.IsNullOrEmpty(patientPortHFDCCurrentSingleFaultConditionMaxValue))
                {
                    patientPortHFDCCurrentSingleFaultConditionResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.IPL_IPL_Max, patientPortHFDCCurrentSingleFaultConditionMaxValue);
                    patientPortHFDCCurrentSingleFaultConditionResult.Evaluation = ParseEvaluation(CheckResult(patientPortHFDCCurrentSingleFaultConditionValue, patientPortHFDCCurrentSingleFaultConditionMaxValue));
                }
                if (patientPortHFDCCurrentSingleFaultConditionResult.MeasurementResults.Count > 1)
                {
                    patientPortHFDCCurrentSingleFaultConditionResult.NodeParameters.Add(MemoryStructure.NodeParameter.Test_Name, RequestLanguageData("POM_MW_IPHDCSFC")); // Max. HF-Gleichsspannung, Single Fault Condition
                    patientPortMeasurementResults.Add(patientPortHFDCCurrentSingleFaultConditionResult);
                }

                if (patientPortMeasurementResults.Count > 0)
                    return patientPortMeasurementResults;
                return null;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(ex.ToString() + ex.StackTrace.ToString());
                return null;
            }
        }

        /// <summary>
        /// Fields 48/49 give the HV test. Unlike the other builders, it returns null unless both
        /// are present. The limit is stored under the Min key and judged by CheckResult, which
        /// takes the direction of the check from the '&lt;' or '&gt;' in the limit text, not from
        /// the key.
        /// </summary>
        private TestMemoryNode CreateHVTest(string[] frame)
        {
            try
            {
                if (frame.Length < 50)
                    return null;

                TestMemoryNode hvTestResult = new TestMemoryNode();
                hvTestResult.NodeType = MemoryStructure.NodeType.Test;
                hvTestResult.TestType = MemoryStructure.TestType.HVTest;


                string hvTestValue = frame[48];
                string hvTestMaxValue = frame[49];
                if (!String.IsNullOrEmpty(hvTestValue)) hvTestResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.HVTest_HVTest, hvTestValue);
                else
                    return null;
                if (!String.IsNullOrEmpty(hvTestMaxValue))
                {
                    hvTestResult.MeasurementResults.Add(MemoryStructure.ResultIdentificator.HVTest_HVTest_Min, hvTestMaxValue);
                    hvTestResult.Evaluation = ParseEvaluation(CheckResult(hvTestValue, hvTestMaxValue));
                }
                else
                    return null;
                if (hvTestResult.MeasurementResults.Count > 0)
                    return hvTestResult;
                return null;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(ex.ToString() + ex.StackTrace.ToString());
                return null;
            }
        }

        /// <summary>
        /// Handles a five-field functional record, indexes 0 to 4: power, power factor, current,
        /// energy and duration. evaluation and evaluationFF are the hex bytes at offsets 0 and 8 of
        /// regular field 1, cut out by the caller.
        /// </summary>
        private TestMemoryNode CreateFunctionalTest(String evaluation, String evaluationFF, String[] fucntionalTestFrame, String regulardataframevoltage)
        {
            try
            {
                TestMemoryNode functionalTest = new TestMemoryNode();
                functionalTest.NodeType = MemoryStructure.NodeType.Test;
                functionalTest.TestType = MemoryStructure.TestType.FunctionalTest;

                string post = fucntionalTestFrame[0];
                string postf = fucntionalTestFrame[1];
                string i = fucntionalTestFrame[2];
                string w = fucntionalTestFrame[3];
                string duration = fucntionalTestFrame[4];

                // Evaluation is set only when bit 6 (0x40) of the first byte is set. Then bit 7
                // (0x80) of the second byte decides: clear means PASS, set means FAIL. For example
                // "40" with "80" gives FAIL, and a first byte of "00" leaves the evaluation at its
                // default.
                if (!String.IsNullOrEmpty(evaluationFF))
                {
                    int evalf;
                    Int32.TryParse(evaluationFF, System.Globalization.NumberStyles.HexNumber, null, out evalf);

                    if (!String.IsNullOrEmpty(evaluation))
                    {
                        int eval;
                        Int32.TryParse(evaluation, System.Globalization.NumberStyles.HexNumber, null, out eval);

                        // evaluation for fake start cannot be taken into account if it hasnt been checked.
                        if ((eval & Convert.ToInt32("1000000", 2)) > 0)
                        {
                            if ((evalf & Convert.ToInt32("10000000", 2)) <= 0)
                                functionalTest.Evaluation = MemoryStructure.Evaluate.PASS;
                            else
                                functionalTest.Evaluation = MemoryStructure.Evaluate.FAIL;
                        }
                    }
                    else
                    {
                        functionalTest.Evaluation = MemoryStructure.Evaluate.SKIP;
                    }
                }
                // Here " W" is appended before NormaliseString runs, while the six-field overload
                // normalises first and appends afterwards.
                if (!String.IsNullOrEmpty(post))
                {
                    if (!post.EndsWith("W")) post += " W";
                    post = NormaliseString(post);
                    functionalTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.FunctionalTest_P, post);
                }

                if (!String.IsNullOrEmpty(postf))
                {
                    postf = NormaliseString(postf);
                    functionalTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.FunctionalTest_PF, postf);
                }
                if (!String.IsNullOrEmpty(i))
                {
                    i = NormaliseString(i);
                    if (!i.EndsWith("A")) i += " A";
                    functionalTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.FunctionalTest_I, i);
                }
                // A value ending in a digit, such as "12.5", becomes "12.5 kWh". A value ending in
                // a letter is kept unchanged.
                if (!String.IsNullOrEmpty(w))
                {
                    // IF it is just number, and there is no measure unit, I will set it to kWh
                    if (Char.IsDigit(w[w.Length - 1])) w += " kWh";
                    functionalTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.FunctionalTest_W, w);
                }
                // The duration must be h:m:s with three parts; fewer parts throw, and the catch
                // returns null for the whole test. Parts equal to "00" are left out of the
                // dictionary, so "00:00:00" adds no duration entry.
                if (!String.IsNullOrEmpty(duration))
                {
                    Dictionary<String, String> time = new Dictionary<String, String>();
                    String[] parts = duration.Split(':');

                    if (parts[0] != "00") time.Add("hours", parts[0]);
                    if (parts[1] != "00") time.Add("minutes", parts[1]);
                    if (parts[2] != "00") time.Add("seconds", parts[2]);

                    // When only seconds are nonzero, "00:00:42" gives "42 s".
                    if (time.Count == 1 && time.ContainsKey("seconds"))
                        functionalTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.FunctionalTest_Duration, time["seconds"] + " s");
                    // A single nonzero minutes or hours part is turned into seconds as two parts are.
                    else if (time.Count == 1 || time.Count == 2)
                    {
                        // transform it into seconds
                        // IF conversion doesn't succeed, then data will be provided with minutes
                        int int1;
                        int int2;
                        int int3;

                        // Total seconds from all three parts. "00:02:05" gives 5 + 2·60 = 125,
                        // stored as "125 s". "01:00:05" gives 5 + 3600 = 3605.
                        if (int.TryParse(parts[1], out int1) && int.TryParse(parts[2], out int2) && int.TryParse(parts[0], out int3))
                        {
                            time["seconds"] = (int2 + int1 * 60 + int3 * 60 * 60).ToString();
                        }

                        functionalTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.FunctionalTest_Duration, time["seconds"] + " s");
                    }
                    else if (time.Count == 3)
                    {

                        // transform it into seconds
                        // IF conversion doesn't succeed, then data will be provided with minutes
                        int int1;
                        int int2;
                        int int3;

                        // With all three parts nonzero, "01:02:05" gives 5 + 120 + 3600 = 3725,
                        // stored as "3725 s".
                        if (int.TryParse(time["minutes"], out int1) && int.TryParse(time["seconds"], out int2) && int.TryParse(time["hours"], out int3))
                        {
                            time["seconds"] = (int2 + (int1 * 60) + (int3 * 60 * 60)).ToString();
                        }

                        functionalTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.FunctionalTest_Duration, time["seconds"] + " s");
                    }
                }

                if (functionalTest.MeasurementResults.Count > 0)
                    return functionalTest;
                return null;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(ex.ToString() + ex.StackTrace.ToString());
                return null;
            }
        }

        /// <summary>
        /// Chooses the layout by the number of functional fields: five go to the overload above,
        /// six or more are read from index 1 to 5 here, and fewer than five give null. Both paths
        /// cut the evaluation bytes out of regular field 1, which needs at least ten characters. A
        /// shorter field throws inside this try and gives null.
        /// </summary>
        private TestMemoryNode CreateFunctionalTest(String[] regularTestFrame, String[] fucntionalTestFrame, String voltage)
        {
            try
            {
                if (fucntionalTestFrame.Length == 5) // Device DGUV3, but regular dataframe in previous codes
                    return CreateFunctionalTest(regularTestFrame[1].Substring(0, 2), regularTestFrame[1].Substring(8, 2), fucntionalTestFrame, voltage);
                if (fucntionalTestFrame.Length < 6)
                    return null;

                TestMemoryNode functionalTest = new TestMemoryNode();
                functionalTest.NodeType = MemoryStructure.NodeType.Test;
                functionalTest.TestType = MemoryStructure.TestType.FunctionalTest;

                // Index 0 of a six-field record is not read; the values start at index 1.
                string post = fucntionalTestFrame[1];
                string postf = fucntionalTestFrame[2];
                string i = fucntionalTestFrame[3];
                string w = fucntionalTestFrame[4];
                string duration = fucntionalTestFrame[5];
                string evaluation = regularTestFrame[1].Substring(0, 2);
                string evaluationFF = regularTestFrame[1].Substring(8, 2);

                if (!String.IsNullOrEmpty(evaluationFF))
                {
                    int evalf;
                    Int32.TryParse(evaluationFF, System.Globalization.NumberStyles.HexNumber, null, out evalf);

                    if (!String.IsNullOrEmpty(evaluation))
                    {
                        int eval;
                        Int32.TryParse(evaluation, System.Globalization.NumberStyles.HexNumber, null, out eval);

                        // evaluation for fake start cannot be taken into account if it hasnt been checked.
                        if ((eval & Convert.ToInt32("1000000", 2)) > 0)
                        {
                            if ((evalf & Convert.ToInt32("10000000", 2)) <= 0)
                                functionalTest.Evaluation = MemoryStructure.Evaluate.PASS;
                            else
                                functionalTest.Evaluation = MemoryStructure.Evaluate.FAIL;
                        }
                    }
                    else
                    {
                        functionalTest.Evaluation = MemoryStructure.Evaluate.SKIP;
                    }

                }
                if (!String.IsNullOrEmpty(post))
                {
                    post = NormaliseString(post);
                    if (!post.EndsWith("W")) post += " W";
                    functionalTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.FunctionalTest_P, post);
                }
                if (!String.IsNullOrEmpty(postf))
                {
                    postf = NormaliseString(postf);

                    functionalTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.FunctionalTest_PF, postf);
                }
                if (!String.IsNullOrEmpty(i))
                {
                    i = NormaliseString(i);
                    if (!i.EndsWith("A")) i += " A";
                    functionalTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.FunctionalTest_I, i);
                }
                if (!String.IsNullOrEmpty(w))
                {
                    // IF it is just number, and there is no measure unit, I will set it to kWh
                    if (Char.IsDigit(w[w.Length - 1])) w += " kWh";
                    functionalTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.FunctionalTest_W, w);
                }
                // Unlike the five-field overload, the duration keeps its parts, each followed by a
                // unit letter, with no space between parts. "00:02:05" gives "02 m05 s" and
                // "01:02:05" gives "01 h02 m05 s".
                if (!String.IsNullOrEmpty(duration))
                {
                    Dictionary<String, String> time = new Dictionary<String, String>();
                    String[] parts = duration.Split(':');

                    if (parts[0] != "00") time.Add("hours", parts[0]);
                    if (parts[1] != "00") time.Add("minutes", parts[1]);
                    if (parts[2] != "00") time.Add("seconds", parts[2]);

                    if (time.Count == 1 || time.Count == 2)
                        functionalTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.FunctionalTest_Duration, (time.ContainsKey("hours") ? time["hours"] + " h" : "") + (time.ContainsKey("minutes") ? time["minutes"] + " m" : "") + (time.ContainsKey("seconds") ? time["seconds"] + " s" : ""));
                    if (time.Count == 3)
                        functionalTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.FunctionalTest_Duration, time["hours"] + " h" + time["minutes"] + " m" + time["seconds"] + " s");
                }

                if (functionalTest.MeasurementResults.Count > 0)
                    return functionalTest;
                return null;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(ex.ToString() + ex.StackTrace.ToString());
                return null;
            }
        }

        /// <summary>
        /// Builds one sequence node per record, wraps it in a device node, and puts that under a
        /// customer node or under the root. It then merges customers with equal parameters, and
        /// devices with equal parameters inside each customer. For example, three records with the
        /// same customer and device end up as one customer, one device and three sequences in
        /// record order.
        /// </summary>
        private void CreateStructure()
        {
            try
            {
                // Collects the devices of records without customer data. No customer parameters
                // are set on it here.
                MemoryNode rootNode = new MemoryNode();
                rootNode.NodeType = MemoryStructure.NodeType.Customer; // root node is always customer.					


                _customerNodes = new List<MemoryNode>();

                for (int i = 0; i < _regularDataRows.Count; i++)
                {
                    // Progress is (i+1)/count·100, rounded by Convert.ToInt16. Three records
                    // report 33, 67 and 100.
                    double t = (Convert.ToDouble(i + 1) / Convert.ToDouble(_regularDataRows.Count)) * 100.0;
                    RaiseOperationProgress(new OperationProgressEventArgs(Convert.ToInt16(t)));

                    string[] regularDataFrame = _regularDataRows[i].ToArray();
                    string[] functionalTestsFrame = _functionalTestsDataRows[i].ToArray();

                    MemoryNode testSequenceNode = new MemoryNode();
                    testSequenceNode.NodeType = MemoryStructure.NodeType.TestSequence;

                    // parse TestSequence info
                    testSequenceNode.NodeParameters = ParseTestSequenceParameters(regularDataFrame);

                    // parse visual inspection results if present
                    TestMemoryNode visualInspectionTestNode = CreateVisualInscpectionResult(regularDataFrame);
                    // The visual inspection is parsed before the other tests because it sets
                    // _currentNorm, which the later builders read. Moving it lower would make
                    // those builders use the previous record's norm.
                    if (visualInspectionTestNode != null)
                        testSequenceNode.ChildNodes.Add(visualInspectionTestNode);

                    // The sequence name is the language text for the norm code. _currentNorm
                    // starts empty, so records before the first 40-character field 1 get no name.
                    // After that, every record keeps a name.
                    if (!String.IsNullOrEmpty(_currentNorm))
                    {
                        String name = RequestLanguageData(_currentNorm);
                        if (!String.IsNullOrEmpty(_currentNorm)) testSequenceNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_SequenceName, name);
                    }


                    // parse RPE results if present
                    TestMemoryNode rpeResultTestNode = CreateRPEResult(regularDataFrame);
                    if (rpeResultTestNode != null)
                        testSequenceNode.ChildNodes.Add(rpeResultTestNode);

                    // parse RPE delta results if present
                    TestMemoryNode rpeDeltaResultTestNode = CreateRPEDELTAResult(regularDataFrame);
                    if (rpeDeltaResultTestNode != null)
                        testSequenceNode.ChildNodes.Add(rpeDeltaResultTestNode);

                    // parse R_ISO results if present
                    TestMemoryNode rInsResultTestNode = CreateRINSResult(regularDataFrame);
                    if (rInsResultTestNode != null)
                        testSequenceNode.ChildNodes.Add(rInsResultTestNode);

                    // parse R_ISO 500 and 1000 result 
                    List<MemoryNode> rIns5001000ResultTestNodes = CreateRINS5001000Results(regularDataFrame);
                    if (rIns5001000ResultTestNodes != null)
                        testSequenceNode.ChildNodes.AddRange(rIns5001000ResultTestNodes);

                    // parse I_DELTA results if present
                    TestMemoryNode iDeltaOrIPEResultTestNode = CreateIDELTAOrIPEResult(regularDataFrame);
                    if (iDeltaOrIPEResultTestNode != null)
                        testSequenceNode.ChildNodes.Add(iDeltaOrIPEResultTestNode);

                    // parse IPE_IL results if present
                    List<MemoryNode> ipeILResultTestNodes = CreateIPE_ILResults(regularDataFrame);
                    if (ipeILResultTestNodes != null)
                        testSequenceNode.ChildNodes.AddRange(ipeILResultTestNodes);

                    // parse U results if present
                    List<MemoryNode> uResultTestNodes = CreateUResults(regularDataFrame);
                    if (uResultTestNodes != null)
                        testSequenceNode.ChildNodes.AddRange(uResultTestNodes);

                    // parse I_SUB results if present
                    TestMemoryNode iSubResultTestNode = CreateISUBResults(regularDataFrame);
                    if (iSubResultTestNode != null)
                        testSequenceNode.ChildNodes.Add(iSubResultTestNode);

                    // parse Patient Port results if present
                    List<MemoryNode> patientPort = CreatePatientPortMeasurementResults(regularDataFrame);
                    if (patientPort != null)
                        testSequenceNode.ChildNodes.AddRange(patientPort);

                    // parse HV test if present
                    TestMemoryNode hvTest = CreateHVTest(regularDataFrame);
                    if (hvTest != null)
                        testSequenceNode.ChildNodes.Add(hvTest);

                    // parse Functional test if present           				
                    TestMemoryNode functionalTest = CreateFunctionalTest(regularDataFrame, functionalTestsFrame, regularDataFrame.Length > 50 ? regularDataFrame[50] : String.Empty);
                    if (functionalTest != null)
                        testSequenceNode.ChildNodes.Add(functionalTest);

                    // parse customer info
                    Dictionary<MemoryStructure.NodeParameter, string> customer = ParseCustomerParameters(regularDataFrame);

                    // parse device info
                    Dictionary<MemoryStructure.NodeParameter, string> device = ParseDeviceParameters(regularDataFrame);


                    MemoryNode deviceNode = new MemoryNode();
                    deviceNode.NodeType = MemoryStructure.NodeType.Device;
                    deviceNode.NodeParameters = device;

                    // A sequence passes when it has at least one child and none of them is FAIL.
                    // SKIP, OTHER or unset evaluations count as passing. With no children the
                    // sequence is marked FAIL, but it is then not attached to the device.
                    bool allPass = false;
                    foreach (TestMemoryNode tsm in testSequenceNode.ChildNodes)
                    {
                        if (tsm.Evaluation == MemoryStructure.Evaluate.FAIL) { allPass = false; break; }
                        else allPass = true;
                    }

                    if (!allPass) testSequenceNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Evaluation, MemoryStructure.Evaluate.FAIL.ToString());
                    else testSequenceNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Evaluation, MemoryStructure.Evaluate.PASS.ToString());

                    if (testSequenceNode.ChildNodes.Count > 0)
                        deviceNode.ChildNodes.Add(testSequenceNode);

                    // Records that produced no test nodes are dropped entirely, customer and
                    // device data included.
                    if (deviceNode.ChildNodes.Count > 0)
                    {
                        if (customer.Count > 0)
                        {
                            MemoryNode customerNode = new MemoryNode();
                            customerNode.NodeType = MemoryStructure.NodeType.Customer;
                            customerNode.NodeParameters = customer;
                            customerNode.ChildNodes.Add(deviceNode);
                            _customerNodes.Add(customerNode);
                        }
                        else
                            rootNode.ChildNodes.Add(deviceNode);
                    }
                }

                // The root node is added after all customer nodes, so its devices are merged last.
                if (rootNode.ChildNodes.Count > 0)
                    _customerNodes.Add(rootNode);

                // First merge: a customer node whose parameters equal those of an earlier one
                // moves its devices into that earlier node. The first occurrence keeps its place
                // in the list.
                _structure = new MemoryStructure();
                bool found = false;
                foreach (MemoryNode customerNode in _customerNodes)
                {
                    found = false;
                    foreach (MemoryNode newCustomerNode in _structure.MemoryNodes)
                    {
                        if (CompareCustomerParameters(customerNode.NodeParameters, newCustomerNode.NodeParameters))
                        {
                            found = true;
                            foreach (MemoryNode device in customerNode.ChildNodes)
                            {
                                newCustomerNode.ChildNodes.Add(device);
                            }
                            break;
                        }
                    }
                    if (!found) _structure.MemoryNodes.Add(customerNode);
                }

                // Join all appropriate devices
                foreach (MemoryNode customerNode in _structure.MemoryNodes)
                {
                    // Second merge inside each customer: the device list is rebuilt, and a device
                    // equal to an earlier one hands its sequences to that earlier device. The
                    // first device keeps its position, and sequences stay in record order.
                    MemoryNode[] deviceArray = customerNode.ChildNodes.ToArray();
                    customerNode.ChildNodes.Clear();
                    foreach (MemoryNode deviceNode in deviceArray)
                    {
                        found = false;
                        foreach (MemoryNode newDeviceNode in customerNode.ChildNodes)
                        {
                            if (CompareDeviceParameters(deviceNode.NodeParameters, newDeviceNode.NodeParameters))
                            {
                                found = true;
                                foreach (MemoryNode sequence in deviceNode.ChildNodes)
                                {
                                    newDeviceNode.ChildNodes.Add(sequence);
                                }
                                break;
                            }
                        }
                        if (!found) customerNode.ChildNodes.Add(deviceNode);
                    }
                }
                // Completion is raised only after both merges, so listeners read the final tree
                // from Structure.
                RaiseOperationCompleted();
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(ex.ToString() + ex.StackTrace.ToString());
                RaiseOperationError();
            }
        }

        /// <summary>
        /// Maps CheckResult output to an evaluation. Null or empty text gives SKIP. Text that
        /// Boolean.TryParse accepts gives PASS for true and FAIL for false, and anything else gives
        /// OTHER.
        /// </summary>
        private MemoryStructure.Evaluate ParseEvaluation(string data)
        {
            MemoryStructure.Evaluate evaluation = MemoryStructure.Evaluate.SKIP;
            bool resultOfEvaluation = false;

            string ev = data;

            if (String.IsNullOrEmpty(ev)) evaluation = MemoryStructure.Evaluate.SKIP;
            else if (Boolean.TryParse(ev, out resultOfEvaluation))
            {
                if (resultOfEvaluation)
                    evaluation = MemoryStructure.Evaluate.PASS;
                else
                    evaluation = MemoryStructure.Evaluate.FAIL;
            }
            else evaluation = MemoryStructure.Evaluate.OTHER;

            return evaluation;
        }

        /// <summary>
        /// Compares a measured value with a limit such as "&lt; 0,50 mA" or "&gt; 1,00 MΩ" and
        /// returns "True", "False" or an empty string. Decimal commas become points and signs are
        /// stripped. The units must match, and an SI prefix on either side scales that number
        /// before a strict comparison.
        /// </summary>
        private string CheckResult(string result, string limit)
        {

            // muss in overview angezeigt werden ergebniss auch pass oder fail zu bekommen
            // dazu ist die die überprüfung notwendig

            if (result == null || limit == null) return "";

            // An empty value or limit returns an empty string, which ParseEvaluation turns into
            // SKIP.
            if (result.Length == 0 || limit.Length == 0) return "";
            if (result.Length == 0 || limit.Length == 0) return "";

            string enhan = null;
            result = result.Replace(',', '.');
            limit = limit.Replace(',', '.');

            // Plus ignorieren
            result = result.Replace("+", null);
            // '+', '<' and '>' are removed from the value, so a reading like "> 999 MΩ" is
            // compared as 999 MΩ.
            result = result.Replace(">", null);
            result = result.Replace("<", null);

            // remove whitespaces
            result = result.TrimEnd();
            result = result.TrimStart();
            limit = limit.TrimEnd();

            limit = limit.Replace("+", null);

            // The direction comes from the comparison sign in the limit; when both signs appear,
            // '>' wins. A limit with neither sign returns "True" without looking at the numbers.
            if (limit.IndexOf("<") >= 0) enhan = "<";
            if (limit.IndexOf(">") >= 0) enhan = ">";

            if (enhan == null)
                return true.ToString();

            limit = limit.Replace(enhan, null);


            // The last character of each string is taken as its unit. A limit unit that HasUnit
            // rejects, or a value whose unit differs, returns "False".
            char unitr = result[result.Length - 1];
            char unitg = limit[limit.Length - 1];

            if (HasUnit(unitg))
            {
                if (unitg != unitr) return false.ToString();
                // Replace removes every occurrence of the unit character, not only the trailing
                // one.
                result = result.Replace(unitr.ToString(), null);
                limit = limit.Replace(unitg.ToString(), null);
            }
            else
            {
                return false.ToString();
            }

            // Once the unit is removed, the last character may be a prefix. n, μ, µ, u, m, k, K, M
            // and G scale by powers of ten, and any other character leaves the factor at 1.
            string enm = result[result.Length - 1].ToString();
            double enmDouble;
            switch (enm)
            {
                case "n":
                    result = result.Replace(enm, null);
                    enmDouble = Math.Pow(10, -9);
                    break;
                case "μ":
                    result = result.Replace(enm, null);
                    enmDouble = Math.Pow(10, -6);
                    break;
                case "µ":
                    result = result.Replace(enm, null);
                    enmDouble = Math.Pow(10, -6);
                    break;
                case "u":
                    result = result.Replace(enm, null);
                    enmDouble = Math.Pow(10, -6);
                    break;
                case "m":
                    result = result.Replace(enm, null);
                    enmDouble = Math.Pow(10, -3);
                    break;
                case "k":
                    result = result.Replace(enm, null);
                    enmDouble = Math.Pow(10, 3);
                    break;
                case "K":
                    result = result.Replace(enm, null);
                    enmDouble = Math.Pow(10, 3);
                    break;
                case "M":
                    result = result.Replace(enm, null);
                    enmDouble = Math.Pow(10, 6);
                    break;
                case "G":
                    result = result.Replace(enm, null);
                    enmDouble = Math.Pow(10, 9);
                    break;
                default:
                    enm = null;
                    enmDouble = 1;
                    break;
            }

            // flags for results
            //						10n = 10 * 10^(-9)
            //						10μ = 10 * 10^(-6)
            //						10k = 10 * 10^(3)
            //						10m = 10 * 10^(-3)
            //						10K = 10 * 10^(3)
            //						10M = 10 * 10^(6)

            string gren = limit[limit.Length - 1].ToString();
            double grenDouble;
            switch (gren)
            {
                case "n":
                    limit = limit.Replace(gren, null);
                    grenDouble = Math.Pow(10, -9);
                    break;
                case "μ":
                    limit = limit.Replace(gren, null);
                    grenDouble = Math.Pow(10, -6);
                    break;
                case "µ":
                    limit = limit.Replace(gren, null);
                    grenDouble = Math.Pow(10, -6);
                    break;
                case "u":
                    limit = limit.Replace(gren, null);
                    grenDouble = Math.Pow(10, -6);
                    break;
                case "m":
                    limit = limit.Replace(gren, null);
                    grenDouble = Math.Pow(10, -3);
                    break;
                case "k":
                    limit = limit.Replace(gren, null);
                    grenDouble = Math.Pow(10, 3);
                    break;
                case "K":
                    limit = limit.Replace(gren, null);
                    grenDouble = Math.Pow(10, 3);
                    break;
                case "M":
                    limit = limit.Replace(gren, null);
                    grenDouble = Math.Pow(10, 6);
                    break;
                case "G":
                    limit = limit.Replace(gren, null);
                    grenDouble = Math.Pow(10, 9);
                    break;
                default:
                    gren = null;
                    grenDouble = 1;
                    break;
            }


            double werteDouble;
            // Parsing uses '.' as the decimal separator in every culture, and NumberStyles.Float
            // allows the spaces left between the number and the removed prefix. Text that still
            // fails to parse returns "False".
            System.Globalization.NumberFormatInfo provider = new System.Globalization.NumberFormatInfo();
            provider.NumberDecimalSeparator = ".";
            if (!double.TryParse(result, System.Globalization.NumberStyles.Float, provider, out werteDouble)) return false.ToString();
            double grenzeDouble;
            if (!double.TryParse(limit, System.Globalization.NumberStyles.Float, provider, out grenzeDouble)) return false.ToString();

            werteDouble = werteDouble * enmDouble;
            grenzeDouble = grenzeDouble * grenDouble;

            // Both comparisons are strict, so a value equal to its limit fails. Value "0,25 mA"
            // with limit "< 0,50 mA" gives 0.00025 < 0.0005, so "True". Value "0,12 MΩ" with limit
            // "> 1,00 MΩ" gives 120000 > 1000000, which is false, so "False".
            if (enhan == ">")
            {
                if (werteDouble > grenzeDouble)
                    return true.ToString();
                else
                    return false.ToString();
            }
            else
            {
                if (werteDouble < grenzeDouble)
                    return true.ToString();
                else
                    return false.ToString();
            }
        }

        /// <summary>
        /// True when the limit's last character is a unit this parser compares: A, V, Ω, S, s, or
        /// the extra code point tested in the default branch. Any other character makes CheckResult
        /// return "False".
        /// </summary>
        private bool HasUnit(char unitG)
        {
            switch (unitG)
            {
                case 'A':
                    break;
                case 'V':
                    break;
                case 'Ω':
                    break;
                case 'S':
                    break;
                case 's':
                    break;
                default:
                    if (unitG != 0x3A9)
                        return false;
                    break;
            }
            return true;
        }
    }
}
