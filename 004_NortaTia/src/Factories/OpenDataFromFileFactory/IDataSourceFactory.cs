/*
 * Turns a DataSourceApps value into a new IDataSource built from the matching OpenDataFrom class.
 * Each call creates a fresh instance. Any value without a case returns null, so callers must check
 * the result before using it.
 */
using DataTypes.Enums;
using BriviNia;
using BriviNia.Structures.Base;

namespace NortaTia.Factories.OpenDataFromFileFactory
{
    public class IDataSourceFactory
    {
        public IDataSource CreateDataSource(DataSourceApps type)
        {
            switch (type)
            {
                case DataSourceApps.ETC:
                    return new OpenDataFromETC();
                case DataSourceApps.BRITELIN:
                    return new OpenDataFromBRITELIN();
                case DataSourceApps.XLS:
                    return new OpenDataFromXLS();
                case DataSourceApps.EP_OBSALIX:
                    return new OpenDataFromEP_OBSALIX();
                case DataSourceApps.FLK:
                    return new OpenDataFromFLK();
                default:
                    return null;
            }
        }
    }
}
