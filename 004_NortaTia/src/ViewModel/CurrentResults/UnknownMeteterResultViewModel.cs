/*
 * Results view model for meters with no model-specific behaviour. It requests nothing from the
 * meter, returns null from GetConfigurator and uses NullDataGridTestMemoryNodeParser for the grid.
 */
using BriviNia.Meters;
using BriviNia.Meters.Extensions;
using NortaTia.Components;

namespace NortaTia.ViewModel.CurrentResults
{
    class UnknownMeteterResultViewModel : CurrentResultsViewModel
    {
        public UnknownMeteterResultViewModel(Meter meter, VectorIcon icon) : base(meter, icon)
        {

        }

        protected override void CallForCurrentResultFromMeter()
        {
        }

        protected override MeterConfiguratorBase GetConfigurator(Meter meter)
        {
            return null;
        }

        protected override DataGridTestMemoryNodeParser GetDataGridNodeParser()
        {
            return new NullDataGridTestMemoryNodeParser();
        }
    }
}
