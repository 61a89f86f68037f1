/*
 * Tries the candidate meters one at a time on a worker thread. For each one it hooks
 * SearchFinished, calls SearchForMeter, and blocks on a ManualResetEvent until
 * OnMeterSearchFinished, an abort or the timeout sets it. On a hit, the model named in the answer
 * is compared with the probed class; if it differs and is known, an instance of that model's class
 * takes over. The kept meter is announced through DetectedMeters. A 30000 ms timer, restarted
 * after each miss, aborts the search if no answer arrives. When the loop ends, the thread resets
 * the timer and raises SearchFinished.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using BriviNia.CommunicationHandlers;
using BriviNia.CommunicationHandlers.Serial;
using BriviNia.Meters;
using System.Reflection;

namespace BriviNia.MeterDetection
{
    internal class SerialPortDetectionThread : IMeterDetectionThread
    {
        #region Variables

        private Thread _thread;
        private ManualResetEvent _manualResetEvent;
        private SearchObject _searchObject;

        private List<Meter> _listOfMetersToSearch;
        /// <summary>
        /// Created once in the constructor, so each candidate is tried at most once per instance.
        /// Changing the list afterwards makes MoveNext throw InvalidOperationException.
        /// </summary>
        private List<Meter>.Enumerator _metersEnumerator;
        private List<Meter> _listOfDetectedMeters;

        private bool _isSearchFinished;
        private TimerHandler _detectionThreadTimeout;
        /// <summary>
        /// This lock guards only the raising of DetectedMeters.
        /// </summary>
        private Object _syncObject;
        #endregion

        #region IMeterDetectionThread Members

        #region Events

        public event EventHandler<DetectedMetersEventArgs> DetectedMeters;
        public event EventHandler SearchFinished;

        #endregion

        public bool IsSearchFinished
        {
            get { return _isSearchFinished; }
        }

        public SerialPortDetectionThread(SearchObject searchObject, List<Meter> listOfMeters)
        {
            this._searchObject = searchObject;
            this._syncObject = new Object();

            this._listOfMetersToSearch = listOfMeters;
            this._listOfDetectedMeters = new List<Meter>();
            this._metersEnumerator = _listOfMetersToSearch.GetEnumerator();

            this._manualResetEvent = new ManualResetEvent(false);
            this._thread = new Thread(ThreadHandler);
            this._detectionThreadTimeout = new TimerHandler(30000, -1);
            this._detectionThreadTimeout.TimerElapsed += new EventHandler(OnDetectionThreadTimeoutTimerElapsed);
        }

        /// <summary>
        /// The handler unhooks itself first, so this instance handles only one expiry. AbortThread
        /// marks the search finished, which makes the worker leave its loop once it wakes.
        /// </summary>
        private void OnDetectionThreadTimeoutTimerElapsed(object sender, EventArgs e)
        {
            this._detectionThreadTimeout.TimerElapsed -= new EventHandler(OnDetectionThreadTimeoutTimerElapsed);
            this.AbortThread();
            this._manualResetEvent.Set();
        }

        public void StartThread()
        {
            // The timer starts before the thread, so the 30000 ms also covers the first
            // candidate's search.
            this._detectionThreadTimeout.Start();
            this._thread.Start();
        }

        public void AbortThread()
        {
            this._isSearchFinished = true;
            this._manualResetEvent.Set();
        }
        


        void ThreadHandler()
        {
            while (_metersEnumerator.MoveNext())
            {
                
                Meter tmpMeter = _metersEnumerator.Current;
                // The handler stays on each candidate afterwards. The _isSearchFinished check in
                // OnMeterSearchFinished makes any late callback do nothing.
                tmpMeter.SearchFinished += new EventHandler<SearchFinishedEventArgs>(OnMeterSearchFinished);
               
                tmpMeter.SearchForMeter();

                this._manualResetEvent.WaitOne();
                // The event is reset right after the wait, so the next candidate's WaitOne blocks
                // again.
                this._manualResetEvent.Reset();

                // This flag is set by AbortThread, by the timeout, or by a hit on a single-meter
                // interface.
                if (_isSearchFinished)
                {
                    break;
                }
            }

            this._detectionThreadTimeout.Reset();
            this._detectionThreadTimeout.TimerElapsed -= new EventHandler(OnDetectionThreadTimeoutTimerElapsed);
            this._isSearchFinished = true;

            if (this.SearchFinished != null)
            {
                this.SearchFinished(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Once the search is finished, callbacks are ignored. Otherwise, both the hit and miss
        /// paths end by setting the event the worker waits on.
        /// </summary>
        private void OnMeterSearchFinished(object sender, SearchFinishedEventArgs e)
        {
            if (this._isSearchFinished)
            {
                return;
            }

            if (e.WasMeterFound)
            {
                // Cleared on each hit, so DetectedMeters carries at most the meter from this hit.
                // If the reported model is UNKNOWN and the meter is not an MRU200, nothing is
                // added and an empty list is raised.
                this._listOfDetectedMeters.Clear();

                Meter foundMeter = (Meter)sender;

                // The model read from the answer can differ from the class that was probed, and it
                // decides which of the three branches below runs.
                Meter.MeterModel excactModel = foundMeter.BasicInformation.RetrieveMeterModel();

                if (foundMeter.Model != excactModel && excactModel != Meter.MeterModel.UNKNOWN )
                {
                    // For example, if the probed class reports another known model, an instance of
                    // BriviNia.Meters plus that model name is created. It takes over the basic
                    // information and search object, then loads its own meter information.
                    Meter newFoundMeter = (Meter)Activator.CreateInstance(Assembly.GetExecutingAssembly().GetType("BriviNia.Meters." + excactModel.ToString()));
                    
                    newFoundMeter.BasicInformation = foundMeter.BasicInformation;
                    newFoundMeter.BasicInformation.ParseAccordingTo(newFoundMeter.Model);
                    
                    newFoundMeter.SearchObject = foundMeter.SearchObject;
                    newFoundMeter.RetrieveMeterInformation();
                    
                    newFoundMeter.CheckForStructureSending();
                    this._listOfDetectedMeters.Add(newFoundMeter);
                }
                else if (excactModel != Meter.MeterModel.UNKNOWN )
                {
                    foundMeter.BasicInformation.ParseAccordingTo(foundMeter.Model);

                    foundMeter.CheckForStructureSending();
                    this._listOfDetectedMeters.Add(foundMeter);
                }
                else if (excactModel == Meter.MeterModel.UNKNOWN && foundMeter.Model == Meter.MeterModel.MRU200)
                {
                    // An MRU200 is kept even when its answer reports no known model.
                    foundMeter.BasicInformation.ParseAccordingTo(foundMeter.Model);

                    foundMeter.CheckForStructureSending();
                    this._listOfDetectedMeters.Add(foundMeter);                
                }

                if (this.DetectedMeters != null)
                {
                    lock (this._syncObject)
                    {
                        this.DetectedMeters(this, new DetectedMetersEventArgs(this._listOfDetectedMeters));
                    }
                }

                // On a single-meter interface, such as a serial port, the first hit ends the
                // search; on any other the loop goes on with the next candidate.
                if (this._searchObject.IsSingleMeterInterface)
                {
                    this._isSearchFinished = true;
                }
                this._manualResetEvent.Set();
            }
            else
            {
                // On a miss, the timeout restarts to give the next candidate a fresh 30000 ms. The
                // worker is released after a one-second pause on the calling thread.
                if (this._detectionThreadTimeout != null)
                {
                    this._detectionThreadTimeout.Reset();
                    this._detectionThreadTimeout.Start();
                }

                Thread.Sleep(1000);
                this._manualResetEvent.Set();
            }
        }

        #endregion
    }
}
