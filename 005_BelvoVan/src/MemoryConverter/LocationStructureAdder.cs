/*
 * Builds a location tree of property, building, plane and room nodes one node at a time, wrapping
 * each in an IdentifiableMemoryNode with a fresh Guid. A LocationNodeParents object carries the
 * current parents between calls, so nodes must arrive in tree order, and each placed node is
 * recorded through SetParent for the nodes that follow. A node with no direct location parent
 * starts a new root, and a default building is inserted above a lone plane or room. A node whose
 * direct parent has the wrong type goes through correction methods that attach it to the last
 * property or building, creating a default building when needed.
 */
using BriviNia.Structures.Base;
using BelvoVan.Components;
using BelvoVan.XmlDataTypes;
using System;

namespace BelvoVan.MemoryConverter
{
    class LocationStructureAdder
    {
        private DefaultMemoryNodeGenerator _defaultMemoryNodeGenerator;

        public LocationStructureAdder()
        {
            _defaultMemoryNodeGenerator = new DefaultMemoryNodeGenerator(9999);
        }

        /// <summary>
        /// Only the wrapper is placed in the structure; the ref argument is never reassigned, so
        /// the caller still holds the unwrapped node.
        /// </summary>
        internal void AddNodeToLocationStructure(ref MemoryNode currentNode, LocationNodeParents locationParents, ref MemoryStructure locationStructureAfterExtract)
        {
            var identifiableNode = new IdentifiableMemoryNode(currentNode);
            identifiableNode.Id = Guid.NewGuid();

            if (locationParents.DirectLocationParent != null)
            {
                AddLocationNodeWithLocationParent(ref identifiableNode, locationParents, ref locationStructureAfterExtract);
            }
            else
            {
                AddLocationNodeWithoutLocationParent(ref identifiableNode, locationParents, ref locationStructureAfterExtract);
            }
        }

        private void AddLocationNodeWithoutLocationParent(ref IdentifiableMemoryNode currentNode, LocationNodeParents locationParents, ref MemoryStructure locationStructureAfterExtract)
        {
            var nodeType = currentNode.NodeType;
            // All recorded parents are dropped first, so a new root never inherits a building or
            // property from an earlier tree.
            locationParents.ClearAllParents();

            // A plane or room cannot be a root. A room with no parent, for example, ends up as
            // root default building → room, and that building is recorded as the building parent
            // for the rooms that follow.
            if (nodeType == MemoryStructure.NodeType.Room || nodeType == MemoryStructure.NodeType.Plane)
            {
                var defaultBuilding = _defaultMemoryNodeGenerator.GetDefaultIdentifiableBuilding();
                locationStructureAfterExtract.MemoryNodes.Add(defaultBuilding);
                defaultBuilding.ChildNodes.Add(currentNode);

                locationParents.BuildingParent = defaultBuilding;
            }
            else
            {
                locationStructureAfterExtract.MemoryNodes.Add(currentNode);
            }

            locationParents.SetParent(currentNode);
        }

        private void AddLocationNodeWithLocationParent(ref IdentifiableMemoryNode currentNode, LocationNodeParents locationParents, ref MemoryStructure locationStructureAfterExtract)
        {
            // The direct parent is non-null on this path, and the plane and room checks in
            // IsLocationParentsAreCorect depend on that.
            if (!IsLocationParentsAreCorect(currentNode.NodeType, locationParents))
            {
                CorrectMissingParentsAndAddNode(ref currentNode, locationParents, ref locationStructureAfterExtract);
                return;
            }
            locationParents.DirectLocationParent.ChildNodes.Add(currentNode);
            locationParents.SetParent(currentNode);
        }

        private void CorrectMissingParentsAndAddNode(ref IdentifiableMemoryNode currentNode, LocationNodeParents locationParents, ref MemoryStructure locationStructureAfterExtract)
        {
            switch (currentNode.NodeType)
            {
                case MemoryStructure.NodeType.Property:
                    CorrectPropertyMissingParentsAndAddNode(ref currentNode, locationParents, ref locationStructureAfterExtract);
                    break;
                case MemoryStructure.NodeType.Building:
                    CorrectBuildingMissingParentsAndAddNode(ref currentNode, locationParents, ref locationStructureAfterExtract);
                    break;
                case MemoryStructure.NodeType.Plane:
                case MemoryStructure.NodeType.Room:
                    CorrectPlaneOrRoomMissingParentsAndAddNode(ref currentNode, locationParents, ref locationStructureAfterExtract);
                    break;
            }
        }

        /// <summary>
        /// Every property that has a direct parent reaches this method, because the validity check
        /// rejects it, so the property is moved to the root.
        /// </summary>
        private void CorrectPropertyMissingParentsAndAddNode(ref IdentifiableMemoryNode currentNode, LocationNodeParents locationParents, ref MemoryStructure locationStructureAfterExtract)
        {
            locationStructureAfterExtract.MemoryNodes.Add(currentNode);
            locationParents.SetParent(currentNode);
        }

        /// <summary>
        /// A building found under a room or plane is moved under the last recorded property, or to
        /// the root if no property is recorded.
        /// </summary>
        private void CorrectBuildingMissingParentsAndAddNode(ref IdentifiableMemoryNode currentNode, LocationNodeParents locationParents, ref MemoryStructure locationStructureAfterExtract)
        {
            if (locationParents.PropertyParent != null)
            {
                locationParents.PropertyParent.ChildNodes.Add(currentNode);
            }
            else
            {
                locationStructureAfterExtract.MemoryNodes.Add(currentNode);
            }
            locationParents.SetParent(currentNode);
        }

        private void CorrectPlaneOrRoomMissingParentsAndAddNode(ref IdentifiableMemoryNode currentNode, LocationNodeParents locationParents, ref MemoryStructure locationStructureAfterExtract)
        {
            // When the building is reused, the parents are updated, so following nodes see the
            // reattached node as their direct parent.
            if (locationParents.BuildingParent != null)
            {
                locationParents.BuildingParent.ChildNodes.Add(currentNode);
                locationParents.SetParent(currentNode);
                return;
            }

            // With a property but no building recorded, a default building is created under the
            // property and recorded first, so this node and later siblings go beneath it. For
            // example, property → plane becomes property → default building → plane.
            if (locationParents.PropertyParent != null)
            {
                var building = _defaultMemoryNodeGenerator.GetDefaultIdentifiableBuilding();

                locationParents.PropertyParent.ChildNodes.Add(building);
                locationParents.SetParent(building);

                building.ChildNodes.Add(currentNode);
                locationParents.SetParent(currentNode);
            }
        }

        /// <summary>
        /// A property is valid only as a root, a plane only directly under a building, and a room
        /// under a building or a plane; every other type returns false.
        /// </summary>
        private bool IsLocationParentsAreCorect(MemoryStructure.NodeType nodeType, LocationNodeParents parents)
        {
            switch (nodeType)
            {
                case MemoryStructure.NodeType.Property:
                    return parents.DirectLocationParent == null;
                case MemoryStructure.NodeType.Building:
                    // A building is valid at the root or directly under a property; otherwise it
                    // goes through the correction path.
                    return parents.DirectLocationParent == null || parents.DirectLocationParent.NodeType == MemoryStructure.NodeType.Property;
                case MemoryStructure.NodeType.Plane:
                    return parents.DirectLocationParent.NodeType == MemoryStructure.NodeType.Building;
                case MemoryStructure.NodeType.Room:
                    return parents.DirectLocationParent.NodeType == MemoryStructure.NodeType.Building ||
                        parents.DirectLocationParent.NodeType == MemoryStructure.NodeType.Plane;
                default:
                    return false;
            }
        }

    }
}
