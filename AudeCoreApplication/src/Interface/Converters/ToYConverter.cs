/*
 * Gives a node view model's Top plus 25 as a Y value; for example, Top 40 gives 65. A value that
 * is not a NodeViewModel makes the cast throw, and ConvertBack is unsupported.
 */
using Aude.CoreApplication.Interface.ViewModels.Instrument;
using System;
using System.Windows.Data;

namespace Aude.CoreApplication.Interface.Converters
{
    public class ToYConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var vm = (NodeViewModel)value;
            return vm.Top + 25;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
