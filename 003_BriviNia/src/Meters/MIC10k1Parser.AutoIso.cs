/*
 * Converts one RISO record into a sequence of Result entries and appends them to a ResultSet.
 * Generate_AUTOISO switches on the record's Typ_riso and reads only the matching sub-record:
 * Auto_3Cable, Auto_4Cable, Auto_5Cable, Auto_3Wire, Auto_4Wire or Auto_5Wire. Every case emits
 * the same sequence: a function marker, the limit flag, one block per measured pair, the formatted
 * capacity, a fixed variant label and the record time. The pair blocks come from
 * Gererate_AUTOISO_POINT. Each call gets the pair's data, the sub-record's shared absorption_flag,
 * Un, RA and Limit, and that pair's own identifiers. Its returned ResultSet replaces the working
 * one, so the calls chain in the order they are written.
 */
using System;
using System.IO.Ports;
using BriviNia.Structures.Base;
using System.Windows.Forms;
using BriviNia.Structures;
using BriviNia.Meters.Parsers;
using static BriviNia.Structures.Base.MemoryStructure;
using BriviNia.Meters.MIC.MIC10k1;

namespace BriviNia.Meters
{
    partial class MIC10k1Parser: ParserBase
    {
        /// <summary>
        /// Appends the entries for one record to resultset and returns it. Entries are added
        /// through resultset.Results.Add, so the caller's object is changed as well as returned.
        /// After the first pair call, the working reference is whatever Gererate_AUTOISO_POINT
        /// returned. Only the sub-record named by Typ_riso is read, and the other five are ignored.
        /// A Typ_riso outside the six AutoISO_5000 cases matches no case, adds nothing and returns
        /// resultset exactly as passed in.
        /// </summary>
        private ResultSet Generate_AUTOISO(RISO data, ResultSet resultset)
        {
            // Scratch holder for the capacity formatting, reassigned in every case. Only its Value
            // and Unit strings are read.
            NumericResultFormat capacity_nrf;
            // Working entry reused for every Result this method adds. Each entry starts from a
            // fresh new Result() before its fields are set, so values assigned later never land on
            // an entry already in Results.
            Result r;
            // Record time, rebuilt in each case from 1970-01-01 00:00:00 plus the sub-record's
            // TimeStamp in seconds.
            DateTime _winterTime;
            // The variant decides which sub-record is read and how many pair blocks are emitted.
            // The cable variants emit 3, 4 or 5 blocks, and the wire variants emit 3, 6 or 10.
            // There is no default branch, so any other value falls through to the return.
            switch (data.Typ_riso)
            {                
                // Three-cable variant: three pairs, each to G, emitted as L1G, L2G, L3G.
                case TYPE_RISO.AutoISO_5000_3Cable:

                    // Every case starts with this entry. AUTOISO carries
                    // ResultIdentificator.function converted to text, a constant that does not
                    // depend on the record's data.
                    r = new Result(); r.Identificator = ResultIdentificator.AUTOISO; r.Value = ResultIdentificator.function.ToString(); resultset.Results.Add(r);
                    // The record-wide Limit flag becomes "YES" when true and "NO" when false. The
                    // same flag is passed into every pair call below, so the summary entry and the
                    // per-pair output come from one value.
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_LIMIT; r.Value = data.Auto_3Cable.Limit ? "YES" : "NO"; resultset.Results.Add(r);

                    // Each pair call passes the pair's data and the working resultset. Next come
                    // four values read once from the sub-record: absorption_flag, Un, RA, Limit.
                    // Then come 23 identifiers in a fixed order: VERDICT, RISO, UISO, RA, UN,
                    // RISO_t1, RISO_t2, RISO_t3, AB1, AB2, PI, DAR, IISO, CISO, LISO, TISO, TPISO,
                    // UNISO, TMEAS, NOISE, LIMITI, HILE, ACDC. These arguments are positional and
                    // share one type, so two swapped identifiers still compile. Check the order
                    // against the callee when adding a pair.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_3Cable.L1G, resultset, data.Auto_3Cable.absorption_flag, data.Auto_3Cable.Un, data.Auto_3Cable.RA, data.Auto_3Cable.Limit,
                        ResultIdentificator.AUTOISO_RL1G_VERDICT, ResultIdentificator.AUTOISO_RL1G_RISO, ResultIdentificator.AUTOISO_RL1G_UISO, ResultIdentificator.AUTOISO_RL1G_RA, ResultIdentificator.AUTOISO_RL1G_UN,
                        ResultIdentificator.AUTOISO_RL1G_RISO_t1, ResultIdentificator.AUTOISO_RL1G_RISO_t2, ResultIdentificator.AUTOISO_RL1G_RISO_t3, ResultIdentificator.AUTOISO_RL1G_AB1, ResultIdentificator.AUTOISO_RL1G_AB2,
                        ResultIdentificator.AUTOISO_RL1G_PI, ResultIdentificator.AUTOISO_RL1G_DAR, ResultIdentificator.AUTOISO_RL1G_IISO, ResultIdentificator.AUTOISO_RL1G_CISO, ResultIdentificator.AUTOISO_RL1G_LISO,
                        ResultIdentificator.AUTOISO_RL1G_TISO, ResultIdentificator.AUTOISO_RL1G_TPISO, ResultIdentificator.AUTOISO_RL1G_UNISO, ResultIdentificator.AUTOISO_RL1G_TMEAS, ResultIdentificator.AUTOISO_RL1G_NOISE,
                        ResultIdentificator.AUTOISO_RL1G_LIMITI, ResultIdentificator.AUTOISO_RL1G_HILE, ResultIdentificator.AUTOISO_RL1G_ACDC);
                    // Mirrors the L1G call, changing only the pair data (L2G) and the identifier
                    // family (AUTOISO_RL2G_*). The four shared values are the same.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_3Cable.L2G, resultset, data.Auto_3Cable.absorption_flag, data.Auto_3Cable.Un, data.Auto_3Cable.RA, data.Auto_3Cable.Limit,
                        ResultIdentificator.AUTOISO_RL2G_VERDICT, ResultIdentificator.AUTOISO_RL2G_RISO, ResultIdentificator.AUTOISO_RL2G_UISO, ResultIdentificator.AUTOISO_RL2G_RA, ResultIdentificator.AUTOISO_RL2G_UN,
                        ResultIdentificator.AUTOISO_RL2G_RISO_t1, ResultIdentificator.AUTOISO_RL2G_RISO_t2, ResultIdentificator.AUTOISO_RL2G_RISO_t3, ResultIdentificator.AUTOISO_RL2G_AB1, ResultIdentificator.AUTOISO_RL2G_AB2,
                        ResultIdentificator.AUTOISO_RL2G_PI, ResultIdentificator.AUTOISO_RL2G_DAR, ResultIdentificator.AUTOISO_RL2G_IISO, ResultIdentificator.AUTOISO_RL2G_CISO, ResultIdentificator.AUTOISO_RL2G_LISO,
                        ResultIdentificator.AUTOISO_RL2G_TISO, ResultIdentificator.AUTOISO_RL2G_TPISO, ResultIdentificator.AUTOISO_RL2G_UNISO, ResultIdentificator.AUTOISO_RL2G_TMEAS, ResultIdentificator.AUTOISO_RL2G_NOISE,
                        ResultIdentificator.AUTOISO_RL2G_LIMITI, ResultIdentificator.AUTOISO_RL2G_HILE, ResultIdentificator.AUTOISO_RL2G_ACDC);
                    // Last pair of this variant. After it come the record-wide capacity, label and
                    // time, so pair blocks always sit between the limit entry and the capacity
                    // entry.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_3Cable.L3G, resultset, data.Auto_3Cable.absorption_flag, data.Auto_3Cable.Un, data.Auto_3Cable.RA, data.Auto_3Cable.Limit,
                        ResultIdentificator.AUTOISO_RL3G_VERDICT, ResultIdentificator.AUTOISO_RL3G_RISO, ResultIdentificator.AUTOISO_RL3G_UISO, ResultIdentificator.AUTOISO_RL3G_RA, ResultIdentificator.AUTOISO_RL3G_UN,
                        ResultIdentificator.AUTOISO_RL3G_RISO_t1, ResultIdentificator.AUTOISO_RL3G_RISO_t2, ResultIdentificator.AUTOISO_RL3G_RISO_t3, ResultIdentificator.AUTOISO_RL3G_AB1, ResultIdentificator.AUTOISO_RL3G_AB2,
                        ResultIdentificator.AUTOISO_RL3G_PI, ResultIdentificator.AUTOISO_RL3G_DAR, ResultIdentificator.AUTOISO_RL3G_IISO, ResultIdentificator.AUTOISO_RL3G_CISO, ResultIdentificator.AUTOISO_RL3G_LISO,
                        ResultIdentificator.AUTOISO_RL3G_TISO, ResultIdentificator.AUTOISO_RL3G_TPISO, ResultIdentificator.AUTOISO_RL3G_UNISO, ResultIdentificator.AUTOISO_RL3G_TMEAS, ResultIdentificator.AUTOISO_RL3G_NOISE,
                        ResultIdentificator.AUTOISO_RL3G_LIMITI, ResultIdentificator.AUTOISO_RL3G_HILE, ResultIdentificator.AUTOISO_RL3G_ACDC);
                    // Capacity is one value per record, not per pair, so it is emitted once, after
                    // all pair blocks.
                    r = new Result();r.Identificator = ResultIdentificator.RISO_CAPACITY;
                    // Format takes Ranges.CxRanges and the raw Auto_3Cable.Capacity and returns a
                    // NumericResultFormat. Only its Value and Unit strings are used below.
                    capacity_nrf = Format(Ranges.CxRanges, data.Auto_3Cable.Capacity);
                    // The exact text "UFL" is shown as "---". Any other Value is joined to Unit
                    // with one space; for example, Value "4.70" with Unit "nF" gives "4.70 nF".
                    // The == check is an ordinal, case-sensitive string comparison, so "ufl" takes
                    // the else branch. An empty Unit leaves a trailing space.
                    if (capacity_nrf.Value == "UFL") { r.Value = "---"; }
                    else { r.Value = capacity_nrf.Value+" "+capacity_nrf.Unit; }
                    // Both branches set Value before this Add, so the capacity entry always
                    // carries either "---" or the joined number and unit.
                    resultset.Results.Add(r);

                    // RISO_CABLE is a fixed label for the variant. It is the only constant entry
                    // whose text differs between the six cases, so it is the entry that tells
                    // variants apart in the output.
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_CABLE; r.Value = "3-cable AUTO-ISO®"; resultset.Results.Add(r);
                    // The time entry is the last entry every case adds.
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_TIME; 
                    // Midnight, 1 January 1970, with DateTimeKind.Unspecified. No time-zone offset
                    // is applied anywhere in this method, so TimeStamp is shown in whatever clock
                    // the device counted it.
                    _winterTime = new DateTime(1970,1,1,0,0,0);
                    // TimeStamp is converted to double and added as seconds. For example, 86400
                    // gives 1970-01-02 00:00:00, and 90061 (86400 + 3600 + 60 + 1) gives
                    // 1970-01-02 01:01:01. A count landing after 9999-12-31 or before year 1 makes
                    // AddSeconds throw ArgumentOutOfRangeException, which is not caught here.
                    _winterTime = _winterTime.AddSeconds(Convert.ToDouble(data.Auto_3Cable.TimeStamp));
                    // ToString() without a format uses the current culture, so the same record
                    // prints differently under different regional settings. Anything that parses
                    // RISO_TIME back needs the same culture.
                    r.Value =  _winterTime.ToString(); resultset.Results.Add(r);
                    // Leaves the switch. The method returns resultset with the new entries
                    // appended.
                    break;
                // Four-cable variant: the three-cable layout plus a fourth pair, NG, emitted after
                // L3G.
                case TYPE_RISO.AutoISO_5000_4Cable:
                    // Same constant marker as the other cases. It is emitted before the limit
                    // entry.
                    r = new Result(); r.Identificator = ResultIdentificator.AUTOISO; r.Value = ResultIdentificator.function.ToString(); resultset.Results.Add(r);
                    // Reads the flag from Auto_4Cable. Each case reads its own sub-record, so a
                    // case copied without renaming the sub-record would silently report another
                    // variant's data.
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_LIMIT; r.Value = data.Auto_4Cable.Limit ? "YES" : "NO"; resultset.Results.Add(r);

                    // The L1G, L2G and L3G blocks reuse the same AUTOISO_RL1G to RL3G identifiers
                    // as the three-cable case. Those keys refer to the same pair whichever cable
                    // variant produced them.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_4Cable.L1G, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit,
                        ResultIdentificator.AUTOISO_RL1G_VERDICT, ResultIdentificator.AUTOISO_RL1G_RISO, ResultIdentificator.AUTOISO_RL1G_UISO, ResultIdentificator.AUTOISO_RL1G_RA, ResultIdentificator.AUTOISO_RL1G_UN,
                        ResultIdentificator.AUTOISO_RL1G_RISO_t1, ResultIdentificator.AUTOISO_RL1G_RISO_t2, ResultIdentificator.AUTOISO_RL1G_RISO_t3, ResultIdentificator.AUTOISO_RL1G_AB1, ResultIdentificator.AUTOISO_RL1G_AB2,
                        ResultIdentificator.AUTOISO_RL1G_PI, ResultIdentificator.AUTOISO_RL1G_DAR, ResultIdentificator.AUTOISO_RL1G_IISO, ResultIdentificator.AUTOISO_RL1G_CISO, ResultIdentificator.AUTOISO_RL1G_LISO,
                        ResultIdentificator.AUTOISO_RL1G_TISO, ResultIdentificator.AUTOISO_RL1G_TPISO, ResultIdentificator.AUTOISO_RL1G_UNISO, ResultIdentificator.AUTOISO_RL1G_TMEAS, ResultIdentificator.AUTOISO_RL1G_NOISE,
                        ResultIdentificator.AUTOISO_RL1G_LIMITI, ResultIdentificator.AUTOISO_RL1G_HILE, ResultIdentificator.AUTOISO_RL1G_ACDC);
                    // L2G block for four cables. It uses the Auto_4Cable shared values, not those
                    // of the three-cable record.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_4Cable.L2G, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit,
                        ResultIdentificator.AUTOISO_RL2G_VERDICT, ResultIdentificator.AUTOISO_RL2G_RISO, ResultIdentificator.AUTOISO_RL2G_UISO, ResultIdentificator.AUTOISO_RL2G_RA, ResultIdentificator.AUTOISO_RL2G_UN,
                        ResultIdentificator.AUTOISO_RL2G_RISO_t1, ResultIdentificator.AUTOISO_RL2G_RISO_t2, ResultIdentificator.AUTOISO_RL2G_RISO_t3, ResultIdentificator.AUTOISO_RL2G_AB1, ResultIdentificator.AUTOISO_RL2G_AB2,
                        ResultIdentificator.AUTOISO_RL2G_PI, ResultIdentificator.AUTOISO_RL2G_DAR, ResultIdentificator.AUTOISO_RL2G_IISO, ResultIdentificator.AUTOISO_RL2G_CISO, ResultIdentificator.AUTOISO_RL2G_LISO,
                        ResultIdentificator.AUTOISO_RL2G_TISO, ResultIdentificator.AUTOISO_RL2G_TPISO, ResultIdentificator.AUTOISO_RL2G_UNISO, ResultIdentificator.AUTOISO_RL2G_TMEAS, ResultIdentificator.AUTOISO_RL2G_NOISE,
                        ResultIdentificator.AUTOISO_RL2G_LIMITI, ResultIdentificator.AUTOISO_RL2G_HILE, ResultIdentificator.AUTOISO_RL2G_ACDC);
                    // L3G block. It is still followed by NG before the record-wide entries.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_4Cable.L3G, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit,
                        ResultIdentificator.AUTOISO_RL3G_VERDICT, ResultIdentificator.AUTOISO_RL3G_RISO, ResultIdentificator.AUTOISO_RL3G_UISO, ResultIdentificator.AUTOISO_RL3G_RA, ResultIdentificator.AUTOISO_RL3G_UN,
                        ResultIdentificator.AUTOISO_RL3G_RISO_t1, ResultIdentificator.AUTOISO_RL3G_RISO_t2, ResultIdentificator.AUTOISO_RL3G_RISO_t3, ResultIdentificator.AUTOISO_RL3G_AB1, ResultIdentificator.AUTOISO_RL3G_AB2,
                        ResultIdentificator.AUTOISO_RL3G_PI, ResultIdentificator.AUTOISO_RL3G_DAR, ResultIdentificator.AUTOISO_RL3G_IISO, ResultIdentificator.AUTOISO_RL3G_CISO, ResultIdentificator.AUTOISO_RL3G_LISO,
                        ResultIdentificator.AUTOISO_RL3G_TISO, ResultIdentificator.AUTOISO_RL3G_TPISO, ResultIdentificator.AUTOISO_RL3G_UNISO, ResultIdentificator.AUTOISO_RL3G_TMEAS, ResultIdentificator.AUTOISO_RL3G_NOISE,
                        ResultIdentificator.AUTOISO_RL3G_LIMITI, ResultIdentificator.AUTOISO_RL3G_HILE, ResultIdentificator.AUTOISO_RL3G_ACDC);
                    // NG is this variant's fourth pair and has its own RNG identifier family. The
                    // three-cable case never emits it.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_4Cable.NG, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit,
                        ResultIdentificator.AUTOISO_RNG_VERDICT, ResultIdentificator.AUTOISO_RNG_RISO, ResultIdentificator.AUTOISO_RNG_UISO, ResultIdentificator.AUTOISO_RNG_RA, ResultIdentificator.AUTOISO_RNG_UN,
                        ResultIdentificator.AUTOISO_RNG_RISO_t1, ResultIdentificator.AUTOISO_RNG_RISO_t2, ResultIdentificator.AUTOISO_RNG_RISO_t3, ResultIdentificator.AUTOISO_RNG_AB1, ResultIdentificator.AUTOISO_RNG_AB2,
                        ResultIdentificator.AUTOISO_RNG_PI, ResultIdentificator.AUTOISO_RNG_DAR, ResultIdentificator.AUTOISO_RNG_IISO, ResultIdentificator.AUTOISO_RNG_CISO, ResultIdentificator.AUTOISO_RNG_LISO,
                        ResultIdentificator.AUTOISO_RNG_TISO, ResultIdentificator.AUTOISO_RNG_TPISO, ResultIdentificator.AUTOISO_RNG_UNISO, ResultIdentificator.AUTOISO_RNG_TMEAS, ResultIdentificator.AUTOISO_RNG_NOISE,
                        ResultIdentificator.AUTOISO_RNG_LIMITI, ResultIdentificator.AUTOISO_RNG_HILE, ResultIdentificator.AUTOISO_RNG_ACDC);

                    // Same capacity logic as the three-cable case, but reading
                    // Auto_4Cable.Capacity.
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_CAPACITY;
                    // Uses the same Ranges.CxRanges table as every other case, so capacity
                    // formatting does not vary by variant.
                    capacity_nrf = Format(Ranges.CxRanges, data.Auto_4Cable.Capacity);
                    // "UFL" again becomes "---". Any other Value is joined with its Unit.
                    if (capacity_nrf.Value == "UFL") { r.Value = "---"; }
                    else { r.Value = capacity_nrf.Value + " " + capacity_nrf.Unit; }
                    resultset.Results.Add(r);

                    // Label for the four-cable variant. It follows the capacity entry, as in every
                    // case.
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_CABLE; r.Value = "4-cable AUTO-ISO®"; resultset.Results.Add(r);
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_TIME;
                    // Same epoch start as the other cases.
                    _winterTime = new DateTime(1970, 1, 1, 0, 0, 0);
                    // Reads Auto_4Cable.TimeStamp. A value of 0 gives exactly 1970-01-01 00:00:00.
                    _winterTime = _winterTime.AddSeconds(Convert.ToDouble(data.Auto_4Cable.TimeStamp));
                    // Current-culture text, the same format as every other case.
                    r.Value = _winterTime.ToString(); resultset.Results.Add(r);
                    // Ends the four-cable case after its four pair blocks and three record-wide
                    // entries.
                    break;
                // Five-cable variant: five pair blocks in the order L1G, L2G, L3G, NG, PEG.
                case TYPE_RISO.AutoISO_5000_5Cable:
                    // Constant marker, the same as in every case.
                    r = new Result(); r.Identificator = ResultIdentificator.AUTOISO; r.Value = ResultIdentificator.function.ToString(); resultset.Results.Add(r);
                    // Limit comes from Auto_5Cable and is also passed to all five pair calls.
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_LIMIT; r.Value = data.Auto_5Cable.Limit ? "YES" : "NO"; resultset.Results.Add(r);

                    // Same identifier family as the other cable cases for L1G. Only the source
                    // sub-record changes.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_5Cable.L1G, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
                        ResultIdentificator.AUTOISO_RL1G_VERDICT, ResultIdentificator.AUTOISO_RL1G_RISO, ResultIdentificator.AUTOISO_RL1G_UISO, ResultIdentificator.AUTOISO_RL1G_RA, ResultIdentificator.AUTOISO_RL1G_UN,
                        ResultIdentificator.AUTOISO_RL1G_RISO_t1, ResultIdentificator.AUTOISO_RL1G_RISO_t2, ResultIdentificator.AUTOISO_RL1G_RISO_t3, ResultIdentificator.AUTOISO_RL1G_AB1, ResultIdentificator.AUTOISO_RL1G_AB2,
                        ResultIdentificator.AUTOISO_RL1G_PI, ResultIdentificator.AUTOISO_RL1G_DAR, ResultIdentificator.AUTOISO_RL1G_IISO, ResultIdentificator.AUTOISO_RL1G_CISO, ResultIdentificator.AUTOISO_RL1G_LISO,
                        ResultIdentificator.AUTOISO_RL1G_TISO, ResultIdentificator.AUTOISO_RL1G_TPISO, ResultIdentificator.AUTOISO_RL1G_UNISO, ResultIdentificator.AUTOISO_RL1G_TMEAS, ResultIdentificator.AUTOISO_RL1G_NOISE,
                        ResultIdentificator.AUTOISO_RL1G_LIMITI, ResultIdentificator.AUTOISO_RL1G_HILE, ResultIdentificator.AUTOISO_RL1G_ACDC);
                    // L2G, sharing Auto_5Cable's absorption_flag, Un and RA with the other four
                    // pairs.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_5Cable.L2G, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
                        ResultIdentificator.AUTOISO_RL2G_VERDICT, ResultIdentificator.AUTOISO_RL2G_RISO, ResultIdentificator.AUTOISO_RL2G_UISO, ResultIdentificator.AUTOISO_RL2G_RA, ResultIdentificator.AUTOISO_RL2G_UN,
                        ResultIdentificator.AUTOISO_RL2G_RISO_t1, ResultIdentificator.AUTOISO_RL2G_RISO_t2, ResultIdentificator.AUTOISO_RL2G_RISO_t3, ResultIdentificator.AUTOISO_RL2G_AB1, ResultIdentificator.AUTOISO_RL2G_AB2,
                        ResultIdentificator.AUTOISO_RL2G_PI, ResultIdentificator.AUTOISO_RL2G_DAR, ResultIdentificator.AUTOISO_RL2G_IISO, ResultIdentificator.AUTOISO_RL2G_CISO, ResultIdentificator.AUTOISO_RL2G_LISO,
                        ResultIdentificator.AUTOISO_RL2G_TISO, ResultIdentificator.AUTOISO_RL2G_TPISO, ResultIdentificator.AUTOISO_RL2G_UNISO, ResultIdentificator.AUTOISO_RL2G_TMEAS, ResultIdentificator.AUTOISO_RL2G_NOISE,
                        ResultIdentificator.AUTOISO_RL2G_LIMITI, ResultIdentificator.AUTOISO_RL2G_HILE, ResultIdentificator.AUTOISO_RL2G_ACDC);
                    // L3G block, still in the same relative position as in the smaller cable
                    // cases.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_5Cable.L3G, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
                        ResultIdentificator.AUTOISO_RL3G_VERDICT, ResultIdentificator.AUTOISO_RL3G_RISO, ResultIdentificator.AUTOISO_RL3G_UISO, ResultIdentificator.AUTOISO_RL3G_RA, ResultIdentificator.AUTOISO_RL3G_UN,
                        ResultIdentificator.AUTOISO_RL3G_RISO_t1, ResultIdentificator.AUTOISO_RL3G_RISO_t2, ResultIdentificator.AUTOISO_RL3G_RISO_t3, ResultIdentificator.AUTOISO_RL3G_AB1, ResultIdentificator.AUTOISO_RL3G_AB2,
                        ResultIdentificator.AUTOISO_RL3G_PI, ResultIdentificator.AUTOISO_RL3G_DAR, ResultIdentificator.AUTOISO_RL3G_IISO, ResultIdentificator.AUTOISO_RL3G_CISO, ResultIdentificator.AUTOISO_RL3G_LISO,
                        ResultIdentificator.AUTOISO_RL3G_TISO, ResultIdentificator.AUTOISO_RL3G_TPISO, ResultIdentificator.AUTOISO_RL3G_UNISO, ResultIdentificator.AUTOISO_RL3G_TMEAS, ResultIdentificator.AUTOISO_RL3G_NOISE,
                        ResultIdentificator.AUTOISO_RL3G_LIMITI, ResultIdentificator.AUTOISO_RL3G_HILE, ResultIdentificator.AUTOISO_RL3G_ACDC);
                    // NG block, with identifiers shared with the four-cable case.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_5Cable.NG, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
                        ResultIdentificator.AUTOISO_RNG_VERDICT, ResultIdentificator.AUTOISO_RNG_RISO, ResultIdentificator.AUTOISO_RNG_UISO, ResultIdentificator.AUTOISO_RNG_RA, ResultIdentificator.AUTOISO_RNG_UN,
                        ResultIdentificator.AUTOISO_RNG_RISO_t1, ResultIdentificator.AUTOISO_RNG_RISO_t2, ResultIdentificator.AUTOISO_RNG_RISO_t3, ResultIdentificator.AUTOISO_RNG_AB1, ResultIdentificator.AUTOISO_RNG_AB2,
                        ResultIdentificator.AUTOISO_RNG_PI, ResultIdentificator.AUTOISO_RNG_DAR, ResultIdentificator.AUTOISO_RNG_IISO, ResultIdentificator.AUTOISO_RNG_CISO, ResultIdentificator.AUTOISO_RNG_LISO,
                        ResultIdentificator.AUTOISO_RNG_TISO, ResultIdentificator.AUTOISO_RNG_TPISO, ResultIdentificator.AUTOISO_RNG_UNISO, ResultIdentificator.AUTOISO_RNG_TMEAS, ResultIdentificator.AUTOISO_RNG_NOISE,
                        ResultIdentificator.AUTOISO_RNG_LIMITI, ResultIdentificator.AUTOISO_RNG_HILE, ResultIdentificator.AUTOISO_RNG_ACDC);
                    // PEG is the pair only this variant emits, filed under the RPEG identifiers.
                    // It is the last pair block before the capacity entry.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_5Cable.PEG, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit,
                        ResultIdentificator.AUTOISO_RPEG_VERDICT, ResultIdentificator.AUTOISO_RPEG_RISO, ResultIdentificator.AUTOISO_RPEG_UISO, ResultIdentificator.AUTOISO_RPEG_RA, ResultIdentificator.AUTOISO_RPEG_UN,
                        ResultIdentificator.AUTOISO_RPEG_RISO_t1, ResultIdentificator.AUTOISO_RPEG_RISO_t2, ResultIdentificator.AUTOISO_RPEG_RISO_t3, ResultIdentificator.AUTOISO_RPEG_AB1, ResultIdentificator.AUTOISO_RPEG_AB2,
                        ResultIdentificator.AUTOISO_RPEG_PI, ResultIdentificator.AUTOISO_RPEG_DAR, ResultIdentificator.AUTOISO_RPEG_IISO, ResultIdentificator.AUTOISO_RPEG_CISO, ResultIdentificator.AUTOISO_RPEG_LISO,
                        ResultIdentificator.AUTOISO_RPEG_TISO, ResultIdentificator.AUTOISO_RPEG_TPISO, ResultIdentificator.AUTOISO_RPEG_UNISO, ResultIdentificator.AUTOISO_RPEG_TMEAS, ResultIdentificator.AUTOISO_RPEG_NOISE,
                        ResultIdentificator.AUTOISO_RPEG_LIMITI, ResultIdentificator.AUTOISO_RPEG_HILE, ResultIdentificator.AUTOISO_RPEG_ACDC);

                    // One capacity entry for the whole five-cable record.
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_CAPACITY;
                    // Reads Auto_5Cable.Capacity through the shared CxRanges table.
                    capacity_nrf = Format(Ranges.CxRanges, data.Auto_5Cable.Capacity);
                    // Same "UFL" to "---" substitution as the other cases.
                    if (capacity_nrf.Value == "UFL") { r.Value = "---"; }
                    else { r.Value = capacity_nrf.Value + " " + capacity_nrf.Unit; }
                    resultset.Results.Add(r);

                    // Label for the five-cable variant.
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_CABLE; r.Value = "5-cable AUTO-ISO®"; resultset.Results.Add(r);
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_TIME;
                    // Epoch start for the five-cable time entry.
                    _winterTime = new DateTime(1970, 1, 1, 0, 0, 0);
                    // Reads Auto_5Cable.TimeStamp. For example, 3600 gives 1970-01-01 01:00:00.
                    _winterTime = _winterTime.AddSeconds(Convert.ToDouble(data.Auto_5Cable.TimeStamp));
                    // Time text uses the current culture.
                    r.Value = _winterTime.ToString(); resultset.Results.Add(r);
                    // Ends the five-cable case after five pair blocks.
                    break;

                // Three-wire variant with pairs NPE, L1N and L1PE. The wire variants name pairs
                // between conductors rather than pairs to G.
                case TYPE_RISO.AutoISO_5000_3Wire:
                    // Constant marker, the same as for the cable cases.
                    r = new Result(); r.Identificator = ResultIdentificator.AUTOISO; r.Value = ResultIdentificator.function.ToString(); resultset.Results.Add(r);
                    // Limit flag from Auto_3Wire, shared by its three pair calls.
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_LIMIT; r.Value = data.Auto_3Wire.Limit ? "YES" : "NO"; resultset.Results.Add(r);

                    // NPE comes first here, while the cable cases start with L1G. The order of
                    // these calls is the order of the entries in Results.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_3Wire.NPE, resultset, data.Auto_3Wire.absorption_flag, data.Auto_3Wire.Un, data.Auto_3Wire.RA, data.Auto_3Wire.Limit,
                        ResultIdentificator.AUTOISO_RNPE_VERDICT, ResultIdentificator.AUTOISO_RNPE_RISO, ResultIdentificator.AUTOISO_RNPE_UISO, ResultIdentificator.AUTOISO_RNPE_RA, ResultIdentificator.AUTOISO_RNPE_UN,
                        ResultIdentificator.AUTOISO_RNPE_RISO_t1, ResultIdentificator.AUTOISO_RNPE_RISO_t2, ResultIdentificator.AUTOISO_RNPE_RISO_t3, ResultIdentificator.AUTOISO_RNPE_AB1, ResultIdentificator.AUTOISO_RNPE_AB2,
                        ResultIdentificator.AUTOISO_RNPE_PI, ResultIdentificator.AUTOISO_RNPE_DAR, ResultIdentificator.AUTOISO_RNPE_IISO, ResultIdentificator.AUTOISO_RNPE_CISO, ResultIdentificator.AUTOISO_RNPE_LISO,
                        ResultIdentificator.AUTOISO_RNPE_TISO, ResultIdentificator.AUTOISO_RNPE_TPISO, ResultIdentificator.AUTOISO_RNPE_UNISO, ResultIdentificator.AUTOISO_RNPE_TMEAS, ResultIdentificator.AUTOISO_RNPE_NOISE,
                        ResultIdentificator.AUTOISO_RNPE_LIMITI, ResultIdentificator.AUTOISO_RNPE_HILE, ResultIdentificator.AUTOISO_RNPE_ACDC);
                    // L1N uses the RL1N identifiers, which the four-wire and five-wire cases also
                    // use.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_3Wire.L1N, resultset, data.Auto_3Wire.absorption_flag, data.Auto_3Wire.Un, data.Auto_3Wire.RA, data.Auto_3Wire.Limit,
                        ResultIdentificator.AUTOISO_RL1N_VERDICT, ResultIdentificator.AUTOISO_RL1N_RISO, ResultIdentificator.AUTOISO_RL1N_UISO, ResultIdentificator.AUTOISO_RL1N_RA, ResultIdentificator.AUTOISO_RL1N_UN,
                        ResultIdentificator.AUTOISO_RL1N_RISO_t1, ResultIdentificator.AUTOISO_RL1N_RISO_t2, ResultIdentificator.AUTOISO_RL1N_RISO_t3, ResultIdentificator.AUTOISO_RL1N_AB1, ResultIdentificator.AUTOISO_RL1N_AB2,
                        ResultIdentificator.AUTOISO_RL1N_PI, ResultIdentificator.AUTOISO_RL1N_DAR, ResultIdentificator.AUTOISO_RL1N_IISO, ResultIdentificator.AUTOISO_RL1N_CISO, ResultIdentificator.AUTOISO_RL1N_LISO,
                        ResultIdentificator.AUTOISO_RL1N_TISO, ResultIdentificator.AUTOISO_RL1N_TPISO, ResultIdentificator.AUTOISO_RL1N_UNISO, ResultIdentificator.AUTOISO_RL1N_TMEAS, ResultIdentificator.AUTOISO_RL1N_NOISE,
                        ResultIdentificator.AUTOISO_RL1N_LIMITI, ResultIdentificator.AUTOISO_RL1N_HILE, ResultIdentificator.AUTOISO_RL1N_ACDC);

                    // L1PE is the last pair for three wires. Its RL1PE identifiers recur only in
                    // the five-wire case.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_3Wire.L1PE, resultset, data.Auto_3Wire.absorption_flag, data.Auto_3Wire.Un, data.Auto_3Wire.RA, data.Auto_3Wire.Limit,
                        ResultIdentificator.AUTOISO_RL1PE_VERDICT, ResultIdentificator.AUTOISO_RL1PE_RISO, ResultIdentificator.AUTOISO_RL1PE_UISO, ResultIdentificator.AUTOISO_RL1PE_RA, ResultIdentificator.AUTOISO_RL1PE_UN,
                        ResultIdentificator.AUTOISO_RL1PE_RISO_t1, ResultIdentificator.AUTOISO_RL1PE_RISO_t2, ResultIdentificator.AUTOISO_RL1PE_RISO_t3, ResultIdentificator.AUTOISO_RL1PE_AB1, ResultIdentificator.AUTOISO_RL1PE_AB2,
                        ResultIdentificator.AUTOISO_RL1PE_PI, ResultIdentificator.AUTOISO_RL1PE_DAR, ResultIdentificator.AUTOISO_RL1PE_IISO, ResultIdentificator.AUTOISO_RL1PE_CISO, ResultIdentificator.AUTOISO_RL1PE_LISO,
                        ResultIdentificator.AUTOISO_RL1PE_TISO, ResultIdentificator.AUTOISO_RL1PE_TPISO, ResultIdentificator.AUTOISO_RL1PE_UNISO, ResultIdentificator.AUTOISO_RL1PE_TMEAS, ResultIdentificator.AUTOISO_RL1PE_NOISE,
                        ResultIdentificator.AUTOISO_RL1PE_LIMITI, ResultIdentificator.AUTOISO_RL1PE_HILE, ResultIdentificator.AUTOISO_RL1PE_ACDC);
                    // One capacity entry for the three-wire record.
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_CAPACITY;
                    // Reads Auto_3Wire.Capacity through the same CxRanges table.
                    capacity_nrf = Format(Ranges.CxRanges, data.Auto_3Wire.Capacity);
                    // "UFL" becomes "---". Otherwise the entry holds Value, a space and Unit.
                    if (capacity_nrf.Value == "UFL") { r.Value = "---"; }
                    else { r.Value = capacity_nrf.Value + " " + capacity_nrf.Unit; }
                    resultset.Results.Add(r);

                    // Label for the three-wire variant.
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_CABLE; r.Value = "3-wire AUTO-ISO®"; resultset.Results.Add(r);
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_TIME;
                    // Epoch start for the three-wire time entry.
                    _winterTime = new DateTime(1970, 1, 1, 0, 0, 0);
                    // Reads Auto_3Wire.TimeStamp. For example, 60 gives 1970-01-01 00:01:00.
                    _winterTime = _winterTime.AddSeconds(Convert.ToDouble(data.Auto_3Wire.TimeStamp));
                    // Appended last, with current-culture formatting.
                    r.Value = _winterTime.ToString(); resultset.Results.Add(r);
                    // Ends the three-wire case after three pair blocks.
                    break;

                // Four-wire variant: three line-to-N pairs (L1N, L2N, L3N), then three
                // line-to-line pairs (L1L2, L1L3, L2L3), six blocks in all. It has no NPE or PE
                // pair.
                case TYPE_RISO.AutoISO_5000_4Wire:
                    // Constant marker, the same as in every case.
                    r = new Result(); r.Identificator = ResultIdentificator.AUTOISO; r.Value = ResultIdentificator.function.ToString(); resultset.Results.Add(r);
                    // Limit flag from Auto_4Wire, passed to all six pair calls.
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_LIMIT; r.Value = data.Auto_4Wire.Limit ? "YES" : "NO"; resultset.Results.Add(r);

                    // L1N shares its identifiers with the three-wire and five-wire cases.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_4Wire.L1N, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
                        ResultIdentificator.AUTOISO_RL1N_VERDICT, ResultIdentificator.AUTOISO_RL1N_RISO, ResultIdentificator.AUTOISO_RL1N_UISO, ResultIdentificator.AUTOISO_RL1N_RA, ResultIdentificator.AUTOISO_RL1N_UN,
                        ResultIdentificator.AUTOISO_RL1N_RISO_t1, ResultIdentificator.AUTOISO_RL1N_RISO_t2, ResultIdentificator.AUTOISO_RL1N_RISO_t3, ResultIdentificator.AUTOISO_RL1N_AB1, ResultIdentificator.AUTOISO_RL1N_AB2,
                        ResultIdentificator.AUTOISO_RL1N_PI, ResultIdentificator.AUTOISO_RL1N_DAR, ResultIdentificator.AUTOISO_RL1N_IISO, ResultIdentificator.AUTOISO_RL1N_CISO, ResultIdentificator.AUTOISO_RL1N_LISO,
                        ResultIdentificator.AUTOISO_RL1N_TISO, ResultIdentificator.AUTOISO_RL1N_TPISO, ResultIdentificator.AUTOISO_RL1N_UNISO, ResultIdentificator.AUTOISO_RL1N_TMEAS, ResultIdentificator.AUTOISO_RL1N_NOISE,
                        ResultIdentificator.AUTOISO_RL1N_LIMITI, ResultIdentificator.AUTOISO_RL1N_HILE, ResultIdentificator.AUTOISO_RL1N_ACDC);
                    // L2N block. Its RL2N identifiers also appear in the five-wire case.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_4Wire.L2N, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
                        ResultIdentificator.AUTOISO_RL2N_VERDICT, ResultIdentificator.AUTOISO_RL2N_RISO, ResultIdentificator.AUTOISO_RL2N_UISO, ResultIdentificator.AUTOISO_RL2N_RA, ResultIdentificator.AUTOISO_RL2N_UN,
                        ResultIdentificator.AUTOISO_RL2N_RISO_t1, ResultIdentificator.AUTOISO_RL2N_RISO_t2, ResultIdentificator.AUTOISO_RL2N_RISO_t3, ResultIdentificator.AUTOISO_RL2N_AB1, ResultIdentificator.AUTOISO_RL2N_AB2,
                        ResultIdentificator.AUTOISO_RL2N_PI, ResultIdentificator.AUTOISO_RL2N_DAR, ResultIdentificator.AUTOISO_RL2N_IISO, ResultIdentificator.AUTOISO_RL2N_CISO, ResultIdentificator.AUTOISO_RL2N_LISO,
                        ResultIdentificator.AUTOISO_RL2N_TISO, ResultIdentificator.AUTOISO_RL2N_TPISO, ResultIdentificator.AUTOISO_RL2N_UNISO, ResultIdentificator.AUTOISO_RL2N_TMEAS, ResultIdentificator.AUTOISO_RL2N_NOISE,
                        ResultIdentificator.AUTOISO_RL2N_LIMITI, ResultIdentificator.AUTOISO_RL2N_HILE, ResultIdentificator.AUTOISO_RL2N_ACDC);
                    // L3N closes the line-to-N group in this variant.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_4Wire.L3N, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
                        ResultIdentificator.AUTOISO_RL3N_VERDICT, ResultIdentificator.AUTOISO_RL3N_RISO, ResultIdentificator.AUTOISO_RL3N_UISO, ResultIdentificator.AUTOISO_RL3N_RA, ResultIdentificator.AUTOISO_RL3N_UN,
                        ResultIdentificator.AUTOISO_RL3N_RISO_t1, ResultIdentificator.AUTOISO_RL3N_RISO_t2, ResultIdentificator.AUTOISO_RL3N_RISO_t3, ResultIdentificator.AUTOISO_RL3N_AB1, ResultIdentificator.AUTOISO_RL3N_AB2,
                        ResultIdentificator.AUTOISO_RL3N_PI, ResultIdentificator.AUTOISO_RL3N_DAR, ResultIdentificator.AUTOISO_RL3N_IISO, ResultIdentificator.AUTOISO_RL3N_CISO, ResultIdentificator.AUTOISO_RL3N_LISO,
                        ResultIdentificator.AUTOISO_RL3N_TISO, ResultIdentificator.AUTOISO_RL3N_TPISO, ResultIdentificator.AUTOISO_RL3N_UNISO, ResultIdentificator.AUTOISO_RL3N_TMEAS, ResultIdentificator.AUTOISO_RL3N_NOISE,
                        ResultIdentificator.AUTOISO_RL3N_LIMITI, ResultIdentificator.AUTOISO_RL3N_HILE, ResultIdentificator.AUTOISO_RL3N_ACDC);
                    // The line-to-line group starts here with L1L2, followed by L1L3 and L2L3.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_4Wire.L1L2, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
					    ResultIdentificator.AUTOISO_RL1L2_VERDICT, ResultIdentificator.AUTOISO_RL1L2_RISO, ResultIdentificator.AUTOISO_RL1L2_UISO, ResultIdentificator.AUTOISO_RL1L2_RA, ResultIdentificator.AUTOISO_RL1L2_UN,
                        ResultIdentificator.AUTOISO_RL1L2_RISO_t1, ResultIdentificator.AUTOISO_RL1L2_RISO_t2, ResultIdentificator.AUTOISO_RL1L2_RISO_t3, ResultIdentificator.AUTOISO_RL1L2_AB1, ResultIdentificator.AUTOISO_RL1L2_AB2,
                        ResultIdentificator.AUTOISO_RL1L2_PI, ResultIdentificator.AUTOISO_RL1L2_DAR, ResultIdentificator.AUTOISO_RL1L2_IISO, ResultIdentificator.AUTOISO_RL1L2_CISO, ResultIdentificator.AUTOISO_RL1L2_LISO,
                        ResultIdentificator.AUTOISO_RL1L2_TISO, ResultIdentificator.AUTOISO_RL1L2_TPISO, ResultIdentificator.AUTOISO_RL1L2_UNISO, ResultIdentificator.AUTOISO_RL1L2_TMEAS, ResultIdentificator.AUTOISO_RL1L2_NOISE,
                        ResultIdentificator.AUTOISO_RL1L2_LIMITI, ResultIdentificator.AUTOISO_RL1L2_HILE, ResultIdentificator.AUTOISO_RL1L2_ACDC);
                    // L1L3 comes second in the line-to-line group.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_4Wire.L1L3, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
                        ResultIdentificator.AUTOISO_RL1L3_VERDICT, ResultIdentificator.AUTOISO_RL1L3_RISO, ResultIdentificator.AUTOISO_RL1L3_UISO, ResultIdentificator.AUTOISO_RL1L3_RA, ResultIdentificator.AUTOISO_RL1L3_UN,
                        ResultIdentificator.AUTOISO_RL1L3_RISO_t1, ResultIdentificator.AUTOISO_RL1L3_RISO_t2, ResultIdentificator.AUTOISO_RL1L3_RISO_t3, ResultIdentificator.AUTOISO_RL1L3_AB1, ResultIdentificator.AUTOISO_RL1L3_AB2,
                        ResultIdentificator.AUTOISO_RL1L3_PI, ResultIdentificator.AUTOISO_RL1L3_DAR, ResultIdentificator.AUTOISO_RL1L3_IISO, ResultIdentificator.AUTOISO_RL1L3_CISO, ResultIdentificator.AUTOISO_RL1L3_LISO,
                        ResultIdentificator.AUTOISO_RL1L3_TISO, ResultIdentificator.AUTOISO_RL1L3_TPISO, ResultIdentificator.AUTOISO_RL1L3_UNISO, ResultIdentificator.AUTOISO_RL1L3_TMEAS, ResultIdentificator.AUTOISO_RL1L3_NOISE,
                        ResultIdentificator.AUTOISO_RL1L3_LIMITI, ResultIdentificator.AUTOISO_RL1L3_HILE, ResultIdentificator.AUTOISO_RL1L3_ACDC);
                    // L2L3 is the last of the six pair blocks for four wires.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_4Wire.L2L3, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit,
                        ResultIdentificator.AUTOISO_RL2L3_VERDICT, ResultIdentificator.AUTOISO_RL2L3_RISO, ResultIdentificator.AUTOISO_RL2L3_UISO, ResultIdentificator.AUTOISO_RL2L3_RA, ResultIdentificator.AUTOISO_RL2L3_UN,
                        ResultIdentificator.AUTOISO_RL2L3_RISO_t1, ResultIdentificator.AUTOISO_RL2L3_RISO_t2, ResultIdentificator.AUTOISO_RL2L3_RISO_t3, ResultIdentificator.AUTOISO_RL2L3_AB1, ResultIdentificator.AUTOISO_RL2L3_AB2,
                        ResultIdentificator.AUTOISO_RL2L3_PI, ResultIdentificator.AUTOISO_RL2L3_DAR, ResultIdentificator.AUTOISO_RL2L3_IISO, ResultIdentificator.AUTOISO_RL2L3_CISO, ResultIdentificator.AUTOISO_RL2L3_LISO,
                        ResultIdentificator.AUTOISO_RL2L3_TISO, ResultIdentificator.AUTOISO_RL2L3_TPISO, ResultIdentificator.AUTOISO_RL2L3_UNISO, ResultIdentificator.AUTOISO_RL2L3_TMEAS, ResultIdentificator.AUTOISO_RL2L3_NOISE,
                        ResultIdentificator.AUTOISO_RL2L3_LIMITI, ResultIdentificator.AUTOISO_RL2L3_HILE, ResultIdentificator.AUTOISO_RL2L3_ACDC);

                    // One capacity entry after all six pair blocks.
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_CAPACITY;
                    // Reads Auto_4Wire.Capacity through the shared CxRanges table.
                    capacity_nrf = Format(Ranges.CxRanges, data.Auto_4Wire.Capacity);
                    // Same "UFL" substitution and Value-plus-Unit join as the other cases.
                    if (capacity_nrf.Value == "UFL") { r.Value = "---"; }
                    else { r.Value = capacity_nrf.Value + " " + capacity_nrf.Unit; }
                    resultset.Results.Add(r);

                    // Label for the four-wire variant.
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_CABLE; r.Value = "4-wire AUTO-ISO®"; resultset.Results.Add(r);
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_TIME;
                    // Epoch start for the four-wire time entry.
                    _winterTime = new DateTime(1970, 1, 1, 0, 0, 0);
                    // Reads Auto_4Wire.TimeStamp. For example, 120 gives 1970-01-01 00:02:00.
                    _winterTime = _winterTime.AddSeconds(Convert.ToDouble(data.Auto_4Wire.TimeStamp));
                    // Current-culture time text, appended last.
                    r.Value = _winterTime.ToString(); resultset.Results.Add(r);
                    // Ends the four-wire case.
                    break;

                // Five-wire variant, the largest case, with ten pair blocks. NPE comes first, then
                // N, PE and line-to-line pairs interleaved in the order the calls are written.
                case TYPE_RISO.AutoISO_5000_5Wire:
                    // Constant marker, the same as in every case.
                    r = new Result(); r.Identificator = ResultIdentificator.AUTOISO; r.Value = ResultIdentificator.function.ToString(); resultset.Results.Add(r);
                    // Limit flag from Auto_5Wire, shared by all ten pair calls.
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_LIMIT; r.Value = data.Auto_5Wire.Limit ? "YES" : "NO"; resultset.Results.Add(r);

                    // NPE, L1N and L1PE reuse the three-wire identifiers, and the N and
                    // line-to-line pairs reuse the four-wire ones. L2PE and L3PE appear only in
                    // this case.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_5Wire.NPE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                        ResultIdentificator.AUTOISO_RNPE_VERDICT, ResultIdentificator.AUTOISO_RNPE_RISO, ResultIdentificator.AUTOISO_RNPE_UISO, ResultIdentificator.AUTOISO_RNPE_RA, ResultIdentificator.AUTOISO_RNPE_UN,
                        ResultIdentificator.AUTOISO_RNPE_RISO_t1, ResultIdentificator.AUTOISO_RNPE_RISO_t2, ResultIdentificator.AUTOISO_RNPE_RISO_t3, ResultIdentificator.AUTOISO_RNPE_AB1, ResultIdentificator.AUTOISO_RNPE_AB2,
                        ResultIdentificator.AUTOISO_RNPE_PI, ResultIdentificator.AUTOISO_RNPE_DAR, ResultIdentificator.AUTOISO_RNPE_IISO, ResultIdentificator.AUTOISO_RNPE_CISO, ResultIdentificator.AUTOISO_RNPE_LISO,
                        ResultIdentificator.AUTOISO_RNPE_TISO, ResultIdentificator.AUTOISO_RNPE_TPISO, ResultIdentificator.AUTOISO_RNPE_UNISO, ResultIdentificator.AUTOISO_RNPE_TMEAS, ResultIdentificator.AUTOISO_RNPE_NOISE,
                        ResultIdentificator.AUTOISO_RNPE_LIMITI, ResultIdentificator.AUTOISO_RNPE_HILE, ResultIdentificator.AUTOISO_RNPE_ACDC);
                    // L1N block, second in this variant's order.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_5Wire.L1N, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                        ResultIdentificator.AUTOISO_RL1N_VERDICT, ResultIdentificator.AUTOISO_RL1N_RISO, ResultIdentificator.AUTOISO_RL1N_UISO, ResultIdentificator.AUTOISO_RL1N_RA, ResultIdentificator.AUTOISO_RL1N_UN,
                        ResultIdentificator.AUTOISO_RL1N_RISO_t1, ResultIdentificator.AUTOISO_RL1N_RISO_t2, ResultIdentificator.AUTOISO_RL1N_RISO_t3, ResultIdentificator.AUTOISO_RL1N_AB1, ResultIdentificator.AUTOISO_RL1N_AB2,
                        ResultIdentificator.AUTOISO_RL1N_PI, ResultIdentificator.AUTOISO_RL1N_DAR, ResultIdentificator.AUTOISO_RL1N_IISO, ResultIdentificator.AUTOISO_RL1N_CISO, ResultIdentificator.AUTOISO_RL1N_LISO,
                        ResultIdentificator.AUTOISO_RL1N_TISO, ResultIdentificator.AUTOISO_RL1N_TPISO, ResultIdentificator.AUTOISO_RL1N_UNISO, ResultIdentificator.AUTOISO_RL1N_TMEAS, ResultIdentificator.AUTOISO_RL1N_NOISE,
                        ResultIdentificator.AUTOISO_RL1N_LIMITI, ResultIdentificator.AUTOISO_RL1N_HILE, ResultIdentificator.AUTOISO_RL1N_ACDC);
                    // L1PE block, which this variant shares with the three-wire case.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_5Wire.L1PE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                        ResultIdentificator.AUTOISO_RL1PE_VERDICT, ResultIdentificator.AUTOISO_RL1PE_RISO, ResultIdentificator.AUTOISO_RL1PE_UISO, ResultIdentificator.AUTOISO_RL1PE_RA, ResultIdentificator.AUTOISO_RL1PE_UN,
                        ResultIdentificator.AUTOISO_RL1PE_RISO_t1, ResultIdentificator.AUTOISO_RL1PE_RISO_t2, ResultIdentificator.AUTOISO_RL1PE_RISO_t3, ResultIdentificator.AUTOISO_RL1PE_AB1, ResultIdentificator.AUTOISO_RL1PE_AB2,
                        ResultIdentificator.AUTOISO_RL1PE_PI, ResultIdentificator.AUTOISO_RL1PE_DAR, ResultIdentificator.AUTOISO_RL1PE_IISO, ResultIdentificator.AUTOISO_RL1PE_CISO, ResultIdentificator.AUTOISO_RL1PE_LISO,
                        ResultIdentificator.AUTOISO_RL1PE_TISO, ResultIdentificator.AUTOISO_RL1PE_TPISO, ResultIdentificator.AUTOISO_RL1PE_UNISO, ResultIdentificator.AUTOISO_RL1PE_TMEAS, ResultIdentificator.AUTOISO_RL1PE_NOISE,
                        ResultIdentificator.AUTOISO_RL1PE_LIMITI, ResultIdentificator.AUTOISO_RL1PE_HILE, ResultIdentificator.AUTOISO_RL1PE_ACDC);
                    // L1L2 is emitted before L2N, so this variant's entries are not grouped by
                    // pair type. Reordering these calls changes the order in Results.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_5Wire.L1L2, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                        ResultIdentificator.AUTOISO_RL1L2_VERDICT, ResultIdentificator.AUTOISO_RL1L2_RISO, ResultIdentificator.AUTOISO_RL1L2_UISO, ResultIdentificator.AUTOISO_RL1L2_RA, ResultIdentificator.AUTOISO_RL1L2_UN,
                        ResultIdentificator.AUTOISO_RL1L2_RISO_t1, ResultIdentificator.AUTOISO_RL1L2_RISO_t2, ResultIdentificator.AUTOISO_RL1L2_RISO_t3, ResultIdentificator.AUTOISO_RL1L2_AB1, ResultIdentificator.AUTOISO_RL1L2_AB2,
                        ResultIdentificator.AUTOISO_RL1L2_PI, ResultIdentificator.AUTOISO_RL1L2_DAR, ResultIdentificator.AUTOISO_RL1L2_IISO, ResultIdentificator.AUTOISO_RL1L2_CISO, ResultIdentificator.AUTOISO_RL1L2_LISO,
                        ResultIdentificator.AUTOISO_RL1L2_TISO, ResultIdentificator.AUTOISO_RL1L2_TPISO, ResultIdentificator.AUTOISO_RL1L2_UNISO, ResultIdentificator.AUTOISO_RL1L2_TMEAS, ResultIdentificator.AUTOISO_RL1L2_NOISE,
                        ResultIdentificator.AUTOISO_RL1L2_LIMITI, ResultIdentificator.AUTOISO_RL1L2_HILE, ResultIdentificator.AUTOISO_RL1L2_ACDC);
                    // L2N comes after the first line-to-line pair.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_5Wire.L2N, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                        ResultIdentificator.AUTOISO_RL2N_VERDICT, ResultIdentificator.AUTOISO_RL2N_RISO, ResultIdentificator.AUTOISO_RL2N_UISO, ResultIdentificator.AUTOISO_RL2N_RA, ResultIdentificator.AUTOISO_RL2N_UN,
                        ResultIdentificator.AUTOISO_RL2N_RISO_t1, ResultIdentificator.AUTOISO_RL2N_RISO_t2, ResultIdentificator.AUTOISO_RL2N_RISO_t3, ResultIdentificator.AUTOISO_RL2N_AB1, ResultIdentificator.AUTOISO_RL2N_AB2,
                        ResultIdentificator.AUTOISO_RL2N_PI, ResultIdentificator.AUTOISO_RL2N_DAR, ResultIdentificator.AUTOISO_RL2N_IISO, ResultIdentificator.AUTOISO_RL2N_CISO, ResultIdentificator.AUTOISO_RL2N_LISO,
                        ResultIdentificator.AUTOISO_RL2N_TISO, ResultIdentificator.AUTOISO_RL2N_TPISO, ResultIdentificator.AUTOISO_RL2N_UNISO, ResultIdentificator.AUTOISO_RL2N_TMEAS, ResultIdentificator.AUTOISO_RL2N_NOISE,
                        ResultIdentificator.AUTOISO_RL2N_LIMITI, ResultIdentificator.AUTOISO_RL2N_HILE, ResultIdentificator.AUTOISO_RL2N_ACDC);
                    // L2PE is one of the two pairs unique to this variant, with its own RL2PE
                    // identifiers.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_5Wire.L2PE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                        ResultIdentificator.AUTOISO_RL2PE_VERDICT, ResultIdentificator.AUTOISO_RL2PE_RISO, ResultIdentificator.AUTOISO_RL2PE_UISO, ResultIdentificator.AUTOISO_RL2PE_RA, ResultIdentificator.AUTOISO_RL2PE_UN,
                        ResultIdentificator.AUTOISO_RL2PE_RISO_t1, ResultIdentificator.AUTOISO_RL2PE_RISO_t2, ResultIdentificator.AUTOISO_RL2PE_RISO_t3, ResultIdentificator.AUTOISO_RL2PE_AB1, ResultIdentificator.AUTOISO_RL2PE_AB2,
                        ResultIdentificator.AUTOISO_RL2PE_PI, ResultIdentificator.AUTOISO_RL2PE_DAR, ResultIdentificator.AUTOISO_RL2PE_IISO, ResultIdentificator.AUTOISO_RL2PE_CISO, ResultIdentificator.AUTOISO_RL2PE_LISO,
                        ResultIdentificator.AUTOISO_RL2PE_TISO, ResultIdentificator.AUTOISO_RL2PE_TPISO, ResultIdentificator.AUTOISO_RL2PE_UNISO, ResultIdentificator.AUTOISO_RL2PE_TMEAS, ResultIdentificator.AUTOISO_RL2PE_NOISE,
                        ResultIdentificator.AUTOISO_RL2PE_LIMITI, ResultIdentificator.AUTOISO_RL2PE_HILE, ResultIdentificator.AUTOISO_RL2PE_ACDC);
                    // L1L3 follows L2PE in the written order.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_5Wire.L1L3, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                        ResultIdentificator.AUTOISO_RL1L3_VERDICT, ResultIdentificator.AUTOISO_RL1L3_RISO, ResultIdentificator.AUTOISO_RL1L3_UISO, ResultIdentificator.AUTOISO_RL1L3_RA, ResultIdentificator.AUTOISO_RL1L3_UN,
                        ResultIdentificator.AUTOISO_RL1L3_RISO_t1, ResultIdentificator.AUTOISO_RL1L3_RISO_t2, ResultIdentificator.AUTOISO_RL1L3_RISO_t3, ResultIdentificator.AUTOISO_RL1L3_AB1, ResultIdentificator.AUTOISO_RL1L3_AB2,
                        ResultIdentificator.AUTOISO_RL1L3_PI, ResultIdentificator.AUTOISO_RL1L3_DAR, ResultIdentificator.AUTOISO_RL1L3_IISO, ResultIdentificator.AUTOISO_RL1L3_CISO, ResultIdentificator.AUTOISO_RL1L3_LISO,
                        ResultIdentificator.AUTOISO_RL1L3_TISO, ResultIdentificator.AUTOISO_RL1L3_TPISO, ResultIdentificator.AUTOISO_RL1L3_UNISO, ResultIdentificator.AUTOISO_RL1L3_TMEAS, ResultIdentificator.AUTOISO_RL1L3_NOISE,
                        ResultIdentificator.AUTOISO_RL1L3_LIMITI, ResultIdentificator.AUTOISO_RL1L3_HILE, ResultIdentificator.AUTOISO_RL1L3_ACDC);
                    // L2L3 is the last line-to-line pair for five wires.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_5Wire.L2L3, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                        ResultIdentificator.AUTOISO_RL2L3_VERDICT, ResultIdentificator.AUTOISO_RL2L3_RISO, ResultIdentificator.AUTOISO_RL2L3_UISO, ResultIdentificator.AUTOISO_RL2L3_RA, ResultIdentificator.AUTOISO_RL2L3_UN,
                        ResultIdentificator.AUTOISO_RL2L3_RISO_t1, ResultIdentificator.AUTOISO_RL2L3_RISO_t2, ResultIdentificator.AUTOISO_RL2L3_RISO_t3, ResultIdentificator.AUTOISO_RL2L3_AB1, ResultIdentificator.AUTOISO_RL2L3_AB2,
                        ResultIdentificator.AUTOISO_RL2L3_PI, ResultIdentificator.AUTOISO_RL2L3_DAR, ResultIdentificator.AUTOISO_RL2L3_IISO, ResultIdentificator.AUTOISO_RL2L3_CISO, ResultIdentificator.AUTOISO_RL2L3_LISO,
                        ResultIdentificator.AUTOISO_RL2L3_TISO, ResultIdentificator.AUTOISO_RL2L3_TPISO, ResultIdentificator.AUTOISO_RL2L3_UNISO, ResultIdentificator.AUTOISO_RL2L3_TMEAS, ResultIdentificator.AUTOISO_RL2L3_NOISE,
                        ResultIdentificator.AUTOISO_RL2L3_LIMITI, ResultIdentificator.AUTOISO_RL2L3_HILE, ResultIdentificator.AUTOISO_RL2L3_ACDC);
                    // L3N block, emitted late in this variant unlike its place in the four-wire
                    // case.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_5Wire.L3N, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                        ResultIdentificator.AUTOISO_RL3N_VERDICT, ResultIdentificator.AUTOISO_RL3N_RISO, ResultIdentificator.AUTOISO_RL3N_UISO, ResultIdentificator.AUTOISO_RL3N_RA, ResultIdentificator.AUTOISO_RL3N_UN,
                        ResultIdentificator.AUTOISO_RL3N_RISO_t1, ResultIdentificator.AUTOISO_RL3N_RISO_t2, ResultIdentificator.AUTOISO_RL3N_RISO_t3, ResultIdentificator.AUTOISO_RL3N_AB1, ResultIdentificator.AUTOISO_RL3N_AB2,
                        ResultIdentificator.AUTOISO_RL3N_PI, ResultIdentificator.AUTOISO_RL3N_DAR, ResultIdentificator.AUTOISO_RL3N_IISO, ResultIdentificator.AUTOISO_RL3N_CISO, ResultIdentificator.AUTOISO_RL3N_LISO,
                        ResultIdentificator.AUTOISO_RL3N_TISO, ResultIdentificator.AUTOISO_RL3N_TPISO, ResultIdentificator.AUTOISO_RL3N_UNISO, ResultIdentificator.AUTOISO_RL3N_TMEAS, ResultIdentificator.AUTOISO_RL3N_NOISE,
                        ResultIdentificator.AUTOISO_RL3N_LIMITI, ResultIdentificator.AUTOISO_RL3N_HILE, ResultIdentificator.AUTOISO_RL3N_ACDC);
                    // L3PE is the tenth and last pair block, the other pair unique to this
                    // variant.
                    resultset = Gererate_AUTOISO_POINT(data.Auto_5Wire.L3PE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit,
                        ResultIdentificator.AUTOISO_RL3PE_VERDICT, ResultIdentificator.AUTOISO_RL3PE_RISO, ResultIdentificator.AUTOISO_RL3PE_UISO, ResultIdentificator.AUTOISO_RL3PE_RA, ResultIdentificator.AUTOISO_RL3PE_UN,
                        ResultIdentificator.AUTOISO_RL3PE_RISO_t1, ResultIdentificator.AUTOISO_RL3PE_RISO_t2, ResultIdentificator.AUTOISO_RL3PE_RISO_t3, ResultIdentificator.AUTOISO_RL3PE_AB1, ResultIdentificator.AUTOISO_RL3PE_AB2,
                        ResultIdentificator.AUTOISO_RL3PE_PI, ResultIdentificator.AUTOISO_RL3PE_DAR, ResultIdentificator.AUTOISO_RL3PE_IISO, ResultIdentificator.AUTOISO_RL3PE_CISO, ResultIdentificator.AUTOISO_RL3PE_LISO,
                        ResultIdentificator.AUTOISO_RL3PE_TISO, ResultIdentificator.AUTOISO_RL3PE_TPISO, ResultIdentificator.AUTOISO_RL3PE_UNISO, ResultIdentificator.AUTOISO_RL3PE_TMEAS, ResultIdentificator.AUTOISO_RL3PE_NOISE,
                        ResultIdentificator.AUTOISO_RL3PE_LIMITI, ResultIdentificator.AUTOISO_RL3PE_HILE, ResultIdentificator.AUTOISO_RL3PE_ACDC);

                    // One capacity entry after all ten pair blocks.
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_CAPACITY;
                    // Reads Auto_5Wire.Capacity through the shared CxRanges table.
                    capacity_nrf = Format(Ranges.CxRanges, data.Auto_5Wire.Capacity);
                    // "UFL" becomes "---". Otherwise the entry holds Value, a space and Unit.
                    if (capacity_nrf.Value == "UFL") { r.Value = "---"; }
                    else { r.Value = capacity_nrf.Value + " " + capacity_nrf.Unit; }
                    resultset.Results.Add(r);

                    // Label for the five-wire variant.
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_CABLE; r.Value = "5-wire AUTO-ISO®"; resultset.Results.Add(r);
                    r = new Result(); r.Identificator = ResultIdentificator.RISO_TIME;
                    // Epoch start for the five-wire time entry.
                    _winterTime = new DateTime(1970, 1, 1, 0, 0, 0);
                    // Reads Auto_5Wire.TimeStamp. For example, 172800 gives 1970-01-03 00:00:00.
                    _winterTime = _winterTime.AddSeconds(Convert.ToDouble(data.Auto_5Wire.TimeStamp));
                    // Current-culture time text, the final entry of this case.
                    r.Value = _winterTime.ToString(); resultset.Results.Add(r);
                    // Ends the five-wire case.
                    break;
            }
            // Every case, and an unmatched variant, reaches this single return. The returned
            // reference is the last one assigned to resultset, which for an unmatched variant is
            // the argument itself.
            return resultset;
        }
     


    }
}
