/*
 * Turns the XML file read from a GMSTsmart device into a MemoryStructure tree of customers,
 * devices, test sequences and tests. ParseXML(byte[]) decodes and loads the document and hands it
 * to ParseXML(XmlDocument). That overload walks each record under DATABASE and uses SearchNode to
 * reuse customer and device nodes with the same short names. It builds each test from
 * GenerateEvaluation and GenerateResultIdentificator. Once the document has loaded, exceptions are
 * caught and turned into an empty structure or an empty result dictionary, and the last structure
 * produced through the byte overload is kept in Structure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BriviNia.Structures.Base;
using System.Resources;
using BriviNia.Structures.TextHandlers;
using System.Xml;
using BriviNia.Meters.Parsers;

namespace BriviNia.Meters
{
    class GMSTsmartParser : ParserBase
    {
        /// <summary>
        /// Backing field of Structure; it is null until a parse assigns it.
        /// </summary>
        private MemoryStructure structure;

        public override Meter.MeterModel MeterModel
        {
            get
            {
                return Meter.MeterModel.GMSTsmart;
            }
        }

        /// <summary>
        /// Decodes the bytes as UTF-8 and loads the text. LoadXml sits outside any try, so text
        /// that is not well-formed XML throws to the caller. Whatever the second overload returns,
        /// empty or not, is stored in Structure.
        /// </summary>
        public MemoryStructure ParseXML(Byte[] data)
        {
            XmlDocument xml = new XmlDocument();
            string xmlString = Encoding.UTF8.GetString(data);
            xml.LoadXml(xmlString);
            Structure = ParseXML(xml);

            return Structure;
        }

        public MemoryStructure ParseXML(XmlDocument doc)
        {
           
            MemoryStructure memoryStructure = new MemoryStructure(); // a goal of this function
            // Any exception in this block discards the whole partly built tree. Examples are a
            // record missing an attribute, where the Attributes indexer returns null and .Value
            // throws, or a Type text that Enum.Parse rejects.
            try
            {
                if (
                     doc.DocumentElement.GetAttribute("version") == "1.0.0.1" &&
                     doc.DocumentElement.FirstChild.Name == "DATABASE"
                    )
                {
                    foreach (XmlNode singleResult in doc.DocumentElement.FirstChild.ChildNodes)
                    {
                       
                        MemoryNode individumNode , customerNode , testSequenceNode;
                        // Customers are matched by CustomarShortName among the top-level nodes; -1
                        // means this short name has not been seen yet.
                        int customerNodeIndex = SearchNode(singleResult.Attributes["CustomarShortName"].Value,memoryStructure.MemoryNodes);
                        if (customerNodeIndex == -1)
                        {
                            //if such customer doesn't exist create new one
                            customerNode = new MemoryNode();
                            customerNode.NodeType = MemoryStructure.NodeType.Customer;
                            customerNode.NodeParameters.Add(
                                MemoryStructure.NodeParameter.Customer_Name,
                                singleResult.Attributes["CustomarName"].Value);
                            customerNode.NodeParameters.Add(
                                MemoryStructure.NodeParameter.Customer_Id,
                                singleResult.Attributes["CustomarShortName"].Value);
                            memoryStructure.MemoryNodes.Add(customerNode);
                            // The new customer was appended, so its index is the last one in the
                            // list.
                            customerNodeIndex = memoryStructure.MemoryNodes.Count - 1;
                        }

                        // Devices are searched only among this customer's children, so the same
                        // DeviceShortName under two customers gives two separate device nodes.
                        int individumNodeIndex = SearchNode(singleResult.Attributes["DeviceShortName"].Value, memoryStructure.MemoryNodes[customerNodeIndex].ChildNodes);
                        if(individumNodeIndex == -1)
                        {
                            individumNode = new MemoryNode();
                            individumNode.NodeType = MemoryStructure.NodeType.Device;
                            individumNode.NodeParameters.Add(
                                MemoryStructure.NodeParameter.Device_Name,
                                singleResult.Attributes["DeviceName"].Value);
                            individumNode.NodeParameters.Add(
                                MemoryStructure.NodeParameter.Device_Id,
                                singleResult.Attributes["DeviceShortName"].Value);
                            memoryStructure.MemoryNodes[customerNodeIndex].ChildNodes.Add(individumNode);
                            individumNodeIndex = memoryStructure.MemoryNodes[customerNodeIndex].ChildNodes.Count - 1;
                        }
                          
                        //create measurementNode containing test items
                        testSequenceNode = new MemoryNode();
                        testSequenceNode.NodeType = MemoryStructure.NodeType.TestSequence;
                        // Norm, Evaluation and TestDate are stored as raw text, unlike the
                        // per-test evaluation, which goes through GenerateEvaluation.
                        testSequenceNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_SequenceName, singleResult.Attributes["Norm"].Value);
                        testSequenceNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Evaluation, singleResult.Attributes["Evaluation"].Value);
                        testSequenceNode.NodeParameters.Add(MemoryStructure.NodeParameter.TestSequence_Time, singleResult.Attributes["TestDate"].Value);
                            
                        //parse <measurement>
                        foreach (XmlNode measurementResult in singleResult.ChildNodes)
                        {

                            // Each child element of the record becomes one test. Enum.Parse here
                            // is case-sensitive and also accepts numeric text. Text matching no
                            // TestType name throws, which ends up in the catch below.
                            TestMemoryNode node = new TestMemoryNode();
                            node.NodeType = MemoryStructure.NodeType.Test;
                            //try to parse testType
                            node.TestType = ((MemoryStructure.TestType)Enum.Parse(typeof(MemoryStructure.TestType),
                                measurementResult.Attributes["Type"].Value));
                            //assign evaluation of the measurement
                            node.Evaluation = GenerateEvaluation(measurementResult.Attributes["Evaluate"].Value);
                            //generate tags for the measurement
                            node.MeasurementResults = GenerateResultIdentificator(node.TestType, measurementResult);
                                
                                       
                            //add measurement to the memory structure
                            testSequenceNode.ChildNodes.Add((MemoryNode)node);
                        }
                        // Both indices are valid here, because each was either found by SearchNode
                        // or set to the node just appended.
                        memoryStructure.MemoryNodes[customerNodeIndex].ChildNodes[individumNodeIndex].ChildNodes.Add(testSequenceNode);
                    }
                }
                Structure = memoryStructure;
                return Structure;
            }
            catch (Exception excp)
            {
                // Returns a new empty structure without assigning Structure. A call through the
                // byte overload still stores this empty result.
                return new MemoryStructure();
            }
        }

        /// <summary>
        /// Upper-cases the attribute before Enum.Parse, so letter case in the XML does not matter.
        /// Text matching no Evaluate name, or null, falls back to OTHER.
        /// </summary>
        private MemoryStructure.Evaluate GenerateEvaluation(string evaluation)
        {
            try
            {
                return (MemoryStructure.Evaluate)Enum.Parse(typeof(MemoryStructure.Evaluate), evaluation.ToUpper());
            }
            catch (Exception excp)
            {
                return MemoryStructure.Evaluate.OTHER;
            }
        }

        /// <summary>
        /// Builds the identificator-to-text map for one measurement from its Value and Limit
        /// attributes. A Value of "---" is not stored, while limits are stored whenever present.
        /// Any exception returns an empty map, and the test is still added without results. Such
        /// exceptions include a missing attribute, too few Limit tokens, or a composed
        /// identificator name that does not exist.
        /// </summary>
        private Dictionary<MemoryStructure.ResultIdentificator, string> GenerateResultIdentificator(MemoryStructure.TestType type, XmlNode node)
        {
            try
            {
            Dictionary<MemoryStructure.ResultIdentificator, string> results = new Dictionary<MemoryStructure.ResultIdentificator, string>();
            
            //measurement value
            string value = node.Attributes["Value"].Value; 

            string limit = node.Attributes["Limit"].Value;
            string limitMax = string.Empty;
            string limitMin = string.Empty;
            string unit = string.Empty;
            // Limit is split on single spaces. "MAX 0.5 MIN 0.1" gives the tokens MAX, 0.5, MIN,
            // 0.1, so the max is token 1 and the min token 3. "MIN 0.1" alone gives a min of 0.1
            // from token 1. Reading the min from token 3 assumes MAX comes first.
            if (limit.Contains("MAX "))
            {
                limitMax = limit.Split(' ')[1];
                if (limit.Contains("MIN "))
                    limitMin = limit.Split(' ')[3];
            }
            else if (limit.Contains("MIN"))
                limitMin = limit.Split(' ')[1];
                
            // Test types with no case below, such as ZLPE or RISO, get an empty map.
            switch (type)
            {
                #region full match parsing
                case MemoryStructure.TestType.IE:
                if (value != "---")
                results.Add(MemoryStructure.ResultIdentificator.IE_rms, value);
                if (limitMax != string.Empty)
                results.Add(MemoryStructure.ResultIdentificator.IE_rms_Max, limitMax);
                if (limitMin != string.Empty)
                results.Add(MemoryStructure.ResultIdentificator.IE_rms_Min, limitMin);
                break;
                // FunctionalTest keeps only its value; any parsed limits are dropped.
                case MemoryStructure.TestType.FunctionalTest:
                if (value != "---")
                results.Add(MemoryStructure.ResultIdentificator.FunctionalTest_P, value);
                break;
                case MemoryStructure.TestType.IP:
                if (value != "---")
                results.Add(MemoryStructure.ResultIdentificator.IP_rms, value);
                if (limitMax != string.Empty)
                results.Add(MemoryStructure.ResultIdentificator.IP_rms_Max, limitMax);
                if (limitMin != string.Empty)
                results.Add(MemoryStructure.ResultIdentificator.IP_rms_Min, limitMin);
                break;
                case MemoryStructure.TestType.IT:
                    if(value != "---")
                results.Add(MemoryStructure.ResultIdentificator.IT_rms, value);
                if (limitMax != string.Empty)
                results.Add(MemoryStructure.ResultIdentificator.IT_rms_Max, limitMax);
                if (limitMin != string.Empty)
                results.Add(MemoryStructure.ResultIdentificator.IT_rms_Min, limitMin);
                break;
                case MemoryStructure.TestType.U:
                if (value != "---")
                results.Add(MemoryStructure.ResultIdentificator.U_Voltage, value);
                if (limitMax != string.Empty)
                results.Add(MemoryStructure.ResultIdentificator.U_Voltage_Max, limitMax);
                if (limitMin != string.Empty)
                results.Add(MemoryStructure.ResultIdentificator.U_Voltage_Min, limitMin);
                break;
                #endregion

                #region General "int, int_Max,int_Min matching"
                // For this group, the identificator name is the type name repeated: RE gives
                // RE_RE, RE_RE_Max and RE_RE_Min. If ResultIdentificator lacks such a name,
                // Enum.Parse throws and the whole map for this test comes back empty.
                case MemoryStructure.TestType.ICLAMP:
                case MemoryStructure.TestType.RE:
                case MemoryStructure.TestType.METER:
                case MemoryStructure.TestType.RE_BAT:
                case MemoryStructure.TestType.RSPE:
                case MemoryStructure.TestType.RLNS:
                case MemoryStructure.TestType.RLO:
                case MemoryStructure.TestType.RINS:
                case MemoryStructure.TestType.IB:
                case MemoryStructure.TestType.IPL:
                case MemoryStructure.TestType.IPA:
                case MemoryStructure.TestType.ILC:
                case MemoryStructure.TestType.IDELTA:
                case MemoryStructure.TestType.RPE:
                case MemoryStructure.TestType.RPEDELTA:
                case MemoryStructure.TestType.IPE:
                case MemoryStructure.TestType.HVTest:
                case MemoryStructure.TestType.IA:
                case MemoryStructure.TestType.IZANGE:
                case MemoryStructure.TestType.ISUB:
                case MemoryStructure.TestType.ZAEHLER:
                case MemoryStructure.TestType.IL:

                    if(value != "---")
                    results.Add((MemoryStructure.ResultIdentificator)Enum.Parse(typeof(MemoryStructure.ResultIdentificator), type.ToString() + "_" + type.ToString()), value);
                if(limitMax != string.Empty)
                results.Add((MemoryStructure.ResultIdentificator)Enum.Parse(typeof(MemoryStructure.ResultIdentificator), type.ToString() + "_" + type.ToString() + "_Max"), limitMax);
                if(limitMin != string.Empty)
                results.Add((MemoryStructure.ResultIdentificator)Enum.Parse(typeof(MemoryStructure.ResultIdentificator), type.ToString() + "_" + type.ToString() + "_Min"), limitMin);
                break;
                #endregion

                #region Special Type Like "IDN_UIDN:IDN,IDN_ta,IF_UIDN,IF_ID etc
                case MemoryStructure.TestType.IDN_UIDN:
                case MemoryStructure.TestType.IDN_ta:
                case MemoryStructure.TestType.IF_UIDN:
                case MemoryStructure.TestType.IF_ID:
                    // Each of these four names has exactly one underscore, so the split yields two
                    // parts and the second part is appended. IDN_UIDN becomes IDN_UIDN_UIDN, with
                    // _Max and _Min added for limits.
                    string[] specials = type.ToString().Split('_');
                    if(specials.Length == 2)
                    {
                        string val = type.ToString() + "_" + specials[1];
                        if(value != "---")
                        results.Add((MemoryStructure.ResultIdentificator)Enum.Parse(typeof(MemoryStructure.ResultIdentificator), val), value);
                        if (limitMax != string.Empty)
                        results.Add((MemoryStructure.ResultIdentificator)Enum.Parse(typeof(MemoryStructure.ResultIdentificator), val + "_Max"), limitMax);
                        if (limitMin != string.Empty)
                        results.Add((MemoryStructure.ResultIdentificator)Enum.Parse(typeof(MemoryStructure.ResultIdentificator), val + "_Min"), limitMin);
                    }
                    break;
                    #endregion
                // ContinuityTest records no value and no limits.
                case MemoryStructure.TestType.ContinuityTest:
                break;
                   
            }
            return results;
            }
            catch (Exception excp)
            {
                return new Dictionary<MemoryStructure.ResultIdentificator, string>();
            }
        }
        
        /// <summary>
        /// Linear scan that returns the index of the first Customer node whose Customer_Id equals
        /// ID, or the first Device node whose Device_Id equals ID. Nodes of other types, and nodes
        /// without that parameter, are skipped; -1 means no match. The == comparison is ordinal and
        /// case-sensitive.
        /// </summary>
        private int SearchNode(string ID,List<MemoryNode> node)
        {
            for (int i = 0; i < node.Count;i++ )
            {
                //check for customer
                if (node[i].NodeType == MemoryStructure.NodeType.Customer)
                {
                    //check for Id
                    if (node[i].NodeParameters.ContainsKey(MemoryStructure.NodeParameter.Customer_Id) &&
                        node[i].NodeParameters[MemoryStructure.NodeParameter.Customer_Id] == ID)
                    {
                        return i;
                    }
                }//check for device
                else if (node[i].NodeType == MemoryStructure.NodeType.Device)
                {
                    if(node[i].NodeParameters.ContainsKey(MemoryStructure.NodeParameter.Device_Id) &&
                       node[i].NodeParameters[MemoryStructure.NodeParameter.Device_Id] == ID)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        public override MemoryStructure Structure
        {
            get
            {
                return structure;
            }
            set
            {
                structure = value;
            }
        }

        #region IParser Members

        /// <summary>
        /// Ignores the frame bytes and returns information that carries only the model name.
        /// </summary>
        public override MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            MeterBasicInformation basicInformation = new MeterBasicInformation();
            basicInformation.MeterName = Meter.MeterModel.GMSTsmart.ToString();
            return basicInformation;
        }

        public override void ParseBasicInformationAccordingToModel(MeterBasicInformation basicInformation)
        {
            
        }

        #endregion
    }
}
