using System;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.CommunicationHandlers.FetcherEventArgs;

namespace BriviNia.CommunicationHandlers
{
    /// <summary>
    /// This class is an abstraction of all the implementations used for commuicating with the Dranelor meters.
    /// In addition to abstraction it also introduces some normal framework specific methods like creating a 
    /// request to be sent to the mecter, consuming the response and other.
    /// </summary>
    internal abstract class CommunicationManager : IDisposable
    {
        /// <summary>
        /// An enumaration that defines the types of communication interfaces available.
        /// </summary>
        public enum InterfaceTypes
        {
            /// <summary>
            /// Selects the transport a derived manager implements. SocketsManager handles the
            /// network side.
            /// </summary>
            SerialPort,
            WLAN
        }

        /// <summary>
        /// Type of interface type used by the instance of this class.
        /// </summary>
        public InterfaceTypes InterfaceType { get; protected set; }

        /// <summary>
        /// A name used in the framework for identifying the type of Communication system being used.
        /// </summary>
        public String InterfaceName { get; protected set;}

        /// <summary>
        /// Starts the communication using the interface type of the derived class.
        /// </summary>
        public abstract bool StartCommunication();

        /// <summary>
        /// Stops the ongoing communication if any.
        /// </summary>
        public abstract void StopCommunication();

        /// <summary>
        /// Derived classes report transfer failures through this event instead of throwing from
        /// their worker threads.
        /// </summary>
        public abstract event EventHandler<FetcherCommunicationErrorEventArgs> CommunicationErrorOccured;

        /// <summary>
        /// Raised when a complete frame has arrived. The thread it is raised on depends on the
        /// derived class.
        /// </summary>
        public abstract event EventHandler<FetcherDataReceivedEventArgs> DataFrameReceived;

        /// <summary>
        /// Sets the timeout to be used in the sending and receiving  the data from the dranelor meters.
        ///
        /// </summary>
        /// <param name="time">time in miliseconds.</param>
        public abstract void Timeout(int time);

        /// <summary>
        /// Sends a Frame with any payload if set.
        /// </summary>
        /// <param name="frame"></param>
        public abstract void Send(DataFrame frame);

        /// <summary>
        /// Does nothing by default. Derived classes holding sockets, ports or threads override it.
        /// </summary>
        public virtual void Dispose()
        {
            
        }
    }
}
