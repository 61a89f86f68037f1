/*
 * Retypes each Machine node under the root nodes as a DistributionCabinet with renamed parameters,
 * keeping the tree shape; the work is done in place by the shared walk in IProfileConverter, and
 * an exception is logged rather than thrown.
 */
using BriviNia.Structures.Base;
using Helpers;
using System;
using static BriviNia.Structures.Base.MemoryStructure;

namespace BelvoVan.MemoryConverter.ETCProfileConverters
{
    class EManagerConverter : IProfileConverter
    {
        public EManagerConverter()
        {
        }

        public override void Convert(MemoryStructure structure)
        {
            try
            {
                foreach (var node in structure.MemoryNodes)
                {
                    TransformMachinesIntoDistributors(node);
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }
        }

        public override Profile GetProfileType()
        {
            return Profile.EManager;
        }

    }
}
