/*
 * Prints a MemoryStructure to the console as an ASCII tree. Each root is drawn by PrintTreeNode,
 * which writes the node type and, for identifiable nodes, the Id, then recurses into the children
 * with a growing indent.
 */
using System;
using BriviNia.Structures.Base;
using BelvoVan.XmlDataTypes;

namespace BelvoVan.Components
{ 
    public static class TreeDebugger
    {
        public static void PrintMemoryStructure(MemoryStructure structureToPrint,string description ="")
        {
            Console.WriteLine("\n");
            Console.WriteLine(description);
            for (int i = 0; i < structureToPrint.MemoryNodes.Count; i++)
            {
                PrintTreeNode(structureToPrint.MemoryNodes[i]," ");
            }
            Console.WriteLine("\n");
        }

        public static void PrintTreeNode(MemoryNode node, string indent, bool last = false)
        {
            Console.Write(indent + "+- " + node.NodeType.ToString());

            if (node is IdentifiableMemoryNode)
                Console.Write(" Id: " + ((IdentifiableMemoryNode)node).Id.ToString());

            Console.Write("\n");
            // Descendants of a last child get blank padding, and the others get a bar that
            // continues the line to later siblings; roots are printed with last false, so they
            // always get the bar.
            indent += last ? "   " : "|  ";

            for (int i = 0; i < node.ChildNodes.Count; i++)
                PrintTreeNode(node.ChildNodes[i], indent, i == node.ChildNodes.Count - 1);
        }
    }
}
