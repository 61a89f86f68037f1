/*
 * Builds an MRU-200 memory image as two byte files and serves it through MruMemory, a reply
 * function that answers each request frame the meter sends. The results file holds 32-byte records
 * and the dates file holds 4-byte words, each after a 16-byte header and laid out as 10 banks of
 * 99 cells. Each test runs ReadStructure, waits for StructureReadingFinished and checks the tests
 * found in the returned tree. MruMemory keeps the slice opened by the last 's' request, so a 'T'
 * fetch only works after one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using BriviNia.CommunicationHandlers;
using BriviNia.Meters;
using BriviNia.Structures.Base;
using NortaTia.Tests.Meters;
using Xunit;

namespace NortaTia.Tests.MicMru
{
    /// <summary>
    /// MRU200.ReadStructure against an MRU-200 memory answered frame by frame in the meter's file
    /// protocol ('K''B' used cells of a bank, 'K''H''s' open part of a file, 'K''H''T' fetch it).
    /// </summary>
    public class MRU200Tests
    {
        private const int HeaderSize = 16;
        private const int RecordSize = 32;

        [Fact]
        public void ReadStructureGivesATestPerStoredCell()
        {
            // Cell c of bank b starts at HeaderSize + ((b - 1) * 99 + (c - 1)) * RecordSize, so
            // bank 2, cell 1 starts at 16 + 99 * 32 = 3184; every record not written below stays
            // zero.
            var results = new byte[HeaderSize + 99 * 10 * RecordSize];
            // The dates file keeps the same layout with one 4-byte word per cell, so bank 2, cell
            // 1 starts at 16 + 99 * 4 = 412.
            var dates = new byte[HeaderSize + 99 * 10 * 4];
            // Bank 1, cell 1: continuity, R 0.42 Ω.
            byte[] rcont = Record(7, 0.42f, 4.5f, 50f);
            Array.Copy(rcont, 0, results, HeaderSize, RecordSize);
            // Bank 2, cell 1: impulse earth resistance 12.3 Ω with a 4 µs pulse.
            byte[] impact = Record(4, 12.3f, 1f, 50f);
            Array.Copy(impact, 0, results, HeaderSize + 99 * RecordSize, RecordSize);
            // A packed date word whose fields start at bits 0, 12, 16, 21 and 26; the same word is
            // written for both stored cells.
            uint date = 2020u | 3u << 12 | 15u << 16 | 10u << 21 | 30u << 26;
            Array.Copy(BitConverter.GetBytes(date), 0, dates, HeaderSize, 4);
            Array.Copy(BitConverter.GetBytes(date), 0, dates, HeaderSize + 99 * 4, 4);
            var files = new Dictionary<string, byte[]>
            {
                { "A2:/Measures/measures.arch", results },
                { "A2:/Measures/measdate.arch", dates },
            };
            // usedCells {1, 1} reports one used cell in banks 1 and 2 and none in any later bank,
            // so only the two records written above are read.
            var meter = new MRU200 { SearchObject = new ScriptedSearchObject(new ScriptedDevice(MruMemory(files, new byte[] { 1, 1 }))) };
            meter.BasicInformation.SerialNumber = "700300";
            meter.BasicInformation.SoftwareVersion = "2.10";
            MemoryStructure structure = null;
            var finished = new ManualResetEvent(false);
            meter.StructureReadingFinished += (sender, e) => { structure = e.Structure; finished.Set(); };

            meter.ReadStructure();

            // ReadStructure returns before the reading ends and the tree arrives through the
            // event; the 20 s limit turns a hung read into a failure.
            Assert.True(finished.WaitOne(20000));
            // Expects one top node with one child per bank read, each holding a single node with a
            // single test, and collects those tests in bank order.
            List<TestMemoryNode> tests = Assert.Single(structure.MemoryNodes).ChildNodes
                .Select(ground => (TestMemoryNode)Assert.Single(Assert.Single(ground.ChildNodes).ChildNodes)).ToList();
            Assert.Equal(2, tests.Count);
            Assert.Equal(MemoryStructure.TestType.RCONT, tests[0].TestType);
            Assert.Equal("0.42 Ω", tests[0].MeasurementResults[MemoryStructure.ResultIdentificator.RCONT_R]);
            Assert.Equal(MemoryStructure.TestType.RE, tests[1].TestType);
            Assert.Equal("12.3 Ω", tests[1].MeasurementResults[MemoryStructure.ResultIdentificator.RE_IMPATC_RE]);
            // The pulse time is a result, not the time of the test.
            Assert.Equal("4 µs", tests[1].MeasurementResults[MemoryStructure.ResultIdentificator.RE_IMPACT_PULSE_TIME]);
        }

        [Fact]
        public void ASecondReadGivesTheSameTests()
        {
            var results = new byte[HeaderSize + 99 * 10 * RecordSize];
            Array.Copy(Record(7, 0.42f, 4.5f, 50f), 0, results, HeaderSize, RecordSize);
            Array.Copy(Record(7, 0.75f, 4.5f, 50f), 0, results, HeaderSize + 99 * RecordSize, RecordSize);
            var dates = new byte[HeaderSize + 99 * 10 * 4];
            uint date = 2020u | 3u << 12 | 15u << 16 | 10u << 21 | 30u << 26;
            Array.Copy(BitConverter.GetBytes(date), 0, dates, HeaderSize, 4);
            Array.Copy(BitConverter.GetBytes(date), 0, dates, HeaderSize + 99 * 4, 4);
            var files = new Dictionary<string, byte[]>
            {
                { "A2:/Measures/measures.arch", results },
                { "A2:/Measures/measdate.arch", dates },
            };
            var meter = new MRU200 { SearchObject = new ScriptedSearchObject(new ScriptedDevice(MruMemory(files, new byte[] { 1, 1 }))) };
            MemoryStructure structure = null;
            // An AutoResetEvent clears itself after each wait, so the second WaitOne needs a
            // second StructureReadingFinished rather than passing on the first one's signal.
            var finished = new AutoResetEvent(false);
            meter.StructureReadingFinished += (sender, e) => { structure = e.Structure; finished.Set(); };

            for (int read = 0; read < 2; read++)
            {
                // Cleared so the second pass cannot succeed on the tree left by the first.
                structure = null;
                meter.ReadStructure();

                Assert.True(finished.WaitOne(20000));
                // Both reads use the same meter and the same MruMemory, so this fails if state
                // left by the first read changes, drops or doubles the cells of the second.
                Assert.Equal(new[] { "0.42 Ω", "0.75 Ω" }, Assert.Single(structure.MemoryNodes).ChildNodes
                    .Select(ground => ((TestMemoryNode)ground.ChildNodes[0].ChildNodes[0]).MeasurementResults[MemoryStructure.ResultIdentificator.RCONT_R]));
            }
        }

        /// <summary>
        /// A record: type in byte 0, no flags, then three floats from byte 8.
        /// </summary>
        private static byte[] Record(byte type, float first, float second, float third)
        {
            // Bytes 1 to 7 and 20 to 31 stay zero.
            var record = new byte[RecordSize];
            record[0] = type;
            Array.Copy(BitConverter.GetBytes(first), 0, record, 8, 4);
            Array.Copy(BitConverter.GetBytes(second), 0, record, 12, 4);
            Array.Copy(BitConverter.GetBytes(third), 0, record, 16, 4);
            return record;
        }

        /// <summary>
        /// The meter's side of the link: the used cells per bank, and the files it serves.
        /// </summary>
        private static Func<string, byte[]> MruMemory(Dictionary<string, byte[]> files, byte[] usedCells)
        {
            byte[] opened = null;
            return request =>
            {
                // Code page 1252 maps each char of the request to one byte, so the frame's bytes
                // come back as they were sent.
                byte[] data = Encoding.GetEncoding(1252).GetBytes(request);
                // Every frame must pass the check over all of its bytes before it is answered.
                Assert.True(Crc.Check(data));
                // The reader sees the frame without its first byte and its last two, starting at
                // 'K'.
                var reader = new BinaryReader(new MemoryStream(data, 1, data.Length - 3));
                Assert.Equal((byte)'K', reader.ReadByte());
                byte[] reply;
                switch ((char)reader.ReadByte())
                {
                    case 'B':
                        int bank = reader.ReadByte();
                        // Banks are numbered from 1; a bank past the end of usedCells reports 0
                        // used cells.
                        reply = new[] { bank <= usedCells.Length ? usedCells[bank - 1] : (byte)0 };
                        break;
                    case 'H':
                        // After 'H', a 'T' fetches the slice kept by the last open request; any
                        // other char opens a new one.
                        if (reader.ReadChar() == 'T')
                        {
                            // The slice is padded up to whole 132-byte blocks with 5 bytes on each
                            // side: 200 bytes take (200 + 131) / 132 = 2 blocks, giving a 274-byte
                            // reply with the data from byte 5.
                            reply = new byte[5 + (opened.Length + 131) / 132 * 132 + 5];
                            Array.Copy(opened, 0, reply, 5, opened.Length);
                        }
                        else
                        {
                            // Offset and count are little-endian 32-bit values followed by the
                            // file name as a length-prefixed BinaryReader string; a name missing
                            // from files throws KeyNotFoundException.
                            uint offset = reader.ReadUInt32();
                            uint count = reader.ReadUInt32();
                            opened = new byte[count];
                            Array.Copy(files[reader.ReadString()], offset, opened, 0, count);
                            // The reply has 0x53 in byte 0, the count in bytes 2 to 5 and the
                            // number of 132-byte blocks in bytes 6 and 7, e.g. 2 for a count of
                            // 200.
                            reply = new byte[10];
                            reply[0] = 0x53;
                            Array.Copy(BitConverter.GetBytes(count), 0, reply, 2, 4);
                            Array.Copy(BitConverter.GetBytes((ushort)((count + 131) / 132)), 0, reply, 6, 2);
                        }
                        break;
                    default:
                        // Any command letter other than 'B' or 'H' fails the test.
                        throw new InvalidOperationException();
                }
                return reply;
            };
        }
    }
}
