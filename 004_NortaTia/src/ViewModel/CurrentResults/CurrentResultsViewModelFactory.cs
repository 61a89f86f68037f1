/*
 * Picks the results view model for a connected meter by its Model and gives each one the
 * DataFromMeter icon. SeculifeESxtra maps to SeculifeESPrimeResultViewModel. Any model without a
 * case returns null, so callers have to handle that.
 */
using BriviNia.Meters;
using static BriviNia.Meters.Meter;
using NortaTia.Components;

namespace NortaTia.ViewModel.CurrentResults
{
    class CurrentResultsViewModelFactory
    {
        ViewsVisibilityManager _viewManager;
        public CurrentResultsViewModelFactory(ViewsVisibilityManager manager)
        {
            _viewManager = manager;
        }
        public CurrentResultsViewModel CreateCurrentResultsViewModel(Meter meter)
        {
            switch (meter.Model)
            {
                case MeterModel.SeculifeESxtra:
                    return new SeculifeESPrimeResultViewModel(meter, VectorIcon.DataFromMeter);
                case MeterModel.SeculifeDF:
                    return new SeculifeDFResultViewModel(meter, VectorIcon.DataFromMeter);
                case MeterModel.SeculifeNIBP:
                    return new SeculifeNIBPResultViewModel(meter, VectorIcon.DataFromMeter);
                case MeterModel.SeculifeIFPRO:
                    return new SeculifeIFPROResultViewModel(meter, VectorIcon.DataFromMeter);
                // MeterModel.UNKNOWN, for example, falls through to here and gets null.
                default:
                    return null;
            }
        }
    }
}
