/*
 * Turns a MemoryStructure into an XDocument. It first runs DupplicateIDsConverter and
 * NodesNameFiller over the data, then hands the data to a parser chosen by MeterParserFactory. The
 * without-memory entry builds a customer → medical device → test sequences tree and sends it down
 * the with-memory path. The file entry also runs ETCProfileMemoryConverter and picks its parser
 * from deviceInfo and the data rather than from the device type alone. The two methods with a try
 * block log any exception and return an empty XDocument instead of throwing.
 */
using System;
using System.Collections.Generic;
using DataTypes;
using DataTypes.Components;
using BriviNia.Structures.Base;
using Helpers;
using BelvoVan.MeterParsers;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using BelvoVan.MemoryConverter;
using BelvoVan.MemoryConverter.ETCProfileConverters;
using Newtonsoft.Json;
using BelvoVan.Components;

namespace BelvoVan
{
    // Main class for NortaTia parsing
    public class BelvoVan
    {
        public XDocument TryParseDataFromDeviceWithMemory(TestingDeviceInfo deviceInfo, MemoryStructure data)
        {
            try
            {
                new DupplicateIDsConverter(data).ReplaceDupplicateIDs();
                new NodesNameFiller(data).GetFilledNamesMemoryNode();

                var factory = new MeterParserFactory();
                var parser = factory.CreateDeviceParser(deviceInfo.Type);
                
                return parser.Parse(data, deviceInfo);
            }
            catch (Exception exception)
            {
                Logger.LogError(exception);
            }
            // Reached only after a caught exception; this document has no root, so Root is null
            // and callers must check it before reading.
            return new XDocument();
        }

        public XDocument TryParseDataFromDeviceWithoutMemory(TestingDeviceInfo deviceInfo, List<MemoryNode> testSequences)
        {
            Logger.LogText("TryParseDataFromDeviceWithoutMemory");

            var defaultGenerator = new DefaultMemoryNodeGenerator(1000);
            var medicalDevice = defaultGenerator.GetDefaultMedicalDevice();

            // Test sequences are added in list order as direct children of the medical device; a
            // null list throws here, outside any try, so the exception reaches the caller.
            foreach (var testSequence in testSequences)
            {
                medicalDevice.ChildNodes.Add(testSequence);
            }

            var etcProfile = defaultGenerator.GetDefaultCustomer();
            etcProfile.ChildNodes.Add(medicalDevice);

            // The structure gets exactly one top node, the customer, so the parser sees a
            // single-rooted tree.
            var memoryStructure = new MemoryStructure();
            memoryStructure.MemoryNodes.Add(etcProfile);

            return TryParseDataFromDeviceWithMemory(deviceInfo, memoryStructure);
        }

        public XDocument TryParseDataFromFile(TestingDeviceInfo deviceInfo, MemoryStructure data, Profile profileType)
        {
            try
            {
                new DupplicateIDsConverter(data).ReplaceDupplicateIDs();
                new NodesNameFiller(data).GetFilledNamesMemoryNode();

                var etcProfileConverter = new ETCProfileMemoryConverter();
                // Runs before CreateAppParser, so the parser is chosen from the structure as
                // converted for profileType.
                etcProfileConverter.ConvertStructureIfNeeded(deviceInfo, data, profileType);

                var factory = new MeterParserFactory();
                var parser = factory.CreateAppParser(deviceInfo, data);

                return parser.Parse(data, deviceInfo);
            }
            catch (Exception exception)
            {
                // Only the message goes to standard error; the full exception goes to the log.
                Console.Error.WriteLine("BelvoVan:TryParseDataFromFile exception: " + exception.Message);
                Logger.LogError(exception);
            }
            return new XDocument();
        }
    }
}
