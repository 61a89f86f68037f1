/*
 * Watches Windows device arrival and removal events through WMI. Whenever the number of serial
 * port names has changed since the last check, it raises onSerialPortAdd, for removals as well as
 * arrivals. The constructor records the current port names and starts both watchers. A
 * ManagementException during that setup is swallowed, and no events follow. Dispose stops, unhooks
 * and disposes both watchers.
 */
using System;
using System.IO.Ports;
using BriviNia.Meters;
using System.Management;
using Microsoft.Win32;


namespace BriviNia.MeterDetection
{
    public class SerialPortAutoSearch : IDisposable
    {
        public delegate void SerialPortAdd();

        public event SerialPortAdd onSerialPortAdd;

        private SerialPort _serialPort;
        private String[] _serialPorts;
        private String[] _serialPortsNew;

        private ManagementEventWatcher arrival;
        private ManagementEventWatcher removal;
        public SerialPortAutoSearch()
        {
            MonitorDeviceChanges();
        }

        private void MonitorDeviceChanges()
        {
            try
            {
                // In Win32_DeviceChangeEvent, EventType 2 is a device arrival and 3 is a device
                // removal.
                var deviceArrivalQuery = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 2");
                var deviceRemovalQuery = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 3");

                arrival = new ManagementEventWatcher(deviceArrivalQuery);
                removal = new ManagementEventWatcher(deviceRemovalQuery);

                arrival.EventArrived += new EventArrivedEventHandler(arrival_EventArrived);
                removal.EventArrived += new EventArrivedEventHandler(removal_EventArrived);

                // This is the baseline the handlers compare against. It is taken before the
                // watchers start, so the first event already has something to compare with.
                _serialPorts = SerialPort.GetPortNames();

                arrival.Start();
                removal.Start();
            }
            catch (ManagementException)
            {
            }
        }

        void removal_EventArrived(object sender, EventArrivedEventArgs e)
        {
            _serialPortsNew = SerialPort.GetPortNames();

            // Only the number of names is compared. For example, COM3 replaced by COM4 leaves the
            // length at one and raises nothing.
            if (_serialPorts.Length != _serialPortsNew.Length)
            {
                _serialPorts = SerialPort.GetPortNames();
                onSerialPortAdd();
            }
        }

        /// <summary>
        /// Works the same way as the removal handler: a change in the number of names updates the
        /// baseline and raises onSerialPortAdd.
        /// </summary>
        void arrival_EventArrived(object sender, EventArrivedEventArgs e)
        {
            _serialPortsNew = SerialPort.GetPortNames();

            if (_serialPorts.Length != _serialPortsNew.Length)
            {
                _serialPorts = SerialPort.GetPortNames();
                onSerialPortAdd();
            }
        }

        /// <summary>
        /// If construction stopped before both watchers were created, arrival or removal is null
        /// here and Dispose throws.
        /// </summary>
        public void Dispose()
        {
            arrival.Stop();
            removal.Stop();
            arrival.EventArrived -= new EventArrivedEventHandler(arrival_EventArrived);
            removal.EventArrived -= new EventArrivedEventHandler(removal_EventArrived);
            arrival.Dispose();
            removal.Dispose();
        }
    }
}
