/*
 * Abstract base for building service-model XML nodes from memory data. Each subclass supplies the
 * node factory, the completion logic and how a value is written into an element. CompleteNode
 * copies matching memory parameters into the first descendant with the same local name. The static
 * FindSimpleNode and FindNilAndInitialize helpers look only at direct children and clear the nil
 * marker when they set a value. MeasurementStepNodeManager uses these static helpers without
 * deriving from this class.
 */
using BelvoVan.TreeNodeFactories;
using Helpers;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System;
using BelvoVan.XmlDataTypes;
using BelvoVan.Components;
using System.Text;

namespace BelvoVan.TreeNodeManagers
{
    internal abstract class TreeNodeManager
    {
        protected TreeNodeFactory _nodeFactory;
        /// <summary>
        /// Holds service-model names as strings, filled once in the constructor and checked by
        /// NodeHasLocationId.
        /// </summary>
        protected List<string> _typesWithLocationId;
        private MeasurementNodeManager _measurementNodeManager;

        internal abstract XElement CompleteTreeNode(EasyTransferServiceModel type, BriviNia.Structures.Base.MemoryNode data, DataTypes.Components.TestingDeviceInfo deviceInfo);
        protected abstract TreeNodeFactory CreateNodeFactory();
        protected abstract void AddValueToNode(XElement nodeToAddValue, string value, XmlNodeContainingMethod containingMethod);



        public TreeNodeManager()
        {
            // This virtual call runs the subclass override before the subclass constructor body,
            // so the override cannot rely on fields that the body assigns.
            _nodeFactory = CreateNodeFactory();
            _typesWithLocationId = new List<string>
            {
                EasyTransferServiceModel.EasyTransferElectricalUnitServiceModel.ToString(),
                EasyTransferServiceModel.EasyTransferMachineServiceModel.ToString(),
                EasyTransferServiceModel.EasyTransferDistributionCabinetServiceModel.ToString(),
                EasyTransferServiceModel.EasyTransferRcdServiceModel.ToString(),
                EasyTransferServiceModel.EasyTransferRcboServiceModel.ToString(),
                EasyTransferServiceModel.EasyTransferRcmServiceModel.ToString(),
                EasyTransferServiceModel.EasyTransferImdServiceModel.ToString(),
                EasyTransferServiceModel.EasyTransferCircuitServiceModel.ToString(),
                EasyTransferServiceModel.EasyTransferEquipotentialBusBarServiceModel.ToString(),
                EasyTransferServiceModel.EasyTransferEquipotentialConductorServiceModel.ToString(),
                EasyTransferServiceModel.EasyTransferGroundingServiceModel.ToString(),
                EasyTransferServiceModel.EasyTransferElectricalEquipmentServiceModel.ToString(),
                EasyTransferServiceModel.EasyTransferMeasuringPointServiceModel.ToString(),
                EasyTransferServiceModel.EasyTransferDeviceUnderTest.ToString(),
                EasyTransferServiceModel.EasyTransferMedicalDeviceUnderTest.ToString(),
            };
        }

        /// <summary> 
        /// Completes tree node for measurement points and comlex measurements. 
        /// </summary>
        protected void CompleteNode<IzytronPropertyType>(XElement treeNode, BriviNia.Structures.Base.MemoryNode data, List<XmlNodeProperty<IzytronPropertyType>> parameterList)
        {
            try
            {
                foreach (XmlNodeProperty<IzytronPropertyType> nodeProperty in parameterList)
                {
                    // Matches on local name only, ignoring namespace, and takes the first match at
                    // any depth in document order.
                    var xmlNode = treeNode.Descendants().ToList().Find(x => string.Equals(x.Name.LocalName, nodeProperty.IzytronParameter.ToString()));

                    // A property is skipped silently when the memory lacks the parameter or the
                    // tree lacks the element.
                    if (data.NodeParameters.Keys.Contains(nodeProperty.FetcherParameter) && xmlNode != null)
                    {
                        XmlElementsControler.RemoveNullAtribute(xmlNode);
                        string value = data.NodeParameters[nodeProperty.FetcherParameter];
                        // Every character with code 23 is stripped before the value is written.
                        value = ReplaceUnicodeIfExist(value, (char)23);

                        // The subclass decides how the value is stored, according to the
                        // property's ContainingMethod.
                        AddValueToNode(xmlNode, value, nodeProperty.ContainingMethod);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception stops the loop, so properties after the failing one stay unfilled
                // and the error is only logged.
                Logger.LogError(e);
            }
        }

        /// <summary>
        /// Removes every occurrence of the character rather than just the first, for example "a" +
        /// (char)23 + "b" becomes "ab". A null input throws inside the foreach.
        /// </summary>
        private string ReplaceUnicodeIfExist(string toReplace, char unicode)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var c in toReplace)
            {
                if (unicode == c)
                    continue;
                sb.Append(c);
            }
            return sb.ToString();
        }

        private bool NodeHasLocationId(string serviceModelName)
        {
            return _typesWithLocationId.Contains(serviceModelName);
        }

        protected void AddSimpleValueToNode(XElement nodeToAddValue, string value)
        {
            XmlElementsControler.RemoveNullAtribute(nodeToAddValue);
            // Appends to any existing text instead of replacing it, so "12" followed by "V" gives
            // "12V".
            nodeToAddValue.Value += value;
        }

        /// <summary>
        /// A missing node is logged and ignored. A null or empty value leaves the node untouched,
        /// nil marker included. Only a non-empty value replaces the text and clears nil.
        /// </summary>
        public static void FindNilAndInitialize(XElement parentXmlNode, string toFind, string value)
        {
            var node = FindSimpleNode(parentXmlNode, toFind);

            if (node == null)
            {
                Logger.LogError(new Exception("MeasurementNodeManager cannot find node: " + toFind));
                return;
            }
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            node.Value = value;
            XmlElementsControler.RemoveNullAtribute(node);

        }

        public static XElement FindSimpleNode(XElement parentXmlNode, string toFind)
        {
            // Searches direct children only, by local name, and returns the first match or null.
            return parentXmlNode.Elements().ToList().Where(x => string.Equals(x.Name.LocalName, toFind)).FirstOrDefault();
        }
    }
}
