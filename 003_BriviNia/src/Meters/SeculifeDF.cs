/*
 * Identifies a SeculifeDF in two request stages. SearchForMeter sends an unlock frame, and either
 * a reply or a communication error ends that stage; after a 200 ms pause, InitializeSearch sends
 * the version request. The version reply is collected in _searchData and parsed, and the search
 * ends by raising SearchFinished with success or failure. Each stage detaches its own handlers and
 * stops communication before the next stage attaches new ones, so the two stages' callbacks are
 * never attached at once.
 */
using System.IO;
using System.Linq;
using System.Threading;
using BriviNia.CommunicationHandlers;
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.MeterDetection;
using BriviNia.Meters.Extensions;
using BriviNia.Meters.Parsers;
using BriviNia.Structures.Base;



namespace BriviNia.Meters
{
    class SeculifeDF : Meter
    {
        private SeculifeDFCommandBuilder _builder;
        /// <summary>
        /// Holds the bytes of the version reply. It is created in InitializeSearch and disposed by
        /// whichever callback ends the version stage.
        /// </summary>
        private MemoryStream _searchData;





        /// <summary>
        /// Sets the model, parser and command builder that the search stages use.
        /// </summary>
        public SeculifeDF()
        {
            _model = MeterModel.SeculifeDF;
            _parser = new SeculifeDFParser();
            _builder = new SeculifeDFCommandBuilder();
        }





        /// <summary>
        /// Ends the version stage as a failure: releases the buffer, detaches the handlers, stops
        /// communication and reports an unsuccessful search.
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

            SearchObject.DataManager.StopCommunication();

            base.RaiseSearchFinished(this, new SearchFinishedEventArgs(false));
        }


        /// <summary>
        /// An error while unlocking is not a failure; the search continues to the version request
        /// exactly as if a reply had arrived.
        /// </summary>
        private void SearchForMeterUnlockCallback(object sender, FetcherCommunicationErrorEventArgs e)
        {
            SearchObject.DataManager.StopCommunication();

            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep1;
            SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterUnlockCallback;

            // Waits 200 ms after stopping before InitializeSearch restarts communication.
            Thread.Sleep(200);
            InitializeSearch();
        }


        /// <summary>
        /// The content of the unlock reply is ignored; any frame moves the search on to the version
        /// stage.
        /// </summary>
        private void SearchForMeterCallbackStep1(object sender, FetcherDataReceivedEventArgs e)
        {
            SearchObject.DataManager.StopCommunication();

            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep1;
            SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterUnlockCallback;

            Thread.Sleep(200);
            InitializeSearch();
        }


        internal override void SearchForMeter()
        {
            SearchObject.Initialize(base._model);

            // If the port cannot be opened, an error is raised before any handler is attached or
            // frame is sent.
            if (!SearchObject.DataManager.StartCommunication())
            {
                base.RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.SerialPortError));
                return;
            }

            // Handlers are attached before Send, so a reply that arrives immediately is still
            // delivered to them.
            SearchObject.DataManager.DataFrameReceived += SearchForMeterCallbackStep1;
            SearchObject.DataManager.CommunicationErrorOccured += SearchForMeterUnlockCallback;

            // Frame used to unlock Tester
            var dataFrame = _builder.UnlockTesterFrame();

            SearchObject.DataManager.Send(dataFrame);
        }


        private void InitializeSearch()
        {
            SearchObject.DataManager.StartCommunication();

            SearchObject.DataManager.DataFrameReceived += SearchForMeterCallbackStep2;
            SearchObject.DataManager.CommunicationErrorOccured += SearchForMeterErrorCallback;

            // A fresh buffer is used for each search attempt.
            _searchData = new MemoryStream();

            var dataFrame = _builder.VersionFrame();

            SearchObject.DataManager.Send(dataFrame);
        }

        private void SearchForMeterCallbackStep2(object sender, FetcherDataReceivedEventArgs e)
        {
            // The reply is parsed from this one frame. The handler detaches right after, so later
            // frames are not added to the buffer.
            _searchData.Write(e.Data, 0, e.Data.Length);

            MeterBasicInformation basicInfo = _parser.ParseVersionFrame(_searchData.ToArray());

            if (_searchData != null)
            {
                _searchData.Close();
                _searchData.Dispose();
            }

            SearchObject.DataManager.DataFrameReceived -= SearchForMeterCallbackStep2;
            SearchObject.DataManager.CommunicationErrorOccured -= SearchForMeterErrorCallback;


            SearchObject.DataManager.StopCommunication();

            // A null result means the parser rejected the reply, which is reported as an
            // unsuccessful search.
            if (basicInfo != null)
            {
                _basicInformation = basicInfo;
                base.RaiseSearchFinished(this, new SearchFinishedEventArgs(true));
            }
            else
            {
                base.RaiseSearchFinished(this, new SearchFinishedEventArgs(false));
            }
        }
    }
}
