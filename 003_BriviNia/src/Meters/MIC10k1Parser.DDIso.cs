/*
 * Turns one stored measurement record of type DD_RISO into display-ready Result entries and
 * appends them to a ResultSet, each entry pairing a ResultIdentificator with a text value.
 * Generate_DDISO branches on the record's Typ_riso. The two-wire branch formats every field
 * inline. Each multi-pair branch adds a header and a limit entry, then hands every measured pair
 * to Generate_BURN_DD along with the settings shared by the whole set and that pair's DD_n value,
 * and ends with capacity, a cable label and a timestamp. Numbers go through Format with a range
 * table chosen per quantity, and NaN or certain Format markers become "---". Output order follows
 * the order of the Add calls.
 */
using System;
using System.Linq;

using BriviNia.Meters.Parsers;
using BriviNia.Meters.MIC.MIC10k1;
using static BriviNia.Structures.Base.MemoryStructure;
using BriviNia.Structures.Base;


namespace BriviNia.Meters
{
    internal partial class MIC10k1Parser : ParserBase
    {       
        /// <summary>
        /// Appends entries to resultset and returns it. If Typ_riso matches none of the seven case
        /// labels, the switch runs no branch, nothing is added, and the caller's resultset comes
        /// back unchanged. In the multi-pair branches, each Generate_BURN_DD call's return value is
        /// assigned back to resultset before the next step. All later Adds and the final return
        /// therefore act on whatever object the last call handed back.
        /// </summary>
        private ResultSet Generate_DDISO(DD_RISO data, ResultSet resultset)
        {
            // Holds the latest Format output and is overwritten for each entry. Some branches
            // rewrite its Value and Unit before joining them, so read it only between its own
            // Format call and the matching Add.
            NumericResultFormat format;
            // One variable serves every entry, but a new Result is created before each one.
            // Setting Identificator or Value on the old instance without that new object would
            // change the entry already sitting in resultset.Results.
            Result result;
            // Set only in the two-wire branch, through RisoRanges' out parameter. It replaces
            // resistance readings whose formatted Value is "OFL" or contains ">", and is shown as
            // it is with no unit appended.
            string RisoMinor;
            // Range table that RisoRanges picks from the two-wire record's Un. Riso, RA and the
            // three Rt readings all use it, so these five values are scaled against the same
            // table.
            NumericResultRangeFormat[] minements;

            // Selects the record kind. Each branch reads only the sub-record that matches it
            // (Wire2, Auto_3Cable, Auto_4Cable, Auto_5Cable, Auto_3Wire, Auto_4Wire or Auto_5Wire)
            // plus the shared DD_n slots. Every branch ends in break, so branches never run into
            // one another.
            switch (data.Typ_riso) 
			{
				// Single-pair branch. Unlike the other branches, it formats each field here rather
				// than through Generate_BURN_DD. Its entry order is header, limit, verdict, DD
				// value, resistances, voltages, coefficients, current, capacitance, length, times,
				// temperature, flags, capacity and timestamp.
				case TYPE_RISO.Wire_2:
					// Writes a log line through the error channel every time a two-wire record is
					// converted. No other branch writes to ProgramLog.
					ProgramLog.LogError("Read Data: DD ISO");
					RisoMinor = null;
					// Must run before any resistance below is formatted. It supplies both the
					// table in minements and the replacement text in RisoMinor, and both depend on
					// the nominal voltage Un.
					minements = RisoRanges(data.Wire2.Un, out RisoMinor);

					// Header entry for the two-wire result. Its value is the text of
					// ResultIdentificator.function and does not come from the record.
					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO;
						result.Value = ResultIdentificator.function.ToString();
						resultset.Results.Add(result);

					result = new Result();
						// Shows the limit switch as "YES" or "NO" under BURNRISO_LIMIT. The
						// multi-pair branches show their limit under DDRISO_LIMIT instead.
						result.Identificator = ResultIdentificator.BURNRISO_LIMIT;
						result.Value = ((data.Wire2.Limit) ? "YES" : "NO");
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_VERDICT;
						// A verdict is shown only when Limit is set. Tracing the cases: Limit true
						// with OK gives "GOOD", with NOT_OK gives "BAD", and with any other
						// Verdict gives "---". Limit false gives "---" whatever verdict holds.
						if (data.Wire2.Limit)
						{
							switch(data.Wire2.verdict)
							{
								case Verdict.OK: result.Value = "GOOD"; break;
								case Verdict.NOT_OK: result.Value = "BAD"; break;
								default: result.Value = "---"; break;
							}
						}
						else
						{
							result.Value = "---";
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DD_DDISO;
						// Float fields from here on share a pattern. NaN means no value and
						// becomes "---" without calling Format. A real number goes to Format with
						// a table chosen for that quantity and is shown as Value, a space, then
						// Unit, so Value "5.0" with Unit u reads "5.0 u". Here DD_0 is the
						// two-wire DD value, scaled with CoefficientDDRanges.
						if (!float.IsNaN(data.DD_0))
						{
							format = Format(Ranges.CoefficientDDRanges, data.DD_0);
							result.Value = format.Value + " " + format.Unit;
						}
						else
						{
							result.Value = "---";
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_RISO;
						if (!float.IsNaN(data.Wire2.Riso))
						{
							// Riso is scaled with the table chosen from Un, not a fixed table.
							// Changing Un therefore changes the table and the replacement text
							// together.
							format = Format(minements, data.Wire2.Riso);

							// The test is an exact match on "OFL" or any ">" in the text. If
							// either holds, the entry shows RisoMinor alone, with no unit. For
							// example, a Value of "> 10" is replaced, while "10" keeps its Unit.
							if (format.Value == "OFL" || format.Value.Contains(">"))
							{
								result.Value = RisoMinor;
							}
							else
							{
								result.Value = format.Value + " " + format.Unit;
							}
						}
						else
						{
							result.Value = "---";
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_RA;
						if (!float.IsNaN(data.Wire2.RA))
						{
							// RA shares the Un-based table with Riso but skips the OFL and ">"
							// replacement. Whatever Format returns for it is shown together with
							// Unit.
							format = Format(minements, data.Wire2.RA);
							result.Value = format.Value + " " + format.Unit;
						}
						else
						{
							result.Value = "---";
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_UN;
						// Un is printed through its own ToString with a fixed " V" suffix. No
						// range table is used and there is no NaN test, so the raw stored value
						// always appears.
						result.Value = data.Wire2.Un.ToString() + " V";
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_UISO;
						if (!float.IsNaN(data.Wire2.Uiso))
						{
							// Uiso is scaled with RisoUisoRanges and is independent of the
							// Un-based table used for the resistances.
							format = Format(Ranges.RisoUisoRanges, data.Wire2.Uiso);
							result.Value = format.Value + " " + format.Unit;
						}
						else
						{
							result.Value = "---";
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_Rt1ISO;
						if (!float.IsNaN(data.Wire2.RT1_ISO))
						{
							// First timed reading. It follows the Riso rules exactly: same table,
							// the same "OFL" or ">" replacement by RisoMinor, and "---" for NaN.
							format = Format(minements, data.Wire2.RT1_ISO);

							if (format.Value == "OFL" || format.Value.Contains(">"))
							{
								result.Value = RisoMinor;
							}
							else
							{
								result.Value = format.Value + " " + format.Unit;
							}
						}
						else
						{
							result.Value = "---";
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_Rt2ISO;
						if (!float.IsNaN(data.Wire2.RT2_ISO))
						{
							// Second timed reading, using the same rules and table as Rt1 and
							// Riso.
							format = Format(minements, data.Wire2.RT2_ISO);

							if (format.Value == "OFL" || format.Value.Contains(">"))
							{
								result.Value = RisoMinor;
							}
							else
							{
								result.Value = format.Value + " " + format.Unit;
							}
						}
						else
						{
							result.Value = "---";
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_Rt3ISO;
						if (!float.IsNaN(data.Wire2.RT3_ISO))
						{
							// Third timed reading, again with the Riso rules. If the replacement
							// rule for resistances changes, all four copies (Riso, Rt1, Rt2, Rt3)
							// need the same edit.
							format = Format(minements, data.Wire2.RT3_ISO);

							if (format.Value == "OFL" || format.Value.Contains(">"))
							{
								result.Value = RisoMinor;
							}
							else
							{
								result.Value = format.Value + " " + format.Unit;
							}
						}
						else
						{
							result.Value = "---";
						}
						resultset.Results.Add(result);

					// The two stored coefficients feed two label pairs. With absorption_flag
					// AB1_AB2 they appear as AB1/AB2, and DAR/PI show "---". With DAR_PI the
					// same numbers appear as DAR/PI, and AB1/AB2 show "---". Any other flag value
					// leaves all four entries as "---". A NaN coefficient gives "---" under both
					// labels.
					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_AB1;
						if (!float.IsNaN(data.Wire2.coefficientAb1Dar))
						{
							if (data.Wire2.absorption_flag == Absorption_FLAG.AB1_AB2)
							{
								// All four coefficient entries format through
								// AbsorptionCoefRanges. Changing that table changes AB1, AB2, DAR
								// and PI together.
								format = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb1Dar);
								result.Value = format.Value + " " + format.Unit;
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

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_AB2;
						// Reads coefficientAb2Pi, the second stored coefficient, which the PI
						// entry below also reads. The NaN test runs before the flag test, so NaN
						// gives "---" whatever the flag says.
						if (!float.IsNaN(data.Wire2.coefficientAb2Pi))
						{
							if (data.Wire2.absorption_flag == Absorption_FLAG.AB1_AB2)
							{
								format = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb2Pi);
								result.Value = format.Value + " " + format.Unit;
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

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_DAR;
						// Same field as the AB1 entry above. With flag AB1_AB2 this entry shows
						// "---" even when the number is valid.
						if (!float.IsNaN(data.Wire2.coefficientAb1Dar))
						{
							if (data.Wire2.absorption_flag == Absorption_FLAG.DAR_PI)
							{
								format = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb1Dar);
								result.Value = format.Value + " " + format.Unit;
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

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_PI;
						if (!float.IsNaN(data.Wire2.coefficientAb2Pi))
						{
						    // Same field as the AB2 entry. Only one of the AB2 and PI entries can
						    // show a number for a given flag value.
						    if (data.Wire2.absorption_flag == Absorption_FLAG.DAR_PI)
							{
								format = Format(Ranges.AbsorptionCoefRanges, data.Wire2.coefficientAb2Pi);
								result.Value = format.Value + " " + format.Unit;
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

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_IISO;
						if (!float.IsNaN(data.Wire2.IISO))
						{
							// Insulation current is scaled with CurrentRanges. No marker
							// substitution is made, so any marker Format returns is shown with its
							// Unit.
							format = Format(Ranges.CurrentRanges, data.Wire2.IISO);

							result.Value = format.Value + " " + format.Unit;
						}
						else
						{
							result.Value = "---";
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_CISO;
						if (!float.IsNaN(data.Wire2.CISO))
						{
							format = Format(Ranges.CapRanges, data.Wire2.CISO);

							// When Format reports "UFL" for capacitance, Value and Unit are both
							// overwritten, so the entry reads "< 1 nF" instead of the marker. NaN
							// is handled earlier and still gives "---".
							if (format.Value == "UFL")
							{
								format.Value = "< 1";
								format.Unit = "nF";
							}

							result.Value = format.Value + " " + format.Unit;
						}
						else
						{
							result.Value = "---";
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_LISO;
						if (!float.IsNaN(data.Wire2.LISO))
						{
							// Length uses RisoWireLengthRanges. As with capacitance, a "UFL"
							// result is rewritten, here to "< 1 m".
							format = Format(Ranges.RisoWireLengthRanges, data.Wire2.LISO);

							if (format.Value == "UFL")
							{
								format.Value = "< 1";
								format.Unit = "m";
							}

							result.Value = format.Value + " " + format.Unit;
						}
						else
						{
							result.Value = "---";
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_TISO;
						if (!float.IsNaN(data.Wire2.TISO))
						{
							// Scaled with RisoTimeRanges, the same table used for the measuring
							// time T0_Riso further down.
							format = Format(Ranges.RisoTimeRanges, data.Wire2.TISO);
							result.Value = format.Value + " " + format.Unit;
						}
						else
						{
							result.Value = "---";
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_TPISO;
						if (!float.IsNaN(data.Wire2.TPISO))
						{
							// Temperature needs two conditions: a non-NaN value and Temp_Flag set.
							// If either fails, the entry is "---". For example, TPISO of 25 with
							// Temp_Flag false still shows "---".
							if (data.Wire2.Temp_Flag)
							{
								format = Format(Ranges.TemperatureCelsiusRanges, data.Wire2.TPISO);
								result.Value = format.Value + " " + format.Unit;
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

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_UNISO;
						if (!float.IsNaN(data.Wire2.UNISO))
						{
    						format = Format(Ranges.RisoUnRanges, data.Wire2.UNISO);

							// Unlike capacitance and length, a "UFL" result here is hidden as
							// "---" rather than rewritten into a "< 1" text.
							if (format.Value == "UFL")
							{
								result.Value = "---";
							}
							else
							{
								result.Value = format.Value + " " + format.Unit;
							}
						}
						else
						{
							result.Value = "---";
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_TMEAS;
						// T0_Riso has no NaN test. It always goes through Format, and the entry
						// always carries Format's Value and Unit.
						format = Format(Ranges.RisoTimeRanges, data.Wire2.T0_Riso);
						result.Value = format.Value + " " + format.Unit;
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_NOISE;
						// The three flags that follow (noise, LimitI and overflow) each map true
						// to "YES" and false to "NO". The HILE entry reads the overflow field.
						if (data.Wire2.Noise)
						{
							result.Value = "YES";
						}
						else
						{
							result.Value = "NO";
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_LIMITI;
						if (data.Wire2.LimitI)
						{
							result.Value = "YES";
						}
						else
						{
							result.Value = "NO";
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_HILE;
						if (data.Wire2.overflow)
						{
							result.Value = "YES";
						}
						else
						{
							result.Value = "NO";
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_ACDC;
						// isDc true gives "DC" and false gives "AC". Since it is a bool there is
						// no third state to show.
						if (data.Wire2.isDc)
						{
							result.Value = "DC";
						}
						else
						{
							result.Value = "AC";
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_CAPACITY;
						// Set-wide capacity is scaled with CxRanges. There is no NaN test, and a
						// "UFL" result becomes "---". Each multi-pair branch repeats this rule at
						// its end.
						format = Format(Ranges.CxRanges, data.Wire2.Capacity);
						if (format.Value == "UFL")
						{
							result.Value = "---";
						}
						else
						{
							result.Value = format.Value + " " + format.Unit;
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_TIME;
						// TimeStamp is read as seconds after the Unix epoch. The DateTime has Kind
						// Unspecified, so no time-zone conversion happens, and ToString uses the
						// current culture's format. For example, a TimeStamp of 60 gives one
						// minute past midnight of the epoch day. AddSeconds throws if the sum
						// falls outside DateTime's range.
						result.Value = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(data.Wire2.TimeStamp)).ToString();
						resultset.Results.Add(result);
					break;
				// All multi-pair branches share one shape: header, limit, one Generate_BURN_DD
				// call per pair, capacity, cable label and time. This branch has three pairs, L1G,
				// L2G and L3G, which take their DD values from DD_0, DD_1 and DD_2.
				case TYPE_RISO.AutoISO_5000_3Cable:
					result = new Result();
						// Header for the multi-pair results, under DDAUTOISO rather than the
						// two-wire DDRISO header. Its value is again the text of
						// ResultIdentificator.function.
						result.Identificator = ResultIdentificator.DDAUTOISO;
						result.Value = ResultIdentificator.function.ToString();
						resultset.Results.Add(result);

					result = new Result();
						// The limit flag is shown once for the whole set under DDRISO_LIMIT. The
						// same Limit value is also passed to every pair call below.
						result.Identificator = ResultIdentificator.DDRISO_LIMIT;
						result.Value = ((data.Auto_3Cable.Limit) ? "YES" : "NO");
						resultset.Results.Add(result);

					// Each call gets the pair's own sub-record and the settings common to the set:
					// absorption_flag, Un, RA and Limit. It then takes the 23 pair-specific
					// identifiers, the pair's DD identifier, a false, the pair's DD value and a
					// second false. The returned ResultSet replaces resultset.
					resultset = Generate_BURN_DD(data.Auto_3Cable.L1G, resultset, data.Auto_3Cable.absorption_flag, data.Auto_3Cable.Un, data.Auto_3Cable.RA, data.Auto_3Cable.Limit,
						ResultIdentificator.DDAUTOISO_RL1G_VERDICT, ResultIdentificator.DDAUTOISO_RL1G_RISO, ResultIdentificator.DDAUTOISO_RL1G_UISO, ResultIdentificator.DDAUTOISO_RL1G_RA, ResultIdentificator.DDAUTOISO_RL1G_UN,
						ResultIdentificator.DDAUTOISO_RL1G_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1G_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1G_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1G_AB1, ResultIdentificator.DDAUTOISO_RL1G_AB2,
						ResultIdentificator.DDAUTOISO_RL1G_PI, ResultIdentificator.DDAUTOISO_RL1G_DAR, ResultIdentificator.DDAUTOISO_RL1G_IISO, ResultIdentificator.DDAUTOISO_RL1G_CISO, ResultIdentificator.DDAUTOISO_RL1G_LISO,
						ResultIdentificator.DDAUTOISO_RL1G_TISO, ResultIdentificator.DDAUTOISO_RL1G_TPISO, ResultIdentificator.DDAUTOISO_RL1G_UNISO, ResultIdentificator.DDAUTOISO_RL1G_TMEAS, ResultIdentificator.DDAUTOISO_RL1G_NOISE,
						ResultIdentificator.DDAUTOISO_RL1G_LIMITI, ResultIdentificator.DDAUTOISO_RL1G_HILE, ResultIdentificator.DDAUTOISO_RL1G_ACDC, ResultIdentificator.DD_DDL1G, false, data.DD_0, false);

					// Arguments are positional, and most share the ResultIdentificator type, so
					// swapping two of them would compile and relabel values. Note that PI is
					// passed before DAR here. Keep every call aligned with Generate_BURN_DD's
					// parameter order.
					resultset = Generate_BURN_DD(data.Auto_3Cable.L2G, resultset, data.Auto_3Cable.absorption_flag, data.Auto_3Cable.Un, data.Auto_3Cable.RA, data.Auto_3Cable.Limit,
						ResultIdentificator.DDAUTOISO_RL2G_VERDICT, ResultIdentificator.DDAUTOISO_RL2G_RISO, ResultIdentificator.DDAUTOISO_RL2G_UISO, ResultIdentificator.DDAUTOISO_RL2G_RA, ResultIdentificator.DDAUTOISO_RL2G_UN,
						ResultIdentificator.DDAUTOISO_RL2G_Rt1ISO, ResultIdentificator.DDAUTOISO_RL2G_Rt2ISO, ResultIdentificator.DDAUTOISO_RL2G_Rt3ISO, ResultIdentificator.DDAUTOISO_RL2G_AB1, ResultIdentificator.DDAUTOISO_RL2G_AB2,
						ResultIdentificator.DDAUTOISO_RL2G_PI, ResultIdentificator.DDAUTOISO_RL2G_DAR, ResultIdentificator.DDAUTOISO_RL2G_IISO, ResultIdentificator.DDAUTOISO_RL2G_CISO, ResultIdentificator.DDAUTOISO_RL2G_LISO,
						ResultIdentificator.DDAUTOISO_RL2G_TISO, ResultIdentificator.DDAUTOISO_RL2G_TPISO, ResultIdentificator.DDAUTOISO_RL2G_UNISO, ResultIdentificator.DDAUTOISO_RL2G_TMEAS, ResultIdentificator.DDAUTOISO_RL2G_NOISE,
						ResultIdentificator.DDAUTOISO_RL2G_LIMITI, ResultIdentificator.DDAUTOISO_RL2G_HILE, ResultIdentificator.DDAUTOISO_RL2G_ACDC, ResultIdentificator.DD_DDL2G, false, data.DD_1, false);

					// Third pair, reading DD_2. The pairs' entries land after the header and limit
					// in call order: L1G, L2G, L3G.
					resultset = Generate_BURN_DD(data.Auto_3Cable.L3G, resultset, data.Auto_3Cable.absorption_flag, data.Auto_3Cable.Un, data.Auto_3Cable.RA, data.Auto_3Cable.Limit,
						ResultIdentificator.DDAUTOISO_RL3G_VERDICT, ResultIdentificator.DDAUTOISO_RL3G_RISO, ResultIdentificator.DDAUTOISO_RL3G_UISO, ResultIdentificator.DDAUTOISO_RL3G_RA, ResultIdentificator.DDAUTOISO_RL3G_UN,
						ResultIdentificator.DDAUTOISO_RL3G_Rt1ISO, ResultIdentificator.DDAUTOISO_RL3G_Rt2ISO, ResultIdentificator.DDAUTOISO_RL3G_Rt3ISO, ResultIdentificator.DDAUTOISO_RL3G_AB1, ResultIdentificator.DDAUTOISO_RL3G_AB2,
						ResultIdentificator.DDAUTOISO_RL3G_PI, ResultIdentificator.DDAUTOISO_RL3G_DAR, ResultIdentificator.DDAUTOISO_RL3G_IISO, ResultIdentificator.DDAUTOISO_RL3G_CISO, ResultIdentificator.DDAUTOISO_RL3G_LISO,
						ResultIdentificator.DDAUTOISO_RL3G_TISO, ResultIdentificator.DDAUTOISO_RL3G_TPISO, ResultIdentificator.DDAUTOISO_RL3G_UNISO, ResultIdentificator.DDAUTOISO_RL3G_TMEAS, ResultIdentificator.DDAUTOISO_RL3G_NOISE,
						ResultIdentificator.DDAUTOISO_RL3G_LIMITI, ResultIdentificator.DDAUTOISO_RL3G_HILE, ResultIdentificator.DDAUTOISO_RL3G_ACDC, ResultIdentificator.DD_DDL3G, false, data.DD_2, false);

					result = new Result();
						result.Identificator = ResultIdentificator.DDAUTOISO_CAPACITY;
						// Capacity for the whole three-cable set, read from Auto_3Cable. It
						// follows the same CxRanges rule as the two-wire capacity, with "UFL"
						// shown as "---".
						format = Format(Ranges.CxRanges, data.Auto_3Cable.Capacity);
						if (format.Value == "UFL")
						{
							result.Value = "---";
						}
						else
						{
							result.Value = format.Value + " " + format.Unit;
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_CABLE;
						// A fixed text names the cable arrangement. The header, limit, capacity
						// and time identifiers are the same across the multi-pair branches, so
						// this value is what tells them apart in those entries.
						result.Value = "3-cable AUTO-ISO®";
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDAUTOISO_TIME;
						// Same epoch conversion as the two-wire time, but read from
						// Auto_3Cable.TimeStamp and stored under DDAUTOISO_TIME.
						result.Value = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(data.Auto_3Cable.TimeStamp)).ToString();
						resultset.Results.Add(result);
					break;
				// Four-cable branch. Its first three calls are identical to the three-cable branch
				// in identifiers and DD slots, and a fourth pair, NG, follows with DD_3.
				case TYPE_RISO.AutoISO_5000_4Cable:
					result = new Result();
						result.Identificator = ResultIdentificator.DDAUTOISO;
						result.Value = ResultIdentificator.function.ToString();
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_LIMIT;
						result.Value = ((data.Auto_4Cable.Limit) ? "YES" : "NO");
						resultset.Results.Add(result);

					// L1G in this branch reads Auto_4Cable's shared settings, but its identifiers
					// and DD_0 slot are the same as in the three-cable branch.
					resultset = Generate_BURN_DD(data.Auto_4Cable.L1G, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit,
						ResultIdentificator.DDAUTOISO_RL1G_VERDICT, ResultIdentificator.DDAUTOISO_RL1G_RISO, ResultIdentificator.DDAUTOISO_RL1G_UISO, ResultIdentificator.DDAUTOISO_RL1G_RA, ResultIdentificator.DDAUTOISO_RL1G_UN,
						ResultIdentificator.DDAUTOISO_RL1G_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1G_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1G_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1G_AB1, ResultIdentificator.DDAUTOISO_RL1G_AB2,
						ResultIdentificator.DDAUTOISO_RL1G_PI, ResultIdentificator.DDAUTOISO_RL1G_DAR, ResultIdentificator.DDAUTOISO_RL1G_IISO, ResultIdentificator.DDAUTOISO_RL1G_CISO, ResultIdentificator.DDAUTOISO_RL1G_LISO,
						ResultIdentificator.DDAUTOISO_RL1G_TISO, ResultIdentificator.DDAUTOISO_RL1G_TPISO, ResultIdentificator.DDAUTOISO_RL1G_UNISO, ResultIdentificator.DDAUTOISO_RL1G_TMEAS, ResultIdentificator.DDAUTOISO_RL1G_NOISE,
						ResultIdentificator.DDAUTOISO_RL1G_LIMITI, ResultIdentificator.DDAUTOISO_RL1G_HILE, ResultIdentificator.DDAUTOISO_RL1G_ACDC, ResultIdentificator.DD_DDL1G, false, data.DD_0, false);

					// L2G pair, using DD_1 and the DDAUTOISO_RL2G_* identifiers.
					resultset = Generate_BURN_DD(data.Auto_4Cable.L2G, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit,
						ResultIdentificator.DDAUTOISO_RL2G_VERDICT, ResultIdentificator.DDAUTOISO_RL2G_RISO, ResultIdentificator.DDAUTOISO_RL2G_UISO, ResultIdentificator.DDAUTOISO_RL2G_RA, ResultIdentificator.DDAUTOISO_RL2G_UN,
						ResultIdentificator.DDAUTOISO_RL2G_Rt1ISO, ResultIdentificator.DDAUTOISO_RL2G_Rt2ISO, ResultIdentificator.DDAUTOISO_RL2G_Rt3ISO, ResultIdentificator.DDAUTOISO_RL2G_AB1, ResultIdentificator.DDAUTOISO_RL2G_AB2,
						ResultIdentificator.DDAUTOISO_RL2G_PI, ResultIdentificator.DDAUTOISO_RL2G_DAR, ResultIdentificator.DDAUTOISO_RL2G_IISO, ResultIdentificator.DDAUTOISO_RL2G_CISO, ResultIdentificator.DDAUTOISO_RL2G_LISO,
						ResultIdentificator.DDAUTOISO_RL2G_TISO, ResultIdentificator.DDAUTOISO_RL2G_TPISO, ResultIdentificator.DDAUTOISO_RL2G_UNISO, ResultIdentificator.DDAUTOISO_RL2G_TMEAS, ResultIdentificator.DDAUTOISO_RL2G_NOISE,
						ResultIdentificator.DDAUTOISO_RL2G_LIMITI, ResultIdentificator.DDAUTOISO_RL2G_HILE, ResultIdentificator.DDAUTOISO_RL2G_ACDC, ResultIdentificator.DD_DDL2G, false, data.DD_1, false);

					// L3G pair, using DD_2 and the DDAUTOISO_RL3G_* identifiers.
					resultset = Generate_BURN_DD(data.Auto_4Cable.L3G, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit,
						ResultIdentificator.DDAUTOISO_RL3G_VERDICT, ResultIdentificator.DDAUTOISO_RL3G_RISO, ResultIdentificator.DDAUTOISO_RL3G_UISO, ResultIdentificator.DDAUTOISO_RL3G_RA, ResultIdentificator.DDAUTOISO_RL3G_UN,
						ResultIdentificator.DDAUTOISO_RL3G_Rt1ISO, ResultIdentificator.DDAUTOISO_RL3G_Rt2ISO, ResultIdentificator.DDAUTOISO_RL3G_Rt3ISO, ResultIdentificator.DDAUTOISO_RL3G_AB1, ResultIdentificator.DDAUTOISO_RL3G_AB2,
						ResultIdentificator.DDAUTOISO_RL3G_PI, ResultIdentificator.DDAUTOISO_RL3G_DAR, ResultIdentificator.DDAUTOISO_RL3G_IISO, ResultIdentificator.DDAUTOISO_RL3G_CISO, ResultIdentificator.DDAUTOISO_RL3G_LISO,
						ResultIdentificator.DDAUTOISO_RL3G_TISO, ResultIdentificator.DDAUTOISO_RL3G_TPISO, ResultIdentificator.DDAUTOISO_RL3G_UNISO, ResultIdentificator.DDAUTOISO_RL3G_TMEAS, ResultIdentificator.DDAUTOISO_RL3G_NOISE,
						ResultIdentificator.DDAUTOISO_RL3G_LIMITI, ResultIdentificator.DDAUTOISO_RL3G_HILE, ResultIdentificator.DDAUTOISO_RL3G_ACDC, ResultIdentificator.DD_DDL3G, false, data.DD_2, false);

					// NG pair, present only in the four- and five-cable branches. It uses DD_3 and
					// the DDAUTOISO_RNG_* identifiers with DD_DDNG.
					resultset = Generate_BURN_DD(data.Auto_4Cable.NG, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit,
						ResultIdentificator.DDAUTOISO_RNG_VERDICT, ResultIdentificator.DDAUTOISO_RNG_RISO, ResultIdentificator.DDAUTOISO_RNG_UISO, ResultIdentificator.DDAUTOISO_RNG_RA, ResultIdentificator.DDAUTOISO_RNG_UN,
						ResultIdentificator.DDAUTOISO_RNG_Rt1ISO, ResultIdentificator.DDAUTOISO_RNG_Rt2ISO, ResultIdentificator.DDAUTOISO_RNG_Rt3ISO, ResultIdentificator.DDAUTOISO_RNG_AB1, ResultIdentificator.DDAUTOISO_RNG_AB2,
						ResultIdentificator.DDAUTOISO_RNG_PI, ResultIdentificator.DDAUTOISO_RNG_DAR, ResultIdentificator.DDAUTOISO_RNG_IISO, ResultIdentificator.DDAUTOISO_RNG_CISO, ResultIdentificator.DDAUTOISO_RNG_LISO,
						ResultIdentificator.DDAUTOISO_RNG_TISO, ResultIdentificator.DDAUTOISO_RNG_TPISO, ResultIdentificator.DDAUTOISO_RNG_UNISO, ResultIdentificator.DDAUTOISO_RNG_TMEAS, ResultIdentificator.DDAUTOISO_RNG_NOISE,
						ResultIdentificator.DDAUTOISO_RNG_LIMITI, ResultIdentificator.DDAUTOISO_RNG_HILE, ResultIdentificator.DDAUTOISO_RNG_ACDC, ResultIdentificator.DD_DDNG, false, data.DD_3, false);

					result = new Result();
						result.Identificator = ResultIdentificator.DDAUTOISO_CAPACITY;
						// Set-wide capacity from Auto_4Cable, with "UFL" hidden as "---" and no
						// NaN test.
						format = Format(Ranges.CxRanges, data.Auto_4Cable.Capacity);

						if (format.Value == "UFL")
						{
							result.Value = "---";
						}
						else
						{
							result.Value = format.Value + " " + format.Unit;
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_CABLE;
						// Label text for this branch. Other entries carry the same identifier with
						// different text.
						result.Value = "4-cable AUTO-ISO®";
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDAUTOISO_TIME;
						// Timestamp from Auto_4Cable, converted as in the other branches.
						result.Value = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(data.Auto_4Cable.TimeStamp)).ToString();
						resultset.Results.Add(result);
					break;
				// Five-cable branch. It repeats the four pairs of the four-cable branch with the
				// same DD slots, then adds PEG with DD_4.
				case TYPE_RISO.AutoISO_5000_5Cable:
					result = new Result();
						result.Identificator = ResultIdentificator.DDAUTOISO;
						result.Value = ResultIdentificator.function.ToString();
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_LIMIT;
						result.Value = ((data.Auto_5Cable.Limit) ? "YES" : "NO");
						resultset.Results.Add(result);

					// L1G pair with DD_0. Shared settings come from Auto_5Cable.
					resultset = Generate_BURN_DD(data.Auto_5Cable.L1G, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
						ResultIdentificator.DDAUTOISO_RL1G_VERDICT, ResultIdentificator.DDAUTOISO_RL1G_RISO, ResultIdentificator.DDAUTOISO_RL1G_UISO, ResultIdentificator.DDAUTOISO_RL1G_RA, ResultIdentificator.DDAUTOISO_RL1G_UN,
						ResultIdentificator.DDAUTOISO_RL1G_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1G_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1G_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1G_AB1, ResultIdentificator.DDAUTOISO_RL1G_AB2,
						ResultIdentificator.DDAUTOISO_RL1G_PI, ResultIdentificator.DDAUTOISO_RL1G_DAR, ResultIdentificator.DDAUTOISO_RL1G_IISO, ResultIdentificator.DDAUTOISO_RL1G_CISO, ResultIdentificator.DDAUTOISO_RL1G_LISO,
						ResultIdentificator.DDAUTOISO_RL1G_TISO, ResultIdentificator.DDAUTOISO_RL1G_TPISO, ResultIdentificator.DDAUTOISO_RL1G_UNISO, ResultIdentificator.DDAUTOISO_RL1G_TMEAS, ResultIdentificator.DDAUTOISO_RL1G_NOISE,
						ResultIdentificator.DDAUTOISO_RL1G_LIMITI, ResultIdentificator.DDAUTOISO_RL1G_HILE, ResultIdentificator.DDAUTOISO_RL1G_ACDC, ResultIdentificator.DD_DDL1G, false, data.DD_0, false);

					// L2G pair with DD_1.
					resultset = Generate_BURN_DD(data.Auto_5Cable.L2G, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
						ResultIdentificator.DDAUTOISO_RL2G_VERDICT, ResultIdentificator.DDAUTOISO_RL2G_RISO, ResultIdentificator.DDAUTOISO_RL2G_UISO, ResultIdentificator.DDAUTOISO_RL2G_RA, ResultIdentificator.DDAUTOISO_RL2G_UN,
						ResultIdentificator.DDAUTOISO_RL2G_Rt1ISO, ResultIdentificator.DDAUTOISO_RL2G_Rt2ISO, ResultIdentificator.DDAUTOISO_RL2G_Rt3ISO, ResultIdentificator.DDAUTOISO_RL2G_AB1, ResultIdentificator.DDAUTOISO_RL2G_AB2,
						ResultIdentificator.DDAUTOISO_RL2G_PI, ResultIdentificator.DDAUTOISO_RL2G_DAR, ResultIdentificator.DDAUTOISO_RL2G_IISO, ResultIdentificator.DDAUTOISO_RL2G_CISO, ResultIdentificator.DDAUTOISO_RL2G_LISO,
						ResultIdentificator.DDAUTOISO_RL2G_TISO, ResultIdentificator.DDAUTOISO_RL2G_TPISO, ResultIdentificator.DDAUTOISO_RL2G_UNISO, ResultIdentificator.DDAUTOISO_RL2G_TMEAS, ResultIdentificator.DDAUTOISO_RL2G_NOISE,
						ResultIdentificator.DDAUTOISO_RL2G_LIMITI, ResultIdentificator.DDAUTOISO_RL2G_HILE, ResultIdentificator.DDAUTOISO_RL2G_ACDC, ResultIdentificator.DD_DDL2G, false, data.DD_1, false);

					// L3G pair with DD_2.
					resultset = Generate_BURN_DD(data.Auto_5Cable.L3G, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
						ResultIdentificator.DDAUTOISO_RL3G_VERDICT, ResultIdentificator.DDAUTOISO_RL3G_RISO, ResultIdentificator.DDAUTOISO_RL3G_UISO, ResultIdentificator.DDAUTOISO_RL3G_RA, ResultIdentificator.DDAUTOISO_RL3G_UN,
						ResultIdentificator.DDAUTOISO_RL3G_Rt1ISO, ResultIdentificator.DDAUTOISO_RL3G_Rt2ISO, ResultIdentificator.DDAUTOISO_RL3G_Rt3ISO, ResultIdentificator.DDAUTOISO_RL3G_AB1, ResultIdentificator.DDAUTOISO_RL3G_AB2,
						ResultIdentificator.DDAUTOISO_RL3G_PI, ResultIdentificator.DDAUTOISO_RL3G_DAR, ResultIdentificator.DDAUTOISO_RL3G_IISO, ResultIdentificator.DDAUTOISO_RL3G_CISO, ResultIdentificator.DDAUTOISO_RL3G_LISO,
						ResultIdentificator.DDAUTOISO_RL3G_TISO, ResultIdentificator.DDAUTOISO_RL3G_TPISO, ResultIdentificator.DDAUTOISO_RL3G_UNISO, ResultIdentificator.DDAUTOISO_RL3G_TMEAS, ResultIdentificator.DDAUTOISO_RL3G_NOISE,
						ResultIdentificator.DDAUTOISO_RL3G_LIMITI, ResultIdentificator.DDAUTOISO_RL3G_HILE, ResultIdentificator.DDAUTOISO_RL3G_ACDC, ResultIdentificator.DD_DDL3G, false, data.DD_2, false);

					// NG pair with DD_3, carried over from the four-cable layout.
					resultset = Generate_BURN_DD(data.Auto_5Cable.NG, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
						ResultIdentificator.DDAUTOISO_RNG_VERDICT, ResultIdentificator.DDAUTOISO_RNG_RISO, ResultIdentificator.DDAUTOISO_RNG_UISO, ResultIdentificator.DDAUTOISO_RNG_RA, ResultIdentificator.DDAUTOISO_RNG_UN,
						ResultIdentificator.DDAUTOISO_RNG_Rt1ISO, ResultIdentificator.DDAUTOISO_RNG_Rt2ISO, ResultIdentificator.DDAUTOISO_RNG_Rt3ISO, ResultIdentificator.DDAUTOISO_RNG_AB1, ResultIdentificator.DDAUTOISO_RNG_AB2,
						ResultIdentificator.DDAUTOISO_RNG_PI, ResultIdentificator.DDAUTOISO_RNG_DAR, ResultIdentificator.DDAUTOISO_RNG_IISO, ResultIdentificator.DDAUTOISO_RNG_CISO, ResultIdentificator.DDAUTOISO_RNG_LISO,
						ResultIdentificator.DDAUTOISO_RNG_TISO, ResultIdentificator.DDAUTOISO_RNG_TPISO, ResultIdentificator.DDAUTOISO_RNG_UNISO, ResultIdentificator.DDAUTOISO_RNG_TMEAS, ResultIdentificator.DDAUTOISO_RNG_NOISE,
						ResultIdentificator.DDAUTOISO_RNG_LIMITI, ResultIdentificator.DDAUTOISO_RNG_HILE, ResultIdentificator.DDAUTOISO_RNG_ACDC, ResultIdentificator.DD_DDNG, false, data.DD_3, false);

					// PEG pair, found only in this branch. It uses DD_4 and the DDAUTOISO_RPEG_*
					// identifiers with DD_DDPEG.
					resultset = Generate_BURN_DD(data.Auto_5Cable.PEG, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
						ResultIdentificator.DDAUTOISO_RPEG_VERDICT, ResultIdentificator.DDAUTOISO_RPEG_RISO, ResultIdentificator.DDAUTOISO_RPEG_UISO, ResultIdentificator.DDAUTOISO_RPEG_RA, ResultIdentificator.DDAUTOISO_RPEG_UN,
						ResultIdentificator.DDAUTOISO_RPEG_Rt1ISO, ResultIdentificator.DDAUTOISO_RPEG_Rt2ISO, ResultIdentificator.DDAUTOISO_RPEG_Rt3ISO, ResultIdentificator.DDAUTOISO_RPEG_AB1, ResultIdentificator.DDAUTOISO_RPEG_AB2,
						ResultIdentificator.DDAUTOISO_RPEG_PI, ResultIdentificator.DDAUTOISO_RPEG_DAR, ResultIdentificator.DDAUTOISO_RPEG_IISO, ResultIdentificator.DDAUTOISO_RPEG_CISO, ResultIdentificator.DDAUTOISO_RPEG_LISO,
						ResultIdentificator.DDAUTOISO_RPEG_TISO, ResultIdentificator.DDAUTOISO_RPEG_TPISO, ResultIdentificator.DDAUTOISO_RPEG_UNISO, ResultIdentificator.DDAUTOISO_RPEG_TMEAS, ResultIdentificator.DDAUTOISO_RPEG_NOISE,
						ResultIdentificator.DDAUTOISO_RPEG_LIMITI, ResultIdentificator.DDAUTOISO_RPEG_HILE, ResultIdentificator.DDAUTOISO_RPEG_ACDC, ResultIdentificator.DD_DDPEG, false, data.DD_4, false);

					result = new Result();
						result.Identificator = ResultIdentificator.DDAUTOISO_CAPACITY;
						// Capacity from Auto_5Cable, formatted with CxRanges, with "UFL" shown as
						// "---".
						format = Format(Ranges.CxRanges, data.Auto_5Cable.Capacity);

						if (format.Value == "UFL")
						{
							result.Value = "---";
						}
						else
						{
							result.Value = format.Value + " " + format.Unit;
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_CABLE;
						// Cable label for the five-cable arrangement.
						result.Value = "5-cable AUTO-ISO®";
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDAUTOISO_TIME;
						// Timestamp from Auto_5Cable, converted with the same epoch rule.
						result.Value = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(data.Auto_5Cable.TimeStamp)).ToString();
						resultset.Results.Add(result);
					break;
				// Three-wire branch with pairs NPE, L1N and L1PE. The DD slots do not follow call
				// order: NPE reads DD_0, L1N reads DD_2 and L1PE reads DD_1. Each pair keeps the
				// same slot in the four- and five-wire branches.
				case TYPE_RISO.AutoISO_5000_3Wire:
					result = new Result();
						result.Identificator = ResultIdentificator.DDAUTOISO;
						result.Value = ResultIdentificator.function.ToString();
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_LIMIT;
						result.Value = ((data.Auto_3Wire.Limit) ? "YES" : "NO");
						resultset.Results.Add(result);

					// NPE pair with DD_0 and DD_DDNPE. Shared settings come from Auto_3Wire.
					resultset = Generate_BURN_DD(data.Auto_3Wire.NPE, resultset, data.Auto_3Wire.absorption_flag, data.Auto_3Wire.Un, data.Auto_3Wire.RA, data.Auto_3Wire.Limit,
						ResultIdentificator.DDAUTOISO_RNPE_VERDICT, ResultIdentificator.DDAUTOISO_RNPE_RISO, ResultIdentificator.DDAUTOISO_RNPE_UISO, ResultIdentificator.DDAUTOISO_RNPE_RA, ResultIdentificator.DDAUTOISO_RNPE_UN,
						ResultIdentificator.DDAUTOISO_RNPE_Rt1ISO, ResultIdentificator.DDAUTOISO_RNPE_Rt2ISO, ResultIdentificator.DDAUTOISO_RNPE_Rt3ISO, ResultIdentificator.DDAUTOISO_RNPE_AB1, ResultIdentificator.DDAUTOISO_RNPE_AB2,
						ResultIdentificator.DDAUTOISO_RNPE_PI, ResultIdentificator.DDAUTOISO_RNPE_DAR, ResultIdentificator.DDAUTOISO_RNPE_IISO, ResultIdentificator.DDAUTOISO_RNPE_CISO, ResultIdentificator.DDAUTOISO_RNPE_LISO,
						ResultIdentificator.DDAUTOISO_RNPE_TISO, ResultIdentificator.DDAUTOISO_RNPE_TPISO, ResultIdentificator.DDAUTOISO_RNPE_UNISO, ResultIdentificator.DDAUTOISO_RNPE_TMEAS, ResultIdentificator.DDAUTOISO_RNPE_NOISE,
						ResultIdentificator.DDAUTOISO_RNPE_LIMITI, ResultIdentificator.DDAUTOISO_RNPE_HILE, ResultIdentificator.DDAUTOISO_RNPE_ACDC, ResultIdentificator.DD_DDNPE, false, data.DD_0, false);

					// L1N pair. It reads DD_2, not DD_1, matching the slot L1N uses in the other
					// wire branches.
					resultset = Generate_BURN_DD(data.Auto_3Wire.L1N, resultset, data.Auto_3Wire.absorption_flag, data.Auto_3Wire.Un, data.Auto_3Wire.RA, data.Auto_3Wire.Limit,
						ResultIdentificator.DDAUTOISO_RL1N_VERDICT, ResultIdentificator.DDAUTOISO_RL1N_RISO, ResultIdentificator.DDAUTOISO_RL1N_UISO, ResultIdentificator.DDAUTOISO_RL1N_RA, ResultIdentificator.DDAUTOISO_RL1N_UN,
						ResultIdentificator.DDAUTOISO_RL1N_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1N_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1N_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1N_AB1, ResultIdentificator.DDAUTOISO_RL1N_AB2,
						ResultIdentificator.DDAUTOISO_RL1N_PI, ResultIdentificator.DDAUTOISO_RL1N_DAR, ResultIdentificator.DDAUTOISO_RL1N_IISO, ResultIdentificator.DDAUTOISO_RL1N_CISO, ResultIdentificator.DDAUTOISO_RL1N_LISO,
						ResultIdentificator.DDAUTOISO_RL1N_TISO, ResultIdentificator.DDAUTOISO_RL1N_TPISO, ResultIdentificator.DDAUTOISO_RL1N_UNISO, ResultIdentificator.DDAUTOISO_RL1N_TMEAS, ResultIdentificator.DDAUTOISO_RL1N_NOISE,
						ResultIdentificator.DDAUTOISO_RL1N_LIMITI, ResultIdentificator.DDAUTOISO_RL1N_HILE, ResultIdentificator.DDAUTOISO_RL1N_ACDC, ResultIdentificator.DD_DDL1N, false, data.DD_2, false);

					// L1PE pair, reading DD_1. Its entries follow L1N's in the result list because
					// of call order.
					resultset = Generate_BURN_DD(data.Auto_3Wire.L1PE, resultset, data.Auto_3Wire.absorption_flag, data.Auto_3Wire.Un, data.Auto_3Wire.RA, data.Auto_3Wire.Limit,
						ResultIdentificator.DDAUTOISO_RL1PE_VERDICT, ResultIdentificator.DDAUTOISO_RL1PE_RISO, ResultIdentificator.DDAUTOISO_RL1PE_UISO, ResultIdentificator.DDAUTOISO_RL1PE_RA, ResultIdentificator.DDAUTOISO_RL1PE_UN,
						ResultIdentificator.DDAUTOISO_RL1PE_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1PE_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1PE_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1PE_AB1, ResultIdentificator.DDAUTOISO_RL1PE_AB2,
						ResultIdentificator.DDAUTOISO_RL1PE_PI, ResultIdentificator.DDAUTOISO_RL1PE_DAR, ResultIdentificator.DDAUTOISO_RL1PE_IISO, ResultIdentificator.DDAUTOISO_RL1PE_CISO, ResultIdentificator.DDAUTOISO_RL1PE_LISO,
						ResultIdentificator.DDAUTOISO_RL1PE_TISO, ResultIdentificator.DDAUTOISO_RL1PE_TPISO, ResultIdentificator.DDAUTOISO_RL1PE_UNISO, ResultIdentificator.DDAUTOISO_RL1PE_TMEAS, ResultIdentificator.DDAUTOISO_RL1PE_NOISE,
						ResultIdentificator.DDAUTOISO_RL1PE_LIMITI, ResultIdentificator.DDAUTOISO_RL1PE_HILE, ResultIdentificator.DDAUTOISO_RL1PE_ACDC, ResultIdentificator.DD_DDL1PE, false, data.DD_1, false);

					result = new Result();
						result.Identificator = ResultIdentificator.DDAUTOISO_CAPACITY;
						// Capacity from Auto_3Wire, with the same CxRanges and "UFL" rule.
						format = Format(Ranges.CxRanges, data.Auto_3Wire.Capacity);
						if (format.Value == "UFL")
						{
							result.Value = "---";
						}
						else
						{
							result.Value = format.Value + " " + format.Unit;
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_CABLE;
						// Cable label for the three-wire arrangement.
						result.Value = "3-wire AUTO-ISO®";
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDAUTOISO_TIME;
						// Timestamp from Auto_3Wire, converted from epoch seconds as elsewhere.
						result.Value = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(data.Auto_3Wire.TimeStamp)).ToString();
						resultset.Results.Add(result);
					break;
				// Four-wire branch with six pairs, three line-to-N and three line-to-line, using
				// DD_2 through DD_7. No NPE or PE pair is produced, so DD_0 and DD_1 are not read
				// here.
				case TYPE_RISO.AutoISO_5000_4Wire:
					result = new Result();
						result.Identificator = ResultIdentificator.DDAUTOISO;
						result.Value = ResultIdentificator.function.ToString();
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_LIMIT;
						result.Value = ((data.Auto_4Wire.Limit) ? "YES" : "NO");
						resultset.Results.Add(result);

					// L1N pair with DD_2, the same slot as in the three- and five-wire branches.
					resultset = Generate_BURN_DD(data.Auto_4Wire.L1N, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
						ResultIdentificator.DDAUTOISO_RL1N_VERDICT, ResultIdentificator.DDAUTOISO_RL1N_RISO, ResultIdentificator.DDAUTOISO_RL1N_UISO, ResultIdentificator.DDAUTOISO_RL1N_RA, ResultIdentificator.DDAUTOISO_RL1N_UN,
						ResultIdentificator.DDAUTOISO_RL1N_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1N_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1N_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1N_AB1, ResultIdentificator.DDAUTOISO_RL1N_AB2,
						ResultIdentificator.DDAUTOISO_RL1N_PI, ResultIdentificator.DDAUTOISO_RL1N_DAR, ResultIdentificator.DDAUTOISO_RL1N_IISO, ResultIdentificator.DDAUTOISO_RL1N_CISO, ResultIdentificator.DDAUTOISO_RL1N_LISO,
						ResultIdentificator.DDAUTOISO_RL1N_TISO, ResultIdentificator.DDAUTOISO_RL1N_TPISO, ResultIdentificator.DDAUTOISO_RL1N_UNISO, ResultIdentificator.DDAUTOISO_RL1N_TMEAS, ResultIdentificator.DDAUTOISO_RL1N_NOISE,
						ResultIdentificator.DDAUTOISO_RL1N_LIMITI, ResultIdentificator.DDAUTOISO_RL1N_HILE, ResultIdentificator.DDAUTOISO_RL1N_ACDC, ResultIdentificator.DD_DDL1N, false, data.DD_2, false);

					// L2N pair with DD_3.
					resultset = Generate_BURN_DD(data.Auto_4Wire.L2N, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
						ResultIdentificator.DDAUTOISO_RL2N_VERDICT, ResultIdentificator.DDAUTOISO_RL2N_RISO, ResultIdentificator.DDAUTOISO_RL2N_UISO, ResultIdentificator.DDAUTOISO_RL2N_RA, ResultIdentificator.DDAUTOISO_RL2N_UN,
						ResultIdentificator.DDAUTOISO_RL2N_Rt1ISO, ResultIdentificator.DDAUTOISO_RL2N_Rt2ISO, ResultIdentificator.DDAUTOISO_RL2N_Rt3ISO, ResultIdentificator.DDAUTOISO_RL2N_AB1, ResultIdentificator.DDAUTOISO_RL2N_AB2,
						ResultIdentificator.DDAUTOISO_RL2N_PI, ResultIdentificator.DDAUTOISO_RL2N_DAR, ResultIdentificator.DDAUTOISO_RL2N_IISO, ResultIdentificator.DDAUTOISO_RL2N_CISO, ResultIdentificator.DDAUTOISO_RL2N_LISO,
						ResultIdentificator.DDAUTOISO_RL2N_TISO, ResultIdentificator.DDAUTOISO_RL2N_TPISO, ResultIdentificator.DDAUTOISO_RL2N_UNISO, ResultIdentificator.DDAUTOISO_RL2N_TMEAS, ResultIdentificator.DDAUTOISO_RL2N_NOISE,
						ResultIdentificator.DDAUTOISO_RL2N_LIMITI, ResultIdentificator.DDAUTOISO_RL2N_HILE, ResultIdentificator.DDAUTOISO_RL2N_ACDC, ResultIdentificator.DD_DDL2N, false, data.DD_3, false);

					// L3N pair with DD_4.
					resultset = Generate_BURN_DD(data.Auto_4Wire.L3N, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
						ResultIdentificator.DDAUTOISO_RL3N_VERDICT, ResultIdentificator.DDAUTOISO_RL3N_RISO, ResultIdentificator.DDAUTOISO_RL3N_UISO, ResultIdentificator.DDAUTOISO_RL3N_RA, ResultIdentificator.DDAUTOISO_RL3N_UN,
						ResultIdentificator.DDAUTOISO_RL3N_Rt1ISO, ResultIdentificator.DDAUTOISO_RL3N_Rt2ISO, ResultIdentificator.DDAUTOISO_RL3N_Rt3ISO, ResultIdentificator.DDAUTOISO_RL3N_AB1, ResultIdentificator.DDAUTOISO_RL3N_AB2,
						ResultIdentificator.DDAUTOISO_RL3N_PI, ResultIdentificator.DDAUTOISO_RL3N_DAR, ResultIdentificator.DDAUTOISO_RL3N_IISO, ResultIdentificator.DDAUTOISO_RL3N_CISO, ResultIdentificator.DDAUTOISO_RL3N_LISO,
						ResultIdentificator.DDAUTOISO_RL3N_TISO, ResultIdentificator.DDAUTOISO_RL3N_TPISO, ResultIdentificator.DDAUTOISO_RL3N_UNISO, ResultIdentificator.DDAUTOISO_RL3N_TMEAS, ResultIdentificator.DDAUTOISO_RL3N_NOISE,
						ResultIdentificator.DDAUTOISO_RL3N_LIMITI, ResultIdentificator.DDAUTOISO_RL3N_HILE, ResultIdentificator.DDAUTOISO_RL3N_ACDC, ResultIdentificator.DD_DDL3N, false, data.DD_4, false);

					// L1L2 pair with DD_5 and DD_DDL1L2.
					resultset = Generate_BURN_DD(data.Auto_4Wire.L1L2, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
						ResultIdentificator.DDAUTOISO_RL1L2_VERDICT, ResultIdentificator.DDAUTOISO_RL1L2_RISO, ResultIdentificator.DDAUTOISO_RL1L2_UISO, ResultIdentificator.DDAUTOISO_RL1L2_RA, ResultIdentificator.DDAUTOISO_RL1L2_UN,
						ResultIdentificator.DDAUTOISO_RL1L2_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1L2_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1L2_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1L2_AB1, ResultIdentificator.DDAUTOISO_RL1L2_AB2,
						ResultIdentificator.DDAUTOISO_RL1L2_PI, ResultIdentificator.DDAUTOISO_RL1L2_DAR, ResultIdentificator.DDAUTOISO_RL1L2_IISO, ResultIdentificator.DDAUTOISO_RL1L2_CISO, ResultIdentificator.DDAUTOISO_RL1L2_LISO,
						ResultIdentificator.DDAUTOISO_RL1L2_TISO, ResultIdentificator.DDAUTOISO_RL1L2_TPISO, ResultIdentificator.DDAUTOISO_RL1L2_UNISO, ResultIdentificator.DDAUTOISO_RL1L2_TMEAS, ResultIdentificator.DDAUTOISO_RL1L2_NOISE,
						ResultIdentificator.DDAUTOISO_RL1L2_LIMITI, ResultIdentificator.DDAUTOISO_RL1L2_HILE, ResultIdentificator.DDAUTOISO_RL1L2_ACDC, ResultIdentificator.DD_DDL1L2, false, data.DD_5, false);

					// L1L3 pair with DD_6.
					resultset = Generate_BURN_DD(data.Auto_4Wire.L1L3, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
						ResultIdentificator.DDAUTOISO_RL1L3_VERDICT, ResultIdentificator.DDAUTOISO_RL1L3_RISO, ResultIdentificator.DDAUTOISO_RL1L3_UISO, ResultIdentificator.DDAUTOISO_RL1L3_RA, ResultIdentificator.DDAUTOISO_RL1L3_UN,
						ResultIdentificator.DDAUTOISO_RL1L3_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1L3_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1L3_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1L3_AB1, ResultIdentificator.DDAUTOISO_RL1L3_AB2,
						ResultIdentificator.DDAUTOISO_RL1L3_PI, ResultIdentificator.DDAUTOISO_RL1L3_DAR, ResultIdentificator.DDAUTOISO_RL1L3_IISO, ResultIdentificator.DDAUTOISO_RL1L3_CISO, ResultIdentificator.DDAUTOISO_RL1L3_LISO,
						ResultIdentificator.DDAUTOISO_RL1L3_TISO, ResultIdentificator.DDAUTOISO_RL1L3_TPISO, ResultIdentificator.DDAUTOISO_RL1L3_UNISO, ResultIdentificator.DDAUTOISO_RL1L3_TMEAS, ResultIdentificator.DDAUTOISO_RL1L3_NOISE,
						ResultIdentificator.DDAUTOISO_RL1L3_LIMITI, ResultIdentificator.DDAUTOISO_RL1L3_HILE, ResultIdentificator.DDAUTOISO_RL1L3_ACDC, ResultIdentificator.DD_DDL1L3, false, data.DD_6, false);

					// L2L3 pair with DD_7, the last pair in this branch.
					resultset = Generate_BURN_DD(data.Auto_4Wire.L2L3, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
						ResultIdentificator.DDAUTOISO_RL2L3_VERDICT, ResultIdentificator.DDAUTOISO_RL2L3_RISO, ResultIdentificator.DDAUTOISO_RL2L3_UISO, ResultIdentificator.DDAUTOISO_RL2L3_RA, ResultIdentificator.DDAUTOISO_RL2L3_UN,
						ResultIdentificator.DDAUTOISO_RL2L3_Rt1ISO, ResultIdentificator.DDAUTOISO_RL2L3_Rt2ISO, ResultIdentificator.DDAUTOISO_RL2L3_Rt3ISO, ResultIdentificator.DDAUTOISO_RL2L3_AB1, ResultIdentificator.DDAUTOISO_RL2L3_AB2,
						ResultIdentificator.DDAUTOISO_RL2L3_PI, ResultIdentificator.DDAUTOISO_RL2L3_DAR, ResultIdentificator.DDAUTOISO_RL2L3_IISO, ResultIdentificator.DDAUTOISO_RL2L3_CISO, ResultIdentificator.DDAUTOISO_RL2L3_LISO,
						ResultIdentificator.DDAUTOISO_RL2L3_TISO, ResultIdentificator.DDAUTOISO_RL2L3_TPISO, ResultIdentificator.DDAUTOISO_RL2L3_UNISO, ResultIdentificator.DDAUTOISO_RL2L3_TMEAS, ResultIdentificator.DDAUTOISO_RL2L3_NOISE,
						ResultIdentificator.DDAUTOISO_RL2L3_LIMITI, ResultIdentificator.DDAUTOISO_RL2L3_HILE, ResultIdentificator.DDAUTOISO_RL2L3_ACDC, ResultIdentificator.DD_DDL2L3, false, data.DD_7, false);

					result = new Result();
						result.Identificator = ResultIdentificator.DDAUTOISO_CAPACITY;
						// Capacity from Auto_4Wire, with "UFL" hidden as "---".
						format = Format(Ranges.CxRanges, data.Auto_4Wire.Capacity);
						if (format.Value == "UFL")
						{
							result.Value = "---";
						}
						else
						{
							result.Value = format.Value + " " + format.Unit;
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_CABLE;
						// Cable label for the four-wire arrangement.
						result.Value = "4-wire AUTO-ISO®";
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDAUTOISO_TIME;
						// Timestamp from Auto_4Wire, converted from epoch seconds.
						result.Value = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(data.Auto_4Wire.TimeStamp)).ToString();
						resultset.Results.Add(result);
					break;
				// Five-wire branch with ten pairs covering DD_0 through DD_9. Calls interleave
				// pair types in this order: NPE, L1N, L1PE, L1L2, L2N, L2PE, L1L3, L2L3, L3N,
				// L3PE. The result list follows that order, not DD slot order.
				case TYPE_RISO.AutoISO_5000_5Wire:
					result = new Result();
						result.Identificator = ResultIdentificator.DDAUTOISO;
						result.Value = ResultIdentificator.function.ToString();
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_LIMIT;
						result.Value = ((data.Auto_5Wire.Limit) ? "YES" : "NO");
						resultset.Results.Add(result);

					// NPE pair with DD_0. Shared settings come from Auto_5Wire.
					resultset = Generate_BURN_DD(data.Auto_5Wire.NPE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
						ResultIdentificator.DDAUTOISO_RNPE_VERDICT, ResultIdentificator.DDAUTOISO_RNPE_RISO, ResultIdentificator.DDAUTOISO_RNPE_UISO, ResultIdentificator.DDAUTOISO_RNPE_RA, ResultIdentificator.DDAUTOISO_RNPE_UN,
						ResultIdentificator.DDAUTOISO_RNPE_Rt1ISO, ResultIdentificator.DDAUTOISO_RNPE_Rt2ISO, ResultIdentificator.DDAUTOISO_RNPE_Rt3ISO, ResultIdentificator.DDAUTOISO_RNPE_AB1, ResultIdentificator.DDAUTOISO_RNPE_AB2,
						ResultIdentificator.DDAUTOISO_RNPE_PI, ResultIdentificator.DDAUTOISO_RNPE_DAR, ResultIdentificator.DDAUTOISO_RNPE_IISO, ResultIdentificator.DDAUTOISO_RNPE_CISO, ResultIdentificator.DDAUTOISO_RNPE_LISO,
						ResultIdentificator.DDAUTOISO_RNPE_TISO, ResultIdentificator.DDAUTOISO_RNPE_TPISO, ResultIdentificator.DDAUTOISO_RNPE_UNISO, ResultIdentificator.DDAUTOISO_RNPE_TMEAS, ResultIdentificator.DDAUTOISO_RNPE_NOISE,
						ResultIdentificator.DDAUTOISO_RNPE_LIMITI, ResultIdentificator.DDAUTOISO_RNPE_HILE, ResultIdentificator.DDAUTOISO_RNPE_ACDC, ResultIdentificator.DD_DDNPE, false, data.DD_0, false);

					// L1N pair with DD_2.
					resultset = Generate_BURN_DD(data.Auto_5Wire.L1N, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
						ResultIdentificator.DDAUTOISO_RL1N_VERDICT, ResultIdentificator.DDAUTOISO_RL1N_RISO, ResultIdentificator.DDAUTOISO_RL1N_UISO, ResultIdentificator.DDAUTOISO_RL1N_RA, ResultIdentificator.DDAUTOISO_RL1N_UN,
						ResultIdentificator.DDAUTOISO_RL1N_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1N_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1N_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1N_AB1, ResultIdentificator.DDAUTOISO_RL1N_AB2,
						ResultIdentificator.DDAUTOISO_RL1N_PI, ResultIdentificator.DDAUTOISO_RL1N_DAR, ResultIdentificator.DDAUTOISO_RL1N_IISO, ResultIdentificator.DDAUTOISO_RL1N_CISO, ResultIdentificator.DDAUTOISO_RL1N_LISO,
						ResultIdentificator.DDAUTOISO_RL1N_TISO, ResultIdentificator.DDAUTOISO_RL1N_TPISO, ResultIdentificator.DDAUTOISO_RL1N_UNISO, ResultIdentificator.DDAUTOISO_RL1N_TMEAS, ResultIdentificator.DDAUTOISO_RL1N_NOISE,
						ResultIdentificator.DDAUTOISO_RL1N_LIMITI, ResultIdentificator.DDAUTOISO_RL1N_HILE, ResultIdentificator.DDAUTOISO_RL1N_ACDC, ResultIdentificator.DD_DDL1N, false, data.DD_2, false);

					// L1PE pair with DD_1.
					resultset = Generate_BURN_DD(data.Auto_5Wire.L1PE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
						ResultIdentificator.DDAUTOISO_RL1PE_VERDICT, ResultIdentificator.DDAUTOISO_RL1PE_RISO, ResultIdentificator.DDAUTOISO_RL1PE_UISO, ResultIdentificator.DDAUTOISO_RL1PE_RA, ResultIdentificator.DDAUTOISO_RL1PE_UN,
						ResultIdentificator.DDAUTOISO_RL1PE_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1PE_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1PE_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1PE_AB1, ResultIdentificator.DDAUTOISO_RL1PE_AB2,
						ResultIdentificator.DDAUTOISO_RL1PE_PI, ResultIdentificator.DDAUTOISO_RL1PE_DAR, ResultIdentificator.DDAUTOISO_RL1PE_IISO, ResultIdentificator.DDAUTOISO_RL1PE_CISO, ResultIdentificator.DDAUTOISO_RL1PE_LISO,
						ResultIdentificator.DDAUTOISO_RL1PE_TISO, ResultIdentificator.DDAUTOISO_RL1PE_TPISO, ResultIdentificator.DDAUTOISO_RL1PE_UNISO, ResultIdentificator.DDAUTOISO_RL1PE_TMEAS, ResultIdentificator.DDAUTOISO_RL1PE_NOISE,
						ResultIdentificator.DDAUTOISO_RL1PE_LIMITI, ResultIdentificator.DDAUTOISO_RL1PE_HILE, ResultIdentificator.DDAUTOISO_RL1PE_ACDC, ResultIdentificator.DD_DDL1PE, false, data.DD_1, false);

					// L1L2 pair with DD_5.
					resultset = Generate_BURN_DD(data.Auto_5Wire.L1L2, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
						ResultIdentificator.DDAUTOISO_RL1L2_VERDICT, ResultIdentificator.DDAUTOISO_RL1L2_RISO, ResultIdentificator.DDAUTOISO_RL1L2_UISO, ResultIdentificator.DDAUTOISO_RL1L2_RA, ResultIdentificator.DDAUTOISO_RL1L2_UN,
						ResultIdentificator.DDAUTOISO_RL1L2_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1L2_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1L2_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1L2_AB1, ResultIdentificator.DDAUTOISO_RL1L2_AB2,
						ResultIdentificator.DDAUTOISO_RL1L2_PI, ResultIdentificator.DDAUTOISO_RL1L2_DAR, ResultIdentificator.DDAUTOISO_RL1L2_IISO, ResultIdentificator.DDAUTOISO_RL1L2_CISO, ResultIdentificator.DDAUTOISO_RL1L2_LISO,
						ResultIdentificator.DDAUTOISO_RL1L2_TISO, ResultIdentificator.DDAUTOISO_RL1L2_TPISO, ResultIdentificator.DDAUTOISO_RL1L2_UNISO, ResultIdentificator.DDAUTOISO_RL1L2_TMEAS, ResultIdentificator.DDAUTOISO_RL1L2_NOISE,
						ResultIdentificator.DDAUTOISO_RL1L2_LIMITI, ResultIdentificator.DDAUTOISO_RL1L2_HILE, ResultIdentificator.DDAUTOISO_RL1L2_ACDC, ResultIdentificator.DD_DDL1L2, false, data.DD_5, false);

					// L2N pair with DD_3.
					resultset = Generate_BURN_DD(data.Auto_5Wire.L2N, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
						ResultIdentificator.DDAUTOISO_RL2N_VERDICT, ResultIdentificator.DDAUTOISO_RL2N_RISO, ResultIdentificator.DDAUTOISO_RL2N_UISO, ResultIdentificator.DDAUTOISO_RL2N_RA, ResultIdentificator.DDAUTOISO_RL2N_UN,
						ResultIdentificator.DDAUTOISO_RL2N_Rt1ISO, ResultIdentificator.DDAUTOISO_RL2N_Rt2ISO, ResultIdentificator.DDAUTOISO_RL2N_Rt3ISO, ResultIdentificator.DDAUTOISO_RL2N_AB1, ResultIdentificator.DDAUTOISO_RL2N_AB2,
						ResultIdentificator.DDAUTOISO_RL2N_PI, ResultIdentificator.DDAUTOISO_RL2N_DAR, ResultIdentificator.DDAUTOISO_RL2N_IISO, ResultIdentificator.DDAUTOISO_RL2N_CISO, ResultIdentificator.DDAUTOISO_RL2N_LISO,
						ResultIdentificator.DDAUTOISO_RL2N_TISO, ResultIdentificator.DDAUTOISO_RL2N_TPISO, ResultIdentificator.DDAUTOISO_RL2N_UNISO, ResultIdentificator.DDAUTOISO_RL2N_TMEAS, ResultIdentificator.DDAUTOISO_RL2N_NOISE,
						ResultIdentificator.DDAUTOISO_RL2N_LIMITI, ResultIdentificator.DDAUTOISO_RL2N_HILE, ResultIdentificator.DDAUTOISO_RL2N_ACDC, ResultIdentificator.DD_DDL2N, false, data.DD_3, false);

					// L2PE pair, found only in this branch, reading DD_8 with DD_DDL2PE.
					resultset = Generate_BURN_DD(data.Auto_5Wire.L2PE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
						ResultIdentificator.DDAUTOISO_RL2PE_VERDICT, ResultIdentificator.DDAUTOISO_RL2PE_RISO, ResultIdentificator.DDAUTOISO_RL2PE_UISO, ResultIdentificator.DDAUTOISO_RL2PE_RA, ResultIdentificator.DDAUTOISO_RL2PE_UN,
						ResultIdentificator.DDAUTOISO_RL2PE_Rt1ISO, ResultIdentificator.DDAUTOISO_RL2PE_Rt2ISO, ResultIdentificator.DDAUTOISO_RL2PE_Rt3ISO, ResultIdentificator.DDAUTOISO_RL2PE_AB1, ResultIdentificator.DDAUTOISO_RL2PE_AB2,
						ResultIdentificator.DDAUTOISO_RL2PE_PI, ResultIdentificator.DDAUTOISO_RL2PE_DAR, ResultIdentificator.DDAUTOISO_RL2PE_IISO, ResultIdentificator.DDAUTOISO_RL2PE_CISO, ResultIdentificator.DDAUTOISO_RL2PE_LISO,
						ResultIdentificator.DDAUTOISO_RL2PE_TISO, ResultIdentificator.DDAUTOISO_RL2PE_TPISO, ResultIdentificator.DDAUTOISO_RL2PE_UNISO, ResultIdentificator.DDAUTOISO_RL2PE_TMEAS, ResultIdentificator.DDAUTOISO_RL2PE_NOISE,
						ResultIdentificator.DDAUTOISO_RL2PE_LIMITI, ResultIdentificator.DDAUTOISO_RL2PE_HILE, ResultIdentificator.DDAUTOISO_RL2PE_ACDC, ResultIdentificator.DD_DDL2PE, false, data.DD_8, false);

					// L1L3 pair with DD_6.
					resultset = Generate_BURN_DD(data.Auto_5Wire.L1L3, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
						ResultIdentificator.DDAUTOISO_RL1L3_VERDICT, ResultIdentificator.DDAUTOISO_RL1L3_RISO, ResultIdentificator.DDAUTOISO_RL1L3_UISO, ResultIdentificator.DDAUTOISO_RL1L3_RA, ResultIdentificator.DDAUTOISO_RL1L3_UN,
						ResultIdentificator.DDAUTOISO_RL1L3_Rt1ISO, ResultIdentificator.DDAUTOISO_RL1L3_Rt2ISO, ResultIdentificator.DDAUTOISO_RL1L3_Rt3ISO, ResultIdentificator.DDAUTOISO_RL1L3_AB1, ResultIdentificator.DDAUTOISO_RL1L3_AB2,
						ResultIdentificator.DDAUTOISO_RL1L3_PI, ResultIdentificator.DDAUTOISO_RL1L3_DAR, ResultIdentificator.DDAUTOISO_RL1L3_IISO, ResultIdentificator.DDAUTOISO_RL1L3_CISO, ResultIdentificator.DDAUTOISO_RL1L3_LISO,
						ResultIdentificator.DDAUTOISO_RL1L3_TISO, ResultIdentificator.DDAUTOISO_RL1L3_TPISO, ResultIdentificator.DDAUTOISO_RL1L3_UNISO, ResultIdentificator.DDAUTOISO_RL1L3_TMEAS, ResultIdentificator.DDAUTOISO_RL1L3_NOISE,
						ResultIdentificator.DDAUTOISO_RL1L3_LIMITI, ResultIdentificator.DDAUTOISO_RL1L3_HILE, ResultIdentificator.DDAUTOISO_RL1L3_ACDC, ResultIdentificator.DD_DDL1L3, false, data.DD_6, false);

					// L2L3 pair with DD_7.
					resultset = Generate_BURN_DD(data.Auto_5Wire.L2L3, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
						ResultIdentificator.DDAUTOISO_RL2L3_VERDICT, ResultIdentificator.DDAUTOISO_RL2L3_RISO, ResultIdentificator.DDAUTOISO_RL2L3_UISO, ResultIdentificator.DDAUTOISO_RL2L3_RA, ResultIdentificator.DDAUTOISO_RL2L3_UN,
						ResultIdentificator.DDAUTOISO_RL2L3_Rt1ISO, ResultIdentificator.DDAUTOISO_RL2L3_Rt2ISO, ResultIdentificator.DDAUTOISO_RL2L3_Rt3ISO, ResultIdentificator.DDAUTOISO_RL2L3_AB1, ResultIdentificator.DDAUTOISO_RL2L3_AB2,
						ResultIdentificator.DDAUTOISO_RL2L3_PI, ResultIdentificator.DDAUTOISO_RL2L3_DAR, ResultIdentificator.DDAUTOISO_RL2L3_IISO, ResultIdentificator.DDAUTOISO_RL2L3_CISO, ResultIdentificator.DDAUTOISO_RL2L3_LISO,
						ResultIdentificator.DDAUTOISO_RL2L3_TISO, ResultIdentificator.DDAUTOISO_RL2L3_TPISO, ResultIdentificator.DDAUTOISO_RL2L3_UNISO, ResultIdentificator.DDAUTOISO_RL2L3_TMEAS, ResultIdentificator.DDAUTOISO_RL2L3_NOISE,
						ResultIdentificator.DDAUTOISO_RL2L3_LIMITI, ResultIdentificator.DDAUTOISO_RL2L3_HILE, ResultIdentificator.DDAUTOISO_RL2L3_ACDC, ResultIdentificator.DD_DDL2L3, false, data.DD_7, false);

					// L3N pair with DD_4, called later here than in the four-wire branch.
					resultset = Generate_BURN_DD(data.Auto_5Wire.L3N, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
						ResultIdentificator.DDAUTOISO_RL3N_VERDICT, ResultIdentificator.DDAUTOISO_RL3N_RISO, ResultIdentificator.DDAUTOISO_RL3N_UISO, ResultIdentificator.DDAUTOISO_RL3N_RA, ResultIdentificator.DDAUTOISO_RL3N_UN,
						ResultIdentificator.DDAUTOISO_RL3N_Rt1ISO, ResultIdentificator.DDAUTOISO_RL3N_Rt2ISO, ResultIdentificator.DDAUTOISO_RL3N_Rt3ISO, ResultIdentificator.DDAUTOISO_RL3N_AB1, ResultIdentificator.DDAUTOISO_RL3N_AB2,
						ResultIdentificator.DDAUTOISO_RL3N_PI, ResultIdentificator.DDAUTOISO_RL3N_DAR, ResultIdentificator.DDAUTOISO_RL3N_IISO, ResultIdentificator.DDAUTOISO_RL3N_CISO, ResultIdentificator.DDAUTOISO_RL3N_LISO,
						ResultIdentificator.DDAUTOISO_RL3N_TISO, ResultIdentificator.DDAUTOISO_RL3N_TPISO, ResultIdentificator.DDAUTOISO_RL3N_UNISO, ResultIdentificator.DDAUTOISO_RL3N_TMEAS, ResultIdentificator.DDAUTOISO_RL3N_NOISE,
						ResultIdentificator.DDAUTOISO_RL3N_LIMITI, ResultIdentificator.DDAUTOISO_RL3N_HILE, ResultIdentificator.DDAUTOISO_RL3N_ACDC, ResultIdentificator.DD_DDL3N, false, data.DD_4, false);

					// L3PE pair, found only in this branch, reading DD_9, the highest slot used
					// anywhere in this method.
					resultset = Generate_BURN_DD(data.Auto_5Wire.L3PE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
						ResultIdentificator.DDAUTOISO_RL3PE_VERDICT, ResultIdentificator.DDAUTOISO_RL3PE_RISO, ResultIdentificator.DDAUTOISO_RL3PE_UISO, ResultIdentificator.DDAUTOISO_RL3PE_RA, ResultIdentificator.DDAUTOISO_RL3PE_UN,
						ResultIdentificator.DDAUTOISO_RL3PE_Rt1ISO, ResultIdentificator.DDAUTOISO_RL3PE_Rt2ISO, ResultIdentificator.DDAUTOISO_RL3PE_Rt3ISO, ResultIdentificator.DDAUTOISO_RL3PE_AB1, ResultIdentificator.DDAUTOISO_RL3PE_AB2,
						ResultIdentificator.DDAUTOISO_RL3PE_PI, ResultIdentificator.DDAUTOISO_RL3PE_DAR, ResultIdentificator.DDAUTOISO_RL3PE_IISO, ResultIdentificator.DDAUTOISO_RL3PE_CISO, ResultIdentificator.DDAUTOISO_RL3PE_LISO,
						ResultIdentificator.DDAUTOISO_RL3PE_TISO, ResultIdentificator.DDAUTOISO_RL3PE_TPISO, ResultIdentificator.DDAUTOISO_RL3PE_UNISO, ResultIdentificator.DDAUTOISO_RL3PE_TMEAS, ResultIdentificator.DDAUTOISO_RL3PE_NOISE,
						ResultIdentificator.DDAUTOISO_RL3PE_LIMITI, ResultIdentificator.DDAUTOISO_RL3PE_HILE, ResultIdentificator.DDAUTOISO_RL3PE_ACDC, ResultIdentificator.DD_DDL3PE, false, data.DD_9, false);

					result = new Result();
					    result.Identificator = ResultIdentificator.DDAUTOISO_CAPACITY;
						// Capacity from Auto_5Wire, formatted with CxRanges, with "UFL" shown as
						// "---".
						format = Format(Ranges.CxRanges, data.Auto_5Wire.Capacity);
						if (format.Value == "UFL")
						{
							result.Value = "---";
						}
						else
						{
							result.Value = format.Value + " " + format.Unit;
						}
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDRISO_CABLE;
						// Cable label for the five-wire arrangement.
						result.Value = "5-wire AUTO-ISO®";
						resultset.Results.Add(result);

					result = new Result();
						result.Identificator = ResultIdentificator.DDAUTOISO_TIME;
						// Timestamp from Auto_5Wire, converted with the same epoch rule as every
						// other branch.
						result.Value = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(data.Auto_5Wire.TimeStamp)).ToString();
						resultset.Results.Add(result);
					break;
			}

            // Returns the resultset variable. In multi-pair branches this may be the object
            // returned by the last Generate_BURN_DD call rather than the caller's original
            // argument.
            return resultset;
        }
    }
}
