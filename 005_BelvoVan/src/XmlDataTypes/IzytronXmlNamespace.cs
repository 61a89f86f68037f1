/*
 * Declares four members with implicit short values 0 to 3 in declaration order, starting with
 * DEFAULT.
 */
namespace BelvoVan.XmlDataTypes
{
    internal enum IzytronXmlNamespace : short
    {
        DEFAULT,
        i,
        a,
        b
    }
}
