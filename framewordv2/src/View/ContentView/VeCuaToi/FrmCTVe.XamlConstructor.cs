/*
 * Defines the FrmCTVe form, a RenrelorForm whose layout comes from compiled XAML.
 */
using framewordv2.Extensions.API.SQL_User;
using framewordv2.Extensions.API.Sys_User;
using framewordv2.Extensions.Helpers;
using framewordv2.Helpers.API;
using framewordv2.View.Component;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.VeCuaToi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmCTVe : RenrelorForm
    {


        public FrmCTVe()
        {
            // Builds the XAML-declared elements; named controls are null until this runs.
            InitializeComponent();
        }
    }
}
