using System;
using System.Globalization;
using Xamarin.Forms;

namespace SolneDex.Views.Converters
{
    /// <summary>
    /// True for any value that is not null.
    /// </summary>
    class InstanceToTrueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
