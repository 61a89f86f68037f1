using BriviNia.Structures.Base;
using Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelvoVan.MemoryConverter
{
    /// <summary>
    /// Counts how often each ID value occurs per node type, while rebuilding the tree.
    /// </summary>
    public class DupplicateIDsConverter
    {
        private MemoryStructure _structure;
        public DupplicateIDsConverter(MemoryStructure structure)
        {
            _structure = structure;
        }

        /// <summary>
        /// Maps node type to ID value to number of occurrences. Every count starts at 1, and the
        /// counts are kept but never applied to the nodes.
        /// </summary>
        Dictionary<MemoryStructure.NodeType, Dictionary<string, int>> NodeTypeNameDupplicates = new Dictionary<MemoryStructure.NodeType, Dictionary<string, int>>();

        public void ReplaceDupplicateIDs()
        {
            List<MemoryNode> newNodes = new List<MemoryNode>();
            try
            {
                for (int i = 0; i < _structure.MemoryNodes.Count; i++)
                {
                    MemoryNode oldNode = _structure.MemoryNodes[i];
                    MemoryNode newNode = new MemoryNode();
                    newNode.NodeParameters = oldNode.NodeParameters;
                    newNode.NodeType = oldNode.NodeType;
                    ReplaceDuppliatesInTree(oldNode, ref newNode);
                    newNodes.Add(newNode);
                }
            }
            catch (Exception ex )
            {
                Logger.LogError(ex);
            }
            // Runs even after an exception, so the structure may end up holding only the nodes
            // processed before the failure.
            _structure.MemoryNodes = newNodes;
        }

        private void ReplaceDuppliatesInTree(MemoryNode oldNode, ref MemoryNode newNode)
        {
            // Report files are kept as the original objects with all their children, not copied.
            if (oldNode.NodeType == MemoryStructure.NodeType.Test) { newNode = oldNode; return; }
            newNode.NodeParameters = oldNode.NodeParameters;
            newNode.NodeType = oldNode.NodeType;
            CheckAndReplaceDupplicates(ref newNode);
            List<MemoryNode> childs = new List<MemoryNode>();
            for (int i = 0; i < oldNode.ChildNodes.Count; i++)
            {
                var child = new MemoryNode();
                ReplaceDuppliatesInTree(oldNode.ChildNodes[i], ref child);
                childs.Add(child);
            }
            newNode.ChildNodes = childs;
        }

        private void CheckAndReplaceDupplicates(ref MemoryNode node)
        {
            // Customers are excluded from counting.
            if (node.NodeType == MemoryStructure.NodeType.Customer) return;
            if(!NodeTypeNameDupplicates.ContainsKey(node.NodeType))
            {
                NodeTypeNameDupplicates.Add(node.NodeType, new Dictionary<string, int>());
            }
            // The ID parameter is found by name, which costs a full enum scan for every node.
            var idEnum = GetEnumIdByNodeType(node);
            if (idEnum == MemoryStructure.NodeParameter.ParameterError) return;

            string name = string.Empty;
            try
            {
                // A missing ID parameter is counted under the empty string.
                name = node.NodeParameters[idEnum];
            }
            catch (Exception) { }

            if (NodeTypeNameDupplicates[node.NodeType].ContainsKey(name))
            {
                NodeTypeNameDupplicates[node.NodeType][name] += 1;
            }
            else NodeTypeNameDupplicates[node.NodeType].Add(name, 1);
        }


        private MemoryStructure.NodeParameter GetEnumIdByNodeType(MemoryNode node)
        {
            var enums = Enum.GetValues(typeof(MemoryStructure.NodeParameter)).Cast<MemoryStructure.NodeParameter>().ToList();
            for(int i = 0; i < enums.Count(); i++)
            {
                var enumName = enums.ElementAt(i).ToString();
                // Picks the first parameter whose name contains both the node type's name and
                // "Id", so declaration order decides between candidates.
                if (enumName.Contains(node.NodeType.ToString()) && enumName.Contains("Id"))
                    return enums.ElementAt(i);
            }
            return MemoryStructure.NodeParameter.ParameterError;
        }


    }
}
