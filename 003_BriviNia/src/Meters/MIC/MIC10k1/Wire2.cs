/*
 * Decodes a single-point record straight from the buffer into flat fields, without a RISOpoint. It
 * reads the same header and byte-12 flags as the auto parsers and takes its other flags from fixed
 * bytes and bits. It reads eleven floats from bytes 44..87 and derives two ratios of the Rt values
 * the same way RISOpoint does. The buffer must hold at least 88 bytes.
 */
using System;

namespace BriviNia.Meters.MIC.MIC10k1
{
    class Wire2
    {
        public uint TimeStamp;

        public ushort Un;

        public ushort Capacity;

        public float RA = float.NaN;

        public GT_FLAG GT_flag;

        public Absorption_FLAG absorption_flag;

        public bool Limit;

        public ushort T0_Riso;

        public Verdict verdict;

        public bool Noise;

        public bool LimitI;

        public bool Temp_Flag;

        public bool overflow;

        public bool isDc;

        public bool isFahrenheit;

        public float Riso = float.NaN;

        public float Uiso = float.NaN;

        public float RT1_ISO = float.NaN;

        public float RT2_ISO = float.NaN;

        public float RT3_ISO = float.NaN;

        public float IISO = float.NaN;

        public float CISO = float.NaN;

        public float LISO = float.NaN;

        public float TISO = float.NaN;

        public float TPISO = float.NaN;

        public float UNISO = float.NaN;

        public float coefficientAb1Dar = float.NaN;

        public float coefficientAb2Pi = float.NaN;

        public Wire2(byte[] data)
        {
            TimeStamp = BitConverter.ToUInt32(data, 0);
            Un = BitConverter.ToUInt16(data, 4);
            Capacity = BitConverter.ToUInt16(data, 6);
            RA = BitConverter.ToSingle(data, 8);
            GT_flag = (GT_FLAG)((data[12] >> 3) & 1);
            absorption_flag = (Absorption_FLAG)((data[12] >> 4) & 1);
            Limit = (((data[12] >> 5) & 1) == 1);
            // Takes bits 6..21 of the 4-byte value at byte 12, the same field the auto parsers
            // read for slot 0.
            T0_Riso = (ushort)((BitConverter.ToUInt32(data, 12) >> 6) & 0xffff);
            // Bits 6 and 7 of byte 32 give a verdict code of 0..3, matching block bits 166 and 167
            // in the auto parsers.
            verdict = (Verdict)((data[32] >> 6) & 3);
            // Each flag sits at its own byte and bit. Counted from byte 12, these are the auto
            // modes' flag bits for their first point, except isDc, which sits one bit higher.
            Noise = ((data[35] >> 2 & 1) == 1);
            LimitI = ((data[36] >> 4 & 1) == 1);
            Temp_Flag = ((data[37] >> 6 & 1) == 1);
            overflow = ((data[39] & 1) == 1);
            isDc = ((data[40] >> 3 & 1) == 1);
            // Byte 41 bit 4 is the same Fahrenheit bit the auto parsers read.
            isFahrenheit = ((data[41] >> 4 & 1) == 1);
            // These floats use the layout of an auto parser's slot 0, at offsets 44 through 84.
            Riso = BitConverter.ToSingle(data, 44);
            Uiso = BitConverter.ToSingle(data, 48);
            RT1_ISO = BitConverter.ToSingle(data, 52);
            RT2_ISO = BitConverter.ToSingle(data, 56);
            RT3_ISO = BitConverter.ToSingle(data, 60);
            IISO = BitConverter.ToSingle(data, 64);
            CISO = BitConverter.ToSingle(data, 68);
            LISO = BitConverter.ToSingle(data, 72);
            TISO = BitConverter.ToSingle(data, 76);
            TPISO = BitConverter.ToSingle(data, 80);
            UNISO = BitConverter.ToSingle(data, 84);
            // RT2_ISO/RT1_ISO is computed only when RT1_ISO is nonzero. For example, 4 and 5 give
            // 1.25, while RT1_ISO = 0 leaves NaN.
            if (RT1_ISO != float.NaN && RT2_ISO != float.NaN && RT1_ISO != 0f)
            {
                coefficientAb1Dar = RT2_ISO / RT1_ISO;
            }
            // RT3_ISO/RT2_ISO is computed when RT2_ISO is nonzero; otherwise the field keeps its
            // NaN initializer.
            if (RT2_ISO != float.NaN && RT3_ISO != float.NaN && RT2_ISO != 0f)
            {
                coefficientAb2Pi = RT3_ISO / RT2_ISO;
            }
        }
    }
}
