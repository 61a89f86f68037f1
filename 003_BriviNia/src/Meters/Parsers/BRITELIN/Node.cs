/*
 * Plain holder for one result entry, every field kept as an unparsed string.
 */
namespace BriviNia.Meters.Parsers.BRITELIN
{
    public class Node
    {
        public string value { get; set; }
        public string unit { get; set; }
        public string resultno { get; set; }
        public string resultid { get; set; }
        public string passed { get; set; }
    }
}
