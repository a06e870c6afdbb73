/*
 * Builds a signed payment URL from key/value rows and loads it in a web view. When navigation
 * reaches the operator's return address, it verifies the transaction with CP_MobiCheckThanhToan to
 * decide which page to show next.
 */
using framewordv2;
using framewordv2.View;
using framewordv2.View.ContentView.ThanhToan;
using Newtonsoft.Json.Linq;
using System;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Web;
using System.Net;

namespace mobiapv2.View.Customer.ThanhToan
{
    public partial class WebThanhToan : RenrelorForm
    {
        public string note;
        bool is_Thanh_Toan;

        /// <summary>
        /// Rows with an empty value are skipped, and the rest are URL-encoded as key=value&amp; and
        /// appended to domain, which therefore needs its own '?' or '&amp;'. The signed text is the
        /// same string without the final '&amp;'. For example, rows (a,1),(b,""),(c,2) put
        /// "a=1&amp;c=2&amp;" in the URL and feed "a=1&amp;c=2" to HMAC-SHA512 with key.
        /// </summary>
        public WebThanhToan(RenrelorDataTable input, string domain, string key, bool is_ThanhToan = false)
        {
            InitializeComponent();
            AddBarControl("Thanh toán vnpay");

            StringBuilder data = new StringBuilder();

            foreach (RenrelorDataRow dt in input)
            {
                if (!String.IsNullOrEmpty(dt["value"].ToString()))
                {
                    data.Append(WebUtility.UrlEncode(dt["key"].ToString()) + "=" + WebUtility.UrlEncode(dt["value"].ToString()) + "&");
                }
            }

            string queryString = data.ToString();

            domain += queryString;

            string signData = queryString;
            if (signData.Length > 0)
            {
                signData = signData.Remove(data.Length - 1, 1);
            }

            string vnp_SecureHash = Utils.HmacSHA512(key, signData);
            domain += "vnp_SecureHash=" + vnp_SecureHash;
            WEBABC.Source = domain;
            // Hooked to Navigated, so the check runs after each page has loaded.
            WEBABC.Navigated += WebView_Navigating;
            is_Thanh_Toan = is_ThanhToan;
        }
        async void WebView_Navigating(object sender, WebNavigatedEventArgs e)
        {
            // Case-insensitive prefix match on the return address; other pages are ignored. The
            // vnp_TxnRef value from the query identifies the payment for the check.
            if(e.Url.ToLower().ToString().StartsWith(("https://bus-operator.example").ToLower()))
            {
                Uri uri = new Uri(e.Url);
                var param = HttpUtility.ParseQueryString(uri.Query);
                var vnp_TxnRef = param.Get("vnp_TxnRef");
                var cyberlib = new RenrelorSmlib();
                var dataCheck = await cyberlib.SQLExecute("CP_MobiCheckThanhToan", vnp_TxnRef);
                if(dataCheck.data[0].Rows(0)["status"].ToString() == "Y")
                {
                    if (is_Thanh_Toan)
                    {
                        Application.Current.MainPage = new NavigationPage(new Success(dataCheck.data[0].Rows(0)["Note"].ToString(), true));
                    }
                    else
                    {
                        Application.Current.MainPage = new NavigationPage(new Success("", false));
                    }
                }
                else
                {
                    // On failure the note is kept for the caller. A Success page replaces the main
                    // page only in payment mode, and the form then closes with SaveOk false.
                    note = dataCheck.data[0].Rows(0)["Note"].ToString();
                    if (is_Thanh_Toan)
                    {
                        Application.Current.MainPage = new NavigationPage(new Success(dataCheck.data[0].Rows(0)["Note"].ToString(), true));
                    }
                    this.SaveOk = false;
                    this.Close();
                }
            }
        }
    }
}
