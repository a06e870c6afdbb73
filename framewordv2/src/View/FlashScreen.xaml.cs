using System;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace framewordv2.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlashScreen : ContentPage
    {
        /// <summary>
        /// This page uses its own RenrelorSmodb instance to load the default data.
        /// </summary>
        RenrelorSmodb RenrelorSmodb = new RenrelorSmodb();
        public FlashScreen()
        {
            InitializeComponent();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            LblCopyright.Text = "©" + DateTime.Now.Year.ToString() + " Copyright Welbenix. All Rights Reserved";
            System.Threading.Thread.Sleep(2000);
            // The default data (CP_MobiSysGetdataDefault), which pages such as the parcel page's
            // banner read, is loaded once when the app starts.
            await RenrelorSmodb.V_SetDataDefaultAsync(null);
            UserInfo user = new UserInfo();
            // The login gets this page as its argument. Either branch replaces the main page, so
            // the splash stays only until the login finishes.
            if (!await user.V_Login(this))
            {
                Application.Current.MainPage = new RenrelorLogin();
                return;
            }
            Application.Current.MainPage = new RenrelorFrmMain();
        }
    }
}
