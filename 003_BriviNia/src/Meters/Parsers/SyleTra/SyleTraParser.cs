/*
 * Turns an XML export into a MemoryStructure tree. ParseDocument takes the first DATABASE element
 * and hands each child to ParseNode, which picks a per-element parser by name. Each of those
 * parsers copies attributes into NodeParameters and recurses through ParseChildNodes, so the XML
 * nesting becomes the MemoryNode nesting. Top-level results that are not customers are wrapped in
 * new customer nodes. Missing circuit and RCD attributes are filled from the shared m_izytron
 * instance, which also translates some values. Any exception becomes null at the level where it
 * occurs, which drops that subtree and keeps its parent.
 */
using BriviNia.Structures.Base;
using System;
using System.Collections.Generic;
using System.Xml;
using BriviNia.Meters.Parsers.ETC;

namespace BriviNia.Meters.Parsers.SyleTra
{
    class SyleTraParser : ETCParserBase
    {
        private ETCFieldIdLinker _linker;
        /// <summary>
        /// Shared by every node parser for default attribute values and for mappingValue
        /// translations, so one instance serves the whole document.
        /// </summary>
        private IzytronMappingValues m_izytron;

        public SyleTraParser()
        {
            _linker = new ETCFieldIdLinker(Meter.MeterModel.Profitest);
            m_izytron = new IzytronMappingValues();
        }
        /// <summary>
        /// Returns null instead of throwing on any failure, including a document with no DATABASE
        /// element, where SelectSingleNode yields null and reading ChildNodes throws.
        /// </summary>
        public override MemoryStructure ParseDocument(XmlDocument doc)
        {
            try
            {
                MemoryStructure resultStructure = new MemoryStructure();
                var database = doc.SelectSingleNode("//DATABASE");

                // Children are parsed first and wrapped afterwards; elements with unknown names,
                // and text or comment nodes, come back null and are skipped here.
                var nodeList = new List<MemoryNode>();
                foreach (XmlNode item in database.ChildNodes)
                {
                    var node = ParseNode(item);
                    if (node != null)
                    {
                        nodeList.Add(node);
                    }
                }

                foreach (var item in nodeList)
                {
                    // Customers go straight under the root. Any other top-level node, such as a
                    // PROJECT, gets its own parameterless customer wrapper, so two top-level
                    // projects give two separate customers rather than one shared one.
                    if(item.NodeType == MemoryStructure.NodeType.Customer)
                    {
                        resultStructure.MemoryNodes.Add(item);
                    }else
                    {
                        MemoryNode customerNode = new MemoryNode();
                        customerNode.NodeType = MemoryStructure.NodeType.Customer;
                        customerNode.ChildNodes.Add(item);

                        if (customerNode.ChildNodes.Count > 0)
                        {
                            resultStructure.MemoryNodes.Add(customerNode);
                        }

                    }
                }

                return resultStructure;
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, not the exception message.
                ProgramLog.LogError("SyleTra:ParseDocument Error: " + ex.StackTrace.ToString());
                return null;
            }
        }

        /// <summary>
        /// Matching is on the exact, case-sensitive element name, and any name not listed returns
        /// null, which every caller treats as "skip this node". A failure inside a child parser is
        /// also turned into null here.
        /// </summary>
        private MemoryNode ParseNode(XmlNode node)
        {
            try
            {
                MemoryNode resultMemoryNode = null;

                switch (node.Name)
                {
                    case "CUSTOMER":
                        resultMemoryNode = ParseCustomerNode(node);
                        break;

                    case "PROJECT":
                        resultMemoryNode = ParseProjectNode(node);
                        break;

                    case "DISTRIBUTIONCABINET":
                        resultMemoryNode = ParseDistributionCabinetNode(node);
                        break;

                    case "RCD":
                        resultMemoryNode = ParseRCDNode(node);
                        break;

                    case "CIRCUIT":
                        resultMemoryNode = ParseCircuitNode(node);
                        break;

                    case "ELECTRICALEQUIPMENT":
                        resultMemoryNode = ParseEquipmentNode(node);
                        break;

                }
                return resultMemoryNode;
            }catch (Exception ex)
            {
                return null;
            }
        }

         /// <summary>
         /// Recursion happens through ParseNode, so any depth of nesting is followed. A child that
         /// fails to parse is left out silently, while the parent and its other children are kept.
         /// </summary>
         private void ParseChildNodes(MemoryNode memoryNode, XmlNode node ) 
        {
            foreach (XmlNode item in node.ChildNodes)
            {
                var childNode = ParseNode(item);
                if(childNode != null)
                {
                    memoryNode.ChildNodes.Add(childNode);
                }
            }
        }

        /// <summary>
        /// Every attribute read here is required: if one is absent the indexer returns null and
        /// reading .Value throws. The catch then returns null, so the whole customer and all its
        /// children are dropped.
        /// </summary>
        private MemoryNode ParseCustomerNode(XmlNode node)
        {
            try
            {
                if(node.Attributes == null)
                    return null;

                MemoryNode result = new MemoryNode();
                result.NodeType = MemoryStructure.NodeType.Customer;
                
                result.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Name, node.Attributes["Name1"].Value);
                result.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Id, node.Attributes["id"].Value);
                result.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_City, node.Attributes["City"].Value);
                result.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Zip, node.Attributes["Zip"].Value);
                result.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Street, node.Attributes["Address_Line1"].Value);
                result.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Phone, node.Attributes["Phone_No"].Value);
                result.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Fax, node.Attributes["Fax_No"].Value);
                result.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Mail, node.Attributes["E-Mail"].Value);
                ParseChildNodes(result, node);
                return result;
            }catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// A PROJECT element becomes a Building node, with its Comment attribute stored as the
        /// building remark. As with customers, each listed attribute must be present or the project
        /// and its subtree are lost.
        /// </summary>
        private MemoryNode ParseProjectNode(XmlNode node)
        {
            try
            {
                if (node.Attributes == null)
                    return null;
                MemoryNode result = new MemoryNode();
                result.NodeType = MemoryStructure.NodeType.Building;

                result.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Name, node.Attributes["Name1"].Value);
                result.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Id, node.Attributes["id"].Value);
                result.NodeParameters.Add(MemoryStructure.NodeParameter.Building_City, node.Attributes["City"].Value);
                result.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Zip, node.Attributes["Zip"].Value);
                result.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Street, node.Attributes["Address_Line1"].Value);
                result.NodeParameters.Add(MemoryStructure.NodeParameter.Building_Remark, node.Attributes["Comment"].Value);

                ParseChildNodes(result, node);
                return result;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// There is no Attributes null check here, but a missing Name or id still ends in null
        /// through the catch.
        /// </summary>
        private MemoryNode ParseDistributionCabinetNode(XmlNode node)
        {
            try
            {
                MemoryNode result = new MemoryNode();
                result.NodeType = MemoryStructure.NodeType.DistributionCabinet;

                result.NodeParameters.Add(MemoryStructure.NodeParameter.DistributionCabinet_Name, node.Attributes["Name"].Value);
                result.NodeParameters.Add(MemoryStructure.NodeParameter.DistributionCabinet_Id, node.Attributes["id"].Value);

                ParseChildNodes(result, node);
                return result;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Only Name and id are required. The five electrical attributes fall back to circuit
        /// defaults when they are absent or empty.
        /// </summary>
        private MemoryNode ParseCircuitNode(XmlNode node)
        {
            try
            {
                MemoryNode result = new MemoryNode();
                result.NodeType = MemoryStructure.NodeType.Circuit;

                result.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Name, node.Attributes["Name"].Value);
                result.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Id, node.Attributes["id"].Value);
                result.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_NominalCurrent, setDefaultValuesIfNotExist(node,"nominalcurrent",MemoryStructure.NodeType.Circuit));
                result.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_TypeOfConduction, setDefaultValuesIfNotExist(node, "typeofconduction", MemoryStructure.NodeType.Circuit));
                result.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_NumberOfConduction, setDefaultValuesIfNotExist(node, "numberofconduction", MemoryStructure.NodeType.Circuit));
                result.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_CrossSection, setDefaultValuesIfNotExist(node, "crosssection", MemoryStructure.NodeType.Circuit));
                // The default is substituted before translation, so a defaulted characteristic
                // also goes through mappingValue with the CircuitCharacteristics kind.
                result.NodeParameters.Add(MemoryStructure.NodeParameter.Circuit_Characteristic, m_izytron.mappingValue(setDefaultValuesIfNotExist(node, "characteristic", MemoryStructure.NodeType.Circuit),IzytronMappingValues.ValueType.CircuitCharacteristics));
                ParseChildNodes(result, node);
                return result;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike circuits and RCDs, equipment has no defaults: all six attributes must exist, and
        /// only type is translated through mappingValue.
        /// </summary>
        private MemoryNode ParseEquipmentNode(XmlNode node)
        {
            try
            {
                MemoryNode result = new MemoryNode();
                result.NodeType = MemoryStructure.NodeType.ElectricalEquipment;
                
                result.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_Id, node.Attributes["id"].Value);
                result.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_Name, node.Attributes["Name"].Value);
                result.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_Type, m_izytron.mappingValue(node.Attributes["type"].Value, IzytronMappingValues.ValueType.EquipmentType));
                result.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_ConductionType, node.Attributes["typeofconduction"].Value);
                result.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_WireCount, node.Attributes["numberofconduction"].Value);
                result.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_CrossSection, node.Attributes["crosssection"].Value);
                ParseChildNodes(result, node);
                return result;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// nominalcurrent, type and Characteristic are defaulted and then translated, while
        /// nominalfaultcurrent is only defaulted. Name and id are required.
        /// </summary>
        private MemoryNode ParseRCDNode(XmlNode node)
        {
            try { 
                MemoryNode result = new MemoryNode();
                result.NodeType = MemoryStructure.NodeType.RCD;

                result.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Name, node.Attributes["Name"].Value);
                result.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Id, node.Attributes["id"].Value);
                result.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_NominalCurrent, m_izytron.mappingValue(setDefaultValuesIfNotExist(node, "nominalcurrent", MemoryStructure.NodeType.RCD),IzytronMappingValues.ValueType.RcdNominalCurrent));
                result.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_NominalFaultCurrent, setDefaultValuesIfNotExist(node, "nominalfaultcurrent", MemoryStructure.NodeType.RCD));
                result.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Type, m_izytron.mappingValue(setDefaultValuesIfNotExist(node, "type", MemoryStructure.NodeType.RCD),IzytronMappingValues.ValueType.RcdType));
                // This lookup uses the capitalised "Characteristic". XML attribute names are
                // case-sensitive, so an attribute spelled "characteristic" here is not found and
                // the RCD default is used instead.
                result.NodeParameters.Add(MemoryStructure.NodeParameter.RCD_Characteristic, m_izytron.mappingValue(setDefaultValuesIfNotExist(node, "Characteristic", MemoryStructure.NodeType.RCD),IzytronMappingValues.ValueType.RcdCharacteristics));
                ParseChildNodes(result, node);
                return result;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the attribute when it exists and is non-empty; otherwise it asks m_izytron for a
        /// default keyed by the attribute name. For example, an RCD with nominalfaultcurrent=""
        /// yields rcdDefaultProperty("nominalfaultcurrent"). A circuit with no crosssection
        /// attribute yields circuitDefaultProperty("crosssection").
        /// </summary>
        private String setDefaultValuesIfNotExist(XmlNode node,String property,MemoryStructure.NodeType type)
        {
            if(node.Attributes[property] != null && !String.IsNullOrEmpty(node.Attributes[property].Value))
            {
                return node.Attributes[property].Value;
            }else
            {
                // Every type other than Circuit uses the RCD defaults, so this branch serves RCD
                // nodes and any other caller passing a non-circuit type.
                if(type != MemoryStructure.NodeType.Circuit)
                {
                    return m_izytron.rcdDefaultProperty(property);
                }else
                {
                    return m_izytron.circuitDefaultProperty(property);
                }
            }
            
        }
    }
}
