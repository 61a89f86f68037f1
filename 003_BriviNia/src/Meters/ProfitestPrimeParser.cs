/*
 * Reads a meter's XML export into a MemoryStructure tree, and recognises this meter model from its
 * ASCII version frame. ParseDocument passes each child of the DATABASE element to ParseNode, which
 * picks a builder by element name. Each builder copies fixed attributes into NodeParameters and
 * recurses through ParseChildNodes, so the XML nesting becomes the node nesting. Each REPORT or
 * MEASUREMENT element becomes a TestSequence node holding one Test node, and ParseChildNodes
 * merges matching sibling sequences. Measurement values are keyed through two linkers, using a
 * format chosen by the attributes present and by whether the child count matches a linker table; a
 * loose lookup runs when nothing else yields a value.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using BriviNia.Meters.Parsers;
using BriviNia.Structures.Base;
using System.Linq;
using System.Text;
namespace BriviNia.Meters
{
    /// <summary>
    /// Structure is null until ParseDocument runs or a caller assigns it. ParseDocument reports its
    /// end only through the base class's completed or error events.
    /// </summary>
    class ProfitestPrimeParser : ParserBase
    {
        /// <summary>
        /// Lookup by names and raw link tables for test types and result identifiers; it is built
        /// in the constructor for Meter.MeterModel.Profitest and is visible to subclasses.
        /// </summary>
        protected FieldIdLinker _linker;
        /// <summary>
        /// The tree from the last ParseDocument call; each call replaces it with a new instance
        /// rather than clearing it.
        /// </summary>
        private MemoryStructure _structure;
        /// <summary>
        /// Progress denominator: the number of MEASUREMENT elements anywhere in the document,
        /// raised to 1 when there are none.
        /// </summary>
        private int _totalMeasurementNodes;
        /// <summary>
        /// Progress numerator. ParseNode increments it for each REPORT or MEASUREMENT element it
        /// reaches, whether or not that element parsed.
        /// </summary>
        private int _parsedMeasurementNodesCount;
        /// <summary>
        /// Second lookup, driven by measureno, selectionlistno and resultno style attributes. It is
        /// also the fallback when a name lookup through _linker gives Unknown.
        /// </summary>
        private MeasurmentLinker _fieldLinker;
        #region Implementation of IMeterModelParser

        public override Meter.MeterModel MeterModel
        {
            get { return Meter.MeterModel.ProfitestPrime; }
        }

        /// <summary>
        /// Accepts the reply only if its ASCII text contains "PRIME" and splits on '\n' into more
        /// than two parts, which means at least two newline characters. The whole text is kept in
        /// RawData for ParseBasicInformationAccordingToModel; any other reply gives null.
        /// </summary>
        public override MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            var basicInformation = new MeterBasicInformation();
            // Encoding.ASCII turns bytes above 127 into '?', so only the ASCII part of the frame
            // can contain the marker.
            var rawData = Encoding.ASCII.GetString(data);
            if (!rawData.Contains("PRIME")) return null;
            if (rawData.Split('\n').Length > 2)
            {
                basicInformation.RawData = rawData;
                return basicInformation;
            }
            return null;
        }
        /// <summary>
        /// Doplní do informací o měřiči dedukovaná data
        /// </summary>
        public override void ParseBasicInformationAccordingToModel(MeterBasicInformation basicInformation)
        {
            // RawData must be non-null, as ParseVersionFrame leaves it. Splitting on '\n' keeps
            // any '\r' at the end of each line.
            var frame = basicInformation.RawData.Split('\n');
            // The name comes from the enum, whatever the frame contains.
            basicInformation.MeterName = Meter.MeterModel.ProfitestPrime.ToString();
            if (frame.Length > 2)
            {
                basicInformation.SerialNumber = frame[1].Replace("0;", null); //Serial number
                basicInformation.SoftwareVersion = frame[2].Replace("0;", null); //Sw version
            }

        }

        public override MemoryStructure Structure
        {
            get { return _structure; }
            set { _structure = value; }
        }
        #endregion

        /// <summary>
        /// Both linkers are created once per parser instance and reused for every document parsed
        /// with it.
        /// </summary>
        public ProfitestPrimeParser()
        {
            _linker = new FieldIdLinker(Meter.MeterModel.Profitest);
            _fieldLinker = new MeasurmentLinker();
        }

        /// <summary>
        /// Metoda parsující obsah uloženého testu ve formátu xml
        /// </summary>
        /// <param name="doc">Nacítaný dokument</param>
        public virtual void ParseDocument(XmlDocument doc)
        {
            // Every failure ends in the catch, including a missing DATABASE element, where db is
            // null. The catch logs the stack trace and raises OperationError, and _structure keeps
            // whatever was built so far.
            try
            {
                // A new structure for each call. An aborted run leaves it empty, and an exception
                // leaves it empty or partial, instead of keeping the previous result.
                _structure = new MemoryStructure();
                var db = doc.SelectSingleNode("//DATABASE");
                // GetElementsByTagName searches the whole document, so nested MEASUREMENT elements
                // count. REPORT elements also advance progress but are not counted here.
                _totalMeasurementNodes = doc.GetElementsByTagName("MEASUREMENT").Count;
                // Guards the division in ParseNode. With no MEASUREMENT elements, the first REPORT
                // gives 1/1*100 = 100 percent.
                if (_totalMeasurementNodes <= 0) _totalMeasurementNodes = 1;
                var parsedNodes = new List<MemoryNode>();
                foreach (XmlNode childNode in db.ChildNodes)
                {
                    // The abort flag is checked only between top-level children, so an abort takes
                    // effect once the current subtree is finished.
                    if (_isMarkedForAbort) break;
                    // Null comes back for unlisted element names, for elements with a missing
                    // attribute, and for dropped tests; these are skipped.
                    var node = ParseNode(childNode);
                    if(node != null)
                        parsedNodes.Add(node);
                }
                if (!_isMarkedForAbort)
                {
                    // Top-level nodes that are not customers are collected under one synthetic
                    // Customer node with no parameters. That node is added after all real
                    // customers and only if it has children, so every root of the tree is a
                    // Customer.
                    var customerNode = new MemoryNode {NodeType = MemoryStructure.NodeType.Customer};

                    foreach (var parsedNode in parsedNodes)
                    {
                        if (parsedNode.NodeType == MemoryStructure.NodeType.Customer)
                            _structure.MemoryNodes.Add(parsedNode);
                        else
                            customerNode.ChildNodes.Add(parsedNode);
                    }
                    if(customerNode.ChildNodes.Count > 0)
                        _structure.MemoryNodes.Add(customerNode);
                }
                // An abort raises OperationError and leaves MemoryNodes empty, because the step
                // above adds nothing while the flag is set.
                if (_isMarkedForAbort) RaiseOperationError();
                else RaiseOperationCompleted();
            }
            catch (Exception err)
            {
                ProgramLog.LogError("Profitest:ParseDocument Error: " + err.StackTrace.ToString());
                RaiseOperationError();
            }
        }
        /// <summary>
        /// Matches exact, case-sensitive element names, and unlisted names give null. The builders
        /// call ParseChildNodes, which calls back into this method, so the recursion follows the
        /// XML depth. An exception from a builder or from progress reporting also gives null.
        /// </summary>
        private MemoryNode ParseNode(XmlNode node)
        {
            try
            {
                MemoryNode output = null;
                switch (node.Name)
                {
                    case "CUSTOMER":
                        {
                            output = ParseCustomerNode(node);
                            break;
                        }
                    case "BUILDING":
                        {
                            output = ParseBuildingNode(node);
                            break;
                        }
                    case "DISTRIBUTIONCABINET":
                        {
                            output = ParseDistributionCabinetNode(node);
                            break;
                        }
                    case "RCD":
                        {
                            output = ParseRCDNode(node);
                            break;
                        }
                    case "CIRCUIT":
                        {
                            output = ParseCircuitNode(node);
                            break;
                        }
                    case "ELECTRICALEQUIPMENT":
                        {
                            output = ParseEquipmentNode(node);
                            break;
                        }
                    case "MACHINE":
                        {
                            output = ParseMachineNode(node);
                            break;
                        }
                    case "GROUNDING":
                        {
                            output = ParseGroundingNode(node);
                            break;
                        }
                    // REPORT and MEASUREMENT both go to ParseTestNode, and both advance progress
                    // even when ParseTestNode returns null.
                    case "REPORT":
                    case "MEASUREMENT":
                        {
                            output = ParseTestNode(node);
                            _parsedMeasurementNodesCount++;
                            // Percentage of test elements seen: with 4 MEASUREMENT elements, the
                            // second gives 2/4*100 = 50. The cap is needed because REPORT elements
                            // raise the numerator but not the denominator: 4 measurements plus 1
                            // report reach 125, which is reported as 100.
                            double value =
                                ((Convert.ToDouble(_parsedMeasurementNodesCount)/Convert.ToDouble(_totalMeasurementNodes))*100f);
                            if (value > 100f)
                                value = 100f;
                            // Convert.ToInt32 rounds to the nearest integer, so 1 of 3 reports 33
                            // and 2 of 3 reports 67.
                            var progressEvent = new OperationProgressEventArgs(Convert.ToInt32(value));
                            RaiseOperationProgress(progressEvent);
                            break;
                        }
                    case "INSTALLATION":
                        {
                            output = ParseInstallationNode(node);
                            break;
                        }
                    case "EP_CONDUCTOR":
                        {
                            output = ParseEpConductionNode(node);
                            break;
                        }
                    case "EP_BUSBAR":
                        {
                            output = ParseEpBusBarNode(node);
                            break;
                        }
                    case "MEASURINGPOINT":
                        {
                            output = ParseMeasuringPointNode(node);
                            break;
                        }
                    case "IMD":
                        {
                            output = ParseImdNode(node);
                            break;
                        }
                    case "RCM":
                        {
                            output = ParseRcmNode(node);
                            break;
                        }
                }
                return output;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Every builder reads attributes through .Value, which throws when an attribute is
        /// missing. The catch then returns null, and the caller drops the element together with all
        /// its children. This builder needs id and txt.
        /// </summary>
        private MemoryNode ParseGroundingNode(XmlNode node)
        {
            try
            {
                var output = new MemoryNode {NodeType = MemoryStructure.NodeType.Ground};
                output.NodeParameters.Add(MemoryStructure.NodeParameter.Ground_Id, node.Attributes["id"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.Ground_Name, node.Attributes["txt"].Value);
                ParseChildNodes(output, node);
                return output;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Needs id, txt, crosssection and typeofconduction. Values are stored as the attribute
        /// strings, with no conversion.
        /// </summary>
        private MemoryNode ParseEpConductionNode(XmlNode node)
        {
            try
            {
                var output = new MemoryNode {NodeType = MemoryStructure.NodeType.EpConductor};
                output.NodeParameters.Add(MemoryStructure.NodeParameter.EpConductor_Id, node.Attributes["id"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.EpConductor_Name, node.Attributes["txt"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.EpConductor_CrossSection,
                    node.Attributes["crosssection"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.EpConductor_TypeOfConduction,
                    node.Attributes["typeofconduction"].Value);
                ParseChildNodes(output, node);
                return output;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Needs id and txt; children are parsed like those of any other container.
        /// </summary>
        private MemoryNode ParseEpBusBarNode(XmlNode node)
        {
            try
            {
                var output = new MemoryNode {NodeType = MemoryStructure.NodeType.EpBusBar};
                output.NodeParameters.Add(MemoryStructure.NodeParameter.EpBusBar_Id, node.Attributes["id"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.EpBusBar_Name, node.Attributes["txt"].Value);
                ParseChildNodes(output, node);
                return output;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// A measuring point stores its id and txt under the EpBusBar_Id and EpBusBar_Name keys, so
        /// code reading MeasuringPoint nodes has to look under those keys.
        /// </summary>
        private MemoryNode ParseMeasuringPointNode(XmlNode node)
        {
            try
            {
                var output = new MemoryNode();
                output.NodeType = MemoryStructure.NodeType.MeasuringPoint;
                output.NodeParameters.Add(MemoryStructure.NodeParameter.EpBusBar_Id, node.Attributes["id"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.EpBusBar_Name, node.Attributes["txt"].Value);
                ParseChildNodes(output, node);
                return output;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Needs id and txt.
        /// </summary>
        private MemoryNode ParseImdNode(XmlNode node)
        {
            try
            {
                var output = new MemoryNode {NodeType = MemoryStructure.NodeType.IMD};
                output.NodeParameters.Add(MemoryStructure.NodeParameter.IMD_Id, node.Attributes["id"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.IMD_Name, node.Attributes["txt"].Value);
                ParseChildNodes(output, node);
                return output;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Needs id, txt, nominalcurrent and type.
        /// </summary>
        private MemoryNode ParseRcmNode(XmlNode node)
        {
            try
            {
                var output = new MemoryNode {NodeType = MemoryStructure.NodeType.RCM};
                output.NodeParameters.Add(MemoryStructure.NodeParameter.RCM_Id, node.Attributes["id"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.RCM_Name, node.Attributes["txt"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.RCM_NominalCurrent,
                    node.Attributes["nominalcurrent"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.RCM_Type, node.Attributes["type"].Value);
                ParseChildNodes(output, node);
                return output;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Needs id and txt.
        /// </summary>
        private MemoryNode ParseMachineNode(XmlNode node)
        {
            try
            {
                var output = new MemoryNode {NodeType = MemoryStructure.NodeType.Machine};
                output.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_Id, node.Attributes["id"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_Name, node.Attributes["txt"].Value);
                ParseChildNodes(output, node);
                return output;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Needs id, txt and comment. An empty comment attribute is kept as an empty string, while
        /// a missing one drops the node.
        /// </summary>
        private MemoryNode ParseInstallationNode(XmlNode node)
        {
            try
            {
                var output = new MemoryNode {NodeType = MemoryStructure.NodeType.Installation};
                output.NodeParameters.Add(MemoryStructure.NodeParameter.Installation_Id, node.Attributes["id"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.Installation_Name, node.Attributes["txt"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.Installation_Comment,
                    node.Attributes["comment"].Value);
                ParseChildNodes(output, node);
                return output;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Needs all six attributes. numberofconduction is stored under
        /// ElectricalEquipment_WireCount.
        /// </summary>
        private MemoryNode ParseEquipmentNode(XmlNode node)
        {
            try
            {
                var output = new MemoryNode();
                output.NodeType = MemoryStructure.NodeType.ElectricalEquipment;
                output.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_Id,
                    node.Attributes["id"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_Name,
                    node.Attributes["txt"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_Type,
                    node.Attributes["type"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_ConductionType,
                    node.Attributes["typeofconduction"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_WireCount,
                    node.Attributes["numberofconduction"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_CrossSection,
                    node.Attributes["crosssection"].Value);
                ParseChildNodes(output, node);
                return output;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// At top level, a customer returned here becomes a root in ParseDocument; nested inside
        /// another element, it is an ordinary child. Needs txt, id and comment.
        /// </summary>
        private MemoryNode ParseCustomerNode(XmlNode node)
        {
            try
            {
                var output = new MemoryNode {NodeType = MemoryStructure.NodeType.Customer};
                output.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Name, node.Attributes["txt"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Id, node.Attributes["id"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Comment,
                    node.Attributes["comment"].Value);
                ParseChildNodes(output, node);
                return output;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Needs txt and id.
        /// </summary>
        private MemoryNode ParseBuildingNode(XmlNode node)
        {
            try
            {
                var output = new MemoryNode();
                output.NodeType = MemoryStructure.NodeType.Building;
                output.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Name, node.Attributes["txt"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Id, node.Attributes["id"].Value);
                ParseChildNodes(output, node);
                return output;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Needs txt and id.
        /// </summary>
        private MemoryNode ParseDistributionCabinetNode(XmlNode node)
        {
            try
            {
                var output = new MemoryNode();
                output.NodeType = MemoryStructure.NodeType.DistributionCabinet;
                output.NodeParameters.Add(MemoryStructure.NodeParameter.DistributionCabinet_Name,
                    node.Attributes["txt"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.DistributionCabinet_Id, node.Attributes["id"].Value);
                ParseChildNodes(output, node);
                return output;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Needs txt, id, nominalcurrent, nominalfaultcurrent, type and characteristic.
        /// </summary>
        private MemoryNode ParseRCDNode(XmlNode node)
        {
            try
            {
                var output = new MemoryNode();
                output.NodeType = MemoryStructure.NodeType.RCD;
                output.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Name, node.Attributes["txt"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Id, node.Attributes["id"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_NominalCurrent,
                    node.Attributes["nominalcurrent"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_NominalFaultCurrent,
                    node.Attributes["nominalfaultcurrent"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Type, node.Attributes["type"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Characteristic,
                    node.Attributes["characteristic"].Value);
                ParseChildNodes(output, node);
                return output;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Needs seven attributes, among them nominalcurrent, numberofconduction and
        /// characteristic. A missing one drops the circuit with all the tests under it.
        /// </summary>
        private MemoryNode ParseCircuitNode(XmlNode node)
        {
            try
            {
                var output = new MemoryNode();
                output.NodeType = MemoryStructure.NodeType.Circuit;
                output.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Name, node.Attributes["txt"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Id, node.Attributes["id"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_NominalCurrent,
                    node.Attributes["nominalcurrent"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_TypeOfConduction,
                    node.Attributes["typeofconduction"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_NumberOfConduction,
                    node.Attributes["numberofconduction"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_CrossSection,
                    node.Attributes["crosssection"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Characteristic,
                    node.Attributes["characteristic"].Value);
                ParseChildNodes(output, node);
                return output;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the Test node for a REPORT element. Its children are not read, so a visual
        /// inspection has no MeasurementResults. A missing txt, passed or notpassed attribute
        /// returns null, and ParseTestNode then returns null too.
        /// </summary>
        private TestMemoryNode ParseVisualInspectionNode(XmlNode node)
        {
            try
            {
                var output = new TestMemoryNode
                {
                    NodeType = MemoryStructure.NodeType.Test,
                    TestType = MemoryStructure.TestType.VisualInspection,
                    NodeParameters =
                    {
                        {MemoryStructure.NodeParameter.Test_Name, node.Attributes["txt"].Value}
                    }
                };
                var passedAttribute = node.Attributes["passed"].Value;

                var notPassedAttribute = node.Attributes["notpassed"].Value;
                bool passed = false;
                bool notPassed = false;
                var evaluation = MemoryStructure.Evaluate.SKIP;
                // Both attributes must parse as booleans; bool.TryParse ignores case and
                // surrounding whitespace. passed true with notpassed false gives PASS, false with
                // true gives FAIL, and two equal values give SKIP. Any value that does not parse
                // gives OTHER.
                if (bool.TryParse(passedAttribute, out passed) && bool.TryParse(notPassedAttribute, out notPassed))
                {
                    if (passed && !notPassed)
                    {
                        evaluation = MemoryStructure.Evaluate.PASS;
                    }
                    else if (!passed && notPassed)
                    {
                        evaluation = MemoryStructure.Evaluate.FAIL;
                    }
                    else evaluation = MemoryStructure.Evaluate.SKIP;
                }
                else
                {
                    evaluation = MemoryStructure.Evaluate.OTHER;
                }
                output.Evaluation = evaluation;
                return output;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Second lookup for a measurement type: first the txt attribute through _linker, then the
        /// whole element through _fieldLinker. It writes the type it finds into
        /// measurment.TestType, and ParseTestNode relies on that after the call.
        /// </summary>
        private bool IsKnownNode(XmlNode node, TestMemoryNode measurment)
        {
            measurment.TestType = _linker.GetMeasurementType(node.Attributes["txt"].Value);
            if (measurment.TestType == MemoryStructure.TestType.Unknown)
                 measurment.TestType = _fieldLinker.GetTestType(node);
            return measurment.TestType != MemoryStructure.TestType.Unknown;

        }
        /// <summary>
        /// Wraps one REPORT or MEASUREMENT element in a TestSequence node that carries tester and
        /// testdate and has the parsed Test node as its only child. Returns null when a required
        /// attribute is missing or the test is dropped; ParseChildNodes may later merge the
        /// sequence into a sibling.
        /// </summary>
        private MemoryNode ParseTestNode(XmlNode node)
        {
            try
            {
                var output = new MemoryNode {NodeType = MemoryStructure.NodeType.TestSequence };
                output.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Tester,
                    node.Attributes["tester"].Value);
                output.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Time,
                    node.Attributes["testdate"].Value);
                var measurementNode = new TestMemoryNode();
                if (node.Name == "REPORT")
                {
                    measurementNode = ParseVisualInspectionNode(node);
                }
                else if (node.Name == "MEASUREMENT")
                {
                    measurementNode = new TestMemoryNode
                    {
                        NodeType = MemoryStructure.NodeType.Test,
                    };
                    // Hyphens become underscores before the name lookup, so a type written "A-B"
                    // is looked up as "A_B". The type attribute is read before measureno is
                    // checked, so it must exist even when measureno is present.
                    string type = node.Attributes["type"].Value.Replace('-', '_');
                    // When measureno is present, it decides the type through _fieldLinker and the
                    // type name is not used.
                    if (node.Attributes["measureno"] != null)
                    {
                        measurementNode.TestType = _fieldLinker.GetTestType(node.Attributes["measureno"].Value);

                    }
                    else
                    {
                        measurementNode.TestType = _linker.GetMeasurementType(type);
                    }
                    // An unknown type with an empty txt is dropped at once. A missing txt
                    // attribute throws here and also ends in null.
                    if (measurementNode.TestType == MemoryStructure.TestType.Unknown && string.IsNullOrEmpty(node.Attributes["txt"].Value))
                    {
                        return null;
                    }
                    else
                    {
                        // Any other unknown type gets one more lookup through IsKnownNode, which
                        // sets TestType itself; if that also fails, the measurement is dropped.
                        if (measurementNode.TestType == MemoryStructure.TestType.Unknown && !IsKnownNode(node, measurementNode))
                        {
                            return null;
                        }
                    }
                    string testName = node.Attributes["txt"].Value;
                    
                    measurementNode.NodeParameters.Add(MemoryStructure.NodeParameter.Test_Name, testName);
                    string evaluate = node.Attributes["passed"].Value;

                    MemoryStructure.Evaluate parsedEvaluation = MemoryStructure.Evaluate.SKIP;
                    // The comparison is exact and case-sensitive, unlike the REPORT path. Only
                    // "true" and "false" give PASS and FAIL; "True", an empty value or anything
                    // else gives OTHER.
                    switch (evaluate)
                    {
                        case "true":
                            {
                                parsedEvaluation = MemoryStructure.Evaluate.PASS;
                                break;
                            }
                        case "false":
                            {
                                parsedEvaluation = MemoryStructure.Evaluate.FAIL;
                                break;
                            }
                        default:
                            {
                                parsedEvaluation = MemoryStructure.Evaluate.OTHER;
                                break;
                            }
                    }
                    measurementNode.Evaluation = parsedEvaluation;
                    // Results are looked up with the final TestType, including one found by
                    // IsKnownNode.
                    measurementNode.MeasurementResults = ParseMeasurement(node, measurementNode.TestType);
                }
                else
                {
                    measurementNode = null;
                }

                if (measurementNode != null)
                {
                    output.ChildNodes.Add(measurementNode);
                    // The sequence's evaluation starts as the evaluation of its single test and is
                    // used when ParseChildNodes compares sequences.
                    output.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Evaluation,
                        measurementNode.Evaluation.ToString());
                    
                    return output;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Vrací index v poli pokud obsahuje sekvenci shodnou se zadanou.
        /// </summary>
        /// <param name="testSequenceNode">Hledaný vzorek</param>
        /// <param name="nodes">Pole vzorků</param>
        private int ContainsTestSequence(MemoryNode testSequenceNode, List<MemoryNode> nodes)
        {
            // Returns the index of the first TestSequence in nodes that matches, or -1, and a
            // probe that is not a sequence never matches. A match needs the same number of
            // parameters and agreement on sequence name, evaluation, tester and time wherever both
            // sides carry that key; a key present on only one side is not compared.
            if (testSequenceNode.NodeType != MemoryStructure.NodeType.TestSequence) return -1;
            for (int i = 0; i < nodes.Count; i++)
            {
                bool match = true;

                if (nodes[i].NodeType == MemoryStructure.NodeType.TestSequence)
                {
                    if (testSequenceNode.NodeParameters.Count != nodes[i].NodeParameters.Count)
                        match = false; //Pokud se nerovná počet parametrů tak vzorky nemohou být shodné.
                    if (testSequenceNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_SequenceName)
                        && nodes[i].NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_SequenceName)
                        && testSequenceNode.NodeParameters[MemoryStructure.NodeParameter.TestSequence_SequenceName] !=
                        nodes[i].NodeParameters[MemoryStructure.NodeParameter.TestSequence_SequenceName])
                        match = false;
                    if (testSequenceNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Evaluation)
                        && nodes[i].NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Evaluation) &&
                        testSequenceNode.NodeParameters[MemoryStructure.NodeParameter.TestSequence_Evaluation] !=
                        nodes[i].NodeParameters[MemoryStructure.NodeParameter.TestSequence_Evaluation])
                        match = false;
                    if (testSequenceNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Tester)
                        && nodes[i].NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Tester) &&
                        testSequenceNode.NodeParameters[MemoryStructure.NodeParameter.TestSequence_Tester] !=
                        nodes[i].NodeParameters[MemoryStructure.NodeParameter.TestSequence_Tester])
                        match = false;
                    if (testSequenceNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Time) &&
                        nodes[i].NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Time) &&
                        testSequenceNode.NodeParameters[MemoryStructure.NodeParameter.TestSequence_Time] !=
                        nodes[i].NodeParameters[MemoryStructure.NodeParameter.TestSequence_Time])
                        match = false;
                }
                else
                {
                    match = false;
                }
                if (match)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Appends parsed children in document order. A new TestSequence is merged into the first
        /// matching earlier sibling instead of being appended. Merging happens only among siblings
        /// under one parent; top-level sequences in ParseDocument are never merged. Since
        /// evaluations are compared, tests from one tester at one testdate are grouped by result:
        /// two PASS tests and one FAIL test give a PASS sequence with two tests and a separate FAIL
        /// sequence.
        /// </summary>
        private void ParseChildNodes(MemoryNode memoryNode, XmlNode node)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                MemoryNode parsedMemory = ParseNode(child);
                if (parsedMemory != null)
                {
                    if (parsedMemory.NodeType == MemoryStructure.NodeType.TestSequence)
                    {
                        int match = ContainsTestSequence(parsedMemory, memoryNode.ChildNodes);
                        if (match > -1 && match < memoryNode.ChildNodes.Count)
                        {
                            // Only the test children move into the existing sequence; the tester,
                            // time and evaluation of the merged sequence are dropped with it.
                            foreach (var subNode in parsedMemory.ChildNodes)
                            {
                                memoryNode.ChildNodes[match].ChildNodes.Add(subNode);
                                if (subNode is TestMemoryNode &&
                                    ((TestMemoryNode) (object) subNode).Evaluation == MemoryStructure.Evaluate.FAIL)
                                {
                                    // Dictionary.Add throws on an existing key, so any evaluation
                                    // is removed before FAIL is written.
                                    if (
                                        memoryNode.ChildNodes[match].NodeParameters.ContainsKey(
                                            MemoryStructure.NodeParameter.TestSequence_Evaluation))
                                        memoryNode.ChildNodes[match].NodeParameters.Remove(
                                            MemoryStructure.NodeParameter.TestSequence_Evaluation);
                                    memoryNode.ChildNodes[match].NodeParameters.Add(
                                        MemoryStructure.NodeParameter.TestSequence_Evaluation,
                                        MemoryStructure.Evaluate.FAIL.ToString());
                                }
                            }
                        }
                        else
                        {
                            memoryNode.ChildNodes.Add(parsedMemory);
                        }
                    }
                    else
                    {
                        memoryNode.ChildNodes.Add(parsedMemory);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the result map for one MEASUREMENT element. A child with selectionlistno or
        /// resultno goes to ParseNewTypeXML; other children take the name-based path below. If the
        /// element's child count equals the number of entries in _linker's raw table, or the type
        /// is PRCD, ParseOldXML re-reads the element by position. An empty result brings in
        /// EmergencyParsingOption. Any exception, including Dictionary.Add meeting a duplicate key,
        /// returns an empty map.
        /// </summary>
        protected virtual Dictionary<MemoryStructure.ResultIdentificator, string> ParseMeasurement(XmlNode measurementNode, MemoryStructure.TestType testType)
        {
            var output = new Dictionary<MemoryStructure.ResultIdentificator, string>();
            try
            {
                string value; string unit; string limit;
                MemoryStructure.ResultIdentificator key;
                // Position counter for PARAMETER children on the name-based path, starting at 1
                // for "P1".
                int parsedParameters = 1;
                bool runOldXmlOpt = false;
                foreach (XmlNode childNode in measurementNode.ChildNodes)
                {
                    // Skipped VERIFICATION children still count in the ChildNodes.Count comparison
                    // below.
                    if (childNode.Name == "VERIFICATION") continue;//U pozemnění se objevuje VERIFIKACE která nemá jinou hodnotu než Passed.
                    if (childNode.Attributes["selectionlistno"] != null || childNode.Attributes["resultno"] != null)
                    {
                        ParseNewTypeXML(testType, output, childNode, out value, out unit, out limit, out key);
                    }
                    else
                    {
                        var rawTable = _linker.GetRawLinks(testType);
                        var e = rawTable.GetEnumerator();
                        e.MoveNext();
                        // ChildNodes.Count counts every child node. With a raw table of 5 entries,
                        // an element with 5 children goes to ParseOldXML and one with 6 stays on
                        // this path; PRCD always goes to ParseOldXML.
                        if (measurementNode.ChildNodes.Count != rawTable.Count && testType != MemoryStructure.TestType.PRCD)
                        {

                            if (childNode.Name == "PARAMETER")
                            {
                                /*
                                 * Prozatím se paramatery generují automaticky bez ohledu na to co je v unikátních testech. To dle mě
                                 * je zbytečné. Navíc ty generické parametry mohou přepsat ty unikátní.
                                 */
                                var parameterKey = _linker.GetResultId(testType, String.Format("P{0}", parsedParameters.ToString()));
                                if (parameterKey != MemoryStructure.ResultIdentificator.Unknown)
                                    output.Add(parameterKey, childNode.Attributes["value"].Value);
                                parsedParameters++;
                            }
                            else if (childNode.Name == "RESULT")
                            {
                                 value = childNode.Attributes["value"].Value;
                                 unit = childNode.Attributes["unit"].Value;
                                
                                // RESULT children are keyed by their variable attribute. The value
                                // and unit are combined by FormatResult, while limits are stored
                                // as given.
                                key = _linker.GetResultId(testType, childNode.Attributes["variable"].Value);
                                if (key != MemoryStructure.ResultIdentificator.Unknown)
                                {
                                    output.Add(key, FormatResult(value, unit));
                                    limit = childNode.Attributes["upperlimit"]?.Value;
                                    if (!String.IsNullOrEmpty(limit))
                                    {
                                        // The key's enum name plus "_Max" is turned back into an
                                        // identifier. For example, a key named X with upperlimit
                                        // 30 adds X_Max = "30" when that identifier exists;
                                        // otherwise the limit is dropped.
                                        key = CreateResultIdentificator(key + "_Max");

                                        if (key != MemoryStructure.ResultIdentificator.Unknown)
                                            output.Add(key, limit);
                                    }
                                    limit = childNode.Attributes["lowerlimit"]?.Value;
                                    // The _Max step overwrote key, so it is looked up again before
                                    // the _Min identifier is built from it.
                                    key = _linker.GetResultId(testType, childNode.Attributes["variable"].Value);
                                    if (!String.IsNullOrEmpty(limit))
                                    {
                                        key =
                                            CreateResultIdentificator(key + "_Min");
                                        if (key != MemoryStructure.ResultIdentificator.Unknown)
                                            output.Add(key, limit);
                                    }
                                }

                            }
                        }
                        else
                        {
                            // Entries already collected from new-format children stay in output
                            // and are handed to ParseOldXML, which re-reads the element from its
                            // first child.
                            runOldXmlOpt = true;
                            break;
                        }
                    }
                }
                if (runOldXmlOpt)
                {
                    return ParseOldXML(measurementNode, testType, output, out value, out unit, out limit, out key);
                }
                else
                {
                    // Only the per-child paths can end with an empty map. The loose lookup's
                    // result replaces it, even when that result is empty too.
                    if (output.Keys.Count == 0)
                    {
                        return EmergencyParsingOption(measurementNode, testType);
                    }
                    return output;
                }
            }
            catch (Exception)
            {
                return new Dictionary<MemoryStructure.ResultIdentificator, string>();
            }
        }

        /// <summary>
        /// Last resort that ignores testType. PARAMETER children are keyed by their selectionlist
        /// attribute and RESULT children by variable, both through _fieldLinker.TryParseResultId,
        /// with the same FormatResult and _Max/_Min handling as the other paths. Other element
        /// names are ignored. There is no try here, so a missing attribute reaches
        /// ParseMeasurement's catch and yields an empty map.
        /// </summary>
        private Dictionary<MemoryStructure.ResultIdentificator, string> EmergencyParsingOption(XmlNode measurmentNode,
            MemoryStructure.TestType testType)
        {
            var output = new Dictionary<MemoryStructure.ResultIdentificator, string>();
            foreach (XmlNode childNode in measurmentNode.ChildNodes)
            {
                if (childNode.Name == "PARAMETER")
                {
                    var key = _fieldLinker.TryParseResultId(childNode.Attributes["selectionlist"].Value);
                    if (key != MemoryStructure.ResultIdentificator.Unknown)
                    {
                        output.Add(key, childNode.Attributes["value"].Value);
                    }
                }
                else if (childNode.Name == "RESULT")
                {
                   MemoryStructure.ResultIdentificator key;
                 
                    key = _fieldLinker.TryParseResultId(childNode.Attributes["variable"].Value);
                    if (key != MemoryStructure.ResultIdentificator.Unknown)
                    {
                        var value = childNode.Attributes["value"].Value;
                        var unit = childNode.Attributes["unit"].Value;
                        MemoryStructure.ResultIdentificator keyForResult = key;
                        output.Add(keyForResult, FormatResult(value, unit));
                        string limit = childNode.Attributes["upperlimit"]?.Value;
                        if (!String.IsNullOrEmpty(limit))
                        {

                            // The limit is kept only when the key's name plus "_Max" is a known
                            // identifier.
                            keyForResult = CreateResultIdentificator(keyForResult + "_Max");

                            if (keyForResult != MemoryStructure.ResultIdentificator.Unknown)
                                output.Add(keyForResult, limit);
                        }
                        limit = childNode.Attributes["lowerlimit"]?.Value;
                        // Back to the result key, because the _Max step replaced keyForResult.
                        keyForResult = key;
                        if (!String.IsNullOrEmpty(limit))
                        {

                            keyForResult =
                                CreateResultIdentificator(keyForResult + "_Min");
                            if (keyForResult != MemoryStructure.ResultIdentificator.Unknown)
                                output.Add(keyForResult, limit);
                        }
                    }
                }
            }
            return output;
        }

        /// <summary>
        /// Positional format: child i of the element is paired with entry i of _linker's raw table,
        /// in the table's enumeration order, and the entry's value is the result identifier. The
        /// loop runs once per table entry, and a child that is neither PARAMETER nor RESULT, such
        /// as VERIFICATION, still uses up one entry. The out parameters end holding the last values
        /// handled; ParseMeasurement returns the map and does not read them.
        /// </summary>
        private Dictionary<MemoryStructure.ResultIdentificator, string> ParseOldXML(XmlNode measurementNode, MemoryStructure.TestType testType, Dictionary<MemoryStructure.ResultIdentificator, string> output, out string value, out string unit, out string limit, out MemoryStructure.ResultIdentificator key)
        {
            key = MemoryStructure.ResultIdentificator.Unknown;
            value = String.Empty; limit = String.Empty; unit = String.Empty;
            var rawTable = _linker.GetRawLinks(testType);
            var e = rawTable.GetEnumerator();
            // A new enumerator starts before the first entry, so one MoveNext lines entry 0 up
            // with child 0. The MoveNext at the end of each pass keeps the table and the children
            // in step.
            e.MoveNext();
            for (int i = 0; i < rawTable.Count; i++)
            {
                if (measurementNode.ChildNodes[i].Name == "PARAMETER")
                {
                    // Parameters are stored raw under the entry's identifier.
                    output.Add(e.Current.Value, measurementNode.ChildNodes[i].Attributes["value"].Value);
                }
                else if (measurementNode.ChildNodes[i].Name == "RESULT")
                {
                    // Results get the formatted value under the entry's identifier, plus _Max and
                    // _Min limits when those identifiers exist.
                    value = measurementNode.ChildNodes[i].Attributes["value"].Value;
                    unit = measurementNode.ChildNodes[i].Attributes["unit"].Value;
                    key = e.Current.Value;
                    output.Add(key, FormatResult(value, unit));
                    limit =
                        measurementNode.ChildNodes[i].Attributes["upperlimit"]?.Value;
                    if (!String.IsNullOrEmpty(limit))
                    {
                        key = CreateResultIdentificator(key + "_Max");

                        if (key != MemoryStructure.ResultIdentificator.Unknown)
                            output.Add(key, limit);
                    }
                    limit =
                        measurementNode.ChildNodes[
                            i].Attributes["lowerlimit"]?.Value;
                    // Restores the entry's identifier, which the _Max step replaced, before
                    // building the _Min key.
                    key = e.Current.Value;
                    if (!String.IsNullOrEmpty(limit))
                    {
                        key =
                            CreateResultIdentificator(key + "_Min");
                        if (key != MemoryStructure.ResultIdentificator.Unknown)
                            output.Add(key, limit);
                    }
                }
                e.MoveNext();
            }
            return output;
        }

        /// <summary>
        /// Handles one child in the newer format. A PARAMETER is keyed through _fieldLinker by its
        /// selectionlistno, which must then be present, and its value is stored raw. A RESULT is
        /// keyed through _fieldLinker from the whole element, stored through FormatResult, and
        /// given _Max and _Min entries when those identifiers exist. Other element names leave
        /// output unchanged, and ParseMeasurement never reads the out values left here.
        /// </summary>
        private void ParseNewTypeXML(MemoryStructure.TestType testType, Dictionary<MemoryStructure.ResultIdentificator, string> output, XmlNode childNode, out string value, out string unit, out string limit, out MemoryStructure.ResultIdentificator key)
        {
            key = MemoryStructure.ResultIdentificator.Unknown;
            value = String.Empty; limit = String.Empty; unit = String.Empty;
            if (childNode.Name == "PARAMETER")
            {
                
                var outKey = _fieldLinker.GetResultIdentificatorForParameter(testType, childNode.Attributes["selectionlistno"].Value);
                if (outKey != MemoryStructure.ResultIdentificator.Unknown)
                {
                    output.Add(outKey, childNode.Attributes["value"].Value);
                }
                key = outKey;
            }
            else if (childNode.Name == "RESULT")
            {
                 value = childNode.Attributes["value"].Value;
                 unit = childNode.Attributes["unit"].Value;
                var returnedKey = _fieldLinker.GetResultIdentificatorForResult(testType, childNode);
                key = returnedKey;
                if (key != MemoryStructure.ResultIdentificator.Unknown)
                {
                    output.Add(key, FormatResult(value, unit));
                    limit = childNode.Attributes["upperlimit"]?.Value;
                    if (!String.IsNullOrEmpty(limit))
                    {
                        key = CreateResultIdentificator(key + "_Max");

                        if (key != MemoryStructure.ResultIdentificator.Unknown)
                            output.Add(key, limit);
                    }
                    limit = childNode.Attributes["lowerlimit"]?.Value;
                    // Restores the result key before the _Min lookup. If the _Max step gave
                    // Unknown, building from it would produce Unknown_Min instead of the result's
                    // own _Min identifier.
                    key = returnedKey;
                    if (!String.IsNullOrEmpty(limit))
                    {
                        key =
                            CreateResultIdentificator(key + "_Min");
                        if (key != MemoryStructure.ResultIdentificator.Unknown)
                            output.Add(key, limit);
                    }
                }
            }
        }
    }
}
