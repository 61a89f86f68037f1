/*
 * Keeps the visibility of three views that are shown one at a time, plus two navigation buttons,
 * as bindable properties that raise change notifications via SetProperty. ShowView is the single
 * switch point: it makes one view Visible, collapses the other two and sets both buttons to match.
 * The view setters pass values through CorrectVisibility, so a view is never stored as Hidden; the
 * button setters store values as given.
 */
using Helpers;
using System.Windows;

namespace NortaTia.ViewModel
{
    /// <summary>
    /// manages visibilities of different GUI elements
    /// </summary>
    public class ViewsVisibilityManager : ObservableObject
    {
        private Visibility _settingsVisibility;
        private Visibility _dataSourcesVisibility;
        private Visibility _currentResultsVisibility;
        /// <summary>
        /// Neither button field is set in the constructor, so both start as Visible, the default
        /// enum value, until ShowView runs.
        /// </summary>
        private Visibility _backToDataSourceButtonVisibility;
        private Visibility _showSettingsButtonVisibility;
        public ViewsVisibilityManager()
        {
            // These Hidden requests become Collapsed through the setters, so all three views start
            // collapsed and take no layout space.
            DataSourcesVisibility = Visibility.Hidden;
            CurrentResultsVisibility = Visibility.Hidden;
            SettingsVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// get/set for SettingsVisibility
        /// </summary>
        public Visibility SettingsVisibility
        {
            get
            {
                return _settingsVisibility;
            }

            set
            {
                // Hidden is turned into Collapsed before storing, so a hidden view also gives up
                // its layout space.
                SetProperty(ref _settingsVisibility, CorrectVisibility(value));
            }
        }

        /// <summary>
        /// get/set for DataSourcesVisibility
        /// </summary>
        public Visibility DataSourcesVisibility
        {
            get
            {
                return _dataSourcesVisibility ;
            }

            set
            {
                SetProperty(ref _dataSourcesVisibility, CorrectVisibility(value));
            }
        }

        /// <summary>
        /// get/set for CurrentResultsVisibility
        /// </summary>
        public Visibility CurrentResultsVisibility
        {
            get
            {
                return _currentResultsVisibility;
            }

            set
            {
                SetProperty(ref _currentResultsVisibility, CorrectVisibility(value));
            }
        }

        public Visibility BackToDataSourceButtonVisibility
        {
            get
            {
                return _backToDataSourceButtonVisibility;
            }

            set
            {
                // No CorrectVisibility here, so a Hidden button keeps its layout space.
                SetProperty(ref _backToDataSourceButtonVisibility, value);
            }
        }

        public Visibility ShowSettingsButtonVisibility
        {
            get
            {
                return _showSettingsButtonVisibility;
            }

            set
            {
                SetProperty(ref _showSettingsButtonVisibility, value);
            }
        }

        /// <summary>
        /// shows the given view, collapses the others and sets the button visibilities
        /// </summary>
        public void ShowView(ViewId view)
        {
            // A ViewId with no matching case leaves every property unchanged.
            switch(view)
            {
                // Settings and CurrentResults show the back button and hide the settings button;
                // DataSources does the reverse.
                case ViewId.Settings:
                SettingsVisibility = Visibility.Visible;
                DataSourcesVisibility = Visibility.Collapsed;
                CurrentResultsVisibility = Visibility.Collapsed;
                ShowSettingsButtonVisibility = Visibility.Collapsed;
                BackToDataSourceButtonVisibility = Visibility.Visible;
                break;

                case ViewId.DataSources:
                DataSourcesVisibility = Visibility.Visible;
                SettingsVisibility = Visibility.Collapsed;
                CurrentResultsVisibility = Visibility.Collapsed;
                ShowSettingsButtonVisibility = Visibility.Visible;
                BackToDataSourceButtonVisibility = Visibility.Collapsed;
                break;

                case ViewId.CurrentResults:
                CurrentResultsVisibility = Visibility.Visible;
                DataSourcesVisibility = Visibility.Collapsed;
                SettingsVisibility = Visibility.Collapsed;
                ShowSettingsButtonVisibility = Visibility.Collapsed;
                BackToDataSourceButtonVisibility = Visibility.Visible;
                break;
            }
        }

        /// <summary>
        /// returns opposite visibility if argument is visibe or collapsed
        /// </summary>
        /// <param name="visibility"></param>
        /// <returns></returns>
        private Visibility ConvertToOposite(Visibility visibility)
        {
            if (Visibility.Hidden != visibility && Visibility.Collapsed != visibility)
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        /// <summary>
        /// corrects hidden visibility to collapsed, other values are returned unchanged
        /// </summary>
        /// <param name="visibility"></param>
        private Visibility CorrectVisibility(Visibility visibility) {
            // For example, Hidden returns Collapsed, while Visible and Collapsed pass through
            // unchanged.
            if (Visibility.Hidden == visibility)
            {
                return Visibility.Collapsed;
            }
            return visibility;
        }
    }
}
