using BelvoVan.Components;
using BelvoVan.JSONSerializators;
using BelvoVan.TreeNodeFactories;
using BelvoVan.XmlDataTypes;
using Helpers;
using BriviNia.Structures.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BelvoVan.TreeNodeManagers
{
    /// <summary>
    /// Adds one measurement step per test record to a steps node and fills result, name, step type,
    /// comment, measurement data and tester details.
    /// </summary>
    internal class MeasurementStepNodeManager
    {
        private List<XmlNodeProperty<MeasurementStep>> _measurementProperties = new List<XmlNodeProperty<MeasurementStep>>
            {
                new XmlNodeProperty<MeasurementStep>(MemoryStructure.NodeParameter.COMMENT, MeasurementStep.Name, XmlNodeContainingMethod.SimpleValue),
            };

        /// <summary>
        /// Only these four evaluations are mapped. Any other evaluation makes the indexer in
        /// CompleteMeasurementStepNode throw KeyNotFoundException.
        /// </summary>
        public static Dictionary<MemoryStructure.Evaluate, MeasurementResult> MeasurementResults = new()
        {
            { MemoryStructure.Evaluate.FAIL, MeasurementResult.Failed},
            { MemoryStructure.Evaluate.SKIP, MeasurementResult.Skipped},
            { MemoryStructure.Evaluate.PASS, MeasurementResult.Passed},
            { MemoryStructure.Evaluate.OTHER, MeasurementResult.Unrated},
        };

        /// <summary>
        /// The result's name, not its number, is written into the Result node.
        /// </summary>
        public enum MeasurementResult : short
        {
            Unrated = -1,
            Passed = 0,
            Failed = 1,
            Cancelled = 2,
            Skipped = 3,
            UsersetPassed = 4,
            UsersetFailed = 5,
        }

        public enum StepType
        {
            VisualInspectionActivity,
            MeasureActivity,
            CheckActivity,
            UserRatedMeasurementActivity,
            ManualInputActivity,
            VisualCheckActivity,
            InspectionNoteActivity,
        }

        /// <summary>
        /// Collapses every outcome except PASSED into NotPassed.
        /// </summary>
        public static Dictionary<MemoryStructure.Evaluate, LastTestResult> LastTestResults = new() {
            { MemoryStructure.Evaluate.FAIL, LastTestResult.NotPassed},
            { MemoryStructure.Evaluate.SKIP, LastTestResult.NotPassed},
            { MemoryStructure.Evaluate.PASS, LastTestResult.Passed},
            { MemoryStructure.Evaluate.OTHER, LastTestResult.NotPassed},
        };

        public enum LastTestResult : short
        {
            NotPassed = 0,
            Passed = 1
        }
        public MeasurementStepNodeManager()
        {
        }

        /// <summary>
        /// Static, so the value is shared by all instances and holds the last tester type seen by
        /// any call.
        /// </summary>
        public static string MeterName { get; private set; }

        /// <summary>
        /// The step is appended to the parent before it is filled. If a later step throws, a partly
        /// filled node stays in the tree.
        /// </summary>
        public void CompleteMeasurementStepNode(XElement measurementStepsXmlNode, MemoryNode node, DataTypes.Components.TestingDeviceInfo deviceInfo)
        {
            MeterName = deviceInfo.Type.ToString();

            // Throws InvalidCastException when the node is not a TestMemoryNode.
            var testNode = (TestMemoryNode)node;

            var measurementStepNode = TreeNodeFactories.TreeNodeFactory.CreateTreeNodeWithAnytypeRoot(
                nodeType: EasyTransferServiceModel.EasyTransferMeasurementStepToReplace,
                propertiesEnum: typeof(MeasurementStep),
                nameSpace: IzytronXmlNamespace.b);

            measurementStepsXmlNode.Add(measurementStepNode);

            var stepType = GetMeasurementStepType(testNode);

            // The xsi:type prefix is the namespace object's string form joined to the service
            // model name chosen from the evaluation.
            var izytronXsiType = new XAttribute(XmlNamespaces.Namespaces[IzytronXmlNamespace.i] + "type",
                    IzytronXmlNamespace.b + ":" + stepType);

            // ReplaceAttributes removes every attribute the factory put on the root, leaving
            // xsi:type as the only one.
            measurementStepNode.ReplaceAttributes(izytronXsiType);

            CompleteTestingDeviceInfoNode(measurementStepNode, node, deviceInfo);
            // FindNilAndInitialize only fills a child the factory created. A missing child is
            // logged and skipped, not added.
            TreeNodeManager.FindNilAndInitialize(measurementStepNode, MeasurementStep.Result.ToString(), MeasurementResults[testNode.Evaluation].ToString());
            TreeNodeManager.FindNilAndInitialize(measurementStepNode, MeasurementStep.ManualEvaluation.ToString(), "false");

            if (node.NodeParameters.ContainsKey(MemoryStructure.NodeParameter.COMMENT))
            {
                TreeNodeManager.FindNilAndInitialize(measurementStepNode, MeasurementStep.Comment.ToString(), node.NodeParameters[MemoryStructure.NodeParameter.COMMENT].ToString());
            }
            // Name order: measurement description first, then a localized text for a complete
            // visual inspection, then the test type's enum name.
            if (!string.IsNullOrEmpty(testNode.MeasurementDescription))
            {
                TreeNodeManager.FindNilAndInitialize(measurementStepNode, MeasurementStep.Name.ToString(), testNode.MeasurementDescription);
            }
            else if (testNode.TestType == MemoryStructure.TestType.VisualInspection)
            {
                TreeNodeManager.FindNilAndInitialize(measurementStepNode, MeasurementStep.Name.ToString(), LanguageManager.Lang.ReadString("TS1001"));
            }
            else
            {
                TreeNodeManager.FindNilAndInitialize(measurementStepNode, MeasurementStep.Name.ToString(), testNode.TestType.ToString());
            }
            TreeNodeManager.FindNilAndInitialize(measurementStepNode, MeasurementStep.StepType.ToString(), GetStepType(testNode));

            // The return value is discarded. The same serialization runs again on the next line,
            // so any side effects happen twice.
            TestNodeSerializer.GetJSONMeasurementData(testNode);
            TreeNodeManager.FindNilAndInitialize(measurementStepNode, MeasurementStep.MeasurementData.ToString(), TestNodeSerializer.GetJSONMeasurementData(testNode));
        }

        /// <summary>
        /// Turns the TestingDeviceInfo child into a typed node, appends one nil-marked child per
        /// TestingDeviceInfoProperties value, then fills those children.
        /// </summary>
        private void CompleteTestingDeviceInfoNode(XElement measurementStepsNode, MemoryNode testSequence, DataTypes.Components.TestingDeviceInfo deviceInfo)
        {
            var testingDeviceInfo = TreeNodeManager.FindSimpleNode(measurementStepsNode, MeasurementStep.TestingDeviceInfo.ToString());
            testingDeviceInfo.Add(new XAttribute(XmlNamespaces.Namespaces[IzytronXmlNamespace.i] + "type", EasyTransferServiceModel.EasyTransferTestingDeviceInfoServiceModel.ToString()));
            // The nil marker comes off before the children are added, so the node is written as
            // present even if every child stays nil.
            XmlElementsControler.RemoveNullAtribute(testingDeviceInfo);

            // Children follow enum declaration order. Reordering the enum reorders the XML.
            foreach (TestingDeviceInfoProperties property in Enum.GetValues(typeof(TestingDeviceInfoProperties)).Cast<TestingDeviceInfoProperties>())
            {
                var simpleNode = new XElement(XmlNamespaces.Namespaces[IzytronXmlNamespace.DEFAULT] + property.ToString());
                simpleNode.SetAttributeValue(XmlNamespaces.Namespaces[IzytronXmlNamespace.i] + "nil", "true");
                testingDeviceInfo.Add(simpleNode);
            }
            DateTime date = new();

           
            MeasurementNodeManager.GetProperDateTimeFormat(date.ToString());

            // An empty date or the "0000-00-00" placeholder leaves CalibrationDate nil, because an
            // empty value is ignored.
            if (string.IsNullOrEmpty(deviceInfo.CalibrationDate) || deviceInfo.CalibrationDate == "0000-00-00")
            {
                TreeNodeManager.FindNilAndInitialize(testingDeviceInfo, TestingDeviceInfoProperties.CalibrationDate.ToString(), "");
            }
            else
            {
                // Convert.ToDateTime uses the current culture, so the same string can parse
                // differently or throw on other machines.
                date = System.Convert.ToDateTime(deviceInfo.CalibrationDate);
                TreeNodeManager.FindNilAndInitialize(testingDeviceInfo, TestingDeviceInfoProperties.CalibrationDate.ToString(), MeasurementNodeManager.GetProperDateTimeFormat(date.ToString()));
            }


            // MeasurementDeviceType is always "Unknown", whatever the tester.
            TreeNodeManager.FindNilAndInitialize(testingDeviceInfo, TestingDeviceInfoProperties.MeasurementDeviceType.ToString(), "Unknown");

            // deviceInfo is dereferenced here and at the top of CompleteMeasurementStepNode, so a
            // null deviceInfo throws before this check.
            TreeNodeManager.FindNilAndInitialize(testingDeviceInfo, TestingDeviceInfoProperties.Manufacturer.ToString(), deviceInfo.Manufacturer);

            if (deviceInfo != null)
            {
                string GEOHMType = string.Empty;
                // Two GEOHM models get fixed display names. Every other model uses its enum name.
                if (BriviNia.Meters.Meter.MeterModel.MIC10k1 == deviceInfo.Type)
                {
                    GEOHMType = "Metriso Prime 10";
                }
                else if (BriviNia.Meters.Meter.MeterModel.MRU200 == deviceInfo.Type)
                {
                    GEOHMType = "GEOHM";
                }
                else
                {
                    GEOHMType = deviceInfo.Type.ToString();
                }
                if (string.IsNullOrEmpty(TestingDeviceInfoProperties.Type.ToString()))
                {
                    TreeNodeManager.FindNilAndInitialize(testingDeviceInfo, TestingDeviceInfoProperties.Type.ToString(), GEOHMType);
                }
                else
                {
                    TreeNodeManager.FindNilAndInitialize(testingDeviceInfo, TestingDeviceInfoProperties.Type.ToString(), GEOHMType);
                }
                // A null or empty serial number or device name leaves that child nil.
                TreeNodeManager.FindNilAndInitialize(testingDeviceInfo, TestingDeviceInfoProperties.SerialNumber.ToString(), deviceInfo.SerialNumber);
                TreeNodeManager.FindNilAndInitialize(testingDeviceInfo, TestingDeviceInfoProperties.DeviceName.ToString(), deviceInfo.DeviceName);
            }
        }

        /// <summary>
        /// Only a complete visual inspection is a visual inspection activity. Every other test type
        /// is reported as a measurement.
        /// </summary>
        private string GetStepType(TestMemoryNode testNode)
        {
            if (testNode.TestType == MemoryStructure.TestType.VisualInspection)
            {
                return StepType.VisualInspectionActivity.ToString();
            }
            return StepType.MeasureActivity.ToString();
        }

        /// <summary>
        /// Picks the xsi:type from the evaluation. SKIPPED is written as a rated sight check, and
        /// CALLOS or anything unknown as unrated.
        /// </summary>
        private static EasyTransferServiceModel GetMeasurementStepType(TestMemoryNode testNode)
        {
            switch (testNode.Evaluation)
            {
                case MemoryStructure.Evaluate.SKIP:
                    return EasyTransferServiceModel.EasyTransferMeasurementStepRatedSightcheckServiceModel;
                case MemoryStructure.Evaluate.PASS:
                case MemoryStructure.Evaluate.FAIL:
                    return EasyTransferServiceModel.EasyTransferMeasurementStepRatedMeasurementServiceModel;
                case MemoryStructure.Evaluate.OTHER:
                default:
                    return EasyTransferServiceModel.EasyTransferMeasurementStepUnratedMeasurementServiceModel;
            }
        }
    }
}
