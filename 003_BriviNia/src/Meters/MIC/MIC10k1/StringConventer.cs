using System;
using System.Text;

namespace BriviNia.Meters.MIC.MIC10k1
{
    /// <summary>
    /// Converts the meter's fixed-width, zero-terminated texts (one byte a character, code page
    /// 1250) to and from characters.
    /// </summary>
    class StringConventer
    {
        private static readonly Encoding _encoding = Encoding.GetEncoding(1250);

        /// <summary>
        /// The characters before the first zero byte (or all of them when there is none).
        /// </summary>
        public char[] GetChars(byte[] data)
        {
            int length = Array.IndexOf(data, (byte)0);
            return _encoding.GetChars(data, 0, length < 0 ? data.Length : length);
        }

        /// <summary>
        /// Encodes text into exactly width bytes: cut at width, zero-padded when shorter.
        /// </summary>
        public byte[] GetBytes(char[] text, int width)
        {
            byte[] field = new byte[width];
            byte[] encoded = _encoding.GetBytes(text);
            Array.Copy(encoded, field, Math.Min(encoded.Length, width));
            return field;
        }
    }
}
