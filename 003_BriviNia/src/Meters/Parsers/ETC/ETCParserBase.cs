/*
 * Base for parsers that turn an ETC XML document into a MemoryStructure. Subclasses implement
 * ParseDocument and use the protected helpers to map test and parameter names onto
 * ResultIdentificator values and to render measured values as text. Label text comes from an
 * optional handler and falls back to the identifier itself. Duplicate device node IDs are tracked
 * in a list, and the latest repeat is recorded in a string field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BriviNia.Structures.Base;
using System.Globalization;
using BriviNia;

namespace BriviNia.Meters.Parsers.ETC
{
    public abstract class ETCParserBase
    {
        public delegate string ProvideLanguageData(string identificator);

        public ProvideLanguageData ProvideLanguageDataHandler;

        public abstract MemoryStructure ParseDocument(XmlDocument document);

        public List<string> deviceNodeIds = new List<string>();
        public string IsDeviceNodeIdRepeatInETCFile;
        /// <summary>
        /// Only checks membership and does not add the ID, so deviceNodeIds must be filled
        /// separately. A later repeat overwrites an earlier recorded one.
        /// </summary>
        protected void CheckIfDeviceNodeIdRepeatInETCFile(string deviceNodeId)
        {
            if(deviceNodeIds.Contains(deviceNodeId))
            { 
                IsDeviceNodeIdRepeatInETCFile = deviceNodeId;
            }
        }

        /// <summary>
        /// Returns the identifier unchanged when no handler is set, so callers always get a usable
        /// label.
        /// </summary>
        public string RequestLanguageData(string identifiactor)
        {
            if (ProvideLanguageDataHandler != null)
            {
                return ProvideLanguageDataHandler(identifiactor);
            }
            return identifiactor;
        }

        /// <summary>
        /// Joins the names as "TestType_parameter" (a test named A with parameter "U" gives "A_U").
        /// The string lookup is case-sensitive, and an unmatched name yields Unknown rather than an
        /// exception.
        /// </summary>
        protected MemoryStructure.ResultIdentificator CreateResultIdentificator(
            MemoryStructure.TestType testType,
            string parameter)
        {
            string test = testType.ToString() + "_" + parameter;

            if (!Enum.IsDefined(typeof(MemoryStructure.ResultIdentificator), test))
            {
                return MemoryStructure.ResultIdentificator.Unknown;
            }

            return (MemoryStructure.ResultIdentificator)Enum.Parse(typeof(MemoryStructure.ResultIdentificator), test);
        }

        protected MemoryStructure.ResultIdentificator CreateResultIdentificator(string identificator)
        {
            if (!Enum.IsDefined(typeof(MemoryStructure.ResultIdentificator), identificator))
            {
                return MemoryStructure.ResultIdentificator.Unknown;
            }

            return (MemoryStructure.ResultIdentificator)Enum.Parse(typeof(MemoryStructure.ResultIdentificator), identificator);
        }

        protected string FormatUnit(string unit)
        {
            return ValueOperation.NormaliseString(unit);
        }

        /// <summary>
        /// A leading "&gt;" or "&lt;" is kept in front of the number. Convert.ToDecimal rounds the
        /// double to 15 significant digits, which keeps binary rounding noise out of the text.
        /// </summary>
        protected string FormatResult(string value, string unit)
        {
            double val;
            ValueOperation.EnumUnit resultUnit;
            ValueOperation.EnumPrefix resultPrefix;

            string gt = "";
            if (value.StartsWith(">")) gt = ">";
            if (value.StartsWith("<")) gt = "<";

            // Unit and value are parsed together, so a unit such as "kV" can also supply the
            // prefix.
            if (!ValueOperation.TryParse(value + unit, out val, out resultUnit, out resultPrefix))
            {
                return "---";
            }
            else
            {
                if (resultUnit == ValueOperation.EnumUnit.NaN)
                {
                    return gt + Convert.ToDecimal(val).ToString();
                }
                else if (resultUnit == ValueOperation.EnumUnit.Percent)
                {
                    return gt + Convert.ToDecimal(val).ToString() + "%";
                }
                else if(resultPrefix == ValueOperation.EnumPrefix.NaN)
                {
                    return gt + Convert.ToDecimal(val).ToString() + resultUnit.ToString();
                }
                else
                {
                    return gt + Convert.ToDecimal(val).ToString() + resultPrefix.ToString() + resultUnit.ToString();
                }
            }
        }

        /// <summary>
        /// Rescales the value to the prefix given by si and formats it with precision decimals.
        /// </summary>
        protected string FormatResult(string value, string unit, string si, string precision)
        {
            double val;
            int SI = 1;
            int Precision = 0;
            // TryParse writes 0 on failure, so a non-numeric si or precision becomes 0 and not the
            // initial value.
            int.TryParse(si, out SI);
            int.TryParse(precision, out Precision);

            // For example, precision "2" gives "n2": group separators with two decimals.
            string format = "n" + Precision.ToString();

            ValueOperation.EnumPrefix resultPrefix;
            ValueOperation.EnumUnit resultUnit;

            if (!ValueOperation.TryParse(value + unit, out val, out resultUnit, out resultPrefix))
            {
                return "---";
            }
            else
            {
                // The prefix's integer value is used as a power of ten to reach base units. With a
                // prefix value of 3, 1.5 becomes 1500.
                if (resultPrefix != ValueOperation.EnumPrefix.NaN)
                {
                    val *= Math.Pow(10, (int)resultPrefix);
                }

                // From here SI is the target prefix. With SI 3, 1500 is multiplied by 10^-3 and
                // printed as "1.50" followed by that prefix's name.
                resultPrefix = (ValueOperation.EnumPrefix)SI;

                string result = string.Empty;

                if (resultUnit == ValueOperation.EnumUnit.NaN)
                {
                    // No prefix text is appended when SI casts to the NaN prefix.
                    if (resultPrefix != ValueOperation.EnumPrefix.NaN)
                    {
                        decimal res = Convert.ToDecimal(val * Math.Pow(10, -SI));
                        result = res.ToString(format) + resultPrefix.ToString();
                    }
                    else
                    {
                        decimal res = Convert.ToDecimal(val * Math.Pow(10, -SI));
                        result = res.ToString(format);
                    }
                }
                else if (resultUnit == ValueOperation.EnumUnit.Percent)
                {
                    decimal res = Convert.ToDecimal(val * Math.Pow(10, -SI));
                    result = res.ToString(format) + "%";
                }
                else
                {
                    if (resultPrefix != ValueOperation.EnumPrefix.NaN)
                    {
                        decimal res = Convert.ToDecimal(val * Math.Pow(10, -SI));

                        result = res.ToString(format) + resultPrefix.ToString()+ resultUnit.ToString();
                    }
                    else
                    {
                        decimal res = Convert.ToDecimal(val * Math.Pow(10, -SI));

                        result = res.ToString(format) + resultUnit.ToString();
                    }
                }

                // Removes the current culture's currency group separator. Where that is a comma,
                // "12,345.00V" becomes "12345.00V".
                return result.Replace(CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator, string.Empty);
            }
        }
    }
}
