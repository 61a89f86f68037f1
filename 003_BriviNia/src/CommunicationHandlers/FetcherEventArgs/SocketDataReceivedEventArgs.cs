/*
 * Pairs a block of received socket bytes with the remote endpoint they came from; the constructor
 * leaves both null, so whoever raises the event must set them.
 */
using System;
using System.Net;

namespace BriviNia.CommunicationHandlers.FetcherEventArgs
{
    class SocketDataReceivedEventArgs : EventArgs
    {
        private byte[] _data;

        public byte[] Data
        {
            get { return _data; }
            set { _data = value; }
        }    
	
        private IPEndPoint _ip;

        public IPEndPoint Ip
        {
            get { return _ip; }
            set { _ip = value; }
        }


        public SocketDataReceivedEventArgs()
        {
        }
    }
}
