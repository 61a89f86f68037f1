/*
 * Runs the two DataProviders file parsers on small export files copied next to the test assembly
 * and checks the memory tree each one builds. The Fluke tree runs customer, property, device, test
 * sequence, tests; the EP Obsalix tree runs customer, building, cabinet, RCD or circuit,
 * equipment. Each test finds nodes by position through MemoryNodes and ChildNodes, then reads the
 * NodeParameters or MeasurementResults values, so a parser change in node order or nesting fails
 * here. A refused file still gives a wrapper, but its MemoryStructure is null.
 */
using System.IO;
using System.Linq;
using BriviNia.DataProviders;
using BriviNia.Structures.Base;
using Xunit;
using NP = BriviNia.Structures.Base.MemoryStructure.NodeParameter;
using NT = BriviNia.Structures.Base.MemoryStructure.NodeType;
using RI = BriviNia.Structures.Base.MemoryStructure.ResultIdentificator;

namespace NortaTia.Tests.BriviNia
{
    /// <summary>
    /// The Fluke and EP Obsalix file imports of 003 (DataProviders parsers) on small made-up export files.
    /// </summary>
    public class FileParserTests
    {
        private static string Data(string name)
        {
            // The path is built from BaseDirectory, not the working directory, so the data files
            // must be copied to BriviNia/Data under the test output folder.
            return Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "BriviNia", "Data", name);
        }

        [Fact]
        public void FlukeExportBecomesCustomerDevicesAndTests()
        {
            var parser = new FLKParser();
            MemoryStructureWrapper result = parser.ParseFile(Data("fluke6500.txt"));

            Assert.NotNull(result);
            // SerialNumber is read from the parser after ParseFile, so this test keeps the parser
            // instance instead of creating it inline as the others do.
            Assert.Equal("123456", parser.SerialNumber);
            // Both tests name the same site, so they land under one customer, one property each.
            MemoryNode customer = Assert.Single(result.MemoryStructure.MemoryNodes);
            Assert.Equal("Acme", customer.NodeParameters[NP.Customer_Name]);
            Assert.Equal(2, customer.ChildNodes.Count);

            // This walks from the customer to its first property and then to that property's one
            // device; Single fails the test if the property holds more than one.
            MemoryNode drill = customer.ChildNodes[0].ChildNodes.Single();
            Assert.Equal(NT.Device, drill.NodeType);
            Assert.Equal("42", drill.NodeParameters[NP.Device_Id]);
            MemoryNode sequence = drill.ChildNodes.Single();
            // The used-meter text joins the model with the serial number checked above.
            Assert.Equal("Fluke6500 (SN:123456)", sequence.NodeParameters[NP.TestSequence_UsedMeter]);
            Assert.Equal("3", sequence.NodeParameters[NP.TestSequence_SequenceName]);
            Assert.Equal("PASS", sequence.NodeParameters[NP.TestSequence_Evaluation]);
            var tests = sequence.ChildNodes.Cast<TestMemoryNode>().ToList();
            // The order is asserted too: visual inspection must come before RPE in the sequence's
            // children.
            Assert.Equal(new[] { MemoryStructure.TestType.VisualInspection, MemoryStructure.TestType.RPE }, tests.Select(t => t.TestType).ToArray());
            // Results are compared as text, unit and two decimals included, so any change in
            // number formatting or in the Ω sign breaks these checks.
            Assert.Equal("0.05 Ω", tests[1].MeasurementResults[RI.RPE_RPE]);
            Assert.Equal("0.10 Ω", tests[1].MeasurementResults[RI.RPE_RPE_Max]);

            // A failed touch current fails the manual sequence of the second device.
            MemoryNode kettle = customer.ChildNodes[1].ChildNodes.Single().ChildNodes.Single();
            Assert.Equal("FAIL", kettle.NodeParameters[NP.TestSequence_Evaluation]);
            // This sequence's name parameter is an empty string rather than a number like the
            // first device's "3".
            Assert.Equal("", kettle.NodeParameters[NP.TestSequence_SequenceName]);
        }

        [Fact]
        public void FlukeInsulationPairKeepsEachReadingAndACutOffTestFailsTheSequence()
        {
            // The chain of Single calls needs exactly one customer holding exactly one property in
            // this file.
            MemoryNode property = new FLKParser().ParseFile(Data("fluke6500-ins.txt")).MemoryStructure.MemoryNodes.Single().ChildNodes.Single();
            Assert.Equal("Acme", property.NodeParameters[NP.Property_Name]);

            MemoryNode sequence = property.ChildNodes.Single().ChildNodes.Single();
            var tests = sequence.ChildNodes.Cast<TestMemoryNode>().ToList();
            // Each reading becomes its own test, in this order, and keeps the text as given,
            // including the > prefix of a reading above the range.
            Assert.Equal(new[] { ">299 MΩ", "12.0 MΩ" }, tests.Select(t => t.MeasurementResults[RI.RINS_RINS]).ToArray());
            // The failed touch current at the end lacks its limit line and is lost, so the sequence cannot pass.
            Assert.Equal("FAIL", sequence.NodeParameters[NP.TestSequence_Evaluation]);
        }

        [Fact]
        public void FlukeExportOfAnotherModelIsRefused()
        {
            var result = new FLKParser().ParseFile(Data("fluke6200.txt"));

            // A refused file still returns a wrapper; only its MemoryStructure is null, so callers
            // must check that rather than the result itself.
            Assert.Null(result.MemoryStructure);
        }

        [Fact]
        public void EpObsalixExportBecomesTheInstallationTree()
        {
            MemoryStructureWrapper result = new EP_OBSALIX_Parser().ParseFile(Data("obsalix.xml"));

            MemoryNode customer = Assert.Single(result.MemoryStructure.MemoryNodes);
            Assert.Equal("Acme", customer.NodeParameters[NP.Customer_Name]);
            MemoryNode building = customer.ChildNodes.Single();
            Assert.Equal(NT.Building, building.NodeType);
            MemoryNode cabinet = building.ChildNodes.Single();
            // RCD must come before Circuit among the cabinet's children, and the equipment is then
            // read from the second of them, the circuit.
            Assert.Equal(new[] { NT.RCD, NT.Circuit }, cabinet.ChildNodes.Select(n => n.NodeType).ToArray());
            MemoryNode equipment = cabinet.ChildNodes[1].ChildNodes.Single();
            Assert.Equal("Socket", equipment.NodeParameters[NP.ElectricalEquipment_Name]);
            Assert.Equal("Steckdose", equipment.NodeParameters[NP.ElectricalEquipment_Type]);
        }

        [Fact]
        public void EpObsalixElementsMissingRequiredAttributesAreDroppedAndLooseProjectsGetACustomer()
        {
            MemoryStructureWrapper result = new EP_OBSALIX_Parser().ParseFile(Data("obsalix-gaps.xml"));

            // The customer without E-Mail goes with its project; the top-level project is wrapped in an empty
            // customer; the equipment without type and wiring is dropped, its circuit kept.
            MemoryNode wrapper = Assert.Single(result.MemoryStructure.MemoryNodes);
            Assert.Equal(NT.Customer, wrapper.NodeType);
            // Empty parameters show that this customer was made by the parser itself and not read
            // from the file.
            Assert.Empty(wrapper.NodeParameters);
            MemoryNode project = wrapper.ChildNodes.Single();
            Assert.Equal("Loose", project.NodeParameters[NP.Building_Name]);
            // The project's one child has nothing left under it once the equipment is dropped.
            Assert.Empty(project.ChildNodes.Single().ChildNodes);

            // A document without DATABASE is no export.
            Assert.Null(new EP_OBSALIX_Parser().ParseFile(Data("no-database.xml")).MemoryStructure);
        }
    }
}
