/*
 * Turns decoded insulation-resistance and continuity records from the meter into display strings,
 * appending one labelled Result per quantity to a caller-supplied ResultSet in a fixed order.
 * Numbers go through Format with a range table chosen for that quantity, a NaN reading becomes
 * "---", and boolean flags become YES/NO or DC/AC. For resistance, RisoRanges first picks a range
 * table and an overflow text from the test voltage. That way Riso and the three timed readings
 * that come out of range show the voltage-dependent ceiling instead of the raw Format output. Two
 * of the generators share the insulation rules; the third handles continuity readings.
 */
using System;

using BriviNia.Meters.MIC;
using BriviNia.Structures.Base;
using static BriviNia.Structures.Base.MemoryStructure;
using BriviNia.Meters.Parsers;
using BriviNia.Meters.MIC.MIC10k1;

namespace BriviNia.Meters
{
    partial class MIC10k1Parser : ParserBase
    {


        /// <summary>
        /// Fills one insulation-resistance block of results, with the caller choosing which
        /// identificator each value is stored under. The same logic can therefore populate
        /// different result slots. The nominal voltage, RA, the limit flag and the absorption mode
        /// are passed in separately rather than read from data. Results are appended in this order:
        /// Verdict, Riso, RA, UN, Uiso, RT1, RT2, RT3, AB1, AB2, DAR, PI, Iiso, Ciso, Liso, Tiso,
        /// TPiso, UNiso, Tmeas, Noise, LimitI, HILE, AC/DC. This makes 23 entries on every call.
        /// </summary>
        private ResultSet Gererate_AUTOISO_POINT(RISOpoint data, ResultSet resultset, Absorption_FLAG absorption_FLAG, ushort UN, float RA, bool limit,
            ResultIdentificator Verdict_IDN,
            ResultIdentificator Riso_IDN,
            ResultIdentificator Uiso_IDN,
            ResultIdentificator RA_IDN,
            ResultIdentificator UN_IDN,
            ResultIdentificator RT1_IDN,
            ResultIdentificator RT2_IDN,
            ResultIdentificator RT3_IDN,
            ResultIdentificator AB1_IDN,
            ResultIdentificator AB2_IDN,
            ResultIdentificator PI_IDN,
            ResultIdentificator DAR_IDN,
            ResultIdentificator Iiso_IDN,
            ResultIdentificator Ciso_IDN,
            ResultIdentificator Liso_IDN,
            ResultIdentificator Tiso_IDN,
            ResultIdentificator TPiso_IDN,
            ResultIdentificator UNiso_IDN,
            ResultIdentificator Tmeas_IDN,
            ResultIdentificator Noise_IDN,
            ResultIdentificator LimitI_IDN,
            ResultIdentificator HILE_IDN,
            ResultIdentificator ACDC_IDN)
        {
            NumericResultFormat pricessed_result;
            // Starts as null only as a placeholder; RisoRanges always assigns it through its out
            // parameter before anything reads it.
            string OverflowString = null;

            // The table and overflow text depend only on UN, so they are computed once and reused
            // for Riso, RA and RT1 to RT3. For example, UN = 1200 falls into the 1000 V branch,
            // which gives Riso1000VRanges and ">4TΩ".
            NumericResultRangeFormat[] format_array = RisoRanges((ushort)UN, out OverflowString);

            Result result = new Result();

            // The verdict is the first entry appended, so it leads the block in the ResultSet.
            result.Identificator = Verdict_IDN;

            // When no limit was set, the verdict shows "---" whatever data.verdict holds, because
            // there was nothing to judge against.
            if (!limit)
            {
                result.Value = "---";
            }
            else
            {
                switch (data.verdict)
                {
                    case Verdict.OK:
                        result.Value = "GOOD";
                        break;

                    case Verdict.NOT_OK:
                        result.Value = "BAD";
                        break;

                    // Any verdict value other than OK or NOT_OK also shows "---", so an undecided
                    // or unknown state is never shown as GOOD or BAD.
                    default:
                        result.Value = "---";
                        break;
                }
            }

            // Entries are added in the order they are built, and that order is the order of the
            // results in the set.
            resultset.Results.Add(result);

            // Riso
            result = new Result();
            result.Identificator = Riso_IDN;

            // NaN marks a reading the record does not carry. Every NaN-checked quantity below uses
            // the same "---" placeholder for it.
            if (!float.IsNaN(data.Riso))
            {
                pricessed_result = Format(format_array, data.Riso);

                // Either an explicit "OFL" or any formatted text containing ">" counts as out of
                // range. Both are replaced with the ceiling text for the test voltage. For
                // example, at UN = 500 an overflowing Riso shows ">2TΩ" instead of the generic
                // Format output.
                if (pricessed_result.Value == "OFL" || pricessed_result.Value.Contains(">"))
                {
                    result.Value = OverflowString;
                }
                else
                {
                    // The formatted number and unit are joined with a single space, as in every
                    // numeric entry built below.
                    result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }

            resultset.Results.Add(result);


            // RA
            result = new Result();
            result.Identificator = RA_IDN;

            // RA comes from the parameter, not from data, and is formatted with the same voltage
            // table as Riso. It has no overflow substitution, so whatever Format returns is shown
            // together with its unit.
            if (!float.IsNaN(RA))
            {
                pricessed_result = Format(format_array, RA);


                result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            // UN
            result = new Result();
            result.Identificator = UN_IDN;
            // UN is an integer voltage, so it is printed directly with a " V" suffix. It needs no
            // range table and has no NaN case.
            result.Value = UN.ToString() + " V";

            resultset.Results.Add(result);


            // Uiso
            result = new Result();
            result.Identificator = Uiso_IDN;

            if (!float.IsNaN(data.Uiso))
            {
                // Uiso uses a fixed voltage table that does not depend on UN, unlike the
                // resistance values.
                pricessed_result = Format(Ranges.RisoUisoRanges, data.Uiso);

                result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
            }
            else
            {
                result.Value = "---";
            }

            resultset.Results.Add(result);

            // RT1
            result = new Result();
            result.Identificator = RT1_IDN;
            // RT1, RT2 and RT3 follow exactly the Riso rules: the same voltage table, the same
            // overflow substitution and the same NaN placeholder.
            if (!float.IsNaN(data.Rt1))
            {
                pricessed_result = Format(format_array, data.Rt1);


                if (pricessed_result.Value == "OFL" || pricessed_result.Value.Contains(">"))
                {
                    result.Value = OverflowString;
                }
                else
                {
                    result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            // RT2
            result = new Result();
            result.Identificator = RT2_IDN;
            if (!float.IsNaN(data.Rt2))
            {
                pricessed_result = Format(format_array, data.Rt2);


                if (pricessed_result.Value == "OFL" || pricessed_result.Value.Contains(">"))
                {
                    result.Value = OverflowString;
                }
                else
                {
                    result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
                }


            }
            else
            {
                result.Value = "---";
            }

            resultset.Results.Add(result);

            //RT3
            result = new Result();
            result.Identificator = RT3_IDN;

            if (!float.IsNaN(data.Rt3))
            {
                pricessed_result = Format(format_array, data.Rt3);


                if (pricessed_result.Value == "OFL" || pricessed_result.Value.Contains(">"))
                {
                    result.Value = OverflowString;
                }
                else
                {
                    result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }

            resultset.Results.Add(result);

            // AB1 DAR
            result = new Result();
            result.Identificator = AB1_IDN;

            // The coefficientAb1Dar field serves both AB1 and DAR. The absorption flag decides
            // which of the two entries shows the number, and the other one gets "---". For
            // example, with the flag set to AB1_AB2 and a value of 1.3, AB1 shows the formatted
            // 1.3 while DAR shows "---".
            if (!float.IsNaN(data.coefficientAb1Dar))
            {
                if (absorption_FLAG == Absorption_FLAG.AB1_AB2)
                {
                    pricessed_result = Format(Ranges.AbsorptionCoefRanges, data.coefficientAb1Dar);
                    result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
                }
                else
                {
                    result.Value = "---";
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            // AB2 Pi
            result = new Result();
            result.Identificator = AB2_IDN;

            // The coefficientAb2Pi field is shared the same way between AB2 and PI. AB2 gets the
            // value only in AB1_AB2 mode.
            if (!float.IsNaN(data.coefficientAb2Pi))
            {
                if (absorption_FLAG == Absorption_FLAG.AB1_AB2)
                {
                    pricessed_result = Format(Ranges.AbsorptionCoefRanges, data.coefficientAb2Pi);
                    result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
                }
                else
                {
                    result.Value = "---";
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            // DAR
            result = new Result();
            result.Identificator = DAR_IDN;

            // This reads the same coefficientAb1Dar field as the AB1 entry, but shows it only when
            // the flag is DAR_PI. At most one of AB1 and DAR is ever filled.
            if (!float.IsNaN(data.coefficientAb1Dar))
            {
                if (absorption_FLAG == Absorption_FLAG.DAR_PI)
                {
                    pricessed_result = Format(Ranges.AbsorptionCoefRanges, data.coefficientAb1Dar);
                    result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
                }
                else
                {
                    result.Value = "---";
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            // PI
            result = new Result();
            result.Identificator = PI_IDN;

            // This reads the same coefficientAb2Pi field as the AB2 entry, shown only in DAR_PI
            // mode, so PI and AB2 exclude each other.
            if (!float.IsNaN(data.coefficientAb2Pi))
            {
                if (absorption_FLAG == Absorption_FLAG.DAR_PI)
                {
                    pricessed_result = Format(Ranges.AbsorptionCoefRanges, data.coefficientAb2Pi);
                    result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
                }
                else
                {
                    result.Value = "---";
                }

            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            // Iiso
            result = new Result();
            result.Identificator = Iiso_IDN;
            if (!float.IsNaN(data.Iiso))
            {
                // The leakage current uses the general current table.
                pricessed_result = Format(Ranges.CurrentRanges, data.Iiso);
                result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);


            // Ciso
            result = new Result();
            result.Identificator = Ciso_IDN;
            if (!float.IsNaN(data.Ciso))
            {
                pricessed_result = Format(Ranges.CapRanges, data.Ciso);

                // A below-range capacitance would come back as "UFL". It is rewritten to "< 1"
                // with unit "nF", so the entry reads "< 1 nF".
                if (pricessed_result.Value == "UFL")
                {
                    pricessed_result.Value = "< 1";
                    pricessed_result.Unit = "nF";
                }

                result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);


            // Liso
            result = new Result();
            result.Identificator = Liso_IDN;
            if (!float.IsNaN(data.Liso))
            {
                pricessed_result = Format(Ranges.RisoWireLengthRanges, data.Liso);

                // The wire length handles underflow the same way as capacitance, giving "< 1 m".
                if (pricessed_result.Value == "UFL")
                {
                    pricessed_result.Value = "< 1";
                    pricessed_result.Unit = "m";
                }
                result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);


            // Tiso
            result = new Result();
            result.Identificator = Tiso_IDN;

            if (!float.IsNaN(data.Tiso))
            {
                // Tiso and Tmeas both use the time table.
                pricessed_result = Format(Ranges.RisoTimeRanges, data.Tiso);
                result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            // TPiso
            result = new Result();
            result.Identificator = TPiso_IDN;

            if (!float.IsNaN(data.TPiso))
            {
                // A temperature is shown only when Temp_Flag is set, even if TPiso holds a real
                // number. Otherwise the entry is "---".
                if (data.Temp_Flag)
                {
                    pricessed_result = Format(Ranges.TemperatureCelsiusRanges, data.TPiso);
                    result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
                }
                else
                {
                    result.Value = "---";
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            // UNiso
            result = new Result();
            result.Identificator = UNiso_IDN;

            if (!float.IsNaN(data.UNiso))
            {
                pricessed_result = Format(Ranges.RisoUnRanges, data.UNiso);

                // Unlike capacitance and length, an underflowing UNiso is shown as "---" rather
                // than as a "< 1" bound.
                if (pricessed_result.Value == "UFL")
                {
                    result.Value = "---";
                }
                else
                {
                    result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            // Tmeas
            result = new Result();
            result.Identificator = Tmeas_IDN;

            // Tmeas has no NaN check, so it is always passed to Format and shown with a unit.
            pricessed_result = Format(Ranges.RisoTimeRanges, data.Tmeas);
            result.Value = pricessed_result.Value + " " + pricessed_result.Unit;

            resultset.Results.Add(result);

            // Noise
            result = new Result();
            result.Identificator = Noise_IDN;

            // Noise, LimitI and HILE are plain flags shown as YES or NO. HILE is taken from the
            // ovl field.
            if (data.Noise)
            {
                result.Value = "YES";
            }
            else
            {
                result.Value = "NO";
            }
            resultset.Results.Add(result);

            // LimitI
            result = new Result();
            result.Identificator = LimitI_IDN;
            if (data.LimitI)
            {
                result.Value = "YES";
            }
            else
            {
                result.Value = "NO";
            }
            resultset.Results.Add(result);

            // HILE
            result = new Result();
            result.Identificator = HILE_IDN;
            if (data.ovl)
            {
                result.Value = "YES";
            }
            else
            {
                result.Value = "NO";
            }
            resultset.Results.Add(result);

            // AC/DC
            result = new Result();
            result.Identificator = ACDC_IDN;
            // The isDC flag selects between the DC and AC labels. No third value is possible.
            if (data.isDC)
            {
                result.Value = "DC";
            }
            else
            {
                result.Value = "AC";
            }
            resultset.Results.Add(result);

            // The set that was passed in is modified in place and also returned, so callers can
            // either chain the call or ignore the return value.
            return resultset;
        }

        /// <summary>
        /// Builds the results for a stored insulation measurement, with every value read from
        /// data.Wire2 and fixed RISO_* identificators. It prepends a header, limit and verdict,
        /// then follows the same rules as the automatic-point block. It appends capacity and a
        /// timestamp at the end, for 27 entries in total.
        /// </summary>
        private ResultSet Generate_RISO(RISO data, ResultSet resultset)
        {
            NumericResultFormat pricessed_result;
            string OverflowString = null;

            // The test voltage comes from Wire2.Un, so the range table and overflow text follow
            // the voltage stored with the measurement.
            NumericResultRangeFormat[] format_array = RisoRanges(data.Wire2.Un, out OverflowString);

            Result result = new Result();

            result.Identificator = ResultIdentificator.RISO;
            // The header entry holds the string form of ResultIdentificator.function, not a
            // measured value.
            result.Value = ResultIdentificator.function.ToString();

            resultset.Results.Add(result);

            result = new Result();

            result.Identificator = ResultIdentificator.RISO_LIMIT;
            // The same Limit flag is printed as YES or NO here and also decides below whether a
            // verdict is shown.
            result.Value = data.Wire2.Limit ? "YES" : "NO";

            resultset.Results.Add(result);

            result = new Result();

            result.Identificator = ResultIdentificator.RISO_VERDICT;

            // This is the same verdict rule as in the point block: no limit, or an unrecognised
            // verdict, gives "---".
            if (!data.Wire2.Limit)
            {
                result.Value = "---";
            }
            else
            {
                switch (data.Wire2.verdict)
                {
                    case Verdict.OK:
                        result.Value = "GOOD";
                        break;

                    case Verdict.NOT_OK:
                        result.Value = "BAD";
                        break;

                    default:
                        result.Value = "---";
                        break;
                }
            }

            resultset.Results.Add(result);

            // Riso
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_RISO;

            if (!float.IsNaN(data.Wire2.Riso))
            {
                pricessed_result = Format(format_array, data.Wire2.Riso);

                // An overflowing Riso shows the voltage ceiling text chosen from Wire2.Un.
                if (pricessed_result.Value == "OFL" || pricessed_result.Value.Contains(">"))
                {
                    result.Value = OverflowString;
                }
                else
                {
                    result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);


            // RA
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_RA;

            if (!float.IsNaN(data.Wire2.RA))
            {
                // RA is read from the record here. It uses the voltage table with no overflow
                // substitution.
                pricessed_result = Format(format_array, data.Wire2.RA);


                result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            // UN
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_UN;
            // Un is printed as a whole number of volts.
            result.Value = data.Wire2.Un.ToString() + " V";

            resultset.Results.Add(result);


            // Uiso
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_UISO;

            if (!float.IsNaN(data.Wire2.Uiso))
            {
                pricessed_result = Format(Ranges.RisoUisoRanges, data.Wire2.Uiso);

                result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
            }
            else
            {
                result.Value = "---";
            }

            resultset.Results.Add(result);

            // RT1
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_RISO_t1;
            if (!float.IsNaN(data.Wire2.RT1_ISO))
            {
                // The three timed resistances share the Riso table and its overflow substitution.
                pricessed_result = Format(format_array, data.Wire2.RT1_ISO);


                if (pricessed_result.Value == "OFL" || pricessed_result.Value.Contains(">"))
                {
                    result.Value = OverflowString;
                }
                else
                {
                    result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            // RT2
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_RISO_t2;
            if (!float.IsNaN(data.Wire2.RT2_ISO))
            {
                pricessed_result = Format(format_array, data.Wire2.RT2_ISO);


                if (pricessed_result.Value == "OFL" || pricessed_result.Value.Contains(">"))
                {
                    result.Value = OverflowString;
                }
                else
                {
                    result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }

            resultset.Results.Add(result);

            //RT3
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_RISO_t3;

            if (!float.IsNaN(data.Wire2.RT3_ISO))
            {
                pricessed_result = Format(format_array, data.Wire2.RT3_ISO);


                if (pricessed_result.Value == "OFL" || pricessed_result.Value.Contains(">"))
                {
                    result.Value = OverflowString;
                }
                else
                {
                    result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }

            resultset.Results.Add(result);

            // AB1 DAR
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_AB1;

            if (!float.IsNaN(data.Wire2.coefficientAb1Dar))
            {
                // The absorption flag stored in Wire2 chooses between the AB1/AB2 and DAR/PI pairs
                // for the two shared coefficient fields. The pair not selected shows "---".
                if (data.Wire2.absorption_flag == Absorption_FLAG.AB1_AB2)
                {
                    pricessed_result = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb1Dar);
                    result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
                }
                else
                {
                    result.Value = "---";
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            // AB2 Pi
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_AB2;

            if (!float.IsNaN(data.Wire2.coefficientAb2Pi))
            {
                if (data.Wire2.absorption_flag == Absorption_FLAG.AB1_AB2)
                {
                    pricessed_result = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb2Pi);
                    result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
                }
                else
                {
                    result.Value = "---";
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            // DAR
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_DAR;

            if (!float.IsNaN(data.Wire2.coefficientAb1Dar))
            {
                if (data.Wire2.absorption_flag == Absorption_FLAG.DAR_PI)
                {
                    pricessed_result = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb1Dar);
                    result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
                }
                else
                {
                    result.Value = "---";
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            // PI
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_PI;

            if (!float.IsNaN(data.Wire2.coefficientAb2Pi))
            {
                if (data.Wire2.absorption_flag == Absorption_FLAG.DAR_PI)
                {
                    pricessed_result = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb2Pi);
                    result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
                }
                else
                {
                    result.Value = "---";
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            // Iiso
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_IISO;
            if (!float.IsNaN(data.Wire2.IISO))
            {
                pricessed_result = Format(Ranges.CurrentRanges, data.Wire2.IISO);
                result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);


            // Ciso
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_CISO;
            if (!float.IsNaN(data.Wire2.CISO))
            {
                pricessed_result = Format(Ranges.CapRanges, data.Wire2.CISO);

                // An underflowing capacitance becomes "< 1 nF".
                if (pricessed_result.Value == "UFL")
                {
                    pricessed_result.Value = "< 1";
                    pricessed_result.Unit = "nF";
                }

                result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);


            // Liso
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_LISO;
            if (!float.IsNaN(data.Wire2.LISO))
            {
                pricessed_result = Format(Ranges.RisoWireLengthRanges, data.Wire2.LISO);

                if (pricessed_result.Value == "UFL")
                {
                    // An underflowing length becomes "< 1 m".
                    pricessed_result.Value = "< 1";
                    pricessed_result.Unit = "m";
                }
                result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);


            // Tiso
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_TISO;

            if (!float.IsNaN(data.Wire2.TISO))
            {
                pricessed_result = Format(Ranges.RisoTimeRanges, data.Wire2.TISO);
                result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            // TPiso
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_TPISO;

            if (!float.IsNaN(data.Wire2.TPISO))
            {
                // The temperature appears only when Temp_Flag is set.
                if (data.Wire2.Temp_Flag)
                {
                    pricessed_result = Format(Ranges.TemperatureCelsiusRanges, data.Wire2.TPISO);
                    result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
                }
                else
                {
                    result.Value = "---";
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            // UNiso
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_UNISO;

            if (!float.IsNaN(data.Wire2.UNISO))
            {
                pricessed_result = Format(Ranges.RisoUnRanges, data.Wire2.UNISO);

                // An underflowing UNISO is shown as "---".
                if (pricessed_result.Value == "UFL")
                {
                    result.Value = "---";
                }
                else
                {
                    result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            // Tmeas
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_TMEAS;

            // T0_Riso fills the measurement-time entry. Like Tmeas in the point block, it is
            // formatted without a NaN check.
            pricessed_result = Format(Ranges.RisoTimeRanges, data.Wire2.T0_Riso);
            result.Value = pricessed_result.Value + " " + pricessed_result.Unit;

            resultset.Results.Add(result);

            // Noise
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_NOISE;

            if (data.Wire2.Noise)
            {
                result.Value = "YES";
            }
            else
            {
                result.Value = "NO";
            }
            resultset.Results.Add(result);

            // LimitI
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_LIMITI;
            if (data.Wire2.LimitI)
            {
                result.Value = "YES";
            }
            else
            {
                result.Value = "NO";
            }
            resultset.Results.Add(result);

            // HILE
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_HILE;
            // HILE here comes from the overflow field of Wire2.
            if (data.Wire2.overflow)
            {
                result.Value = "YES";
            }
            else
            {
                result.Value = "NO";
            }
            resultset.Results.Add(result);

            // AC/DC
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_ACDC;
            if (data.Wire2.isDc)
            {
                result.Value = "DC";
            }
            else
            {
                result.Value = "AC";
            }
            resultset.Results.Add(result);

            // CAPACITY
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_CAPACITY;
            // Capacity is formatted with the Cx table without a NaN check. An underflow shows
            // "---" instead of a bound, unlike CISO above.
            pricessed_result = Format(Ranges.CxRanges, data.Wire2.Capacity);
            if (pricessed_result.Value == "UFL")
            {
                result.Value = "---";
            }
            else
            {
                result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
            }

            resultset.Results.Add(result);

            //TIME
            result = new Result();
            result.Identificator = ResultIdentificator.RISO_TIME;
            // TimeStamp is read as seconds after 1970-01-01 00:00:00. For example, 86400 becomes
            // 1970-01-02 00:00:00. No time-zone conversion is applied, so the result is shown
            // exactly as offset from that base.
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
            dt = dt.AddSeconds(Convert.ToDouble(data.Wire2.TimeStamp));
            // Convert.ToString on a DateTime uses the current culture, so the date and time layout
            // of this entry depends on the machine's regional settings.
            result.Value = Convert.ToString(dt);
            resultset.Results.Add(result);

            return resultset;

        }

        /// <summary>
        /// Builds the continuity block: header, limit, verdict, R, RA, RF, RR, noise, temperature
        /// and time, which is ten entries. Everything is read directly from the RCONT record. No
        /// voltage-dependent table is involved, so there is no overflow text substitution.
        /// </summary>
        private ResultSet Generate_RCONT(MIC.MIC10k1.RCONT data, ResultSet resultset)
        {
            NumericResultFormat pricessed_result;

            Result result = new Result();

            result.Identificator = ResultIdentificator.RCONT;
            result.Value = ResultIdentificator.function.ToString();

            resultset.Results.Add(result);
            result = new Result();

            result.Identificator = ResultIdentificator.RCONT_LIMIT;
            // The limit is printed as YES or NO and also gates the verdict, following the same
            // rule as the insulation blocks.
            result.Value = data.Limit ? "YES" : "NO";

            resultset.Results.Add(result);
            result = new Result();

            result.Identificator = ResultIdentificator.RCONT_VERDICT;

            if (!data.Limit)
            {
                result.Value = "---";
            }
            else
            {
                switch (data.verdict)
                {
                    case Verdict.OK:
                        result.Value = "GOOD";
                        break;

                    case Verdict.NOT_OK:
                        result.Value = "BAD";
                        break;

                    default:
                        result.Value = "---";
                        break;
                }
            }

            resultset.Results.Add(result);

            result = new Result();
            result.Identificator = ResultIdentificator.RCONT_R;
            // R, RA, RF and RR all use the continuity resistance table. Whatever Format returns,
            // including any overflow marker, is shown with its unit.
            if (!float.IsNaN(data.R))
            {
                pricessed_result = Format(Ranges.RcontRanges, data.R);

                result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //RA
            result = new Result();
            result.Identificator = ResultIdentificator.RCONT_RA;
            if (!float.IsNaN(data.RA))
            {
                pricessed_result = Format(Ranges.RcontRanges, data.RA);
                result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            // RF
            result = new Result();
            result.Identificator = ResultIdentificator.RCONT_RF;
            if (!float.IsNaN(data.RF))
            {
                pricessed_result = Format(Ranges.RcontRanges, data.RF);
                result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //RR
            result = new Result();
            result.Identificator = ResultIdentificator.RCONT_RR;
            if (!float.IsNaN(data.RR))
            {
                pricessed_result = Format(Ranges.RcontRanges, data.RR);

                result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //Noise
            result = new Result();
            result.Identificator = ResultIdentificator.RCONT_NOISE;
            // Noise is shown as a YES/NO flag.
            result.Value = data.Noise ? "YES" : "NO";

            resultset.Results.Add(result);

            // Temp
            result = new Result();
            result.Identificator = ResultIdentificator.RCONT_TEMP;
            // Only Temp_Flag gates the temperature. TEMP is not checked for NaN, so a set flag
            // always sends the value to Format.
            if (data.Temp_Flag)
            {
                pricessed_result = Format(Ranges.TemperatureCelsiusRanges, data.TEMP);

                result.Value = pricessed_result.Value + " " + pricessed_result.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //TIME
            result = new Result();
            result.Identificator = ResultIdentificator.RCONT_TIME;
            // The timestamp is converted exactly as in the insulation record: seconds after the
            // 1970 base date, then the current-culture text form.
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
            dt = dt.AddSeconds(Convert.ToDouble(data.TimeStamp));

            result.Value = Convert.ToString(dt);
            resultset.Results.Add(result);

            return resultset;
        }

        /// <summary>
        /// Picks the insulation-resistance range table and matching overflow text for a test
        /// voltage. The thresholds are checked from the highest down, and the first match wins. For
        /// example, 4700 V fails every test above 4500 and returns Riso4500VRanges with "&gt;
        /// 18TΩ". Only exactly 10000 reaches the top table; 10001 or more passes the "&gt;= 9000"
        /// test and gets the 9000 V table.
        /// </summary>
        public NumericResultRangeFormat[] RisoRanges(float voltage, out string overFlowMessage)
        {
            NumericResultRangeFormat[] risoRanges = null;
            // The out parameter must be assigned on every path. It stays string.Empty when no
            // threshold matches.
            overFlowMessage = string.Empty;

            // This branch uses exact equality, unlike the ">=" tests below it.
            if (voltage == 10000)
            {
                risoRanges = Ranges.Riso10000VRanges;
                overFlowMessage = "> 40TΩ";
            }
            else if (voltage >= 9000)
            {
                risoRanges = Ranges.Riso9000VRanges;
                overFlowMessage = "> 36TΩ";
            }
            else if (voltage >= 8000)
            {
                risoRanges = Ranges.Riso8000VRanges;
                overFlowMessage = "> 32TΩ";
            }
            else if (voltage >= 7000)
            {
                risoRanges = Ranges.Riso7000VRanges;
                overFlowMessage = "> 28TΩ";
            }
            else if (voltage >= 6000)
            {
                risoRanges = Ranges.Riso6000VRanges;
                overFlowMessage = "> 24TΩ";
            }
            else if (voltage >= 5000)
            {
                risoRanges = Ranges.Riso5000VRanges;
                overFlowMessage = "> 20TΩ";
            }
            else if (voltage >= 4500)
            {
                risoRanges = Ranges.Riso4500VRanges;
                overFlowMessage = "> 18TΩ";
            }
            else if (voltage >= 4000)
            {
                risoRanges = Ranges.Riso4000VRanges;
                overFlowMessage = "> 16TΩ";
            }
            else if (voltage >= 3500)
            {
                risoRanges = Ranges.Riso3500VRanges;
                overFlowMessage = "> 14TΩ";
            }
            else if (voltage >= 3000)
            {
                risoRanges = Ranges.Riso3000VRanges;
                overFlowMessage = "> 12TΩ";
            }
            else if (voltage >= 2500)
            {
                risoRanges = Ranges.Riso2500VRanges;
                overFlowMessage = "> 10TΩ";
            }
            else if (voltage >= 2000)
            {
                risoRanges = Ranges.Riso2000VRanges;
                overFlowMessage = ">8TΩ";
            }
            else if (voltage >= 1500)
            {
                risoRanges = Ranges.Riso1500VRanges;
                overFlowMessage = ">6TΩ";
            }
            else if (voltage >= 1000)
            {
                risoRanges = Ranges.Riso1000VRanges;
                overFlowMessage = ">4TΩ";
            }
            else if (voltage >= 750)
            {
                risoRanges = Ranges.Riso750VRanges;
                overFlowMessage = ">3TΩ";
            }
            else if (voltage >= 500)
            {
                risoRanges = Ranges.Riso500VRanges;
                overFlowMessage = ">2TΩ";
            }
            else if (voltage >= 250)
            {
                risoRanges = Ranges.Riso250VRanges;
                overFlowMessage = ">1TΩ";
            }
            else if (voltage >= 100)
            {
                risoRanges = Ranges.Riso100VRanges;
                overFlowMessage = ">400GΩ";
            }
            else if (voltage >= 50)
            {
                risoRanges = Ranges.Riso50VRanges;
                overFlowMessage = ">200GΩ";
            }

            // For voltages below 50 no branch matches, so the method returns null together with
            // the empty overflow text.
            return risoRanges;
        }
    }
}
