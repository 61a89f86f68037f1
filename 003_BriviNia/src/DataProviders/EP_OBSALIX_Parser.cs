/*
 * Loads the file into an XmlDocument and passes it to a SyleTraParser. The parsed result is
 * wrapped in a MemoryStructureWrapper.
 */
using System;
using System.IO;
using System.Xml;

using BriviNia.Meters;

using BriviNia.Meters.Parsers.SyleTra;


namespace BriviNia.DataProviders
{
    /// <summary>
    /// Reads an EP Obsalix XML export; a missing file or any error gives null.
    /// </summary>
    public class EP_OBSALIX_Parser
    {
        public Meters.Parsers.ETC.ETCParserBase.ProvideLanguageData ProvideLanguageDataHandler;


        public MemoryStructureWrapper ParseFile(string filePath)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    return null;
                }
                else
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(filePath);

                    SyleTraParser parser = new SyleTraParser();
                    // The second wrapper argument is always null here. ETCParser passes its
                    // parser's IsDeviceNodeIdRepeatInETCFile flag in that position instead.
                    return new MemoryStructureWrapper(parser.ParseDocument(xmlDoc), null);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }      
    }
}
