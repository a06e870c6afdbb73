/*
 * Builds the signed-in user's account screen. A stored procedure is called with the unit code and
 * user name, and its five result tables fill the name, phone and photo, two link lists, a ratings
 * list, a rank progress bar and the promo-code count. Click and tap handlers then open detail
 * popups, open links in the browser, filter the ratings through a popup, or log out or delete the
 * account. Those last two replace the app's main page with the login page. The tabIndex value is
 * set to 1 before leaving for rating forms, so the next instance opens on tab 1.
 */
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Syncfusion.DataSource.Extensions;
using Syncfusion.XForms.TabView;

namespace framewordv2.View.ContentView.TaiKhoan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cvTaiKhoan : RenrelorContentView
    {
        /// <summary>
        /// Holds the info link list; its row count also sets the height of frmUser1.
        /// </summary>
        private RenrelorDataTable dtInfoHSHV;
        private RenrelorDataTable dtSupport;
        private RenrelorDataTable dtDanhGia;
        /// <summary>
        /// Holds the categories offered by the ratings filter popup.
        /// </summary>
        private RenrelorDataTable dtDmFilterKM;
        /// <summary>
        /// Holds the single user row that the labels, the progress bar and the XAML bindings read
        /// from.
        /// </summary>
        public RenrelorDataRow dr;

        public cvTaiKhoan()
        {
            this.InitializeComponent();
            // V_LoadData is async void and is not awaited, so the handlers below are attached
            // without waiting for the data.
            this.V_LoadData();
            this.V_AddHandle();
            if(tabIndex == 1)
            {
                TableMain.SelectedIndex = 1;
            }
            // Reset so later instances start on the first tab unless a handler sets it to 1 again.
            tabIndex = 0;
        }
        public override async void V_LoadData()
        {
            base.V_LoadData();
            //Gọi store lên lấy dữ liệu
            ReturnData dataUser = await RenrelorSmlib.SQLExecute("CP_Mobi_GetDataUser", user.Ma_Dvcs + "#" + user.UserName, false);
            // On a failed check the screen is left unfilled and the table fields stay unset.
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(dataUser))
            {
                return;
            }

            // data dr All Info User
            // data dtDanhGia Đánh giá
            dr = dataUser.data.Tables(0).Rows(0);
            dtInfoHSHV = dataUser.data.Tables(1);
            dtSupport = dataUser.data.Tables(2);
            dtDanhGia = dataUser.data.Tables(3);
            dtDmFilterKM = dataUser.data.Tables(4);

            //Thực hiện load dữ liệu lên màn hình.
            Ten_KH.Text = dr["Ten_KH"].ToString();
            txtcomment.Text = dr["Dien_Thoai"].ToString();
            urmimage.Source = dr["UrlImage"].ToString();
            DataInfoHSHV.ItemsSource = dtInfoHSHV;
            DataSupport.ItemsSource = dtSupport;
            this.BindingContext = dr;
            // Each row gets 40 units of height, so 3 rows give 120.
            frmUser1.HeightRequest = dtInfoHSHV.Count * 40;
            frmUser2.HeightRequest = dtSupport.Count * 40;

            double diem_hang_hien_tai = Convert.ToDouble(dr["Diem_XetHang"]);
            // The target is the points still needed plus the current points. For example, current
            // 300 and next 200 give a target of 500, so progress is 300/500*100 = 60.
            double diem_hang_can_dat = Convert.ToDouble(dr["Diem_Hang_Tiep_Theo"]) + Convert.ToDouble(dr["Diem_XetHang"]);
            progressPer.Progress      = (diem_hang_hien_tai / diem_hang_can_dat)*100;

            lsDataDG.ItemsSource = dtDanhGia;

            //Set số lượng mã khuyến mãi
            sl_ma_km.Text = dr["StrSL_Ma_Khuyen_Mai"].ToString();
        }

        private void V_AddHandle()
        {
            this.cmdInfoDetail.Clicked += V_InfoDetail;
            this.iconInfoDetail.Clicked += V_IconInfoDetail;
            this.cmdHang.Clicked += this.V_CTHang;
            this.cmdKM.Clicked += this.V_KhuyenMai;
            // Both link lists share one handler, which reads the URL from the tapped row.
            this.DataSupport.ItemTapped += V_ToLink;
            this.DataInfoHSHV.ItemTapped += V_ToLink;
            this.cmdLogout.Clicked += V_cmdLogout;
            this.lsDataDG.ItemTapped += V_ItemTappedDG;
            this.cmdFilter.Clicked += V_FilterDanhGia;
            this.cmdDelete.Clicked += V_Delete;
        }

        private void V_FilterDanhGia(RenrelorLabel sender, EventArgs e)
        {
            RenrelorPopup pl = new RenrelorPopup();
            var cvFilter = new cvFilterDanhGia();
            cvFilter.dtFilterDG = dtDmFilterKM;
            // The last chosen filter code is passed in so the popup reopens with it.
            cvFilter.ma_danh_gia = ma_danh_gia;
            cvFilter.V_Load();
            cvFilter.thisParent = pl;
            pl.ContentView = cvFilter;
            pl.ShowBotton(false, "Lọc kết quả");
            pl.Closed += (se, i) =>
            {
                // Funtion Lọc dữ liệu
                if (!cvFilter.isSaveOk)
                {
                    return;
                }
                var dtfilter = new RenrelorDataTable();
                ma_danh_gia = cvFilter.ma_danh_gia;
                // Code "00" shows every rating again.
                if(cvFilter.ma_danh_gia == "00")
                {
                    lsDataDG.ItemsSource = dtDanhGia;
                    return;
                }
                // Matching rows are copied into a new table, so dtDanhGia stays complete and each
                // later filter starts from the full list.
                foreach (var x in dtDanhGia.Select($"Ma_Danh_Gia ='" +cvFilter.ma_danh_gia + "'"))
                {
                    dtfilter.Add(x);
                }
                lsDataDG.ItemsSource = dtfilter;
            };
        }

        private void V_ItemTappedDG(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Set before leaving so the next cvTaiKhoan opens on tab 1.
            tabIndex = 1;
            this.RenrelorSmodb.CallForm((RenrelorDataRow)e.ItemData);
            is_Load = false;
        }

        private void V_Delete(RenrelorLabel sender, EventArgs e)
        {
            // The delete request is sent from the msgbox callback, not at the click itself.
            msgbox("Bạn có chắc chắn muốn xóa tài khoản?", "Chấp nhận", "Hủy", async (sendi, ei) =>
            {

            ReturnData returnDataSave = await RenrelorSmlib.SQLExecute("CP_Mobi_User_Delete", user.Ma_Dvcs + "#" + user.UserName, false);
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(returnDataSave))
            {
                return;
            }
            var dataInfo = returnDataSave.data.Tables(0).Rows(0);
            this.RenrelorSmodb.PopupNotifiStatus( returnDataSave.data.Tables(0));
            // Status "N", in any letter case, keeps the user here. Any other status returns to the
            // login page.
            if(dataInfo["Status"].ToString().ToUpper() != "N")
            {
                Application.Current.MainPage = new RenrelorLogin();
            }
            },null);
        }
        private async void V_cmdLogout(RenrelorLabel sender, EventArgs e)
        {
            #pragma warning disable CS4014
            // The session token is sent along with the unit code and user name. The login page is
            // shown only after the result passes the check.
            ReturnData returnData = await RenrelorSmlib.SQLExecute("CP_MobiSysLogOut", user.strTokenId + "#" + user.Ma_Dvcs + "#" + user.UserName);
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(returnData))
            {
                return;
            }
            Application.Current.MainPage = new RenrelorLogin();
        }
        private async void V_ToLink(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            string link = ((RenrelorDataRow)e.ItemData)["CP_Name"].ToString();
            // An empty CP_Name means the row has no link, so nothing opens.
            if (link == "")
            {
                return;
            }
            await Browser.OpenAsync(link, BrowserLaunchMode.SystemPreferred);
        }

        private void V_InfoDetail(RenrelorFram sender, EventArgs e)
        {          
            var d = new InfoDetail();
            // The main page is cast to ContentPage to host the popup. The icon handler below opens
            // the same popup.
            d.Show((ContentPage)Application.Current.MainPage);     
        }

        private void V_IconInfoDetail(RenrelorLabel sender, EventArgs e)
        {
            var d = new InfoDetail();
            d.Show((ContentPage)Application.Current.MainPage);
        }
        private async void V_TinTuc(RenrelorFram sender, EventArgs e)
        {
            // The link comes from the user row rather than from a tapped list item.
            string link = dr["CP_Name_KM_TinTuc"].ToString();
            if (link == "")
            {
                return;
            }
            await Browser.OpenAsync(link, BrowserLaunchMode.SystemPreferred);
        }


        private void V_CTHang(RenrelorFram sender, EventArgs e)
        {
            // Opens the "User_CTHang" form, which loads its data through the named procedure with
            // the same unit#user parameter.
            this.RenrelorSmodb.CallForm("User_CTHang", "CP_Mobi_LoadHangKH", user.Ma_Dvcs + "#" + user.UserName);
        }

        private void V_KhuyenMai(RenrelorFram sender, EventArgs e)
        {
            var d = new ListKhuyenMai();
            d.Show((ContentPage)Application.Current.MainPage);
        }

        private void V_DanhGia(RenrelorFram sender, EventArgs e)
        {
            // As with a tapped rating, the next instance opens on tab 1.
            tabIndex = 1;
            var d = new TaiKhoan_DanhGiaAdd();
            d.Show((ContentPage)Application.Current.MainPage);
        }

        private void RenrelorImage_Clicked1(RenrelorImage sender, EventArgs e)
        {
            // The tapped image's BindingContext is the list row, and each of the five handlers
            // reads its own url_nameN column from it.
            RenrelorDataRow dataRow = (RenrelorDataRow)sender.BindingContext;
            this.RenrelorSmodb.V_ShowImage((string)dataRow["url_name1"]);
        }

        private void RenrelorImage_Clicked2(RenrelorImage sender, EventArgs e)
        {
            RenrelorDataRow dataRow = (RenrelorDataRow)sender.BindingContext;
            this.RenrelorSmodb.V_ShowImage((string)dataRow["url_name2"]);
        }

        private void RenrelorImage_Clicked3(RenrelorImage sender, EventArgs e)
        {
            RenrelorDataRow dataRow = (RenrelorDataRow)sender.BindingContext;
            this.RenrelorSmodb.V_ShowImage((string)dataRow["url_name3"]);
        }

        private void RenrelorImage_Clicked4(RenrelorImage sender, EventArgs e)
        {
            RenrelorDataRow dataRow = (RenrelorDataRow)sender.BindingContext;
            this.RenrelorSmodb.V_ShowImage((string)dataRow["url_name4"]);
        }

        private void RenrelorImage_Clicked5(RenrelorImage sender, EventArgs e)
        {
            RenrelorDataRow dataRow = (RenrelorDataRow)sender.BindingContext;
            this.RenrelorSmodb.V_ShowImage((string)dataRow["url_name5"]);
        }
    }
}
