/*
 * Drives request–reply exchanges over SearchObject.DataManager to fetch and store 132-byte chunks
 * addressed by a label, page and chunk number, and to read a byte range of a named file. Each
 * request builds a frame whose first byte is its own length minus one, attaches a one-shot reply
 * handler and the shared error handler, sets a 2000 ms timeout, sends the frame with a CRC added,
 * then spins on the download flag until a handler clears it. Replies land in the shared dane list
 * or in SendOK, so only one request may be outstanding at a time. ReadBytes chains two requests: a
 * 'KH' setup that returns the size and frame count, then a 'KHT' transfer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriviNia.MeterDetection;
using BriviNia.CommunicationHandlers.FetcherEventArgs;
using BriviNia.CommunicationHandlers.MessageHandlers;
using System.Threading;

namespace BriviNia.CommunicationHandlers.SDS
{
    class BluetoothComand
    {
        public class DiscInfo
        {
            public uint m_PagesCount    = new uint();
            public uint m_PageSize      = new uint();
        }
        /// <summary>
        /// Result of the last SetPageChunk: reset to false before sending and set true only when
        /// the reply starts with 0x06, so an error or any other first byte leaves it false.
        /// </summary>
        private bool SendOK=false;
        /// <summary>
        /// Wait flag polled every 15 ms by the sending methods; set true just before each send and
        /// cleared by whichever reply or error handler runs first, which is the only way a wait
        /// ends.
        /// </summary>
        private bool download = false;
        private BriviNia.MeterDetection.SearchObject SearchObject;

        /// <summary>
        /// Stride of one frame inside the 'KHT' transfer reply: frame i carries 132 payload bytes
        /// starting at offset 5 + 139 * i. A SetPageChunk request is also 139 bytes long.
        /// </summary>
        private const int FRAME_LENGHT = 139;

        /// <summary>
        /// Reply buffer shared by all requests; each request replaces it before sending, and the
        /// error handler replaces it with an empty list, so a failed request returns an empty
        /// array.
        /// </summary>
        private List<byte> dane = new List<byte>();

        protected uint m_BytesToRead = 0;
        private List<byte> m_FileDataList = new List<byte>();
        private Queue<byte> m_ResponseQueue = new Queue<byte>();
        private int m_ChunksToRead;
        private int m_ChunkNumber;
       
        public BluetoothComand(BriviNia.MeterDetection.SearchObject _searchobject)
        {
            this.SearchObject = _searchobject;
            SearchObject.DataManager.StartCommunication();

            Thread.Sleep(2500);
        }
        /// <summary>
        /// GetFileRapidInitialize, GetData and SetPageChunk do not start communication themselves,
        /// so this is needed after a stop or after the error handler has stopped it.
        /// </summary>
        public void BluetoothStartCommunication()
        {
            SearchObject.DataManager.StartCommunication();
            Thread.Sleep(2500);
        }
        public void BluetoothStopCommunication()
        {
            SearchObject.DataManager.StopCommunication();
        }
        /// <summary>
        /// Blocks until the reply or an error arrives; returns the trimmed payload from
        /// OnDateReceived, or an empty array after an error. Unlike the other requests it starts
        /// communication itself.
        /// </summary>
        public byte[] GetDiscPageChunk(char discLabel, uint page, uint chunk)
        {
            dane = new List<byte>();
            //[Length][0x4B(K)][0x44(D)][label][page word][chunk]
            //length 7 bytes
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            bw.Write((byte)0x06);

            bw.Write((byte)'K');
            bw.Write((byte)'D');
            bw.Write((byte)discLabel);

            // BinaryWriter writes little-endian, so page 0x0102 goes out as 02 01; page is cut to
            // 16 bits and chunk to 8 bits. The frame is 7 bytes, so the length byte becomes 6.
            bw.Write((UInt16)page);
            bw.Write((byte)chunk);

            byte[] dataToSend = ms.ToArray();
            dataToSend[0] = (byte)(dataToSend.Length - 1);

            SearchObject.DataManager.StartCommunication();
            // Handlers are attached before Send so a fast reply cannot arrive unobserved.
            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived += OnDateReceived;
            SearchObject.DataManager.Timeout(2000);
            download = true;

            Thread.Sleep(10);
            SearchObject.DataManager.Send(new DataFrame(Crc.Add(dataToSend), 0x87));
            int licznik = 0;
            while (download)
            {
                Thread.Sleep(15);
                licznik++;
            }
            return dane.ToArray();
        }
        /// <summary>
        /// Shared by every request kind, so it detaches all three reply handlers (removing one that
        /// is not attached does nothing), stops communication, empties dane and releases the
        /// waiting loop.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= OnDateReceived;
            SearchObject.DataManager.DataFrameReceived -= OnSizeReceived;
            SearchObject.DataManager.DataFrameReceived -= OnSendFrameReceived;
            SearchObject.DataManager.StopCommunication();
            dane = new List<byte>();
            download = false;
        }
        /// <summary>
        /// Detaches itself so only the first reply is taken. It expects at least 135 bytes: for a
        /// 135-byte reply, dropping indices 133–134 and then index 0 leaves bytes 1..132, the
        /// 132-byte chunk.
        /// </summary>
        private void OnDateReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= OnDateReceived;
            dane.AddRange(e.Data);
            dane.RemoveRange(133, 2);
            dane.RemoveAt(0);
            download = false;
        }
        /// <summary>
        /// Returns null on any failure: empty path, an error reply, a setup reply not starting 0x53
        /// 0x00, a zero size, or a transfer reply too short for the copies below.
        /// </summary>
        public byte[] ReadBytes(string path, uint seekPosition, uint bytesToRead)
        {
            try
            {
                uint bytesToReadStatus = 0;
                UInt16 framesToRecieveStatus = 0;

                var frames = GetFileRapidInitialize(path, seekPosition, bytesToRead);
                if (frames == null) throw new System.Exception();

                // Setup reply layout: [0x53][0x00][byte count, UInt32 LE][frame count, UInt16 LE];
                // any other first two bytes leave the count at zero and fail below.
                if (frames[0] == 0x53 && frames[1] == 0)
                {
                    bytesToReadStatus = BitConverter.ToUInt32(frames, 2);
                    framesToRecieveStatus = BitConverter.ToUInt16(frames, 6);
                }
                if (bytesToReadStatus == 0) throw new System.Exception();

                // Example: 2 frames give 2 * 139 + 3 = 281, passed to GetData with the 'KHT'
                // request.
                int packageLenght = (int)framesToRecieveStatus * FRAME_LENGHT + 3;
                byte[] pack = GetData(packageLenght);

                List<byte> rangeRecieved = new List<byte>();
                // For 2 frames the copies take offsets 5..136 and 144..275.
                for (int i = 0; i < framesToRecieveStatus; i++)
                {
                    byte[] tempBuffor = new byte[132];
                    System.Array.Copy(pack, 5 + FRAME_LENGHT * i, tempBuffor, 0, 132);
                    rangeRecieved.AddRange(tempBuffor);
                }

                //obcinanie ostatniej ramki
                if (rangeRecieved.Count > bytesToReadStatus)
                {
                    // The last frame is padded to 132 bytes: with a byte count of 200, the 264
                    // collected bytes are cut to 200.
                    rangeRecieved.RemoveRange((int)bytesToReadStatus, rangeRecieved.Count - (int)bytesToReadStatus);
                }

                return rangeRecieved.ToArray();

            }
            catch
            {
                return null;
            }
            
        }
        /// <summary>
        /// Returns the raw setup reply, an empty array after an error, or null for a null or empty
        /// path without sending anything.
        /// </summary>
        private byte[] GetFileRapidInitialize(string path, uint seekPosition, uint bytesToRecieve)
        {
            if (path == null || path == string.Empty) return null;

            dane = new List<byte>();

            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            bw.Write((byte)0x00);
            bw.Write((byte)'K');
            bw.Write((byte)'H');

            // seekPosition is unsigned, so the 's' form is chosen whenever bytesToRecieve is
            // nonzero; a zero count sends 'I' instead.
            if(seekPosition >= 0 && bytesToRecieve > 0)
            {
                bw.Write((char)'s');
                bw.Write(seekPosition);
                bw.Write(bytesToRecieve);
            }
            else
            {
                bw.Write((byte)'I');
            }

            // The path is written length-prefixed, then as UTF-8. Example: "a.txt" with seek 0 and
            // count 100 makes 1+1+1+1+4+4+1+5 = 18 bytes, so the length byte is 17.
            bw.Write(path);

            byte[] dataToSend = ms.ToArray();
            dataToSend[0] = (byte)(dataToSend.Length - 1);

            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived += OnSizeReceived;
            SearchObject.DataManager.Timeout(2000);
            download = true;

            Thread.Sleep(50);
            SearchObject.DataManager.Send(new DataFrame(Crc.Add(dataToSend), 10));
            int licznik = 0;
            while (download)
            {
                Thread.Sleep(15);
                licznik++;
            }
            return dane.ToArray();
        }
        /// <summary>
        /// Sends the four-byte 'KHT' request (length byte 3) with size passed into the DataFrame,
        /// and returns the untrimmed reply that ReadBytes slices into frames.
        /// </summary>
        private byte[] GetData(int size)
        {
            dane = new List<byte>();

            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            bw.Write((byte)0x00);
            bw.Write((byte)'K');
            bw.Write((byte)'H');
            bw.Write((byte)'T');

            byte[] dataToSend = ms.ToArray();
            dataToSend[0] = (byte)(dataToSend.Length - 1);

            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived += OnSizeReceived;
            SearchObject.DataManager.Timeout(2000);
            download = true;

            Thread.Sleep(50);
            SearchObject.DataManager.Send(new DataFrame(Crc.Add(dataToSend), size));
            int licznik = 0;
            while (download)
            {
                Thread.Sleep(15);
                licznik++;
            }
            return dane.ToArray();
        }
        private void OnSizeReceived(object sender, FetcherDataReceivedEventArgs e)
        {
                    SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
                    SearchObject.DataManager.DataFrameReceived -= OnSizeReceived;
                    dane.AddRange(e.Data);
                    download = false;
        }

        /// <summary>
        /// Writes the first 132 bytes of data to the addressed chunk; data shorter than 132 bytes
        /// makes BinaryWriter throw before any handler is attached or anything is sent.
        /// </summary>
        public bool SetPageChunk(char discLabel, uint page, uint chunk, byte[] data)
        {
            SendOK = false;

            MemoryStream ms     = new MemoryStream();
            BinaryWriter bw     = new BinaryWriter(ms);

            bw.Write((byte)0x06);

            bw.Write((byte)'K');
            bw.Write((byte)'p');

            bw.Write((byte)discLabel);

            bw.Write((UInt16)page);
            bw.Write((byte)chunk);

            bw.Write(data, 0, 132);

            // 7 header bytes plus 132 data bytes make 139, so the length byte becomes 138.
            byte[] dataToSend = ms.ToArray();
            dataToSend[0] = (byte)(dataToSend.Length - 1);

            SearchObject.DataManager.CommunicationErrorOccured += OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived += OnSendFrameReceived;
            SearchObject.DataManager.Timeout(2000);
            download = true;

            Thread.Sleep(50);
            SearchObject.DataManager.Send(new DataFrame(Crc.Add(dataToSend), 1, false));
            int licznik = 0;
            while (download)
            {
                Thread.Sleep(15);
                licznik++;
            }
            return SendOK;
        }
        private void OnSendFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            SearchObject.DataManager.CommunicationErrorOccured -= OnCommunicationErrorOccured;
            SearchObject.DataManager.DataFrameReceived -= OnSendFrameReceived;
            if (e.Data[0] == 0x06)
            {
                SendOK = true;
            }
            download = false;
        }
    }
}
