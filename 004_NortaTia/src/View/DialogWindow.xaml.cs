using System.Windows;

namespace NortaTia.View
{
    /// <summary>
    /// Modal dialog whose DataContext is a DialogWindowViewModel: title, icon, content and buttons.
    /// </summary>
    public partial class DialogWindow : Window
    {
        public DialogWindow()
        {
            InitializeComponent();
        }
    }
}
