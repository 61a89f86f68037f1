using System;

namespace BriviNia.CommunicationHandlers.SDS
{
    /// <summary>
    /// Raw page access to a meter's disc over Bluetooth: a 1056-byte page travels as eight
    /// 132-byte chunks through BluetoothComand, which must be given by ADDSearchobject first. The
    /// disc is named by the letter of its path ("B0:/" is disc 'B').
    /// </summary>
    class BTver2Raw : SDSver2Raw
    {
        private const int CHUNK_SIZE = 132;
        private const int CHUNKS_IN_PAGE = 8;

        private BluetoothComand _bluetooth;

        public override void ADDSearchobject(BluetoothComand obj)
        {
            _bluetooth = obj;
        }

        /// <summary>
        /// Over Bluetooth the pages are addressed from the start of the disc.
        /// </summary>
        public override uint GetFirstPageNumberOfRaw(string discPath)
        {
            return 0;
        }

        /// <summary>
        /// Returns null when a chunk does not arrive whole.
        /// </summary>
        public override byte[] ReadPage(string discPath, uint pageNumber)
        {
            byte[] data = new byte[CHUNK_SIZE * CHUNKS_IN_PAGE];
            for (uint chunk = 0; chunk < CHUNKS_IN_PAGE; chunk++)
            {
                byte[] part = _bluetooth.GetDiscPageChunk(discPath[0], pageNumber, chunk);
                if (part == null || part.Length < CHUNK_SIZE)
                {
                    return null;
                }
                Array.Copy(part, 0, data, chunk * CHUNK_SIZE, CHUNK_SIZE);
            }
            return data;
        }

        /// <summary>
        /// Writes the first 1056 bytes of data; false when data is shorter or a chunk is not
        /// acknowledged.
        /// </summary>
        public override bool WritePage(string discPath, uint pageNumber, byte[] data)
        {
            if (data == null || data.Length < CHUNK_SIZE * CHUNKS_IN_PAGE)
            {
                return false;
            }
            for (uint chunk = 0; chunk < CHUNKS_IN_PAGE; chunk++)
            {
                byte[] part = new byte[CHUNK_SIZE];
                Array.Copy(data, chunk * CHUNK_SIZE, part, 0, CHUNK_SIZE);
                if (!_bluetooth.SetPageChunk(discPath[0], pageNumber, chunk, part))
                {
                    return false;
                }
            }
            return true;
        }

        public override bool CloseDisc()
        {
            _bluetooth.BluetoothStopCommunication();
            return true;
        }
    }
}
