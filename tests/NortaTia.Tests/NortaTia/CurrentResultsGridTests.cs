using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using BriviNia.Meters;
using BriviNia.Structures.Base;
using DataTypes.Components;
using NortaTia.Components;
using Xunit;
using Meter = BriviNia.Meters.Meter;

namespace NortaTia.Tests.NortaTia
{
    /// <summary>
    /// Live results of a meter without memory as the results view shows them: the 003 parser's
    /// result names read by the grid parser of the same meter.
    /// </summary>
    public class CurrentResultsGridTests
    {
        [Fact]
        public void DefibrillatorResultsShowTheirValuesWithTheirUnits()
        {
            TestMemoryNode test = new SeculifeDFParser().ParseDefibrillatorTestResult(Encoding.ASCII.GetBytes("150, 2000, 45, 60, 8\r\n"));

            List<DataGridTestMemoryNode> rows = new DataGridSeculifeDFParser().ParseTestNode(test);

            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, rows.Select(r => r.No));
            Assert.Equal(new[] { "150", "2000", "45", "60", "8" }, rows.Select(r => r.Value));
            Assert.Equal(new[] { "J", "V", "A", "ms", "s" }, rows.Select(r => r.Unit));
        }

        [Fact]
        public void ImportedDefibrillatorResultsReachTheExportedXml()
        {
            TestMemoryNode test = new SeculifeDFParser().ParseDefibrillatorTestResult(Encoding.ASCII.GetBytes("150, 2000, 45, 60, 8\r\n"));
            var sequence = new MemoryNode { NodeType = MemoryStructure.NodeType.TestSequence, ChildNodes = { test } };

            XDocument doc = new global::BelvoVan.BelvoVan().TryParseDataFromDeviceWithoutMemory(
                new TestingDeviceInfo { Type = Meter.MeterModel.SeculifeDF }, new List<MemoryNode> { sequence });

            Assert.Contains("\"Value\":\"2000\"", doc.ToString());
        }
    }
}
