/*
 * Builds a MemoryStructure tree from a Profitest XML export, and also reads the device's version
 * frame. ParseDocument walks the children of the DATABASE element through ParseNode. ParseNode
 * dispatches on the element name to a builder for each kind of node. Each builder fills
 * NodeParameters from attributes and recurses through ParseChildNodes, which joins matching test
 * sequences. Measurement results come from ParseMeasurement, which chooses between an
 * attribute-keyed layout, a positional old layout and a fallback lookup. The progress counters and
 * the abort flag are shared across the whole recursion, and a builder that throws returns null so
 * its element is skipped.
 */
#region Using Directives

using BriviNia.Meters.Parsers;
using BriviNia.Meters.Parsers.ETC;
using BriviNia.Structures.Base;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

#endregion

namespace BriviNia.Meters
{
    internal class ProfitestParser : ParserBase
    {
        /// <summary>
        /// Maps Profitest measurement names and result variables to test types and result ids. It
        /// is built for the Profitest model in the constructor.
        /// </summary>
        protected FieldIdLinker _linker;
        /// <summary>
        /// Converts raw attribute codes into stored values for equipment type, RCD type, RCD
        /// characteristic, RCD nominal current and circuit characteristic.
        /// </summary>
        private IzytronMappingValues m_izytron = null;
        /// <summary>
        /// Holds the tree that ParseDocument builds. ParseDocument replaces it on every run, and
        /// the Structure property exposes it.
        /// </summary>
        private MemoryStructure _structure;
        /// <summary>
        /// Denominator for progress. It is set to the number of MEASUREMENT elements in the
        /// document, with a minimum of 1.
        /// </summary>
        private int _totalMeasurementNodes;
        /// <summary>
        /// Counts REPORT and MEASUREMENT elements parsed so far. It is the numerator for progress.
        /// </summary>
        private int _parsedMeasurementNodesCount;
        /// <summary>
        /// Secondary linker. It resolves test types and result ids from measureno, selectionlistno
        /// and result elements when the name lookup in _linker is not enough.
        /// </summary>
        private MeasurmentLinker _fieldLinker;

        #region Public Properties

        public override Meter.MeterModel MeterModel
        {
            get { return Meter.MeterModel.Profitest; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Accepts the frame only if its ASCII text lacks "PRIME" and splits on '\n' into more than
        /// two parts. For example, "a\nb\nc" gives three parts and is accepted. On success only
        /// RawData is filled; the fields are parsed later by ParseBasicInformationAccordingToModel.
        /// </summary>
        public override MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            MeterBasicInformation retVal = new MeterBasicInformation();
            string asciiTranslation = Encoding.ASCII.GetString(data);
            // Text containing "PRIME" is rejected outright with null, before the line count is
            // checked.
            if(asciiTranslation.Contains("PRIME"))
                return null;
            else
            {
                
                var splittedData = asciiTranslation.Split(new[] { '\n' });
                if (splittedData.Length > 2)
                {
                    retVal.RawData = asciiTranslation;
                    return retVal;
                }
                else
                {
                    return null;
                }
            }
        }

        public override void ParseBasicInformationAccordingToModel(MeterBasicInformation basicInformation)
        {
            string[] dataTok = basicInformation.RawData.Split(new[] { '\n' });
            basicInformation.MeterName = Meter.MeterModel.Profitest.ToString();
            // With two lines or fewer, only MeterName is set. Serial and version are each guarded
            // separately, so a frame of exactly three lines yields only the calibration date.
            if (dataTok.Length > 2)
            {
                basicInformation.Manufacturer = "DRANELOR METRAWATT";
                if (dataTok.Length > 4)
                    basicInformation.SerialNumber = dataTok[4].Replace("0;", null);
                if (dataTok.Length > 5)
                    basicInformation.SoftwareVersion = dataTok[5].Replace("0;", null);
                basicInformation.calibrationDate = dataTok[2].Replace("0;", null);
            }
        }

        public override MemoryStructure Structure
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

        #endregion Public Methods

        #region Constructors

        /// <summary>
        /// Creates both linkers and the m_izytron mapper. Every parse method below depends on them,
        /// so they must exist before ParseDocument runs.
        /// </summary>
        public ProfitestParser()
        {
            _linker = new FieldIdLinker(Meter.MeterModel.Profitest);
            _fieldLinker = new MeasurmentLinker();
            m_izytron = new IzytronMappingValues();
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Runs in a fixed order. It resets the structure, counts MEASUREMENT elements for
        /// progress, parses every child of DATABASE, places the results, and then raises exactly
        /// one of OperationError or OperationCompleted.
        /// </summary>
        public virtual void ParseDocument(XmlDocument doc)
        {
            try
            {
                _structure = new MemoryStructure();
                // If no DATABASE element exists, databaseNode is null. The foreach below then
                // throws, and the catch reports an error.
                XmlNode databaseNode = doc.SelectSingleNode("//DATABASE");
                _totalMeasurementNodes = doc.GetElementsByTagName("MEASUREMENT").Count;
                // Clamped to 1 so the progress division in ParseNode never divides by zero when
                // the document has no MEASUREMENT elements.
                if (_totalMeasurementNodes <= 0)
                    _totalMeasurementNodes = 1;
                List<MemoryNode> customerNodes = new List<MemoryNode>(); ;

                foreach (XmlNode node in databaseNode.ChildNodes)
                {
                    // _isMarkedForAbort is checked between top-level children only. A customer
                    // subtree that has already started parsing finishes before the loop stops.
                    if (_isMarkedForAbort)
                        break;
                    MemoryNode memoryNode = ParseNode(node);
                    if (memoryNode != null)
                        customerNodes.Add(memoryNode);
                }

                if (!_isMarkedForAbort)
                {
                    // Top-level nodes that are not customers, such as a building or a test
                    // sequence placed directly under DATABASE, are collected under this synthetic
                    // customer node, which has no parameters.
                    MemoryNode initialSequence = new MemoryNode(); initialSequence.NodeType = MemoryStructure.NodeType.Customer;
                    foreach (MemoryNode node in customerNodes)
                    {
                        if (node.NodeType == MemoryStructure.NodeType.Customer)
                            _structure.MemoryNodes.Add(node);
                        else
                            initialSequence.ChildNodes.Add(node);

                    }

                    // The synthetic customer is added after all real customers, and only when it
                    // received at least one child.
                    if (initialSequence.ChildNodes.Count > 0)
                        _structure.MemoryNodes.Add(initialSequence);
                }

                // After an abort the partial structure is kept in _structure, but the outcome is
                // reported as an error.
                if (_isMarkedForAbort)
                    RaiseOperationError();
                else
                    RaiseOperationCompleted();
            }
            catch (Exception ex)
            {
                ProgramLog.LogError("Profitest:ParseDocument Error: " + ex.StackTrace.ToString());
                RaiseOperationError();
            }
        }

        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Dispatches on the exact element name. Unlisted names return null and are skipped by the
        /// callers. An exception in a builder or in the progress event also yields null.
        /// </summary>
        private MemoryNode ParseNode(XmlNode node)
        {
            try
            {
                MemoryNode memoryNode = null;
                switch (node.Name)
                {
                    case "CUSTOMER":
                        memoryNode = ParseCustomerNode(node);
                        break;
                    case "BUILDING":
                        memoryNode = ParseBuildingNode(node);
                        break;
                    case "DISTRIBUTIONCABINET":
                        memoryNode = ParseDistributionCabinetNode(node);
                        break;
                    case "RCD":
                        memoryNode = ParseRCDNode(node);
                        break;
                    case "CIRCUIT":
                        memoryNode = ParseCircuitNode(node);
                        break;
                    case "ELECTRICALEQUIPMENT":
                        memoryNode = ParseEquipmentNode(node);
                        break;
                    case "MACHINE":
                        memoryNode = ParseMachineNode(node);
                        break;
                    case "GROUNDING":
                        memoryNode = ParseGroundingNode(node);
                        break;
                    case "REPORT":
                    // REPORT and MEASUREMENT share the test path. Both advance the progress
                    // counter, even when ParseTestNode rejects the element.
                    case "MEASUREMENT":
                        memoryNode = ParseTestNode(node);
                        _parsedMeasurementNodesCount++;

                        // Progress in percent. For example, 3 parsed out of 4 total gives 75.
                        // REPORT elements also increase the count but are not in the total, so the
                        // ratio can pass 100; the next line caps it.
                        double newval = (Convert.ToDouble(_parsedMeasurementNodesCount) / Convert.ToDouble(_totalMeasurementNodes)) * 100;
                        if (newval > 100)
                            newval = 100.00;
                        OperationProgressEventArgs opArgs = new OperationProgressEventArgs(Convert.ToInt32(newval));
                        RaiseOperationProgress(opArgs);

                        break;
                    default:
                        break;
                }
                return memoryNode;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a Ground node from the id and txt attributes. Any missing attribute throws and
        /// makes the whole grounding node, with its subtree, null.
        /// </summary>
        private MemoryNode ParseGroundingNode(XmlNode node)
        {
            try
            {
                MemoryNode retVal = new MemoryNode();
                retVal.NodeType = MemoryStructure.NodeType.Ground;
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Ground_Id, node.Attributes["id"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Ground_Name, node.Attributes["txt"].Value);
                ParseChildNodes(retVal, node);
                return retVal;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Copies seven attributes verbatim into Machine parameters, with no m_izytron mapping. A
        /// missing attribute discards the machine and everything under it.
        /// </summary>
        private MemoryNode ParseMachineNode(XmlNode node)
        {
            try
            {
                MemoryNode retVal = new MemoryNode();
                retVal.NodeType = MemoryStructure.NodeType.Machine;
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_Id, node.Attributes["id"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_Name, node.Attributes["txt"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_NominalCurrent, node.Attributes["nominalcurrent"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_Characteristic, node.Attributes["characteristic"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_WireType, node.Attributes["typeofconduction"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_WireCount, node.Attributes["numberofconduction"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_Crosssection, node.Attributes["crosssection"].Value);
                ParseChildNodes(retVal, node);
                return retVal;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Only the type attribute goes through m_izytron, as EquipmentType; the conduction
        /// attributes are stored raw.
        /// </summary>
        private MemoryNode ParseEquipmentNode(XmlNode node)
        {
            try
            {
                MemoryNode retVal = new MemoryNode();
                retVal.NodeType = MemoryStructure.NodeType.ElectricalEquipment;
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_Id, node.Attributes["id"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_Name, node.Attributes["txt"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_Type, m_izytron.mappingValue(node.Attributes["type"].Value, IzytronMappingValues.ValueType.EquipmentType));
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_ConductionType, node.Attributes["typeofconduction"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_WireCount, node.Attributes["numberofconduction"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_CrossSection, node.Attributes["crosssection"].Value);
                ParseChildNodes(retVal, node);
                return retVal;
                
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// A customer needs txt and id. Its children, such as buildings and test sequences, are
        /// attached through ParseChildNodes.
        /// </summary>
        private MemoryNode ParseCustomerNode(XmlNode node)
        {
            try
            {
                MemoryNode retVal = new MemoryNode();
                retVal.NodeType = MemoryStructure.NodeType.Customer;
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Name, node.Attributes["txt"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Id, node.Attributes["id"].Value);
                ParseChildNodes(retVal, node);
                return retVal;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private MemoryNode ParseBuildingNode(XmlNode node)
        {
            try
            {
                MemoryNode retVal = new MemoryNode();
                retVal.NodeType = MemoryStructure.NodeType.Building;
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Name, node.Attributes["txt"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Id, node.Attributes["id"].Value);
                ParseChildNodes(retVal, node);
                return retVal;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private MemoryNode ParseDistributionCabinetNode(XmlNode node)
        {
            try
            {
                MemoryNode retVal = new MemoryNode();
                retVal.NodeType = MemoryStructure.NodeType.DistributionCabinet;
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.DistributionCabinet_Name, node.Attributes["txt"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.DistributionCabinet_Id, node.Attributes["id"].Value);
                ParseChildNodes(retVal, node);
                return retVal;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The characteristic attribute feeds RCD_Type and the type attribute feeds
        /// RCD_Characteristic, each through m_izytron. The nominal current is mapped as well, but
        /// the nominal fault current is stored raw.
        /// </summary>
        private MemoryNode ParseRCDNode(XmlNode node)
        {
            try
            {
                MemoryNode retVal = new MemoryNode();
                retVal.NodeType = MemoryStructure.NodeType.RCD;
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Name, node.Attributes["txt"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Id, node.Attributes["id"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_NominalCurrent, m_izytron.mappingValue(node.Attributes["nominalcurrent"].Value, IzytronMappingValues.ValueType.RcdNominalCurrent));
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_NominalFaultCurrent, node.Attributes["nominalfaultcurrent"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Type, m_izytron.mappingValue(node.Attributes["characteristic"].Value, IzytronMappingValues.ValueType.RcdType));
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Characteristic, m_izytron.mappingValue(node.Attributes["type"].Value, IzytronMappingValues.ValueType.RcdCharacteristics));
                // When the mapped RCD type is "RCBO", the node is retyped. It also takes circuit
                // wiring data from one child CIRCUIT, because that device carries its own circuit
                // data.
                if (m_izytron.mappingValue(node.Attributes["characteristic"].Value, IzytronMappingValues.ValueType.RcdType) == "RCBO")
                {
                    retVal.NodeType = MemoryStructure.NodeType.RCBO;
                    XmlNode circuitNode = getCircuitNode(node);
                    if (circuitNode != null)
                    {
                        retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_TypeOfConduction, circuitNode.Attributes["typeofconduction"].Value);
                        retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_NumberOfConduction, circuitNode.Attributes["numberofconduction"].Value);
                        // Only here is the cross section suffixed with "mm²". Plain circuit nodes
                        // store the raw attribute.
                        retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_CrossSection, circuitNode.Attributes["crosssection"].Value + "mm²");
                        retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Characteristic, m_izytron.mappingValue(circuitNode.Attributes["characteristic"].Value, IzytronMappingValues.ValueType.CircuitCharacteristics));
                    }
                }
                // Children are parsed after the RCBO data is copied, so the chosen CIRCUIT also
                // appears as its own child node.
                ParseChildNodes(retVal, node);
                return retVal;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the CIRCUIT child with the smallest dbno, or null if there is none. For dbno
        /// values 5, 3 and 7 it picks 3. Ties keep the earlier node.
        /// </summary>
        private XmlNode getCircuitNode(XmlNode node) {
            int lastDbId = -1;
            XmlNode retVal=null;

            foreach (XmlNode circuitNode in node.ChildNodes)
            {
                if (circuitNode.Name == "CIRCUIT")
                {
                    int currentDbId = 0;
                    try
                    {
                        currentDbId = Convert.ToInt32(circuitNode.Attributes["dbno"].Value);
                    }
                    catch (Exception)
                    {
                        // A dbno that is missing or not numeric leaves currentDbId at 0 and resets
                        // the running minimum. That circuit therefore replaces any earlier choice.
                        lastDbId = -1;
                    }
                    if (lastDbId == -1 || lastDbId > currentDbId)
                    {
                        lastDbId = currentDbId;
                        retVal = circuitNode;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Stores six attributes raw and maps the characteristic through m_izytron as
        /// CircuitCharacteristics. A missing attribute discards the circuit and its subtree.
        /// </summary>
        private MemoryNode ParseCircuitNode(XmlNode node)
        {
            try
            {
                MemoryNode retVal = new MemoryNode();
                retVal.NodeType = MemoryStructure.NodeType.Circuit;
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Name, node.Attributes["txt"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Id, node.Attributes["id"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_NominalCurrent, node.Attributes["nominalcurrent"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_TypeOfConduction, node.Attributes["typeofconduction"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_NumberOfConduction, node.Attributes["numberofconduction"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_CrossSection, node.Attributes["crosssection"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Characteristic, m_izytron.mappingValue(node.Attributes["characteristic"].Value, IzytronMappingValues.ValueType.CircuitCharacteristics));
                ParseChildNodes(retVal, node);
                return retVal;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Turns a REPORT element into a visual-inspection test. It uses the two attributes passed
        /// and notpassed instead of a single result.
        /// </summary>
        private TestMemoryNode ParseVisualInspectionNode(XmlNode node)
        {
            try
            {
                TestMemoryNode retVal = new TestMemoryNode
                {
                    NodeType = MemoryStructure.NodeType.Test,
                    TestType = MemoryStructure.TestType.VisualInspection,
                    NodeParameters = { { MemoryStructure.NodeParameter.Test_Name, node.Attributes["txt"].Value } },
				};

                string vd = node.Attributes["passed"].Value.ToString();
                string vn = node.Attributes["notpassed"].Value.ToString();
                bool vdb = false;
                bool vnb = false;
                MemoryStructure.Evaluate eval = MemoryStructure.Evaluate.SKIP;
                // Both attributes must parse as booleans, in any letter case, or the result is
                // OTHER. true with false gives PASS, false with true gives FAIL, and equal values
                // give SKIP.
                if (Boolean.TryParse(vd, out vdb) && Boolean.TryParse(vn, out vnb))
                {
                    if (vdb == true && vnb == false)
                        eval = MemoryStructure.Evaluate.PASS;
                    else if (vdb == false && vnb == true)
                        eval = MemoryStructure.Evaluate.FAIL;
                    else
                        eval = MemoryStructure.Evaluate.SKIP;
                }
                else
                    eval = MemoryStructure.Evaluate.OTHER;
                retVal.Evaluation = eval;

                return retVal;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Used only when the lookup in ParseTestNode found nothing. It first maps the txt
        /// attribute through _linker and then asks _fieldLinker with the whole node. The test type
        /// it finds is written into measurment as a side effect.
        /// </summary>
        private bool IsKnownNode(XmlNode node, TestMemoryNode measurment)
        {
            measurment.TestType = _linker.GetMeasurementType(node.Attributes["txt"].Value);
            if (measurment.TestType == MemoryStructure.TestType.Unknown)
            {
                measurment.TestType = _fieldLinker.GetTestType(node);
            }

            if (measurment.TestType == MemoryStructure.TestType.Unknown)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Wraps a single test in a TestSequence node holding the tester, the test date and the
        /// test's evaluation. It returns null for unknown test types or when required attributes
        /// are missing.
        /// </summary>
        private MemoryNode ParseTestNode(XmlNode node)
        {
            try
            {
                MemoryNode retVal = new MemoryNode();
                retVal.NodeType = MemoryStructure.NodeType.TestSequence;
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Tester, node.Attributes["tester"].Value);
                retVal.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Time, node.Attributes["testdate"].Value);
                TestMemoryNode measurment = new TestMemoryNode();
                // The replacement created below may itself be null, because
                // ParseVisualInspectionNode returns null on a missing attribute. That case ends in
                // the null return further down.
                if (node.Name == "REPORT")
                    measurment = ParseVisualInspectionNode(node);
                else if (node.Name == "MEASUREMENT")
                {
                    measurment = new TestMemoryNode();
                    measurment.NodeType = MemoryStructure.NodeType.Test;
                    string nodeType;
                    // An empty type, measureno "3342" or measureid "PTM_CHARGING_STATION" all
                    // select the charging-station name. The null-conditional operators let
                    // measureno and measureid be absent, but type is required.
                    if (node.Attributes["type"].Value == ""
                        || node.Attributes["measureno"]?.Value == "3342"
                        || node.Attributes["measureid"]?.Value == "PTM_CHARGING_STATION")
                    {
                        nodeType = "ChargingStation";
                    }
                    else
                    {
                        nodeType = node.Attributes["type"].Value.Replace('-', '_');
                    }
                    // A txt of "Ladesäule" or "charging station" forces the charging-station name
                    // even when type says otherwise.
                    if (node.Attributes["txt"].Value == "Ladesäule" || node.Attributes["txt"].Value == "charging station")
                        nodeType = "ChargingStation";
                    // measureno takes precedence. The derived nodeType is used only when measureno
                    // is absent.
                    if (node.Attributes["measureno"] != null) {
                        measurment.TestType = _fieldLinker.GetTestType(node.Attributes["measureno"].Value);
                    } else {
                        measurment.TestType = _linker.GetMeasurementType(nodeType);
                    }

                    // An unknown type with an empty txt is dropped at once, since IsKnownNode
                    // would look up by that same txt.
                    if (measurment.TestType == MemoryStructure.TestType.Unknown && String.IsNullOrEmpty(node.Attributes["txt"].Value))
                        return null;
                    else if (measurment.TestType == MemoryStructure.TestType.Unknown && !(IsKnownNode(node, measurment)))
                        return null;
                    else
                    {
                        string returnName = node.Attributes["txt"].Value;
                        measurment.NodeParameters.Add(MemoryStructure.NodeParameter.Test_Name, returnName);
                        string pf = node.Attributes["passed"].Value;
                        MemoryStructure.Evaluate eval = MemoryStructure.Evaluate.SKIP;
                        // Only the exact lowercase strings "true" and "false" count. Any other
                        // value, such as "True", gives OTHER.
                        switch (pf)
                        {
                            case "true":
                                eval = MemoryStructure.Evaluate.PASS;
                                break;
                            case "false":
                                eval = MemoryStructure.Evaluate.FAIL;
                                break;
                            default:
                                eval = MemoryStructure.Evaluate.OTHER;
                                break;
                        }
                        measurment.Evaluation = eval;
                        // Results are parsed with the test type found above, so the type decides
                        // which linker tables ParseMeasurement uses.
                        measurment.MeasurementResults = ParseMeasurement(node, measurment.TestType);
                    }
                    
                }
                else
                    measurment = null;

                if (measurment != null)
                {
                    retVal.ChildNodes.Add(measurment);
                    // The sequence's evaluation is copied from its single test. ParseChildNodes
                    // uses it when deciding whether two sequences can be joined.
                    retVal.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Evaluation, measurment.Evaluation.ToString());
                    return retVal;
                }
                else
                    return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the index of the first TestSequence in nodes that matches, or -1. Nodes match
        /// when they have the same parameter count and equal values for sequence name, evaluation,
        /// tester and time, wherever both nodes hold the key. A key present on only one side is not
        /// compared; only the count catches it.
        /// </summary>
        private int ContainsTestSequence(MemoryNode testSequenceNode, List<MemoryNode> nodes)
        {
            if (testSequenceNode.NodeType != MemoryStructure.NodeType.TestSequence)
                return -1;
            for (int i = 0; i < nodes.Count; i++)
            {
                bool equal = true;
                if (nodes[i].NodeType == MemoryStructure.NodeType.TestSequence)
                {
                    if (testSequenceNode.NodeParameters.Count != nodes[i].NodeParameters.Count)
                        equal = false;
                    if (testSequenceNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_SequenceName) && nodes[i].NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_SequenceName))
                    {
                        if (testSequenceNode.NodeParameters[MemoryStructure.NodeParameter.TestSequence_SequenceName] != nodes[i].NodeParameters[MemoryStructure.NodeParameter.TestSequence_SequenceName])
                            equal = false;
                    }
                    if (testSequenceNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Evaluation) && nodes[i].NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Evaluation))
                    {
                        if (testSequenceNode.NodeParameters[MemoryStructure.NodeParameter.TestSequence_Evaluation] != nodes[i].NodeParameters[MemoryStructure.NodeParameter.TestSequence_Evaluation])
                            equal = false;
                    }

                    if (testSequenceNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Tester) && nodes[i].NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Tester))
                    {
                        if (testSequenceNode.NodeParameters[MemoryStructure.NodeParameter.TestSequence_Tester] != nodes[i].NodeParameters[MemoryStructure.NodeParameter.TestSequence_Tester])
                            equal = false;
                    }
                    if (testSequenceNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Time) && nodes[i].NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Time))
                    {
                        if (testSequenceNode.NodeParameters[MemoryStructure.NodeParameter.TestSequence_Time] != nodes[i].NodeParameters[MemoryStructure.NodeParameter.TestSequence_Time])
                            equal = false;
                    }
                }
                else
                    equal = false;

                if (equal == true)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Parses each child through ParseNode and skips null results. A test sequence that matches
        /// an earlier sibling sequence is merged into it instead of being added again. For example,
        /// two measurements with the same tester, date and evaluation end up as one sequence with
        /// two tests.
        /// </summary>
        private void ParseChildNodes(MemoryNode memoryNode, XmlNode node)
        {
            foreach (XmlNode childNode in node.ChildNodes)
            {
                MemoryNode childMemoryNode = ParseNode(childNode);
                if (childMemoryNode != null)
                {
                    if (childMemoryNode.NodeType == MemoryStructure.NodeType.TestSequence)
                    {
                        //if an equal sequence exists before, join them

                        int index = ContainsTestSequence(childMemoryNode, memoryNode.ChildNodes);
                        if (index > -1 && index < memoryNode.ChildNodes.Count)
                        {
                            foreach (MemoryNode n in childMemoryNode.ChildNodes)
                            {
                                memoryNode.ChildNodes[index].ChildNodes.Add(n);
                                // A failed test marks the joined sequence as FAIL. The key is
                                // removed first so that the Add does not meet an existing key.
                                if (n is TestMemoryNode && ((TestMemoryNode)n).Evaluation == MemoryStructure.Evaluate.FAIL)
                                {
                                    if (memoryNode.ChildNodes[index].NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Evaluation))
                                        memoryNode.ChildNodes[index].NodeParameters.Remove(MemoryStructure.NodeParameter.TestSequence_Evaluation);
                                    memoryNode.ChildNodes[index].NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Evaluation, MemoryStructure.Evaluate.FAIL.ToString());
                                }
                            }
                        }
                        else
                            memoryNode.ChildNodes.Add(childMemoryNode);
                    }
                    else
                    {
                        memoryNode.ChildNodes.Add(childMemoryNode);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses a layout for each child. VERIFICATION children and children with selectionlistno
        /// or resultno go to ParseNewTypeXML. Other children are matched by position or by variable
        /// when the child count differs from the raw-link count of the test type. Otherwise
        /// ParseOldXML is used. An empty result falls back to EmergencyParsingOption. Any
        /// exception, including a duplicate key in Add, returns an empty dictionary.
        /// </summary>
        protected virtual Dictionary<MemoryStructure.ResultIdentificator, string> ParseMeasurement(XmlNode measurementNode, MemoryStructure.TestType testType)
        {
            Dictionary<MemoryStructure.ResultIdentificator, string> retVal = new Dictionary<MemoryStructure.ResultIdentificator, string>();
            try {
                string tmpValue;
                string tmpUnit;
                string tmpLimit;
                MemoryStructure.ResultIdentificator tmpKey;
                int index = 1;
                bool useOldXML = false;
                foreach (XmlNode childNode in measurementNode.ChildNodes) {
                    if (childNode.Name == "VERIFICATION") {
                        // DC-DC Ladesäule
                        ParseNewTypeXML(testType, retVal, childNode, out tmpValue, out tmpUnit, out tmpLimit, out tmpKey);
                    }
                    if (childNode.Attributes["selectionlistno"] != null || childNode.Attributes["resultno"] != null) {
                        ParseNewTypeXML(testType, retVal, childNode, out tmpValue, out tmpUnit, out tmpLimit, out tmpKey);
                    } else {
                        Dictionary<string, MemoryStructure.ResultIdentificator> rawLinks = _linker.GetRawLinks(testType);
                        using (var e = rawLinks.GetEnumerator())
                        {
                            e.MoveNext();
                            // PRCD always goes to the else branch, the full positional mapping in
                            // ParseOldXML, whatever the child count.
                            if (measurementNode.ChildNodes.Count != rawLinks.Count && testType != MemoryStructure.TestType.PRCD) {
                                // Old XML Memo
                                if (childNode.Name == "PARAMETER") {
                                    // Old parameters are keyed by position as "P1", "P2" and so
                                    // on. index increases only for PARAMETER children, so the
                                    // third PARAMETER looks up "P3".
                                    MemoryStructure.ResultIdentificator key = _linker.GetResultId(testType, string.Format("P{0}", index.ToString()));
                                    if (key != MemoryStructure.ResultIdentificator.Unknown) {
                                        retVal.Add(key, childNode.Attributes["value"].Value);
                                    }
                                    index++;
                                } else if (childNode.Name == "RESULT") {
                                    tmpValue = childNode.Attributes["value"].Value;
                                    tmpUnit = childNode.Attributes["unit"].Value;
                                    tmpKey = _linker.GetResultId(testType, childNode.Attributes["variable"].Value);
                                    if (tmpKey == MemoryStructure.ResultIdentificator.Unknown)
                                        continue;
                                    MemoryStructure.ResultIdentificator resultKey = tmpKey;
                                    retVal.Add(tmpKey, FormatResult(tmpValue, tmpUnit));
                                    tmpLimit = childNode.Attributes["upperlimit"]?.Value;
                                    if (!string.IsNullOrEmpty(tmpLimit)) {
                                        // The limit key is the result key's name plus "_Max". If
                                        // CreateResultIdentificator gives Unknown for that name,
                                        // the limit is dropped.
                                        tmpKey = CreateResultIdentificator(tmpKey.ToString() + "_Max");
                                        if (tmpKey != MemoryStructure.ResultIdentificator.Unknown) {
                                            retVal.Add(tmpKey, tmpLimit);
                                        }
                                    }
                                    tmpLimit = childNode.Attributes["lowerlimit"]?.Value;
                                    // The key is reset to the base result id, because tmpKey may
                                    // now hold the _Max id.
                                    tmpKey = resultKey;
                                    if (!string.IsNullOrEmpty(tmpLimit)) {
                                        tmpKey = CreateResultIdentificator(tmpKey.ToString() + "_Min");
                                        if (tmpKey != MemoryStructure.ResultIdentificator.Unknown)
                                            retVal.Add(tmpKey, tmpLimit);
                                    }
                                }
                            } else {
                                // Leaving the loop here discards nothing. ParseOldXML receives
                                // retVal with whatever was already added and restarts from the
                                // first child.
                                useOldXML = true;
                                break;
                            }
                        }
                    }
                }
                if (useOldXML)
                    return ParseOldXML(measurementNode, testType, retVal, out tmpValue, out tmpUnit, out tmpLimit, out tmpKey);


                // Reached only when the chosen path stored nothing, for example when every
                // variable mapped to Unknown.
                if (retVal.Keys.Count == 0)
                    return EmergencyParsingOption(measurementNode, testType);
                else
                    return retVal;
            } catch (System.Exception) {
                return new Dictionary<MemoryStructure.ResultIdentificator, string>();
            }
        }


        /// <summary>
        /// Fallback lookup that ignores the test type. It resolves each PARAMETER by its
        /// selectionlist attribute and each RESULT by its variable attribute through
        /// TryParseResultId, and adds limits the same way as the other paths. An exception here is
        /// caught by ParseMeasurement.
        /// </summary>
        private Dictionary<MemoryStructure.ResultIdentificator, string> EmergencyParsingOption(XmlNode measurmentNode, MemoryStructure.TestType testType)
        {
            Dictionary<MemoryStructure.ResultIdentificator, string> retVal = new Dictionary<MemoryStructure.ResultIdentificator, string>();
            foreach (XmlNode childNode in measurmentNode.ChildNodes)
            {
                if (childNode.Name == "PARAMETER")
                {
                    MemoryStructure.ResultIdentificator key = _fieldLinker.TryParseResultId(childNode.Attributes["selectionlist"].Value);
                    if (key != MemoryStructure.ResultIdentificator.Unknown)
                    {
                        retVal.Add(key, childNode.Attributes["value"].Value);
                    }
                }
                else if (childNode.Name == "RESULT")
                {
                    MemoryStructure.ResultIdentificator tmpKey = _fieldLinker.TryParseResultId(childNode.Attributes["variable"].Value);
                    if (tmpKey != MemoryStructure.ResultIdentificator.Unknown)
                    {
                        string tmpValue = childNode.Attributes["value"].Value;
                        string tmpUnit = childNode.Attributes["unit"].Value;
                        MemoryStructure.ResultIdentificator tmpKey2 = tmpKey;
                        retVal.Add(tmpKey2, FormatResult(tmpValue, tmpUnit));                        
                        string tmpLimit = childNode.Attributes["upperlimit"]?.Value;
                        if (!String.IsNullOrEmpty(tmpLimit))
                        {
                            tmpKey2 = CreateResultIdentificator(tmpKey2.ToString() + "_Max");
                            if (tmpKey2 != MemoryStructure.ResultIdentificator.Unknown)
                                retVal.Add(tmpKey2, tmpLimit);
                        }
						tmpLimit = childNode.Attributes["lowerlimit"]?.Value;
                        // The key is reset to the base result so the minimum gets its own "_Min"
                        // key and not the "_Max" one.
                        tmpKey2 = tmpKey;
                        if (!String.IsNullOrEmpty(tmpLimit))
                        {
                            tmpKey2 = CreateResultIdentificator(tmpKey2.ToString() + "_Min");
                            if (tmpKey2 != MemoryStructure.ResultIdentificator.Unknown)
                                retVal.Add(tmpKey2, tmpLimit);
                        }                            
					}
				}
			}
            return retVal;
        }

        /// <summary>
        /// Positional mapping: the n-th child takes the n-th raw link in the dictionary's
        /// enumeration order. The index is bounded by both the child count and the link count, so it
        /// stays inside ChildNodes. A child that is neither PARAMETER nor RESULT still uses up one
        /// link. The out values hold the last result processed.
        /// </summary>
        private Dictionary<MemoryStructure.ResultIdentificator, string> ParseOldXML(XmlNode measurementNode, MemoryStructure.TestType testType, Dictionary<MemoryStructure.ResultIdentificator, string> output, out string value, out string unit, out string limit, out MemoryStructure.ResultIdentificator key)
        {
            key = MemoryStructure.ResultIdentificator.Unknown;
            value = string.Empty;
            limit = string.Empty;
            unit = string.Empty;
            Dictionary<string, MemoryStructure.ResultIdentificator> dictionary = _linker.GetRawLinks(testType);
            Dictionary<string, MemoryStructure.ResultIdentificator>.Enumerator e = dictionary.GetEnumerator();
            e.MoveNext();
            int index = 0;
            // Every child advances both index and the enumerator, so positions stay aligned. Once
            // the links run out, the remaining children are ignored.
            while (index < dictionary.Count && index < measurementNode.ChildNodes.Count) {
                if (measurementNode.ChildNodes[index].Name == "PARAMETER") {
                    output.Add(e.Current.Value, measurementNode.ChildNodes[index].Attributes["value"].Value);
                } else if (measurementNode.ChildNodes[index].Name == "RESULT") {
                    value = measurementNode.ChildNodes[index].Attributes["value"].Value;
                    unit = measurementNode.ChildNodes[index].Attributes["unit"].Value;
                    key = e.Current.Value;
                    string areToPrefix = string.Empty;
                    // A leading "<" or ">" is kept as a prefix in front of the formatted result,
                    // such as a below-range marker.
                    if (value.StartsWith("<") || value.StartsWith(">"))
                        areToPrefix = value.Substring(0, 1);
                    output.Add(key, areToPrefix + FormatResult(value, unit));
                    limit = measurementNode.ChildNodes[index].Attributes["upperlimit"]?.Value;
                    if (!string.IsNullOrEmpty(limit)) {
                        key = CreateResultIdentificator(key.ToString() + "_Max");
                        if (key != MemoryStructure.ResultIdentificator.Unknown)
                            output.Add(key, limit);
                    }
                    limit = measurementNode.ChildNodes[index].Attributes["lowerlimit"]?.Value;
                    // The key is reset to the current link's id before building the "_Min" key,
                    // because key may hold the _Max id.
                    key = e.Current.Value;
                    if (!string.IsNullOrEmpty(limit)) {
                        key = CreateResultIdentificator(key.ToString() + "_Min");
                        if (key != MemoryStructure.ResultIdentificator.Unknown)
                            output.Add(key, limit);
                    }
                }
                ++index;
                e.MoveNext();
            }
            return output;
        }

        /// <summary>
        /// Maps one child by number and not by position. PARAMETER uses selectionlistno, and RESULT
        /// uses the node itself through _fieldLinker. The out values are reset at entry and end
        /// with the last key set here, which may be a _Max or _Min id.
        /// </summary>
        private void ParseNewTypeXML(MemoryStructure.TestType testType, Dictionary<MemoryStructure.ResultIdentificator, string> output, XmlNode childNode, out string value, out string unit, out string limit, out MemoryStructure.ResultIdentificator key)
        {
            key = MemoryStructure.ResultIdentificator.Unknown;
            value = string.Empty;
            limit = string.Empty;
            unit = string.Empty;
            // A VERIFICATION child of a charging-station test stores its variable attribute under
            // ChargingStation_ChargingStation. The name is not RESULT, so the code below returns
            // without adding anything more.
            if (childNode.Name == "VERIFICATION" && testType == MemoryStructure.TestType.ChargingStation) {
                //Variable not available in non-DC Ladesäule test struct
                MemoryStructure.ResultIdentificator tmpKey = MemoryStructure.ResultIdentificator.ChargingStation_ChargingStation;
                output.Add(tmpKey, childNode.Attributes["variable"].Value);
                key = tmpKey;
            }
            if (childNode.Name == "PARAMETER") {
                // Reads selectionlistno directly. If a PARAMETER has only resultno, this throws
                // and ParseMeasurement returns an empty dictionary.
                MemoryStructure.ResultIdentificator tmpKey = _fieldLinker.GetResultIdentificatorForParameter(testType, childNode.Attributes["selectionlistno"].Value);
                if (tmpKey != MemoryStructure.ResultIdentificator.Unknown)
                    output.Add(tmpKey, childNode.Attributes["value"].Value);
                key = tmpKey;
            } else {
                if (!(childNode.Name == "RESULT"))
                    return;
                value = childNode.Attributes["value"].Value;
                unit = childNode.Attributes["unit"].Value;
                MemoryStructure.ResultIdentificator tmpKey = _fieldLinker.GetResultIdentificatorForResult(testType, childNode);
                key = tmpKey;
                if (tmpKey != MemoryStructure.ResultIdentificator.Unknown) {
                    // The comparison marker is put back in front of the formatted value, so ">"
                    // followed by a number keeps its meaning after formatting.
                    if (value.StartsWith(">")) {
                        output.Add(key, ">" + FormatResult(value, unit));
                    } else if (value.StartsWith("<")) {
                        output.Add(key, "<" + FormatResult(value, unit));
                    } else
                        output.Add(key, FormatResult(value, unit));

                    limit = childNode.Attributes["upperlimit"]?.Value;
                    if (!string.IsNullOrEmpty(limit)) {
                        key = CreateResultIdentificator(key.ToString() + "_Max");
                        if (key != MemoryStructure.ResultIdentificator.Unknown)
                            output.Add(key, limit);
                    }
                    limit = childNode.Attributes["lowerlimit"]?.Value;
                    // The key is reset to the base result id so the minimum limit uses "_Min" on
                    // the result name and not on the "_Max" id.
                    key = tmpKey;
                    if (!string.IsNullOrEmpty(limit)) {
                        key = CreateResultIdentificator(key.ToString() + "_Min");
                        if (key != MemoryStructure.ResultIdentificator.Unknown)
                            output.Add(key, limit);
                    }
                }
        }
    }
        #endregion Private Methods
    }
}
