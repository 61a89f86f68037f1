using System;

namespace BriviNia.CommunicationHandlers
{
    /// <summary>
    /// CRC-16/IBM (also called CRC-16/ARC): polynomial 0x8005 processed least significant bit
    /// first (0xA001 reflected), initial register 0, no final XOR. Unlike Crc, which is the
    /// CCITT 0x1021 variant.
    /// </summary>
    public class Crc16IBM
    {
        public static ushort Calculate(byte[] data)
        {
            ushort register = 0;
            foreach (byte b in data)
            {
                register ^= b;
                for (int i = 0; i < 8; i++)
                {
                    register = (ushort)((register & 1) != 0 ? (register >> 1) ^ 0xA001 : register >> 1);
                }
            }
            return register;
        }

        /// <summary>
        /// Returns data followed by its CRC, low byte first.
        /// </summary>
        public static byte[] Add(byte[] data)
        {
            ushort crc = Calculate(data);
            byte[] result = new byte[data.Length + 2];
            Array.Copy(data, result, data.Length);
            result[data.Length] = (byte)(crc & 0xFF);
            result[data.Length + 1] = (byte)(crc >> 8);
            return result;
        }
    }
}
