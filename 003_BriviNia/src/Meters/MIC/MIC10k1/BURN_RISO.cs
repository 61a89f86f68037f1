/*
 * Decodes a record that holds one of seven measurement layouts plus ten extra single-bit flags.
 * The layout code comes from the low three bits of byte 12. The switch builds the matching parser
 * from the same buffer and leaves every other parser field null. The flags B0..B9 come from bytes
 * 484 and 485, just past the tenth 44-byte point block, so the buffer must hold at least 486 bytes
 * for any layout.
 */
using BriviNia.Meters.MIC.MIC10k1;

namespace BriviNia.Meters.MIC.MIC10k1
{
    class BURN_RISO
    {
        public TYPE_RISO Typ_riso;

        public Auto_3Cable Auto_3Cable;

        public Auto_4Cable Auto_4Cable;

        public Auto_5Cable Auto_5Cable;

        public Auto_3Wire Auto_3Wire;

        public Auto_4Wire Auto_4Wire;

        public Auto_5Wire Auto_5Wire;

        public Wire2 Wire2;

        public bool B0;

        public bool B1;

        public bool B2;

        public bool B3;

        public bool B4;

        public bool B5;

        public bool B6;

        public bool B7;

        public bool B8;

        public bool B9;

        public BURN_RISO(byte[] data)
        {
            // If the 0..7 code matches none of the seven cases, no parser is built and all parser
            // fields stay null.
            Typ_riso = (TYPE_RISO)(data[12] & 7);
            // B0..B7 take bits 0..7 of byte 484 in order, lowest bit first.
            B0 = ((data[484] & 1) == 1);
            B1 = ((data[484] >> 1 & 1) == 1);
            B2 = ((data[484] >> 2 & 1) == 1);
            B3 = ((data[484] >> 3 & 1) == 1);
            B4 = ((data[484] >> 4 & 1) == 1);
            B5 = ((data[484] >> 5 & 1) == 1);
            B6 = ((data[484] >> 6 & 1) == 1);
            B7 = ((data[484] >> 7 & 1) == 1);
            // B8 and B9 come from bits 0 and 1 of byte 485; the other bits of that byte are not
            // read.
            B8 = ((data[485] & 1) == 1);
            B9 = ((data[485] >> 1 & 1) == 1);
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
