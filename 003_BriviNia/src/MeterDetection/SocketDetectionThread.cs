/*
 * Finds networked meters by broadcast. StartThread subscribes to the SocketsManager's reply and
 * error events, starts a 3000 ms timer and then starts communication. A reply of the form
 * name;version with the name GMSTsmart becomes a GMSTsmart meter holding that version and the
 * sender's IP address; it is added to an internal list and announced at once. When the timer
 * elapses, the handlers are removed, communication stops, the finished flag is set and
 * SearchFinished is raised. This class creates no thread of its own; the work runs in the
 * manager's and the timer's callbacks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Net.Sockets;
using BriviNia.CommunicationHandlers;
using BriviNia.CommunicationHandlers.Sockets;
using BriviNia.Meters;
using System.Reflection;

using BriviNia.CommunicationHandlers.FetcherEventArgs;

namespace BriviNia.MeterDetection
{
    internal class SocketDetectionThread : IMeterDetectionThread
    {
        #region Variables

        private TimerHandler _searchFinishedTimer;
        private List<Meter> _listOfDetectedMeters;
        private bool _isSearchFinished;
        /// <summary>
        /// Milliseconds the search listens for replies before it ends.
        /// </summary>
        private int _responseWaitTime = 3000;

        private SocketSearchObject _socketSearchObject;

        #endregion

        #region IMeterDetectionThread Members
        
        #region Events

        public event EventHandler<DetectedMetersEventArgs> DetectedMeters;
        public event EventHandler SearchFinished;

        #endregion

        public SocketDetectionThread(SearchObject searchObject, List<Meter> listOfMeters)
        {
            // A non-null search object of any other kind makes this cast throw. Initialize builds
            // the SocketsManager here, so DataManager exists before StartThread;
            // SocketSearchObject.Initialize does not read the model passed in.
            this._socketSearchObject = (SocketSearchObject)searchObject;
            this._searchFinishedTimer = new TimerHandler(this._responseWaitTime, Timeout.Infinite);
            this._searchFinishedTimer.TimerElapsed += new EventHandler(OnSearchFinishedTimerElapsed);
            this._listOfDetectedMeters = new List<Meter>();

            this._socketSearchObject.Initialize(Meter.MeterModel.UNKNOWN);
        }

        #region Event Handlers

        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            //do nothing
        }

        private void OnBroadcastResposeReceived(object sender, SocketDataReceivedEventArgs e)
        {
            try
            {
                // For example, the ASCII bytes of "GMSTsmart;1.02" split into "GMSTsmart" and
                // "1.02". A reply with any other number of parts or another name is ignored.
                string[] result = Encoding.ASCII.GetString(e.Data).Split(new char[] { ';' });

                if (result.Length == 2 && result[0] == "GMSTsmart")
                {
                    // The class is looked up by name as BriviNia.Meters.GMSTsmart. Any exception
                    // from here on is swallowed, so only that one reply is lost.
                    Meter tmpMeter = (Meter)Activator.CreateInstance(Assembly.GetExecutingAssembly().GetType("BriviNia.Meters." + result[0]));

                    tmpMeter.BasicInformation.MeterName = result[0];
                    tmpMeter.BasicInformation.SoftwareVersion = result[1];
                    tmpMeter.BasicInformation.IpAddress = e.Ip.Address.ToString();

                    tmpMeter.SearchObject = this._socketSearchObject;
                    this._listOfDetectedMeters.Add(tmpMeter);

                    if (this.DetectedMeters != null)
                    {
                        // Each new reply raises DetectedMeters with just the new meter, as the
                        // other detection threads do; MeterDetector gathers them.
                        this.DetectedMeters(this, new DetectedMetersEventArgs(new List<Meter> { tmpMeter }));
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Ends the search with the same unsubscribe and stop as AbortThread. It also sets the
        /// finished flag and raises SearchFinished.
        /// </summary>
        private void OnSearchFinishedTimerElapsed(object sender, EventArgs e)
        {
            ((SocketsManager)_socketSearchObject.DataManager).BroadcastResposeReceived -= new EventHandler<SocketDataReceivedEventArgs>(OnBroadcastResposeReceived);
            ((SocketsManager)_socketSearchObject.DataManager).CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);

            this._socketSearchObject.DataManager.StopCommunication();

            this._isSearchFinished = true;

            if (this.SearchFinished != null)
            {
                this.SearchFinished(this, EventArgs.Empty);
            }
        }

        #endregion

        #region IMeterDetectionThread Members

        public void StartThread()
        {
            ((SocketsManager)_socketSearchObject.DataManager).BroadcastResposeReceived += new EventHandler<SocketDataReceivedEventArgs>(OnBroadcastResposeReceived);
            ((SocketsManager)_socketSearchObject.DataManager).CommunicationErrorOccured += new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
            
            // The timer starts before communication does.
            this._searchFinishedTimer.Start();
            
            this._socketSearchObject.DataManager.StartCommunication();
        }

        /// <summary>
        /// Unlike the timer path, this neither sets IsSearchFinished nor raises SearchFinished, and
        /// the timer keeps running. Its later expiry still does both.
        /// </summary>
        public void AbortThread()
        {
            ((SocketsManager)_socketSearchObject.DataManager).BroadcastResposeReceived -= new EventHandler<SocketDataReceivedEventArgs>(OnBroadcastResposeReceived);
            ((SocketsManager)_socketSearchObject.DataManager).CommunicationErrorOccured -= new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);

            this._socketSearchObject.DataManager.StopCommunication();
        }

        public bool IsSearchFinished
        {
            get { return this._isSearchFinished; }
        }

        #endregion
        #endregion
    }
}
