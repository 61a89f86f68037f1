/*
 * Five values numbered implicitly, 0 for BRITELIN through 4 for EP_OBSALIX.
 */
namespace DataTypes.Enums
{
    public enum DataSourceApps
    {
        BRITELIN,
        ETC,
        XLS,
        FLK,
        EP_OBSALIX
    }
}
