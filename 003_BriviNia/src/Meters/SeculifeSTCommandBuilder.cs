/*
 * Builds the SeculifeST version request as a fixed byte frame.
 */
using BriviNia.CommunicationHandlers.MessageHandlers;

namespace BriviNia.Meters
{
    class SeculifeSTCommandBuilder
    {
        public DataFrame VersionFrame()
        {
            return new DataFrame(new byte[] { 0x49, 0x44, 0x4E, 0x3F, 0x0D });
        }
    }
}
