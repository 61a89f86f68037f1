/*
 * Flattens a node tree so that Customer nodes become the root list. Each Customer found anywhere
 * is collected in depth-first order, then Customer nodes nested under a collected customer are cut
 * out of its subtree, and the collected list replaces structure.MemoryNodes. Non-customer nodes
 * above or outside any customer are lost with the old root list.
 */
using Helpers;
using System;
using System.Collections.Generic;

using static BriviNia.Structures.Base.MemoryStructure;

namespace BelvoVan.MemoryConverter.ETCProfileConverters
{
    class CADProfileConverter : IProfileConverter
    {
        public CADProfileConverter()
        {
        }


        public override void Convert(BriviNia.Structures.Base.MemoryStructure structure)
        {
            List<BriviNia.Structures.Base.MemoryNode> newCustomerList = new List<BriviNia.Structures.Base.MemoryNode>();
            foreach (var node in structure.MemoryNodes)
            {
                MoveCustomersToRoot(node, newCustomerList);
            }
            DeleteNestedCustomers(newCustomerList);
            structure.MemoryNodes = newCustomerList;
        }

        /// <summary>
        /// Pre-order walk that also descends into customers, so a customer inside another is listed
        /// right after its ancestor; e.g. A &gt; building &gt; B yields [A, B].
        /// </summary>
        private void MoveCustomersToRoot(BriviNia.Structures.Base.MemoryNode node, List<BriviNia.Structures.Base.MemoryNode> newCustomerList)
        {
            if (NodeType.Customer == node.NodeType)
            {
                newCustomerList.Add(node);
            }

            foreach (var child in node.ChildNodes)
            {
                MoveCustomersToRoot(child, newCustomerList);
            }
        }

        private void DeleteNestedCustomers(List<BriviNia.Structures.Base.MemoryNode> customersList)
        {
            try
            {
                for (int i = 0; i < customersList.Count; i++)
                {
                    DeleteCustomers(customersList[i].ChildNodes);
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }
        }

        private void DeleteCustomers(List<BriviNia.Structures.Base.MemoryNode> childs)
        {
            try
            {
                // Runs backwards so RemoveAt does not shift the entries still to be visited; a
                // removed customer's own subtree is not entered, and it stays intact under that
                // customer, which is now a root.
                for (int i = childs.Count - 1; i >= 0; i--)
                {
                    if (childs[i].NodeType == NodeType.Customer)
                    {
                        childs.RemoveAt(i);
                    }
                    else
                    {
                        DeleteCustomers(childs[i].ChildNodes);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }
        }

        public override Profile GetProfileType()
        {
            return Profile.CAD;
        }
    }
}
