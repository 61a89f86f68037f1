/*
 * Chooses the parser for a transfer. CreateDeviceParser decides from the meter model alone:
 * several models share one parser class, and any model without a case gets NullStructureParser.
 * CreateAppParser instead inspects the memory contents through the detector, created once in the
 * constructor, and picks a parser from the detected structure type.
 */
using DataTypes.Components;
using Meter = BriviNia.Meters.Meter;
using BriviNia.Structures.Base;
using BelvoVan.Interfaces;
using BelvoVan.XmlDataTypes;

namespace BelvoVan.MeterParsers
{
    class MeterParserFactory
    {
        private MemoryStructureTypeDetector _typeDetector;

        public MeterParserFactory()
        {
            _typeDetector = new MemoryStructureTypeDetector();
        }

        internal IMeterParser CreateDeviceParser(Meter.MeterModel meter)
        {
            switch (meter)
            {
                case Meter.MeterModel.Profitest:
                case Meter.MeterModel.ProfitestPrime:
                case Meter.MeterModel.Metriso:
                    return new ProfitestParser();
                case Meter.MeterModel.Profitest204:
                    return new Profitest204Parser();
                case Meter.MeterModel.ProfitestPV:
                    return new ProfitestPVParser();
                case Meter.MeterModel.SecutestS3:
                    return new SecutestS3Parser();
                case Meter.MeterModel.SecutestS2:
                    return new SecutestS2Parser();
                case Meter.MeterModel.SecutestPSI:
                    return new SecutestPSIParser();
                case Meter.MeterModel.SeculifeST:
                    return new SeculifeSTParser();
                case Meter.MeterModel.SecutestS4:
                    return new SecutestS4Parser();
                case Meter.MeterModel.GMSTsmart:
                    return new DevicesMeterParser();
                case Meter.MeterModel.MRU200:
                    return new MRU200Parser();
                case Meter.MeterModel.MIC10k1:
                    return new MIC10k1Parser();
                // These four models all get MeterWithoutMemoryParser, which parses the structure
                // as read, with no model-specific conversion step.
                case Meter.MeterModel.SeculifeESxtra:
                case Meter.MeterModel.SeculifeDF:
                case Meter.MeterModel.SeculifeNIBP:
                case Meter.MeterModel.SeculifeIFPRO:
                    return new MeterWithoutMemoryParser();
                default: return new NullStructureParser();
            }
        }

        /// <summary>
        /// deviceInfo is read only when devices are detected.
        /// </summary>
        internal IMeterParser CreateAppParser(TestingDeviceInfo deviceInfo, MemoryStructure data)
        {
            // The detector returns only Devices, EmptyStructure or NotDetected. Any structure with
            // no reachable device node, including one made only of installation elements,
            // therefore goes to ETCInstallationParser.
            switch (_typeDetector.DetectStructureType(data))
            {
                case MemoryStructureType.Devices:
                    // SeculifeST device memories go to the medical parser; every other model's
                    // device memories use the general one.
                    if (deviceInfo.Type == Meter.MeterModel.SeculifeST) { return new MedicalDevicesMeterParser(); }
                    return new DevicesMeterParser();
                case MemoryStructureType.Installation:
                case MemoryStructureType.NotDetected:
                    return new ETCInstallationParser();
                // A null structure and any other value both get NullStructureParser.
                case MemoryStructureType.EmptyStructure: return new NullStructureParser();
                default: return new NullStructureParser();
            }
        }
    }
}
