/*
 * Window code-behind that, as the window closes, hands the close to its bound report generator's
 * close command, passing the closing event arguments as the command parameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace CashPrevRepGenLib
{
    /// <summary>
    /// Interaction logic for ReportGenVw.xaml
    /// </summary>
    public partial class ReportGenVw : Window
    {
        public ReportGenVw()
        {
            InitializeComponent();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            CPReportGenerator RepGen = this.DataContext as CPReportGenerator;
            // Skipped when the generator is already closing, so a close it started doesn't re-run
            // its command, or when DataContext isn't a CPReportGenerator.
            if ((RepGen != null) && (!RepGen.Closing))
                RepGen.CommandClose.Execute(e);
        }
    }
}
