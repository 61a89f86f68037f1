/*
 * Turns text read from BRITELIN meter records into MemoryStructure enum values, and leaves
 * building the MemoryNode tree to subclasses through five abstract members. A test name goes
 * through ParseTestType, which folds several meter prefixes onto TestType names. The resulting
 * TestType selects the measured value's identificator in ParseMeasurementResult and, together with
 * the limit text, the limit's identificator in ParseMeasurementLimit. The limit path reads the
 * word MAX or MIN to choose between a Max and a Min identificator, while
 * TakeLimitWordOfMeasurementLimit rewrites that word as < or >. The class holds no fields, so
 * these methods need no call order.
 */
using BriviNia.Structures.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using static BriviNia.Structures.Base.MemoryStructure;

namespace BriviNia.Meters.Parsers.BRITELIN
{
    public abstract class BaseBRITELINParser
    {

        /// <summary>
        /// Kind of bound named in a limit text, used only inside this class to pick between a Max
        /// and a Min identificator; Unknown stands for text carrying neither word and always ends
        /// in ResultIdentificator.Unknown.
        /// </summary>
        enum LimitType
        {
            MAX = 0,
            MIN = 1,
            Unknown
        }

        /// <summary>
        /// Subclasses build the nodes from raw strings; nothing in this class calls these abstract
        /// members, so each subclass decides how to combine them with the mapping helpers below.
        /// </summary>
        public abstract MemoryNode ParseDeviceNode(string name, string ID, string usedMeter, string serialNumber, string information, string manufacturer, string testingInterval);
        public abstract MemoryNode ParseTestNode(string testDate, string evaluation, string protectionClass, string name, string testername);
        public abstract MemoryNode ParseMeasurementNode
            (string testName, string measurementResult, string measurementLimit, string evaluation);
        public abstract MemoryNode ParseVisualInspection
            (List<bool> results, string evaluation);
        public abstract MemoryNode parseFunctionalTest(List<Node> nodes);

        /// <summary>
        /// Lower-cases the input first, so "First", "FIRST" and "first" all give FIRST. Word and
        /// Roman numeral forms are accepted for the first two classes, but the third class only by
        /// its word: "iii" falls to UNKNOWN. Combined classes need the exact underscore spelling,
        /// e.g. "First_With_Third" gives FIRST_WITH_THIRD. A null argument throws on ToLower
        /// instead of returning UNKNOWN.
        /// </summary>
        public virtual MemoryStructure.ProtectionClass ParseProtectionClass(string procetionClass)
        {
            switch (procetionClass.ToLower())
            {
                case "first":
                    return MemoryStructure.ProtectionClass.FIRST;
                case "second":
                    return MemoryStructure.ProtectionClass.SECOND;
                case "i":
                    return MemoryStructure.ProtectionClass.FIRST;
                case "ii":
                    return MemoryStructure.ProtectionClass.SECOND;
                case "third":
                    return MemoryStructure.ProtectionClass.THIRD;
                case "first_with_third":
                    return MemoryStructure.ProtectionClass.FIRST_WITH_THIRD;
                case "first_with_second":
                    return MemoryStructure.ProtectionClass.FIRST_WITH_SECOND;
                case "second_with_third":
                    return MemoryStructure.ProtectionClass.SECOND_WITH_THIRD;
                case "battery":
                    return MemoryStructure.ProtectionClass.BATTERY;
                default:
                    return MemoryStructure.ProtectionClass.UNKNOWN;
            }
        }
        /// <summary>
        /// The comparison is exact and case-sensitive, so only that one literal gives PASS; a
        /// different case, surrounding spaces, an empty string or null all give FAIL, never an
        /// unknown result.
        /// </summary>
        public virtual MemoryStructure.Evaluate ParseEvaluation(string evaluation)
        {
            if (evaluation == "Pozytywny")
            {
                return MemoryStructure.Evaluate.PASS;
            }else
                return MemoryStructure.Evaluate.FAIL;
        }
        /// <summary>
        /// Prefix checks run in sequence on the same variable, each replacing the whole name with
        /// an enum member name. No replacement starts with a later prefix, so one rewrite never
        /// triggers another. Example: "RIZO 500V" becomes "RISO" and parses to TestType.RISO; "U0
        /// test" becomes "URES". Any name merely starting with "IT" is treated as IT. A null name
        /// throws on StartsWith.
        /// </summary>
        public virtual MemoryStructure.TestType ParseTestType(string testName)
        {
            if (testName.StartsWith("RIZO"))
            {
                testName = "RISO";
            }
            if (testName.StartsWith("IPE"))
            {
                testName = "IPE";
            }
            if (testName.StartsWith("IT"))
            {
                testName = "IT";
            }
            if (testName.StartsWith("U0"))
            {
                testName = "URES";
            }
            // Guards Enum.Parse, which would throw on a name missing from TestType. The match is
            // on exact, case-sensitive member names, so "rpe" or "RPE " gives Unknown rather than
            // RPE.
            if (!Enum.IsDefined(typeof(MemoryStructure.TestType), testName))
            {
                return MemoryStructure.TestType.Unknown;
            }
            else
            {
                return (MemoryStructure.TestType)Enum.Parse(typeof(MemoryStructure.TestType), testName);
            }
        }
        /// <summary>
        /// Maps a TestType to the identificator under which its measured value is stored;
        /// ParseTestType's rewrites to RISO, IPE, IT and URES all have cases here. Types without an
        /// entry either log and break, or hit the default; both end as Unknown.
        /// </summary>
        public virtual MemoryStructure.ResultIdentificator ParseMeasurementResult(MemoryStructure.TestType testName)
        {
            switch (testName)
            {
                case MemoryStructure.TestType.VisualInspection:
                    return MemoryStructure.ResultIdentificator.VisualInspection_Results;
                case MemoryStructure.TestType.RPE:
                    return MemoryStructure.ResultIdentificator.RPE_RPE;
                case MemoryStructure.TestType.RINS:
                    return MemoryStructure.ResultIdentificator.RINS_RINS;
                case MemoryStructure.TestType.ISUB:
                    return MemoryStructure.ResultIdentificator.ISUB_ISUB;
                case MemoryStructure.TestType.FunctionalTest:
                    return MemoryStructure.ResultIdentificator.FunctionalTest_P;
                case MemoryStructure.TestType.ContinuityTest:
                    // This and the other logging cases break out of the switch and reach the
                    // Unknown return after it, so they differ from the default only by the log
                    // entry.
                    CommunicationLogger.LogInfo("ContinuityTest is not definied at BaseBRITELINParser.ParseMeasurementResult");
                    break;
                case MemoryStructure.TestType.HVTest:
                    return MemoryStructure.ResultIdentificator.HVTest_HVTest;
                case MemoryStructure.TestType.IA:
                    return MemoryStructure.ResultIdentificator.IA_IA;
                case MemoryStructure.TestType.IAP:
                    return MemoryStructure.ResultIdentificator.IAP_I;
                case MemoryStructure.TestType.IB:
                    return MemoryStructure.ResultIdentificator.IB_IB;
                case MemoryStructure.TestType.ICLAMP:
                    return MemoryStructure.ResultIdentificator.ICLAMP_ICLAMP;
                case MemoryStructure.TestType.IZANGE:
                    return MemoryStructure.ResultIdentificator.IZANGE_IZANGE;
                case MemoryStructure.TestType.IDELTA:
                    return MemoryStructure.ResultIdentificator.IDELTA_IDELTA;
                case MemoryStructure.TestType.IDN_ta:
                    return MemoryStructure.ResultIdentificator.IDN_ta_ta;
                case MemoryStructure.TestType.IDN_UIDN:
                    return MemoryStructure.ResultIdentificator.IDN_UIDN_UIDN;
                // Not every identificator repeats the test name: IE, IP and IT use rms variants,
                // IAP uses IAP_I, IMD uses IMD_ILPE, PRCD uses Phase and FunctionalTest uses
                // FunctionalTest_P, so a new test type needs its identificator looked up in
                // ResultIdentificator rather than derived from its name.
                case MemoryStructure.TestType.IE:
                    return MemoryStructure.ResultIdentificator.IE_rms;
                case MemoryStructure.TestType.IF_ID:
                    return MemoryStructure.ResultIdentificator.IF_ID_ID;
                // IF_UIDN returns its own result identificator, separate from the IDN_UIDN one.
                case MemoryStructure.TestType.IF_UIDN:
                    return MemoryStructure.ResultIdentificator.IF_UIDN_UIDN;
                case MemoryStructure.TestType.IL:
                    return MemoryStructure.ResultIdentificator.IL_IL;
                case MemoryStructure.TestType.ILC:
                    return MemoryStructure.ResultIdentificator.ILC_ILC;
                case MemoryStructure.TestType.IMD:
                    return MemoryStructure.ResultIdentificator.IMD_ILPE;
                case MemoryStructure.TestType.IP:
                    return MemoryStructure.ResultIdentificator.IP_rms;
                case MemoryStructure.TestType.IPA:
                    return MemoryStructure.ResultIdentificator.IPA_IPA;
                case MemoryStructure.TestType.IPE:
                    return MemoryStructure.ResultIdentificator.IPE_IPE;
                case MemoryStructure.TestType.IPL:
                    return MemoryStructure.ResultIdentificator.IPL_IPL;
                case MemoryStructure.TestType.IT:
                    return MemoryStructure.ResultIdentificator.IT_rms;
                case MemoryStructure.TestType.PRCD:
                    return MemoryStructure.ResultIdentificator.Phase;
                case MemoryStructure.TestType.PVtest:
                    CommunicationLogger.LogInfo("PVtest is not definied at BaseBRITELINParser.ParseMeasurementResult");
                    break;
                case MemoryStructure.TestType.RCM_ta:
                    return MemoryStructure.ResultIdentificator.RCM_ta;
                case MemoryStructure.TestType.RCM_UIDN:
                    return MemoryStructure.ResultIdentificator.RCM_UIDN_UIDN;
                case MemoryStructure.TestType.RE:
                    return MemoryStructure.ResultIdentificator.RE_RE;
                case MemoryStructure.TestType.RE_BAT:
                    return MemoryStructure.ResultIdentificator.RE_BAT_RE;
                case MemoryStructure.TestType.RE_RHO:
                    return MemoryStructure.ResultIdentificator.RE_RHO_RE;
                case MemoryStructure.TestType.REISO:
                    return MemoryStructure.ResultIdentificator.REISO_REISO;
                case MemoryStructure.TestType.RISO:
                    return MemoryStructure.ResultIdentificator.RISO_RISO;
                case MemoryStructure.TestType.RLNS:
                    return MemoryStructure.ResultIdentificator.RLNS_RLNS;
                case MemoryStructure.TestType.RLO:
                    return MemoryStructure.ResultIdentificator.RLO_RLO;
                case MemoryStructure.TestType.RPEDELTA:
                    return MemoryStructure.ResultIdentificator.RPEDELTA_RPEDELTA;
                case MemoryStructure.TestType.RSPE:
                    return MemoryStructure.ResultIdentificator.RSPE_RSPE;
                case MemoryStructure.TestType.U:
                    return MemoryStructure.ResultIdentificator.U;
                case MemoryStructure.TestType.UISO:
                    return MemoryStructure.ResultIdentificator.UISO_UISO;
                case MemoryStructure.TestType.URES:
                    return MemoryStructure.ResultIdentificator.URES_URES;
                case MemoryStructure.TestType.ZAEHLER:
                    CommunicationLogger.LogInfo("ZAEHLER is not definied at BaseBRITELINParser.ParseMeasurementResult");
                    break;
                case MemoryStructure.TestType.ZLN_dU:
                    return MemoryStructure.ResultIdentificator.ZLN_dU_dU;
                case MemoryStructure.TestType.ZLN_IK:
                    return MemoryStructure.ResultIdentificator.ZLN_IK_IK;
                case MemoryStructure.TestType.ZLPE:
                    return MemoryStructure.ResultIdentificator.ZLPE_ZLPE;
                case MemoryStructure.TestType.ZST:
                    return MemoryStructure.ResultIdentificator.ZST_ZST;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
            // Reached only by the cases that log and break.
            return MemoryStructure.ResultIdentificator.Unknown;
        }

        /// <summary>
        /// Uses ordinal, case-sensitive Contains, so "max 0.3" gives Unknown. MAX is checked first,
        /// so a text holding both words counts as MAX. A null text throws.
        /// </summary>
        private LimitType GetLimitTypeFromMeasurementLimit(string measurementLimit)
        {
            if (measurementLimit.Contains("MAX"))
            {
                return LimitType.MAX;
            }
            if (measurementLimit.Contains("MIN"))
            {
                return LimitType.MIN;
            }
            return LimitType.Unknown;
        }

        /// <summary>
        /// Replaces every occurrence of the word with a comparison sign, e.g. "MAX 0.3" becomes
        /// "&lt; 0.3" and "MIN 1.0" becomes "&gt; 1.0". The order of checks matches
        /// GetLimitTypeFromMeasurementLimit: when both words appear only MAX is replaced and MIN
        /// stays. Text with neither word comes back unchanged.
        /// </summary>
        public string TakeLimitWordOfMeasurementLimit(string measurementLimit)
        {
            if (measurementLimit.Contains("MAX"))
            {
                return measurementLimit.Replace("MAX", "<");
            }
            if (measurementLimit.Contains("MIN"))
            {
                return measurementLimit.Replace("MIN", ">");
            }
            return measurementLimit;
        }

        /// <summary>
        /// Picks one of the caller's two identificators by the limit word. Example: MaxResult
        /// RPE_RPE_Max, MinResult RPE_RPE_Min and text "MAX 0.3" give RPE_RPE_Max. Text without MAX
        /// or MIN gives Unknown whatever pair was passed, so the pair only matters once a limit
        /// word is present.
        /// </summary>
        public MemoryStructure.ResultIdentificator GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator MaxResult, MemoryStructure.ResultIdentificator MinResult, string measurementLimit)
        {

            switch (GetLimitTypeFromMeasurementLimit(measurementLimit))
            {
                case LimitType.MAX:
                    return MaxResult;
                case LimitType.MIN:
                    return MinResult;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }



        /// <summary>
        /// Maps a TestType and its limit text to the identificator under which the limit is stored.
        /// Most cases pass a Max/Min pair to GetResultIdentificatorInReferenceToLimit; example:
        /// RISO with "MIN 1.0" gives RISO_RISO_Min. VisualInspection and the default return Unknown
        /// directly, and the logging cases break to the Unknown return after the switch. Unlike the
        /// result mapping, this method is not virtual.
        /// </summary>
        public MemoryStructure.ResultIdentificator ParseMeasurementLimit(MemoryStructure.TestType testName, string measurementLimit)
        {

            switch (testName)
            {
                case MemoryStructure.TestType.VisualInspection:
                    return MemoryStructure.ResultIdentificator.Unknown;
                case MemoryStructure.TestType.RPE:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.RPE_RPE_Max, MemoryStructure.ResultIdentificator.RPE_RPE_Min, measurementLimit);
                case MemoryStructure.TestType.RINS:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.RINS_RINS_Max, MemoryStructure.ResultIdentificator.RINS_RINS_Min, measurementLimit);
                case MemoryStructure.TestType.ISUB:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.ISUB_ISUB_Max, MemoryStructure.ResultIdentificator.ISUB_ISUB_Min, measurementLimit);
                case MemoryStructure.TestType.FunctionalTest:
                    // Like each logging case below, this breaks without reading the limit text and
                    // ends at the Unknown return after the switch.
                    CommunicationLogger.LogInfo("FunctionalTest is not definied at BaseBRITELINParser.ParseMeasurementLimit");
                    break;
                case MemoryStructure.TestType.ContinuityTest:
                    CommunicationLogger.LogInfo("ContinuityTest is not definied at BaseBRITELINParser.ParseMeasurementLimit");
                    break;
                case MemoryStructure.TestType.HVTest:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.HVTest_HVTest_Max, MemoryStructure.ResultIdentificator.HVTest_HVTest_Min, measurementLimit);
                case MemoryStructure.TestType.IA:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.IA_IA_Max, MemoryStructure.ResultIdentificator.IA_IA_Min, measurementLimit);
                case MemoryStructure.TestType.IAP:
                    // Returns one fixed identificator without reading the text, so even a limit
                    // with neither MAX nor MIN gives IAP_Limit instead of Unknown.
                    return MemoryStructure.ResultIdentificator.IAP_Limit;
                case MemoryStructure.TestType.IB:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.IB_IB_Max, MemoryStructure.ResultIdentificator.IB_IB_Min, measurementLimit);
                case MemoryStructure.TestType.ICLAMP:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.ICLAMP_ICLAMP_Max, MemoryStructure.ResultIdentificator.ICLAMP_ICLAMP_Min, measurementLimit);
                case MemoryStructure.TestType.IZANGE:
                    CommunicationLogger.LogInfo("IZANGE is not definied at BaseBRITELINParser.ParseMeasurementLimit");
                    break;
                case MemoryStructure.TestType.IDELTA:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.IDELTA_IDELTA_Max, MemoryStructure.ResultIdentificator.IDELTA_IDELTA_Min, measurementLimit);
                case MemoryStructure.TestType.IDN_ta:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.IDN_ta_ta_Max, MemoryStructure.ResultIdentificator.IDN_ta_ta_Min, measurementLimit);
                case MemoryStructure.TestType.IDN_UIDN:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.IDN_UIDN_UIDN_Max, MemoryStructure.ResultIdentificator.IDN_UIDN_UIDN_Min, measurementLimit);
                case MemoryStructure.TestType.IE:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.IE_rms_Max, MemoryStructure.ResultIdentificator.IE_rms_Min, measurementLimit);
                case MemoryStructure.TestType.IF_ID:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.IF_ID_ID_Max, MemoryStructure.ResultIdentificator.IF_ID_ID_Min, measurementLimit);
                case MemoryStructure.TestType.IF_UIDN:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.IF_UIDN_UIDN_Max, MemoryStructure.ResultIdentificator.IF_UIDN_UIDN_Min, measurementLimit);
                case MemoryStructure.TestType.IL:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.IL_IL_Max, MemoryStructure.ResultIdentificator.IL_IL_Max, measurementLimit);
                case MemoryStructure.TestType.ILC:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.ILC_ILC_Max, MemoryStructure.ResultIdentificator.ILC_ILC_Max, measurementLimit);
                case MemoryStructure.TestType.IMD:
                    CommunicationLogger.LogInfo("IMD is not definied at BaseBRITELINParser.ParseMeasurementLimit");
                    break;
                case MemoryStructure.TestType.IP:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.IP_rms_Max, MemoryStructure.ResultIdentificator.IP_rms_Min, measurementLimit);
                case MemoryStructure.TestType.IPA:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.IPA_IPA_Max, MemoryStructure.ResultIdentificator.IPA_IPA_Min, measurementLimit);
                case MemoryStructure.TestType.IPE:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.IPE_IPE_Max, MemoryStructure.ResultIdentificator.IPE_IPE_Min, measurementLimit);
                case MemoryStructure.TestType.IPL:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.IPL_IPL_Max, MemoryStructure.ResultIdentificator.IPL_IPL_Max, measurementLimit);
                case MemoryStructure.TestType.IT:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.IT_rms_Max, MemoryStructure.ResultIdentificator.IT_rms_Min, measurementLimit);
                case MemoryStructure.TestType.PRCD:
                    CommunicationLogger.LogInfo("PRCD is not definied at BaseBRITELINParser.ParseMeasurementLimit");
                    break;
                case MemoryStructure.TestType.PVtest:
                    CommunicationLogger.LogInfo("PVtest is not definied at BaseBRITELINParser.ParseMeasurementLimit");
                    break;
                case MemoryStructure.TestType.RCM_ta:
                    CommunicationLogger.LogInfo("RCM_ta is not definied at BaseBRITELINParser.ParseMeasurementLimit");
                    break;
                case MemoryStructure.TestType.RCM_UIDN:
                    CommunicationLogger.LogInfo("RCM_UIDN is not definied at BaseBRITELINParser.ParseMeasurementLimit");
                    break;
                case MemoryStructure.TestType.RE:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.RE_RE_Max, MemoryStructure.ResultIdentificator.RE_RE_Min, measurementLimit);
                case MemoryStructure.TestType.RE_BAT:
                    CommunicationLogger.LogInfo("RE_BAT is not definied at BaseBRITELINParser.ParseMeasurementLimit");
                    break;
                case MemoryStructure.TestType.RE_RHO:
                    CommunicationLogger.LogInfo("RE_RHO is not definied at BaseBRITELINParser.ParseMeasurementLimit");
                    break;
                case MemoryStructure.TestType.REISO:
                    CommunicationLogger.LogInfo("REISO is not definied at BaseBRITELINParser.ParseMeasurementLimit");
                    break;
                case MemoryStructure.TestType.RISO:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.RISO_RISO_Max, MemoryStructure.ResultIdentificator.RISO_RISO_Min, measurementLimit);
                case MemoryStructure.TestType.RLNS:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.RLNS_RLNS_Max, MemoryStructure.ResultIdentificator.RLNS_RLNS_Min, measurementLimit);
                case MemoryStructure.TestType.RLO:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.RLO_RLO_Max, MemoryStructure.ResultIdentificator.RLO_RLO_Min, measurementLimit);
                case MemoryStructure.TestType.RPEDELTA:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.RPEDELTA_RPEDELTA_Max, MemoryStructure.ResultIdentificator.RPEDELTA_RPEDELTA_Min, measurementLimit);
                case MemoryStructure.TestType.RSPE:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.RSPE_RSPE_Max, MemoryStructure.ResultIdentificator.RSPE_RSPE_Min, measurementLimit);
                case MemoryStructure.TestType.U:
                    CommunicationLogger.LogInfo("U is not definied at BaseBRITELINParser.ParseMeasurementLimit");
                    break;
                case MemoryStructure.TestType.UISO:
                    CommunicationLogger.LogInfo("UISO is not definied at BaseBRITELINParser.ParseMeasurementLimit");
                    break;
                case MemoryStructure.TestType.URES:
                    // For URES, as for IL, ILC and IPL, a MIN limit is also stored under the Max
                    // identificator, not under the measured value's one.
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.URES_URES_Max, MemoryStructure.ResultIdentificator.URES_URES_Max, measurementLimit);
                case MemoryStructure.TestType.ZAEHLER:
                    CommunicationLogger.LogInfo("ZAEHLER is not definied at BaseBRITELINParser.ParseMeasurementLimit");
                    break;
                case MemoryStructure.TestType.ZLN_dU:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.ZLN_dU_dU_Max, MemoryStructure.ResultIdentificator.ZLN_dU_dU_Min, measurementLimit);
                case MemoryStructure.TestType.ZLN_IK:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.ZLN_IK_IK_Max, MemoryStructure.ResultIdentificator.ZLN_IK_IK_Min, measurementLimit);
                case MemoryStructure.TestType.ZLPE:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.ZLPE_ZLPE_Max, MemoryStructure.ResultIdentificator.ZLPE_ZLPE_Min, measurementLimit);
                case MemoryStructure.TestType.ZST:
                    return GetResultIdentificatorInReferenceToLimit(MemoryStructure.ResultIdentificator.ZST_ZST_Max, MemoryStructure.ResultIdentificator.ZST_ZST_Min, measurementLimit);
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
            // Reached only by the cases that log and break.
            return MemoryStructure.ResultIdentificator.Unknown;
        }

    }
}
