using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using BriviNia.DataProviders;
using BriviNia.MeterDetection;
using BriviNia.Meters;
using NortaTia.Tests.Meters;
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

    /// <summary>
    /// Joining the collection declared above, which turns parallel runs off, keeps the process-wide
    /// SDS_STANDIN_ROOT set by one test from reaching another while it runs.
    /// </summary>
    [Collection("SDS search alone")]
    public class SdsSearchTests
    {
        /// <summary>
        /// Fetcher needs a detector to report to; these tests check events and counts directly, so
        /// both callbacks do nothing.
        /// </summary>
        private sealed class NoListener : IFetcherMeterDetector
        {
            public void UpdateMeterList()
            {
            }

            public void FinalizeMeterSearch()
            {
            }
        }

        [Fact]
        public void ControllerSearchReturnsTheCodeOfAFailedStart()
        {
            // Every Fetcher replaces the control all of them marshal to; the one before is put back.
            FieldInfo parentControl = typeof(Fetcher).GetField("_parentControl", BindingFlags.NonPublic | BindingFlags.Static);
            object controlBefore = parentControl.GetValue(null);
            try
            {
                // Without a fetcher the start throws, which the controller reports as 504.
                var controller = new global::MiveVo.FetcherController { Fetcher = null };
                Assert.Equal(504, controller.SearchMeters());
            }
            finally
            {
                // Restored even when the assertion fails, so later Fetchers and tests see the
                // control that was in place before.
                parentControl.SetValue(null, controlBefore);
            }
        }

        [Fact]
        public void SearchFinishedHandlerOnTheControlThreadCanReadTheMetersFound()
        {
            FieldInfo parentControl = typeof(Fetcher).GetField("_parentControl", BindingFlags.NonPublic | BindingFlags.Static);
            object controlBefore = parentControl.GetValue(null);
            Fetcher fetcher = null;
            // Starts at -1 so a handler that never ran cannot be taken for one that read an empty
            // list.
            int listed = -1;
            var ready = new ManualResetEvent(false);
            var handled = new ManualResetEvent(false);
            // The window's thread: it makes the Fetcher, so the end of the search is marshalled to it.
            var window = new Thread(() =>
            {
                fetcher = new Fetcher(new NoListener());
                fetcher.MeterSearchFinished += (s, e) =>
                {
                    listed = fetcher.AvailableMeters.Count;
                    handled.Set();
                };
                // Signalled before Application.Run, which blocks this thread in its message loop
                // until ExitThread is posted; the test waits on it so fetcher is set before it is
                // used.
                ready.Set();
                System.Windows.Forms.Application.Run();
            }) { IsBackground = true };
            // A Windows Forms message loop needs an STA thread; being a background thread, it
            // cannot keep the test process alive if ExitThread is never reached.
            window.SetApartmentState(ApartmentState.STA);
            window.Start();
            try
            {
                Assert.True(ready.WaitOne(10000));
                // The detector reports the end from its own thread.
                MethodInfo searchFinished = typeof(Fetcher).GetMethod("OnSearchFinished", BindingFlags.NonPublic | BindingFlags.Instance);
                // OnSearchFinished is private, so it is invoked by reflection with a null sender
                // and one SeculifeSR, from a thread other than the window's, as the detector
                // would; a count of 1 in the handler shows AvailableMeters already holds that
                // meter when the event reaches the window thread.
                new Thread(() => searchFinished.Invoke(fetcher, new object[] { null, new DetectedMetersEventArgs(new List<Meter> { new SeculifeSR() }) })) { IsBackground = true }.Start();

                Assert.True(handled.WaitOne(10000), "the handler did not get the meter list");
                Assert.Equal(1, listed);
                // BeginInvoke posts ExitThread to the window thread without waiting; it has to
                // come before the finally block, since ParentControl names the window's control
                // only until the old one is put back.
                Fetcher.ParentControl.BeginInvoke(new Action(System.Windows.Forms.Application.ExitThread));
            }
            finally
            {
                parentControl.SetValue(null, controlBefore);
            }
        }

        [Fact]
        public void SerialSearchOnAnInterfaceOfSeveralMetersGoesOnAfterAHit()
        {
            // Each scripted meter answers only an IDN? request ending in a carriage return, with
            // an identification line carrying the given serial; any other request gets null.
            Func<string, Meter> seculife = serial => new SeculifeSR
            {
                SearchObject = new ScriptedSearchObject(new ScriptedDevice(request =>
                    request == "IDN?\r" ? ScriptedDevice.Text("GMN;SECULIFE SR;M693A;" + serial + ";2.01;B;x;y\r\n") : null))
            };
            var events = new List<string>();
            var done = new ManualResetEvent(false);
            // The base search object is no single-meter interface.
            var thread = new SerialPortDetectionThread(new SearchObject(Meter.InterfaceType.SDS), new List<Meter> { seculife("SN0815"), seculife("SN0816") });
            thread.DetectedMeters += (s, e) => events.AddRange(e.DetectedMeters.Select(m => m.BasicInformation.SerialNumber));
            thread.SearchFinished += (s, e) =>
            {
                events.Add("finished");
                done.Set();
            };
            thread.StartThread();

            Assert.True(done.WaitOne(10000), "the search stopped at the first meter");
            // Each hit is reported as it is found: both serials, in order, then a single finished
            // event.
            Assert.Equal(new[] { "SN0815", "SN0816", "finished" }, events.ToArray());
        }

        [Fact]
        public void SdsSearchSkipsAMeterTheDriverCannotDescribeAndFinishesOnce()
        {
            // A fresh folder under the temp path per run, named by a hyphen-free GUID, so runs
            // never share meter folders.
            string root = Path.Combine(Path.GetTempPath(), "sds-" + Guid.NewGuid().ToString("N"));
            // Kept for the finally block; restoring a null value removes the variable again.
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
                // The lock is there because these events are raised from the detection thread.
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
                // Only folder b yields a meter, reported as 654321 though its file holds
                // MC0001654321, and exactly one finished follows it.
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
