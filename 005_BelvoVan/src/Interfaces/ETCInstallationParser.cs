/*
 * Parses an installation memory structure into the output XML after first reshaping it so that
 * each child of a root node is a facility (Installation), a building, or a generated default
 * facility that wraps the original child. Unlike its base class, it sends the reshaped structure
 * straight to the inherited ParseElectricalStructure. It does not run it through
 * InstallationMemoryStructureConverter, so GetDefaultCustomerRoot plays no part here. The model
 * map and converter overrides come unchanged from InstallationMeterParser.
 */
using BriviNia.Structures.Base;
using BelvoVan.Components;
using System.Collections.Generic;
using System.Xml.Linq;

namespace BelvoVan.Interfaces
{
    class ETCInstallationParser : InstallationMeterParser
    {
        private DefaultMemoryNodeGenerator _defaultNodeGenerator;

        public ETCInstallationParser() : base() {

            // One generator is kept for the parser's lifetime and supplies every default facility
            // created by CorrectStructureIfNeeded.
            _defaultNodeGenerator = new DefaultMemoryNodeGenerator(1000000);
        }


        protected override XElement ParseData(MemoryStructure structure, DataTypes.Components.TestingDeviceInfo deviceInfo)
        {
            var xmlIzytronStructure = GetXmlElementsWithBaseNodes();

            // The structure is rebuilt before parsing so that every child of a root is a facility, a
            // building or a default facility.
            CorrectStructureIfNeeded(ref structure);

            var customerMainNode = GetMainNodeFormIzytronXml(XmlDataTypes.IzytronXmlMainType.Customers, xmlIzytronStructure);

            // If the base document lacks a Customers main node, it is returned with nothing added.
            if (customerMainNode != null)
            {
                ParseElectricalStructure(structure.MemoryNodes, customerMainNode, deviceInfo);
            }

            return xmlIzytronStructure;
        }

        /// <summary>
        /// Runs on every call and builds a new structure rather than editing the given one. New
        /// root nodes share NodeParameters and SettingNodes with the input, and deeper nodes are
        /// reused as they are. Because the rebuild only reassigns ParseData's parameter, the
        /// caller's structure object is left as it was.
        /// </summary>
        private void CorrectStructureIfNeeded(ref MemoryStructure structure)
        {
            MemoryStructure correctedStructure = new MemoryStructure(structure.StructureType);
            correctedStructure.SettingNodes = structure.SettingNodes;
            correctedStructure.MemoryNodes = new List<MemoryNode>();


            foreach (var child in structure.MemoryNodes)
            {
                var newMemoryNode = new MemoryNode();
                newMemoryNode.NodeType = child.NodeType;
                newMemoryNode.NodeParameters = child.NodeParameters;
                newMemoryNode.ChildNodes = new List<MemoryNode>();

                // Example: a root with children [Installation I, Machine M, Circuit C] becomes a
                // root with [I, F1 containing M, F2 containing C]. Each moved child gets its own
                // facility, and the input order is kept.
                foreach (var childs_childs in child.ChildNodes)
                {
                    // Facilities and buildings stay directly under the root; any other child is
                    // moved under a newly generated facility.
                    if (MemoryStructure.NodeType.Installation == childs_childs.NodeType || MemoryStructure.NodeType.Building == childs_childs.NodeType)
                    {
                        newMemoryNode.ChildNodes.Add(childs_childs);
                    }
                    else
                    {
                        var addChild = _defaultNodeGenerator.GetDefaultFacility();
                        addChild.ChildNodes.Add(childs_childs);
                        newMemoryNode.ChildNodes.Add(addChild);
                    }

                }

                correctedStructure.MemoryNodes.Add(newMemoryNode);

            }

            structure = correctedStructure;
        }

        private MemoryNode TransformBuildingIntoProperty(MemoryNode building)
        {
            var newProperty = new MemoryNode();
            newProperty.ChildNodes = building.ChildNodes;
            newProperty.NodeType = MemoryStructure.NodeType.Building;
            newProperty.NodeParameters = new Dictionary<MemoryStructure.NodeParameter, string>();

            foreach (var parameter in building.NodeParameters)
            {
                switch (parameter.Key)
                {
                    case MemoryStructure.NodeParameter.location: { newProperty.NodeParameters.Add(MemoryStructure.NodeParameter.symbol, parameter.Value); break; }
                    case MemoryStructure.NodeParameter.locationBuilding: { newProperty.NodeParameters.Add(MemoryStructure.NodeParameter.building, parameter.Value); break; }
                    case MemoryStructure.NodeParameter.locationGroup: { newProperty.NodeParameters.Add(MemoryStructure.NodeParameter.group, parameter.Value); break; }
                    case MemoryStructure.NodeParameter.locationUnit: { newProperty.NodeParameters.Add(MemoryStructure.NodeParameter.unit, parameter.Value); break; }
                    case MemoryStructure.NodeParameter.locationWeight: { newProperty.NodeParameters.Add(MemoryStructure.NodeParameter.weight, parameter.Value); break; }
                }
            }

            return newProperty;
        }
    }
}
