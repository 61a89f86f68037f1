/*
 * Builds fixed five-byte request frames as a new DataFrame on each call; SecutestPSI sends the
 * regular-data request first and the functional-tests request once that reply arrives.
 */
using BriviNia.CommunicationHandlers;
using BriviNia.CommunicationHandlers.MessageHandlers;

namespace BriviNia.Meters
{
    internal class SecutestPSICommandBuilder
    {
        #region Methods

        public DataFrame VersionFrame()
        {

            return new DataFrame(new byte[] { 0x49, 0x44, 0x4E, 0x3F, 0x0D });
        }

        public DataFrame ReadRegularDataFrame()
        {
            return new DataFrame(new byte[] { 0x57, 0x45, 0x52, 0x3F, 0x0D });
        }

        public DataFrame ReadFunctionalTestsDataFrame()
        {
            return new DataFrame(new byte[] { 0x46, 0x4B, 0x54, 0x3F, 0x0D });
        }
        #endregion
    }
}
