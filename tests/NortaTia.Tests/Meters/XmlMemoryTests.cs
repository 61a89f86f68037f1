/*
 * Covers Profitest, Metriso, Profitest Prime and Secutest S4, whose memory read returns an XML
 * database that becomes customer, sequence and test nodes. Searches and reads go through MeterRun
 * with replies keyed by request text. The direct-parser tests load an XmlDocument and call
 * ParseDocument. ProfitestDatabase is the shared fixture: one customer holding one failed R-ISO
 * measurement. Later tests add an empty comment attribute to its customer or drop upperlimit. One
 * test checks that StructureBuilder writes attributes under the names the Profitest parser reads.
 */
using System.Linq;
using System.Text;
using System.Xml;
using BriviNia.Meters;
using BriviNia.Structures.Base;
using Xunit;

namespace NortaTia.Tests.Meters
{
    /// <summary>
    /// Profitest (and Metriso, which reads like it) and Secutest S4 answer the memory read with their database as
    /// XML; the test ids and value names are mapped through the embedded table field links.
    /// </summary>
    public class XmlMemoryTests
    {
        private static readonly Encoding Latin = Encoding.GetEncoding(1252);

        /// <summary>
        /// passed="false" marks the measurement failed. upperlimit is present but empty, and
        /// lowerlimit is "1MOhm".
        /// </summary>
        private const string ProfitestDatabase =
            "<PROFITEST_M><DATABASE>" +
            "<CUSTOMER id=\"C1\" txt=\"ACME\">" +
            "<MEASUREMENT tester=\"PROFITEST\" testdate=\"01.02.2025\" type=\"R-ISO\" txt=\"Insulation\" passed=\"false\">" +
            "<RESULT variable=\"RISO\" value=\"400000\" unit=\"Ω\" upperlimit=\"\" lowerlimit=\"1MOhm\"/>" +
            "</MEASUREMENT></CUSTOMER></DATABASE></PROFITEST_M>";

        private static byte[] ProfitestReply(string request)
        {
            switch (request)
            {
                // The opening request, a doubled closing tag, is answered with one "0;" line per
                // tag.
                case "</PROFITEST_M>\n</PROFITEST_M>\n": return Latin.GetBytes("0;\n0;\n");
                // With the opening request, these four queries make the five search steps. Each
                // reply is "0;" followed by the value the tests expect.
                case "IDN:GET:CALIBDATE\n": return Latin.GetBytes("0;01.01.2025\n");
                case "IDN:GET:TYPE\n": return Latin.GetBytes("0;PROFITEST MTECH\n");
                case "IDN:GET:SERIALNO\n": return Latin.GetBytes("0;SN123\n");
                case "IDN:GET:FIRMWARE\n": return Latin.GetBytes("0;1.2.3\n");
                // The reply's first two bytes are skipped before the XML is loaded.
                case "XML:GET:DATABASE\n": return Encoding.UTF8.GetBytes("\r\n" + ProfitestDatabase);
                default: return null;
            }
        }

        [Fact]
        public void ProfitestIsFoundInFiveStepsAndItsXmlDatabaseBecomesTheMemory()
        {
            // The same reply table serves both the search and the database read.
            var run = new MeterRun(new Profitest(), ProfitestReply);

            MeterBasicInformation info = run.Search();
            Assert.True(run.Found);
            Assert.Equal("SN123", info.SerialNumber);
            Assert.Equal("1.2.3", info.SoftwareVersion);
            Assert.Equal(Meter.MeterModel.Profitest, info.RetrieveMeterModel());

            MemoryStructure structure = run.Read();
            Assert.Null(run.Error);
            MemoryNode customer = Assert.Single(structure.MemoryNodes);
            Assert.Equal("ACME", customer.NodeParameters[MemoryStructure.NodeParameter.Customer_Name]);
            MemoryNode sequence = Assert.Single(customer.ChildNodes);
            var test = (TestMemoryNode)Assert.Single(sequence.ChildNodes);
            Assert.Equal(MemoryStructure.TestType.RISO, test.TestType);
            // passed="false" on the measurement gives a FAIL verdict.
            Assert.Equal(MemoryStructure.Evaluate.FAIL, test.Evaluation);
            // Value and unit are joined without a space: "400000" and "Ω" give "400000Ω".
            Assert.Equal("400000Ω", test.MeasurementResults[MemoryStructure.ResultIdentificator.RISO_RISO]);
        }

        [Fact]
        public void MetrisoReadsLikeAProfitestThroughItsOwnLinks()
        {
            // Metriso is answered by the Profitest reply table, so its search and read must send
            // the same request texts.
            var run = new MeterRun(new Metriso(), ProfitestReply);
            Assert.True(run.Search() != null && run.Found == true);

            MemoryStructure structure = run.Read();
            // Through Metriso's own links the "R-ISO" type still maps to RISO.
            var test = (TestMemoryNode)structure.MemoryNodes.Single().ChildNodes.Single().ChildNodes.Single();
            Assert.Equal(MemoryStructure.TestType.RISO, test.TestType);
        }

        [Fact]
        public void ProfitestReplyThatIsNoXmlReportsNoResults()
        {
            // No search is run here. After its two skipped bytes the reply is "ERR", which is no
            // XML, so Read yields null and NoResultsAvailable.
            var run = new MeterRun(new Profitest(), request => request == "XML:GET:DATABASE\n" ? Latin.GetBytes("\r\nERR") : null);
            Assert.Null(run.Read());
            Assert.Equal(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable, run.Error);
        }

        [Fact]
        public void SecutestS4IsFoundAndItsXmlDatabaseBecomesTheMemory()
        {
            var run = new MeterRun(new SecutestS4(), request =>
            {
                switch (request)
                {
                    // The serial number is expected from the fourth semicolon field.
                    case "IDN?\r": return Latin.GetBytes("GMN;SECUTEST S4;M7050;SN4711;1.4.0\r\n");
                    case "IDN:HAS:STRUCTURE_IMPORT\r": return Latin.GetBytes("true\r\n");
                    default: return null;
                }
            });
            MeterBasicInformation info = run.Search();
            Assert.True(run.Found);
            Assert.Equal("SN4711", info.SerialNumber);
            // The "true" reply to the structure import query must turn on
            // IsStructureSendingSupported.
            Assert.True(run.Meter.IsStructureSendingSupported);

            // The read itself goes through the serial port's frame validator, so the database the meter sends is
            // handed to the parser as the meter does once the frame is complete.
            var document = new XmlDocument();
            document.LoadXml(
                "<SECUTEST><DATABASE>" +
                "<CUSTOMER txt=\"ACME\" id=\"C1\" street=\"Main 1\" zip=\"10115\" city=\"Berlin\">" +
                "<DEVICE txt=\"Kettle\" id=\"D1\" type=\"K\" info=\"\" manufacturer=\"M\" serialno=\"S1\">" +
                "<MEASUREMENT tester=\"S4\" sequence_name=\"VDE 0701\" time=\"2025-02-01 10:30\">" +
                "<MEASUREMENT_STEP function=\"RPE\" passed=\"0\" txt=\"Protective conductor\">" +
                "<PARAM txt=\"RPE\" value_str=\"0.12 Ohm\"/></MEASUREMENT_STEP>" +
                "<MEASUREMENT_STEP function=\"NOT_LINKED\" passed=\"1\" txt=\"x\"/>" +
                "</MEASUREMENT></DEVICE></CUSTOMER></DATABASE></SECUTEST>");
            var parser = new SecutestS4Parser();
            bool completed = false;
            // completed records whether ParseDocument raised OperationCompleted.
            parser.OperationCompleted += (s, e) => completed = true;
            parser.ParseDocument(document);

            Assert.True(completed);
            MemoryNode sequence = parser.Structure.MemoryNodes.Single().ChildNodes.Single().ChildNodes.Single();
            // The step whose function has no link is left out, so it does not fail the sequence.
            var test = (TestMemoryNode)Assert.Single(sequence.ChildNodes);
            // value_str is kept as sent, unit text included.
            Assert.Equal("0.12 Ohm", test.MeasurementResults[MemoryStructure.ResultIdentificator.RPE_RPE]);
            // With only the RPE step kept, its passed="0" is expected to give a PASS sequence
            // verdict.
            Assert.Equal("PASS", sequence.NodeParameters[MemoryStructure.NodeParameter.TestSequence_Evaluation]);
        }

        [Fact]
        public void ProfitestPrimeIsFoundByNameAndItsDatabaseLoadsWithoutTheClosingZeroLine()
        {
            // Prime's database customer gets an empty comment attribute, which the Prime fixtures
            // here always carry.
            string database = ProfitestDatabase.Replace("<CUSTOMER id=\"C1\" txt=\"ACME\">", "<CUSTOMER id=\"C1\" txt=\"ACME\" comment=\"\">");
            var run = new MeterRun(new ProfitestPrime(), request =>
            {
                switch (request)
                {
                    // The Prime's opening request is answered with a single "0;" line, not two.
                    case "</PROFITEST_M>\n</PROFITEST_M>\n": return Latin.GetBytes("0;\n");
                    // The script has no calibration date query, so the search must get by on the
                    // type name.
                    case "IDN:GET:TYPE\n": return Latin.GetBytes("0;PROFITEST PRIME\n");
                    case "IDN:GET:SERIALNO\n": return Latin.GetBytes("0;SN777\n");
                    case "IDN:GET:FIRMWARE\n": return Latin.GetBytes("0;2.0.1\n");
                    // The meter closes its database with a line "0".
                    case "DATABASE:GET:DATA\n": return Encoding.UTF8.GetBytes(database + "0\n");
                    default: return null;
                }
            });

            MeterBasicInformation info = run.Search();
            Assert.True(run.Found);
            Assert.Equal("SN777", info.SerialNumber);
            Assert.Equal(Meter.MeterModel.ProfitestPrime, info.RetrieveMeterModel());

            // The read must succeed even though the reply ends with "0\n" after the XML.
            MemoryStructure structure = run.Read();
            Assert.Null(run.Error);
            var test = (TestMemoryNode)structure.MemoryNodes.Single().ChildNodes.Single().ChildNodes.Single();
            Assert.Equal(MemoryStructure.TestType.RISO, test.TestType);
            Assert.Equal("400000Ω", test.MeasurementResults[MemoryStructure.ResultIdentificator.RISO_RISO]);
        }

        [Fact]
        public void ProfitestPrimeFilesTheLowerLimitUnderItsOwnResult()
        {
            var document = new XmlDocument();
            document.LoadXml(ProfitestDatabase.Replace("<CUSTOMER id=\"C1\" txt=\"ACME\">", "<CUSTOMER id=\"C1\" txt=\"ACME\" comment=\"\">"));
            var parser = new ProfitestPrimeParser();
            parser.ParseDocument(document);

            var test = (TestMemoryNode)parser.Structure.MemoryNodes.Single().ChildNodes.Single().ChildNodes.Single();
            // The lower limit is stored unchanged under RISO_RISO_Min.
            Assert.Equal("1MOhm", test.MeasurementResults[MemoryStructure.ResultIdentificator.RISO_RISO_Min]);
        }

        [Fact]
        public void StructureBuilderWritesEquipmentAndConductionTypeWhereTheProfitestParserReadsThem()
        {
            var equipment = new MemoryNode { NodeType = MemoryStructure.NodeType.ElectricalEquipment };
            equipment.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_Type, "Cable");
            equipment.NodeParameters.Add(MemoryStructure.NodeParameter.ElectricalEquipment_ConductionType, "NYM");
            var structure = new MemoryStructure();
            structure.MemoryNodes.Add(equipment);

            // The XPath finds the one ELECTRICALEQUIPMENT element the builder writes for the node.
            XmlNode element = new StructureBuilder().CreateXmlStructure(structure).SelectSingleNode("//ELECTRICALEQUIPMENT");
            Assert.Equal("Cable", element.Attributes["type"].Value);
            Assert.Equal("NYM", element.Attributes["typeofconduction"].Value);
        }

        [Fact]
        public void ProfitestResultWithoutUpperLimitAttributeKeepsItsValues()
        {
            var document = new XmlDocument();
            // The upperlimit attribute is removed entirely, not left empty.
            document.LoadXml(ProfitestDatabase.Replace("<CUSTOMER id=\"C1\" txt=\"ACME\">", "<CUSTOMER id=\"C1\" txt=\"ACME\" comment=\"\">").Replace(" upperlimit=\"\"", ""));
            var profitest = new ProfitestParser();
            profitest.ParseDocument(document);
            var prime = new ProfitestPrimeParser();
            prime.ParseDocument(document);

            // Both parsers must keep the same value and lower limit when upperlimit is absent.
            foreach (MemoryStructure structure in new[] { profitest.Structure, prime.Structure })
            {
                var test = (TestMemoryNode)structure.MemoryNodes.Single().ChildNodes.Single().ChildNodes.Single();
                Assert.Equal("400000Ω", test.MeasurementResults[MemoryStructure.ResultIdentificator.RISO_RISO]);
                Assert.Equal("1MOhm", test.MeasurementResults[MemoryStructure.ResultIdentificator.RISO_RISO_Min]);
            }
        }
    }
}
