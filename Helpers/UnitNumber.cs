using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Helpers
{
    /// <summary>
    /// A measured value as a meter writes it ("0,25 MΩ", "&lt;0.30 Ω", "12.3e-03 Ω"): a number with a comma or dot
    /// decimal sign, an optional power of ten, an optional SI prefix and a unit; a leading "&lt;" or "&gt;" says the
    /// reading lies below or above the meter's range.
    /// </summary>
    public class UnitNumber
    {
        public enum SIPrefix
        {
            /// <summary>No prefix (also for a text that is no number).</summary>
            none,
            NOSCALE = none,
            PICO,
            NANO,
            MICRO,
            MILLI,
            KILO,
            MEGA,
            GIGA,
            TERA
        }

        /// <summary>
        /// The units a value may end with.
        /// </summary>
        public enum EnumUnit
        {
            VA,
            Wh,
            A,
            V,
            m,
            s,
            Ω,
            W,
            Hz,
            var,
            lx,
            J,
            F
        }

        public static Dictionary<SIPrefix, string> PrefixSymbols { get; } = new Dictionary<SIPrefix, string>
        {
            { SIPrefix.none, "" },
            { SIPrefix.PICO, "p" },
            { SIPrefix.NANO, "n" },
            { SIPrefix.MICRO, "µ" },
            { SIPrefix.MILLI, "m" },
            { SIPrefix.KILO, "k" },
            { SIPrefix.MEGA, "M" },
            { SIPrefix.GIGA, "G" },
            { SIPrefix.TERA, "T" }
        };

        private static readonly Dictionary<SIPrefix, short> _powers = new Dictionary<SIPrefix, short>
        {
            { SIPrefix.none, 0 },
            { SIPrefix.PICO, -12 },
            { SIPrefix.NANO, -9 },
            { SIPrefix.MICRO, -6 },
            { SIPrefix.MILLI, -3 },
            { SIPrefix.KILO, 3 },
            { SIPrefix.MEGA, 6 },
            { SIPrefix.GIGA, 9 },
            { SIPrefix.TERA, 12 }
        };

        /// <summary>
        /// Ranger sign, number (comma or dot), optional exponent, then the rest (prefix and unit) without digits or spaces.
        /// </summary>
        private static readonly Regex _format = new Regex(
            @"^\s*(?<ranger>[<>])?\s*(?<number>[-+]?\d*(?:[.,](?<decimals>\d+))?)(?:[eE](?<exponent>[-+]?\d+))?\s*(?<rest>[^\d\s]*)\s*$");

        /// <summary>Reading within the meter's range.</summary>
        public const short WithinRange = 0;
        /// <summary>Reading below the range ("&lt;").</summary>
        public const short BelowRange = -1;
        /// <summary>Reading above the range ("&gt;").</summary>
        public const short AboveRange = 1;

        public float Number { get; set; }
        public SIPrefix Prefix { get; private set; }
        /// <summary>The prefix's power of ten.</summary>
        public short Power { get; private set; }
        /// <summary>Decimal places of the number as written.</summary>
        public short Precision { get; private set; }
        public string Unit { get; private set; } = "";
        public short RangerResult { get; private set; }

        public string PrefixSymbol
        {
            get { return PrefixSymbols[Prefix]; }
        }

        public UnitNumber(string value)
        {
            Match match = Parse(value);
            if (match == null)
            {
                Prefix = SIPrefix.none;
                return;
            }
            string ranger = match.Groups["ranger"].Value;
            RangerResult = ranger == "<" ? BelowRange : ranger == ">" ? AboveRange : WithinRange;

            string rest = match.Groups["rest"].Value;
            Prefix = SIPrefix.NOSCALE;
            if (rest.Length > 1)
            {
                SIPrefix prefix = FindPrefix(rest.Substring(0, 1));
                if (prefix != SIPrefix.none)
                {
                    Prefix = prefix;
                    rest = rest.Substring(1);
                }
            }
            Unit = rest;

            decimal number = decimal.Parse(match.Groups["number"].Value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
            int precision = match.Groups["decimals"].Value.Length;
            int power = _powers[Prefix];
            if (match.Groups["exponent"].Success)
            {
                // The exponent moves into the prefix: the number is kept between 1 and 1000 where a prefix allows.
                power += int.Parse(match.Groups["exponent"].Value, CultureInfo.InvariantCulture);
                int prefixPower = Math.Max(-12, Math.Min(12, (int)Math.Floor(power / 3.0) * 3));
                SIPrefix prefix = FindPrefix(prefixPower);
                for (int i = prefixPower; i < power; i++)
                {
                    number *= 10;
                    precision--;
                }
                for (int i = power; i < prefixPower; i++)
                {
                    number /= 10;
                    precision++;
                }
                Prefix = prefix;
            }
            Number = (float)number;
            Precision = (short)Math.Max(0, precision);
            Power = _powers[Prefix];
        }

        /// <summary>
        /// The values of every meter follow the same rules, so the meter's name changes nothing.
        /// </summary>
        public UnitNumber(string value, string meterName)
            : this(value)
        {
        }

        /// <summary>
        /// Whether the text is a measured value: a number, optionally with a ranger sign, prefix and unit.
        /// </summary>
        public static bool TryCanParse(string value)
        {
            return Parse(value) != null;
        }

        private static Match Parse(string value)
        {
            if (value == null)
            {
                return null;
            }
            Match match = _format.Match(value);
            if (!match.Success || !Regex.IsMatch(match.Groups["number"].Value, @"\d"))
            {
                return null;
            }
            return match;
        }

        private static SIPrefix FindPrefix(string symbol)
        {
            if (symbol == "μ" || symbol == "u")
            {
                symbol = "µ";
            }
            foreach (KeyValuePair<SIPrefix, string> pair in PrefixSymbols)
            {
                if (pair.Value == symbol && pair.Value.Length > 0)
                {
                    return pair.Key;
                }
            }
            return SIPrefix.none;
        }

        private static SIPrefix FindPrefix(int power)
        {
            foreach (KeyValuePair<SIPrefix, short> pair in _powers)
            {
                if (pair.Value == power)
                {
                    return pair.Key;
                }
            }
            return SIPrefix.NOSCALE;
        }
    }
}
