/*
 * Drives a meter through three exchanges that share the DataManager held by SearchObject: finding
 * and identifying the meter, reading its stored structure as XML, and writing a structure back.
 * Each exchange starts communication, attaches handlers to DataFrameReceived and
 * CommunicationErrorOccured, sends one command, and moves on when the reply arrives, detaching its
 * handlers before communication stops. A read reply is loaded into an XmlDocument and handed to
 * the parser, whose completion or error becomes this meter's own event. A send splits the
 * serialized structure into 1024-character packages on a worker thread and ends with a closing tag
 * built from the structure's root element name. _isOperationInProgress keeps a read and a send
 * from overlapping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using System.Text;
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.MeterDetection;
using BriviNia.Structures.Base;
using System.Xml;

namespace BriviNia.Meters
{
    internal class ProfitestPrime : Meter
    {
        /// <summary>
        /// Closing tag sent after the last package; each send rebuilds it from the root element
        /// found in its first package.
        /// </summary>
        private string _finalizeCommand = string.Empty;

        private ProfitestPrimeCommandBuilder _builder;
        /// <summary>
        /// Reader over the serialized structure; SendStructure creates it and the worker thread
        /// closes it on every path.
        /// </summary>
        private StreamReader _structureReader;

        /// <summary>
        /// Collects replies across the search steps; the last step passes its bytes to
        /// ParseVersionFrame.
        /// </summary>
        private MemoryStream _searchData;
        /// <summary>
        /// Number of packages reported so far; together with _packageCount it gives the progress
        /// percentage, and SendStructure resets both to zero.
        /// </summary>
        private int _sendPackageCounter;
        private int _packageCount;
        private bool _isMarkedForAbort;
        private Thread _sendStructureThread;

        public ProfitestPrime()
        {
            _model = MeterModel.ProfitestPrime;
            _parser = new ProfitestPrimeParser();
            _builder = new ProfitestPrimeCommandBuilder();
        }

        public override bool IsStructureSendingSupported
        {
            get { return true; }
        }

        /// <summary>
        /// While another read or send is in progress, the call returns without raising any event.
        /// If the port cannot be opened, SerialPortError is raised and the flag stays false.
        /// </summary>
        public override void ReadStructure()
        {
            if (_isOperationInProgress == false)
            {
                if (SearchObject.DataManager.StartCommunication() == false)
                {
                    // Error: SerialPortError
                    RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
                }
                else
                {
                    _isOperationInProgress = true;
                    // The handlers are attached before Send so that a reply arriving at once still
                    // reaches them.
                    SearchObject.DataManager.CommunicationErrorOccured += OnReadStructureCommunicationErrorOccured;
                    SearchObject.DataManager.DataFrameReceived += OnReadStructureDataFrameReceived;
                    // 1.
                    DataFrame readStructureFrame = _builder.ReadStructureFrame();
                    SearchObject.DataManager.Send(readStructureFrame);
                }
            }
        }

        /// <summary>
        /// Treats the first frame after the read command as the whole document. Communication stops
        /// and both handlers are detached before parsing, so no later frame reaches this method.
        /// </summary>
        private void OnReadStructureDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            // 3. - ha ezzel vettunk  adatot, akkor befejeződött az olvasás
            
            SearchObject.DataManager.StopCommunication();

            SearchObject.DataManager.DataFrameReceived -= OnReadStructureDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnReadStructureCommunicationErrorOccured;

            XmlDocument doc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities referenced by the
            // received XML.
            doc.XmlResolver = null;

            try
            {
                
                string text = System.Text.Encoding.GetEncoding(1250).GetString(e.Data);


                MemoryStream ms;
                // XML szerkezet vége
                if (e.Data[e.Data.Length - 1] == 10 && e.Data[e.Data.Length - 2] == '0')
                {
                    var list = new List<byte>();
                    list.AddRange(e.Data);

                    // Utolsó karakter eltávolítása
                    list.RemoveAt(list.Count - 1);

                    // Utolsó karakter eltávolítása
                    list.RemoveAt(list.Count - 1);

                    ms = new MemoryStream(list.ToArray());
                }
                else
                {
                    ms = new MemoryStream(e.Data);
                }

                doc.Load(ms);
            }
            catch (Exception ex)
            {
                // áy hiba esetén nincs eszköz, vagy nem sikerült kapcsolat felépíteni az eszközzel 
                this._isOperationInProgress = false;
                // Any load failure, whether indexing or malformed XML, is reported as
                // NoResultsAvailable, and the parser is never started.
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable));
                return;
            }

            // Parserrel feldolgozzuk az xml-t
            _parser.OperationProgress += OnParserOperationProgress;
            // The parser events are attached for this one parse and removed in both
            // OnParserOperationCompleted and OnParserOperationError, so repeated reads do not
            // stack handlers on the shared parser.
            _parser.OperationCompleted += OnParserOperationCompleted;
            _parser.OperationError += OnParserOperationError;
            _parser.ProvideLanguageDataHandler = ProvideLanguageDataHandler;
            ((ProfitestPrimeParser)_parser).ParseDocument(doc);
        }

        private void OnParserOperationError(object sender, EventArgs e)
        {
            _parser.OperationProgress -= OnParserOperationProgress;
            _parser.OperationCompleted -= OnParserOperationCompleted;
            _parser.OperationError -= OnParserOperationError;
            _parser.ProvideLanguageDataHandler = null;

            // The flag is cleared before ParserError is raised, so a listener may start a new read
            // from the event.
            this._isOperationInProgress = false;

            OperationErrorEventArgs ea = new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ParserError);
            RaiseOperationError(this, ea);
        }

        private void OnParserOperationCompleted(object sender, EventArgs e)
        {
            _parser.OperationProgress -= OnParserOperationProgress;
            _parser.OperationCompleted -= OnParserOperationCompleted;
            _parser.OperationError -= OnParserOperationError;
            _parser.ProvideLanguageDataHandler = null;

            this._isOperationInProgress = false;

            // _parser.Structure is read only after the parser reports completion, and it is handed
            // to listeners inside StructureReadEventArgs.
            StructureReadEventArgs ea = new StructureReadEventArgs(_parser.Structure);
            RaiseStructureReadingFinished(this, ea);
        }

        private void OnParserOperationProgress(object sender, OperationProgressEventArgs e)
        {
            RaiseOperationProgress(this, e);
        }

        // Hiba a struktúra olvasása közben 
        private void OnReadStructureCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            // The flag and every handler are reset before ConnectionLost is raised, so a listener
            // can start a new operation from the event.
            _isOperationInProgress = false;

            SearchObject.DataManager.CommunicationErrorOccured -= OnReadStructureCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= OnReadStructureDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnSendStructureCommunicationErrorOccured;
            SearchObject.DataManager.StopCommunication();

            RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ConnectionLost));
        } 

   
        #region Struktúra küldése

       
        /// <summary>
        /// Serializes the structure first. Package transfer starts on a worker thread only after
        /// the meter replies to the initialize frame.
        /// </summary>
        public override void SendStructure(MemoryStructure structure)
        {
            if (_isOperationInProgress == false)
            {
                if (SearchObject.DataManager.StartCommunication() == false)
                {
                    // Error: SerialPortError
                    RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
                }
                else
                {
                    // The counters are reset here so that progress restarts from zero for each
                    // send.
                    _packageCount = 0;
                    _sendPackageCounter = 0;

                    _isOperationInProgress = true;
                    SearchObject.DataManager.CommunicationErrorOccured += OnSendStructureCommunicationErrorOccured;
                    SearchObject.DataManager.DataFrameReceived += OnSendStructureInitializedDataFrameReceived;

                    MemoryStream ms = _builder.SendStructureStream(structure);

                    // An empty stream means the structure produced no XML. Everything set up above
                    // is undone before StructureIsInvalid is raised.
                    if (ms.Length == 0)
                    {
                        ms.Close();
                        _isOperationInProgress = false;

                        SearchObject.DataManager.CommunicationErrorOccured -= OnSendStructureCommunicationErrorOccured;
                        SearchObject.DataManager.DataFrameReceived -= OnSendStructureInitializedDataFrameReceived;
                        SearchObject.DataManager.StopCommunication();

                        RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.StructureIsInvalid));

                        return;
                    }

                    this._structureReader = new StreamReader(ms);
                    // Save leaves the stream positioned at its end, so it must be rewound or the
                    // first ReadBlock would return nothing.
                    this._structureReader.BaseStream.Position = 0;

                    // 1.
                    DataFrame initializeSendStructureFrame = _builder.InitializeSendStructureFrame();
                    SearchObject.DataManager.Send(initializeSendStructureFrame);
                }
            }
        }

        /// <summary>
        /// Any reply to the initialize frame counts as acceptance, and its content is not checked.
        /// Both handlers are removed so that replies to the packages that follow are not routed
        /// here.
        /// </summary>
        private void OnSendStructureInitializedDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            SearchObject.DataManager.DataFrameReceived -= OnSendStructureInitializedDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnSendStructureCommunicationErrorOccured;
            
            this.BeginSendStructure();
        }

        private void BeginSendStructure()
        {
            // Packages go out from a separate thread, so the receive callback that called this
            // method returns at once.
            this._sendStructureThread = new Thread(SendStructureThread);
            this._sendStructureThread.Start();
        }
        private void SendStructureThread()
        {
            #region Küldő thread

            // The count comes from the stream's byte length and only feeds the progress
            // percentage; for example, 2500 bytes gives ceiling(2.44) = 3.
            this._packageCount = (int)Math.Ceiling((double)this._structureReader.BaseStream.Length / 1024);

            char[] buffer = new char[1024];
            // ReadBlock returns fewer than 1024 characters only at the end of the stream, so every
            // package except the last is full.
            int length = this._structureReader.ReadBlock(buffer, 0, buffer.Length);
            if (length > 0)
            {
                string text = new string(buffer, 0, length);
                // The first 1024 characters must contain "<PROFITEST" and the end of its tag name,
                // else the structure is reported as invalid. Example: "<PROFITEST_M ver=.." or
                // "<PROFITEST_M>" gives "</PROFITEST_M>\n".
                int index = text.IndexOf("<PROFITEST");
                int spaceIndex = index < 0 ? -1 : text.IndexOfAny(new char[] { ' ', '>', '\t', '\r', '\n' }, index);
                if (spaceIndex < 0)
                {
                    this._structureReader.Close();
                    this._isOperationInProgress = false;
                    SearchObject.DataManager.StopCommunication();

                    RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.StructureIsInvalid));
                    return;
                }
                // The substring runs from just after '<' to just before the terminator, so
                // "<PROFITEST_M ver=" gives "</PROFITEST_M", and ">\n" is then appended.
                this._finalizeCommand = "</" + text.Substring(index + 1, spaceIndex - index - 1);
                if (!this._finalizeCommand.Trim().EndsWith(">"))
                {
                    this._finalizeCommand += ">\n";
                }

                DataFrame df = _builder.SendStructureFrame(buffer, length);
                this.ExecuteCommandSynchronously(df);
            }
            else
            {
                this._structureReader.Close();
                this._isOperationInProgress = false;
                SearchObject.DataManager.StopCommunication();

                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.StructureIsInvalid));
                return;
            }
            // Each pass reports progress for the package already sent and then reads the next one.
            // With 3 packages the reports are 33, 66 and 100; the pass that reads nothing sends
            // the closing tag and leaves the loop because length is 0.
            while (length > 0)
            {
                this._sendPackageCounter++;
                int progressValue = Convert.ToInt32(Math.Floor(this._sendPackageCounter / (double)this._packageCount * 100));
                RaiseOperationProgress(this, new OperationProgressEventArgs(progressValue));

                buffer = new char[1024];
                length = this._structureReader.ReadBlock(buffer, 0, buffer.Length);
                if (length > 0)
                {
                    DataFrame df = _builder.SendStructureFrame(buffer, length);
                    this.ExecuteCommandSynchronously(df);
                    Thread.Sleep(100);
                    continue;
                }

                this._structureReader.Close();
                // The reader is closed and there is a 500 ms pause before the finalize handlers
                // are attached and the closing tag is sent.
                Thread.Sleep(500);

                // Handlers are attached again only for the closing tag; its reply ends the send
                // through OnSendStructureFinalizeResponseReceived.
                SearchObject.DataManager.CommunicationErrorOccured += OnSendStructureCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived += this.OnSendStructureFinalizeResponseReceived;

                byte[] finalizeBytes = Encoding.GetEncoding(1252).GetBytes(this._finalizeCommand);
                DataFrame finalizeFrame = new DataFrame(finalizeBytes);
                SearchObject.DataManager.Send(finalizeFrame);
            }
           
            #endregion
        }

        /// <summary>
        /// Any reply to the closing tag completes the send, and its content is not checked.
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
        /// Removes the handlers of both waiting stages, because the failure may come while waiting
        /// for either the initialize reply or the closing-tag reply.
        /// </summary>
        private void OnSendStructureCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            SearchObject.DataManager.DataFrameReceived -= OnSendStructureFinalizeResponseReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnSendStructureCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= OnSendStructureInitializedDataFrameReceived;
            SearchObject.DataManager.StopCommunication();

            this._isOperationInProgress = false;
            RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ConnectionLost));
        }

        public override void AbortOperation()
        {
            this._isMarkedForAbort = true;
        }


        #endregion

        #region Eszköz keresése

        /// <summary>
        /// Ends a search on any communication error. The partial reply buffer is disposed and all
        /// four step handlers are removed, covering whichever step was pending, before a failed
        /// SearchFinished is raised.
        /// </summary>
        private void SearchForMeterErrorCallback(object sender, FetcherCommunicationErrorEventArgs e)
        {
            if (_searchData != null)
            {
                _searchData.Close();
                _searchData.Dispose();
            }

            SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep1;
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep2;
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep3;
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep4;
            SearchObject.DataManager.StopCommunication();

            RaiseSearchFinished(this, new SearchFinishedEventArgs(false));
        }

        /// <summary>
        /// Runs four request-reply steps in order: unlock, type, serial number and firmware. Each
        /// step handler detaches itself and attaches the next before sending. A port failure raises
        /// OperationError rather than SearchFinished.
        /// </summary>
        internal override void SearchForMeter()
        {
            SearchObject.Initialize(_model);
            if (SearchObject.DataManager.StartCommunication() == false)
            {
                // Error: SerialPortError
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
            }
            else
            {
                SearchObject.DataManager.DataFrameReceived += SearchForMeterCallbackStep1;
                SearchObject.DataManager.CommunicationErrorOccured += SearchForMeterErrorCallback;

                //Első parancs: Tester feloldása
                DataFrame unlockTesterFrame = _builder.UnlockTesterFrame();

                SearchObject.DataManager.Send(unlockTesterFrame);
            }
        }

        private void SearchForMeterCallbackStep1(object sender, FetcherDataReceivedEventArgs e)
        {
            // The unlock reply is stored here, but step 2 starts a new stream, so this reply never
            // reaches the parser.
            _searchData = new MemoryStream();
            _searchData.Write(e.Data, 0, e.Data.Length);

            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep1;
            SearchObject.DataManager.DataFrameReceived += SearchForMeterCallbackStep2;

            //Második parancs: Készülék típusának lekérdezése
            DataFrame identificationFrame = _builder.IdentificationFrame();

            SearchObject.DataManager.Send(identificationFrame);
        }

        private void SearchForMeterCallbackStep2(object sender, FetcherDataReceivedEventArgs e)
        {
            // From here the type, serial number and firmware replies are appended in that order to
            // one stream.
            _searchData = new MemoryStream();
            _searchData.Write(e.Data, 0, e.Data.Length);

            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep2;
            SearchObject.DataManager.DataFrameReceived += SearchForMeterCallbackStep3;

            //Harmadik parancs: Sorozatszám lekérdezése
            DataFrame serialNumberFrame = _builder.SerialNumberFrame();

            SearchObject.DataManager.Send(serialNumberFrame);
        }

        private void SearchForMeterCallbackStep3(object sender, FetcherDataReceivedEventArgs e)
        {
            _searchData.Write(e.Data, 0, e.Data.Length);
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep3;
            SearchObject.DataManager.DataFrameReceived += SearchForMeterCallbackStep4;

            //Negyedik parancs: Firmware verzió lekérdezése
            DataFrame dataFrame = _builder.VersionFrame();

            SearchObject.DataManager.Send(dataFrame);
        }

        /// <summary>
        /// Protected and virtual, so a derived meter can replace the final step. A null parse
        /// result gives a failed search and leaves _basicInformation unchanged.
        /// </summary>
        protected virtual void SearchForMeterCallbackStep4(object sender, FetcherDataReceivedEventArgs e)
        {
            _searchData.Write(e.Data, 0, e.Data.Length);

            MeterBasicInformation meterBasicInformation = _parser.ParseVersionFrame(_searchData.ToArray());

            if (_searchData != null)
            {
                _searchData.Close();
                _searchData.Dispose();
            }

            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep4;
            SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
            SearchObject.DataManager.StopCommunication();

            if (meterBasicInformation != null)
            {
                _basicInformation = meterBasicInformation;
                RaiseSearchFinished(this, new SearchFinishedEventArgs(true));
            }
            else
            {
                RaiseSearchFinished(this, new SearchFinishedEventArgs(false));
            }
        }

        #endregion
    }
}
