/*
 * Extends MemoryNode with a Guid Id that only code in this assembly can reassign.
 */
using BriviNia.Structures.Base;
using System;
using static BriviNia.Structures.Base.MemoryStructure;

namespace BelvoVan.XmlDataTypes
{
    public class IdentifiableMemoryNode : MemoryNode
    {
        public Guid Id { get; internal set; }

        /// <summary>
        /// Id is left as Guid.Empty here, unlike the parameterless constructor, which generates a
        /// new Guid.
        /// </summary>
        public IdentifiableMemoryNode(MemoryNode node)
        {
            ChildNodes = node.ChildNodes;
            NodeParameters = node.NodeParameters;
            NodeType = node.NodeType;
        }

        public IdentifiableMemoryNode()
        {
            Id = Guid.NewGuid();
        }

        public IdentifiableMemoryNode(Guid id)
        {
            Id = id;
        }
    }
}
