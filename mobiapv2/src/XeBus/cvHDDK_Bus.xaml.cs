/*
 * A view that lists the rows of a data table, fills most of the main page's height and closes
 * through its parent.
 */
using framewordv2;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace mobiapv2.View.Customer.XeBus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cvHDDK_Bus : RenrelorContentView
    {
        /// <summary>
        /// The caller sets this before V_LoadData, which binds it directly as the list's source.
        /// </summary>
        public RenrelorDataTable dtHDDK;
        public cvHDDK_Bus()
        {
            InitializeComponent();
            // This reads MainPage.Height at construction, so a main page must already exist.
            content.HeightRequest = Application.Current.MainPage.Height - 60;
        }

        public override void V_LoadData()
        {
            lsDataDieuKhoan.ItemsSource = dtHDDK;
        }

        private void V_Close(RenrelorLabel sender, EventArgs e)
        {
            thisParent.Close();
        }
    }
}
