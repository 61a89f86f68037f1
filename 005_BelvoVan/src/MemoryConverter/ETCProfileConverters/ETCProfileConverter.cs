/*
 * Handles the ETC profile by applying the CAD reshaping, which makes Customer nodes the root list,
 * and logs any exception instead of throwing it.
 */
using BriviNia.Structures.Base;
using Helpers;
using System;

using static BriviNia.Structures.Base.MemoryStructure;

namespace BelvoVan.MemoryConverter.ETCProfileConverters
{
    class ETCProfileConverter : IProfileConverter
    {
        public ETCProfileConverter()
        {
        }


        public override void Convert(MemoryStructure structure)
        {
            try
            {
                // CADProfileConverter holds no state, so creating a new one per call is enough.
                new CADProfileConverter().Convert(structure);
                foreach (var node in structure.MemoryNodes)
                {
                    
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }
        }

        public override Profile GetProfileType()
        {
            return Profile.ETC;
        }
    }
}
