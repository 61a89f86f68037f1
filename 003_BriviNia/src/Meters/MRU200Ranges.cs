/*
 * Holds paired lookup tables of display ranges for MRU-200 results, one array per quantity and
 * meter generation. Each entry pairs a span of stored values with a unit, a divisor and a decimal
 * count. Within each array the spans are contiguous and ascending, and each lower bound equals the
 * previous upper bound. Most upper bounds sit half a last shown digit above the largest value the
 * span displays, so a value that would round up to the next decade lies in the next span instead.
 * For example, 9.994 Ω shows as 9.99 Ω, while 9.996 Ω lies in the one-decimal span and shows as
 * 10.0 Ω.
 */
namespace BriviNia.Meters
{
    /// <summary>
    /// Display ranges of the MRU-200 results: lower bound, upper bound, unit, the divisor from the
    /// stored SI value to that unit, and the decimal places. "First" tables serve meters with a
    /// serial number below 700289, "Second" tables the later ones, whose resistance ranges reach
    /// 19.99 kΩ instead of 9.99 kΩ. MRU200Parser reads them as Ranges.* (a file alias), so the name
    /// Ranges stays with MIC.MIC10k1.Ranges inside BriviNia.Meters.
    /// </summary>
    static class MRU200Ranges
    {
        /// <summary>
        /// A stored 1234 Ω lies in the 999.5..9995 span, is divided by 1E3 and is shown with two
        /// decimals as 1.23 kΩ. Values above 9995 Ω lie in no span of this table.
        /// </summary>
        public static NumericResultRangeFormat[] Re3p4pRcontRangesFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 9.995F, "Ω", 1, 2),
            new NumericResultRangeFormat(9.995F, 99.95F, "Ω", 1, 1),
            new NumericResultRangeFormat(99.95F, 999.5F, "Ω", 1, 0),
            new NumericResultRangeFormat(999.5F, 9.995E3F, "kΩ", 1E3F, 2),
        };

        /// <summary>
        /// Equals the first table plus one span from 9995 to 19995 Ω at one decimal, so 12345 Ω
        /// shows as 12.3 kΩ.
        /// </summary>
        public static NumericResultRangeFormat[] Re3p4pRcontRangesSecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 9.995F, "Ω", 1, 2),
            new NumericResultRangeFormat(9.995F, 99.95F, "Ω", 1, 1),
            new NumericResultRangeFormat(99.95F, 999.5F, "Ω", 1, 0),
            new NumericResultRangeFormat(999.5F, 9.995E3F, "kΩ", 1E3F, 2),
            new NumericResultRangeFormat(9.995E3F, 19.995E3F, "kΩ", 1E3F, 1),
        };

        /// <summary>
        /// Unlike the resistance tables above, this one starts at whole ohms: 850 Ω shows as 850 Ω,
        /// and 23456 Ω shows as 23.5 kΩ in the one-decimal span, which ends at 50.05 kΩ.
        /// </summary>
        public static NumericResultRangeFormat[] RHRSRangesFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 999.5F, "Ω", 1, 0),
            new NumericResultRangeFormat(999.5F, 9.995E3F, "kΩ", 1E3F, 2),
            new NumericResultRangeFormat(9.995E3F, 50.05E3F, "kΩ", 1E3F, 1),
        };

        /// <summary>
        /// Differs from the first table only in its top bound, 65.535E3, which is numerically equal
        /// to ushort.MaxValue.
        /// </summary>
        public static NumericResultRangeFormat[] RHRSRangesSecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 999.5F, "Ω", 1, 0),
            new NumericResultRangeFormat(999.5F, 9.995E3F, "kΩ", 1E3F, 2),
            new NumericResultRangeFormat(9.995E3F, 65.535E3F, "kΩ", 1E3F, 1),
        };

        /// <summary>
        /// Tops out at 1.9995 kΩ. The first and second tables are identical, as are the ReImpact,
        /// Ro, Il, noise and pulse-time pairs below.
        /// </summary>
        public static NumericResultRangeFormat[] Re3pClampsRangesFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 9.995F, "Ω", 1, 2),
            new NumericResultRangeFormat(9.995F, 99.95F, "Ω", 1, 1),
            new NumericResultRangeFormat(99.95F, 999.5F, "Ω", 1, 0),
            new NumericResultRangeFormat(999.5F, 1.9995E3F, "kΩ", 1E3F, 2),
        };

        public static NumericResultRangeFormat[] Re3pClampsRangesSecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 9.995F, "Ω", 1, 2),
            new NumericResultRangeFormat(9.995F, 99.95F, "Ω", 1, 1),
            new NumericResultRangeFormat(99.95F, 999.5F, "Ω", 1, 0),
            new NumericResultRangeFormat(999.5F, 1.9995E3F, "kΩ", 1E3F, 2),
        };

        /// <summary>
        /// The integer span ends at 149.5 Ω, so the highest value shown is 149 Ω; the second table
        /// raises that to 199 Ω.
        /// </summary>
        public static NumericResultRangeFormat[] DoubleClampsRangesFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 9.995F, "Ω", 1, 2),
            new NumericResultRangeFormat(9.995F, 99.95F, "Ω", 1, 1),
            new NumericResultRangeFormat(99.95F, 149.5F, "Ω", 1, 0),
        };

        public static NumericResultRangeFormat[] DoubleClampsRangesSecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 9.995F, "Ω", 1, 2),
            new NumericResultRangeFormat(9.995F, 99.95F, "Ω", 1, 1),
            new NumericResultRangeFormat(99.95F, 199.5F, "Ω", 1, 0),
        };

        public static NumericResultRangeFormat[] ReImpactRangesFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 9.995F, "Ω", 1, 2),
            new NumericResultRangeFormat(9.995F, 99.95F, "Ω", 1, 1),
            new NumericResultRangeFormat(99.95F, 999.5F, "Ω", 1, 0),
        };

        public static NumericResultRangeFormat[] ReImpactRangesSecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 9.995F, "Ω", 1, 2),
            new NumericResultRangeFormat(9.995F, 99.95F, "Ω", 1, 1),
            new NumericResultRangeFormat(99.95F, 999.5F, "Ω", 1, 0),
        };

        /// <summary>
        /// Resistivity starts at one decimal in Ωm, with no two-decimal span below 10 Ωm, then
        /// moves to kΩm with 2, 1 and 0 decimals. For example, 2500 Ωm shows as 2.50 kΩm and 250000
        /// Ωm as 250 kΩm.
        /// </summary>
        public static NumericResultRangeFormat[] RoMetersRangesFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 99.95F, "Ωm", 1, 1),
            new NumericResultRangeFormat(99.95F, 999.5F, "Ωm", 1, 0),
            new NumericResultRangeFormat(999.5F, 9.995E3F, "kΩm", 1E3F, 2),
            new NumericResultRangeFormat(9.995E3F, 99.95E3F, "kΩm", 1E3F, 1),
            new NumericResultRangeFormat(99.95E3F, 999.5E3F, "kΩm", 1E3F, 0),
        };

        public static NumericResultRangeFormat[] RoMetersRangesSecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 99.95F, "Ωm", 1, 1),
            new NumericResultRangeFormat(99.95F, 999.5F, "Ωm", 1, 0),
            new NumericResultRangeFormat(999.5F, 9.995E3F, "kΩm", 1E3F, 2),
            new NumericResultRangeFormat(9.995E3F, 99.95E3F, "kΩm", 1E3F, 1),
            new NumericResultRangeFormat(99.95E3F, 999.5E3F, "kΩm", 1E3F, 0),
        };

        /// <summary>
        /// Bounds, divisors and decimals equal those of the metre tables; only the unit texts
        /// differ.
        /// </summary>
        public static NumericResultRangeFormat[] RoFeetRangesFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 99.95F, "Ωft", 1, 1),
            new NumericResultRangeFormat(99.95F, 999.5F, "Ωft", 1, 0),
            new NumericResultRangeFormat(999.5F, 9.995E3F, "kΩft", 1E3F, 2),
            new NumericResultRangeFormat(9.995E3F, 99.95E3F, "kΩft", 1E3F, 1),
            new NumericResultRangeFormat(99.95E3F, 999.5E3F, "kΩft", 1E3F, 0),
        };

        public static NumericResultRangeFormat[] RoFeetRangesSecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 99.95F, "Ωft", 1, 1),
            new NumericResultRangeFormat(99.95F, 999.5F, "Ωft", 1, 0),
            new NumericResultRangeFormat(999.5F, 9.995E3F, "kΩft", 1E3F, 2),
            new NumericResultRangeFormat(9.995E3F, 99.95E3F, "kΩft", 1E3F, 1),
            new NumericResultRangeFormat(99.95E3F, 999.5E3F, "kΩft", 1E3F, 0),
        };

        /// <summary>
        /// The only resistance-free table with a divisor below 1: a stored 0.5 A lies in the first
        /// span and shows as 500.0 mA, while 2.5 A shows as 2.50 A.
        /// </summary>
        public static NumericResultRangeFormat[] IlRangesFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 0.9995F, "mA", 1E-3F, 1),
            new NumericResultRangeFormat(0.9995F, 9.995F, "A", 1, 2),
        };

        public static NumericResultRangeFormat[] IlRangesSecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 0.9995F, "mA", 1E-3F, 1),
            new NumericResultRangeFormat(0.9995F, 9.995F, "A", 1, 2),
        };

        /// <summary>
        /// Distance spans start at 1, not 0. The first generation shows 1 to 30 m and the second 1
        /// to 50 m; the feet tables end at 99 and 164 ft respectively.
        /// </summary>
        public static NumericResultRangeFormat[] ElectrodeDistanceMetersFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(1, 30.5F, "m", 1, 0),
        };

        public static NumericResultRangeFormat[] ElectrodeDistanceMetersSecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(1, 50.5F, "m", 1, 0),
        };

        public static NumericResultRangeFormat[] ElectrodeDistanceFeetFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(1, 99.5F, "ft", 1, 0),
        };

        public static NumericResultRangeFormat[] ElectrodeDistanceFeetSecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(1, 164.5F, "ft", 1, 0),
        };

        public static NumericResultRangeFormat[] NoiseVoltageFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 99.5F, "V", 1, 0),
        };

        public static NumericResultRangeFormat[] NoiseVoltageSecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 99.5F, "V", 1, 0),
        };

        /// <summary>
        /// The span starts at 15 Hz and ends at 450.5, so whole hertz from 15 to 450 are shown.
        /// </summary>
        public static NumericResultRangeFormat[] NoiseFrequencyFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(15, 450.5F, "Hz", 1, 0),
        };

        public static NumericResultRangeFormat[] NoiseFrequencySecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(15, 450.5F, "Hz", 1, 0),
        };

        /// <summary>
        /// Bounds are in seconds, and the divisor 1E-6 turns them into microseconds: a stored 4E-6
        /// shows as 4 µs, and the span covers 1 to 20 µs.
        /// </summary>
        public static NumericResultRangeFormat[] ImpactPulseTimeFirst = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(1E-6F, 20.5E-6F, "µs", 1E-6F, 0),
        };

        public static NumericResultRangeFormat[] ImpactPulseTimeSecond = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(1E-6F, 20.5E-6F, "µs", 1E-6F, 0),
        };
    }
}
