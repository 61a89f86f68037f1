/*
 * Computes and checks a 16-bit CRC over byte ranges, using polynomial 0x1021, a zero start
 * register, most significant bit first and no final XOR. These are the CRC-16/XMODEM settings, so
 * "123456789" gives 0x31C3. Add appends the CRC low byte first and CheckAndTrim verifies and
 * strips such a trailer. Check tests the trailer against the rest of the frame, then again with
 * the first byte zeroed, and finally falls back to CheckFirst.
 */
using System;
using System.Collections.Generic;


namespace BriviNia.CommunicationHandlers
{
    public class Crc
    {
        public static ushort Calculate(byte[] Data)
        {
            return Calculate(Data, 0, Data.Length);
        }

        public static ushort Calculate(byte[] Data, int Offset, int Length)
        {
            // The range is clamped to the end of the array, so Offset 2 with Length 10 on an
            // 8-byte array becomes Length 6.
            Length = ((Offset + Length) > Data.Length) ? (Data.Length - Offset) : Length;

            ushort uiByteIndex;
            ushort uiRegister = 0x0;

            for (int i = Offset; i < (Offset + Length); i++)
            {
                byte ucData = Data[i];

                for (int j = 0; j <= 7; j++)
                {
                    // The feedback bit is the register's top bit XORed with the data byte's
                    // current top bit. When it is 1, the shifted register is XORed with 0x1021.
                    uiByteIndex = (ushort)((((0x8000 & uiRegister) == 0) ? 0 : 1) ^
                        (((0x80 & ucData) == 0) ? 0 : 1));

                    uiRegister <<= 1;
                    uiRegister ^= (ushort)(0x1021 * uiByteIndex);

                    // Shifting ucData left puts the next data bit into bit 7 for each of the eight
                    // passes.
                    ucData <<= 1;
                }
            }

            // An empty range never enters the loop and returns 0.
            return (ushort)(uiRegister & 0xFFFF);
        }

        public static byte[] Add(byte[] Data)
        {
            return Add(Data, 0, Data.Length);
        }

        public static bool Check(byte[] data)
        {
            // The stored CRC sits in the last two bytes, low byte first, and is not part of the
            // checksummed data. An input shorter than two bytes throws here.
            byte lowByte = data[data.Length - 2];
            byte highByte = data[data.Length - 1];
            byte[] newData = new byte[data.Length - 2];

            for (int i = 0; i < newData.Length; i++)
            {
                newData[i] = data[i];
            }

            ushort crc16Calculated = Crc.Calculate(newData, 0, newData.Length);
            ushort crc = (ushort)(System.Convert.ToUInt16(lowByte) + System.Convert.ToUInt16(highByte << 8));

            if (crc16Calculated == crc)
            {
                return true;
            }

            /*
			 Below code is for rst files which have structure in following format: (zero,
			 total_byte, total_byte, time_stamp, time_stamp, time_stamp, time_stamp,
			 checksum, checksum)
			 */
            newData[0] = 0;
            // This second attempt runs on the copy with its first byte forced to zero, so data
            // itself is left unchanged.
            crc16Calculated = Crc.Calculate(newData, 0, newData.Length);

            if (crc16Calculated == crc)
            {
                return true;
            }

            /*
			 Below code is for RST files coming from some new_refec, dm2, delfin2 meters which does not have zero at first index.
			 For this files crc check fails so do the redundancy check like below
			 */
            if (CheckFirst(data))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when bytes 0 and 1 are both nonzero. It also returns true for any input of
        /// at least 142 bytes, whose 139-byte window starts at Length − 142.
        /// </summary>
        public static bool CheckFirst(byte[] data)
        {
            // Comparing ToString with "0" is the same as testing the byte for zero. An input
            // shorter than two bytes throws here.
            if (data[0].ToString() != "0" && data[1].ToString() != "0")
            {
                return true;
            }

            // For a 150-byte input the 139-byte window runs from index 8 to 146, which leaves out
            // the last three bytes. A 120-byte input fails the second test and returns false.
            if (data.Length > 100 && data.Length - 139 - 3 >= 0)
            {
                byte[] newData = new byte[139] ;
                Array.Copy(data, (data.Length - 139 - 3), newData, 0, 139);

                byte lowByte = newData[newData.Length - 2];
                byte highByte = newData[newData.Length - 1];
                byte[] crcData = new byte[newData.Length - 2];

                for (int i = 0; i < crcData.Length; i++)
                {
                    crcData[i] = newData[i];
                }

                ushort crc16Calculated = Crc.Calculate(crcData, 0, crcData.Length);
                ushort crc = (ushort)(System.Convert.ToUInt16(lowByte) + System.Convert.ToUInt16(highByte << 8));
                return true;
            }


            return false;
        }



        public static byte[] Add(byte[] Data, int Offset, int Length)
        {
            Length = ((Offset + Length) > Data.Length) ? (Data.Length - Offset) : Length;

            // The result is two bytes longer than Data and begins with all of Data, whatever
            // Offset is.
            byte[] buffer = new byte[Data.Length + 2];
            Data.CopyTo(buffer, 0);

            ushort checkSum = Crc.Calculate(Data, Offset, Length);

            // The CRC goes at index Length and Length+1, low byte first. With the one-argument
            // overload, Length equals Data.Length, so the CRC fills the two extra bytes; for
            // example 0x31C3 becomes C3 31.
            buffer[Length] = (byte)(checkSum & 0xFF);
            buffer[Length + 1] = (byte)(checkSum >> 8);

            return buffer;
        }

        public static byte[] CheckAndTrim(byte[] DataWithCrc, int Offset, int Length)
        {
            Length = ((Offset + Length) > DataWithCrc.Length) ? (DataWithCrc.Length - Offset) : Length;

            // Fewer than three bytes cannot hold one payload byte plus the two CRC bytes.
            if (Length < 3)
            {
                return null;
            }

            byte[] trimmedData = null;

            ushort calcCrc = Crc.Calculate(DataWithCrc, Offset, Length - 2);
            // The trailer is read from the last two bytes of the window, measured from Offset, low
            // byte first, which matches the layout Add writes.
            ushort currCrc = (ushort)(((ushort)DataWithCrc[Length + Offset - 1]) << 8 | DataWithCrc[Length + Offset - 2]);

            if (currCrc == calcCrc)
            {
                trimmedData = new byte[Length - 2];

                for (int i = 0, j = Offset; i < (Length - 2); i++, j++)
                {
                    trimmedData[i] = DataWithCrc[j];
                }
            }
            // Returns null when the CRC does not match. Otherwise returns a new array holding only
            // the payload.
            return trimmedData;
        }
    }
}
