/*
 * Adapts one FetcherSerialPort to CommunicationManager: starting and stopping open and close the
 * port, Send queues a frame for the port's send thread, and both events are forwarded so handlers
 * attach straight to the port. Dispose releases the port and nulls the field, after which only
 * StopCommunication, ChangeSendingType and Dispose check for null.
 */
using System;
using System.IO.Ports;
using System.Threading;
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.CommunicationHandlers.MessageHandlers;
using BriviNia.CommunicationHandlers.Serial;

namespace BriviNia.CommunicationHandlers.Serial
{
    /// <summary>
    /// Port to handle communication with any serial ports (RS-232, Bluetooth, etc)
    /// </summary>
    internal class SerialPortManager : CommunicationManager
    {
        private FetcherSerialPort _serialPort;

        public SerialPortManager(string portComName, SerialPortSettings serialPortSettings)
        {
            _serialPort = new FetcherSerialPort(portComName, serialPortSettings);

            this.InterfaceType = InterfaceTypes.SerialPort;
        }
        /// <summary>
        /// Sets the port's reply timeout in milliseconds; the timer restarts after each queued send
        /// and while bytes keep arriving.
        /// </summary>
        public override void Timeout(int time)
        {
            _serialPort.PossibleTimeout = time;
        }

        /// <summary>
        /// Start serial port communication
        /// </summary>
        /// <returns>Return true if port was opened correctly</returns>
        public override bool StartCommunication()
        {
            return _serialPort.OpenPort();
        }

        /// <summary>
        /// The baud rate is set before opening; OpenPort returns true at once if the port is
        /// already open.
        /// </summary>
        public bool StartCommunication(int BaudRate)
        {
            _serialPort.BaudRate = BaudRate;
            return _serialPort.OpenPort();
        }

        /// <summary>
        /// Stop serial port communication
        /// </summary>
        public override void StopCommunication()
        {
            if (_serialPort != null)
            {
                _serialPort.ClosePort();
            }
        }

        /// <summary>
        /// Gateway for sending our messages to remote machine
        /// </summary>
        /// <param name="frame"></param>
        public override void Send(DataFrame frame)
        {
            // Returns once the frame is queued; a frame whose ExpectedFrameLength is not -1 also
            // becomes the length the port matches replies against.
            _serialPort.SendMessageFrame(frame);
        }

        public void Send(DataFrame frame, int bufferDelay)
        {
            // Writes on the caller's thread, bypassing the send queue and the reply timer, so no
            // expected length is recorded. Polls BytesToWrite every bufferDelay ms, then logs the
            // bytes decoded as UTF-8.
            _serialPort.Write(frame.Data, 0, frame.Data.Length);

            while (_serialPort.BytesToWrite > 0)
            {
                Thread.Sleep(bufferDelay);
            }

            string data = System.Text.Encoding.UTF8.GetString(frame.Data);

            Meters.ProgramLog.LogInfo("\nSEND:\n" + data);
        }

        public void ChangeSendingType(FetcherSerialPort.SendMethod type)
        {
            if (_serialPort != null)
            {
                _serialPort.SendingMethod = type;
            }
        }


        /// <summary>
        /// Error received from attached port
        /// </summary>
        public override event EventHandler<FetcherCommunicationErrorEventArgs> CommunicationErrorOccured
        {
            add { _serialPort.CommunicationErrorOccured += value; }
            remove { _serialPort.CommunicationErrorOccured -= value; }
        }

        /// <summary>
        /// Frame received event
        /// </summary>
        public override event EventHandler<FetcherDataReceivedEventArgs> DataFrameReceived
        {
            add { _serialPort.DataFrameReceived += value; }
            remove { _serialPort.DataFrameReceived -= value; }
        }

        /// <summary>
        /// The port calls the validator when the reply timer fires: false keeps waiting for more
        /// bytes, while true, an exception or no validator ends the reply.
        /// </summary>
        public void SetValidator(FetcherSerialPort.ValidateFrame Validator)
        {
            _serialPort.FrameValidator = Validator;
        }

        public void RemoveValidator()
        {
            _serialPort.FrameValidator = null;
        }

        public override void Dispose()
        {
            if (_serialPort != null)
            {
                _serialPort.ClosePort();
                _serialPort.Dispose();
                _serialPort = null;
            }

            GC.Collect();
        }
    }
}
