/*
 * Loads the embedded ETCFieldLinks.xml resource and stores, in _testerNode, the first top-level
 * element whose type attribute equals the meter model's name. When no element matches, _testerNode
 * is left unassigned.
 */
using System.IO;
using System.Reflection;
using System.Xml;

namespace BriviNia.Meters.Parsers.ETC
{
    class ETCFieldIdLinker : FieldIdLinker
    {
        public ETCFieldIdLinker(Meter.MeterModel model)
        {
            XmlDocument doc = new XmlDocument();
            Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("BriviNia.Meters.Parsers.ETC.ETCFieldLinks.xml");
            doc.Load(s);

            foreach (XmlNode node in doc.DocumentElement)
            {
                if (node.Attributes["type"].Value == model.ToString())
                {
                    _testerNode = node;
                    return;
                }
            }
        }
    }
    
}
