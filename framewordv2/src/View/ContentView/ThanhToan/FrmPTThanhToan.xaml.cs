/*
 * Lets the user pick how to pay for a ticket and starts the chosen flow. The two option handlers
 * store a code in loai_thanh_toan and swap icon and colour between btnChuyenKhoan and btnVnPay;
 * BtnThanhToan then reads that code. The bank-transfer code "01.02" opens FrmNHThanhToan with
 * id_ve and ma_ve, while picking VnPay runs the save call at once and hands its result to a
 * WebThanhToan page. MyIp, filled when the form loads, and dtVe, id_ve and ma_ve, set by the
 * caller, all feed that save call.
 */
using Newtonsoft.Json;
using Syncfusion.DataSource.Extensions;
using Syncfusion.ListView.XForms;
using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;
using System;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace framewordv2.View.ContentView.ThanhToan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPTThanhToan : RenrelorForm
    {

        #region Khai báo biến

        public RenrelorDataTable dtVe;
        public string id_ve = "";
        public string ma_ve = "";
        public double T_TT = 0;
        /// <summary>
        /// Starts at "01.01", the same code V_LenXe restores; V_ThanhToan only acts on "01.02".
        /// </summary>
        string loai_thanh_toan = "01.01";
        string MyIp = "";

        #endregion
        #region khai báo form
        public FrmPTThanhToan()
        {
            this.InitializeComponent();
            AddBarControl("Chọn phương thức thanh toán", false, false);
            this.V_AddHandle();
        }
        protected override void V_LoadFrom()
        {
            base.V_LoadFrom();


            try
            {
                // Each pass overwrites MyIp, so the last address the lookup returns wins; with no
                // addresses MyIp keeps its previous value.
                foreach (var i in System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName()))
                {
                    MyIp = i.ToString();
                }
            }
            catch
            {
                // A failed lookup leaves an empty address in the save parameters instead of
                // stopping the form from loading.
                MyIp = "";
            }
        }
        #endregion
        #region Khai báo sự kiện
        private void V_AddHandle()
        {
            BtnThanhToan.Clicked += V_ThanhToan;

            btnVnPay.Clicked += V_VnPay;

            btnChuyenKhoan.Clicked += V_ChuyenKhoan;
        }

        private void V_ChuyenKhoan(RenrelorLabel sender, EventArgs e)
        {
            loai_thanh_toan = "01.02";

            btnChuyenKhoan.Icon = "e837";
            btnChuyenKhoan.TextColor = Color.FromHex("#2990EF");

            btnVnPay.Icon = "e836";
            btnVnPay.TextColor = Color.FromHex("#585958");

            // Only this option enables the pay button; the VnPay option starts its own flow
            // straight away instead.
            BtnThanhToan.IsEnabled = true;
            BtnThanhToan.BackgroundColor = Color.FromHex("#D75300");
        }

        private void V_VnPay(RenrelorLabel sender, EventArgs e)
        {
            loai_thanh_toan = "01.03";

            btnVnPay.Icon = "e837";
            btnVnPay.TextColor = Color.FromHex("#2990EF");

            btnChuyenKhoan.Icon= "e836";
            btnChuyenKhoan.TextColor = Color.FromHex("#585958");


            // Runs the parameterless overload, which saves and opens the payment page without
            // waiting for BtnThanhToan.
            V_VnPay();
        }

        private void V_LenXe(RenrelorLabel sender, EventArgs e)
        {
            loai_thanh_toan = "01.01";

            btnChuyenKhoan.Icon = "e836";
            btnChuyenKhoan.TextColor = Color.FromHex("#585958");

            btnVnPay.Icon = "e836";
            btnVnPay.TextColor = Color.FromHex("#585958");


            BtnThanhToan.IsEnabled = true;
            BtnThanhToan.BackgroundColor = Color.FromHex("#D75300");
        }

        private async void ListNganHang_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            RenrelorDataRow dr = (RenrelorDataRow)e.ItemData;

            // Copies the tapped row's Copy column to the clipboard, then shows the same text in a
            // one-second toast.
            await Clipboard.SetTextAsync(dr["Copy"].ToString());

            await this.DisplayToastAsync("Đã sao chép \n" + dr["Copy"].ToString(), 1000);
        }
        private void V_ThanhToan(object sender, EventArgs e)
        {
            // Codes "01.01" and "01.03" fall through with no action here.
            if (loai_thanh_toan == "01.02")
            {
                FrmNHThanhToan frm = new FrmNHThanhToan(id_ve, ma_ve, true);

                frm.Show((ContentPage)Xamarin.Forms.Application.Current.MainPage);
            }

        }
        private async void V_VnPay()
        {
            // dtVe is converted under the name VTHK_CTVE before saving; the save call then sends
            // one '#'-separated string of "02", MyIp, "A", id_ve, ma_ve, unit code and user name,
            // whose fields are positional, so their order must stay fixed.
            this.RenrelorSmodb.ConvertdataToXm(dtVe, "VTHK_CTVE", null, null);

            // Gọi PT Lưu
            ReturnData returnDataSave = await RenrelorSmlib.SQLExecute(this.cp_name, "02#" + MyIp + "#" + "A#" + id_ve + "#" +
           ma_ve + "#" + user.Ma_Dvcs + "#" + user.UserName, false);

            // Stops when the shared check rejects the returned data, before any of its tables is
            // read.
            if (!await this.RenrelorSmodb.V_CheckDataReturnAsync(returnDataSave))
            {
                return;
            }

            // Table 0 row 0 carries a Status flag; "N" shows that row's Note and stops.
            if (returnDataSave.data.Tables(0).Rows(0)["Status"].ToString().Trim().ToUpper() == "N")
            {
                this.RenrelorSmodb.PopupNotifiStatusFalse(returnDataSave.data.Tables(0).Rows(0)["Note"].ToString());

                return;
            }

            // Table 2 plus vnp_url and vnp_HashSecret from table 1 row 0 configure the web payment
            // page.
            mobiapv2.View.Customer.ThanhToan.WebThanhToan frm = new mobiapv2.View.Customer.ThanhToan.WebThanhToan(returnDataSave.data.Tables(2), returnDataSave.data.Tables(1).Rows(0)["vnp_url"].ToString(), returnDataSave.data.Tables(1).Rows(0)["vnp_HashSecret"].ToString(), true);
            frm.Procedure = "";
            frm.Show((ContentPage)Xamarin.Forms.Application.Current.MainPage);

            // Attached after Show and runs when the page closes: a false SaveOk shows frm.note, or
            // a default failure message when note is empty, while success does nothing further.
            frm.CloseEvent += delegate (RenrelorForm senderfrm)
            {
                if (!frm.SaveOk)
                {
                    if (string.IsNullOrEmpty(frm.note))
                    {
                        this.RenrelorSmodb.PopupNotifiStatusFalse("Thanh toán thất bại");
                    }
                    else
                    {
                        this.RenrelorSmodb.PopupNotifiStatusFalse(frm.note);
                    }
                }
                else
                {
                    return;
                }
            };
        }
        #endregion
    }
}
