/*
 * Turns a bool selection flag into a brush looked up in ResourceDictionary: "Blue" when selected
 * and "Fg0" otherwise. ResourceDictionary must be assigned before the first conversion, and
 * ConvertBack throws.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Shapes;
using Path = System.Windows.Shapes.Path;
using System;
using System.Globalization;

namespace Aude.CoreApplication.Interface.Converters
{
    public class SelectedToBorderBrushConverter : IValueConverter
    {
        private ResourceDictionary _resourceDictionary;

        public ResourceDictionary ResourceDictionary
        {
            get { return _resourceDictionary; }
            set { _resourceDictionary = value; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed directly, so a null or non-bool binding value throws. Each
            // resource must also be a SolidColorBrush, or the cast throws.
            bool isSelected = (bool)value;
            if (!isSelected)
                return (SolidColorBrush)_resourceDictionary["Fg0"];
            else
                return (SolidColorBrush)_resourceDictionary["Blue"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
