using DataTypes.Enums;
using BriviNia;
using BriviNia.Structures.Base;

namespace NortaTia.Factories.OpenDataFromFileFactory
{
    /// <summary>
    /// Picks the file reader matching the application that produced the data file.
    /// </summary>
    public class IDataSourceFactory
    {
        public IDataSource CreateDataSource(DataSourceApps type)
        {
            switch (type)
            {
                case DataSourceApps.IzyTron:
                    return new OpenDataFromETC();
                case DataSourceApps.GMStoolKit:
                    return new OpenDataFromBRITELIN();
                case DataSourceApps.SecuTEST:
                    return new OpenDataFromXLS();
                case DataSourceApps.EP_OBSALIX:
                    return new OpenDataFromEP_OBSALIX();
                case DataSourceApps.PointERTest:
                    return new OpenDataFromFLK();
                default:
                    // Unlisted source types return null, so callers must check before use.
                    return null;
            }
        }
    }
}
