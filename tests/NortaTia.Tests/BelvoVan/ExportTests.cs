/*
 * Builds small MemoryStructure trees in the shapes that different meters produce, runs them
 * through one of BelvoVan's three entry points (device with memory, device without memory, file),
 * and checks the XDocument that comes back. The private helpers compose the trees: Node makes a
 * node with parameters, Sequence adds a test sequence holding one RPE test, and With hangs
 * children under a parent and returns the parent. Typed, Child and Section then find elements by
 * their xsi:type suffix or by local name. AssertMeasurement bundles the checks every exported
 * sequence shares.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BriviNia.Structures.Base;
using DataTypes.Components;
using Xunit;
using static BriviNia.Structures.Base.MemoryStructure;
using Meter = BriviNia.Meters.Meter;

namespace NortaTia.Tests.BelvoVan
{
    /// <summary>
    /// The three entry points of BelvoVan, each fed a tree shaped as 003's meters build it.
    /// </summary>
    public class ExportTests
    {
        /// <summary>
        /// Parameters are added in the order given; a node made with none has an empty parameter
        /// set, which several trees below use for an unnamed customer.
        /// </summary>
        private static MemoryNode Node(NodeType type, params (NodeParameter, string)[] parameters)
        {
            var node = new MemoryNode { NodeType = type };
            foreach (var (key, value) in parameters)
            {
                node.NodeParameters.Add(key, value);
            }
            return node;
        }

        /// <summary>
        /// Time and tester are fixed so that AssertMeasurement can expect the same TestTime and
        /// Tester for every sequence. The evaluation argument only sets the sequence's verdict: the
        /// inner test is always PASS, which is why every step is expected as "Passed".
        /// </summary>
        private static MemoryNode Sequence(string name, string evaluation, string value)
        {
            var sequence = Node(NodeType.TestSequence,
                (NodeParameter.TestSequence_SequenceName, name),
                (NodeParameter.TestSequence_Time, "2020-03-05 14:07:09"),
                (NodeParameter.TestSequence_Tester, "Ann"),
                (NodeParameter.TestSequence_Evaluation, evaluation));
            // The maximum carries its own unit text, while the measured value is passed in bare,
            // for example "0.25".
            var test = new TestMemoryNode
            {
                NodeType = NodeType.Test,
                TestType = TestType.RPE,
                Evaluation = Evaluate.PASS,
                MeasurementResults = new Dictionary<ResultIdentificator, string>
                {
                    { ResultIdentificator.RPE_RPE, value },
                    { ResultIdentificator.RPE_RPE_Max, "0.300 Ohm" }
                }
            };
            sequence.ChildNodes.Add(test);
            return sequence;
        }

        /// <summary>
        /// Returning the parent lets whole trees be written as one nested expression of With calls.
        /// </summary>
        private static MemoryNode With(MemoryNode parent, params MemoryNode[] children)
        {
            parent.ChildNodes.AddRange(children);
            return parent;
        }

        /// <summary>
        /// The cast yields null when an element has no xsi:type, and the pattern drops those.
        /// EndsWith lets a namespace prefix such as "a:" stand before the type name.
        /// </summary>
        private static IEnumerable<XElement> Typed(XDocument doc, string type) =>
            doc.Descendants().Where(e => (string)e.Attribute(XName.Get("type", "http://www.w3.org/2001/XMLSchema-instance")) is string t && t.EndsWith(type));

        /// <summary>
        /// Matches on local name only, so namespaces do not matter; First throws when the child is
        /// absent, which fails the test.
        /// </summary>
        private static string Child(XElement element, string name) =>
            element.Elements().First(e => e.Name.LocalName == name).Value;

        /// <summary>
        /// Only direct children of the root are searched, such as the Customers and Locations
        /// sections.
        /// </summary>
        private static XElement Section(XDocument doc, string name) =>
            doc.Root.Elements().First(e => e.Name.LocalName == name);

        private static void AssertMeasurement(XElement customers, string sequenceName, string result, string value)
        {
            // Typed takes a document, so the section is wrapped in one to limit the search to it.
            // Single fails if two measurements carry the same sequence name.
            var measurement = Typed(new XDocument(customers), "EasyTransferComplexMeasurementDefServiceModel").Single(m => Child(m, "Name") == sequenceName);
            Assert.Equal(result, Child(measurement, "Result"));
            // The sequence time "2020-03-05 14:07:09" is expected back as ISO text with six
            // fractional digits.
            Assert.Equal("2020-03-05T14:07:09.000000", Child(measurement, "TestTime"));
            Assert.Equal("Ann", Child(measurement, "Tester"));
            var step = Typed(new XDocument(measurement), "EasyTransferMeasurementStepRatedMeasurementServiceModel").Single();
            Assert.Equal("Passed", Child(step, "Result"));
            // MeasurementData is JSON text, so the value is checked as a substring of its "Value"
            // entry, not parsed.
            Assert.Contains("\"Value\":\"" + value + "\"", Child(step, "MeasurementData"));
        }

        [Fact]
        public void DeviceMeterMemoryGivesCustomersDevicesLocationsAndMeasurements()
        {
            var data = new MemoryStructure();
            // Customer, building, device and two sequences: one sequence evaluated PASS and one
            // FAIL, to check both result texts.
            data.MemoryNodes.Add(With(Node(NodeType.Customer, (NodeParameter.Customer_Name, "ACME")),
                With(Node(NodeType.Building, (NodeParameter.Building_Name, "Hall")),
                    With(Node(NodeType.Device, (NodeParameter.Device_Name, "Drill"), (NodeParameter.Device_Id, "D-1")),
                        Sequence("Seq1", "PASS", "0.25"),
                        Sequence("Seq2", "FAIL", "0.5")))));
            var info = new TestingDeviceInfo { Type = Meter.MeterModel.SecutestS4, SerialNumber = "S-9" };

            XDocument doc = new global::BelvoVan.BelvoVan().TryParseDataFromDeviceWithMemory(info, data);

            var customer = Typed(doc, "EasyTransferCustomerServiceModel").Single();
            Assert.Equal("ACME", Child(customer, "Name"));
            var device = Typed(doc, "EasyTransferDeviceUnderTest").Single();
            Assert.Equal("Drill", Child(device, "Name"));
            Assert.Equal("D-1", Child(device, "Identification"));
            var building = Typed(new XDocument(Section(doc, "Locations")), "EasyTransferBuildingServiceModel").Single();
            Assert.Equal("Hall", Child(building, "Name"));
            // The building becomes the device's location: the device's LocationId must equal the
            // building's Id.
            Assert.Equal(Child(building, "Id"), Child(device, "LocationId"));
            AssertMeasurement(Section(doc, "Customers"), "Seq1", "Passed", "0.25");
            AssertMeasurement(Section(doc, "Customers"), "Seq2", "Failed", "0.5");
        }

        [Theory]
        [InlineData(Meter.MeterModel.Profitest)]
        // 003's ProfitestPrime and Metriso readers build the same installation memory.
        [InlineData(Meter.MeterModel.ProfitestPrime)]
        [InlineData(Meter.MeterModel.Metriso)]
        public void InstallationMeterMemoryKeepsCustomerCircuitAndMeasurements(Meter.MeterModel model)
        {
            var data = new MemoryStructure();
            // An installation tree that places the circuit straight under the building; the export
            // must still add exactly one electrical unit above it.
            data.MemoryNodes.Add(With(Node(NodeType.Customer, (NodeParameter.Customer_Name, "Plant")),
                With(Node(NodeType.Building, (NodeParameter.Building_Name, "Hall")),
                    With(Node(NodeType.Circuit, (NodeParameter.Circuit_Name, "C1")),
                        Sequence("Loop", "PASS", "0.12")))));
            var info = new TestingDeviceInfo { Type = model };

            XDocument doc = new global::BelvoVan.BelvoVan().TryParseDataFromDeviceWithMemory(info, data);

            Assert.Equal("Plant", Child(Typed(doc, "EasyTransferCustomerServiceModel").Single(), "Name"));
            Assert.Single(Typed(doc, "EasyTransferElectricalUnitServiceModel"));
            Assert.Equal("C1", Child(Typed(doc, "EasyTransferCircuitServiceModel").Single(), "Name"));
            AssertMeasurement(Section(doc, "Customers"), "Loop", "Passed", "0.12");
        }

        [Theory]
        [InlineData(Meter.MeterModel.SeculifeST)]
        // The Seculife simulators' imported live results (job 12) take the meter-without-memory parser.
        [InlineData(Meter.MeterModel.SeculifeDF)]
        public void SequencesFromAMeterWithoutMemoryGoUnderADefaultCustomerAndMedicalDevice(Meter.MeterModel model)
        {
            var info = new TestingDeviceInfo { Type = model };

            // The sequences come as a bare list with no customer or device node, so the export
            // must supply one default customer and one medical device.
            XDocument doc = new global::BelvoVan.BelvoVan().TryParseDataFromDeviceWithoutMemory(info,
                new List<MemoryNode> { Sequence("Live", "PASS", "0.07") });

            Assert.Single(Typed(doc, "EasyTransferCustomerServiceModel"));
            Assert.Single(Typed(doc, "EasyTransferMedicalDeviceUnderTest"));
            AssertMeasurement(Section(doc, "Customers"), "Live", "Passed", "0.07");
        }

        [Fact]
        public void FileDataIsExportedAsDevicesOrAsInstallationByContent()
        {
            var devices = new MemoryStructure();
            // The device tree puts the device straight under the customer with no location; the
            // installation tree puts a cabinet, not a building, above the circuit.
            devices.MemoryNodes.Add(With(Node(NodeType.Customer, (NodeParameter.Customer_Name, "Shop")),
                With(Node(NodeType.Device, (NodeParameter.Device_Name, "Kettle")), Sequence("Check", "PASS", "0.3"))));
            var installation = new MemoryStructure();
            installation.MemoryNodes.Add(With(Node(NodeType.Customer, (NodeParameter.Customer_Name, "Mill")),
                With(Node(NodeType.DistributionCabinet, (NodeParameter.DistributionCabinet_Name, "Board")),
                    With(Node(NodeType.Circuit, (NodeParameter.Circuit_Name, "C2")), Sequence("Trip", "PASS", "0.9")))));
            // Both exports use the Unknown profile, so only the tree and the meter model differ
            // between the two calls.
            var profile = global::BelvoVan.MemoryConverter.ETCProfileConverters.Profile.Unknown;

            XDocument deviceDoc = new global::BelvoVan.BelvoVan().TryParseDataFromFile(
                new TestingDeviceInfo { Type = Meter.MeterModel.SecutestS2 }, devices, profile);
            XDocument installationDoc = new global::BelvoVan.BelvoVan().TryParseDataFromFile(
                new TestingDeviceInfo { Type = Meter.MeterModel.Profitest }, installation, profile);

            Assert.Equal("Shop", Child(Typed(deviceDoc, "EasyTransferCustomerServiceModel").Single(), "Name"));
            Assert.Equal("Kettle", Child(Typed(deviceDoc, "EasyTransferDeviceUnderTest").Single(), "Name"));
            AssertMeasurement(Section(deviceDoc, "Customers"), "Check", "Passed", "0.3");
            Assert.Equal("Mill", Child(Typed(installationDoc, "EasyTransferCustomerServiceModel").Single(), "Name"));
            // The cabinet is not a facility, so it is wrapped in a default one.
            Assert.Single(Typed(installationDoc, "EasyTransferElectricalUnitServiceModel"));
            Assert.Equal("Board", Child(Typed(installationDoc, "EasyTransferDistributionCabinetServiceModel").Single(), "Name"));
            AssertMeasurement(Section(installationDoc, "Customers"), "Trip", "Passed", "0.9");
        }

        [Fact]
        public void BuildingsOfAnInstallationFileBecomeFacilitiesWithTheirNameAndIdentification()
        {
            var data = new MemoryStructure();
            // The circuit carries no sequence, so only the facility built from the building is
            // checked, with its Building_Id as Identification.
            data.MemoryNodes.Add(With(Node(NodeType.Customer, (NodeParameter.Customer_Name, "Mill")),
                With(Node(NodeType.Building, (NodeParameter.Building_Name, "Hall"), (NodeParameter.Building_Id, "B-7")),
                    Node(NodeType.Circuit, (NodeParameter.Circuit_Name, "C1")))));

            XDocument doc = new global::BelvoVan.BelvoVan().TryParseDataFromFile(new TestingDeviceInfo { Type = Meter.MeterModel.Profitest },
                data, global::BelvoVan.MemoryConverter.ETCProfileConverters.Profile.Unknown);

            var facility = Typed(doc, "EasyTransferElectricalUnitServiceModel").Single();
            Assert.Equal("Hall", Child(facility, "Name"));
            Assert.Equal("B-7", Child(facility, "Identification"));
        }

        [Fact]
        public void MIC10k1UnitlessCoefficientsAreExportedAsValuesNotTakenAsDates()
        {
            // As 003's MIC10k1 reader lays out an insulation record: a DAR has no unit.
            var test = Node(NodeType.Test);
            // The DAR value is "1.320 " with a trailing space and no unit. The time comes from
            // DateTime.ToString(), so it is in the current culture's format, and TestTime must
            // still come out as the fixed ISO text.
            foreach (var (name, value) in new[] { ("DDRISO", "function"), ("DDRISO_VERDICT", "GOOD"), ("DDRISO_DAR", "1.320 "),
                ("DDRISO_TIME", new System.DateTime(2020, 3, 5, 14, 7, 9).ToString()) })
            {
                // Each MIC10k1 record is a measuring point whose name goes in MeasuringPoint_Name
                // and whose reading goes in Test_Name.
                test.ChildNodes.Add(Node(NodeType.MeasuringPoint, (NodeParameter.MeasuringPoint_Name, name), (NodeParameter.Test_Name, value)));
            }
            var data = new MemoryStructure();
            // The customer has no name, the building carries the company name, and the device is
            // named through Room_Name, as the MIC10k1 layout has it.
            data.MemoryNodes.Add(With(Node(NodeType.Customer),
                With(Node(NodeType.Building, (NodeParameter.Building_Name, "ACME")),
                    With(Node(NodeType.Device, (NodeParameter.Room_Name, "Socket 1")), test))));

            XDocument doc = new global::BelvoVan.BelvoVan().TryParseDataFromDeviceWithMemory(new TestingDeviceInfo { Type = Meter.MeterModel.MIC10k1 }, data);

            var measurement = Typed(doc, "EasyTransferComplexMeasurementDefServiceModel").Single();
            Assert.Equal("2020-03-05T14:07:09.000000", Child(measurement, "TestTime"));
            Assert.Contains("{\"Description\":\"DAR\"", doc.ToString());
        }

        [Fact]
        public void AMIC10k1TreeThatCannotBeConvertedIsNotExported()
        {
            // The device is named as a device, not under the room name that the conversion reads.
            var data = new MemoryStructure();
            // The same layout, but the device has Device_Name instead of Room_Name and holds no
            // test.
            data.MemoryNodes.Add(With(Node(NodeType.Customer),
                With(Node(NodeType.Building, (NodeParameter.Building_Name, "ACME")), Node(NodeType.Device, (NodeParameter.Device_Name, "Socket 1")))));

            XDocument doc = new global::BelvoVan.BelvoVan().TryParseDataFromDeviceWithMemory(new TestingDeviceInfo { Type = Meter.MeterModel.MIC10k1 }, data);

            // A tree that cannot be converted yields an empty document, with no root at all rather
            // than an empty one.
            Assert.Null(doc.Root);
        }

        [Fact]
        public void LimitsReadBeforeTheirValueAreExportedWithIt()
        {
            var sequence = Sequence("Seq1", "PASS", "0.25");
            // The Sequence helper's test is reused; its type and results are swapped for an IA
            // test.
            var test = (TestMemoryNode)sequence.ChildNodes[0];
            // IA has no entry in the main results config; its limits come without a unit.
            test.TestType = TestType.IA;
            // The limits are inserted before the value and carry no unit; the value "0.25 A" is
            // the only source of the unit.
            test.MeasurementResults = new Dictionary<ResultIdentificator, string>
            {
                { ResultIdentificator.IA_IA_Min, "0.010" },
                { ResultIdentificator.IA_IA_Max, "0.300" },
                { ResultIdentificator.IA_IA, "0.25 A" }
            };
            var data = new MemoryStructure();
            data.MemoryNodes.Add(With(Node(NodeType.Customer, (NodeParameter.Customer_Name, "ACME")),
                With(Node(NodeType.Device, (NodeParameter.Device_Name, "Drill")), sequence)));

            XDocument doc = new global::BelvoVan.BelvoVan().TryParseDataFromDeviceWithMemory(new TestingDeviceInfo { Type = Meter.MeterModel.SecutestS4 }, data);

            AssertMeasurement(Section(doc, "Customers"), "Seq1", "Passed", "0.25");
            // The maximum "0.300" must come out with the value's unit A and as "0.3", without its
            // trailing zeros.
            Assert.Contains("\"Unit\":\"A\",\"Value\":\"0.3\"", doc.ToString());
        }

        [Fact]
        public void LocationsOutOfOrderAreReattachedToTheirLevel()
        {
            var data = new MemoryStructure();
            // Hall holds a room with floor F2 under it, which holds the device. Hall also holds
            // floor F1, which holds a second building, Annex, one level too deep.
            data.MemoryNodes.Add(With(Node(NodeType.Customer, (NodeParameter.Customer_Name, "ACME")),
                With(Node(NodeType.Property, (NodeParameter.Property_Name, "Estate")),
                    With(Node(NodeType.Building, (NodeParameter.Building_Name, "Hall")),
                        With(Node(NodeType.Room, (NodeParameter.Room_Name, "R1")),
                            With(Node(NodeType.Plane, (NodeParameter.Plane_Name, "F2")),
                                With(Node(NodeType.Device, (NodeParameter.Device_Name, "Drill")), Sequence("Seq1", "PASS", "0.25")))),
                        With(Node(NodeType.Plane, (NodeParameter.Plane_Name, "F1")),
                            Node(NodeType.Building, (NodeParameter.Building_Name, "Annex")))))));

            XDocument doc = new global::BelvoVan.BelvoVan().TryParseDataFromDeviceWithMemory(new TestingDeviceInfo { Type = Meter.MeterModel.SecutestS4 }, data);

            // A building met below a floor goes to the property; a floor met below a room goes to
            // the building and is the location of what follows it.
            var buildings = Typed(new XDocument(Section(doc, "Locations")), "EasyTransferPropertyServiceModel").Single()
                .Elements().First(e => e.Name.LocalName == "Buildings").Elements();
            // OrderBy makes the check independent of the order in which the buildings are emitted.
            Assert.Equal(new[] { "Annex", "Hall" }, buildings.Select(b => Child(b, "Name")).OrderBy(n => n));
            var floor = Typed(new XDocument(Section(doc, "Locations")), "EasyTransferFloorServiceModel").Single(f => Child(f, "Name") == "F2");
            // The device sits under F2, so its LocationId must be F2's Id, not the room's.
            Assert.Equal(Child(floor, "Id"), Child(Typed(doc, "EasyTransferDeviceUnderTest").Single(), "LocationId"));
        }

        [Fact]
        public void ADeviceWithoutNameIsNamedAfterItsLastTest()
        {
            var data = new MemoryStructure();
            // The device has only an Id and no Device_Name, so the export must make up a name.
            data.MemoryNodes.Add(With(Node(NodeType.Customer, (NodeParameter.Customer_Name, "Shop")),
                With(Node(NodeType.Device, (NodeParameter.Device_Id, "D-2")), Sequence("Check", "PASS", "0.3"))));

            XDocument doc = new global::BelvoVan.BelvoVan().TryParseDataFromDeviceWithMemory(new TestingDeviceInfo { Type = Meter.MeterModel.SecutestS4 }, data);

            // The expected suffix is the sequence time formatted by DateTime.ToString() in the
            // current culture, preceded by a dot.
            Assert.EndsWith("." + new System.DateTime(2020, 3, 5, 14, 7, 9), Child(Typed(doc, "EasyTransferDeviceUnderTest").Single(), "Name"));
        }
    }
}
