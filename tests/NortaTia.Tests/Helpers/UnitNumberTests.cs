using Helpers;
using Xunit;

namespace NortaTia.Tests.Helpers
{
    public class UnitNumberTests
    {
        [Fact]
        public void CommaDecimalAndPrefixGiveNumberPowerPrecisionAndUnit()
        {
            var value = new UnitNumber("0,25 MΩ");
            Assert.Equal(0.25f, value.Number);
            Assert.Equal(UnitNumber.SIPrefix.MEGA, value.Prefix);
            Assert.Equal((short)6, value.Power);
            Assert.Equal((short)2, value.Precision);
            Assert.Equal("Ω", value.Unit);
            Assert.Equal("M", value.PrefixSymbol);
            Assert.Equal(UnitNumber.WithinRange, value.RangerResult);
        }

        [Fact]
        public void RangerSignsAndValuesWithoutPrefix()
        {
            var below = new UnitNumber("<0.30 Ω");
            Assert.Equal(UnitNumber.BelowRange, below.RangerResult);
            Assert.Equal(0.3f, below.Number);
            Assert.Equal(UnitNumber.SIPrefix.NOSCALE, below.Prefix);
            Assert.Equal("Ω", below.Unit);

            var above = new UnitNumber(">999 MΩ");
            Assert.Equal(UnitNumber.AboveRange, above.RangerResult);

            // A lone "m" is the unit metre, not the prefix milli.
            var metre = new UnitNumber("5 m");
            Assert.Equal(UnitNumber.SIPrefix.NOSCALE, metre.Prefix);
            Assert.Equal("m", metre.Unit);
        }

        [Fact]
        public void ExponentMovesIntoThePrefix()
        {
            // Profitest204 writes its readings as mantissa and power of ten.
            var value = new UnitNumber("12.3e-03 Ω", "Profitest204");
            Assert.Equal(12.3f, value.Number);
            Assert.Equal(UnitNumber.SIPrefix.MILLI, value.Prefix);
            Assert.Equal((short)-3, value.Power);
            Assert.Equal((short)1, value.Precision);

            var kilo = new UnitNumber("2.5e+04 V");
            Assert.Equal(25f, kilo.Number);
            Assert.Equal(UnitNumber.SIPrefix.KILO, kilo.Prefix);
            Assert.Equal((short)0, kilo.Precision);
        }

        [Fact]
        public void OnlyMeasuredValuesParse()
        {
            Assert.True(UnitNumber.TryCanParse("230 V"));
            Assert.True(UnitNumber.TryCanParse("3,5 mA"));
            Assert.False(UnitNumber.TryCanParse("PASS"));
            Assert.False(UnitNumber.TryCanParse("---"));
            Assert.False(UnitNumber.TryCanParse("12.03.2020"));
            Assert.False(UnitNumber.TryCanParse(null));
            Assert.Equal(UnitNumber.SIPrefix.none, new UnitNumber("").Prefix);
        }
    }
}
