using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using BriviNia.DataProviders;
using BriviNia.Meters;
using Xunit;

namespace NortaTia.Tests.BriviNia
{
    /// <summary>
    /// The network meter search (Fetcher.SearchMeters(List&lt;MeterModel&gt;), the socket search's entry), run in a
    /// network namespace of its own: two GMSTsmart stand-ins (stubs/GmstSmart) share a virtual network with the PC.
    /// </summary>
    public class MeterSearchTests
    {
        private sealed class Listener : IFetcherMeterDetector
        {
            public Fetcher Fetcher;
            public readonly List<int> ListedMeters = new List<int>();
            public int Finalized;

            public void UpdateMeterList()
            {
                lock (ListedMeters)
                {
                    ListedMeters.Add(Fetcher.AvailableMeters.Count(m => m.Model == Meter.MeterModel.GMSTsmart));
                }
            }

            public void FinalizeMeterSearch()
            {
                Interlocked.Increment(ref Finalized);
            }
        }

        [Fact]
        public void SearchListsEachNetworkMeterThatAnswersTheBroadcastOnce()
        {
            string folder = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "GmstSmart");
            var settings = new XmlDocument();
            settings.Load(typeof(Fetcher).Assembly.GetManifestResourceStream("BriviNia.Meters.Meters.xml"));
            string udpPort = settings.SelectSingleNode("//DefaultSocketSettings/UdpPort/@value").Value;
            string tcpPort = settings.SelectSingleNode("//DefaultSocketSettings/TcpPort/@value").Value;

            // Every Fetcher replaces the one control that meters made afterwards marshal their events to; this one's thread
            // ends with the test, so the control in place before is put back.
            FieldInfo parentControl = typeof(Fetcher).GetField("_parentControl", BindingFlags.NonPublic | BindingFlags.Static);
            object controlBefore = parentControl.GetValue(null);
            using (NetNamespace pc = NetNamespace.Create("pc"), lab = NetNamespace.Create("lab"), shop = NetNamespace.Create("shop"))
            {
                pc.AddLan("10.77.0.1/24");
                pc.Plug(lab, "10.77.0.2/24");
                pc.Plug(shop, "10.77.0.3/24");
                string standIn = Path.Combine(folder, "gmstsmart_standin.py") + " --data " + Path.Combine(folder, "Data", "meter.xml")
                    + " --udp-port " + udpPort + " --tcp-port " + tcpPort;
                using (Process labMeter = lab.Start("python3", standIn + " --version 2.1.0"), shopMeter = shop.Start("python3", standIn + " --version 3.0.1"))
                {
                    try
                    {
                        Assert.Equal("ready", labMeter.StandardOutput.ReadLine());
                        Assert.Equal("ready", shopMeter.StandardOutput.ReadLine());
                        var listener = new Listener();
                        List<Meter> found = pc.Run(() =>
                        {
                            var fetcher = new Fetcher(listener);
                            listener.Fetcher = fetcher;
                            bool finished = false;
                            fetcher.MeterSearchFinished += (s, e) => finished = true;

                            fetcher.SearchMeters(new List<Meter.MeterModel> { Meter.MeterModel.GMSTsmart });
                            // The end of the search is marshalled onto this thread through the Fetcher's control.
                            var clock = Stopwatch.StartNew();
                            while (!finished && clock.Elapsed.TotalSeconds < 90)
                            {
                                Application.DoEvents();
                                Thread.Sleep(20);
                            }
                            Assert.True(finished, "search did not finish");
                            return fetcher.AvailableMeters;
                        });

                        // Only the network meters count here: tests run side by side, and one may have an SDS meter out.
                        Assert.Equal(new[] { "10.77.0.2 GMSTsmart 2.1.0", "10.77.0.3 GMSTsmart 3.0.1" }, found
                            .Where(m => m.Model == Meter.MeterModel.GMSTsmart)
                            .Select(m => m.BasicInformation.IpAddress + " " + m.Model + " " + m.BasicInformation.SoftwareVersion)
                            .OrderBy(x => x).ToArray());
                        // While the search runs, the list shown grows with each meter found.
                        Assert.Equal(new[] { 1, 2 }, listener.ListedMeters.Distinct().ToArray());
                        Assert.Equal(1, listener.Finalized);
                    }
                    finally
                    {
                        parentControl.SetValue(null, controlBefore);
                        foreach (Process meter in new[] { labMeter, shopMeter })
                        {
                            if (!meter.HasExited)
                            {
                                meter.Kill();
                            }
                        }
                    }
                }
            }
        }
    }
}
