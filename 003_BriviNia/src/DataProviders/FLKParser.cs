/*
 * Reads a Fluke export as windows-1252 text through a FlukeParser and wraps the result in a
 * MemoryStructureWrapper whose second argument is null; a missing file or any exception gives
 * null. SerialNumber and MeterModel read from the parser kept from the latest ParseFile call that
 * got as far as creating it. Before that, m_parser is null and both properties throw.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using BriviNia.Meters;


using BriviNia.Meters.Parsers.FLUKE;


namespace BriviNia.DataProviders
{
    public class FLKParser
    {
        private FlukeParser m_parser = null;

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
                    StreamReader m_reader = new StreamReader(filePath, Encoding.GetEncoding(1252)); // 1252 = windows-1252

                    m_parser = new FlukeParser();
                    return new MemoryStructureWrapper(m_parser.ParseDocument(m_reader), null);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public string SerialNumber
        {
            get { return this.m_parser.SerialNumber; }
        }

        public Meter.MeterModel MeterModel
        {
            get { return this.m_parser.MeterModel; }
        }
    }
}
