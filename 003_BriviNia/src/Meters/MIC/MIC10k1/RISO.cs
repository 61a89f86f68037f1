/*
 * Reads the layout code from the low three bits of byte 12 and builds the one matching parser from
 * the whole buffer, leaving the other six fields null. It reads no trailing fields, so the buffer
 * only needs what the chosen parser reads, for example 88 bytes for Wire2 or 484 for Auto_5Wire.
 */
namespace BriviNia.Meters.MIC.MIC10k1
{
    class RISO
    {
        public TYPE_RISO Typ_riso;

        public Auto_3Cable Auto_3Cable;

        public Auto_4Cable Auto_4Cable;

        public Auto_5Cable Auto_5Cable;

        public Auto_3Wire Auto_3Wire;

        public Auto_4Wire Auto_4Wire;

        public Auto_5Wire Auto_5Wire;

        public Wire2 Wire2;

        public RISO(byte[] data)
        {
            Typ_riso = (TYPE_RISO)(data[12] & 7);
            // A code that matches none of the cases leaves Typ_riso set but all parser fields
            // null.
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
