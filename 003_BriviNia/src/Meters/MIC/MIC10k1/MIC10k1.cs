using BriviNia.Structures.Base;


namespace BriviNia.Meters.MIC.MIC10k1
{
    /// <summary>
    /// Flag that selects between current and voltage.
    /// </summary>
    public enum GT_FLAG { Current, Voltage };

    public enum TYPE_RISO { AutoISO_5000_3Wire, AutoISO_5000_4Wire, AutoISO_5000_5Wire, AutoISO_5000_3Cable, AutoISO_5000_4Cable, AutoISO_5000_5Cable, Wire_2, Unknown };

    public enum Absorption_FLAG { AB1_AB2, DAR_PI };

    /// <summary>
    /// The five SV insulation blocks of a measurement record.
    /// </summary>
    public enum SV { SV1, SV2, SV3, SV4, SV5 };
}
