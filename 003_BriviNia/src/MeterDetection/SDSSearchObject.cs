/*
 * Search object for the SDS interface. It fixes the interface type to SDS and keeps every
 * SearchObject default.
 */
using BriviNia.Meters;
using BriviNia.CommunicationHandlers.SDS;

namespace BriviNia.MeterDetection
{
    internal class SDSSearchObject: SearchObject
    {
        public SDSSearchObject()
            : base(Meter.InterfaceType.SDS)
        {
           
        }
    }
}
