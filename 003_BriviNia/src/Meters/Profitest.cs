using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.MeterDetection;
using BriviNia.Structures.Base;

namespace BriviNia.Meters
{
    /// <summary>
    /// Class for PROFITEST meter kind.
    /// </summary>
    class Profitest : Meter
    {
        #region Fields

        /// <summary>
        /// Builder for sending server commands.
        /// </summary>
        private ProfitestCommandBuilder _builder;

        /// <summary>
        /// Reader for structures that are about to be send.
        /// </summary>
        private StreamReader _structureReader;

        /// <summary>
        /// Stream used to identify the meter
        /// </summary>
        private MemoryStream _searchData;

        private int _sendPackageCounter;

        private int _packageCount;

        private bool _isMarkedForAbort;

        private Thread _sendStructureThread;

        private String _finalizeCommand = String.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new <see cref="Profitest"/> instance.
        /// </summary>
        public Profitest() : base()
        {
            _model = MeterModel.Profitest;
            _parser = new ProfitestParser();
            _builder = new ProfitestCommandBuilder();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether structure sending is supported by this meter.
        /// </summary>
        public override bool IsStructureSendingSupported
        {
            get { return true; }
        }

        #endregion

        #region Methods

        #region Reading Structure

        /// <summary>
        /// Reads a structure from the meter.
        /// </summary>
        public override void ReadStructure()
        {
            if (!_isOperationInProgress)
            {
                if (!SearchObject.DataManager.StartCommunication())
                {
                    RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
                    return;
                }

                _isOperationInProgress = true;
                SearchObject.DataManager.CommunicationErrorOccured += OnReadStructureCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived += OnReadStructureDataFrameReceived;
                DataFrame readStructureFrame = _builder.ReadStructureFrame();
                SearchObject.DataManager.Send(readStructureFrame);
            }
        }

        /// <summary>
        /// Called when server answer is received.
        /// </summary>
        private void OnReadStructureDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            // Communication is stopped and handlers are detached before parsing, so a malformed
            // reply cannot be handled twice.
            SearchObject.DataManager.StopCommunication();
            SearchObject.DataManager.DataFrameReceived -= OnReadStructureDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnReadStructureCommunicationErrorOccured;
            XmlDocument structureDoc = new XmlDocument();
            
            try
            {
                // The response bytes are wrapped as they are, and parsing starts at offset 2, so
                // the first two bytes of the reply are always skipped.
                MemoryStream ms = new MemoryStream(e.Data);
                // seek to offset two, because the first byte may not be read always by the following XmlDocument.Load func.
                ms.Position = 2; 
                structureDoc.Load(ms);
            }
            catch (Exception)
            {
                _isOperationInProgress = false;
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable));
                return;
            }
            
            _parser.OperationProgress += OnParserOperationProgress;
            _parser.OperationCompleted += OnParserOperationCompleted;
            _parser.OperationError += OnParserOperationError;
            _parser.ProvideLanguageDataHandler = ProvideLanguageDataHandler;
            // Carefull: Here I have called the specific XmlParser instance's ParseDocument method so that the parser can return the Profitest structure.
            // The Profitest structure is a special one that needs some additional parameter assignments which cannot be accomplished by the base parsing method.
            ((ProfitestParser)_parser).ParseDocument(structureDoc);
        }

        /// <summary>
        /// Called by the parser instance if an internal parser error has occured.
        /// </summary>
        private void OnParserOperationError(object sender, EventArgs e)
        {
            _parser.OperationProgress -= OnParserOperationProgress;
            _parser.OperationCompleted -= OnParserOperationCompleted;
            _parser.OperationError -= OnParserOperationError;
            _parser.ProvideLanguageDataHandler = null;

            _isOperationInProgress = false;
            OperationErrorEventArgs args = new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ParserError);
            RaiseOperationError(this, args);
        }

        /// <summary>
        /// Called by the parser instance when a structure has successfully been parsed.
        /// </summary>
        private void OnParserOperationCompleted(object sender, EventArgs e)
        {
            _parser.OperationProgress -= OnParserOperationProgress;
            _parser.OperationCompleted -= OnParserOperationCompleted;
            _parser.OperationError -= OnParserOperationError;
            _parser.ProvideLanguageDataHandler = null;

            _isOperationInProgress = false;
            StructureReadEventArgs args = new StructureReadEventArgs(_parser.Structure);
            RaiseStructureReadingFinished(this, args);
        }

        /// <summary>
        /// Called by the parser instance when parsing progresses.
        /// </summary>
        private void OnParserOperationProgress(object sender, OperationProgressEventArgs e)
        {
            RaiseOperationProgress(this, e);
        }

        /// <summary>
        /// Called when a communication error has occured.
        /// </summary>
        private void OnReadStructureCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            _isOperationInProgress = false;
            SearchObject.DataManager.CommunicationErrorOccured -= OnReadStructureCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= OnReadStructureDataFrameReceived;
            // The send-side error handler is also removed here, so a read error leaves no send
            // subscription behind.
            SearchObject.DataManager.CommunicationErrorOccured -= OnSendStructureCommunicationErrorOccured;
            SearchObject.DataManager.StopCommunication();
            RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ConnectionLost));
        }

        #endregion

        #region Sending Structure

        /// <summary>
        /// Sends a structure to the meter.
        /// </summary>
        public override void SendStructure(MemoryStructure structure)
        {
            if (!_isOperationInProgress)
            {
                if (!SearchObject.DataManager.StartCommunication())
                {
                    RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
                    return;
                }

                _packageCount = 0;
                _sendPackageCounter = 0;
                _isOperationInProgress = true;
                SearchObject.DataManager.CommunicationErrorOccured += OnSendStructureCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived += OnSendStructureInitializedDataFrameReceived;
                MemoryStream structureStream = _builder.SendStructureStream(structure);
                // The builder returns an empty stream when no XML document could be created. In
                // that case all subscriptions made above are undone before reporting an invalid
                // structure.
                if (structureStream.Length == 0)
                {
                    structureStream.Close();
                    _isOperationInProgress = false;
                    SearchObject.DataManager.CommunicationErrorOccured -= OnSendStructureCommunicationErrorOccured;
                    SearchObject.DataManager.DataFrameReceived -= OnSendStructureInitializedDataFrameReceived;
                    SearchObject.DataManager.StopCommunication();
                    RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.StructureIsInvalid));
                    return;
                }

                _structureReader = new StreamReader(structureStream);
                // The stream is rewound because saving the document leaves its position at the
                // end.
                _structureReader.BaseStream.Position = 0;
                DataFrame initializeFrame = _builder.InitializeSendStructureFrame();
                SearchObject.DataManager.Send(initializeFrame);
            }
        }

        /// <summary>
        /// Called when server has answered intialization command for structure sending.
        /// </summary>
        private void OnSendStructureInitializedDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            // Handlers are detached before the worker thread starts. During block transfer no
            // communication error handler is subscribed, and ExecuteCommandSynchronously carries
            // the blocks instead.
            SearchObject.DataManager.DataFrameReceived -= OnSendStructureInitializedDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnSendStructureCommunicationErrorOccured;
            BeginSendStructure();
        }

        /// <summary>
        /// Starts sending the given structure.
        /// </summary>
        private void BeginSendStructure()
        {
            // Sending runs on its own thread because it blocks on synchronous commands and sleeps.
            _sendStructureThread = new Thread(SendStructureThread);
            _sendStructureThread.Start();
        }

        private void SendStructureThread()
        {
            char[] buffer = null;
            // Package count is the number of 1024-char blocks, rounded up; for example a 2500-byte
            // stream gives 3. It is derived from the byte length, so with multi-byte characters it
            // can differ from the number of blocks actually read.
            _packageCount = (int)(Math.Ceiling((double)_structureReader.BaseStream.Length / 1024d));
            buffer = new char[1024];
            int count = _structureReader.ReadBlock(buffer, 0, buffer.Length);

            if (count > 0)
            {
                // the structure start data must be parsed and the appropriate tag must be sent as "close" command, closing the last structure tag
                String bufferString = new String(buffer, 0, count);
                // Only the first block is searched for the root tag. If "<PROFITEST" is not within
                // the first 1024 characters, or the tag name does not end there, the structure is
                // reported as invalid.
                int tagStartIndex = bufferString.IndexOf("<PROFITEST");
                int tagEndIndex = tagStartIndex < 0 ? -1 : bufferString.IndexOfAny(new char[] { ' ', '>', '\t', '\r', '\n' }, tagStartIndex); // tag may look like "<PROFITEST attrib1=..." or "<PROFITEST>" So the first index ending the tag name must be searched for.
                if (tagEndIndex < 0)
                {
                    _structureReader.Close();
                    _isOperationInProgress = false;
                    SearchObject.DataManager.StopCommunication();
                    RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.StructureIsInvalid));
                    return;
                }
                                                                            // _finalizeCommand will be something like "</PROFITEST"
                _finalizeCommand = "</" + bufferString.Substring(tagStartIndex + 1, tagEndIndex - tagStartIndex - 1);
                if (!_finalizeCommand.Trim().EndsWith(">"))
                {
                    _finalizeCommand += ">\n";
                }

                DataFrame dataFrame = _builder.SendStructureFrame(buffer, count);
                // The first block is sent before the loop so the close tag is known before any
                // later block goes out.
                ExecuteCommandSynchronously(dataFrame);
            }
            else
            {
                _structureReader.Close();
                _isOperationInProgress = false;
                SearchObject.DataManager.StopCommunication();
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.StructureIsInvalid));
                return;
            }

            // The loop sends each remaining block and reports progress, and it exits only when
            // ReadBlock returns 0, which triggers the finalize step.
            while (count > 0)
            {
                _sendPackageCounter++;
                // Progress is floored per block; with 3 packages it reports 33, 66 and 100. If the
                // rounded-up count is too low for the actual blocks, the value can pass 100.
                int progress = Convert.ToInt32(Math.Floor((double)_sendPackageCounter / _packageCount * 100));
                RaiseOperationProgress(this, new OperationProgressEventArgs(progress));

                buffer = new char[1024];
                count = _structureReader.ReadBlock(buffer, 0, buffer.Length);

                if (count > 0)
                {
                    DataFrame dataFrame = _builder.SendStructureFrame(buffer, count);
                    ExecuteCommandSynchronously(dataFrame);

                    // There is a 100 ms pause between blocks before the next one is sent.
                    Thread.Sleep(100);
                }
                else
                {
                    // Finalize the structure receiving
                    _structureReader.Close();
                    // The final close tag is sent after a 500 ms pause. Only here are response
                    // handlers attached again, so the meter's reply to the close tag completes the
                    // operation.
                    Thread.Sleep(500);
                    SearchObject.DataManager.CommunicationErrorOccured += OnSendStructureCommunicationErrorOccured;
                    SearchObject.DataManager.DataFrameReceived += OnSendStructureFinalizeResponseReceived;
                    // The close tag is sent with the same 1252 code page as the data blocks.
                    SearchObject.DataManager.Send(new DataFrame(Encoding.GetEncoding(1252).GetBytes(_finalizeCommand)));
                }
            }
        }

        /// <summary>
        /// Called when structure sending has finished completely.
        /// </summary>
        private void OnSendStructureFinalizeResponseReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            SearchObject.DataManager.DataFrameReceived -= OnSendStructureFinalizeResponseReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnSendStructureCommunicationErrorOccured;
            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;
            RaiseSendingStructureFinished(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when a communication error has occured while sending a structure.
        /// </summary>
        private void OnSendStructureCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            SearchObject.DataManager.DataFrameReceived -= OnSendStructureFinalizeResponseReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnSendStructureCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= OnSendStructureInitializedDataFrameReceived;
            SearchObject.DataManager.StopCommunication();
            _isOperationInProgress = false;
            RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ConnectionLost));
        }

        #endregion

        /// <summary>
        /// Aborts the current operation.
        /// </summary>
        public override void AbortOperation()
        {
            GC.Collect();
            // Only a flag is set here, and nothing in this class reads it.
            _isMarkedForAbort = true;
        }

        #region Searching

        /// <summary>
        /// Called when an error occured while checking.
        /// </summary>
        private void SearchForMeterErrorCallback(object sender, FetcherCommunicationErrorEventArgs e)
        {
            // This may run before step 0 has created the stream, so null is checked.
            if (_searchData != null)
            {
                _searchData.Close();
                _searchData.Dispose();
            }

            SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
            // It is not known which step is subscribed, so all of them are removed; removing a
            // handler that is not attached is a no-op.
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep0;
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep1;
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep2;
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep3;
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep4;
            SearchObject.DataManager.StopCommunication();
            RaiseSearchFinished(this, new SearchFinishedEventArgs(false));
        }

        /// <summary>
        /// Searches for the meter on the currently active connection.
        /// </summary>
        internal override void SearchForMeter()
        {
            // Initialize the search to build the correct search frames
            SearchObject.Initialize(_model);

            if (!SearchObject.DataManager.StartCommunication())
            {
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
                return;
            }

            SearchObject.DataManager.DataFrameReceived += SearchForMeterCallbackStep0;
            SearchObject.DataManager.CommunicationErrorOccured += SearchForMeterErrorCallback;
            // The search sends the close tag first, then calibration date, type, serial number and
            // firmware. Each reply is appended to the search stream in that order.
            DataFrame frame = _builder.UnlockTesterFrame();
            SearchObject.DataManager.Send(frame);
        }

        /// <summary>
        /// Unlock signal response.
        /// </summary>
        private void SearchForMeterCallbackStep0(object sender, FetcherDataReceivedEventArgs e)
        {
            // The unlock reply is kept as well, so the parser receives all five replies
            // concatenated.
            _searchData = new MemoryStream();
            _searchData.Write(e.Data, 0, e.Data.Length);
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep0;
            SearchObject.DataManager.DataFrameReceived += SearchForMeterCallbackStep1;
            DataFrame frame = _builder.CalibrationDateFrame();
            SearchObject.DataManager.Send(frame);
        }

        /// <summary>
        /// Calibration date response.
        /// </summary>
        private void SearchForMeterCallbackStep1(object sender, FetcherDataReceivedEventArgs e)
        {
            _searchData.Write(e.Data, 0, e.Data.Length);
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep1;
            SearchObject.DataManager.DataFrameReceived += SearchForMeterCallbackStep2;
            DataFrame frame = _builder.IdentificationFrame();
            SearchObject.DataManager.Send(frame);
        }

        /// <summary>
        /// Identification response.
        /// </summary>
        private void SearchForMeterCallbackStep2(object sender, FetcherDataReceivedEventArgs e)
        {
            _searchData.Write(e.Data, 0, e.Data.Length);
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep2;
            SearchObject.DataManager.DataFrameReceived += SearchForMeterCallbackStep3;
            DataFrame frame = _builder.SerialNumberFrame();
            SearchObject.DataManager.Send(frame);
        }

        /// <summary>
        /// Serial number response.
        /// </summary>
        private void SearchForMeterCallbackStep3(object sender, FetcherDataReceivedEventArgs e)
        {
            _searchData.Write(e.Data, 0, e.Data.Length);
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep3;
            SearchObject.DataManager.DataFrameReceived += SearchForMeterCallbackStep4;
            DataFrame frame = _builder.VersionFrame();
            SearchObject.DataManager.Send(frame);
        }

        /// <summary>
        /// Firmware version response.
        /// </summary>
        protected virtual void SearchForMeterCallbackStep4(object sender, FetcherDataReceivedEventArgs e)
        {
            _searchData.Write(e.Data, 0, e.Data.Length);
            // The parser gets the whole concatenated byte sequence and returns null when the meter
            // is not recognized.
            MeterBasicInformation information = _parser.ParseVersionFrame(_searchData.ToArray());

            if (_searchData != null)
            {
                _searchData.Close();
                _searchData.Dispose();
            }

            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep4;
            SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
            SearchObject.DataManager.StopCommunication();

            if (information != null)
            {
                _basicInformation = information;
                RaiseSearchFinished(this, new SearchFinishedEventArgs(true));
            }
            else
            {
                RaiseSearchFinished(this, new SearchFinishedEventArgs(false));
            }
        }

        #endregion

        #endregion
    }
}
