namespace BriviNia.CommunicationHandlers.SDS
{
    /// <summary>
    /// Reads files of a meter's disc over Bluetooth through BluetoothComand, which must be given by
    /// ADDSearchobject first.
    /// </summary>
    class BTver2File : SDSver2File
    {
        private BluetoothComand _bluetooth;

        public override void ADDSearchobject(BluetoothComand obj)
        {
            _bluetooth = obj;
        }

        /// <summary>
        /// Null when the file cannot be read; the meter tells the size in its reply.
        /// </summary>
        public override byte[] ReadAllBytes(string path)
        {
            return _bluetooth.ReadBytes(path, 0, 0);
        }

        public override byte[] ReadBytes(string path, uint offset, uint bytesToRead)
        {
            return _bluetooth.ReadBytes(path, offset, bytesToRead);
        }

        public override bool CloseDisc()
        {
            _bluetooth.BluetoothStopCommunication();
            return true;
        }
    }
}
