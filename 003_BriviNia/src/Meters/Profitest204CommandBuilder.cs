using BriviNia.CommunicationHandlers.MessageHandlers;
using System;
using System.Text;

namespace BriviNia.Meters
{
    /// <summary>
    /// Text commands end with CR LF on every platform (Environment.NewLine is a bare LF under Mono).
    /// The part after the dollar sign is a fixed suffix per command.
    /// </summary>
    class Profitest204CommandBuilder
    {
        internal DataFrame IdentityFrame() //=> IDN Inquiry
        {
            return new DataFrame(Encoding.UTF8.GetBytes("IDN0?$6E\r\n"));
        }

        internal DataFrame BeginReadFrame()
        {
            return new DataFrame(Encoding.UTF8.GetBytes("SWI0?$86\r\n"));
        }

        internal DataFrame ChangeMeterModeFrame()
        {
            return new DataFrame(Encoding.UTF8.GetBytes("MODE0!HSP$85\r\n"));
        }

        internal DataFrame TransmitDataFrame()
        {
            return new DataFrame(Encoding.UTF8.GetBytes("SWI0!PC$FB\r\n"));
        }
        internal DataFrame PrepareReadOutFrame()
        {
            return new DataFrame(Encoding.UTF8.GetBytes("TASTE0!UP$9B\r\n"));
        }
        internal DataFrame ReadFrame()
        {
            return new DataFrame(Encoding.UTF8.GetBytes("TASTE0!START$84\r\n"));
        }
        internal DataFrame SetDirectionFrame()
        {
            return new DataFrame(Encoding.UTF8.GetBytes("TASTE0!DOWN$2E\r\n"));
        }

        /// <summary>
        /// These two frames are raw bytes with no line ending. They are sent only after the port
        /// has been reopened at the higher speed.
        /// </summary>
        internal DataFrame StartReadingFrame()
        {
            return new DataFrame(new byte[] {0x84, 0x00, 0xF8, 0x00 });
        }

        internal DataFrame EndReadingFrame()
        {
            return new DataFrame(new byte[] { 0x3e, 0xff, 0xff, 0xff });
        }
    }
}
