/*
 * Connects one Meter to an IMeterManager. Reading and sending a memory structure each subscribe
 * three handlers to the meter, start the operation, and pass progress values on to the manager.
 * The finished or error handler detaches all three before handing the result or error type to the
 * manager, so one subscription serves one operation. Language text lookups from the meter are
 * routed to the manager as well.
 */
using BriviNia.CommunicationHandlers;
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.Structures.Base;
using BriviNia.MeterDetection;
using System;

namespace BriviNia.Meters
{
    public class OperationCompletedEventArg : EventArgs
    {
        public enum OperationTypes
        {
            SendConfig,
            Abort
        }

        public OperationTypes OperationType { get; set; }

        public OperationCompletedEventArg(OperationTypes type)
        {
            OperationType = type;
        }
    }

    public class MeterHandler
    {
        private Meter _meter;
        private IMeterManager _meterManager;

        public MeterBasicInformation BasicInformation
        {
            get { return _meter.BasicInformation; }
            set { _meter.BasicInformation = value; }
        }

        /// <summary>
        /// Only meterManager is checked; meter is dereferenced at once, so a null one throws
        /// NullReferenceException. The assignment replaces any earlier handler on the meter, so
        /// lookups go through the last MeterHandler built on it.
        /// </summary>
        public MeterHandler(IMeterManager meterManager, Meter meter)
        {
            if (meterManager == null)
            {
                throw new Exception("IMeterManager cannot be null.");
            }
            else
            {
                _meterManager = meterManager;
                _meter = meter;
                _meter.ProvideLanguageDataHandler =
                    new Meter.ProvideLanguageData(ProvideLanguageData);
            }
        }

        private string ProvideLanguageData(string identificator)
        {
            return _meterManager.ProvideLanguageData(identificator);
        }

        /// <summary>
        /// Each call adds a set of handlers and each completion removes only one set, so a second
        /// call before the first ends leaves a set that also reacts to the next operation.
        /// </summary>
        public void ReadStructure()
        {
            _meter.OperationError +=
                new EventHandler<OperationErrorEventArgs>(OnStructureReadingOperationError);
            _meter.OperationProgress +=
                new EventHandler<OperationProgressEventArgs>(OnStructureReadingOperationProgress);
            _meter.StructureReadingFinished +=
                new EventHandler<StructureReadEventArgs>(OnStructureReadingFinished);
            _meter.ReadStructure();
        }


        /// <summary>
        /// Finish and error both detach the progress handler too, so progress events after
        /// completion are not forwarded.
        /// </summary>
        private void OnStructureReadingFinished(object sender, StructureReadEventArgs e)
        {
            _meter.OperationError -=
                       new EventHandler<OperationErrorEventArgs>(OnStructureReadingOperationError);
            _meter.OperationProgress -=
                new EventHandler<OperationProgressEventArgs>(OnStructureReadingOperationProgress);
            _meter.StructureReadingFinished -=
                new EventHandler<StructureReadEventArgs>(OnStructureReadingFinished);
            _meterManager.FinalizeMemoryStructureReading(e.Structure);
        }

        private void OnStructureReadingOperationProgress(object sender, OperationProgressEventArgs e)
        {
            _meterManager.UpdateStructureReadingProgress(e.ProgressValue);
        }

        private void OnStructureReadingOperationError(object sender, OperationErrorEventArgs e)
        {
            _meter.OperationError -=
                new EventHandler<OperationErrorEventArgs>(OnStructureReadingOperationError);
            _meter.OperationProgress -=
                new EventHandler<OperationProgressEventArgs>(OnStructureReadingOperationProgress);
            _meter.StructureReadingFinished -=
                new EventHandler<StructureReadEventArgs>(OnStructureReadingFinished);
            _meterManager.HandleStructureReadingError(e.ErrorType);
        }

        /// <summary>
        /// Same pattern as ReadStructure with its own handlers. OperationError is shared, so during
        /// an overlapping read and send one error reaches both error handlers and ends both
        /// operations.
        /// </summary>
        public void SendStructure(MemoryStructure structure)
        {
            _meter.OperationError +=
                new EventHandler<OperationErrorEventArgs>(OnSendingStructureOperationError);
            _meter.OperationProgress +=
                new EventHandler<OperationProgressEventArgs>(OnSendingStructureOperationProgress);
            _meter.SendingStructureFinished +=
                new EventHandler(OnSendingStructureFinished);
            _meter.SendStructure(structure);
        }

        private void OnSendingStructureFinished(object sender, EventArgs e)
        {
            _meter.OperationError -=
                                  new EventHandler<OperationErrorEventArgs>(OnSendingStructureOperationError);
            _meter.OperationProgress -=
                new EventHandler<OperationProgressEventArgs>(OnSendingStructureOperationProgress);
            _meter.SendingStructureFinished -=
                new EventHandler(OnSendingStructureFinished);
            _meterManager.FinalizeMemoryStructureSending();
        }

        private void OnSendingStructureOperationProgress(object sender, OperationProgressEventArgs e)
        {
            _meterManager.UpdateStructureSendingProgress(e.ProgressValue);
        }

        private void OnSendingStructureOperationError(object sender, OperationErrorEventArgs e)
        {
            _meter.OperationError -=
                new EventHandler<OperationErrorEventArgs>(OnSendingStructureOperationError);
            _meter.OperationProgress -=
                new EventHandler<OperationProgressEventArgs>(OnSendingStructureOperationProgress);
            _meter.SendingStructureFinished -=
                new EventHandler(OnSendingStructureFinished);
            _meterManager.HandleStructureSendingError(e.ErrorType);
        }

        /// <summary>
        /// Passed straight to the meter. No handlers are detached here; they stay attached until
        /// the meter raises a finished event or an error.
        /// </summary>
        public void AbortOperation()
        {
            _meter.AbortOperation();
        }

        public void CloseCommunication()
        {
            _meter.CloseCommunication();
        }
    }
}
