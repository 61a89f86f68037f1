/*
 * Turns an exported XML database of installations and test results into a MemoryStructure tree.
 * ParseDocument walks the children of the first DATABASE element, and ParseNode dispatches each
 * element by name to a per-type parser. That parser copies the element's attributes into
 * NodeParameters and recurses through ParseChildNodes, so the memory tree mirrors the XML nesting.
 * REPORT and MEASUREMENT elements become a TestSequence node holding one Test node, with
 * measurement values paired to result identifiers through ETCFieldIdLinker and some raw codes
 * translated by IzytronMappingValues. An element that fails to parse comes back as null and is
 * dropped with its whole subtree, while its siblings are kept.
 */
using BriviNia.Structures.Base;
using System;
using System.Collections.Generic;
using System.Xml;

namespace BriviNia.Meters.Parsers.ETC
{
    /// <summary>
    /// Parser for the Profitest204 model's XML export; only ParseDocument is public, and every
    /// other method is one step of its recursive descent.
    /// </summary>
    class Profitest204ETCParser : ETCParserBase
    {
        /// <summary>
        /// Linker built for the Profitest204 model; it gives the TestType for a measurement id and
        /// the ordered raw links that ParseMeasurement pairs with a measurement's children.
        /// </summary>
        private ETCFieldIdLinker _linker;
        /// <summary>
        /// Translates raw attribute codes (equipment type, RCD nominal current, RCD type and
        /// characteristic, circuit characteristic) into the values stored in the tree.
        /// </summary>
        private IzytronMappingValues m_izytron ;
        public Profitest204ETCParser() : base() 
        {
            _linker = new ETCFieldIdLinker(Meter.MeterModel.Profitest204);
            m_izytron = new IzytronMappingValues();
        }

        public override MemoryStructure ParseDocument(XmlDocument doc)
        {
            try
            {//lese alles in den Memorystructure ein
                MemoryStructure memoryStructure = new MemoryStructure();
                // Takes the first DATABASE element anywhere in the document; if there is none,
                // mainNode is null, the loop below throws, and the catch logs and returns null.
                XmlNode mainNode = doc.SelectSingleNode("//DATABASE");

                // Top-level elements are parsed first; names ParseNode does not handle, text nodes
                // and elements that fail to parse come back null and are skipped.
                List<MemoryNode> parsedNodes = new List<MemoryNode>();
                foreach (XmlNode ethiondNode in mainNode.ChildNodes)
                {
                    MemoryNode parsedNode = ParseNode(ethiondNode);
                    if (parsedNode != null)
                    {
                        parsedNodes.Add(parsedNode);
                    }
                }

                // The root list holds only Customer nodes: a top-level node of any other type, say
                // a BUILDING directly under DATABASE, is wrapped in a new Customer node that has
                // no name or id parameters.
                foreach (MemoryNode node in parsedNodes)
                {
                    if (node.NodeType == MemoryStructure.NodeType.Customer)
                    {
                        memoryStructure.MemoryNodes.Add(node);
                    }
                    else
                    {
                        MemoryNode tmpMemoryNode = new MemoryNode();
                        tmpMemoryNode.NodeType = MemoryStructure.NodeType.Customer;
                        tmpMemoryNode.ChildNodes.Add(node);
                        if (tmpMemoryNode.ChildNodes.Count > 0)
                        {
                            memoryStructure.MemoryNodes.Add(tmpMemoryNode);
                        }
                    }
                }

                return memoryStructure;
            }
            catch (Exception exception)
            {
                // Only the stack trace is logged, not the exception message; callers receive null
                // rather than a partial structure.
                ProgramLog.LogError("Profitest:ParseDocument Error: " + exception.StackTrace.ToString());
                return null;
            }
        }

        /// <summary>
        /// Dispatches on the element name and returns the matching parser's node; any other name,
        /// including #text or #comment for non-element children, leaves the result null.
        /// </summary>
        private MemoryNode ParseNode(XmlNode node)
        {
            try
            {
                MemoryNode parsedNode = null;
                switch (node.Name)
                {
                    case "CUSTOMER":
                        parsedNode = ParseCustomerNode(node);
                        break;
                    case "BUILDING":
                        parsedNode = ParseBuildingNode(node);
                        break;
                    case "DISTRIBUTIONCABINET":
                        parsedNode = ParseDistributionCabinetNode(node);
                        break;
                    case "RCD":
                        parsedNode = ParseRCDNode(node);
                        break;
                    case "CIRCUIT":
                        parsedNode = ParseCircuitNode(node);
                        break;
                    case "ELECTRICALEQUIPMENT":
                        parsedNode = ParseEquipmentNode(node);
                        break;
                    case "MACHINE":
                        parsedNode = ParseMachineNode(node);
                        break;
                    case "GROUNDING":
                        parsedNode = ParseGroundingNode(node);
                        break;
                    case "REPORT":
                    case "MEASUREMENT":
                        parsedNode = ParseTestNode(node);
                        break;
                }
                return parsedNode;
            }
            catch (Exception exception)
            {
                // Any exception becomes null, so the caller drops this element and its subtree but
                // carries on with its siblings.
                return null;
            }
        }

        /// <summary>
        /// Grounding element: id and txt become the Ground id and name. A missing attribute makes
        /// Attributes[...] return null, the .Value access throws and the catch returns null; the
        /// same holds for every required attribute read in the parsers below.
        /// </summary>
        private MemoryNode ParseGroundingNode(XmlNode node)
        {
            try
            {
                MemoryNode parsedNode = new MemoryNode();
                parsedNode.NodeType = MemoryStructure.NodeType.Ground;
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Ground_Id, node.Attributes["id"].Value);
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Ground_Name, node.Attributes["txt"].Value);

                ParseChildNodes(parsedNode, node);

                return parsedNode;
            }
            catch (Exception exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Machine element: copies id, name, nominal current, characteristic and wiring data as raw
        /// text without any mapping; all seven attributes are required.
        /// </summary>
        private MemoryNode ParseMachineNode(XmlNode node)
        {
            try
            {
                MemoryNode parsedNode = new MemoryNode();
                parsedNode.NodeType = MemoryStructure.NodeType.Machine;
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_Id, node.Attributes["id"].Value);
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_Name, node.Attributes["txt"].Value);
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_NominalCurrent, node.Attributes["nominalcurrent"].Value);
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_Characteristic, node.Attributes["characteristic"].Value);
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_WireType, node.Attributes["typeofconduction"].Value);
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_WireCount, node.Attributes["numberofconduction"].Value);
                // The unit is appended as text, so crosssection="2.5" is stored as "2.5mm²";
                // equipment, circuit and the RCBO copy below do the same.
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Machine_Crosssection, node.Attributes["crosssection"].Value + "mm²");

                ParseChildNodes(parsedNode, node);

                return parsedNode;
            }
            catch (Exception exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Electrical equipment element: only the type attribute goes through the Izytron mapping;
        /// every other attribute is copied as read.
        /// </summary>
        private MemoryNode ParseEquipmentNode(XmlNode node)
        {
            try
            {
                MemoryNode parsedNode = new MemoryNode();
                parsedNode.NodeType = MemoryStructure.NodeType.ElectricalEquipment;
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_Id, node.Attributes["id"].Value);
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_Name, node.Attributes["txt"].Value);
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_Type, m_izytron.mappingValue(node.Attributes["type"].Value, IzytronMappingValues.ValueType.EquipmentType));
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_ConductionType, node.Attributes["typeofconduction"].Value);
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_WireCount, node.Attributes["numberofconduction"].Value);
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_CrossSection, node.Attributes["crosssection"].Value + "mm²");

                ParseChildNodes(parsedNode, node);

                return parsedNode;
            }
            catch (Exception exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Customer, building and distribution-cabinet elements each carry only txt and id and
        /// differ only in the node type and parameter keys they use.
        /// </summary>
        private MemoryNode ParseCustomerNode(XmlNode node)
        {
            try
            {
                MemoryNode parsedNode = new MemoryNode();
                parsedNode.NodeType = MemoryStructure.NodeType.Customer;
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Name, node.Attributes["txt"].Value);
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Id, node.Attributes["id"].Value);

                ParseChildNodes(parsedNode, node);

                return parsedNode;
            }
            catch (Exception exception)
            {
                return null;
            }
        }

        private MemoryNode ParseBuildingNode(XmlNode node)
        {
            try
            {
                MemoryNode parsedNode = new MemoryNode();
                parsedNode.NodeType = MemoryStructure.NodeType.Building;
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Name, node.Attributes["txt"].Value);
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Id, node.Attributes["id"].Value);

                ParseChildNodes(parsedNode, node);

                return parsedNode;
            }
            catch (Exception exception)
            {
                return null;
            }
        }

        private MemoryNode ParseDistributionCabinetNode(XmlNode node)
        {
            try
            {
                MemoryNode parsedNode = new MemoryNode();
                parsedNode.NodeType = MemoryStructure.NodeType.DistributionCabinet;
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.DistributionCabinet_Name, node.Attributes["txt"].Value);
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.DistributionCabinet_Id, node.Attributes["id"].Value);

                ParseChildNodes(parsedNode, node);

                return parsedNode;
            }
            catch (Exception exception)
            {
                return null;
            }
        }

        /// <summary>
        /// RCD element: nominal current, type and characteristic are mapped, the fault current is
        /// copied raw. RCD_Type is mapped from the characteristic attribute and RCD_Characteristic
        /// from the type attribute.
        /// </summary>
        private MemoryNode ParseRCDNode(XmlNode node)
        {
            try
            {
                MemoryNode parsedNode = new MemoryNode();
                parsedNode.NodeType = MemoryStructure.NodeType.RCD;
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Name, node.Attributes["txt"].Value);
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Id, node.Attributes["id"].Value);
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_NominalCurrent, m_izytron.mappingValue(node.Attributes["nominalcurrent"].Value, IzytronMappingValues.ValueType.RcdNominalCurrent));
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_NominalFaultCurrent, node.Attributes["nominalfaultcurrent"].Value);
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Type, m_izytron.mappingValue(node.Attributes["characteristic"].Value, IzytronMappingValues.ValueType.RcdType));
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Characteristic, m_izytron.mappingValue(node.Attributes["type"].Value,IzytronMappingValues.ValueType.RcdCharacteristics));
                // The characteristic attribute is mapped a second time; when it maps to "RCBO",
                // the RCD node also takes the wiring parameters of one CIRCUIT child, chosen by
                // getCircuitNode.
                if (m_izytron.mappingValue(node.Attributes["characteristic"].Value, IzytronMappingValues.ValueType.RcdType) == "RCBO")
                {
                    XmlNode lowestCircuitNode = getCircuitNode(node);
                    // With no CIRCUIT child nothing extra is added, and the RCBO still parses.
                    if (lowestCircuitNode != null)
                    {
                        parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_TypeOfConduction, lowestCircuitNode.Attributes["typeofconduction"].Value);
                        parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_NumberOfConduction, lowestCircuitNode.Attributes["numberofconduction"].Value);
                        parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_CrossSection, lowestCircuitNode.Attributes["crosssection"].Value + "mm²");
                        parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Characteristic, m_izytron.mappingValue(lowestCircuitNode.Attributes["characteristic"].Value, IzytronMappingValues.ValueType.CircuitCharacteristics));
                    }
                }
                
                // Children, including the CIRCUIT read above, are still parsed as ordinary child
                // nodes afterwards, so that circuit appears both as its own node and in the RCD's
                // parameters.
                ParseChildNodes(parsedNode, node);
                return parsedNode;
            }
            catch (Exception exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the direct CIRCUIT child with the smallest dbno, or null if there is none; for
        /// dbno values 5, 2 and 7 it picks the 2, and on a tie the first one seen stays. There is
        /// no try here: a missing or non-numeric dbno throws into ParseRCDNode's catch, which then
        /// drops the whole RCD.
        /// </summary>
        private XmlNode getCircuitNode(XmlNode node)
        {
            // -1 marks that no circuit has been seen yet.
            int minValue = -1;
            XmlNode rtnCircuit = null;
            foreach (XmlNode childnode in node.ChildNodes)
            {
                if(childnode.Name == "CIRCUIT")
                {
                    int dbval = Convert.ToInt32(childnode.Attributes["dbno"].Value);
                    if(minValue == -1 || minValue > dbval)
                    {
                        minValue = dbval;
                        rtnCircuit = childnode;
                    }
                }
            }

            return rtnCircuit;
        }

        /// <summary>
        /// Circuit element: every attribute is copied raw except characteristic, which is mapped;
        /// nominal current is required here although the RCBO copy in ParseRCDNode does not read
        /// it.
        /// </summary>
        private MemoryNode ParseCircuitNode(XmlNode node)
        {
            try
            {
                MemoryNode parsedNode = new MemoryNode();
                parsedNode.NodeType = MemoryStructure.NodeType.Circuit;
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Name, node.Attributes["txt"].Value);
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Id, node.Attributes["id"].Value);
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_NominalCurrent, node.Attributes["nominalcurrent"].Value);
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_TypeOfConduction, node.Attributes["typeofconduction"].Value);
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_NumberOfConduction, node.Attributes["numberofconduction"].Value);
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_CrossSection, node.Attributes["crosssection"].Value + "mm²");
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Characteristic, m_izytron.mappingValue(node.Attributes["characteristic"].Value, IzytronMappingValues.ValueType.CircuitCharacteristics));

                ParseChildNodes(parsedNode, node);
                return parsedNode;
            }
            catch (Exception exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the Test node for a REPORT element from the passed and notpassed attributes:
        /// true/false gives PASS, false/true gives FAIL, equal values give SKIP, and if either
        /// fails bool.TryParse (which ignores case, so "TRUE" parses) the result is OTHER.
        /// </summary>
        private TestMemoryNode ParseVisualInspectionNode(XmlNode node)
        {
            try
            {
                TestMemoryNode parsedNode = new TestMemoryNode
                {
                    NodeType = MemoryStructure.NodeType.Test,
                    TestType = MemoryStructure.TestType.VisualInspection,
                    NodeParameters =
                    {
                        { MemoryStructure.NodeParameter.Test_Name, node.Attributes["txt"].Value }
                    }
                };

                // Both attributes must exist; if either is missing the catch returns null and
                // ParseTestNode then drops the whole REPORT.
                string passed = node.Attributes["passed"].Value;
                string notpassed = node.Attributes["notpassed"].Value;

                bool p_passed = false;
                bool p_notpassed = false;

                MemoryStructure.Evaluate evaluate = MemoryStructure.Evaluate.SKIP;
                if (bool.TryParse(passed, out p_passed) && bool.TryParse(notpassed, out p_notpassed))
                {
                    if (p_passed == true && p_notpassed == false)
                    {
                        evaluate = MemoryStructure.Evaluate.PASS;
                    }
                    else if (p_passed == false && p_notpassed == true)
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

                parsedNode.Evaluation = evaluate;

                return parsedNode;
            }
            catch (Exception exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a TestSequence node carrying tester, test date and evaluation that wraps exactly
        /// one Test node; null is returned when that Test node cannot be built.
        /// </summary>
        private MemoryNode ParseTestNode(XmlNode node)
        {
            try
            {
                MemoryNode parsedNode = new MemoryNode();
                parsedNode.NodeType = MemoryStructure.NodeType.TestSequence;
                // The placeholder is only added when tester is missing. A tester value that is
                // present is copied into the parameters.
                if (node.Attributes["tester"]?.Value == null)
                {
                    parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Tester, "nicht definiert");
                }
                else
                {
                    parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Tester, node.Attributes["tester"].Value);
                }
                // testdate is required; without it the catch returns null.
                parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Time, node.Attributes["testdate"].Value);

                TestMemoryNode testMemoryNode = new TestMemoryNode();

                if (node.Name == "REPORT")
                {
                    testMemoryNode = ParseVisualInspectionNode(node);
                }
                else if (node.Name == "MEASUREMENT")
                {
                    testMemoryNode = new TestMemoryNode();
                    testMemoryNode.NodeType = MemoryStructure.NodeType.Test;

                    // The linker's ids use underscores, so a measureid like "A-1" is looked up as
                    // "A_1".
                    string measurementId = node.Attributes["measureid"].Value.Replace('-', '_');
                    testMemoryNode.TestType = _linker.GetMeasurementType(measurementId);

                    // Measurements whose id the linker does not know are dropped entirely rather
                    // than kept as Unknown tests.
                    if (testMemoryNode.TestType == MemoryStructure.TestType.Unknown)
                    {
                        return null;
                    }

                    string measurementName = node.Attributes["txt"].Value;
                    testMemoryNode.NodeParameters.Add(MemoryStructure.NodeParameter.Test_Name, measurementName);

                    // Matching is on the lowercased text, so "True" and "TRUE" give PASS, "false"
                    // gives FAIL, and any other value, an empty string included, gives OTHER; a
                    // missing passed attribute throws and drops the measurement.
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

                    testMemoryNode.Evaluation = evaluate;

                    // ParseMeasurement returns an empty dictionary instead of throwing, so a
                    // measurement whose values cannot be read is still kept, just without results.
                    testMemoryNode.MeasurementResults = ParseMeasurement(node, testMemoryNode.TestType);
                }
                else
                {
                    testMemoryNode = null;
                }
                if (testMemoryNode != null)
                {
                    parsedNode.ChildNodes.Add(testMemoryNode);
                    // The sequence's evaluation is the enum name of its single test's evaluation,
                    // for example "PASS" or "OTHER".
                    parsedNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Evaluation, testMemoryNode.Evaluation.ToString());
                    return parsedNode;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception exception)
            {
                return null;
            }
        }

        private int ContainsTestSequence(MemoryNode testSequenceNode, List<MemoryNode> nodes)
        {
            if (testSequenceNode.NodeType != MemoryStructure.NodeType.TestSequence)
            {
                return -1;
            }

            for (int i = 0; i < nodes.Count; i++)
            {
                bool valid = true;
                if (nodes[i].NodeType == MemoryStructure.NodeType.TestSequence)
                {
                    if (testSequenceNode.NodeParameters.Count != nodes[i].NodeParameters.Count)
                    {
                        valid = false;
                    }
                    if (testSequenceNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_SequenceName)
                        && nodes[i].NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_SequenceName)
                        && testSequenceNode.NodeParameters[MemoryStructure.NodeParameter.TestSequence_SequenceName] != nodes[i].NodeParameters[MemoryStructure.NodeParameter.TestSequence_SequenceName])
                    {
                        valid = false;
                    }
                    if (testSequenceNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Evaluation)
                        && nodes[i].NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Evaluation)
                        && testSequenceNode.NodeParameters[MemoryStructure.NodeParameter.TestSequence_Evaluation] != nodes[i].NodeParameters[MemoryStructure.NodeParameter.TestSequence_Evaluation])
                    {
                        valid = false;
                    }
                    if (testSequenceNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Tester)
                        && nodes[i].NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Tester)
                        && testSequenceNode.NodeParameters[MemoryStructure.NodeParameter.TestSequence_Tester] != nodes[i].NodeParameters[MemoryStructure.NodeParameter.TestSequence_Tester])
                    {
                        valid = false;
                    }
                    if (testSequenceNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Time)
                        && nodes[i].NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Time)
                        && testSequenceNode.NodeParameters[MemoryStructure.NodeParameter.TestSequence_Time] != nodes[i].NodeParameters[MemoryStructure.NodeParameter.TestSequence_Time])
                    {
                        valid = false;
                    }
                }
                else
                {
                    valid = false;
                }

                if (valid == true)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Parses each direct child through ParseNode and appends the non-null results in document
        /// order; this is the recursion that nests every level under its parent.
        /// </summary>
        private void ParseChildNodes(MemoryNode memoryNode, XmlNode node)
        {
            foreach (XmlNode childNode in node.ChildNodes)
            {
                MemoryNode parsedNode = ParseNode(childNode);
                if (parsedNode != null)
                {
                    memoryNode.ChildNodes.Add(parsedNode);
                }
            }
        }

        /// <summary>
        /// Pairs the measurement's children with the linker's raw links by position: child i goes
        /// with the i-th link the enumerator yields. PARAMETER children store their value; RESULT
        /// children store the formatted value plus, when present, the upper and lower limits under
        /// the identifiers named with _Max and _Min.
        /// </summary>
        private Dictionary<MemoryStructure.ResultIdentificator, string> ParseMeasurement(XmlNode measurementNode, MemoryStructure.TestType testType)
        {
            Dictionary<MemoryStructure.ResultIdentificator, string> rawResults = new Dictionary<MemoryStructure.ResultIdentificator, string>();
            
            try
            {
                Dictionary<string, MemoryStructure.ResultIdentificator> links = _linker.GetRawLinks(testType);
                //wenn unterschiedliche Anzahl, probleme zu erwarten
                var linkIterator = links.GetEnumerator();
                // Positioned on the first link before the loop and advanced once at the end of
                // each pass, also for children that are neither PARAMETER nor RESULT, so child and
                // link positions stay aligned.
                linkIterator.MoveNext();
                // When the child count differs from the link count, positional pairing cannot hold
                // and an empty dictionary is returned; 4 children against 5 links yield no
                // results.
                if (measurementNode.ChildNodes.Count != links.Count)
                {
                    return rawResults;
                }
                for (int i = 0; i < links.Count; i++)
                {
                    if (measurementNode.ChildNodes[i].Name == "PARAMETER")
                    {
                        rawResults.Add(linkIterator.Current.Value, measurementNode.ChildNodes[i].Attributes["value"].Value);                        
                    }
                    else if (measurementNode.ChildNodes[i].Name == "RESULT")
                    {  
                        string resultValue = measurementNode.ChildNodes[i].Attributes["value"].Value;
                        string unit = measurementNode.ChildNodes[i].Attributes["unit"].Value;

                        MemoryStructure.ResultIdentificator resultIdentificator = linkIterator.Current.Value;

                        rawResults.Add(resultIdentificator, FormatResult(resultValue, unit));

                        // upperlimit is optional: the null-conditional turns a missing attribute
                        // into null, and an empty value is skipped as well.
                        string attribute = measurementNode.ChildNodes[i].Attributes["upperlimit"]?.Value;
                        if (string.IsNullOrEmpty(attribute) == false)
                        {
                            // For a link named X the limit goes under the identifier named X_Max;
                            // when CreateResultIdentificator returns Unknown the limit is
                            // discarded.
                            resultIdentificator = CreateResultIdentificator(resultIdentificator.ToString() + "_Max");
                            if (resultIdentificator != MemoryStructure.ResultIdentificator.Unknown)
                            {
                                rawResults.Add(resultIdentificator, FormatResult(attribute, unit));
                            }
                        }
                        attribute = measurementNode.ChildNodes[i].Attributes["lowerlimit"]?.Value;
                        // Reset to the link's own identifier, because the upper-limit branch may
                        // have replaced it with the _Max one.
                        resultIdentificator = linkIterator.Current.Value;
                        if (string.IsNullOrEmpty(attribute) == false)
                        {
                            resultIdentificator = CreateResultIdentificator(resultIdentificator.ToString() + "_Min");
                            if (resultIdentificator != MemoryStructure.ResultIdentificator.Unknown)
                            {
                                rawResults.Add(resultIdentificator, FormatResult(attribute, unit));
                            }
                        }
                    }

                    linkIterator.MoveNext();
                }
   
            }
            catch (Exception e)
            {
                // Any failure, such as a missing value or unit attribute or a duplicate key from
                // Add, discards everything collected so far and leaves an empty result.
                rawResults = new Dictionary<MemoryStructure.ResultIdentificator, string>();
            }
            return rawResults;
        }
    }
}
