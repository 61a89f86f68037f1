/*
 * Wraps one meter's communication manager with synchronous command helpers, an abort flag and
 * three events that derived configurators raise to report results, errors and completion. The
 * manager is the same object the meter's search object uses, so settings made here also apply to
 * that search object. Derived classes keep their single background worker in _operatingThread and
 * send frames through the ExecuteCommandSynchronously overloads.
 */
using System;
using System.Threading;
using BriviNia.CommunicationHandlers;
using BriviNia.CommunicationHandlers.MessageHandlers;

namespace BriviNia.Meters.Extensions
{
    public class MeterConfiguratorBase
    {
        protected Meter _meter;
        protected bool _isMarkedForAbort = false;

        /// <summary>
        /// Shared with _meter.SearchObject rather than created here, so starting or stopping
        /// communication affects the search object as well.
        /// </summary>
        internal CommunicationManager _communicationManager;
        protected Thread _operatingThread;

        public event EventHandler<TestResultsRetrievedEventArgs> TestResultsRetrieved;
        public event EventHandler<OperationErrorEventArgs> OperationError;
        public event EventHandler<OperationCompletedEventArg> OperationCompleted;

        public MeterConfiguratorBase(Meter meter)
        {
            _meter = meter;

            //Use the CommunicationManager of the meter's search object
            _communicationManager = _meter.SearchObject.DataManager;
            // Runs in every derived constructor before its own checks, so the timeout is set even
            // when a derived constructor then throws.
            _communicationManager.Timeout(200);
        }

        /// <summary>
        /// Each Raise helper calls the handlers on the thread that calls it, which is the worker
        /// thread for background operations; with no subscribers nothing happens.
        /// </summary>
        protected void RaiseOperationCompleted(OperationCompletedEventArg.OperationTypes type)
        {
            if (OperationCompleted != null)
            {
                OperationCompleted(this, new OperationCompletedEventArg(type));
            }
        }

        protected void RaiseOperationError(OperationErrorEventArgs.OperationErrorType error)
        {
            if (OperationError != null)
            {
                OperationError(this, new OperationErrorEventArgs(error));
            }
        }

        protected void RaiseTestResultsRetrieved(Structures.Base.TestMemoryNode memoryNode)
        {
            if (TestResultsRetrieved != null)
            {
                TestResultsRetrieved(this, new TestResultsRetrievedEventArgs(memoryNode));
            }
        }

        internal byte[] ExecuteCommandSynchronously(DataFrame frame)
        {
            // One attempt only: the reply of Execute is returned as is, and callers treat null as
            // no reply.
            SynchronousCommand syncCommand = new SynchronousCommand(_communicationManager, frame);
            return syncCommand.Execute();
        }

        /// <summary>
        /// Executes the Command Synchronously with the given Timeout
        /// </summary>
        /// <param name="Timeout">How long to wait for a response</param>
        internal byte[] ExecuteCommandSynchronously(DataFrame frame, long Timeout)
        {
            SynchronousCommand syncCommand = new SynchronousCommand(_communicationManager, frame);
            // An int argument binds to the retransmission overload below, so a timeout has to be
            // passed as a long to reach this one.
            return syncCommand.Execute((int)Timeout);
        }

        /// <summary>
        /// Executes the Command Synchronously with the given amount of retransmissions
        /// </summary>
        /// <param name="maxRetransmissions">How many times to attempt a retransmit</param>
        internal byte[] ExecuteCommandSynchronously(DataFrame frame, int maxRetransmissions)
        {
            // Builds a fresh SynchronousCommand for each attempt and returns the first non-null
            // reply; with maxRetransmissions of 0 or less nothing is sent and null is returned.
            for (int i = 0; i < maxRetransmissions; i++)
            {
                SynchronousCommand syncCommand = new SynchronousCommand(_communicationManager, frame);
                byte[] returnData = syncCommand.Execute();
                if (returnData != null)
                {
                    return returnData;
                }
            }

            return null;
        }

        public virtual void AbortOperation()
        {
            // Only sets the flag; a running worker keeps going unless it reads _isMarkedForAbort.
            _isMarkedForAbort = true;
        }
    }
}
