/*
 * Loads a travel app's main menu and runs its trip search form. The constructor wires event
 * handlers, then loads a menu dataset from a stored procedure and spreads its tables across a
 * banner, a command list, a popular-route list and an optional promotion list. The user picks a
 * departure and a destination through a place picker, can swap them, and chooses one-way or round
 * trip and dates. The search button checks these inputs and opens a route list with a '#'-joined
 * parameter string. The fields ma_di, ma_den, ngay_di and ngay_ve carry state between handlers and
 * across reloads, and most tap handlers disable their control for three seconds after opening a
 * form.
 */
using framewordv2.View.ContentView.TaiKhoan;
using framewordv2.View.ContentView.ThongBao_KhuyenMai;
using mobiapv2.View.Customer.ThanhToan;
using Newtonsoft.Json;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;

namespace framewordv2.View.ContentView
{
    public partial class CVMain : RenrelorContentView
    {
        public string SL_Ve_DD;
        /// <summary>
        /// Header row from table 0 of the menu dataset; it is the BindingContext and supplies
        /// UrlImage and Website.
        /// </summary>
        RenrelorDataRow drPH;
        /// <summary>
        /// Chosen dates are kept here so a reload restores them; until the picker fires they hold
        /// default(DateTime), which V_LoadData treats as "no date yet".
        /// </summary>
        DateTime ngay_di;
        DateTime ngay_ve;
        /// <summary>
        /// Codes of the places picked in the place picker; empty means no pick, and the search then
        /// looks up coordinates from the place text instead.
        /// </summary>
        private string ma_den = "";
        private string ma_di = "";


        public CVMain()
        {
            // Handlers are attached before loading; V_LoadData is async void, so the constructor
            // returns before the data arrives.
            InitializeComponent();
            V_Addhandler();
            V_LoadData();
        }

        /// <summary>
        /// Fills the ticket and notification badges and the customer's name, rank and points text
        /// from one row; a null row leaves the view unchanged.
        /// </summary>
        public void V_Get_SoLuong_KhachHang(RenrelorDataRow _Dr)
        {
            if (_Dr == null)
                return;

            double sl_Ve = Convert.ToDouble(_Dr["SL_Ve"]);
            double sl_Noti = Convert.ToDouble(_Dr["SL_Noti"]);
            double Diem_TieuDung = Convert.ToDouble(_Dr["Diem_TieuDung"]);
            double Diem_Xethang = Convert.ToDouble(_Dr["Diem_Xethang"]);
            string strDiem_TieuDung = Convert.ToString(_Dr["strDiem_TieuDung"]);
            string strDiem_Xethang = Convert.ToString(_Dr["strDiem_Xethang"]);
            string Ten_Kh = Convert.ToString(_Dr["Ten_Kh"]);
            string Ten_Hang = Convert.ToString(_Dr["Ten_Hang"]);

            // A badge shows only for a positive count, but its text is set either way, e.g. SL_Ve
            // 0 hides the badge with text "0".
            slve.IsVisible = (sl_Ve > 0);
            txtslve.Text = sl_Ve.ToString().Trim();

            slnoti.IsVisible = sl_Noti > 0;
            txtSlNoti.Text = sl_Noti.ToString().Trim();

            TxtTen_Kh.Text = Ten_Kh.ToString().Trim();
            TxtHang_Kh.Text = Ten_Hang.ToString().Trim(); ;
            TxtDiem_TieuDung.Text = strDiem_TieuDung.ToString().Trim(); ;

        }



        public async override void V_LoadData()
        {
            base.V_LoadData();

            // The procedure argument is "Ma_Dvcs#UserName"; if the check on the result fails, the
            // method returns silently and leaves the old bindings.
            var sql = await RenrelorSmlib.SQLExecute("CP_MobisysMainMenu_KH", user.Ma_Dvcs + "#" + user.UserName, false);
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(sql))
                return;

            // Table layout used below: 0 header row, 1 banner, 2 commands, 3 promotions, 4 popular
            // routes; the whole set is also stored on renrelorDefault.dsMainmenu.
            renrelorDefault.dsMainmenu = sql.data;
            lsDatatuyenphobien.ItemsSource = sql.data.Tables(4);
            lsCommand.ItemsSource = sql.data.Tables(2);
            drPH = sql.data.Tables(0).Rows(0);
            // Hidden first so a reload whose Visible_KM is no longer "1" hides the promotions
            // again; the list is bound only when the flag is "1".
            stackKM.IsVisible = false;
            if (drPH["Visible_KM"].ToString() == "1")
            {
                stackKM.IsVisible = true;
                lsDataKM.ItemsSource = sql.data.Tables(3);
            }
            slideBanner.ItemsSource = sql.data.Tables(1);
            BindingContext = drPH;
            // default(DateTime) formats as "01010001" (1 Jan of year 1), so an unset date falls
            // back to today.
            if (ngay_di.ToString("ddMMyyyy") == "01010001")
            {
                txtNgay_di.Value = DateTime.Now;
            }
            else
            {
                txtNgay_di.Value = ngay_di;
            }
            if (ngay_ve.ToString("ddMMyyyy") == "01010001")
            {
                txtNgay_ve.Value = DateTime.Now;
            }
            else
            {
                txtNgay_ve.Value = ngay_ve;
            }
            // Each load resets the form to one-way mode and hides the return-date row, even if
            // round trip was chosen before.
            V_cbb1chieu(null, null);
            urlimage.Source = drPH["UrlImage"].ToString();
        }

        private void V_Addhandler()
        {
            // Each option's button and its caption label go to the same handler, as do the text
            // and icon of each place field.
            cbb1chieu.Clicked += V_cbb1chieu;
            cbbkhuhoi.Clicked += V_cbbkhuhoi;
            lbl1chieu.Clicked += V_cbb1chieu;
            lblkhuhoi.Clicked += V_cbbkhuhoi;


            cmdDoiChieu.Clicked += V_DoiChieu;
            txtdiem_bd.Clicked += V_DiemBatDau;
            diem_bd.Clicked += V_DiemBatDau;
            txtDiem_kt.Clicked += V_DiemKetThuc;
            diem_kt.Clicked += V_DiemKetThuc;
            cmdtimkiem.Clicked += V_cmdtimkiem;

            lsCommand.ItemTapped += V_lsCommand;
            lsDatatuyenphobien.ItemTapped += V_lsDatatuyenphobien;

            cmdCart.Clicked += V_Cart;
            cmdMsg.Clicked += V_Msg;
            // Copies picker changes into ngay_di and ngay_ve so V_LoadData can restore them.
            txtNgay_di.ValueChange += V_NgayDi;
            txtNgay_ve.ValueChange += V_NgayVe;

            framImg.Clicked += V_UserImgClicked;
            lsDataKM.ItemTapped += V_CTKhuyenMai;
        }

        private async void V_CTKhuyenMai(object sender, ItemTappedEventArgs e)
        {
            RenrelorDataRow dr = (RenrelorDataRow)e.ItemData;
            var Page_Name = dr["Page_Name"].ToString();
            var CP_Name = dr["CP_Name"].ToString();
            var StrParameter = dr["StrParameter"].ToString();
            // Opens the form named by the row's Page_Name with its procedure and parameters; the
            // list is then blocked for 3 s against repeated taps.
            RenrelorSmodb.CallForm(Page_Name, CP_Name, StrParameter)    ;
            lsDataKM.IsEnabled = false;
            await Task.Delay(3000);
            lsDataKM.IsEnabled = true;
        }

        private async void V_UserImgClicked(RenrelorFram sender, EventArgs e)
        {
            InfoDetail dialog = new InfoDetail();
            // The cast throws InvalidCastException if MainPage is not a ContentPage; the same
            // holds for every dialog shown here.
            dialog.Show((ContentPage)Application.Current.MainPage);
            framImg.IsEnabled = false;
            await Task.Delay(3000);
            framImg.IsEnabled = true;
        }

        private void V_NgayVe(object sender)
        {    
            ngay_ve = txtNgay_ve.Value;
        }

        private void V_NgayDi(object sender)
        {
            ngay_di = txtNgay_di.Value;
        }
        
        private async void V_Msg(RenrelorLabel sender, EventArgs e)
        {
            FrmThongBao dialog = new FrmThongBao();
            dialog.Procedure = "";
            dialog.Show((ContentPage)Application.Current.MainPage);
            cmdMsg.IsEnabled = false;
            await Task.Delay(3000);
            cmdMsg.IsEnabled = true;
        }

        private async void V_Cart(RenrelorLabel sender, EventArgs e)
        {
            FrmThanhToan dialog = new FrmThanhToan();
            // The payment form loads its data before it is shown.
            dialog.V_LoadData();
            dialog.Show((ContentPage)Application.Current.MainPage);
            cmdCart.IsEnabled = false;
            await Task.Delay(3000);
            cmdCart.IsEnabled = true;
        }

        private async void V_lsCommand(object sender, ItemTappedEventArgs e)
        {
            RenrelorDataRow dr = (RenrelorDataRow)e.ItemData;
            // The tapped row itself describes the form to open.
            RenrelorSmodb.CallForm(dr);
            lsCommand.IsEnabled = false;
            await Task.Delay(3000);
            lsCommand.IsEnabled = true;
        }

        private async void V_lsDatatuyenphobien(object sender, ItemTappedEventArgs e)
        {        
            RenrelorDataRow dr = (RenrelorDataRow)e.ItemData;
            RenrelorSmodb.CallForm(dr);
            lsDatatuyenphobien.IsEnabled = false;
            await Task.Delay(3000);
            lsDatatuyenphobien.IsEnabled = true;
        }


        private async void V_DiemKetThuc(RenrelorLabel sender, EventArgs e)
        {
            ChonDiaDiem frm = new ChonDiaDiem();
            frm.chieuDi = "DEN";
            frm.Show((ContentPage)Application.Current.MainPage);
            // The code is cleared before the picker closes, so closing without a choice leaves
            // ma_den empty while the old place name stays, and the search then geocodes that name.
            ma_den = "";
            // Subscribed after Show; a null ItemSelect means the picker closed without a
            // selection.
            frm.CloseEvent += (_sender) => { 
                if (frm.ItemSelect == null)
                    return;
                txtDiem_kt.Text = frm.ItemSelect["Ten_DD"].ToString();
                ma_den = frm.ItemSelect["ma_DD"].ToString();
            };

            txtDiem_kt.IsEnabled = false;
            await Task.Delay(3000);
            txtDiem_kt.IsEnabled = true;

        }

        private async void V_DiemBatDau(RenrelorLabel sender, EventArgs e)
        {
            ChonDiaDiem frm = new ChonDiaDiem();
            frm.chieuDi = "DI";
            frm.Show((ContentPage)Application.Current.MainPage);
            ma_di = "";
            // Same flow as the destination picker, filling txtdiem_bd and ma_di.
            frm.CloseEvent += (_sender) => { 
                if (frm.ItemSelect == null)
                    return;
                txtdiem_bd.Text = frm.ItemSelect["Ten_DD"].ToString();
                ma_di = frm.ItemSelect["Ma_DD"].ToString();
            };

            txtdiem_bd.IsEnabled = false;
            await Task.Delay(3000);
            txtdiem_bd.IsEnabled = true;
                        
        }

        private void V_DoiChieu(RenrelorLabel sender, EventArgs e)
        {
            // The old departure text is saved before it is overwritten so the two fields can be
            // swapped.
            var _bd = txtdiem_bd.Text;

            // Each placeholder maps to the other side's placeholder, e.g. departure "A" with
            // destination "Chọn điểm đến" becomes departure "Điểm khởi hành" and destination "A";
            // comparisons ignore case.
            if (txtDiem_kt.Text.ToUpper() == "Chọn điểm đến".ToUpper())
            {
                txtdiem_bd.Text = "Điểm khởi hành";
            }
            else
            {
                txtdiem_bd.Text = txtDiem_kt.Text;
            }

            if (_bd.ToUpper() == "Điểm khởi hành".ToUpper())
            {
                txtDiem_kt.Text = "Chọn điểm đến";
            }
            else
            {
                txtDiem_kt.Text = _bd;
            }

            // Codes are swapped too, so each code stays with its place name.
            var ma_den_tmp = ma_den;
            ma_den = ma_di;
            ma_di = ma_den_tmp;
        }


        private void V_cbbkhuhoi(RenrelorLabel sender, EventArgs e)
        {
            // strValue "1" marks the selected mode; the search reads cbbkhuhoi.strValue as the
            // round-trip flag. The selected option turns orange, the other white, and captions
            // copy their button's colour.
            cbb1chieu.strValue = "0";
            cbbkhuhoi.strValue = "1";
            cbb1chieu.TextColor = Color.White;
            cbbkhuhoi.TextColor = Color.FromHex("#D75300");
            lbl1chieu.TextColor = cbb1chieu.TextColor;
            lblkhuhoi.TextColor = cbbkhuhoi.TextColor;
            stackKhuhoi.IsVisible = true;
        }

        private void V_cbb1chieu(RenrelorLabel sender, EventArgs e)
        {
            cbb1chieu.strValue = "1";
            cbbkhuhoi.strValue = "0";
            cbbkhuhoi.TextColor = Color.White;
            cbb1chieu.TextColor = Color.FromHex("#D75300");
            lbl1chieu.TextColor = cbb1chieu.TextColor;
            lblkhuhoi.TextColor = cbbkhuhoi.TextColor;
            stackKhuhoi.IsVisible = false;
        }








        private void V_Hang(RenrelorFram sender, EventArgs e)
        {
            // Opens the rank detail form for the current unit and user.
            RenrelorSmodb.CallForm("User_CTHang", "CP_Mobi_LoadHangKH", user.Ma_Dvcs + "#" + user.UserName);
        }

        private async void V_ToWebsite(RenrelorFram sender, EventArgs e)
        {
            string url = drPH["Website"].ToString();

            // An empty Website value opens nothing.
            if (url == "")
                return;
            await Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
        }


        private async void V_cmdtimkiem(object sender, EventArgs e)
        {


            // Empty text and placeholder text both count as a missing place; checks run departure
            // first, then destination, then dates.
            if (string.IsNullOrEmpty(txtdiem_bd.Text))
            {
                Msgbox("Bạn chưa nhập điểm xuất phát");
                return;
            }

            if (txtdiem_bd.Text.ToUpper() == "Điểm khởi hành".ToUpper())
            {
                Msgbox("Bạn chưa nhập điểm xuất phát");
                return;
            }

            if (string.IsNullOrEmpty(txtDiem_kt.Text))
            {
                Msgbox("Bạn chưa nhập điểm đến");
                return;
            }
            if (txtDiem_kt.Text.ToUpper() == "Chọn điểm đến".ToUpper())
            {
                Msgbox("Bạn chưa nhập điểm đến");
                return;
            }

            // Dates are compared only in round-trip mode, and a return on the same day passes.
            if (cbbkhuhoi.strValue == "1" && txtNgay_ve.Value < txtNgay_di.Value)
            {
                Msgbox("Ngày về phải lớn hơn hoặc bằng ngày đi");
                return;
            }

            double LastDi = 0;
            double LongDi = 0;
            double LastDen = 0;
            double LongDen = 0;

            // Coordinates are looked up only when no code was picked; the first and second list
            // values are used, and a null result leaves both at 0.
            if (string.IsNullOrEmpty(ma_di))
            {
                List<double> diTmp = await this.RenrelorSmodb.getLocationsAsync(txtdiem_bd.Text);
                if (diTmp != null)
                {
                    LastDi = diTmp[0];
                    LongDi = diTmp[1];
                }

            }
            if (string.IsNullOrEmpty(ma_den))
            {
                List<double> denTmp = await this.RenrelorSmodb.getLocationsAsync(txtDiem_kt.Text);
                if (denTmp != null)
                {
                    LastDen = denTmp[0];
                    LongDen = denTmp[1];
                }

            }

            // en-GB formats doubles with '.' as the decimal separator whatever the device culture
            // is, so the parameter string stays parseable.
            var culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-GB");

            // Fields in order: an empty leading field, departure name and two coordinates,
            // destination name and two coordinates, both codes, both dates as yyyyMMdd, the
            // round-trip flag, a literal "A", unit and user; the return date is sent even for
            // one-way trips.
            this.RenrelorSmodb.CallForm("LoTrinh", "CP_Mobi_VTHK_DsChuyen", "#" + 
                txtdiem_bd.Text + "#" + LastDi.ToString(culture) + "#" + LongDi.ToString(culture) + "#" +
                txtDiem_kt.Text + "#" + LastDen.ToString(culture) + "#" + LongDen.ToString(culture) + "#" +
                ma_di.ToString() + "#" + ma_den.ToString() + "#"
                + txtNgay_di.Value.ToString("yyyyMMdd") + "#" + txtNgay_ve.Value.ToString("yyyyMMdd") + "#" + cbbkhuhoi.strValue + "#A#" +
                user.Ma_Dvcs + "#" + user.UserName);

            // The button is disabled only after the form call, for 3 s.
            cmdtimkiem.IsEnabled = false;
            await Task.Delay(3000);
            cmdtimkiem.IsEnabled = true;

        }


    }
}
