/*
 * Code-behind for the progress window. Besides building the XAML, it sends every window close to
 * the ProgbarVM cancel command, unless the view model's Closing flag is already true.
 */
#pragma warning disable 1591
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using MineRex.ViewModels;


namespace MineRex.Views
{
    /// <summary>
    /// Interaction logic for ProgbarVw.xaml
    /// </summary>
    public partial class ProgbarVw : Window
    {
        public ProgbarVw()
        {
            InitializeComponent();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // If the DataContext is some other object, or none, the window closes without running
            // the command. The CancelEventArgs is passed as the command parameter.
            ProgbarVM objProgbarVM = this.DataContext as ProgbarVM;
            if (objProgbarVM != null)
            {
                if (objProgbarVM.Closing == false)
                {
                    objProgbarVM.CommandCancel.Execute(e);
                }
            }
        }

    }
}
#pragma warning restore 1591
