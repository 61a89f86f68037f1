/*
 * Decodes a record with one of seven measurement layouts followed by ten floats, DD_0..DD_9. The
 * floats are read first, from consecutive 4-byte fields at bytes 484..523, so a buffer shorter
 * than 524 bytes throws before any layout is parsed. The low three bits of byte 12 then choose
 * which parser is built from the same buffer, and the other parser fields stay null.
 */
using BriviNia.Meters.MIC.MIC10k1;

namespace BriviNia.Meters.MIC.MIC10k1
{
    class DD_RISO
    {
        public TYPE_RISO Typ_riso;

        public Auto_3Cable Auto_3Cable;

        public Auto_4Cable Auto_4Cable;

        public Auto_5Cable Auto_5Cable;

        public Auto_3Wire Auto_3Wire;

        public Auto_4Wire Auto_4Wire;

        public Auto_5Wire Auto_5Wire;

        public Wire2 Wire2;

        /// <summary>
        /// The constructor overwrites the NaN initializers of DD_0..DD_9, so a NaN here can only
        /// come from the buffer's own bits.
        /// </summary>
        public float DD_0 = float.NaN;

        public float DD_1 = float.NaN;

        public float DD_2 = float.NaN;

        public float DD_3 = float.NaN;

        public float DD_4 = float.NaN;

        public float DD_5 = float.NaN;

        public float DD_6 = float.NaN;

        public float DD_7 = float.NaN;

        public float DD_8 = float.NaN;

        public float DD_9 = float.NaN;

        public DD_RISO(byte[] data)
        {
            Typ_riso = (TYPE_RISO)(data[12] & 7);
            // DD_n sits at offset 484+4n; DD_9 at 520 ends at byte 523.
            DD_0 = System.BitConverter.ToSingle(data, 484);
            DD_1 = System.BitConverter.ToSingle(data, 488);
            DD_2 = System.BitConverter.ToSingle(data, 492);
            DD_3 = System.BitConverter.ToSingle(data, 496);
            DD_4 = System.BitConverter.ToSingle(data, 500);
            DD_5 = System.BitConverter.ToSingle(data, 504);
            DD_6 = System.BitConverter.ToSingle(data, 508);
            DD_7 = System.BitConverter.ToSingle(data, 512);
            DD_8 = System.BitConverter.ToSingle(data, 516);
            DD_9 = System.BitConverter.ToSingle(data, 520);
            // Only one case can match, so at most one parser field is non-null.
            switch (Typ_riso)
            {
                case TYPE_RISO.Wire_2:
                    Wire2 = new Wire2(data);
                    break;
                case TYPE_RISO.AutoISO_5000_3Cable:
                    Auto_3Cable = new Auto_3Cable(data);
                    break;
                case TYPE_RISO.AutoISO_5000_4Cable:
                    Auto_4Cable = new Auto_4Cable(data);
                    break;
                case TYPE_RISO.AutoISO_5000_5Cable:
                    Auto_5Cable = new Auto_5Cable(data);
                    break;
                case TYPE_RISO.AutoISO_5000_3Wire:
                    Auto_3Wire = new Auto_3Wire(data);
                    break;
                case TYPE_RISO.AutoISO_5000_4Wire:
                    Auto_4Wire = new Auto_4Wire(data);
                    break;
                case TYPE_RISO.AutoISO_5000_5Wire:
                    Auto_5Wire = new Auto_5Wire(data);
                    break;
            }
        }
    }
}
