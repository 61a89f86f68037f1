/*
 * Holds the addresses and ports that FetcherSocket reads on each call. UdpPort and
 * BroadcastAddress serve the discovery broadcast, TcpPort is used for command datagrams, and
 * InterfaceAddress is the local bind address for both sockets.
 */
using System.Net;
using System.Net.NetworkInformation;

namespace BriviNia.CommunicationHandlers.Sockets
{
    internal class SocketSettings
    {
        private int _tcpPort;
        private int _udpPort;
        private IPAddress _broadcastAddress;
        private IPAddress _interfaceAddress;

        public int TcpPort
        {
            get
            {
                return _tcpPort;
            }
            set
            {
                _tcpPort = value;
            }
        }

        public int UdpPort
        {
            get
            {
                return _udpPort;
            }
            set
            {
                _udpPort = value;
            }
        }

        public IPAddress BroadcastAddress
        {
            get
            {
                return _broadcastAddress;
            }
            set
            {
                _broadcastAddress = value;
            }
        }

        /// <summary>
        /// A null value here would fail the socket Bind calls, which then report a communication
        /// error.
        /// </summary>
        public IPAddress InterfaceAddress
        {
            get
            {
                return _interfaceAddress;
            }
            set
            {
                _interfaceAddress = value;
            }
        }

    }
}
