using BriviNia.CommunicationHandlers;
using BriviNia.CommunicationHandlers.MessageHandlers;

namespace BriviNia.Meters
{
    /// <summary>
    /// Frames of the MIC-10k1 over a serial or Bluetooth link, in the [length]'K'[command] form of
    /// BluetoothComand, followed by the CRC that Crc.Add appends. The memory itself is read
    /// through SDSver2Raw/SDSver2File.
    /// </summary>
    internal class MIC10k1CommandBuilder
    {
        /// <summary>
        /// Asks the meter for its identification text ("MIC-10k1 ..."), read by
        /// MIC10k1Parser.ParseVersionFrame.
        /// </summary>
        public DataFrame VersionFrame()
        {
            return new DataFrame(Crc.Add(new byte[] { 2, (byte)'K', (byte)'V' }));
        }
    }
}
