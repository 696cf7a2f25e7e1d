/*
 * Gives a node view model's Left plus 60 as an X value; for example, Left 100 gives 160. A value
 * that is not a NodeViewModel makes the cast throw, and ConvertBack is unsupported.
 */
using Aude.CoreApplication.Interface.ViewModels.Instrument;
using System;
using System.Windows.Data;

namespace Aude.CoreApplication.Interface.Converters
{
    public class ToXConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var vm = (NodeViewModel)value;
            return vm.Left + 60;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
