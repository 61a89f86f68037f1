/*
 * Inherits every behavior of DevicesMeterParser and overrides nothing.
 */
using BelvoVan.Interfaces;

namespace BelvoVan.MeterParsers
{
    class SecutestS2Parser : DevicesMeterParser
    {
    }

}
