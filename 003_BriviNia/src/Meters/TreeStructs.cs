/*
 * Plain data holders for a paged tree. A root carries insert and replace bookkeeping, leaves are
 * keyed by page and hold entries, and each entry records its page, half-page flags, level and
 * child markers.
 */
using System.Collections.Generic;


namespace BriviNia.Meters
{
    internal struct TreeRoot
    {

        /// <summary>
        /// In a default struct the List fields are null, so they must be created before use.
        /// </summary>
        public List<Enrty> entry;

        public uint insetUsEntryIdx;
        public uint insetUsSize;
        public uint insetUsOverlap;
        public uint ReplaceUsEntryIdx;
        public uint ReplaceEntry;
        public uint usPageFree;
        public uint usPrevEpochPage;
        public uint usPadding;
        public uint uiEpoch;
        public List<TreeidxLeaf> tree_idx;
        public List<uint> CountReflesh;

        public List<Enrty> AllEntry;
    }

    internal struct TreeidxLeaf
    {
        public uint PageIdxLeaf;
        public uint Count;
        public List<Enrty> entry;


    }
    public struct Enrty
    {
        public uint Page;
        public bool FirstHalf;
        public bool SecondHalf;
        public bool LastChild;
        public bool HasChild;
        public bool isMeas;
        public int level;

    }

}
