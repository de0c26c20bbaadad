/*
 * Converts a nullable bool into one of three configured bools, so a binding can treat null as its
 * own case.
 */
using SolneDex.ViewModels;
using System;
using Xamarin.Forms;

namespace SolneDex.Views.Converters
{
	class NullableBoolToBoolConverter : IValueConverter
	{
		public bool TrueValue { get; set; }
		public bool FalseValue { get; set; }
		public bool NullValue { get; set; }

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A null value casts to an empty bool? and falls to the default branch, returning
			// NullValue.
			switch ((bool?)value)
			{
				case true:
					return TrueValue;
				case false:
					return FalseValue;
				default:
					return NullValue;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
