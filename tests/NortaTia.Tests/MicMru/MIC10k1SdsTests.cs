using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using BriviNia.DataProviders;
using BriviNia.MeterDetection;
using BriviNia.Meters;
using BriviNia.Structures.Base;
using NortaTia.Tests.Meters;
using Xunit;
using Mic = BriviNia.Meters.MIC.MIC10k1;

namespace NortaTia.Tests.MicMru
{
    /// <summary>
    /// The stand-in's folder is set for the whole process, so these tests run alone, after the
    /// parallel ones (the program's own meter search asks the SDS driver too).
    /// </summary>
    [CollectionDefinition("SDS driver stand-in", DisableParallelization = true)]
    public class SdsDriverCollection
    {
    }

    /// <summary>
    /// A MIC-10k1 served by the SDS driver stand-in (stubs/SDSDriver) from a folder written here:
    /// the search lists it and the program's MeterHandler reads its tree and measurement from the
    /// raw pages.
    /// </summary>
    [Collection("SDS driver stand-in")]
    public class MIC10k1SdsTests : IDisposable
    {
        private sealed class NoListener : IFetcherMeterDetector
        {
            public void UpdateMeterList()
            {
            }

            public void FinalizeMeterSearch()
            {
            }
        }

        private const int PageSize = 1056;

        private readonly string _root;
        private readonly string _meter;

        public MIC10k1SdsTests()
        {
            _root = Path.Combine(Path.GetTempPath(), "sds-" + Guid.NewGuid().ToString("N"));
            _meter = Path.Combine(_root, "meter1");
            Directory.CreateDirectory(Path.Combine(_meter, "B0.raw"));
            File.WriteAllText(Path.Combine(_meter, "meter.txt"),
                "name=MIC-10k1\nproduct=MIC-10k1\nversion=1.60b\nserial=MC0001123456\ndiscs=AB\ndriver=2.1\n");
            Environment.SetEnvironmentVariable("SDS_STANDIN_ROOT", _root);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("SDS_STANDIN_ROOT", null);
            Directory.Delete(_root, true);
        }

        [Fact]
        public void SearchListsTheMeterAndReadStructureGivesItsMeasurements()
        {
            WriteDisc();
            // The meters report to the Fetcher's control, which this thread created.
            new Fetcher(new NoListener());

            Meter meter = Search();
            Assert.Equal("123456", meter.BasicInformation.SerialNumber);
            Assert.Equal("1.60", meter.BasicInformation.SoftwareVersion);

            var run = new MeterRun(meter, null);
            MemoryStructure structure = run.Read();

            Assert.Null(run.Error);
            Assert.NotNull(structure);
            MemoryNode building = Assert.Single(Assert.Single(structure.MemoryNodes).ChildNodes);
            Assert.Equal("ACME", building.NodeParameters[MemoryStructure.NodeParameter.Building_Name]);
            MemoryNode device = Assert.Single(building.ChildNodes);
            Assert.Equal(MemoryStructure.NodeType.Device, device.NodeType);
            Assert.Equal("Socket 1", device.NodeParameters[MemoryStructure.NodeParameter.Room_Name]);
            Dictionary<string, string> points = Assert.Single(device.ChildNodes).ChildNodes.ToDictionary(
                p => p.NodeParameters[MemoryStructure.NodeParameter.MeasuringPoint_Name],
                p => p.NodeParameters[MemoryStructure.NodeParameter.Test_Name]);

            Assert.Equal("Kitchen", points["DESCRIPTION"]);
            Assert.Equal("1.23 Ω", points["RCONT_R"]);
            // Above the top continuity range the reading is shown as over the limit.
            Assert.Equal(">999 Ω", points["RCONT_RA"]);
            Assert.Equal("GOOD", points["RCONT_VERDICT"]);
            // The SV2 block comes out under the SV2 section's names, not as a plain RISO test.
            Assert.StartsWith("250", points["SV2RISO_RISO"]);
            Assert.DoesNotContain("RISO_RISO", points.Keys);
        }

        [Fact]
        public void ItsReadIsExportedWithItsResults()
        {
            WriteDisc();
            new Fetcher(new NoListener());
            Meter meter = Search();
            MemoryStructure structure = new MeterRun(meter, null).Read();

            XDocument doc = new global::BelvoVan.BelvoVan().TryParseDataFromDeviceWithMemory(new global::DataTypes.Components.TestingDeviceInfo(meter), structure);

            Assert.Contains("\"Value\":\"1.23\"", doc.ToString());
        }

        [Fact]
        public void ReadingTheConfigAgainGivesItsNodesTheSameIds()
        {
            WriteDisc();
            new Fetcher(new NoListener());
            Meter meter = Search();

            // The customer is entry 1; the object, entry 6 after four measurement entries, is 2.
            Assert.Equal(new[] { "1:0", "2:1" }, RetrieveConfig(meter));
            Assert.Equal(new[] { "1:0", "2:1" }, RetrieveConfig(meter));
        }

        [Fact]
        public void ReadingAgainAfterTheRootPageIsGoneReportsFileNotFound()
        {
            WriteDisc();
            new Fetcher(new NoListener());
            Meter meter = Search();
            Assert.NotNull(new MeterRun(meter, null).Read());

            WritePage(0, Erased());
            var run = new MeterRun(meter, null);

            Assert.Null(run.Read());
            Assert.Equal(OperationErrorEventArgs.OperationErrorType.FileNotFound, run.Error);
        }

        [Fact]
        public void AutoInsulationRecordsReadTheirFlagBitsAfterThe12ByteHeader()
        {
            // Bits 6 and 7 of byte 32 hold the first point's verdict, as in the two-wire record.
            byte[] record = new byte[484];
            record[32] = 0x40;

            Assert.Equal(Mic.Verdict.OK, new Mic.Auto_3Cable(record).L1G.verdict);
            Assert.Equal(Mic.Verdict.OK, new Mic.Auto_3Wire(record).NPE.verdict);
            Assert.Equal(Mic.Verdict.OK, new Mic.Auto_5Cable(record).L1G.verdict);
        }

        /// <summary>
        /// Reads the tree config on the meter's thread, running this thread's window messages (the
        /// Fetcher's control lives here), and lists each node as "ID:parent ID".
        /// </summary>
        private static string[] RetrieveConfig(Meter meter)
        {
            StructureConfig config = null;
            EventHandler<ConfigRetrievedEventArgs> retrieved = (sender, e) => config = e.Config;
            meter.ConfigRetrievingFinished += retrieved;
            meter.RetrieveStructureConfig(MemoryStructure.MemoryType.TREE);
            DateTime end = DateTime.Now.AddSeconds(10);
            while (config == null && DateTime.Now < end)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(20);
            }
            meter.ConfigRetrievingFinished -= retrieved;
            Assert.NotNull(config);
            return ((global::BriviNia.Structures.TreeConfig)config).Config.Results.Select(n => n.ID + ":" + n.IDparent).ToArray();
        }

        /// <summary>
        /// Runs the SDS search thread over the stand-in and returns the one meter it lists.
        /// </summary>
        private static Meter Search()
        {
            var found = new List<Meter>();
            var finished = new ManualResetEvent(false);
            var thread = new SDSDetectionThread(new SDSSearchObject(), new List<Meter> { new MIC10k1() });
            thread.DetectedMeters += (sender, e) => found.AddRange(e.DetectedMeters);
            thread.SearchFinished += (sender, e) => finished.Set();
            thread.StartThread();
            Assert.True(finished.WaitOne(10000));
            return Assert.Single(found);
        }

        /// <summary>
        /// Disc B: root page 0 with the entries customer (page 0x101, has a child), four
        /// measurement pages 0x110..0x113 and the object 0x102 (last child) that they belong to.
        /// </summary>
        private void WriteDisc()
        {
            byte[] root = Erased();
            ushort[] entries = { 0x0100, 0x4101, 0x8110, 0x8111, 0x8112, 0x8113, 0x2102 };
            for (int i = 0; i < entries.Length; i++)
            {
                Put(root, 2 * i, BitConverter.GetBytes(entries[i]));
            }
            Put(root, 904, new byte[] { 0, 0, (byte)entries.Length, 0, 0, 0, 0xFF, 0xFF, 0, 0 });
            Put(root, 920, BitConverter.GetBytes(1u));
            Put(root, 924, new byte[64]);
            Put(root, 1052, new byte[4]);
            WritePage(0, root);

            byte[] customer = Erased();
            Put(customer, 0, new byte[] { 0x13, 0x01, 0x01, 0x01 });
            Put(customer, 4, Text("ACME", 74));
            Put(customer, 78, Text("Krakow", 38));
            WritePage(0x101, customer);

            byte[] socket = Erased();
            Put(socket, 0, new byte[] { 0x4A, 0x00, 0x02, 0x01 });
            Put(socket, 4, Text("Socket 1", 74));
            WritePage(0x102, socket);

            byte[] record = Enumerable.Repeat((byte)0xFF, 4 * 1052).ToArray();
            Put(record, 0, Text("Kitchen", 160));
            // RCONT block: time, flags (temperature, limit, verdict OK), RA, R, RF, RR, TEMP.
            Put(record, 312, BitConverter.GetBytes(1600000000u));
            record[316] = 0x0E;
            Put(record, 317, Floats(5000f, 1.234f, 0.5f, 0.75f, 21.5f));
            // SV2 block: a two-wire insulation test at 500 V with Riso 250 MΩ.
            Put(record, 648, BitConverter.GetBytes(1600000100u));
            Put(record, 652, BitConverter.GetBytes((ushort)500));
            record[660] = 0x06;
            Put(record, 692, Floats(250e6f));
            for (int part = 0; part < 4; part++)
            {
                byte[] page = Erased();
                Array.Copy(record, part * 1052, page, 0, 1052);
                Put(page, 1052, BitConverter.GetBytes((ushort)(0xA000 + part)));
                WritePage(0x110 + part, page);
            }
        }

        private void WritePage(int page, byte[] data)
        {
            File.WriteAllBytes(Path.Combine(_meter, "B0.raw", page.ToString()), data);
        }

        private static byte[] Erased()
        {
            return Enumerable.Repeat((byte)0xFF, PageSize).ToArray();
        }

        private static void Put(byte[] target, int offset, byte[] data)
        {
            Array.Copy(data, 0, target, offset, data.Length);
        }

        private static byte[] Text(string text, int width)
        {
            byte[] field = new byte[width];
            Put(field, 0, Encoding.ASCII.GetBytes(text));
            return field;
        }

        private static byte[] Floats(params float[] values)
        {
            return values.SelectMany(BitConverter.GetBytes).ToArray();
        }
    }
}
