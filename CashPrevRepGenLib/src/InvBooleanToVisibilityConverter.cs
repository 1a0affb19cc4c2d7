/*
 * Inverse of the bool-to-visibility mapping: true collapses the element and false shows it.
 * Non-bool input is caught.
 */
#region Usings

using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;

#endregion

namespace CashPrevRepGenLib
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class InvBooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // A null or non-bool value throws on this cast.
                if ((bool) value == true)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
            catch
            {
                // Failed input collapses the element here as well. So a missing value hides the
                // target under both the inverted and the plain converter.
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
