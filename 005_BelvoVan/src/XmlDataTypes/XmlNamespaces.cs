using System.Collections.Generic;
using System.Xml.Linq;
using static BelvoVan.XmlDataTypes.IzytronXmlNamespace;

namespace BelvoVan.XmlDataTypes
{
    internal static class XmlNamespaces
    {
        /// <summary>
        /// Holds one XNamespace per enum value, and a lookup for a value with no entry throws
        /// KeyNotFoundException. i is the XML Schema instance namespace used for xsi
        /// attributes.
        /// </summary>
        internal static Dictionary<IzytronXmlNamespace, XNamespace> Namespaces { get; private set; }
            = new Dictionary<IzytronXmlNamespace, XNamespace>
            {
                { DEFAULT, "http://schemas.datacontract.org/2004/07/EtcPro.ServiceModel.Service.EasyTransferService.Model" },
                { i, "http://www.w3.org/2001/XMLSchema-instance" },
                { a, "http://schemas.microsoft.com/2003/10/Serialization/Arrays" },
                { b, "http://schemas.datacontract.org/2004/07/EtcPro.ServiceModel.Service.EasyTransferService.Model.Measurement" },
            };
    }
}
