/*
 * Maps a bound bool to one of two colors set on the converter, so true yields TrueColor and false
 * yields FalseColor.
 */
using System;
using System.Globalization;
using SolneDex.ViewModels;
using Xamarin.Forms;

namespace SolneDex.Views.Converters
{
    class BoolToColorConverter : IValueConverter
    {
        public Color FalseColor { get; set; }
        public Color TrueColor { get; set; }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? TrueColor : FalseColor;
        }

        /// <summary>
        /// Conversion is one-way; turning a color back into a bool throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
