/*
 * Pairs a NodeParameter with a value of type T and an XmlNodeContainingMethod; a constructor sets
 * all three, and code outside the class can only read them.
 */
using BriviNia.Structures.Base;
using static BriviNia.Structures.Base.MemoryStructure;

namespace BelvoVan.XmlDataTypes
{
    public class XmlNodeProperty<T>
    {
        /// <summary>
        /// Stores the arguments as given, with no null checks, so a null fetcherParameter is kept
        /// as is.
        /// </summary>
        public XmlNodeProperty(NodeParameter fetcherParameter, T izytronParameter, XmlNodeContainingMethod containingType)
        {
            ContainingMethod = containingType;
            FetcherParameter = fetcherParameter;
            IzytronParameter = izytronParameter;
        }

        /// <summary>
        /// Shorthand that sets the containing method to SimpleValue.
        /// </summary>
        public XmlNodeProperty(NodeParameter fetcherParameter, T izytronParameter)
            : this(fetcherParameter, izytronParameter, XmlNodeContainingMethod.SimpleValue)
        {
        }

        public XmlNodeContainingMethod ContainingMethod { get; private set; }
        public NodeParameter FetcherParameter { get; private set; }
        public T IzytronParameter { get; private set; }
    }
}
