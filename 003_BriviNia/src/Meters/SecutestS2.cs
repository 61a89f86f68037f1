/*
 * Reads every stored measurement from the meter in two phases over the SearchObject's DataManager,
 * then hands the collected text to the parser. ReadStructure asks for the record count. The count
 * reply handler then starts a loop in which each record is fetched as three parts: RetrievePart
 * sends a request, and OnMeasurementPartDataFrameReceived appends the parsed reply and sends the
 * next request. Finished records are joined into _regularData, which FinalizeReading passes to the
 * parser. The parser's progress, completion and error events are relayed as this meter's events.
 * Progress runs from 0 to 50 while downloading and from 50 to 100 while parsing.
 */
using System;
using System.IO;
using System.Text;

using BriviNia.CommunicationHandlers;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.CommunicationHandlers.FetcherEventArgs;

using Helpers;

namespace BriviNia.Meters
{
    class SecutestS2 : Meter
    {
        private SecutestS2CommandBuilder _commandBuilder;

        /// <summary>
        /// Set by AbortOperation. It is checked only in RetrievePart before each part request and
        /// in OnParserOperationError, so an abort takes effect at the next request, not at once.
        /// </summary>
        private bool _isMarkedForAbort;

        /// <summary>
        /// Finished records joined end to end, each closed by its record number and "$D;". This is
        /// the block handed to the parser.
        /// </summary>
        private string _regularData;

        private int _measurementsCount;

        /// <summary>
        /// 1-based number of the record being fetched. Once it exceeds _measurementsCount the
        /// download is done.
        /// </summary>
        private int _currentRecord;
        private int _currentPart;
        private string _currentMeasurement;

        /// <summary>
        /// Last download percentage reported, so a progress event is raised only when the
        /// whole-number value changes.
        /// </summary>
        private int _currentProgress;

        public SecutestS2()
        {
            this._model = MeterModel.SecutestS2;
            // _parser is cast to SecutestS2Parser throughout this class, which relies on this
            // assignment.
            this._parser = new SecutestS2Parser();
            this._commandBuilder = new SecutestS2CommandBuilder();
        }

        public override void ReadStructure()
        {
            // A second call while a read is running is ignored and raises no event.
            if (!this._isOperationInProgress)
            {
                this._isOperationInProgress = true;

                // Clears an abort left from an earlier run so that it cannot cancel this one.
                this._isMarkedForAbort = false;

                this.SearchObject.DataManager.Timeout(200);

                // If the port does not start, no handlers have been attached yet, so only the flag
                // is reset before SerialPortError is reported.
                Boolean isSerialPortInitialized = this.SearchObject.DataManager.StartCommunication();
                if (!isSerialPortInitialized)
                {
                    this._isOperationInProgress = false;
                    this.RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
                    return;
                }

                // Handlers are attached before the request is sent, so the reply cannot arrive
                // unhandled. The error handler stays attached through the whole download.
                this.SearchObject.DataManager.CommunicationErrorOccured += OnReadStructureCommunicationErrorOccured;
                this.SearchObject.DataManager.DataFrameReceived += OnRetrieveMeasurementsCountDataFrameReceived;

                var dataFrame = this._commandBuilder.RetrieveMeasurementsCountFrame();
                this.SearchObject.DataManager.Send(dataFrame);
            }
        }

        private void OnRetrieveMeasurementsCountDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            try
            {
                // Detached first, so later frames, which belong to the part loop, do not reach
                // this handler again.
                this.SearchObject.DataManager.DataFrameReceived -= OnRetrieveMeasurementsCountDataFrameReceived;

                MemoryStream memoryStream = new MemoryStream(e.Data);
                String frameData = String.Empty;

                // Decoded with code page 1252, the same page the command builder uses to encode.
                using (StreamReader streamReader = new StreamReader(memoryStream, Encoding.GetEncoding(1252)))
                {
                    frameData = streamReader.ReadToEnd();
                }

                // An empty reply, an unparsable count and a count of zero all end with
                // NoResultsAvailable after the same cleanup.
                if (String.IsNullOrEmpty(frameData))
                {
                    OperationErrorEventArgs operationErrorEventArgs = new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);

                    this._isOperationInProgress = false;
                    this.SearchObject.DataManager.CommunicationErrorOccured -= OnReadStructureCommunicationErrorOccured;
                    this.SearchObject.DataManager.StopCommunication();

                    this.RaiseOperationError(this, operationErrorEventArgs);
                    return;
                }

                Int32? measurementsCount = ((SecutestS2Parser)this._parser).ParseMeasurementsCount(frameData);
                if (measurementsCount == null)
                {
                    OperationErrorEventArgs operationErrorEventArgs = new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);

                    this._isOperationInProgress = false;
                    this.SearchObject.DataManager.CommunicationErrorOccured -= OnReadStructureCommunicationErrorOccured;
                    this.SearchObject.DataManager.StopCommunication();

                    this.RaiseOperationError(this, operationErrorEventArgs);

                    return;
                }

                this._measurementsCount = measurementsCount.Value;

                if (this._measurementsCount > 0)
                {
                    this.RetrieveMeasurements();
                }
                else
                {
                    OperationErrorEventArgs operationErrorEventArgs = new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.NoResultsAvailable);

                    this._isOperationInProgress = false;
                    this.SearchObject.DataManager.CommunicationErrorOccured -= OnReadStructureCommunicationErrorOccured;
                    this.SearchObject.DataManager.StopCommunication();

                    this.RaiseOperationError(this, operationErrorEventArgs);
                }
            }
            catch (Exception ex)
            {
                // Any exception while decoding or parsing is logged and reported as ParserError
                // instead of NoResultsAvailable.
                ProgramLog.LogError("Secutest - RetrieveFrameCountHandler" + ex.StackTrace);
                OperationErrorEventArgs operationErrorEventArgs = new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ParserError);

                this._isOperationInProgress = false;
                this.SearchObject.DataManager.CommunicationErrorOccured -= OnReadStructureCommunicationErrorOccured;
                this.SearchObject.DataManager.StopCommunication();

                this.RaiseOperationError(this, operationErrorEventArgs);
            }
        }

        private void RetrieveMeasurements()
        {
            // Attached once for the whole part loop. Each reply re-enters
            // OnMeasurementPartDataFrameReceived, which sends the next request.
            this.SearchObject.DataManager.DataFrameReceived += OnMeasurementPartDataFrameReceived;

            this._currentRecord = 1;
            this._currentPart = 1;

            this._regularData = String.Empty;
            this._currentMeasurement = String.Empty;

            this._currentProgress = 0;

            //first part
            this.RetrievePart(this._currentRecord, this._currentPart);
        }

        private void RetrievePart(int record, int part)
        {

            // The abort is honoured here, between requests, after the previous reply has been
            // consumed.
            if (this._isMarkedForAbort)
            {
                OperationErrorEventArgs operationErrorEventArgs = new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.Aborted);

                this.SearchObject.DataManager.StopCommunication();

                this.SearchObject.DataManager.DataFrameReceived -= OnMeasurementPartDataFrameReceived;
                this.SearchObject.DataManager.CommunicationErrorOccured -= OnReadStructureCommunicationErrorOccured;

                this._isMarkedForAbort = false;
                this._isOperationInProgress = false;

                this.RaiseOperationError(this, operationErrorEventArgs);
                return;
            }

            string partChar = "x";

            // Part 1 maps to "x", part 2 to "y", and any other number, in practice 3, to "z".
            switch (part)
            {
                case 1:
                    partChar = "x";
                    break;
                case 2:
                    partChar = "y";
                    break;
                default:
                    partChar = "z";
                    break;
            };

            // For record 12, part 2, this sends "PRX?12y" followed by a carriage return.
            var dataFrame = this._commandBuilder.CreateRetrieveMeasurementsFrame(record, partChar);
            this.SearchObject.DataManager.Send(dataFrame);
        }

        private void OnMeasurementPartDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            MemoryStream memoryStream = new MemoryStream(e.Data);
            string frameData = string.Empty;
            using (StreamReader streamReader = new StreamReader(memoryStream, Encoding.GetEncoding(1252)))
            {
                frameData = streamReader.ReadToEnd();
            }

            // Parts are appended in order 1, 2, 3. A part that throws in the parser adds an empty
            // string, and the padding below fills the gap.
            this._currentMeasurement += ((SecutestS2Parser)this._parser).ParseMeasurementFrame(frameData, this._currentRecord, this._currentPart);

            this._currentPart++;

            // A record is complete after its third part; only then does the record counter
            // advance.
            if (this._currentPart > 3)
            {
                // Download progress covers 0 to 50 percent. For record 3 of 12, 3/12*50 = 12.5,
                // which Convert.ToInt16 rounds to the even value 12.
                int progress = Convert.ToInt16((Convert.ToDouble(this._currentRecord) / Convert.ToDouble(this._measurementsCount)) * 50);
                if (progress != this._currentProgress)
                {
                    this._currentProgress = progress;
                    this.RaiseOperationProgress(this, new OperationProgressEventArgs(progress));
                }

                // Adds ';' until the record holds at least 74 separators, then closes it with its
                // number and "$D;", for example "...;3$D;" for record 3.
                this._currentMeasurement = ((SecutestS2Parser)this._parser).CorrectFieldCount(this._currentMeasurement, 74);
                this._currentMeasurement += this._currentRecord.ToString() + "$D;";
                this._currentRecord++;
                this._currentPart = 1;

                this._regularData += this._currentMeasurement;
                this._currentMeasurement = String.Empty;
            }

            // Tested after every frame, but _currentRecord moves only after part 3. With 2
            // records, the loop ends when the third part of record 2 raises the counter to 3.
            if (this._currentRecord > this._measurementsCount)
            {
                // Control character 17 is appended after the last record to close the data block
                // before it goes to the parser. The ';' after the last "$D" goes first: the parser
                // would take the empty field after it for one more record.
                this._regularData = this._regularData.TrimEnd(';') + "\u0011";
                this.FinalizeReading();
                return;
            }

            this.RetrievePart(this._currentRecord, this._currentPart);
        }

        /// <summary>
        /// Parser handlers are attached before ParseBinaryData is called, so progress or completion
        /// raised during that call is not missed. The CommunicationErrorOccured handler is
        /// detached here as well.
        /// </summary>
        private void FinalizeReading()
        {
            // Communication stops before parsing because no more frames are expected; the parser
            // works only on the collected string.
            this.SearchObject.DataManager.StopCommunication();
            this.SearchObject.DataManager.DataFrameReceived -= OnMeasurementPartDataFrameReceived;
            this.SearchObject.DataManager.CommunicationErrorOccured -= OnReadStructureCommunicationErrorOccured;

            this._parser.OperationProgress += OnParserOperationProgress;
            this._parser.OperationCompleted += OnParserOperationCompleted;
            this._parser.OperationError += OnParserOperationError;

            this._parser.ProvideLanguageDataHandler = ProvideLanguageDataHandler;

            ((SecutestS2Parser)this._parser).ParseBinaryData(this._regularData, String.Empty);
        }

        /// <summary>
        /// Reports Aborted instead of ParserError if an abort was requested while parsing.
        /// </summary>
        private void OnParserOperationError(Object sender, EventArgs e)
        {
            this._parser.OperationProgress -= OnParserOperationProgress;
            this._parser.OperationCompleted -= OnParserOperationCompleted;
            this._parser.OperationError -= OnParserOperationError;

            // Both the error and completion handlers release the parser handlers and the language
            // callback, so the next read attaches them again without doubling them.
            this._parser.ProvideLanguageDataHandler = null;

            this._isOperationInProgress = false;

            if (this._isMarkedForAbort)
            {
                this._isMarkedForAbort = false;
                OperationErrorEventArgs operationErrorEventArgsAbort = new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.Aborted);
                this.RaiseOperationError(this, operationErrorEventArgsAbort);
                return;
            }

            OperationErrorEventArgs operationErrorEventArgs = new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ParserError);
            this.RaiseOperationError(this, operationErrorEventArgs);
        }

        private void OnParserOperationCompleted(Object sender, EventArgs e)
        {
            this._parser.OperationProgress -= OnParserOperationProgress;
            this._parser.OperationCompleted -= OnParserOperationCompleted;
            this._parser.OperationError -= OnParserOperationError;

            this._parser.ProvideLanguageDataHandler = null;

            this._isOperationInProgress = false;

            // The result of the read is whatever the parser exposes in Structure when it reports
            // completion.
            StructureReadEventArgs structureReadEventArgs = new StructureReadEventArgs(this._parser.Structure);

            this.RaiseStructureReadingFinished(this, structureReadEventArgs);
        }

        private void OnParserOperationProgress(Object sender, OperationProgressEventArgs e)
        {
            // Parser progress from 0 to 100 maps onto 50 to 100. A parser value of 40 becomes 50 +
            // 20 = 70.
            OperationProgressEventArgs operationProgressEventArgs = new OperationProgressEventArgs(Convert.ToInt16(50 + (Convert.ToDouble(e.ProgressValue) / 2)));

            this.RaiseOperationProgress(this, operationProgressEventArgs);
        }

        /// <summary>
        /// A connection error can arrive in either phase, so both frame handlers are detached
        /// before ConnectionLost is reported.
        /// </summary>
        private void OnReadStructureCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            this._isOperationInProgress = false;

            this.SearchObject.DataManager.DataFrameReceived -= OnMeasurementPartDataFrameReceived;

            this.SearchObject.DataManager.CommunicationErrorOccured -= OnReadStructureCommunicationErrorOccured;
            this.SearchObject.DataManager.DataFrameReceived -= OnRetrieveMeasurementsCountDataFrameReceived;

            this.SearchObject.DataManager.StopCommunication();

            OperationErrorEventArgs operationErrorEventArgs = new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
            this.RaiseOperationError(this, operationErrorEventArgs);

        }

        public override void AbortOperation()
        {
            // Only marks the request. A parse that completes normally still finishes as a success.
            this._isMarkedForAbort = true;
        }
    }
}
