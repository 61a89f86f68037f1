/*
 * Two calls a meter search uses: refresh the meter list, then finish.
 */
namespace BriviNia.DataProviders
{
    public interface IFetcherMeterDetector
    {
        void UpdateMeterList();
        void FinalizeMeterSearch();
    }
}
