/*
 * Fits the SeculifeNIBP meter into the shared results view model. The overrides hand the base a
 * SeculifeNIBPConfigurator and a DataGridSeculifeNIBPViewModel. A current-result request calls
 * getConfiguration, but only when _meterConfigutator holds a SeculifeNIBPConfigurator; a null or
 * different configurator is ignored.
 */
using BriviNia.Meters;
using BriviNia.Meters.Extensions;
using NortaTia.Components;

namespace NortaTia.ViewModel.CurrentResults
{
    class SeculifeNIBPResultViewModel : CurrentResultsViewModel
    {
        public SeculifeNIBPResultViewModel(Meter meter, VectorIcon icon) : base(meter, icon)
        {

        }

        protected override void CallForCurrentResultFromMeter()
        {
            if (_meterConfigutator is SeculifeNIBPConfigurator != true) { return; }
            (_meterConfigutator as SeculifeNIBPConfigurator).getConfiguration();
        }

        protected override MeterConfiguratorBase GetConfigurator(Meter meter)
        {
            return new SeculifeNIBPConfigurator(meter);
        }

        protected override DataGridTestMemoryNodeParser GetDataGridNodeParser()
        {
            return new DataGridSeculifeNIBPViewModel();
        }
    }
}
