/*
 * Formats one BURN_RISO record into ResultSet entries for display. Generate_Burn_AutoIso switches
 * on data.Typ_riso to one of six variants, three cable and three wire, and reads only the
 * sub-record that matches. Every variant adds the same frame: a function entry and the YES/NO
 * limit flag, then one Generate_BURN_DD block per conductor pair, then the capacity, a fixed cable
 * label and a timestamp. The ResultSet is passed into each Generate_BURN_DD call and taken back
 * from it, so entries build up in the order the calls are made.
 */
namespace BriviNia.Meters
{
    using System;
    using BriviNia.Meters.MIC.MIC10k1;
    using BriviNia.Meters.Parsers;
    using BriviNia.Structures;
    using BriviNia.Structures.Base;
    using static BriviNia.Structures.Base.MemoryStructure;

    internal partial class MIC10k1Parser : ParserBase
    {
        /// <summary>
        /// Takes the decoded record and the set to fill, and returns that set after adding to it.
        /// Only the sub-record named by Typ_riso is read. For example, with AutoISO_5000_4Wire only
        /// data.Auto_4Wire and the B fields paired with its pairs are touched, and Auto_3Cable is
        /// ignored even if it holds data. A Typ_riso value outside the six cases matches no
        /// section, adds nothing, and resultset comes back exactly as it was passed in.
        /// </summary>
        private ResultSet Generate_Burn_AutoIso(BURN_RISO data, ResultSet resultset)
        {
            // Declared without a value. Each section assigns it from Format right before the "UFL"
            // check, and the only reads follow that assignment in the same section, which
            // satisfies C# definite assignment. Only its Value and Unit strings are used.
            NumericResultFormat NRF;

            // One variable serves every entry, but each entry starts from a fresh new Result().
            // That way, values set for one entry, such as a Value string, are never carried into
            // the next one.
            Result r;

            // The switch has no default section, so unknown variants add nothing and the method
            // still reaches the return. Each section ends in break because C# does not let control
            // fall from one section into the next.
            switch (data.Typ_riso)
            {
                // Cable variant with three pairs, L1G, L2G and L3G, all read from
                // data.Auto_3Cable. The 4-cable and 5-cable sections repeat this one and add NG
                // and then PEG. A change to the shared frame therefore has to be made in all six
                // sections by hand.
                case TYPE_RISO.AutoISO_5000_3Cable:

                    // First entry of every variant: the BURNAUTOISO identificator carrying the
                    // string form of ResultIdentificator.function. The value is the same in all
                    // six sections and does not depend on data.
                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNAUTOISO;
                    r.Value = ResultIdentificator.function.ToString();
                    resultset.Results.Add(r);

                    // The limit flag is written once as text: true gives "YES" and false gives
                    // "NO". The same bool is also passed to each Generate_BURN_DD call below, so
                    // the per-pair blocks receive it as well.
                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNRISO_LIMIT;
                    r.Value = data.Auto_3Cable.Limit ? "YES" : "NO";
                    resultset.Results.Add(r);

                    // One pair block. The arguments are, in order: the pair's own sub-record (L1G)
                    // and the set being filled. Next come absorption_flag, Un, RA and Limit, which
                    // belong to the whole record and are identical for every pair. Then follow 23
                    // per-pair identificators from VERDICT to ACDC, the pair's own identificator,
                    // the record field B0, float.NaN and true. The return value replaces
                    // resultset, so every later entry goes into whatever set this call hands back.
                    resultset = this.Generate_BURN_DD(data.Auto_3Cable.L1G, resultset, data.Auto_3Cable.absorption_flag, data.Auto_3Cable.Un, data.Auto_3Cable.RA, data.Auto_3Cable.Limit, ResultIdentificator.BURNAUTOISO_RL1G_VERDICT, ResultIdentificator.BURNAUTOISO_RL1G_RISO, ResultIdentificator.BURNAUTOISO_RL1G_UISO, ResultIdentificator.BURNAUTOISO_RL1G_RA, ResultIdentificator.BURNAUTOISO_RL1G_UN, ResultIdentificator.BURNAUTOISO_RL1G_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1G_AB1, ResultIdentificator.BURNAUTOISO_RL1G_AB2, ResultIdentificator.BURNAUTOISO_RL1G_PI, ResultIdentificator.BURNAUTOISO_RL1G_DAR, ResultIdentificator.BURNAUTOISO_RL1G_IISO, ResultIdentificator.BURNAUTOISO_RL1G_CISO, ResultIdentificator.BURNAUTOISO_RL1G_LISO, ResultIdentificator.BURNAUTOISO_RL1G_TISO, ResultIdentificator.BURNAUTOISO_RL1G_TPISO, ResultIdentificator.BURNAUTOISO_RL1G_UNISO, ResultIdentificator.BURNAUTOISO_RL1G_TMEAS, ResultIdentificator.BURNAUTOISO_RL1G_NOISE, ResultIdentificator.BURNAUTOISO_RL1G_LIMITI, ResultIdentificator.BURNAUTOISO_RL1G_HILE, ResultIdentificator.BURNAUTOISO_RL1G_ACDC, ResultIdentificator.BURNAUTOISO_L1G, data.B0, float.NaN, true);
                    // Same argument layout for the L2G pair: every identificator switches from the
                    // RL1G prefix to RL2G, and the B field moves from B0 to B1. The 23
                    // identificators are matched by position only, so slipping one RL1G name into
                    // this line would still compile and would pass an L1G identificator alongside
                    // L2G data.
                    resultset = this.Generate_BURN_DD(data.Auto_3Cable.L2G, resultset, data.Auto_3Cable.absorption_flag, data.Auto_3Cable.Un, data.Auto_3Cable.RA, data.Auto_3Cable.Limit, ResultIdentificator.BURNAUTOISO_RL2G_VERDICT, ResultIdentificator.BURNAUTOISO_RL2G_RISO, ResultIdentificator.BURNAUTOISO_RL2G_UISO, ResultIdentificator.BURNAUTOISO_RL2G_RA, ResultIdentificator.BURNAUTOISO_RL2G_UN, ResultIdentificator.BURNAUTOISO_RL2G_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL2G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2G_AB1, ResultIdentificator.BURNAUTOISO_RL2G_AB2, ResultIdentificator.BURNAUTOISO_RL2G_PI, ResultIdentificator.BURNAUTOISO_RL2G_DAR, ResultIdentificator.BURNAUTOISO_RL2G_IISO, ResultIdentificator.BURNAUTOISO_RL2G_CISO, ResultIdentificator.BURNAUTOISO_RL2G_LISO, ResultIdentificator.BURNAUTOISO_RL2G_TISO, ResultIdentificator.BURNAUTOISO_RL2G_TPISO, ResultIdentificator.BURNAUTOISO_RL2G_UNISO, ResultIdentificator.BURNAUTOISO_RL2G_TMEAS, ResultIdentificator.BURNAUTOISO_RL2G_NOISE, ResultIdentificator.BURNAUTOISO_RL2G_LIMITI, ResultIdentificator.BURNAUTOISO_RL2G_HILE, ResultIdentificator.BURNAUTOISO_RL2G_ACDC, ResultIdentificator.BURNAUTOISO_L2G, data.B1, float.NaN, true);
                    // L3G takes B2. In the cable variants the B index counts up with the pair: L1G
                    // B0, L2G B1, L3G B2, NG B3 and PEG B4. This mapping is the same in all three
                    // cable sections.
                    resultset = this.Generate_BURN_DD(data.Auto_3Cable.L3G, resultset, data.Auto_3Cable.absorption_flag, data.Auto_3Cable.Un, data.Auto_3Cable.RA, data.Auto_3Cable.Limit, ResultIdentificator.BURNAUTOISO_RL3G_VERDICT, ResultIdentificator.BURNAUTOISO_RL3G_RISO, ResultIdentificator.BURNAUTOISO_RL3G_UISO, ResultIdentificator.BURNAUTOISO_RL3G_RA, ResultIdentificator.BURNAUTOISO_RL3G_UN, ResultIdentificator.BURNAUTOISO_RL3G_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL3G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL3G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL3G_AB1, ResultIdentificator.BURNAUTOISO_RL3G_AB2, ResultIdentificator.BURNAUTOISO_RL3G_PI, ResultIdentificator.BURNAUTOISO_RL3G_DAR, ResultIdentificator.BURNAUTOISO_RL3G_IISO, ResultIdentificator.BURNAUTOISO_RL3G_CISO, ResultIdentificator.BURNAUTOISO_RL3G_LISO, ResultIdentificator.BURNAUTOISO_RL3G_TISO, ResultIdentificator.BURNAUTOISO_RL3G_TPISO, ResultIdentificator.BURNAUTOISO_RL3G_UNISO, ResultIdentificator.BURNAUTOISO_RL3G_TMEAS, ResultIdentificator.BURNAUTOISO_RL3G_NOISE, ResultIdentificator.BURNAUTOISO_RL3G_LIMITI, ResultIdentificator.BURNAUTOISO_RL3G_HILE, ResultIdentificator.BURNAUTOISO_RL3G_ACDC, ResultIdentificator.BURNAUTOISO_L3G, data.B2, float.NaN, true);

                    // The capacity entry comes after all the pair blocks, so in the result list it
                    // follows the last pair's entries.
                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNAUTOISO_CAPACITY;
                    // Format is given the Ranges.CxRanges table and the record's capacity, and
                    // returns a NumericResultFormat. Only its Value and Unit strings are used
                    // below.
                    NRF = Format(Ranges.CxRanges, data.Auto_3Cable.Capacity);
                    // This is an exact, case-sensitive string comparison with "UFL". A Value that
                    // differs from it in case or spacing takes the else branch and is shown with
                    // its unit.
                    if (NRF.Value == "UFL")
                    {
                        // A placeholder is shown instead of a number when Format reports "UFL".
                        // The unit is dropped in this branch, so the entry is exactly three
                        // dashes.
                        r.Value = "---";
                    }
                    else
                    {
                        // Value and unit are joined with a single space. For example, Value "12.5"
                        // and Unit "nF" give "12.5 nF".
                        r.Value = NRF.Value + " " + NRF.Unit;
                    }

                    // The entry is added after either branch, so each variant produces exactly one
                    // capacity entry.
                    resultset.Results.Add(r);

                    // The label is a fixed string chosen by the case, not read from data. Across
                    // the six sections it differs only in the count and in the word cable or wire.
                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNRISO_CABLE;
                    r.Value = "3-cable AUTO-ISO®";
                    resultset.Results.Add(r);

                    // Timestamp entry: the record's TimeStamp is treated as a count of seconds
                    // after 1970-01-01 00:00:00.
                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNAUTOISO_TIME;
                    // Base moment for the seconds count. The constructor without a kind gives
                    // DateTimeKind.Unspecified, and no time-zone conversion is applied afterwards,
                    // so the value is printed exactly as computed.
                    DateTime time = new DateTime(1970, 1, 1, 0, 0, 0);
                    time = time.AddSeconds(Convert.ToDouble(data.Auto_3Cable.TimeStamp));
                    // ToString without arguments uses the current culture's general date-time
                    // pattern. The same timestamp therefore reads differently under different
                    // regional settings, for example with day-first or month-first order.
                    r.Value = time.ToString();
                    resultset.Results.Add(r);
                    // Ends the 3-cable section, after which control goes straight to the return.
                    break;

                // Four-cable variant: the three pairs of the 3-cable case plus NG, all read from
                // data.Auto_4Cable.
                case TYPE_RISO.AutoISO_5000_4Cable:
                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNAUTOISO;
                    r.Value = ResultIdentificator.function.ToString();
                    resultset.Results.Add(r);

                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNRISO_LIMIT;
                    // Limit here comes from Auto_4Cable. Each section reads Limit, Un, RA,
                    // absorption_flag, Capacity and TimeStamp from its own sub-record only, never
                    // from another variant's.
                    r.Value = data.Auto_4Cable.Limit ? "YES" : "NO";
                    resultset.Results.Add(r);

                    // The L1G, L2G and L3G blocks match the 3-cable section except that every
                    // record value is taken from Auto_4Cable. The identificators and B fields stay
                    // the same, so L1G output from either variant carries the same identificators.
                    resultset = this.Generate_BURN_DD(data.Auto_4Cable.L1G, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit, ResultIdentificator.BURNAUTOISO_RL1G_VERDICT, ResultIdentificator.BURNAUTOISO_RL1G_RISO, ResultIdentificator.BURNAUTOISO_RL1G_UISO, ResultIdentificator.BURNAUTOISO_RL1G_RA, ResultIdentificator.BURNAUTOISO_RL1G_UN, ResultIdentificator.BURNAUTOISO_RL1G_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1G_AB1, ResultIdentificator.BURNAUTOISO_RL1G_AB2, ResultIdentificator.BURNAUTOISO_RL1G_PI, ResultIdentificator.BURNAUTOISO_RL1G_DAR, ResultIdentificator.BURNAUTOISO_RL1G_IISO, ResultIdentificator.BURNAUTOISO_RL1G_CISO, ResultIdentificator.BURNAUTOISO_RL1G_LISO, ResultIdentificator.BURNAUTOISO_RL1G_TISO, ResultIdentificator.BURNAUTOISO_RL1G_TPISO, ResultIdentificator.BURNAUTOISO_RL1G_UNISO, ResultIdentificator.BURNAUTOISO_RL1G_TMEAS, ResultIdentificator.BURNAUTOISO_RL1G_NOISE, ResultIdentificator.BURNAUTOISO_RL1G_LIMITI, ResultIdentificator.BURNAUTOISO_RL1G_HILE, ResultIdentificator.BURNAUTOISO_RL1G_ACDC, ResultIdentificator.BURNAUTOISO_L1G, data.B0, float.NaN, true);
                    resultset = this.Generate_BURN_DD(data.Auto_4Cable.L2G, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit, ResultIdentificator.BURNAUTOISO_RL2G_VERDICT, ResultIdentificator.BURNAUTOISO_RL2G_RISO, ResultIdentificator.BURNAUTOISO_RL2G_UISO, ResultIdentificator.BURNAUTOISO_RL2G_RA, ResultIdentificator.BURNAUTOISO_RL2G_UN, ResultIdentificator.BURNAUTOISO_RL2G_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL2G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2G_AB1, ResultIdentificator.BURNAUTOISO_RL2G_AB2, ResultIdentificator.BURNAUTOISO_RL2G_PI, ResultIdentificator.BURNAUTOISO_RL2G_DAR, ResultIdentificator.BURNAUTOISO_RL2G_IISO, ResultIdentificator.BURNAUTOISO_RL2G_CISO, ResultIdentificator.BURNAUTOISO_RL2G_LISO, ResultIdentificator.BURNAUTOISO_RL2G_TISO, ResultIdentificator.BURNAUTOISO_RL2G_TPISO, ResultIdentificator.BURNAUTOISO_RL2G_UNISO, ResultIdentificator.BURNAUTOISO_RL2G_TMEAS, ResultIdentificator.BURNAUTOISO_RL2G_NOISE, ResultIdentificator.BURNAUTOISO_RL2G_LIMITI, ResultIdentificator.BURNAUTOISO_RL2G_HILE, ResultIdentificator.BURNAUTOISO_RL2G_ACDC, ResultIdentificator.BURNAUTOISO_L2G, data.B1, float.NaN, true);
                    resultset = this.Generate_BURN_DD(data.Auto_4Cable.L3G, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit, ResultIdentificator.BURNAUTOISO_RL3G_VERDICT, ResultIdentificator.BURNAUTOISO_RL3G_RISO, ResultIdentificator.BURNAUTOISO_RL3G_UISO, ResultIdentificator.BURNAUTOISO_RL3G_RA, ResultIdentificator.BURNAUTOISO_RL3G_UN, ResultIdentificator.BURNAUTOISO_RL3G_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL3G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL3G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL3G_AB1, ResultIdentificator.BURNAUTOISO_RL3G_AB2, ResultIdentificator.BURNAUTOISO_RL3G_PI, ResultIdentificator.BURNAUTOISO_RL3G_DAR, ResultIdentificator.BURNAUTOISO_RL3G_IISO, ResultIdentificator.BURNAUTOISO_RL3G_CISO, ResultIdentificator.BURNAUTOISO_RL3G_LISO, ResultIdentificator.BURNAUTOISO_RL3G_TISO, ResultIdentificator.BURNAUTOISO_RL3G_TPISO, ResultIdentificator.BURNAUTOISO_RL3G_UNISO, ResultIdentificator.BURNAUTOISO_RL3G_TMEAS, ResultIdentificator.BURNAUTOISO_RL3G_NOISE, ResultIdentificator.BURNAUTOISO_RL3G_LIMITI, ResultIdentificator.BURNAUTOISO_RL3G_HILE, ResultIdentificator.BURNAUTOISO_RL3G_ACDC, ResultIdentificator.BURNAUTOISO_L3G, data.B2, float.NaN, true);
                    // The extra NG block uses the RNG identificator set, BURNAUTOISO_NG for the
                    // pair, and B3. It runs after L3G, so its entries follow the L3G entries in
                    // the result list.
                    resultset = this.Generate_BURN_DD(data.Auto_4Cable.NG, resultset, data.Auto_4Cable.absorption_flag, data.Auto_4Cable.Un, data.Auto_4Cable.RA, data.Auto_4Cable.Limit, ResultIdentificator.BURNAUTOISO_RNG_VERDICT, ResultIdentificator.BURNAUTOISO_RNG_RISO, ResultIdentificator.BURNAUTOISO_RNG_UISO, ResultIdentificator.BURNAUTOISO_RNG_RA, ResultIdentificator.BURNAUTOISO_RNG_UN, ResultIdentificator.BURNAUTOISO_RNG_Rt1ISO, ResultIdentificator.BURNAUTOISO_RNG_Rt2ISO, ResultIdentificator.BURNAUTOISO_RNG_Rt3ISO, ResultIdentificator.BURNAUTOISO_RNG_AB1, ResultIdentificator.BURNAUTOISO_RNG_AB2, ResultIdentificator.BURNAUTOISO_RNG_PI, ResultIdentificator.BURNAUTOISO_RNG_DAR, ResultIdentificator.BURNAUTOISO_RNG_IISO, ResultIdentificator.BURNAUTOISO_RNG_CISO, ResultIdentificator.BURNAUTOISO_RNG_LISO, ResultIdentificator.BURNAUTOISO_RNG_TISO, ResultIdentificator.BURNAUTOISO_RNG_TPISO, ResultIdentificator.BURNAUTOISO_RNG_UNISO, ResultIdentificator.BURNAUTOISO_RNG_TMEAS, ResultIdentificator.BURNAUTOISO_RNG_NOISE, ResultIdentificator.BURNAUTOISO_RNG_LIMITI, ResultIdentificator.BURNAUTOISO_RNG_HILE, ResultIdentificator.BURNAUTOISO_RNG_ACDC, ResultIdentificator.BURNAUTOISO_NG, data.B3, float.NaN, true);

                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNAUTOISO_CAPACITY;
                    // The capacity for this variant is Auto_4Cable.Capacity, formatted against the
                    // same CxRanges table as in the other five sections.
                    NRF = Format(Ranges.CxRanges, data.Auto_4Cable.Capacity);
                    if (NRF.Value == "UFL")
                    {
                        r.Value = "---";
                    }
                    else
                    {
                        r.Value = NRF.Value + " " + NRF.Unit;
                    }

                    resultset.Results.Add(r);

                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNRISO_CABLE;
                    // Apart from the NG block, this label is the only entry whose value is fixed
                    // by the variant rather than read from the record.
                    r.Value = "4-cable AUTO-ISO®";
                    resultset.Results.Add(r);

                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNAUTOISO_TIME;
                    // Each section gives its DateTime local a different name (time,
                    // time4CableAutoIso, and so on). All switch sections share one declaration
                    // space in C#, so a second local called time here would not compile.
                    DateTime time4CableAutoIso = new DateTime(1970, 1, 1, 0, 0, 0);
                    // Same seconds-since-1970 arithmetic as the 3-cable section, reading
                    // Auto_4Cable.TimeStamp instead.
                    time4CableAutoIso = time4CableAutoIso.AddSeconds(Convert.ToDouble(data.Auto_4Cable.TimeStamp));
                    r.Value = time4CableAutoIso.ToString();
                    resultset.Results.Add(r);
                    break;

                // Five-cable variant: the four pairs of the 4-cable case plus PEG, all read from
                // data.Auto_5Cable.
                case TYPE_RISO.AutoISO_5000_5Cable:
                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNAUTOISO;
                    r.Value = ResultIdentificator.function.ToString();
                    resultset.Results.Add(r);

                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNRISO_LIMIT;
                    r.Value = data.Auto_5Cable.Limit ? "YES" : "NO";
                    resultset.Results.Add(r);

                    // The first four blocks repeat the 4-cable calls with Auto_5Cable values,
                    // keeping L1G B0, L2G B1, L3G B2 and NG B3.
                    resultset = this.Generate_BURN_DD(data.Auto_5Cable.L1G, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit, ResultIdentificator.BURNAUTOISO_RL1G_VERDICT, ResultIdentificator.BURNAUTOISO_RL1G_RISO, ResultIdentificator.BURNAUTOISO_RL1G_UISO, ResultIdentificator.BURNAUTOISO_RL1G_RA, ResultIdentificator.BURNAUTOISO_RL1G_UN, ResultIdentificator.BURNAUTOISO_RL1G_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1G_AB1, ResultIdentificator.BURNAUTOISO_RL1G_AB2, ResultIdentificator.BURNAUTOISO_RL1G_PI, ResultIdentificator.BURNAUTOISO_RL1G_DAR, ResultIdentificator.BURNAUTOISO_RL1G_IISO, ResultIdentificator.BURNAUTOISO_RL1G_CISO, ResultIdentificator.BURNAUTOISO_RL1G_LISO, ResultIdentificator.BURNAUTOISO_RL1G_TISO, ResultIdentificator.BURNAUTOISO_RL1G_TPISO, ResultIdentificator.BURNAUTOISO_RL1G_UNISO, ResultIdentificator.BURNAUTOISO_RL1G_TMEAS, ResultIdentificator.BURNAUTOISO_RL1G_NOISE, ResultIdentificator.BURNAUTOISO_RL1G_LIMITI, ResultIdentificator.BURNAUTOISO_RL1G_HILE, ResultIdentificator.BURNAUTOISO_RL1G_ACDC, ResultIdentificator.BURNAUTOISO_L1G, data.B0, float.NaN, true);
                    resultset = this.Generate_BURN_DD(data.Auto_5Cable.L2G, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit, ResultIdentificator.BURNAUTOISO_RL2G_VERDICT, ResultIdentificator.BURNAUTOISO_RL2G_RISO, ResultIdentificator.BURNAUTOISO_RL2G_UISO, ResultIdentificator.BURNAUTOISO_RL2G_RA, ResultIdentificator.BURNAUTOISO_RL2G_UN, ResultIdentificator.BURNAUTOISO_RL2G_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL2G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2G_AB1, ResultIdentificator.BURNAUTOISO_RL2G_AB2, ResultIdentificator.BURNAUTOISO_RL2G_PI, ResultIdentificator.BURNAUTOISO_RL2G_DAR, ResultIdentificator.BURNAUTOISO_RL2G_IISO, ResultIdentificator.BURNAUTOISO_RL2G_CISO, ResultIdentificator.BURNAUTOISO_RL2G_LISO, ResultIdentificator.BURNAUTOISO_RL2G_TISO, ResultIdentificator.BURNAUTOISO_RL2G_TPISO, ResultIdentificator.BURNAUTOISO_RL2G_UNISO, ResultIdentificator.BURNAUTOISO_RL2G_TMEAS, ResultIdentificator.BURNAUTOISO_RL2G_NOISE, ResultIdentificator.BURNAUTOISO_RL2G_LIMITI, ResultIdentificator.BURNAUTOISO_RL2G_HILE, ResultIdentificator.BURNAUTOISO_RL2G_ACDC, ResultIdentificator.BURNAUTOISO_L2G, data.B1, float.NaN, true);
                    resultset = this.Generate_BURN_DD(data.Auto_5Cable.L3G, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit, ResultIdentificator.BURNAUTOISO_RL3G_VERDICT, ResultIdentificator.BURNAUTOISO_RL3G_RISO, ResultIdentificator.BURNAUTOISO_RL3G_UISO, ResultIdentificator.BURNAUTOISO_RL3G_RA, ResultIdentificator.BURNAUTOISO_RL3G_UN, ResultIdentificator.BURNAUTOISO_RL3G_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL3G_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL3G_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL3G_AB1, ResultIdentificator.BURNAUTOISO_RL3G_AB2, ResultIdentificator.BURNAUTOISO_RL3G_PI, ResultIdentificator.BURNAUTOISO_RL3G_DAR, ResultIdentificator.BURNAUTOISO_RL3G_IISO, ResultIdentificator.BURNAUTOISO_RL3G_CISO, ResultIdentificator.BURNAUTOISO_RL3G_LISO, ResultIdentificator.BURNAUTOISO_RL3G_TISO, ResultIdentificator.BURNAUTOISO_RL3G_TPISO, ResultIdentificator.BURNAUTOISO_RL3G_UNISO, ResultIdentificator.BURNAUTOISO_RL3G_TMEAS, ResultIdentificator.BURNAUTOISO_RL3G_NOISE, ResultIdentificator.BURNAUTOISO_RL3G_LIMITI, ResultIdentificator.BURNAUTOISO_RL3G_HILE, ResultIdentificator.BURNAUTOISO_RL3G_ACDC, ResultIdentificator.BURNAUTOISO_L3G, data.B2, float.NaN, true);
                    resultset = this.Generate_BURN_DD(data.Auto_5Cable.NG, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit, ResultIdentificator.BURNAUTOISO_RNG_VERDICT, ResultIdentificator.BURNAUTOISO_RNG_RISO, ResultIdentificator.BURNAUTOISO_RNG_UISO, ResultIdentificator.BURNAUTOISO_RNG_RA, ResultIdentificator.BURNAUTOISO_RNG_UN, ResultIdentificator.BURNAUTOISO_RNG_Rt1ISO, ResultIdentificator.BURNAUTOISO_RNG_Rt2ISO, ResultIdentificator.BURNAUTOISO_RNG_Rt3ISO, ResultIdentificator.BURNAUTOISO_RNG_AB1, ResultIdentificator.BURNAUTOISO_RNG_AB2, ResultIdentificator.BURNAUTOISO_RNG_PI, ResultIdentificator.BURNAUTOISO_RNG_DAR, ResultIdentificator.BURNAUTOISO_RNG_IISO, ResultIdentificator.BURNAUTOISO_RNG_CISO, ResultIdentificator.BURNAUTOISO_RNG_LISO, ResultIdentificator.BURNAUTOISO_RNG_TISO, ResultIdentificator.BURNAUTOISO_RNG_TPISO, ResultIdentificator.BURNAUTOISO_RNG_UNISO, ResultIdentificator.BURNAUTOISO_RNG_TMEAS, ResultIdentificator.BURNAUTOISO_RNG_NOISE, ResultIdentificator.BURNAUTOISO_RNG_LIMITI, ResultIdentificator.BURNAUTOISO_RNG_HILE, ResultIdentificator.BURNAUTOISO_RNG_ACDC, ResultIdentificator.BURNAUTOISO_NG, data.B3, float.NaN, true);
                    // The PEG block uses the RPEG identificators, BURNAUTOISO_PEG and B4. It is
                    // the last pair block of this section, so its entries come right before the
                    // capacity.
                    resultset = this.Generate_BURN_DD(data.Auto_5Cable.PEG, resultset, data.Auto_5Cable.absorption_flag, data.Auto_5Cable.Un, data.Auto_5Cable.RA, data.Auto_5Cable.Limit, ResultIdentificator.BURNAUTOISO_RPEG_VERDICT, ResultIdentificator.BURNAUTOISO_RPEG_RISO, ResultIdentificator.BURNAUTOISO_RPEG_UISO, ResultIdentificator.BURNAUTOISO_RPEG_RA, ResultIdentificator.BURNAUTOISO_RPEG_UN, ResultIdentificator.BURNAUTOISO_RPEG_Rt1ISO, ResultIdentificator.BURNAUTOISO_RPEG_Rt2ISO, ResultIdentificator.BURNAUTOISO_RPEG_Rt3ISO, ResultIdentificator.BURNAUTOISO_RPEG_AB1, ResultIdentificator.BURNAUTOISO_RPEG_AB2, ResultIdentificator.BURNAUTOISO_RPEG_PI, ResultIdentificator.BURNAUTOISO_RPEG_DAR, ResultIdentificator.BURNAUTOISO_RPEG_IISO, ResultIdentificator.BURNAUTOISO_RPEG_CISO, ResultIdentificator.BURNAUTOISO_RPEG_LISO, ResultIdentificator.BURNAUTOISO_RPEG_TISO, ResultIdentificator.BURNAUTOISO_RPEG_TPISO, ResultIdentificator.BURNAUTOISO_RPEG_UNISO, ResultIdentificator.BURNAUTOISO_RPEG_TMEAS, ResultIdentificator.BURNAUTOISO_RPEG_NOISE, ResultIdentificator.BURNAUTOISO_RPEG_LIMITI, ResultIdentificator.BURNAUTOISO_RPEG_HILE, ResultIdentificator.BURNAUTOISO_RPEG_ACDC, ResultIdentificator.BURNAUTOISO_PEG, data.B4, float.NaN, true);

                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNAUTOISO_CAPACITY;
                    // Capacity is read from Auto_5Cable and goes through the same "UFL" check and
                    // formatting as in the other sections.
                    NRF = Format(Ranges.CxRanges, data.Auto_5Cable.Capacity);
                    if (NRF.Value == "UFL")
                    {
                        r.Value = "---";
                    }
                    else
                    {
                        r.Value = NRF.Value + " " + NRF.Unit;
                    }

                    resultset.Results.Add(r);

                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNRISO_CABLE;
                    // This label closes the cable variants. The three wire variants below use the
                    // same frame with different pairs.
                    r.Value = "5-cable AUTO-ISO®";
                    resultset.Results.Add(r);

                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNAUTOISO_TIME;
                    // Another distinct local name, for the same declaration-space reason as in the
                    // 4-cable section.
                    DateTime time5CableAutoIso = new DateTime(1970, 1, 1, 0, 0, 0);
                    time5CableAutoIso = time5CableAutoIso.AddSeconds(Convert.ToDouble(data.Auto_5Cable.TimeStamp));
                    r.Value = time5CableAutoIso.ToString();
                    resultset.Results.Add(r);
                    break;

                // Three-wire variant with pairs NPE, L1N and L1PE from data.Auto_3Wire. The blocks
                // are added in that order, which is not the order of their B fields.
                case TYPE_RISO.AutoISO_5000_3Wire:
                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNAUTOISO;
                    r.Value = ResultIdentificator.function.ToString();
                    resultset.Results.Add(r);

                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNRISO_LIMIT;
                    r.Value = data.Auto_3Wire.Limit ? "YES" : "NO";
                    resultset.Results.Add(r);

                    // NPE uses B0 with the RNPE identificators. The wire sections map B fields to
                    // pairs differently from the cable sections: here B0 belongs to NPE, while in
                    // the cable sections it belongs to L1G.
                    resultset = this.Generate_BURN_DD(data.Auto_3Wire.NPE, resultset, data.Auto_3Wire.absorption_flag, data.Auto_3Wire.Un, data.Auto_3Wire.RA, data.Auto_3Wire.Limit, ResultIdentificator.BURNAUTOISO_RNPE_VERDICT, ResultIdentificator.BURNAUTOISO_RNPE_RISO, ResultIdentificator.BURNAUTOISO_RNPE_UISO, ResultIdentificator.BURNAUTOISO_RNPE_RA, ResultIdentificator.BURNAUTOISO_RNPE_UN, ResultIdentificator.BURNAUTOISO_RNPE_Rt1ISO, ResultIdentificator.BURNAUTOISO_RNPE_Rt2ISO, ResultIdentificator.BURNAUTOISO_RNPE_Rt3ISO, ResultIdentificator.BURNAUTOISO_RNPE_AB1, ResultIdentificator.BURNAUTOISO_RNPE_AB2, ResultIdentificator.BURNAUTOISO_RNPE_PI, ResultIdentificator.BURNAUTOISO_RNPE_DAR, ResultIdentificator.BURNAUTOISO_RNPE_IISO, ResultIdentificator.BURNAUTOISO_RNPE_CISO, ResultIdentificator.BURNAUTOISO_RNPE_LISO, ResultIdentificator.BURNAUTOISO_RNPE_TISO, ResultIdentificator.BURNAUTOISO_RNPE_TPISO, ResultIdentificator.BURNAUTOISO_RNPE_UNISO, ResultIdentificator.BURNAUTOISO_RNPE_TMEAS, ResultIdentificator.BURNAUTOISO_RNPE_NOISE, ResultIdentificator.BURNAUTOISO_RNPE_LIMITI, ResultIdentificator.BURNAUTOISO_RNPE_HILE, ResultIdentificator.BURNAUTOISO_RNPE_ACDC, ResultIdentificator.BURNAUTOISO_NPE, data.B0, float.NaN, true);
                    // L1N takes B2 even though it is the second block. Across all three wire
                    // sections each pair keeps one B field: NPE B0, L1PE B1, L1N B2, L2N B3, L3N
                    // B4, L1L2 B5, L1L3 B6, L2L3 B7, L2PE B8 and L3PE B9. Moving a block changes
                    // only where its entries appear, as long as its B argument moves with it.
                    resultset = this.Generate_BURN_DD(data.Auto_3Wire.L1N, resultset, data.Auto_3Wire.absorption_flag, data.Auto_3Wire.Un, data.Auto_3Wire.RA, data.Auto_3Wire.Limit, ResultIdentificator.BURNAUTOISO_RL1N_VERDICT, ResultIdentificator.BURNAUTOISO_RL1N_RISO, ResultIdentificator.BURNAUTOISO_RL1N_UISO, ResultIdentificator.BURNAUTOISO_RL1N_RA, ResultIdentificator.BURNAUTOISO_RL1N_UN, ResultIdentificator.BURNAUTOISO_RL1N_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1N_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1N_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1N_AB1, ResultIdentificator.BURNAUTOISO_RL1N_AB2, ResultIdentificator.BURNAUTOISO_RL1N_PI, ResultIdentificator.BURNAUTOISO_RL1N_DAR, ResultIdentificator.BURNAUTOISO_RL1N_IISO, ResultIdentificator.BURNAUTOISO_RL1N_CISO, ResultIdentificator.BURNAUTOISO_RL1N_LISO, ResultIdentificator.BURNAUTOISO_RL1N_TISO, ResultIdentificator.BURNAUTOISO_RL1N_TPISO, ResultIdentificator.BURNAUTOISO_RL1N_UNISO, ResultIdentificator.BURNAUTOISO_RL1N_TMEAS, ResultIdentificator.BURNAUTOISO_RL1N_NOISE, ResultIdentificator.BURNAUTOISO_RL1N_LIMITI, ResultIdentificator.BURNAUTOISO_RL1N_HILE, ResultIdentificator.BURNAUTOISO_RL1N_ACDC, ResultIdentificator.BURNAUTOISO_L1N, data.B2, float.NaN, true);
                    // L1PE with B1 is added after L1N, so in the result list its entries follow
                    // the L1N ones even though its B index is lower.
                    resultset = this.Generate_BURN_DD(data.Auto_3Wire.L1PE, resultset, data.Auto_3Wire.absorption_flag, data.Auto_3Wire.Un, data.Auto_3Wire.RA, data.Auto_3Wire.Limit, ResultIdentificator.BURNAUTOISO_RL1PE_VERDICT, ResultIdentificator.BURNAUTOISO_RL1PE_RISO, ResultIdentificator.BURNAUTOISO_RL1PE_UISO, ResultIdentificator.BURNAUTOISO_RL1PE_RA, ResultIdentificator.BURNAUTOISO_RL1PE_UN, ResultIdentificator.BURNAUTOISO_RL1PE_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1PE_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1PE_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1PE_AB1, ResultIdentificator.BURNAUTOISO_RL1PE_AB2, ResultIdentificator.BURNAUTOISO_RL1PE_PI, ResultIdentificator.BURNAUTOISO_RL1PE_DAR, ResultIdentificator.BURNAUTOISO_RL1PE_IISO, ResultIdentificator.BURNAUTOISO_RL1PE_CISO, ResultIdentificator.BURNAUTOISO_RL1PE_LISO, ResultIdentificator.BURNAUTOISO_RL1PE_TISO, ResultIdentificator.BURNAUTOISO_RL1PE_TPISO, ResultIdentificator.BURNAUTOISO_RL1PE_UNISO, ResultIdentificator.BURNAUTOISO_RL1PE_TMEAS, ResultIdentificator.BURNAUTOISO_RL1PE_NOISE, ResultIdentificator.BURNAUTOISO_RL1PE_LIMITI, ResultIdentificator.BURNAUTOISO_RL1PE_HILE, ResultIdentificator.BURNAUTOISO_RL1PE_ACDC, ResultIdentificator.BURNAUTOISO_L1PE, data.B1, float.NaN, true);

                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNAUTOISO_CAPACITY;
                    // Capacity is read from Auto_3Wire and is formatted the same way as in every
                    // cable section.
                    NRF = Format(Ranges.CxRanges, data.Auto_3Wire.Capacity);
                    if (NRF.Value == "UFL")
                    {
                        r.Value = "---";
                    }
                    else
                    {
                        r.Value = NRF.Value + " " + NRF.Unit;
                    }

                    resultset.Results.Add(r);

                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNRISO_CABLE;
                    // The label names the wire variant. Like every label in this method, it is
                    // added after the capacity and before the time.
                    r.Value = "3-wire AUTO-ISO®";
                    resultset.Results.Add(r);

                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNAUTOISO_TIME;
                    // The time is read from Auto_3Wire.TimeStamp, with its own local name because
                    // of the shared switch scope.
                    DateTime time3WireAutoIso = new DateTime(1970, 1, 1, 0, 0, 0);
                    time3WireAutoIso = time3WireAutoIso.AddSeconds(Convert.ToDouble(data.Auto_3Wire.TimeStamp));
                    r.Value = time3WireAutoIso.ToString();
                    resultset.Results.Add(r);
                    break;

                // Four-wire variant with six pairs from data.Auto_4Wire: L1N, L2N and L3N, then
                // L1L2, L1L3 and L2L3. It has no NPE or PE pair, so B0, B1, B8 and B9 are not
                // passed in this section.
                case TYPE_RISO.AutoISO_5000_4Wire:
                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNAUTOISO;
                    r.Value = ResultIdentificator.function.ToString();
                    resultset.Results.Add(r);

                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNRISO_LIMIT;
                    r.Value = data.Auto_4Wire.Limit ? "YES" : "NO";
                    resultset.Results.Add(r);

                    // L1N with B2 uses the same identificators and B field as in the 3-wire and
                    // 5-wire sections, so its output carries the same identificators in all three.
                    resultset = this.Generate_BURN_DD(data.Auto_4Wire.L1N, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit, ResultIdentificator.BURNAUTOISO_RL1N_VERDICT, ResultIdentificator.BURNAUTOISO_RL1N_RISO, ResultIdentificator.BURNAUTOISO_RL1N_UISO, ResultIdentificator.BURNAUTOISO_RL1N_RA, ResultIdentificator.BURNAUTOISO_RL1N_UN, ResultIdentificator.BURNAUTOISO_RL1N_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1N_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1N_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1N_AB1, ResultIdentificator.BURNAUTOISO_RL1N_AB2, ResultIdentificator.BURNAUTOISO_RL1N_PI, ResultIdentificator.BURNAUTOISO_RL1N_DAR, ResultIdentificator.BURNAUTOISO_RL1N_IISO, ResultIdentificator.BURNAUTOISO_RL1N_CISO, ResultIdentificator.BURNAUTOISO_RL1N_LISO, ResultIdentificator.BURNAUTOISO_RL1N_TISO, ResultIdentificator.BURNAUTOISO_RL1N_TPISO, ResultIdentificator.BURNAUTOISO_RL1N_UNISO, ResultIdentificator.BURNAUTOISO_RL1N_TMEAS, ResultIdentificator.BURNAUTOISO_RL1N_NOISE, ResultIdentificator.BURNAUTOISO_RL1N_LIMITI, ResultIdentificator.BURNAUTOISO_RL1N_HILE, ResultIdentificator.BURNAUTOISO_RL1N_ACDC, ResultIdentificator.BURNAUTOISO_L1N, data.B2, float.NaN, true);
                    // L2N takes B3 and the RL2N identificator set.
                    resultset = this.Generate_BURN_DD(data.Auto_4Wire.L2N, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit, ResultIdentificator.BURNAUTOISO_RL2N_VERDICT, ResultIdentificator.BURNAUTOISO_RL2N_RISO, ResultIdentificator.BURNAUTOISO_RL2N_UISO, ResultIdentificator.BURNAUTOISO_RL2N_RA, ResultIdentificator.BURNAUTOISO_RL2N_UN, ResultIdentificator.BURNAUTOISO_RL2N_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL2N_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2N_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2N_AB1, ResultIdentificator.BURNAUTOISO_RL2N_AB2, ResultIdentificator.BURNAUTOISO_RL2N_PI, ResultIdentificator.BURNAUTOISO_RL2N_DAR, ResultIdentificator.BURNAUTOISO_RL2N_IISO, ResultIdentificator.BURNAUTOISO_RL2N_CISO, ResultIdentificator.BURNAUTOISO_RL2N_LISO, ResultIdentificator.BURNAUTOISO_RL2N_TISO, ResultIdentificator.BURNAUTOISO_RL2N_TPISO, ResultIdentificator.BURNAUTOISO_RL2N_UNISO, ResultIdentificator.BURNAUTOISO_RL2N_TMEAS, ResultIdentificator.BURNAUTOISO_RL2N_NOISE, ResultIdentificator.BURNAUTOISO_RL2N_LIMITI, ResultIdentificator.BURNAUTOISO_RL2N_HILE, ResultIdentificator.BURNAUTOISO_RL2N_ACDC, ResultIdentificator.BURNAUTOISO_L2N, data.B3, float.NaN, true);
                    // L3N takes B4 and closes the group of pairs ending in N.
                    resultset = this.Generate_BURN_DD(data.Auto_4Wire.L3N, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit, ResultIdentificator.BURNAUTOISO_RL3N_VERDICT, ResultIdentificator.BURNAUTOISO_RL3N_RISO, ResultIdentificator.BURNAUTOISO_RL3N_UISO, ResultIdentificator.BURNAUTOISO_RL3N_RA, ResultIdentificator.BURNAUTOISO_RL3N_UN, ResultIdentificator.BURNAUTOISO_RL3N_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL3N_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL3N_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL3N_AB1, ResultIdentificator.BURNAUTOISO_RL3N_AB2, ResultIdentificator.BURNAUTOISO_RL3N_PI, ResultIdentificator.BURNAUTOISO_RL3N_DAR, ResultIdentificator.BURNAUTOISO_RL3N_IISO, ResultIdentificator.BURNAUTOISO_RL3N_CISO, ResultIdentificator.BURNAUTOISO_RL3N_LISO, ResultIdentificator.BURNAUTOISO_RL3N_TISO, ResultIdentificator.BURNAUTOISO_RL3N_TPISO, ResultIdentificator.BURNAUTOISO_RL3N_UNISO, ResultIdentificator.BURNAUTOISO_RL3N_TMEAS, ResultIdentificator.BURNAUTOISO_RL3N_NOISE, ResultIdentificator.BURNAUTOISO_RL3N_LIMITI, ResultIdentificator.BURNAUTOISO_RL3N_HILE, ResultIdentificator.BURNAUTOISO_RL3N_ACDC, ResultIdentificator.BURNAUTOISO_L3N, data.B4, float.NaN, true);
                    // L1L2 takes B5. From here the blocks run L1L2, L1L3 and L2L3 with B5, B6 and
                    // B7 in step.
                    resultset = this.Generate_BURN_DD(data.Auto_4Wire.L1L2, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit, ResultIdentificator.BURNAUTOISO_RL1L2_VERDICT, ResultIdentificator.BURNAUTOISO_RL1L2_RISO, ResultIdentificator.BURNAUTOISO_RL1L2_UISO, ResultIdentificator.BURNAUTOISO_RL1L2_RA, ResultIdentificator.BURNAUTOISO_RL1L2_UN, ResultIdentificator.BURNAUTOISO_RL1L2_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1L2_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1L2_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1L2_AB1, ResultIdentificator.BURNAUTOISO_RL1L2_AB2, ResultIdentificator.BURNAUTOISO_RL1L2_PI, ResultIdentificator.BURNAUTOISO_RL1L2_DAR, ResultIdentificator.BURNAUTOISO_RL1L2_IISO, ResultIdentificator.BURNAUTOISO_RL1L2_CISO, ResultIdentificator.BURNAUTOISO_RL1L2_LISO, ResultIdentificator.BURNAUTOISO_RL1L2_TISO, ResultIdentificator.BURNAUTOISO_RL1L2_TPISO, ResultIdentificator.BURNAUTOISO_RL1L2_UNISO, ResultIdentificator.BURNAUTOISO_RL1L2_TMEAS, ResultIdentificator.BURNAUTOISO_RL1L2_NOISE, ResultIdentificator.BURNAUTOISO_RL1L2_LIMITI, ResultIdentificator.BURNAUTOISO_RL1L2_HILE, ResultIdentificator.BURNAUTOISO_RL1L2_ACDC, ResultIdentificator.BURNAUTOISO_L1L2, data.B5, float.NaN, true);
                    resultset = this.Generate_BURN_DD(data.Auto_4Wire.L1L3, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit, ResultIdentificator.BURNAUTOISO_RL1L3_VERDICT, ResultIdentificator.BURNAUTOISO_RL1L3_RISO, ResultIdentificator.BURNAUTOISO_RL1L3_UISO, ResultIdentificator.BURNAUTOISO_RL1L3_RA, ResultIdentificator.BURNAUTOISO_RL1L3_UN, ResultIdentificator.BURNAUTOISO_RL1L3_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1L3_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1L3_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1L3_AB1, ResultIdentificator.BURNAUTOISO_RL1L3_AB2, ResultIdentificator.BURNAUTOISO_RL1L3_PI, ResultIdentificator.BURNAUTOISO_RL1L3_DAR, ResultIdentificator.BURNAUTOISO_RL1L3_IISO, ResultIdentificator.BURNAUTOISO_RL1L3_CISO, ResultIdentificator.BURNAUTOISO_RL1L3_LISO, ResultIdentificator.BURNAUTOISO_RL1L3_TISO, ResultIdentificator.BURNAUTOISO_RL1L3_TPISO, ResultIdentificator.BURNAUTOISO_RL1L3_UNISO, ResultIdentificator.BURNAUTOISO_RL1L3_TMEAS, ResultIdentificator.BURNAUTOISO_RL1L3_NOISE, ResultIdentificator.BURNAUTOISO_RL1L3_LIMITI, ResultIdentificator.BURNAUTOISO_RL1L3_HILE, ResultIdentificator.BURNAUTOISO_RL1L3_ACDC, ResultIdentificator.BURNAUTOISO_L1L3, data.B6, float.NaN, true);
                    // L2L3 with B7 is the last pair block, so its entries sit directly before the
                    // capacity entry.
                    resultset = this.Generate_BURN_DD(data.Auto_4Wire.L2L3, resultset, data.Auto_4Wire.absorption_flag, data.Auto_4Wire.Un, data.Auto_4Wire.RA, data.Auto_4Wire.Limit, ResultIdentificator.BURNAUTOISO_RL2L3_VERDICT, ResultIdentificator.BURNAUTOISO_RL2L3_RISO, ResultIdentificator.BURNAUTOISO_RL2L3_UISO, ResultIdentificator.BURNAUTOISO_RL2L3_RA, ResultIdentificator.BURNAUTOISO_RL2L3_UN, ResultIdentificator.BURNAUTOISO_RL2L3_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL2L3_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2L3_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2L3_AB1, ResultIdentificator.BURNAUTOISO_RL2L3_AB2, ResultIdentificator.BURNAUTOISO_RL2L3_PI, ResultIdentificator.BURNAUTOISO_RL2L3_DAR, ResultIdentificator.BURNAUTOISO_RL2L3_IISO, ResultIdentificator.BURNAUTOISO_RL2L3_CISO, ResultIdentificator.BURNAUTOISO_RL2L3_LISO, ResultIdentificator.BURNAUTOISO_RL2L3_TISO, ResultIdentificator.BURNAUTOISO_RL2L3_TPISO, ResultIdentificator.BURNAUTOISO_RL2L3_UNISO, ResultIdentificator.BURNAUTOISO_RL2L3_TMEAS, ResultIdentificator.BURNAUTOISO_RL2L3_NOISE, ResultIdentificator.BURNAUTOISO_RL2L3_LIMITI, ResultIdentificator.BURNAUTOISO_RL2L3_HILE, ResultIdentificator.BURNAUTOISO_RL2L3_ACDC, ResultIdentificator.BURNAUTOISO_L2L3, data.B7, float.NaN, true);

                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNAUTOISO_CAPACITY;
                    // Capacity is read from Auto_4Wire and formatted against CxRanges as in the
                    // other sections.
                    NRF = Format(Ranges.CxRanges, data.Auto_4Wire.Capacity);
                    if (NRF.Value == "UFL")
                    {
                        r.Value = "---";
                    }
                    else
                    {
                        r.Value = NRF.Value + " " + NRF.Unit;
                    }

                    resultset.Results.Add(r);

                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNRISO_CABLE;
                    // Fixed label for the four-wire variant.
                    r.Value = "4-wire AUTO-ISO®";
                    resultset.Results.Add(r);

                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNAUTOISO_TIME;
                    // The time is read from Auto_4Wire.TimeStamp into yet another distinctly named
                    // local.
                    DateTime time4WireAutoIso = new DateTime(1970, 1, 1, 0, 0, 0);
                    time4WireAutoIso = time4WireAutoIso.AddSeconds(Convert.ToDouble(data.Auto_4Wire.TimeStamp));
                    r.Value = time4WireAutoIso.ToString();
                    resultset.Results.Add(r);
                    break;

                // Five-wire variant with ten pairs from data.Auto_5Wire: every pair of the 3-wire
                // and 4-wire sections plus L2PE and L3PE. The blocks run NPE, L1N, L1PE, L1L2,
                // L2N, L2PE, L1L3, L2L3, L3N, L3PE. Pairs shared with the 4-wire section, such as
                // L1L2 and L2N, therefore appear in a different sequence in the result list.
                case TYPE_RISO.AutoISO_5000_5Wire:
                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNAUTOISO;
                    r.Value = ResultIdentificator.function.ToString();
                    resultset.Results.Add(r);

                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNRISO_LIMIT;
                    r.Value = data.Auto_5Wire.Limit ? "YES" : "NO";
                    resultset.Results.Add(r);

                    // The NPE block with B0 comes first, as in the 3-wire section.
                    resultset = this.Generate_BURN_DD(data.Auto_5Wire.NPE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit, ResultIdentificator.BURNAUTOISO_RNPE_VERDICT, ResultIdentificator.BURNAUTOISO_RNPE_RISO, ResultIdentificator.BURNAUTOISO_RNPE_UISO, ResultIdentificator.BURNAUTOISO_RNPE_RA, ResultIdentificator.BURNAUTOISO_RNPE_UN, ResultIdentificator.BURNAUTOISO_RNPE_Rt1ISO, ResultIdentificator.BURNAUTOISO_RNPE_Rt2ISO, ResultIdentificator.BURNAUTOISO_RNPE_Rt3ISO, ResultIdentificator.BURNAUTOISO_RNPE_AB1, ResultIdentificator.BURNAUTOISO_RNPE_AB2, ResultIdentificator.BURNAUTOISO_RNPE_PI, ResultIdentificator.BURNAUTOISO_RNPE_DAR, ResultIdentificator.BURNAUTOISO_RNPE_IISO, ResultIdentificator.BURNAUTOISO_RNPE_CISO, ResultIdentificator.BURNAUTOISO_RNPE_LISO, ResultIdentificator.BURNAUTOISO_RNPE_TISO, ResultIdentificator.BURNAUTOISO_RNPE_TPISO, ResultIdentificator.BURNAUTOISO_RNPE_UNISO, ResultIdentificator.BURNAUTOISO_RNPE_TMEAS, ResultIdentificator.BURNAUTOISO_RNPE_NOISE, ResultIdentificator.BURNAUTOISO_RNPE_LIMITI, ResultIdentificator.BURNAUTOISO_RNPE_HILE, ResultIdentificator.BURNAUTOISO_RNPE_ACDC, ResultIdentificator.BURNAUTOISO_NPE, data.B0, float.NaN, true);
                    resultset = this.Generate_BURN_DD(data.Auto_5Wire.L1N, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit, ResultIdentificator.BURNAUTOISO_RL1N_VERDICT, ResultIdentificator.BURNAUTOISO_RL1N_RISO, ResultIdentificator.BURNAUTOISO_RL1N_UISO, ResultIdentificator.BURNAUTOISO_RL1N_RA, ResultIdentificator.BURNAUTOISO_RL1N_UN, ResultIdentificator.BURNAUTOISO_RL1N_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1N_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1N_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1N_AB1, ResultIdentificator.BURNAUTOISO_RL1N_AB2, ResultIdentificator.BURNAUTOISO_RL1N_PI, ResultIdentificator.BURNAUTOISO_RL1N_DAR, ResultIdentificator.BURNAUTOISO_RL1N_IISO, ResultIdentificator.BURNAUTOISO_RL1N_CISO, ResultIdentificator.BURNAUTOISO_RL1N_LISO, ResultIdentificator.BURNAUTOISO_RL1N_TISO, ResultIdentificator.BURNAUTOISO_RL1N_TPISO, ResultIdentificator.BURNAUTOISO_RL1N_UNISO, ResultIdentificator.BURNAUTOISO_RL1N_TMEAS, ResultIdentificator.BURNAUTOISO_RL1N_NOISE, ResultIdentificator.BURNAUTOISO_RL1N_LIMITI, ResultIdentificator.BURNAUTOISO_RL1N_HILE, ResultIdentificator.BURNAUTOISO_RL1N_ACDC, ResultIdentificator.BURNAUTOISO_L1N, data.B2, float.NaN, true);
                    // L1PE with B1 follows L1N with B2, the same pattern as in the 3-wire section.
                    resultset = this.Generate_BURN_DD(data.Auto_5Wire.L1PE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit, ResultIdentificator.BURNAUTOISO_RL1PE_VERDICT, ResultIdentificator.BURNAUTOISO_RL1PE_RISO, ResultIdentificator.BURNAUTOISO_RL1PE_UISO, ResultIdentificator.BURNAUTOISO_RL1PE_RA, ResultIdentificator.BURNAUTOISO_RL1PE_UN, ResultIdentificator.BURNAUTOISO_RL1PE_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1PE_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1PE_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1PE_AB1, ResultIdentificator.BURNAUTOISO_RL1PE_AB2, ResultIdentificator.BURNAUTOISO_RL1PE_PI, ResultIdentificator.BURNAUTOISO_RL1PE_DAR, ResultIdentificator.BURNAUTOISO_RL1PE_IISO, ResultIdentificator.BURNAUTOISO_RL1PE_CISO, ResultIdentificator.BURNAUTOISO_RL1PE_LISO, ResultIdentificator.BURNAUTOISO_RL1PE_TISO, ResultIdentificator.BURNAUTOISO_RL1PE_TPISO, ResultIdentificator.BURNAUTOISO_RL1PE_UNISO, ResultIdentificator.BURNAUTOISO_RL1PE_TMEAS, ResultIdentificator.BURNAUTOISO_RL1PE_NOISE, ResultIdentificator.BURNAUTOISO_RL1PE_LIMITI, ResultIdentificator.BURNAUTOISO_RL1PE_HILE, ResultIdentificator.BURNAUTOISO_RL1PE_ACDC, ResultIdentificator.BURNAUTOISO_L1PE, data.B1, float.NaN, true);
                    // L1L2 with B5 is placed before L2N here, while the 4-wire section adds it
                    // after L3N.
                    resultset = this.Generate_BURN_DD(data.Auto_5Wire.L1L2, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit, ResultIdentificator.BURNAUTOISO_RL1L2_VERDICT, ResultIdentificator.BURNAUTOISO_RL1L2_RISO, ResultIdentificator.BURNAUTOISO_RL1L2_UISO, ResultIdentificator.BURNAUTOISO_RL1L2_RA, ResultIdentificator.BURNAUTOISO_RL1L2_UN, ResultIdentificator.BURNAUTOISO_RL1L2_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1L2_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1L2_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1L2_AB1, ResultIdentificator.BURNAUTOISO_RL1L2_AB2, ResultIdentificator.BURNAUTOISO_RL1L2_PI, ResultIdentificator.BURNAUTOISO_RL1L2_DAR, ResultIdentificator.BURNAUTOISO_RL1L2_IISO, ResultIdentificator.BURNAUTOISO_RL1L2_CISO, ResultIdentificator.BURNAUTOISO_RL1L2_LISO, ResultIdentificator.BURNAUTOISO_RL1L2_TISO, ResultIdentificator.BURNAUTOISO_RL1L2_TPISO, ResultIdentificator.BURNAUTOISO_RL1L2_UNISO, ResultIdentificator.BURNAUTOISO_RL1L2_TMEAS, ResultIdentificator.BURNAUTOISO_RL1L2_NOISE, ResultIdentificator.BURNAUTOISO_RL1L2_LIMITI, ResultIdentificator.BURNAUTOISO_RL1L2_HILE, ResultIdentificator.BURNAUTOISO_RL1L2_ACDC, ResultIdentificator.BURNAUTOISO_L1L2, data.B5, float.NaN, true);
                    resultset = this.Generate_BURN_DD(data.Auto_5Wire.L2N, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit, ResultIdentificator.BURNAUTOISO_RL2N_VERDICT, ResultIdentificator.BURNAUTOISO_RL2N_RISO, ResultIdentificator.BURNAUTOISO_RL2N_UISO, ResultIdentificator.BURNAUTOISO_RL2N_RA, ResultIdentificator.BURNAUTOISO_RL2N_UN, ResultIdentificator.BURNAUTOISO_RL2N_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL2N_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2N_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2N_AB1, ResultIdentificator.BURNAUTOISO_RL2N_AB2, ResultIdentificator.BURNAUTOISO_RL2N_PI, ResultIdentificator.BURNAUTOISO_RL2N_DAR, ResultIdentificator.BURNAUTOISO_RL2N_IISO, ResultIdentificator.BURNAUTOISO_RL2N_CISO, ResultIdentificator.BURNAUTOISO_RL2N_LISO, ResultIdentificator.BURNAUTOISO_RL2N_TISO, ResultIdentificator.BURNAUTOISO_RL2N_TPISO, ResultIdentificator.BURNAUTOISO_RL2N_UNISO, ResultIdentificator.BURNAUTOISO_RL2N_TMEAS, ResultIdentificator.BURNAUTOISO_RL2N_NOISE, ResultIdentificator.BURNAUTOISO_RL2N_LIMITI, ResultIdentificator.BURNAUTOISO_RL2N_HILE, ResultIdentificator.BURNAUTOISO_RL2N_ACDC, ResultIdentificator.BURNAUTOISO_L2N, data.B3, float.NaN, true);
                    // L2PE uses the RL2PE identificators and B8, and appears only in this section.
                    resultset = this.Generate_BURN_DD(data.Auto_5Wire.L2PE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit, ResultIdentificator.BURNAUTOISO_RL2PE_VERDICT, ResultIdentificator.BURNAUTOISO_RL2PE_RISO, ResultIdentificator.BURNAUTOISO_RL2PE_UISO, ResultIdentificator.BURNAUTOISO_RL2PE_RA, ResultIdentificator.BURNAUTOISO_RL2PE_UN, ResultIdentificator.BURNAUTOISO_RL2PE_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL2PE_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2PE_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2PE_AB1, ResultIdentificator.BURNAUTOISO_RL2PE_AB2, ResultIdentificator.BURNAUTOISO_RL2PE_PI, ResultIdentificator.BURNAUTOISO_RL2PE_DAR, ResultIdentificator.BURNAUTOISO_RL2PE_IISO, ResultIdentificator.BURNAUTOISO_RL2PE_CISO, ResultIdentificator.BURNAUTOISO_RL2PE_LISO, ResultIdentificator.BURNAUTOISO_RL2PE_TISO, ResultIdentificator.BURNAUTOISO_RL2PE_TPISO, ResultIdentificator.BURNAUTOISO_RL2PE_UNISO, ResultIdentificator.BURNAUTOISO_RL2PE_TMEAS, ResultIdentificator.BURNAUTOISO_RL2PE_NOISE, ResultIdentificator.BURNAUTOISO_RL2PE_LIMITI, ResultIdentificator.BURNAUTOISO_RL2PE_HILE, ResultIdentificator.BURNAUTOISO_RL2PE_ACDC, ResultIdentificator.BURNAUTOISO_L2PE, data.B8, float.NaN, true);
                    // L1L3 with B6 follows L2PE. The B fields in this section therefore run B0,
                    // B2, B1, B5, B3, B8, B6, B7, B4, B9 in call order, each still matching its
                    // pair.
                    resultset = this.Generate_BURN_DD(data.Auto_5Wire.L1L3, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit, ResultIdentificator.BURNAUTOISO_RL1L3_VERDICT, ResultIdentificator.BURNAUTOISO_RL1L3_RISO, ResultIdentificator.BURNAUTOISO_RL1L3_UISO, ResultIdentificator.BURNAUTOISO_RL1L3_RA, ResultIdentificator.BURNAUTOISO_RL1L3_UN, ResultIdentificator.BURNAUTOISO_RL1L3_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL1L3_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL1L3_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL1L3_AB1, ResultIdentificator.BURNAUTOISO_RL1L3_AB2, ResultIdentificator.BURNAUTOISO_RL1L3_PI, ResultIdentificator.BURNAUTOISO_RL1L3_DAR, ResultIdentificator.BURNAUTOISO_RL1L3_IISO, ResultIdentificator.BURNAUTOISO_RL1L3_CISO, ResultIdentificator.BURNAUTOISO_RL1L3_LISO, ResultIdentificator.BURNAUTOISO_RL1L3_TISO, ResultIdentificator.BURNAUTOISO_RL1L3_TPISO, ResultIdentificator.BURNAUTOISO_RL1L3_UNISO, ResultIdentificator.BURNAUTOISO_RL1L3_TMEAS, ResultIdentificator.BURNAUTOISO_RL1L3_NOISE, ResultIdentificator.BURNAUTOISO_RL1L3_LIMITI, ResultIdentificator.BURNAUTOISO_RL1L3_HILE, ResultIdentificator.BURNAUTOISO_RL1L3_ACDC, ResultIdentificator.BURNAUTOISO_L1L3, data.B6, float.NaN, true);
                    resultset = this.Generate_BURN_DD(data.Auto_5Wire.L2L3, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit, ResultIdentificator.BURNAUTOISO_RL2L3_VERDICT, ResultIdentificator.BURNAUTOISO_RL2L3_RISO, ResultIdentificator.BURNAUTOISO_RL2L3_UISO, ResultIdentificator.BURNAUTOISO_RL2L3_RA, ResultIdentificator.BURNAUTOISO_RL2L3_UN, ResultIdentificator.BURNAUTOISO_RL2L3_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL2L3_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL2L3_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL2L3_AB1, ResultIdentificator.BURNAUTOISO_RL2L3_AB2, ResultIdentificator.BURNAUTOISO_RL2L3_PI, ResultIdentificator.BURNAUTOISO_RL2L3_DAR, ResultIdentificator.BURNAUTOISO_RL2L3_IISO, ResultIdentificator.BURNAUTOISO_RL2L3_CISO, ResultIdentificator.BURNAUTOISO_RL2L3_LISO, ResultIdentificator.BURNAUTOISO_RL2L3_TISO, ResultIdentificator.BURNAUTOISO_RL2L3_TPISO, ResultIdentificator.BURNAUTOISO_RL2L3_UNISO, ResultIdentificator.BURNAUTOISO_RL2L3_TMEAS, ResultIdentificator.BURNAUTOISO_RL2L3_NOISE, ResultIdentificator.BURNAUTOISO_RL2L3_LIMITI, ResultIdentificator.BURNAUTOISO_RL2L3_HILE, ResultIdentificator.BURNAUTOISO_RL2L3_ACDC, ResultIdentificator.BURNAUTOISO_L2L3, data.B7, float.NaN, true);
                    resultset = this.Generate_BURN_DD(data.Auto_5Wire.L3N, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit, ResultIdentificator.BURNAUTOISO_RL3N_VERDICT, ResultIdentificator.BURNAUTOISO_RL3N_RISO, ResultIdentificator.BURNAUTOISO_RL3N_UISO, ResultIdentificator.BURNAUTOISO_RL3N_RA, ResultIdentificator.BURNAUTOISO_RL3N_UN, ResultIdentificator.BURNAUTOISO_RL3N_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL3N_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL3N_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL3N_AB1, ResultIdentificator.BURNAUTOISO_RL3N_AB2, ResultIdentificator.BURNAUTOISO_RL3N_PI, ResultIdentificator.BURNAUTOISO_RL3N_DAR, ResultIdentificator.BURNAUTOISO_RL3N_IISO, ResultIdentificator.BURNAUTOISO_RL3N_CISO, ResultIdentificator.BURNAUTOISO_RL3N_LISO, ResultIdentificator.BURNAUTOISO_RL3N_TISO, ResultIdentificator.BURNAUTOISO_RL3N_TPISO, ResultIdentificator.BURNAUTOISO_RL3N_UNISO, ResultIdentificator.BURNAUTOISO_RL3N_TMEAS, ResultIdentificator.BURNAUTOISO_RL3N_NOISE, ResultIdentificator.BURNAUTOISO_RL3N_LIMITI, ResultIdentificator.BURNAUTOISO_RL3N_HILE, ResultIdentificator.BURNAUTOISO_RL3N_ACDC, ResultIdentificator.BURNAUTOISO_L3N, data.B4, float.NaN, true);
                    // L3PE with B9 is the last block and the other pair found only in this
                    // section.
                    resultset = this.Generate_BURN_DD(data.Auto_5Wire.L3PE, resultset, data.Auto_5Wire.absorption_flag, data.Auto_5Wire.Un, data.Auto_5Wire.RA, data.Auto_5Wire.Limit, ResultIdentificator.BURNAUTOISO_RL3PE_VERDICT, ResultIdentificator.BURNAUTOISO_RL3PE_RISO, ResultIdentificator.BURNAUTOISO_RL3PE_UISO, ResultIdentificator.BURNAUTOISO_RL3PE_RA, ResultIdentificator.BURNAUTOISO_RL3PE_UN, ResultIdentificator.BURNAUTOISO_RL3PE_Rt1ISO, ResultIdentificator.BURNAUTOISO_RL3PE_Rt2ISO, ResultIdentificator.BURNAUTOISO_RL3PE_Rt3ISO, ResultIdentificator.BURNAUTOISO_RL3PE_AB1, ResultIdentificator.BURNAUTOISO_RL3PE_AB2, ResultIdentificator.BURNAUTOISO_RL3PE_PI, ResultIdentificator.BURNAUTOISO_RL3PE_DAR, ResultIdentificator.BURNAUTOISO_RL3PE_IISO, ResultIdentificator.BURNAUTOISO_RL3PE_CISO, ResultIdentificator.BURNAUTOISO_RL3PE_LISO, ResultIdentificator.BURNAUTOISO_RL3PE_TISO, ResultIdentificator.BURNAUTOISO_RL3PE_TPISO, ResultIdentificator.BURNAUTOISO_RL3PE_UNISO, ResultIdentificator.BURNAUTOISO_RL3PE_TMEAS, ResultIdentificator.BURNAUTOISO_RL3PE_NOISE, ResultIdentificator.BURNAUTOISO_RL3PE_LIMITI, ResultIdentificator.BURNAUTOISO_RL3PE_HILE, ResultIdentificator.BURNAUTOISO_RL3PE_ACDC, ResultIdentificator.BURNAUTOISO_L3PE, data.B9, float.NaN, true);

                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNAUTOISO_CAPACITY;
                    // Capacity is read from Auto_5Wire and goes through the same "UFL" check and
                    // value-plus-unit joining.
                    NRF = Format(Ranges.CxRanges, data.Auto_5Wire.Capacity);
                    if (NRF.Value == "UFL")
                    {
                        r.Value = "---";
                    }
                    else
                    {
                        r.Value = NRF.Value + " " + NRF.Unit;
                    }

                    resultset.Results.Add(r);

                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNRISO_CABLE;
                    // Fixed label for the five-wire variant.
                    r.Value = "5-wire AUTO-ISO®";
                    resultset.Results.Add(r);

                    r = new Result();
                    r.Identificator = ResultIdentificator.BURNAUTOISO_TIME;
                    // The time is read from Auto_5Wire.TimeStamp, converted from seconds after
                    // 1970 like every other section.
                    DateTime time5WireAutoIso = new DateTime(1970, 1, 1, 0, 0, 0);
                    time5WireAutoIso = time5WireAutoIso.AddSeconds(Convert.ToDouble(data.Auto_5Wire.TimeStamp));
                    r.Value = time5WireAutoIso.ToString();
                    resultset.Results.Add(r);
                    break;
            }

            // Reached from every section and for unmatched Typ_riso values. It returns the set
            // last handed back by Generate_BURN_DD, or the input set unchanged when no case
            // matched.
            return resultset;
        }
    }
}
