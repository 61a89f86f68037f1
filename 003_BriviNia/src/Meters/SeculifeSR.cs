/*
 * Detects the device over the serial link. SearchForMeter starts communication, attaches a data
 * handler and an error handler, and sends the identity query. Whichever handler runs first
 * detaches both, stops communication and raises SearchFinished with the outcome. The constructor
 * fixes the model, parser and command builder that the search uses.
 */
using System.Windows.Forms;
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.MeterDetection;
using BriviNia.Structures.Base;
using BriviNia.Meters.Parsers;
using BriviNia.Structures;

namespace BriviNia.Meters
{
    internal class SeculifeSR : Meter
    {
        private SeculifeSRCommandBuilder _builder;

        public SeculifeSR()
        {
            _model = MeterModel.SeculifeSR;
            _parser = new SeculifeSRParser();
            _builder = new SeculifeSRCommandBuilder();
        }

        #region SetupMeterLogic

        void SearchForMeterErrorCallback(object sender, FetcherCommunicationErrorEventArgs e)
        {
            // Both handlers are detached here and in the data callback, so only the first event
            // settles the search and a later one cannot report a second result.
            SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallback;
            SearchObject.DataManager.StopCommunication();
            RaiseSearchFinished(this, new SearchFinishedEventArgs(false));
        }

        void SearchForMeterCallback(object sender, FetcherDataReceivedEventArgs e)
        {
            SearchObject.DataManager.StopCommunication();
            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallback;
            SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;
            var version = _parser.ParseVersionFrame(e.Data);
            SearchObject.DataManager.StopCommunication();
            // Success needs a parsed object with a non-empty MeterName, and _basicInformation is
            // replaced only in that case.
            if (version != null && !string.IsNullOrEmpty(version.MeterName))
            {
                _basicInformation = version;
                RaiseSearchFinished(this, new SearchFinishedEventArgs(true));
                return;
            }
            RaiseSearchFinished(this, new SearchFinishedEventArgs(false));
        }

        internal override void SearchForMeter()
        {
            SearchObject.Initialize(_model);
            if (!SearchObject.DataManager.StartCommunication())
            {
                // When the start fails, no handlers are attached and this method raises no
                // SearchFinished; the caller sees only this error.
                RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
                return;
            }
            // The handlers are attached before the query is sent, so a fast reply is not missed.
            SearchObject.DataManager.DataFrameReceived += SearchForMeterCallback;
            SearchObject.DataManager.CommunicationErrorOccured += SearchForMeterErrorCallback;
            DataFrame df = _builder.VersionFrame();
            SearchObject.DataManager.Send(df);
        }
        #endregion


    }
}
