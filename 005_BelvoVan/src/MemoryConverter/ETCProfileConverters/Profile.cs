namespace BelvoVan.MemoryConverter.ETCProfileConverters
{
    /// <summary>
    /// Numeric values are fixed explicitly, so reordering members does not change stored values.
    /// </summary>
    public enum Profile : short
    {
        ETC = 0,
        PC_doc = 1,
        PS3_vFM = 2,
        EManager = 3,
        CAD = 4,
        Variable = 5,
        Unknown = 6,
        /// <summary>
        /// Profile of the BRITELIN import; it has no converter of its own.
        /// </summary>
        GeneralProfile = 7,
    }
}
