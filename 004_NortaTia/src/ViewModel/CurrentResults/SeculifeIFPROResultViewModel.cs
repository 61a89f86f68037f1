/*
 * Fits the SeculifeIFPRO meter into the shared results view model. The overrides hand the base a
 * SeculifeIFPROConfigurator and a DataGridSeculifeIFPROViewModel. A current-result request calls
 * getConfiguration, but only when _meterConfigutator holds a SeculifeIFPROConfigurator; a null or
 * different configurator is ignored.
 */
using BriviNia.Meters;
using BriviNia.Meters.Extensions;
using NortaTia.Components;

namespace NortaTia.ViewModel.CurrentResults
{
    class SeculifeIFPROResultViewModel : CurrentResultsViewModel
    {
        public SeculifeIFPROResultViewModel(Meter meter, VectorIcon icon) : base(meter, icon)
        {

        }

        protected override void CallForCurrentResultFromMeter()
        {
            if (_meterConfigutator is SeculifeIFPROConfigurator != true) { return; }
            (_meterConfigutator as SeculifeIFPROConfigurator).getConfiguration();
        }

        protected override MeterConfiguratorBase GetConfigurator(Meter meter)
        {
            return new SeculifeIFPROConfigurator(meter);
        }

        protected override DataGridTestMemoryNodeParser GetDataGridNodeParser()
        {
            return new DataGridSeculifeIFPROViewModel();
        }
    }
}
