/*
 * Unpacks a result record: byte 1 gives fp from bits 1 to 3 and Noise from bit 6, and RE, fn and
 * IL are floats at offsets 8, 16 and 20, so data needs 24 bytes.
 */
using System;

namespace BriviNia.Meters
{
    class Clampsx2
    {
        public FP fp;
        public Detected Noise;

        public float RE = float.NaN;
        public float fn = float.NaN;
        public float IL = float.NaN;

        public Clampsx2(byte[] data)
        {
            fp = (FP)((data[1] >> 1 & 7));
            Noise = (Detected)((data[1] >> 6) & 1);

            RE = BitConverter.ToSingle(data, 8);
            fn = BitConverter.ToSingle(data, 16);
            IL = BitConverter.ToSingle(data, 20);
        }
    }
}
