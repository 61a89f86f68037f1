/*
 * Reads the stored test results of a GMSTsmart device through the shared sockets manager.
 * ReadStructure starts a response timer, subscribes to the manager's data and error events, and
 * sends a single command. After that, either the data handler or the timeout handler runs. Both of
 * them remove the three subscriptions and reset the timer before reporting. The data handler
 * parses the reply with GMSTsmartParser and raises StructureReadingFinished, while the timeout
 * handler raises a ConnectionLost error.
 */
using System;
using System.Text;
using BriviNia.CommunicationHandlers;
using BriviNia.Meters.Parsers;
using BriviNia.Structures.Base;
using BriviNia.CommunicationHandlers.Sockets;

namespace BriviNia.Meters
{
    class GMSTsmart:Meter
    {
        private MemoryStructure _structure;
        private CommunicationHandlers.TimerHandler _responseTimer;
        /// <summary>
        /// Wait passed to TimerHandler: 800 * 10 = 8000, in whatever unit TimerHandler counts.
        /// </summary>
        private int _responseWaitTime = 800 * 10;

        /// <summary>
        /// Reports that this meter cannot be sent a structure.
        /// </summary>
        public override bool IsStructureSendingSupported
        {
            get
            {
                return false;
            }

           
        }

        public GMSTsmart()
        { 
            _model = MeterModel.GMSTsmart;
        }

        /// <summary>
        /// Each call creates a new timer and subscribes again. The handlers below remove these
        /// subscriptions, so a later call does not have the same reply handled twice.
        /// </summary>
        public override void ReadStructure()
        {
            _structure = new MemoryStructure();
            _responseTimer = new TimerHandler(_responseWaitTime, -1);
            _responseTimer.TimerElapsed += CommunicationTimeout;
            _responseTimer.Start();
            ((SocketsManager)SearchObject.DataManager).CommunicationErrorOccured += GMSTsmart_CommunicationErrorOccured;
            ((SocketsManager)SearchObject.DataManager).DataResposeReceived += GMSTsmart_DataResposeReceived;
            // The handlers are attached above before the send, so a reply that arrives at once
            // still reaches GMSTsmart_DataResposeReceived.
            GMSTsmartCommandBuilder commandBuilder = new GMSTsmartCommandBuilder();
            ((SocketsManager)SearchObject.DataManager).Send(_basicInformation.IpAddress, commandBuilder.getData());
        }

        void GMSTsmart_DataResposeReceived(object sender, CommunicationHandlers.FetcherEventArgs.SocketDataReceivedEventArgs e)
        {
            string xml = ASCIIEncoding.ASCII.GetString(e.Data);

            // The timer is reset and all three subscriptions are removed first, so one reply ends
            // the read and later manager events are no longer routed to this meter.
            _responseTimer.Reset();
            ((SocketsManager)SearchObject.DataManager).CommunicationErrorOccured -= GMSTsmart_CommunicationErrorOccured;
            ((SocketsManager)SearchObject.DataManager).DataResposeReceived -= GMSTsmart_DataResposeReceived;
            _responseTimer.TimerElapsed -= CommunicationTimeout;

            GMSTsmartParser parser = new GMSTsmartParser();
            // The parser decodes the bytes again, as UTF-8. Malformed XML throws out of this
            // handler from LoadXml, while XML that loads but fails later gives an empty structure.
            _structure = parser.ParseXML(e.Data);
            StructureReadEventArgs args = new StructureReadEventArgs(_structure);
            RaiseStructureReadingFinished(this, args);
        }

        /// <summary>
        /// Runs when the timer elapses without a reply. It does the same cleanup as the data
        /// handler, so a reply arriving afterwards is not routed here, then reports ConnectionLost.
        /// </summary>
        private void CommunicationTimeout(object sender, EventArgs e)
        {
            _responseTimer.Reset();
            ((SocketsManager)SearchObject.DataManager).CommunicationErrorOccured -= GMSTsmart_CommunicationErrorOccured;
            ((SocketsManager)SearchObject.DataManager).DataResposeReceived -= GMSTsmart_DataResposeReceived;
            _responseTimer.TimerElapsed -= CommunicationTimeout;
            RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ConnectionLost));
        }

        /// <summary>
        /// Reports any manager error as ConnectionLost. Unlike the other two handlers, it leaves
        /// the subscriptions and the timer in place.
        /// </summary>
        void GMSTsmart_CommunicationErrorOccured(object sender, CommunicationHandlers.FetcherEventArgs.FetcherCommunicationErrorEventArgs e)
        {
            RaiseOperationError(this, new OperationErrorEventArgs(OperationErrorEventArgs.OperationErrorType.ConnectionLost));
        }
    }
}
