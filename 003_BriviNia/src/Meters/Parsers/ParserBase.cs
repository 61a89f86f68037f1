/*
 * Abstract base for meter parsers: derived classes supply the model, the memory structure,
 * version-frame parsing and model-specific handling of basic information, while this class holds
 * shared helpers. It exposes progress, completion and error events with public raise methods, an
 * abort flag that AbortParserOperations sets but this class never reads, and an optional language
 * lookup delegate. The formatting helpers build display text from value and unit strings through
 * ValueOperation.TryParse. The identificator helpers map names onto ResultIdentificator members,
 * and AllowIdentityFrameToParse filters frames by MeterModel.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using BriviNia.Structures.Base;

namespace BriviNia.Meters.Parsers
{
    public abstract class ParserBase
    {
        /// <summary>
        /// Once set it is never cleared by this class, so an aborted instance stays marked unless a
        /// derived class resets the flag.
        /// </summary>
        protected bool _isMarkedForAbort;

        public event EventHandler<OperationProgressEventArgs> OperationProgress;
        public event EventHandler OperationCompleted;
        public event EventHandler OperationError;

        public Meter.ProvideLanguageData ProvideLanguageDataHandler;

        public abstract MemoryStructure Structure
        {
            get;
            set;
        }

        public abstract MeterBasicInformation ParseVersionFrame(byte[] data);

        public abstract void ParseBasicInformationAccordingToModel(MeterBasicInformation basicInformation);

        public void AbortParserOperations()
        {
            _isMarkedForAbort = true;
        }

        /// <summary>
        /// With no delegate attached the identifier is echoed back unchanged; otherwise the
        /// delegate's result is returned as is.
        /// </summary>
        public string RequestLanguageData(string identifiactor)
        {
            if (ProvideLanguageDataHandler != null)
            {
                return ProvideLanguageDataHandler(identifiactor);
            }
            else
            {
                return identifiactor;
            }
        }

        /// <summary>
        /// Raises the operation progress event.
        /// </summary>
        /// <param name="args">The <see cref="OperationProgressEventArgs"/> instance containing the event data.</param>
        public void RaiseOperationProgress(OperationProgressEventArgs args)
        {
            // The null check means raising with no subscribers does nothing instead of throwing a
            // NullReferenceException.
            if (OperationProgress != null)
            {
                OperationProgress(this, args);
            }
        }

        /// <summary>
        /// Raises the operation completed event.
        /// </summary>
        public void RaiseOperationCompleted()
        {
            if (OperationCompleted != null)
            {
                OperationCompleted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the error event.
        /// </summary>
        public void RaiseOperationError()
        {
            if (OperationError != null)
            {
                OperationError(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Creates the result identificator.
        /// </summary>
        /// <param name="testType">Type of the test.</param>
        /// <param name="parameter">The parameter.</param>
        protected MemoryStructure.ResultIdentificator CreateResultIdentificator(MemoryStructure.TestType testType, string parameter)
        {
            // Joins the test type's member name and parameter with an underscore and looks that
            // name up; a missing name, including one differing only in case, gives Unknown instead
            // of throwing.
            string resultIdentificatorString = testType.ToString() + "_" + parameter;
            if (!Enum.IsDefined(typeof(MemoryStructure.ResultIdentificator), resultIdentificatorString))
            {
                return MemoryStructure.ResultIdentificator.Unknown;
            }
            else
            {
                return (MemoryStructure.ResultIdentificator)Enum.Parse(typeof(MemoryStructure.ResultIdentificator), resultIdentificatorString);
            }
        }

        /// <summary>
        /// Same lookup as the overload above, with the full member name supplied by the caller.
        /// </summary>
        protected MemoryStructure.ResultIdentificator CreateResultIdentificator(string identificator)
        {
            if (!Enum.IsDefined(typeof(MemoryStructure.ResultIdentificator), identificator))
            {
                return MemoryStructure.ResultIdentificator.Unknown;
            }
            else
            {
                return (MemoryStructure.ResultIdentificator)Enum.Parse(typeof(MemoryStructure.ResultIdentificator), identificator);
            }
        }


        /// <summary>
        /// Parses value and unit as one string, so "12" with "kV" gives 12, prefix k and unit V,
        /// printed as "12kV"; a percent unit prints "%" and unparseable input gives "---".
        /// </summary>
        protected string FormatResult(string value, string unit)
        {
            double Digit;
            ValueOperation.EnumUnit EUnit;
            ValueOperation.EnumPrefix EPrefix;

            if (!ValueOperation.TryParse(value + unit, out Digit, out EUnit, out EPrefix))
            {
                return "---";
            }

            if (EUnit == ValueOperation.EnumUnit.NaN)
            {
                return Convert.ToDecimal(Digit).ToString();
            }
            else if (EUnit == ValueOperation.EnumUnit.Percent)
            {
                return Convert.ToDecimal(Digit).ToString() + "%";
            }
            else
            {
                if (EPrefix == ValueOperation.EnumPrefix.NaN)
                {
                    return Convert.ToDecimal(Digit).ToString() + EUnit.ToString();
                }
                else
                {
                    return Convert.ToDecimal(Digit).ToString() + EPrefix.ToString() + EUnit.ToString();
                }
            }
        }

        /// <summary>
        /// Null or empty frames and models not listed below are rejected.
        /// </summary>
        protected bool AllowIdentityFrameToParse(string frame)
        {
            if (string.IsNullOrEmpty(frame))
            {
                return false;
            }

            switch (MeterModel)
            {
                case Meter.MeterModel.SeculifeDF:
                case Meter.MeterModel.SeculifePS300:
                case Meter.MeterModel.SeculifeSR:
                    {
                        // For the three grouped models a four-character frame containing "??" is
                        // rejected, as are frames containing any listed marker or equal to "V\r";
                        // every other non-empty frame passes.
                        if (frame.Length == 4 && frame.Contains("??"))
                        {
                            return false;
                        }

                        if (frame.Contains("DT7378CC") ||
                            frame.Contains("7378CD_B24") ||
                            frame.Contains("DT7359CH") ||
                            frame == "V\r")
                        {
                            return false;
                        }
                        return true;
                    }
                case Meter.MeterModel.SeculifeNIBP:
                    {
                        if (frame.Length == 4 && frame.Contains("??"))
                        {
                            return false;
                        }

                        // Unlike the grouped models, NIBP, like IFPRO below, accepts a frame only
                        // when it contains its marker.
                        return frame.Contains("DT7359CH");
                    }
                case Meter.MeterModel.SeculifeIFPRO:
                    {
                        return frame.Contains("DT7316CB");
                    }
                default:
                    {
                        return false;
                    }
            }
        }



        protected string FormatResult(string value, string unit, string si, string precision)
        {
            double Digit;
            int SI = 1, Precision = 0;
            // int.TryParse writes 0 on failure, so an unparseable si gives 0, not the initial 1,
            // and an unparseable precision gives 0 decimals.
            int.TryParse(si, out SI);
            int.TryParse(precision, out Precision);

            // For example precision "1" gives format "n1", one decimal place with group
            // separators.
            string Format = "n" + Precision.ToString();

            ValueOperation.EnumPrefix EPrefix;
            ValueOperation.EnumUnit EUnit;

            if (!ValueOperation.TryParse(value + unit, out Digit, out EUnit, out EPrefix))
            {
                return "---";
            }

            // The parsed prefix is folded into Digit, so it holds the base-unit value before
            // rescaling.
            if (EPrefix != ValueOperation.EnumPrefix.NaN)
            {
                Digit *= Math.Pow(10, (int)EPrefix);
            }

            // SI is the target exponent: for value "4700", unit "Ω", si "3" and precision "1",
            // Digit 4700 is scaled by 10^-3 to 4.7 and printed "4.7kΩ"; si 0 maps to NaN and
            // prints no prefix.
            EPrefix = (ValueOperation.EnumPrefix)SI;

            string ResultValue = string.Empty;
            if (EUnit == ValueOperation.EnumUnit.NaN)
            {
                if (EPrefix != ValueOperation.EnumPrefix.NaN)
                {
                    ResultValue = Convert.ToDecimal(Digit * Math.Pow(10, -SI)).ToString(Format) + EPrefix.ToString();
                }
                else
                {
                    ResultValue = Convert.ToDecimal(Digit * Math.Pow(10, -SI)).ToString(Format);
                }
            }
            else if (EUnit == ValueOperation.EnumUnit.Percent)
            {
                ResultValue = Convert.ToDecimal(Digit * Math.Pow(10, -SI)).ToString(Format) + "%";
            }
            else
            {
                if (EPrefix == ValueOperation.EnumPrefix.NaN)
                {
                    ResultValue = Convert.ToDecimal(Digit * Math.Pow(10, -SI)).ToString(Format) + EUnit.ToString();
                }
                else
                {
                    ResultValue = Convert.ToDecimal(Digit * Math.Pow(10, -SI)).ToString(Format) + EPrefix.ToString() + EUnit.ToString();
                }
            }

            // The n format adds group separators, which are stripped here, so 12345 with precision
            // 0 prints as 12345 rather than 12,345 in a culture grouping with a comma.
            ResultValue = ResultValue.Replace(CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator, string.Empty);

            return ResultValue;
        }

        /// <summary>
        /// Maps both '.' and ',' to the UI culture's number decimal separator, whereas
        /// ValueOperation.NormaliseString uses the current culture's currency separator.
        /// </summary>
        public string NormaliseString(string Input)
        {
            return Input.Replace(".", CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator).Replace(",", CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator);
        }

        /// <summary>
        /// AllowIdentityFrameToParse branches on this value.
        /// </summary>
        public abstract Meter.MeterModel MeterModel { get; }
    }
}
