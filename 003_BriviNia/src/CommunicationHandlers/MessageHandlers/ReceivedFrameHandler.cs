/*
 * Collects the bytes of a reply as they arrive and keeps them with the request frame they answer
 * and a status running from Empty through InProgress to Complete or Error. The parameterless
 * constructor sets up a growing stream filled by AddBytes. The sized constructor instead sets up a
 * fixed socket buffer and starts in InProgress.
 */
using System;
using System.Linq;
using System.IO;

namespace BriviNia.CommunicationHandlers.MessageHandlers
{
    class ReceivedFrameHandler : ICloneable
    {
        private DataFrame _requestFrame;
        private MemoryStream _dataBytes;
        private int _length;
        private int _lastIndex;
        private byte[] _dataBytesSocket;

        public DataFrame RequestFrame
        {
            get { return _requestFrame; }
            set { _requestFrame = value; }
        }

        public byte[] Data
        {
            get
            {
                return _dataBytes.ToArray();
            }
        }

        /// <summary>
        /// Copies the whole stream just to count it, so each call costs as much as reading Data.
        /// </summary>
        public int Length
        {
            get { return _dataBytes.ToArray().Length; }
        }

        public int LastIndex
        {
            get { return _lastIndex; }
        }

        public byte[] DataSocket
        {
            get { return _dataBytesSocket; }
        }

        public void AddBytes(byte[] bytes)
        {
            _dataBytes.Write(bytes, 0, bytes.Length);
        }

        internal enum MessageStatus { Complete, Empty, InProgress, Error }
        private MessageStatus _status = MessageStatus.Empty;

        public ReceivedFrameHandler()
        {
            _requestFrame = new DataFrame(new byte[0]);
            _dataBytes = new MemoryStream();
        }
		
        /// <summary>
        /// The socket buffer is exactly numberOfBytesToRead long; 0 gives an empty buffer.
        /// </summary>
        public ReceivedFrameHandler(int numberOfBytesToRead)
        {
            _status = MessageStatus.InProgress;
            _lastIndex = -1;
            _length = numberOfBytesToRead;
            _dataBytesSocket = new byte[_length];
        }

        public MessageStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// The clone gets a new request frame holding only the request bytes, so its expected
        /// length and frame count fall back to -1 and 1. The received bytes are copied, not shared.
        /// </summary>
        public object Clone()
        {
            ReceivedFrameHandler clone = new ReceivedFrameHandler();
            clone.RequestFrame = new DataFrame(RequestFrame.Data);
            clone.AddBytes(Data);
            clone.Status = Status;
            return clone;
        }
    }
}
