/*
 * Decodes a record. In byte 0, bit 6 picks DistanceUnit and bit 7 picks ResultUnit, where 0 is m
 * and 1 is ft. Byte 1 holds up in bit 0, fp in bits 1 to 3, Noise in bit 6 and Limit in bit 7. L
 * and delta are bytes 2 and 3, RS and RH are 16-bit words at offsets 4 and 6, and p, un and fn are
 * floats at 8, 12 and 16, so data needs 20 bytes.
 */
using System;

namespace BriviNia.Meters
{
    class RESISTIVITY
    {
        public enum Unit
        {
            m,
            ft
        }

        public Unit DistanceUnit;
        public Unit ResultUnit;

        public Up up;
        public FP fp;
        public Detected Noise;
        public Detected Limit;
        public int L;
        public int delta;
        public ushort RS;
        public ushort RH;

        public float p = float.NaN;
        public float un = float.NaN;
        public float fn = float.NaN;

        public RESISTIVITY(byte[] data)
        {
            DistanceUnit = (Unit)((data[0] >> 6) & 1);
            ResultUnit = (Unit)((data[0] >> 7) & 1);
            up = (Up)(data[1] & 1);
            fp = (FP)((data[1] >> 1 & 7));
            Noise = (Detected)((data[1] >> 6) & 1);
            Limit = (Detected)((data[1] >> 7) & 1);
            L = data[2];
            delta = data[3];
            RS = BitConverter.ToUInt16(data, 4);
            RH = BitConverter.ToUInt16(data, 6);
            p = BitConverter.ToSingle(data, 8);
            un = BitConverter.ToSingle(data, 12);
            fn = BitConverter.ToSingle(data, 16);
        }
    }
}
