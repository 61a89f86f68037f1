/*
 * Holds one measured point: the constructor copies the values passed in into fields and derives
 * two ratios from the Rt values.
 */
namespace BriviNia.Meters.MIC.MIC10k1
{
    class RISOpoint
    {
        public ushort Tmeas;

        public Verdict verdict;

        public bool Noise;

        public bool LimitI;

        public bool Temp_Flag;

        public bool ovl;

        public bool isDC;

        public float Riso = float.NaN;

        public float Uiso = float.NaN;

        public float Rt1 = float.NaN;

        public float Rt2 = float.NaN;

        public float Rt3 = float.NaN;

        public float Iiso = float.NaN;

        public float Ciso = float.NaN;

        public float Liso = float.NaN;

        public float Tiso = float.NaN;

        public float TPiso = float.NaN;

        public float UNiso = float.NaN;

        /// <summary>
        /// Stays NaN unless the constructor computes Rt2/Rt1; the next field follows the same rule
        /// for Rt3/Rt2.
        /// </summary>
        public float coefficientAb1Dar = float.NaN;

        public float coefficientAb2Pi = float.NaN;

        public RISOpoint(ushort TMEAS, Verdict VERDICT, bool NOISE, bool LIMITI, bool TEMP_FLAG, bool OVL, bool ISDC, float RISO, float UISO, float RT1, float RT2, float RT3, float IISO, float CISO, float LISO, float TISO, float TPISO, float UNISO)
        {
            Tmeas = TMEAS;
            verdict = VERDICT;
            Noise = NOISE;
            LimitI = LIMITI;
            Temp_Flag = TEMP_FLAG;
            ovl = OVL;
            isDC = ISDC;
            Riso = RISO;
            Uiso = UISO;
            Rt1 = RT1;
            Rt2 = RT2;
            Rt3 = RT3;
            Iiso = IISO;
            Ciso = CISO;
            Liso = LISO;
            Tiso = TISO;
            TPiso = TPISO;
            UNiso = UNISO;
            // The ratio is computed only when Rt1 is nonzero. For example, Rt1 = 2 and Rt2 = 3
            // give 1.5, while Rt1 = 0 leaves the field NaN.
            if (Rt1 != float.NaN && Rt2 != float.NaN && Rt1 != 0f)
            {
                coefficientAb1Dar = Rt2 / Rt1;
            }
            // The same rule, one step on: Rt3/Rt2 is taken only when Rt2 is nonzero, so Rt2 = 3
            // and Rt3 = 6 give 2.
            if (Rt2 != float.NaN && Rt3 != float.NaN && Rt2 != 0f)
            {
                coefficientAb2Pi = Rt3 / Rt2;
            }
        }
    }
}
