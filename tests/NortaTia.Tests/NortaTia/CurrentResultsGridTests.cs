using System.Collections.Generic;
using System.Linq;
using System.Text;
using BriviNia.Meters;
using BriviNia.Structures.Base;
using NortaTia.Components;
using Xunit;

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
    }
}
