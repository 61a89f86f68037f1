/*
 * Carries the reason a communication attempt failed to event subscribers. The kind is fixed when
 * the object is built and can only be read, so a handler can switch on ErrorType to tell serial,
 * TCP, UDP, parser, CRC and abort failures apart.
 */
using System;

namespace BriviNia.CommunicationHandlers.FetcherEventArgs
{
    class FetcherCommunicationErrorEventArgs:EventArgs
    {
        public enum FetcherCommunicationErrorType
        {
            CRCIsNotCorrect,
            MeterIsNotResponding,
            SerialPortError,
            SerialPortCouldNotBeOpened,
            SendingError,
            TCPConnectionLost,
            TCPTimeout,
            TCPListenerCouldNotBeEnabled,
            TCPConnectionCouldNotBeEstablised,
            UDPBroadcastError,
            OperationAborted,
            ParserError
        };

        /// <summary>
        /// Set only by the constructor; the property has no setter.
        /// </summary>
        private FetcherCommunicationErrorType _errorType;

        public FetcherCommunicationErrorType ErrorType
        {
            get { return _errorType; }
        }

        public FetcherCommunicationErrorEventArgs(FetcherCommunicationErrorType errorType)
        {
            _errorType = errorType;
        }
    }
}
