using System;

namespace BriviNia.Meters
{
    /// <summary>
    /// Decodes one impulse earth-resistance record. Byte 1 packs the pulse time in bits 0 and 1
    /// and the noise and limit flags in bits 6 and 7; the rest follows the R_4p layout.
    /// </summary>
    class IMPACT
    {
        public TIMP Timp;
        public Detected Noise;
        public Detected Limit;
        public int delta;
        public ushort RS;
        public ushort RH;

        public float RE = float.NaN;
        public float UN = float.NaN;
        public float FN = float.NaN;

        public IMPACT(byte[] data)
        {
            Timp = (TIMP)(data[1] & 3);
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
