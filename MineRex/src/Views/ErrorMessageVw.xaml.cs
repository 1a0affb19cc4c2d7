/*
 * Code-behind for the error window: its XAML holds two interaction elements and two scroll
 * viewers, and the constructor only builds that markup.
 */
#pragma warning disable 1591
using System.Windows;
using System.Windows.Controls;

namespace MineRex.Views
{
    /// <summary>
    /// Interaction logic for ErrorMessageVw.xaml
    /// </summary>
    public partial class ErrorMessageVw : Window
    {
        public ErrorMessageVw()
        {
            InitializeComponent();
        }
    }
}
#pragma warning restore 1591
