/*
 * Carries one parsed reading for JSON: number text, prefix symbol, unit, power, precision.
 */
namespace BelvoVan.JSONSerializators
{
   class TestDetailSet
    {
        public short Power;
        public short Precision;
        public short RangerResult;
        public string Prefix = "";
        public string Unit = "";
        public string Value = "";
    }
}
