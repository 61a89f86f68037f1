/*
 * Base for parsers that turn a MemoryStructure into an EasyTransfer XML document. Parse calls the
 * subclass's ParseData, passes the Customers section to CompleteEmptyClient, and wraps the result
 * in an XDocument. Protected helpers build the skeleton (GetXmlElementsWithBaseNodes,
 * AddAccessPoint) and walk the electrical trees (ParseElectricalStructure, ParseElectricalNode).
 * The walk picks a node manager per node type and places each child under the container element
 * found through _electricalTreeContainingNodeNames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BriviNia.Structures.Base;
using BelvoVan.TreeNodeManagers;
using BelvoVan.MemoryConverter.ETCProfileConverters;
using BelvoVan.MeterParsers;
using BelvoVan.XmlDataTypes;
using BelvoVan.Components;
using DataTypes.Components;
using Newtonsoft.Json;

namespace BelvoVan.Interfaces
{
    internal abstract class IMeterParser
    {
        /// <summary>
        /// Maps each node type to the EasyTransfer model handed to the node managers;
        /// ParseElectricalNode throws KeyNotFoundException for any type missing here.
        /// </summary>
        protected Dictionary<MemoryStructure.NodeType, EasyTransferServiceModel> _easyTransferModels;
        /// <summary>
        /// Maps a child node type to the container tag names searched for among the parent
        /// element's direct children. Customer goes into an element named after the device-data
        /// model, TestSequence into Measurements, Test into MeasurementSteps, and every other
        /// listed type into Devices.
        /// </summary>
        protected Dictionary<MemoryStructure.NodeType, List<ContainingTagName>> _electricalTreeContainingNodeNames;
        protected ElectricalTreeNodeManager _electricalTreeNodeManager;
        protected MeasurementNodeManager _measurementNodeManager;

        protected abstract Dictionary<MemoryStructure.NodeType, EasyTransferServiceModel> GetEasyTransferModels();
        protected abstract XElement ParseData(MemoryStructure data,TestingDeviceInfo deviceInfo);

        /// <summary>
        /// The abstract GetEasyTransferModels runs here, before any derived constructor body, so an
        /// override must not rely on fields that body sets.
        /// </summary>
        public IMeterParser()
        {
            _easyTransferModels = GetEasyTransferModels();
            _electricalTreeNodeManager = new ElectricalTreeNodeManager();
            _measurementNodeManager = new MeasurementNodeManager();

            _electricalTreeContainingNodeNames = new Dictionary<MemoryStructure.NodeType, List<ContainingTagName>>()
            {
                {MemoryStructure.NodeType.Customer, new List<ContainingTagName>(){ContainingTagName.EasyTransferDeviceDataServiceModel}},
                {MemoryStructure.NodeType.Device, new List<ContainingTagName>(){ContainingTagName.Devices}},
                {MemoryStructure.NodeType.Installation, new List<ContainingTagName>(){ContainingTagName.Devices}},
                {MemoryStructure.NodeType.DistributionCabinet, new List<ContainingTagName>(){ContainingTagName.Devices}},
                {MemoryStructure.NodeType.Property, new List<ContainingTagName>(){ContainingTagName.Devices}},
                {MemoryStructure.NodeType.Building, new List<ContainingTagName>(){ContainingTagName.Devices}},
                {MemoryStructure.NodeType.Plane, new List<ContainingTagName>(){ContainingTagName.Devices}},
                {MemoryStructure.NodeType.Room, new List<ContainingTagName>(){ContainingTagName.Devices}},
                {MemoryStructure.NodeType.MedicalDevice, new List<ContainingTagName>(){ContainingTagName.Devices}},
                {MemoryStructure.NodeType.TestSequence, new List<ContainingTagName>(){ContainingTagName.Measurements}},
                {MemoryStructure.NodeType.Test, new List<ContainingTagName>(){ContainingTagName.MeasurementSteps}},
                {MemoryStructure.NodeType.RCD, new List<ContainingTagName>(){ContainingTagName.Devices}},
                {MemoryStructure.NodeType.RCBO, new List<ContainingTagName>(){ContainingTagName.Devices}},
                {MemoryStructure.NodeType.Circuit, new List<ContainingTagName>(){ContainingTagName.Devices}},
                {MemoryStructure.NodeType.RCM, new List<ContainingTagName>(){ContainingTagName.Devices}},
                {MemoryStructure.NodeType.IMD, new List<ContainingTagName>(){ContainingTagName.Devices}},
                {MemoryStructure.NodeType.Machine, new List<ContainingTagName>(){ContainingTagName.Devices}},
                {MemoryStructure.NodeType.Ground, new List<ContainingTagName>(){ContainingTagName.Devices}},
                {MemoryStructure.NodeType.EpBusBar, new List<ContainingTagName>(){ContainingTagName.Devices}},
                {MemoryStructure.NodeType.EpConductor, new List<ContainingTagName>(){ContainingTagName.Devices}},
                {MemoryStructure.NodeType.ElectricalEquipment, new List<ContainingTagName>(){ContainingTagName.Devices}},
                {MemoryStructure.NodeType.MeasuringPoint, new List<ContainingTagName>(){ContainingTagName.Devices}},
            };

        }
    /// <summary>
    /// Order matters: ParseData must produce the whole element before CompleteEmptyClient searches
    /// its direct children for the Customers section.
    /// </summary>
    public XDocument Parse(MemoryStructure data,TestingDeviceInfo deviceInfo)
    {
        XElement parsedData = ParseData(data,deviceInfo);
            CompleteEmptyClient(parsedData);
        XDocument doc = new XDocument();
        doc.Add(parsedData);
        return doc;
    }

        /// <summary>
        /// Returns when there is no direct Customers child or it has no content; otherwise it hands
        /// that child to CustomerNodeManager, whose base hook leaves it unchanged.
        /// </summary>
        protected virtual void CompleteEmptyClient(XElement data)
        {
            var customerMainNode = GetMainNodeFormIzytronXml(IzytronXmlMainType.Customers , data);
            if(customerMainNode == null || customerMainNode.IsEmpty)
            {
                return;
            }
            new CustomerNodeManager().CompleteCustomer(customerMainNode);
        }

    /// <summary>
    /// Each root's XML is inserted with AddFirst, so roots come out in reverse order: roots R1, R2,
    /// R3 end up as R3, R2, R1, ahead of any existing children of customersNode. An exception from
    /// any node propagates unchanged and stops the loop.
    /// </summary>
    protected void ParseElectricalStructure(List<MemoryNode> electricalRoots, XElement customersNode,TestingDeviceInfo deviceInfo)
    {
        for (int i = 0; i < electricalRoots.Count; i++)
        {
            try
            {
                customersNode.AddFirst(ParseElectricalNode(electricalRoots[i],deviceInfo));
            }
            catch (Exception)
            {
                throw;
            }
        }
    }

        /// <summary>
        /// Builds one node's XML, then recurses into its children. TestSequence nodes use the
        /// measurement manager; every other type uses the electrical tree manager. A node type with
        /// no entry in _easyTransferModels throws KeyNotFoundException.
        /// </summary>
        protected virtual XElement ParseElectricalNode(MemoryNode node, TestingDeviceInfo deviceInfo)
        {
            XElement currentNode = null;

            // Only this check chooses the manager; both managers receive the same model lookup,
            // node and device info.
            if (node.NodeType == MemoryStructure.NodeType.TestSequence)
                currentNode = _measurementNodeManager.CompleteTreeNode(_easyTransferModels[node.NodeType], node, deviceInfo);
            else
                currentNode = _electricalTreeNodeManager.CompleteTreeNode(_easyTransferModels[node.NodeType],node,deviceInfo);

            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                // Null when the child type has no entry in the map, or when the parent element has
                // no child elements at all; in either case that child and its whole subtree are
                // dropped.
                var nodeChild = GetContainingTagToAddChildNode(node.ChildNodes[i].NodeType, currentNode, _electricalTreeContainingNodeNames);

                // Children of a TestSequence node are never added, although the recursion still
                // looks up their containing tag.
                if (nodeChild != null && MemoryStructure.NodeType.TestSequence != node.NodeType)
                {
                    // The container's nil attribute is removed just before a child element is
                    // placed inside it.
                    XmlElementsControler.RemoveNullAtribute(nodeChild);
                    // AddFirst puts later children before earlier ones: children A then B end up
                    // as B, A inside the container.
                    nodeChild.AddFirst(ParseElectricalNode(node.ChildNodes[i], deviceInfo));
                }
            }
                return currentNode;
        }

        /// <summary>
        /// Builds a root element named after the device-data model in the default namespace,
        /// declaring the i prefix. It gets one empty container per IzytronXmlMainType value except
        /// Undefined, in the order Enum.GetValues returns them.
        /// </summary>
        protected XElement GetXmlElementsWithBaseNodes()
        {
            XAttribute xmlnsXsd = new XAttribute(XNamespace.Xmlns + IzytronXmlNamespace.i.ToString(), XmlNamespaces.Namespaces[IzytronXmlNamespace.i]);
            var modelName = EasyTransferServiceModel.EasyTransferDeviceDataServiceModel.ToString();
            XElement data = new XElement(XmlNamespaces.Namespaces[IzytronXmlNamespace.DEFAULT] + modelName , xmlnsXsd);

            foreach (IzytronXmlMainType mainType in Enum.GetValues(typeof(IzytronXmlMainType)))
            {
                if(mainType != IzytronXmlMainType.Undefined)
                 AddMainNode(data, mainType );
            }
                return data;
        }

        /// <summary>
        /// Appends an AccessProfile element after the existing children; it carries an i-namespace
        /// type attribute and a Version child with the text 2.0.
        /// </summary>
        protected void AddAccessPoint(XElement element)
        {
            XAttribute type = new XAttribute(XmlNamespaces.Namespaces[IzytronXmlNamespace.i] + "type", "EasyTransferAccessProfileServiceModel");
            var accessPorofile = new XElement(XmlNamespaces.Namespaces[IzytronXmlNamespace.DEFAULT] + IzytronXmlMainType.AccessProfile.ToString(), type);
            element.Add(accessPorofile);
            var version = new XElement(XmlNamespaces.Namespaces[IzytronXmlNamespace.DEFAULT] + "Version");
            version.Value = "2.0";
            accessPorofile.Add(version);
        }

    /// <summary>
    /// Each main container declares the a prefix on itself, so elements inside it can use that
    /// prefix.
    /// </summary>
    protected void AddMainNode(XElement element,IzytronXmlMainType mainType)
    {
        XAttribute xmlnsA = new XAttribute(XNamespace.Xmlns + IzytronXmlNamespace.a.ToString(), XmlNamespaces.Namespaces[IzytronXmlNamespace.a]);
        element.Add(new XElement(XmlNamespaces.Namespaces[IzytronXmlNamespace.DEFAULT] + mainType.ToString(), xmlnsA));
    }


        /// <summary>
        /// Returns the first direct child of the parent whose local name matches one of the child
        /// type's container names, trying the names in list order. For example, a Test child under
        /// an element that has a MeasurementSteps child goes into that MeasurementSteps element.
        /// </summary>
        protected XElement GetContainingTagToAddChildNode(MemoryStructure.NodeType childType, XElement parentXmlNode, Dictionary<MemoryStructure.NodeType, List<ContainingTagName>> containingTagNamesDictionary)
        {
            try
            {
                List<ContainingTagName> containingTagNames = containingTagNamesDictionary[childType];

                for (int i = 0; i < containingTagNames.Count; i++)
                {
                    var nodeTag = parentXmlNode.Elements().ToList().Find(x => { return string.Equals(x.Name.LocalName, containingTagNames[i].ToString()); });
                    if (nodeTag != null)
                        return nodeTag;
                }

            }
            catch (Exception)
            {
                // Reached when the child type has no entry in the map, because the dictionary
                // indexer throws; the caller then skips that child.
                return null;
            }

            // When no named container exists, it falls back to the parent's first child element,
            // or to null when the parent has none.
            return parentXmlNode.Elements().FirstOrDefault();
        }

        /// <summary>
        /// Compares local names only, so namespaces are ignored; only direct children are searched,
        /// and the result is null when none match.
        /// </summary>
        protected XElement GetMainNodeFormIzytronXml(IzytronXmlMainType nodeType,XElement xml)
        {
            return xml.Elements().ToList().Where(x => x.Name.LocalName == nodeType.ToString()).FirstOrDefault();
        }
    }
}
