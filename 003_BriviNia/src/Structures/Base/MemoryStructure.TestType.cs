/*
 * Lists the kinds of test a memory structure can hold, each with an explicit integer value.
 * Unknown is -1, and the other members run without gaps from 0 to 84.
 */
namespace BriviNia.Structures.Base
{
    /// <summary>
    /// Represent the full memory structure of the Meter (where measurement and customer objects are stored)
    /// </summary>
    public partial class MemoryStructure
    {
        /// <summary>
        /// Member names are matched as text. GMSTsmartParser turns a measurement's Type attribute
        /// into a member with Enum.Parse and builds ResultIdentificator names from the member name,
        /// so renaming a member changes which files parse. Because the values are explicit,
        /// reordering members keeps their numbers.
        /// </summary>
        public enum TestType
        {
            /// <summary>
            /// An unassigned TestType field holds 0, which is IDN_UIDN, not Unknown.
            /// </summary>
            Unknown = -1,
           /// <summary>
           /// GMSTsmartParser splits these four names at their single underscore to build
           /// identificator names; other underscored names such as ZLN_IK are not handled that way.
           /// </summary>
           IDN_UIDN = 0,
            IDN_ta = 1,
            IF_UIDN = 2,
            IF_ID = 3,
            ICLAMP = 4,
            ZLPE = 5,
            ZLN_IK = 6,
            ZLN_dU = 7,
            RE = 8,
            METER = 9,
            RE_BAT = 10,
            RE_RHO = 11,
            RSPE = 12,
            RLNS = 13,
            RLO = 14,
            RINS = 15,
            RISO = 16,
            REISO = 17,
            IB = 18,
            IE = 19,
            IEHC = 20,
            IEH = 21,
            IEPC = 22,
            IPL = 23,
            IPA = 24,
            IRC = 25,
            ILC = 26,
            IDELTA = 27,
            RPE = 28,
            RPEDELTA = 29,
            IPE = 30,
            IT = 31,
            IAP = 32,
            HVTest = 33,
            U = 34,
            IA = 35,
            IP = 36,
            IZANGE = 37,
            ISUB = 38,
            ZST = 39,
            ZAEHLER = 40,
            IMD = 41,
            IL = 42,
            URES = 43,
            RCM_UIDN =  44,
            RCM_ta = 45,
            VisualInspection = 46,
            FunctionalTest = 47,
            ContinuityTest = 48,
            DefibrillatorTest = 49,
            PacemakerTest = 50,
            REINS = 51,
            UINS = 52,
            ChargingStation = 53,
            NSRConfiguration = 54,
            ArrhythmiaConfiguration = 55,
            PacemakerConfiguration = 56,
            PerformanceWaveformConfiguration = 57,
            RespirationConfiguration = 58,
            Temperature = 59,
            TrainingConfiguration = 60,
            FetalConfiguration = 61,
            CardiacConfiguration = 62,
            BloodPressureConfiguration = 63,
            SmanualConfiguration = 64,
            SautoConfiguration = 65,
            RFMeasureParameters =66,
            CQMParameters = 67,
            RFLeakage = 68,
            MeterReading = 69,
            PVtest = 70,
            PRCD = 71,
            UISO = 72,
            RCONT = 73,
            BURNRISO = 74,
            DDRISO = 75,
            SV1RISO = 76,
            SV2RISO = 77,
            SV3RISO = 78,
            SV4RISO = 79,
            SV5RISO = 80,
            Configuration = 81,
            TestVoltage = 82,
            // Replacement current trip and terminal load tests, named by the 005 export.
            TEST_STROM_ERSATZAUSLOESUNG = 83,
            TEST_KLEMMENBELASTUNG = 84

        }
    }
}
