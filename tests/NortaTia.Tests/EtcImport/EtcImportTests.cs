/*
 * Runs ETCParser over .etc files and compares the tree it builds with text outlines, one line per
 * node, written by the Outline helpers at the end. Besides the file of each root element, some
 * tests feed edited copies written to the temp folder: one without empty limit attributes, one
 * with an exponent limit, and one with an older etcversion. Those copies are deleted in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using BriviNia.DataProviders;
using BriviNia.Structures.Base;
using Xunit;

namespace NortaTia.Tests.EtcImport
{
    /// <summary>
    /// ETC import (job 3) through BriviNia.DataProviders.ETCParser as the program calls it: the root
    /// element picks the meter's ETC parser, which reads the embedded ETCFieldLinks.xml. Each file's
    /// tree is compared with an outline in Data/ (one line per node: type, parameters, and for tests
    /// the test type, verdict and results). PSI files go to the S2 parser and Seculife ST files to
    /// the S4 parser, so they share those outlines.
    /// </summary>
    public class EtcImportTests
    {
        /// <summary>
        /// Data files are looked up under EtcImport/Data in the test run's base directory.
        /// </summary>
        private static string DataPath(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EtcImport", "Data", name);
        }

        [Theory]
        [InlineData("ProfitestM", "ProfitestM")]
        [InlineData("Profitest204", "Profitest204")]
        [InlineData("SecutestS2", "SecutestS2")]
        [InlineData("SecutestPSI", "SecutestS2")]
        [InlineData("SecutestS4", "SecutestS4")]
        [InlineData("SeculifeST", "SecutestS4")]
        [InlineData("SeculifeSR", "SeculifeSR")]
        [InlineData("GMSTsmart", "GMSTsmart")]
        public void EtcFileOfEachRootElementParsesIntoItsTree(string name, string outline)
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The invariant culture makes any culture-dependent number parsing or formatting give
            // the same outline text on every machine; the thread's culture is put back in finally.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                MemoryStructureWrapper wrapper = new ETCParser().ParseFile(DataPath(name + ".etc"));

                Assert.NotNull(wrapper);
                Assert.NotNull(wrapper.MemoryStructure);
                // Windows line endings in an outline file are turned into \n, the only line ending
                // Outline writes.
                string expected = File.ReadAllText(DataPath(outline + ".txt"), Encoding.UTF8).Replace("\r\n", "\n");
                Assert.Equal(expected, Outline(wrapper.MemoryStructure));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Theory]
        [InlineData("ProfitestM")]
        [InlineData("Profitest204")]
        public void ResultsWithoutLimitAttributesAreStillRead(string name)
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            string path = Path.Combine(Path.GetTempPath(), "nolimits-" + Guid.NewGuid().ToString("N") + ".etc");
            // Every empty upperlimit/lowerlimit pair is removed, yet the expected outline is the
            // one for the unedited file.
            File.WriteAllText(path, File.ReadAllText(DataPath(name + ".etc")).Replace(" upperlimit=\"\" lowerlimit=\"\"", ""));
            try
            {
                MemoryStructureWrapper wrapper = new ETCParser().ParseFile(path);

                string expected = File.ReadAllText(DataPath(name + ".txt"), Encoding.UTF8).Replace("\r\n", "\n");
                Assert.Equal(expected, Outline(wrapper.MemoryStructure));
            }
            finally
            {
                File.Delete(path);
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ProfitestLimitWithAnExponentOfNoPrefixKeepsItsMagnitude()
        {
            string path = Path.Combine(Path.GetTempPath(), "limit-" + Guid.NewGuid().ToString("N") + ".etc");
            // String.Replace changes every result in amperes with empty limits, giving each a
            // lowerlimit of 8.0E1, that is 80.
            File.WriteAllText(path, File.ReadAllText(DataPath("ProfitestM.etc")).Replace("unit=\"A\" upperlimit=\"\" lowerlimit=\"\"", "unit=\"A\" upperlimit=\"\" lowerlimit=\"8.0E1\""));
            try
            {
                // The spaces on both sides match one whole outline entry, and the value must come
                // out as 8.0E1, not scaled by a prefix.
                Assert.Contains(" ZLPE_IK_Min=8.0E1 ", Outline(new ETCParser().ParseFile(path).MemoryStructure));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void EtcFileOlderThanVersion150IsTurnedDownAsNeedingUpdate()
        {
            string path = Path.Combine(Path.GetTempPath(), "old-" + Guid.NewGuid().ToString("N") + ".etc");
            // Only the version attribute changes, from 01.50.00 to 01.49.99, just below the
            // version the test name gives.
            File.WriteAllText(path, File.ReadAllText(DataPath("SecutestS4.etc")).Replace("etcversion=\"01.50.00\"", "etcversion=\"01.49.99\""));
            try
            {
                ETCParser parser = new ETCParser();

                // An outdated file yields null rather than a tree, and the parser keeps the update
                // flag and the version string read from the file.
                Assert.Null(parser.ParseFile(path));
                Assert.True(parser.etcFileNeedUpdate);
                Assert.Equal("01.49.99", parser.etcFileVersion);
            }
            finally
            {
                File.Delete(path);
            }
        }

        private static string Outline(MemoryStructure structure)
        {
            StringBuilder text = new StringBuilder();
            foreach (MemoryNode node in structure.MemoryNodes)
            {
                Outline(node, 0, text);
            }
            return text.ToString();
        }

        private static void Outline(MemoryNode node, int depth, StringBuilder text)
        {
            // Two spaces of indent per level, so a device under a customer starts with two spaces
            // and its test sequence with four.
            text.Append(new string(' ', depth * 2)).Append(node.NodeType);
            // Parameters and results are sorted by their enum names with ordinal comparison, so
            // the text does not depend on dictionary order or culture.
            foreach (KeyValuePair<MemoryStructure.NodeParameter, string> parameter in node.NodeParameters.OrderBy(p => p.Key.ToString(), StringComparer.Ordinal))
            {
                text.Append(' ').Append(parameter.Key).Append('=').Append(parameter.Value);
            }
            TestMemoryNode test = node as TestMemoryNode;
            if (test != null)
            {
                text.Append(" | ").Append(test.TestType).Append(' ').Append(test.Evaluation);
                foreach (KeyValuePair<MemoryStructure.ResultIdentificator, string> result in test.MeasurementResults.OrderBy(r => r.Key.ToString(), StringComparer.Ordinal))
                {
                    text.Append(' ').Append(result.Key).Append('=').Append(result.Value.Replace('\u0001', ';'));
                }
            }
            text.Append('\n');
            // Children follow their parent's line one level deeper, so the outline lists the tree
            // depth first.
            foreach (MemoryNode child in node.ChildNodes)
            {
                Outline(child, depth + 1, text);
            }
        }
    }
}
