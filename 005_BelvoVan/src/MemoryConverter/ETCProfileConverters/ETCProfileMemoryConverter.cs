/*
 * Runs a profile-specific conversion on a memory structure in place, only when the testing device
 * is a PRO3PLUS_ETC or a Profitest model; for any other device the structure is left alone. The
 * factory maps EManager, CAD and ETC to their converters and every other profile to one that does
 * nothing.
 */
using System;
using System.Collections.Generic;

using DataTypes.Components;
using Meter = BriviNia.Meters.Meter;
using BriviNia.Structures.Base;

namespace BelvoVan.MemoryConverter.ETCProfileConverters
{
    public class ETCProfileMemoryConverter
    {
        /// <summary>
        /// Display text per profile; PC_doc, PS3_vFM and Variable are listed but have no case in
        /// the factory, so they get the no-op converter.
        /// </summary>
        public static Dictionary<Profile, string> ProfileNames = new Dictionary<Profile, string>() { { Profile.ETC, "ETC" }, { Profile.PC_doc, "PC.doc" }, { Profile.PS3_vFM, "PS3/vFM" }, { Profile.EManager, "EManager" }, { Profile.CAD, "CAD" }, { Profile.Variable, "Variable" } };
        public ETCProfileMemoryConverter()
        {
        }

        public void ConvertStructureIfNeeded(TestingDeviceInfo deviceInfo, MemoryStructure structure, Profile etcProfile)
        {
            try
            {
                var deviceType = deviceInfo.Type;
                bool condition = deviceType == Meter.MeterModel.PRO3PLUS_ETC || deviceType == Meter.MeterModel.Profitest;
                if (condition)
                {
                    ProfileConverterFactory(etcProfile).Convert(structure);
                }
            }
            catch (Exception e)
            {
                // A null deviceInfo or an exception escaping a converter is logged here instead of
                // reaching the caller.
                Helpers.Logger.LogError(e);
            }
        }

        private IProfileConverter ProfileConverterFactory(Profile profile)
        {
            switch (profile)
            {
                case Profile.EManager:
                    return new EManagerConverter();
                case Profile.CAD:
                    return new CADProfileConverter();
                case Profile.ETC:
                    return new ETCProfileConverter();
                case Profile.Unknown:
                default:
                    return new NullProfileConverter();
            }
        }
    }
}
