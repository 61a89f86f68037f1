/*
 * Describes one outgoing request and the reply it should get: the raw bytes to send, the expected
 * length of each reply frame and how many frames to wait for. Each constructor sets a different
 * subset of these, and values it does not set keep their defaults of -1 for length and one frame.
 */
namespace BriviNia.CommunicationHandlers.MessageHandlers
{
    class DataFrame
    {
        byte[] _dataBytes;

        private bool _FixedLenght;
        public byte[] Data
        {
            get { return _dataBytes; }
        }

        /// <summary>
        /// -1 means no reply length was given, as with the single-argument constructor.
        /// </summary>
        int _expectedFrameLength = -1;

        int _expectedResponseFrames = 1;

        public DataFrame(byte[] dataBytes)
        {
            _dataBytes = dataBytes;
        }

        public DataFrame(byte[] dataBytes, int expectedResponseLength)
        {
            _dataBytes = dataBytes;
            _expectedFrameLength = expectedResponseLength;
            _FixedLenght = false;
        }

        public DataFrame(byte[] dataBytes, int expectedFrameLength, int numberOfFrames)
        {
            _dataBytes = dataBytes;
            _expectedFrameLength = expectedFrameLength;
            _expectedResponseFrames = numberOfFrames;

            _FixedLenght = false;
        }
		
        /// <summary>
        /// Unlike the other constructors, this one sets FixedLenght to true and stores the second
        /// argument as the expected frame length.
        /// </summary>
        public DataFrame(byte[] dataBytes, int maxResponseLength, bool FixedLenght)
        {
            _dataBytes = dataBytes;
            _expectedFrameLength = maxResponseLength;

            _FixedLenght = true;
        }

        public bool FixedLenght
        {
            get { return _FixedLenght; }
        }

        public int ExpectedFrameLength
        {
            get { return _expectedFrameLength; }
            set { _expectedFrameLength = value; }
        }
		
        public int ExpectedResponseFrames
        {
            get { return _expectedResponseFrames; }
            set { _expectedResponseFrames = value; }
        }
    }
}
