using System.Windows;

namespace CashPrevRepGenLib
{
    /// <summary>
    /// Interaction logic for FilterNameVw.xaml
    /// </summary>
    public partial class FilterNameVw : Window
    {
        public FilterNameVw()
        {
            InitializeComponent();
        }
    }
}
