using BriviNia.CommunicationHandlers.MessageHandlers;
using System;
using System.Text;

namespace BriviNia.Meters
{
    /// <summary>
    /// Text commands end with Environment.NewLine, which is CR LF on Windows. The part after the
    /// dollar sign is a fixed suffix per command.
    /// </summary>
    class Profitest204CommandBuilder
    {
        internal DataFrame IdentityFrame() //=> IDN Inquiry
        {
            return new DataFrame(Encoding.UTF8.GetBytes("IDN0?$6E" + Environment.NewLine));
        }

        internal DataFrame BeginReadFrame()
        {
            return new DataFrame(Encoding.UTF8.GetBytes("SWI0?$86" + Environment.NewLine));
        }

        internal DataFrame ChangeMeterModeFrame()
        {
            return new DataFrame(Encoding.UTF8.GetBytes("MODE0!HSP$85" + Environment.NewLine));
        }

        internal DataFrame TransmitDataFrame()
        {
            return new DataFrame(Encoding.UTF8.GetBytes("SWI0!PC$FB" + Environment.NewLine));
        }
        internal DataFrame PrepareReadOutFrame()
        {
            return new DataFrame(Encoding.UTF8.GetBytes("TASTE0!UP$9B" + Environment.NewLine));
        }
        internal DataFrame ReadFrame()
        {
            return new DataFrame(Encoding.UTF8.GetBytes("TASTE0!START$84" + Environment.NewLine));
        }
        internal DataFrame SetDirectionFrame()
        {
            return new DataFrame(Encoding.UTF8.GetBytes("TASTE0!DOWN$2E" + Environment.NewLine));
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
