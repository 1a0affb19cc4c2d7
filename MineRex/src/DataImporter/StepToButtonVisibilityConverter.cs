/*
 * Decides which navigation buttons the wizard shows for the current DataImportStep, with the
 * button's name passed as a string ConverterParameter. Back is hidden on Configurations, Next is
 * hidden on ImportResult, and every button shows on Bindings. None, a null value or a non-string
 * parameter gives Collapsed.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace MineRex.DataImporter
{
    [ValueConversion(typeof(DataImportStep), typeof(Visibility))]
    public class StepToButtonVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility result = Visibility.Collapsed;

            if (parameter == null || !(parameter is string))
                return result;

            if (value != null && !(value is DataImportStep))
                return result;

            // Names are compared exactly, so "back" or any unknown name is treated like an
            // ordinary button.
            string buttonDescription = (string)parameter;

            if (value != null)
                switch ((DataImportStep)value)
                {
                    case DataImportStep.None:
                        return result;
                    // For example, value Configurations with parameter "Next" gives Visible, and
                    // with "Back" gives Collapsed.
                    case DataImportStep.Configurations:
                        switch (buttonDescription)
                        {
                            case "Back":
                                return Visibility.Collapsed;
                            default:
                                return Visibility.Visible;
                        }
                    case DataImportStep.Bindings:
                        return Visibility.Visible;
                    // On the last step only "Next" is hidden; "Back" or "Cancel" stays Visible.
                    case DataImportStep.ImportResult:
                        switch (buttonDescription)
                        {
                            case "Next":
                                return Visibility.Collapsed;
                            default:
                                return Visibility.Visible;
                        }
                    default:
                        break;
                }

            return result;
        }

        /// <summary>
        /// Conversion back always throws NotSupportedException, so bindings using this converter
        /// must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
