/*
 * Landing page with two buttons: the login button builds a RenrelorLogin and shows it through its
 * Show method, passing this page, while the register handler is wired but has an empty body.
 */
using Syncfusion.Licensing;
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View
{
    public partial class RenrelorWelCome : ContentPage
    {
        public RenrelorWelCome()
        {
            InitializeComponent();
            V_Addhandler();
        }
        private void V_Addhandler()
        {
            cmdDangKy.Clicked += V_DangKy;
            cmdDangNhap.Clicked += V_DangNhap;
        }
        async void V_DangNhap(System.Object sender, System.EventArgs e)
        {
           
            RenrelorLogin biometricView = new RenrelorLogin();
            await biometricView.Show(this, null);
        }
        void V_DangKy(System.Object sender, System.EventArgs e)
        {
            
        }
    }
}
