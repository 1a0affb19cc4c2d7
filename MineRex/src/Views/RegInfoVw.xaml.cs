/*
 * Code-behind for a window whose XAML holds two interaction elements; the constructor only builds
 * that markup.
 */
#pragma warning disable 1591
using System.Windows;
using System.Windows.Controls;

namespace MineRex.Views
{
    /// <summary>
    /// Interaction logic for RegInfoVw.xaml
    /// </summary>
    public partial class RegInfoVw : Window
    {
        public RegInfoVw()
        {
            InitializeComponent();
        }
    }
}
#pragma warning restore 1591
