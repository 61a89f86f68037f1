using System;
using System.IO;
using BriviNia.CommunicationHandlers;
using BriviNia.CommunicationHandlers.MessageHandlers;

namespace BriviNia.Meters
{
    /// <summary>
    /// Builds the frames of the MRU-200 file protocol: [length]'K'[command]..., followed by the
    /// CRC that Crc.Add appends. The length byte counts the bytes after it, without the CRC.
    /// </summary>
    internal class MRU200CommandBuilder
    {
        /// <summary>
        /// Reply to a file request: 0x53 0x00, the byte total (uint32), the frame count (uint16)
        /// and the CRC.
        /// </summary>
        private const int FILE_HEADER_LENGTH = 10;

        /// <summary>
        /// Payload bytes carried by each chunk of a file reply.
        /// </summary>
        private const int CHUNK_LENGTH = 132;

        private DataFrame GenerateCommandFrame(byte[] command, int expectedResponseLength)
        {
            byte[] frame = new byte[command.Length + 1];
            frame[0] = (byte)command.Length;
            Array.Copy(command, 0, frame, 1, command.Length);
            return new DataFrame(Crc.Add(frame), expectedResponseLength);
        }

        /// <summary>
        /// Asks the meter for its identification text ("GMG ..."), read by MRU200Parser.ParseVersionFrame.
        /// </summary>
        public DataFrame VersionFrame()
        {
            return GenerateCommandFrame(new byte[] { (byte)'K', (byte)'V' }, -1);
        }

        /// <summary>
        /// Opens count bytes of the file at path from offset for reading ('s'); a count of 0 asks
        /// for the whole file ('I'). The meter answers with the file header.
        /// </summary>
        public DataFrame Pobierz(string path, uint offset, uint count)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write((byte)'K');
            bw.Write((byte)'H');
            if (count > 0)
            {
                bw.Write((byte)'s');
                bw.Write(offset);
                bw.Write(count);
            }
            else
            {
                bw.Write((byte)'I');
            }
            bw.Write(path);
            return GenerateCommandFrame(ms.ToArray(), FILE_HEADER_LENGTH);
        }

        /// <summary>
        /// Fetches the contents of the file opened by Pobierz: chunksCount chunks of 132 bytes
        /// between a 5-byte head and a 5-byte tail.
        /// </summary>
        public DataFrame GetMetaData(ushort chunksCount)
        {
            return GenerateCommandFrame(new byte[] { (byte)'K', (byte)'H', (byte)'T' }, chunksCount * CHUNK_LENGTH + 10);
        }

        /// <summary>
        /// Asks for the number of the last used cell of bank (1..10); the first reply byte holds it.
        /// </summary>
        public DataFrame LastCellInBank(int bank)
        {
            return GenerateCommandFrame(new byte[] { (byte)'K', (byte)'B', (byte)bank }, -1);
        }
    }
}
