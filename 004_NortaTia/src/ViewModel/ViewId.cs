/*
 * Identifies the three views: settings, data sources and current results.
 */
namespace NortaTia.ViewModel
{
    public enum ViewId
    {
        Settings,
        DataSources,
        CurrentResults
    }
}
