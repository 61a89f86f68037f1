/*
 * Removes an element's nil attribute, looked up in the namespace keyed i, and returns without
 * change when the element has none.
 */
using BelvoVan.XmlDataTypes;
using System.Xml.Linq;

namespace BelvoVan.Components
{
    public class XmlElementsControler
    {
        internal static void RemoveNullAtribute(XElement node)
        {
            var nilAttribute = node.Attribute(XmlNamespaces.Namespaces[IzytronXmlNamespace.i] + "nil");
            if (nilAttribute == null)
            {
                return;
            }
            nilAttribute.Remove();
        }
    }
}
