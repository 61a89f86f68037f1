/*
 * Converts a Profitest XML export into a MemoryStructure tree. ParseDocument sends each child of
 * the DATABASE element to ParseNode, which picks a builder by element name. Each builder copies
 * attributes into NodeParameters and recurses through ParseChildNodes, so the XML nesting becomes
 * the MemoryNode nesting. REPORT and MEASUREMENT elements become a TestSequence that wraps one
 * TestMemoryNode. ParseChildNodes merges sibling sequences whose tester, time and evaluation
 * match. Measurement values are resolved through the shared ETCFieldIdLinker, and coded or blank
 * attributes are translated or filled through the shared IzytronMappingValues instance; most
 * failures yield null or an empty result instead of throwing, so a bad element silently drops its
 * whole subtree.
 */
using BriviNia.Structures.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace BriviNia.Meters.Parsers.ETC
{
    /// <summary>
    /// Every parse method catches its own exceptions, so one malformed element removes only that
    /// element and its descendants rather than aborting the document. ParseDocument and getValue
    /// are the only places that log an error.
    /// </summary>
    class ProfitestETCParser : ETCParserBase
    {
        /// <summary>
        /// Resolves Profitest measurement type names and raw parameter or result ids to
        /// MemoryStructure identifiers. ParseTestNode, ParseMeasurement and the U-test helpers all
        /// read from it.
        /// </summary>
        private ETCFieldIdLinker _linker;

        /// <summary>
        /// Translates coded attribute values (equipment type, RCD type, characteristic and nominal
        /// current, circuit characteristic) and supplies defaults for blank circuit and RCD
        /// attributes.
        /// </summary>
        private IzytronMappingValues m_izytron;
        /// <summary>
        /// Both helpers are built once per parser and reused for every element it parses.
        /// </summary>
        public ProfitestETCParser()
        {
            _linker = new ETCFieldIdLinker(Meter.MeterModel.Profitest);
            m_izytron = new IzytronMappingValues();
        }

        /// <summary>
        /// Returns a structure whose top level holds only Customer nodes. A CUSTOMER element is
        /// kept as parsed. Every other recognised top-level element is wrapped in its own new
        /// Customer node with no parameters, so two top-level buildings give two separate wrapper
        /// customers. Unlike ParseChildNodes, no test sequences are merged at this level. Any
        /// exception, including a document without a DATABASE element (root is then null), is
        /// logged with its stack trace and null is returned.
        /// </summary>
        public override MemoryStructure ParseDocument(XmlDocument doc)
        {
            try
            {
                MemoryStructure memoryStructure = new MemoryStructure();
                XmlNode root = doc.SelectSingleNode("//DATABASE");
                List<MemoryNode> memoryNodes = new List<MemoryNode>();

                // Children that ParseNode can't handle come back null and are skipped. These
                // include text and comment nodes, unknown element names and elements missing a
                // required attribute.
                foreach (XmlNode childNode in root.ChildNodes)
                {
                    MemoryNode node = ParseNode(childNode);
                    if (node != null)
                    {
                        memoryNodes.Add(node);
                    }
                }
                foreach (MemoryNode node in memoryNodes)
                {
                    if (node.NodeType == MemoryStructure.NodeType.Customer)
                    {
                        memoryStructure.MemoryNodes.Add(node);
                    }
                    else
                    {
                        MemoryNode memoryNode = new MemoryNode();
                        memoryNode.NodeType = MemoryStructure.NodeType.Customer;
                        memoryNode.ChildNodes.Add(node);
                        if (memoryNode.ChildNodes.Count > 0)
                        {
                            memoryStructure.MemoryNodes.Add(memoryNode);
                        }
                    }
                }
                return memoryStructure;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError("Profitest:ParseDocument Error: " + ex.StackTrace.ToString());
                return null;
            }
        }

        /// <summary>
        /// Central dispatcher, used for top-level elements and recursively from ParseChildNodes.
        /// The element name alone decides the builder. Names not listed, including whitespace and
        /// comment nodes whose names start with '#', leave result null, which every caller treats
        /// as "drop this node".
        /// </summary>
        private MemoryNode ParseNode(XmlNode node)
        {
            try
            {
                MemoryNode result = null;
                string name = node.Name;
                switch (name)
                {
                    case "CUSTOMER":
                        result = ParseCustomerNode(node);
                        break;
                    case "BUILDING":
                        result = ParseBuildingNode(node);
                        break;
                    case "DISTRIBUTIONCABINET":
                        result = ParseDistributionCabinetNode(node);
                        break;
                    case "RCD":
                        result = ParseRCDNode(node);
                        break;
                    case "CIRCUIT":
                        result = ParseCircuitNode(node);
                        break;
                    case "ELECTRICALEQUIPMENT":
                        result = ParseEquipmentNode(node);
                        break;
                    case "MACHINE":
                        result = ParseMachineNode(node);
                        break;
                    case "GROUNDING":
                        result = ParseGroundingNode(node);
                        break;
                    // Both names share one builder, which branches on the name again to build
                    // either a visual inspection or a measurement.
                    case "REPORT":
                    case "MEASUREMENT":
                        result = ParseTestNode(node);
                        break;
                }
                return result;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// The builders below share one pattern: set NodeType, copy the required attributes, then
        /// recurse into the children. Attributes are read by indexer, so a missing attribute makes
        /// Attributes[...] null and .Value throws. The catch turns that into null, and the element
        /// is dropped together with all its children.
        /// </summary>
        private MemoryNode ParseGroundingNode(XmlNode node) 
        {
            try
            {
                MemoryNode groundNode = new MemoryNode();
                groundNode.NodeType = MemoryStructure.NodeType.Ground;
                groundNode.NodeParameters.Add(MemoryStructure.NodeParameter.Ground_Id, node.Attributes["id"].Value);
                groundNode.NodeParameters.Add(MemoryStructure.NodeParameter.Ground_Name, node.Attributes["txt"].Value);

                ParseChildNodes(groundNode, node);
                return groundNode;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        private MemoryNode ParseMachineNode(XmlNode node)
        {
            try
            {
                MemoryNode machineNode = new MemoryNode();

                machineNode.NodeType = MemoryStructure.NodeType.Machine;
                machineNode.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_Id, node.Attributes["id"].Value);
                machineNode.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_Name, node.Attributes["txt"].Value);
                machineNode.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_NominalCurrent, node.Attributes["nominalcurrent"].Value);
                machineNode.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_Characteristic, node.Attributes["characteristic"].Value);
                machineNode.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_WireType, node.Attributes["typeofconduction"].Value);
                machineNode.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_WireCount, node.Attributes["numberofconduction"].Value);
                // The cross-section is stored as text with the unit appended, e.g. "2.5" becomes
                // "2.5mm²". Equipment, circuits and RCBO circuit data get the same suffix.
                machineNode.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_Crosssection, node.Attributes["crosssection"].Value+"mm²");

                ParseChildNodes(machineNode, node);
                return machineNode;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        private MemoryNode ParseEquipmentNode(XmlNode node)
        {
            try
            {
                MemoryNode electricalEquipmentNode = new MemoryNode();

                electricalEquipmentNode.NodeType = MemoryStructure.NodeType.ElectricalEquipment;
                //Parametrai
                electricalEquipmentNode.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_Id, node.Attributes["id"].Value);
                electricalEquipmentNode.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_Name, node.Attributes["txt"].Value);
                // The raw type code is stored through the Izytron equipment-type mapping, not as
                // written in the export.
                electricalEquipmentNode.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_Type, m_izytron.mappingValue(node.Attributes["type"].Value,IzytronMappingValues.ValueType.EquipmentType));
                electricalEquipmentNode.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_ConductionType, node.Attributes["typeofconduction"].Value);
                electricalEquipmentNode.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_WireCount, node.Attributes["numberofconduction"].Value);
                electricalEquipmentNode.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_CrossSection, node.Attributes["crosssection"].Value + "mm²");

                ParseChildNodes(electricalEquipmentNode, node);
                return electricalEquipmentNode;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        private MemoryNode ParseCustomerNode(XmlNode node)
        {
            try
            {
                // A customer carries only its name and id; everything nested under the CUSTOMER
                // element becomes its children.
                MemoryNode customerNode = new MemoryNode();
                customerNode.NodeType = MemoryStructure.NodeType.Customer;
                //Parametrai
                customerNode.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Name, node.Attributes["txt"].Value);
                customerNode.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Id, node.Attributes["id"].Value);

                ParseChildNodes(customerNode, node);
                return customerNode;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        private MemoryNode ParseBuildingNode(XmlNode node)
        {
            try
            {
                MemoryNode buildingNode = new MemoryNode();
                buildingNode.NodeType = MemoryStructure.NodeType.Building;
                //Parametrai
                buildingNode.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Name, node.Attributes["txt"].Value);
                buildingNode.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Id, node.Attributes["id"].Value);

                ParseChildNodes(buildingNode, node);
                return buildingNode;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        private MemoryNode ParseDistributionCabinetNode(XmlNode node)
        {
            try
            {
                MemoryNode distributionCabinetNode = new MemoryNode();
                distributionCabinetNode.NodeType = MemoryStructure.NodeType.DistributionCabinet;
                //Parametrai
                distributionCabinetNode.NodeParameters.Add(MemoryStructure.NodeParameter.DistributionCabinet_Name, node.Attributes["txt"].Value);
                distributionCabinetNode.NodeParameters.Add(MemoryStructure.NodeParameter.DistributionCabinet_Id, node.Attributes["id"].Value);

                ParseChildNodes(distributionCabinetNode, node);
                return distributionCabinetNode;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds an RCD node, or an RCBO node when the mapped type says so. RCD_Type is taken from
        /// the "characteristic" attribute and RCD_Characteristic from the "type" attribute. Each
        /// goes through its own mapping table.
        /// </summary>
        private MemoryNode ParseRCDNode(XmlNode node)
        {
            try
            {
                MemoryNode rcdNode = new MemoryNode();
                rcdNode.NodeType = MemoryStructure.NodeType.RCD;
                //Parametrai

                rcdNode.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Name, node.Attributes["txt"].Value);
                rcdNode.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Id, node.Attributes["id"].Value);
                rcdNode.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_NominalCurrent, m_izytron.mappingValue(node.Attributes["nominalcurrent"].Value, IzytronMappingValues.ValueType.RcdNominalCurrent));
                // The nominal fault current may be blank in the export, and
                // setDefaultValuesIfNotExist then substitutes the RCD default. The attribute must
                // still be present.
                rcdNode.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_NominalFaultCurrent, setDefaultValuesIfNotExist(node, "nominalfaultcurrent", MemoryStructure.NodeType.RCD));
                rcdNode.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Type, m_izytron.mappingValue(node.Attributes["characteristic"].Value,IzytronMappingValues.ValueType.RcdType));
                rcdNode.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Characteristic, m_izytron.mappingValue(node.Attributes["type"].Value, IzytronMappingValues.ValueType.RcdCharacteristics));

                // The type mapping is evaluated again here. When it yields "RCBO", the node type
                // is switched and the data of the CIRCUIT child with the lowest dbno is copied
                // onto this node, so the combined device carries both RCD and circuit parameters.
                // Without a CIRCUIT child these circuit parameters are simply absent.
                if (m_izytron.mappingValue(node.Attributes["characteristic"].Value, IzytronMappingValues.ValueType.RcdType)=="RCBO")
                {
                    rcdNode.NodeType = MemoryStructure.NodeType.RCBO;
                    XmlNode circuitNode = getCircuitNode(node);
                    if (circuitNode != null)
                    {
                        rcdNode.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_TypeOfConduction, circuitNode.Attributes["typeofconduction"].Value);
                        rcdNode.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_NumberOfConduction, circuitNode.Attributes["numberofconduction"].Value);
                        rcdNode.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_CrossSection, circuitNode.Attributes["crosssection"].Value + "mm²");
                        rcdNode.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Characteristic, m_izytron.mappingValue(circuitNode.Attributes["characteristic"].Value, IzytronMappingValues.ValueType.CircuitCharacteristics));
                    }
                }

                // Children are still parsed and attached normally, including the CIRCUIT elements
                // read above, so an RCBO's circuit also appears as its child node.
                ParseChildNodes(rcdNode, node);
                return rcdNode;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the CIRCUIT child with the smallest dbno, or null when there is none. dbno
        /// starts at -1, meaning nothing has been chosen yet. Example: circuits with dbno 7, 3 and
        /// 5 select the one with 3.
        /// </summary>
        private XmlNode getCircuitNode(XmlNode node)
        {
            int dbno = -1;
            XmlNode circuitDBNODE = null;
            foreach (XmlNode childNode in node.ChildNodes)
            {
                if(childNode.Name == "CIRCUIT")
                {
                    int tempDbno =0;
                    // A missing or non-numeric dbno leaves tempDbno at 0 and resets dbno to -1, so
                    // that circuit becomes the current choice with dbno 0. A later circuit
                    // replaces it only if its dbno is negative or also unreadable.
                    try
                    {
                        tempDbno = Convert.ToInt32(childNode.Attributes["dbno"].Value);
                    }
                    catch (Exception ex)
                    {
                        dbno = -1;
                    }

                    if (dbno == -1 || dbno > tempDbno)
                    {
                        dbno = tempDbno;
                        circuitDBNODE = childNode;
                    }
                }
            }
            return circuitDBNODE;
        }

        /// <summary>
        /// Apart from name, id and characteristic, the circuit attributes may be blank and are then
        /// filled from the circuit defaults. They must still exist as attributes, or the whole
        /// circuit is dropped.
        /// </summary>
        private MemoryNode ParseCircuitNode(XmlNode node)
        {
            try
            {
                MemoryNode circuitNode = new MemoryNode();
                circuitNode.NodeType = MemoryStructure.NodeType.Circuit;
                //Parametrai
                circuitNode.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Name, node.Attributes["txt"].Value);
                circuitNode.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Id, node.Attributes["id"].Value);
                circuitNode.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_NominalCurrent,  setDefaultValuesIfNotExist(node,"nominalcurrent", MemoryStructure.NodeType.Circuit));
                circuitNode.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_TypeOfConduction, setDefaultValuesIfNotExist(node, "typeofconduction", MemoryStructure.NodeType.Circuit));
                circuitNode.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_NumberOfConduction, setDefaultValuesIfNotExist(node, "numberofconduction", MemoryStructure.NodeType.Circuit));
                // The unit is appended after defaulting, so a substituted default value also
                // receives "mm²".
                circuitNode.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_CrossSection, setDefaultValuesIfNotExist(node, "crosssection", MemoryStructure.NodeType.Circuit) + "mm²");
                circuitNode.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Characteristic, m_izytron.mappingValue(node.Attributes["characteristic"].Value,IzytronMappingValues.ValueType.CircuitCharacteristics));

                ParseChildNodes(circuitNode, node);
                return circuitNode;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the attribute value unless it is null or empty. A blank value is replaced by the
        /// circuit default when type is Circuit, and by the RCD default for any other type. An
        /// absent attribute makes Attributes[property] null and throws here, so the caller's catch
        /// drops the node instead of defaulting.
        /// </summary>
        private String setDefaultValuesIfNotExist(XmlNode node, String property, MemoryStructure.NodeType type)
        {
            if (!String.IsNullOrEmpty(node.Attributes[property].Value))
            {
                return node.Attributes[property].Value;
            }else if(type == MemoryStructure.NodeType.Circuit)
            {
                return m_izytron.circuitDefaultProperty(property);
            }
            return m_izytron.rcdDefaultProperty(property);
        }

        /// <summary>
        /// Turns a REPORT element into a visual-inspection test from its two flags; bool.TryParse
        /// accepts "true" and "false" in any letter case. passed true with notpassed false gives
        /// PASS, and the reverse gives FAIL. Both true or both false gives SKIP, and a flag that
        /// fails to parse gives OTHER. No child elements or measurement results are read.
        /// </summary>
        private TestMemoryNode ParseVisualInspectionNode(XmlNode node)
        {
            try
            {
                TestMemoryNode testNode = new TestMemoryNode
                {
                    NodeType = MemoryStructure.NodeType.Test,
                    TestType = MemoryStructure.TestType.VisualInspection,
                    NodeParameters = { { MemoryStructure.NodeParameter.Test_Name, node.Attributes["txt"].Value } }
                };

                string passed = node.Attributes["passed"].Value;
                string notpassed = node.Attributes["notpassed"].Value;
                bool pasVal = false, notpassVal = false;
                MemoryStructure.Evaluate evaluate = MemoryStructure.Evaluate.SKIP;

                if (bool.TryParse(passed, out pasVal) && bool.TryParse(notpassed, out notpassVal))
                {
                    if (pasVal && !notpassVal)
                    {
                        evaluate = MemoryStructure.Evaluate.PASS;
                    }
                    else if (!pasVal && notpassVal)
                    {
                        evaluate = MemoryStructure.Evaluate.FAIL;
                    }
                    else
                    {
                        evaluate = MemoryStructure.Evaluate.SKIP;
                    }
                }
                else
                {
                    evaluate = MemoryStructure.Evaluate.OTHER;
                }
                testNode.Evaluation = evaluate;
                return testNode;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Wraps one test in a new TestSequence node. Its Tester, Time and Evaluation parameters
        /// are what ContainsTestSequence compares when merging siblings. Returns null, dropping the
        /// element, when the inner test can't be built, when a measurement type is unknown and not
        /// a charging station, or for any other element name.
        /// </summary>
        private MemoryNode ParseTestNode(XmlNode node)
        {
            try
            {
                MemoryNode testSequenceNode = new MemoryNode();
                testSequenceNode.NodeType = MemoryStructure.NodeType.TestSequence;
                //Parametrai
                testSequenceNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Tester, node.Attributes["tester"].Value);
                testSequenceNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Time, node.Attributes["testdate"].Value);

                TestMemoryNode testNode = new TestMemoryNode();

                if (node.Name == "REPORT")
                {
                    testNode = ParseVisualInspectionNode(node);
                }
                else if (node.Name == "MEASUREMENT")
                {
                    testNode = new TestMemoryNode
                    {
                        NodeType = MemoryStructure.NodeType.Test
                    };

                    // Dashes become underscores before the linker lookup, e.g. a type "A-B" is
                    // looked up as "A_B".
                    string testType = node.Attributes["type"].Value.Replace('-', '_');

                    testNode.TestType = _linker.GetMeasurementType(testType); 

                    // GetMeasurementType yields Unknown for unlinked names. Such a measurement is
                    // kept only when its measureid marks a charging station; every other unknown
                    // measurement is discarded rather than stored as Unknown.
                    if (testNode.TestType == MemoryStructure.TestType.Unknown)
                    {
                        if (node.Attributes["measureid"].Value == "PTM_CHARGING_STATION")
                        {
                            testNode.TestType = MemoryStructure.TestType.ChargingStation;
                        }
                        else
                        {
                            return null;
                        }
                    }

                    string name = node.Attributes["txt"].Value;
                    testNode.NodeParameters.Add(MemoryStructure.NodeParameter.Test_Name, name);

                    // Lowercasing makes "True" and "TRUE" both give PASS. A blank or any other
                    // text gives OTHER.
                    string passed = node.Attributes["passed"].Value.ToLower();
                    MemoryStructure.Evaluate evaluate = MemoryStructure.Evaluate.SKIP;
                    switch (passed)
                    {
                        case "true":
                            evaluate = MemoryStructure.Evaluate.PASS;
                            break;
                        case "false":
                            evaluate = MemoryStructure.Evaluate.FAIL;
                            break;
                        default:
                            evaluate = MemoryStructure.Evaluate.OTHER;
                            break;
                    }
                    testNode.Evaluation = evaluate;
                    // U tests take their own path, which resolves identifiers per child and keeps
                    // the results gathered before a failure. Every other type uses
                    // ParseMeasurement, which returns an empty set on any error.
                    testNode.MeasurementResults = testNode.TestType== MemoryStructure.TestType.U ? ParseMeasurementU(node) : ParseMeasurement(node,testNode.TestType);
                    if (testNode.MeasurementResults.Count == 0)
                    {
                        testNode.Evaluation = evaluate;
                    }
                }
                else
                {
                    testNode = null;
                }

                if (testNode != null)
                {
                    testSequenceNode.ChildNodes.Add(testNode);
                    // The sequence starts with its single test's evaluation as text, e.g. "PASS".
                    // ParseChildNodes may later overwrite it with FAIL after merging.
                    testSequenceNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Evaluation, testNode.Evaluation.ToString());

                    return testSequenceNode;
                }
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the index of the first TestSequence in nodes matching testSequenceNode, or -1
        /// when testSequenceNode isn't a TestSequence or nothing matches. A candidate needs the
        /// same parameter count and, for each of SequenceName, Evaluation, Tester and Time carried
        /// by both nodes, matching values. A key present on only one side is skipped by these
        /// checks, but the count test still applies. Example: two passed MEASUREMENTs with the same
        /// tester and testdate match. If one had failed, their Evaluation would differ and they
        /// stay separate.
        /// </summary>
        private int ContainsTestSequence(MemoryNode testSequenceNode, List<MemoryNode> nodes)
        {
            if (testSequenceNode.NodeType != MemoryStructure.NodeType.TestSequence)
            {
                return -1;
            }
            
            for (int i=0;i<nodes.Count;i++)
            {
                bool pro = true; ;
                if (nodes[i].NodeType == MemoryStructure.NodeType.TestSequence)
                {
                    if (testSequenceNode.NodeParameters.Count != nodes[i].NodeParameters.Count)
                    {
                        pro = false;
                    }
                    if (testSequenceNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_SequenceName) &&
                        nodes[i].NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_SequenceName))
                    {
                        if (testSequenceNode.NodeParameters[MemoryStructure.NodeParameter.TestSequence_SequenceName] !=
                            nodes[i].NodeParameters[MemoryStructure.NodeParameter.TestSequence_SequenceName])
                        {
                            pro = false;
                        }
                    }
                    if (testSequenceNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Evaluation) &&
                        nodes[i].NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Evaluation))
                    {
                        if (testSequenceNode.NodeParameters[MemoryStructure.NodeParameter.TestSequence_Evaluation] !=
                            nodes[i].NodeParameters[MemoryStructure.NodeParameter.TestSequence_Evaluation])
                        {
                            pro = false;
                        }
                    }
                    if (testSequenceNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Tester) &&
                        nodes[i].NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Tester))
                    {
                        if (testSequenceNode.NodeParameters[MemoryStructure.NodeParameter.TestSequence_Tester] !=
                            nodes[i].NodeParameters[MemoryStructure.NodeParameter.TestSequence_Tester])
                        {
                            pro = false;
                        }
                    }
                    if (testSequenceNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Time) &&
                        nodes[i].NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Time))
                    {
                        if (testSequenceNode.NodeParameters[MemoryStructure.NodeParameter.TestSequence_Time] !=
                            nodes[i].NodeParameters[MemoryStructure.NodeParameter.TestSequence_Time])
                        {
                            pro = false;
                        }
                    }
                }
                else
                {
                    // Sibling nodes that aren't sequences, such as circuits or buildings, are
                    // never matched.
                    pro = false;
                }
                if(pro)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Parses each child element of node and attaches the results to memoryNode in document
        /// order, dropping nulls. A new TestSequence that matches a sequence already among
        /// memoryNode's children is not added itself. Its tests are moved into the existing
        /// sequence, so repeated tests of one session collapse into one sequence per parent.
        /// Matching only sees siblings already attached, so XML order decides which sequence
        /// absorbs the later ones.
        /// </summary>
        private void ParseChildNodes(MemoryNode memoryNode, XmlNode node)
        {
            foreach (XmlNode childNode in node.ChildNodes)
            {
                MemoryNode node2 = ParseNode(childNode);
                if (node2 != null)
                {
                    if (node2.NodeType == MemoryStructure.NodeType.TestSequence)
                    {
                        int cont = ContainsTestSequence(node2, memoryNode.ChildNodes);
                        if (cont > -1 && cont < memoryNode.ChildNodes.Count)
                        {
                            foreach(MemoryNode node3 in node2.ChildNodes)
                            {
                                memoryNode.ChildNodes[cont].ChildNodes.Add(node3);
                                // Once any merged test has failed, the sequence's Evaluation is
                                // replaced with FAIL. Removing the key first avoids the
                                // duplicate-key exception that Add would throw.
                                if ((object)node3 is TestMemoryNode && ((TestMemoryNode)((object)node3)).Evaluation == MemoryStructure.Evaluate.FAIL)
                                {
                                    if (memoryNode.ChildNodes[cont].NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Evaluation))
                                    {
                                        memoryNode.ChildNodes[cont].NodeParameters.Remove(MemoryStructure.NodeParameter.TestSequence_Evaluation);
                                    }
                                    memoryNode.ChildNodes[cont].NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Evaluation,MemoryStructure.Evaluate.FAIL.ToString());
                                }
                            }
                        }
                        else
                        {
                            memoryNode.ChildNodes.Add(node2);
                        }
                    }
                    else
                    {
                        memoryNode.ChildNodes.Add(node2);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the results of a U measurement. Each child is resolved on its own by
        /// getIdentyficatorFromUTest and valued by getValue, and children without a known
        /// identifier are skipped. A second child with the same identifier makes Add throw. The
        /// empty catch then ends the loop and returns the entries gathered so far rather than an
        /// empty set.
        /// </summary>
        private Dictionary<MemoryStructure.ResultIdentificator, string> ParseMeasurementU(XmlNode measurementNode)
        {
            Dictionary<MemoryStructure.ResultIdentificator, string> result = new Dictionary<MemoryStructure.ResultIdentificator, string>();
            try
            {
                Dictionary<string, MemoryStructure.ResultIdentificator> links = _linker.GetRawLinks(MemoryStructure.TestType.U);

                foreach (XmlNode node in measurementNode.ChildNodes)
                {
                    MemoryStructure.ResultIdentificator id = getIdentyficatorFromUTest(node);
                    if (id != MemoryStructure.ResultIdentificator.Unknown)
                    {
                        result.Add(id, getValue(node));
                    }
                }
            }
            catch (Exception ex)
            {

            }
                return result;
        }

        /// <summary>
        /// Returns the text stored for one U-test child: the raw value for PARAMETER and
        /// VERIFICATION, and the value formatted with its unit for RESULT. Any other element name
        /// gives an empty string. A missing attribute also gives an empty string, and its error
        /// message is logged.
        /// </summary>
        private string getValue(XmlNode node)
        {
            string value = "";
            try
            {
                if (node.Name == "PARAMETER")
                {
                    return node.Attributes["value"].Value;
                }
                else if (node.Name == "RESULT")
                {
                    return FormatResult(node.Attributes["value"].Value,
                                        node.Attributes["unit"].Value);
                }
                else if (node.Name == "VERIFICATION")
                {
                    return node.Attributes["value"].Value;
                }
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(ex.Message);
            }
            return value;
        }

        /// <summary>
        /// Maps one U-test child to a result identifier. PARAMETER is looked up by selectionlistid
        /// and RESULT by resultid in the linker's U table. VERIFICATION is always phase rotation,
        /// with no lookup. A found identifier is turned into its name and back through
        /// CreateResultIdentificator. An id not in the table, or any exception such as a missing
        /// attribute, yields Unknown, which ParseMeasurementU skips.
        /// </summary>
        private MemoryStructure.ResultIdentificator getIdentyficatorFromUTest(XmlNode node)
        {
            MemoryStructure.ResultIdentificator id = MemoryStructure.ResultIdentificator.Unknown;
            try
            {
                Dictionary<string, MemoryStructure.ResultIdentificator> links = _linker.GetRawLinks(MemoryStructure.TestType.U);
                string idText = "";

                if (node.Name == "PARAMETER")
                {
                    idText = node.Attributes["selectionlistid"].Value.ToString();
                }
                if (node.Name == "RESULT")
                {
                    idText = node.Attributes["resultid"].Value.ToString();
                }
                if (node.Name == "VERIFICATION")
                {
                    return MemoryStructure.ResultIdentificator.U_PHASE_ROTATION;
                }

                if (links.ContainsKey(idText))
                {
                    return CreateResultIdentificator(links[idText].ToString());
                }                
            }
            catch(Exception ex)
            {

            }
            return id;
        }

        /// <summary>
        /// Builds the results of a non-U measurement from its PARAMETER, RESULT and VERIFICATION
        /// children, using the linker table for testType. For each identifier only the first child
        /// mapping to it is kept; later ones are ignored. Any exception discards everything and
        /// returns an empty dictionary. Examples are a missing attribute, an exponent ParseLimit
        /// can't read, or a limit identifier that already holds a value.
        /// </summary>
        private Dictionary<MemoryStructure.ResultIdentificator, string> ParseMeasurement(XmlNode measurementNode, MemoryStructure.TestType testType)
        {
            Dictionary<MemoryStructure.ResultIdentificator, string> result = new Dictionary<MemoryStructure.ResultIdentificator, string>();
            try
            {
                Dictionary<string, MemoryStructure.ResultIdentificator> links = _linker.GetRawLinks(testType);

                foreach (XmlNode node in measurementNode.ChildNodes)
                {
                    if (node.Name == "PARAMETER")
                    {
                        string selectionListId = node.Attributes["selectionlistid"].Value;
                        if (links.ContainsKey(selectionListId))
                        {
                            MemoryStructure.ResultIdentificator resultIdProccesed = links[selectionListId];

                            if (!result.ContainsKey(resultIdProccesed))
                            {
                                result.Add(links[selectionListId],
                                          node.Attributes["value"].Value);
                            }
                        }
                    }
                    else if (node.Name == "RESULT")
                    {
                        string resultId = node.Attributes["resultid"].Value;
                        if (links.ContainsKey(resultId))
                        {
                            MemoryStructure.ResultIdentificator resultIdProccesed = links[resultId];
                            string value = node.Attributes["value"].Value;
                            string unit = node.Attributes["unit"].Value;

                            if (!result.ContainsKey(resultIdProccesed))
                            {
                                result.Add(resultIdProccesed,
                                          FormatResult(value, unit));

                                // Limits are optional, and the null-conditional read yields null
                                // when the attribute is absent. Each is stored under a companion
                                // identifier named after the result plus "_Max", or "_Min" below,
                                // and only when such an identifier exists.
                                string limit = node.Attributes["upperlimit"]?.Value;
                                if (!string.IsNullOrEmpty(limit))
                                {
                                    MemoryStructure.ResultIdentificator resultIdentificator = CreateResultIdentificator(resultIdProccesed.ToString() + "_Max");
                                    if (resultIdentificator != MemoryStructure.ResultIdentificator.Unknown)
                                    {
                                        result.Add(resultIdentificator, ParseLimit(limit));
                                    }
                                }
                                limit = node.Attributes["lowerlimit"]?.Value;
                                if (!string.IsNullOrEmpty(limit))
                                {
                                    MemoryStructure.ResultIdentificator resultIdentificator = CreateResultIdentificator(resultIdProccesed.ToString() + "_Min");
                                    if (resultIdentificator != MemoryStructure.ResultIdentificator.Unknown)
                                    {
                                        result.Add(resultIdentificator, ParseLimit(limit));
                                    }
                                }
                            }
                        }
                    }
                    else if (node.Name == "VERIFICATION")
                    {
                        // Verification children are recorded only when this test type's table has
                        // a "VERIFICATION" entry. The stored value is the evaluation name derived
                        // from the passed flag, just as for the test itself.
                        if (links.ContainsKey("VERIFICATION"))
                        {
                            MemoryStructure.ResultIdentificator resultIdProccesed = links["VERIFICATION"];
                            if (!result.ContainsKey(resultIdProccesed))
                            {
                                string passed = node.Attributes["passed"].Value.ToLower();
                                string value = "";
                                switch (passed)
                                {
                                    case "true":
                                        value = MemoryStructure.Evaluate.PASS.ToString();
                                        break;
                                    case "false":
                                        value = MemoryStructure.Evaluate.FAIL.ToString();
                                        break;
                                    default:
                                        value = MemoryStructure.Evaluate.OTHER.ToString();
                                        break;
                                }
                                result.Add(resultIdProccesed, value);
                            }
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                return new Dictionary<MemoryStructure.ResultIdentificator, string>();
            }
        }

        /// <summary>
        /// Rewrites a limit written in exponent notation as sign, mantissa and prefix name. A
        /// leading '&lt;' or '&gt;' is kept as the sign. Text with no 'E' or 'e' returns an empty
        /// string, e.g. "&lt;5" gives "". A non-integer exponent makes int.Parse throw, which
        /// ParseMeasurement catches.
        /// </summary>
        private string ParseLimit(string limit)
        {
            char firstChar = ' ';
            ValueOperation.EnumPrefix exponent = ValueOperation.EnumPrefix.NaN;

            // The sign is taken to be the first character: if '<' or '>' appears anywhere, the
            // first character is removed.
            if (new string[] { ">", "<" }.Any(abc => limit.Contains(abc)))
            {
                firstChar = limit.ElementAt(0);
                limit = limit.Remove(0, 1);
            }

            // Uppercase 'E' is tried first, then lowercase. The exponent is the text after the
            // first separator, up to any second one.
            string[] limitSplit = limit.Contains("E") ? limit.Split('E') : limit.Split('e');
            if (limitSplit.Length <= 1)
            {
                return "";
            }

            int exp = int.Parse(limitSplit[1]);
            string prefix = limitSplit[0];

            // Picks the EnumPrefix member whose numeric value equals the exponent, and a member
            // valued 0 is never chosen. Example: for "<2.5E-3" the exponent is -3, and the member
            // valued -3, if any, is picked.
            foreach (ValueOperation.EnumPrefix enumPrefix in System.Enum.GetValues(typeof(ValueOperation.EnumPrefix)))
            {
                if ((int)enumPrefix == exp && (int)enumPrefix != 0)
                {
                    exponent = enumPrefix;
                    break;
                }
            }

            // When no prefix matches, the limit is returned as the sign plus the mantissa for
            // exponent 0, or plus the limit as written for any other exponent.
            if ((int)exponent == 0)
            {
                // Examples for this branch: "1.5E0" yields "1.5", and "<1.5E7" yields "<1.5E7"
                // when 7 matches no prefix.
                return firstChar.ToString().Trim() + (exp == 0 ? prefix : limit);
            }
            // Once a member has been found, the result joins sign, mantissa and the member's name.
            // "<2.5E-3" gives "<2.5" followed by the name of the member valued -3. With no sign,
            // the default space is trimmed away, so "2.5E-3" starts directly with "2.5".
            return string.Format("{0}{1}{2}", firstChar.ToString().Trim(), prefix, exponent);
        }

    }
}
