/*
 * Pull-to-refresh container that adds nothing to SfPullToRefresh beyond its own type name.
 */
using Syncfusion.ListView.XForms;
using Syncfusion.SfPullToRefresh.XForms;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;

namespace framewordv2
{
    public class RenrelorScrollview : SfPullToRefresh
    {
        public RenrelorScrollview()
        {
        }
    }
}
