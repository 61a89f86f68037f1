using System;
using System.IO.Ports;
using System.Threading;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.CommunicationHandlers.Sockets;

namespace BriviNia.CommunicationHandlers
{
    /// <summary>
    /// This is class is derived from the CommunicationManager to give abstraction over the socket communication.
    /// Socket related Eventing mechanism can also be seen in this class.
    /// </summary>
    internal class SocketsManager : CommunicationManager
    {
        /// <summary>
        /// Every operation and event of this manager is forwarded to this single FetcherSocket.
        /// </summary>
        private FetcherSocket _fetcherSocket;

        public SocketsManager(SocketSettings settings)
        { 
            _fetcherSocket = new FetcherSocket(settings);
            
        }

        public int BufferSize 
        {
            get 
            {
                return _fetcherSocket.BufferSize;
            }
        }

        public void Clear() 
        {
            
        }

        /// <summary>
        /// Timeouts are not used for socket communication.
        /// </summary>
        /// <param name="time">Time to wait before issuing a timeout.</param>
        public override void Timeout(int time)
        {
        }

        /// <summary>
        /// False until Send(string, string) has created the socket.
        /// </summary>
        public bool IsConnected
        {
            get 
            {
                return _fetcherSocket.IsConnected();
            }
        }

        /// <summary>
        /// This method will start the broadcast search for socket servers in the network.
        /// </summary>
        public override bool StartCommunication()
        {
            // Always returns true. Broadcast failures arrive later through
            // CommunicationErrorOccured.
            _fetcherSocket.StartSearchBroadcast();
            return true;
        }

        /// <summary>
        /// This method will abort the ongoing broadcast search (if any).
        /// </summary>
        public override void StopCommunication()
        {
            // Stops only the broadcast receive thread. A reply loop started by Send(string,
            // string) ends on its own.
            _fetcherSocket.AbortSearch();
        }

        public override void Send(MessageHandlers.DataFrame frame)
        {
        }

        /// <summary>
        /// ipAddress must be dotted IPv4. data becomes the Command of the XML request.
        /// </summary>
        public void Send(string ipAddress, string data)
        {
            _fetcherSocket.SendMessage(ipAddress, data);
        }

        public void Send(byte[] data)
        {
        }

        /// <summary>
        /// The accessors subscribe handlers directly on FetcherSocket, so handlers run on its
        /// receive threads, not on the caller's thread.
        /// </summary>
        public override event EventHandler<FetcherCommunicationErrorEventArgs> CommunicationErrorOccured
        {
            add { _fetcherSocket.CommunicationErrorOccured += value; }
            remove { _fetcherSocket.CommunicationErrorOccured -= value; }
        }

        public event EventHandler<SocketDataReceivedEventArgs> BroadcastResposeReceived
        {
            add { _fetcherSocket.BroadcastResposeReceived += value; }
            remove { _fetcherSocket.BroadcastResposeReceived -= value; }
        }

        public event EventHandler<SocketDataReceivedEventArgs> DataResposeReceived
        {
            add { _fetcherSocket.DataResposeReceived += value; }
            remove { _fetcherSocket.DataResposeReceived -= value; }
        }

        public override event EventHandler<FetcherDataReceivedEventArgs> DataFrameReceived
        {
            add { _fetcherSocket.DataFrameReceived += value; }
            remove { _fetcherSocket.DataFrameReceived -= value; }
        }

        public string PortName
        {
            get { return null; }
        }

        public bool isOpen
        {
            get { return false; }
        }

        public override void Dispose()
        {
        }
    }
}
