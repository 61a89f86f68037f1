/*
 * Event data carrying one MemoryStructure, given to the constructor and replaceable later through
 * the public property setter.
 */
using System;
using BriviNia.Structures.Base;

namespace BriviNia.Meters
{
    public class StructureReadEventArgs : EventArgs
    {
        private MemoryStructure _structure;

        public MemoryStructure Structure
        {
            get { return _structure; }
            set { _structure = value; }
        }

        public StructureReadEventArgs(MemoryStructure structure)
        {
            _structure = structure;
        }
    }
}
