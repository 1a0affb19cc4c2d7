/*
 * Shows an element only when the bound string equals the binding's ConverterParameter. For
 * example, value "Details" with parameter "Details" gives Visible, and anything else gives
 * Collapsed.
 */
#region Usings

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

#endregion

namespace CashPrevRepGenLib
{
    public class PanelVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // String == compares contents, so two nulls count as equal and give Visible. A value
            // that is not a string makes the cast throw.
            if ((string) value == (string) parameter)
                return Visibility.Visible;
            else
                return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
