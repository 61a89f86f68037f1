using System;
using System.Collections.Generic;
using System.Reflection;
using BriviNia.Meters;
using Xunit;

namespace NortaTia.Tests.EtcImport
{
    /// <summary>
    /// The embedded Meters.xml as the meter search reads it (new MetersXmlHandler()): a serial meter
    /// that answered its version request is typed by the first model, in enum order, whose RegexGroup
    /// matches the reply; only models that can be searched on a serial port are listed there.
    /// </summary>
    public class MetersXmlTests
    {
        [Theory]
        [InlineData("0;x\n0;PROFITEST PRIME\n0;1\n", Meter.MeterModel.ProfitestPrime)]
        [InlineData("0;x\n0;PROFITEST MTECH\n0;1\n", Meter.MeterModel.Profitest)]
        [InlineData("no meter", Meter.MeterModel.UNKNOWN)]
        public void VersionReplyTellsTheModelApart(string reply, Meter.MeterModel model)
        {
            MeterBasicInformation information = new MeterBasicInformation();
            information.RawData = reply;

            Assert.Equal(model, information.RetrieveMeterModel());
        }

        [Fact]
        public void EveryModelListedForSerialPortsCanBeSearchedThere()
        {
            // SerialPortDetectionThread has no catch: a model whose class neither overrides
            // SearchForMeter nor has a command builder with VersionFrame ends the process.
            Assembly assembly = typeof(Meter).Assembly;
            List<Meter.MeterModel> models = new MetersXmlHandler().ListOfMeterModelsForInterface(Meter.InterfaceType.SerialPort);

            Assert.NotEmpty(models);
            foreach (Meter.MeterModel model in models)
            {
                Type meterType = assembly.GetType("BriviNia.Meters." + model);
                if (meterType == null)
                {
                    // CreateMetersList skips a model without a class.
                    continue;
                }
                MethodInfo search = meterType.GetMethod("SearchForMeter", BindingFlags.Instance | BindingFlags.NonPublic);
                Type builderType = assembly.GetType("BriviNia.Meters." + model + "CommandBuilder");
                bool hasVersionFrame = builderType != null && builderType.GetMethod("VersionFrame", BindingFlags.Instance | BindingFlags.Public) != null;
                Assert.True(search.DeclaringType != typeof(Meter) || hasVersionFrame, model + " cannot be searched on a serial port");
                Assert.NotNull(new MetersXmlHandler().RetrieveSerialPortSettings(model));
            }
        }
    }
}
