/*
 * Shows the rows of dtDieuKhoan in a list sized from the main page height, and closes its parent
 * when the close label fires. Callers must assign dtDieuKhoan before V_LoadData runs.
 */
using framewordv2;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mobiapv2.View.Customer.GuiHang.ContentView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cvDieuKhoan : RenrelorContentView
    {
        public RenrelorDataTable dtDieuKhoan;
        public cvDieuKhoan()
        {
            InitializeComponent();
            // The height is read once, at construction, so it does not follow later changes to the
            // main page height.
            content.HeightRequest = Application.Current.MainPage.Height - 60;
        }

        public override void V_LoadData()
        {
            lsDataDieuKhoan.ItemsSource = dtDieuKhoan;
        }

        void V_Close(RenrelorLabel sender, EventArgs e)
        {
            thisParent.Close();
        }
    }

}
