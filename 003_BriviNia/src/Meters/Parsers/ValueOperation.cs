/*
 * Parses and rescales measurement strings made of a number, an optional SI prefix letter and an
 * optional unit. Input goes through NormaliseString first. TryParse then removes a unit suffix and
 * a one-letter prefix suffix, and parses the remaining number; if no letter prefix was found it
 * reads an exponent as a prefix. Because EnumPrefix values are powers of ten, the conversion
 * methods scale by 10 raised to a difference of two prefix values. ParseToDefaultUnit runs its own
 * suffix steps rather than calling TryParse, and returns the value with the prefix folded in.
 */
using System;
using System.Globalization;
using Helpers;

namespace BriviNia.Meters.Parsers
{
    public class ValueOperation
    {
        /// <summary>
        /// Each value is the prefix's power of ten and NaN is 0, so (int)prefix is the exponent
        /// used by the conversions below.
        /// </summary>
        public enum EnumPrefix
        {
            T = 12,
            G = 9,
            M = 6,
            k = 3,
            d = -1,
            NaN = 0,
            m = -3,
            μ = -6,
            n = -9,
            p = -12
        }

        /// <summary>
        /// Suffix searches try members in declaration order and stop at the first match, so "10VA"
        /// resolves to VA before A or V is tried. The lower-case m is a unit here, so a trailing m
        /// with nothing after it is read as the unit, not as milli.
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
            Percent,
            J,
            NaN
        }

        /// <summary>
        /// Only null or empty maps to NaN; any other text goes to Enum.Parse, which is
        /// case-sensitive and throws for text that is neither a member name nor a number.
        /// </summary>
        public static EnumUnit ParseUnit(string unit)
        {
            if (string.IsNullOrEmpty(unit))
            {
                return ValueOperation.EnumUnit.NaN;
            }
            else
            {
                object Unit = Enum.Parse(typeof(ValueOperation.EnumUnit), unit);
                if (Unit != null)
                {
                    return (ValueOperation.EnumUnit)Unit;
                }
                else
                {
                    return ValueOperation.EnumUnit.NaN;
                }
            }
        }

        /// <summary>
        /// No normalisation or '%' check happens here, so "50%" gives NaN while
        /// ParseUnitFromValueString gives "%".
        /// </summary>
        public static EnumUnit ParseUnitFromValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return ValueOperation.EnumUnit.NaN;
            }
            else
            {
                foreach (EnumUnit unitEnum in Enum.GetValues(typeof(EnumUnit)))
                {
                    if (value.EndsWith(unitEnum.ToString()))
                    {
                        return unitEnum;
                    }
                }

                return EnumUnit.NaN;
            }
        }

        public static string ParseUnitFromValueString(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            else
            {
                // '%' is tested first since no EnumUnit name is "%".
                if (value.EndsWith("%"))
                {
                    return "%";
                }

                foreach (EnumUnit unitEnum in Enum.GetValues(typeof(EnumUnit)))
                {
                    if (value.EndsWith(unitEnum.ToString()))
                    {
                        return unitEnum.ToString();
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// As with ParseUnit, matching is case-sensitive, so "K" is not k and makes Enum.Parse
        /// throw.
        /// </summary>
        public static EnumPrefix ParsePrefix(string prefix)
        {
            if (string.IsNullOrEmpty(prefix))
            {
                return ValueOperation.EnumPrefix.NaN;
            }
            else
            {
                object Prefix = Enum.Parse(typeof(ValueOperation.EnumPrefix), prefix);
                if (Prefix != null)
                {
                    return (ValueOperation.EnumPrefix)Prefix;
                }
                else
                {
                    return ValueOperation.EnumPrefix.NaN;
                }
            }
        }

        public static EnumPrefix ParsePrefixFromValue(string value)
        {
            try
            {
                if (string.IsNullOrEmpty(value))
                {
                    return ValueOperation.EnumPrefix.NaN;
                }
                else
                {
                    value = ValueOperation.NormaliseString(value);

                    // The prefix is the character before the unit suffix, or before the last
                    // character when no unit matches. Any parse failure falls back to NaN through
                    // the catch.
                    if (value.Length > 1)
                    {
                        object Prefix = null;
                        // For "5mA" the unit is "A", so the index is 3 - 1 - 1 = 1 and the
                        // candidate is 'm'; for "12" the index is 0, the digit '1', giving NaN.
                        char PotentialPrefix = value[value.Length - Math.Max(1, ParseUnitFromValueString(value).Length) - 1];

                        if (char.IsDigit(PotentialPrefix))
                        {
                            Prefix = EnumPrefix.NaN;
                        }
                        else
                        {
                            // A non-digit that is not a prefix name, as in "5xA", makes Enum.Parse
                            // throw and the catch returns NaN.
                            Prefix = Enum.Parse(typeof(ValueOperation.EnumPrefix), PotentialPrefix.ToString());
                        }

                        if (Prefix != null)
                        {
                            return (ValueOperation.EnumPrefix)Prefix;
                        }
                        else
                        {
                            return ValueOperation.EnumPrefix.NaN;
                        }
                    }
                    else
                    {
                        return ValueOperation.EnumPrefix.NaN;
                    }
                }
            }
            catch
            {
                return ValueOperation.EnumPrefix.NaN;
            }
        }

        /// <summary>
        /// Strips spaces, brackets and angle signs, turns "Ohm" into Ω, and maps both '.' and ','
        /// to the current culture's currency decimal separator, so "1,5" and "1.5" read the same
        /// but "1,234.5" ends up with two separators.
        /// </summary>
        public static string NormaliseString(string tekst)
        {
            return
                (tekst.Replace(" ", null).Replace("[", null).Replace("(", null).Replace("]", null).Replace(")", null).Replace(">", null).Replace("<", null).Replace("Ohm", "Ω").Replace('Ω', 'Ω').Replace(".", CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator).Replace(",", CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator));
        }

        /// <summary>
        /// Outputs are reset first, so a false return leaves 0 with NaN unit and prefix; true means
        /// the remaining number text parsed as a double.
        /// </summary>
        public static bool TryParse(string valueString, out double value, out EnumUnit unit, out EnumPrefix prefix)
        {
            value = 0;
            unit = EnumUnit.NaN;
            prefix = EnumPrefix.NaN;

            if (string.IsNullOrEmpty(valueString))
            {
                return false;
            }

            bool TryParseResult = false;
            valueString = NormaliseString(valueString);

            if (valueString.EndsWith("%"))
            {
                unit = ValueOperation.EnumUnit.Percent;
                valueString = valueString.Remove(valueString.Length - 1);
                TryParseResult = true;
            }

            if (!TryParseResult)
            {
                // For "5mA" the unit A is removed, leaving "5m" for the prefix step, which yields
                // 5 with prefix m.
                foreach (EnumUnit unitEnum in Enum.GetValues(typeof(EnumUnit)))
                {
                    if (valueString.EndsWith(unitEnum.ToString()))
                    {
                        unit = unitEnum;
                        valueString = valueString.Remove(valueString.Length - unitEnum.ToString().Length);
                        TryParseResult = true;
                        break;
                    }
                }
            }

            if (TryParseResult || unit == EnumUnit.NaN)
            {
                // A prefix suffix is removed before the number is read, so "3k" gives 3 with
                // prefix k.
                foreach (EnumPrefix prefixEnum in Enum.GetValues(typeof(EnumPrefix)))
                {
                    // Each prefix name is one character, so at most one can match; NaN is skipped
                    // so its own name is never taken as a suffix.
                    if (prefixEnum != EnumPrefix.NaN && valueString.EndsWith(prefixEnum.ToString()))
                    {
                        prefix = prefixEnum;
                        valueString = valueString.Remove(valueString.Length - prefixEnum.ToString().Length);
                        break;
                    }
                }
                TryParseResult = double.TryParse(valueString, out value);
            }

            // An exponent is only turned into a prefix when no letter prefix was found: "1e-3"
            // parses to 0.001, and GetPrefixNumber then makes it 1 with prefix m.
            if (TryParseResult && prefix == EnumPrefix.NaN)
            {
                GetPrefixNumber(valueString, ref prefix, ref value);
            }

            return TryParseResult;
        }

        /// <summary>
        /// For an exponent equal to a prefix value, e.g. "4.7e3", resultValue becomes 4.7 and
        /// prefix becomes k. Otherwise the prefix and resultValue are left unchanged.
        /// </summary>
        public static void GetPrefixNumber(string value, ref EnumPrefix prefix, ref double resultValue)
        {
            // Splits on 'E' when present, else on 'e'; with neither, the array has one element and
            // nothing changes. Exponent 0 is excluded so NaN is never chosen, and an exponent with
            // no matching prefix, such as the 2 in "1e2", leaves the value 100 untouched.
            string[] DividedString = value.Contains("E") ? value.Split('E') : value.Split('e');

            if (DividedString.Length > 1)
            {
                int PrefixInt = int.Parse(DividedString[1]);
                foreach (EnumPrefix prefixEnum in Enum.GetValues(typeof(EnumPrefix)))
                {
                    if ((int)prefixEnum == PrefixInt && (int)prefixEnum != 0)
                    {
                        resultValue = double.Parse(DividedString[0]);
                        prefix = prefixEnum;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Konwertuje wartość tekstową zawierającą wartość i jednostkę na wartość tekstową w zadanym przedrostku.
        /// </summary>
        /// <param name="valueString">Wartość wejściowa</param>
        /// <param name="newPrefix">Przedrostek jednostki</param>
        /// <param name="formatString">Format(p. funkcja Format) dla konwertowanej wartości</param>
        /// <param name="defaultValue">Wartość zwracana w przypadku wystąpienia błędu</param>
        /// <returns>Wartość wynikowa z przedrostkiem i jednostką</returns>
        public static string ConvertString(string valueString, EnumPrefix newPrefix, string formatString, string defaultValue)
        {
            EnumPrefix Prefix;
            EnumUnit Unit;
            double value;
            // Parsing failure returns defaultValue unchanged; an empty formatString falls back to
            // "0.##".
            if (TryParse(valueString, out value, out Unit, out Prefix))
            {
                if (string.IsNullOrEmpty(formatString))
                {
                    formatString = "0.##";
                }
                // Rescales by 10^(old - new): "4.7kΩ" to NaN gives 4.7 × 10^3 = 4700, formatted
                // "4700 Ω"; the decimal round trip rounds to 15 significant digits, dropping
                // binary noise from the multiply.
                value = (double)Convert.ToDecimal(value * Math.Pow(10, (int)Prefix - (int)newPrefix));

                valueString = value.ToString(formatString) + " ";
                if (newPrefix != EnumPrefix.NaN)
                {
                    valueString += newPrefix.ToString();
                }
                // The unit is appended by member name, so percent input ends in "Percent" rather
                // than "%".
                valueString += Unit.ToString();

                return valueString;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Konwertuje wartość decimal o podanym  przedrostku na wartość decimal o wszystkimi potęgami dziesiątki.
        /// Przykład :Konwertuj(55.0 , Prefix.m) zwraca 0,055
        /// </summary>
        /// <param name="value">Wartość wejściowa</param>
        /// <param name="oldPrefix">Przyrostek wartości wejściowej</param>
        /// <returns>Wynikowa wartość dziesiętna z podanym przedrostkiem</returns>
        public static decimal ConvertFromTo(decimal value, EnumPrefix oldPrefix, EnumPrefix newPrefix)
        {
            // From k (3) to m (-3) the factor is 10^(3 - (-3)) = 10^6, so 2 becomes 2000000.
            value *= Convert.ToDecimal(Math.Pow(10, (int)oldPrefix - (int)newPrefix));
            return value;
        }

        public static string ConvertFromTo(decimal value, EnumPrefix oldPrefix, EnumPrefix newPrefix, string formatString)
        {
            // Same scaling as above, then formatted with formatString under the current culture.
            value *= Convert.ToDecimal(Math.Pow(10, (int)oldPrefix - (int)newPrefix));
            return value.ToString(formatString);
        }

        /// <summary>
        /// Konwertuje wartość decimal o podanym  przedrostku na wartość decimal o wszystkimi potęgami dziesiątki.
        /// </summary>
        /// <param name="value">Wartość wejściowa</param>
        /// <param name="newPrefix">Przyrostek wynikowej wartości</param>
        /// <param name="decimalPlace">Ilośc miesc po przecinku w wynikowej wartości</param>
        /// <returns>Wynikowa wartość dziesiętna z podanym przedrostkiem</returns>
        public static decimal ConvertFromTo(decimal value, EnumPrefix oldPrefix, EnumPrefix newPrefix, int decimalPlace)
        {
            // Scales through double, then rounds with AwayFromZero, so 2.5 at zero places gives 3
            // where banker's rounding would give 2.
            value = Convert.ToDecimal(Decimal.ToDouble(value) * Math.Pow(10, (int)oldPrefix - (int)newPrefix));
            return Decimal.Round(value, decimalPlace, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// On failure wynik is double.NaN rather than 0.
        /// </summary>
        public static bool ParseToDefaultUnit(string valueString, out double wynik)
        {
            decimal a;
            if (ParseToDefaultUnit(valueString, out a))
            {
                wynik = Convert.ToDouble(a);
                return true;
            }
            else
            {
                wynik = double.NaN;
                return false;
            }
        }

        /// <summary>
        /// Returns the value in the base unit: "4.7kΩ" gives 4700 and "12mA" gives 0.012, but "12m"
        /// gives 12 because the m is removed as a unit first. There is no '%' step, so "50%" fails
        /// to parse.
        /// </summary>
        public static bool ParseToDefaultUnit(string valueString, out decimal wynik)
        {
            valueString = ValueOperation.NormaliseString(valueString);
            foreach (EnumUnit unitEnum in Enum.GetValues(typeof(EnumUnit)))
            {
                if (valueString.EndsWith(unitEnum.ToString()))
                {
                    valueString = valueString.Remove(valueString.Length - unitEnum.ToString().Length);
                    break;
                }
            }

            EnumPrefix prefix = EnumPrefix.NaN;
            foreach (EnumPrefix prefixEnum in Enum.GetValues(typeof(EnumPrefix)))
            {
                if (valueString.EndsWith(prefixEnum.ToString()))
                {
                    prefix = prefixEnum;
                    valueString = valueString.Remove(valueString.Length - prefixEnum.ToString().Length);
                    break;
                }
            }

            valueString = valueString.TrimStart(new char[] { '>' });

            // There is no exponent step here, and decimal.TryParse with default styles rejects
            // exponents, so "1e3" fails.
            if (decimal.TryParse(valueString, out wynik))
            {
                // The power of ten is applied in double, so precision is limited to double's
                // before conversion back to decimal.
                wynik = Convert.ToDecimal(Decimal.ToDouble(wynik) * Math.Pow(10, (int)prefix));
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
