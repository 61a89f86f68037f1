/*
 * Declares two plain data holders: a struct describing a numeric range with a unit, multiplicity
 * and resolution, and a class pairing a value string with a unit and multiplicity. Neither has any
 * behavior beyond its constructor copying arguments into public fields.
 */
namespace BriviNia.Meters.MIC.MIC10k1
{
    /// <summary>
    /// As a struct, assigning it copies all five fields, and the fields stay writable after
    /// construction.
    /// </summary>
    struct NumericResultRangeFormat
    {
        public float MinValue;
        public float MaxValue;
        public string Unit;
        public float Multiplicity;
        public int Resolution;
        
        public NumericResultRangeFormat(float MinValue, float MaxValue, string Unit, float Multiplicity, int Resolution)
        {
            this.MinValue = MinValue;
            this.MaxValue = MaxValue;
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
            this.Resolution = Resolution;
        }
    }

    public class NumericResultFormat
    {
        public string Value;
        public string Unit;
        public float Multiplicity;

        public NumericResultFormat(string Value,string Unit, float Multiplicity)
        {
            this.Value = Value;
            this.Unit = Unit;
            this.Multiplicity = Multiplicity;
        }
    }
}
