/*
 * Code-behind for a dialog window whose XAML holds one ContentControl for hosted content; the
 * constructor only builds that markup.
 */
#pragma warning disable 1591
using MineRex.Interactions;
using System.Windows;
using System.Windows.Controls;

namespace MineRex.Views
{
    /// <summary>
    /// Interaction logic for GenericDialog.xaml
    /// </summary>
    public partial class GenericDialog : Window
    {
        public GenericDialog()
        {
            InitializeComponent();
        }
    }
}
#pragma warning restore 1591
