/*
 * Holds static lookup tables that split the readings of one meter model into value bands for
 * display. The readings covered are temperature, continuity resistance, insulation resistance at
 * each test voltage from 50 V to 10000 V, voltages, leakage current, capacitance, time, wire
 * length and two unitless coefficients. Each entry's first two arguments bound a band and the
 * third is a unit label. In the resistance, current and capacitance tables the fourth is the power
 * of ten that matches the label, such as 1E3 with kΩ or 1E-9 with nA. The fifth is what the file's
 * own notes call the number of decimals. In most tables the bands ascend and each upper bound is
 * the next band's lower bound.
 */
namespace BriviNia.Meters.MIC.MIC10k1
{
    /// <summary>
    /// Every member is a public static array, so each table is shared across the process, and
    /// writing into an element changes it for every reader.
    /// </summary>
    class Ranges
    {
        /// <summary>
        /// Has nothing to set up, because every table is a static field initialised once before the
        /// type is first used.
        /// </summary>
        public Ranges()
        {

        }

        /// <summary>
        /// A single band from -40 to 99.9 in °C, with scale 1 and one decimal; it is the only table
        /// here whose lower bound is negative.
        /// </summary>
        public static NumericResultRangeFormat[] TemperatureCelsiusRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(-40, 99.9F        , "°C" , 1, 1),
        };

        /// <summary>
        /// Three bands in ohms with scale 1, whose decimal count drops 2, 1, 0 as the bounds rise
        /// tenfold; a value of 150 falls in the middle band (19.995 to 199.95), one of 5 in the
        /// first. Each bound sits half a last-digit step below a round number, for example 19.995,
        /// where a two-decimal figure would round up to 20.00.
        /// </summary>
        public static NumericResultRangeFormat[] RcontRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0,     19.995F    , "Ω"  , 1, 2),
           new NumericResultRangeFormat(19.995F, 199.95F  , "Ω"  , 1, 1),
           new NumericResultRangeFormat(199.95F, 999.5F   , "Ω"  , 1, 0),
        };

        /// <summary>
        /// Seven bands from 0 to 200.5E9 Ω: one zero-decimal kΩ band, then MΩ and GΩ groups that
        /// each cycle decimals 2, 1, 0. Units change at 999.5 steps; 999.5E3 Ω is 999.5 kΩ, where a
        /// zero-decimal kΩ figure would become 1000, so the two-decimal MΩ band takes over there.
        /// The top bound is 4E9 times the 50 V test voltage (200E9) plus 0.5E9, half a step of the
        /// last digit of a zero-decimal GΩ figure.
        /// </summary>
        public static NumericResultRangeFormat[] Riso50VRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0, 999.5E3F,    "kΩ"  , 1E3F, 0),
           new NumericResultRangeFormat(999.5E3F, 9.995E6F,     "MΩ"  , 1E6F, 2),
           new NumericResultRangeFormat(9.995E6F, 99.95E6F,  "MΩ"  , 1E6F, 1),
           new NumericResultRangeFormat(99.95E6F, 999.5E6F,  "MΩ"  , 1E6F, 0),
           new NumericResultRangeFormat(999.5E6F, 9.995E9F,   "GΩ"  , 1E9F, 2),
           new NumericResultRangeFormat(9.995E9F, 99.95E9F,  "GΩ"  , 1E9F, 1),
           new NumericResultRangeFormat(99.95E9F, 200.5E9F,   "GΩ"  , 1E9F, 0),
        };

        /// <summary>
        /// Same bands as the 50 V table except the top bound, 400.5E9, which follows the same rule:
        /// 4E9 × 100 V = 400E9, plus 0.5E9.
        /// </summary>
        public static NumericResultRangeFormat[] Riso100VRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0, 999.5E3F,    "kΩ"  , 1E3F, 0),
           new NumericResultRangeFormat(999.5E3F, 9.995E6F,     "MΩ"  , 1E6F, 2),
           new NumericResultRangeFormat(9.995E6F, 99.95E6F,  "MΩ"  , 1E6F, 1),
           new NumericResultRangeFormat(99.95E6F, 999.5E6F,  "MΩ"  , 1E6F, 0),
           new NumericResultRangeFormat(999.5E6F, 9.995E9F,   "GΩ"  , 1E9F, 2),
           new NumericResultRangeFormat(9.995E9F, 99.95E9F,  "GΩ"  , 1E9F, 1),
           new NumericResultRangeFormat(99.95E9F, 400.5E9F,   "GΩ"  , 1E9F, 0),
        };

        /// <summary>
        /// The ranges below 999.5E9 are the same as the 50 V table. The last range is labelled "TΩ"
        /// and divides by 1E12. For example, a value of 1000E9 shows as "1.00 TΩ".
        /// </summary>
        public static NumericResultRangeFormat[] Riso250VRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0, 999.5E3F,    "kΩ"  , 1E3F, 0),
           new NumericResultRangeFormat(999.5E3F, 9.995E6F,     "MΩ"  , 1E6F, 2),
           new NumericResultRangeFormat(9.995E6F, 99.95E6F,  "MΩ"  , 1E6F, 1),
           new NumericResultRangeFormat(99.95E6F, 999.5E6F,  "MΩ"  , 1E6F, 0),
           new NumericResultRangeFormat(999.5E6F, 9.995E9F,   "GΩ"  , 1E9F, 2),
           new NumericResultRangeFormat(9.995E9F, 99.95E9F,  "GΩ"  , 1E9F, 1),
           new NumericResultRangeFormat(99.95E9F, 999.5E9F,   "GΩ"  , 1E9F, 0),
           new NumericResultRangeFormat(999.5E9F, 1005E9F,   "TΩ"  , 1E12F, 2),
        };

        /// <summary>
        /// As at 250 V, the top range divides by 1E12 and shows 2 decimals. For example, 1.5E12 Ω
        /// shows as "1.50 TΩ". The upper bound of the table grows with the test voltage.
        /// </summary>
        public static NumericResultRangeFormat[] Riso500VRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0, 999.5E3F,    "kΩ"  , 1E3F, 0),
           new NumericResultRangeFormat(999.5E3F, 9.995E6F,     "MΩ"  , 1E6F, 2),
           new NumericResultRangeFormat(9.995E6F, 99.95E6F,  "MΩ"  , 1E6F, 1),
           new NumericResultRangeFormat(99.95E6F, 999.5E6F,  "MΩ"  , 1E6F, 0),
           new NumericResultRangeFormat(999.5E6F, 9.995E9F,   "GΩ"  , 1E9F, 2),
           new NumericResultRangeFormat(9.995E9F, 99.95E9F,  "GΩ"  , 1E9F, 1),
           new NumericResultRangeFormat(99.95E9F, 999.5E9F, "GΩ"   , 1E9F, 0),
           new NumericResultRangeFormat(999.5E9F, 2005E9F, "TΩ"  , 1E12F, 2),
        };

        /// <summary>
        /// Like the 250 V and 500 V tables, it ends the GΩ group at 999.5E9 and adds one
        /// two-decimal TΩ band at scale 1E12. Only that band's upper bound changes with the
        /// voltage: 4E9 × 750 V = 3000E9, plus 5E9, half a step of the second decimal at scale
        /// 1E12, giving 3005E9.
        /// </summary>
        public static NumericResultRangeFormat[] Riso750VRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0, 999.5E3F,    "kΩ"  , 1E3F, 0),
           new NumericResultRangeFormat(999.5E3F, 9.995E6F,     "MΩ"  , 1E6F, 2),
           new NumericResultRangeFormat(9.995E6F, 99.95E6F,  "MΩ"  , 1E6F, 1),
           new NumericResultRangeFormat(99.95E6F, 999.5E6F,  "MΩ"  , 1E6F, 0),
           new NumericResultRangeFormat(999.5E6F, 9.995E9F,   "GΩ"  , 1E9F, 2),
           new NumericResultRangeFormat(9.995E9F, 99.95E9F,  "GΩ"  , 1E9F, 1),
           new NumericResultRangeFormat(99.95E9F, 999.5E9F, "GΩ"   , 1E9F, 0),
           new NumericResultRangeFormat(999.5E9F, 3005E9F, "TΩ"  , 1E12F, 2),
        };

        /// <summary>
        /// Top TΩ bound 4005E9 follows the same rule: 4E9 × 1000 V = 4000E9, plus 5E9.
        /// </summary>
        public static NumericResultRangeFormat[] Riso1000VRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0, 999.5E3F,    "kΩ"  , 1E3F, 0),
           new NumericResultRangeFormat(999.5E3F, 9.995E6F,     "MΩ"  , 1E6F, 2),
           new NumericResultRangeFormat(9.995E6F, 99.95E6F,  "MΩ"  , 1E6F, 1),
           new NumericResultRangeFormat(99.95E6F, 999.5E6F,  "MΩ"  , 1E6F, 0),
           new NumericResultRangeFormat(999.5E6F, 9.995E9F,   "GΩ"  , 1E9F, 2),
           new NumericResultRangeFormat(9.995E9F, 99.95E9F,  "GΩ"  , 1E9F, 1),
           new NumericResultRangeFormat(99.95E9F, 999.5E9F, "GΩ"   , 1E9F, 0),
           new NumericResultRangeFormat(999.5E9F, 4005E9F, "TΩ"  , 1E12F, 2),
        };

        /// <summary>
        /// Top TΩ bound 6005E9: 4E9 × 1500 V = 6000E9, plus 5E9.
        /// </summary>
        public static NumericResultRangeFormat[] Riso1500VRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0, 999.5E3F,    "kΩ"  , 1E3F, 0),
           new NumericResultRangeFormat(999.5E3F, 9.995E6F,     "MΩ"  , 1E6F, 2),
           new NumericResultRangeFormat(9.995E6F, 99.95E6F,  "MΩ"  , 1E6F, 1),
           new NumericResultRangeFormat(99.95E6F, 999.5E6F,  "MΩ"  , 1E6F, 0),
           new NumericResultRangeFormat(999.5E6F, 9.995E9F,   "GΩ"  , 1E9F, 2),
           new NumericResultRangeFormat(9.995E9F, 99.95E9F,  "GΩ"  , 1E9F, 1),
           new NumericResultRangeFormat(99.95E9F, 999.5E9F, "GΩ"   , 1E9F, 0),
           new NumericResultRangeFormat(999.5E9F, 6005E9F, "TΩ"  , 1E12F, 2),
        };

        /// <summary>
        /// Top TΩ bound 8005E9: 4E9 × 2000 V = 8000E9, plus 5E9.
        /// </summary>
        public static NumericResultRangeFormat[] Riso2000VRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0, 999.5E3F,    "kΩ"  , 1E3F, 0),
           new NumericResultRangeFormat(999.5E3F, 9.995E6F,     "MΩ"  , 1E6F, 2),
           new NumericResultRangeFormat(9.995E6F, 99.95E6F,  "MΩ"  , 1E6F, 1),
           new NumericResultRangeFormat(99.95E6F, 999.5E6F,  "MΩ"  , 1E6F, 0),
           new NumericResultRangeFormat(999.5E6F, 9.995E9F,   "GΩ"  , 1E9F, 2),
           new NumericResultRangeFormat(9.995E9F, 99.95E9F,  "GΩ"  , 1E9F, 1),
           new NumericResultRangeFormat(99.95E9F, 999.5E9F, "GΩ"   , 1E9F, 0),
           new NumericResultRangeFormat(999.5E9F, 8005E9F, "TΩ"  , 1E12F, 2),
        };

        /// <summary>
        /// Top bound 10005E9 (10.005 TΩ) is 4E9 × 2500 V plus 5E9, so the single two-decimal TΩ
        /// band here already reaches past 9.995E12, the point where the tables for 3000 V and up
        /// switch to one decimal.
        /// </summary>
        public static NumericResultRangeFormat[] Riso2500VRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0, 999.5E3F,    "kΩ"  , 1E3F, 0),
           new NumericResultRangeFormat(999.5E3F, 9.995E6F,     "MΩ"  , 1E6F, 2),
           new NumericResultRangeFormat(9.995E6F, 99.95E6F,  "MΩ"  , 1E6F, 1),
           new NumericResultRangeFormat(99.95E6F, 999.5E6F,  "MΩ"  , 1E6F, 0),
           new NumericResultRangeFormat(999.5E6F, 9.995E9F,   "GΩ"  , 1E9F, 2),
           new NumericResultRangeFormat(9.995E9F, 99.95E9F,  "GΩ"  , 1E9F, 1),
           new NumericResultRangeFormat(99.95E9F, 999.5E9F, "GΩ"   , 1E9F, 0),
           new NumericResultRangeFormat(999.5E9F, 10005E9F, "TΩ"  , 1E12F, 2),
        };

        /// <summary>
        /// Adds a ninth band. The two-decimal TΩ band stops at 9995E9 (9.995 TΩ, where two decimals
        /// would round up to 10.00), and a one-decimal TΩ band runs to 12050E9. That bound is 4E9 ×
        /// 3000 V = 12000E9 plus 50E9, half a step of the first decimal at scale 1E12.
        /// </summary>
        public static NumericResultRangeFormat[] Riso3000VRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0, 999.5E3F,    "kΩ"  , 1E3F, 0),
           new NumericResultRangeFormat(999.5E3F, 9.995E6F,     "MΩ"  , 1E6F, 2),
           new NumericResultRangeFormat(9.995E6F, 99.95E6F,  "MΩ"  , 1E6F, 1),
           new NumericResultRangeFormat(99.95E6F, 999.5E6F,  "MΩ"  , 1E6F, 0),
           new NumericResultRangeFormat(999.5E6F, 9.995E9F,   "GΩ"  , 1E9F, 2),
           new NumericResultRangeFormat(9.995E9F, 99.95E9F,  "GΩ"  , 1E9F, 1),
           new NumericResultRangeFormat(99.95E9F, 999.5E9F, "GΩ"   , 1E9F, 0),
           new NumericResultRangeFormat(999.5E9F, 9995E9F, "TΩ"  , 1E12F, 2),
           new NumericResultRangeFormat(9995E9F, 12050E9F, "TΩ"  , 1E12F, 1),
        };

        /// <summary>
        /// Same nine bands as at 3000 V; the top bound 14050E9 is 4E9 × 3500 V plus 50E9.
        /// </summary>
        public static NumericResultRangeFormat[] Riso3500VRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0, 999.5E3F,    "kΩ"  , 1E3F, 0),
           new NumericResultRangeFormat(999.5E3F, 9.995E6F,     "MΩ"  , 1E6F, 2),
           new NumericResultRangeFormat(9.995E6F, 99.95E6F,  "MΩ"  , 1E6F, 1),
           new NumericResultRangeFormat(99.95E6F, 999.5E6F,  "MΩ"  , 1E6F, 0),
           new NumericResultRangeFormat(999.5E6F, 9.995E9F,   "GΩ"  , 1E9F, 2),
           new NumericResultRangeFormat(9.995E9F, 99.95E9F,  "GΩ"  , 1E9F, 1),
           new NumericResultRangeFormat(99.95E9F, 999.5E9F, "GΩ"   , 1E9F, 0),
           new NumericResultRangeFormat(999.5E9F, 9995E9F, "TΩ"  , 1E12F, 2),
           new NumericResultRangeFormat(9995E9F, 14050E9F, "TΩ"  , 1E12F, 1),
        };

        /// <summary>
        /// Top bound 16050E9: 4E9 × 4000 V = 16000E9, plus 50E9.
        /// </summary>
        public static NumericResultRangeFormat[] Riso4000VRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0, 999.5E3F,    "kΩ"  , 1E3F, 0),
           new NumericResultRangeFormat(999.5E3F, 9.995E6F,     "MΩ"  , 1E6F, 2),
           new NumericResultRangeFormat(9.995E6F, 99.95E6F,  "MΩ"  , 1E6F, 1),
           new NumericResultRangeFormat(99.95E6F, 999.5E6F,  "MΩ"  , 1E6F, 0),
           new NumericResultRangeFormat(999.5E6F, 9.995E9F,   "GΩ"  , 1E9F, 2),
           new NumericResultRangeFormat(9.995E9F, 99.95E9F,  "GΩ"  , 1E9F, 1),
           new NumericResultRangeFormat(99.95E9F, 999.5E9F, "GΩ"   , 1E9F, 0),
           new NumericResultRangeFormat(999.5E9F, 9995E9F, "TΩ"  , 1E12F, 2),
           new NumericResultRangeFormat(9995E9F, 16050E9F, "TΩ"  , 1E12F, 1),
        };

        /// <summary>
        /// Top bound 18050E9: 4E9 × 4500 V = 18000E9, plus 50E9.
        /// </summary>
        public static NumericResultRangeFormat[] Riso4500VRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0, 999.5E3F,    "kΩ"  , 1E3F, 0),
           new NumericResultRangeFormat(999.5E3F, 9.995E6F,     "MΩ"  , 1E6F, 2),
           new NumericResultRangeFormat(9.995E6F, 99.95E6F,  "MΩ"  , 1E6F, 1),
           new NumericResultRangeFormat(99.95E6F, 999.5E6F,  "MΩ"  , 1E6F, 0),
           new NumericResultRangeFormat(999.5E6F, 9.995E9F,   "GΩ"  , 1E9F, 2),
           new NumericResultRangeFormat(9.995E9F, 99.95E9F,  "GΩ"  , 1E9F, 1),
           new NumericResultRangeFormat(99.95E9F, 999.5E9F, "GΩ"   , 1E9F, 0),
           new NumericResultRangeFormat(999.5E9F, 9995E9F, "TΩ"  , 1E12F, 2),
           new NumericResultRangeFormat(9995E9F, 18050E9F, "TΩ"  , 1E12F, 1),
        };

        /// <summary>
        /// Top bound 20050E9: 4E9 × 5000 V = 20000E9, plus 50E9.
        /// </summary>
        public static NumericResultRangeFormat[] Riso5000VRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0, 999.5E3F,    "kΩ"  , 1E3F, 0),
           new NumericResultRangeFormat(999.5E3F, 9.995E6F,     "MΩ"  , 1E6F, 2),
           new NumericResultRangeFormat(9.995E6F, 99.95E6F,  "MΩ"  , 1E6F, 1),
           new NumericResultRangeFormat(99.95E6F, 999.5E6F,  "MΩ"  , 1E6F, 0),
           new NumericResultRangeFormat(999.5E6F, 9.995E9F,   "GΩ"  , 1E9F, 2),
           new NumericResultRangeFormat(9.995E9F, 99.95E9F,  "GΩ"  , 1E9F, 1),
           new NumericResultRangeFormat(99.95E9F, 999.5E9F, "GΩ"   , 1E9F, 0),
           new NumericResultRangeFormat(999.5E9F, 9995E9F, "TΩ"  , 1E12F, 2),
           new NumericResultRangeFormat(9995E9F, 20050E9F, "TΩ"  , 1E12F, 1),
        };

        /// <summary>
        /// Top bound 24050E9: 4E9 × 6000 V = 24000E9, plus 50E9.
        /// </summary>
        public static NumericResultRangeFormat[] Riso6000VRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0, 999.5E3F,    "kΩ"  , 1E3F, 0),
           new NumericResultRangeFormat(999.5E3F, 9.995E6F,     "MΩ"  , 1E6F, 2),
           new NumericResultRangeFormat(9.995E6F, 99.95E6F,  "MΩ"  , 1E6F, 1),
           new NumericResultRangeFormat(99.95E6F, 999.5E6F,  "MΩ"  , 1E6F, 0),
           new NumericResultRangeFormat(999.5E6F, 9.995E9F,   "GΩ"  , 1E9F, 2),
           new NumericResultRangeFormat(9.995E9F, 99.95E9F,  "GΩ"  , 1E9F, 1),
           new NumericResultRangeFormat(99.95E9F, 999.5E9F, "GΩ"   , 1E9F, 0),
           new NumericResultRangeFormat(999.5E9F, 9995E9F, "TΩ"  , 1E12F, 2),
           new NumericResultRangeFormat(9995E9F, 24050E9F, "TΩ"  , 1E12F, 1),
        };

        /// <summary>
        /// Top bound 28050E9: 4E9 × 7000 V = 28000E9, plus 50E9.
        /// </summary>
        public static NumericResultRangeFormat[] Riso7000VRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0, 999.5E3F,    "kΩ"  , 1E3F, 0),
           new NumericResultRangeFormat(999.5E3F, 9.995E6F,     "MΩ"  , 1E6F, 2),
           new NumericResultRangeFormat(9.995E6F, 99.95E6F,  "MΩ"  , 1E6F, 1),
           new NumericResultRangeFormat(99.95E6F, 999.5E6F,  "MΩ"  , 1E6F, 0),
           new NumericResultRangeFormat(999.5E6F, 9.995E9F,   "GΩ"  , 1E9F, 2),
           new NumericResultRangeFormat(9.995E9F, 99.95E9F,  "GΩ"  , 1E9F, 1),
           new NumericResultRangeFormat(99.95E9F, 999.5E9F, "GΩ"   , 1E9F, 0),
           new NumericResultRangeFormat(999.5E9F, 9995E9F, "TΩ"  , 1E12F, 2),
           new NumericResultRangeFormat(9995E9F, 28050E9F, "TΩ"  , 1E12F, 1),
        };

        /// <summary>
        /// Top bound 32050E9: 4E9 × 8000 V = 32000E9, plus 50E9.
        /// </summary>
        public static NumericResultRangeFormat[] Riso8000VRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0, 999.5E3F,    "kΩ"  , 1E3F, 0),
           new NumericResultRangeFormat(999.5E3F, 9.995E6F,     "MΩ"  , 1E6F, 2),
           new NumericResultRangeFormat(9.995E6F, 99.95E6F,  "MΩ"  , 1E6F, 1),
           new NumericResultRangeFormat(99.95E6F, 999.5E6F,  "MΩ"  , 1E6F, 0),
           new NumericResultRangeFormat(999.5E6F, 9.995E9F,   "GΩ"  , 1E9F, 2),
           new NumericResultRangeFormat(9.995E9F, 99.95E9F,  "GΩ"  , 1E9F, 1),
           new NumericResultRangeFormat(99.95E9F, 999.5E9F, "GΩ"   , 1E9F, 0),
           new NumericResultRangeFormat(999.5E9F, 9995E9F, "TΩ"  , 1E12F, 2),
           new NumericResultRangeFormat(9995E9F, 32050E9F, "TΩ"  , 1E12F, 1),
        };

        /// <summary>
        /// Top bound 36050E9: 4E9 × 9000 V = 36000E9, plus 50E9.
        /// </summary>
        public static NumericResultRangeFormat[] Riso9000VRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0, 999.5E3F,    "kΩ"  , 1E3F, 0),
           new NumericResultRangeFormat(999.5E3F, 9.995E6F,     "MΩ"  , 1E6F, 2),
           new NumericResultRangeFormat(9.995E6F, 99.95E6F,  "MΩ"  , 1E6F, 1),
           new NumericResultRangeFormat(99.95E6F, 999.5E6F,  "MΩ"  , 1E6F, 0),
           new NumericResultRangeFormat(999.5E6F, 9.995E9F,   "GΩ"  , 1E9F, 2),
           new NumericResultRangeFormat(9.995E9F, 99.95E9F,  "GΩ"  , 1E9F, 1),
           new NumericResultRangeFormat(99.95E9F, 999.5E9F, "GΩ"   , 1E9F, 0),
           new NumericResultRangeFormat(999.5E9F, 9995E9F, "TΩ"  , 1E12F, 2),
           new NumericResultRangeFormat(9995E9F, 36050E9F, "TΩ"  , 1E12F, 1),
        };

        /// <summary>
        /// The widest table, with a top bound of 40050E9 (4E9 × 10000 V plus 50E9). A value of
        /// 25E12 Ω lies between 9995E9 and 40050E9, so the last band applies: scale 1E12 gives 25
        /// with one decimal.
        /// </summary>
        public static NumericResultRangeFormat[] Riso10000VRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0, 999.5E3F,    "kΩ"  , 1E3F, 0),
           new NumericResultRangeFormat(999.5E3F, 9.995E6F,     "MΩ"  , 1E6F, 2),
           new NumericResultRangeFormat(9.995E6F, 99.95E6F,  "MΩ"  , 1E6F, 1),
           new NumericResultRangeFormat(99.95E6F, 999.5E6F,  "MΩ"  , 1E6F, 0),
           new NumericResultRangeFormat(999.5E6F, 9.995E9F,   "GΩ"  , 1E9F, 2),
           new NumericResultRangeFormat(9.995E9F, 99.95E9F,  "GΩ"  , 1E9F, 1),
           new NumericResultRangeFormat(99.95E9F, 999.5E9F, "GΩ"   , 1E9F, 0),
           new NumericResultRangeFormat(999.5E9F, 9995E9F, "TΩ"  , 1E12F, 2),
           new NumericResultRangeFormat(9995E9F, 40050E9F, "TΩ"  , 1E12F, 1),
        };

        /// <summary>
        /// One band of whole volts from 0 to 11000, with scale 1 and no decimals; it spans every
        /// test voltage named by the tables above, the highest being 10000 V.
        /// </summary>
        public static NumericResultRangeFormat[] RisoUisoRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0,     11000F    , "V"  , 1, 0),
        };

        /// <summary>
        /// Two volt bands at scale 1: one decimal up to 299.9, then no decimals from 299.95 up to
        /// 750.
        /// </summary>
        public static NumericResultRangeFormat[] RisoUnRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0,     299.9F    , "V"  , 1, 1),
           new NumericResultRangeFormat(299.95F, 750F    , "V"  , 1, 0),
        };

        /// <summary>
        /// Seven bands from 0 to 0.009995 A: nA and μA groups that each cycle decimals 2, 1, 0,
        /// then one two-decimal mA band. The μA group starts at 0.9995E-6, the same number as the
        /// 999.5E-9 that ends the nA group, so the bands meet. For example, 42E-6 A lies between
        /// 9.995E-6 and 99.95E-6 and uses scale 1E-6, giving 42 in μA with one decimal.
        /// </summary>
        public static NumericResultRangeFormat[] CurrentRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0,     9.995E-9F    , "nA"  , 1E-9F, 2),
           new NumericResultRangeFormat(9.995E-9F, 99.95E-9F, "nA"  , 1E-9F, 1),
           new NumericResultRangeFormat(99.95E-9F, 999.5E-9F, "nA"  , 1E-9F, 0),
           new NumericResultRangeFormat(0.9995E-6F, 9.995E-6F, "μA"  , 1E-6F, 2),
           new NumericResultRangeFormat(9.995E-6F, 99.95E-6F, "μA"  , 1E-6F, 1),
           new NumericResultRangeFormat(99.95E-6F, 999.5E-6F, "μA"  , 1E-6F, 0),
           new NumericResultRangeFormat(0.0009995F, 0.009995F, "mA"  , 1E-3F, 2),
        };

        /// <summary>
        /// Two bands in farads: whole nF from 0.9995E-9 to 0.9995E-6 at scale 1E-9, then
        /// two-decimal μF up to 49.995E-6 at scale 1E-6.
        /// </summary>
        public static NumericResultRangeFormat[] CapRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0.9995E-9F,     0.9995E-6F     , "nF"  , 1E-9F, 0),
           new NumericResultRangeFormat(0.9995E-6F,     49.995E-6F    , "μF"  , 1E-6F, 2),
        };

        /// <summary>
        /// Unlike CapRanges, the bounds 10 and 990 are stated directly in nF and the scale is 1, so
        /// this table fits values that are already in nanofarads.
        /// </summary>
        public static NumericResultRangeFormat[] CxRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(10,     990    , "nF"  , 1, 0),
        };

        /// <summary>
        /// Whole seconds from 0 to 5999, one second short of 100 minutes, at scale 1.
        /// </summary>
        public static NumericResultRangeFormat[] RisoTimeRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0,     5999    , "s"  , 1, 0),
        };

        /// <summary>
        /// Whole metres from 1 to 10000 at scale 1, with no decimals.
        /// </summary>
        public static NumericResultRangeFormat[] RisoWireLengthRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(1,     10000    , "m"  , 1, 0),
        };

        /// <summary>
        /// Unitless, with an empty label, in four bands whose decimal count drops 3, 2, 1, 0. Each
        /// bound is half a last-digit step under a power of ten; for example, at 9.9995 a
        /// three-decimal figure would round up to 10.000. The last band covers only 999.95 to 1000.
        /// </summary>
        public static NumericResultRangeFormat[] AbsorptionCoefRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0,     9.9995F    , ""  , 1, 3),
           new NumericResultRangeFormat(9.9995F,     99.995F, ""  , 1, 2),
           new NumericResultRangeFormat(99.995F, 999.95F    ,  "" , 1, 1),
           new NumericResultRangeFormat(999.95F,  1000    , ""  , 1, 0),
        };

        /// <summary>
        /// A single unitless band from 0 to 999.5 with three decimals and scale 1.
        /// </summary>
        public static NumericResultRangeFormat[] CoefficientDDRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0,     999.5F    , ""  , 1, 3),
        };
    }
}
