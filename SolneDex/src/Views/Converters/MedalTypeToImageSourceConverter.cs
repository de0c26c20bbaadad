/*
 * Turns a medal type into an image file name from the current program's medal set, with one shared
 * gray image for any other type. The static overload does the mapping, and the binding entry point
 * reads the program short id from the global session.
 */
using System;
using System.Globalization;
using SolneDex.ViewModels;
using Xamarin.Forms;

namespace SolneDex.Views.Converters
{
    class MedalTypeToImageSourceConverter : BindableObject, IValueConverter
    {
        public static string Convert(MedalType medalType, string programShortId)
        {
            // With a short id of x1, Gold gives f_medal_x1_gold.png.
            string getMedalPath(string resource) => $"f_medal_{programShortId}_{resource}.png";
            switch (medalType)
            {
                case MedalType.Diamond:
                    return getMedalPath("diamond");
                case MedalType.Gold:
                    return getMedalPath("gold");
                case MedalType.Silver:
                    return getMedalPath("silver");
                case MedalType.Bronze:
                    return getMedalPath("bronze");
                default:
                    return "fs_medal_gray.png";
            }
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With no user or current program the whole chain yields null, which interpolates as
            // empty, so Gold gives f_medal__gold.png.
            return Convert((MedalType)value, SessionViewModel.GlobalSession.User?.CurrentProgram?.Model.ShortId);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
