using System.Windows;
using System.ComponentModel;

namespace CashPrevRepGenLib
{
    /// <summary>
    /// Interaction logic for ReportWizardVw.xaml
    /// </summary>
    public partial class ReportWizardVw : Window
    {
        public ReportWizardVw()
        {
            InitializeComponent();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            ReportWizardVM vm = this.DataContext as ReportWizardVM;
            if ((vm != null) && (!vm.Closing))
                vm.CommandClose.Execute(e);
        }
    }
}
