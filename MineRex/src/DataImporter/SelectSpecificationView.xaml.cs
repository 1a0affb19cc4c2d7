/*
 * Routes closes begun outside the view model through its cancel command: when the window is
 * closing and its SelectSpecificationVm data context does not report Closing, the view model's
 * cancel command runs with the closing event args.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace MineRex.DataImporter
{
    /// <summary>
    /// Interaction logic for SelectSpecificationView.xaml
    /// </summary>
    public partial class SelectSpecificationView : Window
    {
        public SelectSpecificationView()
        {
            InitializeComponent();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            SelectSpecificationVm vm = this.DataContext as SelectSpecificationVm;
            // With any other data context, or none, the window closes without running a command.
            if (vm != null)
            {
                if (!vm.Closing)
                {
                    vm.CommandCancel.Execute(e);
                }
            }
        }

    }
}
