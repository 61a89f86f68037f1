/*
 * Builds empty XML skeletons for the transfer format. CreateMainNode makes a root element in the
 * DEFAULT namespace that declares the a prefix. CreateAnyTypeNode makes an a:anyType wrapper whose
 * i:type attribute names the service model. The two tree builders add one nil-marked child for
 * each member name of a properties enum, and subclasses return such skeletons for each service
 * model.
 */
using BelvoVan.XmlDataTypes;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace BelvoVan.TreeNodeFactories
{
    abstract class TreeNodeFactory
    {
        internal abstract XElement CreateEmptyNodeWithAnytypeNode(EasyTransferServiceModel nodeType);
        internal abstract List<XElement> CreateEmptyTreeNodeChilds(EasyTransferServiceModel nodeType);

        protected static XElement CreateMainNode(IzytronXmlMainType mainType)
        {
            // Declares the arrays namespace under the a prefix on the root, so descendants using
            // it serialize with that prefix rather than a generated one.
            XAttribute shemaAttr= new XAttribute(XNamespace.Xmlns + IzytronXmlNamespace.a.ToString(), XmlNamespaces.Namespaces[IzytronXmlNamespace.a]);

            return new XElement(XmlNamespaces.Namespaces[IzytronXmlNamespace.DEFAULT] + mainType.ToString(),shemaAttr);
        }

        protected static XElement CreateAnyTypeNode(EasyTransferServiceModel type)
        {
            // XAttribute writes an enum value as its member name, so i:type carries the service
            // model's name.
            XAttribute typeAttr = new XAttribute(XmlNamespaces.Namespaces[IzytronXmlNamespace.i] + "type", type);
            return new XElement(XmlNamespaces.Namespaces[IzytronXmlNamespace.a] + "anyType", typeAttr);
        }
        protected static void AddNullAtribute(XElement node)=>node.SetAttributeValue(XmlNamespaces.Namespaces[IzytronXmlNamespace.i] + "nil", "true");
      
        public static XElement CreateTreeNodeWithAnytypeRoot(EasyTransferServiceModel nodeType, Type propertiesEnum, IzytronXmlNamespace nameSpace)
        {
            // A type that is not an enum yields a lone element named Undefined instead of an
            // anyType wrapper.
            if (!propertiesEnum.IsEnum)
            {
                return new XElement("Undefined");
            }

            var memberList = propertiesEnum.GetEnumNames();
            XElement anyTypeNode = CreateAnyTypeNode(nodeType);
            
            // Children follow the order of GetEnumNames, which sorts by value. For example, an
            // enum with members First and Second yields an anyType wrapper with First and Second
            // children, both marked nil.
            foreach (var member in memberList)
            {
                XElement node = new XElement(XmlNamespaces.Namespaces[nameSpace] + member);
                AddNullAtribute(node);
                anyTypeNode.Add(node);
            }
            return anyTypeNode;
        }

        /// <summary>
        /// Builds the same nil children as above, but in the DEFAULT namespace and as a bare list.
        /// A non-enum type gives an empty list, and any exception is logged and returns the
        /// elements built so far.
        /// </summary>
        protected static List<XElement> CreateTreeNodeChilds(EasyTransferServiceModel nodeType, Type propertiesEnum)
        {
            var nodes = new List<XElement>();
            try
            {
                if (propertiesEnum.IsEnum)
                {
                    var memberList = propertiesEnum.GetEnumNames();
                    foreach (var member in memberList)
                    {
                        XElement node = new XElement(XmlNamespaces.Namespaces[IzytronXmlNamespace.DEFAULT] + member);
                        AddNullAtribute(node);
                        nodes.Add(node);
                    }

                }
            }
            catch (Exception ex)
            {
                Helpers.Logger.LogError(ex);
            }

            return nodes;
        }
    }
}
