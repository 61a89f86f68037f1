namespace BriviNia.Meters.Parsers.ETC
{
    /// <summary>
    /// Reuses the S2 parsing unchanged, including the field-id linker built for the S2 model.
    /// </summary>
    class SecutestS3ETCParser : SecutestS2ETCParser
    {
        public SecutestS3ETCParser()
            : base()
        {}

    }
}
