using System.IO;
using System.Linq;
using BriviNia.Meters.Parsers.BRITELIN;
using BriviNia.Structures.Base;
using Xunit;

namespace NortaTia.Tests.Excel
{
    /// <summary>
    /// The BRITELIN import (BRITELINParser through ExcelConnection over the OLE DB stand-in) of a
    /// made-up export workbook.
    /// </summary>
    public class BritelinImportTests
    {
        [Fact]
        public void ImportsEachCustomerWithItsApplianceAndResultsFromTheLastSheet()
        {
            string workbook = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Excel", "Data", "britelin.xlsx");

            MemoryStructure structure = new BRITELINParser().ParseFile(workbook);

            Assert.Equal(2, structure.MemoryNodes.Count);
            MemoryNode customer = structure.MemoryNodes[0];
            Assert.Equal(MemoryStructure.NodeType.Customer, customer.NodeType);
            Assert.Equal("Acme Works", customer.NodeParameters[MemoryStructure.NodeParameter.Customer_Name]);
            Assert.Equal("C-1", customer.NodeParameters[MemoryStructure.NodeParameter.Customer_Id]);
            Assert.Equal("Eastfield", customer.NodeParameters[MemoryStructure.NodeParameter.Customer_City]);
            Assert.Equal("10-200", customer.NodeParameters[MemoryStructure.NodeParameter.Customer_Zip]);

            MemoryNode device = Assert.Single(customer.ChildNodes);
            Assert.Equal(MemoryStructure.NodeType.Device, device.NodeType);
            Assert.Equal("D-7", device.NodeParameters[MemoryStructure.NodeParameter.Device_Id]);
            Assert.Equal("SN-5521", device.NodeParameters[MemoryStructure.NodeParameter.Device_SerialNumber]);

            // Both rows of the appliance share one date, so one test sequence holds both tests.
            MemoryNode sequence = Assert.Single(device.ChildNodes);
            Assert.Equal("FIRST_WITH_THIRD", sequence.NodeParameters[MemoryStructure.NodeParameter.TestSequence_ProtectionClass]);
            TestMemoryNode[] tests = sequence.ChildNodes.Cast<TestMemoryNode>().ToArray();
            Assert.Equal(new[] { MemoryStructure.TestType.RPE, MemoryStructure.TestType.VisualInspection }, tests.Select(t => t.TestType).ToArray());
            Assert.Equal("0.12", tests[0].MeasurementResults[MemoryStructure.ResultIdentificator.RPE_RPE]);
            Assert.Equal(MemoryStructure.Evaluate.PASS, tests[0].Evaluation);
            Assert.Equal("True\x0001True\x0001", tests[1].MeasurementResults[MemoryStructure.ResultIdentificator.VisualInspection_Results]);

            // The second customer's appliance comes under that customer, not the first.
            MemoryNode second = structure.MemoryNodes[1];
            Assert.Equal("C-2", second.NodeParameters[MemoryStructure.NodeParameter.Customer_Id]);
            Assert.Equal("D-9", Assert.Single(second.ChildNodes).NodeParameters[MemoryStructure.NodeParameter.Device_Id]);
            // Its functional test row's result is Negatywny, so the functional test fails.
            TestMemoryNode functionalTest = (TestMemoryNode)Assert.Single(second.ChildNodes[0].ChildNodes).ChildNodes[1];
            Assert.Equal(MemoryStructure.TestType.FunctionalTest, functionalTest.TestType);
            Assert.Equal(MemoryStructure.Evaluate.FAIL, functionalTest.Evaluation);
        }

        [Fact]
        public void ImportsADutchExportWithTheMeasuredValueFromItsSecondResultColumn()
        {
            string workbook = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Excel", "Data", "britelin_nl.xlsx");

            MemoryStructure structure = new BRITELINParser().ParseFile(workbook);

            // Both the overall result and the measured value are headed "Resultaat", and the header
            // row has no empty cell, so header mode ends with that row.
            MemoryNode device = Assert.Single(Assert.Single(structure.MemoryNodes).ChildNodes);
            Assert.Equal("A-1", device.NodeParameters[MemoryStructure.NodeParameter.Device_Id]);
            var test = (TestMemoryNode)Assert.Single(Assert.Single(device.ChildNodes).ChildNodes);
            Assert.Equal("0.12", test.MeasurementResults[MemoryStructure.ResultIdentificator.RPE_RPE]);
            Assert.Equal(MemoryStructure.Evaluate.PASS, test.Evaluation);
        }

        [Fact]
        public void EachRowKeepsOnlyItsOwnAdditionalInformationAndAnUnknownColumnIsNotRead()
        {
            string workbook = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Excel", "Data", "britelin_rows.xlsx");

            MemoryStructure structure = new BRITELINParser().ParseFile(workbook);

            // The first customer has no additional information, and the "Notes" column is not the ID.
            Assert.Equal(new[] { "K-1", "P-1" }, new[]
            {
                structure.MemoryNodes[0].NodeParameters[MemoryStructure.NodeParameter.Customer_Id],
                structure.MemoryNodes[1].NodeParameters[MemoryStructure.NodeParameter.Property_Id]
            });
            MemoryNode property = structure.MemoryNodes[1];
            Assert.Equal("Mill Lane 4", property.NodeParameters[MemoryStructure.NodeParameter.Property_Address]);
            Assert.Equal("10-200", property.NodeParameters[MemoryStructure.NodeParameter.Property_Zip]);
            Assert.Equal("Eastfield", property.NodeParameters[MemoryStructure.NodeParameter.Property_City]);
            // D-2 has an empty cell and D-3 one without a colon: neither takes D-1's serial number.
            Assert.Equal(new[] { "D-1:SN-1", "D-2:", "D-3:" }, property.ChildNodes.Select(d =>
                d.NodeParameters[MemoryStructure.NodeParameter.Device_Id] + ":" + d.NodeParameters[MemoryStructure.NodeParameter.Device_SerialNumber]));
            // D-1's second row, a day later with an empty cell, keeps the device's protection class.
            Assert.Equal(new[] { "FIRST", "FIRST" }, property.ChildNodes[0].ChildNodes.Select(sequence =>
                sequence.NodeParameters[MemoryStructure.NodeParameter.TestSequence_ProtectionClass]));
        }

        [Fact]
        public void UresMinimumLimitIsKeptBesideItsResult()
        {
            var test = (TestMemoryNode)new SecutestS2BRITELINParser().ParseMeasurementNode("U0", "0.5 V", "MIN 0.3 V", "Pozytywny");

            Assert.Equal("0.5 V", test.MeasurementResults[MemoryStructure.ResultIdentificator.URES_URES]);
            Assert.Equal("> 0.3 V", test.MeasurementResults[MemoryStructure.ResultIdentificator.URES_URES_Max]);
            Assert.Equal(MemoryStructure.Evaluate.PASS, test.Evaluation);
        }
    }
}
