/*
 * Names the main types as fixed short values 0 to 4, with Undefined at -1.
 */
namespace BelvoVan.XmlDataTypes
{
    internal enum IzytronXmlMainType : short
    {
        AccessProfile = 0,
        Customers = 1,
        Locations = 2,
        SelectionLists = 3,
        Sequences = 4,
        Undefined = -1,
    }
}
