/*
 * Supplies the title and vector icon shown by the CategoryBar user control; the view model turns
 * an icon identifier into path geometry once, at construction.
 */
using System;
using Helpers;

namespace NortaTia.Components
{
    public class CategoryBarViewModel
    {
        public CategoryBarViewModel(string title, VectorIcon icon)
        {
            // A geometry that fails to parse is logged and Icon stays null, while Title is still
            // set.
            try
            {
                Icon = System.Windows.Media.Geometry.Parse(VectorIcons.GetPathIcon(icon));    
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }
            Title = title;
        }

        public string Title { get; private set; }
        public System.Windows.Media.Geometry Icon { get; private set; }
    }

    /// <summary>
    /// Header of a category: its icon and title, bound to a CategoryBarViewModel.
    /// </summary>
    public partial class CategoryBar : System.Windows.Controls.UserControl
    {
        public CategoryBar()
        {
            InitializeComponent();
        }
    }
}
