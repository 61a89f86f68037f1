/*
 * Drives each Secutest model through MeterRun, which answers each request by its exact text (CR
 * included) or stays silent, and then checks the tree built from the reply. Every record comes
 * from RecordFields, a 64-field record with only a few fields set. AssertOneRpeRecord checks the
 * customer, device, sequence and RPE chain that each read must produce. The PSI path answers
 * "IDN?", "WER?" and "FKT?". The S2 path answers a count and then three part replies per record.
 * Other tests call the PSI parser directly, cover an empty memory and a missing begin marker, and
 * run the port detection thread.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using BriviNia.MeterDetection;
using BriviNia.Meters;
using BriviNia.Structures.Base;
using Xunit;

namespace NortaTia.Tests.Meters
{
    /// <summary>
    /// Secutest PSI, S2, S3 and Seculife ST: "IDN?" search, then the semicolon record dump. PSI sends the whole
    /// dump at once ("WER?" regular data, "FKT?" functional tests); S2, S3 and ST count the records ("PRX?n")
    /// and fetch each in three parts ("PRX?1x", "PRX?1y", "PRX?1z").
    /// </summary>
    public class SecutestTests
    {
        // Byte 0xEA is the meter's Ω; 0x13 opens and 0x11 closes a dump.
        private const string Ohm = "\u00ea";
        private static readonly Encoding Latin = Encoding.GetEncoding(1252);

        /// <summary>Fields 0..63 of one record: status, visual inspection, RPE, device and customer.</summary>
        private static string[] RecordFields(string rpe)
        {
            // Unset fields stay empty strings, so a join always gives all 64 positions with empty
            // text between the semicolons.
            var fields = Enumerable.Repeat(string.Empty, 64).ToArray();
            fields[0] = "AA";
            // 40 characters: characters 2-3 hold the protection class, 12-13 the norm code (0x30: norm N3).
            fields[1] = "0001000000003000000000000000000000000000";
            // Fields 4 and 5 are the date and time, which AssertOneRpeRecord expects joined by one
            // space as TestSequence_Time.
            fields[4] = "01.02.2025";
            fields[5] = "10:30";
            // Field 6 is the RPE value under test and field 7 its limit "<0,30Ω". The tests expect
            // 0,12 to pass and 0,45 to fail against it.
            fields[6] = rpe;
            fields[7] = "<0,30" + Ohm;
            // Fields 59 to 63 lie past field 53, so only the PSI dump, which carries all 64
            // fields, delivers device and customer.
            fields[59] = "DEV-1";
            fields[60] = "ACME";
            fields[63] = "Berlin";
            return fields;
        }

        /// <summary>
        /// Assert.Single with a predicate fails unless exactly one node has the type, so the helper
        /// both finds and checks the node while allowing nodes of other types beside it.
        /// </summary>
        private static MemoryNode Single(IEnumerable<MemoryNode> nodes, MemoryStructure.NodeType type)
        {
            return Assert.Single(nodes, n => n.NodeType == type);
        }

        /// <summary>
        /// Customer / device / one sequence holding the RPE test. The PSI record carries customer ACME and device
        /// DEV-1 (fields 59-63); the three parts of an S2 record stop at field 53, so its device goes under the
        /// customer without parameters.
        /// </summary>
        private static TestMemoryNode AssertOneRpeRecord(MemoryStructure structure, string rpe, MemoryStructure.Evaluate evaluation, bool withCustomer)
        {
            Assert.NotNull(structure);
            // The customer must be the only Customer node at the top level, and the device the
            // only Device under it.
            MemoryNode customer = Single(structure.MemoryNodes, MemoryStructure.NodeType.Customer);
            MemoryNode device = Single(customer.ChildNodes, MemoryStructure.NodeType.Device);
            if (withCustomer)
            {
                Assert.Equal("ACME", customer.NodeParameters[MemoryStructure.NodeParameter.Customer_Name]);
                Assert.Equal("DEV-1", device.NodeParameters[MemoryStructure.NodeParameter.Device_Id]);
            }
            else
            {
                Assert.Empty(customer.NodeParameters);
            }
            MemoryNode sequence = Single(device.ChildNodes, MemoryStructure.NodeType.TestSequence);
            Assert.Equal("01.02.2025 10:30", sequence.NodeParameters[MemoryStructure.NodeParameter.TestSequence_Time]);
            // The sequence is named after the norm, in the words the program's meter manager gives for it.
            Assert.Equal("lang:N3", sequence.NodeParameters[MemoryStructure.NodeParameter.TestSequence_SequenceName]);
            // The cast inside the predicate expects every child of the sequence to be a
            // TestMemoryNode; Single then needs exactly one RPE test among them.
            var test = (TestMemoryNode)sequence.ChildNodes.Single(n => ((TestMemoryNode)n).TestType == MemoryStructure.TestType.RPE);
            // The meter's 0xEA, read as "ê", must come out of the parser as "Ω" in the stored
            // result.
            Assert.Equal(rpe.Replace(Ohm, "Ω"), test.MeasurementResults[MemoryStructure.ResultIdentificator.RPE_RPE]);
            Assert.Equal(evaluation, test.Evaluation);
            // The sequence verdict is stored as the enum name, so it must match the RPE test's
            // verdict.
            Assert.Equal(evaluation.ToString(), sequence.NodeParameters[MemoryStructure.NodeParameter.TestSequence_Evaluation]);
            return test;
        }

        [Fact]
        public void SecutestPsiIsFoundAndItsDumpBecomesCustomerDeviceAndTests()
        {
            // The regular dump is 0x13, the 64 fields joined by semicolons, a trailing semicolon,
            // a "$" suffix, CR LF and the closing 0x11.
            string regular = "\u0013" + string.Join(";", RecordFields("0,12" + Ohm)) + ";$4F\r\n\u0011";
            var run = new MeterRun(new SecutestPSI(), request =>
            {
                switch (request)
                {
                    case "IDN?\r": return Latin.GetBytes("230V;GMN;SECUTEST PSI;V1;05.12;01 März 2025$3C\r\n");
                    case "WER?\r": return Latin.GetBytes(regular);
                    // The functional dump has no fields before its "$" suffix, so the record
                    // yields only the regular tests.
                    case "FKT?\r": return Latin.GetBytes("\u0013;$00\r\n\u0011");
                    default: return null;
                }
            });

            MeterBasicInformation info = run.Search();
            Assert.True(run.Found);
            // The expected name and manufacturer differ from the text the reply sends, so they are
            // not copied from it.
            Assert.Equal("SecutestPSI", info.MeterName);
            Assert.Equal("DRANELOR FENVANEX", info.Manufacturer);
            // The software version is expected from the fifth field of the reply, not from the
            // "V1" field.
            Assert.Equal("05.12", info.SoftwareVersion);
            Assert.Equal(Meter.MeterModel.SecutestPSI, info.RetrieveMeterModel());

            // Read goes through MeterHandler. withCustomer is true because the PSI dump carries
            // fields 59 to 63.
            AssertOneRpeRecord(run.Read(), "0,12" + Ohm, MemoryStructure.Evaluate.PASS, true);
            Assert.Null(run.Error);
        }

        /// <summary>The three part replies of record 1 as the meter sends them.</summary>
        private static byte[] S2Part(string request, string rpe)
        {
            string[] f = RecordFields(rpe);
            switch (request)
            {
                // The count reply names one stored record, so exactly one x/y/z round follows.
                case "PRX?n\r": return Latin.GetBytes("PRX0=1\r\n");
                // Part x carries 0x13, the record number "1:" and fields 0 to 5. Parts y and z
                // carry fields 6 to 29 and 30 to 53, after the prefixes "2;" and "3;". That is 54
                // fields in all, so fields 54 to 63 are never sent.
                case "PRX?1x\r": return Latin.GetBytes("\u00131:" + string.Join(";", f.Take(6)) + ";\r\n");
                case "PRX?1y\r": return Latin.GetBytes("2;" + string.Join(";", f.Skip(6).Take(24)) + ";\r\n");
                case "PRX?1z\r": return Latin.GetBytes("3;" + string.Join(";", f.Skip(30).Take(24)) + ";\r\n");
                default: return null;
            }
        }

        [Theory]
        [InlineData("SecutestS2", "ID Secutest S2-KL;1;2;3;SN4711;5;S2 KL;7;8;01.30$R3\r")]
        [InlineData("SecutestS3", "ID;GMN;SECUTEST S3;y;SN4711;5;6;7;8;01.30$R3\r")]
        [InlineData("SeculifeST", "ID;GMN;SECULIFE ST;SN4711;01.30\r")]
        public void SecutestS2FamilyIsFoundAndReadsItsRecordsPartByPart(string model, string versionReply)
        {
            // The cast on SecutestS3 gives the nested conditional the common type Meter.
            Meter meter = model == "SecutestS2" ? new SecutestS2() : model == "SecutestS3" ? (Meter)new SecutestS3() : new SeculifeST();
            // Requests other than "IDN?\r" go to S2Part, which returns null for texts it does not
            // know.
            var run = new MeterRun(meter, request => request == "IDN?\r" ? Latin.GetBytes(versionReply) : S2Part(request, "0,45" + Ohm));

            MeterBasicInformation info = run.Search();
            Assert.True(run.Found);
            Assert.StartsWith(model, info.MeterName);
            Assert.Equal("SN4711", info.SerialNumber.Trim());
            // The detection thread keeps the model whose regex group matches the version reply.
            Assert.Equal(model, info.RetrieveMeterModel().ToString());

            // 0,45 lies above the "<0,30" limit, so the RPE test fails. No customer data is
            // expected because the parts stop at field 53.
            AssertOneRpeRecord(run.Read(), "0,45" + Ohm, MemoryStructure.Evaluate.FAIL, false);
            // The request log fixes the order: the search query, the count, then exactly the three
            // part requests of record 1 and nothing more.
            Assert.Equal(new[] { "IDN?\r", "PRX?n\r", "PRX?1x\r", "PRX?1y\r", "PRX?1z\r" }, run.Device.Requests);
            Assert.Null(run.Error);
        }

        [Fact]
        public void SecutestS2CountWithItsChecksumSuffixReadsTheRecords()
        {
            // The count reply carries ";$R63" after the number. The read must still take the count
            // as one record.
            var run = new MeterRun(new SecutestS2(), request => request == "PRX?n\r" ? Latin.GetBytes("PRX0=1;$R63\r\n") : S2Part(request, "0,12" + Ohm));
            AssertOneRpeRecord(run.Read(), "0,12" + Ohm, MemoryStructure.Evaluate.PASS, false);
        }

        /// <summary>
        /// A record of 50 fields or fewer is still read; a functional record of five fields gives its duration in
        /// seconds, one of six (fields from index 1) keeps hours and minutes as units.
        /// </summary>
        [Theory]
        [InlineData(40, "P;PF;I;W;00:02:00", null)]
        [InlineData(64, "P;PF;I;W;00:02:00", "120 s")]
        [InlineData(64, "P;PF;I;W;01:02:00", "3720 s")]
        [InlineData(64, ";P;PF;I;W;00:02:00", "02 m")]
        [InlineData(64, ";P;PF;I;W;01:02:00", "01 h02 m")]
        public void PsiRecordKeepsItsTestsAndTheFunctionalTestDuration(int fieldCount, string functional, string duration)
        {
            var parser = new SecutestPSIParser();
            // The regular and functional dumps go straight to the parser as strings. A fieldCount
            // of 40 cuts the record before field 40.
            parser.ParseBinaryData("\u0013" + string.Join(";", RecordFields("0,12" + Ohm).Take(fieldCount)) + ";$4F\r\n\u0011", "\u0013" + functional + "$00\r\n\u0011");

            MemoryNode sequence = parser.Structure.MemoryNodes.Single().ChildNodes.Single().ChildNodes.Single();
            Assert.Contains(sequence.ChildNodes, n => ((TestMemoryNode)n).TestType == MemoryStructure.TestType.RPE);
            if (duration != null)
            {
                // Five fields: "00:02:00" gives 120 s and "01:02:00" gives 3600 + 120 = 3720 s.
                // Six fields give "02 m" and "01 h02 m", where a zero hour is left out.
                var test = (TestMemoryNode)sequence.ChildNodes.Single(n => ((TestMemoryNode)n).TestType == MemoryStructure.TestType.FunctionalTest);
                Assert.Equal(duration, test.MeasurementResults[MemoryStructure.ResultIdentificator.FunctionalTest_Duration]);
            }
        }

        [Fact]
        public void SecutestS2WithNoStoredRecordsReportsNoResults()
        {
            // A count of 0 must end the read with no part requests, a null structure and
            // NoResultsAvailable.
            var run = new MeterRun(new SecutestS2(), request => request == "PRX?n\r" ? Latin.GetBytes("PRX0=0\r\n") : null);
            Assert.Null(run.Read());
            Assert.Equal(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable, run.Error);
        }

        [Fact]
        public void PsiDumpWithoutItsBeginMarkerIsNotParsed()
        {
            var parser = new SecutestPSIParser();
            bool completed = false;
            parser.OperationCompleted += (s, e) => completed = true;
            // The regular dump lacks its leading 0x13, so OperationCompleted must not fire and
            // Structure stays null.
            parser.ParseBinaryData(string.Join(";", RecordFields("0,12Ω")) + ";$4F\r\n\u0011", string.Empty);
            Assert.False(completed);
            Assert.Null(parser.Structure);
        }

        [Fact]
        public void VersionReplyWithTooFewFieldsIsNoSecutest()
        {
            // Every request gets the two-field reply "?;?\r", and SearchFinished must report the
            // meter as not found.
            var run = new MeterRun(new SecutestS2(), request => Latin.GetBytes("?;?\r"));
            run.Search();
            Assert.False(run.Found);
        }

        [Fact]
        public void DetectionOnAPortRetypesTheFoundMeterByItsReplyAndTheNewMeterReadsItsRecords()
        {
            var device = new ScriptedDevice(request =>
                request == "IDN?\r" ? Latin.GetBytes("ID;GMN;SECUTEST S3;y;SN4711;5;6;7;8;01.30$R3\r") : S2Part(request, "0,12" + Ohm));
            var searchObject = new ScriptedSearchObject(device);
            // The detection thread only gets an S2 candidate, while the scripted reply names an
            // S3.
            var candidate = new SecutestS2();
            candidate.SearchObject = searchObject;
            var detection = new SerialPortDetectionThread(searchObject, new List<Meter> { candidate });
            // SearchFinished is raised from the detection thread. The wait is bounded to 10 s, so
            // a hang fails the test instead of blocking it.
            var finished = new ManualResetEvent(false);
            List<Meter> detected = null;
            // detected is read only after SearchFinished, so the test relies on DetectedMeters
            // being raised no later than that.
            detection.DetectedMeters += (s, e) => detected = e.DetectedMeters;
            detection.SearchFinished += (s, e) => finished.Set();
            detection.StartThread();
            Assert.True(finished.WaitOne(10000));

            Meter meter = Assert.Single(detected);
            // The detected meter is a new SecutestS3 object, not the S2 candidate.
            Assert.IsType<SecutestS3>(meter);
            Assert.Equal("SN4711", meter.BasicInformation.SerialNumber);
            // A null script keeps the found meter's search object, so the read talks to the same
            // scripted device.
            AssertOneRpeRecord(new MeterRun(meter, null).Read(), "0,12" + Ohm, MemoryStructure.Evaluate.PASS, false);
        }
    }
}
