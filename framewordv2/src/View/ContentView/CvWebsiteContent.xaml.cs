/*
 * Shows a web page in a popup. Setting urlWeb loads the page into webView and shows the address in
 * txturl. The back label steps back through webView history, and the close label closes popupWeb,
 * which callers must assign first.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView
{
    public partial class CvWebsiteContent : RenrelorContentView
    {
        public string urlWeb
        {
            set
            {
                webView.Source = value;
                txturl.Text = value;
            }
        }

        public RenrelorPopup popupWeb;
        public CvWebsiteContent()
        {
            InitializeComponent();

            // Reads MainPage height once, at construction, so MainPage must exist by then.
            webView.HeightRequest = Application.Current.MainPage.Height - 100;

            V_Addhanler();
        }

        private void V_Addhanler()
        {
            webback.ActivClick = true;
            webback.Clicked += V_WebBack;
            webclose.ActivClick = true;
            webclose.Clicked += V_Close;
        }

        private void V_Close(RenrelorLabel sender, EventArgs e)
        {
            popupWeb.Close();
        }

        private void V_WebBack(RenrelorLabel sender, EventArgs e)
        {
            webView.GoBack();
        }
    }
}
