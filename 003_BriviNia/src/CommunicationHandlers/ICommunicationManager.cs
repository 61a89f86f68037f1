/*
 * Contract for a transport that opens and closes a link and sends request frames; replies and
 * failures come back through its two events, since Send returns nothing.
 */
using System;
using System.Threading;
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.CommunicationHandlers.MessageHandlers;

namespace BriviNia.CommunicationHandlers
{
    interface ICommunicationManager
    {
        bool StartCommunication();

        void StopCommunication();

        void Timeout(int time);

        void Send(DataFrame frame);

        event EventHandler<FetcherCommunicationErrorEventArgs> CommunicationErrorOccured;
        event EventHandler<FetcherDataReceivedEventArgs> DataFrameReceived;
    }
}
