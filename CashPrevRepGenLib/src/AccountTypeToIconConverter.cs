/*
 * Supplies an icon for each account type in WPF data binding. Each of the five listed AccountTypes
 * members maps to its own PNG, loaded by pack URI from the Images folder of the CashRLib assembly.
 * Any other value yields null. The conversion works one way only, because ConvertBack throws.
 */
#region Usings

using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using CashPrevRepGenLib;

#endregion

namespace CashPrevRepGenLib
{
    public class AccountTypeToIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws if value is null or cannot be unboxed to AccountTypes, so
            // the binding source must hold an AccountTypes value.
            switch ((AccountTypes) value)
            {
                case AccountTypes.Patrimonio:
                    // A new BitmapImage is built on every call, and nothing is cached between
                    // conversions.
                    return
                        new BitmapImage(
                            new Uri(
                                "pack://application:,,,/CashRLib;component/Images/conta.png"));
                case AccountTypes.RecDesp:
                    return
                        new BitmapImage(
                            new Uri(
                                "pack://application:,,,/CashRLib;component/Images/recdesp.png"));
                case AccountTypes.CustoLucro:
                    return
                        new BitmapImage(
                            new Uri(
                                "pack://application:,,,/CashRLib;component/Images/ccusto.png"));
                case AccountTypes.Fornecedor:
                    return
                        new BitmapImage(
                            new Uri(
                                "pack://application:,,,/CashRLib;component/Images/fornecedor.png"));
                case AccountTypes.Cliente:
                    return
                        new BitmapImage(
                            new Uri(
                                "pack://application:,,,/CashRLib;component/Images/cliente.png"));
                // Undefined numeric enum values land here, and the null result leaves the bound
                // image empty.
                default:
                    return null;
            }
        }

        public object ConvertBack(object value,
                                  Type targetType,
                                  object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            // Only OneWay or OneTime bindings can use this converter.
            throw new NotSupportedException();
        }
    }
}
