/*
 * Turns a test-sequence memory node into a complex-measurement XML element. CompleteTreeNode
 * creates the empty element and, for the ToReplace model only, calls CompleteMeasurementNode. That
 * method rewrites the root's type attributes, fills the measurement's own fields through
 * FindNilAndInitialize, and hands each child test to one shared MeasurementStepNodeManager, which
 * writes into the single MeasurementSteps element. Wrong node types and a missing steps element
 * are logged, but processing continues.
 */
using BriviNia.Structures.Base;
using static BriviNia.Structures.Base.MemoryStructure;
using Helpers;
using BelvoVan.Components;
using BelvoVan.MeterParsers;
using BelvoVan.TreeNodeFactories;
using BelvoVan.XmlDataTypes;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace BelvoVan.TreeNodeManagers
{
    /// <summary>
    /// A class that serves as a component for filling up measurement type of data
    /// </summary>
    internal class MeasurementNodeManager : TreeNodeManager
    {
        /// <summary>
        /// One step manager is created per measurement manager and reused for every test of every
        /// sequence it handles.
        /// </summary>
        private MeasurementStepNodeManager _measurementStepManager;
        /// <summary>
        /// These entries are applied last in CompleteMeasurementDetails, after the Id, result, time
        /// and generated name.
        /// </summary>
        private List<XmlNodeProperty<ComplexMeasurement>> _measurementProperties = new List<XmlNodeProperty<ComplexMeasurement>>
        {
            new XmlNodeProperty<ComplexMeasurement>(NodeParameter.TestSequence_SequenceName, ComplexMeasurement.Name, XmlNodeContainingMethod.SimpleValue),
            new XmlNodeProperty<ComplexMeasurement>(NodeParameter.TestSequence_Tester, ComplexMeasurement.Tester, XmlNodeContainingMethod.SimpleValue),
            new XmlNodeProperty<ComplexMeasurement>(NodeParameter.TestSequence_Comment, ComplexMeasurement.Comment, XmlNodeContainingMethod.SimpleValue),
        };

        public MeasurementNodeManager() : base()
        {
            _measurementStepManager = new MeasurementStepNodeManager();
        }

        public void CompleteMeasurementNode(XElement measurementXmlNode, MemoryNode testSequenceNode, DataTypes.Components.TestingDeviceInfo deviceInfo)
        {
            if (MemoryStructure.NodeType.TestSequence != testSequenceNode.NodeType)
            {
                Logger.LogError(new Exception("In MeasurementNodeManager. Prodived MemoryNode is not type of TestSequence!"));
            }
            ReplaceMeasurementRootType(measurementXmlNode);
            CompleteMeasurementDetails(measurementXmlNode, testSequenceNode);
            var measurementStepsXmlNode = FindSimpleNode(measurementXmlNode, ComplexMeasurement.MeasurementSteps.ToString());
            // A missing element is only logged; the method goes on to the step loop.
            if (measurementStepsXmlNode == null)
            {
                Logger.LogError(new Exception("MeasurementNodeManager - failed to find MeasurementSteps node!"));
            }
            // The try wraps the whole loop. The first exception from any step therefore ends the
            // remaining steps, is logged, and the method returns normally.
            try
            {
                for (int i = 0; i < testSequenceNode.ChildNodes.Count; i++)
                {
                    XmlElementsControler.RemoveNullAtribute(measurementStepsXmlNode);
                    // Children are handled in list order, and each one receives the same
                    // MeasurementSteps element.
                    CompleteMeasurementStepsDetails(measurementStepsXmlNode, testSequenceNode.ChildNodes[i], deviceInfo);
                }
            }
            catch (Exception ex)
            {
                Helpers.Logger.LogError(ex);
            }
        }

        /// <summary>
        /// Replaces every attribute on the root with exactly two: an xmlns declaration for the b
        /// prefix, and an i:type naming EasyTransferComplexMeasurementDefServiceModel under that
        /// prefix. Any other attribute the factory set is dropped.
        /// </summary>
        private void ReplaceMeasurementRootType(XElement measurementXmlNode)
        {
            var nodeType = EasyTransferServiceModel.EasyTransferComplexMeasurementDefServiceModel.ToString();
            var xmlnsAttribute = new XAttribute(XNamespace.Xmlns + IzytronXmlNamespace.b.ToString(), XmlNamespaces.Namespaces[IzytronXmlNamespace.b]);
            var typeAttribute = new XAttribute(XmlNamespaces.Namespaces[IzytronXmlNamespace.i] + "type", IzytronXmlNamespace.b.ToString() + ":" + nodeType);
            measurementXmlNode.ReplaceAttributes(xmlnsAttribute, typeAttribute);

        }

        /// <summary>
        /// Uses the Description parameter if present. Otherwise only the first Test child is
        /// examined: its MeasurementDescription, or its TestType name when that description is
        /// empty. Any exception, such as a Test-typed child that is not a TestMemoryNode, yields
        /// the empty string.
        /// </summary>
        private string generateName(MemoryNode testSequeneceNode)
        {
            try
            {
                if (testSequeneceNode.NodeParameters.ContainsKey(NodeParameter.Description))
                {
                    return testSequeneceNode.NodeParameters[NodeParameter.Description];
                }
                foreach (MemoryNode child in testSequeneceNode.ChildNodes)
                {
                    if (child.NodeType == MemoryStructure.NodeType.Test)
                    {
                        var test = (TestMemoryNode)child;
                        if (!string.IsNullOrEmpty(test.MeasurementDescription))
                        {
                            return test.MeasurementDescription;
                        }
                        else
                        {
                            return test.TestType.ToString();
                        }
                    }
                }
                
            }
            catch (Exception ) { }
            return "";
        }

        private void CompleteMeasurementDetails(XElement measurementXmlNode, MemoryNode testSequenceNode)
        {
            // Guid.NewGuid gives the same sequence a different Id on every call. IsContainer is
            // written as false for every measurement.
            FindNilAndInitialize(measurementXmlNode, ComplexMeasurement.Id.ToString(), Guid.NewGuid().ToString());
            FindNilAndInitialize(measurementXmlNode, ComplexMeasurement.IsContainer.ToString(), "false");
            // A missing Evaluate parameter counts as Evaluate.SKIP; a value that is not an
            // Evaluate name makes Enum.Parse throw out of this method, uncaught here.
            String EvaluateString = testSequenceNode.NodeParameters.ContainsKey(NodeParameter.TestSequence_Evaluation) ? testSequenceNode.NodeParameters[NodeParameter.TestSequence_Evaluation] : Evaluate.SKIP.ToString();
            var evaluateResult = (Evaluate)Enum.Parse(typeof(Evaluate), EvaluateString);
            // The sequence result comes from the step manager's MeasurementResults table, so
            // sequence and step results share one mapping.
            FindNilAndInitialize(measurementXmlNode, ComplexMeasurement.Result.ToString(), MeasurementStepNodeManager.MeasurementResults[evaluateResult].ToString());
            // A missing time is passed as the default DateTime's text, which
            // GetProperDateTimeFormat parses back and formats like any other time.
            FindNilAndInitialize(measurementXmlNode, ComplexMeasurement.TestTime.ToString(), GetProperDateTimeFormat(
                testSequenceNode.NodeParameters.ContainsKey(NodeParameter.TestSequence_Time) ?
                testSequenceNode.NodeParameters[NodeParameter.TestSequence_Time] :
                new DateTime().ToString()));
            string generatedName = generateName(testSequenceNode);
            // An empty generated name leaves Name alone here; the loop below can still fill it
            // from TestSequence_SequenceName.
            if (!string.IsNullOrEmpty(generatedName)) FindNilAndInitialize(measurementXmlNode, ComplexMeasurement.Name.ToString(), generatedName);
            try
            {
                for (int i = 0; i < _measurementProperties.Count; i++)
                {
                    var fetcherParameter = _measurementProperties[i].FetcherParameter;
                    if (testSequenceNode.NodeParameters.ContainsKey(fetcherParameter))
                    {
                        FindNilAndInitialize(measurementXmlNode, _measurementProperties[i].IzytronParameter.ToString(), testSequenceNode.NodeParameters[fetcherParameter]);
                    }
                }
            }
            catch (Exception ex)
            {
                Helpers.Logger.LogError(ex);
            }
        }

        private void CompleteMeasurementStepsDetails(XElement measurementStepsXmlNode, MemoryNode testNode, DataTypes.Components.TestingDeviceInfo deviceInfo)
        {
            if (MemoryStructure.NodeType.Test != testNode.NodeType)
            {
                Logger.LogError(new Exception("In MeasurementNodeManager. Prodived MemoryNode is not type of Test!"));
            }
            _measurementStepManager.CompleteMeasurementStepNode(measurementStepsXmlNode, testNode, deviceInfo);
        }

        /// <summary>
        /// Any other model gets the factory's empty node back, unfilled.
        /// </summary>
        internal override XElement CompleteTreeNode(EasyTransferServiceModel type, MemoryNode data, DataTypes.Components.TestingDeviceInfo deviceInfo)
        {
            XElement measurementXmlNode = _nodeFactory.CreateEmptyNodeWithAnytypeNode(type);
            switch (type)
            {
                case EasyTransferServiceModel.EasyTransferComplexMeasurementToReplace: CompleteMeasurementNode(measurementXmlNode, data, deviceInfo); break;
            }
            return measurementXmlNode;
        }

        protected override TreeNodeFactory CreateNodeFactory()
        {
            return new ElectricalTreeNodeFactory();
        }

        protected override void AddValueToNode(XElement nodeToAddValue, string value, XmlNodeContainingMethod containingMethod)
        {
        }
        
        /// <summary>
        /// Parses with DateTime.Parse under the current culture. It then writes year-month-day, a
        /// literal T, 24-hour time and six fractional digits. Unparseable or null text is replaced
        /// by the default DateTime in the same format, instead of the parse error being propagated.
        /// </summary>
        public static string GetProperDateTimeFormat(string dateTimeText)
        {
            DateTime dateTime;
            string Formattingtemplate = "yyyy-MM-ddTHH:mm:ss.ffffff";
            try
            {
                dateTime = DateTime.Parse(dateTimeText);
            }
            catch (Exception ex)
            {
                DateTime defaultDate = new DateTime();
                string defaultText = defaultDate.ToString();
                DateTime defaultDateTime = DateTime.Parse(defaultText);
                return defaultDateTime.ToString(Formattingtemplate);
            }
            return dateTime.ToString(Formattingtemplate);
        }

    }

}
