/*
 * Keeps the path markup of each icon in a dictionary keyed by VectorIcon, and when the type is
 * initialized it builds a map from each distinct meter model value to an icon. The icon is chosen
 * from how the model's name begins. GetPathIcon is the lookup for drawing an icon. Because IconMap
 * runs GetModelIcon over the enum's values, a new model gets an icon without changes here, unless
 * it needs one of its own.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Meter = BriviNia.Meters.Meter;

namespace NortaTia.Components
{
    /// <summary>
    /// Path markup (24 x 24 box) of every VectorIcon, read by Geometry.Parse, and the icon each
    /// meter model's button shows.
    /// </summary>
    public static class VectorIcons
    {
        /// <summary>
        /// This is a fixed lookup read only by GetPathIcon; an icon with no entry here has no
        /// markup.
        /// </summary>
        private static readonly Dictionary<VectorIcon, string> _paths = new Dictionary<VectorIcon, string>
        {
            { VectorIcon.Meter, "M4,2 H20 V22 H4 Z M7,5 H17 V11 H7 Z M8,15 A1.5,1.5 0 1 1 8,18 A1.5,1.5 0 1 1 8,15 Z M16,15 A1.5,1.5 0 1 1 16,18 A1.5,1.5 0 1 1 16,15 Z" },
            { VectorIcon.ETC, "M5,2 H15 L19,6 V22 H5 Z M8,10 H16 V12 H8 Z M8,14 H16 V16 H8 Z M8,18 H13 V20 H8 Z" },
            { VectorIcon.Magnifier, "M10,2 A8,8 0 1 1 10,18 A8,8 0 1 1 10,2 Z M10,5 A5,5 0 1 0 10,15 A5,5 0 1 0 10,5 Z M15,17 L17,15 L23,21 L21,23 Z" },
            { VectorIcon.Close, "M4,6 L6,4 L12,10 L18,4 L20,6 L14,12 L20,18 L18,20 L12,14 L6,20 L4,18 L10,12 Z" },
            { VectorIcon.Searching, "M12,2 A10,10 0 0 1 22,12 H19 A7,7 0 0 0 12,5 Z M12,22 A10,10 0 0 1 2,12 H5 A7,7 0 0 0 12,19 Z" },
            { VectorIcon.File, "M5,2 H15 L19,6 V22 H5 Z M7,4 V20 H17 V7 H14 V4 Z" },
            { VectorIcon.Import, "M11,2 H13 V14 L17,10 L18.5,11.5 L12,18 L5.5,11.5 L7,10 L11,14 Z M3,20 H21 V22 H3 Z" },
            { VectorIcon.DataFromMeter, "M3,2 H13 V16 H3 Z M5,4 H11 V8 H5 Z M15,11 H17 V18 L19.5,15.5 L21,17 L16,22 L11,17 L12.5,15.5 L15,18 Z" },
            { VectorIcon.Info, "M12,2 A10,10 0 1 1 12,22 A10,10 0 1 1 12,2 Z M11,10 H13 V18 H11 Z M11,6 H13 V8 H11 Z" },
            { VectorIcon.Secu_Profi, "M3,3 H21 V21 H3 Z M6,6 H18 V12 H6 Z M7,15 H10 V18 H7 Z M14,15 H17 V18 H14 Z" },
            { VectorIcon.Profi204, "M5,2 H19 V22 H5 Z M7,4 H17 V10 H7 Z M8,13 H11 V16 H8 Z M13,13 H16 V16 H13 Z M8,18 H16 V20 H8 Z" },
            { VectorIcon.S2nplus, "M2,5 H22 V19 H2 Z M4,7 H12 V13 H4 Z M15,8 A2,2 0 1 1 15,12 A2,2 0 1 1 15,8 Z M14,15 H20 V17 H14 Z" },
            { VectorIcon.Secutest_base, "M2,8 H22 V20 H2 Z M5,4 H19 V8 H5 Z M5,11 H11 V17 H5 Z M14,12 H19 V14 H14 Z" },
            { VectorIcon.Profitest_master, "M6,2 H18 V22 H6 Z M8,4 H16 V11 H8 Z M12,14 A2.5,2.5 0 1 1 12,19 A2.5,2.5 0 1 1 12,14 Z" },
            { VectorIcon.Settings, "M10,2 H14 L14.5,5 L17,6.5 L20,5.5 L22,9 L19.5,11 V13 L22,15 L20,18.5 L17,17.5 L14.5,19 L14,22 H10 L9.5,19 L7,17.5 L4,18.5 L2,15 L4.5,13 V11 L2,9 L4,5.5 L7,6.5 L9.5,5 Z M12,9 A3,3 0 1 0 12,15 A3,3 0 1 0 12,9 Z" },
            { VectorIcon.Delete, "M4,5 H20 V7 H4 Z M9,2 H15 V5 H9 Z M6,8 H18 L17,22 H7 Z" },
            { VectorIcon.GenerateXML, "M5,2 H15 L19,6 V22 H5 Z M7,10 L9,14 L7,18 H9 L10,16 L11,18 H13 L11,14 L13,10 H11 L10,12 L9,10 Z M14,10 H16 V16 H18 V18 H14 Z" },
            { VectorIcon.BRITELIN, "M3,3 H21 V21 H3 Z M5,5 V19 H19 V5 Z M7,7 H11 V11 H7 Z M13,7 H17 V11 H13 Z M7,13 H11 V17 H7 Z M13,13 H17 V17 H13 Z" },
            { VectorIcon.XLS, "M3,2 H21 V22 H3 Z M5,4 V8 H11 V4 Z M13,4 V8 H19 V4 Z M5,10 V14 H11 V10 Z M13,10 V14 H19 V10 Z M5,16 V20 H11 V16 Z M13,16 V20 H19 V16 Z" },
            { VectorIcon.EP_OBSALIX_Logo, "M12,2 A10,10 0 1 1 12,22 A10,10 0 1 1 12,2 Z M12,5 A7,7 0 1 0 12,19 A7,7 0 1 0 12,5 Z M8,11 H16 V13 H8 Z" },
            { VectorIcon.Edit, "M3,17 L14,6 L18,10 L7,21 H3 Z M15,5 L17,3 L21,7 L19,9 Z" },
            { VectorIcon.FLUKE, "M7,2 H17 L19,6 V22 H5 V6 Z M8,5 H16 V11 H8 Z M12,14 A3,3 0 1 1 12,20 A3,3 0 1 1 12,14 Z" }
        };

        /// <summary>
        /// Icon of the button of each meter model: the Profitest family, the Secutest family and
        /// the rest with the plain meter icon.
        /// </summary>
        public static IDictionary<Meter.MeterModel, VectorIcon> IconMap { get; } = Enum.GetValues(typeof(Meter.MeterModel))
            .Cast<Meter.MeterModel>()
            .Distinct()
            .ToDictionary(model => model, model => GetModelIcon(model.ToString()));

        /// <summary>
        /// An icon with no entry in _paths makes the indexer throw KeyNotFoundException; no null or
        /// default shape is returned.
        /// </summary>
        public static string GetPathIcon(VectorIcon icon)
        {
            return _paths[icon];
        }

        /// <summary>
        /// The prefix checks run in order and the first match wins. "Profitest204" must be tested
        /// before "Profitest", because any name that starts with the first also starts with the
        /// second. For example, names such as Profitest204X give Profi204, ProfitestMaster gives
        /// Profitest_master, SecutestPro gives Secutest_base, and any other name gives the plain
        /// meter icon.
        /// </summary>
        private static VectorIcon GetModelIcon(string modelName)
        {
            // StartsWith with a string argument is case-sensitive, so a lower-case "profitest204"
            // would not match here or in the checks below.
            if (modelName.StartsWith("Profitest204"))
            {
                return VectorIcon.Profi204;
            }
            if (modelName.StartsWith("Profitest"))
            {
                return VectorIcon.Profitest_master;
            }
            if (modelName.StartsWith("Secutest"))
            {
                return VectorIcon.Secutest_base;
            }
            // This is the fallback for any model whose name matches none of the prefixes above.
            return VectorIcon.Meter;
        }
    }
}
