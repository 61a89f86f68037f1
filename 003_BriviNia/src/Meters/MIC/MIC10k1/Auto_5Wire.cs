/*
 * Decodes a ten-point record, the largest layout among these parsers, and names slots 0..9 as NPE,
 * L1N, L1PE, L1L2, L2N, L2PE, L1L3, L2L3, L3N and L3PE. The constructor reads the header, wraps
 * bytes 12..43 as a 256-bit block, and builds a RISOpoint for each slot from its 16-bit value,
 * verdict, five flags and eleven floats. With all ten slots used, the 16-bit values fill block
 * bits 6..165 and the verdicts fill 166..185. The five flag groups fill 186..235, which leaves bit
 * 236 for the Fahrenheit flag.
 */
using System;
using System.Collections;
using System.IO;
using BriviNia.Meters.MIC.MIC10k1;

namespace BriviNia.Meters.MIC.MIC10k1
{
    class Auto_5Wire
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

        public RISOpoint NPE;

        public RISOpoint L1N;

        public RISOpoint L1PE;

        public RISOpoint L1L2;

        public RISOpoint L2N;

        public RISOpoint L2PE;

        public RISOpoint L1L3;

        public RISOpoint L2L3;

        public RISOpoint L3N;

        public RISOpoint L3PE;

        public Auto_5Wire(byte[] data)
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
            point = new RISOpoint[10];
            for (int i = 0; i < 10; i++)
            {
                // For slot 9 the read covers bytes 30..33 and keeps block bits 150..165 on a
                // little-endian machine.
                ushort TMEAS = (ushort)((BitConverter.ToUInt32(data, 12 + i * 2) >> 6) & 0xffff);
                // The verdict bits for i=9 are 184 and 185, which is byte 35, bits 0 and 1.
                Verdict VERDICT = (Verdict)((bitArray[166 + 2 * i] ? 1 : 0) + (bitArray[166 + 2 * i + 1] ? 2 : 0));
                bool NOISE = bitArray[186 + i];
                bool LIMITI = bitArray[196 + i];
                bool TEMP_FLAG = bitArray[206 + i];
                bool OVL = bitArray[216 + i];
                // ISDC for slot 9 is bit 235, the last flag bit before the Fahrenheit bit at 236.
                bool ISDC = bitArray[226 + i];
                // Ten 44-byte float blocks span bytes 44..483, so the buffer must hold at least
                // 484 bytes. The trailing fields that BURN_RISO and DD_RISO read start right at
                // 484.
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
            // Names follow slot order; Auto_4Wire puts slots 1, 3, 4, 6, 7 and 8 under these same
            // names.
            NPE = point[0];
            L1N = point[1];
            L1PE = point[2];
            L1L2 = point[3];
            L2N = point[4];
            L2PE = point[5];
            L1L3 = point[6];
            L2L3 = point[7];
            L3N = point[8];
            L3PE = point[9];
        }

        /// <summary>
        /// Gathers bits startIndex..startIndex+15 into a ushort. For example, with only bit
        /// startIndex+15 set, the bytes are {0, 128}, which gives 32768 on a little-endian machine.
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
