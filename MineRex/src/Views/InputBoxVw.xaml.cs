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

        // A PasswordBox cannot bind its Password, so each change is copied to the input box's Response.
        private void pwdResponse_PasswordChanged(object sender, RoutedEventArgs e)
        {
            MineRex.ViewModels.InteractionInputBox vm = this.DataContext as MineRex.ViewModels.InteractionInputBox;
            if (vm != null)
            {
                vm.Response = pwdResponse.Password;
            }
        }
    }
}
