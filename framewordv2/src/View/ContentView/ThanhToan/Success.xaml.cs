/*
 * Post-payment result page whose buttons lead to home, the user's tickets or the cart. Home and
 * tickets both replace the application's MainPage with a fresh RenrelorFrmMain, tickets setting
 * mainVe to 1 first; cart loads a FrmThanhToan and shows it from this page. With is_ThanhToan true
 * the caption comes from captionBar and the cart button is hidden.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.ThanhToan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Success : RenrelorForm
    {
        public string page = "";
        public Success(string captionBar,bool is_ThanhToan = false)
        {
            this.InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            cmdHome.Clicked += V_Home;
            cmdCart.Clicked += V_Cart;
            cmdVe.Clicked += V_VeCuaToi;

            // When false, txtBar keeps its markup text and captionBar is ignored.
            if (is_ThanhToan)
            {
                txtBar.Text = captionBar;
                cmdCart.IsVisible = false;
            }
        }

        private void V_VeCuaToi(object sender, EventArgs e)
        {

            RenrelorFrmMain frm = new RenrelorFrmMain();
            frm.mainVe = 1;
            Xamarin.Forms.Application.Current.MainPage = frm;

          

        }

        private async void V_Cart(object sender, EventArgs e)
        {
            mobiapv2.View.Customer.ThanhToan.FrmThanhToan frm = new mobiapv2.View.Customer.ThanhToan.FrmThanhToan();
            frm.is_Home = 1;
            frm.is_Form = 1;
            frm.V_LoadData();
            await frm.Show(this);
          
        }

        private void V_Home(object sender, EventArgs e)
        {

            RenrelorFrmMain frmMain = new RenrelorFrmMain();
            Xamarin.Forms.Application.Current.MainPage = frmMain;


        }
    }
}
