/*
 * Decodes a record with up, fp, Noise and Limit in byte 1 and delta in byte 3; byte 2 is not read.
 * RS and RH are 16-bit words at offsets 4 and 6, and RE, UN and FN are floats at 8, 12 and 16, so
 * data needs 20 bytes.
 */
using System;

namespace BriviNia.Meters
{
    class R_4p
    {
        public Up up;
        public FP fp;
        public Detected Noise;
        public Detected Limit;
        public int delta;
        public ushort RS;
        public ushort RH;

        public float RE = float.NaN;
        public float UN = float.NaN;
        public float FN = float.NaN;

        public R_4p(byte[] data)
        {
            up = (Up)(data[1] & 1);
            fp = (FP)((data[1] >> 1 & 7));
            Noise = (Detected)((data[1] >> 6) & 1);
            Limit = (Detected)((data[1] >> 7) & 1);
            delta = data[3];
            RS = BitConverter.ToUInt16(data, 4);
            RH = BitConverter.ToUInt16(data, 6);
            RE = BitConverter.ToSingle(data, 8);
            UN = BitConverter.ToSingle(data, 12);
            FN = BitConverter.ToSingle(data, 16);

        }
    }
}
