/*
 * Runs a GMSTsmart search and memory read end to end over a real network link. The test builds a
 * second network namespace joined to this one by a veth pair. In that namespace it starts a python
 * script that answers on the UDP and TCP ports named in the embedded Meters.xml. It then drives
 * Fetcher and MeterHandler, waiting on the Listener's events while pumping window messages. The
 * read structure is checked and converted to XML with BelvoVan. The attribute skips the test
 * outside an isolated namespace, and the finally block removes the link and namespace whether the
 * test passed or not.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using BriviNia.DataProviders;
using BriviNia.Meters;
using BriviNia.Structures.Base;
using TestingDeviceInfo = DataTypes.Components.TestingDeviceInfo;
using Xunit;

namespace NortaTia.Tests.GmstSmart
{
    /// <summary>
    /// Runs only in a network namespace of its own with no interface but loopback (the meter search broadcasts on
    /// every interface); .ci/run starts the test process in one. Skipped anywhere else.
    /// </summary>
    public sealed class OwnNetworkNamespaceFactAttribute : FactAttribute
    {
        /// <summary>
        /// The constructor runs when xUnit discovers tests, and a non-null Skip marks the test as
        /// skipped rather than failed.
        /// </summary>
        public OwnNetworkNamespaceFactAttribute()
        {
            if (!GmstSmartSocketTests.InOwnEmptyNetworkNamespace())
            {
                Skip = "needs a network namespace of its own (see .ci/run)";
            }
        }
    }

    public class GmstSmartSocketTests
    {
        /// <summary>
        /// These names and addresses are used both when building the link and in cleanup. PcLink is
        /// also tolerated by InOwnEmptyNetworkNamespace.
        /// </summary>
        private const string DeviceNamespace = "gmst-dev";
        private const string PcLink = "gmstpc0";
        private const string DeviceLink = "gmstdev0";
        private const string PcAddress = "192.0.2.1";
        private const string DeviceAddress = "192.0.2.2";

        internal static bool InOwnEmptyNetworkNamespace()
        {
            try
            {
                // A namespace made by "ip netns add" has a name; the machine's own network has none.
                if (Run("ip", "netns identify") == "")
                {
                    return false;
                }
                // Only loopback, or the link a broken earlier run of this test left.
                return NetworkInterface.GetAllNetworkInterfaces().All(x => x.NetworkInterfaceType == NetworkInterfaceType.Loopback || x.Name == PcLink);
            }
            catch (Exception)
            {
                // If ip is missing or exits nonzero (Run throws when checking is on), the
                // namespace counts as not isolated and the test is skipped.
                return false;
            }
        }

        [OwnNetworkNamespaceFact]
        public void MeterIsFoundReadAndConvertedToXml()
        {
            // The script and its data sit in a GmstSmart folder beside the test assembly.
            string folder = Path.Combine(Path.GetDirectoryName(typeof(GmstSmartSocketTests).Assembly.Location), "GmstSmart");
            var settings = new XmlDocument();
            settings.Load(typeof(Fetcher).Assembly.GetManifestResourceStream("BriviNia.Meters.Meters.xml"));
            // The ports come from DefaultSocketSettings in the embedded Meters.xml, so the script
            // listens on the ports given there.
            string udpPort = settings.SelectSingleNode("//DefaultSocketSettings/UdpPort/@value").Value;
            string tcpPort = settings.SelectSingleNode("//DefaultSocketSettings/TcpPort/@value").Value;

            Process standIn = null;
            try
            {
                // A second host: a namespace for the stand-in, joined to this one by a veth pair.
                Run("ip", "link del " + PcLink, false);
                // These deletes run unchecked to clear leftovers from an interrupted run, which
                // would otherwise make the adds below fail.
                Run("ip", "netns del " + DeviceNamespace, false);
                Run("ip", "netns add " + DeviceNamespace);
                // The peer end is created directly inside the device namespace, so only PcLink
                // appears here.
                Run("ip", "link add " + PcLink + " type veth peer name " + DeviceLink + " netns " + DeviceNamespace);
                // "broadcast +" lets ip derive the broadcast address from the /24 prefix, which
                // the meter search needs to reach the other namespace.
                Run("ip", "addr add " + PcAddress + "/24 broadcast + dev " + PcLink);
                Run("ip", "link set " + PcLink + " up");
                Run("ip", "netns exec " + DeviceNamespace + " ip addr add " + DeviceAddress + "/24 broadcast + dev " + DeviceLink);
                Run("ip", "netns exec " + DeviceNamespace + " ip link set " + DeviceLink + " up");

                standIn = Process.Start(new ProcessStartInfo("ip", "netns exec " + DeviceNamespace + " python3 "
                    + Path.Combine(folder, "gmstsmart_standin.py") + " --version 2.1.0 --data " + Path.Combine(folder, "Data", "meter.xml")
                    + " --udp-port " + udpPort + " --tcp-port " + tcpPort)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                });
                // Blocks until the script's first output line arrives; any first line other than
                // "ready" fails the test.
                Assert.Equal("ready", standIn.StandardOutput.ReadLine());

                var listener = new Listener();
                var fetcher = new Fetcher(listener);
                // The search is limited to GMSTsmart, and FinalizeMeterSearch sets SearchFinished
                // when it ends.
                fetcher.SearchMeters(new List<Meter.MeterModel> { Meter.MeterModel.GMSTsmart });
                Assert.True(Wait(listener.SearchFinished, 20000), "search did not finish");

                // Exactly one meter is expected: besides loopback, only the veth link exists to
                // carry the broadcast.
                Meter meter = Assert.Single(fetcher.AvailableMeters);
                Assert.Equal(Meter.MeterModel.GMSTsmart, meter.Model);
                Assert.Equal(DeviceAddress, meter.BasicInformation.IpAddress);
                Assert.Equal("2.1.0", meter.BasicInformation.SoftwareVersion);

                // The read ends through either FinalizeMemoryStructureReading or
                // HandleStructureReadingError, and both set ReadFinished, so Error tells the two
                // outcomes apart.
                new MeterHandler(listener, meter).ReadStructure();
                Assert.True(Wait(listener.ReadFinished, 20000), "read did not finish");
                Assert.Null(listener.Error);
                MemoryStructure structure = listener.Structure;
                Assert.Equal(new[] { "Bakery Moller", "Town Library" },
                    structure.MemoryNodes.Select(x => x.NodeParameters[MemoryStructure.NodeParameter.Customer_Name]));
                Assert.Equal(new[] { "G7", "G8", "L1", "L2" }, structure.MemoryNodes.SelectMany(x => x.ChildNodes)
                    .Select(x => x.NodeParameters[MemoryStructure.NodeParameter.Device_Id]));
                // The path runs from the first customer to its first device, then that device's
                // first sequence, then the sequence's first test.
                var rpe = (TestMemoryNode)structure.MemoryNodes[0].ChildNodes[0].ChildNodes[0].ChildNodes[0];
                // The measured value keeps its unit, but the limit is plain text without one.
                Assert.Equal("0.12 Ω", rpe.MeasurementResults[MemoryStructure.ResultIdentificator.RPE_RPE]);
                Assert.Equal("0.30", rpe.MeasurementResults[MemoryStructure.ResultIdentificator.RPE_RPE_Max]);

                // The XML conversion is checked only by the texts it contains, not by its
                // structure.
                XDocument doc = new global::BelvoVan.BelvoVan().TryParseDataFromDeviceWithMemory(new TestingDeviceInfo(meter), structure);
                string xml = doc.ToString();
                foreach (string text in new[] { "Bakery Moller", "Town Library", "Dough mixer", "Proofing cabinet", "Reading lamp", "Photocopier", "0.52" })
                {
                    Assert.Contains(text, xml);
                }
            }
            finally
            {
                // The process is killed only if still running; if the test failed before it
                // started, standIn is null.
                if (standIn != null && !standIn.HasExited)
                {
                    standIn.Kill();
                }
                // Cleanup is unchecked because the link or namespace may already be gone.
                Run("ip", "link del " + PcLink, false);
                Run("ip", "netns del " + DeviceNamespace, false);
            }
        }

        /// <summary>
        /// Waits while running the window messages of this thread (the Fetcher's control lives here).
        /// </summary>
        private static bool Wait(WaitHandle handle, int milliseconds)
        {
            // WaitOne(20) polls every 20 ms, and between polls DoEvents runs this thread's queued
            // messages, which the Fetcher's callbacks depend on. With 20000 ms, that is roughly
            // 1000 polls before the method returns false.
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!handle.WaitOne(20))
            {
                Application.DoEvents();
                if (DateTime.Now > end)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs a process to completion and returns its trimmed standard output; for example, in
        /// the machine's own network "ip netns identify" gives "". With check false, the exit code
        /// is ignored.
        /// </summary>
        private static string Run(string file, string arguments, bool check = true)
        {
            var info = new ProcessStartInfo(file, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (check && process.ExitCode != 0)
                {
                    // The message carries the command line and standard error, so a failed ip call
                    // shows why it failed.
                    throw new InvalidOperationException(file + " " + arguments + ": " + error);
                }
                return output.Trim();
            }
        }

        /// <summary>
        /// Implements both callback interfaces. Only the search-finished, read-finished and
        /// read-error callbacks do anything, and ProvideLanguageData returns the key unchanged.
        /// </summary>
        private class Listener : IFetcherMeterDetector, IMeterManager
        {
            public readonly ManualResetEvent SearchFinished = new ManualResetEvent(false);
            public readonly ManualResetEvent ReadFinished = new ManualResetEvent(false);
            public MemoryStructure Structure;
            public OperationErrorEventArgs.OperationErrorType? Error;

            public void UpdateMeterList()
            {
            }

            public void FinalizeMeterSearch()
            {
                SearchFinished.Set();
            }

            public void UpdateStructureReadingProgress(int progress)
            {
            }

            public void UpdateStructureSendingProgress(int progress)
            {
            }

            public void FinalizeMemoryStructureReading(MemoryStructure structure)
            {
                // Structure is stored before the event is set, so the test thread sees it once
                // Wait returns.
                Structure = structure;
                ReadFinished.Set();
            }

            public void FinalizeMemoryStructureSending()
            {
            }

            public void HandleStructureReadingError(OperationErrorEventArgs.OperationErrorType errorType)
            {
                // Error is stored before ReadFinished is set for the same reason.
                Error = errorType;
                ReadFinished.Set();
            }

            public void HandleStructureSendingError(OperationErrorEventArgs.OperationErrorType errorType)
            {
            }

            public string ProvideLanguageData(string identificator)
            {
                return identificator;
            }
        }
    }
}
