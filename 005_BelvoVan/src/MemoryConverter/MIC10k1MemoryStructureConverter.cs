/*
 * Reshapes a MIC10k1 memory tree in three passes that must run in order. First, building nodes are
 * lifted to the root as customers. Next, rooms and devices below them become installations with
 * generated ids. Last, test nodes are replaced by measuring points built from their function
 * children. Each pass walks the root list left by the one before, so anything outside a building
 * is gone before the later passes run. Nodes are mostly changed in place: root and child lists are
 * swapped for new lists holding the same node objects, except that each test node is replaced by a
 * new node. A missing parameter key in the main passes throws and ends the conversion, while most
 * helpers log and swallow their own errors.
 */
using BriviNia.Structures.Base;
using BelvoVan.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using static BriviNia.Structures.Base.MemoryStructure;

namespace BelvoVan.MemoryConverter
{
    /// <summary>
    /// Reshapes a MIC10k1 memory tree in place: buildings become root customers, rooms and
    /// devices become facilities, and tests become measuring points.
    /// </summary>
    internal class MIC10k1MemoryStructureConverter
    {
        #region fields & properties

        /// <summary>
        /// Supplies the Installation_Id of every room or device converted by this instance, across
        /// all calls made on it.
        /// </summary>
        private DefaultMemoryNodeGenerator _facilityNodeGenerator;
        /// <summary>
        /// Supplies MeasuringPoint_Id values, one draw per function child found under a test.
        /// </summary>
        private DefaultMemoryNodeGenerator _measuringPointNodeGenerator;
        #endregion

        #region constructor
        public MIC10k1MemoryStructureConverter()
        {
            _facilityNodeGenerator = new DefaultMemoryNodeGenerator(99999);
            _measuringPointNodeGenerator = new DefaultMemoryNodeGenerator(99999);
        }

        #endregion

        #region public methods
        public void ConvertMIC10k1Structure(ref MemoryStructure structure)
        {
            try
            {
                // Must run first: the later passes only walk the root list this step builds, so
                // nodes outside any building are never converted.
                MoveBuildingsAsCustomers(structure);
                ConvertDevicesIntoProperties(ref structure);
                ConvertTestsIntoMeasuringPoints(ref structure);
              
            }
            catch (Exception ex)
            {
                // A failure mid-way is logged and handed on, so no partly converted structure is
                // exported.
                Helpers.Logger.LogError(ex);
                throw;
            }
        }

        #endregion

        #region private methods
        /// <summary>
        /// Strips nodes of the given type from below each customer, never the customer itself;
        /// errors are logged and not rethrown.
        /// </summary>
        private void DeleteNestedTypeNodes(List<MemoryNode> customersList, MemoryStructure.NodeType nodeTypeToRemove)
        {
            try
            {
                for (int i = 0; i < customersList.Count; i++)
                {
                    DeleteNestedTypeNode(customersList[i].ChildNodes, nodeTypeToRemove);
                }
            }
            catch (Exception ex)
            {
                Helpers.Logger.LogError(ex);
            }
        }
        private void DeleteNestedTypeNode(List<MemoryNode> childs, MemoryStructure.NodeType nodeTypeToRemove)
        {
            try
            {
                // Walks backwards so RemoveAt does not shift nodes still to be visited; removing
                // index 2 of 4 leaves indexes 0 and 1 where they were.
                for (int j = childs.Count - 1; j >= 0; j--)
                {
                    if(childs[j].NodeType == nodeTypeToRemove)
                    {
                        childs.RemoveAt(j);
                        // A removed node takes its subtree with it, so there is nothing left to
                        // descend into.
                        continue;
                    }
                    DeleteNestedTypeNode(childs[j].ChildNodes, nodeTypeToRemove);
                }
            }
            catch (Exception ex)
            {
                Helpers.Logger.LogError(ex);
            }
        }

        /// <summary>
        /// Every building node at any depth becomes a root customer that keeps its children. The
        /// customers nested inside these are then dropped, so no customer is listed both as a root
        /// and as a child.
        /// </summary>
        public void MoveBuildingsAsCustomers(MemoryStructure structure)
        {
            var newCustomerList = new List<MemoryNode>();
            foreach (var node in structure.MemoryNodes)
            {
                MoveBuildingsToRootAsCustomers(node, newCustomerList);
            }

            // Building A holding building B yields roots [A, B]; B is then cut from A's children,
            // so its subtree stays only under the root entry for B.
            DeleteNestedTypeNodes(newCustomerList, MemoryStructure.NodeType.Customer);
            // Root nodes that are not buildings, and everything outside a building, are left out
            // of the new list.
            structure.MemoryNodes = newCustomerList;
        }

        private void MoveBuildingsToRootAsCustomers(MemoryNode node, List<MemoryNode> newCustomerList)
        {
            if (MemoryStructure.NodeType.Building == node.NodeType)
            {
                node.NodeType = MemoryStructure.NodeType.Customer;
                // Throws if the building has no name parameter; the name becomes the customer number
                // and all other parameters are discarded.
                var buildingName = node.NodeParameters[MemoryStructure.NodeParameter.Building_Name];
                node.NodeParameters.Clear();
                node.NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Id, buildingName);
                newCustomerList.Add(node);
            }
            // Recursion continues below a building, which is how buildings nested inside buildings
            // are also found.
            foreach (var childNode in node.ChildNodes)
            {
                MoveBuildingsToRootAsCustomers(childNode, newCustomerList);
            }
        }
        private void ConvertDevicesIntoProperties(ref MemoryStructure structure)
        {
            List<MemoryNode> newCustomerList = new List<MemoryNode>();
            for (int i = 0; i < structure.MemoryNodes.Count; i++)
            {
                // newNode starts as the same object as the root, so the rebuilt list holds the
                // original roots, mutated in place.
                MemoryNode newNode = structure.MemoryNodes[i];
                ConvertDeviceIntoProperty(structure.MemoryNodes[i], ref newNode);
                newCustomerList.Add(newNode);
            }
            structure.MemoryNodes = newCustomerList;
        }

        /// <summary>
        /// Rooms and devices are both named under the room name key, so a node without that key
        /// throws and stops the whole conversion.
        /// </summary>
        private void ConvertDeviceIntoProperty(MemoryNode node, ref MemoryNode newNode)
        {         
            // A device nested under a room is converted too and draws its own id; a parent always
            // draws before its children, because this runs before the child loop.
            if (MemoryStructure.NodeType.Room == node.NodeType || node.NodeType == MemoryStructure.NodeType.Device)
            {
                node.NodeType = MemoryStructure.NodeType.Installation;
                var value = node.NodeParameters[MemoryStructure.NodeParameter.Room_Name];
                node.NodeParameters.Clear();
                node.NodeParameters.Add(NodeParameter.Installation_Id, _facilityNodeGenerator.GetNextId());
                node.NodeParameters.Add(NodeParameter.Installation_Name, value);            
            }

            // The fresh list holds the same child objects; it is assigned to newNode, which in
            // every caller is the very node being converted.
            List<MemoryNode> newList = new List<MemoryNode>();
            foreach (var child in node.ChildNodes)
            {
                var childNode = child;
                ConvertDeviceIntoProperty(child, ref childNode);
                newList.Add(childNode);
            }
            newNode.ChildNodes = newList;
        }
        public void ConvertTestsIntoMeasuringPoints(ref MemoryStructure structure)
        {
            var newList = new List<MemoryNode>();
            for(int i = 0; i < structure.MemoryNodes.Count; i++)
            {
                // Only children are checked for the Test type, so a test sitting at the root
                // itself is left unchanged.
                var newNode = structure.MemoryNodes[i];
                ConvertTestIntoMeasuringPoint(structure.MemoryNodes[i], ref newNode);
                newList.Add(newNode);
            }
            structure.MemoryNodes = newList;
        }
        private void ConvertTestIntoMeasuringPoint(MemoryNode node, ref MemoryNode newNode)
        {
            List<MemoryNode> oldList = new List<MemoryNode>();

           
            foreach (var child in node.ChildNodes)
            {
                // A test child is replaced by this new node, while any other child is kept and
                // searched further down; the test's own subtree is only read as the source of the
                // measuring point, not walked again.
                MemoryNode newChild = new MemoryNode();
                if(MemoryStructure.NodeType.Test == child.NodeType)
                {
                    ConvertTestsForMeasuringPoints(child, ref  newChild);
                }
                else
                {
                    newChild = child;
                    ConvertTestIntoMeasuringPoint(child, ref newChild);
                }
                oldList.Add(newChild); 
            }
            newNode.ChildNodes = oldList;
        }
        /// <summary>
        /// Takes the index-th child in GetFunctions order and parses its MeasuringPoint_Name as a
        /// TestType; index 1 reads the second function.
        /// </summary>
        private MemoryStructure.TestType GetTestType(int index, List<MemoryNode> measuringPointsList)
        {
            try
            {
                return Helpers.EnumTools.ParseEnum<MemoryStructure.TestType> (GetFunctions(measuringPointsList)[index].NodeParameters[MemoryStructure.NodeParameter.MeasuringPoint_Name]);
            }
            catch(Exception ex)
            {
                Helpers.Logger.LogError(ex);
            }
            // When the lookup throws, -1 cast to TestType is returned; its ToString is "-1", so
            // GetTestsByTestType then matches only names whose prefix is "-1".
            return (TestType)(-1);
        }

        private void ConvertTestsForMeasuringPoints(MemoryNode test, ref MemoryNode measuringPoint)
        {
            // Each function child adds one test sequence to this same measuring point node.
            var measuringPointsList = test.ChildNodes;
            var countOfFunctions = GetCountOfFunctions(measuringPointsList);
            for (var count = 0; count < countOfFunctions; count++)
            {
                // These lines rerun for every function, so the parameters are replaced on each
                // pass: a test with three functions draws three ids and keeps only the last, plus
                // the description name if one exists.
                measuringPoint.NodeType = MemoryStructure.NodeType.MeasuringPoint;
                measuringPoint.NodeParameters = new Dictionary<MemoryStructure.NodeParameter, string>
                        {
                            { MemoryStructure.NodeParameter.MeasuringPoint_Id, _measuringPointNodeGenerator.GetNextId() }
                        };

                // Every child must carry a MeasuringPoint_Name key, or the lookup throws.
                if (measuringPointsList.Where(x => x.NodeParameters[MemoryStructure.NodeParameter.MeasuringPoint_Name].ToLower().Contains("description"))
                                 .FirstOrDefault() != null)
                {
                    // The name is the Test_Name value of the first child whose MeasuringPoint_Name
                    // contains "description" in any case, so it is the same on every pass.
                    measuringPoint.NodeParameters.Add(NodeParameter.MeasuringPoint_Name,
                    measuringPointsList.Where(x => x.NodeParameters[MemoryStructure.NodeParameter.MeasuringPoint_Name].ToLower().Contains("description"))
                         .FirstOrDefault().NodeParameters[MemoryStructure.NodeParameter.Test_Name]);
                }

                // One TestSequence node per function, holding exactly one Test node that gathers
                // that function's results.
                MemoryNode resultNode = new MemoryNode();
                resultNode.ChildNodes = new List<MemoryNode>();
                resultNode.NodeType = MemoryStructure.NodeType.TestSequence;

                TestMemoryNode testNode = new TestMemoryNode();
                testNode.NodeType = NodeType.Test;
                testNode.MeasurementResults = new Dictionary<ResultIdentificator, string>();
                // SKIP stays unless a matching child's name contains "verdict"; with several such
                // children the last one decides.
                testNode.Evaluation = Evaluate.SKIP;
                testNode.TestType = GetTestType(count, measuringPointsList);
                var value = string.Empty;
                DateTime tempDateTime = DateTime.MinValue;
                // Children match when the part of their MeasuringPoint_Name before the first '_'
                // equals the test type name.
                foreach (var testChildNode in GetTestsByTestType(testNode.TestType, measuringPointsList))
                {
                    if (!IsOscylo(testChildNode))
                    {
                        if (testChildNode.NodeParameters[MemoryStructure.NodeParameter.MeasuringPoint_Name].ToLower().Contains("verdict"))
                        {
                            testNode.Evaluation = SetEvaluation(testChildNode.NodeParameters[MemoryStructure.NodeParameter.Test_Name]);
                        }
                        value = testChildNode.NodeParameters[MemoryStructure.NodeParameter.Test_Name];
                        // "---" or an empty label counts as no value and is never stored.
                        var isNull = value.Equals("---") || string.IsNullOrEmpty(value);
                        // Any label that parses as a date but not as a number (written with a "."
                        // decimal point whatever the culture) replaces the result's date parameters,
                        // so the last date wins. Date labels are never stored as measurement values.
                        decimal tempNumber;
                        var isTime = !decimal.TryParse(value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out tempNumber) && DateTime.TryParse(value, out tempDateTime);
                        // DateTime.TryParse sets its output to MinValue on failure, and it parses
                        // with the current culture, unlike the invariant number check above.
                        if (isTime && tempDateTime != DateTime.MinValue)
                        {
                            // The whole parameter dictionary is replaced, so only
                            // TestSequence_Time remains, formatted in the current culture; with no
                            // date label this code never sets the sequence's parameters.
                            resultNode.NodeParameters = new Dictionary
                                <MemoryStructure.NodeParameter, string>
                                {
                                    { MemoryStructure.NodeParameter.TestSequence_Time, tempDateTime.ToString()}
                                };
                        }
                        ResultIdentificator key;
                        // The child's full name must parse as a ResultIdentificator; when two
                        // children parse to the same key, the first value is kept. IsSkip returns
                        // false for every node, so that check never excludes a child.
                        if (Enum.TryParse<MemoryStructure.ResultIdentificator>(testChildNode.NodeParameters[MemoryStructure.NodeParameter.MeasuringPoint_Name], out key)
                                 && !isNull && !isTime && !IsSkip(testChildNode) && !testNode.MeasurementResults.ContainsKey(key))
                        {
                            testNode.MeasurementResults.Add(key, value);
                        }
                    }
                }

                resultNode.ChildNodes.Add(testNode);
                if (measuringPoint.ChildNodes == null)
                    measuringPoint.ChildNodes = new List<MemoryNode>();
                measuringPoint.ChildNodes.Add(resultNode);              
            }

            // With no function child the loop never runs, and this adds a single sequence holding
            // an empty SKIP test instead; the node's type and parameters are not set on this path.
            if (countOfFunctions == 0)
            {
                MemoryNode resultNode = new MemoryNode();
                resultNode.ChildNodes = new List<MemoryNode>();
                resultNode.NodeType = MemoryStructure.NodeType.TestSequence;

                TestMemoryNode testNode = new TestMemoryNode();
                testNode.NodeType = NodeType.Test;
                testNode.MeasurementResults = new Dictionary<ResultIdentificator, string>();
                testNode.Evaluation = Evaluate.SKIP;

                resultNode.ChildNodes.Add(testNode);
                measuringPoint.ChildNodes.Add(resultNode);
            }
        }

        private List<MemoryNode> GetTestsByTestType(MemoryStructure.TestType testType, List<MemoryNode> measuringPointsList)
        {
            try
            {
                // A child without a MeasuringPoint_Name entry simply does not match; an error is
                // logged and gives an empty list.
                return measuringPointsList.Where(x => x.NodeParameters.Where(y => y.Key == NodeParameter.MeasuringPoint_Name &&
                   y.Value.Split('_').FirstOrDefault() == testType.ToString()).Any()).ToList();
            }
            catch(Exception ex)
            {
                Helpers.Logger.LogError(ex);
            }
            return new List<MemoryNode>();
        }
        private int GetCountOfFunctions(List<MemoryNode> measuringPointsList)
        {
            try
            {
                // GetFunctions returns null after an error, so Count throws here, is caught, and
                // the count becomes 0.
                return GetFunctions(measuringPointsList).Count;
            }
            catch(Exception ex)
            {
                Helpers.Logger.LogError(ex);
            }
            return 0;
        }

        private List<MemoryNode> GetFunctions(List<MemoryNode> measuringPointsList)
        {
            try
            {
                // A function is a child whose Test_Name is exactly "function", case-sensitive, and
                // whose MeasuringPoint_Name exists and does not contain "oscylo" in any case.
                return measuringPointsList.Where(x => x.NodeParameters.Where(y => y.Key == NodeParameter.Test_Name && y.Value == "function").Any()).ToList().Where(x => x.NodeParameters.Where(y => y.Key == NodeParameter.MeasuringPoint_Name && !y.Value.ToLower().Contains("oscylo")).Any()).ToList()  ;
            }
            catch(Exception ex)
            {
                Helpers.Logger.LogError(ex);
            }
            return null;
        }
        private bool IsOscylo(MemoryNode oldMeasuringPoint)
        {
            try
            {
                // True only when the name contains "oscylo" in any case; a null node or null name
                // gives false, and so does a missing key, after logging.
                if(oldMeasuringPoint != null && oldMeasuringPoint.NodeParameters[MemoryStructure.NodeParameter.MeasuringPoint_Name] != null && oldMeasuringPoint.NodeParameters[MemoryStructure.NodeParameter.MeasuringPoint_Name].ToLower().Contains("oscylo"))
                {
                    return true;
                }
            }
            catch(Exception ex)
            {
                Helpers.Logger.LogError(ex);
            }
            return false;
        }

        /// <summary>
        /// Matching is exact and case-sensitive: "GOOD" gives PASS, "BAD" gives FAIL, and anything
        /// else, such as "good" or "---", gives SKIP.
        /// </summary>
        private Evaluate SetEvaluation(string verdict)
        {
            switch(verdict)
            {
                case "GOOD":
                    return Evaluate.PASS;
                case "BAD":
                    return Evaluate.FAIL;
                case "---": default:
                    return Evaluate.SKIP;
            }
        }

        /// <summary>
        /// Returns false for every node, so it never excludes a result.
        /// </summary>
        private bool IsSkip(MemoryNode oldMeasuringPoint)
            {
                return false;

            }
        /// <summary>
        /// Looks only at direct children; a room whose test sits under a device yields false.
        /// </summary>
        private bool ContainsTestTypeInChilds(MemoryNode node)
        {
            for(int i = 0; i < node.ChildNodes.Count; i++)
            {
                if (MemoryStructure.NodeType.Test == node.ChildNodes[i].NodeType)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
