/*
 * Holds one page number with previous and next links for two chains.
 */
namespace BriviNia.Meters
{
    public struct BagelPage
    {

        public uint RegistrationPrev;
        public uint RegistrationNext;
        public uint RecordPrev;
        public uint RecordNext;
        public uint Page;
    }

}
