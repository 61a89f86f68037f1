using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using BriviNia.DataProviders;
using BriviNia.Meters;
using Xunit;

namespace NortaTia.Tests.BriviNia
{
    /// <summary>
    /// The meter search as the program starts it (Fetcher.SearchMeters() without a filter), run in a network
    /// namespace of its own with the GMSTsmart stand-in (stubs/GmstSmart) on the other end of a virtual cable.
    /// </summary>
    public class MeterSearchTests
    {
        private sealed class Listener : IFetcherMeterDetector
        {
            public int Updates;
            public int Finalized;

            public void UpdateMeterList()
            {
                Interlocked.Increment(ref Updates);
            }

            public void FinalizeMeterSearch()
            {
                Interlocked.Increment(ref Finalized);
            }
        }

        [Fact]
        public void SearchFindsTheNetworkMeterThatAnswersTheBroadcast()
        {
            string folder = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "GmstSmart");
            var settings = new XmlDocument();
            settings.Load(typeof(Fetcher).Assembly.GetManifestResourceStream("BriviNia.Meters.Meters.xml"));
            string udpPort = settings.SelectSingleNode("//DefaultSocketSettings/UdpPort/@value").Value;
            string tcpPort = settings.SelectSingleNode("//DefaultSocketSettings/TcpPort/@value").Value;

            using (NetNamespace pc = NetNamespace.Create("pc"), lan = NetNamespace.Create("lan"))
            {
                NetNamespace.Link(pc, "10.77.0.1/24", lan, "10.77.0.2/24");
                using (Process device = lan.Start("python3", Path.Combine(folder, "gmstsmart_standin.py") + " --version 2.1.0 --data "
                    + Path.Combine(folder, "Data", "meter.xml") + " --udp-port " + udpPort + " --tcp-port " + tcpPort))
                {
                    try
                    {
                        Assert.Equal("ready", device.StandardOutput.ReadLine());
                        var listener = new Listener();
                        List<Meter> found = pc.Run(() =>
                        {
                            var fetcher = new Fetcher(listener);
                            bool finished = false;
                            fetcher.MeterSearchFinished += (s, e) => finished = true;

                            Assert.Equal(0, fetcher.SearchMeters());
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

                        Meter meter = Assert.Single(found);
                        Assert.Equal(Meter.MeterModel.GMSTsmart, meter.Model);
                        Assert.Equal("10.77.0.2", meter.BasicInformation.IpAddress);
                        Assert.Equal("2.1.0", meter.BasicInformation.SoftwareVersion);
                        Assert.True(listener.Updates >= 1);
                        Assert.Equal(1, listener.Finalized);
                    }
                    finally
                    {
                        if (!device.HasExited)
                        {
                            device.Kill();
                        }
                    }
                }
            }
        }
    }
}
