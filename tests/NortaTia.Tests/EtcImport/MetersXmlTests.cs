using System;
using System.Collections.Generic;
using System.Reflection;
using BriviNia.Meters;
using BriviNia.Structures;
using Xunit;

namespace NortaTia.Tests.EtcImport
{
    /// <summary>
    /// The embedded Meters.xml as the meter search reads it (new MetersXmlHandler()): a serial meter
    /// that answered its version request is typed by the first model, in enum order, whose RegexGroup
    /// matches the reply; only models that can be searched on a serial port are listed there; the
    /// MRU-200 reads its bank and cell layout from it.
    /// </summary>
    public class MetersXmlTests
    {
        [Theory]
        [InlineData("230V;GMN;SECUTEST PSI 123456;V1.23;12 3 20 20$", Meter.MeterModel.SecutestPSI)]
        [InlineData("ID Secutest S2-KL  01.00.00.00; Serien-Nr:  00   1;    25", Meter.MeterModel.SecutestS2)]
        [InlineData("ID Secutest SIII;GMN;x;y;123;a;b;c;d;1.2$", Meter.MeterModel.SecutestS3)]
        [InlineData("0;x\n0;PROFITEST PRIME\n0;1\n", Meter.MeterModel.ProfitestPrime)]
        [InlineData("0;x\n0;PROFITEST MTECH\n0;1\n", Meter.MeterModel.Profitest)]
        [InlineData("0;x\n0;METRISO XTRA\n0;1\n", Meter.MeterModel.Metriso)]
        [InlineData("PROFITEST PV", Meter.MeterModel.ProfitestPV)]
        [InlineData("DT7359CH,1.0", Meter.MeterModel.SeculifeNIBP)]
        [InlineData("DT7316CB,Software:1.0,S/N:7", Meter.MeterModel.SeculifeIFPRO)]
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

        [Fact]
        public void MetersXmlGivesTheMru200ItsTenBanksOf99Cells()
        {
            // BanksAndCellsConfig reads Meters.xml through new MetersXmlHandler().
            BanksAndCellsConfig config = new BanksAndCellsConfig(Meter.MeterModel.MRU200);

            Assert.Equal(10, config.NumberOfBanks);
            Assert.Equal(99, config.NumberOfCellsInBank);
            Assert.Equal(10, config.CellRanges.Count);
        }
    }
}
