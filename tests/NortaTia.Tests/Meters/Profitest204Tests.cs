using System.Linq;
using System.Text;
using BriviNia.Meters;
using BriviNia.Structures.Base;
using Xunit;

namespace NortaTia.Tests.Meters
{
    /// <summary>
    /// Profitest 204: text identity query, then a binary memory dump (a table of record pointers, records of
    /// a name, a BCD date and tagged 3-byte values).
    /// </summary>
    public class Profitest204Tests
    {
        /// <summary>
        /// The dump from its 0x87 0x00 marker on: the marker is the first pointer (0x8700 - 0x8400 = record at
        /// 0x300). The record holds the name "AB12", a date and one RPE test, and ends at an unknown tag.
        /// </summary>
        private static byte[] Dump(byte rpeLimit)
        {
            var dump = new byte[0x320];
            dump[0] = 0x87;
            int r = 0x300;
            dump[r + 2] = 0x19;                                     // record length
            dump[r + 3] = 4;                                        // name length
            Encoding.ASCII.GetBytes("AB12").CopyTo(dump, r + 4);
            new byte[] { 0x01, 0x02, 0x25, 0x10, 0x30 }.CopyTo(dump, r + 8);
            // RPE: test voltage 2.3 V, RPE 0.12 Ω, duration 1 s, limit; mantissa in BCD, exponent byte 0x80 + n.
            new byte[] { 0x10, 0x23, 0x00, 0x81, 0x12, 0x00, 0x80, 0x10, 0x00, 0x81, rpeLimit, 0x00, 0x80 }.CopyTo(dump, r + 13);
            dump[r + 26] = 0xFF;
            return dump;
        }

        [Fact]
        public void Profitest204IsFoundAndItsBinaryDumpBecomesInstallationAndTests()
        {
            var run = new MeterRun(new Profitest204(), request =>
                request == "IDN0?$6E\r\n" ? Encoding.ASCII.GetBytes("PROFITEST 0100S,GMN,X,V1.10,4,5,01.01.2025,SN 123 \r\n") : null);

            MeterBasicInformation info = run.Search();
            Assert.True(run.Found);
            Assert.Equal("SN 123", info.SerialNumber);
            Assert.Equal("V1.10", info.SoftwareVersion);
            Assert.Equal(Meter.MeterModel.Profitest204, info.RetrieveMeterModel());

            var parser = new Profitest204Parser();
            parser.ParseBinaryData(Dump(0x30));
            MemoryNode installation = parser.Structure.MemoryNodes.Single().ChildNodes.Single();
            Assert.Equal("AB12", installation.NodeParameters[MemoryStructure.NodeParameter.Device_Id]);
            MemoryNode sequence = installation.ChildNodes.Single();
            var rpe = (TestMemoryNode)sequence.ChildNodes.Single();
            Assert.Equal(MemoryStructure.TestType.RPE, rpe.TestType);
            Assert.Equal("120e-03 Ω", rpe.MeasurementResults[MemoryStructure.ResultIdentificator.RPE_RPE]);
            Assert.Equal("PASS", sequence.NodeParameters[MemoryStructure.NodeParameter.TestSequence_Evaluation]);
        }

        [Fact]
        public void RpeAtOrAboveItsLimitFails()
        {
            var parser = new Profitest204Parser();
            parser.ParseBinaryData(Dump(0x12));
            MemoryNode sequence = parser.Structure.MemoryNodes.Single().ChildNodes.Single().ChildNodes.Single();
            Assert.Equal(MemoryStructure.Evaluate.FAIL, ((TestMemoryNode)sequence.ChildNodes.Single()).Evaluation);
            Assert.Equal("FAIL", sequence.NodeParameters[MemoryStructure.NodeParameter.TestSequence_Evaluation]);
        }

        /// <summary>
        /// Two records named "AB12" (at 0x300 and 0x340) that each end right after their one test, an RPE and a
        /// U test with 230 V, 50 Hz, a fading time of 0.5 s and its maximum of 1 s.
        /// </summary>
        [Fact]
        public void RecordsOfOneNameShareAnInstallationAndEachSequenceGetsItsVerdict()
        {
            var dump = new byte[0x380];
            var tests = new[]
            {
                new byte[] { 0x10, 0x23, 0x00, 0x81, 0x12, 0x00, 0x80, 0x10, 0x00, 0x81, 0x30, 0x00, 0x80 },
                new byte[] { 0x40, 0x23, 0x00, 0x83, 0x50, 0x00, 0x82, 0x50, 0x00, 0x80, 0x10, 0x00, 0x81 },
            };
            for (int k = 0; k < 2; k++)
            {
                int r = 0x300 + 0x40 * k;
                dump[2 * k] = 0x87;
                dump[2 * k + 1] = (byte)(0x40 * k);
                dump[r + 2] = 0x18;                                 // record length: the record ends after its test
                dump[r + 3] = 4;
                Encoding.ASCII.GetBytes("AB12").CopyTo(dump, r + 4);
                new byte[] { 0x01, 0x02, 0x25, 0x10, 0x30 }.CopyTo(dump, r + 8);
                tests[k].CopyTo(dump, r + 13);
            }

            var parser = new Profitest204Parser();
            parser.ParseBinaryData(dump);
            MemoryNode installation = parser.Structure.MemoryNodes.Single().ChildNodes.Single();
            Assert.Equal(2, installation.ChildNodes.Count);
            Assert.All(installation.ChildNodes, s => Assert.Equal("PASS", s.NodeParameters[MemoryStructure.NodeParameter.TestSequence_Evaluation]));
            var u = (TestMemoryNode)installation.ChildNodes[1].ChildNodes.Single();
            Assert.Equal("500e-03 s", u.MeasurementResults[MemoryStructure.ResultIdentificator.U_FadingTime]);
        }
    }
}
