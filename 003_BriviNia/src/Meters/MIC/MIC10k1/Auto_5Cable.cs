/*
 * Decodes a five-point record into L1G, L2G, L3G, NG and PEG, taking slots 0..4 in order. The
 * constructor reads the header from bytes 0..12, then a 256-bit flag block built from bytes
 * 12..43. For each slot it combines a 16-bit value, a two-bit verdict, five flags and eleven
 * floats into a RISOpoint. The layout and offsets match Auto_4Cable with one more slot, so the
 * buffer must reach byte 263, where slot 4's floats end.
 */
using System;
using System.Collections;
using System.IO;
using BriviNia.Meters.MIC.MIC10k1;

namespace BriviNia.Meters.MIC.MIC10k1
{
    class Auto_5Cable
    {
        public uint TimeStamp;

        public ushort Un;

        public ushort Capacity;

        public float RA = float.NaN;

        public GT_FLAG GT_flag;

        public Absorption_FLAG absorption_flag;

        public bool Limit;

        public bool isFahrenheit;

        private RISOpoint[] point;

        public RISOpoint L1G;

        public RISOpoint L2G;

        public RISOpoint L3G;

        public RISOpoint NG;

        public RISOpoint PEG;

        public Auto_5Cable(byte[] data)
        {
            TimeStamp = BitConverter.ToUInt32(data, 0);
            Un = BitConverter.ToUInt16(data, 4);
            Capacity = BitConverter.ToUInt16(data, 6);
            RA = BitConverter.ToSingle(data, 8);
            // Bits 3, 4 and 5 of byte 12 hold the three header flags; each expression keeps one
            // bit, so each enum gets 0 or 1.
            GT_flag = (GT_FLAG)((data[12] >> 3) & 1);
            absorption_flag = (Absorption_FLAG)((data[12] >> 4) & 1);
            Limit = (((data[12] >> 5) & 1) == 1);
            // This flag is read straight from byte 41, bit 4, rather than from the bit array,
            // although it is block bit 236.
            isFahrenheit = ((data[41] >> 4 & 1) == 1);
            // Only the 32 bytes after the 12-byte header are wrapped. The highest flag index here is
            // 230, which is still inside that range.
            BitArray bitArray = new BitArray(new BinaryReader(new MemoryStream(data, 12, 32)).ReadBytes(32));
            point = new RISOpoint[5];
            for (int i = 0; i < 5; i++)
            {
                // For slot 4 the 4-byte read covers bytes 20..23; after the shift and mask it
                // holds block bits 70..85 on a little-endian machine.
                ushort TMEAS = (ushort)((BitConverter.ToUInt32(data, 12 + i * 2) >> 6) & 0xffff);
                // Slot 4's verdict bits are 174 and 175, which is byte 33, bits 6 and 7. A set low
                // bit adds 1 and a set high bit adds 2, giving 0..3.
                Verdict VERDICT = (Verdict)((bitArray[166 + 2 * i] ? 1 : 0) + (bitArray[166 + 2 * i + 1] ? 2 : 0));
                bool NOISE = bitArray[186 + i];
                bool LIMITI = bitArray[196 + i];
                bool TEMP_FLAG = bitArray[206 + i];
                bool OVL = bitArray[216 + i];
                bool ISDC = bitArray[226 + i];
                // Slot 4's floats start at 44+176=220 and end at byte 263.
                float RISO = BitConverter.ToSingle(data, 44 + i * 44);
                float UISO = BitConverter.ToSingle(data, 48 + i * 44);
                float RT1 = BitConverter.ToSingle(data, 52 + i * 44);
                float RT2 = BitConverter.ToSingle(data, 56 + i * 44);
                float RT3 = BitConverter.ToSingle(data, 60 + i * 44);
                float IISO = BitConverter.ToSingle(data, 64 + i * 44);
                float CISO = BitConverter.ToSingle(data, 68 + (i * 11 * 4));
                float LISO = BitConverter.ToSingle(data, 72 + (i * 11 * 4));
                float TISO = BitConverter.ToSingle(data, 76 + (i * 11 * 4));
                float TPISO = BitConverter.ToSingle(data, 80 + (i * 11 * 4));
                float UNISO = BitConverter.ToSingle(data, 84 + (i * 11 * 4));
                point[i] = new RISOpoint(TMEAS, VERDICT, NOISE, LIMITI, TEMP_FLAG, OVL, ISDC, RISO, UISO, RT1, RT2, RT3, IISO, CISO, LISO, TISO, TPISO, UNISO);
            }
            // point[4] becomes PEG; the other four names follow the same slot order as
            // Auto_4Cable.
            L1G = point[0];
            L2G = point[1];
            L3G = point[2];
            NG = point[3];
            PEG = point[4];
        }

        /// <summary>
        /// Builds a ushort from 16 consecutive bits, putting the lowest index into bit 0 of the
        /// first byte and moving to the second byte after eight bits.
        /// </summary>
        private ushort BitArrayConverterToUInt16(BitArray array, int startIndex)
        {
            byte[] bytes = new byte[2];
            int bitIndex = 0;
            int byteIndex = 0;
            for (int i = startIndex; i < startIndex + 16; i++)
            {
                if (array[i])
                {
                    bytes[byteIndex] |= (byte)(1 << bitIndex);
                }
                bitIndex++;
                if (bitIndex == 8)
                {
                    bitIndex = 0;
                    byteIndex++;
                }
            }
            return BitConverter.ToUInt16(bytes, 0);
        }
    }
}
