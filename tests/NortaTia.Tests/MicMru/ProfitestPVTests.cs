/*
 * Exercises ProfitestPV's reading and sending of its memory tree over a line protocol scripted by
 * ScriptedDevice. The memory is a dictionary from four-digit hex addresses to records written as
 * hex text; AnsweringSearchObject serves "MW:READ" from it and stores "MW:WRITE" into it. The
 * tests cover a full walk of buildings and their strings, a building read retried after one failed
 * reply, an empty memory, and a structure sent and then read back through the same dictionary.
 * Each test waits on an event set by the meter's finish or error events.
 */
using System;
using System.Collections.Generic;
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
    /// ProfitestPV.ReadStructure against a PV tester memory answered line by line: "MW:READaaaa"
    /// gets the record at that address (ProfitestPVParser describes the layout).
    /// </summary>
    public class ProfitestPVTests
    {
        [Fact]
        public void ReadStructureWalksBuildingsAndStringsIntoAMemoryStructure()
        {
            // Multi-byte fields are little-endian hex, so "0400" links to address 0004 and "0200"
            // counts 2; the walk follows these links from the header at 0000 rather than reading
            // addresses in order.
            var memory = new Dictionary<string, string>
            {
                // header: 2 buildings, 3 strings
                { "0000", "02000300" },
                // building "B1": next building 0004, 2 strings from 0002
                { "0001", "01000000" + "0400" + "0200" + "0200" + "0000" + Hex("B1") },
                // string "S1" with a passed test, next string 0003
                { "0002", "02000000" + "0300" + Hex("S1") + "01" + "01" + Floats(612.5f, 8.25f, 950f, 41f, 16f, 0f, 1000f, 2.2e6f, 0.12f, 0.5f) },
                // string "S2" without a test
                { "0003", "02000000" + "0000" + Hex("S2") + "00" },
                // building "B2": last, 1 string at 0005
                { "0004", "01000000" + "0000" + "0100" + "0500" + "0000" + Hex("B2") },
                { "0005", "02000000" + "0000" + Hex("S3") + "00" },
            };
            var meter = new ProfitestPV { SearchObject = AnsweringSearchObject(memory) };
            MemoryStructure structure = null;
            var finished = new ManualResetEvent(false);
            meter.StructureReadingFinished += (sender, e) => { structure = e.Structure; finished.Set(); };
            // An error also releases the wait, so a failed read stops at the NotNull check instead
            // of running into the 10 s limit.
            meter.OperationError += (sender, e) => finished.Set();

            meter.ReadStructure();

            Assert.True(finished.WaitOne(10000));
            Assert.NotNull(structure);
            MemoryNode customer = Assert.Single(structure.MemoryNodes);
            // Buildings come out in link order, B1 then B2, under a single customer node.
            Assert.Equal(new[] { "B1", "B2" }, customer.ChildNodes.Select(b => b.NodeParameters[MemoryStructure.NodeParameter.Building_Id]));
            Assert.Equal(new[] { "S1", "S2" }, customer.ChildNodes[0].ChildNodes.Select(s => s.NodeParameters[MemoryStructure.NodeParameter.Group_Id]));
            Assert.Equal("S3", Assert.Single(customer.ChildNodes[1].ChildNodes).NodeParameters[MemoryStructure.NodeParameter.Group_Id]);
            var test = (TestMemoryNode)Assert.Single(customer.ChildNodes[0].ChildNodes[0].ChildNodes);
            Assert.Equal(MemoryStructure.TestType.PVtest, test.TestType);
            Assert.Equal(MemoryStructure.Evaluate.PASS, test.Evaluation);
            // The first of the ten floats is shown as PVtest_U, and the eighth, 2.2e6, is shown as
            // "2200000" under PVtest_RISO.
            Assert.Equal("612.5", test.MeasurementResults[MemoryStructure.ResultIdentificator.PVtest_U]);
            Assert.Equal("2200000", test.MeasurementResults[MemoryStructure.ResultIdentificator.PVtest_RISO]);
            // S2's record has its test byte set to 00, so its node has no test child.
            Assert.Empty(customer.ChildNodes[0].ChildNodes[1].ChildNodes);
        }

        [Fact]
        public void ABuildingReadThatFailsOnceIsReadAgain()
        {
            var memory = new Dictionary<string, string>
            {
                { "0000", "02000100" },
                { "0001", "01000000" + "0000" + "0100" + "0200" + "0000" + Hex("B1") },
                { "0002", "02000000" + "0000" + Hex("S1") + "00" },
            };
            // Set on the first read of 0001, so only that request gets "ERR" and every later one
            // is answered from memory.
            bool failed = false;
            var meter = new ProfitestPV { SearchObject = new ScriptedSearchObject(new ScriptedDevice(request =>
            {
                // The first read of the building gets no record, as after a lost reply.
                if (request.StartsWith("MW:READ0001") && !failed)
                {
                    failed = true;
                    return ScriptedDevice.Text("ERR\n");
                }
                // The four characters after "MW:READ" are the address; anything after them is
                // ignored.
                string address = request.Substring("MW:READ".Length, 4);
                return ScriptedDevice.Text("MW:READ" + address + ":" + memory[address] + "\n");
            })) };
            MemoryStructure structure = null;
            var finished = new ManualResetEvent(false);
            meter.StructureReadingFinished += (sender, e) => { structure = e.Structure; finished.Set(); };
            meter.OperationError += (sender, e) => finished.Set();

            meter.ReadStructure();

            Assert.True(finished.WaitOne(10000));
            Assert.NotNull(structure);
            // Passes only if the meter asks for 0001 again after the ERR and builds B1 with its
            // string S1 as if nothing had failed.
            MemoryNode building = Assert.Single(Assert.Single(structure.MemoryNodes).ChildNodes);
            Assert.Equal("B1", building.NodeParameters[MemoryStructure.NodeParameter.Building_Id]);
            Assert.Equal("S1", Assert.Single(building.ChildNodes).NodeParameters[MemoryStructure.NodeParameter.Group_Id]);
        }

        [Fact]
        public void AMemoryWithoutHeaderEndsInNoResults()
        {
            // With an empty dictionary even the header at 0000 is answered with "ERR".
            var meter = new ProfitestPV { SearchObject = AnsweringSearchObject(new Dictionary<string, string>()) };
            OperationErrorEventArgs.OperationErrorType? error = null;
            // Handlers run in the order they were added, so error is set before the second handler
            // releases the wait.
            meter.OperationError += (sender, e) => error = e.ErrorType;
            var finished = new ManualResetEvent(false);
            meter.OperationError += (sender, e) => finished.Set();

            meter.ReadStructure();

            Assert.True(finished.WaitOne(10000));
            Assert.Equal(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable, error);
            // The meter must also leave its in-progress state after the error.
            Assert.False(meter.IsOperationInProgress);
        }

        [Fact]
        public void SentStructureIsReadBackAsTheSameTree()
        {
            var structure = new MemoryStructure();
            structure.MemoryNodes.Add(Node(MemoryStructure.NodeType.Customer, MemoryStructure.NodeParameter.Customer_Id, "C",
                Node(MemoryStructure.NodeType.Building, MemoryStructure.NodeParameter.Building_Id, "B1",
                    Node(MemoryStructure.NodeType.ElectricalEquipment, MemoryStructure.NodeParameter.Group_Id, "S1"),
                    Node(MemoryStructure.NodeType.ElectricalEquipment, MemoryStructure.NodeParameter.Group_Id, "S2")),
                Node(MemoryStructure.NodeType.Building, MemoryStructure.NodeParameter.Building_Id, "B2",
                    Node(MemoryStructure.NodeType.ElectricalEquipment, MemoryStructure.NodeParameter.Group_Id, "S3"))));
            var memory = new Dictionary<string, string>();
            var meter = new ProfitestPV { SearchObject = AnsweringSearchObject(memory) };
            var sent = new ManualResetEvent(false);
            meter.SendingStructureFinished += (sender, e) => sent.Set();

            // SendStructure writes records into memory through "MW:WRITE" commands; the read below
            // starts only after SendingStructureFinished, so it sees every written record.
            meter.SendStructure(structure);

            Assert.True(sent.WaitOne(10000));
            MemoryStructure read = null;
            var finished = new ManualResetEvent(false);
            meter.StructureReadingFinished += (sender, e) => { read = e.Structure; finished.Set(); };
            meter.ReadStructure();
            Assert.True(finished.WaitOne(10000));
            MemoryNode customer = Assert.Single(read.MemoryNodes);
            Assert.Equal(new[] { "B1", "B2" }, customer.ChildNodes.Select(b => b.NodeParameters[MemoryStructure.NodeParameter.Building_Id]));
            // The strings must come back in the sent order across both buildings.
            Assert.Equal(new[] { "S1", "S2", "S3" }, customer.ChildNodes.SelectMany(b => b.ChildNodes)
                .Select(s => s.NodeParameters[MemoryStructure.NodeParameter.Group_Id]));
        }

        private static MemoryNode Node(MemoryStructure.NodeType type, MemoryStructure.NodeParameter parameter, string value, params MemoryNode[] children)
        {
            // Makes a node with one parameter and the given children in their given order.
            return new MemoryNode
            {
                NodeType = type,
                NodeParameters = new Dictionary<MemoryStructure.NodeParameter, string> { { parameter, value } },
                ChildNodes = children.ToList()
            };
        }

        private static string Hex(string text)
        {
            // Gives the ASCII bytes as uppercase hex without separators, e.g. "B1" gives "4231".
            return BitConverter.ToString(Encoding.ASCII.GetBytes(text)).Replace("-", "");
        }

        private static string Floats(params float[] values)
        {
            // Gives each float's four bytes in BitConverter's machine byte order, little-endian on
            // common platforms, e.g. 1f gives "0000803F".
            return BitConverter.ToString(values.SelectMany(BitConverter.GetBytes).ToArray()).Replace("-", "");
        }

        /// <summary>
        /// The meter's serial link, answering each "MW:READaaaa" command with the record stored at
        /// aaaa and storing each "MW:WRITEaaaa..." record, as the tester does; other commands get "OK".
        /// </summary>
        private static ScriptedSearchObject AnsweringSearchObject(Dictionary<string, string> memory)
        {
            return new ScriptedSearchObject(new ScriptedDevice(request =>
            {
                string command = request.TrimEnd('\n');
                string reply = "OK\n";
                if (command.StartsWith("MW:READ"))
                {
                    string address = command.Substring("MW:READ".Length);
                    // An address with no record gets "ERR\n".
                    reply = memory.ContainsKey(address) ? "MW:READ" + address + ":" + memory[address] + "\n" : "ERR\n";
                }
                else if (command.StartsWith("MW:WRITE"))
                {
                    // "MW:WRITE" is 8 characters, so the address is the next 4 and the rest of the
                    // line is stored as the record that a later read returns after "MW:READaaaa:".
                    memory[command.Substring(8, 4)] = command.Substring(12);
                }
                return ScriptedDevice.Text(reply);
            }));
        }
    }
}
