/*
 * Connects meter discovery and memory-structure reading to event subscribers. The constructor
 * builds a Fetcher with this controller as its target, and ReadMeterStructure builds a
 * MeterHandler the same way. The public Update, Finalize and Handle methods receive progress,
 * results and errors and turn them into events. Discovery must come first: a read needs
 * _currentMeter, which is set only when exactly one meter of known model is listed. _currentMeter,
 * _structure and the reading flag hold the state shared between these steps.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BriviNia.DataProviders;
using BriviNia.Meters;
using BriviNia.Structures.Base;
using Helpers;

namespace MiveVo
{
    public class FetcherController : IFetcherMeterDetector, IMeterManager
    {

        public delegate void MeterSearchingUpdateEventHandler(Object source, string meterName);

        public delegate void MeterSearchingFinishedEventHandler(Object source, EventArgs args);


        public delegate void StructureReadingFinishedEventHandler(Object source, MemoryStructure meterStructure,
            Meter meter);

        public delegate void StructureReadingProgressEventHandler(Object source, int percentageProgress);

        public delegate void StructureReadingError(OperationErrorEventArgs.OperationErrorType errorType);

        public delegate void StructureSendingError(OperationErrorEventArgs.OperationErrorType errorType);

        private Fetcher _fetcher;
        /// <summary>
        /// Stays null until a search lists one identifiable meter; ReadMeterStructure refuses to
        /// start while it is null.
        /// </summary>
        private Meter _currentMeter;
        private MeterHandler _meterHandler;
        private MemoryStructure _structure;
        /// <summary>
        /// Set just before ReadStructure and cleared by OnStructureReadingFinished, so a finishing
        /// call with no read started raises no event.
        /// </summary>
        private bool isStructureReadingInProgress;
        
        public Meter CurrentMeter => _currentMeter;

        public Fetcher Fetcher
        {
            get { return _fetcher; }
            set { _fetcher = value; }
        }

        public event MeterSearchingUpdateEventHandler MeterSearchingUpdate;
        public event MeterSearchingFinishedEventHandler MeterSearchingFinished;
        public event StructureReadingFinishedEventHandler StructureReadingFinished;
        public event StructureReadingProgressEventHandler StructureReadingProgress;
        public event StructureReadingError ReadingError;
        public event StructureSendingError SendingError;
        

        /// <summary>
        /// Ignores ambiguous lists: two meters, or one of UNKNOWN model, leave _currentMeter as it
        /// was and raise nothing; one known meter is stored and its model name is raised.
        /// </summary>
        protected virtual void OnMeterSearchingUpdate()
        {
            if(Fetcher.AvailableMeters.Count != 1)
                return;
            if (Fetcher.AvailableMeters[0].Model == Meter.MeterModel.UNKNOWN)
                return;

            _currentMeter = Fetcher.AvailableMeters[0];

            //raise the event
            MeterSearchingUpdate?.Invoke(this, _currentMeter.Model.ToString());
        }

        /// <summary>
        /// Stops the search and any running meter operation before disposing the Fetcher; the
        /// null-conditional calls let this run even if the constructor failed and left Fetcher
        /// null.
        /// </summary>
        public void Dispose()
        {
            Fetcher?.AbortSearch();
            _meterHandler?.AbortOperation();
            Fetcher?.Dispose();
        }

        /// <summary>
        /// The flag is cleared even when no event is raised, so each started read raises at most
        /// one finished event.
        /// </summary>
        protected virtual void OnStructureReadingFinished()
        {
            if (isStructureReadingInProgress)
            {
                //raise the event
                StructureReadingFinished?.Invoke(this, _structure, _currentMeter);
            }

            isStructureReadingInProgress = false;
        }

        protected virtual void OnStructureReadingProgress(int percentage)
        {
            StructureReadingProgress?.Invoke(this, percentage);
        }

        protected virtual void OnMeterSearchingFinished()
        {
            MeterSearchingFinished?.Invoke(this, EventArgs.Empty);
        }


        /// <summary>
        /// A failure here is only logged and Fetcher can stay null; SearchMeters then catches the
        /// resulting NullReferenceException and returns 504.
        /// </summary>
        public FetcherController()
        {
            try
            {
                Fetcher = new Fetcher(this);
                Fetcher.PathToErrorLog = Logger.GetLogPathFolder();
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }
        }

        /// <summary>
        /// Repeats the Dispose steps inside a catch, because an exception escaping a finalizer ends
        /// the process.
        /// </summary>
        ~FetcherController()
        {
            try
            {
                Fetcher?.AbortSearch();
                _meterHandler?.AbortOperation();
                Fetcher?.Dispose();
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }
        }

        public int SearchMeters()
        {
            // Written by the task and read after Wait, so it stays 0 unless the search sets a code
            // or throws.
            int errorCode = 0;
            Task.Run(()=>
            {
                try
                {
                    // Waits 1.5 seconds before starting the search; the caller waits with it.
                    Thread.Sleep(1500);
                    errorCode = Fetcher.SearchMeters();
                }
                catch (Exception e)
                {
                    errorCode = 504;
                    Logger.LogError(e);
                }
            }).Wait();
            // Waits only until the search has started (Fetcher.SearchMeters returns once its
            // threads run), so its result or the 504 set on failure is returned; meters come by events.
            return errorCode;
        }

        /// <summary>
        /// Returns 1 with no current meter, 505 if creating the handler or starting the read
        /// throws, and 0 once the read has started; the structure itself arrives through
        /// FinalizeMemoryStructureReading.
        /// </summary>
        public int ReadMeterStructure()
        {
            if (_currentMeter == null)
            {
                Logger.LogError(new Exception("_currentMeter object not initialized!"));
                return 1;
            }

            try
            {
                _meterHandler = new MeterHandler(this, _currentMeter);
                // Set before ReadStructure, so if that call throws the flag stays true.
                isStructureReadingInProgress = true;
                _meterHandler.ReadStructure();
              
            }
            catch (Exception e)
            {
                Logger.LogError(e);
                return 505;
            }

            return 0;
        }

        public void StopSearching()
        {
            try
            {
                Fetcher.AbortSearch();
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }
        }

        public void UpdateMeterList()
        {
            OnMeterSearchingUpdate();
        }

        /// <summary>
        /// Subscribers hear the search finished before the Fetcher's search is aborted; unlike
        /// StopSearching, an exception here is not caught.
        /// </summary>
        public void FinalizeMeterSearch()
        {
            OnMeterSearchingFinished();
            Fetcher.AbortSearch();
        }

        public void UpdateStructureReadingProgress(int progress)
        {
            OnStructureReadingProgress(progress);
        }

        public void UpdateStructureSendingProgress(int progress)
        {
        }

        public void FinalizeMemoryStructureReading(MemoryStructure structure)
        {
            _structure = structure;
            OnStructureReadingFinished();
        }

        public void FinalizeMemoryStructureSending()
        {
        }

        /// <summary>
        /// The error type's text becomes the logged exception message, and then the type goes to
        /// ReadingError subscribers.
        /// </summary>
        public void HandleStructureReadingError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            Logger.LogError(new Exception(errorType + ""));
            ReadingError?.Invoke(errorType);
        }

        public void HandleStructureSendingError(OperationErrorEventArgs.OperationErrorType errorType)
        {
            Logger.LogError(new Exception(errorType+""));
            SendingError?.Invoke(errorType);
        }

        /// <summary>
        /// If the lookup throws, the identifier itself is returned so callers always get a string.
        /// </summary>
        public string ProvideLanguageData(string identificator)
        {
            try
            {
                return LanguageManager.Lang.ReadString(identificator);
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }

            return identificator;
        }
    }
}
