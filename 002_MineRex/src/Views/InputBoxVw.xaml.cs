using System.Windows;
using System.Windows.Controls;

namespace MineRex.Views
{
    /// <summary>
    /// Interaction logic for InputBoxVw.xaml
    /// </summary>
    public partial class InputBoxVw : Window
    {
        public InputBoxVw()
        {
            InitializeComponent();
        }
    }
}
