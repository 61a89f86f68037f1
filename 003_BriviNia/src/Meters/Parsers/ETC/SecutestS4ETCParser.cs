/*
 * Builds a MemoryStructure tree from an XML export whose records sit under the first DATABASE
 * element, tagging measurements with the SecutestS4 meter model. ParseDocument hands each
 * top-level element to ParseNode, which picks a parser by element name. Each parser copies
 * attributes into a MemoryNode's parameters and recurses through ParseNode for child elements, so
 * the result keeps the XML nesting. MEASUREMENT elements become test sequences whose pass or fail
 * state is rolled up from their MEASUREMENT_STEP tests, and each step gets a result dictionary
 * from ParseMeasurement. Errors are mostly absorbed: an element that throws comes back as null and
 * is left out of its parent, and only ParseDocument logs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using BriviNia.Structures.Base;

namespace BriviNia.Meters.Parsers.ETC {
    /// <summary>
    /// Reads the XML recursively and keeps no state between documents apart from the linker and the
    /// device id list it shares with the base class.
    /// </summary>
    class SecutestS4ETCParser:ETCParserBase {

        #region Variables

        /// <summary>
        /// Looks up the test type for a step's function name and the result identificator for a
        /// parameter name, both for the SecutestS4 model. It is set once in the constructor and
        /// only read afterwards.
        /// </summary>
        protected ETCFieldIdLinker _linker;

        #endregion
        
        /// <summary>
        /// Ties the linker to the SecutestS4 model, so this parser only resolves names for that
        /// meter.
        /// </summary>
        public SecutestS4ETCParser() {
            _linker = new ETCFieldIdLinker(Meter.MeterModel.SecutestS4);
        }

        /// <summary>
        /// Returns null when anything throws. One example is a document without a DATABASE element,
        /// where databaseNode is null and the loop fails. The stack trace is logged before that
        /// null is returned.
        /// </summary>
        public override MemoryStructure ParseDocument(XmlDocument document) {
            try {
                var msDocument = new MemoryStructure();
                var databaseNode = document.SelectSingleNode("//DATABASE");
                List<MemoryNode> nodes = new List<MemoryNode>();
                // Only direct children of DATABASE are walked here. Deeper levels are reached by
                // the recursion inside each node parser.
                foreach (XmlNode xmlNode in databaseNode.ChildNodes) {
                    var node = ParseNode(xmlNode);
                    if (node != null) {
                        nodes.Add(node);
                    }
                }

                // A synthetic customer with no parameters collects every top-level record that is
                // not itself a customer. That way the structure's top level holds only customer
                // nodes.
                MemoryNode defaultCustomer = new MemoryNode();
                defaultCustomer.NodeType = MemoryStructure.NodeType.Customer;
                // Real customers keep their file order. The synthetic customer is appended after
                // all of them.
                foreach (var node in nodes) {
                    if (node.NodeType == MemoryStructure.NodeType.Customer) {
                        msDocument.MemoryNodes.Add(node);
                    }
                    else {
                        defaultCustomer.ChildNodes.Add(node);
                    }
                }

                // The synthetic customer is added only if it received at least one child. A file
                // holding nothing but customers therefore gets no empty extra node.
                if (defaultCustomer.ChildNodes.Count > 0) {
                    msDocument.MemoryNodes.Add(defaultCustomer);
                }

                return msDocument;

            }
            catch (Exception exp) {
                ProgramLog.LogError("SecutestS4ETCParser:ParseDocument Error: " + exp.StackTrace.ToString());
                return null;
            }
        }

        #region NodeParsers
        
        /// <summary>
        /// Any exception, including one thrown by ParsePlaneNode, which has no catch of its own,
        /// ends as null. Callers skip nulls, so a bad element drops together with its whole
        /// subtree. Unrecognised element names also return null.
        /// </summary>
        private MemoryNode ParseNode(XmlNode node) {
            try {

                MemoryNode msNode = null;

                switch (node.Name) {
                    case "CUSTOMER":
                        msNode = ParseCustomerNode(node);
                        break;
                    case "PROPERTY":
                        msNode = ParsePropertyNode(node);
                        break;
                    case "BUILDING":
                        msNode = ParseBuildingNode(node);
                        break;
                    case "PLANE":
                        msNode = ParsePlaneNode(node);
                        break;
                    case "GROUP":
                        msNode = ParseGroupNode(node);
                        break;
                    case "ROOM":
                        msNode = ParseRoomNode(node);
                        break;
                    case "TESTDEVICE":
                    case "DEVICE":
                        msNode = ParseDeviceNode(node);
                        break;
                    // The sequence's evaluation is derived from its direct TestMemoryNode
                    // children. Any FAIL wins at once. Otherwise a single PASS gives PASS, and
                    // SKIP stays when there are no tests or only SKIP and OTHER results. For
                    // example, [SKIP, PASS, OTHER] gives PASS, and [PASS, FAIL] gives FAIL.
                    case "MEASUREMENT":

                        msNode = ParseTestSequenceNode(node);

                        if (msNode != null) {

                            MemoryStructure.Evaluate measurementEvaluation = MemoryStructure.Evaluate.SKIP;

                            foreach (MemoryNode childNode in msNode.ChildNodes) {
                                if (childNode is TestMemoryNode) {
                                    if ((childNode as TestMemoryNode).Evaluation == MemoryStructure.Evaluate.FAIL) {
                                        measurementEvaluation = MemoryStructure.Evaluate.FAIL;
                                        break;
                                    }
                                    else {
                                        if ((childNode as TestMemoryNode).Evaluation == MemoryStructure.Evaluate.PASS &&
                                           measurementEvaluation == MemoryStructure.Evaluate.SKIP) {
                                            measurementEvaluation = MemoryStructure.Evaluate.PASS;
                                        }
                                    }
                                }
                            }

                            // Any evaluation already stored on the node is removed first, so the
                            // computed value replaces it instead of clashing with it in Add.
                            if (msNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Evaluation))
                                msNode.NodeParameters.Remove(MemoryStructure.NodeParameter.TestSequence_Evaluation);

                            msNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Evaluation, measurementEvaluation.ToString());

                        }

                        break;
                    case "MEASUREMENT_STEP":

                        msNode = ParseTestNode(node);

                        break;

                    default:

                        break;
                }

                return msNode;

            }
            catch (Exception) {
                return null;
            }
        }


        /// <summary>
        /// The txt and id attributes are required. If either is missing, .Value throws and the
        /// whole customer, with its subtree, becomes null.
        /// </summary>
        private MemoryNode ParseCustomerNode(XmlNode node) {

            try {

                MemoryNode msNode = new MemoryNode();
                msNode.NodeType = MemoryStructure.NodeType.Customer;

                msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Name, node.Attributes["txt"].Value);
                msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Id, node.Attributes["id"].Value);

                // The street attribute takes precedence over adress. Both are stored under the
                // same Customer_Street key, so at most one of them is kept.
                if (node.Attributes["street"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Street, node.Attributes["street"].Value);
                else if (node.Attributes["adress"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Street, node.Attributes["adress"].Value);
                    
                // In the same way, zip takes precedence over postcode for Customer_Zip.
                if (node.Attributes["zip"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Zip, node.Attributes["zip"].Value);
                else if (node.Attributes["postcode"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Zip, node.Attributes["postcode"].Value);
                
                if (node.Attributes["city"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_City, node.Attributes["city"].Value);

                // Children are parsed through ParseNode, so a customer can hold any element type
                // the dispatcher knows.
                foreach (XmlNode xmlNode in node.ChildNodes) {
                    var childNode = ParseNode(xmlNode);
                    if (childNode != null) {
                        msNode.ChildNodes.Add(childNode);
                    }
                }

                return msNode;
            }
            catch (Exception) {
                return null;
            }
        }

        /// <summary>
        /// Has no try block of its own. A missing txt or id throws up to ParseNode, which turns the
        /// plane into null.
        /// </summary>
        private MemoryNode ParsePlaneNode(XmlNode node) {

            MemoryNode msNode = new MemoryNode();
            msNode.NodeType = MemoryStructure.NodeType.Plane;

            msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Property_Name, node.Attributes["txt"].Value);
            msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Property_Id, node.Attributes["id"].Value);

            foreach (XmlNode xmlNode in node.ChildNodes) {
                var childNode = ParseNode(xmlNode);
                if (childNode != null) {
                    msNode.ChildNodes.Add(childNode);
                }
            }

            return msNode;
        }

        /// <summary>
        /// Only txt and id are required. The adress, zip and city attributes are copied when
        /// present, as raw strings.
        /// </summary>
        private MemoryNode ParsePropertyNode(XmlNode node) {

            try {

                MemoryNode msNode = new MemoryNode();
                msNode.NodeType = MemoryStructure.NodeType.Property;

                msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Property_Name, node.Attributes["txt"].Value);
                msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Property_Id, node.Attributes["id"].Value);

                if (node.Attributes["adress"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Property_Address, node.Attributes["adress"].Value);
                if (node.Attributes["zip"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Property_Zip, node.Attributes["zip"].Value);
                if (node.Attributes["city"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Property_City, node.Attributes["city"].Value);

                foreach (XmlNode xmlNode in node.ChildNodes) {
                    var childNode = ParseNode(xmlNode);
                    if (childNode != null) {
                        msNode.ChildNodes.Add(childNode);
                    }
                }

                return msNode;
            }
            catch (Exception) {
                return null;
            }

        }

        /// <summary>
        /// Apart from the required txt and id, each optional attribute is copied as it stands,
        /// without parsing or unit handling. A missing one simply leaves its parameter out.
        /// </summary>
        private MemoryNode ParseBuildingNode(XmlNode node) {

            try {

                MemoryNode msNode = new MemoryNode();
                msNode.NodeType = MemoryStructure.NodeType.Building;

                msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Name, node.Attributes["txt"].Value);
                msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Id, node.Attributes["id"].Value);

                if (node.Attributes["street"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Street, node.Attributes["street"].Value);
                if (node.Attributes["zip"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Zip, node.Attributes["zip"].Value);
                if (node.Attributes["city"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Building_City, node.Attributes["city"].Value);
                if (node.Attributes["mains"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Mains, node.Attributes["mains"].Value);
                if (node.Attributes["mainsvoltage"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Building_MainsVoltage, node.Attributes["mainsvoltage"].Value);
                if (node.Attributes["mainsfrequency"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Building_MainsFrequency, node.Attributes["mainsfrequency"].Value);
                if (node.Attributes["meternumber"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Building_MeterNumber, node.Attributes["meternumber"].Value);
                if (node.Attributes["meterreading"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Building_MeterReading, node.Attributes["meterreading"].Value);

                foreach (XmlNode xmlNode in node.ChildNodes) {
                    var childNode = ParseNode(xmlNode);
                    if (childNode != null) {
                        msNode.ChildNodes.Add(childNode);
                    }
                }

                return msNode;
            }
            catch (Exception) {
                return null;
            }
        }

        private MemoryNode ParseGroupNode(XmlNode node) {
            try {

                return null;
            }
            catch (Exception) {
                return null;
            }
        }

        /// <summary>
        /// Dimensions and flooring details are kept as the attribute strings. Nothing is converted
        /// to numbers here.
        /// </summary>
        private MemoryNode ParseRoomNode(XmlNode node) {

            try {

                MemoryNode msNode = new MemoryNode();
                msNode.NodeType = MemoryStructure.NodeType.Room;

                msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Name, node.Attributes["txt"].Value);
                msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Id, node.Attributes["id"].Value);

                if (node.Attributes["length"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Length, node.Attributes["length"].Value);
                if (node.Attributes["width"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Width, node.Attributes["width"].Value);
                if (node.Attributes["height"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Height, node.Attributes["height"].Value);
                if (node.Attributes["areanet"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Areanet, node.Attributes["areanet"].Value);
                if (node.Attributes["volumenet"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Volumenet, node.Attributes["volumenet"].Value);
                if (node.Attributes["flooringtype"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Room_FlooringType, node.Attributes["flooringtype"].Value);
                if (node.Attributes["flooringmanufacturer"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Room_FlooringManufacturer, node.Attributes["flooringmanufacturer"].Value);
                if (node.Attributes["flooringidentity"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Room_FlooringIdentity, node.Attributes["flooringidentity"].Value);
                if (node.Attributes["flooringcolor"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Room_FlooringColor, node.Attributes["flooringcolor"].Value);

                foreach (XmlNode xmlNode in node.ChildNodes) {
                    var childNode = ParseNode(xmlNode);
                    if (childNode != null) {
                        msNode.ChildNodes.Add(childNode);
                    }
                }

                return msNode;

            }
            catch (Exception) {
                return null;
            }
        }

        /// <summary>
        /// The device's txt and id are required. A device element throws the same way whether it is
        /// named DEVICE or TESTDEVICE.
        /// </summary>
        private MemoryNode ParseDeviceNode(XmlNode node) {

            try {

                MemoryNode msNode = new MemoryNode();
                msNode.NodeType = MemoryStructure.NodeType.Device;

                msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Name, node.Attributes["txt"].Value);
                msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Id, node.Attributes["id"].Value);

                // The check runs before the id is added to the inherited deviceNodeIds list.
                // Swapping the two lines would put the current id into the list before it is
                // checked.
                CheckIfDeviceNodeIdRepeatInETCFile(node.Attributes["id"].Value);
                deviceNodeIds.Add(node.Attributes["id"].Value);

                if (node.Attributes["type"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Type, node.Attributes["type"].Value);
                if (node.Attributes["info"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Information, node.Attributes["info"].Value);
                if (node.Attributes["manufacturer"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Manufacturer, node.Attributes["manufacturer"].Value);
                if (node.Attributes["calibdate"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Device_CalibrationDate, node.Attributes["calibdate"].Value);
                if (node.Attributes["serialno"] != null)
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Device_SerialNumber, node.Attributes["serialno"].Value);

                // Cost centre and department share one try block. If costcentre is missing,
                // neither is stored. If only department is missing, the cost centre stays and the
                // device is still kept.
                try {
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Device_CostCentre, node.Attributes["costcentre"].Value);
                    msNode.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Department, node.Attributes["department"].Value);
                }
                catch (Exception) { }

                // Child elements of a device, usually MEASUREMENT, are parsed recursively into
                // test sequences.
                foreach (XmlNode xmlNode in node.ChildNodes) {
                    var childNode = ParseNode(xmlNode);
                    if (childNode != null) {
                        msNode.ChildNodes.Add(childNode);
                    }
                }

                return msNode;
            }
            catch (Exception) {
                return null;
            }
        }


        /// <summary>
        /// Turns one CLASSIFICATION element into a single parameter pair, or null when the name or
        /// value is empty or not recognised. A missing name or value attribute throws here. That
        /// exception reaches the catch in ParseTestSequenceNode and drops the whole sequence.
        /// </summary>
        private KeyValuePair<MemoryStructure.NodeParameter, string>? ParseClassification(XmlNode node) {
            if (node.Name != "CLASSIFICATION")
                return null;

            string name = node.Attributes["name"].Value;
            string value = node.Attributes["value"].Value;

            if (string.IsNullOrEmpty(name))
                return null;
            if (string.IsNullOrEmpty(value))
                return null;

            switch (name) {
                // For this name, each value code maps to the name string of a ProtectionClass
                // member. For example, name TS1003 with value TS1007 yields
                // (TestSequence_ProtectionClass, "SECOND"). Any other value gives null.
                case "TS1003":
                    switch (value) {
                        case "TS1006":
                            return new KeyValuePair<MemoryStructure.NodeParameter, string>(MemoryStructure.NodeParameter.TestSequence_ProtectionClass, MemoryStructure.ProtectionClass.FIRST.ToString());
                        case "TS1007":
                            return new KeyValuePair<MemoryStructure.NodeParameter, string>(MemoryStructure.NodeParameter.TestSequence_ProtectionClass, MemoryStructure.ProtectionClass.SECOND.ToString());
                        case "TS1008":
                            return new KeyValuePair<MemoryStructure.NodeParameter, string>(MemoryStructure.NodeParameter.TestSequence_ProtectionClass, MemoryStructure.ProtectionClass.THIRD.ToString());
                        case "TS1009":
                            return new KeyValuePair<MemoryStructure.NodeParameter, string>(MemoryStructure.NodeParameter.TestSequence_ProtectionClass, MemoryStructure.ProtectionClass.FIRST_WITH_SECOND.ToString());
                        case "TS1010":
                            return new KeyValuePair<MemoryStructure.NodeParameter, string>(MemoryStructure.NodeParameter.TestSequence_ProtectionClass, MemoryStructure.ProtectionClass.FIRST_WITH_THIRD.ToString());
                        case "TS1011":
                            return new KeyValuePair<MemoryStructure.NodeParameter, string>(MemoryStructure.NodeParameter.TestSequence_ProtectionClass, MemoryStructure.ProtectionClass.SECOND_WITH_THIRD.ToString());
                        case "TS1012":
                            return new KeyValuePair<MemoryStructure.NodeParameter, string>(MemoryStructure.NodeParameter.TestSequence_ProtectionClass, MemoryStructure.ProtectionClass.FIRST_SECOND_THIRD.ToString());
                        default:
                            return null;
                    }
                // For these two names the value code is passed through RequestLanguageData, and
                // whatever string that returns is stored unchanged.
                case "TS1004":
                    return new KeyValuePair<MemoryStructure.NodeParameter, string>(MemoryStructure.NodeParameter.TestSequence_MeasurementMode, RequestLanguageData(value));
                case "TS1005":
                    return new KeyValuePair<MemoryStructure.NodeParameter, string>(MemoryStructure.NodeParameter.TestSequence_Connection, RequestLanguageData(value));
                default:
                    return null;
            }
        }


        /// <summary>
        /// Virtual, so a derived parser can replace how sequences are read. ParseNode computes the
        /// evaluation after this method returns, whichever version runs.
        /// </summary>
        protected virtual MemoryNode ParseTestSequenceNode(XmlNode node) {

            try {
                MemoryNode msNode = new MemoryNode();
                msNode.NodeType = MemoryStructure.NodeType.TestSequence;

                // The tester, sequence_name and time attributes are required. Without any one of
                // them the sequence comes back as null.
                msNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Tester, node.Attributes["tester"].Value);
                msNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_SequenceName, node.Attributes["sequence_name"].Value);
                msNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Time, node.Attributes["time"].Value);
                // The meter model is fixed to SecutestS4 and is not read from the file.
                msNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_UsedMeter, Meter.MeterModel.SecutestS4.ToString());

                // CLASSIFICATION children become parameters on the sequence itself. Every other
                // child goes through ParseNode, which is how MEASUREMENT_STEP elements become test
                // children.
                foreach (XmlNode xmlNode in node.ChildNodes) {
                    if (xmlNode.Name == "CLASSIFICATION") {
                        var pair = ParseClassification(xmlNode);

                        if (pair != null) {
                            msNode.NodeParameters.Add(pair.Value.Key, pair.Value.Value);
                        }
                    }
                    else {
                        var childNode = ParseNode(xmlNode);
                        if (childNode != null) {
                            msNode.ChildNodes.Add(childNode);
                        }
                    }
                }

                return msNode;

            }
            catch (Exception) {
                return null;
            }
        }

        /// <summary>
        /// Returns null for steps whose function the linker cannot map, and for steps missing the
        /// function, passed or txt attribute. ParseNode passes that null on, so such steps are not
        /// added to the sequence and take no part in its evaluation.
        /// </summary>
        private MemoryNode ParseTestNode(XmlNode node) {

            try {

                var testMemoryNode = new TestMemoryNode();

                string testFunction = node.Attributes["function"].Value;

                testMemoryNode.NodeType = MemoryStructure.NodeType.Test;

                testMemoryNode.TestType = _linker.GetMeasurementType(testFunction);

                if (testMemoryNode.TestType == MemoryStructure.TestType.Unknown) {
                    //skip unknown tests
                    return null;
                }

                // The passed codes are read literally: "0" is PASS, "1" is FAIL and "2" is SKIP.
                // Any other text, including an empty string, becomes OTHER, which counts neither
                // as PASS nor as FAIL in the sequence roll-up.
                string evaluation = node.Attributes["passed"].Value;
                MemoryStructure.Evaluate evaluate = MemoryStructure.Evaluate.SKIP;
                switch (evaluation) {
                    case "0":
                        evaluate = MemoryStructure.Evaluate.PASS;
                        break;
                    case "1":
                        evaluate = MemoryStructure.Evaluate.FAIL;
                        break;
                    case "2":
                        evaluate = MemoryStructure.Evaluate.SKIP;
                        break;
                    default:
                        evaluate = MemoryStructure.Evaluate.OTHER;
                        break;
                }
                testMemoryNode.Evaluation = evaluate;

                // A name that starts with TS is treated as a lookup key for RequestLanguageData.
                // If the lookup returns null or empty, the raw text is kept as the name.
                string name = node.Attributes["txt"].Value;
                if (name.StartsWith("TS")) {
                    string nameT = RequestLanguageData(name);
                    if (!string.IsNullOrEmpty(nameT)) {
                        name = nameT;
                    }
                }
                testMemoryNode.NodeParameters.Add(MemoryStructure.NodeParameter.Test_Name, name);

                // ParseMeasurement gets the resolved TestType, because both the parsing branch and
                // the result identificators depend on it.
                testMemoryNode.MeasurementResults = ParseMeasurement(node, testMemoryNode.TestType);

                return testMemoryNode;

            }
            catch (Exception) {
                return null;
            }
        }


        /// <summary>
        /// Builds a map from result identificator to display string for one step. An identificator
        /// can appear only once, because Dictionary.Add throws on a duplicate key.
        /// </summary>
        private Dictionary<MemoryStructure.ResultIdentificator, string> ParseMeasurement(XmlNode measurementNode, MemoryStructure.TestType testType) {

            Dictionary<MemoryStructure.ResultIdentificator, string> measurementResult = new Dictionary<MemoryStructure.ResultIdentificator, string>();

            MemoryStructure.ResultIdentificator resId;
            string value;
            string unit;
            string significantPlaces;
            string siVal;

            // Visual inspections take a separate path. Only SIGHT_CHECK children are read, and any
            // PARAM or TUPLE children are ignored.
            if (testType == MemoryStructure.TestType.VisualInspection) {

                string questions = string.Empty;
                string answers = string.Empty;

                foreach (XmlNode node in measurementNode.ChildNodes) {

                    if (node.Name == "SIGHT_CHECK") {
                        // A missing question or answer attribute is not caught in this branch. It
                        // escapes to ParseTestNode, which then drops the whole step.
                        questions += node.Attributes["question"].Value + Convert.ToChar(1);
                        answers += (node.Attributes["answer"].Value != "0" ? bool.FalseString : bool.TrueString) + Convert.ToChar(1);
                    }
                }

                measurementResult.Add(MemoryStructure.ResultIdentificator.VisualInspection_Checked, questions);
                measurementResult.Add(MemoryStructure.ResultIdentificator.VisualInspection_Results, answers);

                return measurementResult;
            }

            // Each child has its own try block, so a bad PARAM or TUPLE is skipped while earlier
            // results stay. Entries a TUPLE added before it threw also remain in the result.
            foreach (XmlNode node in measurementNode.ChildNodes) {
                try {
                    switch (node.Name) {

                        // A non-empty value_str is used as a text result. Only when it is empty
                        // are the numeric value, unit, precision and si attributes read and passed
                        // to FormatResult. A missing value_str attribute throws, and the whole
                        // PARAM is skipped.
                        case "PARAM":
                            resId = _linker.GetResultId(testType, node.Attributes["txt"].Value);

                            value = node.Attributes["value_str"].Value;
                            if (string.IsNullOrEmpty(value)) {
                                unit = node.Attributes["unit"].Value;
                                value = node.Attributes["value"].Value;
                                significantPlaces = node.Attributes["precision"].Value;
                                siVal = node.Attributes["si"].Value;

                                value = FormatResult(value, unit, siVal, significantPlaces);
                            }
                            else {
                                // Text values that start with TS are translated through
                                // RequestLanguageData, and the raw text is kept if the translation
                                // comes back null or empty.
                                if (value.StartsWith("TS")) {
                                    string valueT = RequestLanguageData(value);
                                    if (!string.IsNullOrEmpty(valueT)) {
                                        value = valueT;
                                    }
                                }
                            }

                            // Parameters whose name the linker cannot resolve are dropped. A
                            // second PARAM resolving to an identificator already present throws in
                            // Add and is skipped.
                            if (resId != MemoryStructure.ResultIdentificator.Unknown) {
                                measurementResult.Add(resId, value);
                            }
                            break;

                        // The duration is stored once per TUPLE under the test type's Duration
                        // identificator, formatted in seconds. A second TUPLE in the same step
                        // fails on this duplicate key, and all of its values are lost.
                        case "TUPLE":

                            //get and add the duration of the tuple
                            string duration = node.Attributes["duration"].Value;

                            resId = CreateResultIdentificator(testType, "Duration");
                            if (resId != MemoryStructure.ResultIdentificator.Unknown) {
                                measurementResult.Add(resId, FormatResult(duration, "s"));
                            }
                            //end duration adding

                            foreach (XmlElement element in node.ChildNodes) {
                                // Each element's own value is formatted with its unit, precision
                                // and si, and stored under the identificator the linker returns
                                // for its name attribute.
                                resId = _linker.GetResultId(testType, element.Attributes["name"].Value);
                                unit = element.Attributes["unit"].Value;
                                value = element.Attributes["value"].Value;
                                significantPlaces = element.Attributes["precision"].Value;
                                siVal = element.Attributes["si"].Value;

                                value = FormatResult(value, unit, siVal, significantPlaces);

                                if (resId != MemoryStructure.ResultIdentificator.Unknown) {
                                    measurementResult.Add(resId, value);
                                }

                                // A child element holds a limit value. It is formatted with the
                                // parent element's unit, precision and si, and then stored under
                                // the parent's identificator name with _Max or _Min appended.
                                if (element.HasChildNodes) {
                                    XmlElement xmlElement = (XmlElement)element.FirstChild;

                                    value = xmlElement.Attributes["value"].Value;
                                    significantPlaces = element.Attributes["precision"].Value;
                                    siVal = element.Attributes["si"].Value;

                                    value = FormatResult(value, unit, siVal, significantPlaces);

                                    int rangeInt;
                                    // This break belongs to the foreach, not to a switch. A range
                                    // that is not an integer therefore ends processing of the
                                    // remaining elements of this tuple.
                                    if (!int.TryParse(xmlElement.Attributes["range"].Value, out rangeInt))
                                        break;

                                    // The integer range is cast straight to LimitSign, so values
                                    // outside the enum still reach the switch and land in the
                                    // default branch.
                                    MemoryStructure.LimitSign limitSign = (MemoryStructure.LimitSign)rangeInt;

                                    // The continue statements move on to the next tuple element. A
                                    // None range stores no limit, and the Lesser family is stored
                                    // as a maximum. Every other sign, including unnamed values, is
                                    // stored as a minimum.
                                    switch (limitSign) {
                                        case MemoryStructure.LimitSign.None:
                                            continue;
                                        case MemoryStructure.LimitSign.Lesser:
                                        case MemoryStructure.LimitSign.LesserOrEqual:
                                        case MemoryStructure.LimitSign.AbsLesser:
                                        case MemoryStructure.LimitSign.AbsLesserOrEqual:
                                            //max
                                            string s = resId.ToString();
                                            resId = CreateResultIdentificator(s + "_Max");
                                            if (resId == MemoryStructure.ResultIdentificator.Unknown) {
                                                continue;
                                            }

                                            measurementResult.Add(resId, value);
                                            continue;
                                        default:
                                            //min
                                            resId = CreateResultIdentificator(resId.ToString() + "_Min");
                                            if (resId != MemoryStructure.ResultIdentificator.Unknown) {
                                                measurementResult.Add(resId, value);
                                            }
                                            break;
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception) {
                }
            }

            // Results come back as formatted strings keyed by identificator. Elements whose names
            // could not be resolved are absent.
            return measurementResult;
        }

        #endregion
    }
}
