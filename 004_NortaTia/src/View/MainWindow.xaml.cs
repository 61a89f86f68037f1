using System.Windows;

namespace NortaTia.View
{
    /// <summary>
    /// The main window; its DataContext is the MainWindowViewModel.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
