/*
 * Turns an XML export into a MemoryStructure tree. ParseDocument takes each child of the first
 * DATABASE element and passes it to ParseNode, which picks a parser by element name. The customer,
 * property, building, plane and room parsers call ParseNode again for their own children, so the
 * tree nests the way the XML does. Device elements are not parsed that way: their MEASUREMENT and
 * REPORT children are gathered into one test-sequence node whose evaluation is the worst result
 * among its tests. The _linker is built for the S2 model in the constructor and maps measurement
 * type text and result ids to enum values. Most methods catch exceptions and return null, and
 * callers drop null nodes, so a malformed element disappears from the result together with its
 * whole subtree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BriviNia.Structures.Base;

namespace BriviNia.Meters.Parsers.ETC
{
    class SecutestS2ETCParser : ETCParserBase
    {
        /// <summary>
        /// Maps measurement type text and result-id attributes to enum values. It is set once in
        /// the constructor and read only by ParseMeasurementNode.
        /// </summary>
        private ETCFieldIdLinker _linker;

        public SecutestS2ETCParser()
        {
            _linker = new ETCFieldIdLinker(Meter.MeterModel.SecutestS2);
        }
        
        /// <summary>
        /// Any exception is logged with its stack trace and yields null for the whole document.
        /// This includes a document with no DATABASE element: SelectSingleNode then returns null
        /// and reading ChildNodes throws.
        /// </summary>
        public override BriviNia.Structures.Base.MemoryStructure ParseDocument(XmlDocument document)
        {
            try
            {
                MemoryStructure m = new MemoryStructure();
                // The // path matches the first DATABASE element at any depth, not only at the
                // root.
                XmlNode dBase = document.SelectSingleNode("//DATABASE");

                List<MemoryNode> nodes = new List<MemoryNode>();

                // Children that ParseNode does not recognise, such as whitespace, comments or
                // unknown tags, come back as null and are skipped.
                foreach (XmlNode node in dBase.ChildNodes)
                {
                    MemoryNode n = ParseNode(node);
                    if (n != null)
                    {
                        nodes.Add(n);
                    }
                }

                // A top-level node that is not a customer, such as a PROPERTY placed directly
                // under DATABASE, is wrapped in this customer node. It has no name or id
                // parameters, so every root of the result is a Customer node.
                MemoryNode mainNode = new MemoryNode();
                mainNode.NodeType = MemoryStructure.NodeType.Customer;

                // Example: DATABASE children CUSTOMER, PROPERTY, CUSTOMER give the roots
                // customer1, customer2, and then the wrapper holding the property. Real customers
                // keep their order, and the wrapper always comes last.
                foreach (MemoryNode node in new List<MemoryNode>(nodes))
                {
                    if (node.NodeType == MemoryStructure.NodeType.Customer)
                    {
                        m.MemoryNodes.Add(node);
                    }
                    else
                    {
                        mainNode.ChildNodes.Add(node);
                    }
                }

                if (mainNode.ChildNodes.Count > 0)
                {
                    m.MemoryNodes.Add(mainNode);
                }

                return m;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError("ETCParser:ParseDocument Error: " + ex.StackTrace.ToString());
                return null;
            }
        }
        
        /// <summary>
        /// Shared entry point for ParseDocument and for each container parser's children. Element
        /// names are matched case-sensitively. Any other name returns null, including MEASUREMENT
        /// and REPORT when they appear outside a DEVICE. The catch also handles exceptions from
        /// ParsePlaneNode, which has no handler of its own.
        /// </summary>
        private MemoryNode ParseNode(XmlNode node)
        {
            try
            {
                MemoryNode returnValue = null;

                switch (node.Name)
                {
                    case "CUSTOMER":
                        returnValue = ParseCustomerNode(node);

                        break;
                    case "PROPERTY":
                        returnValue = ParsePropertyNode(node);
                        break;
                    case "ROOM":
                        returnValue = ParseRoomNode(node);
                        break;
                    case "PLANE":
                        returnValue = ParsePlaneNode(node);
                        break;
                    case "DEVICE":
                        returnValue = ParseDeviceNode(node);
                        break;
                    case "BUILDING":
                        returnValue = ParseBuildingNode(node);
                        break;
                }
               
                return returnValue;
            }
            catch (Exception)
            {
                return null;
            }
        }
        
        /// <summary>
        /// txt and id are required: if either is missing, the indexer returns null, .Value throws,
        /// and the property is dropped along with all its children. adress, zip and city are
        /// optional.
        /// </summary>
        private MemoryNode ParsePropertyNode(XmlNode node)
        {
            try
            {
                MemoryNode returnValue = new MemoryNode();

                returnValue.NodeType = MemoryStructure.NodeType.Property;
                returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Property_Name, node.Attributes["txt"].Value);
                returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Property_Id, node.Attributes["id"].Value);
                if (node.Attributes["adress"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Property_Address, node.Attributes["adress"].Value);
                if (node.Attributes["zip"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Property_Zip, node.Attributes["zip"].Value);
                if (node.Attributes["city"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Property_City, node.Attributes["city"].Value);

                
                // Children go through ParseNode, so any supported element may nest under a
                // property, including another PROPERTY. A child that fails to parse is left out
                // without affecting its siblings.
                foreach (XmlNode n in node.ChildNodes)
                {
                    MemoryNode n2 = ParseNode(n);
                    if (n2 != null)
                    {
                        returnValue.ChildNodes.Add(n2);
                    }
                }

                return returnValue;
            }
            catch (Exception)
            {
                return null;
            }
        }
        
        /// <summary>
        /// Name and id are stored under the Property_Name and Property_Id keys. A missing txt or id
        /// throws out of this method, and ParseNode turns that into null, so the plane is dropped
        /// the same way as in the other parsers.
        /// </summary>
        private MemoryNode ParsePlaneNode(XmlNode node)
        {
            MemoryNode returnValue = new MemoryNode();

            returnValue.NodeType = MemoryStructure.NodeType.Plane;
            returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Property_Name, node.Attributes["txt"].Value);
            returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Property_Id, node.Attributes["id"].Value);

            foreach (XmlNode n in node.ChildNodes)
            {
                MemoryNode n2 = ParseNode(n);
                if (n2 != null)
                {
                    returnValue.ChildNodes.Add(n2);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// txt and id are required, and every other attribute is optional.
        /// </summary>
        private MemoryNode ParseCustomerNode(XmlNode node)
        {
            try
            {
                MemoryNode returnValue = new MemoryNode();

                returnValue.NodeType = MemoryStructure.NodeType.Customer;
                returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Name, node.Attributes["txt"].Value);
                returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Id, node.Attributes["id"].Value);
                // Several fields accept a second attribute name: street then adress, zip then
                // postcode, city then location, phone then handy. When both names are present, the
                // first one wins.
                if (node.Attributes["street"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Street, node.Attributes["street"].Value);
                else if (node.Attributes["adress"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Street, node.Attributes["adress"].Value);
                if (node.Attributes["zip"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Zip, node.Attributes["zip"].Value);
                else if (node.Attributes["postcode"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Zip, node.Attributes["postcode"].Value);
                if (node.Attributes["city"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_City, node.Attributes["city"].Value);
                else if (node.Attributes["location"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_City, node.Attributes["location"].Value);
                if (node.Attributes["country"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Country, node.Attributes["country"].Value);
                if (node.Attributes["phone"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Phone, node.Attributes["phone"].Value);
                else if (node.Attributes["handy"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Phone, node.Attributes["handy"].Value);
                if (node.Attributes["fax"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Fax, node.Attributes["fax"].Value);
                if (node.Attributes["mail"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Mail, node.Attributes["mail"].Value);
                if (node.Attributes["homepage"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_HomePage, node.Attributes["homepage"].Value);
                if (node.Attributes["notice"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Comment, node.Attributes["notice"].Value);

                foreach (XmlNode n in node.ChildNodes)
                {
                    MemoryNode n2 = ParseNode(n);
                    if (n2 != null)
                    {
                        returnValue.ChildNodes.Add(n2);
                    }
                }
            
                return returnValue;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// txt and id are required. Dimensions, areas, volumes and flooring details are copied as
        /// raw strings without any numeric parsing.
        /// </summary>
        private MemoryNode ParseRoomNode(XmlNode node)
        {
            try
            {
                MemoryNode returnValue = new MemoryNode();

                returnValue.NodeType = MemoryStructure.NodeType.Room;
                returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Name, node.Attributes["txt"].Value);
                returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Id, node.Attributes["id"].Value);

                if (node.Attributes["length"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Length, node.Attributes["length"].Value);
                if (node.Attributes["width"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Width, node.Attributes["width"].Value);
                if (node.Attributes["height"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Height, node.Attributes["height"].Value);
                if (node.Attributes["areanet"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Areanet, node.Attributes["areanet"].Value);
                if (node.Attributes["volumenet"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Room_Volumenet, node.Attributes["volumenet"].Value);
                if (node.Attributes["flooringtype"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Room_FlooringType, node.Attributes["flooringtype"].Value);
                if (node.Attributes["flooringmanufacturer"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Room_FlooringManufacturer, node.Attributes["flooringmanufacturer"].Value);
                if (node.Attributes["flooringidentity"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Room_FlooringIdentity, node.Attributes["flooringidentity"].Value);
                if (node.Attributes["flooringcolor"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Room_FlooringColor, node.Attributes["flooringcolor"].Value);

                foreach (XmlNode n in node.ChildNodes)
                {
                    MemoryNode n2 = ParseNode(n);
                    if (n2 != null)
                    {
                        returnValue.ChildNodes.Add(n2);
                    }
                }

                return returnValue;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Every device attribute is optional. Unlike the other containers, this method does not
        /// call ParseNode on its children. Only MEASUREMENT and REPORT children are read, so a ROOM
        /// or DEVICE nested inside a device is ignored. Any exception not caught inside drops the
        /// whole device.
        /// </summary>
        private MemoryNode ParseDeviceNode(XmlNode node)
        {
            try
            {
                MemoryNode returnValue = new MemoryNode();
                returnValue.NodeType = MemoryStructure.NodeType.Device;

                if (node.Attributes["txt"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Name, node.Attributes["txt"].Value);
                if (node.Attributes["id"] != null)
                {
                    returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Id, node.Attributes["id"].Value);
                    // Runs after the id has been stored. If this call throws, the catch at the end
                    // of the method drops the whole device.
                    CheckIfDeviceNodeIdRepeatInETCFile(node.Attributes["id"].Value);
                }

                if (node.Attributes["type"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Type, node.Attributes["type"].Value);
                if (node.Attributes["manufacturer"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Manufacturer, node.Attributes["manufacturer"].Value);
                if (node.Attributes["serialno"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Device_SerialNumber, node.Attributes["serialno"].Value);
                
                // Collects the device's tests and the sequence parameters. It is attached to the
                // device only if it ends up with at least one test.
                MemoryNode testSection = new MemoryNode();
                testSection.NodeType = MemoryStructure.NodeType.TestSequence;
                // Only the exact strings I, II and III are mapped. Any other value leaves the
                // protection class unset.
                if (node.Attributes["protectionclass"] != null)
                {
                    switch(node.Attributes["protectionclass"].Value)
                    {
                        case"I":    testSection.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_ProtectionClass, MemoryStructure.ProtectionClass.FIRST.ToString());break;
                        case"II":   testSection.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_ProtectionClass, MemoryStructure.ProtectionClass.SECOND.ToString()); break;
                        case "III": testSection.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_ProtectionClass, MemoryStructure.ProtectionClass.THIRD.ToString()); break;
                    }
                }

                MemoryNode testSection1;
                List<XmlNode> visualInspectionNodes = new List<XmlNode>();
                XmlNode pvReportNode = null;

                // REPORT ids are sorted by these tests in this order: an id containing FF is a
                // visual inspection item, one containing PVtest_N names the sequence, and
                // otherwise a leading N supplies the description. Because of the order, an id such
                // as NFF1 counts as a visual inspection item, not a description. A REPORT without
                // an id attribute throws and loses the whole device.
                foreach (XmlNode n in node.ChildNodes)
                {
                    switch (n.Name)
                    {
                        case "MEASUREMENT":
                            // A measurement that fails to parse comes back as null and is skipped,
                            // while the rest of the device is kept.
                            testSection1 = ParseMeasurementNode(n);

                            if (testSection1 != null)
                            {
                                testSection.ChildNodes.Add(testSection1);
                            }
                            break;
                        case "REPORT":
                            if (n.Attributes["id"].Value.Contains("FF"))
                            {
                                visualInspectionNodes.Add(n);
                            }
                            else if (n.Attributes["id"].Value.Contains("PVtest_N"))
                            {
                                // If several reports match, the last one supplies the sequence
                                // name.
                                pvReportNode = n;
                            }
                            else if (n.Attributes["id"].Value.StartsWith("N"))
                            {
                                try
                                {
                                    // The description is stored on the test section, not on the
                                    // device node. A missing txt attribute throws here and is
                                    // swallowed, so the device still parses without a description.
                                    testSection.NodeParameters.Add(MemoryStructure.NodeParameter.Device_Description, n.Attributes["txt"].Value);
                                }
                                catch (Exception)
                                { 
                                    //nothing - try add Description but it can be null 
                                }
                            }

                            break;
                    }
                   
                }

                if (pvReportNode != null)
                {
                    // The matched report must have a txt attribute, or the exception drops the
                    // whole device.
                    testSection.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_SequenceName, pvReportNode.Attributes["txt"].Value);
                }
                
                // All visual inspection reports merge into a single test node, added after every
                // measurement test.
                if (visualInspectionNodes.Count > 0)
                {
                    testSection1 = CreateVisualInspection(visualInspectionNodes);
                    if (testSection1 != null)
                    {
                        testSection.ChildNodes.Add(testSection1);
                    }
                }

                // The tester and date are taken from the first MEASUREMENT child. If there is
                // none, they come from the first REPORT child, whatever kind of report it is.
                // Either attribute may be missing.
                if (testSection.ChildNodes.Count > 0)
                {
                    XmlNode tester = node.SelectSingleNode("MEASUREMENT");
                    if (tester != null)
                    {
                        if (tester.Attributes["tester"] != null) testSection.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Tester, tester.Attributes["tester"].Value);
                        if (tester.Attributes["testdate"] != null) testSection.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Time, tester.Attributes["testdate"].Value);
                    }
                    else
                    {
                        tester = node.SelectSingleNode("REPORT");
                        if (tester != null)
                        {
                            if (tester.Attributes["tester"] != null) testSection.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Tester, tester.Attributes["tester"].Value);
                            if (tester.Attributes["testdate"] != null) testSection.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Time, tester.Attributes["testdate"].Value);
                        }
                    }


                    // Works out the worst result. Any FAIL decides at once; otherwise the result
                    // is PASS if any test passed, or SKIP if none did. OTHER results never change
                    // it. Examples: PASS, OTHER, SKIP gives PASS; PASS, FAIL gives FAIL; OTHER
                    // alone gives SKIP.
                    MemoryStructure.Evaluate worstCaseEvaluate = MemoryStructure.Evaluate.SKIP;

                    foreach (MemoryNode testNode in testSection.ChildNodes)
                    {
                        if (testNode is TestMemoryNode)
                        {
                            if (((TestMemoryNode)testNode).Evaluation == MemoryStructure.Evaluate.FAIL)
                            {
                                worstCaseEvaluate = MemoryStructure.Evaluate.FAIL;
                                break;
                            }
                            else if (((TestMemoryNode)testNode).Evaluation == MemoryStructure.Evaluate.PASS && worstCaseEvaluate == MemoryStructure.Evaluate.SKIP)
                            {
                                worstCaseEvaluate = MemoryStructure.Evaluate.PASS;
                            }
                        }
                    }

                    // Any earlier evaluation entry is cleared before the Add, so only the computed
                    // value remains.
                    if (testSection.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.TestSequence_Evaluation))
                    {
                        testSection.NodeParameters.Remove(MemoryStructure.NodeParameter.TestSequence_Evaluation);
                    }

                    testSection.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Evaluation, worstCaseEvaluate.ToString());
                    returnValue.ChildNodes.Add(testSection);
                }

                return returnValue;
            }
            catch (Exception)
            {
                return null;
            }
        } 

        /// <summary>
        /// txt and id are required. The address, mains and meter attributes are optional and stored
        /// as raw strings, and children are parsed through ParseNode like a property's.
        /// </summary>
        private MemoryNode ParseBuildingNode(XmlNode node)
        {
            try
            {
                MemoryNode returnValue = new MemoryNode();

                returnValue.NodeType = MemoryStructure.NodeType.Building;
                returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Name, node.Attributes["txt"].Value);
                returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Id, node.Attributes["id"].Value);
                if (node.Attributes["street"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Street, node.Attributes["street"].Value);
                if (node.Attributes["zip"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Zip, node.Attributes["zip"].Value);
                if (node.Attributes["city"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Building_City, node.Attributes["city"].Value);
                if (node.Attributes["mains"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Mains, node.Attributes["mains"].Value);
                if (node.Attributes["mainsvoltage"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Building_MainsVoltage, node.Attributes["mainsvoltage"].Value);
                if (node.Attributes["mainsfrequency"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Building_MainsFrequency, node.Attributes["mainsfrequency"].Value);
                if (node.Attributes["meternumber"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Building_MeterNumber, node.Attributes["meternumber"].Value);
                if (node.Attributes["meterreading"] != null) returnValue.NodeParameters.Add(MemoryStructure.NodeParameter.Building_MeterReading, node.Attributes["meterreading"].Value);

                foreach (XmlNode n in node.ChildNodes)
                {
                    MemoryNode n2 = ParseNode(n);
                    if (n2 != null)
                    {
                        returnValue.ChildNodes.Add(n2);
                    }
                }

                return returnValue;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Joins all items into two parallel strings, each item followed by the character 0x1.
        /// Example: item A with passed True and item B with passed False give the text A, 0x1, B,
        /// 0x1, the results True, 0x1, False, 0x1, and the evaluation FAIL.
        /// </summary>
        private TestMemoryNode CreateVisualInspection(List<XmlNode> visualInspectionNodes)
        {
            try
            {
                TestMemoryNode returnValue = new TestMemoryNode();

                returnValue.NodeType = MemoryStructure.NodeType.Test;

                returnValue.TestType = MemoryStructure.TestType.VisualInspection;

                string checkedText = string.Empty;
                string checkedResult = string.Empty;

                MemoryStructure.Evaluate worstCase = MemoryStructure.Evaluate.PASS;

                foreach (XmlNode visualInspectionNode in visualInspectionNodes)
                {
                    checkedText += visualInspectionNode.Attributes["txt"].Value + Convert.ToChar(0x1).ToString();
                    // The comparison is exact and case-sensitive: any value other than True counts
                    // as a failure, including true. If an item has no txt or passed attribute, the
                    // error is logged and null is returned, so the device gets no visual
                    // inspection test.
                    if (visualInspectionNode.Attributes["passed"].Value != "True")
                    {
                        checkedResult += bool.FalseString + Convert.ToChar(0x1).ToString();
                        worstCase = MemoryStructure.Evaluate.FAIL;
                    }
                    else
                    {
                        checkedResult += bool.TrueString + Convert.ToChar(0x1).ToString();
                    }
                }

                returnValue.Evaluation = worstCase;
                returnValue.MeasurementResults.Add(MemoryStructure.ResultIdentificator.VisualInspection_Checked, checkedText);
                returnValue.MeasurementResults.Add(MemoryStructure.ResultIdentificator.VisualInspection_Results, checkedResult);

                return returnValue;
            }
            catch(Exception ex) 
            {
                ProgramLog.LogError("ETC parser error: " + ex.Message + ex.StackTrace);
                return null; 
            }

        }

        /// <summary>
        /// Builds one test node from a MEASUREMENT element. type and passed are required: if either
        /// is missing, the error is logged and null is returned. Hyphens in type become underscores
        /// before the linker lookup, so a-b is looked up as a_b.
        /// </summary>
        public TestMemoryNode ParseMeasurementNode(XmlNode measurementNode)
        {
            try
            {
                TestMemoryNode returnValue = new TestMemoryNode();
                returnValue.NodeType = MemoryStructure.NodeType.Test;

                string typeText = measurementNode.Attributes["type"].Value;
                typeText = typeText.Replace('-', '_');
                returnValue.TestType = _linker.GetMeasurementType(typeText);

                // txt is optional; without it, MeasurementDescription is left unset.
                try
                {
                    returnValue.MeasurementDescription = measurementNode.Attributes["txt"].Value;
                }
                catch (Exception)
                {
                }

                string passedText = measurementNode.Attributes["passed"].Value;
                bool passedValue = false;

                // An empty passed value gives SKIP, text that parses as a boolean gives PASS or
                // FAIL, and anything else gives OTHER. bool.TryParse ignores case and surrounding
                // whitespace, so a padded lowercase false still gives FAIL.
                MemoryStructure.Evaluate evaluation = MemoryStructure.Evaluate.SKIP;
                if (string.IsNullOrEmpty(passedText))
                {
                    evaluation = MemoryStructure.Evaluate.SKIP;
                }
                else if (bool.TryParse(passedText, out passedValue))
                {
                    if (passedValue) evaluation = MemoryStructure.Evaluate.PASS;
                    else evaluation = MemoryStructure.Evaluate.FAIL;
                }
                else
                {
                    evaluation = MemoryStructure.Evaluate.OTHER;
                }
                
                returnValue.Evaluation = evaluation;

                foreach (XmlNode resultNode in measurementNode.ChildNodes)
                {
                    // Each RESULT has its own try block. An exception skips only the rest of that
                    // result, and any entries already added for it stay in place. Children with
                    // other names are ignored.
                    try
                    {
                        if (resultNode.Name == "RESULT")
                        {
                            // resultid is mapped with the test type found above, so the same
                            // resultid text can map to different ids for different test types.
                            MemoryStructure.ResultIdentificator id = _linker.GetResultId(returnValue.TestType, resultNode.Attributes["resultid"].Value);
                            string resultValue = resultNode.Attributes["value"].Value;

                            // An empty value falls back to setpoint. The setpoint attribute must
                            // still exist, or the access throws and the result is skipped.
                            if (string.IsNullOrEmpty(resultValue) && !string.IsNullOrEmpty(resultNode.Attributes["setpoint"].Value))
                            {
                                resultValue = resultNode.Attributes["setpoint"].Value;
                            }

                            string resultUnit = resultNode.Attributes["unit"].Value;

                            // Keeps the right side of a single name=value pair, so x=230 becomes
                            // 230. Text with two or more equals signs is kept whole.
                            if (resultValue.Contains("="))
                            {
                                string[] resultPart = resultValue.Split('=');
                                if (resultPart.Length == 2)
                                {
                                    resultValue = resultPart[1];
                                }
                            }

                            returnValue.MeasurementResults.Add(id, FormatResult(resultValue, resultUnit));

                            // upperlimit and lowerlimit must exist as attributes. If one is
                            // absent, the access throws after the value has been stored, and the
                            // rest of this result is skipped. An empty limit is ignored. Limits
                            // use the value's unit.
                            string limit = resultNode.Attributes["upperlimit"].Value;
                            MemoryStructure.ResultIdentificator limitId = MemoryStructure.ResultIdentificator.Unknown;
                            if (!string.IsNullOrEmpty(limit))
                            {
                                // The limit id is the result's enum name plus _Max, so U_N becomes
                                // U_N_Max. The limit is stored only if the lookup gives something
                                // other than Unknown.
                                limitId = CreateResultIdentificator(id.ToString() + "_Max");
                                if (limitId != MemoryStructure.ResultIdentificator.Unknown)
                                {
                                    returnValue.MeasurementResults.Add(limitId, FormatResult(limit, resultUnit));
                                }
                            }

                
                            limitId = MemoryStructure.ResultIdentificator.Unknown;
                            limit = resultNode.Attributes["lowerlimit"].Value;
                            if (!string.IsNullOrEmpty(limit))
                            {
                                limitId = CreateResultIdentificator(id.ToString() + "_Min");
                                if (limitId != MemoryStructure.ResultIdentificator.Unknown)
                                {
                                    returnValue.MeasurementResults.Add(limitId, FormatResult(limit, resultUnit));
                                }
                            }

                            // For U_U, the setpoint is also stored as the U_U_Max limit, on top of
                            // whatever upperlimit handling happened above.
                            if (id == MemoryStructure.ResultIdentificator.U_U)
                            {
                                limit = resultNode.Attributes["setpoint"].Value;
                                if (!string.IsNullOrEmpty(limit))
                                {
                                    returnValue.MeasurementResults.Add(MemoryStructure.ResultIdentificator.U_U_Max, FormatResult(limit, resultUnit));
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        //nothing
                    }
                    
                }

                return returnValue;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError("ETC parser error: " + ex.Message + ex.StackTrace);
                return null;
            }
        }
    }
}
