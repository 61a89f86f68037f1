/*
 * An installation parser whose only change is making Machine the default customer root type.
 */
using BelvoVan.Interfaces;
using BelvoVan.XmlDataTypes;

namespace BelvoVan.MeterParsers
{
    class ProfitestParser : InstallationMeterParser
    {
        protected override CustomerMainRootType GetDefaultCustomerRoot()
        {
            return CustomerMainRootType.Machine;
        }
    }

}
