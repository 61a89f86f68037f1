/*
 * Drives one meter model over the shared SearchObject.DataManager through event-driven exchanges:
 * detection (a version query, then a structure-import query), reading the stored structure as XML
 * and parsing it, and sending a structure back as XML fragments. Each exchange starts
 * communication, attaches a step handler to DataFrameReceived and an error handler to
 * CommunicationErrorOccured, then sends a frame. Each step handler detaches itself and attaches
 * the next before sending, so one step listens at a time. The inherited _isOperationInProgress
 * flag gates reads and sends, and completion, error and unsupported-import paths clear it.
 * Aborting sets a flag and asks the parser to stop, which the read path reports as Aborted.
 */
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.CommunicationHandlers.Serial;
using BriviNia.MeterDetection;
using BriviNia.Structures.Base;
using System;
using System.IO.Ports;
using System.Xml;
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.Structures;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices.ComTypes;
using System.Linq;

namespace BriviNia.Meters
{
    class SecutestS4 : Meter
    {
        /// <summary>
        /// Structure waiting to be sent; set by SendStructure or by the parse of the loaded
        /// document, and read by send step 2 when it is converted to XML.
        /// </summary>
        private MemoryStructure _structure;
        /// <summary>
        /// Builder shared by detection and CheckForStructureSending; the read and send paths create
        /// their own instances, which build identical frames because the builder holds no state.
        /// </summary>
        private SecutestS4CommandBuilder _builder;
        /// <summary>
        /// Result of the last structure-import query, filled by either CheckForStructureSending or
        /// detection step 2; it stays false until a reply containing "true" arrives.
        /// </summary>
        private bool _isSendingSupported;
        /// <summary>
        /// Set by AbortOperation and used by the parser error handler, which reports Aborted
        /// instead of ParserError and then clears it.
        /// </summary>
        private bool _isMarkedForAbort;

        public SecutestS4()
        {
            _model = MeterModel.SecutestS4;
            _parser = new SecutestS4Parser();
            _builder = new SecutestS4CommandBuilder();
        }

        public override void CheckForStructureSending()
        {
            ProgramLog.LogInfo("S4 CheckForStructureSending");
            if (!SearchObject.DataManager.StartCommunication())
            {
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ConnectionLost));
            }
            // The import query runs synchronously here rather than through events; communication
            // is stopped afterwards whatever the reply, and a null reply leaves the previous flag
            // value.
            byte[] response = ExecuteCommandSynchronously(_builder.HasStructureImportFrame(), 10000);
            if (response != null)
            {
                string sResponse = Encoding.UTF8.GetString(response);
                // Case-insensitive substring test: a reply of "TRUE\r" or "true" sets the flag,
                // and an empty or any other reply clears it.
                _isSendingSupported = !(string.IsNullOrEmpty(sResponse)) && sResponse.ToLower().Contains("true");
            }
            SearchObject.DataManager.StopCommunication();
            ProgramLog.LogInfo("S4 CheckForStructureSending finished with result:" + _isSendingSupported.ToString());
        }

        /// <summary>
        /// Detection runs in two event steps: the version reply is parsed into basic information,
        /// then the import reply sets send support. If communication fails to start, it returns
        /// without raising SearchFinished.
        /// </summary>
        internal override void SearchForMeter()
        {
            SearchObject.Initialize(_model);
            if (!SearchObject.DataManager.StartCommunication()) { return; }
            SearchObject.DataManager.CommunicationErrorOccured += OnSearchCommunicationError;
            SearchObject.DataManager.DataFrameReceived += OnDataFrameReceivedStep1;
            SearchObject.DataManager.Send(_builder.VersionFrame());
        }

        void OnDataFrameReceivedStep1(object sender, FetcherDataReceivedEventArgs e)
        {
            _basicInformation = _parser.ParseVersionFrame(e.Data);
            // Step 1 swaps itself for step 2 before sending the next query, so the import reply is
            // not parsed as a version frame.
            SearchObject.DataManager.DataFrameReceived -= OnDataFrameReceivedStep1;
            SearchObject.DataManager.DataFrameReceived += OnDataFrameReceivedStep2;
            SearchObject.DataManager.Send(_builder.HasStructureImportFrame());
        }

        void OnDataFrameReceivedStep2(object sender, FetcherDataReceivedEventArgs e)
        {
            string sResponse = Encoding.UTF8.GetString(e.Data);
            _isSendingSupported = !(string.IsNullOrEmpty(sResponse)) && sResponse.ToLower().Contains("true");
            SearchObject.DataManager.DataFrameReceived -= OnDataFrameReceivedStep2;
            SearchObject.DataManager.CommunicationErrorOccured -= OnSearchCommunicationError;
            SearchObject.DataManager.StopCommunication();

            // Search success depends only on the version reply parsing to non-null; the import
            // reply affects only the send-support flag.
            if (_basicInformation != null)
            {
                RaiseSearchFinished(this, new SearchFinishedEventArgs(true));
            }
            else
            {
                RaiseSearchFinished(this, new SearchFinishedEventArgs(false));
            }
        }

        void OnSearchCommunicationError(object sender, FetcherCommunicationErrorEventArgs e)
        {
            // Both step handlers are unsubscribed here, whichever step was pending.
            SearchObject.DataManager.CommunicationErrorOccured -= OnSearchCommunicationError;
            SearchObject.DataManager.DataFrameReceived -= OnDataFrameReceivedStep1;
            SearchObject.DataManager.DataFrameReceived -= OnDataFrameReceivedStep2;
            SearchObject.DataManager.StopCommunication();
            RaiseSearchFinished(this, new SearchFinishedEventArgs(false));
        }

        public override bool IsStructureSendingSupported
        {
            get
            {
                return _isSendingSupported;
            }
        }

        /// <summary>
        /// Calls are ignored while another operation runs. The flag is cleared only by the parser
        /// completion or error handlers, by a communication error, or when the port fails to start.
        /// </summary>
        public override void ReadStructure()
        {
            if (_isOperationInProgress == false)
            {
                _isOperationInProgress = true;
                // The parser is replaced before each read, so the handlers attached after the
                // download go onto the instance that parses this read.
                _parser = new SecutestS4Parser();
                if (!SearchObject.DataManager.StartCommunication())
                {
                    // _isOperationInProgress is cleared on this path so later reads and sends run.
                    _isOperationInProgress = false;
                    RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
                    return;
                }
                SearchObject.DataManager.CommunicationErrorOccured += OnReadStructureCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived += OnReadStructureDataFrameReceived;
                SecutestS4CommandBuilder builder = new SecutestS4CommandBuilder();
                DataFrame readCommand = builder.ReadStructureFrame();
                // The validator is handed to the serial manager for this read only. Both the data
                // handler and the read error handler remove it, so other exchanges run without it.
                FetcherSerialPort.ValidateFrame frameValidator = ReadDataValidator;
                (SearchObject.DataManager as SerialPortManager).SetValidator(frameValidator);
                SearchObject.DataManager.Send(readCommand);
            }
        }

        /// <summary>
        /// A frame passes only when its UTF-8 text holds all four markers. For example, a buffer
        /// that stops before "&lt;/SECUTEST&gt;" returns false, and null or empty input also
        /// returns false.
        /// </summary>
        private bool ReadDataValidator(byte[] frame)
        {
            if (frame == null || frame.Length < 1)
                return false;
            bool isValid = false;
            string fram = Encoding.UTF8.GetString(frame);
            if (fram.Contains("<SECUTEST") && fram.Contains("<DATABASE") && fram.Contains("</DATABASE>")
                && fram.Contains("</SECUTEST>"))
            {
                isValid = true;
            }
            return isValid;
        }

        void OnReadStructureDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            // Communication stops and both handlers are detached before parsing, so later frames
            // do not re-enter this handler while the document is processed.
            SearchObject.DataManager.StopCommunication();
            (SearchObject.DataManager as SerialPortManager).RemoveValidator();
            SearchObject.DataManager.CommunicationErrorOccured -= OnReadStructureCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= OnReadStructureDataFrameReceived;
            string fetched = Encoding.UTF8.GetString(e.Data);
            var document = new XmlDocument();

            // Drops characters one at a time until the text starts with '<'. For example,
            // "\r\n<SECUTEST>…" becomes "<SECUTEST>…", so LoadXml does not meet text before the
            // root element.
            while (!fetched.StartsWith("<"))
            {
                fetched = fetched.Substring(1);
            }

            // Trims trailing characters the same way, such as a final "\r\n", until the text ends
            // with '>'.
            while (!fetched.EndsWith(">"))
            {
                fetched = fetched.Substring(0, fetched.Length - 1);
            }

            document.LoadXml(fetched);
            // Handlers are attached before ParseDocument is called, so a completion or error
            // raised during that call is still received.
            _parser.OperationProgress += OnParserOperationProgress;
            _parser.OperationCompleted += OnParserOperationCompleted;
            _parser.OperationError += OnParserOperationError;
            _parser.ProvideLanguageDataHandler = ProvideLanguageDataHandler;
            (_parser as SecutestS4Parser).ParseDocument(document);
        }


        /// <summary>
        /// Detaches from the parser and clears the in-progress flag before raising, so a listener
        /// reacting to the error can start a new read.
        /// </summary>
        void OnParserOperationError(object sender, EventArgs e)
        {
            _parser.OperationProgress -= OnParserOperationProgress;
            _parser.OperationCompleted -= OnParserOperationCompleted;
            _parser.OperationError -= OnParserOperationError;
            _parser.ProvideLanguageDataHandler = null;
            _isOperationInProgress = false;

            OperationErrorEventArgs args;
            if (_isMarkedForAbort == true)
            {
                args = new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.Aborted);
                _isMarkedForAbort = false;
                RaiseOperationError(this, args);
            }
            else
            {
                args = new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ParserError);
                RaiseOperationError(this, args);
            }
        }

        /// <summary>
        /// Hands the parser's Structure to listeners after detaching; the flag is cleared first for
        /// the same reason as in the error handler.
        /// </summary>
        void OnParserOperationCompleted(object sender, EventArgs e)
        {
            _parser.OperationProgress -= OnParserOperationProgress;
            _parser.OperationCompleted -= OnParserOperationCompleted;
            _parser.OperationError -= OnParserOperationError;
            _parser.ProvideLanguageDataHandler = null;
            _isOperationInProgress = false;
            StructureReadEventArgs args = new StructureReadEventArgs(_parser.Structure);
            RaiseStructureReadingFinished(this, args);
        }

        void OnParserOperationProgress(object sender, OperationProgressEventArgs e)
        {
            RaiseOperationProgress(this, e);
        }

        /// <summary>
        /// Also detaches the send error handler, so this one handler ends whichever read or send
        /// exchange was waiting.
        /// </summary>
        private void OnReadStructureCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            _isOperationInProgress = false;
            SearchObject.DataManager.CommunicationErrorOccured -= OnReadStructureCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= OnReadStructureDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnSendStructureCommunicationErrorOccured;
            (SearchObject.DataManager as SerialPortManager).RemoveValidator();
            SearchObject.DataManager.StopCommunication();
            RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.OperationError));
        }

        /// <summary>
        /// Sending starts with the import query; the structure waits in _structure until step 2
        /// converts it to XML.
        /// </summary>
        public override void SendStructure(MemoryStructure structure)
        {
            if (!SearchObject.DataManager.StartCommunication())
            {
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
                return;
            }
            if (_isOperationInProgress == false)
            {
                _structure = structure;
                SecutestS4CommandBuilder builder = new SecutestS4CommandBuilder();
                _isOperationInProgress = true;
                SearchObject.DataManager.CommunicationErrorOccured += OnSendStructureCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived += OnSendStructureStep1;
                SearchObject.DataManager.Send(builder.HasStructureImportFrame());
            }
        }

        public void SendStructure()
        {
            if (!SearchObject.DataManager.StartCommunication())
            {
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
                return;
            }

            if (_isOperationInProgress == false)
            {
                XmlDocument document = new XmlDocument();
                document.Load(@"D:\GMSTFILE2450.xml");
                (_parser as SecutestS4Parser).OperationCompleted += SecutestS4_OperationCompleted;
                (_parser as SecutestS4Parser).ParseDocument(document);
            }

        }

        private void SecutestS4_OperationCompleted(object sender, EventArgs e)
        {
            (_parser as SecutestS4Parser).OperationCompleted -= SecutestS4_OperationCompleted;
            _structure = _parser.Structure;
            SecutestS4CommandBuilder builder = new SecutestS4CommandBuilder();
            _isOperationInProgress = true;
            SearchObject.DataManager.CommunicationErrorOccured += OnSendStructureCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived += OnSendStructureStep1;
            SearchObject.DataManager.Send(builder.HasStructureImportFrame());
        }

        void OnSendStructureStep1(object sender, FetcherDataReceivedEventArgs e)
        {
            SecutestS4CommandBuilder builder = new SecutestS4CommandBuilder();
            // The reply is lowercased and trailing whitespace is trimmed before the "true" check
            // below.
            string returnValue = Encoding.UTF8.GetString(e.Data).ToLower().TrimEnd();
            // An XML abort command is sent synchronously before continuing, and its reply, if any,
            // is only logged.
            byte[] result = ExecuteCommandSynchronously(new DataFrame(Encoding.UTF8.GetBytes("<XMLABORT />\n\n")), 5000);
            if (result != null)
            {
                string s = Encoding.UTF8.GetString(result);
                ProgramLog.LogInfo("XMLABORTED RESPONSE: " + s);
            }

            SearchObject.DataManager.DataFrameReceived -= OnSendStructureStep1;
            // Step 2 is attached even when import is unsupported. On that path it is removed
            // again before communication stops.
            SearchObject.DataManager.DataFrameReceived += OnSendStructureStep2;
            if (returnValue.Contains("true"))
            {
                SearchObject.DataManager.Send(builder.PrepareForNewDataBaseFrame());
            }
            else
            {
                _isOperationInProgress = false;
                SearchObject.DataManager.DataFrameReceived -= OnSendStructureStep2;
                SearchObject.DataManager.CommunicationErrorOccured -= OnSendStructureCommunicationErrorOccured;
                SearchObject.DataManager.StopCommunication();
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ImportNotSupported));
            }
        }

        /// <summary>
        /// Waits one second, then converts _structure to XML. Parser errors raised during
        /// conversion go to OnParsingOutgoingStructureOperationError.
        /// </summary>
        void OnSendStructureStep2(object sender, FetcherDataReceivedEventArgs e)
        {
            Thread.Sleep(1000);
            SecutestS4CommandBuilder builder = new SecutestS4CommandBuilder();
            SearchObject.DataManager.DataFrameReceived -= OnSendStructureStep2;
            _parser.OperationError += OnParsingOutgoingStructureOperationError;
            var xmlDocument = (_parser as SecutestS4Parser).ParseStructure(_structure);
            if (xmlDocument != null)
            {
                ProgramLog.LogInfo("SENDING XML");
                // Splits the XML after every '>' and removes carriage returns and tabs. For
                // example, "<A><B/></A>" gives "<A>", "<B/>", "</A>" and a final empty string, and
                // each is sent as its own frame.
                string[] seperatedFrames = xmlDocument.InnerXml.Replace(">", ">\n").Replace("\r", "").Replace("\t", "").Split('\n');
                var manager = (SearchObject.DataManager as SerialPortManager);
                foreach (var s in seperatedFrames)
                {
                    manager.Send(new DataFrame(Encoding.UTF8.GetBytes(s)), 1);
                }

                // A lone newline is sent after the last fragment.
                manager.Send(new DataFrame(Encoding.UTF8.GetBytes("\n")), 1);
                ProgramLog.LogInfo("SENDING XML DONE");
                // Step 3 is attached only after every fragment has gone out, so the meter's next
                // reply completes the send.
                SearchObject.DataManager.DataFrameReceived += OnSendStructureStep3;
            } else
            {
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ParserError));
            }
        }

        /// <summary>
        /// Tears down the send exchange after a conversion error without raising an OperationError
        /// event.
        /// </summary>
        void OnParsingOutgoingStructureOperationError(object sender, EventArgs e)
        {
            _parser.OperationError -= OnParsingOutgoingStructureOperationError;
            SearchObject.DataManager.Timeout(10);
            SearchObject.DataManager.CommunicationErrorOccured -= OnSendStructureCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= OnSendStructureStep2;
            SearchObject.DataManager.DataFrameReceived -= OnSendStructureStep3;
            _isOperationInProgress = false;
            Thread.Sleep(100);
            SearchObject.DataManager.StopCommunication();
        }

        /// <summary>
        /// Final step: it logs the reply and detaches every send handler, including earlier steps
        /// in case any remain. It then raises SendingStructureFinished without checking the reply
        /// content.
        /// </summary>
        void OnSendStructureStep3(object sender, FetcherDataReceivedEventArgs e)
        {
            string fetched = Encoding.UTF8.GetString(e.Data);
            ProgramLog.LogInfo("OnSendStructureStep3 Received data:\n");
            ProgramLog.LogInfo(Encoding.UTF8.GetString(e.Data));
            ProgramLog.LogInfo("\n");
            _isOperationInProgress = false;
            SearchObject.DataManager.DataFrameReceived -= OnSendStructureStep3;
            SearchObject.DataManager.DataFrameReceived -= OnSendStructureStep1;
            SearchObject.DataManager.DataFrameReceived -= OnSendStructureStep2;
            SearchObject.DataManager.CommunicationErrorOccured -= OnSendStructureCommunicationErrorOccured;
            SearchObject.DataManager.StopCommunication();
            RaiseSendingStructureFinished(this, EventArgs.Empty);
        }

        private void OnSendStructureCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            _isOperationInProgress = false;
            SearchObject.DataManager.CommunicationErrorOccured -= OnSendStructureCommunicationErrorOccured;
            // Detaching and stopping are wrapped so that a failure there does not keep the error
            // from being raised.
            try
            {
                SearchObject.DataManager.DataFrameReceived -= OnSendStructureStep3;
                SearchObject.DataManager.DataFrameReceived -= OnSendStructureStep1;
                SearchObject.DataManager.DataFrameReceived -= OnSendStructureStep2;
                SearchObject.DataManager.StopCommunication();
            }
            catch (Exception) { }
            // MeterIsNotResponding maps to ConnectionLost, and any other error type maps to
            // OperationInterrupted.
            if (e.ErrorType == FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.MeterIsNotResponding)
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ConnectionLost));
            else
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.OperationInterrupted));
        }

        /// <summary>
        /// Only sets the flag and asks the parser to stop; it does not detach serial handlers or
        /// stop communication. Only the read path's parser error handler turns the flag into an
        /// Aborted error.
        /// </summary>
        public override void AbortOperation()
        {
            _isMarkedForAbort = true;
            if (_parser != null)
            {
                _parser.AbortParserOperations();
            }
        }
    }
}
