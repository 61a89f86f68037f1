/*
 * Reads a SecutestPSI memory structure in two request/reply rounds over SearchObject.DataManager,
 * then hands both replies to SecutestPSIParser. Each reply handler unsubscribes itself before the
 * next step, so one frame is handled by one stage. After the second reply, communication is
 * stopped and parsing starts. Parser completion or error unhooks the parser events, clears
 * _isOperationInProgress and raises either the structure-read event or an error event.
 */
using BriviNia.CommunicationHandlers;
using BriviNia.CommunicationHandlers.MessageHandlers;
using System;
using System.IO;
using System.Text;
using BriviNia.Meters.Parsers;
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.Structures.Base;

namespace BriviNia.Meters
{
    /// <summary>
    /// Represents complete functionality of the Dranelor Secutest PSI vde
    /// </summary>
    internal class SecutestPSI : Meter
    {
        #region Fields
        /// <summary>
        /// Set by AbortOperation and read only when the parser reports an error, turning a
        /// ParserError into Aborted.
        /// </summary>
        private bool _isMarkedForAbort = false;
        /// <summary>
        /// Decoded reply to the first request, kept until the second reply arrives so both can be
        /// parsed together.
        /// </summary>
        private string _regularData = null;
        private string _functionalTestData = null;
        #endregion

        #region Constructors and overrides
        public SecutestPSI()
        {
            this._model = MeterModel.SecutestPSI;
            this._parser = new SecutestPSIParser();
        }
        #endregion

        #region Operations

        /// <summary>
        /// Calls made while a read is running are ignored. If StartCommunication fails, the flag is
        /// reset and SerialPortError is raised.
        /// </summary>
        public override void ReadStructure()
        {
            if (!this._isOperationInProgress)
            {
                this._isOperationInProgress = true;
                if (!SearchObject.DataManager.StartCommunication())
                {
                    this._isOperationInProgress = false;
                    RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
                    return;
                }
                // Handlers are attached before Send so the reply cannot arrive unobserved.
                SearchObject.DataManager.CommunicationErrorOccured += OnReadStructureCommunicationErrorOccured;
                SearchObject.DataManager.DataFrameReceived += OnReadRegularDataFrameReceived;
                var commandBuilder = new SecutestPSICommandBuilder();
                var frame = commandBuilder.ReadRegularDataFrame();
                SearchObject.DataManager.Send(frame);
            }
        }

        private void OnReadRegularDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            // The handler is swapped before the next Send so the second reply goes only to the
            // functional-tests stage.
            SearchObject.DataManager.DataFrameReceived -= OnReadRegularDataFrameReceived;
            SearchObject.DataManager.DataFrameReceived += OnReadFunctionalTestsDataFrameReceived;
            using (var stream = new MemoryStream(e.Data))
            {
                // The regular data is decoded as code page 437, while the functional-test data
                // below uses 1252.
                using (StreamReader reader = new StreamReader(stream, Encoding.GetEncoding(437)))
                {
                    this._regularData = reader.ReadToEnd();
                }
            }
            SecutestPSICommandBuilder commandBuilder = new SecutestPSICommandBuilder();
            var frame = commandBuilder.ReadFunctionalTestsDataFrame();
            SearchObject.DataManager.Send(frame);
        }

        private void OnReadFunctionalTestsDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            // All communication handlers are removed and the port is stopped before parsing, so
            // later parser failures are not reported as ConnectionLost.
            SearchObject.DataManager.DataFrameReceived -= OnReadFunctionalTestsDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnReadStructureCommunicationErrorOccured;
            SearchObject.DataManager.StopCommunication();
            using (var stream = new MemoryStream(e.Data))
            {
                using (StreamReader reader = new StreamReader(stream, Encoding.GetEncoding(1252)))
                {
                    this._functionalTestData = reader.ReadToEnd();
                }
            }

            // Parser events are attached before ParseBinaryData so events raised during that call
            // reach this class.
            this._parser.OperationProgress += OnParserOperationProgress;
            this._parser.OperationCompleted += OnParserOperationCompleted;
            this._parser.OperationError += OnParserOperationError;
            this._parser.ProvideLanguageDataHandler = ProvideLanguageDataHandler;
            ((SecutestPSIParser)this._parser).ParseBinaryData(_regularData, _functionalTestData);
        }

        private void OnParserOperationError(object sender, EventArgs e)
        {
            // Unhooking here keeps a later ReadStructure from attaching the same handlers a second
            // time.
            this._parser.OperationProgress -= OnParserOperationProgress;
            this._parser.OperationCompleted -= OnParserOperationCompleted;
            this._parser.OperationError -= OnParserOperationError;
            this._parser.ProvideLanguageDataHandler = null;
            this._isOperationInProgress = false;
            if (this._isMarkedForAbort)
            {
                var args = new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.Aborted);
                RaiseOperationError(this, args);
                return;
            }
            OperationErrorEventArgs ex = new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ParserError);
            RaiseOperationError(this, ex);
        }

        private void OnParserOperationCompleted(object sender, EventArgs e)
        {
            this._parser.OperationProgress -= OnParserOperationProgress;
            this._parser.OperationCompleted -= OnParserOperationCompleted;
            this._parser.OperationError -= OnParserOperationError;
            this._parser.ProvideLanguageDataHandler = null;
            this._isOperationInProgress = false;
            var args = new StructureReadEventArgs(this._parser.Structure);
            RaiseStructureReadingFinished(this, args);
        }

        private void OnParserOperationProgress(object sender, OperationProgressEventArgs e)
        {
            RaiseOperationProgress(this, e);
        }

        /// <summary>
        /// Removes both frame handlers because the error can occur in either stage, then stops
        /// communication and reports ConnectionLost.
        /// </summary>
        private void OnReadStructureCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            this._isOperationInProgress = false;
            SearchObject.DataManager.DataFrameReceived -= OnReadFunctionalTestsDataFrameReceived;
            SearchObject.DataManager.CommunicationErrorOccured -= OnReadStructureCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= OnReadRegularDataFrameReceived;
            SearchObject.DataManager.StopCommunication();
            var args = new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ConnectionLost);
            RaiseOperationError(this, args);
        }

        /// <summary>
        /// Only sets the flag; it does not stop communication or parsing, and only affects how a
        /// later parser error is reported.
        /// </summary>
        public override void AbortOperation()
        {
            this._isMarkedForAbort = true;
        }
        #endregion
    }
}
