/*
 * Checks ValueOperation's splitting of meter readings into number, SI prefix and unit, and its
 * conversion of a prefixed value into the default unit.
 */
using BriviNia.Meters.Parsers;
using Xunit;

namespace NortaTia.Tests.BriviNia
{
    public class ValueOperationTests
    {
        [Fact]
        public void ReadingWithPrefixAndUnitSplitsIntoNumberPrefixAndUnit()
        {
            // A space between number and prefix is allowed: "0.5 MΩ" gives 0.5, prefix M and unit
            // Ω.
            Assert.True(ValueOperation.TryParse("0.5 MΩ", out double value, out var unit, out var prefix));
            // The third argument makes the doubles compare to six decimal places.
            Assert.Equal(0.5, value, 6);
            Assert.Equal(ValueOperation.EnumUnit.Ω, unit);
            Assert.Equal(ValueOperation.EnumPrefix.M, prefix);

            // A trailing m is the unit, not the prefix; an exponent is turned into its prefix.
            Assert.True(ValueOperation.TryParse("5mm", out value, out unit, out prefix));
            Assert.Equal(5, value, 6);
            Assert.Equal(ValueOperation.EnumPrefix.m, prefix);
            Assert.True(ValueOperation.TryParse("4.7E3Ω", out value, out unit, out prefix));
            Assert.Equal(4.7, value, 6);
            Assert.Equal(ValueOperation.EnumPrefix.k, prefix);
            // An exponent that is no prefix keeps the whole value.
            Assert.True(ValueOperation.TryParse("2.5E2Ω", out value, out unit, out prefix));
            Assert.Equal(250, value, 6);
            Assert.Equal(ValueOperation.EnumPrefix.NaN, prefix);

            // Text that is not a number makes TryParse return false.
            Assert.False(ValueOperation.TryParse("n/a V", out value, out unit, out prefix));
        }

        [Fact]
        public void PrefixOfAReadingIsTheLetterBeforeItsUnit()
        {
            Assert.Equal(ValueOperation.EnumPrefix.M, ValueOperation.ParsePrefixFromValue("0.5 MΩ"));
            Assert.Equal(ValueOperation.EnumPrefix.k, ValueOperation.ParsePrefixFromValue("1.2 kWh"));
            // "50 Hz" has no prefix, so NaN comes back rather than a letter of the unit.
            Assert.Equal(ValueOperation.EnumPrefix.NaN, ValueOperation.ParsePrefixFromValue("50 Hz"));
        }

        [Fact]
        public void DeciPrefixIsATenth()
        {
            // Converting 5 at deci to no prefix divides by ten, giving 0.5; ParseToDefaultUnit on
            // "5dV" reaches the same 0.5.
            Assert.Equal(0.5m, ValueOperation.ConvertFromTo(5m, ValueOperation.EnumPrefix.d, ValueOperation.EnumPrefix.NaN));
            Assert.True(ValueOperation.ParseToDefaultUnit("5dV", out decimal value));
            Assert.Equal(0.5m, value);
        }
    }
}
