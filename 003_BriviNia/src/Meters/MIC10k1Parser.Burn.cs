/*
 * Turns one decoded insulation-resistance (RISO) measurement into display rows: each row is a
 * Result pairing a ResultIdentificator with a text value, appended to the caller's ResultSet.
 * Generate_Burn reads a BURN_RISO record, mostly its Wire2 block, and tags rows with fixed
 * BURNRISO_* identifiers. Generate_BURN_DD reads a RISOpoint and takes every identifier and
 * several context values (nominal voltage, R.A., limit flag, absorption mode) from its caller.
 * Both first build one resistance range table from the nominal voltage and reuse it for every
 * resistance-type row. Numbers pass through Format with a range table, NaN becomes "---", flags
 * become "YES"/"NO", and both return the same ResultSet they were given.
 */
using BriviNia.Meters.Parsers;
using static BriviNia.Structures.Base.MemoryStructure;
using System;
using Helpers;
using BriviNia.Meters.MIC;
using BriviNia.Meters.MIC.MIC10k1;
using BriviNia.Structures.Base;
namespace BriviNia.Meters
{
    partial class MIC10k1Parser : ParserBase
    {
        /// <summary>
        /// Appends one row per measured quantity, in a fixed order, to resultset.Results and
        /// returns that same instance. Rows that depend on a mode are still appended, holding
        /// "---", when their mode is not active.
        /// </summary>
        private ResultSet Generate_Burn(BURN_RISO data, ResultSet resultset)
        {
            NumericResultFormat tmpNumeric;
            string riso_overflow;
            // RisoRanges picks the resistance scale for the nominal test voltage Un and also
            // returns, through riso_overflow, the text shown for out-of-range resistances. The
            // Riso, R.A. and Rt1 to Rt3 rows reuse this table.
            NumericResultRangeFormat[] rangeRiso = RisoRanges(data.Wire2.Un, out riso_overflow);

            //   BURN-RISO O.K.
            Result result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO;
            // The value is the name text of the enum member ResultIdentificator.function, not
            // anything read from data, so this row is constant for every record.
            result.Value = ResultIdentificator.function.ToString();
            resultset.Results.Add(result);

            //   Prueba Limitada?
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_LIMIT;
            // The Limit flag decides two rows: this YES/NO row and the verdict row that follows.
            result.Value = data.Wire2.Limit ? "YES" : "NO";
            resultset.Results.Add(result);

            //   Limited Test Result?
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_VERDICT;
            // A verdict is reported only for a limited test. When Limit is false the stored
            // verdict is ignored and "---" is written.
            if (data.Wire2.Limit)
            {
                switch (data.Wire2.verdict)
                {
                    case Verdict.OK:
                        result.Value = "GOOD";
                        break;
                    case Verdict.NOT_OK:
                        result.Value = "BAD";
                        break;
                    // Any verdict other than OK or NOT_OK, such as a "not evaluated" state, falls
                    // through to "---".
                    default:
                        result.Value = "---";
                        break;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   Terminación Zum?  Después de la medida
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_LN;
            string daResult = "NO";
            // B0 is read from the record itself rather than from Wire2, and only an exact true
            // gives "YES".
            if (data.B0 == true) daResult = "YES";
            result.Value = daResult;
            resultset.Results.Add(result);

            //   Riso	
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_RISO;
            // NaN marks a value the record does not carry. Checking it first means Format is never
            // called for it, and the row shows "---".
            if (!float.IsNaN(data.Wire2.Riso))
            {
                tmpNumeric = Format(rangeRiso, data.Wire2.Riso);
                // Format signals that the value is above the table by returning "OFL" or a value
                // prefixed with ">". Either case is replaced by the overflow text from RisoRanges,
                // so the row shows that text instead of a number and unit.
                if (tmpNumeric.Value == "OFL" || tmpNumeric.Value.Contains(">"))
                {
                    result.Value = riso_overflow;
                }
                else
                {
                    result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   R.A.	
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_RA;
            if (!float.IsNaN(data.Wire2.RA))
            {
                // R.A. is scaled with the same voltage-dependent table as Riso, but whatever
                // Format returns, overflow markers included, is shown unchanged.
                tmpNumeric = Format(rangeRiso, data.Wire2.RA);
                result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   U/N	
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_UN;
            // Un is printed as its raw number with a volt suffix and no range scaling, e.g. Un =
            // 500 gives "500 V".
            result.Value = data.Wire2.Un.ToString() + " V";
            resultset.Results.Add(result);

            //   Uiso	
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_UISO;
            if (!float.IsNaN(data.Wire2.Uiso))
            {
                // Uiso, the test voltage actually measured, has its own range table, independent
                // of the nominal voltage.
                tmpNumeric = Format(Ranges.RisoUisoRanges, data.Wire2.Uiso);
                result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   Rt1 (ISO)	
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_Rt1ISO;
            // Rt1, Rt2 and Rt3 are formatted and checked for overflow exactly like Riso, so every
            // resistance row shows the same overflow text.
            if (!float.IsNaN(data.Wire2.RT1_ISO))
            {
                tmpNumeric = Format(rangeRiso, data.Wire2.RT1_ISO);
                if (tmpNumeric.Value == "OFL" || tmpNumeric.Value.Contains(">"))
                {
                    result.Value = riso_overflow;
                }
                else
                {
                    result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   Rt2 (ISO)	
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_Rt2ISO;
            if (!float.IsNaN(data.Wire2.RT2_ISO))
            {
                tmpNumeric = Format(rangeRiso, data.Wire2.RT2_ISO);
                if (tmpNumeric.Value == "OFL" || tmpNumeric.Value.Contains(">"))
                {
                    result.Value = riso_overflow;
                }
                else
                {
                    result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   Rt3 (ISO)	
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_Rt3ISO;
            if (!float.IsNaN(data.Wire2.RT3_ISO))
            {
                tmpNumeric = Format(rangeRiso, data.Wire2.RT3_ISO);
                if (tmpNumeric.Value == "OFL" || tmpNumeric.Value.Contains(">"))
                {
                    result.Value = riso_overflow;
                }
                else
                {
                    result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   Ab1	
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_AB1;
            if (!float.IsNaN(data.Wire2.coefficientAb1Dar))
            {
                // The stored coefficientAb1Dar holds either Ab1 or DAR, depending on
                // absorption_flag. The value is shown under the Ab1 label only in AB1_AB2 mode,
                // and under the DAR label only in DAR_PI mode. The other label gets "---", so one
                // number never appears as both.
                if (data.Wire2.absorption_flag == Absorption_FLAG.AB1_AB2)
                {
                    tmpNumeric = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb1Dar);
                    result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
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

            //   Ab2	
            result = new Result();
            // The DAR and PI rows below read the same two fields, so for one record each field
            // appears under exactly one of its two labels.
            result.Identificator = ResultIdentificator.BURNRISO_AB2;
            if (!float.IsNaN(data.Wire2.coefficientAb2Pi))
            {
                // coefficientAb2Pi holds either Ab2 or PI, in the same way. It is labelled Ab2
                // only when the flag is AB1_AB2.
                if (data.Wire2.absorption_flag == Absorption_FLAG.AB1_AB2)
                {
                    tmpNumeric = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb2Pi);
                    result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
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

            //   DAR	
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_DAR;
            if (!float.IsNaN(data.Wire2.coefficientAb1Dar))
            {
                // coefficientAb1Dar is shown here only when absorption_flag is DAR_PI. In AB1_AB2
                // mode it was already shown as Ab1 and this row stays "---".
                if (data.Wire2.absorption_flag == Absorption_FLAG.DAR_PI)
                {
                    tmpNumeric = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb1Dar);
                    result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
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

            //   PI	
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_PI;
            if (!float.IsNaN(data.Wire2.coefficientAb2Pi))
            {
                // Same rule for coefficientAb2Pi: it is labelled PI only in DAR_PI mode and Ab2
                // only in AB1_AB2 mode. Any other flag value leaves all four absorption rows
                // "---".
                if (data.Wire2.absorption_flag == Absorption_FLAG.DAR_PI)
                {
                    tmpNumeric = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb2Pi);
                    result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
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

            //   I/ISO	
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_IISO;
            if (!float.IsNaN(data.Wire2.IISO))
            {
                // The leakage current is scaled with the shared current table, so its unit prefix
                // comes from Format.
                tmpNumeric = Format(Ranges.CurrentRanges, data.Wire2.IISO);
                result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   C/ISO	
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_CISO;
            if (!float.IsNaN(data.Wire2.CISO))
            {
                tmpNumeric = Format(Ranges.CapRanges, data.Wire2.CISO);
                // An underflow from the capacitance table is rewritten as a readable bound. For
                // example, a value below the table's lowest range gives "< 1 nF" instead of "UFL".
                if (tmpNumeric.Value == "UFL")
                {
                    tmpNumeric.Value = "< 1";
                    tmpNumeric.Unit = "nF";
                }
                result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   L/ISO	
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_LISO;
            if (!float.IsNaN(data.Wire2.LISO))
            {
                tmpNumeric = Format(Ranges.RisoWireLengthRanges, data.Wire2.LISO);
                // Cable length gets the same underflow treatment, so a very short cable reads "< 1
                // m".
                if (tmpNumeric.Value == "UFL")
                {
                    tmpNumeric.Value = "< 1";
                    tmpNumeric.Unit = "m";
                }
                result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   T/ISO	
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_TISO;
            if (!float.IsNaN(data.Wire2.TISO))
            {
                // T/ISO and the T-Meas row below share the RISO time table.
                tmpNumeric = Format(Ranges.RisoTimeRanges, data.Wire2.TISO);
                result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   TP/ISO	
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_TPISO;
            if (!float.IsNaN(data.Wire2.TPISO))
            {
                // A temperature is shown only when Temp_Flag is true. Otherwise the stored TPISO
                // is ignored even if it is not NaN.
                if (data.Wire2.Temp_Flag == true)
                {
                    tmpNumeric = Format(Ranges.TemperatureCelsiusRanges, data.Wire2.TPISO);
                    result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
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

            //   UN/ISO	
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_UNISO;
            if (!float.IsNaN(data.Wire2.UNISO))
            {
                tmpNumeric = Format(Ranges.RisoUnRanges, data.Wire2.UNISO);
                // Unlike C/ISO and L/ISO, an underflowing UN/ISO is not turned into a bound: the
                // row is blanked to "---".
                if (tmpNumeric.Value == "UFL")
                {
                    result.Value = "---";
                }
                else
                {
                    result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   T-Meas	
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_TMEAS;
            // T0_Riso is formatted with no NaN check, so this row always carries whatever text
            // Format returns.
            tmpNumeric = Format(Ranges.RisoTimeRanges, data.Wire2.T0_Riso);
            result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
            resultset.Results.Add(result);

            //   Noise	
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_NOISE;
            // daResult is reused from the B0 row and reset to "NO" before each flag row, so no
            // earlier value carries over.
            daResult = "NO";
            if (data.Wire2.Noise == true) daResult = "YES";
            result.Value = daResult;
            resultset.Results.Add(result);

            //   Limit.I"
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_LIMITI;
            daResult = "NO";
            if (data.Wire2.LimitI == true) daResult = "YES";
            result.Value = daResult;
            resultset.Results.Add(result);

            //   HILE (Overflow)	
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_HILE;
            daResult = "NO";
            // The overflow flag is reported under the HILE identifier.
            if (data.Wire2.overflow == true) daResult = "YES";
            result.Value = daResult;
            resultset.Results.Add(result);

            //   DC/AC	
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_ACDC;
            // Only isDc == true gives "DC"; false gives "AC".
            if (data.Wire2.isDc == true)
            {
                result.Value = "DC";
            }
            else
            {
                result.Value = "AC";
            }
            resultset.Results.Add(result);

            //   Cx?
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_CAPACITY;
            // Capacity has no NaN check. An underflow from the Cx table is shown as "---", not as
            // a "< 1" bound.
            tmpNumeric = Format(Ranges.CxRanges, data.Wire2.Capacity);
            if (tmpNumeric.Value == "UFL")
            {
                result.Value = "---";
            }
            else
            {
                result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
            }
            resultset.Results.Add(result);

            //   Time	
            result = new Result();
            result.Identificator = ResultIdentificator.BURNRISO_TIME;
            // TimeStamp is read as seconds since 1970-01-01 00:00:00, so TimeStamp = 86400 yields
            // 1970-01-02 00:00:00. The DateTime has an unspecified kind, and ToString uses the
            // current culture's format.
            DateTime day = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(data.Wire2.TimeStamp));
            result.Value = day.ToString();
            resultset.Results.Add(result);

            // The same ResultSet that was passed in is returned, now holding all the rows appended
            // above.
            return resultset;
        }

        /// <summary>
        /// Same layout as Generate_Burn, but every identifier comes from the caller, so one routine
        /// can fill different identifier sets from a RISOpoint. UN, RA, limit and absorption_FLAG
        /// come from the caller rather than from data, and BURN, DD and isBurn fill one extra row.
        /// No limit, LN, Cx or time rows are produced here.
        /// </summary>
        private ResultSet Generate_BURN_DD(RISOpoint data, ResultSet resultset, Absorption_FLAG absorption_FLAG, UInt16 UN, float RA, bool limit, ResultIdentificator Verdict_IDN, ResultIdentificator Riso_IDN, ResultIdentificator Uiso_IDN, ResultIdentificator RA_IDN, ResultIdentificator UN_IDN, ResultIdentificator RT1_IDN, ResultIdentificator RT2_IDN, ResultIdentificator RT3_IDN, ResultIdentificator AB1_IDN, ResultIdentificator AB2_IDN, ResultIdentificator PI_IDN, ResultIdentificator DAR_IDN, ResultIdentificator Iiso_IDN, ResultIdentificator Ciso_IDN, ResultIdentificator Liso_IDN, ResultIdentificator Tiso_IDN, ResultIdentificator TPiso_IDN, ResultIdentificator UNiso_IDN, ResultIdentificator Tmeas_IDN, ResultIdentificator Noise_IDN, ResultIdentificator LimitI_IDN, ResultIdentificator HILE_IDN, ResultIdentificator ACDC_IDN, ResultIdentificator Burn_DD_IDN, bool BURN, float DD, bool isBurn)
        {
            NumericResultFormat tmpNumeric;
            string riso_overflow;
            // The resistance table and overflow text come from the caller's UN, not from any
            // voltage in data.
            NumericResultRangeFormat[] rangeRiso = RisoRanges(UN, out riso_overflow);

            Result result = new Result();
            result.Identificator = Verdict_IDN;
            // The caller's limit flag, not a field of data, decides whether data.verdict is
            // reported.
            if (limit)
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
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            // Burn_DD_IDN gets one of two meanings. When isBurn is true it is the BURN flag as
            // YES/NO and DD is ignored. When false it is the DD coefficient, formatted with the DD
            // table, and BURN is ignored.
            if(isBurn == true)
            {
                result = new Result();
                result.Identificator = Burn_DD_IDN;
                string burnResult = "NO";
                if (BURN == true) burnResult = "YES";
                result.Value = burnResult;
                resultset.Results.Add(result);
            }
            else
            {
                result = new Result();
                result.Identificator = Burn_DD_IDN;
                // A NaN DD yields "---" without calling Format, the same rule as the other numeric
                // rows.
                if (!float.IsNaN(DD))
                {
                    tmpNumeric = Format(Ranges.CoefficientDDRanges, DD);
                    result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
                }
                else
                {
                    result.Value = "---";
                }
                resultset.Results.Add(result);
            }

            //   Riso	
            result = new Result();
            result.Identificator = Riso_IDN;
            if (!float.IsNaN(data.Riso))
            {
                tmpNumeric = Format(rangeRiso, data.Riso);
                // The same overflow replacement as in Generate_Burn: "OFL" or a ">"-prefixed value
                // becomes riso_overflow.
                if (tmpNumeric.Value == "OFL" || tmpNumeric.Value.Contains(">"))
                {
                    result.Value = riso_overflow;
                }
                else
                {
                    result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   R.A.	
            result = new Result();
            result.Identificator = RA_IDN;
            // R.A. comes from the RA parameter and uses the UN-based table. Format's output is
            // shown without overflow replacement.
            if (!float.IsNaN(RA))
            {
                tmpNumeric = Format(rangeRiso, RA);
                result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   U/N	
            result = new Result();
            result.Identificator = UN_IDN;
            // UN is a UInt16 printed raw, e.g. UN = 1000 gives "1000 V".
            result.Value = UN.ToString() + " V";
            resultset.Results.Add(result);

            //   Uiso	
            result = new Result();
            result.Identificator = Uiso_IDN;
            if (!float.IsNaN(data.Uiso))
            {
                tmpNumeric = Format(Ranges.RisoUisoRanges, data.Uiso);
                result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   Rt1 (ISO)	
            result = new Result();
            result.Identificator = RT1_IDN;
            // Rt1 to Rt3 repeat the Riso handling, including the shared overflow text.
            if (!float.IsNaN(data.Rt1))
            {
                tmpNumeric = Format(rangeRiso, data.Rt1);
                if (tmpNumeric.Value == "OFL" || tmpNumeric.Value.Contains(">"))
                {
                    result.Value = riso_overflow;
                }
                else
                {
                    result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   Rt2 (ISO)	
            result = new Result();
            result.Identificator = RT2_IDN;
            if (!float.IsNaN(data.Rt2))
            {
                tmpNumeric = Format(rangeRiso, data.Rt2);
                if (tmpNumeric.Value == "OFL" || tmpNumeric.Value.Contains(">"))
                {
                    result.Value = riso_overflow;
                }
                else
                {
                    result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   Rt3 (ISO)	
            result = new Result();
            result.Identificator = RT3_IDN;
            if (!float.IsNaN(data.Rt3))
            {
                tmpNumeric = Format(rangeRiso, data.Rt3);
                if (tmpNumeric.Value == "OFL" || tmpNumeric.Value.Contains(">"))
                {
                    result.Value = riso_overflow;
                }
                else
                {
                    result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   Ab1	
            result = new Result();
            result.Identificator = AB1_IDN;
            if (!float.IsNaN(data.coefficientAb1Dar))
            {
                // The absorption mode comes from the absorption_FLAG parameter. It decides whether
                // the two coefficient fields appear as Ab1/Ab2 or as DAR/PI, and the other pair of
                // rows gets "---".
                if (absorption_FLAG == Absorption_FLAG.AB1_AB2)
                {
                    tmpNumeric = Format(Ranges.AbsorptionCoefRanges, data.coefficientAb1Dar);
                    result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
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

            //   Ab2	
            result = new Result();
            result.Identificator = AB2_IDN;
            if (!float.IsNaN(data.coefficientAb2Pi))
            {
                if (absorption_FLAG == Absorption_FLAG.AB1_AB2)
                {
                    tmpNumeric = Format(Ranges.AbsorptionCoefRanges, data.coefficientAb2Pi);
                    result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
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

            //   DAR	
            result = new Result();
            result.Identificator = DAR_IDN;
            if (!float.IsNaN(data.coefficientAb1Dar))
            {
                // DAR and PI reuse coefficientAb1Dar and coefficientAb2Pi, shown only in DAR_PI
                // mode, so each number appears under just one label.
                if (absorption_FLAG == Absorption_FLAG.DAR_PI)
                {
                    tmpNumeric = Format(Ranges.AbsorptionCoefRanges, data.coefficientAb1Dar);
                    result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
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

            //   PI	
            result = new Result();
            result.Identificator = PI_IDN;
            if (!float.IsNaN(data.coefficientAb2Pi))
            {
                if (absorption_FLAG == Absorption_FLAG.DAR_PI)
                {
                    tmpNumeric = Format(Ranges.AbsorptionCoefRanges, data.coefficientAb2Pi);
                    result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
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

            //   I/ISO	
            result = new Result();
            result.Identificator = Iiso_IDN;
            if (!float.IsNaN(data.Iiso))
            {
                tmpNumeric = Format(Ranges.CurrentRanges, data.Iiso);
                result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   C/ISO	
            result = new Result();
            result.Identificator = Ciso_IDN;
            if (!float.IsNaN(data.Ciso))
            {
                tmpNumeric = Format(Ranges.CapRanges, data.Ciso);
                // An underflowing capacitance becomes "< 1 nF", matching Generate_Burn.
                if (tmpNumeric.Value == "UFL")
                {
                    tmpNumeric.Value = "< 1";
                    tmpNumeric.Unit = "nF";
                }
                result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   L/ISO	
            result = new Result();
            result.Identificator = Liso_IDN;
            if (!float.IsNaN(data.Liso))
            {
                tmpNumeric = Format(Ranges.RisoWireLengthRanges, data.Liso);
                // An underflowing length becomes "< 1 m".
                if (tmpNumeric.Value == "UFL")
                {
                    tmpNumeric.Value = "< 1";
                    tmpNumeric.Unit = "m";
                }
                result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   T/ISO	
            result = new Result();
            result.Identificator = Tiso_IDN;
            if (!float.IsNaN(data.Tiso))
            {
                tmpNumeric = Format(Ranges.RisoTimeRanges, data.Tiso);
                result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   TP/ISO	
            result = new Result();
            result.Identificator = TPiso_IDN;
            if (!float.IsNaN(data.TPiso))
            {
                // data.Temp_Flag gates the temperature the same way Temp_Flag does in
                // Generate_Burn.
                if (data.Temp_Flag == true)
                {
                    tmpNumeric = Format(Ranges.TemperatureCelsiusRanges, data.TPiso);
                    result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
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

            //   UN/ISO	
            result = new Result();
            result.Identificator = UNiso_IDN;
            if (!float.IsNaN(data.UNiso))
            {
                tmpNumeric = Format(Ranges.RisoUnRanges, data.UNiso);
                // An underflowing UNiso is blanked to "---" rather than shown as a bound.
                if (tmpNumeric.Value == "UFL")
                {
                    result.Value = "---";
                }
                else
                {
                    result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
                }
            }
            else
            {
                result.Value = "---";
            }
            resultset.Results.Add(result);

            //   T-Meas	
            result = new Result();
            result.Identificator = Tmeas_IDN;
            // Tmeas is formatted without a NaN check, like T-Meas in Generate_Burn.
            tmpNumeric = Format(Ranges.RisoTimeRanges, data.Tmeas);
            result.Value = tmpNumeric.Value + " " + tmpNumeric.Unit;
            resultset.Results.Add(result);

            //   Noise	
            result = new Result();
            result.Identificator = Noise_IDN;
            string daResult = "NO";
            if (data.Noise == true) daResult = "YES";
            result.Value = daResult;
            resultset.Results.Add(result);

            //   Limit.I"
            result = new Result();
            result.Identificator = LimitI_IDN;
            daResult = "NO";
            if (data.LimitI == true) daResult = "YES";
            result.Value = daResult;
            resultset.Results.Add(result);

            //   HILE (Overflow)	
            result = new Result();
            result.Identificator = HILE_IDN;
            daResult = "NO";
            // The ovl flag fills the HILE row.
            if (data.ovl == true) daResult = "YES";
            result.Value = daResult;
            resultset.Results.Add(result);

            //   DC/AC	
            result = new Result();
            result.Identificator = ACDC_IDN;
            // Only isDC == true gives "DC"; anything else gives "AC".
            if (data.isDC == true)
            {
                result.Value = "DC";
            }
            else
            {
                result.Value = "AC";
            }
            resultset.Results.Add(result);

            // Returns the caller's ResultSet with the rows appended in the fixed order above.
            return resultset;
        }
    }
}
