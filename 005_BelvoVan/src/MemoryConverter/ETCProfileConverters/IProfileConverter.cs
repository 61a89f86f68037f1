/*
 * Base type for profile converters: each subclass reshapes a MemoryStructure in place through
 * Convert and reports the Profile it handles. The shared helpers walk a node subtree depth-first
 * and retype Machine nodes as DistributionCabinet or Circuit nodes, rebuilding each retyped node's
 * parameters under the matching keys of the new type.
 */
using BriviNia.Structures.Base;

using static BriviNia.Structures.Base.MemoryStructure;

namespace BelvoVan.MemoryConverter.ETCProfileConverters
{
    abstract class IProfileConverter
    {
        public abstract void Convert(MemoryStructure structure);

        public abstract Profile GetProfileType();

        protected void TransformMachinesIntoDistributors(MemoryNode node)
        {
            // The node is retyped before its children are visited, and the walk continues into
            // every child, so machines nested under machines are converted too.
            if (NodeType.Machine == node.NodeType)
            {
                node.NodeType = NodeType.DistributionCabinet;
                ParametersMachineToDistributor(node);
            }

            foreach (var child in node.ChildNodes)
            {
                TransformMachinesIntoDistributors(child);
            }
        }

        protected void ParametersMachineToDistributor(MemoryNode node)
        {
            // A fresh dictionary is filled and then swapped in, which avoids editing
            // node.NodeParameters while enumerating it. Add meets no duplicate, since each source
            // key maps to a different target. Any key outside the seven cases is dropped, so a
            // machine holding Machine_Name and one non-machine key ends with just
            // DistributionCabinet_Name.
            System.Collections.Generic.Dictionary<NodeParameter, string> newParameters = new System.Collections.Generic.Dictionary<NodeParameter, string>();

            foreach (var param in node.NodeParameters)
            {
                switch (param.Key)
                {

                    case NodeParameter.Machine_Name:
                        newParameters.Add(NodeParameter.DistributionCabinet_Name, param.Value);
                        break;
                    case NodeParameter.MachBlock:
                        newParameters.Add(NodeParameter.DistrBlock, param.Value);
                        break;
                    case NodeParameter.MachLoc:
                        newParameters.Add(NodeParameter.DistrLoc, param.Value);
                        break;
                    case NodeParameter.MachUrl:
                        newParameters.Add(NodeParameter.DistrUrl, param.Value);
                        break;
                    case NodeParameter.MachLimitDeg1:
                        newParameters.Add(NodeParameter.DistrLimitDeg1, param.Value);
                        break;
                    case NodeParameter.MachLimitDeg2:
                        newParameters.Add(NodeParameter.DistrLimitDeg2, param.Value);
                        break;
                    case NodeParameter.MachMod:
                        newParameters.Add(NodeParameter.DistrMod, param.Value);
                        break;
                }
            }
            // The node gets a new dictionary object, so any other reference to the old one still
            // sees the machine keys.
            node.NodeParameters = newParameters;
        }


        /// <summary>
        /// Same walk as TransformMachinesIntoDistributors, but machines become Circuit nodes.
        /// </summary>
        protected void TransformMachinesIntoCircuits(MemoryNode node)
        {
            if (NodeType.Machine == node.NodeType)
            {
                node.NodeType = NodeType.Circuit;
                ParametersMachineToCircuit(node);
            }

            foreach (var child in node.ChildNodes)
            {
                TransformMachinesIntoCircuits(child);
            }
        }

        protected void ParametersMachineToCircuit(MemoryNode node)
        {
            System.Collections.Generic.Dictionary<NodeParameter, string> newParameters = new System.Collections.Generic.Dictionary<NodeParameter, string>();

            // Six machine keys carry over to circuit keys; every other key, MachLimitDeg1
            // included, is left out of the rebuilt dictionary.
            foreach (var param in node.NodeParameters)
            {
                switch (param.Key)
                {

                    case NodeParameter.Machine_Name:
                        newParameters.Add(NodeParameter.Circuit_Name, param.Value);
                        break;
                    case NodeParameter.MachBlock:
                        newParameters.Add(NodeParameter.CircuitBlock, param.Value);
                        break;
                    case NodeParameter.MachLoc:
                        newParameters.Add(NodeParameter.CircuitLoc, param.Value);
                        break;
                    case NodeParameter.MachUrl:
                        newParameters.Add(NodeParameter.CircuitLimitVa1, param.Value);
                        break;
                    case NodeParameter.MachLimitDeg2:
                        newParameters.Add(NodeParameter.CircuitLimitDeg, param.Value);
                        break;
                    case NodeParameter.MachMod:
                        newParameters.Add(NodeParameter.CircuitMod, param.Value);
                        break;
                }
            }
            node.NodeParameters = newParameters;
        }
    }
}
