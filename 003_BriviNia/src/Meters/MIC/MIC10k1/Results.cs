/*
 * Decodes raw byte records from one meter model into result objects by reading fixed offsets with
 * BitConverter, which uses the host's byte order, and by masking single bits. RCONT reads a
 * 25-byte continuity record. Auto_3Cable and Auto_3Wire read one shared insulation layout of 176
 * bytes or more: header values in bytes 0–11, a 32-byte flag area from byte 12, and three 44-byte
 * point blocks from byte 44. They differ only in the names given to the three points. Each
 * constructor parses everything at once and keeps no reference to the source array.
 */
using System;

namespace BriviNia.Meters.MIC.MIC10k1
{
    /// <summary>
    /// The only constructor assigns every field, so the NaN initialisers on the floats are replaced
    /// on each construction.
    /// </summary>
    class RCONT
    {
        public uint TimeStamp;

        public float RA = float.NaN;
        
        public float R = float.NaN;

        public float RF = float.NaN;

        public float RR = float.NaN;

        public float TEMP = float.NaN;

        public bool Noise;

        public bool Temp_Flag;

        public bool Limit;

        public Verdict verdict;

        public bool TEMP_IN_FAHRENHEIR;

        /// <summary>
        /// Needs at least 25 bytes, since the last float spans bytes 21–24; a shorter array makes
        /// BitConverter throw before the object exists.
        /// </summary>
        public RCONT(byte[] data)
        {
            TimeStamp = BitConverter.ToUInt32(data, 0);

            // Byte 4 packs the flags: bits 0–2 hold Noise, Temp_Flag and Limit, bits 3–4 the
            // verdict and bit 5 the Fahrenheit flag. For 0x1D (0001 1101), Noise and Limit are
            // true, Temp_Flag is false, the verdict is (29 >> 3) & 3 = 3 and the Fahrenheit flag
            // is false.
            Noise = ((data[4] >> 0 & 1) == 1);

            Temp_Flag = ((data[4] >> 1 & 1) == 1);

            Limit = ((data[4] >> 2 & 1) == 1);

            // The shift binds tighter than the mask, so only bits 3 and 4 survive, giving 0 to 3,
            // which is cast to Verdict without a range check.
            verdict = (Verdict)((data[4] >> 3 & 3));

            TEMP_IN_FAHRENHEIR = ((data[4] >> 5 & 1) == 1);

            // The five floats follow byte 4 back to back, so they start at the unaligned offsets
            // 5, 9, 13, 17 and 21.
            RA = BitConverter.ToSingle(data, 5);

            R = BitConverter.ToSingle(data, 9);

            RF = BitConverter.ToSingle(data, 13);

            RR = BitConverter.ToSingle(data, 17);

            TEMP = BitConverter.ToSingle(data, 21);
        }
    }

    /// <summary>
    /// Decodes a stored automatic insulation test that has three measuring points. It uses a shared
    /// 12-byte header, flag bits packed into the 32 bytes after it, and three 44-byte point blocks.
    /// </summary>
    class Auto_3Cable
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

        /// <summary>
        /// Needs at least 176 bytes, since the last float of the third block starts at 84 + 2 × 44
        /// = 172.
        /// </summary>
        public Auto_3Cable(byte[] data)
        {
            TimeStamp = BitConverter.ToUInt32(data, 0);

            Un = BitConverter.ToUInt16(data, 4);

            Capacity = BitConverter.ToUInt16(data, 6);

            RA = BitConverter.ToSingle(data, 8);

            // Bits 3, 4 and 5 of byte 12 hold the GT, absorption and limit flags, just below bit
            // 6, where the per-point 16-bit values begin.
            GT_flag = (GT_FLAG)(data[12] >> 3 & 1);

            absorption_flag = (Absorption_FLAG)(data[12] >> 4 & 1);

            Limit = ((data[12] >> 5 & 1) == 1);

            // Byte 41 lies inside the flag area; its bit 4 is bit (41 − 12) × 8 + 4 = 236 of the
            // BitArray built below.
            isFahrenheit = ((data[41] >> 4 & 1) == 1);

            using (var br = new System.IO.BinaryReader(new System.IO.MemoryStream(data, 12, 32)))
            {
                // BitArray numbers bits from the least significant bit of byte 12 upward, so bit n
                // is byte 12 + n/8, bit n%8. For example, index 166 is byte 32, bit 6. All the indices
                // used below are lower than 256, so they fall within these 32 bytes.
                System.Collections.BitArray array = new System.Collections.BitArray(br.ReadBytes(32));

                point = new RISOpoint[3];

                for (int i = 0; i < 3; i++)
                {
                    // Reads four bytes at 12, 14 or 16 and keeps bits 6 to 21, so the three values
                    // lie back to back at bits 6–21, 22–37 and 38–53 counted from byte 12. This
                    // local RA is per point and differs from the header field RA.
                    ushort RA = (ushort)(BitConverter.ToUInt32(data, 12 + i * 2) >> 6 & 0xFFFF);

                    // Two bits per point form the verdict, low bit first; for i = 1 they are bits
                    // 168 and 169 (byte 33, bits 0 and 1), and set-then-clear gives 1.
                    Verdict verdict = (Verdict)((array[166 + 2 * i] ? 1 : 0) + (array[166 + 2 * i + 1] ? 2 : 0));

                    // The single-bit flag groups start ten bits apart (186, 196, 206, 216, 226),
                    // with one bit per point; bit 196, for instance, is byte 36, bit 4.
                    bool inf = array[186 + i];

                    bool noise = array[196 + i];

                    bool cap_limit = array[206 + i];

                    bool volt_limit = array[216 + i];

                    bool wire_limit = array[226 + i];

                    // Each block holds eleven floats, so float k of point i sits at 44 + 44 × i +
                    // 4 × k; for i = 2, riso is at 48 + 88 = 136.
                    float r = BitConverter.ToSingle(data, 44 + i * 44);

                    float riso = BitConverter.ToSingle(data, 48 + i * 44);

                    float uiso = BitConverter.ToSingle(data, 52 + i * 44);

                    float un = BitConverter.ToSingle(data, 56 + i * 44);

                    float cap = BitConverter.ToSingle(data, 60 + i * 44);

                    float temp = BitConverter.ToSingle(data, 64 + i * 44);

                    float tm = BitConverter.ToSingle(data, 68 + i * 44);

                    float Am = BitConverter.ToSingle(data, 72 + i * 44);

                    float d = BitConverter.ToSingle(data, 76 + i * 44);

                    float I = BitConverter.ToSingle(data, 80 + i * 44);

                    float AI = BitConverter.ToSingle(data, 84 + i * 44);

                    point[i] = new RISOpoint(RA, verdict, inf, noise,
                        cap_limit, volt_limit, wire_limit, r, riso,
                        uiso, un, cap, temp, tm, Am, d, I, AI);
                }
            }
            // Block 0 becomes L1G, block 1 L2G and block 2 L3G.
            L1G = point[0];

            L2G = point[1];

            L3G = point[2];
        }

        /// <summary>
        /// Packs 16 bits of array, from startIndex on, into two bytes with the least significant
        /// bit first, then reads them as a UInt16 in host byte order. startIndex + 16 must not
        /// exceed the array length (256 here), or the BitArray indexer throws.
        /// </summary>
        private ushort BitArrayConverterToUInt16(System.Collections.BitArray array, int startIndex)
        {
            byte[] tmp = new byte[2];

            int currentBit = 0;

            int currentByte = 0;

            for (int i = startIndex; i < startIndex + 16; i++)
            {
                if (array[i])
                {
                    tmp[currentByte] = (byte)(tmp[currentByte] | (1 << currentBit));
                }
                currentBit++;
                // After eight bits the writes move to the second byte; the loop runs exactly 16
                // times, so no third byte is touched.
                if (currentBit == 8)
                {
                    currentBit = 0;

                    currentByte++;
                }
            }

            return BitConverter.ToUInt16(tmp, 0);
        }
    }

    /// <summary>
    /// Parses the same layout as Auto_3Cable with identical offsets and masks; only the names of
    /// the three points differ, so any layout change has to be made in both constructors.
    /// </summary>
    class Auto_3Wire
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

        /// <summary>
        /// Needs at least 176 bytes, as in Auto_3Cable.
        /// </summary>
        public Auto_3Wire(byte[] data)
        {
            TimeStamp = BitConverter.ToUInt32(data, 0);

            Un = BitConverter.ToUInt16(data, 4);

            Capacity = BitConverter.ToUInt16(data, 6);

            RA = BitConverter.ToSingle(data, 8);

            GT_flag = (GT_FLAG)(data[12] >> 3 & 1);

            absorption_flag = (Absorption_FLAG)(data[12] >> 4 & 1);

            Limit = ((data[12] >> 5 & 1) == 1);

            isFahrenheit = ((data[41] >> 4 & 1) == 1);

            using (var br = new System.IO.BinaryReader(new System.IO.MemoryStream(data, 12, 32)))
            {
                System.Collections.BitArray array = new System.Collections.BitArray(br.ReadBytes(32));

                point = new RISOpoint[3];

                for (int i = 0; i < 3; i++)
                {
                    // Takes the same 16-bit fields at bits 6–21, 22–37 and 38–53 from byte 12 as
                    // Auto_3Cable.
                    ushort RA = (ushort)(BitConverter.ToUInt32(data, 12 + i * 2) >> 6 & 0xFFFF);

                    Verdict verdict = (Verdict)((array[166 + 2 * i] ? 1 : 0) + (array[166 + 2 * i + 1] ? 2 : 0));

                    bool inf = array[186 + i];

                    bool noise = array[196 + i];

                    bool cap_limit = array[206 + i];

                    bool volt_limit = array[216 + i];

                    bool wire_limit = array[226 + i];

                    float r = BitConverter.ToSingle(data, 44 + i * 44);

                    float riso = BitConverter.ToSingle(data, 48 + i * 44);

                    float uiso = BitConverter.ToSingle(data, 52 + i * 44);

                    float un = BitConverter.ToSingle(data, 56 + i * 44);

                    float cap = BitConverter.ToSingle(data, 60 + i * 44);

                    float temp = BitConverter.ToSingle(data, 64 + i * 44);

                    float tm = BitConverter.ToSingle(data, 68 + i * 44);

                    float Am = BitConverter.ToSingle(data, 72 + i * 44);

                    float d = BitConverter.ToSingle(data, 76 + i * 44);

                    float I = BitConverter.ToSingle(data, 80 + i * 44);

                    float AI = BitConverter.ToSingle(data, 84 + i * 44);

                    point[i] = new RISOpoint(RA, verdict, inf, noise,
                        cap_limit, volt_limit, wire_limit, r, riso,
                        uiso, un, cap, temp, tm, Am, d, I, AI);
                }
            }
            // Block 0 becomes NPE, block 1 L1N and block 2 L1PE.
            NPE = point[0];

            L1N = point[1];

            L1PE = point[2];
        }

        /// <summary>
        /// Same least-significant-first packing of 16 bits as the Auto_3Cable copy.
        /// </summary>
        private ushort BitArrayConverterToUInt16(System.Collections.BitArray array, int startIndex)
        {
            byte[] tmp = new byte[2];

            int currentBit = 0;

            int currentByte = 0;

            for (int i = startIndex; i < startIndex + 16; i++)
            {
                if (array[i])
                {
                    tmp[currentByte] = (byte)(tmp[currentByte] | (1 << currentBit));
                }
                currentBit++;
                if (currentBit == 8)
                {
                    currentBit = 0;

                    currentByte++;
                }
            }

            return BitConverter.ToUInt16(tmp, 0);
        }
    }

}
