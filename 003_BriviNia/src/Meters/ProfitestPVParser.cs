using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using BriviNia.Meters.Parsers;
using BriviNia.Structures.Base;

namespace BriviNia.Meters
{
    /// <summary>
    /// Reads the replies of the photovoltaic tester. A memory reply is one line,
    /// "MW:READ" + the four-digit address + ":" + the record as hexadecimal bytes, so record byte n
    /// starts at character 12 + 2n. Numbers are little-endian. Records:
    /// <list type="bullet">
    /// <item>header (address 0000): byte 0 the number of buildings, byte 2 the number of strings;</item>
    /// <item>building: byte 4 the next building's address, byte 6 the number of its strings, byte 8
    /// the address of its first string, byte 12 its two-character id;</item>
    /// <item>string: byte 4 the next string's address, byte 6 its two-character id, byte 8 1 when a
    /// test is stored, byte 9 the verdict (1 passed, 2 failed), from byte 10 the ten results as
    /// 32-bit floats in the order of <see cref="TestResults"/>.</item>
    /// </list>
    /// </summary>
    class ProfitestPVParser : ParserBase
    {
        /// <summary>
        /// Characters before the record bytes: "MW:READ", the address and ":".
        /// </summary>
        private const int RECORD_START = 12;

        private const int TEST_FLAG_BYTE = 8;
        private const int VERDICT_BYTE = 9;
        private const int RESULTS_BYTE = 10;

        /// <summary>
        /// The stored results of a string's test, in record order.
        /// </summary>
        private static readonly MemoryStructure.ResultIdentificator[] TestResults =
        {
            MemoryStructure.ResultIdentificator.PVtest_U,
            MemoryStructure.ResultIdentificator.PVtest_Isc,
            MemoryStructure.ResultIdentificator.PVtest_E,
            MemoryStructure.ResultIdentificator.PVtest_T,
            MemoryStructure.ResultIdentificator.PVtest_N,
            MemoryStructure.ResultIdentificator.PVtest_Ue,
            MemoryStructure.ResultIdentificator.PVtest_UISO,
            MemoryStructure.ResultIdentificator.PVtest_RISO,
            MemoryStructure.ResultIdentificator.PVtest_RLOW,
            MemoryStructure.ResultIdentificator.PVtest_IB,
        };

        private MemoryStructure _structure;

        public override MemoryStructure Structure
        {
            get { return _structure; }
            set { _structure = value; }
        }

        public override Meter.MeterModel MeterModel
        {
            get { return Meter.MeterModel.ProfitestPV; }
        }

        /// <summary>
        /// Accepts the type reply of a PV tester (it names "PV"); null for any other frame.
        /// </summary>
        public override MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            var rawData = Encoding.ASCII.GetString(data);
            if (!rawData.Contains("PV"))
            {
                return null;
            }
            var basicInformation = new MeterBasicInformation();
            basicInformation.RawData = rawData;
            return basicInformation;
        }

        public override void ParseBasicInformationAccordingToModel(MeterBasicInformation basicInformation)
        {
            basicInformation.MeterName = Meter.MeterModel.ProfitestPV.ToString();
        }

        public string ParseSerialNoFrame(byte[] data)
        {
            return Encoding.ASCII.GetString(data).Trim();
        }

        public string ParseFirmwareFrame(byte[] data)
        {
            return Encoding.ASCII.GetString(data).Trim();
        }

        public string ParseHardwareFrame(byte[] data)
        {
            return Encoding.ASCII.GetString(data).Trim();
        }

        /// <summary>
        /// True when data is a memory reply: "MW:READ", an address, ":" and whole hexadecimal
        /// bytes. line is the reply without its line end.
        /// </summary>
        public bool DataWasReaded(byte[] data, out string line)
        {
            line = data == null ? string.Empty : Encoding.ASCII.GetString(data).TrimEnd('\r', '\n');
            if (line.Length <= RECORD_START || !line.StartsWith("MW:READ") || line[RECORD_START - 1] != ':'
                || (line.Length - RECORD_START) % 2 != 0)
            {
                return false;
            }
            for (int i = RECORD_START; i < line.Length; i++)
            {
                if (!Uri.IsHexDigit(line[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Number of buildings, from the header record.
        /// </summary>
        public int ObjectToRead(string line)
        {
            return ReadWord(line, RECORD_START);
        }

        /// <summary>
        /// Number of strings, from the header record.
        /// </summary>
        public int DSToRead(string line)
        {
            return ReadWord(line, RECORD_START + 4);
        }

        /// <summary>
        /// Number of strings of a building record.
        /// </summary>
        public int StringsInObject(string line)
        {
            return ReadWord(line, RECORD_START + 12);
        }

        /// <summary>
        /// The address stored at characters offset..offset+length (a little-endian word, so
        /// length is 4) as the four hexadecimal digits the read command takes.
        /// </summary>
        public string CalculateNextAddress(string line, int offset, int length)
        {
            int address = 0;
            for (int i = length / 2 - 1; i >= 0; i--)
            {
                address = (address << 8) | ReadByte(line, offset + 2 * i);
            }
            return address.DecimalToPvAddressString();
        }

        /// <summary>
        /// The text of length characters stored from character offset, one byte a character.
        /// </summary>
        public string CalculateString(string line, int offset, int length)
        {
            var text = new StringBuilder();
            for (int i = 0; i < length; i++)
            {
                text.Append((char)ReadByte(line, offset + 2 * i));
            }
            return text.ToString();
        }

        /// <summary>
        /// The test stored in a string record, or null when none is stored.
        /// </summary>
        public MemoryNode CreateTestNode(string line)
        {
            if (ReadByte(line, RECORD_START + 2 * TEST_FLAG_BYTE) != 1)
            {
                return null;
            }
            var test = new TestMemoryNode
            {
                NodeType = MemoryStructure.NodeType.Test,
                TestType = MemoryStructure.TestType.PVtest,
                ChildNodes = new List<MemoryNode>()
            };
            switch (ReadByte(line, RECORD_START + 2 * VERDICT_BYTE))
            {
                case 1:
                    test.Evaluation = MemoryStructure.Evaluate.PASS;
                    break;
                case 2:
                    test.Evaluation = MemoryStructure.Evaluate.FAIL;
                    break;
                default:
                    test.Evaluation = MemoryStructure.Evaluate.OTHER;
                    break;
            }
            for (int i = 0; i < TestResults.Length; i++)
            {
                byte[] value = new byte[4];
                for (int j = 0; j < 4; j++)
                {
                    value[j] = (byte)ReadByte(line, RECORD_START + 2 * (RESULTS_BYTE + 4 * i + j));
                }
                test.MeasurementResults.Add(TestResults[i], BitConverter.ToSingle(value, 0).ToString(CultureInfo.InvariantCulture));
            }
            return test;
        }

        /// <summary>
        /// The records of structure as "MW:WRITE" arguments (address + hexadecimal bytes): the
        /// header at 0000, then each building (from address 0001) followed by its strings, without
        /// tests. Buildings are the children of the customers, strings the children of the
        /// buildings.
        /// </summary>
        public IEnumerable<string> ParseStructure(MemoryStructure structure)
        {
            var buildings = new List<MemoryNode>();
            foreach (MemoryNode customer in structure.MemoryNodes)
            {
                if (customer.ChildNodes != null)
                {
                    buildings.AddRange(customer.ChildNodes);
                }
            }
            var lines = new List<string>();
            int address = 1;
            int stringCount = 0;
            for (int b = 0; b < buildings.Count; b++)
            {
                var strings = buildings[b].ChildNodes ?? new List<MemoryNode>();
                int buildingAddress = address;
                int nextBuilding = buildingAddress + 1 + strings.Count;
                var record = new byte[14];
                WriteWord(record, 0, 1);
                WriteWord(record, 4, b + 1 < buildings.Count ? nextBuilding : 0);
                WriteWord(record, 6, strings.Count);
                WriteWord(record, 8, strings.Count > 0 ? buildingAddress + 1 : 0);
                WriteText(record, 12, Parameter(buildings[b], MemoryStructure.NodeParameter.Building_Id));
                lines.Add(buildingAddress.DecimalToPvAddressString() + ToHex(record));
                for (int s = 0; s < strings.Count; s++)
                {
                    int stringAddress = buildingAddress + 1 + s;
                    record = new byte[RESULTS_BYTE];
                    WriteWord(record, 0, 2);
                    WriteWord(record, 4, s + 1 < strings.Count ? stringAddress + 1 : 0);
                    WriteText(record, 6, Parameter(strings[s], MemoryStructure.NodeParameter.Group_Id));
                    lines.Add(stringAddress.DecimalToPvAddressString() + ToHex(record));
                }
                stringCount += strings.Count;
                address = nextBuilding;
            }
            var header = new byte[4];
            WriteWord(header, 0, buildings.Count);
            WriteWord(header, 2, stringCount);
            lines.Insert(0, 0.DecimalToPvAddressString() + ToHex(header));
            return lines;
        }

        private static string Parameter(MemoryNode node, MemoryStructure.NodeParameter parameter)
        {
            string value;
            if (node.NodeParameters != null && node.NodeParameters.TryGetValue(parameter, out value))
            {
                return value;
            }
            return string.Empty;
        }

        private static int ReadByte(string line, int index)
        {
            return int.Parse(line.Substring(index, 2), NumberStyles.HexNumber);
        }

        private static int ReadWord(string line, int index)
        {
            return ReadByte(line, index) | (ReadByte(line, index + 2) << 8);
        }

        private static void WriteWord(byte[] record, int index, int value)
        {
            record[index] = (byte)(value & 0xFF);
            record[index + 1] = (byte)(value >> 8);
        }

        /// <summary>
        /// Two characters, padded with spaces.
        /// </summary>
        private static void WriteText(byte[] record, int index, string text)
        {
            text = (text ?? string.Empty).PadRight(2);
            record[index] = (byte)text[0];
            record[index + 1] = (byte)text[1];
        }

        private static string ToHex(byte[] record)
        {
            return BitConverter.ToString(record).Replace("-", string.Empty);
        }
    }
}
