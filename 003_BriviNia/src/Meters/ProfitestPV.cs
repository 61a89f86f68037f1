/*
 * Drives a serial-connected meter through three operations over SearchObject.DataManager:
 * detection, reading its memory structure and writing one back. Detection is an event chain in
 * which each reply handler unsubscribes itself, subscribes the next step and sends the next
 * request. Reading sends one memory read at address 0000 to get counts, then a background thread
 * issues blocking reads that follow address links between records and build a Customer → Building
 * → ElectricalEquipment tree on the parser. Sending runs on a background thread that writes parsed
 * lines, sets the device clock and reinitializes memory. _isOperationInProgress keeps a read and a
 * send from overlapping; detection does not check it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.MeterDetection;
using BriviNia.Structures.Base;

namespace BriviNia.Meters
{
    public class ProfitestPV : Meter
    {
        /// <summary>
        /// Produces the newline-terminated ASCII command frames for every request this class sends.
        /// </summary>
        private ProfitestPVCommandBuilder _builder;
        /// <summary>
        /// Set by the send error handler, which runs on whatever thread raises the event, and
        /// polled by the send worker thread between commands; volatile so the worker sees the
        /// change.
        /// </summary>
        private volatile bool _sendStructureFailed;

        /// <summary>
        /// The parser is cast to ProfitestPVParser throughout this class, so it must stay that
        /// type.
        /// </summary>
        public ProfitestPV()
        {
            this._builder = new ProfitestPVCommandBuilder();
            this._model = MeterModel.ProfitestPV;
            this._parser = new ProfitestPVParser();

        }

        /// <summary>
        /// Lets callers use SendStructure with this meter.
        /// </summary>
        public override bool IsStructureSendingSupported
        {
            get { return true; }
        }

        public override void ReadStructure()
        {
            // A second request while one runs returns silently, with no error event.
            if (_isOperationInProgress)
                return;
            //communication
            if (!SearchObject.DataManager.StartCommunication())
            {
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
                return;
            }

            // Set only after communication starts, so a port failure leaves the meter free for
            // another attempt.
            _isOperationInProgress = true;

            //setting up the delegates
            SearchObject.DataManager.CommunicationErrorOccured += OnReadStructureCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived += OnReadStructureDataFrameReceived;

            //build memory read command frame and send
            var dataFrame = _builder.ReadMemmoryFrame("0000");
            SearchObject.DataManager.Send(dataFrame);
        }

        /// <summary>
        /// Ends the read: detaches both read handlers, closes communication and reports
        /// OperationError.
        /// </summary>
        private void OnReadStructureCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            _isOperationInProgress = false;
            SearchObject.DataManager.CommunicationErrorOccured -= OnReadStructureCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= OnReadStructureDataFrameReceived;
            SearchObject.DataManager.StopCommunication();
            RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.OperationError));
        }

        /// <summary>
        /// Detaches both handlers first so later frames do not reach this handler again. On success
        /// communication stays open, because CreateStructure keeps reading and stops it itself.
        /// </summary>
        private void OnReadStructureDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            var line = string.Empty;
            SearchObject.DataManager.DataFrameReceived -= OnReadStructureDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnReadStructureCommunicationErrorOccured;
            // DataWasReaded extracts the reply line; the object and DS counts are then parsed from
            // that same line.
            if ((_parser as ProfitestPVParser).DataWasReaded(e.Data, out line))
            {
                CreateStructure((_parser as ProfitestPVParser).ObjectToRead(line), (_parser as ProfitestPVParser).DSToRead(line));
            }
            else
            {
                SearchObject.DataManager.StopCommunication();
                _isOperationInProgress = false;
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable));
            }
        }

        /// <summary>
        /// Walks the building records on a new thread, because every read blocks for up to 5000 ms.
        /// Each building record gives the next building's address (offset 20, length 4), its group
        /// count, the first group address (offset 28) and its id (offset 36, length 2); each group
        /// record gives the next group's address (offset 20) and its id (offset 24). Both loops are
        /// do-while, so with ObjectCount or a group count of 0 one record is still read.
        /// </summary>
        public void CreateStructure(int ObjectCount, int DsCount)
        {
            Thread CalculationThread = new Thread(() =>
            {
                try
                {
                    // Any structure left on the parser from an earlier read is replaced.
                    var profitestPVParser = this._parser as ProfitestPVParser;
                    profitestPVParser.Structure = new MemoryStructure();
                    profitestPVParser.Structure.MemoryNodes = new List<MemoryNode>();
                    profitestPVParser.Structure.MemoryNodes.Add(
                        new MemoryNode()
                        {
                            ChildNodes = new List<MemoryNode>(),
                            NodeParameters = new Dictionary<MemoryStructure.NodeParameter, string>(),
                            NodeType = MemoryStructure.NodeType.Customer
                        });
                    // The single root customer gets fixed id and name values.
                    profitestPVParser.Structure.MemoryNodes[0].NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Id, "ProfitestPV");
                    profitestPVParser.Structure.MemoryNodes[0].NodeParameters.Add(MemoryStructure.NodeParameter.Customer_Name, "Default");
                    var customer = profitestPVParser.Structure.MemoryNodes[0];
                    // i counts building iterations, j counts group iterations within the current
                    // building, and AllGroups counts successful group reads across all buildings.
                    int i = 1; int AllGroups = 0; int j = 1;
                    // Hex address strings; "1" becomes "0001" at the top of the loop. nextAdr is
                    // overwritten once the first building record is read.
                    string initAddress = Convert.ToInt32("1").ToString("X"); //address for Building
                    string nextAdr = Convert.ToInt32("2").ToString("X"); // address for group
                    do
                    {
                        // Only shorter strings are padded, e.g. "1A" → "001A"; four or more
                        // characters pass unchanged.
                        if (initAddress.Length < 4)
                        {
                            initAddress = initAddress.Insert(0, new string('0', 4 - initAddress.Length));
                        }

                        DataFrame dataFrame = _builder.ReadMemmoryFrame(initAddress);

                        // Blocks until a reply arrives or 5000 ms pass; the buffer goes straight
                        // to the parser.
                        var buffer = ExecuteCommandSynchronously(dataFrame, 5000);
                        string line = string.Empty;
                        // If the read fails, no building node is added and its groups are skipped.
                        // initAddress is unchanged, so the next iteration reads the same address
                        // again while i still advances.
                        if (profitestPVParser.DataWasReaded(buffer, out line))
                        {
                            // The building record links to the next building, like a linked list
                            // in meter memory.
                            initAddress = profitestPVParser.CalculateNextAddress(line, 20, 4);
                            int GroupsInBuilding = profitestPVParser.StringsInObject(line);
                            nextAdr = profitestPVParser.CalculateNextAddress(line, 28, 4);
                            string bId = profitestPVParser.CalculateString(line, 36, 2).TrimEnd(' ');


                            customer.ChildNodes.Add(new MemoryNode()
                            {
                                ChildNodes = new List<MemoryNode>(),
                                NodeParameters = new Dictionary<MemoryStructure.NodeParameter, string>(),
                                NodeType = MemoryStructure.NodeType.Building
                            });
                            // The building just added is the last child node.
                            customer.ChildNodes[customer.ChildNodes.Count - 1].NodeParameters.Add(MemoryStructure.NodeParameter.Building_Id, bId);
                            // The building's groups are attached to this node.
                            var building = customer.ChildNodes[customer.ChildNodes.Count - 1];

                            // The group counter restarts for each building.
                            j = 1;
                            do
                            {

                                MemoryNode node = new MemoryNode()
                                {
                                    ChildNodes = new List<MemoryNode>(),
                                    NodeParameters = new Dictionary<MemoryStructure.NodeParameter, string>(),
                                    NodeType = MemoryStructure.NodeType.ElectricalEquipment
                                };
                                // Pads the first group address, which comes from the building
                                // record at offset 28.
                                if (nextAdr.Length < 4)
                                {
                                    nextAdr = nextAdr.Insert(0, new string('0', 4 - nextAdr.Length));
                                }

                                dataFrame = _builder.ReadMemmoryFrame(nextAdr);
                                buffer = ExecuteCommandSynchronously(dataFrame, 5000);
                                // On a failed read the node is dropped and nextAdr is unchanged,
                                // so the same address is retried while j still advances.
                                if (profitestPVParser.DataWasReaded(buffer, out line))
                                {
                                    AllGroups++;
                                    // Link to the next group record in this building.
                                    nextAdr = profitestPVParser.CalculateNextAddress(line, 20, 4);
                                    // Padded here as well, so the check at the top of the loop
                                    // only matters for the first group address of each building.
                                    if (nextAdr.Length < 4)
                                    {
                                        nextAdr = nextAdr.Insert(0, new string('0', 4 - nextAdr.Length));
                                    }

                                    string grId = profitestPVParser.CalculateString(line, 24, 2).TrimEnd(' ');
                                    node.NodeParameters.Add(MemoryStructure.NodeParameter.Group_Id, grId);
                                    // CreateTestNode may return null, and the group then has no
                                    // children.
                                    MemoryNode test = profitestPVParser.CreateTestNode(line);
                                    if (test != null)
                                    {
                                        node.ChildNodes.Add(test);
                                    }

                                    // A group is attached only after a successful read.
                                    building.ChildNodes.Add(node);
                                }

                                j++;
                            } while (j <= GroupsInBuilding);
                        }

                        i++;
                    } while (i <= ObjectCount);
                    // Communication closes only after every read has been issued.
                    SearchObject.DataManager.StopCommunication();
                    // Cleared before the event is raised so a handler can start another operation.
                    _isOperationInProgress = false;
                    RaiseStructureReadingFinished(this, new StructureReadEventArgs(profitestPVParser.Structure));
                }
                catch (Exception)
                {
                    // Any exception, such as a parse or cast failure, ends the read with
                    // OperationInterrupted, and the partly built structure is not reported.
                    SearchObject.DataManager.StopCommunication();
                    _isOperationInProgress = false;
                    RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.OperationInterrupted));
                }
            });
            // Returns at once; the caller learns the result only through the finished or error
            // events.
            CalculationThread.Start();
        }

        /// <summary>
        /// Only the error event is subscribed; replies are taken by ExecuteCommandSynchronously on
        /// the worker thread. Order on the device: every structure line, then the clock, then
        /// REINIT.
        /// </summary>
        public override void SendStructure(MemoryStructure structure)
        {
            if (_isOperationInProgress)
                return;

            //communication
            if (!SearchObject.DataManager.StartCommunication())
            {
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
                return;
            }
            _isOperationInProgress = true;
            // Reset so the failure of an earlier send does not stop this one.
            _sendStructureFailed = false;
            SearchObject.DataManager.CommunicationErrorOccured += OnSendStructureCommunicationErrorOccured;
            Thread CalculationThread = new Thread(() =>
            {
                // Each line becomes one "MW:WRITE" command with a trailing newline.
                var linesToWrite = (_parser as ProfitestPVParser).ParseStructure(structure);
                foreach (string line in linesToWrite)
                {
                    // Checked between lines so a communication error stops the write sequence.
                    if (_sendStructureFailed)
                        break;
                    var dataFrame = _builder.GenerateCommandFrame("MW:WRITE" + line); //sending structure
                    // Long frames go out in 64-byte chunks, each awaited separately; a 150-byte
                    // frame is sent as 64, 64 and 22 bytes.
                    if (dataFrame.Data.Length > 64)
                    {
                        using (var stream = new MemoryStream(dataFrame.Data))
                        {
                            stream.Position = 0;
                            var buffer = new byte[64];
                            int bytesRead = 0; 
                            // Read returns 0 at the end of the frame, and the failure flag is also
                            // checked between chunks.
                            while (!_sendStructureFailed && (bytesRead = stream.Read(buffer, 0, 64)) > 0)
                            {
                                // Copies only the bytes read, so the short last chunk carries none
                                // of the previous chunk's bytes.
                                var correctlyReadData = new byte[bytesRead];
                                Array.Copy(buffer, correctlyReadData, bytesRead);
                                var result = ExecuteCommandSynchronously(new DataFrame(correctlyReadData), 5000);
                                var answer = Encoding.ASCII.GetString(result);
                                Thread.Sleep(10);
                            }
                            // Skips the whole-frame send below so a chunked frame is not sent
                            // twice.
                            continue;
                        }
                    }

                    // Frames of 64 bytes or fewer go out in one command.
                    var out1 = ExecuteCommandSynchronously(dataFrame, 5000);
                    var ans = Encoding.ASCII.GetString(out1);
                } //write structure
                // On failure the error handler has already closed communication and raised the
                // error, so the worker only clears the busy flag.
                if (_sendStructureFailed) { _isOperationInProgress = false; return; }

                //set time
                ExecuteCommandSynchronously(_builder.GenerateCommandFrame("MW:TIME:WRITE" + string.Format("{0}{1}{2}{3}{4}{5}", //timestamp
                    DateTime.Now.Second.ToString("D2"),
                    DateTime.Now.Minute.ToString("D2"),
                    DateTime.Now.Hour.ToString("D2"),
                    DateTime.Now.Day.ToString("D2"),
                    DateTime.Now.Month.ToString("D2"),
                    (DateTime.Now.Year % 100).ToString("D2") //year (last two digits)
                    )), 5000);
                // The time command just sent carries seconds, minutes, hour, day, month and
                // two-digit year, each zero-padded to two digits, with a short pause after it.
                Thread.Sleep(10);
                // Checked again so REINIT is not sent after a failure.
                if (_sendStructureFailed) { _isOperationInProgress = false; return; }
                //re-init :)
                ExecuteCommandSynchronously(_builder.GenerateCommandFrame("MW:REINIT"), 5000);
                //communication
                SearchObject.DataManager.CommunicationErrorOccured -= OnSendStructureCommunicationErrorOccured;
                // The flag is cleared on both the failed and the successful path.
                _isOperationInProgress = false;
                // A failure during REINIT has already been reported by the error handler. Removing
                // that handler above is then a no-op, since removing an unsubscribed delegate does
                // nothing in C#.
                if (_sendStructureFailed)
                    return;
                // Success closes communication and reports completion as SendConfig.
                SearchObject.DataManager.StopCommunication();
                RaiseSendingStructureFinished(this, new OperationCompletedEventArg(OperationCompletedEventArg.OperationTypes.SendConfig));
            });
            // Runs detached; the caller gets the outcome only through events.
            CalculationThread.Start();
        }

        /// <summary>
        /// Unlike the read path, this does not clear _isOperationInProgress; the worker thread
        /// stops its command sequence and clears it.
        /// </summary>
        private void OnSendStructureCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            // Set first so the worker stops at its next check between commands; a command already
            // issued still waits for its reply or timeout.
            _sendStructureFailed = true;
            SearchObject.DataManager.CommunicationErrorOccured -= OnSendStructureCommunicationErrorOccured;
            SearchObject.DataManager.StopCommunication();
            RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.OperationError));
        }

        /// <summary>
        /// Doesn't check _isOperationInProgress. Chain: TYPE → SERIALNO → FIRMWARE → HARDWARE, and
        /// reaching step 4 counts as found.
        /// </summary>
        internal override void SearchForMeter()
        {
            ////initialization of the meter's communication parameters
            SearchObject.Initialize(_model);

            //communication
            if (!SearchObject.DataManager.StartCommunication())
            {
                // No handlers are attached yet, so nothing needs detaching.
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
                return;
            }

            //setting up the delegates

            SearchObject.DataManager.DataFrameReceived += SearchForMeterCallbackStep1;
            // This error handler stays attached through all four steps and is removed only at step
            // 4 or on error.
            SearchObject.DataManager.CommunicationErrorOccured += SearchForMeterErrorCallback;

            //build version command frame and send
            //success of the compound operations determines foud or not found
            var df = _builder.VersionFrame();
            SearchObject.DataManager.Send(df);
        }



        private void SearchForMeterCallbackStep1(object sender, FetcherDataReceivedEventArgs e)
        {
            // Detached before the next step subscribes, so the next reply reaches step 2 only.
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep1;
            // The type reply is kept as the raw data the detection matches the model by; the name
            // comes from the model.
            _basicInformation = new MeterBasicInformation();
            _basicInformation.RawData = Encoding.ASCII.GetString(e.Data);
            _basicInformation.MeterName = _model.ToString();

            var dataFrame = _builder.SerialNoFrame();
            // Subscribed before sending so the serial-number reply cannot be missed.
            SearchObject.DataManager.DataFrameReceived += SearchForMeterCallbackStep2;
            SearchObject.DataManager.Send(dataFrame);
        }

        private void SearchForMeterCallbackStep2(object sender, FetcherDataReceivedEventArgs e)
        {
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep2;
            // The serial number is parsed from the raw reply bytes.
            _basicInformation.SerialNumber = (_parser as ProfitestPVParser).ParseSerialNoFrame(e.Data);

            SearchObject.DataManager.DataFrameReceived += SearchForMeterCallbackStep3;
            //build firmware command frame and send
            var dataFrame = _builder.FirmwareFrame();
            SearchObject.DataManager.Send(dataFrame);
        }

        private void SearchForMeterCallbackStep3(object sender, FetcherDataReceivedEventArgs e)
        {
            // The firmware text starts SoftwareVersion; step 4 appends the hardware text after a
            // space, e.g. "1.2" and "B" give "1.2 B".
            _basicInformation.SoftwareVersion = (_parser as ProfitestPVParser).ParseFirmwareFrame(e.Data);
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep3;
            var dataFrame = _builder.HardwareFrame();
            SearchObject.DataManager.DataFrameReceived += SearchForMeterCallbackStep4;
            SearchObject.DataManager.Send(dataFrame);
        }

        private void SearchForMeterCallbackStep4(object sender, FetcherDataReceivedEventArgs e)
        {
            _basicInformation.SoftwareVersion += " " + (_parser as ProfitestPVParser).ParseHardwareFrame(e.Data);
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep4;
            // The search counts as successful because all four replies arrived; no reply content
            // is checked here.
            SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
            //comm stop here
            SearchObject.DataManager.StopCommunication();
            RaiseSearchFinished(this, new SearchFinishedEventArgs(true));
        }

        /// <summary>
        /// The error can arrive at any step, so every step handler is detached; removing one that
        /// isn't subscribed does nothing in C#.
        /// </summary>
        private void SearchForMeterErrorCallback(object sender, FetcherCommunicationErrorEventArgs e)
        {
            SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep1;
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep2;
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep3;
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep4;
            SearchObject.DataManager.StopCommunication();
            RaiseSearchFinished(this, new SearchFinishedEventArgs(false));
        }

    }
}
