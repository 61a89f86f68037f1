using System.IO.Ports;

namespace BriviNia.CommunicationHandlers.Serial
{
    /// <summary>
    /// Class that holds serial port connection settings
    /// </summary>
    class SerialPortSettings
    {
        #region Fields
        /// <summary>
        /// BaudRate on serial port
        /// </summary>
        int _baudRate;
        /// <summary>
        /// Data Bits on serial port
        /// </summary>
        int _dataBits;
        /// <summary>
        /// Parity on serial port
        /// </summary>
        Parity _parity;
        /// <summary>
        /// Handshake on serial port
        /// </summary>
        Handshake _handshake;
        /// <summary>
        /// Stop Bits on serial port
        /// </summary>
        StopBits _stopBits;
        #endregion

        /// <summary>
        /// BaudRate settings
        /// </summary>
        public int BaudRate
        {
            // Values are not checked here; SerialPort rejects invalid ones when FetcherSerialPort
            // copies them, and that error is reported as SerialPortError.
            get { return _baudRate; }
            set { _baudRate = value; }
        }

        /// <summary>
        /// Data Bits settings
        /// </summary>
        public int DataBits
        {
            // SerialPort accepts 5 to 8 data bits.
            get { return _dataBits; }
            set { _dataBits = value; }
        }

        /// <summary>
        /// Parity settings
        /// </summary>
        public Parity Parity
        {
            // These settings are read once in the FetcherSerialPort constructor. Changing them
            // afterwards does not affect a port that already exists.
            get { return _parity; }
            set { _parity = value; }
        }

        /// <summary>
        /// Handshake settings
        /// </summary>
        public Handshake Handshake
        {
            get { return _handshake; }
            set { _handshake = value; }
        }

        /// <summary>
        /// Stop Bits settings
        /// </summary>
        public StopBits StopBits
        {
            get { return _stopBits; }
            set { _stopBits = value; }
        }
    }
}
