/*
 * Base for dialog view models: holds the dialog's buttons, title, icon geometry, accent brush and
 * content alignment. Subclasses pass their buttons and title to the constructor and add their own
 * content view model.
 */
using NortaTia.Components;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace NortaTia.Dialogs
{
    public abstract class DialogWindowViewModel
    {
        private string _contentHAlignment;
        private string _contentVAlignment;

        public DialogWindowViewModel(List<CommandButton> buttons, string title, VectorIcon icon)
        {
            Buttons = buttons;
            Title = title;
            // Content is centred unless a subclass or caller changes these strings afterwards.
            ContentHAlignment = "Center";
            ContentVAlignment = "Center";
            // If the icon path fails to parse, the error is logged and Icon stays null; the dialog
            // is still built.
            try
            {
                Icon = Geometry.Parse(VectorIcons.GetPathIcon(icon));
            }
            catch (Exception e)
            {
                Helpers.Logger.LogError(e);
            }
            
            // Every dialog gets the same green accent, RGB 65, 162, 42.
            MainColor = new SolidColorBrush(Color.FromRgb(65, 162, 42));
        }

        public List<CommandButton> Buttons { get; private set; }
        public SolidColorBrush MainColor { get; private set; }
        public string Title { get; private set; }
        public Geometry Icon { get; set; }

        public string ContentHAlignment
        {
            get
            {
                return _contentHAlignment;
            }
            set
            {
                _contentHAlignment = value;
            }
        }

        public string ContentVAlignment
        {
            get
            {
                return _contentVAlignment;
            }
            set
            {
                _contentVAlignment = value;
            }
        }
    }
}
