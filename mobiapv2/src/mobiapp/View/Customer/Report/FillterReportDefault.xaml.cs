/*
 * A report filter view that adds nothing to the Cvreport base beyond its XAML layout.
 */
using framewordv2;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mobiapp.View.Customer.Report
{
    public partial class FillterReportDefault : framewordv2.View.ContentView.Cvreport
    {
        public FillterReportDefault()
        {
            InitializeComponent();
        }
    }
}
