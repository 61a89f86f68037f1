/*
 * Tests XLSParser against customers.xlsx from the output folder's Excel/Data. Mapping builds a
 * ResultBindins whose client and device BindPairs tie each BindProperty to a column header. The
 * device ID header is passed in, so one test can name a header the sheet lacks. The parser lists
 * the sheet's headers, ParseFile turns rows into customer nodes with device children, and
 * LastError reports the outcome after ParseFile.
 */
using System.IO;
using System.Linq;
using BriviNia.Meters.Parsers.XLS;
using BriviNia.Structures.Base;
using NortaTia.View.XLSImport;
using Xunit;

namespace NortaTia.Tests.Excel
{
    /// <summary>
    /// The XLS import (XLSParser over the OLE DB stand-in) of a made-up customer/device list.
    /// </summary>
    public class XlsImportTests
    {
        /// <summary>
        /// The path is relative to BaseDirectory, so the workbook must be copied into the build
        /// output.
        /// </summary>
        private static readonly string Workbook = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Excel", "Data", "customers.xlsx");

        /// <summary>
        /// The second argument of every pair is empty. The third argument is the header text that
        /// the sheet is matched against.
        /// </summary>
        private static ResultBindins Mapping(string deviceIdColumn)
        {
            ResultBindins bindings = new ResultBindins();
            bindings.ClientBinding = new[]
            {
                new BindPair(BindProperty.CustomerDesignatio, "", "Customer"),
                new BindPair(BindProperty.CustomerID, "", "Customer no"),
                new BindPair(BindProperty.City, "", "City"),
            };
            bindings.DeviceBinding = new[]
            {
                new BindPair(BindProperty.DeviceDesignation, "", "Device"),
                new BindPair(BindProperty.DeviceID, "", deviceIdColumn),
                new BindPair(BindProperty.DeviceSerialNumber, "", "Serial"),
            };
            return bindings;
        }

        [Fact]
        public void ImportsCustomersWithTheirDevicesThroughTheColumnMapping()
        {
            XLSParser parser = new XLSParser(Workbook);
            // Headers come back in the sheet's column order.
            Assert.Equal(new[] { "Customer", "Customer no", "City", "Device", "Device no", "Serial" }, parser.retriveColumnList());

            MemoryStructure structure = parser.ParseFile(Mapping("Device no"));

            Assert.Equal(XLSParser.XLSErrors.OK, parser.LastError);
            Assert.Equal(new[] { "K-100", "K-200" }, structure.MemoryNodes.Select(c => c.NodeParameters[MemoryStructure.NodeParameter.Customer_Id]).ToArray());
            MemoryNode acme = structure.MemoryNodes[0];
            Assert.Equal("Acme Works", acme.NodeParameters[MemoryStructure.NodeParameter.Customer_Name]);
            Assert.Equal("Eastfield", acme.NodeParameters[MemoryStructure.NodeParameter.Customer_City]);
            // Acme Works holds two devices, so rows for the same customer end up under one
            // customer node.
            Assert.Equal(new[] { "D-7", "D-8" }, acme.ChildNodes.Select(d => d.NodeParameters[MemoryStructure.NodeParameter.Device_Id]).ToArray());
            Assert.All(acme.ChildNodes, d => Assert.Equal(MemoryStructure.NodeType.Device, d.NodeType));
            // An empty cell gives an empty serial number; a number cell comes as text.
            Assert.Equal("", acme.ChildNodes[1].NodeParameters[MemoryStructure.NodeParameter.Device_SerialNumber]);
            Assert.Equal("4471", structure.MemoryNodes[1].ChildNodes.Single().NodeParameters[MemoryStructure.NodeParameter.Device_SerialNumber]);
        }

        [Fact]
        public void AColumnMappedButMissingInTheSheetFailsTheImport()
        {
            XLSParser parser = new XLSParser(Workbook);

            MemoryStructure structure = parser.ParseFile(Mapping("Asset no"));

            // A mapped header that is missing, such as "Asset no", sets CriticalError but still
            // returns a structure. Only the absence of device nodes is checked, so customer nodes
            // may still be present.
            Assert.Equal(XLSParser.XLSErrors.CriticalError, parser.LastError);
            Assert.Empty(structure.MemoryNodes.SelectMany(c => c.ChildNodes));
        }
    }
}
