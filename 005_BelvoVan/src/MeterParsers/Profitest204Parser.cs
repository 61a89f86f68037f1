/*
 * Inherits all behavior from SecutestPSIParser and overrides nothing.
 */
namespace BelvoVan.MeterParsers
{
    class Profitest204Parser : SecutestPSIParser
    {
    }
}
