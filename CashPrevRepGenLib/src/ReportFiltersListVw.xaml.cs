using System.Windows;

namespace CashPrevRepGenLib
{
    /// <summary>
    /// Interaction logic for ReportFiltersListVw.xaml
    /// </summary>
    public partial class ReportFiltersListVw : Window
    {
        public ReportFiltersListVw()
        {
            InitializeComponent();
        }
    }
}
