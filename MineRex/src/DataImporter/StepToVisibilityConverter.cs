/*
 * Shows a wizard panel only during its own step. A binding on the current DataImportStep, with the
 * panel's step passed as ConverterParameter, returns Visible when the two are equal and Collapsed
 * otherwise. A null or non-step value or parameter, and the None step, always give Collapsed, and
 * the conversion works one way only.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace MineRex.DataImporter
{
    [ValueConversion(typeof(DataImportStep), typeof(Visibility))]
    public class StepToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility result = Visibility.Collapsed;

            // The parameter must be a DataImportStep value, not its name; a step written as plain
            // text in XAML arrives as a string, so the panel stays collapsed.
            if (parameter == null || !(parameter is DataImportStep))
                return result;

            if (value != null && !(value is DataImportStep))
                return result;

            // For example, value Bindings with parameter Bindings gives Visible, while value
            // Bindings with parameter Configurations breaks out and returns Collapsed.
            if (value != null)
                switch ((DataImportStep)value)
                {
                    case DataImportStep.None:
                        return result;
                    case DataImportStep.Configurations:
                        if ((DataImportStep)parameter == DataImportStep.Configurations)
                            return Visibility.Visible;

                        break;
                    case DataImportStep.Bindings:
                        if ((DataImportStep)parameter == DataImportStep.Bindings)
                            return Visibility.Visible;

                        break;
                    case DataImportStep.ImportResult:
                        if ((DataImportStep)parameter == DataImportStep.ImportResult)
                            return Visibility.Visible;

                        break;
                    default:
                        break;
                }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
