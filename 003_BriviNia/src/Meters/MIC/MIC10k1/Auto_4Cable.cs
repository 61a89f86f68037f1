/*
 * Decodes one four-point record from a raw byte buffer into public fields, all inside the
 * constructor. A header sits at bytes 0..11, and byte 12 packs more flags. A 256-bit block built
 * from bytes 12..43 holds each slot's 16-bit value, its verdict and its flag groups. Each slot
 * then takes eleven 4-byte floats from byte 44 on. The parts of each slot are packed into a
 * RISOpoint and exposed as L1G, L2G, L3G and NG in slot order 0..3. The buffer must hold at least
 * 220 bytes, because slot 3's floats end at byte 219.
 */
using System;
using System.Collections;
using System.IO;
using BriviNia.Meters.MIC.MIC10k1;

namespace BriviNia.Meters.MIC.MIC10k1
{
    class Auto_4Cable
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

        public Auto_4Cable(byte[] data)
        {
            TimeStamp = BitConverter.ToUInt32(data, 0);
            Un = BitConverter.ToUInt16(data, 4);
            Capacity = BitConverter.ToUInt16(data, 6);
            RA = BitConverter.ToSingle(data, 8);
            // Byte 12 packs several fields: bits 0..2 are the layout code read by the dispatching
            // classes, and bits 3, 4 and 5 give these three flags. Bits 6 and up start slot 0's
            // 16-bit value.
            GT_flag = (GT_FLAG)((data[12] >> 3) & 1);
            absorption_flag = (Absorption_FLAG)((data[12] >> 4) & 1);
            Limit = (((data[12] >> 5) & 1) == 1);
            // Byte 41 bit 4 is block bit 236, just past the ten ISDC bits 226..235.
            isFahrenheit = ((data[41] >> 4 & 1) == 1);
            // Flag bits use BitArray order, bit n = byte 12 + n/8, bit n%8 (LSB first). Only the 32
            // bytes after the 12-byte header are wrapped, so flag indices must stay below 256.
            BitArray bitArray = new BitArray(new BinaryReader(new MemoryStream(data, 12, 32)).ReadBytes(32));
            point = new RISOpoint[4];
            for (int i = 0; i < 4; i++)
            {
                // On a little-endian machine, the 4-byte read at 12+2i shifted right by 6 and
                // masked keeps block bits 16i+6 through 16i+21. For i=1 it reads bytes 14..17 and
                // keeps bits 22..37. Ten slots would fill bits 6..165 and stop just before the
                // verdict bits at 166.
                ushort TMEAS = (ushort)((BitConverter.ToUInt32(data, 12 + i * 2) >> 6) & 0xffff);
                // A two-bit verdict, with the low bit at 166+2i and the high bit at 167+2i. For
                // i=0 these are byte 32, bits 6 and 7, giving 0..3.
                Verdict VERDICT = (Verdict)((bitArray[166 + 2 * i] ? 1 : 0) + (bitArray[166 + 2 * i + 1] ? 2 : 0));
                // Each flag group reserves ten bits, one per slot, so slot i uses 186+i, 196+i,
                // 206+i, 216+i and 226+i even though only four slots are read here.
                bool NOISE = bitArray[186 + i];
                bool LIMITI = bitArray[196 + i];
                bool TEMP_FLAG = bitArray[206 + i];
                bool OVL = bitArray[216 + i];
                bool ISDC = bitArray[226 + i];
                // Each slot's eleven floats form a 44-byte block at 44+44i; for i=3 they span
                // bytes 176..219.
                float RISO = BitConverter.ToSingle(data, 44 + i * 44);
                float UISO = BitConverter.ToSingle(data, 48 + i * 44);
                float RT1 = BitConverter.ToSingle(data, 52 + i * 44);
                float RT2 = BitConverter.ToSingle(data, 56 + i * 44);
                float RT3 = BitConverter.ToSingle(data, 60 + i * 44);
                float IISO = BitConverter.ToSingle(data, 64 + i * 44);
                // i*11*4 equals i*44, so these offsets continue the same 44-byte block.
                float CISO = BitConverter.ToSingle(data, 68 + (i * 11 * 4));
                float LISO = BitConverter.ToSingle(data, 72 + (i * 11 * 4));
                float TISO = BitConverter.ToSingle(data, 76 + (i * 11 * 4));
                float TPISO = BitConverter.ToSingle(data, 80 + (i * 11 * 4));
                float UNISO = BitConverter.ToSingle(data, 84 + (i * 11 * 4));
                point[i] = new RISOpoint(TMEAS, VERDICT, NOISE, LIMITI, TEMP_FLAG, OVL, ISDC, RISO, UISO, RT1, RT2, RT3, IISO, CISO, LISO, TISO, TPISO, UNISO);
            }
            // Slot 0 maps to L1G, 1 to L2G, 2 to L3G and 3 to NG; the private array holds the same
            // objects.
            L1G = point[0];
            L2G = point[1];
            L3G = point[2];
            NG = point[3];
        }

        /// <summary>
        /// Packs the 16 bits from startIndex into two bytes, lowest index first, and then reads
        /// them as a ushort in machine byte order. With only bits start+0 and start+9 set, the
        /// bytes are {1, 2}, which gives 513 on a little-endian machine. startIndex+15 must be a
        /// valid index, or the indexer throws.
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
