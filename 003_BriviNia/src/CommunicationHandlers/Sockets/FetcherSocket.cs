/*
 * Talks to meter socket servers over UDP. StartSearchBroadcast binds a datagram socket to
 * InterfaceAddress and UdpPort, starts a thread that polls it and raises BroadcastResposeReceived
 * for each reply, and then sends a GMSTBROADCAST XML request to BroadcastAddress. SendMessage
 * replaces _tcpSocket, which is also a datagram socket, bound to TcpPort, and sends an XML command
 * to the given address. A second thread collects the reply datagrams and raises
 * DataResposeReceived once the count announced in the first one has arrived. Callers stop each
 * loop by clearing its running flag, waiting up to 500 ms and then aborting the thread. Events are
 * raised on these receive threads.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.Meters;
using System;
using System.Collections.Generic;
using BriviNia.Structures.Base;

namespace BriviNia.CommunicationHandlers.Sockets
{
    /// <summary>
    /// This class is a wrapper around sockets to communicate with Fetcher Socket server.
    /// </summary>
    internal class FetcherSocket
    {
        private SocketSettings _settings;
        /// <summary>
        /// A UDP datagram socket that SendMessage creates anew on each call. It is closed either by
        /// the next SendMessage or when the receive loop ends.
        /// </summary>
        private Socket _tcpSocket;
        private Thread _broadcastReceiveThread;
        private Thread _tcpReceiveThread;
        private Socket _broadcastSocket;

        /// <summary>
        /// Whether the UDP server thread is running. 
        /// </summary>
        private bool _isUdpThreadRunning;

        /// <summary>
        /// Whether the TCP server thread is running.
        /// </summary>
        private bool _isTcpThreadRunning;
        private String _response = String.Empty;

        /// <summary>
        /// Reported through BufferSize and the least receive buffer SendMessage sets. The receive
        /// loops allocate their own 256- and 1024-byte buffers.
        /// </summary>
        private int _bufferSize = 1024;
        
        /// <summary>
        /// Only the reference is kept, so later changes to settings are seen by subsequent searches
        /// and sends.
        /// </summary>
        public FetcherSocket(SocketSettings settings)
        {
            _settings = settings;
        }

        public event EventHandler<FetcherCommunicationErrorEventArgs> CommunicationErrorOccured;
        public event EventHandler<SocketDataReceivedEventArgs> BroadcastResposeReceived;
        public event EventHandler<SocketDataReceivedEventArgs> DataResposeReceived;

        /// <summary>
        /// Tell about errors that happened during communication.
        /// </summary>
        /// <param name="errorType">Type of error that occured.</param>
        private void OnTransferError(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType errorType)
        {
            // Handlers run on whichever thread hit the error, which is often one of the receive
            // threads.
            if (CommunicationErrorOccured != null)
            {
                CommunicationErrorOccured(this, new FetcherCommunicationErrorEventArgs(errorType));
            }
        }

        
        public bool IsConnected()
        {
            try
            {

                // _tcpSocket stays null until the first SendMessage.
                if (_tcpSocket == null)
                {
                    return false;
                }

                // A socket that polls readable but has no bytes available counts as not connected.
                // A SocketException from Poll also gives false.
                return !(_tcpSocket.Poll(1, SelectMode.SelectRead) && _tcpSocket.Available == 0);
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public int BufferSize
        {
            get
            {
                return _bufferSize;
            }
        }

        public event EventHandler<FetcherDataReceivedEventArgs> DataFrameReceived;

        /// <summary>
        /// Tries to find out if Dranelor meters Fetcher Socket servers are running in the network.
        /// </summary>
        public void StartSearchBroadcast()
        {
            try
            {
                _broadcastSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // The socket binds the same UDP port that it broadcasts to, so replies must come
                // back to that port on this interface.
                _broadcastSocket.Bind(new IPEndPoint(_settings.InterfaceAddress, _settings.UdpPort));
                IPEndPoint broadcast = new IPEndPoint(_settings.BroadcastAddress, _settings.UdpPort);
                SocketXmlServices.XmlBuilder builder = new SocketXmlServices.XmlBuilder();
                builder.Command = "GMSTBROADCAST";
                Byte[] requestData = builder.Stream.ToArray();
                // Without the Broadcast option, SendTo to a broadcast address fails and raises
                // UDPBroadcastError.
                _broadcastSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);

                _broadcastReceiveThread = new Thread(BroadcastResponseThreadHandler);
                _isUdpThreadRunning = true;
                // The receive thread is started before SendTo, so its loop is already polling when
                // replies arrive.
                _broadcastReceiveThread.Start();
                _broadcastSocket.SendTo(requestData, broadcast);
            }
            catch (Exception)
            {
                // Any failure, including a bind on a port already in use, is reported as
                // UDPBroadcastError.
                OnTransferError(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.UDPBroadcastError);
            }
            
        }

        /// <summary>
        /// Aborts the broadcast search.
        /// </summary>
        public void AbortSearch()
        {
            // The loop checks this flag between its 10 ms sleeps, so it usually ends well within
            // the 500 ms Join.
            _isUdpThreadRunning = false;
            if ((_broadcastReceiveThread != null) && (!_broadcastReceiveThread.Join(500)))
            {
                _broadcastReceiveThread.Abort();
            }
        }

        /// <summary>
        /// Handle replies after sending  UDP message.
        /// </summary>
        private void BroadcastResponseThreadHandler()
        {
            try
            {
                // Replies are read into a 256-byte buffer, and each one is copied into an array of
                // exactly its received length.
                byte[] buffer = new byte[256];
                EndPoint ep = new IPEndPoint(IPAddress.Any, 0);

                while (_isUdpThreadRunning)
                {
                    // Polling Available instead of blocking in ReceiveFrom lets the loop re-check
                    // the running flag every 10 ms.
                    if (_broadcastSocket.Available > 0)
                    {
                        int received = _broadcastSocket.ReceiveFrom(buffer, ref ep);
                        Byte[] data = new Byte[received];
                        Array.Copy(buffer, data, received);
                        if (BroadcastResposeReceived != null)
                        {
                            SocketDataReceivedEventArgs args = new SocketDataReceivedEventArgs();
                            args.Data = data;
                            args.Ip = (IPEndPoint)ep;
                            BroadcastResposeReceived(this, args);
                        }
                    }
                    Thread.Sleep(10);
                }
                // The thread closes the broadcast socket itself after the loop ends, so a new
                // search creates and binds a fresh one.
                _broadcastSocket.Shutdown(SocketShutdown.Both);
                _broadcastSocket.Close();

            }
            catch (Exception)
            {
                OnTransferError(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.UDPBroadcastError);
            }
        }

        public void SendMessage(string ipAddress, String Command)
        {
            try
            {
                // Stops any earlier reply loop first. The Join is skipped when SendMessage runs on
                // that loop's own thread, such as from a DataResposeReceived handler.
                _isTcpThreadRunning = false;
                if ((_tcpReceiveThread != null) && (_tcpReceiveThread != Thread.CurrentThread) && (!_tcpReceiveThread.Join(500)))
                {
                    _tcpReceiveThread.Abort();
                }
                if (_tcpSocket != null)
                {
                    // The previous socket is closed before binding TcpPort again.
                    _tcpSocket.Close();
                }
                _tcpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                _tcpSocket.Bind(new IPEndPoint(_settings.InterfaceAddress, _settings.TcpPort));
                byte[] data = new byte[4];
                // ipAddress must have at least four dot-separated numeric parts; fewer parts or
                // non-numeric text throw and are reported as TCPConnectionLost. The byte cast
                // wraps, so "256" becomes 0.
                string[] strirngIp = ipAddress.Split('.');

                data[0] = (byte)Convert.ToInt32(strirngIp[0]);
                data[1] = (byte)Convert.ToInt32(strirngIp[1]);
                data[2] = (byte)Convert.ToInt32(strirngIp[2]);
                data[3] = (byte)Convert.ToInt32(strirngIp[3]);

                IPAddress Ip = new IPAddress(data);

                IPEndPoint broadcast = new IPEndPoint(Ip, _settings.TcpPort);
                SocketXmlServices.XmlBuilder builder = new SocketXmlServices.XmlBuilder();
                builder.Command = Command;
                Byte[] requestData = builder.Stream.ToArray();
                // The receive buffer is raised to at least _bufferSize, which is 1024 bytes, and
                // never lowered.
                _tcpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, Math.Max(_tcpSocket.ReceiveBufferSize, _bufferSize));

                _tcpReceiveThread = new Thread(TcpResponseThreadHandler);
                // The flag is set before the thread starts so that its loop does not exit at once.
                _isTcpThreadRunning = true;
                Thread.Sleep(20);
                _tcpReceiveThread.Start();
                Thread.Sleep(20);
                _tcpSocket.SendTo(requestData, broadcast);
            }
            catch (Exception)
            {
                // Every failure in this method is reported as TCPConnectionLost.
                OnTransferError(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.TCPConnectionLost);
            }
        }

        /// <summary>
        /// Handle replies after sending a TCP message.
        /// </summary>
        private void TcpResponseThreadHandler()
        {
            try
            {
                int packageCount = 0;

                List<byte[]> temp = new List<byte[]>();

                byte[] buffer = new byte[1024];
                EndPoint ep = new IPEndPoint(IPAddress.Any, 0);

                while (_isTcpThreadRunning)
                {
                    if (_tcpSocket.Available > 0)
                    {
                        // Each datagram gets a fresh 1024-byte buffer and is kept as an
                        // exact-length copy in temp.
                        buffer = new byte[1024];
                        int received = _tcpSocket.ReceiveFrom(buffer, ref ep);

                        byte[] data = new byte[received];

                        Array.Copy(buffer, data, received);

                        temp.Add(data);

                        if (temp.Count == 1)
                        {
                            // The first datagram is a header whose second ';'-separated field is
                            // the total number of datagrams, the header included. For "X;3" the
                            // loop waits for the header plus two data datagrams. A header without
                            // ';' throws and ends the loop.
                            packageCount = Convert.ToInt32(Encoding.ASCII.GetString(temp[0]).Split(';')[1]);
                        }

                        // With no subscriber the count is never acted on and the loop keeps
                        // collecting. Once temp grows past packageCount, this equality cannot hold
                        // again.
                        if ((DataResposeReceived != null) && (packageCount == temp.Count))
                        {
                            List<byte> responseList = new List<byte>();

                            // The header is skipped, and only the datagrams after it are joined,
                            // in arrival order, into one response.
                            for (int i = 1; i < temp.Count; i++)
                            {
                                responseList.AddRange(temp[i]);
                            }

                            SocketDataReceivedEventArgs args = new SocketDataReceivedEventArgs();
                            args.Data = responseList.ToArray();
                            args.Ip = (IPEndPoint)ep;
                            // The flag is cleared before the event, so the loop ends after the
                            // handler returns and the catch below treats it as stopped.
                            _isTcpThreadRunning = false;
                            DataResposeReceived(this, args);
                        }
                    }
                    Thread.Sleep(10);
                }
                _tcpSocket.Shutdown(SocketShutdown.Both);
                _tcpSocket.Close();
            }
            catch (Exception)
            {
                // Once the loop has been stopped, a failure (Shutdown of the unconnected socket)
                // is not reported, so it cannot reach the handlers of the next SendMessage.
                if (_isTcpThreadRunning)
                {
                    OnTransferError(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.TCPConnectionLost);
                }
            }
           
        }
    }
}
