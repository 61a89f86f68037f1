using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.Meters;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;

namespace BriviNia.CommunicationHandlers.Serial
{
    /// <summary>
    /// Simple port to communicate between computer and meter
    /// </summary>
    internal class FetcherSerialPort : SerialPort, IDisposable
    {
        #region Fields

        /// <summary>
        /// Received frame handler that collects the incoming bytes
        /// </summary>
        ReceivedFrameHandler _receivedMessage;

        /// <summary>
        /// Queue of messages to be sent by send thread
        /// </summary>
        Queue _sendMessageQueue;

        /// <summary>
        /// Thread that handles sending of messages inside _sendMessageQueue
        /// </summary>
        Thread _sendMessageThread;

        /// <summary>
        /// Event to trigger sending of next message
        /// </summary>
        ManualResetEvent _sendEvent;

        /// <summary>
        /// Queue of messages to be processed by receive thread
        /// </summary>
        Queue _receiveMessageQueue;

        /// <summary>
        /// Thread that handles proccessing of messages inside _receiveMessageQueue
        /// </summary>
        Thread _receiveMessageThread;

        /// <summary>
        /// Event to trigger proccessing next received message inside _receiveMessageQueue
        /// </summary>
        ManualResetEvent _receivedEvent;

        /// <summary>
        /// Timer to handle serial port errors
        /// </summary>
        TimerHandler _timeoutErrorHandler;

        /// <summary>
        /// PortStatus
        /// Not connected - Our not connected to any device
        /// Connection Established - Connected(Device is receiving and answering our data
        /// Connection Idle - We are not receiveing any data at all
        /// </summary>
        PortStatus _status;

        /// <summary>
        /// Flag to allow working of the threads
        /// </summary>
        bool _isThreadRunning;

        /// <summary>
        /// Method that validates incoming frame. In action for file downloading port automatically detecting end of frame before
        /// received all the bytes.
        /// </summary>
        /// <param name="frame"></param>
        /// <returns></returns>
        internal delegate bool ValidateFrame(byte[] frame);

        /// <summary>
        /// Method that validates incoming frame. In action for file downloading port automatically detecting end of frame before
        /// received all the bytes.
        /// </summary>
        internal ValidateFrame FrameValidator;

        /// <summary>
        /// Flag to keep timeout error handler running while receiving bytes of the frame
        /// </summary>
        private volatile bool _keepTimeoutHandlerRunning;
        #endregion

        #region Ctor.
        /// <summary>
        /// Default ctor.
        /// </summary>
        /// <param name="comPortName"></param>
        /// <param name="settings"></param>
        public FetcherSerialPort(string comPortName,  SerialPortSettings settings)
        {
            // Settings are copied onto the port once, here. ReadBufferSize must be set before the
            // port is opened, because SerialPort rejects changes to it while open. Any setter
            // exception is logged and reported as SerialPortError instead of being thrown to the
            // caller.
            try
            {
                SendingMethod = SendMethod.Normal;
                this.PortName = comPortName;

                this.BaudRate = settings.BaudRate;
                this.Parity = settings.Parity;
                this.DataBits = settings.DataBits;
                this.StopBits = settings.StopBits;
                // 104857600 bytes is 100 × 1024 × 1024, so the driver can hold a whole large reply
                // while the handler is busy.
                ReadBufferSize = 104857600;
                this.Handshake = settings.Handshake;

                // A Write that blocks longer than 1000 ms throws TimeoutException, which
                // SendMessage reports as SendingError.
                WriteTimeout = 1000;

                _receivedMessage = new ReceivedFrameHandler();

                //Event to append received data to _receivedMessage
                this.DataReceived += OnSerialPortDataReceived;

                //Changed state on modem connection
                PinChanged += OnSerialPortPinChanged;

                //Arose a exception while working
                ErrorReceived += OnSerialPortError;

                //Timer to handle receiving data error after specific period of time
                _timeoutErrorHandler = new TimerHandler(_possibleTimeout, -1);
                _timeoutErrorHandler.TimerElapsed += OnTimeoutTimeElapsed;

                _status = PortStatus.NotConnected;
            }
            catch(Exception ex)
            {
                ProgramLog.LogError(this.PortName + " - " + "FetcherSerialPort: " + ex.Message + "\n" + ex.StackTrace);
                TriggerCommunicationErrorEvent(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.SerialPortError);
            }
        }
        #endregion

        #region Public members

        /// <summary>
        /// Safely abort working threads
        /// </summary>
        private void SafelyAbortThreads()
        {
            //Stopped our main loop in order to exit working threads
            _isThreadRunning = false;

            // Setting both events wakes the threads from their 2 s WaitOne, so they see the
            // cleared flag at once.
            _receivedEvent?.Set();
            _sendEvent?.Set();

            //Wait a bit for graceful close of threads
            _receiveMessageThread?.Join(1000);
            // If a thread is still busy after its 1000 ms join, it is left running and exits at
            // its next loop check.
            _sendMessageThread?.Join(1000);
        }

        /// <summary>
        /// This hides SerialPort.Dispose instead of overriding it, so a call through a SerialPort
        /// or Component reference skips this cleanup. Because the class lists IDisposable again, a
        /// call through IDisposable does reach it. Order: close, stop threads, empty the queues,
        /// unhook the handlers, then release the handle.
        /// </summary>
        public new void Dispose()
        {
            try
            {
                if (this.IsOpen)
                {
                    ClosePort();
                }

                Thread.Sleep(1000);

                SafelyAbortThreads();

                lock (_receiveSyncRoot)
                {
                    _receiveMessageQueue?.Clear();
                }

                lock (_sendSyncRoot)
                {
                    _sendMessageQueue?.Clear();
                }

                DataReceived -= OnSerialPortDataReceived;
                ErrorReceived -= OnSerialPortError;
                _timeoutErrorHandler.TimerElapsed -= OnTimeoutTimeElapsed;
                _timeoutErrorHandler.Reset();

                // Releases the underlying port handle; the object cannot be reopened after this.
                base.Dispose();
            }
            catch(Exception ex)
            {
                ProgramLog.LogError(this.PortName + " - " + "Dispose: " + ex.Message + "\n" + ex.StackTrace);
                TriggerCommunicationErrorEvent(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.SerialPortError);
            } 
        }

        #endregion

        #region Private members        

        /// <summary>
        /// Queries current received data if it is valid frame using external delegete
        /// </summary>
        /// <returns></returns>
        private bool CanRead()
        {
            // Returns true while the validator still rejects the collected bytes, meaning more
            // bytes are awaited. With no validator, or when the validator throws, it returns false
            // and the bytes are treated as finished.
            if (FrameValidator == null)
            {
                return false;
            }

            try
            {
                return !FrameValidator(_receivedMessage.Data);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Runs when the timer expires without a frame having been completed by length in
        /// OnSerialPortDataReceived.
        /// </summary>
        private void OnTimeoutTimeElapsed(object sender, EventArgs e)
        {          
            //This block handles situation when the whole frame wasnt received in one event(received "n" bytes) and next portion of bytes arrived
            //after "Timeout" was reached. So we restart timer and wait more time for future bytes.
            if (_keepTimeoutHandlerRunning)
            {
                RestartTimeOutErrorHandler();
                return;
            }

            // Nothing arrived within the timeout: the meter does not answer.
            if (_receivedMessage.Status == ReceivedFrameHandler.MessageStatus.Empty && _receivedMessage.Data.Length == 0)
            {
                TriggerCommunicationErrorEvent(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.MeterIsNotResponding);
                return;
            }

            // A validator that still rejects the bytes buys another full timeout period.
            if (CanRead())
            {
                _receivedMessage.Status = ReceivedFrameHandler.MessageStatus.InProgress;
                RestartTimeOutErrorHandler();
                return;
            }

            // The line went quiet after bytes arrived: the reply is finished. It is queued and a new
            // handler collects the next reply.
            _receivedMessage.Status = ReceivedFrameHandler.MessageStatus.Complete;
            this.StartReceivingMessage(_receivedMessage);
            _receivedMessage = new ReceivedFrameHandler();
        }

        /// <summary>
        /// Clear the flag before restarting, so the next expiry only sees bytes that arrive after
        /// this point.
        /// </summary>
        private void RestartTimeOutErrorHandler()
        {
            _keepTimeoutHandlerRunning = false;
            _timeoutErrorHandler.Reset();
            _timeoutErrorHandler.Start();
        }

        /// <summary>
        /// Clearing m_frame stops later bytes from being length-matched against a frame that is
        /// already finished. This lasts until SendMessageFrame is given another known length.
        /// </summary>
        private void StopTimeOutErrorHandler()
        {
            _keepTimeoutHandlerRunning = true;
            _timeoutErrorHandler.Reset();
            m_frame = null;
        }

        /// <summary>
        /// Thread handling message sending. Event to dequeue a message and send it in _sendMessageQueue
        /// </summary>
        private void SendMessageThread()
        {
            // Frames go out in queue order, one per pass. When several are queued at once, a later
            // one can wait up to 2 s for the timed wait to expire.
            ProgramLog.LogInfo(this.PortName + " - " + "SendMessageThread started.");

            DataFrame dataFrame = null;
            while (_isThreadRunning)
            {
                dataFrame = null;
                lock (_sendSyncRoot)
                {
                    if (_sendMessageQueue.Count > 0)
                    {
                        dataFrame = (DataFrame)_sendMessageQueue.Dequeue();
                    }
                }

                // Normal writes the frame in one call. Iterative writes it one byte at a time with
                // 5 ms between bytes, so a 100-byte frame takes at least 0.5 s.
                if (dataFrame != null && SendingMethod == SendMethod.Normal)
                {
                    SendMessage(dataFrame.Data);
                }
                else if (dataFrame != null && SendingMethod == SendMethod.Iterative)
                {
                    SendMessage(dataFrame.Data, 5);
                }

                //If nothing is on queue wait until "enqueue" event is set
                _sendEvent.WaitOne(2000);
                // Reset after waking, so the next pass blocks until a new Set or the 2 s timeout.
                _sendEvent.Reset();
            }

            ProgramLog.LogInfo(this.PortName + " - " + "SendMessageThread finished.");
        }

        /// <summary>
        /// Thread handling message receiving. Event to dequeue a message and proccess it in _receiveMessageQueue
        /// </summary>
        private void ReceiveMessageThread()
        {
            // Unlike the send loop, this loop drains the queue without waiting. It only blocks
            // when the count after dequeuing is zero.
            ProgramLog.LogInfo(this.PortName + " - " + "ReceiveMessageThread started.");
            int noOfMsgs = 0;
            ReceivedFrameHandler serialPortReceivedFrame = null;
            while (_isThreadRunning)
            {
                serialPortReceivedFrame = null;

                lock (_receiveSyncRoot)
                {
                    noOfMsgs = _receiveMessageQueue.Count;
                    if (noOfMsgs > 0)
                    {
                        //Get first frame received
                        serialPortReceivedFrame = (ReceivedFrameHandler)_receiveMessageQueue.Dequeue();
                        noOfMsgs = _receiveMessageQueue.Count;
                    }
                }

                if (serialPortReceivedFrame != null)
                {
                    //Build a message and append it to received messages
                    ReceivedMessage(serialPortReceivedFrame);
                }

                //If nothing is on queue wait until "enqueue" event is set
                if (noOfMsgs == 0)
                {
                    _receivedEvent.WaitOne(2000);
                    _receivedEvent.Reset();
                }
            }

            ProgramLog.LogInfo(this.PortName + " - " + "ReceiveMessageThread finished.");
        }

        /// <summary>
        /// Open the serial port to communicate with the meter
        /// </summary>
        /// <returns></returns>
        public bool OpenPort()
        {
            // Queues, events and threads are created fresh on each open. An already open port
            // returns true without creating new ones.
            try
            {
                ProgramLog.LogInfo(this.PortName + " - OpeningPort");

                if (this.IsOpen)
                {
                    return true;
                }

                this.Open();
                // Drops bytes that arrived before the open, so the first reply starts from an
                // empty buffer.
                this.DiscardInBuffer();

                //Create resources for sending
                _sendEvent = new ManualResetEvent(false);
                _sendMessageThread = new Thread(SendMessageThread);
                _sendMessageQueue = new Queue();

                //Create resources for receiving
                _receivedEvent = new ManualResetEvent(false);
                _receiveMessageThread = new Thread(ReceiveMessageThread);
                _receiveMessageQueue = new Queue();

                //Allow threads to work
                _isThreadRunning = true;

                _sendMessageThread.Start();
                _receiveMessageThread.Start();

                Thread.Sleep(100);
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(this.PortName + " - " + "OpenPort: " + ex.Message + "\n" + ex.StackTrace);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Close the serial port
        /// </summary>
        public void ClosePort()
        {
            try
            {
                ProgramLog.LogInfo(this.PortName + " - " + "ClosingPort");

                SafelyAbortThreads();

                //Clears the internal queues
                _receiveMessageQueue.Clear();
                _sendMessageQueue.Clear();

                _timeoutErrorHandler.Reset();

                if (this.IsOpen)
                {
                    // After Close, OpenPort can be called again and builds new threads and queues.
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(this.PortName + " - " + "ClosePort: " + ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// serialPort_DataReceived - This handler fires whenever serialport receives data. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        //Event raised when data arrives
        void OnSerialPortDataReceived(object sender, EventArgs e)
        {
            // Runs on a SerialPort worker thread. Each call appends everything currently buffered.
            // A frame is completed here only when m_frame is set and the total length equals
            // ExpectedFrameLength exactly. For example, with a length of 10, 4 bytes and then 6
            // bytes complete it on the second call.
            try
            {
                //Keep timeout controller running
                _keepTimeoutHandlerRunning = true;

                int noOfBytesInBuffer = this.BytesToRead;

                if (noOfBytesInBuffer == 0)
                {
                    return;
                }

                //Create byte array to hold received data
                byte[] incomingData = new byte[noOfBytesInBuffer];

                //Take data from input buffer and clear buffer
                this.Read(incomingData, 0, noOfBytesInBuffer);
                
                //If it is the first time, create a ReceivedFrameHandler to append current received data to it
                if (_receivedMessage.Status == ReceivedFrameHandler.MessageStatus.Empty)
                {
                    _receivedMessage = new ReceivedFrameHandler();
                }

                //Indicates that the message still not completed
                if (_receivedMessage.Status == ReceivedFrameHandler.MessageStatus.Empty)
                {
                    _receivedMessage.Status = ReceivedFrameHandler.MessageStatus.InProgress;
                }

                //Append new data to previously data queued
                _receivedMessage.AddBytes(incomingData);

                if (m_frame == null)
                {
                    return;
                }

                if (_receivedMessage.Length != m_frame.ExpectedFrameLength)
                {
                    return;
                }

                // The timer is stopped before the frame is queued, so the timeout path does not
                // also act on this frame.
                this.StopTimeOutErrorHandler();

                _receivedMessage.Status = ReceivedFrameHandler.MessageStatus.Complete;
                this.StartReceivingMessage(_receivedMessage);
                _receivedMessage = new ReceivedFrameHandler();
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(this.PortName + " - " + "OnSerialPortDataReceived: " + ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// This methods is not implemented since we already have one signal to measure receiving event and this one 
        /// was very unstable during our tests.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSerialPortPinChanged(object sender, SerialPinChangedEventArgs e)
        {
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Saferly triggers communication error event
        /// </summary>
        /// <param name="errorType"></param>
        private void TriggerCommunicationErrorEvent(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType errorType)
        {
            // Every error drops what is pending: both driver buffers and both queues are emptied
            // before subscribers are told. This runs on whichever thread hit the error: the timer,
            // the port event thread or the send thread.
            if (IsOpen)
            {
                DiscardOutBuffer();
                DiscardInBuffer();
            }

            lock (_receiveSyncRoot)
            {
                _receiveMessageQueue.Clear();
            }

            lock (_sendSyncRoot)
            {
                _sendMessageQueue.Clear();
            }

            if (CommunicationErrorOccured != null)
            {
                FetcherCommunicationErrorEventArgs eventArgs = new FetcherCommunicationErrorEventArgs(errorType);
                CommunicationErrorOccured(this, eventArgs);
            }
        }

        //Event raised when error occurs
        void OnSerialPortError(object sender, SerialErrorReceivedEventArgs e)
        {            
            TriggerCommunicationErrorEvent(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.SerialPortError);
        }
        #endregion

        /// <summary>
        /// Puts messages on a queue so a diffrent thread can handle them
        /// </summary>
        /// <param name="receivedMessage"></param>
        private void StartReceivingMessage(ReceivedFrameHandler receivedMessage)
        {
            // The handler object itself is queued, not a copy of its bytes.
            lock (_receiveSyncRoot)
            {
                //Put received message on queue
                _receiveMessageQueue.Enqueue(receivedMessage);
            }

            _receivedEvent.Set();
        }

        /// <summary>
        /// Raises the frame received event for a received message
        /// </summary>
        /// <param name="receivedMessage"></param>
        private void ReceivedMessage(ReceivedFrameHandler receivedMessage)
        {
            // Replies with no bytes are dropped without raising DataFrameReceived.
            try
            {
                //Stop proccessing if we received bad packet
                if (receivedMessage == null ||
                    receivedMessage.Data.Length == 0)
                {
                    return;
                }

                //Invoke event to be handled separately
                if (DataFrameReceived != null)
                {
                    FetcherDataReceivedEventArgs eventArgs = new FetcherDataReceivedEventArgs(receivedMessage);
                    DataFrameReceived(this, eventArgs);
                }                

                if (_status == PortStatus.NotConnected)
                {
                    return;
                }

                _status = PortStatus.ConnectionEstablished;
            }
            catch (Exception ex)
            {
                ProgramLog.LogError(PortName + " - Exception: " + ex.Message + ex.StackTrace);
                
                //Triggering here a event to be handled in upper classes
                TriggerCommunicationErrorEvent(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.ParserError);
            }
        }

        #region Enums and Fields


        /// <summary>
        /// Status of the communication with a device
        /// </summary>
        public enum PortStatus
        {
            NotConnected            = 0,
            ConnectionEstablished   = 1,
            ConnectionIdle          = 2,
            CheckConnected          = 3
        };

        /// <summary>
        /// Sending method : Normal - for reactive communication (default), Iterative - special communication for files downloading for example
        /// </summary>
        public enum SendMethod
        {
            Normal     = 0,
            Iterative  = 1
        };
        #endregion

        /// <summary>
        /// Puts frame in queue to be sent and waits for event to start sending it
        /// </summary>
        /// <param name="frame"></param>
        internal void SendMessageFrame(DataFrame frame)
        {
            // A length of -1 leaves m_frame unchanged. The reply is then checked against an
            // earlier pending length, or, when there is none, left to the timer and the validator.
            if (frame.ExpectedFrameLength != -1)
            {
                m_frame = frame;
            }

            StartSendMessage(frame);
        }

        /// <summary>
        /// Starts the sending process
        /// </summary>
        /// <param name="frame"></param>
        private void StartSendMessage(DataFrame frame)
        {
            lock (_sendSyncRoot)
            {
                //Put message on queue
                _sendMessageQueue.Enqueue(frame);
            }

            //Set event to trigger sending message thread
            _sendEvent.Set();
        }

        private int FrameLenghtCalculator(byte[] data, int currentPosition)
        {
            int length = 117;
            if (data.Length < length)
            {
                length = data.Length;
            }

            if (currentPosition + length > data.Length)
            {
                length = data.Length - currentPosition;
            }

            return length;
        }

        /// <summary>
        /// Writes a message without a delay
        /// </summary>
        /// <param name="data"></param>
        private void SendMessage(byte[] data)
        {
            // The timeout is counted from when Write returns, not from when the frame is queued.
            try
            {
                //Write bytes to serial port
                this.Write(data, 0, data.Length);

                _timeoutErrorHandler.Reset();
                _timeoutErrorHandler.Start();
            }
            catch (Exception)
            {
                TriggerCommunicationErrorEvent(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.SendingError);
            }
        }

        /// <summary>
        /// Sends message byte by byte with specific delay in milliseconds. No error retransmition for this method.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="delay">Delay time in milliseconds</param>
        private void SendMessage(byte[] data, int delay)
        {
            // No retry: a failure at any byte abandons the rest of the frame and reports
            // SendingError. The timer starts only after the last byte.
            try
            {
                //Write bytes to serial port
                for (int i = 0; i < data.Length; i++)
                {
                    byte[] dataToSend = new byte[1];
                    dataToSend[0] = data[i];
                    this.Write(dataToSend, 0, 1);
                    Thread.Sleep(delay);
                }

                _timeoutErrorHandler.Reset();
                _timeoutErrorHandler.Start();
            }
            catch (Exception)
            {
                TriggerCommunicationErrorEvent(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.SendingError);
            }
        }

        /// <summary>
        /// Synchronization handle for threads
        /// </summary>
        private object _sendSyncRoot = new object();

        /// <summary>
        /// Guards _receiveMessageQueue, while _sendSyncRoot guards _sendMessageQueue.
        /// </summary>
        private object _receiveSyncRoot = new object();

        /// <summary>
        /// Raised after parsing incoming message and building a frame
        /// </summary>
        public event EventHandler<FetcherDataReceivedEventArgs> DataFrameReceived;

        /// <summary>
        /// Raises after processing an communication error event
        /// </summary>
        public event EventHandler<FetcherCommunicationErrorEventArgs> CommunicationErrorOccured;

        /// <summary>
        /// Possible timeout while waiting for respond message in milliseconds
        /// </summary>
        protected int _possibleTimeout = 1000;

        /// <summary>
        /// Possible timeout while waiting for respond message in milliseconds
        /// </summary>
        public int PossibleTimeout
        {
            // Set-only, in milliseconds. It updates both the stored value and the live timer's
            // delay.
            set
            {
                _possibleTimeout = value;
                _timeoutErrorHandler.Delay = value;
            }
        }

        /// <summary>
        /// Sending method : Normal - for reactive communication (default), Iterative - special communication for files downloading for example
        /// </summary>
        public SendMethod SendingMethod { get; set; }

        /// <summary>
        /// The frame whose ExpectedFrameLength decides when a reply is complete; null when no
        /// length is pending.
        /// </summary>
        private DataFrame m_frame;
    }
}
