/*
 * Builds a serializable snapshot of one test memory node for JSON output. The constructor copies
 * the node's evaluation into Result and then fills either VisualInspections, from two
 * separator-joined strings, or a single MainMeasurement from the node's result dictionary. For
 * measurements, a primary value with optional min and max is first chosen by priority from
 * Config/MainResultsList.json beside the assembly, cached in a static dictionary; name-based
 * matching is the fallback when that config is missing or has no entry for the test type. Each
 * result is then routed to Parameters or to grouped BesideMeasurements, with numeric text parsed
 * by UnitNumber into TestDetailSet objects. The fields unitForLimitValue and unitNumber carry
 * state from one call to the next, so results are handled strictly in dictionary order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using BriviNia.Structures;
using BriviNia.Structures.Base;
using Newtonsoft.Json;
using BelvoVan.TreeNodeManagers;
using Helpers;


namespace BelvoVan.JSONSerializators
{
    class MeasurementData
    {
        /// <summary>
        /// One entry of a test type's array in MainResultsList.json: the result ids of the main
        /// value and of its min and max limits, plus a priority that decides which present entry
        /// wins.
        /// </summary>
        class BindingResultsPrimary
        {
            public MemoryStructure.ResultIdentificator main { get; set; }
            public MemoryStructure.ResultIdentificator min { get; set; }
            public MemoryStructure.ResultIdentificator max { get; set; }
            public int priority { get; set; }
        }

        /// <summary>
        /// Holds -1 only until the constructor replaces it with the mapped evaluation; that value
        /// is then copied into the main measurement and every beside measurement.
        /// </summary>
        public short Result = -1;
        public List<MainMeasurement> MainMeasurements;
        public object ManualMeasurement;
        public List<VisualInspection> VisualInspections;
        public List<Parameter> Parameters;

        private TestMemoryNode _testNode;
        /// <summary>
        /// Unit borrowed from an existing beside entry's Value and appended to Min or Max text, so
        /// a bare limit is parsed with the same unit; cleared when the limit text already ends in a
        /// unit name.
        /// </summary>
        private string unitForLimitValue = string.Empty;
        private MemoryStructure.ResultIdentificator CurrentPomType;
        /// <summary>
        /// Maps a result name, after the test-type prefix is removed, to a parameter display name.
        /// A name found here goes to Parameters even when its value parses as a number, except for
        /// the "---" placeholder, which takes the measurement path instead.
        /// </summary>
        private Dictionary<string, string> ResultIdParameters = new Dictionary<string, string>()
        {
            { "ReferenceVoltage", "Reference voltage" },
            { "Mode", "Mode" },
            { "RLPE_Percent", "RLPE Percent" },
            { "LEITER", "Mode" },
            { "RCDTriggerType", "RCD Trigger Type" },
            { "ROffset", "Offset" }, // for PSSC
            { "IP_Set", "IP(set)" }, // for PSSC
            { "IDN_Factor", "IDN Factor" }, // for PSSC
            { "Polarisation", "Polarity" }, // for PSSC
            { "UN", "UINS(set)" }, // for PSSC
            { "METHODE", "Methode" }, // for PSSC
            { "GroundingRange", "Grounding Range" }, // for PSSC
            { "WELLE", "Welle" }, // for PSSC
            { "MESSBERICH", "Measuring range (BAT)" },
            { "Circuit", "Circuit" },
            { "WireType", "Wire Type" },
            { "TypeOfConduction", "Type of conduction" },
            { "Type", "Type" },
            { "ICLAMP_ClampSensor", "Clamp Sensor" },
            { "ClampSensor", "Clamp Sensor" },
            { "CrossSection", "Cross Section" },
            { "METHOD", "Method" },
            { "Characteristic", "Characteristic" }, // for PSSC
            { "CableType", "Cable Type" },
            { "Distributive", "Cable Section" },
            { "CableCount", "Cable Count" },
            { "ZLN_dU_OffsetMode", "Offset" },
            { "ZLN_DU_LEITER", "Conductor" },
            { "Plug", "Plug" },
            { "TouchVoltage", "Touch Voltage" },
            { "ReleaseIN", "Release IN" },
            { "Wave", "Wave" },
            { "WaveCycle", "Wave Cycle" },
            { "IDNMarker", "Marker" },
            { "IP", "Ip" },
            { "IN", "IN" },
            { "PHASE", "Phase" },
            { "UISO", "UISO" },
            { "IDN", "Idn" }, // for PSSC
        };

        /// <summary>
        /// Config shared by all instances, keyed by test type name. It is filled on first use;
        /// while the file is missing or fails to parse it stays null, so each later build tries to
        /// load it again.
        /// </summary>
        private static Dictionary<string, BindingResultsPrimary[]> primaryResults = null;
        private UnitNumber unitNumber;

        /// <summary>
        /// All building happens here, so a new instance is already complete when it is serialized.
        /// </summary>
        public MeasurementData(TestMemoryNode testNode)
        {
            _testNode = testNode;
            InitializeFieldsByType();
        }

        private void InitializeFieldsByType()
        {
            Result = (short)MeasurementStepNodeManager.MeasurementResults[_testNode.Evaluation];
            // Only one list is filled: visual inspections leave MainMeasurements null, and every
            // other test type leaves VisualInspections null.
            if (_testNode.TestType == MemoryStructure.TestType.VisualInspection)
            {
                BuildVisualInspections();
            }
            else
            {
                BuildMainMeasurements();
            }            
        }

        private void BuildVisualInspections()
        {
            VisualInspections = new List<VisualInspection>();

            // Control character U+0001 separates the items inside the two stored visual-inspection
            // strings.
            string sep = ((char)0x0001).ToString();
            
            // A missing result key, an answer Convert.ToBoolean rejects, or fewer answers than
            // questions throws inside this block; the exception ends the loop and the items
            // already added are kept.
            try
            {
                string[] questions = _testNode.MeasurementResults[MemoryStructure.ResultIdentificator.VisualInspection_Checked].Split(new string[] { sep }, StringSplitOptions.None);
                string[] questionResults = _testNode.MeasurementResults[MemoryStructure.ResultIdentificator.VisualInspection_Results].Split(new string[] { sep }, StringSplitOptions.None);

                // The last split element is skipped, so a string ending in a separator adds no
                // empty question: "A<sep>B<sep>" splits into "A", "B" and "" and yields two items.
                for (int i = 0; i < questions.Length - 1; i++)
                {
                    VisualInspections.Add(
                        new VisualInspection(questions[i], Convert.ToBoolean(questionResults[i])));
                }
            }
            catch (Exception) { }
        }

        private void BuildMainMeasurements()
        {
            // Exactly one main measurement is created; it joins the list before its results are
            // built because FindOrCreateBesideMeasurement looks entries up through
            // MainMeasurements[0].
            MainMeasurements = new List<MainMeasurement>();

            MainMeasurement mainMeasurement = new MainMeasurement();
            MainMeasurements.Add(mainMeasurement);
            BuildMeasurementResults(mainMeasurement);
        }

        private void BuildMeasurementResults(MainMeasurement mainMeasurement)
        {
            // Charging-station tests skip the priority config and the parameter mapping: PASS and
            // FAIL set a text verdict, and any other evaluation leaves VerificationValue unset.
            if (_testNode.TestType == MemoryStructure.TestType.ChargingStation)
            {
                mainMeasurement.BesideMeasurements = new List<BesideMeasurement>();

                if (_testNode.Evaluation == MemoryStructure.Evaluate.PASS)
                {
                    mainMeasurement.VerificationValue = "OK";
                }
                else if (_testNode.Evaluation == MemoryStructure.Evaluate.FAIL)
                {
                    mainMeasurement.VerificationValue = "NOT OK";
                }

                // Description is overwritten on every pass, so it ends as the value of the last
                // result enumerated. The contact-number result becomes a parameter named after the
                // test type; every other result is stored under the fixed name "ChargingStation",
                // so once the first is stored and named, later ones find that same beside entry
                // and replace its Value.
                foreach (KeyValuePair<MemoryStructure.ResultIdentificator, string> measurementResult in _testNode.MeasurementResults)
                {
                    if (measurementResult.Key == MemoryStructure.ResultIdentificator.SCHALTS_KONTAKT_NUMMER)
                    {
                        mainMeasurement.Description = measurementResult.Value;
                        BuildParameter(_testNode.TestType.ToString(), measurementResult.Value);
                    }
                    else
                    {
                        mainMeasurement.Description = measurementResult.Value;
                        BuildBesideMeasurementResult(mainMeasurement, "ChargingStation", measurementResult.Value);
                    }
                }
            }
            else
            {
                mainMeasurement.BesideMeasurements = new List<BesideMeasurement>();
                // Runs before the loop: when the config has an entry for this test type it may set
                // Value, Min and Max of the main measurement and returns true, which switches off
                // name-based primary matching for every result below.
                bool primaryResultsFound = FindPrimaryResultWithPriority(_testNode.MeasurementResults, mainMeasurement, _testNode.TestType);

                foreach (KeyValuePair<MemoryStructure.ResultIdentificator, string> measurementResult in _testNode.MeasurementResults)
                {
                    CurrentPomType = measurementResult.Key;
                    // Drops the test-type prefix, e.g. a key spelled <TestType>_Name_Max becomes
                    // Name_Max; the full key is still passed on below, because the Min/Max and
                    // primary checks look at it.
                    string resultIdName = GetSingleResultIdName(measurementResult.Key.ToString());
                    string resultIdValue = measurementResult.Value;
                    if (!string.IsNullOrEmpty(resultIdName) && !string.IsNullOrEmpty(resultIdValue))
                    {
                        // A result becomes a parameter when its short name is a known setting or
                        // UnitNumber.TryCanParse rejects its value; everything else is handled as
                        // a measured value.
                        if (ResultIdParameters.ContainsKey(resultIdName) || !UnitNumber.TryCanParse(resultIdValue))
                        {
                            // Names not in the map reach this point only with an unparsable value
                            // and are used as the parameter name unchanged.
                            string parameterName = ResultIdParameters.ContainsKey(resultIdName) ? ResultIdParameters[resultIdName] : resultIdName;
                            if(resultIdValue == "---")
                            {
                                DistributeMeasurementResult(mainMeasurement, measurementResult.Key.ToString(),
                                    resultIdValue, !primaryResultsFound);
                            }
                            else
                            {
                                BuildParameter(parameterName, resultIdValue);
                            }
                        }
                        else
                        {
                            // Can also write the main measurement, so the unit checks below see a
                            // Value set in this pass or an earlier one.
                            DistributeMeasurementResult(mainMeasurement, measurementResult.Key.ToString(),
                                resultIdValue, !primaryResultsFound);

                            // if unit of min or max value is empty, set it to the same unit as value //
                            if (mainMeasurement.Max != null && mainMeasurement.Value != null && string.IsNullOrEmpty(mainMeasurement.Max.Unit))
                            {
                                mainMeasurement.Max.Unit = mainMeasurement.Value.Unit;
                            }
                            if (mainMeasurement.Min != null && mainMeasurement.Value != null && string.IsNullOrEmpty(mainMeasurement.Min.Unit))
                            {
                                mainMeasurement.Min.Unit = mainMeasurement.Value.Unit;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every value reaches BesideMeasurements; when name-based matching is allowed and the full
        /// key matches, it is also written into the main measurement, so a primary value appears in
        /// both places.
        /// </summary>
        private void DistributeMeasurementResult(MainMeasurement mainMeasurement, string resultIdName, string resultValue,
            bool canAddPrimaryResults)
        {
            if (canAddPrimaryResults && IsPrimaryMeasurement_OldVersion(resultIdName))
            {
                BuildPrimaryMeasurementResult_OldVersion(mainMeasurement, resultIdName, resultValue);
            }

            BuildBesideMeasurementResult(mainMeasurement, resultIdName, resultValue);
        }

        /// <summary>
        /// Groups a value and its limits into one beside entry keyed by the short name before its
        /// first underscore. Order matters: FindOrCreateBesideMeasurement first sets
        /// unitForLimitValue from a found entry's Value, then the suffix check clears it when the
        /// text carries its own unit. E.g. if the found Value unit is V and V is an EnumUnit name,
        /// a limit "250" is parsed as "250V", while "250V" gets no extra suffix.
        /// </summary>
        private void BuildBesideMeasurementResult(MainMeasurement mainMeasurement, string resultIdName, string resultValue)
        {
            string singleResultIdName = GetSingleResultIdName(resultIdName);
            BesideMeasurement besideMeasurement = FindOrCreateBesideMeasurement(singleResultIdName);
            // A found entry already has a Description, so only a fresh, unnamed entry is appended,
            // keeping each group in the list once.
            if (besideMeasurement.Description == string.Empty)
            {
                mainMeasurement.BesideMeasurements.Add(besideMeasurement);
            }
            if (ContainsUnit(resultValue.TrimEnd()))
            {
                unitForLimitValue = "";
            }

            // Max and Min are looked for in the full key, Max first; the limit is also added as a
            // parameter named <group>_limit, e.g. a parsed Max of 0.3 with empty prefix and unit V
            // gives "<0.3V", and a Min uses ">".
            if (resultIdName.Contains("Max"))
            {
                resultValue += unitForLimitValue;
                besideMeasurement.Max = PrepareTestDetails(resultValue);
                besideMeasurement.Result = Result;
                besideMeasurement.Description = singleResultIdName.Split('_')[0];
                BuildParameter(besideMeasurement.Description + "_limit", "<" + besideMeasurement.Max.Value + besideMeasurement.Max.Prefix + besideMeasurement.Max.Unit);
            }
            else if (resultIdName.Contains("Min"))
            {
                resultValue += unitForLimitValue;
                besideMeasurement.Min = PrepareTestDetails(resultValue);
                besideMeasurement.Result = Result;
                besideMeasurement.Description = singleResultIdName.Split('_')[0];
                BuildParameter(besideMeasurement.Description + "_limit", ">" + besideMeasurement.Min.Value + besideMeasurement.Min.Prefix + besideMeasurement.Min.Unit);
            }
            else
            {
                // A plain value keeps the whole short name as Description, so its limits join it
                // only when that name has no underscore.
                besideMeasurement.Value = PrepareTestDetails(resultValue);
                besideMeasurement.Result = Result;
                besideMeasurement.Description = singleResultIdName;
            }
        }

        /// <summary>
        /// Returns the existing beside entry for a name or a new, unattached one. Names containing
        /// Min or Max are cut at the first underscore, so Name_Min and Name_Max both resolve to the
        /// entry named Name.
        /// </summary>
        private BesideMeasurement FindOrCreateBesideMeasurement(string resultIdNameToFind)
        {
            if (MainMeasurements[0].BesideMeasurements == null)
            {
                return new BesideMeasurement();
            }

            if (resultIdNameToFind.Contains("Min") || resultIdNameToFind.Contains("Max"))
            {
                resultIdNameToFind = resultIdNameToFind.Split('_')[0];
            }

            var found = MainMeasurements[0].BesideMeasurements.Find(x => x.Description == resultIdNameToFind);
            if (found != null)
            {
                // An entry that has only a limit and no Value yet gives no unit to borrow.
                unitForLimitValue = found.Value != null ? found.Value.Unit : string.Empty;
                return found;
            }

            return new BesideMeasurement();
        }

        /// <summary>
        /// True when the text ends with the name of any UnitNumber.EnumUnit member, compared with
        /// String.EndsWith.
        /// </summary>
        private bool ContainsUnit(string value)
        {
            foreach (UnitNumber.EnumUnit enumVal in Enum.GetValues(typeof(UnitNumber.EnumUnit)))
            {
                if (value.EndsWith(enumVal.ToString()))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Name-based route into the main measurement: the full key decides whether the value is
        /// Max, Min or the main Value, and each call overwrites that slot and resets Result and
        /// Description.
        /// </summary>
        private void BuildPrimaryMeasurementResult_OldVersion(MainMeasurement mainMeasurement, string resultIdName, string resultValue)
        {
            string singleResultIdName = GetSingleResultIdName(resultIdName);

            if (resultIdName.Contains("Max"))
            {
                mainMeasurement.Max = PrepareTestDetails(resultValue);
            }
            else if (resultIdName.Contains("Min"))
            {
                mainMeasurement.Min = PrepareTestDetails(resultValue);
            }
            else
            {
                mainMeasurement.Value = PrepareTestDetails(resultValue);
            }

            mainMeasurement.Result = Result;
            mainMeasurement.Description = _testNode.TestType.ToString();
        }

        /// <summary>
        /// Loads the config on first use from Config/MainResultsList.json in the executing
        /// assembly's folder. Returns true whenever the config has an entry for the test type, even
        /// if none of its main ids is among the results, in which case the main measurement gets no
        /// Value here.
        /// </summary>
        private bool FindPrimaryResultWithPriority(Dictionary<MemoryStructure.ResultIdentificator, string> MeasurementResults,
            MainMeasurement mainMeasurement, MemoryStructure.TestType testType)
        {
            if (primaryResults == null)
            {
                string pathToConfig = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString() +
                    Path.DirectorySeparatorChar + "Config" + Path.DirectorySeparatorChar + "MainResultsList.json";
                // A missing file is not cached, so the check runs again for the next node.
                if (!File.Exists(pathToConfig))
                {
                    return false;
                }

                try
                {
                    using (StreamReader r = new StreamReader(pathToConfig))
                    {
                        string json = r.ReadToEnd();
                        primaryResults = JsonConvert.DeserializeObject<Dictionary<string, BindingResultsPrimary[]>>(json);
                    }
                }
                catch (Exception e)
                {
                    Logger.LogText("MeasurementData.IsPrimaryMeadurement: json parse error:" + e.Message);
                    primaryResults = null;
                    return false;
                }
            }

            // Covers content that deserializes to null, such as the JSON literal null.
            if (primaryResults == null)
            {
                return false;
            }

            if (primaryResults.ContainsKey(testType.ToString()))
            {
                BindingResultsPrimary[] mainMeasurements = primaryResults[testType.ToString()];
                int lastPriority = -1;
                // Entries are scanned in array order and one is taken when its main id is present
                // and its priority exceeds the last one taken. E.g. present entries with
                // priorities 1, 3, 2 take 1, then 3, and skip 2, so priority 3 wins; ties keep the
                // earlier entry. Min and Max are written only when present, so a limit from an
                // earlier taken entry can remain.
                for (int i = 0; i < mainMeasurements.Length; i++)
                {
                    if (MeasurementResults.ContainsKey(mainMeasurements[i].main) &&
                        (lastPriority < mainMeasurements[i].priority))
                    {
                        mainMeasurement.Value = PrepareTestDetails(MeasurementResults[mainMeasurements[i].main]);
                        if (MeasurementResults.ContainsKey(mainMeasurements[i].min))
                        {
                            mainMeasurement.Min = PrepareTestDetails(MeasurementResults[mainMeasurements[i].min]);
                        }
                        if (MeasurementResults.ContainsKey(mainMeasurements[i].max))
                        {
                            mainMeasurement.Max = PrepareTestDetails(MeasurementResults[mainMeasurements[i].max]);
                        }
                        mainMeasurement.Result = Result;
                        mainMeasurement.Description = testType.ToString();

                        if (mainMeasurement.Description == "RE_BAT") /// hotfix old/new version display different
                        {
                            mainMeasurement.Description = "RE-BAT";  /// hotfix old/new version display different
                        }

                        lastPriority = mainMeasurements[i].priority;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Decides by the full key whether it holds the main value or its limits. For test type T
        /// the pattern is T_T, or T_ZLN for ZLPE and ZLN_IK. A key matches when the pattern ends
        /// it, when it contains the pattern or T_rms together with Min or Max, or when it contains
        /// T_rms, FunctionalTest_I or U_ULN. E.g. for ZLPE, ZLPE_ZLN and ZLPE_ZLN_Max match,
        /// ZLPE_ZLN_X does not.
        /// </summary>
        private bool IsPrimaryMeasurement_OldVersion(string resultIdName)
        {
            try
            {
                string main = _testNode.TestType.ToString();
                string mainMeasurement = main + "_" + main;
                // By Profitest measurement blocks are named as e.g.: "LPE_ZLN", "LPE_Min", "LPE_Max"
                if (_testNode.TestType == MemoryStructure.TestType.ZLPE || _testNode.TestType == MemoryStructure.TestType.ZLN_IK) 
                {
                    mainMeasurement = main + "_ZLN";
                }
                string rms = main + "_rms";
                string funcTestI = "FunctionalTest_I";

                int index = resultIdName.IndexOf(mainMeasurement);
                if (index == -1)
                    return false;
                int count = mainMeasurement.Length;
                if (resultIdName.Length < index + count)
                    return false;

                // True when characters follow the first occurrence of the pattern, whatever the
                // name says, so the exact match below needs the pattern at the very end.
                bool resultIdNameEndsWithMainMeasurement = resultIdName.Substring(resultIdName.IndexOf(mainMeasurement) + mainMeasurement.Length).Length != 0;

                bool isExactMainMeasurement = resultIdName.Contains(mainMeasurement) && !resultIdNameEndsWithMainMeasurement;
                bool isExactMainMeasurementMin = resultIdName.Contains(mainMeasurement) &&
                                                 (resultIdName.Contains("Min") || resultIdName.Contains("Max")) ||
                                                 resultIdName.Contains(rms) &&
                                                 (resultIdName.Contains("Min") || resultIdName.Contains("Max"));

                return isExactMainMeasurement || isExactMainMeasurementMin || resultIdName.Contains(rms) || resultIdName.Contains(funcTestI) ||
                       resultIdName.Contains("U_ULN");
            }
            catch (Exception x)
            {
                // Any exception counts as no match after being logged.
                Logger.LogError(x);
            }
            return false;
        }

        /// <summary>
        /// Appends a parameter, creating the list on first use, so Parameters stays null when none
        /// is built. For the meter named Profitest204 the value is reparsed by UnitNumber and
        /// rewritten as number, space, prefix symbol and unit, with the symbol also stored
        /// separately; other meters keep the raw text.
        /// </summary>
        private void BuildParameter(string name, string value)
        {
            if (Parameters == null)
            {
                Parameters = new List<Parameter>();
            }

            if (MeasurementStepNodeManager.MeterName == "Profitest204")
            {
                UnitNumber unitNumber = new UnitNumber(value, MeasurementStepNodeManager.MeterName);
                string pref = UnitNumber.PrefixSymbols.FirstOrDefault(x => x.Key == unitNumber.Prefix).Value;
                value = unitNumber.Number.ToString() + " " + pref + unitNumber.Unit;
                Parameters.Add(new Parameter(name, value,
                    UnitNumber.PrefixSymbols[unitNumber.Prefix].ToString()));
            }
            else
            {
                Parameters.Add(new Parameter(name, value));
            }
        }

        private string GetResultTranslation(string result)
        {
            return LanguageManager.Lang.ReadString(result);
        }

        private TestDetailSet PrepareTestDetails(string value)
        {
            // Parses with the current meter's rules and keeps the result in the unitNumber field
            // before copying it into a new TestDetailSet.
            unitNumber = new UnitNumber(value, MeasurementStepNodeManager.MeterName);
            return GetInitializedTestDetail(unitNumber);
        }

        private short GetPrecisionForTest(string value, UnitNumber.SIPrefix prefix, string unit)
        {
            int result = 0;
            float number = 0;

            string pomType = CurrentPomType.ToString().ToUpper();

            if (pomType.StartsWith("RPE") && !pomType.Contains("UP") && float.TryParse(value, out number))
            {
                PrecisionForRPE(ref result, number, prefix);
            }
            else if (pomType.StartsWith("RINS") && !pomType.Contains("UISO") && float.TryParse(value, out number))
            {
                PrecisionForRINS(ref result, number, prefix);
            }
            else if (pomType.StartsWith("ISUB") && float.TryParse(value, out number))
            {
                PrecisionForISUB(ref result, number, prefix);
            }
            else if (pomType.StartsWith("U_AC") && float.TryParse(value, out number))
            {
                PrecisionForUAC(ref result, number, prefix);
            }
            else if (pomType.StartsWith("U_F") && float.TryParse(value, out number))
            {
                PrecisionForUAC(ref result, number, prefix);
            }
            else if (pomType.StartsWith("HVTEST") && float.TryParse(value, out number))
            {
                PrecisionForHVTest(ref result, number, prefix, unit);
            }

            return (short)result;
        }

        /// <summary>
        /// Copies a parsed value into a fresh TestDetailSet, turning the prefix enum into its
        /// symbol text through UnitNumber.PrefixSymbols.
        /// </summary>
        private TestDetailSet GetInitializedTestDetail(UnitNumber unitNumber)
        {
            TestDetailSet td = new TestDetailSet();
            td.Power = unitNumber.Power;
            td.Precision = unitNumber.Precision;
            td.Precision = unitNumber.Precision;
            td.Prefix = UnitNumber.PrefixSymbols[unitNumber.Prefix].ToString();
            td.Unit = unitNumber.Unit;

            // Commas become dots and all whitespace is dropped, e.g. "1,5" becomes "1.5".
            string value = unitNumber.Number.ToString().Replace(",", ".");
            td.Value = new string(value.Where(c => !Char.IsWhiteSpace(c)).ToArray());
            td.RangerResult = unitNumber.RangerResult;
            return td;
        }

        /// <summary>
        /// For the two listed test types the key is replaced by its LanguageManager translation
        /// instead of being shortened, so grouping and descriptions use the translated text. Other
        /// keys with an underscore lose the test-type prefix; if that throws, the error is logged
        /// and the full key is kept.
        /// </summary>
        private string GetSingleResultIdName(string resultIdName)
        {
            if (_testNode.TestType == MemoryStructure.TestType.TEST_STROM_ERSATZAUSLOESUNG ||
                _testNode.TestType == MemoryStructure.TestType.TEST_KLEMMENBELASTUNG)
            {
                return LanguageManager.Lang.ReadString(resultIdName);
            }

            if (resultIdName.Contains("_"))
            {
                try
                {
                    if (SubstringResultIdName(resultIdName) != "")
                    {
                        return SubstringResultIdName(resultIdName);
                    }
                    else { return resultIdName; }
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                    return resultIdName;
                }
            }
            else
            {
                return resultIdName;
            }
        }

        /// <summary>
        /// Removes the first (type name length + 1) characters whenever the type name occurs
        /// anywhere in the key, e.g. for type T, "T_Value" becomes "Value". A key equal to the type
        /// name throws here, which GetSingleResultIdName catches.
        /// </summary>
        private string SubstringResultIdName(string resultIdName)
        {
            if (resultIdName.Contains(_testNode.TestType.ToString()))
            {
                return resultIdName.Substring(_testNode.TestType.ToString().Length + 1);
            }

            return resultIdName;
        }

        private void PrecisionForRPE(ref int precision, float number, UnitNumber.SIPrefix prefix) //RPE
        {
            int thresholdRPE1 = 85;
            int thresholdRPE2 = 10;
            int thresholdRPE3 = 25;

            if (number > thresholdRPE3 && prefix == UnitNumber.SIPrefix.NOSCALE)
            {
                unitNumber.Number = thresholdRPE3;
            }
            if (prefix == UnitNumber.SIPrefix.MILLI)
            {
                precision = number < thresholdRPE1 ? 1 : 0;
            }
            else
            {
                precision = number < thresholdRPE2 ? 2 : 1;
            }
        }

        private void PrecisionForRINS(ref int precision, float number, UnitNumber.SIPrefix prefix) // RINS
        {
            int thresholdRINS1 = 10;
            int thresholdRINS2 = 100;
            int thresholdRINS3low = 1;
            int thresholdRINS3high = 3;

            if (number > thresholdRINS3high && prefix == UnitNumber.SIPrefix.GIGA)
            {
                unitNumber.Number = thresholdRINS3high;
            }

            if (prefix == UnitNumber.SIPrefix.KILO)
            {
                precision = 0;
            }
            else if (prefix == UnitNumber.SIPrefix.MEGA)
            {
                if (number < thresholdRINS1)
                {
                    precision = 2;
                }
                else if (number < thresholdRINS2)
                {
                    precision = 1;
                }
                else
                {
                    precision = 0;
                }
            }
            else
            {
                precision = number <= thresholdRINS3high && number >= thresholdRINS3low ? 2 : 0;
            }
        }

        private void PrecisionForISUB(ref int precision, float number, UnitNumber.SIPrefix prefix) // ISUB
        {
            int thresholdISUB1 = 10;

            if (number > thresholdISUB1 && prefix == UnitNumber.SIPrefix.MILLI)
            {
                unitNumber.Number = thresholdISUB1;
            }

            precision = 2;
        }

        private void PrecisionForUAC(ref int precision, float number, UnitNumber.SIPrefix prefix) //UAC
        {
            float thresholdUAC1 = 1.2f;

            if (number > thresholdUAC1 && prefix == UnitNumber.SIPrefix.KILO)
            {
                unitNumber.Number = thresholdUAC1;
            }
            precision = 0;
            if (number < 100 && prefix == UnitNumber.SIPrefix.NOSCALE)
            {
                precision = 1;
            }
            else if (number >= 1 && number <= 1.2)
            {
                precision = 2;
            }
        }

        private void PrecisionForUF(ref int precision, float number, UnitNumber.SIPrefix prefix) //UF
        {
            float thresholdUF1 = 1000;

            if (number > thresholdUF1 && prefix == UnitNumber.SIPrefix.NOSCALE)
            {
                unitNumber.Number = thresholdUF1;
            }
            precision = 0;
            if (number < 100 && prefix == UnitNumber.SIPrefix.NOSCALE)
            {
                precision = 1;
            }
        }

        private void PrecisionForHVTest(ref int precision, float number, UnitNumber.SIPrefix prefix, string unit) //ISC and UT
        {
            precision = 0;

            if (unit == "A")
            {
                float thresholdHVTestA = 250;
                if (number > thresholdHVTestA && prefix == UnitNumber.SIPrefix.MILLI)
                {
                    unitNumber.Number = thresholdHVTestA;
                }

                if (number < 100 && prefix == UnitNumber.SIPrefix.NOSCALE)
                {
                    precision = 1;
                }
            }
            else if (unit == "V")
            {
                float thresholdHVTestV = 5;
                if (number > thresholdHVTestV && prefix == UnitNumber.SIPrefix.KILO)
                {
                    unitNumber.Number = thresholdHVTestV;
                }

                if (number < 250 && number > 110 && prefix == UnitNumber.SIPrefix.MILLI)
                {
                    precision = 2;
                }
            }

        }


    }
}
