/*
 * Decodes a record whose points use the same ten-slot layout as Auto_5Wire but fills only slots 1,
 * 3, 4, 6, 7 and 8, exposing them as L1N, L1L2, L2N, L1L3, L2L3 and L3N. The constructor reads the
 * shared header and builds a 256-bit flag block from bytes 12..43. For each kept slot it gathers
 * the 16-bit value, verdict, flags and eleven floats into a RISOpoint. Slots 0, 2 and 5 of the
 * private array stay null. Slot 8's last float starts at byte 436, so the buffer needs at least
 * 440 bytes.
 */
using System;
using System.Collections;
using System.IO;
using BriviNia.Meters.MIC.MIC10k1;

namespace BriviNia.Meters.MIC.MIC10k1
{
    class Auto_4Wire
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

        public RISOpoint L1N;

        public RISOpoint L1L2;

        public RISOpoint L2N;

        public RISOpoint L1L3;

        public RISOpoint L2L3;

        public RISOpoint L3N;

        public Auto_4Wire(byte[] data)
        {
            TimeStamp = BitConverter.ToUInt32(data, 0);
            Un = BitConverter.ToUInt16(data, 4);
            Capacity = BitConverter.ToUInt16(data, 6);
            RA = BitConverter.ToSingle(data, 8);
            GT_flag = (GT_FLAG)((data[12] >> 3) & 1);
            absorption_flag = (Absorption_FLAG)((data[12] >> 4) & 1);
            Limit = (((data[12] >> 5) & 1) == 1);
            isFahrenheit = ((data[41] >> 4 & 1) == 1);
            BitArray bitArray = new BitArray(new BinaryReader(new MemoryStream(data, 12, 32)).ReadBytes(32));
            point = new RISOpoint[9];
            // Slot 0's 16-bit value is read even though slot 0 itself is skipped, so it can stand
            // in for any later slot whose value is all ones.
            ushort firstTmeas = (ushort)((BitConverter.ToUInt32(data, 12) >> 6) & 0xffff);
            for (int i = 0; i < 9; i++)
            {
                // Slots 0, 2 and 5 are the ones Auto_5Wire names NPE, L1PE and L2PE, and slot 9
                // (L3PE there) lies outside the loop. Offsets still follow i, so slot 8's floats
                // start at 44+352=396.
                if (i == 0 || i == 2 || i == 5)
                {
                    continue;
                }
                ushort TMEAS = (ushort)((BitConverter.ToUInt32(data, 12 + i * 2) >> 6) & 0xffff);
                // 65535 means all sixteen bits of the slot are set, and slot 0's value replaces
                // it. For example, if slot 3 reads 0xFFFF and slot 0 reads 1200, L1L2 gets 1200.
                if (TMEAS == 65535)
                {
                    TMEAS = firstTmeas;
                }
                // Slot i's verdict bits are 166+2i and 167+2i; for slot 8 that is 182 and 183,
                // which is byte 34, bits 6 and 7.
                Verdict VERDICT = (Verdict)((bitArray[166 + 2 * i] ? 1 : 0) + (bitArray[166 + 2 * i + 1] ? 2 : 0));
                bool NOISE = bitArray[186 + i];
                bool LIMITI = bitArray[196 + i];
                bool TEMP_FLAG = bitArray[206 + i];
                bool OVL = bitArray[216 + i];
                // ISDC for slot 8 is bit 234, still inside the 256-bit block.
                bool ISDC = bitArray[226 + i];
                float Riso = BitConverter.ToSingle(data, 44 + i * 44);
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
                point[i] = new RISOpoint(TMEAS, VERDICT, NOISE, LIMITI, TEMP_FLAG, OVL, ISDC, Riso, UISO, RT1, RT2, RT3, IISO, CISO, LISO, TISO, TPISO, UNISO);
            }
            // The public names follow slot numbers, not array order; point[0], point[2] and
            // point[5] are null.
            L1N = point[1];
            L1L2 = point[3];
            L2N = point[4];
            L1L3 = point[6];
            L2L3 = point[7];
            L3N = point[8];
        }

        /// <summary>
        /// Uses the same packing as Auto_4Cable: bits startIndex..startIndex+15 become a ushort,
        /// with the lowest index as bit 0 on a little-endian machine. With a 256-bit array,
        /// startIndex can be at most 240.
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
