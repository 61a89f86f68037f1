/*
 * Tracks the location ancestors of the node being converted: one slot per level from property down
 * to room, plus the most recent location node. SetParent records a node at its level and clears
 * the levels beneath it, so the slots describe a single path. The copy constructor lets each child
 * start from its parent's context without changing that context.
 */
using BriviNia.Structures.Base;
using BelvoVan.XmlDataTypes;

namespace BelvoVan.MemoryConverter
{
    class LocationNodeParents
    {
        public LocationNodeParents()
        {
        }
        public LocationNodeParents(LocationNodeParents par)
        {
            DirectLocationParent = par.DirectLocationParent;
            PropertyParent = par.PropertyParent;
            BuildingParent = par.BuildingParent;
            PlaneParent = par.PlaneParent;
            RoomParent = par.RoomParent;
        }
        /// <summary>
        /// Returns the slot for the four location levels and null for every other node type.
        /// </summary>
        public IdentifiableMemoryNode GetParentById(MemoryStructure.NodeType type)
        {
            switch(type)
            {
                case MemoryStructure.NodeType.Property: return PropertyParent;
                case MemoryStructure.NodeType.Building: return BuildingParent;
                // PlaneParent is copied by the copy constructor along with the other levels.
                case MemoryStructure.NodeType.Plane: return PlaneParent;
                case MemoryStructure.NodeType.Room: return RoomParent;
                default: return null;
            }
        }
        /// <summary>
        /// Example: after Property P, Building B and Room R, setting a new Plane Q keeps P and B,
        /// sets PlaneParent to Q and clears RoomParent. Customer, Group and any other type change
        /// only DirectLocationParent. A null node throws at the switch, after DirectLocationParent
        /// has already been set to null.
        /// </summary>
        public void SetParent(IdentifiableMemoryNode node)
        {
            DirectLocationParent = node;
            switch (node.NodeType)
            {
                case MemoryStructure.NodeType.Property:
                    PropertyParent = node;
                    RoomParent = null;
                    PlaneParent = null;
                    BuildingParent = null;
                    break;
                case MemoryStructure.NodeType.Building:
                    BuildingParent = node;
                    RoomParent = null;
                    PlaneParent = null;
                    break;
                case MemoryStructure.NodeType.Plane:
                    PlaneParent = node;
                    RoomParent = null;
                    break;
                case MemoryStructure.NodeType.Room:
                    RoomParent = node;
                    break;
                case MemoryStructure.NodeType.Customer:
                case MemoryStructure.NodeType.Group:
                    break;


            }
        }

        public IdentifiableMemoryNode DirectLocationParent { get; private set; }
        public IdentifiableMemoryNode PropertyParent { get; set; }
        public IdentifiableMemoryNode BuildingParent { get; set; }
        public IdentifiableMemoryNode PlaneParent { get; set; }
        public IdentifiableMemoryNode RoomParent { get; set; }

        internal void ClearAllParents()
        {
            DirectLocationParent = null;
            PropertyParent = null;
            PlaneParent = null;
            RoomParent = null;
        }
    }
}
