/*
 * Reads a meter's plain-text export and builds a tree of customer, property, device, test sequence
 * and test nodes. getNextTest splits the stream into blocks separated by blank lines. A block
 * whose first line contains MODEL updates the shared model and serial number. A block whose first
 * line contains TEST NUMBER becomes a customer chain, which addToNodes merges by site.
 * createTestSequence finds result headers by keyword and gives each header, plus a fixed number of
 * following lines, to a per-test parser. Pass or fail comes from the letter P in each result.
 */
using BriviNia.Meters.Parsers.ETC;
using BriviNia.Structures.Base;
using Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace BriviNia.Meters.Parsers.FLUKE
{
    class FlukeParser : ETCParserBase
    {
        /// <summary>
        /// Both properties reflect the last device-info block read, and they keep their values
        /// across later ParseDocument calls on the same instance.
        /// </summary>
        public string SerialNumber { get { return _serialNumber; } }
        public Meter.MeterModel MeterModel { get { return _model; } }

        private ETCFieldIdLinker _linker;
        /// <summary>
        /// Starts as the accepted model and is only ever changed to UNKNOWN, by parseDeviceInfo.
        /// Once that happens, every later parse on this instance returns null.
        /// </summary>
        private Meter.MeterModel _model = Meter.MeterModel.Fluke6500;
        private string _serialNumber = "";

        public FlukeParser() : base()
        {
            _linker = new ETCFieldIdLinker(Meter.MeterModel.Profitest);
        }

        public override MemoryStructure ParseDocument(XmlDocument doc)
        {
            try
            {
                return null;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError("SyleTra:ParseDocument Error: " + ex.StackTrace.ToString());
                return null;
            }
        }

        /// <summary>
        /// ParseDocument sets this field before any read; getNextTest reads from it and does not
        /// check it for null.
        /// </summary>
        private StreamReader m_fs;

        /// <summary>
        /// Consumes the reader up to its end or an END OF DATA line. Exceptions from the read loop
        /// are logged and give null. Errors inside a single test sequence are caught by
        /// createTestSequence and do not end the parse.
        /// </summary>
        public MemoryStructure ParseDocument(StreamReader fs)
        {
            try
            {
                m_fs = fs;
                List<MemoryNode> nodes = new List<MemoryNode>();

                while(true)
                {
                    List<string> values = getNextTest();
                    // An empty block means the stream ended, or END OF DATA was reached with
                    // nothing pending. The nodes built so far are returned only when no MODEL line
                    // named another model; otherwise the whole result is dropped.
                    if (values.Count == 0)
                    {
                        if (_model == Meter.MeterModel.Fluke6500)
                            return createMemoryStructure(nodes);
                        return null;
                    }

                    // A block is classified by its first line only, and the two checks are
                    // independent. The device-info block must come before the test blocks, because
                    // createTestSequence copies _model and _serialNumber into each sequence when
                    // it is built.
                    if (values[0].Contains("MODEL"))
                    {
                        parseDeviceInfo(values);
                    }

                    if (values[0].Contains("TEST NUMBER"))
                    {
                        addToNodes(parseTest(values), nodes);
                    }
                }
            }
            catch (Exception ex)
            {
                ProgramLog.LogError("SyleTra:ParseDocument Error: " + ex.StackTrace.ToString());
                return null;
            }
        }

        private MemoryStructure createMemoryStructure(List<MemoryNode> nodes)
        {
            MemoryStructure structure = new MemoryStructure();
            structure.MemoryNodes.AddRange(nodes);
            return structure;
        }

        /// <summary>
        /// Each customer from createCustomer carries exactly one property, so ChildNodes[0] is the
        /// only child to move. Two tests at the same site therefore end up as two property children
        /// of one customer. The search is linear over all customers built so far.
        /// </summary>
        private void addToNodes(MemoryNode customer, List<MemoryNode> nodes)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                if (customer.NodeParameters[MemoryStructure.NodeParameter.Customer_Id] == nodes[i].NodeParameters[MemoryStructure.NodeParameter.Customer_Id])
                {
                    nodes[i].ChildNodes.Add(customer.ChildNodes[0]);
                    return;
                }
            }
            nodes.Add(customer);
        }

        private MemoryNode parseTest(List<string> values)
        {
            return createCustomer(values);
        }

        private MemoryNode createCustomer(List<string> values)
        {
            MemoryNode node = new MemoryNode() { NodeType = MemoryStructure.NodeType.Customer };

            // SITE1 and SITE2 values are joined with no separator, so "SITE1 Main" and "SITE2
            // Hall" give "MainHall". The same text serves as both the name and the Id that
            // addToNodes compares.
            string customerName = getValue(values, new List<string>() {"SITE1","SITE2" });

            node.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Name, customerName);
            node.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Id, customerName);

            node.ChildNodes.Add(parseProperty(values));

            return node;
        }

        private MemoryNode parseProperty(List<string> values)
        {
            // The property is named from SITE1 alone, unlike the customer, which also includes
            // SITE2.
            return new MemoryNode()
            {
                NodeType = MemoryStructure.NodeType.Property,
                NodeParameters = { { MemoryStructure.NodeParameter.Property_Name, getValue(values, "SITE1") } },
                ChildNodes = { parseDevice(values) }
            };
        }

        private MemoryNode parseDevice(List<string> values)
        {
            // Device_Id comes from the first line containing "APP NO", and is empty when there is
            // none.
            MemoryNode node = new MemoryNode()
            {
                NodeType = MemoryStructure.NodeType.Device,
                NodeParameters = { { MemoryStructure.NodeParameter.Device_Id, getValue(values, "APP NO") } }
            };

            // DES1 to DES3, and below LOC1 and LOC2, are concatenated in the same way as the site.
            string deviceName = getValue(values, new List<string>() { "DES1", "DES2", "DES3" });
            node.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Name, deviceName);

            string location = getValue(values, new List<string>() { "LOC1", "LOC2" });
            node.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Department, location);

            node.ChildNodes.Add(createTestSequence(values));

            return node;
        }

        private MemoryNode createTestSequence(List<string> values)
        {
            MemoryNode node = new MemoryNode() { NodeType = MemoryStructure.NodeType.TestSequence };

            node.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Tester, getValue(values, "USER"));
            // Reads the shared fields at this moment; before any device-info block the text ends
            // in "(SN:)".
            node.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_UsedMeter, _model.ToString() + " (SN:" + _serialNumber + ")");
            node.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Time, getValue(values, "DATE"));

            string comment = getValue(values, new List<string> { "TEXT1", "TEXT2" });
            // The comment parameter is stored only when the joined text is not blank.
            if (!string.IsNullOrEmpty(comment.Trim()))
                node.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Comment, comment.Trim());
            // The fixed GetRange widths assume each result header is followed by its detail lines.
            // When a block ends early, GetRange throws, the loop stops, the error is logged, the
            // tests parsed so far are kept and the sequence is marked FAIL.
            bool incomplete = false;
            try
            {
                for (int i = 0; i < values.Count; i++)
                {
                    string str = values[i];

                    if (str.Contains("VISUAL CHECK"))
                    {
                        node.ChildNodes.Add(parseVisualTest(values.GetRange(i, 1)));
                    }
                    else if (str.Contains("INS"))
                    {
                        node.ChildNodes.Add(parseRiso(values.GetRange(i, (str.Contains("INS 1") || str.Contains("INS 2")) ? 2 : 3)));
                        // The INS 1 and INS 2 forms have one detail line fewer than the plain INS
                        // form. The step is 2 or 3 lines in total, and parseRiso gets the same
                        // number of lines.
                        if (str.Contains("INS 1") || str.Contains("INS 2"))
                            i += 1;
                        else
                            i += 2;
                    }
                    else if (str.Contains("TOUCH"))
                    {
                        node.ChildNodes.Add(parseIT(values.GetRange(i, 2)));
                        i += 1;
                    }
                    else if (str.Contains("BOND RANGE"))
                    {
                        node.ChildNodes.Add(parseRPE(values.GetRange(i, 3)));
                        i += 2;
                    }
                    else if (str.Contains("SUBST 1") || str.Contains("SUBST 2"))
                    {
                        node.ChildNodes.Add(parseISUB(values.GetRange(i, 2)));
                        i += 1;
                    }
                    else if (str.Contains("LKGE"))
                    {
                        node.ChildNodes.Add(parseIE(values.GetRange(i, 2)));
                        i += 1;
                    }
                    else if (str.Contains("LOAD"))
                    {
                        node.ChildNodes.Add(parseFunctionalTest(values.GetRange(i, 4)));
                        i += 3;
                    }
                    else if (str.Contains("RCD"))
                    {
                        node.ChildNodes.Add(parseRCD(values.GetRange(i, 3)));
                        i += 2;
                    }
                }
            }
            catch (Exception ex)
            {
                ProgramLog.LogError("FlukeParser:createTestSequence Error: " + ex.Message);
                incomplete = true;
            }

            // A MAN mode gives an empty name; otherwise the AUTO marker is dropped, so "TEST MODE
            // AUTO 3" becomes "3".
            node.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_SequenceName, getTestMode(getValue(values, "TEST MODE")));

            // A broken block forces FAIL. Otherwise the sequence passes only if every test child
            // passed, and a block with no recognised tests counts as PASS.
            node.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Evaluation, incomplete ? MemoryStructure.Evaluate.FAIL.ToString() : getEvaluate(node.ChildNodes));

            return node;
        }

        /// <summary>
        /// Expects three lines: the header, with the settings, at value[0], the result at value[1],
        /// and a line containing LIMIT.
        /// </summary>
        private MemoryNode parseRCD(List<string> value)
        {
            TestMemoryNode node = new TestMemoryNode();
            node.NodeType = MemoryStructure.NodeType.Test;
            node.TestType = MemoryStructure.TestType.PRCD;

            // After "RCD" is removed, the header is split on single spaces, so "RCD a b c d" gives
            // a, b, c, d. PHASE becomes "c d" and IDN becomes "c b". Fewer than four parts, or
            // doubled spaces, which create empty entries, throw or shift these positions.
            string[] calibration = value[0].Replace("RCD","").Trim().Split(' ');
            string result = value[1].Replace("RCD", "").Trim();

            node.Evaluation = getEvaluate(result);

            Dictionary<MemoryStructure.ResultIdentificator, string> result_ = new Dictionary<MemoryStructure.ResultIdentificator, string>();

            result_.Add(MemoryStructure.ResultIdentificator.PRCD_PHASE, parseUnit(calibration[2] + " " + calibration[3]));
            result_.Add(MemoryStructure.ResultIdentificator.PRCD_IDN, parseUnit(calibration[2] + " " + calibration[1]));
            result_.Add(MemoryStructure.ResultIdentificator.PRCD_PRCD, parseUnit(result.Replace("P","").Replace("F", "").Trim()));
            // Every P and F is removed from the result and the limit text before the unit is
            // converted.
            result_.Add(MemoryStructure.ResultIdentificator.PRCD_PRCD_Max, parseUnit(getValue(value, "LIMIT").Replace("P","").Replace("F", "").Trim()));

            node.MeasurementResults = result_;

            return node;
        }

        /// <summary>
        /// Relies on a fixed four-line layout: the LOAD header, its limit at value[1], a CURRENT
        /// line, and its limit at value[3].
        /// </summary>
        private MemoryNode parseFunctionalTest(List<string> value)
        {
            TestMemoryNode node = new TestMemoryNode()
            {
                NodeType = MemoryStructure.NodeType.Test,
                TestType = MemoryStructure.TestType.FunctionalTest
            };

            string functionalTest_ = getValue(value, "LOAD");
            string functionalTestI_ = getValue(value, "CURRENT");
            // A FAIL on the load line decides at once; only a passing load line lets the current
            // line decide.
            MemoryStructure.Evaluate evaluate_ = getEvaluate(functionalTest_);

            if (evaluate_ == MemoryStructure.Evaluate.PASS)
                evaluate_ = getEvaluate(functionalTestI_);

            node.Evaluation = evaluate_;

            Dictionary<MemoryStructure.ResultIdentificator, string> result = new Dictionary<MemoryStructure.ResultIdentificator, string>();
            result.Add(MemoryStructure.ResultIdentificator.FunctionalTest_FunctionalTest,parseUnit(functionalTest_.Replace("P", "").Replace("F", "").Trim()));
            result.Add(MemoryStructure.ResultIdentificator.FunctionalTest_I,parseUnit(functionalTestI_.Replace("P", "").Replace("F", "").Trim()));
            result.Add(MemoryStructure.ResultIdentificator.FunctionalTest_FunctionalTest_Max,parseUnit(value[1].Replace("LIMIT", "").Replace("P", "").Replace("F", "").Trim()));
            result.Add(MemoryStructure.ResultIdentificator.FunctionalTest_I_Max,parseUnit(value[3].Replace("LIMIT", "").Replace("P", "").Replace("F", "").Trim()));

            node.MeasurementResults = result;

            return node;
        }

        private MemoryNode parseIE(List<string> value)
        {
            TestMemoryNode node = new TestMemoryNode()
            {
                NodeType = MemoryStructure.NodeType.Test,
                TestType = MemoryStructure.TestType.IE
            };

            // The first line containing LKGE is always the header, value[0], because the dispatch
            // matched it there.
            string result = getValue(value, "LKGE");
            node.Evaluation = getEvaluate(result);

            Dictionary<MemoryStructure.ResultIdentificator, string> result_ = new Dictionary<MemoryStructure.ResultIdentificator, string>();
            result_.Add(MemoryStructure.ResultIdentificator.IE_IE,parseUnit(result.Replace("P", "").Replace("F", "").Trim()));
            // Unlike the result, the limit keeps any P or F letters and only has its unit
            // converted.
            result_.Add(MemoryStructure.ResultIdentificator.IE_IE_Max,parseUnit(getValue(value, "LIMIT")));

            node.MeasurementResults = result_;

            return node;
        }

        private MemoryNode parseISUB(List<string> value)
        {
            TestMemoryNode node = new TestMemoryNode()
            {
                NodeType = MemoryStructure.NodeType.Test,
                TestType = MemoryStructure.TestType.ISUB
            };

            // Tries a SUBST 1 line first, then a SUBST 2 line, since the header holds either one.
            string result = getValue(value, "SUBST 1");
            if (string.IsNullOrEmpty(result))
                result = getValue(value, "SUBST 2");

            node.Evaluation = getEvaluate(result);

            Dictionary<MemoryStructure.ResultIdentificator, string> result_ = new Dictionary<MemoryStructure.ResultIdentificator, string>();
            result_.Add(MemoryStructure.ResultIdentificator.ISUB_ISUB,parseUnit(result.Replace("P", "").Replace("F", "").Trim()));
            result_.Add(MemoryStructure.ResultIdentificator.ISUB_ISUB_Max,parseUnit(getValue(value, "LIMIT")));

            node.MeasurementResults = result_;

            return node;
        }

        private MemoryNode parseRPE(List<string> value)
        {
            TestMemoryNode node = new TestMemoryNode()
            {
                NodeType = MemoryStructure.NodeType.Test,
                TestType = MemoryStructure.TestType.RPE
            };

            // The value comes from the first line containing EARTH, which need not be the header;
            // the header's own BOND RANGE text becomes the RPE_IP entry.
            string result = getValue(value, "EARTH");
            node.Evaluation = getEvaluate(result);

            Dictionary<MemoryStructure.ResultIdentificator, string> result_ = new Dictionary<MemoryStructure.ResultIdentificator, string>();
            result_.Add(MemoryStructure.ResultIdentificator.RPE_RPE, parseUnit(result.Replace("P", "").Replace("F","").Trim()));
            result_.Add(MemoryStructure.ResultIdentificator.RPE_RPE_Max, parseUnit(getValue(value,"LIMIT")));
            result_.Add(MemoryStructure.ResultIdentificator.RPE_IP, parseUnit(getValue(value, "BOND RANGE")));

            node.MeasurementResults = result_;

            return node;
        }

        private MemoryNode parseIT(List<string> value)
        {
            TestMemoryNode node = new TestMemoryNode()
            {
                NodeType = MemoryStructure.NodeType.Test,
                TestType = MemoryStructure.TestType.IT
            };

            // The first line containing TOUCH is the header, value[0], and its remainder is both
            // the reading and the pass or fail source.
            string result = getValue(value, "TOUCH");
            node.Evaluation = getEvaluate(result);

            Dictionary<MemoryStructure.ResultIdentificator, string> result_ = new Dictionary<MemoryStructure.ResultIdentificator, string>();
            result_.Add(MemoryStructure.ResultIdentificator.IT_IT, parseUnit(result.Replace("P", "").Replace("F", "").Trim()));
            result_.Add(MemoryStructure.ResultIdentificator.IT_IT_Max, parseUnit(getValue(value,"LIMIT")));

            node.MeasurementResults = result_;

            return node;
        }

        private MemoryNode parseRiso(List<string> value)
        {
            TestMemoryNode node = new TestMemoryNode()
            {
                NodeType = MemoryStructure.NodeType.Test,
                TestType = MemoryStructure.TestType.RINS
            };

            // Looks for a line containing INS 2 first, then INS 1; when neither exists the result
            // is empty and getEvaluate reports FAIL.
            string result = getValue(value,"INS 2");
            if (string.IsNullOrEmpty(result))
                result = getValue(value, "INS 1");

            node.Evaluation = getEvaluate(result);

            Dictionary<MemoryStructure.ResultIdentificator, string> result_ = new Dictionary<MemoryStructure.ResultIdentificator, string>();
            result_.Add(MemoryStructure.ResultIdentificator.RINS_RINS,parseUnit(result.Replace("P", "").Replace("F", "").Trim()));

            // Only the plain INS header form records UISO. getValue with "INS" returns value[0],
            // because the dispatch found "INS" on that line.
            if (!value[0].Contains("INS 1") && !value[0].Contains("INS 2"))
                result_.Add(MemoryStructure.ResultIdentificator.RINS_UISO,parseUnit(getValue(value,"INS")));

            result_.Add(MemoryStructure.ResultIdentificator.RINS_RINS_Min,parseUnit(getValue(value,"LIMIT")));

            node.MeasurementResults = result_;

            return node;
        }

        /// <summary>
        /// MEG is checked first, so at most one unit is converted per value: "2.5 MEG" becomes "2.5
        /// MΩ".
        /// </summary>
        private string parseUnit(string value)
        {
            if (value.Contains("MEG"))
                return value.Replace("MEG", "MΩ");
            else if (value.Contains("OHM"))
                return value.Replace("OHM","Ω");
            return value;
        }

        private MemoryStructure.Evaluate getEvaluate(string value)
        {
            // Any uppercase P anywhere in the text means PASS; an empty string or text without P
            // means FAIL.
            if (!value.Contains("P"))
                return MemoryStructure.Evaluate.FAIL;
            return MemoryStructure.Evaluate.PASS;
        }

        private string getEvaluate(List<MemoryNode> measurements)
        {
            // Children that are not of type Test are skipped; the first test that did not pass
            // decides FAIL.
            foreach (MemoryNode node in measurements)
            {
                if (node.NodeType == MemoryStructure.NodeType.Test)
                {
                    if (((TestMemoryNode)node).Evaluation != MemoryStructure.Evaluate.PASS)
                        return MemoryStructure.Evaluate.FAIL.ToString();
                }
            }
            return MemoryStructure.Evaluate.PASS.ToString();
        }

        private MemoryNode parseVisualTest(List<string> value)
        {
            // Passes only when the text left after the keyword is exactly "P".
            return new TestMemoryNode()
            {
                NodeType = MemoryStructure.NodeType.Test,
                TestType = MemoryStructure.TestType.VisualInspection,
                Evaluation = value[0].Replace("VISUAL CHECK","").Trim() == "P" ? MemoryStructure.Evaluate.PASS : MemoryStructure.Evaluate.FAIL
            };
        }

        private string getTestMode(string value)
        {
            if (value.Contains("MAN"))
                return "";
            return value.Replace("AUTO","").Trim();
        }

        private void parseDeviceInfo(List<string> values)
        {
            // Every line containing SN overwrites the serial, so the last such line wins. A MODEL
            // line without "6500" switches the model to UNKNOWN permanently.
            foreach (string str in values)
            {
                if(str.Contains("SN"))
                    _serialNumber = str.Replace("SN", "").Trim();
                if(str.Contains("MODEL"))
                {
                    if (!str.Contains("6500"))
                        _model = Meter.MeterModel.UNKNOWN;
                }
            }
        }

        private MemoryNode createDefaultCustomer()
        {
            return new MemoryNode()
            {
                NodeType = MemoryStructure.NodeType.Customer,
                NodeParameters = { { MemoryStructure.NodeParameter.Customer_Name, Meter.MeterModel.Fluke6500.ToString() } }

            };
        }

        /// <summary>
        /// Returns the first line containing the key, with every occurrence of the key removed and
        /// the rest trimmed, so "APP NO 123" gives "123". Matching is by substring, so the key
        /// "INS" also matches "INS 1" lines. The result is empty when no line matches.
        /// </summary>
        private string getValue(List<string> values, string property)
        {
            foreach (string str in values)
            {
                if (str.Contains(property))
                    return str.Replace(property, "").Trim();
            }
            return "";
        }

        /// <summary>
        /// Joins the found values with no separator and trims only the final text; keys that are
        /// missing add nothing.
        /// </summary>
        private string getValue(List<string> values, List<string> property)
        {
            string result = "";
            foreach (string prop in property)
            {
                string str = getValue(values,prop);
                if (!string.IsNullOrEmpty(str))
                {
                    result = result ?? "";
                    result += str;
                }
                    
            }
            return result.Trim();
        }

        /// <summary>
        /// Leading blank lines are skipped. The first blank line after content ends the block, and
        /// the stream's end or an END OF DATA line ends it too. The return is empty only when no
        /// content line was read before that point.
        /// </summary>
        private List<string> getNextTest()
        {
            List<string> test = new List<string>();
            string value = "";

            while ((value = m_fs.ReadLine()) != null && value != "END OF DATA")
            {
                if(string.IsNullOrEmpty(value) && test.Count != 0)
                    return test;
                if (!string.IsNullOrEmpty(value))
                    test.Add(value);
            }

            return test;
        }
    }
}
