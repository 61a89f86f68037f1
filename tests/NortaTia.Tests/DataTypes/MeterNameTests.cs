/*
 * Checks Meter.ConvertFromString and GetFullName: a model's enum name converts back to the same
 * model, while an unknown name or null gives UNKNOWN.
 */
using Xunit;
using Meter = BriviNia.Meters.Meter;

namespace NortaTia.Tests.DataTypes
{
    public class MeterNameTests
    {
        [Fact]
        public void ModelNamesRoundTripAndUnknownNamesFallBackToUnknown()
        {
            // FetcherController raises Model.ToString(); the view model converts it back.
            Assert.Equal(Meter.MeterModel.SecutestS4, global::DataTypes.Components.Meter.ConvertFromString(Meter.MeterModel.SecutestS4.ToString()));
            Assert.Equal(Meter.MeterModel.UNKNOWN, global::DataTypes.Components.Meter.ConvertFromString("NoSuchMeter"));
            Assert.Equal(Meter.MeterModel.UNKNOWN, global::DataTypes.Components.Meter.ConvertFromString(null));
            // A display name can differ from the enum name: MIC10k1 shows as "MP 10", while
            // SeculifeST keeps its own name.
            Assert.Equal("MP 10", global::DataTypes.Components.Meter.GetFullName(Meter.MeterModel.MIC10k1));
            Assert.Equal("SeculifeST", global::DataTypes.Components.Meter.GetFullName(Meter.MeterModel.SeculifeST));
        }
    }
}
