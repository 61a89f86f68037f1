using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BriviNia.CommunicationHandlers.SDS
{
    /// <summary>
    /// Calls into the meters' native SDS driver, which shows a meter's memory as discs ("A0:/",
    /// "B0:/", ...) of 1056-byte raw pages and a small file system. The int results are
    /// <see cref="DOSStatus"/> values; getMeterDescription answers above 0 for a described meter.
    /// </summary>
    static class SDSver2
    {
        /// <summary>
        /// The driver library (SDSDriver.dll, libSDSDriver.so).
        /// </summary>
        private const string DriverLibrary = "SDSDriver";

        /// <summary>
        /// Width of each text buffer handed to getMeterDescription.
        /// </summary>
        private const int TextSize = 256;

        [DllImport(DriverLibrary, CharSet = CharSet.Ansi)]
        public static extern bool OpenDisc(string path);

        [DllImport(DriverLibrary)]
        public static extern bool CloseDisc();

        [DllImport(DriverLibrary, CharSet = CharSet.Ansi)]
        public static extern int diskInfo(string path, out uint pageCount, out uint pageSize);

        [DllImport(DriverLibrary, CharSet = CharSet.Ansi)]
        public static extern int firstRawPageNumber(string path, out uint page);

        [DllImport(DriverLibrary, CharSet = CharSet.Ansi)]
        public static extern int readRawPage(string path, uint page, IntPtr buffer);

        [DllImport(DriverLibrary, CharSet = CharSet.Ansi)]
        public static extern int writeRawPage(string path, uint page, IntPtr buffer);

        [DllImport(DriverLibrary, CharSet = CharSet.Ansi)]
        public static extern int readEntry(string path, IntPtr buffer, uint offset, uint count);

        [DllImport(DriverLibrary, CharSet = CharSet.Ansi)]
        public static extern int writeEntry(string path, IntPtr buffer, uint length);

        [DllImport(DriverLibrary, CharSet = CharSet.Ansi)]
        public static extern int removeEntry(string path);

        [DllImport(DriverLibrary, CharSet = CharSet.Ansi)]
        public static extern bool isExist(string path);

        [DllImport(DriverLibrary, CharSet = CharSet.Ansi)]
        public static extern uint getSize(string path);

        [DllImport(DriverLibrary)]
        public static extern uint getMeterCount();

        [DllImport(DriverLibrary, EntryPoint = "getMeterDescription")]
        private static extern int GetMeterDescriptionNative(int index, byte[] name, byte[] productName, byte[] softVersion,
            byte[] serialNumber, out ushort driverVersion, out ushort driverRevision, out byte discNr, byte[] reserveNumber);

        /// <summary>
        /// Describes the meter at index; the texts are appended to the given builders.
        /// </summary>
        public static int getMeterDescription(int index, StringBuilder name, StringBuilder productName, StringBuilder softVersion,
            StringBuilder serialNumber, out ushort driverVersion, out ushort driverRevision, out byte discNr, StringBuilder reserveNumber)
        {
            byte[][] texts = { new byte[TextSize], new byte[TextSize], new byte[TextSize], new byte[TextSize], new byte[TextSize] };
            int ret = GetMeterDescriptionNative(index, texts[0], texts[1], texts[2], texts[3],
                out driverVersion, out driverRevision, out discNr, texts[4]);
            StringBuilder[] builders = { name, productName, softVersion, serialNumber, reserveNumber };
            for (int i = 0; i < texts.Length; i++)
            {
                int length = Array.IndexOf(texts[i], (byte)0);
                builders[i].Append(Encoding.ASCII.GetString(texts[i], 0, length < 0 ? TextSize : length));
            }
            return ret;
        }
    }
}
