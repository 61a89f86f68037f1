/*
 * Turns the event-driven communication manager into a blocking call. It sends one frame, then
 * waits for the first reply frame, a communication error or a timeout. Each of these paths removes
 * both subscriptions and leaves the buffer holding the reply bytes or null before the caller is
 * released. The wait handle is reset after every call, so one instance can execute its frame
 * again.
 */
using BriviNia.CommunicationHandlers;
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.CommunicationHandlers.MessageHandlers;
using System.Threading;

namespace BriviNia.Meters.Extensions
{
    class SynchronousCommand
    {
        ManualResetEvent _commandExecutionResetEvent;
        CommunicationManager _communicationManager;
        /// <summary>
        /// Holds null unless a frame arrived during the current call.
        /// </summary>
        byte[] _responseBuffer;

        DataFrame _frame;

        public SynchronousCommand(CommunicationManager communicationManager, DataFrame frame)
        {
            _commandExecutionResetEvent = new ManualResetEvent(false);
            _communicationManager = communicationManager;
            _frame = frame;
        }

        public byte[] Execute()
        {
            // The handlers are attached before sending, so a reply that comes back at once is not
            // missed.
            _communicationManager.DataFrameReceived += OnCommandExecutionDataFrameReceived;
            _communicationManager.CommunicationErrorOccured += OnCommandExecutionCommunicationErrorOccured;

            _responseBuffer = null;

            _communicationManager.Send(_frame);
            // Waits at most 1000 ms. A timeout and a communication error both return null, so
            // callers cannot tell them apart.
            if (!_commandExecutionResetEvent.WaitOne(1000))
            {
                _communicationManager.DataFrameReceived -= OnCommandExecutionDataFrameReceived;
                _communicationManager.CommunicationErrorOccured -= OnCommandExecutionCommunicationErrorOccured;
                _commandExecutionResetEvent.Reset();
                return _responseBuffer;
            }
            _commandExecutionResetEvent.Reset();
            return _responseBuffer;
        }

        /// <summary>
        /// Runs the same sequence as Execute(), with the wait in milliseconds chosen by the caller.
        /// </summary>
        public byte[] Execute(int Timeout)
        {
            _communicationManager.DataFrameReceived += OnCommandExecutionDataFrameReceived;
            _communicationManager.CommunicationErrorOccured += OnCommandExecutionCommunicationErrorOccured;

            _responseBuffer = null;

            _communicationManager.Send(_frame);
            if (!_commandExecutionResetEvent.WaitOne(Timeout))
            {
                _communicationManager.DataFrameReceived -= OnCommandExecutionDataFrameReceived;
                _communicationManager.CommunicationErrorOccured -= OnCommandExecutionCommunicationErrorOccured;
                _commandExecutionResetEvent.Reset();
                return _responseBuffer;
            }
            _commandExecutionResetEvent.Reset();
            return _responseBuffer;
        }
        /// <summary>
        /// Ends the wait with a null result. Unsubscribing first keeps later events from changing
        /// this instance's buffer.
        /// </summary>
        private void OnCommandExecutionCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            _communicationManager.DataFrameReceived -= OnCommandExecutionDataFrameReceived;
            _communicationManager.CommunicationErrorOccured -= OnCommandExecutionCommunicationErrorOccured;
            _responseBuffer = null;
            _commandExecutionResetEvent.Set();
        }
        /// <summary>
        /// Takes the data of the first frame after sending, then unsubscribes so later frames do
        /// not change the buffer.
        /// </summary>
        private void OnCommandExecutionDataFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            _communicationManager.DataFrameReceived -= OnCommandExecutionDataFrameReceived;
            _communicationManager.CommunicationErrorOccured -= OnCommandExecutionCommunicationErrorOccured;
            _responseBuffer = e.Data;
            _commandExecutionResetEvent.Set();
        }
    }
}
