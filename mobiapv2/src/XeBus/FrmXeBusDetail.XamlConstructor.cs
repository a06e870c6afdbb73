/*
 * Builds a detail page on RenrelorForm whose layout is defined in XAML, compiled at build time and
 * loaded by the constructor.
 */
using Syncfusion.SfRating.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using framewordv2;
using Syncfusion.XForms.TabView;
using Xamarin.CommunityToolkit.Helpers;
using Syncfusion.XForms.Buttons;

namespace mobiapv2.View.Customer.XeBus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmXeBusDetail : RenrelorForm
    {
        public FrmXeBusDetail()
        {
            // Named XAML elements stay null until this runs, so it must come before any code that
            // uses them.
            InitializeComponent();
        }
    }
}
