using System.Net.Sockets;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.Meters;

namespace BriviNia.CommunicationHandlers.Sockets
{
    // State object for receiving data from remote device.
    internal class StateObject
    {
        // Receive buffer.
        private byte[] _buffer = null;
        private int _bufferSize = 0;

        /// <summary>
        /// Gets or sets the buffer.
        /// </summary>
        /// <value>The buffer.</value>
        public byte[] Buffer
        {
            get { return _buffer; }
            set { _buffer = value; }
        }

        /// <summary>
        /// Gets or sets the size of the buffer.
        /// </summary>
        /// <value>The size of the buffer.</value>
        public int BufferSize
        {
            get { return _bufferSize; }
            set { _bufferSize = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StateObject"/> class.
        /// </summary>
        /// <param name="bufferSize">Size of the buffer.</param>
        public StateObject(int bufferSize)
        {
            // The buffer is allocated once here. Setting BufferSize later does not resize Buffer,
            // so the two can disagree.
            _bufferSize = bufferSize;
            _buffer = new byte[_bufferSize];
        }
    }
}
