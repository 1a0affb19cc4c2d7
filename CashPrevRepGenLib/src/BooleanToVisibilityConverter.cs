/*
 * Turns a bound bool into Visible for true and Collapsed for false. Any value that cannot be cast
 * to bool also gives Collapsed.
 */
#region Usings

using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;
using C1.WPF;


#endregion

namespace CashPrevRepGenLib
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // A null or non-bool value makes this cast throw, and the catch below turns that
                // into Collapsed.
                if ((bool) value)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
            catch
            {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // ConvertBack throws, so two-way bindings cannot use this converter.
            throw new NotImplementedException();
        }
    }
}
