/*
 * Search object for one serial port. IsSingleMeterInterface is true, so the detection thread stops
 * after the first meter found there. Initialize reads the port settings for the given model
 * through MetersXmlHandler and builds a SerialPortManager on PortName. PortName must therefore be
 * set before Initialize runs.
 */
using BriviNia.Meters;
using BriviNia.CommunicationHandlers.Serial;

namespace BriviNia.MeterDetection
{
    internal class SerialPortSearchObject : SearchObject
    {
        private string _portName;

        #region Constructors
        public SerialPortSearchObject()
            : base(Meter.InterfaceType.SerialPort)
        {

        }
        #endregion
        #region Properties
        public override bool IsSingleMeterInterface
        {
            get { return true; }
        }

        public string PortName
        {
            get { return _portName; }
            set { _portName = value; }
        }

        #endregion

        public override void Initialize(Meter.MeterModel model)
        {
            MetersXmlHandler xmlHandler = new MetersXmlHandler();
            SerialPortSettings settings = xmlHandler.RetrieveSerialPortSettings(model);

            this._dataManager = new SerialPortManager(this._portName, settings);
        }
    }
}
