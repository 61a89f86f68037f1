/*
 * Fits the SeculifeDF meter into the shared results view model. The overrides hand the base a
 * SeculifeDFConfigurator and a DataGridSeculifeDFParser. A current-result request calls
 * RetrieveCurrentMeasurementResult, but only when _meterConfigutator holds a
 * SeculifeDFConfigurator; otherwise it does nothing.
 */
using BriviNia.Meters;
using BriviNia.Meters.Extensions;
using NortaTia.Components;

namespace NortaTia.ViewModel.CurrentResults
{
    class SeculifeDFResultViewModel : CurrentResultsViewModel
    {
        public SeculifeDFResultViewModel(Meter meter, VectorIcon icon) : base(meter, icon)
        {

        }

        protected override void CallForCurrentResultFromMeter()
        {
            // The type test is also false for null, so a missing configurator makes this a no-op
            // rather than a throw.
            if(_meterConfigutator is SeculifeDFConfigurator != true ) { return;  }
            (_meterConfigutator as SeculifeDFConfigurator).RetrieveCurrentMeasurementResult();
        }

        protected override MeterConfiguratorBase GetConfigurator(Meter meter)
        {
            return new SeculifeDFConfigurator(meter);
        }

        protected override DataGridTestMemoryNodeParser GetDataGridNodeParser()
        {
            return new DataGridSeculifeDFParser();
        }
    }
}
