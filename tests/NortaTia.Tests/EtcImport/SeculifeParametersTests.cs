/*
 * Builds the SeculifeSR and SeculifeDF configurators on meters that carry a serial port search
 * object, then checks values taken from the parameter files: SR defaults for each test kind, DF
 * self-test defaults, and DF's list of selectable values.
 */
using BriviNia.MeterDetection;
using BriviNia.Meters;
using BriviNia.Meters.Extensions;
using Xunit;

namespace NortaTia.Tests.EtcImport
{
    /// <summary>
    /// Live results of the Seculife meters (job 12) start with the meter's configurator, which takes
    /// its commands, options and default settings from the embedded parameter files.
    /// </summary>
    public class SeculifeParametersTests
    {
        /// <summary>
        /// The port is set on the meter before Initialize is called with that meter's model. The
        /// name COM250 is only assigned here.
        /// </summary>
        private static T OnSerialPort<T>(T meter) where T : Meter
        {
            SerialPortSearchObject port = new SerialPortSearchObject();
            port.PortName = "COM250";
            meter.SearchObject = port;
            port.Initialize(meter.Model);
            return meter;
        }

        [Fact]
        public void ConfiguratorsTakeTheirDefaultsAndOptionsFromTheParameterFiles()
        {
            SeculifeSRConfigurator sr = new SeculifeSRConfigurator(OnSerialPort(new SeculifeSR()));

            // The SR dictionaries are keyed by the enum member's ToString(); the DF self-test
            // dictionary below is keyed by the enum value itself.
            Assert.Equal("VC2050", sr.IE[SeculifeSRConfigurator.IEParameters.TestVoltage.ToString()]);
            Assert.Equal("MES:DUR:15", sr.RINS[SeculifeSRConfigurator.RINSParameters.Duration.ToString()]);
            Assert.Equal("MES:POL:PLUS", sr.Functional[SeculifeSRConfigurator.FunctionalParameters.Polarity.ToString()]);

            SeculifeDFConfigurator df = new SeculifeDFConfigurator(OnSerialPort(new SeculifeDF()));

            Assert.Equal("DHIGH", df.SelfTestParameters[SeculifeDFConfigurator.ConfigurableParameters.Range_Mode]);
            Assert.Equal("NSR", df.SelfTestParameters[SeculifeDFConfigurator.ConfigurableParameters.ECG_Group]);
            // RetrieveListOfValues maps the entry ARRHYTHMIA to the value ARR for the ECG group.
            Assert.Equal("ARR", df.RetrieveListOfValues(SeculifeDFConfigurator.ConfigurableParameters.ECG_Group)["ARRHYTHMIA"]);
        }
    }
}
