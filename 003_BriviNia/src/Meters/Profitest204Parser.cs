/*
 * Turns a Profitest204 identification string and binary memory dump into meter details and a tree
 * of memory nodes for the terminal client. ParseVersionFrame stores the identification text as
 * ASCII, and ParseBasicInformationAccordingToModel then splits it on commas into serial number,
 * software version, calibration date and manufacturer. ParseBinaryData reads 16-bit pointers from
 * the first 0x200 bytes and follows each one to a record holding a label, a BCD timestamp and a
 * run of typed test entries. From these it builds Customer → Installation → TestSequence → Test
 * nodes, and records with the same label share one installation. Each reading is decoded by
 * InterpreteValue, rescaled by CalcExp, flagged by IsOVL and checked against a limit to set PASS
 * or FAIL, and RecalculateEvaluation then rolls these results up to the sequence.
 */
using System;
using System.Text;
using System.Collections.Generic;
using BriviNia.Structures.Base;

namespace BriviNia.Meters
{
    class Profitest204Parser : BriviNia.Meters.Parsers.ParserBase
    {
        /// <summary>
        /// Структура, которая отображается в терминальном клиенте
        /// </summary>
        private MemoryStructure _structure;
        /// <summary>
        /// ParseBinaryData replaces _structure with a new MemoryStructure, so anything assigned
        /// through this setter is lost on the next parse.
        /// </summary>
        public override  BriviNia.Structures.Base.MemoryStructure Structure
        {
            get
            {
                return _structure;
            }
            set
            {
                _structure = value;
            }
        }
        /// <summary>
        /// переопределяем метод для разбора данных
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            // Only RawData is filled here. The other fields stay at their defaults until
            // ParseBasicInformationAccordingToModel splits this text.
            MeterBasicInformation info = new MeterBasicInformation();
            // The ASCII encoding turns bytes above 127 into '?', so the comma-separated fields
            // read later must be plain ASCII.
            string rawData = ASCIIEncoding.ASCII.GetString(data);
            info.RawData = rawData;
            return info;

            
        }
        /// <summary>
        /// задает основные параметры протокола
        /// </summary>
        /// <param name="basicInformation"></param>
        public override void ParseBasicInformationAccordingToModel(MeterBasicInformation basicInformation)
        {
            // This needs at least seven comma-separated fields, because index 6 is read below;
            // fewer fields throw IndexOutOfRangeException.
            string[] data = basicInformation.RawData.Split(new char[] { ',' });
            basicInformation.MeterName = Meter.MeterModel.Profitest204.ToString();
            // The serial number is the last field up to its last space, trimmed, so a last field
            // of "12345 X" gives "12345". If that field has no space, LastIndexOf returns -1 and
            // Substring throws.
            basicInformation.SerialNumber = data[data.Length - 1].Substring(0, data[data.Length - 1].LastIndexOf(' ')).Trim();
            basicInformation.SoftwareVersion = data[3];
            basicInformation.calibrationDate = data[6];
            // Only the exact code in field 1 sets a manufacturer name. Any other value leaves an
            // empty string, not null.
            if (data[1] == "GMN")
            {
                basicInformation.Manufacturer = "DRANELOR METRAWATT";
            }
            else
            {
                basicInformation.Manufacturer = "";
            }
        }
        /// <summary>
        /// This model value is fixed for every instance, whatever data is parsed.
        /// </summary>
        public override Meter.MeterModel MeterModel
        {
            get
            {
                return Meter.MeterModel.Profitest204;
            }
        }
        /// <summary>
        /// производитель счетчика
        /// </summary>
        public enum EnumManufacturer
        {
            GMW
        }
        /// <summary>
        /// ищем в тесте более низкие нодами с evaluation == FAIL, если нашли - то и сам тест будет FAIL
        /// иначе - PASS
        /// </summary>
        /// <param name="TestNode"></param>
        private void RecalculateEvaluation(MemoryNode TestNode)
        {
            // A node with no children is left without a TestSequence_Evaluation entry at all. It
            // does not default to PASS.
            if (TestNode.ChildNodes != null && TestNode.ChildNodes.Count > 0)
            {
                bool failFound = false;
                foreach (MemoryNode childNode in TestNode.ChildNodes)
                {
                    // The first failing child decides the result and the loop stops there.
                    // Children that are not TestMemoryNode are ignored.
                    if (childNode is TestMemoryNode && (childNode as TestMemoryNode).Evaluation == MemoryStructure.Evaluate.FAIL)
                    {
                        // NodeParameters is a Dictionary, so Add throws if the key is already
                        // present. ParseBinaryData arranges for one call per sequence for this
                        // reason.
                        TestNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Evaluation, MemoryStructure.Evaluate.FAIL.ToString());
                        failFound = true;
                        break;
                    }
                }
                if (!failFound)
                {
                    TestNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Evaluation, MemoryStructure.Evaluate.PASS.ToString());
                }
            }
        }

        /// <summary>
        /// вспомогательная функция для разбора внутренних данных.
        /// Каждый байт хранит 2 числа в 16-ричном формате, эти 2 байта необходимо распарсить
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        private int InterpreteDex(byte b)
        {
            // Reads the byte as two BCD digits: 0x25 = 37 gives 37/16 = 2 and 37%16 = 5, so 2*10 +
            // 5 = 25. Nibbles above 9 are not rejected, so 0x1A gives 20.
            int i1 = b / 16;
            int i2 = b % 16;
            return 10 * i1 + i2;
        }
        /// <summary>
        /// Rescales d in place into the range 1 ≤ d &lt; 1000 by steps of 10^3 and adds the
        /// matching amount to exp. For example, 1234.5 becomes 1.2345 with exp +3, and 0.0123
        /// becomes 12.3 with exp −3. Each call applies at most one step, so 5×10^12 becomes 5000
        /// with exp 9. Zero, values from 1 up to 1000, and values below 10^−9 are left as they are.
        /// </summary>
        private void CalcExp(ref decimal d, ref int exp, int expVorgabe = 0)
        {
            if (d != 0)
            {
                // A non-zero expVorgabe forces the exponent instead of choosing one. exp is set,
                // not added, and d is divided by 10^exp. With −3, 0.0052 becomes 5.2 and exp
                // becomes −3.
                if (expVorgabe != 0)
                {
                    exp = expVorgabe;
                    d = d / (decimal)Math.Pow(10, exp);
                }
                else
                {
                    if (d >= 1000000000)
                    {
                        d = d / 1000000000;
                        exp += 9;
                    }
                    else
                        if (d >= 1000000)
                    {
                        d = d / 1000000;
                        exp += 6;
                    }
                    else
                        if (d >= 1000)
                    {
                        d = d / 1000;
                        exp += 3;
                    }
                    else
                        if (d < 1 && d >= 0.001M)
                    {
                        d = d / 0.001M;
                        exp += -3;
                    }
                    else
                        if (d < 1 && d >= 0.000001M)
                    {
                        d = d / 0.000001M;
                        exp += -6;
                    }
                    else
                        if (d < 1 && d >= 0.000000001M)
                    {
                        d = d / 0.000000001M;
                        exp += -9;
                    }
                }
            }
        }

        /// <summary>
        /// вспомогательная (!) функция для разбора внутренних данных
        /// читает 3 байта и рассчитывает значение в первичном виде (в Вольтах, и.д.)
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        private decimal InterpreteValue(byte[] b)
        {
            // The first two bytes hold four BCD digits read as a mantissa 0.d1d2d3d4. For example,
            // {0x12, 0x34} gives 0.1 + 0.02 + 0.003 + 0.0004 = 0.1234.
            decimal b0 = (Convert.ToDecimal(b[0] / 16)) / 10;
            decimal b1 = (Convert.ToDecimal(b[0] % 16)) / 100;
            decimal b2 = (Convert.ToDecimal(b[1] / 16)) / 1000;
            decimal b3 = (Convert.ToDecimal(b[1] % 16)) / 10000;

            // The third byte gives a base-10 exponent. When bits 7 and 5 differ, the exponent is
            // b−128, so 0x83 = 131 gives 3 and the result is 0.1234×10^3 = 123.4. When the bits
            // match (the IsOVL case), bytes of 160 or more give b−160, so 0xA2 gives 2, and
            // smaller bytes give b−96.
            double b4 = !((b[2] & 128) == 128 && (b[2] & 32) == 32 || (b[2] & 128) == 0 && (b[2] & 32) == 0) ? b[2] - 128 :
                        b[2] >= 160 ? b[2] - 160 : b[2] - 96;

            decimal d;

            try
            {
                // The decimal cast of Math.Pow throws OverflowException for powers beyond the
                // decimal range, and so can the multiplication. Very negative exponents cast to
                // zero.
                d = (b0 + b1 + b2 + b3) * (decimal)(Math.Pow(10, Convert.ToDouble(b4)));

            }
            catch (OverflowException)
            {
                // An overflow is reported as decimal.MaxValue, not thrown, so parsing continues.
                // Such a reading still goes through CalcExp and the limit checks.
                d = decimal.MaxValue;
            }

            return d;
        }

        /// <summary>
        /// Decodes size bytes starting at index i into text. The listed byte values map to the
        /// fixed characters shown, zero bytes are dropped, and every other byte is cast straight to
        /// char. Reading past the end of bytes throws IndexOutOfRangeException.
        /// </summary>
        public string DecodeComment(byte[] bytes, int i, int size)
        {
            string s = string.Empty;
            for (int j = i; j < i + size; j++)
            {
                // The checks are exact byte matches, so any byte value not listed falls through to
                // the plain char cast at the end.
                if (bytes[j] == 129) s += "ü";
                else if (bytes[j] == 130) s += "é";
                else if (bytes[j] == 132) s += "ä";
                else if (bytes[j] == 133) s += "à";
                else if (bytes[j] == 135) s += "ç";
                else if (bytes[j] == 136) s += "ê";
                else if (bytes[j] == 137) s += "ë";
                else if (bytes[j] == 138) s += "è";

                else if (bytes[j] == 142) s += "Ä";
                else if (bytes[j] == 147) s += "ô";
                else if (bytes[j] == 148) s += "ö";
                else if (bytes[j] == 151) s += "ù";
                else if (bytes[j] == 153) s += "Ö";
                else if (bytes[j] == 154) s += "Ü";
                else if (bytes[j] == 160) s += "á";
                else if (bytes[j] == 161) s += "í";
                else if (bytes[j] == 162) s += "ó";
                else if (bytes[j] == 163) s += "Ú";
                else if (bytes[j] == 164) s += "";
                else if (bytes[j] == 225) s += "ñ";
                else if (bytes[j] == 234) s += "ß";
                else if (bytes[j] != 0x00)
                {
                    // The plain cast treats the byte as a Unicode code point from 0 to 255.
                    s += ((char)bytes[j]).ToString();
                }
            }
            return s;
        }

        /// <summary>
        /// This is the same bit test InterpreteValue uses to pick its exponent branch: it is true
        /// when bit 7 and bit 5 of the third byte are equal. For example, 0xA2 and 0x02 give true,
        /// while 0x83 gives false.
        /// </summary>
        private bool IsOVL(byte[] b)
        {
            return ((b[2] & 128) == 128 && (b[2] & 32) == 32) || ((b[2] & 128) == 0 && (b[2] & 32) == 0);
        }
        
        /// <summary>
        /// The pointer table must fill the first 0x200 bytes. Each non-zero entry is a separate
        /// record, and all records end up under one Customer root that replaces the whole
        /// structure.
        /// </summary>
        public void ParseBinaryData(byte[] data)
        {
            // A fresh structure is created on every call, so parsing twice does not merge results.
            _structure = new MemoryStructure();
            // This counter numbers installations for records without a label, starting at
            // Maschine1000 and counting up.
            int Clamp = 1000;
            //1) Создаем контейнер для плоской структуры
            MemoryNode plainStructure = new MemoryNode();
            plainStructure.ChildNodes = new List<MemoryNode>();
            plainStructure.NodeParameters = new Dictionary<MemoryStructure.NodeParameter, string>();
            plainStructure.NodeType = MemoryStructure.NodeType.Customer;
            plainStructure.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Id, "Profitest204");
            plainStructure.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Name, "Profitest204");


            //2) Получаем все указатели на следующие структуры
            List<int> pointers = new List<int>();
            Dictionary<string, MemoryNode> invoiceContainer = new Dictionary<string, MemoryNode>();

            int imKopf = 0x200;
            byte[] imTempu = data;


            
            
            // This reads 256 big-endian 16-bit words. A zero word means an empty slot, and it is
            // skipped. With fewer than 0x200 bytes of data, this loop throws.
            for (int i = 0; i < imKopf; i += 2)
            {
                int CheckNull = imTempu[i] * 256 + imTempu[i + 1];

                if (CheckNull > 0)
                {
                    pointers.Add(CheckNull);
                }
            }

            int index = 1;
            for (int po = 0; po < pointers.Count; po++)
            {
                // Pointers are addresses offset by 0x8400 from the start of data, so 0x8600 gives
                // offset 0x200, which is just after the table.
                int imPointer = pointers[po] - 0x8400;
                
                
                // A pointer that lands outside the buffer skips its record silently and does not
                // stop the parse. The reads at imPointer+1 to +8+imParamLen are not checked
                // against the length.
                if (imPointer < 0 || imPointer >= imTempu.Length) continue;

                // The record length is a big-endian word at offsets 1 and 2 of the record.
                int imDatat = imTempu[imPointer + 1] * 256 + imTempu[imPointer + 2];

                //pointer decode
                if (imDatat > 0xbb00) imDatat = imDatat - 0xbb00;
                // Marker bits are removed in two steps, so 0xBB20 gives 0x20 and 0x8010 gives
                // 0x10. A value of exactly 0xBB00 or 0x8000 is kept as it is.
                if (imDatat > 0x8000) imDatat = imDatat - 0x8000;

                // This is the exclusive end of the record. The test entries are read while imDataT
                // stays below it.
                int imStructDatatMax = imPointer + imDatat + 2;

                //checksum (imData)
                int CheckSum = 0;

                for (int i = imPointer; i < imStructDatatMax; i++)
                {
                    CheckSum += imTempu[i];
                    CheckSum %= 0x100;
                }

                // Offset 3 holds the label length. The label starts at offset 4, and five BCD
                // timestamp bytes follow it.
                int imParamLen = Convert.ToInt32(imTempu[imPointer + 3]);
                string invNo = string.Empty;
                if (imParamLen > 0)
                {
                    // The span decoded is one byte longer than imParamLen, so it also takes in the
                    // first timestamp byte. ImContainer below drops that last character again.
                    invNo = DecodeComment(imTempu, imPointer + 4, imParamLen + 1);
                }

                DateTime d = DateTime.MinValue;
                // The five BCD bytes are read as day.month.two-digit-year hour:minute and parsed
                // with the current culture. If parsing fails, d becomes DateTime.MinValue and no
                // exception is raised.
                DateTime.TryParse(string.Format("{0:00}.{1:00}.{2:00} {3:00}:{4:00}:00",
                    InterpreteDex(imTempu[imPointer + 4 + imParamLen]),
                    InterpreteDex(imTempu[imPointer + 5 + imParamLen]),
                    InterpreteDex(imTempu[imPointer + 6 + imParamLen]),
                    InterpreteDex(imTempu[imPointer + 7 + imParamLen]),
                    InterpreteDex(imTempu[imPointer + 8 + imParamLen])), out d);

                //find Installation 
                MemoryNode installation = null;
                // This strips the extra trailing character picked up from the timestamp byte.
                // Records with an empty label get an empty key.
                string ImContainer = invNo == String.Empty ? String.Empty : invNo.Substring(0, invNo.Length - 1);

                // Records whose labels match reuse the installation stored under that key. A key
                // is stored only for non-empty labels, so each unlabelled record gets its own
                // installation.
                if (!invoiceContainer.ContainsKey(ImContainer) || (invoiceContainer.ContainsKey(ImContainer) && invoiceContainer[ImContainer] == null))
                {
                    installation = new MemoryNode();
                    installation.NodeType = MemoryStructure.NodeType.Installation;

                    string deviceId = String.Empty;
                    if (String.IsNullOrEmpty(ImContainer))
                    {
                        // The generated id is not stored in invoiceContainer. This keeps
                        // unlabelled records apart instead of grouping them.
                        deviceId = "Maschine" + Clamp.ToString();
                        Clamp++;
                    }
                    else
                    {
                        deviceId = ImContainer;
                        invoiceContainer[ImContainer] = installation;
                    }

                    installation.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Id, deviceId);
                    // The calibration-date parameter holds the label text, the same string as the
                    // device id for labelled records, not a date.
                    installation.NodeParameters.Add(MemoryStructure.NodeParameter.Device_CalibrationDate, ImContainer);

                    installation.ChildNodes = new List<MemoryNode>();
                }
                else
                {
                    installation = invoiceContainer[ImContainer];
                }


                // Find TestSequence (s)
                int imDataT = imPointer + 9 + imParamLen;

                // One sequence node collects every test entry of this record. Its node type and
                // tester parameter are set inside the loop.
                MemoryNode sequence = new MemoryNode();
                // Each entry begins with a type byte: the high nibble selects the test, and the
                // low nibble gives the length of a trailing comment. The five measured values are
                // 3 bytes each.
                while (imDataT < imStructDatatMax)
                {
                    sequence.NodeType = MemoryStructure.NodeType.TestSequence;
                    // The parameter dictionary is recreated on each entry, so only the parameters
                    // added during the last entry survive.
                    sequence.NodeParameters = new Dictionary<MemoryStructure.NodeParameter, string>();
                    sequence.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Tester, Meter.MeterModel.Profitest204.ToString());

                    byte[] imMesswert1 = null;
                    byte[] imMesswert2 = null;
                    byte[] imMesswert3 = null;
                    byte[] imMesswert4 = null;
                    byte[] imMesswert5 = null;

                    int imBytelen = 0;


                    // A non-zero low nibble is taken as the comment length. For example, 0x23
                    // means a RINS entry with a comment of 3 bytes.
                    if ((imTempu[imDataT] & 0xf) > 0)
                    {
                        imBytelen = Convert.ToInt32(imTempu[imDataT] & 0xf);
                        // This clears the low nibble in the buffer itself, so the equality tests
                        // below see just the type. Because imTempu refers to the caller's data
                        // array, the caller's bytes change too.
                        imTempu[imDataT] = (byte)(imTempu[imDataT] & (byte)(0x10 | 0x20 | 0x40 | 0x80));
                    }

                    // RPE entry: four readings in 12 bytes, then the comment, so the next entry
                    // starts 13 + imBytelen bytes later.
                    if (imTempu[imDataT] == 0x10)
                    {
                        TestMemoryNode testNodeRPE = new TestMemoryNode();
                        testNodeRPE.TestType = MemoryStructure.TestType.RPE;
                        testNodeRPE.NodeType = MemoryStructure.NodeType.Test;

                        imMesswert1 = new byte[] { imTempu[imDataT + 1], imTempu[imDataT + 2], imTempu[imDataT + 3] };
                        imMesswert2 = new byte[] { imTempu[imDataT + 4], imTempu[imDataT + 5], imTempu[imDataT + 6] };
                        imMesswert3 = new byte[] { imTempu[imDataT + 7], imTempu[imDataT + 8], imTempu[imDataT + 9] };
                        imMesswert4 = new byte[] { imTempu[imDataT + 10], imTempu[imDataT + 11], imTempu[imDataT + 12] };

                        decimal valueMesswert1 = InterpreteValue(imMesswert1);
                        decimal valueMesswert2 = InterpreteValue(imMesswert2);
                        decimal valueMesswert3 = InterpreteValue(imMesswert3);
                        decimal valueMesswert4 = InterpreteValue(imMesswert4);

                        int exp1 = 0, exp2 = 0, exp3 = 0, exp4 = 0;

                        // Only the first reading is rounded to two decimal places, and this
                        // happens before it is rescaled.
                        valueMesswert1 = decimal.Round(valueMesswert1, 2);

                        // Every value is rescaled, and the limit tests below multiply each value
                        // by 10^exp again. So 0.25 becomes 250e−3 and is compared as 0.25.
                        CalcExp(ref valueMesswert1, ref exp1);
                        CalcExp(ref valueMesswert2, ref exp2);
                        CalcExp(ref valueMesswert3, ref exp3);
                        CalcExp(ref valueMesswert4, ref exp4);

                        if (imBytelen > 0)
                        {
                            DecodeComment(imTempu, imDataT + 13, imBytelen - 1);
                        }

                        string Messswert1 = IsOVL(imMesswert1) ? ">" : "";
                        Messswert1 += valueMesswert1.ToString();

                        string Messswert2 = IsOVL(imMesswert2) ? ">" : "";
                        Messswert2 += valueMesswert2.ToString();

                        string Messswert3 = IsOVL(imMesswert3) ? ">" : "";
                        Messswert3 += valueMesswert3.ToString();

                        string Messswert4 = IsOVL(imMesswert4) ? ">" : "";
                        Messswert4 += valueMesswert4.ToString();

                        // FAIL if reading 1, 2 or 4 shows the overflow flag, or if reading 2
                        // reaches the limit in reading 4. For example, 0.25 Ω against a limit of
                        // 0.3 Ω gives PASS.
                        if (Messswert1.Contains(">") || Messswert2.Contains(">") || Messswert4.Contains(">") || valueMesswert2 * (decimal)Math.Pow(10, exp2) >= valueMesswert4 * (decimal)Math.Pow(10, exp4))
                        {
                            testNodeRPE.Evaluation = MemoryStructure.Evaluate.FAIL;
                        }
                        else
                        {
                            testNodeRPE.Evaluation = MemoryStructure.Evaluate.PASS;
                        }
                        // The sequence time keeps only the date part of the record timestamp, in
                        // the format of the current culture.
                        sequence.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Time, d.ToShortDateString());
                        index++;

                        // Decimal ToString follows the current culture, so commas are turned into
                        // dots. The exponent is written with two digits: 12.34 with exp 3 gives
                        // "12.34e+03", and with exp −3 gives "12.34e-03". An overflow flag adds a
                        // leading ">".
                        testNodeRPE.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RPE_RPE, Messswert2.Replace(",", ".") + (exp2 >= 0 ? "e+" + exp2.ToString("00") : "e" + exp2.ToString("00")) + " Ω");
                        testNodeRPE.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RPE_RPE_Max, Messswert4.Replace(",", ".") + (exp4 >= 0 ? "e+" + exp4.ToString("00") : "e" + exp4.ToString("00")) + " Ω");
                        index++;
                        testNodeRPE.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RPE_UP, Messswert1.Replace(",", ".") + (exp1 >= 0 ? "e+" + exp1.ToString("00") : "e" + exp1.ToString("00")) + " V");
                        index++;
                        testNodeRPE.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RPE_Duration, Messswert3.Replace(",", ".") + (exp3 >= 0 ? "e+" + exp3.ToString("00") : "e" + exp3.ToString("00")) + "s");
                        index++;


                        // This moves past the type byte, the 12 value bytes and the comment so the
                        // next entry is read from the right place.
                        imDataT += 13 + imBytelen;
                        sequence.ChildNodes.Add(testNodeRPE);
                    }
                    else if (imTempu[imDataT] == 0x20)
                    {
                        TestMemoryNode testNodeRINS = new TestMemoryNode();
                        testNodeRINS.TestType = MemoryStructure.TestType.RINS;
                        testNodeRINS.NodeType = MemoryStructure.NodeType.Test;

                        // RINS entry: three readings in 9 bytes plus the comment, so it advances
                        // by 10 + imBytelen.
                        imMesswert1 = new byte[] { imTempu[imDataT + 1], imTempu[imDataT + 2], imTempu[imDataT + 3] };
                        imMesswert2 = new byte[] { imTempu[imDataT + 4], imTempu[imDataT + 5], imTempu[imDataT + 6] };
                        imMesswert3 = new byte[] { imTempu[imDataT + 7], imTempu[imDataT + 8], imTempu[imDataT + 9] };

                        if (imBytelen > 0)
                        {
                            DecodeComment(imTempu, imDataT + 10, imBytelen);
                        }

                        // The cursor moves on before the values are decoded. The readings were
                        // already copied out above, so the later steps do not depend on imDataT.
                        imDataT += 10 + imBytelen;

                        decimal valueMesswert1 = InterpreteValue(imMesswert1);
                        decimal valueMesswert2 = InterpreteValue(imMesswert2);
                        decimal valueMesswert3 = InterpreteValue(imMesswert3);

                        int exp1 = 0, exp2 = 0, exp3 = 0;

                        CalcExp(ref valueMesswert1, ref exp1);
                        CalcExp(ref valueMesswert2, ref exp2);
                        CalcExp(ref valueMesswert3, ref exp3);

                        string Messswert1 = IsOVL(imMesswert1) ? ">" : "";
                        Messswert1 += valueMesswert1.ToString();

                        string Messswert2 = IsOVL(imMesswert2) ? ">" : "";
                        Messswert2 += valueMesswert2.ToString();

                        string Messswert3 = IsOVL(imMesswert3) ? ">" : "";
                        Messswert3 += valueMesswert3.ToString();

                        // FAIL only if reading 1 is under range and at or below the minimum in
                        // reading 3. A reading 1 with the overflow flag counts as PASS.
                        if (!Messswert1.Contains(">") && valueMesswert1 * (decimal)Math.Pow(10, exp1) <= valueMesswert3 * (decimal)Math.Pow(10, exp3))
                        {
                            testNodeRINS.Evaluation = MemoryStructure.Evaluate.FAIL;
                        }
                        else
                        {
                            testNodeRINS.Evaluation = MemoryStructure.Evaluate.PASS;
                        }
                        index++;


                        testNodeRINS.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RINS_RINS, Messswert1.Replace(",", ".") + (exp1 >= 0 ? "e+" + exp1.ToString("00") : "e" + exp1.ToString("00")) + " Ω");

                        testNodeRINS.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RINS_RINS_Min, Messswert3.Replace(",", ".") + (exp3 >= 0 ? "e+" + exp3.ToString("00") : "e" + exp3.ToString("00")) + " Ω");


                        index++;


                        testNodeRINS.MeasurementResults.Add(MemoryStructure.ResultIdentificator.RINS_UISO, Messswert2.Replace(",", ".") + (exp2 >= 0 ? "e+" + exp2.ToString("00") : "e" + exp2.ToString("00")) + " V");

                        sequence.ChildNodes.Add(testNodeRINS);
                    }
                    else if (imTempu[imDataT] == 0x30)
                    {
                        TestMemoryNode testNodeISUB = new TestMemoryNode();
                        testNodeISUB.TestType = MemoryStructure.TestType.ISUB;
                        testNodeISUB.NodeType = MemoryStructure.NodeType.Test;

                        imMesswert1 = new byte[] { imTempu[imDataT + 1], imTempu[imDataT + 2], imTempu[imDataT + 3] };
                        imMesswert2 = new byte[] { imTempu[imDataT + 4], imTempu[imDataT + 5], imTempu[imDataT + 6] };
                        imMesswert3 = new byte[] { imTempu[imDataT + 7], imTempu[imDataT + 8], imTempu[imDataT + 9] };

                        if (imBytelen > 0)
                        {
                            DecodeComment(imTempu, imDataT + 10, imBytelen);
                        }

                        imDataT += 10 + imBytelen;

                        decimal valueMesswert1 = InterpreteValue(imMesswert1);
                        decimal valueMesswert2 = InterpreteValue(imMesswert2);
                        decimal valueMesswert3 = InterpreteValue(imMesswert3);

                        int exp1 = 0, exp2 = 0, exp3 = 0;

                        // Readings 1 and 3 are forced to exponent −3, so 0.0052 is shown as
                        // 5.2e-03 A and 0.5 as 500e-03 A, whatever their size.
                        CalcExp(ref valueMesswert1, ref exp1, -3);
                        CalcExp(ref valueMesswert2, ref exp2);
                        CalcExp(ref valueMesswert3, ref exp3, -3);


                        string Messswert1 = IsOVL(imMesswert1) ? ">" : "";
                        Messswert1 += valueMesswert1.ToString();

                        string Messswert2 = IsOVL(imMesswert2) ? ">" : "";
                        Messswert2 += valueMesswert2.ToString();

                        string Messswert3 = IsOVL(imMesswert3) ? ">" : "";
                        Messswert3 += valueMesswert3.ToString();


                        // FAIL when reading 1 is under range and at or above the maximum in
                        // reading 3. A reading 1 with the overflow flag counts as PASS.
                        if (!Messswert1.Contains(">") && valueMesswert1 * (decimal)Math.Pow(10, exp1) >= valueMesswert3 * (decimal)Math.Pow(10, exp3))
                        {
                            testNodeISUB.Evaluation = MemoryStructure.Evaluate.FAIL;
                        }
                        else
                        {
                            testNodeISUB.Evaluation = MemoryStructure.Evaluate.PASS;
                        }
                        index++;


                        testNodeISUB.MeasurementResults.Add(MemoryStructure.ResultIdentificator.ISUB_ISUB, Messswert1.Replace(",", ".") + (exp1 >= 0 ? "e+" + exp1.ToString("00") : "e" + exp1.ToString("00")) + " A");

                        testNodeISUB.MeasurementResults.Add(MemoryStructure.ResultIdentificator.ISUB_USUB, Messswert2.Replace(",", ".") + (exp2 >= 0 ? "e+" + exp2.ToString("00") : "e" + exp2.ToString("00")) + " V");

                        testNodeISUB.MeasurementResults.Add(MemoryStructure.ResultIdentificator.ISUB_ISUB_Max, Messswert3.Replace(",", ".") + (exp3 >= 0 ? "e+" + exp3.ToString("00") : "e" + exp3.ToString("00")) + " A");

                        index++;
                        index++;


                        sequence.ChildNodes.Add(testNodeISUB);
                    }
                    else if (imTempu[imDataT] == 0x40)
                    {
                        TestMemoryNode testNodeU = new TestMemoryNode();
                        testNodeU.TestType = MemoryStructure.TestType.U;
                        testNodeU.NodeType = MemoryStructure.NodeType.Test;

                        // U entry: four readings in 12 bytes plus the comment, so it advances by
                        // 13 + imBytelen.
                        imMesswert1 = new byte[] { imTempu[imDataT + 1], imTempu[imDataT + 2], imTempu[imDataT + 3] };
                        imMesswert2 = new byte[] { imTempu[imDataT + 4], imTempu[imDataT + 5], imTempu[imDataT + 6] };
                        imMesswert3 = new byte[] { imTempu[imDataT + 7], imTempu[imDataT + 8], imTempu[imDataT + 9] };
                        imMesswert4 = new byte[] { imTempu[imDataT + 10], imTempu[imDataT + 11], imTempu[imDataT + 12] };

                        if (imBytelen > 0)
                        {
                            DecodeComment(imTempu, imDataT + 13, imBytelen);
                        }

                        imDataT += 13 + imBytelen;

                        decimal valueMesswert1 = InterpreteValue(imMesswert1);
                        decimal valueMesswert2 = InterpreteValue(imMesswert2);
                        decimal valueMesswert3 = InterpreteValue(imMesswert3);
                        decimal valueMesswert4 = InterpreteValue(imMesswert4);

                        int exp1 = 0, exp2 = 0, exp3 = 0, exp4 = 0;

                        CalcExp(ref valueMesswert1, ref exp1);
                        CalcExp(ref valueMesswert2, ref exp2);
                        CalcExp(ref valueMesswert3, ref exp3);
                        CalcExp(ref valueMesswert4, ref exp4);

                        string Messswert1 = IsOVL(imMesswert1) ? ">" : "";
                        // These strings use the scaled values, and the appended exponent comes
                        // from CalcExp.
                        Messswert1 += valueMesswert1.ToString();

                        string Messswert2 = IsOVL(imMesswert2) ? ">" : "";
                        Messswert2 += valueMesswert2.ToString();

                        string Messswert3 = IsOVL(imMesswert3) ? ">" : "";
                        Messswert3 += valueMesswert3.ToString();

                        string Messswert4 = IsOVL(imMesswert3) ? ">" : "";
                        Messswert4 += valueMesswert4.ToString();

                        // Reading 3 (fading time) and reading 4 (its maximum) are compared after
                        // rescaling back with 10^exp. The overflow flags are not consulted here.
                        bool failed = valueMesswert3 * (decimal)Math.Pow(10, exp3) < valueMesswert4 * (decimal)Math.Pow(10, exp4);

                        // The result is PASS when reading 3 is strictly below reading 4, and FAIL
                        // when it is equal or greater.
                        testNodeU.Evaluation = failed ? MemoryStructure.Evaluate.PASS : MemoryStructure.Evaluate.FAIL;
                        index++;

                        testNodeU.MeasurementResults.Add(MemoryStructure.ResultIdentificator.U_Voltage, Messswert1.Replace(",", ".") + (exp1 >= 0 ? "e+" + exp1.ToString("00") : "e" + exp1.ToString("00")) + " V");

                        testNodeU.MeasurementResults.Add(MemoryStructure.ResultIdentificator.U_FadingTime, Messswert3.Replace(",", ".") + (exp3 >= 0 ? "e+" + exp3.ToString("00") : "e" + exp3.ToString("00")) + " s");

                        testNodeU.MeasurementResults.Add(MemoryStructure.ResultIdentificator.U_FadingTime_Max, Messswert4.Replace(",", ".") + (exp4 >= 0 ? "e+" + exp4.ToString("00") : "e" + exp4.ToString("00")) + " s");

                        index++;
                        index++;

                        testNodeU.MeasurementResults.Add(MemoryStructure.ResultIdentificator.U_f, Messswert2.Replace(",", ".") + (exp2 >= 0 ? "e+" + exp2.ToString("00") : "e" + exp2.ToString("00")) + "Hz");

                        index++;

                        sequence.ChildNodes.Add(testNodeU);
                    }
                    else if (imTempu[imDataT] == 0x50 || imTempu[imDataT] == 0x60)
                    {
                        TestMemoryNode testNodeHVTest = new TestMemoryNode();
                        testNodeHVTest.NodeType = MemoryStructure.NodeType.Test;
                        testNodeHVTest.TestType = MemoryStructure.TestType.HVTest;

                        // Types 0x50 and 0x60 are both read as an HV test with five readings in 15
                        // bytes plus the comment, so it advances by 16 + imBytelen.
                        imMesswert1 = new byte[] { imTempu[imDataT + 1], imTempu[imDataT + 2], imTempu[imDataT + 3] };
                        imMesswert2 = new byte[] { imTempu[imDataT + 4], imTempu[imDataT + 5], imTempu[imDataT + 6] };
                        imMesswert3 = new byte[] { imTempu[imDataT + 7], imTempu[imDataT + 8], imTempu[imDataT + 9] };
                        imMesswert4 = new byte[] { imTempu[imDataT + 10], imTempu[imDataT + 11], imTempu[imDataT + 12] };
                        imMesswert5 = new byte[] { imTempu[imDataT + 13], imTempu[imDataT + 14], imTempu[imDataT + 15] };

                        if (imBytelen > 0)
                        {
                            DecodeComment(imTempu, imDataT + 16, imBytelen);
                        }

                        imDataT += 16 + imBytelen;

                        decimal valueMesswert1 = InterpreteValue(imMesswert1);
                        decimal valueMesswert2 = InterpreteValue(imMesswert2);
                        decimal valueMesswert3 = InterpreteValue(imMesswert3);
                        decimal valueMesswert4 = InterpreteValue(imMesswert4);
                        decimal valueMesswert5 = InterpreteValue(imMesswert5);

                        int exp1 = 0, exp2 = 0, exp3 = 0, exp4 = 0, exp5 = 0;

                        CalcExp(ref valueMesswert1, ref exp1);
                        CalcExp(ref valueMesswert2, ref exp2);
                        CalcExp(ref valueMesswert3, ref exp3);
                        CalcExp(ref valueMesswert4, ref exp4);
                        CalcExp(ref valueMesswert5, ref exp5);

                        string Messswert1 = IsOVL(imMesswert1) ? ">" : "";
                        Messswert1 += valueMesswert1.ToString();

                        string Messswert2 = IsOVL(imMesswert2) ? ">" : "";
                        Messswert2 += valueMesswert2.ToString();

                        string Messswert3 = IsOVL(imMesswert3) ? ">" : "";
                        Messswert3 += valueMesswert3.ToString();

                        string Messswert4 = IsOVL(imMesswert3) ? ">" : "";
                        Messswert4 += valueMesswert4.ToString();

                        string Messswert5 = IsOVL(imMesswert3) ? ">" : "";
                        Messswert5 += valueMesswert5.ToString();

                        // The result depends only on whether reading 2, the current, carries the
                        // overflow flag: without the flag it is PASS, and with it FAIL.
                        bool failed = !Messswert2.Contains(">");

                        testNodeHVTest.Evaluation = failed ? MemoryStructure.Evaluate.PASS : MemoryStructure.Evaluate.FAIL;

                        index++;

                        testNodeHVTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.HVTest_HVTest, Messswert1.Replace(",", ".") + (exp1 >= 0 ? "e+" + exp1.ToString("00") : "e" + exp1.ToString("00")) + " V");
                        index++;

                        testNodeHVTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.HVTest_UPN, Messswert4.Replace(",", ".") + (exp4 >= 0 ? "e+" + exp4.ToString("00") : "e" + exp4.ToString("00")) + " V");
                        index++;

                        testNodeHVTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.HVTest_I, Messswert2.Replace(",", ".") + (exp2 >= 0 ? "e+" + exp2.ToString("00") : "e" + exp2.ToString("00")) + " A");
                        index++;

                        testNodeHVTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.HVTest_Duration, Messswert3.Replace(",", ".") + (exp3 >= 0 ? "e+" + exp3.ToString("00") : "e" + exp3.ToString("00")) + " s");
                        index++;

                        testNodeHVTest.MeasurementResults.Add(MemoryStructure.ResultIdentificator.HVTest_RampUpDuration, Messswert5.Replace(",", ".") + (exp5 >= 0 ? "e+" + exp5.ToString("00") : "e" + exp5.ToString("00")) + " s");
                        index++;

                        sequence.ChildNodes.Add(testNodeHVTest);
                    }
                    else
                    {
                        //так как это эксперементальный драйвер, мы не умеем считывать все данные
                        //в таком случае пересчитываем оценку всей предыдущей тестовой последовательности и прекращаем разбор
                        RecalculateEvaluation(sequence);
                        // An unknown type byte stops the parse of this record, because the length
                        // of that entry cannot be known. Tests read before it are kept and rated.
                        break;
                    }
                }
                // This runs the roll-up when the loop reached the end of the record. The break
                // above already ran it otherwise, so it runs once per sequence and Dictionary.Add
                // never sees the same key twice.
                if (imDataT >= imStructDatatMax)
                {
                    RecalculateEvaluation(sequence);
                }
                //заполнением её данными
                if (sequence.ChildNodes.Count > 0)
                {
                    // Sequences with no tests are dropped, but their installation is still added
                    // below.
                    installation.ChildNodes.Add(sequence);
                }
                // Contains compares references, so a shared installation is listed once even when
                // several records feed it.
                if (!plainStructure.ChildNodes.Contains(installation))
                {
                    plainStructure.ChildNodes.Add(installation);
                }
            }
            
                // The previous node list is replaced, so the structure ends up with exactly one
                // Customer root.
                this._structure.MemoryNodes = new List<MemoryNode>();
                this._structure.MemoryNodes.Add(plainStructure);

        }
    }
}
