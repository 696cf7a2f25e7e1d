/*
 * Maps a binding value to WPF visibility. Any non-null value shows the element, and null collapses
 * it so that it takes no layout space. Only one-way binding works, because ConvertBack throws.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Aude.CoreApplication.Interface.Converters
{
    public class NonNullToVisibleConverter :  IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
