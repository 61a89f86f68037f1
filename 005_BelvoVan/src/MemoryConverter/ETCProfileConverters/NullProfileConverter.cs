/*
 * Leaves the structure untouched and reports Profile.Unknown; the factory returns it for any
 * profile without a converter of its own.
 */
using BriviNia.Structures.Base;

namespace BelvoVan.MemoryConverter.ETCProfileConverters
{
    class NullProfileConverter : IProfileConverter
    {
        public NullProfileConverter()
        {
        }


        public override void Convert(MemoryStructure structure)
        {

        }

        public override Profile GetProfileType()
        {
            return Profile.Unknown;
        }
    }
}
