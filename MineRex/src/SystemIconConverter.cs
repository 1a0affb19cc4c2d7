/*
 * Converts a MessageBoxImage into the image of the matching Windows system icon, for the message,
 * input and error boxes. The view models pass the icon as the converter parameter; a binding passes
 * it as the value. MessageBoxImage.None, or no icon at all, gives no image.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace MineRex
{
    public class SystemIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object image = parameter ?? value;
            if (!(image is MessageBoxImage))
            {
                return null;
            }

            Icon icon;
            // Hand/Stop share Error's value, Exclamation Warning's, Asterisk Information's.
            switch ((MessageBoxImage)image)
            {
                case MessageBoxImage.Error:
                    icon = SystemIcons.Error;
                    break;
                case MessageBoxImage.Warning:
                    icon = SystemIcons.Warning;
                    break;
                case MessageBoxImage.Information:
                    icon = SystemIcons.Information;
                    break;
                case MessageBoxImage.Question:
                    icon = SystemIcons.Question;
                    break;
                default:
                    return null;
            }
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
