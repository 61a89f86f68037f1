using System.Windows;

namespace NortaTia.View
{
    /// <summary>
    /// Window with the editable grid (MeasurementDataGrid) of a meter's data; its DataContext is
    /// the MeasurementDataGridViewModel.
    /// </summary>
    public partial class MeasurementDataGridView : Window
    {
        public MeasurementDataGridView()
        {
            InitializeComponent();
        }
    }
}
