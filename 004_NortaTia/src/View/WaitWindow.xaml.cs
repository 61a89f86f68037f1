using NortaTia.ViewModel;
using System.Windows;

namespace NortaTia.View
{
    /// <summary>
    /// Wait window of a WaitWindowViewModel; once loaded it hands itself to the view model's
    /// OnLoadCommand.
    /// </summary>
    public partial class WaitWindow : Window
    {
        public WaitWindow()
        {
            InitializeComponent();
            Loaded += (sender, e) => (DataContext as WaitWindowViewModel)?.OnLoadCommand.Execute(this);
        }
    }
}
