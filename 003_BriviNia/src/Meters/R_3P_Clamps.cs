/*
 * Decodes a record with up, fp, Noise and Limit in byte 1 (bits 0, 1 to 3, 6 and 7), a count in
 * byte 2 and delta in byte 3. RS and RH are 16-bit words at offsets 4 and 6, and six floats run
 * from offset 8 to 28, so data needs 32 bytes.
 */
using System;

namespace BriviNia.Meters
{
    class R_3p_Clamps
    {
        public Up up;
        public FP fp;
        public int ilosc_nog;
        public Detected Noise;
        public Detected Limit;
        public int delta;
        public ushort RS;
        public ushort RH;

        /// <summary>
        /// Combines the first ilosc_nog of RE, UN, FN and IL in parallel, as the reciprocal of the
        /// summed reciprocals. Example: a count of 2 with RE 10 and UN 10 gives 1 / (0.1 + 0.1) =
        /// 5. Any count outside 2 to 4 gives 0, and a NaN value makes the result NaN.
        /// </summary>
        public Single CalculationRE
        {
            get
            {
                switch (ilosc_nog)
                {

                    case 2:
                        return 1.0f / (1.0f / RE + 1.0f / UN);
                    case 3:
                        return 1.0f / (1.0f / RE + 1.0f / UN + 1.0f / FN);
                    case 4:
                        return 1.0f / (1.0f / RE + 1.0f / UN + 1.0f / FN + 1.0f / IL);
                    default:
                        return 0.0f;
                }
            }
        }
        public float RE = float.NaN;
        public float UN = float.NaN;
        public float FN = float.NaN;
        public float IL = float.NaN;
        public float R5 = float.NaN;
        public float R6 = float.NaN;



        public R_3p_Clamps(byte[] data)
        {
            up = (Up)(data[1] & 1);
            fp = (FP)((data[1] >> 1 & 7));
            Noise = (Detected)((data[1] >> 6) & 1);
            Limit = (Detected)((data[1] >> 7) & 1);
            ilosc_nog = data[2];
            delta = data[3];
            RS = BitConverter.ToUInt16(data, 4);
            RH = BitConverter.ToUInt16(data, 6);
            RE = BitConverter.ToSingle(data, 8);
            UN = BitConverter.ToSingle(data, 12);
            FN = BitConverter.ToSingle(data, 16);
            IL = BitConverter.ToSingle(data, 20);
            R5 = BitConverter.ToSingle(data, 24);
            R6 = BitConverter.ToSingle(data, 28);

        }
    }
}
