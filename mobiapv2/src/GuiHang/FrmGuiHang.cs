/*
 * Shows a form for sending goods. It loads a header row and lookup tables with one
 * stored-procedure call and binds the header row to the page, and the user fills in pickup and
 * delivery points, goods type, dimensions and weights. drPh is the shared state: each handler
 * writes into it and calls RefreshData. The price-quote and save calls turn it into XML and join
 * it with the unit code and user name by "#". Handlers are wired in the constructor, but drPh and
 * the lookups are set only in V_LoadFrom, so any handler that touches drPh needs a finished load.
 */
using framewordv2;
using mobiapv2.View.Customer.GuiHang.ContentView;
using Syncfusion.SfNumericTextBox.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.PopupLayout;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mobiapv2.View.Customer.GuiHang
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmGuiHang : RenrelorForm
    {
        /// <summary>
        /// Header row from table 1 of the load result, used as BindingContext and as the payload
        /// for quoting and saving; it stays null if the load check fails.
        /// </summary>
        RenrelorDataRow drPh;
        /// <summary>
        /// Lookup tables taken from tables 2, 3 and 4 of the same load result; dtDieuKhoan is
        /// handed to the terms popup.
        /// </summary>
        RenrelorDataTable dtDmMaGD;
        RenrelorDataTable dtDmLoaiHH;
        RenrelorDataTable dtDieuKhoan;
        /// <summary>
        /// Only V_Close uses this instance; the terms and detail popups are separate local
        /// instances.
        /// </summary>
        RenrelorPopup popup = new RenrelorPopup();
        public FrmGuiHang()
        {
            InitializeComponent();
            AddBarControl("Gửi hàng hóa", false, false);
            // Wiring happens before any data exists, so events raised before V_LoadFrom finishes
            // would see a null drPh.
            V_AddHandle();
        }
        protected async override void V_LoadFrom()
        {
            base.V_LoadFrom();
            // Result layout: table 0 banner items, table 1 header row, table 2 transaction codes,
            // table 3 goods types, table 4 terms.
            ReturnData returnData = await RenrelorSmlib.SQLExecute(cp_name, strParameter);
            // On a failed check nothing below runs, so lookups, banner and binding stay unset.
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(returnData)) { return; }
            drPh = returnData.data.Tables(1).Rows(0);
            dtDmMaGD = returnData.data.Tables(2);
            dtDmLoaiHH = returnData.data.Tables(3);
            dtDieuKhoan = returnData.data.Tables(4);
            //Btn
            Ma_GD.Field_Name = "Ma_GD";
            Ma_GD.Field_Display = "Ten_GD";
            Ma_GD.DtLookup = dtDmMaGD;

            Ma_LoaiHH.Field_Name = "Ma_LoaiHH";
            Ma_LoaiHH.Field_Display = "Ten_LoaiHH";
            Ma_LoaiHH.DtLookup = dtDmLoaiHH;
            //Text default
            txtdiemnhan.Text = "Điểm nhận hàng";
            txtdiemgui.Text = "Điểm gửi hàng";
            // Send stays grey until the terms checkbox is ticked (see V_Check).
            cmdGui.BackgroundColor = Color.FromHex("#EAEAEA");
            slideBanner.ItemsSource = returnData.data.Tables(0);
            // Binding is set last, after drPh has been assigned.
            BindingContext = drPh;
        }
        private void V_AddHandle()
        {
            //Điểm gửi hàng
            txtdiemgui.Clicked += V_DiemBatDau;
            diem_gui.Clicked += V_DiemBatDau;
            //Điểm nhận hàng 
            txtdiemnhan.Clicked += V_DiemNhan;
            diem_nhan.Clicked += V_DiemNhan;
            //btn gửi
            cmdGui.Clicked += V_GuiYeuCau;
            //đổi chiều điểm gửi - nhận
            cmdDoiChieu.Clicked += V_cmdDoiChieu;
            //Tính giá cước
            Chieu_Dai.Unfocused += V_TinhGiaCuoc;
            Chieu_Rong.Unfocused += V_TinhGiaCuoc;
            Chieu_Cao.Unfocused += V_TinhGiaCuoc;
            Khoi_luong.Unfocused += V_TinhGiaCuoc;
            //giá cước detail popup + Callapse
            frmDetail.Clicked += V_Detail;

            //check điều khoản
            cmdCheck.StateChanged += V_Check;
            cmdDieuKhoan.Clicked += V_DieuKhoanClicked;
            //tính lại khối lượng
            Khoi_luong_Thuc.Unfocused += V_Khoi_luongTinhCuoc;
            Khoi_luong_Thuc.Unfocused += V_TinhGiaCuoc;
            //check điều kiên
            Ma_LoaiHH.ValueChange += V_Ma_LoaiHH;

            //set mặc định mô tả
            mo_ta.Focused += V_MoTa_Focused;
            mo_ta.Unfocused += V_MoTa_Unfocused;
        }

        #region Chi tiết kiện hàng
        //Mặc định text
        private void V_MoTa_Unfocused(object sender, FocusEventArgs e)
        {
            // Drawing the placeholder back into drPh means Mo_ta holds it until V_GuiYeuCau blanks
            // it before saving.
            if (string.IsNullOrEmpty(mo_ta.Text))
            {
                mo_ta.Text = "Nhập nội dung mô tả";
            }
            drPh["Mo_ta"] = mo_ta.Text;
            drPh.RefreshData();
        }

        private void V_MoTa_Focused(object sender, FocusEventArgs e)
        {
            // Clears only the exact placeholder, so real text the user typed is kept on focus.
            if (mo_ta.Text == "Nhập nội dung mô tả")
            {
                mo_ta.Text = "";
            }
            drPh["Mo_ta"] = mo_ta.Text;
            drPh.RefreshData();
        }        
        //Kiểm tra điều kiện
        private async void V_Ma_LoaiHH(RenrelorButtonLookup _thiDg, RenrelorDataRow item, RenrelorDataRow senderObject)
        {
            //set null
            Chieu_Dai.Value = 0;
            Chieu_Rong.Value = 0 ;
            Chieu_Cao.Value = 0 ;
            Khoi_luong.Value = 0 ;
            Khoi_luong_Thuc.Value = 0 ;
            Khoi_luongTinhCuoc.Value = 0 ;
            So_kien.Value = 0;
            Gia_Tri_Hang.Value= 0;
            Gia_Cuoc.Text = "";
            // Parameters are "#"-joined in the order goods type code, unit code, user name.
            ReturnData returnData = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHH_CheckLoaiHang", Ma_LoaiHH.Value + "#" + user.Ma_Dvcs + "#" + user.UserName);
            if(!await RenrelorSmodb.V_CheckDataReturnAsync(returnData)) { return; }
            var dr = returnData.data.Tables(0).Rows(0);
            // Only the string "1" enables a field; any other value, including an empty one,
            // disables it and greys its frame.
            if (dr["EnableChieu_Dai"].ToString() == "1")
            {
                Chieu_Dai.IsEnabled = true;
                frameChieu_Dai.BackgroundColor = Color.White;
            }
            else
            {
                Chieu_Dai.IsEnabled = false;
                frameChieu_Dai.BackgroundColor = Color.FromHex("#EAEAEA");
            }
            if (dr["EnableChieu_Rong"].ToString() == "1")
            {
                Chieu_Rong.IsEnabled = true;
                frameChieu_Rong.BackgroundColor = Color.White;
            }
            else
            {
                Chieu_Rong.IsEnabled = false;
                frameChieu_Rong.BackgroundColor = Color.FromHex("#EAEAEA");
            }
            if (dr["EnableChieu_Cao"].ToString() == "1")
            {
                Chieu_Cao.IsEnabled = true;
                frameChieu_Cao.BackgroundColor = Color.White;
            }
            else
            {
                Chieu_Cao.IsEnabled = false;
                frameChieu_Cao.BackgroundColor = Color.FromHex("#EAEAEA");
            }
            // This flag controls the converted-weight field Khoi_luong; the actual weight and
            // package count are never disabled here.
            if (dr["EnableKhoi_Luong_QD"].ToString() == "1")
            {
                Khoi_luong.IsEnabled = true;
                frameKhoi_luong.BackgroundColor = Color.White;
            }
            else
            {
                Khoi_luong.IsEnabled = false;
                frameKhoi_luong.BackgroundColor = Color.FromHex("#EAEAEA");
            }
            if (dr["EnableGia_Tri_Hang"].ToString() == "1")
            {
                Gia_Tri_Hang.IsEnabled = true;
                frameGia_Tri_Hang.BackgroundColor = Color.White;
            }
            else
            {
                Gia_Tri_Hang.IsEnabled = false;
                frameGia_Tri_Hang.BackgroundColor = Color.FromHex("#EAEAEA");
            }
        }

        private void V_Khoi_luongTinhCuoc(object sender, FocusEventArgs e)
        {
            // The chargeable weight is the larger of the converted and the actual weight. Both are
            // compared as decimals, so 5.7 against 5.2 is greater, and the converted 5.7 is
            // kept.
            if (Convert.ToDouble(Khoi_luong.Value) > Convert.ToDouble(Khoi_luong_Thuc.Value))
            {
                Khoi_luongTinhCuoc.Value = Khoi_luong.Value;
            }
            else
            {
                // Equal weights fall here, so a 5 against 5 tie takes the actual weight.
                Khoi_luongTinhCuoc.Value = Khoi_luong_Thuc.Value;
            }
        }

        //Điều khoản dịch vụ
        private void V_DieuKhoanClicked(RenrelorLabel sender, EventArgs e)
        {
            RenrelorPopup popup = new RenrelorPopup();
            cvDieuKhoan cv = new cvDieuKhoan();
            cv.dtDieuKhoan = dtDieuKhoan;
            // dtDieuKhoan must be assigned before V_LoadData, which is called on it right away.
            cv.V_LoadData();
            cv.thisParent = popup;
            popup.ContentView = cv;
            popup.ShowBotton(false, "Lọc kết quả");
            popup.Closed += (sedi, ei) => {
               
            };
        }
        //check btn gửi
        private void V_Check(object sender, StateChangedEventArgs e)
        {
            // Only an explicit false disables sending; any other checkbox state enables it and
            // turns it orange.
            if (cmdCheck.IsChecked == false)
            {
                cmdGui.IsEnabled = false;
                cmdGui.BackgroundColor = Color.FromHex("#EAEAEA");
            }
            else
            {
                cmdGui.IsEnabled = true; 
                cmdGui.BackgroundColor = Color.FromHex("#D75300");
            }
        }
        //Chọn điểm gửi hàng
        private void V_DiemBatDau(RenrelorLabel sender, EventArgs e)
        {
            // "DI" asks the place picker for a pickup point; V_DiemNhan passes "DEN" for delivery.
            framewordv2.View.ChonDiaDiem frm = new framewordv2.View.ChonDiaDiem() { chieuDi = "DI", loaiDichVu = "HangHoa" };
            frm.Show((ContentPage)Application.Current.MainPage, null);
            // Selection is read only when the picker closes; a null ItemSelect means nothing was
            // chosen and drPh is left unchanged.
            frm.CloseEvent += (_sender) =>
            {
                if (frm.ItemSelect == null) { return; }
                // Only the place name Ten_DD is kept, and the label is refreshed from the row so
                // both show the same text.
                drPh["dia_chi_gui"] = frm.ItemSelect["Ten_DD"].ToString();
                drPh.RefreshData();
                txtdiemgui.Text = drPh["dia_chi_gui"].ToString();
            };
        }
        //Chọn điểm nhận hàng
        private void V_DiemNhan(RenrelorLabel sender, EventArgs e)
        {
            framewordv2.View.ChonDiaDiem frm = new framewordv2.View.ChonDiaDiem() { chieuDi = "DEN", loaiDichVu = "HangHoa" };
            frm.Show((ContentPage)Application.Current.MainPage, null);
            frm.CloseEvent += (_sender) =>
            {
                if (frm.ItemSelect == null) { return; }
                drPh["dia_chi_nhan"] = frm.ItemSelect["Ten_DD"].ToString();
                drPh.RefreshData();
                txtdiemnhan.Text = drPh["dia_chi_nhan"].ToString();
            };
        }
        //Chi tiết kiện hàng
        private async void V_Detail(RenrelorFram sender, EventArgs e)
        {
            RenrelorPopup popup = new RenrelorPopup();

            // Detail text depends on the selected goods type; only the first row's Tieu_De and
            // Noi_dung are shown.
            ReturnData returnData = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHH_InfoGuiHang", Ma_LoaiHH.Value + "#" + user.Ma_Dvcs + "#" + user.UserName);
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(returnData)) { return; }
            string TieuDe = returnData.data.Tables(0).Rows(0)["Tieu_De"].ToString();
            string NoiDung = returnData.data.Tables(0).Rows(0)["Noi_dung"].ToString();

            StackLayout stackLayout = new StackLayout() { Padding = 16 };
            RenrelorLabel lblTieuDe = new RenrelorLabel() { Text = TieuDe, HorizontalTextAlignment = TextAlignment.Center,FontFamily="VNP_Bold" };
            RenrelorLabel lblNoiDung = new RenrelorLabel() { Text = NoiDung, HorizontalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.WordWrap };
            stackLayout.Children.Add(lblTieuDe);
            stackLayout.Children.Add(lblNoiDung);
            popup.ContentView = stackLayout;
            // Leaves 16 units each side, e.g. a 400-wide page gives a 368-wide popup.
            popup.PopupView.WidthRequest = Application.Current.MainPage.Width - 32;
            popup.Show(false);
        }
        #endregion
        //Tính toán giá cước
        private void V_TinhGiaCuoc(object sender, FocusEventArgs e)
        {
            // This runs when any dimension or weight field loses focus; leaving the actual weight
            // recomputes the chargeable weight first, then requotes.
            V_GiaCuoc();
        }
        //đổi chiều điểm gửi - điểm nhận
        private void V_cmdDoiChieu(RenrelorLabel sender, EventArgs e)
        {
            // Swapped through a temporary; the labels are swapped separately, so unchosen
            // placeholders swap along with real addresses.
            string diaChiGui = drPh["dia_chi_gui"].ToString();
            drPh["dia_chi_gui"] = drPh["dia_chi_nhan"].ToString();
            drPh["dia_chi_nhan"] = diaChiGui;
            drPh.RefreshData();
            string textGui = txtdiemgui.Text;
            txtdiemgui.Text = txtdiemnhan.Text;
            txtdiemnhan.Text = textGui;
        }
        
        /// <summary>
        /// Sends the whole header row as XML under VTHH_YcGuiHang and copies the first returned row
        /// back into drPh. Being async void, overlapping quotes from quick focus changes each write
        /// back in the order their replies arrive.
        /// </summary>
        private async void V_GiaCuoc()
        {
            string strSave = RenrelorSmodb.ConvertdataToXm(drPh, "VTHH_YcGuiHang");
            ReturnData returnData = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHH_GetGiaCuoc", strSave + "#" + user.Ma_Dvcs + "#" + user.UserName);
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(returnData)) { return; }
            var dr = returnData.data.Tables(0).Rows(0);
            RenrelorSmodb.V_UpdateRowToRow(dr, drPh);
            drPh.RefreshData();
        }
        /// <summary>
        /// Sử lý gửi hàng
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void V_GuiYeuCau(object sender, EventArgs e)
        {
            // Label text overrides whatever drPh held, so the saved addresses are exactly what the
            // labels show.
            drPh["dia_chi_gui"] = txtdiemgui.Text;
            drPh["dia_chi_nhan"] = txtdiemnhan.Text;
            // A description left at the placeholder is saved as empty.
            if (mo_ta.Text == "Nhập nội dung mô tả")
            {
                drPh["Mo_ta"] = "";
            }
            drPh.RefreshData();
            string strSave = RenrelorSmodb.ConvertdataToXm(drPh, "VTHH_YcGuiHang");
            ReturnData returnDataSave = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHH_GuiHang_Save", strSave + "#" + user.Ma_Dvcs+ "#" + user.UserName);
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(returnDataSave)) { return; }
            // The callback receives the user's answer to the status popup; only a true answer
            // reloads the form.
            RenrelorSmodb.PopupNotifiStatus(returnDataSave.data.Tables(0), async (isTrue, ei) =>
            {
                if ((bool)isTrue)
                {
                    // Reloads with the same load call, but only the header row is copied into
                    // drPh; lookups, banner and label texts are not refreshed.
                    ReturnData returnData = await RenrelorSmlib.SQLExecute(cp_name, strParameter);
                    if (!await RenrelorSmodb.V_CheckDataReturnAsync(returnData)) { return; }
                    RenrelorSmodb.V_UpdateRowToRow(returnData.data.Tables(1).Rows(0), drPh);
                }
            });
        }
        private void V_Close(object sender, EventArgs e)
        {
            // Closes the field popup only, not the locally created terms or detail popups.
            popup.Close();
        }

    }
}
