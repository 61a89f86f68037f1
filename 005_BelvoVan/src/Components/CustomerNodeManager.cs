/*
 * Provides an overridable hook for a customers XML node; the base method body does nothing.
 */
using BelvoVan.XmlDataTypes;
using System.Xml.Linq;

namespace BelvoVan.Components
{
    class CustomerNodeManager
    {
        internal virtual void CompleteCustomer(XElement customersNode)
        {
        }
    }
}
