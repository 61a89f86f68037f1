/*
 * Converts a boolean binding value to WPF Visibility and back, so true shows an element and false
 * removes it from layout.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace NortaTia.Components
{
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo language)
        {
            return (bool)value == true ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo language)
        {
            // Hidden and Collapsed both map back to false.
            return (Visibility)value == Visibility.Visible ? true : false;
        }
    }
}
