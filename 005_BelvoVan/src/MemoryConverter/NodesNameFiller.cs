/*
 * Produces a MemoryStructure in which empty node names are filled with a localized default text
 * plus the date of the node's newest test. The returned structure and its root list are new, but
 * SettingNodes and each node's parameter dictionary are shared with the source, so filled names
 * show in the source too. The static helpers pick a node's newest TestSequence child by its parsed
 * time, for its date or its evaluation.
 */
using BriviNia.Structures.Base;
using Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

using static BriviNia.Structures.Base.MemoryStructure;
namespace BelvoVan.MemoryConverter
{
    public class NodesNameFiller
    {
        private MemoryStructure _oldStructure;
        public NodesNameFiller(MemoryStructure structureToConvert)
        {
            _oldStructure = structureToConvert;
        }

        public MemoryStructure GetFilledNamesMemoryNode()
        {
            var structure = new MemoryStructure();
            structure.SettingNodes = _oldStructure.SettingNodes;
            structure.StructureType = _oldStructure.StructureType;
            structure.MemoryNodes = new List<MemoryNode>();
            for (int i = 0; i < _oldStructure.MemoryNodes.Count; i++)
            {
                var node = _oldStructure.MemoryNodes[i];
                ConvertClientMemoryNode(ref node);
                structure.MemoryNodes.Add(node);
            }
            return structure;
        }

        /// <summary>
        /// Walks the whole subtree, fills each node's empty name through AddNameIfEmpty and
        /// replaces every ChildNodes list with a new list holding the same node objects.
        /// </summary>
        private void ConvertClientMemoryNode(ref MemoryNode currentNode)
        {
            AddNameIfEmpty(ref currentNode);
            List<MemoryNode> childList = new List<MemoryNode>();
            for (int i = 0; i < currentNode.ChildNodes.Count; i++)
            {
                MemoryNode node = currentNode.ChildNodes[i];
                ConvertClientMemoryNode(ref node);
                childList.Add(node);
            }
            currentNode.ChildNodes = childList;
        }

        /// <summary>
        /// Takes the first parameter, in dictionary enumeration order, whose key name contains
        /// "Name"; when none exists First throws and the catch falls back to a key chosen from the
        /// node type, with an empty value.
        /// </summary>
        private void AddNameIfEmpty(ref MemoryNode node)
        {
            KeyValuePair<NodeParameter, string> nameNode;
            try
            {
                nameNode = node.NodeParameters.First((x) =>
                {
                    return x.Key.ToString().Contains("Name");
                });
            }
            catch (Exception)
            {
                NodeParameter enumName = GetEnumNameByNodeType(node);
                nameNode = new KeyValuePair<NodeParameter, string>(enumName, string.Empty);
            }
            string nodeValue = nameNode.Value;
            // An empty name becomes the localized DEFAULT text, a dot and the newest test date in
            // DateTime.ToString format; with no dated test the value stays empty, yet the key is
            // still written, so a node lacking a name parameter gains an empty one.
            if (string.IsNullOrEmpty(nodeValue))
            {
                string baseName = LanguageManager.Lang.ReadString("DEFAULT") + '.';
                if (GetDateOfLastTest(node) != DateTime.MinValue)
                {
                    nodeValue = baseName + GetDateOfLastTest(node).ToString();
                }
                node.NodeParameters[nameNode.Key] = nodeValue.ToString();
            }
        }

        /// <summary>
        /// Scans NodeParameter members in Enum.GetValues order for the first whose name contains
        /// both the node type's name and "Name", e.g. Machine_Name for a Machine node if no earlier
        /// member matches; with no match it returns MsgLen.
        /// </summary>
        private NodeParameter GetEnumNameByNodeType(MemoryNode node)
        {
            List<NodeParameter> paramterList = ((NodeParameter[])Enum.GetValues(typeof(NodeParameter))).Cast<NodeParameter>().ToList();

            for (int i = 0; i < paramterList.Count(); i++)
            {
                string enumValue = paramterList.ElementAt(i).ToString();
                if (enumValue.Contains(node.NodeType.ToString()) && enumValue.Contains("Name"))
                {
                    return paramterList.ElementAt(i);
                }
            }
            return NodeParameter.MsgLen;
        }

        /// <summary>
        /// Returns the newest date among the direct TestSequence children that carry a TestSequence_Time. A
        /// date that fails to parse counts as DateTime.MinValue, and with no such children the
        /// result is MinValue.
        /// </summary>
        public static DateTime GetDateOfLastTest(MemoryNode node)
        {
            List<DateTime> dates = new List<DateTime>();
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                MemoryNode child = node.ChildNodes[i];
                if (child.NodeType == NodeType.TestSequence && child.NodeParameters.ContainsKey(NodeParameter.TestSequence_Time))
                {
                    DateTime date = DateTime.MinValue;
                    DateTime.TryParse(child.NodeParameters[NodeParameter.TestSequence_Time], out date);
                    dates.Add(date);
                }
            }
            if (dates.Count <= 0)
            {
                return DateTime.MinValue;
            }
            // Comparing y against x sorts newest first, so First yields the latest date; unparsed
            // times, being MinValue, land last.
            dates.Sort((x, y) =>
            {
                return DateTime.Compare(y, x);
            });
            return dates.First();
        }

        /// <summary>
        /// Only TestSequence children holding both a time and an evaluation count; with none the
        /// result is SKIP.
        /// </summary>
        public static Evaluate GetResultOfLastTest(MemoryNode node)
        {
            List<KeyValuePair<DateTime, MemoryNode>> tests = new List<KeyValuePair<DateTime, MemoryNode>>();
            string result;
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                MemoryNode child = node.ChildNodes[i];
                if (child.NodeType == NodeType.TestSequence && child.NodeParameters.ContainsKey(NodeParameter.TestSequence_Time) && child.NodeParameters.ContainsKey(NodeParameter.TestSequence_Evaluation))
                {
                    DateTime date = DateTime.MinValue;
                    DateTime.TryParse(child.NodeParameters[NodeParameter.TestSequence_Time], out date);
                    tests.Add(new KeyValuePair<DateTime, MemoryNode>(date, child));
                }
            }
            if (tests.Count <= 0)
            {
                return Evaluate.SKIP;
            }
            // Sorted newest first as in GetDateOfLastTest; List.Sort is unstable, so among tests
            // with equal times which one wins is not fixed.
            tests.Sort((x, y) =>
            {
                return DateTime.Compare(y.Key, x.Key);
            });
            result = tests.First().Value.NodeParameters[NodeParameter.TestSequence_Evaluation];
            // The evaluation text must be an Evaluate member name, matching case, or a number,
            // otherwise Enum.Parse throws and nothing here catches it.
            return (Evaluate)Enum.Parse(typeof(Evaluate), result);
        }
    }
}
