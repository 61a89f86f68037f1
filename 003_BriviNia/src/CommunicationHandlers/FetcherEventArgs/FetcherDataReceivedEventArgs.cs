/*
 * Hands a finished response to DataFrameReceived subscribers together with the request frame that
 * produced it, both taken from a ReceivedFrameHandler.
 */
using System;
using BriviNia.CommunicationHandlers.MessageHandlers;

namespace BriviNia.CommunicationHandlers.FetcherEventArgs
{
    class FetcherDataReceivedEventArgs : EventArgs
    {
        private DataFrame _requestFrame;

        private byte[] _data;

        public DataFrame RequestFrame
        {
            get { return _requestFrame; }
            set { _requestFrame = value; }
        }

        public byte[] Data
        {
            get { return _data; }
            set { _data = value; }
        }

        /// <summary>
        /// Data comes from the handler's Data property, which builds a new array from its stream,
        /// so later bytes added to the handler do not show here.
        /// </summary>
        public FetcherDataReceivedEventArgs(ReceivedFrameHandler receivedFrame)
        {
            _data = receivedFrame.Data;
            _requestFrame = receivedFrame.RequestFrame;
        }

    }
}
