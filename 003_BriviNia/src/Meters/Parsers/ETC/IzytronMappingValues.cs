/*
 * Translates raw setting strings into normalized values through fixed lookup tables, and supplies
 * default properties for circuits and RCDs. mappingValue picks a table by ValueType, and getValue
 * looks the input up after turning dots into commas. When the key is absent, getValue falls back
 * to that table's DEFAULT entry. circuitDefaultProperty and rcdDefaultProperty are plain key
 * lookups that return an empty string for unknown property names. All tables are private instance
 * fields filled at construction and only read afterwards.
 */
using System.Collections.Generic;

namespace BriviNia.Meters.Parsers.ETC
{
    class IzytronMappingValues
    {
        /// <summary>
        /// Keyed by lowercase property names. circuitDefaultProperty looks them up with the
        /// dictionary's default case-sensitive comparer, so "CrossSection" finds nothing and yields
        /// an empty string.
        /// </summary>
        private Dictionary<string,string> CircuitDefault = new Dictionary<string, string>()
        {
            { "typeofconduction", "NYM-J" },
            { "numberofconduction", "3" },
            { "crosssection", "1.5" },
            { "characteristic", "B/L" },
            { "nominalcurrent", "16A" },
        };

        /// <summary>
        /// Same lookup rules as CircuitDefault, read by rcdDefaultProperty; its nominal current of
        /// 25A equals the DEFAULT entry of RcdNominalCurrent.
        /// </summary>
        private Dictionary<string, string> RcdDefault = new Dictionary<string, string>()
        {
            { "nominalcurrent", "25A" },
            { "nominalfaultcurrent", "30mA" },
            { "type", "AUTO" },
            { "characteristic", "RCD" },
        };

        /// <summary>
        /// Every ValueType member has its own table, so the default branch only runs for an integer
        /// cast outside the enum, and then the input comes back unchanged. EquipmentType is served
        /// by the RcdEquipment table.
        /// </summary>
        public string mappingValue(string value, ValueType type)
        {
            switch (type)
            {
                case ValueType.CircuitCharacteristics:
                    return getValue(value, CircuitCharacteristics);
                case ValueType.RcdType:
                    return getValue(value, RcdType);
                case ValueType.RcdCharacteristics:
                    return getValue(value, RcdCharacteristics);
                case ValueType.RcdNominalCurrent:
                    return getValue(value, RcdNominalCurrent);
                case ValueType.RcdProtection:
                    return getValue(value, RcdProtection);
                case ValueType.EquipmentType:
                    return getValue(value, RcdEquipment);
                default:
                    return value;
            }
        }

        /// <summary>
        /// Dots become commas before the lookup, so "gL/gG &lt;0.4s" matches the key "gL/gG
        /// &lt;0,4s", and "1.6" matches "1,6" and gives "A". Matching is exact and case-sensitive,
        /// and any other text returns the DEFAULT entry, so every table passed here needs one. A
        /// null value throws on Replace.
        /// </summary>
        private string getValue(string value, Dictionary<string, string> values)
        {
            value = value.Replace('.', ',');
            if (!values.ContainsKey(value))
                return values["DEFAULT"];
            return values[value];
        }

        /// <summary>
        /// Keys such as "B/L" and "C/G" reduce to their first letter, the "gL/gG" entries map to
        /// themselves, and the three numeric keys map to "A", "B" or a "gL/gG" entry. Unmatched
        /// input gives "B". RcdProtection holds the same pairs.
        /// </summary>
        private Dictionary<string, string> CircuitCharacteristics = new Dictionary<string, string>()
        {
            {"A","A" },
            {"B/L","B" },
            {"C/G","C" },
            {"D","D" },
            {"E","E" },
            {"H","H" },
            {"K","K" },
            {"gL/gG <5s","gL/gG <5s" },
            {"gL/gG <0,4s","gL/gG <0,4s" },
            {"gL/gG <0,2s","gL/gG <0,2s" },
            {"gL/gG <1s","gL/gG <1s" },
            {"1,6", "A" },
            {"3,5", "B" },
            {"13", "gL/gG <0,2s" },
            {"DEFAULT","B" },
        };

        /// <summary>
        /// Only "RCD selektive" is renamed, to "RCD-S"; every other listed type maps to itself and
        /// anything unrecognised becomes "RCD".
        /// </summary>
        private Dictionary<string, string> RcdType = new Dictionary<string, string>()
        {
            {"RCD","RCD" },
            {"RCD selektive","RCD-S" },
            {"G/R (VSK)","G/R (VSK)" },
            {"SRCD","SRCD" },
            {"PRCD-S","PRCD-S" },
            {"PRCD-K","PRCD-K" },
            {"RCBO","RCBO" },
            {"DEFAULT","RCD" },
        };

        /// <summary>
        /// "EV" and "MI" expand to "A - EV" and "B - MI"; unmatched input gives "A".
        /// </summary>
        private Dictionary<string, string> RcdCharacteristics = new Dictionary<string, string>()
        {
            {"AC","AC" },
            {"A","A" },
            {"B","B" },
            {"F","F" },
            {"B+","B+" },
            {"EV","A - EV" },
            {"MI","B - MI" },
            {"DEFAULT","A" },
        };

        /// <summary>
        /// Identity map of the accepted ratings; a value written any other way, such as "16A" or
        /// "25 A", falls back to "25A".
        /// </summary>
        private Dictionary<string, string> RcdNominalCurrent = new Dictionary<string, string>()
        {
            {"6A","6A"  },
            {"10A","10A"  },
            {"13A","13A"  },
            {"20A","20A"  },
            {"25A","25A"  },
            {"32A","32A"  },
            {"40A","40A"  },
            {"63A","63A"  },
            {"80A","80A"  },
            {"100A","100A"  },
            {"125A","125A"  },
            {"DEFAULT","25A"  },
        };

        private Dictionary<string, string> RcdProtection = new Dictionary<string, string>()
        {
            {"A","A" },
            {"B/L","B" },
            {"C/G","C" },
            {"D","D" },
            {"E","E" },
            {"H","H" },
            {"K","K" },
            {"gL/gG <5s","gL/gG <5s" },
            {"gL/gG <0,4s","gL/gG <0,4s" },
            {"gL/gG <0,2s","gL/gG <0,2s" },
            {"gL/gG <1s","gL/gG <1s" },
            {"1,6", "A" },
            {"3,5", "B" },
            {"13", "gL/gG <0,2s" },
            {"DEFAULT","B" },
        };

        /// <summary>
        /// Identity map of accepted equipment names; any name not listed, including one with
        /// different capitalisation, becomes "Steckdose".
        /// </summary>
        private Dictionary<string, string> RcdEquipment = new Dictionary<string, string>()
        {
            {"Steckdose","Steckdose" },
            { "Wechselschalter", "Wechselschalter" },
            { "Ausschalter", "Ausschalter" },
            { "Serienschalter", "Serienschalter" },
            { "Auslass", "Auslass" },
            { "Leuchte", "Leuchte" },
            { "Taster", "Taster" },
            { "Dimmer", "Dimmer" },
            { "Notschalter", "Notschalter" },
            { "Nottaster", "Nottaster" },
            { "Rolladenschalter", "Rolladenschalter" },
            { "Rolladentaster", "Rolladentaster" },
            { "Schluesselschalter", "Schluesselschalter" },
            { "Schluesseltaster", "Schluesseltaster" },
            { "Zeitschalter", "Zeitschalter" },
            { "Bewegungsmelder", "Bewegungsmelder" },
            { "Geraetesteckdose", "Geraetesteckdose" },
            { "Telefonanschluss", "Telefonanschluss" },
            { "TV-Steckdose", "TV-Steckdose" },
            { "EDV-Steckdose", "EDV-Steckdose" },
            { "Sprechstelle", "Sprechstelle" },
            { "Klingel", "Klingel" },
            { "EIB-Aktor", "EIB-Aktor" },
            { "EIB-Sensor", "EIB-Sensor" },
            { "Wasserkocher", "Wasserkocher" },
            { "Verteiler", "Verteiler" },
            { "Ladesäule", "Ladesäule" },
            { "DEFAULT","Steckdose" },
        };

        /// <summary>
        /// Returns an empty string rather than throwing when the property is not one of the five
        /// keys.
        /// </summary>
        public string circuitDefaultProperty(string property)
        {
            if (!CircuitDefault.ContainsKey(property))
                return "";
            return CircuitDefault[property];
        }

        /// <summary>
        /// Same behaviour as circuitDefaultProperty over the four RCD keys.
        /// </summary>
        public string rcdDefaultProperty(string property)
        {
            if (!RcdDefault.ContainsKey(property))
                return "";
            return RcdDefault[property];
        }

        /// <summary>
        /// Selects which table mappingValue consults.
        /// </summary>
        public enum ValueType
        {
            CircuitCharacteristics,
            RcdType,
            RcdCharacteristics,
            RcdNominalCurrent,
            RcdProtection,
            EquipmentType,
        }
    }
}
