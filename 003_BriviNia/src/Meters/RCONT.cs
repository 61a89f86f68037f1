/*
 * Decodes a record: in byte 1, bit 0 gives AutoZero, bits 1 to 3 give Fp, bit 6 gives Noise and
 * bit 7 gives Limit. R, UN and FN are floats at offsets 8, 12 and 16, so data needs 20 bytes.
 */
using System;

namespace BriviNia.Meters
{
    class RCONT
    {
        public Detected AutoZero;
        public Detected Noise;
        public Detected Limit;
        public FP Fp;

        public float R = float.NaN;
        public float UN = float.NaN;
        public float FN = float.NaN;


        public RCONT(byte[] data)
        {
            AutoZero = (Detected)(data[1] & 1);
            Fp = (FP)((data[1] >> 1 & 7));
            Noise = (Detected)((data[1] >> 6) & 1);
            Limit = (Detected)((data[1] >> 7) & 1);

            R = BitConverter.ToSingle(data, 8);
            UN = BitConverter.ToSingle(data, 12);
            FN = BitConverter.ToSingle(data, 16);
        }
    }
}
