namespace BriviNia.Meters.MIC.MIC10k1
{
    /// <summary>
    /// Logger registration block of a measurement record: the page index of the stored waveform
    /// of each test, 0xFFFF when none was stored.
    /// </summary>
    class Registration
    {
        public ushort RISO = 0xFFFF;
        public ushort DD = 0xFFFF;
        public ushort SV = 0xFFFF;
        public ushort BURN = 0xFFFF;
    }
}
