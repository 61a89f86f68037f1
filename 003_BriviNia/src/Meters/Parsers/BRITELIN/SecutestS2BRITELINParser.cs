/*
 * Converts the strings and result entries read from one device record into MemoryNode objects: a
 * device node, a test-sequence node that carries a standard name looked up from a short code, and
 * test nodes for the visual inspection, single measurements and the functional test. Each builder
 * returns a fresh node and shares no state with the others, so the caller decides how the nodes
 * are linked. Evaluation, protection-class, test-type and limit parsing come from the base class.
 * In the functional test, measured values are normalised to a number with an optional comparison
 * sign, unit prefix and unit. Failures inside one test are logged or swallowed, so one bad value
 * does not stop the rest.
 */
using BriviNia.Meters.Parsers.ETC;
using BriviNia.Structures.Base;

using System;
using System.Collections.Generic;
using System.Linq;

namespace BriviNia.Meters.Parsers.BRITELIN
{
    public class SecutestS2BRITELINParser : BaseBRITELINParser
    {

        /// <summary>
        /// Builds a Device node from the given strings. The testing interval is the only optional
        /// field: it is left out entirely when null or empty, so readers must treat
        /// Device_TestingInterval as possibly absent.
        /// </summary>
        public override MemoryNode ParseDeviceNode(string name, string ID, string usedMeter, string serialNumber, string information, string manufacturer, string testingInterval)
        {
            MemoryNode deviceParsed = new MemoryNode();

            deviceParsed.NodeType = MemoryStructure.NodeType.Device;

            deviceParsed.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Name, name);
            deviceParsed.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Id, ID);
            deviceParsed.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Type, usedMeter);
            deviceParsed.NodeParameters.Add(MemoryStructure.NodeParameter.Device_SerialNumber, serialNumber);
            deviceParsed.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Information, information);
            deviceParsed.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Manufacturer, manufacturer);

            if (!string.IsNullOrEmpty(testingInterval))
            {
                deviceParsed.NodeParameters.Add(MemoryStructure.NodeParameter.Device_TestingInterval, testingInterval);
            }

            return deviceParsed;
        }

        /// <summary>
        /// Builds the TestSequence node. Evaluation and protection class go through the base
        /// parsers and are stored as their enum names.
        /// </summary>
        public override MemoryNode ParseTestNode(string testDate, string evaluation, string protectionClass, string name, string testername)
        {
            MemoryNode testParsed = new MemoryNode();

            testParsed.NodeType = MemoryStructure.NodeType.TestSequence;

            testParsed.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Time, testDate);
            testParsed.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Evaluation, ParseEvaluation(evaluation).ToString());
            testParsed.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_ProtectionClass, ParseProtectionClass(protectionClass).ToString());

            // Maps the meter's sequence code to a standard name, e.g. "N6" gives "IEC 62353". N13
            // and N14 both give "PAT", and any other code, such as "N8", adds no SequenceName
            // parameter at all.
            if (name == "N5") testParsed.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_SequenceName, "VDE 0701-0702");
            else if (name == "N1") testParsed.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_SequenceName, "VDE 0701:1");
            else if (name == "N2") testParsed.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_SequenceName, "VDE 0701:200");
            else if (name == "N3") testParsed.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_SequenceName, "VDE 0701:240");
            else if (name == "N4") testParsed.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_SequenceName, "VDE 0701:260");
            else if (name == "N6") testParsed.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_SequenceName, "IEC 62353");
            else if (name == "N15") testParsed.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_SequenceName, "EN 60974-4:2007");
            else if (name == "N7") testParsed.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_SequenceName, "EN 60601");
            else if (name == "N9") testParsed.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_SequenceName, "EN 61010");
            else if (name == "N10") testParsed.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_SequenceName, "EN 60335");
            else if (name == "N11") testParsed.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_SequenceName, "EN 60950");
            else if (name == "N12") testParsed.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_SequenceName, "IEC 601.1 (British standard)");
            else if (name == "N13") testParsed.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_SequenceName, "PAT");
            else if (name == "N14") testParsed.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_SequenceName, "PAT");

            testParsed.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Tester, testername);

            return testParsed;
        }

        /// <summary>
        /// Builds the visual-inspection test node. Only the exact strings "Pozytywny" and
        /// "Negatywny" give PASS and FAIL; anything else, including null, gives SKIP.
        /// </summary>
        public override MemoryNode ParseVisualInspection(List<bool> results, string evaluation)
        {
            TestMemoryNode testParsed = new TestMemoryNode();

            testParsed.NodeType = MemoryStructure.NodeType.Test;
            testParsed.TestType = MemoryStructure.TestType.VisualInspection;

            if (evaluation == "Pozytywny") testParsed.Evaluation = MemoryStructure.Evaluate.PASS;
            else if (evaluation == "Negatywny") testParsed.Evaluation = MemoryStructure.Evaluate.FAIL;
            else testParsed.Evaluation = MemoryStructure.Evaluate.SKIP;

            string resultTest = string.Empty;

            // Joins the check results in list order, each followed by \x0001, e.g. [true, false]
            // becomes "True\x0001False\x0001". An empty list gives an empty string.
            foreach (bool result in results)
            {
                resultTest += result.ToString() + "\x0001";
            }

            // The five check labels use the same trailing \x0001 separator as the results string,
            // so both split into entries the same way and line up by index when five results are
            // supplied.
            testParsed.MeasurementResults.Add(MemoryStructure.ResultIdentificator.VisualInspection_Checked,
                "Stan zabezpieczeń bez zastrzeżeń (tylko dla I-szej klasy ochrony)" + "\x0001" +
                "Obudowa i elementy urządzenia" + "\x0001" +
                "Stan izolacji" + "\x0001" +
                "Stan przyłączy, wtyków oraz gniazd" + "\x0001" +
                "Istnieje, kompletne oznaczenie wzgl. poprawne oznaczenie typu" + "\x0001");

            testParsed.MeasurementResults.Add(MemoryStructure.ResultIdentificator.VisualInspection_Results, resultTest);

            return testParsed;
        }

        /// <summary>
        /// Builds one measurement test node. When the test name is not recognised, the node is
        /// returned with TestType Unknown and no results or evaluation set.
        /// </summary>
        public override MemoryNode ParseMeasurementNode(string testName, string measurementResult, string measurementLimit, string evaluation)
        {
            TestMemoryNode testParsed = new TestMemoryNode();

            testParsed.NodeType = MemoryStructure.NodeType.Test;
            testParsed.TestType = ParseTestType(testName);

            if (testParsed.TestType != MemoryStructure.TestType.Unknown)
            {
                try
                {
                    testParsed.MeasurementResults.Add(ParseMeasurementResult(testParsed.TestType), measurementResult);

                    var resultIdentificator = ParseMeasurementLimit(testParsed.TestType, measurementLimit);

                    // The limit is stored only when the base class knows a limit identifier for
                    // this test type.
                    if (resultIdentificator != MemoryStructure.ResultIdentificator.Unknown) testParsed.MeasurementResults.Add(resultIdentificator, TakeLimitWordOfMeasurementLimit(measurementLimit));

                    // Evaluation is set last. If adding a result or parsing the limit throws, the
                    // exception is logged and the node keeps its default evaluation along with
                    // whatever results were already added.
                    testParsed.Evaluation = ParseEvaluation(evaluation);

                }
                catch (Exception e)
                {
                    CommunicationLogger.LogError(e);
                }
            }

            return testParsed;
        }

        /// <summary>
        /// Returns the first entry that contains property, with every occurrence of property
        /// removed and the rest trimmed. For example, property "Riso:" on "Riso: 5 MOhm" gives "5
        /// MOhm". Returns an empty string when no entry matches.
        /// </summary>
        private string getValue(List<string> values, string property)
        {
            foreach (String value in values)
            {
                if (value.Contains(property))
                {
                    return value.Replace(property, "").Trim();
                }
            }
            return "";
        }

        /// <summary>
        /// Rewrites the meter's unit spelling with the omega sign: "10MEG" becomes "10MΩ" and
        /// "5OHM" becomes "5Ω". Only one replacement runs, so a value containing both keeps its OHM
        /// text.
        /// </summary>
        private string parseUnit(string value)
        {
            if (value.Contains("MEG")) return value.Replace("MEG", "M\u03A9");
            else if (value.Contains("OHM")) return value.Replace("OHM", "\u03A9");

            return value;
        }

        /// <summary>
        /// Any value containing an uppercase P passes, e.g. "P" or "PASS". Everything else,
        /// including lowercase "pass", fails.
        /// </summary>
        private MemoryStructure.Evaluate getEvaluate(string value)
        {
            if (!value.Contains("P")) return MemoryStructure.Evaluate.FAIL;

            return MemoryStructure.Evaluate.PASS;
        }

        /// <summary>
        /// Formats a raw value and unit as a number followed by the prefix and unit enum names,
        /// keeping a leading &gt; or &lt; sign. Returns "---" when ValueOperation cannot parse the
        /// combined text.
        /// </summary>
        protected string FormatResult(string value, string unit)
        {
            string symbol = "";

            if (value.StartsWith(">")) symbol = ">";
            if (value.StartsWith("<")) symbol = "<";

            double valueParsed;

            ValueOperation.EnumPrefix measureUnitPrefix;
            ValueOperation.EnumUnit measureUnit;

            if (!ValueOperation.TryParse(value + unit, out valueParsed, out measureUnit, out measureUnitPrefix)) return "---";

            // Without a recognised unit, only the number is returned. Percent gets a "%" suffix
            // instead of the enum name, and with no prefix the unit follows the number directly.
            if (measureUnit == ValueOperation.EnumUnit.NaN) return symbol + Convert.ToDecimal(valueParsed).ToString();
            if (measureUnit == ValueOperation.EnumUnit.Percent) return symbol + Convert.ToDecimal(valueParsed).ToString() + "%";

            if (measureUnitPrefix == ValueOperation.EnumPrefix.NaN) return symbol + Convert.ToDecimal(valueParsed).ToString() + measureUnit.ToString();

            // Going through decimal prints the number without exponent notation. A double outside
            // decimal range makes Convert.ToDecimal throw, which parseFunctionalTest catches for
            // each entry.
            return symbol + Convert.ToDecimal(valueParsed).ToString() + measureUnitPrefix.ToString() + measureUnit.ToString();
        }


        /// <summary>
        /// Builds the functional-test node from the raw result entries. A null list throws inside
        /// the outer try, so the error is logged and null is returned instead of a node.
        /// </summary>
        public override BriviNia.Structures.Base.MemoryNode parseFunctionalTest(List<Node> nodes)
        {
            try
            {
                TestMemoryNode testParsed = new TestMemoryNode();
                testParsed.NodeType = MemoryStructure.NodeType.Test;

                testParsed.TestType = MemoryStructure.TestType.FunctionalTest;

                try
                {
                    testParsed.MeasurementDescription = "FunctionalTest";
                }
                catch (Exception) {  }

                // The test passes only when every node passed (a list without nodes passes), so
                // the branches below reach PASS or FAIL.
                string evaluation = nodes.TrueForAll(node => node.passed == "True").ToString();

                bool intevaluation = false;
                MemoryStructure.Evaluate testEvaluation = MemoryStructure.Evaluate.SKIP;

                if (string.IsNullOrEmpty(evaluation))
                {
                    testEvaluation = MemoryStructure.Evaluate.SKIP;
                }
                else if (Boolean.TryParse(evaluation, out intevaluation))
                {
                    if (intevaluation == true)
                    {
                        testEvaluation = MemoryStructure.Evaluate.PASS;
                    }
                    else
                    {
                        testEvaluation = MemoryStructure.Evaluate.FAIL;
                    }
                }
                else
                {
                    testEvaluation = MemoryStructure.Evaluate.OTHER;
                }

                // The linker resolves each entry's resultid to a result identifier for the
                // SecutestS2 model.
                ETCFieldIdLinker ftIdLinker = new ETCFieldIdLinker(Meter.MeterModel.SecutestS2);

                testParsed.Evaluation = testEvaluation;

                //
                // Parse each resultid
                //
                foreach (Node resultNode in nodes)
                {
                    // Each entry has its own try, so an entry that throws, such as one with a null
                    // value, is dropped silently without affecting the other entries or the
                    // evaluation already set.
                    try
                    {
                        MemoryStructure.ResultIdentificator resultIdentifier = ftIdLinker.GetResultId(testParsed.TestType, resultNode.resultid);

                        string result = resultNode.value;
                        string unit = resultNode.unit;

                        // Keeps only the text after "=" when there is exactly one, e.g. "U=230"
                        // becomes "230". A value with two or more "=" is kept whole.
                        if (result.Contains("="))
                        {
                            string[] res = result.Split(new char[] { '=' });
                            if (res.Length == 2)
                            {
                                result = res[1];
                            }
                        }

                        // For this resultid, the last two characters of the value plus the unit
                        // are stored before the formatted value. A value shorter than two
                        // characters throws here, and that entry is skipped.
                        if (resultNode.resultid == "PSI_ST_FKT_t")
                        {
                            testParsed.MeasurementResults.Add(resultIdentifier, result.Substring(result.Length - 2, 2) + unit);
                        }


                        testParsed.MeasurementResults.Add(resultIdentifier, FormatResult(result, unit));
                    }
                    catch (Exception) { }
                }
                return testParsed;
            }
            catch (Exception ex)
            {
                // Any failure outside the per-entry handling is logged with its stack trace, and
                // the caller gets null rather than a partial node.
                ProgramLog.LogError("ETC parser error: " + ex.Message + ex.StackTrace);
                return null;
            }
        }
    }
}
