/*
 * Search object for broadcast discovery on one network interface. It holds the local interface
 * address and the broadcast address. It is not a single-meter interface, so a detection thread
 * keeps collecting replies. Initialize ignores the model, loads socket settings through
 * MetersXmlHandler, replaces their two addresses with the ones held here, and creates the
 * SocketsManager that DataManager returns.
 */
using System.Net;

using BriviNia.Meters;
using BriviNia.CommunicationHandlers;
using BriviNia.CommunicationHandlers.Sockets;

namespace BriviNia.MeterDetection
{
    internal class SocketSearchObject : SearchObject
    {
        private IPAddress _interfaceAddress;
        private IPAddress _broadcastAddress;


        public SocketSearchObject(IPAddress interfaceAddress, IPAddress broadcastAddress)
            : base(Meter.InterfaceType.Socket)
        {
            this._broadcastAddress = broadcastAddress;
            this._interfaceAddress = interfaceAddress;
        }

        public override bool IsSingleMeterInterface
        {
            get
            {
                return false;
            }
        }

        public IPAddress InterfaceAddress
        {
            get { return _interfaceAddress; }
            set { _interfaceAddress = value; }
        }

        public IPAddress BroadcastAddress
        {
            get { return _broadcastAddress; }
            set { _broadcastAddress = value; }
        }

        public override void Initialize(Meter.MeterModel model)
        {
            MetersXmlHandler xmlHandler = new MetersXmlHandler();
            SocketSettings settings  = xmlHandler.RetrieverSocketSettings();

            // The addresses are copied into the settings at this point. Changing the properties
            // after Initialize does not reach a manager that has already been created.
            settings.BroadcastAddress = this._broadcastAddress;
            settings.InterfaceAddress = this._interfaceAddress;

            this._dataManager = new SocketsManager(settings);
        }
    }
}
