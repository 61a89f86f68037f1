using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BriviNia.MeterDetection;
using BriviNia.Meters;
using Xunit;

namespace NortaTia.Tests.BriviNia
{
    /// <summary>
    /// The SDS driver stand-in (stubs/SDSDriver) takes its meters from the folder in the process-wide
    /// SDS_STANDIN_ROOT, so this runs apart from every other test.
    /// </summary>
    [CollectionDefinition("SDS search alone", DisableParallelization = true)]
    public class SdsSearchAlone
    {
    }

    [Collection("SDS search alone")]
    public class SdsSearchTests
    {
        [Fact]
        public void SdsSearchSkipsAMeterTheDriverCannotDescribeAndFinishesOnce()
        {
            string root = Path.Combine(Path.GetTempPath(), "sds-" + Guid.NewGuid().ToString("N"));
            string rootBefore = Environment.GetEnvironmentVariable("SDS_STANDIN_ROOT");
            try
            {
                // Meter folders are taken in name order: the first has no product, so the driver cannot describe it.
                Directory.CreateDirectory(Path.Combine(root, "a"));
                File.WriteAllText(Path.Combine(root, "a", "meter.txt"), "name=MIC-10k1\n");
                Directory.CreateDirectory(Path.Combine(root, "b"));
                File.WriteAllText(Path.Combine(root, "b", "meter.txt"),
                    "name=MIC-10k1\nproduct=MIC-10k1\nversion=1.60b\nserial=MC0001654321\ndiscs=AB\ndriver=2.1\n");
                Environment.SetEnvironmentVariable("SDS_STANDIN_ROOT", root);

                var events = new List<string>();
                var done = new ManualResetEvent(false);
                var thread = new SDSDetectionThread(new SDSSearchObject(), new List<Meter> { new MIC10k1() });
                thread.DetectedMeters += (s, e) =>
                {
                    lock (events)
                    {
                        events.AddRange(e.DetectedMeters.Select(m => m.BasicInformation.SerialNumber));
                    }
                };
                thread.SearchFinished += (s, e) =>
                {
                    lock (events)
                    {
                        events.Add("finished");
                    }
                    done.Set();
                };
                thread.StartThread();

                Assert.True(done.WaitOne(10000));
                // A second "finished" would be counted by MeterDetector as another thread done, ending the search early.
                Thread.Sleep(500);
                Assert.Equal(new[] { "654321", "finished" }, events.ToArray());
            }
            finally
            {
                Environment.SetEnvironmentVariable("SDS_STANDIN_ROOT", rootBefore);
                Directory.Delete(root, true);
            }
        }
    }
}
