/*
 * Tests of the Seculife simulators. Each test builds a MeterRun whose scripted device maps every
 * request string to reply bytes, or to null for no reply, runs the search, and checks detection
 * and the identity fields. Some tests then drive a configurator and catch the node it raises
 * through TestResultsRetrieved. The ESxtra and DF configurator tests wait for that event on a
 * ManualResetEvent with a timeout, while the NIBP test reads the node as soon as getConfiguration
 * returns. Parsers are also fed raw reply bytes directly.
 */
using System.Text;
using System.Threading;
using BriviNia.Meters;
using BriviNia.Meters.Extensions;
using BriviNia.Structures.Base;
using Xunit;

namespace NortaTia.Tests.Meters
{
    /// <summary>
    /// The Seculife simulators keep no memory: after the search the live view asks the meter's configurator for
    /// the current values, one query a line.
    /// </summary>
    public class SeculifeTests
    {
        /// <summary>
        /// Replies are encoded with the same code page the scripted device uses to turn requests
        /// into text.
        /// </summary>
        private static readonly Encoding Latin = Encoding.GetEncoding(1252);

        [Fact]
        public void SeculifeNibpIsFoundAndItsConfiguratorReportsTheCurrentSettings()
        {
            var run = new MeterRun(new SeculifeNIBP(), request =>
            {
                // Requests arrive with their terminator, which is a bare carriage return for the
                // NIBP, so the cases must match it exactly.
                switch (request)
                {
                    case "SYST:VER?\r": return Latin.GetBytes("DT7359CH V1.02\r\n");
                    case "CAL:SET_SERIAL_NUMBER?\r": return Latin.GetBytes("73591234\r\n");
                    case "CONF:ECG:SEL?\r": return Latin.GetBytes("ADULT\r\n");
                    case "SYST:SYST?\r": return Latin.GetBytes("120\r\n");
                    // A lone terminator gets null, so the device raises no reply for it.
                    case "\r": return null;
                    // Any query not listed gets "0", so every other configurator query still
                    // receives a value.
                    default: return Latin.GetBytes("0\r\n");
                }
            });

            MeterBasicInformation info = run.Search();
            Assert.True(run.Found);
            Assert.Equal("SeculifeNIBP", info.MeterName);
            Assert.Equal("73591234", info.SerialNumber);
            // The software version keeps the reply's line ending as received, unlike the trimmed
            // serial number.
            Assert.Equal("DT7359CH V1.02\r\n", info.SoftwareVersion);

            var configurator = new SeculifeNIBPConfigurator(run.Meter);
            TestMemoryNode current = null;
            configurator.TestResultsRetrieved += (s, e) => current = e.TestMemoryNode;
            // The node is asserted right after this call with no wait, so the event has already
            // fired by the time getConfiguration returns.
            configurator.getConfiguration();

            Assert.NotNull(current);
            Assert.Equal(MemoryStructure.TestType.Configuration, current.TestType);
            Assert.Equal("ADULT", current.MeasurementResults[MemoryStructure.ResultIdentificator.ECG]);
            Assert.Equal("120", current.MeasurementResults[MemoryStructure.ResultIdentificator.SYSTolic]);
            // Thirteen results: the two set replies plus the values the default reply supplied for
            // every other query the configurator sent.
            Assert.Equal(13, current.MeasurementResults.Count);
        }

        [Fact]
        public void ReplyOfAnotherSimulatorIsNoNibp()
        {
            // The version reply names a different simulator type, so the NIBP search reports not
            // found.
            var run = new MeterRun(new SeculifeNIBP(), request => request == "SYST:VER?\r" ? Latin.GetBytes("DT7316CB V1.00\r\n") : null);
            run.Search();
            Assert.False(run.Found);
        }

        [Fact]
        public void SeculifeIfproIsFoundFromItsIdentityLine()
        {
            // The IFPRO is queried with "V\r" and its serial is the text after "S/N: ".
            var run = new MeterRun(new SeculifeIFPRO(), request =>
                request == "V\r" ? Latin.GetBytes("DT7316CB IFPRO, Software: 2.10, S/N: 4711\r\n") : null);

            MeterBasicInformation info = run.Search();
            Assert.True(run.Found);
            Assert.Equal("4711", info.SerialNumber);
        }

        [Fact]
        public void SeculifeDfIsFoundAfterTheUnlockFrameAndReadsADefibrillatorResult()
        {
            // Every request starting with "V" gets the version line and all others get a bare line
            // end, which is enough to get through the frames sent before the version query.
            var run = new MeterRun(new SeculifeDF(), request => request.StartsWith("V") ? Latin.GetBytes("DT7378CB V3.1\r\n") : Latin.GetBytes("\r\n"));

            MeterBasicInformation info = run.Search();
            Assert.True(run.Found);
            Assert.Equal("SeculifeDF", info.MeterName);
            // The detection thread keeps the meter only when Meters.xml types its reply as the DF.
            Assert.Equal(Meter.MeterModel.SeculifeDF, info.RetrieveMeterModel());

            // A reply with fewer than the five values is no result.
            Assert.Null(new SeculifeDFParser().ParseDefibrillatorTestResult(Latin.GetBytes("150, 2000\r\n")));
        }

        [Fact]
        public void SeculifeEsxtraIsFoundAndItsConfiguratorReadsTheLiveValues()
        {
            var run = new MeterRun(new SeculifeESxtra(), request =>
            {
                switch (request)
                {
                    case "IDN?\r\n": return Latin.GetBytes("ES XTRA,ESU,7350123,1.02,2.10,3.0\r\n");
                    case "READ:MV?\r\n": return Latin.GetBytes("812.5\r\n");
                    // This query is answered with "??" on every try, including the repeat that the
                    // comment below refers to.
                    case "READ:KHZ?\r\n": return Latin.GetBytes("??\r\n");
                    case "\r\n": return null;
                    // Every other live-value query gets "1".
                    default: return Latin.GetBytes("1\r\n");
                }
            });

            MeterBasicInformation info = run.Search();
            Assert.True(run.Found);
            Assert.Equal("7350123", info.SerialNumber);
            Assert.Equal(Meter.MeterModel.SeculifeESxtra, info.RetrieveMeterModel());

            var configurator = new SeculifeESxtraConfigurator(run.Meter);
            // WaitOne returns false after 10 s, so a missing event fails the assertion instead of
            // hanging the test.
            var done = new ManualResetEvent(false);
            TestMemoryNode current = null;
            configurator.TestResultsRetrieved += (s, e) => { current = e.TestMemoryNode; done.Set(); };
            configurator.RetrieveCurrentValues();

            Assert.True(done.WaitOne(10000));
            Assert.Equal(MemoryStructure.TestType.MeterReading, current.TestType);
            Assert.Equal("812.5", current.MeasurementResults[MemoryStructure.ResultIdentificator.mV_RMS]);
            // A value the meter cannot give ("??") is kept as such after the second try.
            Assert.Equal("??", current.MeasurementResults[MemoryStructure.ResultIdentificator.Frequency]);
        }

        [Fact]
        public void SeculifeEsxtraConfiguratorReadsTheRfLeakageLoadMode()
        {
            // The expected query is built from the parameter XML's command plus "?" and CRLF, so
            // the test follows whatever command the XML holds.
            string leakageMode = new SeculifeESxtraParametersXmlHandler().GetCommand(SeculifeESxtraConfigurator.ConfigurableParameters.RFL_Load_Mode) + "?\r\n";
            // Every request is answered, but only the load-mode query gets "EXT". Finding EXT in
            // the result therefore shows that the reply to that query was stored under RFLoadMode.
            var run = new MeterRun(new SeculifeESxtra(), request => Latin.GetBytes(request == leakageMode ? "EXT\r\n" : "INT\r\n"));

            var configurator = new SeculifeESxtraConfigurator(run.Meter);
            var done = new ManualResetEvent(false);
            TestMemoryNode current = null;
            configurator.TestResultsRetrieved += (s, e) => { current = e.TestMemoryNode; done.Set(); };
            configurator.RetrieveCurrentRFLeakageParameters();

            Assert.True(done.WaitOne(10000));
            Assert.Equal("EXT", current.MeasurementResults[MemoryStructure.ResultIdentificator.RFLoadMode]);
        }

        [Fact]
        public void SeculifeDfConfiguratorReadsTheDefibrillatorResultOfTheRangeTheMeterIsIn()
        {
            var commands = new SeculifeDFParametersXmlHandler();
            // DF queries end in a bare carriage return, unlike the ESxtra's CRLF.
            string range = commands.GetCommand(SeculifeDFConfigurator.ConfigurableParameters.Range_Mode) + "?\r";
            string group = commands.GetCommand(SeculifeDFConfigurator.ConfigurableParameters.ECG_Group) + "?\r";
            string amplitude = commands.GetCommand(SeculifeDFConfigurator.ConfigurableParameters.NSR_Amplitude) + "?\r";
            // The range, group and amplitude queries get their own replies, SENS:DEF? gets five
            // comma-separated values, and anything else gets "60".
            var run = new MeterRun(new SeculifeDF(), request =>
                request == range ? Latin.GetBytes("DHIGH\r\n")
                : request == group ? Latin.GetBytes("NSR\r\n")
                : request == amplitude ? Latin.GetBytes("1.0\r\n")
                : request == "SENS:DEF?\r" ? Latin.GetBytes("150, 2000, 40, 60, 4.5\r\n")
                : Latin.GetBytes("60\r\n"));

            var configurator = new SeculifeDFConfigurator(run.Meter);
            var done = new ManualResetEvent(false);
            TestMemoryNode current = null;
            configurator.TestResultsRetrieved += (s, e) => { current = e.TestMemoryNode; done.Set(); };
            configurator.RetrieveCurrentMeasurementResult();

            Assert.True(done.WaitOne(30000));
            Assert.Equal(MemoryStructure.TestType.DefibrillatorTest, current.TestType);
            // The energy is the first of the five values, "150", with "J" appended.
            Assert.Equal("150J", current.MeasurementResults[MemoryStructure.ResultIdentificator.DefibrillatorTest_Energy]);
            Assert.Equal("DHIGH", current.MeasurementResults[MemoryStructure.ResultIdentificator.DefibrillatorTest_RangeMode]);
            Assert.Equal("1.0", current.MeasurementResults[MemoryStructure.ResultIdentificator.DefibrillatorTest_NSR_Amplitude]);
        }

        [Theory]
        [InlineData("GMN;SECULIFE SR;M693A;SN0815;2.01;B;x;y\r\n", true)]
        // Serial, firmware and hardware need eight fields; a shorter reply names no meter.
        [InlineData("GMN;SECULIFE SR;M693A;SN0815;2.01\r\n", false)]
        public void SeculifeSrIsFoundOnlyFromAFullIdentityLine(string reply, bool found)
        {
            // Only "IDN?\r" is answered; the reply is the semicolon-separated identity line given
            // by each case.
            var run = new MeterRun(new SeculifeSR(), request => request == "IDN?\r" ? Latin.GetBytes(reply) : null);

            MeterBasicInformation info = run.Search();
            Assert.Equal(found, run.Found);
            if (found)
            {
                // The serial is the fourth field of the eight-field reply.
                Assert.Equal("SN0815", info.SerialNumber);
                Assert.Equal(Meter.MeterModel.SeculifeSR, info.RetrieveMeterModel());
            }
        }

        [Fact]
        public void SeculifeSrStoredIapRecordKeepsItsAcAndDcCurrents()
        {
            // The frame is semicolon-separated: an index, the test type, then name, value and unit
            // entries. The IAC and IDC entries land under IAP_AC and IAP_DC with their units kept.
            TestMemoryNode iap = new SeculifeSRParser().ParseResultFrame("1;IAP;I 0.31 mA;IAC 0.25 mA;IDC 0.06 mA;PVtest_U 231 V\n");
            Assert.Equal("0.25 mA", iap.MeasurementResults[MemoryStructure.ResultIdentificator.IAP_AC]);
            Assert.Equal("0.06 mA", iap.MeasurementResults[MemoryStructure.ResultIdentificator.IAP_DC]);
        }
    }
}
