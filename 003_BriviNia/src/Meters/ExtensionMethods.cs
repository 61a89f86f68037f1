/*
 * Formats an int as uppercase hex left-padded with zeros to four digits, so 26 becomes "001A".
 */
namespace BriviNia.Meters
{
    static class ExtensionMethods
    {
        public static string DecimalToPvAddressString(this int value)
        {
            var add = value.ToString("X");
            add = new string('0', 4 - add.Length) + add;
            return add;
        }
    }
}
