/*
 * Decodes data read from an MRU200 meter into labelled, display-ready text results.
 * ParseVersionFrame checks an ASCII identification frame and pulls the name and version fields out
 * of it, and ParseDate unpacks a 32-bit packed timestamp. ParseData looks at the low four bits of
 * the first byte to choose which measurement record to build from the buffer. It then picks one of
 * two sets of range tables by serial number and turns each measured value into text through
 * Format, which finds the matching range, scales the value and formats it with fixed separators.
 * Each result's display name is looked up from an XML header handler once all results exist.
 */
using BriviNia.Meters.Parsers;
using Ranges = BriviNia.Meters.MRU200Ranges;
using BriviNia.Structures;
using BriviNia.Structures.Base;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
namespace BriviNia.Meters
{
	/// <summary>
	/// Parser for the MRU200 model. The shown methods keep no state between calls apart from the
	/// Structure property, so ParseData and Format depend only on their arguments.
	/// </summary>
	internal class MRU200Parser : BriviNia.Meters.Parsers.ParserBase
	{
		/// <summary>
		/// Backing store for Structure. It is only written and read through that property.
		/// </summary>
		private BriviNia.Structures.Base.MemoryStructure _structure;
		/// <summary>
		/// Memory structure assigned by callers. Nothing in this class reads it during parsing.
		/// </summary>
		public override BriviNia.Structures.Base.MemoryStructure Structure
		{
			get
			{
				return this._structure;
			}
			set
			{
				this._structure = value;
			}
		}
		/// <summary>
		/// Always reports MRU200, whatever data was parsed.
		/// </summary>
		public override Meter.MeterModel MeterModel
		{
			get
			{
				return Meter.MeterModel.MRU200;
			}
		}
		/// <summary>
		/// Returns null when the frame is shorter than 14 bytes, when the character at index 11 is
		/// "C" or "E", or when the text does not start with "GMG". Otherwise it fills the name from
		/// indices 0-2, the software version from indices 4-7 and the board version from index 8.
		/// Index 3 and everything from index 9 on, apart from the check on index 11, are not
		/// stored.
		/// </summary>
		public override MeterBasicInformation ParseVersionFrame(byte[] data)
		{
			if (data.Length < 14)
			{
				return null;
			}
			MeterBasicInformation meterBasicInformation = new MeterBasicInformation();
			// ASCII decoding turns any byte above 127 into '?', so offsets still map one byte to
			// one character.
			string @string = Encoding.ASCII.GetString(data);
			// The decoded text is logged before any validation, so rejected frames are logged too.
			ProgramLog.LogError("Search: " + @string.ToString() + ": GMG");
			// The length check above guarantees that index 11 exists. The marker at index 11 is
			// tested before the "GMG" prefix, so a "C" or "E" frame is rejected whatever its
			// prefix.
			string text = @string.Substring(11, 1);
			if (text == "C" || text == "E")
			{
				return null;
			}
			if (@string.Substring(0, 3) != "GMG")
			{
				return null;
			}
			meterBasicInformation.MeterName = @string.Substring(0, 3);
			// Four characters starting at index 4. For a frame "GMG x2.05..." this gives "2.05",
			// the text that ParseData later compares with "2.04".
			meterBasicInformation.SoftwareVersion = @string.Substring(4, 4);
			meterBasicInformation.BoardVer = @string.Substring(8, 1);
			return meterBasicInformation;
		}
		/// <summary>
		/// Unpacks bit fields from low to high: year in 12 bits, month in 4, day in 5, hour in 5
		/// and minute in 6, which fills all 32 bits. Example: year 2024, month 3, day 15, hour 10,
		/// minute 30 packs to 2024 | 3&lt;&lt;12 | 15&lt;&lt;16 | 10&lt;&lt;21 | 30&lt;&lt;26 =
		/// 2035234792, which decodes to 2024-03-15 10:30.
		/// </summary>
		public System.DateTime ParseDate(uint measDate)
		{
			// Ticks 0 is 0001-01-01 00:00. That is the value returned for an input of 0, and the
			// base that the fields are added to.
			System.DateTime result = new System.DateTime(0L);
			if (measDate > 0u)
			{
				// The year, month and day fields are added minus one because the base already
				// stands at year 1, month 1, day 1. A year field of 0 gives AddYears(-1) at year
				// 1, which throws ArgumentOutOfRangeException.
				result = result.AddYears(System.Convert.ToInt32(measDate & 4095u) - 1);
				measDate >>= 12;
				// A month field of 0 moves the date back to December of the previous year. Values
				// 13 to 15 roll forward into the next year, because AddMonths does not limit its
				// argument.
				result = result.AddMonths(System.Convert.ToInt32(measDate & 15u) - 1);
				measDate >>= 4;
				// A day field of 0 lands on the last day of the previous month. Days past the end
				// of the month roll into the next month.
				result = result.AddDays((double)(System.Convert.ToInt32(measDate & 31u) - 1));
				measDate >>= 5;
				// Hour (0-31) and minute (0-63) are added as they are, so an hour of 24 or more,
				// or a minute of 60 or more, carries into the next day or hour.
				result = result.AddHours((double)(measDate & 31u));
				measDate >>= 5;
				result = result.AddMinutes((double)(measDate & 63u));
				measDate >>= 6;
			}
			return result;
		}
		/// <summary>
		/// Builds a ResultSet from one measurement record. An empty or all-zero buffer returns an
		/// empty set. The low nibble of data[0] chooses the record type. At most one record
		/// variable is set, so at most one of the output blocks below runs. The order in which each
		/// block adds its results is the order they appear in the set. date_time is printed as it
		/// is and is not derived from the buffer here.
		/// </summary>
		internal virtual BriviNia.Structures.Base.ResultSet ParseData(byte[] data, string serialName, string softwareVersion, System.DateTime date_time)
		{
			bool flag = true;
			// Stops at the first non-zero byte. An empty array skips the loop, so flag stays true.
			for (int i = 0; i < data.Length; i++)
			{
				if (data[i] > 0)
				{
					flag = false;
					break;
				}
			}
			if (!flag)
			{
				RCONT rCONT = null;
				RESISTIVITY rESISTIVITY = null;
				Clampsx2 clampsx = null;
				R_4p r_4p = null;
				R_4p r_4p2 = null;
				R_3p_Clamps r_3p_Clamps = null;
				IMPACT iMPACT = null;
				// The type nibble is also logged, through the error log, before dispatch.
				int num = (int)(data[0] & 15);
				ProgramLog.LogError(num.ToString());
				// Nibble values 8 to 14 and EMPTY (15) match no case. Every record variable stays
				// null, so after the range setup and naming loop an empty set is returned.
				switch ((MRU200Parser.Typ)(data[0] & 15))
				{
				case MRU200Parser.Typ.Re3p_Clamps:
					r_3p_Clamps = new R_3p_Clamps(data);
					break;
				// The Re3p and Re4p types both parse into R_4p. Their outputs differ only in the
				// RE_MODE text, "3p" against "4p".
				case MRU200Parser.Typ.Re3p:
					r_4p2 = new R_4p(data);
					break;
				case MRU200Parser.Typ.Re4p:
					r_4p = new R_4p(data);
					break;
				case MRU200Parser.Typ.Re_Clamps_Re:
					clampsx = new Clampsx2(data);
					break;
				case MRU200Parser.Typ.RE3p_Impact:
					iMPACT = new IMPACT(data);
					break;
				// Type J returns at once with an empty set. It skips the serial-number conversion
				// and the header naming.
				case MRU200Parser.Typ.J:
					return new BriviNia.Structures.Base.ResultSet();
				case MRU200Parser.Typ.RESISTIVITY:
					rESISTIVITY = new RESISTIVITY(data);
					break;
				case MRU200Parser.Typ.Rcont:
					rCONT = new RCONT(data);
					break;
				}
				BriviNia.Structures.Base.ResultSet resultSet = new BriviNia.Structures.Base.ResultSet();
				// The position of each table in this list is fixed. Index 0 is the Re/3p/4p/Rcont
				// resistance table, 1 is RH/RS, 2 is 3p with clamps, 3 is double clamps, 4 is
				// impact, 5 and 6 are resistivity in meters and feet, 7 is leakage current IL, 8
				// and 9 are electrode distance in meters and feet, 10 is noise voltage, 11 is
				// noise frequency and 12 is impact pulse time. Both branches must add the tables
				// in this order, because the blocks below read them by index.
				System.Collections.Generic.List<NumericResultRangeFormat[]> list = new System.Collections.Generic.List<NumericResultRangeFormat[]>();
				// Serial numbers below 700289 use the "First" tables and all others the "Second"
				// tables. Convert.ToInt32 throws FormatException on non-numeric text and returns 0
				// for null, so a null serial selects the "First" set.
				if (System.Convert.ToInt32(serialName) < 700289)
				{
					list.Add(Ranges.Re3p4pRcontRangesFirst);
					list.Add(Ranges.RHRSRangesFirst);
					list.Add(Ranges.Re3pClampsRangesFirst);
					list.Add(Ranges.DoubleClampsRangesFirst);
					list.Add(Ranges.ReImpactRangesFirst);
					list.Add(Ranges.RoMetersRangesFirst);
					list.Add(Ranges.RoFeetRangesFirst);
					list.Add(Ranges.IlRangesFirst);
					list.Add(Ranges.ElectrodeDistanceMetersFirst);
					list.Add(Ranges.ElectrodeDistanceFeetFirst);
					list.Add(Ranges.NoiseVoltageFirst);
					list.Add(Ranges.NoiseFrequencyFirst);
					list.Add(Ranges.ImpactPulseTimeFirst);
				}
				else
				{
					list.Add(Ranges.Re3p4pRcontRangesSecond);
					list.Add(Ranges.RHRSRangesSecond);
					list.Add(Ranges.Re3pClampsRangesSecond);
					list.Add(Ranges.DoubleClampsRangesSecond);
					list.Add(Ranges.ReImpactRangesSecond);
					list.Add(Ranges.RoMetersRangesSecond);
					list.Add(Ranges.RoFeetRangesSecond);
					list.Add(Ranges.IlRangesSecond);
					list.Add(Ranges.ElectrodeDistanceMetersSecond);
					list.Add(Ranges.ElectrodeDistanceFeetSecond);
					list.Add(Ranges.NoiseVoltageSecond);
					list.Add(Ranges.NoiseFrequencySecond);
					list.Add(Ranges.ImpactPulseTimeSecond);
				}
				// Continuity record. Its resistance uses table 0, and its noise voltage and
				// frequency use tables 10 and 11.
				if (rCONT != null)
				{
					BriviNia.Structures.Base.Result result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RCONT;
					// Each block opens with a result whose value is the text of the enum member
					// named function.
					result.Value = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.function.ToString();
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RCONT_R;
					NumericResultFormat numericResultFormat = this.Format(list[0], rCONT.R);
					// Each numeric result is the formatted value and its unit joined by one space.
					// An out-of-range value shows as "UFL " or as ">…" with the last range's unit,
					// and NaN or infinity shows as "error unknown".
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RCONT_UN;
					numericResultFormat = this.Format(list[10], rCONT.UN);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RCONT_FN;
					numericResultFormat = this.Format(list[11], rCONT.FN);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RCONT_FP;
					// Only the four listed FP members have text. Any other value prints "---". The
					// same mapping is repeated in every block that reports fp.
					switch (rCONT.Fp)
					{
					case BriviNia.Meters.FP.F16_2_3:
						result.Value = "16.66 Hz";
						break;
					case BriviNia.Meters.FP.F50:
						result.Value = "50 Hz";
						break;
					case BriviNia.Meters.FP.F60:
						result.Value = "60 Hz";
						break;
					case BriviNia.Meters.FP.F400:
						result.Value = "400 Hz";
						break;
					default:
						result.Value = "---";
						break;
					}
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RCONT_AUTO_ZERO;
					// Only Detected.YES prints "YES". Every other value, including any unlisted
					// one, prints "NO".
					result.Value = ((rCONT.AutoZero == BriviNia.Meters.Detected.YES) ? "YES" : "NO");
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RCONT_NOISE;
					result.Value = ((rCONT.Noise == BriviNia.Meters.Detected.YES) ? "YES" : "NO");
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RCONT_LIMIT;
					result.Value = ((rCONT.Limit == BriviNia.Meters.Detected.YES) ? "YES" : "NO");
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RCONT_TIME;
					// DateTime.ToString() without arguments uses the current thread culture, so
					// the text of this result depends on the machine's settings.
					result.Value = date_time.ToString();
					resultSet.Results.Add(result);
				}
				// Resistivity record. It reports resistivity, electrode distance, RH and RS, noise
				// voltage and frequency, test voltage, frequency, delta and the two flags, but no
				// RE_MODE.
				if (rESISTIVITY != null)
				{
					BriviNia.Structures.Base.Result result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RESISTIVITY;
					result.Value = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.function.ToString();
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RESISTIVITY_RO;
					// The meters table (5) is used when ResultUnit is m. Any other unit uses the
					// feet table (6).
					NumericResultFormat numericResultFormat = (rESISTIVITY.ResultUnit == RESISTIVITY.Unit.m) ? this.Format(list[5], rESISTIVITY.p) : this.Format(list[6], rESISTIVITY.p);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RESISTIVITY_DISTANCE;
					// Distance follows its own DistanceUnit, separately from ResultUnit, choosing
					// table 8 for meters and 9 otherwise.
					numericResultFormat = ((rESISTIVITY.DistanceUnit == RESISTIVITY.Unit.m) ? this.Format(list[8], rESISTIVITY.L) : this.Format(list[9], rESISTIVITY.L));
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_RH;
					// RH and RS are both formatted with table 1.
					numericResultFormat = this.Format(list[1], rESISTIVITY.RH);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_RS;
					numericResultFormat = this.Format(list[1], rESISTIVITY.RS);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_UN;
					numericResultFormat = this.Format(list[10], rESISTIVITY.un);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_FN;
					numericResultFormat = this.Format(list[11], rESISTIVITY.fn);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_UP;
					// Any Up value other than _25V prints "50 V".
					result.Value = ((rESISTIVITY.up == BriviNia.Meters.Up._25V) ? "25 V" : "50 V");
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_FP;
					switch (rESISTIVITY.fp)
					{
					case BriviNia.Meters.FP.F16_2_3:
						result.Value = "16.66 Hz";
						break;
					case BriviNia.Meters.FP.F50:
						result.Value = "50 Hz";
						break;
					case BriviNia.Meters.FP.F60:
						result.Value = "60 Hz";
						break;
					case BriviNia.Meters.FP.F400:
						result.Value = "400 Hz";
						break;
					default:
						result.Value = "---";
						break;
					}
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_DELTA;
					// Delta skips Format and range lookup. It is printed with its type's default
					// ToString plus " %".
					result.Value = rESISTIVITY.delta.ToString() + " %";
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_NOISE;
					result.Value = ((rESISTIVITY.Noise == BriviNia.Meters.Detected.YES) ? "YES" : "NO");
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_LIMIT;
					result.Value = ((rESISTIVITY.Limit == BriviNia.Meters.Detected.YES) ? "YES" : "NO");
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_TIME;
					result.Value = date_time.ToString();
					resultSet.Results.Add(result);
				}
				// Two-clamp record. Its RE uses the double-clamps table (3) and IL uses table 7.
				// There is no RE_UP, RE_DELTA or RE_LIMIT entry, and the mode is fixed as
				// "2xclamps".
				if (clampsx != null)
				{
					BriviNia.Structures.Base.Result result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE;
					result.Value = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.function.ToString();
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_DOUBLE_CLAMPS_RE;
					NumericResultFormat numericResultFormat = this.Format(list[3], clampsx.RE);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_IL;
					numericResultFormat = this.Format(list[7], clampsx.IL);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_FN;
					numericResultFormat = this.Format(list[11], clampsx.fn);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_FP;
					switch (clampsx.fp)
					{
					case BriviNia.Meters.FP.F16_2_3:
						result.Value = "16.66 Hz";
						break;
					case BriviNia.Meters.FP.F50:
						result.Value = "50 Hz";
						break;
					case BriviNia.Meters.FP.F60:
						result.Value = "60 Hz";
						break;
					case BriviNia.Meters.FP.F400:
						result.Value = "400 Hz";
						break;
					default:
						result.Value = "---";
						break;
					}
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_NOISE;
					result.Value = ((clampsx.Noise == BriviNia.Meters.Detected.YES) ? "YES" : "NO");
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_MODE;
					result.Value = "2xclamps";
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_TIME;
					result.Value = date_time.ToString();
					resultSet.Results.Add(result);
				}
				// Four-pole record. RE uses table 0 and RH/RS use table 1, and the mode is "4p".
				if (r_4p != null)
				{
					BriviNia.Structures.Base.Result result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE;
					result.Value = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.function.ToString();
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_RE;
					NumericResultFormat numericResultFormat = this.Format(list[0], r_4p.RE);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_RH;
					numericResultFormat = this.Format(list[1], r_4p.RH);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_RS;
					numericResultFormat = this.Format(list[1], r_4p.RS);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_UN;
					numericResultFormat = this.Format(list[10], r_4p.UN);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_FN;
					numericResultFormat = this.Format(list[11], r_4p.FN);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_UP;
					result.Value = ((r_4p.up == BriviNia.Meters.Up._25V) ? "25 V" : "50 V");
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_FP;
					switch (r_4p.fp)
					{
					case BriviNia.Meters.FP.F16_2_3:
						result.Value = "16.66 Hz";
						break;
					case BriviNia.Meters.FP.F50:
						result.Value = "50 Hz";
						break;
					case BriviNia.Meters.FP.F60:
						result.Value = "60 Hz";
						break;
					case BriviNia.Meters.FP.F400:
						result.Value = "400 Hz";
						break;
					default:
						result.Value = "---";
						break;
					}
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_DELTA;
					result.Value = r_4p.delta.ToString() + " %";
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_NOISE;
					result.Value = ((r_4p.Noise == BriviNia.Meters.Detected.YES) ? "YES" : "NO");
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_LIMIT;
					result.Value = ((r_4p.Limit == BriviNia.Meters.Detected.YES) ? "YES" : "NO");
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_MODE;
					result.Value = "4p";
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_TIME;
					result.Value = date_time.ToString();
					resultSet.Results.Add(result);
				}
				// Record for the Re3p nibble, parsed with the same R_4p type. Its output is
				// identical to the 4p block except that the mode is "3p".
				if (r_4p2 != null)
				{
					BriviNia.Structures.Base.Result result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE;
					result.Value = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.function.ToString();
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_RE;
					NumericResultFormat numericResultFormat = this.Format(list[0], r_4p2.RE);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_RH;
					numericResultFormat = this.Format(list[1], r_4p2.RH);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_RS;
					numericResultFormat = this.Format(list[1], r_4p2.RS);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_UN;
					numericResultFormat = this.Format(list[10], r_4p2.UN);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_FN;
					numericResultFormat = this.Format(list[11], r_4p2.FN);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_UP;
					result.Value = ((r_4p2.up == BriviNia.Meters.Up._25V) ? "25 V" : "50 V");
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_FP;
					switch (r_4p2.fp)
					{
					case BriviNia.Meters.FP.F16_2_3:
						result.Value = "16.66 Hz";
						break;
					case BriviNia.Meters.FP.F50:
						result.Value = "50 Hz";
						break;
					case BriviNia.Meters.FP.F60:
						result.Value = "60 Hz";
						break;
					case BriviNia.Meters.FP.F400:
						result.Value = "400 Hz";
						break;
					default:
						result.Value = "---";
						break;
					}
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_DELTA;
					result.Value = r_4p2.delta.ToString() + " %";
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_NOISE;
					result.Value = ((r_4p2.Noise == BriviNia.Meters.Detected.YES) ? "YES" : "NO");
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_LIMIT;
					result.Value = ((r_4p2.Limit == BriviNia.Meters.Detected.YES) ? "YES" : "NO");
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_MODE;
					result.Value = "3p";
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_TIME;
					result.Value = date_time.ToString();
					resultSet.Results.Add(result);
				}
				// Three-pole with clamps. The RE, RH/RS, UN, FN and IL values come out in one of
				// two layouts chosen by the leg count ilosc_nog. The voltage, frequency, delta,
				// flags, mode "3p+clamps" and time follow both layouts.
				if (r_3p_Clamps != null)
				{
					BriviNia.Structures.Base.Result result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE;
					result.Value = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.function.ToString();
					resultSet.Results.Add(result);
					int ilosc_nog = r_3p_Clamps.ilosc_nog;
					NumericResultFormat numericResultFormat;
					// The unsigned cast makes any value below 2 wrap to a large number, so only
					// leg counts 2, 3 and 4 take the per-leg layout. For example, 1 becomes
					// 4294967295, 5 becomes 3 and 0 wraps. All of these, and every other count,
					// fall through to the standard layout in the else branch.
					if (ilosc_nog != 1 && (uint)(ilosc_nog - 2) <= 2u)
					{
						result = new BriviNia.Structures.Base.Result();
						result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_RE;
						// When R6 is finite it is shown as RE. Otherwise CalculationRE is shown
						// instead, so a NaN or infinite R6 does not produce "error unknown" here.
						if (!float.IsNaN(r_3p_Clamps.R6) && !float.IsInfinity(r_3p_Clamps.R6))
						{
							numericResultFormat = this.Format(list[2], r_3p_Clamps.R6);
							result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
							resultSet.Results.Add(result);
						}
						else
						{
							numericResultFormat = this.Format(list[2], r_3p_Clamps.CalculationRE);
							result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
							resultSet.Results.Add(result);
						}
						// In the per-leg layout the RE, UN, FN and IL fields are shown as R1 to
						// R4, all with the 3p-with-clamps table (2).
						result = new BriviNia.Structures.Base.Result();
						result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_R1;
						numericResultFormat = this.Format(list[2], r_3p_Clamps.RE);
						result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
						resultSet.Results.Add(result);
						result = new BriviNia.Structures.Base.Result();
						result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_R2;
						numericResultFormat = this.Format(list[2], r_3p_Clamps.UN);
						result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
						resultSet.Results.Add(result);
						result = new BriviNia.Structures.Base.Result();
						result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_R3;
						// R3 is shown only with three or more legs and R4 only with four. With 2
						// legs both print "---".
						if (r_3p_Clamps.ilosc_nog > 2)
						{
							numericResultFormat = this.Format(list[2], r_3p_Clamps.FN);
							result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
						}
						else
						{
							result.Value = "---";
						}
						resultSet.Results.Add(result);
						result = new BriviNia.Structures.Base.Result();
						result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_R4;
						if (r_3p_Clamps.ilosc_nog > 3)
						{
							numericResultFormat = this.Format(list[2], r_3p_Clamps.IL);
							result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
						}
						else
						{
							result.Value = "---";
						}
						resultSet.Results.Add(result);
						result = new BriviNia.Structures.Base.Result();
						result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_RH;
						numericResultFormat = this.Format(list[1], r_3p_Clamps.RH);
						result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
						resultSet.Results.Add(result);
						result = new BriviNia.Structures.Base.Result();
						result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_RS;
						numericResultFormat = this.Format(list[1], r_3p_Clamps.RS);
						result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
						resultSet.Results.Add(result);
					}
					else
					{
						// Standard layout for leg counts outside 2-4. RE uses table 2, RH/RS table
						// 1, UN and FN tables 10 and 11, and IL table 7.
						result = new BriviNia.Structures.Base.Result();
						result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_RE;
						numericResultFormat = this.Format(list[2], r_3p_Clamps.RE);
						result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
						resultSet.Results.Add(result);
						result = new BriviNia.Structures.Base.Result();
						result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_RH;
						numericResultFormat = this.Format(list[1], r_3p_Clamps.RH);
						result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
						resultSet.Results.Add(result);
						result = new BriviNia.Structures.Base.Result();
						result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_RS;
						numericResultFormat = this.Format(list[1], r_3p_Clamps.RS);
						result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
						resultSet.Results.Add(result);
						result = new BriviNia.Structures.Base.Result();
						result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_UN;
						numericResultFormat = this.Format(list[10], r_3p_Clamps.UN);
						result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
						resultSet.Results.Add(result);
						result = new BriviNia.Structures.Base.Result();
						result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_FN;
						numericResultFormat = this.Format(list[11], r_3p_Clamps.FN);
						result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
						resultSet.Results.Add(result);
						result = new BriviNia.Structures.Base.Result();
						result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_IL;
						numericResultFormat = this.Format(list[7], r_3p_Clamps.IL);
						result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
						resultSet.Results.Add(result);
					}
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_UP;
					result.Value = ((r_3p_Clamps.up == BriviNia.Meters.Up._25V) ? "25 V" : "50 V");
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_FP;
					switch (r_3p_Clamps.fp)
					{
					case BriviNia.Meters.FP.F16_2_3:
						result.Value = "16.66 Hz";
						break;
					case BriviNia.Meters.FP.F50:
						result.Value = "50 Hz";
						break;
					case BriviNia.Meters.FP.F60:
						result.Value = "60 Hz";
						break;
					case BriviNia.Meters.FP.F400:
						result.Value = "400 Hz";
						break;
					default:
						result.Value = "---";
						break;
					}
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_DELTA;
					result.Value = r_3p_Clamps.delta.ToString() + " %";
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_NOISE;
					result.Value = ((r_3p_Clamps.Noise == BriviNia.Meters.Detected.YES) ? "YES" : "NO");
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_LIMIT;
					result.Value = ((r_3p_Clamps.Limit == BriviNia.Meters.Detected.YES) ? "YES" : "NO");
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_MODE;
					result.Value = "3p+clamps";
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_TIME;
					result.Value = date_time.ToString();
					resultSet.Results.Add(result);
				}
				// Impact record. RE uses the impact table (4), and the pulse time is formatted
				// through table 12.
				if (iMPACT != null)
				{
					BriviNia.Structures.Base.Result result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_IMPACT;
					result.Value = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.function.ToString();
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_IMPATC_RE;
					NumericResultFormat numericResultFormat = this.Format(list[4], iMPACT.RE);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_RH;
					numericResultFormat = this.Format(list[1], iMPACT.RH);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_RS;
					numericResultFormat = this.Format(list[1], iMPACT.RS);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_UN;
					numericResultFormat = this.Format(list[10], iMPACT.UN);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_FN;
					numericResultFormat = this.Format(list[11], iMPACT.FN);
					result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_IMPACT_PULSE_TIME;
					// String.Compare orders text character by character with the current culture,
					// not version numbers as numbers. A null softwareVersion sorts before any
					// string, so it also meets the condition. When the condition holds, a stored
					// us_8 is changed to us_10 on the record itself before it is printed.
					if (String.Compare(softwareVersion, "2.04") < 0 && iMPACT.Timp == BriviNia.Meters.TIMP.us_8) iMPACT.Timp = BriviNia.Meters.TIMP.us_10;
					// Each pulse setting is passed as its microsecond count times 1e-6 (4e-6, 8e-6
					// or 1e-5), so table 12 chooses the unit and scaling. Any other TIMP value
					// prints "---".
					switch (iMPACT.Timp)
					{
					case BriviNia.Meters.TIMP.us_4:
						numericResultFormat = this.Format(list[12], 4E-06f);
						result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
						break;
					case BriviNia.Meters.TIMP.us_8:
						numericResultFormat = this.Format(list[12], 8E-06f);
						result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
						break;
					case BriviNia.Meters.TIMP.us_10:
						numericResultFormat = this.Format(list[12], 1E-05f);
						result.Value = numericResultFormat.Value + " " + numericResultFormat.Unit;
						break;
					default:
						result.Value = "---";
						break;
					}
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_DELTA;
					result.Value = iMPACT.delta.ToString() + " %";
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_NOISE;
					result.Value = ((iMPACT.Noise == BriviNia.Meters.Detected.YES) ? "YES" : "NO");
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_LIMIT;
					result.Value = ((iMPACT.Limit == BriviNia.Meters.Detected.YES) ? "YES" : "NO");
					resultSet.Results.Add(result);
					result = new BriviNia.Structures.Base.Result();
					result.Identificator = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator.RE_TIME;
					result.Value = date_time.ToString();
					resultSet.Results.Add(result);
				}
				// Display names are filled in only after every result exists. Each identifier's
				// enum name is the lookup key, and a new handler is created on every call.
				MetersXmlHandler metersXmlHandler = new MetersXmlHandler("header");
				for (int j = 0; j < resultSet.Results.Count; j++)
				{
					resultSet.Results[j].Name = metersXmlHandler.GetHeaderName(resultSet.Results[j].Identificator.ToString());
				}
				return resultSet;
			}
			return new BriviNia.Structures.Base.ResultSet();
		}
		/// <summary>
		/// Converts a value into text, unit and multiplier using the first range for which MinValue
		/// &lt;= value &lt; MaxValue. Because the first match wins, the order of the array matters
		/// when ranges overlap. ranges must hold at least one entry, since ranges[0] is read before
		/// the loop.
		/// </summary>
		internal NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
		{
			// NaN and infinities skip the range search. They give "error" with unit "unknown" and
			// multiplier 0.
			if (float.IsInfinity(value) || float.IsNaN(value))
			{
				return new NumericResultFormat("error", "unknown", 0f);
			}
			float maxValue;
			int i;
			// Despite its name, maxValue holds the first range's MinValue. That value serves below
			// as the underflow threshold. If the loop finds no match, i ends equal to
			// ranges.Length.
			for (maxValue = ranges[0].MinValue, i = 0; i < ranges.Length; i++)
			{
				if (ranges[i].MinValue <= value && value < ranges[i].MaxValue)
				{
					break;
				}
			}
			// The en-US culture is given "." as the decimal separator and no group separator, so
			// "N" formatting prints no thousands grouping. For example, 12345.678 with N2 prints
			// "12345.68".
			CultureInfo cultureInfo = new CultureInfo("en-US");
			cultureInfo.NumberFormat.NumberDecimalSeparator = ".";
			cultureInfo.NumberFormat.NumberGroupSeparator = "";
			if (i == ranges.Length)
			{
				// A value below the first range's MinValue gives "UFL" with an empty unit.
				if (value < maxValue)
				{
					return new NumericResultFormat("UFL", "", 1f);
				}
				// Any other unmatched value takes this overflow path. That includes a value equal
				// to the last MaxValue, since MaxValue is exclusive, and a value that falls in a
				// gap between ranges.
				NumericResultRangeFormat numericResultRangeFormat = ranges[ranges.Length - 1];
				float num = 0.5f;
				// Half of one digit at the last range's resolution is subtracted from its scaled
				// maximum. For example, MaxValue 2000, Multiplicity 1 and Resolution 0 give 2000 -
				// 0.5 = 1999.5, which is then formatted with N0 after a ">".
				num /= (float)System.Math.Pow(10.0, (double)numericResultRangeFormat.Resolution);
				return new NumericResultFormat(">" + (numericResultRangeFormat.MaxValue / numericResultRangeFormat.Multiplicity - num).ToString("N" + numericResultRangeFormat.Resolution.ToString(), cultureInfo), numericResultRangeFormat.Unit, 1f);
			}
			// A matched value is divided by the range's Multiplicity and printed with Resolution
			// decimals. For example, 1500 in a range with Multiplicity 1000 and Resolution 2
			// becomes 1.5, which prints as "1.50" with that range's unit.
			value /= ranges[i].Multiplicity;
			return new NumericResultFormat(value.ToString("N" + ranges[i].Resolution.ToString(), cultureInfo), ranges[i].Unit, ranges[i].Multiplicity);
		}
		/// <summary>
		/// Required by the base class. For this model it leaves basicInformation unchanged.
		/// </summary>
		public override void ParseBasicInformationAccordingToModel(MeterBasicInformation basicInformation)
		{
		}
		/// <summary>
		/// Record types as stored in the low nibble of a record's first byte. Values 8 to 14 have
		/// no member, and EMPTY (15) has no case in ParseData.
		/// </summary>
		private enum Typ
		{
			Re3p_Clamps = 0,
			Re3p = 1,
			Re4p = 2,
			Re_Clamps_Re = 3,
			RE3p_Impact = 4,
			J = 5,
			RESISTIVITY = 6,
			Rcont = 7,
			EMPTY = 15
		}
	}
}
