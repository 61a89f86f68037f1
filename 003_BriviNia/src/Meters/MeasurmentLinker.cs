/*
 * Maps measurement, setting and result entries, given as strings or XmlNodes, onto the TestType
 * and ResultIdentificator enums in MemoryStructure. The constructor loads an embedded XML
 * selection list, keeps the SELECTIONLIST element whose id is "25", and creates a Profitest
 * FieldIdLinker; the lookup methods share both. A test type comes either from matching a
 * measurement number against that list's children or from the id and txt attributes of a
 * measurement node, with the linker tried before enum-name parsing. The result lookups take a
 * TestType, so a GetTestType overload supplies it first, and Dispose drops the XML references that
 * the string overload of GetTestType reads.
 */
using System;
using System.IO;
using System.Xml;
using BriviNia.Structures.Base;
using BriviNia.Meters.Parsers;
namespace BriviNia.Meters
{
    /// <summary>
    /// Turns a test type plus a setting's selection-list number, or a test type plus a result node,
    /// into one ResultIdentificator, returning Unknown rather than throwing whenever no mapping
    /// applies. Everything except GetTestType(string) also works without the loaded selection list,
    /// because those paths use only the linker and enum parsing.
    /// </summary>
    class MeasurmentLinker : IDisposable
    {
        /// <summary>
        /// Holds the whole parsed resource document. _measrumentNode points into it, so it is kept
        /// for as long as that node is used.
        /// </summary>
        XmlDocument _fieldSet;
        /// <summary>
        /// The SELECTIONLIST element chosen in the constructor. Its children are expected to carry
        /// "id" and "txt" attributes. It stays null when no element matches, and Dispose also sets
        /// it to null.
        /// </summary>
        XmlNode _measrumentNode;
        /// <summary>
        /// Created for the Profitest meter model. It is asked first in both GetTestType(XmlNode)
        /// and GetResultIdentificatorForResult, before any enum-name parsing.
        /// </summary>
        FieldIdLinker _profitestLinker;
        /// <summary>
        /// Loading happens eagerly, so any failure to find or parse the resource surfaces here as
        /// an exception rather than on the first lookup.
        /// </summary>
        public MeasurmentLinker()
        {
            _fieldSet = new XmlDocument();
            // The embedded resource is looked up in the assembly that contains this class, so the
            // XML must be compiled into the same assembly.
            System.Reflection.Assembly compilationAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            // Manifest resource names are matched exactly and case-sensitively, so renaming the
            // file, its folder or the default namespace changes the name this string must hold.
            string resourcePath = "BriviNia.Meters.Profitest.SelectionList.xml";
            using (Stream stream = compilationAssembly.GetManifestResourceStream(resourcePath))
            {
                // The stream is disposed by the using block once the document has been read into
                // memory, so nothing stays open afterwards.
                _fieldSet.Load(stream);
                // Only the direct children of the first child of the document's second top-level
                // node are searched. A resource with a different nesting will not find the list,
                // or will throw when one of those indexes is out of range.
                foreach (XmlNode node in _fieldSet.ChildNodes[1].ChildNodes[0].ChildNodes)
                {
                   
                    // The Name check runs first and short-circuits, which keeps comment and text
                    // nodes, whose Attributes is null, away from the attribute lookup. A
                    // SELECTIONLIST that has attributes but no id would throw on .Value.
                    if (node.Name == "SELECTIONLIST" && node.Attributes.Count > 0 && node.Attributes["id"].Value == "25")
                    {
                        _measrumentNode = node;
                        // The first matching element wins, and later SELECTIONLIST elements with
                        // the same id are ignored.
                        break;
                    }
                }
            }
            // The linker is created after the XML has loaded, so if the resource load throws, no
            // linker is built.
            _profitestLinker = new FieldIdLinker(Meter.MeterModel.Profitest);
        }

        /// <summary>
        /// Resolves a measurement number to a TestType by scanning the chosen selection list. Ids
        /// are compared as exact, case-sensitive strings, so "07" does not match "7". Every child
        /// visited must have an "id" attribute. This overload needs the constructor to have found
        /// the list and Dispose not to have run, because it reads _measrumentNode.
        /// </summary>
        public MemoryStructure.TestType GetTestType(string measurmentNo)
        {
            foreach (object ob in _measrumentNode.ChildNodes)
            {
                XmlNode node = (XmlNode)ob;
                // The inner loop does the matching and returning, so the first child whose id
                // equals measurmentNo decides the result. When nothing matches, both loops run to
                // the end and the method falls through to Unknown.
                foreach (XmlNode node1 in _measrumentNode.ChildNodes)
                {
                    if (node1.Attributes["id"].Value == measurmentNo)
                    {
                        // Hyphens become underscores so the text can match an enum member name; a
                        // txt of "ZLN-IK" becomes "ZLN_IK". The matching child must also have a
                        // "txt" attribute.
                        string value = node1.Attributes["txt"].Value.Replace('-', '_');
                        // Checking IsDefined first means text that is not an exact member name,
                        // including a numeric string, gives Unknown instead of an exception or an
                        // arbitrary numeric enum value.
                        if(Enum.IsDefined(typeof(MemoryStructure.TestType), value) == false)
                        {
                            return MemoryStructure.TestType.Unknown;
                        }
                        return (MemoryStructure.TestType)Enum.Parse(typeof(MemoryStructure.TestType), value);
                    }
                }
            }
            return MemoryStructure.TestType.Unknown;
        }
        /// <summary>
        /// Unlike GetTestType(string), this helper does not replace hyphens, so it accepts only
        /// exact member names. A null Value makes Enum.IsDefined throw, and the catch turns that
        /// into Unknown.
        /// </summary>
        private MemoryStructure.TestType TryParseTestType(string Value)
        {
            try
            {
                // Enum.Parse also accepts numeric strings, so only defined member names are
                // parsed. A value such as "3" therefore gives Unknown.
                if (!Enum.IsDefined(typeof(MemoryStructure.TestType), Value))
                {
                    return MemoryStructure.TestType.Unknown;
                }
                return (MemoryStructure.TestType)Enum.Parse(typeof(MemoryStructure.TestType), Value);
            }
            catch
            {
                return MemoryStructure.TestType.Unknown;
            }
        }
        /// <summary>
        /// Tries four sources in a fixed order and returns the first result that is not Unknown:
        /// the linker with the id, an enum-name parse of the id, the linker with the txt, and an
        /// enum-name parse of the txt. The node must carry both "id" and "txt" attributes whenever
        /// the earlier steps fail, otherwise .Value on a missing attribute throws.
        /// </summary>
        public MemoryStructure.TestType GetTestType(XmlNode measurmentNode)
        {
            // The initial Unknown is overwritten straight away by the linker call. It only fixes
            // the variable's type.
            MemoryStructure.TestType value = MemoryStructure.TestType.Unknown;
            value = _profitestLinker.GetMeasurementType(measurmentNode.Attributes["id"].Value);
            if(value != MemoryStructure.TestType.Unknown)
            {
                return value;
            }
            // A purely numeric id that the linker did not know gives Unknown here, so "txt" is
            // consulted next.
            value = TryParseTestType(measurmentNode.Attributes["id"].Value);
            if (value != MemoryStructure.TestType.Unknown)
            {
                return value;
            }
            // The txt is passed to the linker as it stands, with hyphens kept, just as the id was.
            value = _profitestLinker.GetMeasurementType(measurmentNode.Attributes["txt"].Value);
            if (value != MemoryStructure.TestType.Unknown)
            {
                return value;
            }
            // The txt is parsed without any hyphen replacement, so a txt such as "ZLN-IK" reaches
            // Unknown here unless the linker above recognised it.
            value = TryParseTestType(measurmentNode.Attributes["txt"].Value);
            if (value != MemoryStructure.TestType.Unknown)
            {
                return value;
            }
            return MemoryStructure.TestType.Unknown;
        }

        /// <summary>
        /// Maps a setting's selection-list number to the identifier for that setting under the
        /// given test type. For example, "3" with IDN_ta goes through ParseRCDType and gives
        /// IDN_ta_RCDType, while "abc" gives Unknown without reaching the switch.
        /// </summary>
        public MemoryStructure.ResultIdentificator GetResultIdentificatorForParameter(MemoryStructure.TestType type, string selectionListNo)
        {
            int nodeId = -1;
            // Int32.TryParse uses the default integer style and the current culture, so
            // surrounding whitespace and a leading sign are accepted: " 5" parses to 5 and "-1"
            // parses to -1. A negative number then falls to the default case and gives Unknown.
            // Null, empty text or a value outside the int range fail here.
            bool success = Int32.TryParse(selectionListNo, out nodeId);
            if (!success)
            {
                return MemoryStructure.ResultIdentificator.Unknown;
            }
            return ParseResultId(type, nodeId);
        }

        /// <summary>
        /// Two-level dispatch: the id picks a setting kind, and a helper then picks the identifier
        /// for that kind under the test type. For example, id 6 with RE gives RE_TouchVoltage, but
        /// id 6 with RLO gives Unknown, because ParseTouchVoltage lists no RLO case. Ids missing
        /// from the switch give Unknown.
        /// </summary>
        private static MemoryStructure.ResultIdentificator ParseResultId(MemoryStructure.TestType type, int id)
        {
            switch (id)
            {
                case 0: // in (Freigabe-In)
                    return ParseReleaseIN(type);
                case 1: // B (RCD-Charakteristik)
                    return ParseRCDCharacteristic(type);
                case 2: // IN (Nennstrom)
                    return ParseIN(type);
                case 3: // RCD      /* RCD Typ */
                    return ParseRCDType(type);
                case 4: // I         /* RCD Ausloesestrom: selbe Eintragung ist bei den I oder IDN addressiert */
                    return ParseRCDTriggerType(type);
                case 5: // ID1       /* RCD Zeitfaktor: selbe Eintragung ist bei den I oder IDN addressiert */
                    return ParseIDNMarker(type);
                case 6: // UL        /* Ber.Beruehrungsspannung */
                    return ParseTouchVoltage(type);
                case 7:
                    return ParseRCDIN(type);
                case 8:
                    return  ParseCharacteristic(type);
                case 9:
                    return ParseCableType(type);
                case 10:
                    return ParseCrossSection(type);
                case 11:
                    return ParseCableCount(type);
                case 12:
                    return ParseWaveCycle(type);
                case 13:
                    return ParsePlug(type); 
                // Ids 35 and 14 share the grounding-range mapping, so both give the same
                // identifier for a given test type.
                case 35:
                case 14:
                    return ParseGroundingRange(type);
                case 15:
                    return ParseGroundingLenght(type);
                // Ids 47, 34 and 16 all resolve through ParseGroundingType.
                case 47:
                case 34:
                case 16:
                    return ParseGroundingType(type);
                case 17:
                    return ParseOffsetMode(type);
                case 18:
                    return ParsePolarization(type);
                case 19:
                    return ParseUN(type);
                case 20:
                    // Id 20 gives Circuit whatever the test type is, unlike most ids, whose result
                    // depends on the type.
                    return MemoryStructure.ResultIdentificator.Circuit;
                case 21:
                    return ParseMethod(type);
                // Id 38 reuses the same offset-mode mapping as id 17.
                case 38:
                    return ParseOffsetMode(type);
                case 42: return ParseMainsType(type);
                case 43: return ParseClampSensor(type);
                case 44: return ParseType(type);
                // Ids 48 and 54 both resolve through ParseWave.
                case 48:
                case 54:
                    return ParseWave(type);
                case 56:
                    return ParseILimit(type);
                case 70:
                case 71:
                case 72:
                case 78:
                    // Ids 70, 71, 72 and 78 give Circuit for every test type, the same as id 20.
                    return MemoryStructure.ResultIdentificator.Circuit;
                case 76:
                    return ParseCurrentLeakRange(type);
                case 79:
                    return ParseRLPEPercent(type);
                case 82:
                    return ParseIDNFactor(type);
                // Ids 83 and 84 reuse the plug mapping of id 13.
                case 83:
                case 84:
                    return ParsePlug(type);
                case 85:
                    return ParseMode(type);
                case 96:
                    return ParseChargingStation(type);
                case 97:
                    return ParsePhase(type);
                case 98:
                // Ids 98, 99 and 100 all go to ParseState, so they give the same identifier,
                // State, for PRCD.
                case 99:
                case 100:
                    return ParseState(type);
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// Each Parse helper below follows the same pattern: a switch over the test types that have
        /// this setting, with every other type giving Unknown. Here only RISO has an I-limit
        /// identifier.
        /// </summary>
        private static MemoryStructure.ResultIdentificator ParseILimit(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.RISO:
                    return MemoryStructure.ResultIdentificator.RISO_I_Limit;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// IF_UIDN is listed alongside the three RE variants, so ids 48 and 54 resolve for all four
        /// of these types.
        /// </summary>
        private static MemoryStructure.ResultIdentificator ParseWave(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.IF_UIDN:
                    return MemoryStructure.ResultIdentificator.IF_UIDN_Wave;
                case MemoryStructure.TestType.RE:
                    return MemoryStructure.ResultIdentificator.RE_Wave;
                case MemoryStructure.TestType.RE_BAT:
                    return MemoryStructure.ResultIdentificator.RE_BAT_Wave;
                case MemoryStructure.TestType.RE_RHO:
                    return MemoryStructure.ResultIdentificator.RE_RHO_Wave;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        private static MemoryStructure.ResultIdentificator ParseType(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.U:
                    return MemoryStructure.ResultIdentificator.U_Type;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// Covers the three RE variants plus IZANGE and ICLAMP. Any other test type given id 43
        /// yields Unknown.
        /// </summary>
        private static MemoryStructure.ResultIdentificator ParseClampSensor(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.RE:
                    return MemoryStructure.ResultIdentificator.RE_ClampSensor;
                case MemoryStructure.TestType.RE_BAT:
                    return MemoryStructure.ResultIdentificator.RE_BAT_ClampSensor;
                case MemoryStructure.TestType.RE_RHO:
                    return MemoryStructure.ResultIdentificator.RE_RHO_ClampSensor;
                case MemoryStructure.TestType.IZANGE:
                    return MemoryStructure.ResultIdentificator.IZANGE_ClampSensor;
                case MemoryStructure.TestType.ICLAMP:
                    return MemoryStructure.ResultIdentificator.ICLAMP_ClampSensor;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// IF_ID and RE are mapped here, but RE_BAT and RE_RHO are not, so id 42 with those two
        /// types gives Unknown.
        /// </summary>
        private static MemoryStructure.ResultIdentificator ParseMainsType(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.IDN_UIDN:
                    return MemoryStructure.ResultIdentificator.IDN_UIDN_MainsType;
                case MemoryStructure.TestType.IDN_ta:
                    return MemoryStructure.ResultIdentificator.IDN_ta_MainsType;
                case MemoryStructure.TestType.IF_UIDN:
                    return MemoryStructure.ResultIdentificator.IF_UIDN_MainsType;
                case MemoryStructure.TestType.IF_ID:
                    return MemoryStructure.ResultIdentificator.IF_ID_MainsType;
                case MemoryStructure.TestType.RE:
                    return MemoryStructure.ResultIdentificator.RE_MainsType;
                case MemoryStructure.TestType.RCM_UIDN:
                    return MemoryStructure.ResultIdentificator.RCM_UIDN_MainsType;
                case MemoryStructure.TestType.RCM_ta:
                    return MemoryStructure.ResultIdentificator.RCM_ta_MainsType;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// Only PRCD resolves. The identifier State is shared and carries no test-type prefix.
        /// </summary>
        private static MemoryStructure.ResultIdentificator ParseState(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.PRCD:
                    return MemoryStructure.ResultIdentificator.State;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// As with ParseState, only PRCD resolves, and it gives the shared identifier Phase.
        /// </summary>
        private static MemoryStructure.ResultIdentificator ParsePhase(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.PRCD:
                    return MemoryStructure.ResultIdentificator.Phase;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        private static MemoryStructure.ResultIdentificator ParseChargingStation(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.ChargingStation:
                    return MemoryStructure.ResultIdentificator.ChargingStation_ChargingStation;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// Only IMD has a mode identifier, so id 85 with any other type gives Unknown.
        /// </summary>
        private static MemoryStructure.ResultIdentificator ParseMode(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.IMD:
                    return MemoryStructure.ResultIdentificator.IMD_Mode;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// Only the two RCM test types have an IDN factor, so id 82 resolves for RCM_UIDN and
        /// RCM_ta alone.
        /// </summary>
        private static MemoryStructure.ResultIdentificator ParseIDNFactor(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.RCM_UIDN:
                    return MemoryStructure.ResultIdentificator.RCM_UIDN_IDN_Factor;
                case MemoryStructure.TestType.RCM_ta:
                    return MemoryStructure.ResultIdentificator.RCM_ta_IDN_Factor;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        private static MemoryStructure.ResultIdentificator ParseRLPEPercent(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.IMD:
                    return MemoryStructure.ResultIdentificator.IMD_RLPE_Percent;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// Id 76 resolves only for IL and gives IL_CurrentLeakRange.
        /// </summary>
        private static MemoryStructure.ResultIdentificator ParseCurrentLeakRange(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.IL:
                    return MemoryStructure.ResultIdentificator.IL_CurrentLeakRange;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// The same three insulation test types are covered here and in ParseUN, so ids 19 and 21
        /// resolve for exactly the same types.
        /// </summary>
        private static MemoryStructure.ResultIdentificator ParseMethod(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.RISO:
                    return MemoryStructure.ResultIdentificator.RISO_METHOD;
                case MemoryStructure.TestType.REISO:
                    return MemoryStructure.ResultIdentificator.REISO_METHOD;
                case MemoryStructure.TestType.UISO:
                    return MemoryStructure.ResultIdentificator.UISO_METHOD;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        private static MemoryStructure.ResultIdentificator ParseUN(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.RISO:
                    return MemoryStructure.ResultIdentificator.RISO_UN;
                case MemoryStructure.TestType.REISO:
                    return MemoryStructure.ResultIdentificator.REISO_UN;
                case MemoryStructure.TestType.UISO:
                    return MemoryStructure.ResultIdentificator.UISO_UN;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        private static MemoryStructure.ResultIdentificator ParsePolarization(MemoryStructure.TestType type)
        {
            switch(type)
            {
                case MemoryStructure.TestType.RLO:
                    return MemoryStructure.ResultIdentificator.RLO_Polarization;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// The first switch has no default, so any type it does not list falls through to the
        /// second switch. ZLN_dU, ZLN_IK and RLO resolve, and everything else gives Unknown.
        /// </summary>
        private static MemoryStructure.ResultIdentificator ParseOffsetMode(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.ZLN_dU:
                    return MemoryStructure.ResultIdentificator.ZLN_dU_OffsetMode;
                case MemoryStructure.TestType.ZLN_IK:
                    return MemoryStructure.ResultIdentificator.ZLN_IK_OffsetMode;
            }
            switch (type)
            {
                case MemoryStructure.TestType.RLO:
                    return MemoryStructure.ResultIdentificator.RLO_OffsetMode;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// This is the widest mapping: nine test types across the RE, IDN, IF and RCM groups. It
        /// serves ids 16, 34 and 47.
        /// </summary>
        private static MemoryStructure.ResultIdentificator ParseGroundingType(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.RE:
                    return MemoryStructure.ResultIdentificator.RE_GroundingType;
                case MemoryStructure.TestType.RE_BAT:
                    return MemoryStructure.ResultIdentificator.RE_BAT_GroundingType;
                case MemoryStructure.TestType.RE_RHO:
                    return MemoryStructure.ResultIdentificator.RE_RHO_GroundingType;
                case MemoryStructure.TestType.IDN_UIDN:
                    return MemoryStructure.ResultIdentificator.IDN_UIDN_GroundingType;
                case MemoryStructure.TestType.IDN_ta:
                    return MemoryStructure.ResultIdentificator.IDN_ta_GroundingType;
                case MemoryStructure.TestType.IF_UIDN:
                    return MemoryStructure.ResultIdentificator.IF_UIDN_GroundingType;
                case MemoryStructure.TestType.IF_ID:
                    return MemoryStructure.ResultIdentificator.IF_ID_GroundingType;
                case MemoryStructure.TestType.RCM_UIDN:
                    return MemoryStructure.ResultIdentificator.RCM_UIDN_GroundingType;
                case MemoryStructure.TestType.RCM_ta:
                    return MemoryStructure.ResultIdentificator.RCM_ta_GroundingType;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// Only RE_RHO has a grounding length, so id 15 gives Unknown for RE and RE_BAT.
        /// </summary>
        private static MemoryStructure.ResultIdentificator ParseGroundingLenght(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.RE_RHO:
                    return MemoryStructure.ResultIdentificator.RE_RHO_GroundingLenght;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        private static MemoryStructure.ResultIdentificator ParseGroundingRange(MemoryStructure.TestType type)
        { 
            switch (type)
            {
                case MemoryStructure.TestType.RE:
                    return MemoryStructure.ResultIdentificator.RE_GroundingRange;
                case MemoryStructure.TestType.RE_BAT:
                    return MemoryStructure.ResultIdentificator.RE_BAT_GroundingRange;
                case MemoryStructure.TestType.RE_RHO:
                    return MemoryStructure.ResultIdentificator.RE_RHO_GroundingRange;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// Serves ids 13, 83 and 84. All three give the same identifier for a given type, so they
        /// cannot be told apart by the result.
        /// </summary>
        private static MemoryStructure.ResultIdentificator ParsePlug(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.ZLN_IK:
                    return MemoryStructure.ResultIdentificator.ZLN_IK_Plug;
                case MemoryStructure.TestType.ZLN_dU:
                    return MemoryStructure.ResultIdentificator.ZLN_dU_Plug;
                case MemoryStructure.TestType.U:
                    return MemoryStructure.ResultIdentificator.U_Plug;
                case MemoryStructure.TestType.ZLPE:
                    return MemoryStructure.ResultIdentificator.ZLPE_Plug;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        private static MemoryStructure.ResultIdentificator ParseWaveCycle(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.ZLPE:
                    return MemoryStructure.ResultIdentificator.ZLPE_WaveCycle;
                case MemoryStructure.TestType.ZLN_IK:
                    return MemoryStructure.ResultIdentificator.ZLN_IK_WaveCycle;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        private static MemoryStructure.ResultIdentificator ParseCableCount(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.ZLPE:
                    return MemoryStructure.ResultIdentificator.ZLPE_CableCount;
                case MemoryStructure.TestType.ZLN_IK:
                    return MemoryStructure.ResultIdentificator.ZLN_IK_CableCount;
                case MemoryStructure.TestType.ZLN_dU:
                    return MemoryStructure.ResultIdentificator.ZLN_dU_CableCount;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// Three test types share the single identifier CrossSection, so the result does not show
        /// which test type it came from.
        /// </summary>
        private static MemoryStructure.ResultIdentificator ParseCrossSection(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.IDN_UIDN:
                case MemoryStructure.TestType.IDN_ta:
                case MemoryStructure.TestType.IF_UIDN:
                    return MemoryStructure.ResultIdentificator.CrossSection;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        private static MemoryStructure.ResultIdentificator ParseCableType(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.ZLPE:
                    return MemoryStructure.ResultIdentificator.ZLPE_CableType;
                case MemoryStructure.TestType.ZLN_IK:
                    return MemoryStructure.ResultIdentificator.ZLN_IK_CableType;
                case MemoryStructure.TestType.ZLN_dU:
                    return MemoryStructure.ResultIdentificator.ZLN_dU_CableType;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// Id 8 maps only for the three loop-impedance types, ZLPE, ZLN_IK and ZLN_dU.
        /// </summary>
        private static MemoryStructure.ResultIdentificator ParseCharacteristic(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.ZLPE:
                    return MemoryStructure.ResultIdentificator.ZLPE_Characteristic;
                case MemoryStructure.TestType.ZLN_IK:
                    return MemoryStructure.ResultIdentificator.ZLN_IK_Characteristic;
                case MemoryStructure.TestType.ZLN_dU:
                    return MemoryStructure.ResultIdentificator.ZLN_dU_Characteristic;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// Despite the name, the cases cover the ZLPE and ZLN types, not the RCD types. The RCD
        /// nominal current goes through ParseIN for id 2.
        /// </summary>
        private static MemoryStructure.ResultIdentificator ParseRCDIN(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.ZLPE:
                    return MemoryStructure.ResultIdentificator.ZLPE_IN;
                case MemoryStructure.TestType.ZLN_IK:
                    return MemoryStructure.ResultIdentificator.ZLN_IK_IN;
                case MemoryStructure.TestType.ZLN_dU:
                    return MemoryStructure.ResultIdentificator.ZLN_dU_IN;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// Touch voltage mixes the RCD, ZLPE, RE and RCM types, but IF_ID is included while RE_BAT
        /// and RE_RHO are not.
        /// </summary>
        private static MemoryStructure.ResultIdentificator ParseTouchVoltage(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.IDN_UIDN:
                    return MemoryStructure.ResultIdentificator.IDN_UIDN_TouchVoltage;
                case MemoryStructure.TestType.IDN_ta:
                    return MemoryStructure.ResultIdentificator.IDN_ta_TouchVoltage;
                case MemoryStructure.TestType.IF_UIDN:
                    return MemoryStructure.ResultIdentificator.IF_UIDN_TouchVoltage;
                case MemoryStructure.TestType.IF_ID:
                    return MemoryStructure.ResultIdentificator.IF_ID_TouchVoltage;
                case MemoryStructure.TestType.ZLPE:
                    return MemoryStructure.ResultIdentificator.ZLPE_TouchVoltage;
                case MemoryStructure.TestType.RE:
                    return MemoryStructure.ResultIdentificator.RE_TouchVoltage;
                case MemoryStructure.TestType.RCM_UIDN:
                    return MemoryStructure.ResultIdentificator.RCM_UIDN_TouchVoltage;
                case MemoryStructure.TestType.RCM_ta:
                    return MemoryStructure.ResultIdentificator.RCM_ta_TouchVoltage;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// Id 5 resolves only for the IDN and IF types. The RCM types give Unknown here, although
        /// they do resolve for id 4.
        /// </summary>
        private static MemoryStructure.ResultIdentificator ParseIDNMarker(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.IDN_UIDN:
                    return MemoryStructure.ResultIdentificator.IDN_UIDN_IDNMarker;
                case MemoryStructure.TestType.IDN_ta:
                    return MemoryStructure.ResultIdentificator.IDN_ta_IDNMarker;
                case MemoryStructure.TestType.IF_UIDN:
                    return MemoryStructure.ResultIdentificator.IF_UIDN_IDNMarker;
                case MemoryStructure.TestType.IF_ID:
                    return MemoryStructure.ResultIdentificator.IF_ID_IDNMarker;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// Id 4 resolves for the IDN and RCM types, but the IF types give Unknown here.
        /// </summary>
        private static MemoryStructure.ResultIdentificator ParseRCDTriggerType(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.IDN_UIDN:
                    return MemoryStructure.ResultIdentificator.IDN_UIDN_RCDTriggerType;
                case MemoryStructure.TestType.IDN_ta:
                    return MemoryStructure.ResultIdentificator.IDN_ta_RCDTriggerType;
                case MemoryStructure.TestType.RCM_UIDN:
                    return MemoryStructure.ResultIdentificator.RCM_UIDN_RCDTriggerType;
                case MemoryStructure.TestType.RCM_ta:
                    return MemoryStructure.ResultIdentificator.RCM_ta_RCDTriggerType;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// The six types listed here, the IDN, IF and RCM pairs, are also the exact set used by
        /// ParseIN and ParseReleaseIN.
        /// </summary>
        private static MemoryStructure.ResultIdentificator ParseRCDType(MemoryStructure.TestType type)
        {
            switch(type)
            {
                case MemoryStructure.TestType.IDN_UIDN:
                    return MemoryStructure.ResultIdentificator.IDN_UIDN_RCDType;
                case MemoryStructure.TestType.IDN_ta:
                    return MemoryStructure.ResultIdentificator.IDN_ta_RCDType;
                case MemoryStructure.TestType.IF_UIDN:
                    return MemoryStructure.ResultIdentificator.IF_UIDN_RCDType;
                case MemoryStructure.TestType.IF_ID:
                    return MemoryStructure.ResultIdentificator.IF_ID_RCDType;
                case MemoryStructure.TestType.RCM_UIDN:
                    return MemoryStructure.ResultIdentificator.RCM_UIDN_RCDType;
                case MemoryStructure.TestType.RCM_ta:
                    return MemoryStructure.ResultIdentificator.RCM_ta_RCDType;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        private static MemoryStructure.ResultIdentificator ParseIN(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.IDN_UIDN:
                    return MemoryStructure.ResultIdentificator.IDN_UIDN_IN;
                case MemoryStructure.TestType.IDN_ta:
                    return MemoryStructure.ResultIdentificator.IDN_ta_IN;
                case MemoryStructure.TestType.IF_UIDN:
                    return MemoryStructure.ResultIdentificator.IF_UIDN_IN;
                case MemoryStructure.TestType.IF_ID:
                    return MemoryStructure.ResultIdentificator.IF_ID_IN;
                case MemoryStructure.TestType.RCM_UIDN:
                    return MemoryStructure.ResultIdentificator.RCM_UIDN_IN;
                case MemoryStructure.TestType.RCM_ta:
                    return MemoryStructure.ResultIdentificator.RCM_ta_IN;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        private static MemoryStructure.ResultIdentificator ParseRCDCharacteristic(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.IDN_UIDN:
                    return MemoryStructure.ResultIdentificator.IDN_UIDN_Characteristic;
                case MemoryStructure.TestType.IDN_ta:
                    return MemoryStructure.ResultIdentificator.IDN_ta_Characteristic;
                case MemoryStructure.TestType.IF_UIDN:
                    return MemoryStructure.ResultIdentificator.IF_UIDN_Characteristic;
                case MemoryStructure.TestType.IF_ID:
                    return MemoryStructure.ResultIdentificator.IF_ID_Characteristic;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        private static MemoryStructure.ResultIdentificator ParseReleaseIN(MemoryStructure.TestType type)
        {
            switch (type)
            {
                case MemoryStructure.TestType.IDN_UIDN:
                    return MemoryStructure.ResultIdentificator.IDN_UIDN_ReleaseIN;
                case MemoryStructure.TestType.IDN_ta:
                    return MemoryStructure.ResultIdentificator.IDN_ta_ReleaseIN;
                case MemoryStructure.TestType.IF_UIDN:
                    return MemoryStructure.ResultIdentificator.IF_UIDN_ReleaseIN;
                case MemoryStructure.TestType.IF_ID:
                    return MemoryStructure.ResultIdentificator.IF_ID_ReleaseIN;
                case MemoryStructure.TestType.RCM_UIDN:
                    return MemoryStructure.ResultIdentificator.RCM_UIDN_ReleaseIN;
                case MemoryStructure.TestType.RCM_ta:
                    return MemoryStructure.ResultIdentificator.RCM_ta_ReleaseIN;
                default:
                    return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// Hyphens are turned into underscores so device names fit enum member names. Any
        /// exception, including from a null Value, becomes Unknown. A numeric string parses to
        /// that enum value.
        /// </summary>
        public MemoryStructure.ResultIdentificator TryParseResultId(string Value)
        {
            try
            {
                return (MemoryStructure.ResultIdentificator)Enum.Parse(typeof(MemoryStructure.ResultIdentificator), Value.Replace('-', '_'));
            }
            catch
            {
                return MemoryStructure.ResultIdentificator.Unknown;
            }
        }
        /// <summary>
        /// Resolves a result node to an identifier in three stages: the linker with the node's
        /// "variable" attribute, then the enum member named "{type}_{variable}", then a fixed table
        /// keyed by the "resultno" attribute. For example, with type ZLPE and variable "U-S", the
        /// second stage tries "ZLPE_U_S".
        /// </summary>
        public MemoryStructure.ResultIdentificator GetResultIdentificatorForResult(MemoryStructure.TestType type, XmlNode resultNode)
        {
            // The node must have a "variable" attribute. Without one, .Value throws before any
            // lookup runs.
            string variableId = resultNode.Attributes["variable"].Value;
            MemoryStructure.ResultIdentificator value = _profitestLinker.GetResultId(type, variableId);
            if (value != MemoryStructure.ResultIdentificator.Unknown)
            {
                return value;
            }
            // The Profitest linker returned Unknown. From here on, value reflects only the
            // enum-name parse.
            if ((value = TryParseResultId(type.ToString() + "_" + variableId)) != MemoryStructure.ResultIdentificator.Unknown)
            {
                // The same name is parsed a second time, which gives the same identifier that the
                // condition above just produced.
                return TryParseResultId(type.ToString() + "_" + variableId);
            }
            int resultNo;
            // When "resultno" exists but is not an integer, the block is skipped and Unknown is
            // returned below. When the attribute is missing, .Value throws.
            if(value == MemoryStructure.ResultIdentificator.Unknown && Int32.TryParse(resultNode.Attributes["resultno"].Value, out resultNo))
            {
                switch(resultNo)
                {
                    // Each entry builds a name from the type and a fixed suffix, so the outcome
                    // still depends on that member existing. With type RE, resultno 4 tries
                    // "RE_RE", and any type without such a member gives Unknown.
                    case 4:
                        return TryParseResultId(type.ToString() + "_RE");
                    case 26:
                        return TryParseResultId(type.ToString() + "_ICLAMP");
                    case 32:
                        return TryParseResultId(type.ToString() + "_USPE");
                    case 33:
                        return TryParseResultId(type.ToString() + "_UL3L1");
                    case 34:
                        return TryParseResultId(type.ToString() + "_UL1L2");
                    case 35:
                        return TryParseResultId(type.ToString() + "_UL2L3"); 
                    case 37:
                        return TryParseResultId(type.ToString() + "_REISO");
                    case 38:
                        return TryParseResultId(type.ToString() + "_UEISO");
                    case 39:
                        return TryParseResultId(type.ToString() + "_OFFSET");
                    case 40:
                        return TryParseResultId(type.ToString() + "_RINS");
                    // Resultno 43 uses the same "_RE" suffix as resultno 4.
                    case 43:
                        return TryParseResultId(type.ToString() + "_RE");
                    case 45:
                        return TryParseResultId(type.ToString() + "_U_S"); 
                    case 46:
                        return TryParseResultId(type.ToString() + "_U_H"); 
                    case 47:
                        return TryParseResultId(type.ToString() + "_f_M"); 
                    case 48:
                        return TryParseResultId(type.ToString() + "_RHO"); 
                    case 54:
                        // Resultno 54 is the only entry that ignores the type and the enum lookup:
                        // it always returns IMD_t.
                        return MemoryStructure.ResultIdentificator.IMD_t;
                    case 59:
                        return TryParseResultId(type.ToString() + "_dU_OFFSET"); 
                    default:
                        // Any other resultno retries the "{type}_{variable}" name that has already
                        // failed above, so it gives Unknown again.
                        return TryParseResultId(type.ToString() + "_" + variableId);
                }
            }
            // This point is reached only when "resultno" is not an integer, and value is then
            // Unknown.
            return value;
        }

        /// <summary>
        /// Only the XML references are released. _profitestLinker is left as it is. After this call
        /// GetTestType(string) fails on the null node, while the other lookups can still run.
        /// </summary>
        public void Dispose()
        {
            _fieldSet = null;
            _measrumentNode = null;
        }
    }
}
