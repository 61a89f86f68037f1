/*
 * Converts SecutestS4 data between an XML export and the program's MemoryNode tree in both
 * directions, and reads the meter's semicolon-separated version reply. ParseDocument creates a
 * FieldIdLinker and a fresh MemoryStructure, then walks the children of DATABASE through
 * ParseNode(XmlNode), which dispatches on the element name to a reader for each level; each reader
 * calls ParseNode again for its own children, so the tree mirrors the XML nesting, and the result
 * is published through Structure and the completed or error event. Test steps depend on _linker,
 * so those readers only work after ParseDocument has set it, and each step reached advances the
 * progress event. ParseStructure goes the other way, writing Customer nodes and their descendants
 * through ParseNode(MemoryNode, XmlNode). Failures are absorbed locally: an element whose reader
 * throws comes back as null and is left out of its parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using BriviNia.Structures.Base;
using BriviNia.Meters.Parsers;

namespace BriviNia.Meters
{
    /// <summary>
    /// Meter parser for the SecutestS4 model. Members it uses but does not declare, such as
    /// _isMarkedForAbort, RequestLanguageData, FormatResult, CreateResultIdentificator and the
    /// Raise methods, are inherited.
    /// </summary>
    class SecutestS4Parser : ParserBase
    {
        /// <summary>
        /// Maps meter function names to TestType and parameter names to ResultIdentificator.
        /// ParseDocument creates it, so ParseTestNode and ParseMeasurement depend on ParseDocument
        /// having run first.
        /// </summary>
        private FieldIdLinker _linker;
        /// <summary>
        /// Holds the tree built by ParseDocument, which replaces it with a new instance on each
        /// call. The Structure property reads and writes this same field.
        /// </summary>
        private MemoryStructure _structure = null;
        /// <summary>
        /// Denominator for progress: the number of MEASUREMENT_STEP elements anywhere in the parsed
        /// document, forced to at least 1.
        /// </summary>
        private int _totalMeasurementNodes;
        /// <summary>
        /// Incremented once for each MEASUREMENT_STEP that ParseNode reaches, whether or not that
        /// step yields a test node. ParseDocument sets only the total, not this count.
        /// </summary>
        private int _parsedMeasurementNodesCount;

        #region Properties

        /// <summary>
        /// The same model value is passed to FieldIdLinker when ParseDocument starts.
        /// </summary>
        public override Meter.MeterModel MeterModel
        {
            get { return Meter.MeterModel.SecutestS4; }
        }

        /// <summary>
        /// Accepts a reply only if its ASCII text splits into more than three semicolon-separated
        /// fields. For example, "a;b;c;d" (four fields) is kept whole in RawData, while "a;b;c"
        /// returns null. No field is interpreted here.
        /// </summary>
        public override MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            MeterBasicInformation basicInformation = new MeterBasicInformation();

            // Convert response to text
            string response = Encoding.ASCII.GetString(data);

            // Check for valid data
            string[] splitted = response.Split(new char[] { ';' });

            if (splitted.Length > 3)
            {
                basicInformation.RawData = response;
                return basicInformation;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Reads fields from the RawData stored by ParseVersionFrame, so RawData must already be
        /// set. Serial number and software version are fields 3 and 4 counted from zero, so they
        /// need at least five fields: "a;b;c;SN;FW" sets SN and FW, while a four-field reply that
        /// ParseVersionFrame accepted sets only MeterName.
        /// </summary>
        public override void ParseBasicInformationAccordingToModel(MeterBasicInformation basicInformation)
        {
            string[] splitted = basicInformation.RawData.Split(new char[] { ';' });
            // MeterName is set even when the field count check below fails.
            basicInformation.MeterName = Meter.MeterModel.SecutestS4.ToString();

            if (splitted.Length > 4)
            {
                basicInformation.SerialNumber = splitted[3];
                basicInformation.SoftwareVersion = splitted[4];
            }
        }

        /// <summary>
        /// After ParseDocument completes, this holds the parsed tree. ParseStructure does not read
        /// it, since it takes its structure as an argument.
        /// </summary>
        public override MemoryStructure Structure
        {
            get { return _structure; }
            set { _structure = value; }
        }

        #endregion

        #region Structure specific methods

        /// <summary>
        /// Builds an export document from a MemoryStructure. It writes fixed SECUTEST,
        /// TESTDEVICELIST/TESTDEVICE and DATABASE scaffolding, then one CUSTOMER element under
        /// DATABASE for each top-level Customer node, with that node's descendants below it.
        /// Top-level nodes of other types are not written. If validation fails, it raises the
        /// operation error and returns null.
        /// </summary>
        public XmlDocument ParseStructure(MemoryStructure structure)
        {
            // IsStructureValid returns true for every input.
            if (IsStructureValid(structure) == false)
            {
                RaiseOperationError();
                return null;
            }

            XmlDocument doc = new XmlDocument();
            // The root and device attributes are created with no value and stay empty in the
            // output.
            XmlNode rootNode = doc.CreateNode(XmlNodeType.Element, "SECUTEST", "");
            rootNode.Attributes.Append(doc.CreateAttribute("version"));
            rootNode.Attributes.Append(doc.CreateAttribute("date"));
            rootNode.Attributes.Append(doc.CreateAttribute("language"));
            rootNode.Attributes.Append(doc.CreateAttribute("country"));
            rootNode.Attributes.Append(doc.CreateAttribute("etcversion"));
            doc.AppendChild(rootNode);

            XmlNode deviceListNode = doc.CreateNode(XmlNodeType.Element, "TESTDEVICELIST", "");
            rootNode.AppendChild(deviceListNode);

            XmlNode testDeviceNode = doc.CreateNode(XmlNodeType.Element, "TESTDEVICE", "");
            testDeviceNode.Attributes.Append(doc.CreateAttribute("manufacturer"));
            testDeviceNode.Attributes.Append(doc.CreateAttribute("type"));
            testDeviceNode.Attributes.Append(doc.CreateAttribute("orderno"));
            testDeviceNode.Attributes.Append(doc.CreateAttribute("serialno"));
            testDeviceNode.Attributes.Append(doc.CreateAttribute("firmware"));
            testDeviceNode.Attributes.Append(doc.CreateAttribute("hardware"));
            testDeviceNode.Attributes.Append(doc.CreateAttribute("calibdate"));
            testDeviceNode.Attributes.Append(doc.CreateAttribute("protocol"));
            testDeviceNode.Attributes.Append(doc.CreateAttribute("adjustmentdate"));
            testDeviceNode.Attributes.Append(doc.CreateAttribute("recalibdate"));
            testDeviceNode.Attributes.Append(doc.CreateAttribute("xml"));
            deviceListNode.AppendChild(testDeviceNode);

            XmlNode databaseNode = doc.CreateNode(XmlNodeType.Element, "DATABASE", "");
            XmlAttribute databaseVersionAttr = doc.CreateAttribute("version");
            // DATABASE carries the fixed version string "0.1.2". ParseDocument only locates this
            // element and does not read the attribute.
            databaseVersionAttr.Value = "0.1.2";
            databaseNode.Attributes.Append(databaseVersionAttr);
            rootNode.AppendChild(databaseNode);

            // The CUSTOMER element is attached before its children are visited, so ParseNode can
            // hang nested elements under the parent it is given.
            foreach (MemoryNode node in structure.MemoryNodes)
            {
                if (node.NodeType == MemoryStructure.NodeType.Customer)
                {
                    XmlElement customerNode = ParseCustomerNode(node, doc);
                    XmlNode child = databaseNode.AppendChild(customerNode);

                    if (node.ChildNodes != null && node.ChildNodes.Count > 0)
                    {
                        foreach(MemoryNode n in node.ChildNodes)
                        {
                            // ParseNode already appends the element it returns to child.
                            // XmlNode.AppendChild removes a node that is already in the tree
                            // before inserting it, so appending it again here leaves a single copy
                            // in the same place.
                            XmlElement childNode = ParseNode(n, child);

                            if (childNode != null)
                            {
                                child.AppendChild(childNode);
                            }                            
                        }
                    }
                }
            }

            return doc;
        }

        /// <summary>
        /// Returns true for every structure, so ParseStructure never takes its error branch.
        /// </summary>
        private bool IsStructureValid(MemoryStructure structure)
        {
            return true;
        }

        /// <summary>
        /// Reports false if the node or any descendant is a Circuit, DistributionCabinet, Group or
        /// RCD node, and true otherwise. Children are checked depth first, and the scan stops at
        /// the first failing one.
        /// </summary>
        private bool IsNodeValid(MemoryNode node)
        {
            bool valid = ((node.NodeType == MemoryStructure.NodeType.Circuit) ||
                          (node.NodeType == MemoryStructure.NodeType.DistributionCabinet) ||
                          (node.NodeType == MemoryStructure.NodeType.Group) ||
                          (node.NodeType == MemoryStructure.NodeType.RCD)) == false;

            // A leaf node's result is decided by its own type alone.
            if (valid && node.ChildNodes != null && node.ChildNodes.Count > 0)
            {
                foreach (MemoryNode childNode in node.ChildNodes)
                {
                    valid = IsNodeValid(childNode);

                    if (valid == false)
                    {
                        break;
                    }
                }
            }

            return valid;
        }

        /// <summary>
        /// Turns one MemoryNode into an XML element, attaches it to parentNode itself and returns
        /// it, or returns null. Device nodes are written without their children, and other mapped
        /// types recurse with the new element as parent. Types with no element here, such as
        /// TestSequence or Test, are skipped, but their children are attached directly to
        /// parentNode: a Room holding a TestSequence that holds a Device yields ROOM containing
        /// TESTDEVICE.
        /// </summary>
        private XmlElement ParseNode(MemoryNode node, XmlNode parentNode)
        {
            XmlElement element = null;

            switch (node.NodeType)
            {
                case MemoryStructure.NodeType.Building:
                    // Every builder is given parentNode's owner document, so the elements it
                    // creates can be appended to parentNode.
                    element = ParseBuildingNode(node, parentNode.OwnerDocument);
                    break;
                case MemoryStructure.NodeType.Customer:
                    element = ParseCustomerNode(node, parentNode.OwnerDocument);
                    break;
                case MemoryStructure.NodeType.Device:
                    element = ParseDeviceNode(node, parentNode.OwnerDocument);
                    break;
                case MemoryStructure.NodeType.Group:
                    element = ParseGroupNode(node, parentNode.OwnerDocument);
                    break;
                case MemoryStructure.NodeType.Property:
                    element = ParsePropertyNode(node, parentNode.OwnerDocument);
                    break;
                case MemoryStructure.NodeType.Room:
                    element = ParseRoomNode(node, parentNode.OwnerDocument);
                    break;
                case MemoryStructure.NodeType.Plane:
                    element = ParsePlaneNode(node, parentNode.OwnerDocument);
                    break;
                default:
                    element = null; 
                    break;
            }

            // Non-device elements keep their subtree below them. The recursive calls append their
            // own results, so their return values are not needed here.
            if (element != null && node.NodeType != MemoryStructure.NodeType.Device)
            {
                XmlNode child = parentNode.AppendChild(element);

                if (node.ChildNodes != null && node.ChildNodes.Count > 0)
                {
                    foreach (MemoryNode n in node.ChildNodes)
                    {
                        ParseNode(n, child);
                    }
                }

                return element;
            }
            else if (element != null)
            {
                // A Device element is attached without visiting its child nodes, so nothing stored
                // under a device is exported.
                parentNode.AppendChild(element);
                return element;
            }
            else if (node.ChildNodes != null && node.ChildNodes.Count > 0)
            {
                // This node type has no element, so its children are attached to the same
                // parentNode, which flattens this level out of the output. The second AppendChild
                // on a returned element leaves it where it already is.
                foreach (MemoryNode n in node.ChildNodes)
                {
                    XmlElement childNode = ParseNode(n, parentNode);

                    if (childNode != null)
                    {
                        parentNode.AppendChild(childNode);
                    }
                }

                // Returning null tells the caller there is nothing further to attach, since any
                // children have already been attached.
                return null;
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region Document parsing methods

        /// <summary>
        /// Reads a SecutestS4 XML export into a new MemoryStructure and reports the outcome through
        /// RaiseOperationCompleted or RaiseOperationError. Any exception escaping the walk, such as
        /// the NullReferenceException from a document without a DATABASE element, is logged and
        /// reported as an error, leaving _structure set to the new instance.
        /// </summary>
        public void ParseDocument(XmlDocument doc)
        {
            try
            {
                // The linker and structure are recreated on every call, so the node readers below
                // use this document's linker and results from an earlier call are dropped.
                _linker = new FieldIdLinker(Meter.MeterModel.SecutestS4);
                _structure = new MemoryStructure();

                // The //DATABASE XPath returns the first DATABASE element anywhere in the
                // document. Only its direct children are treated as top-level entries.
                XmlNode databaseNode = doc.SelectSingleNode("//DATABASE");

                // Counts every MEASUREMENT_STEP in the whole document, including steps outside
                // DATABASE and steps under elements that fail to parse before their children are
                // read, so progress can finish below 100 percent.
                _totalMeasurementNodes = doc.GetElementsByTagName("MEASUREMENT_STEP").Count;

                if (_totalMeasurementNodes <= 0)
                { // zero division control
                    _totalMeasurementNodes = 1;
                }

                // Top-level results are buffered so that customers and other entries can be split
                // only after the whole DATABASE has been read.
                List<MemoryNode> measurementStructures = new List<MemoryNode>();

                // The abort flag is checked only between top-level children, so a subtree that has
                // started is parsed to the end before an abort takes effect.
                foreach (XmlNode measurement in databaseNode.ChildNodes)
                {
                    if (_isMarkedForAbort)
                    {
                        break;
                    }

                    // Null results are dropped. They come from unrecognised names, such as text or
                    // comment nodes, and from elements that failed to parse.
                    MemoryNode node = ParseNode(measurement);
                    if(node != null)
                    {
                        measurementStructures.Add(node);
                    }                    
                }

                // Top-level entries that are not customers, for example a BUILDING or MEASUREMENT
                // placed directly under DATABASE, are collected under one synthetic Customer node
                // with no parameters. This way every root in MemoryNodes is a Customer.
                MemoryNode parentNode = new MemoryNode();
                parentNode.NodeType = MemoryStructure.NodeType.Customer;

                foreach (MemoryNode node in measurementStructures)
                {
                    if (node.NodeType == MemoryStructure.NodeType.Customer)
                    {
                        _structure.MemoryNodes.Add(node);
                    }
                    else
                    {
                        parentNode.ChildNodes.Add(node);
                    }
                }

                // The synthetic customer is added only when something was placed under it, and it
                // comes after all real customers.
                if (parentNode.ChildNodes.Count > 0)
                {
                    _structure.MemoryNodes.Add(parentNode);
                }

                // After an abort, the entries parsed before it remain in _structure, but the
                // outcome is reported as an error.
                if (_isMarkedForAbort == true)
                {
                    RaiseOperationError();
                }
                else
                {
                    RaiseOperationCompleted();
                }
            }
            catch (Exception exc)
            {
                // Only the stack trace is written to the log, not the exception message.
                ProgramLog.LogError("SecutestS4:ParseDocument Error: " + exc.StackTrace.ToString());
                RaiseOperationError();
            }
        }

        /// <summary>
        /// Returns the stored parameter text, or an empty string when the key is absent or the
        /// lookup throws. This lets the XML builders write every attribute, leaving it empty when
        /// the value is unknown.
        /// </summary>
        private string TryGetNodeParameter(MemoryNode node, MemoryStructure.NodeParameter param)
        {
            try
            {
                return node.NodeParameters.ContainsKey(param) ? node.NodeParameters[param] : String.Empty;
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Dispatches one XML element by name to its reader. The readers call back into this method
        /// for their children, so the recursion follows the XML nesting. It returns null for
        /// unlisted names and for any exception, and the caller then leaves that element out.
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
                    case "PROPERTY":
                        memoryNode = ParsePropertyNode(node);
                        break;
                    case "BUILDING":
                        memoryNode = ParseBuildingNode(node);
                        break;
                    case "PLANE":
                        memoryNode = ParsePlaneNode(node);
                        break;
                    case "GROUP":
                        memoryNode = ParseGroupNode(node);
                        break;
                    case "ROOM":
                        memoryNode = ParseRoomNode(node);
                        break;
                    // TESTDEVICE, the name ParseStructure writes for devices, and DEVICE are read
                    // the same way.
                    case "TESTDEVICE":
                    case "DEVICE":
                        memoryNode = ParseDeviceNode(node);
                        break;
                    case "MEASUREMENT":
                        memoryNode = ParseTestSequenceNode(node);

                        if (memoryNode != null)
                        { // Search test sequence nodes for a verdict
                            // The overall verdict is taken over the direct Test children. Any FAIL
                            // wins; otherwise any PASS gives PASS; otherwise the result is SKIP,
                            // and OTHER counts as neither. For example, PASS, SKIP, PASS gives
                            // PASS; PASS, FAIL gives FAIL; and only SKIP or OTHER gives SKIP.
                            MemoryStructure.Evaluate finalEvaluation = MemoryStructure.Evaluate.SKIP;

                            foreach (var node2 in memoryNode.ChildNodes)
                            {
                                if (node2 is TestMemoryNode)
                                {
                                    if (((TestMemoryNode)node2).Evaluation == MemoryStructure.Evaluate.FAIL)
                                    {
                                        finalEvaluation = MemoryStructure.Evaluate.FAIL;
                                        break; // No cintrol needed to go forward while we found a fail verdict
                                    }
                                    else if (((TestMemoryNode)node2).Evaluation == MemoryStructure.Evaluate.PASS && finalEvaluation == MemoryStructure.Evaluate.SKIP)
                                    {
                                        finalEvaluation = MemoryStructure.Evaluate.PASS;
                                    }
                                }
                            }

                            // Any earlier evaluation entry is removed before the computed one is
                            // added, so the key holds exactly the verdict found here.
                            if (memoryNode.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Evaluation))
                            {
                                memoryNode.NodeParameters.Remove(MemoryStructure.NodeParameter.TestSequence_Evaluation);
                            }

                            memoryNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Evaluation, finalEvaluation.ToString());                            
                        }

                        break;
                    case "MEASUREMENT_STEP":
                        // The step is counted for progress even when ParseTestNode returns null
                        // for an unknown test type or a parse failure.
                        memoryNode = ParseTestNode(node);

                        _parsedMeasurementNodesCount++;
                        // Percent is count divided by total times 100: 3 of 12 steps gives 25, and
                        // 1 of 3 gives 33.33, which Convert.ToInt32 rounds to 33. Values above 100
                        // are capped.
                        double percent = Convert.ToDouble(_parsedMeasurementNodesCount) / Convert.ToDouble(_totalMeasurementNodes) * 100;

                        if (percent > 100)
                        {
                            percent = 100;
                        }

                        OperationProgressEventArgs args = new OperationProgressEventArgs(Convert.ToInt32(percent));
                        RaiseOperationProgress(args);

                        break;
                    default:
                        break;
                }

                return memoryNode;
            }
            catch (Exception exc)
            {
                return null;
            }
        }

        #region Customer and substructures

        /// <summary>
        /// Writes CUSTOMER with txt, id, street, zip and city, the same attribute names
        /// ParseCustomerNode reads. Each missing parameter becomes an empty attribute.
        /// </summary>
        private XmlElement ParseCustomerNode(MemoryNode customer, XmlDocument doc)
        {
            XmlElement node = doc.CreateElement("CUSTOMER");
            XmlAttribute attribute;

            attribute = doc.CreateAttribute("txt");
            attribute.Value = TryGetNodeParameter(customer, MemoryStructure.NodeParameter.Customer_Name);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("id");
            attribute.Value = TryGetNodeParameter(customer, MemoryStructure.NodeParameter.Customer_Id);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("street");
            attribute.Value = TryGetNodeParameter(customer, MemoryStructure.NodeParameter.Customer_Street);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("zip");
            attribute.Value = TryGetNodeParameter(customer, MemoryStructure.NodeParameter.Customer_Zip);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("city");
            attribute.Value = TryGetNodeParameter(customer, MemoryStructure.NodeParameter.Customer_City);
            node.Attributes.Append(attribute);

            return node;
        }

        /// <summary>
        /// Reads a CUSTOMER element. txt, id, street and zip are required: a missing one throws on
        /// .Value, and the catch returns null, dropping the customer and its whole subtree. city is
        /// optional.
        /// </summary>
        private MemoryNode ParseCustomerNode(XmlNode node)
        {
            try
            {
                MemoryNode customer = new MemoryNode();
                customer.NodeType = MemoryStructure.NodeType.Customer;

                customer.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Name, node.Attributes["txt"].Value);
                customer.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Id, node.Attributes["id"].Value);
                customer.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Street, node.Attributes["street"].Value);
                customer.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Zip, node.Attributes["zip"].Value);

                if (node.Attributes["city"] != null)
                {
                    customer.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_City, node.Attributes["city"].Value);
                }

                // Children are read in document order, and any that return null are skipped, so
                // one bad child does not drop its siblings. The other readers below follow the
                // same pattern.
                foreach (XmlNode child in node.ChildNodes)
                {
                    MemoryNode childNode = ParseNode(child);
                    if (childNode != null)
                    {
                        customer.ChildNodes.Add(childNode);
                    }
                }

                return customer;
            }
            catch (Exception exc)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes PROPERTY with txt, id, adress, zip and city. It uses the attribute spelling
        /// "adress", which ParsePropertyNode also reads, so the two stay in step.
        /// </summary>
        private XmlElement ParsePropertyNode(MemoryNode propoerty, XmlDocument doc)
        {
            XmlElement node = doc.CreateElement("PROPERTY");
            XmlAttribute attribute;

            attribute = doc.CreateAttribute("txt");
            attribute.Value = TryGetNodeParameter(propoerty, MemoryStructure.NodeParameter.Property_Name);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("id");
            attribute.Value = TryGetNodeParameter(propoerty, MemoryStructure.NodeParameter.Property_Id);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("adress");
            attribute.Value = TryGetNodeParameter(propoerty, MemoryStructure.NodeParameter.Property_Address);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("zip");
            attribute.Value = TryGetNodeParameter(propoerty, MemoryStructure.NodeParameter.Property_Zip);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("city");
            attribute.Value = TryGetNodeParameter(propoerty, MemoryStructure.NodeParameter.Property_City);
            node.Attributes.Append(attribute);

            return node;
        }

        /// <summary>
        /// Reads a PROPERTY element. txt and id are required, and a property missing either is
        /// dropped with its children.
        /// </summary>
        private MemoryNode ParsePropertyNode(XmlNode node)
        {
            try
            {
                MemoryNode property = new MemoryNode();
                property.NodeType = MemoryStructure.NodeType.Property;

                property.NodeParameters.Add(MemoryStructure.NodeParameter.Property_Name, node.Attributes["txt"].Value);
                property.NodeParameters.Add(MemoryStructure.NodeParameter.Property_Id, node.Attributes["id"].Value);

                // Address, zip and city are added in that order inside one try, so the first
                // missing attribute ends the block. For example, with adress present and zip
                // absent, only Property_Address is stored and city is skipped even if present. The
                // node itself is still returned.
                try
                {
                    property.NodeParameters.Add(MemoryStructure.NodeParameter.Property_Address, node.Attributes["adress"].Value);
                    property.NodeParameters.Add(MemoryStructure.NodeParameter.Property_Zip, node.Attributes["zip"].Value);
                    property.NodeParameters.Add(MemoryStructure.NodeParameter.Property_City, node.Attributes["city"].Value);
                }
                catch (Exception exc)
                {

                }

                foreach (XmlNode child in node.ChildNodes)
                {
                    MemoryNode childNode = ParseNode(child);
                    if (childNode != null)
                    {
                        property.ChildNodes.Add(childNode);
                    }
                }

                return property;
            }
            catch (Exception exc)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes BUILDING with txt, id, street, zip and city only. The mains and meter values read
        /// by ParseBuildingNode are not written back.
        /// </summary>
        private XmlElement ParseBuildingNode(MemoryNode building, XmlDocument doc)
        {
            XmlElement node = doc.CreateElement("BUILDING");
            XmlAttribute attribute;

            attribute = doc.CreateAttribute("txt");
            attribute.Value = TryGetNodeParameter(building, MemoryStructure.NodeParameter.Building_Name);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("id");
            attribute.Value = TryGetNodeParameter(building, MemoryStructure.NodeParameter.Building_Id);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("street");
            attribute.Value = TryGetNodeParameter(building, MemoryStructure.NodeParameter.Building_Street);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("zip");
            attribute.Value = TryGetNodeParameter(building, MemoryStructure.NodeParameter.Building_Zip);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("city");
            attribute.Value = TryGetNodeParameter(building, MemoryStructure.NodeParameter.Building_City);
            node.Attributes.Append(attribute);

            return node;
        }

        /// <summary>
        /// Reads a BUILDING element. txt, id, street, zip and city are all required, so a building
        /// without city is dropped together with its subtree.
        /// </summary>
        private MemoryNode ParseBuildingNode(XmlNode node)
        {
            try
            {
                MemoryNode building = new MemoryNode();
                building.NodeType = MemoryStructure.NodeType.Building;

                building.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Name, node.Attributes["txt"].Value);
                building.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Id, node.Attributes["id"].Value);
                building.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Street, node.Attributes["street"].Value);
                building.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Zip, node.Attributes["zip"].Value);
                building.NodeParameters.Add(MemoryStructure.NodeParameter.Building_City, node.Attributes["city"].Value);

                // Mains, mains voltage, mains frequency, meter number and meter reading are
                // optional as a run: the first missing one stops the rest. For example, without
                // mainsfrequency only Building_Mains and Building_MainsVoltage are kept.
                try
                {
                    building.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Mains, node.Attributes["mains"].Value);
                    building.NodeParameters.Add(MemoryStructure.NodeParameter.Building_MainsVoltage, node.Attributes["mainsvoltage"].Value);
                    building.NodeParameters.Add(MemoryStructure.NodeParameter.Building_MainsFrequency, node.Attributes["mainsfrequency"].Value);
                    building.NodeParameters.Add(MemoryStructure.NodeParameter.Building_MeterNumber, node.Attributes["meternumber"].Value);
                    building.NodeParameters.Add(MemoryStructure.NodeParameter.Building_MeterReading, node.Attributes["meterreading"].Value);
                }
                catch (Exception exc)
                {

                }

                foreach (XmlNode child in node.ChildNodes)
                {
                    MemoryNode childNode = ParseNode(child);
                    if (childNode != null)
                    {
                        building.ChildNodes.Add(childNode);
                    }
                }

                return building;
            }
            catch (Exception exc)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads a PLANE element with required txt and id, then recurses into its children.
        /// </summary>
        private MemoryNode ParsePlaneNode(XmlNode node)
        {
            try
            {
                MemoryNode plane = new MemoryNode();
                plane.NodeType = MemoryStructure.NodeType.Plane;

                plane.NodeParameters.Add(MemoryStructure.NodeParameter.Plane_Name, node.Attributes["txt"].Value);
                plane.NodeParameters.Add(MemoryStructure.NodeParameter.Plane_Id, node.Attributes["id"].Value);

                foreach (XmlNode child in node.ChildNodes)
                {
                    MemoryNode childNode = ParseNode(child);
                    if (childNode != null)
                    {
                        plane.ChildNodes.Add(childNode);
                    }
                }

                return plane;
            }
            catch (Exception exc)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes PLANE with txt and id taken from the Plane_Name and Plane_Id parameters.
        /// </summary>
        private XmlElement ParsePlaneNode(MemoryNode room, XmlDocument doc)
        {
            XmlElement node = doc.CreateElement("PLANE");
            XmlAttribute attribute;

            attribute = doc.CreateAttribute("txt");
            attribute.Value = TryGetNodeParameter(room, MemoryStructure.NodeParameter.Plane_Name);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("id");
            attribute.Value = TryGetNodeParameter(room, MemoryStructure.NodeParameter.Plane_Id);
            node.Attributes.Append(attribute);

            return node;
        }

        /// <summary>
        /// Writes GROUP with txt and id, matching what ParseGroupNode reads.
        /// </summary>
        private XmlElement ParseGroupNode(MemoryNode groupnode, XmlDocument doc)
        {
            XmlElement node = doc.CreateElement("GROUP");
            XmlAttribute attribute;

            attribute = doc.CreateAttribute("txt");
            attribute.Value = TryGetNodeParameter(groupnode, MemoryStructure.NodeParameter.Group_Name);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("id");
            attribute.Value = TryGetNodeParameter(groupnode, MemoryStructure.NodeParameter.Group_Id);
            node.Attributes.Append(attribute);

            return node;
        }

        /// <summary>
        /// Reads a GROUP element with required txt and id. Its children go through the same
        /// dispatcher, so a group can hold any recognised element.
        /// </summary>
        private MemoryNode ParseGroupNode(XmlNode node)
        {
            try
            {
                MemoryNode group = new MemoryNode();
                group.NodeType = MemoryStructure.NodeType.Group;

                group.NodeParameters.Add(MemoryStructure.NodeParameter.Group_Name, node.Attributes["txt"].Value);
                group.NodeParameters.Add(MemoryStructure.NodeParameter.Group_Id, node.Attributes["id"].Value);

                foreach (XmlNode child in node.ChildNodes)
                {
                    MemoryNode childNode = ParseNode(child);
                    if (childNode != null)
                    {
                        group.ChildNodes.Add(childNode);
                    }
                }

                return group;
            }
            catch (Exception exc)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes ROOM with txt and id only. The size and flooring values read by ParseRoomNode are
        /// not written back.
        /// </summary>
        private XmlElement ParseRoomNode(MemoryNode room, XmlDocument doc)
        {
            XmlElement node = doc.CreateElement("ROOM");
            XmlAttribute attribute;

            attribute = doc.CreateAttribute("txt");
            attribute.Value = TryGetNodeParameter(room, MemoryStructure.NodeParameter.Room_Name);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("id");
            attribute.Value = TryGetNodeParameter(room, MemoryStructure.NodeParameter.Room_Id);
            node.Attributes.Append(attribute);

            return node;
        }

        /// <summary>
        /// Reads a ROOM element. txt and id are required, and a room missing either is dropped with
        /// its children.
        /// </summary>
        private MemoryNode ParseRoomNode(XmlNode node)
        {
            try
            {
                MemoryNode room = new MemoryNode();
                room.NodeType = MemoryStructure.NodeType.Room;

                room.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Name, node.Attributes["txt"].Value);
                room.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Id, node.Attributes["id"].Value);

                // The nine size and flooring values are optional in a fixed order: length, width,
                // height, areanet, volumenet, then the four flooring attributes. A missing one
                // skips itself and every later one, so a room without height keeps only
                // Room_Length and Room_Width.
                try
                {
                    room.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Length, node.Attributes["length"].Value);
                    room.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Width, node.Attributes["width"].Value);
                    room.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Height, node.Attributes["height"].Value);
                    room.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Areanet, node.Attributes["areanet"].Value);
                    room.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Volumenet, node.Attributes["volumenet"].Value);
                    room.NodeParameters.Add(MemoryStructure.NodeParameter.Room_FlooringType, node.Attributes["flooringtype"].Value);
                    room.NodeParameters.Add(MemoryStructure.NodeParameter.Room_FlooringManufacturer, node.Attributes["flooringmanufacturer"].Value);
                    room.NodeParameters.Add(MemoryStructure.NodeParameter.Room_FlooringIdentity, node.Attributes["flooringidentity"].Value);
                    room.NodeParameters.Add(MemoryStructure.NodeParameter.Room_FlooringColor, node.Attributes["flooringcolor"].Value);
                }
                catch (Exception exc)
                {

                }

                foreach (XmlNode child in node.ChildNodes)
                {
                    MemoryNode childNode = ParseNode(child);
                    if (childNode != null)
                    {
                        room.ChildNodes.Add(childNode);
                    }
                }

                return room;
            }
            catch (Exception exc)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes device data under the element name TESTDEVICE with eight attributes, including
        /// costcentre and department, which ParseDeviceNode treats as optional.
        /// </summary>
        private XmlElement ParseDeviceNode(MemoryNode device, XmlDocument doc)
        {
            XmlElement node = doc.CreateElement("TESTDEVICE");
            XmlAttribute attribute;

            attribute = doc.CreateAttribute("txt");
            attribute.Value = TryGetNodeParameter(device, MemoryStructure.NodeParameter.Device_Name);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("id");
            attribute.Value = TryGetNodeParameter(device, MemoryStructure.NodeParameter.Device_Id);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("type");
            attribute.Value = TryGetNodeParameter(device, MemoryStructure.NodeParameter.Device_Type);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("info");
            attribute.Value = TryGetNodeParameter(device, MemoryStructure.NodeParameter.Device_Information);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("manufacturer");
            attribute.Value = TryGetNodeParameter(device, MemoryStructure.NodeParameter.Device_Manufacturer);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("serialno");
            attribute.Value = TryGetNodeParameter(device, MemoryStructure.NodeParameter.Device_SerialNumber);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("costcentre");
            attribute.Value = TryGetNodeParameter(device, MemoryStructure.NodeParameter.Device_CostCentre);
            node.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("department");
            attribute.Value = TryGetNodeParameter(device, MemoryStructure.NodeParameter.Device_Department);
            node.Attributes.Append(attribute);

            return node;
        }

        /// <summary>
        /// Reads a TESTDEVICE or DEVICE element. txt, id, type, info, manufacturer and serialno are
        /// required, and a device missing any of them is dropped together with its children.
        /// </summary>
        private MemoryNode ParseDeviceNode(XmlNode node)
        {
            try
            {
                MemoryNode device = new MemoryNode();
                device.NodeType = MemoryStructure.NodeType.Device;

                device.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Name, node.Attributes["txt"].Value);
                device.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Id, node.Attributes["id"].Value);
                device.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Type, node.Attributes["type"].Value);
                device.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Information, node.Attributes["info"].Value);
                device.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Manufacturer, node.Attributes["manufacturer"].Value);
                device.NodeParameters.Add(MemoryStructure.NodeParameter.Device_SerialNumber, node.Attributes["serialno"].Value);

                // Cost centre is read before department, so when costcentre is missing, department
                // is skipped as well.
                try
                {
                    device.NodeParameters.Add(MemoryStructure.NodeParameter.Device_CostCentre, node.Attributes["costcentre"].Value);
                    device.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Department, node.Attributes["department"].Value);
                }
                catch (Exception exc)
                {

                }

                // Children of any recognised name are kept under the device, but
                // ParseNode(MemoryNode, XmlNode) does not export a device's children.
                foreach (XmlNode child in node.ChildNodes)
                {
                    MemoryNode childNode = ParseNode(child);
                    if (childNode != null)
                    {
                        device.ChildNodes.Add(childNode);
                    }
                }

                return device;
            }
            catch (Exception exc)
            {
                return null;
            }
        }

        #endregion

        #region Test sequence and substructures

        /// <summary>
        /// Turns a CLASSIFICATION element into one sequence parameter, or returns null. Name TS1003
        /// maps value codes TS1006 through TS1012 onto ProtectionClass in this order: FIRST,
        /// SECOND, THIRD, FIRST_WITH_SECOND, FIRST_WITH_THIRD, SECOND_WITH_THIRD,
        /// FIRST_SECOND_THIRD. TS1004 and TS1005 store the value after passing it through
        /// RequestLanguageData. Other names, unlisted codes and an empty name or value give null.
        /// </summary>
        private KeyValuePair<MemoryStructure.NodeParameter, string>? ParseClassification(XmlNode node)
        {
            if (node.Name != "CLASSIFICATION")
                return null;
            // There is no try here. A missing name or value attribute throws into
            // ParseTestSequenceNode's catch, which drops the whole MEASUREMENT.
            string attr_name = node.Attributes["name"].Value;
            string attr_value = node.Attributes["value"].Value;

            if (String.IsNullOrEmpty(attr_name)) return null;
            if (String.IsNullOrEmpty(attr_value)) return null;

            switch (attr_name)
            {
                case "TS1003": // Protection class
                    switch (attr_value)
                    {
                        case "TS1006":
                            return new KeyValuePair<MemoryStructure.NodeParameter, string>(
                                MemoryStructure.NodeParameter.TestSequence_ProtectionClass,
                                MemoryStructure.ProtectionClass.FIRST.ToString());
                        case "TS1007":
                            return new KeyValuePair<MemoryStructure.NodeParameter, string>(
                                MemoryStructure.NodeParameter.TestSequence_ProtectionClass,
                                MemoryStructure.ProtectionClass.SECOND.ToString());
                        case "TS1008":
                            return new KeyValuePair<MemoryStructure.NodeParameter, string>(
                                MemoryStructure.NodeParameter.TestSequence_ProtectionClass,
                                MemoryStructure.ProtectionClass.THIRD.ToString());
                        case "TS1009":
                            return new KeyValuePair<MemoryStructure.NodeParameter, string>(
                                MemoryStructure.NodeParameter.TestSequence_ProtectionClass,
                                MemoryStructure.ProtectionClass.FIRST_WITH_SECOND.ToString());
                        case "TS1010":
                            return new KeyValuePair<MemoryStructure.NodeParameter, string>(
                                MemoryStructure.NodeParameter.TestSequence_ProtectionClass,
                                MemoryStructure.ProtectionClass.FIRST_WITH_THIRD.ToString());
                        case "TS1011":
                            return new KeyValuePair<MemoryStructure.NodeParameter, string>(
                                MemoryStructure.NodeParameter.TestSequence_ProtectionClass,
                                MemoryStructure.ProtectionClass.SECOND_WITH_THIRD.ToString());
                        case "TS1012":
                            return new KeyValuePair<MemoryStructure.NodeParameter, string>(
                                MemoryStructure.NodeParameter.TestSequence_ProtectionClass,
                                MemoryStructure.ProtectionClass.FIRST_SECOND_THIRD.ToString());
                        default:
                            return null;
                    }
                case "TS1004": // Measurement Mode
                    return new KeyValuePair<MemoryStructure.NodeParameter, string>(
                        MemoryStructure.NodeParameter.TestSequence_MeasurementMode,
                        RequestLanguageData(attr_value));
                case "TS1005": // Connection
                    return new KeyValuePair<MemoryStructure.NodeParameter, string>(
                        MemoryStructure.NodeParameter.TestSequence_Connection,
                        RequestLanguageData(attr_value));
                default:
                    return null;
            }
        }

        /// <summary>
        /// Reads a MEASUREMENT element into a TestSequence node. tester, sequence_name and time are
        /// required. CLASSIFICATION children become parameters of this node, and every other child
        /// is read through ParseNode and kept if it is not null.
        /// </summary>
        private MemoryNode ParseTestSequenceNode(XmlNode node)
        {
            try
            {
                MemoryNode measurement = new MemoryNode();
                measurement.NodeType = MemoryStructure.NodeType.TestSequence;

                measurement.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Tester, node.Attributes["tester"].Value);
                measurement.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_SequenceName, node.Attributes["sequence_name"].Value);
                measurement.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Time, node.Attributes["time"].Value);

                foreach (XmlNode child in node.ChildNodes)
                {
                    if (child.Name == "CLASSIFICATION")
                    {
                        var pair = ParseClassification(child);
                        // A classification that ParseClassification does not recognise is ignored
                        // rather than stored.
                        if (pair != null)
                            measurement.NodeParameters.Add(pair.Value.Key, pair.Value.Value);
                    }
                    else
                    {
                        MemoryNode childNode = ParseNode(child);
                        if (childNode != null)
                        {
                            if (node.Attributes["sequence_name"].Value == "IEC 62353" &&
                                childNode.NodeType == MemoryStructure.NodeType.Test)
                            {
                                MemoryStructure.TestType type = ((TestMemoryNode)childNode).TestType;
                            }

                            measurement.ChildNodes.Add(childNode);
                        }
                    }
                }

                return measurement;
            }
            catch (Exception exc)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads a MEASUREMENT_STEP into a TestMemoryNode. It needs the _linker set by
        /// ParseDocument to map the function attribute to a TestType. function, passed and txt are
        /// required, and the measured values come from ParseMeasurement.
        /// </summary>
        private MemoryNode ParseTestNode(XmlNode node)
        {
            try
            {
                TestMemoryNode test = new TestMemoryNode();
                string function = node.Attributes["function"].Value;

                test.NodeType = MemoryStructure.NodeType.Test;
                test.TestType = _linker.GetMeasurementType(function);

                if (test.TestType == MemoryStructure.TestType.Unknown)
                { // In order to send only proper test type measurements to database. 
                    return null;
                }

                // passed codes: "0" gives PASS, "1" gives FAIL, "2" gives SKIP, and any other text
                // gives OTHER, which the sequence verdict in ParseNode ignores.
                string passed = node.Attributes["passed"].Value;

                MemoryStructure.Evaluate evaluation = MemoryStructure.Evaluate.SKIP;

                switch (passed)
                {
                    case "0":
                        evaluation = MemoryStructure.Evaluate.PASS;
                        break;
                    case "1":
                        evaluation = MemoryStructure.Evaluate.FAIL;
                        break;
                    case "2":
                        evaluation = MemoryStructure.Evaluate.SKIP;
                        break;
                    default:
                        evaluation = MemoryStructure.Evaluate.OTHER;
                        break;
                }

                test.Evaluation = evaluation;
                // A txt starting with "TS" is replaced by its RequestLanguageData result when that
                // result is non-empty; otherwise the raw txt is kept as Test_Name.
                string nameAttr = node.Attributes["txt"].Value;
                // 0.9.1.3 - 1.10.1.9 TS04152 TS00406
                if (nameAttr.StartsWith("TS"))
                {
                    string name = RequestLanguageData(nameAttr);
                    if (!String.IsNullOrEmpty(name))
                        nameAttr = name;
                }
                test.NodeParameters.Add(MemoryStructure.NodeParameter.Test_Name, nameAttr);

                // Test_TxtAttrib is stored for every test type except FunctionalTest and
                // VisualInspection. Unlike Test_Name, a TS code with no lookup result becomes an
                // empty string here rather than the raw code.
                if (test.TestType != MemoryStructure.TestType.FunctionalTest &&
                    test.TestType != MemoryStructure.TestType.VisualInspection &&
                    node.Attributes["txt"] != null)
                {
                    if (node.Attributes["txt"].Value.StartsWith("TS"))
                    {
                        string name = RequestLanguageData(node.Attributes["txt"].Value);
                        test.NodeParameters.Add(
                            MemoryStructure.NodeParameter.Test_TxtAttrib,
                            !String.IsNullOrEmpty(name) ? name : String.Empty);
                    }
                    else
                    {
                        test.NodeParameters.Add(MemoryStructure.NodeParameter.Test_TxtAttrib, node.Attributes["txt"].Value);
                    }
                }
                test.MeasurementResults = ParseMeasurement(node, test.TestType);

                return test;
            }
            catch (Exception exc)
            {
                return null;
            }
        }

        /// <summary>
        /// Collects the result values of one test step, keyed by ResultIdentificator. Visual
        /// inspections return two joined strings built from SIGHT_CHECK children. Other types read
        /// PARAM and TUPLE children, keeping the first value for each identifier and dropping
        /// Unknown identifiers.
        /// </summary>
        private Dictionary<MemoryStructure.ResultIdentificator, string> ParseMeasurement(XmlNode measurementNode, MemoryStructure.TestType testType)
        {
            Dictionary<MemoryStructure.ResultIdentificator, string> results = new Dictionary<MemoryStructure.ResultIdentificator,string>();
            string value;
            string unit;
            string precision;
            string si;
            MemoryStructure.ResultIdentificator resultId;

            if (testType == MemoryStructure.TestType.VisualInspection)
            {
                string checkedStr = string.Empty;
                string resultsStr = string.Empty;

                foreach (XmlNode node in measurementNode.ChildNodes)
                {
                    if (node.Name == "SIGHT_CHECK")
                    {
                        // This loop has no try: a missing question or answer attribute throws out
                        // of the method, and ParseTestNode's catch then drops the whole step.
                        checkedStr += node.Attributes["question"].Value + Convert.ToChar(1);
                        resultsStr += ((node.Attributes["answer"].Value != "0") ? Boolean.FalseString : Boolean.TrueString) + Convert.ToChar(1);
                    }
                }

                // Both keys are added even when there are no SIGHT_CHECK children, in which case
                // they hold empty strings.
                results.Add(MemoryStructure.ResultIdentificator.VisualInspection_Checked, checkedStr);
                results.Add(MemoryStructure.ResultIdentificator.VisualInspection_Results, resultsStr);

                return results;
            }

            foreach (XmlNode node in measurementNode.ChildNodes)
            {
                // Each child has its own try, so a child with a missing attribute is skipped and
                // results already collected are kept. Children other than PARAM and TUPLE are
                // ignored.
                try
                {
                    string duration;
                    switch (node.Name)
                    {
                        case "PARAM":
                            // value_str is read first and must exist. When it is empty, the value
                            // is instead built from value, unit, si and precision through
                            // FormatResult.
                            resultId = _linker.GetResultId(testType, node.Attributes["txt"].Value);
                            value = node.Attributes["value_str"].Value;
                            if (String.IsNullOrEmpty(value))
                            {
                                unit = node.Attributes["unit"].Value;
                                value = node.Attributes["value"].Value;
                                precision = node.Attributes["precision"].Value;
                                si = node.Attributes["si"].Value;

                                value = FormatResult(value, unit, si, precision);
                            }
                            // 0.9.1.3 - 1.10.1.9 TS00407
                            else if (value.StartsWith("TS"))
                            {
                                string val = RequestLanguageData(value);
                                if (!String.IsNullOrEmpty(val))
                                    value = val;
                            }
                            // Only if memory node doesnt have same parameter duplicated
                            if (resultId != MemoryStructure.ResultIdentificator.Unknown && !results.ContainsKey(resultId))
                            {
                                results.Add(resultId, value);
                            }
                            break;
                        case "TUPLE": // Check Parameter
                            // The TUPLE's duration is stored under the identifier
                            // CreateResultIdentificator builds from this test type and "Duration",
                            // formatted with unit "s". Duration is read first, so a tuple without
                            // it contributes nothing.
                            duration = node.Attributes["duration"].Value;
                            resultId = CreateResultIdentificator(testType, "Duration");

                            if (resultId != MemoryStructure.ResultIdentificator.Unknown && !results.ContainsKey(resultId))
                            {
                                results.Add(resultId, FormatResult(duration, "s"));
                            }

                            // Every child is cast to XmlElement. A child that is not an element
                            // throws, and the catch below ends this TUPLE while keeping the
                            // results already added.
                            foreach (XmlElement node2 in node.ChildNodes)
                            { // Child - PARAM - can be expected unlimited number of times
                                resultId = _linker.GetResultId(testType, node2.Attributes["name"].Value);
                                // Any "??" in the unit becomes "Ohm" before formatting, so "M??"
                                // gives "MOhm". The limit below reuses this unit.
                                unit = node2.Attributes["unit"].Value.Replace("??", "Ohm");
                                value = node2.Attributes["value"].Value;
                                precision = node2.Attributes["precision"].Value;
                                si = node2.Attributes["si"].Value;

                                value = FormatResult(value, unit, si, precision);

                                if (resultId != MemoryStructure.ResultIdentificator.Unknown && !results.ContainsKey(resultId))
                                {
                                    results.Add(resultId, value);
                                }
                                
                                if (node2.HasChildNodes == true)
                                { // Search limits
                                    // Only the first child is read as the limit. Its value is
                                    // formatted with the unit, si and precision of the parameter
                                    // itself.
                                    XmlElement limit = (XmlElement)node2.FirstChild;
                                    value = limit.Attributes["value"].Value;
                                    precision = node2.Attributes["precision"].Value;
                                    si = node2.Attributes["si"].Value;

                                    value = FormatResult(value, unit, si, precision);

                                    int signValue;
                                    // The range attribute is cast to LimitSign. None stores
                                    // nothing. The four lesser kinds store the limit under the
                                    // parameter identifier's name plus "_Max", and any other
                                    // number stores it under "_Min", so an identifier named X with
                                    // a lesser range yields X_Max.
                                    if (int.TryParse(limit.Attributes["range"].Value, out signValue) == true)
                                    {
                                        MemoryStructure.LimitSign limitSign = (MemoryStructure.LimitSign)signValue;

                                        switch (limitSign)
                                        {
                                            case MemoryStructure.LimitSign.None: // "simple" measurement
                                                break;
                                            case MemoryStructure.LimitSign.Lesser:
                                            case MemoryStructure.LimitSign.LesserOrEqual:
                                            case MemoryStructure.LimitSign.AbsLesser:
                                            case MemoryStructure.LimitSign.AbsLesserOrEqual:
                                                string resIdStr = resultId.ToString();
                                                // The limit is stored only if the composed name maps
                                                // to an identifier other than Unknown that is not
                                                // already in the results.
                                                resultId = CreateResultIdentificator(resIdStr + "_Max");
                                                if (resultId != MemoryStructure.ResultIdentificator.Unknown && !results.ContainsKey(resultId))
                                                {
                                                    results.Add(resultId, value);
                                                }
                                                break;
                                            default:
                                                resultId = CreateResultIdentificator(resultId.ToString() + "_Min");
                                                if (resultId != MemoryStructure.ResultIdentificator.Unknown && !results.ContainsKey(resultId))
                                                {
                                                    results.Add(resultId, value);
                                                }
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        // A range that is not an integer ends the loop over this
                                        // TUPLE's children, so later parameters in the same tuple
                                        // are not read.
                                        break;
                                    }
                                }
                            }
                            break;
                    }
                    
                }
                catch (Exception exc)
                {

                }
            }

            // When no child yields a usable value, this is an empty dictionary rather than null.
            return results;
        }

        #endregion

        #endregion
    }
}
