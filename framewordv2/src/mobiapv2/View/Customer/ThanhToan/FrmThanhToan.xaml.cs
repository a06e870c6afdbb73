/*
 * Loads a header row and ticket rows from CP_MoBi_VTHK_DsDatCho and groups the ticket rows under
 * their route rows through DataLoTrinh. The user selects tickets, and V_UpdateList writes their
 * totals into the header row drPh that the page binds to. Popup forms (points, promotion code,
 * invoice, payment type, customer info, seat pairing) receive drPh or selected rows and, on their
 * CloseEvent, copy results back into the rows or drPh. A one-second timer counts down each
 * ticket's So_Giay_CL and disables expired ones. V_ThanhToan saves the checked rows with
 * CP_Mobi_VTHK_BanVe_Save, broadcasts over SignalRListener, branches on drPh's Ma_lhtt to a
 * payment screen or a success page, then reloads.
 */
using framewordv2;
using framewordv2.View;
using framewordv2.View.ContentView.ThanhToan;
using framewordv2.View.ContentView.ThanhToan.ContentView;
using Syncfusion.DataSource;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mobiapv2.View.Customer.ThanhToan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmThanhToan : RenrelorForm
    {
        /// <summary>
        /// Holds the last Ghi_Chu_ThongTin value returned through the customer info form; when
        /// non-empty, V_ThanhToan writes it onto every selected row before saving.
        /// </summary>
        public string is_CapNhat = "";
        int timespan;
        /// <summary>
        /// Promotion amount last returned by FrmKhuyenMai, written into the clicked ticket's
        /// Khuyen_mai column.
        /// </summary>
        int tien_nt;
        /// <summary>
        /// Header row from table 0 of the load result; it is the page's BindingContext and holds
        /// the totals and the chosen payment type.
        /// </summary>
        RenrelorDataRow drPh;
        /// <summary>
        /// One entry per row of table 2, each holding its matching ticket rows; it stays null until
        /// the first load finishes, which the select-all handlers check.
        /// </summary>
        List<DataLoTrinh> dtLotrinh;
        /// <summary>
        /// Ticket rows from table 3; the is_chon column set to "1" marks the current selection.
        /// </summary>
        RenrelorDataTable dtVe;
        /// <summary>
        /// Filled by the timer with a still-running row; the timer keeps running while this table
        /// has rows.
        /// </summary>
        RenrelorDataTable dtHanVe;
        public RenrelorDataTable dtLHTT;
        public int is_Home, is_Form;
        string MyIp = "";
        /// <summary>
        /// Rows of dtVe with is_chon = '1', refreshed by V_UpdateList and used as the input to the
        /// points form.
        /// </summary>
        RenrelorDataRow[] _Drs;
        string ma_km = "";
        string Xml = "";
        /// <summary>
        /// Guards the countdown timer so that later reloads through V_LoadData do not start a
        /// second one.
        /// </summary>
        bool isload = true;
        public FrmThanhToan()
        {
            InitializeComponent();
            V_AddHandler();
            AddBarControl("Danh sách đặt chỗ");
        }

        protected override void V_LoadFrom()
        {
            base.V_LoadFrom();
            V_LoadData();
        }

        public async void V_LoadData()
        {
            // Parameters are joined with '#' into one string, as in every SQLExecute call here;
            // the result supplies header (0), route (2), ticket (3) and payment type (4) tables.
            ReturnData dataReturn = await RenrelorSmlib.SQLExecute("CP_MoBi_VTHK_DsDatCho", string.Join("#", new string[] { "A", user.Ma_Dvcs, user.UserName }));
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn)) return;
            // An empty isGroup leaves the list ungrouped; otherwise it is stored in each
            // DataLoTrinh as groupcolumn and grouping is switched on below.
            var isGroup = dataReturn.data.Tables(0).Rows(0)["isGroup"].ToString();
            if (dtVe != null)
                dtVe.Clear();
            drPh = dataReturn.data.Tables(0).Rows(0);
            dtVe = dataReturn.data.Tables(3);
            dtLHTT = dataReturn.data.Tables(4);
            dtHanVe = dtVe.Clone();
            dtLotrinh = new List<DataLoTrinh>();
            foreach (RenrelorDataRow dr in dataReturn.data.Tables(2))
            {
                DataLoTrinh vm = new DataLoTrinh()
                {
                    dtdataItem = dr,
                    groupcolumn = isGroup
                };
                // Each route row keeps only the table 3 rows whose Stt_Rec and ID_LoTrinh match
                // its own.
                vm.BindingData(dataReturn.data.Tables(3));
                dtLotrinh.Add(vm);
            }
            if (!string.IsNullOrEmpty(isGroup))
            {
                lsdataVe.DataSource.GroupDescriptors.Clear();
                // Group keys come from KeySelector, which reads displayGroup from each entry's
                // route row.
                lsdataVe.DataSource.GroupDescriptors.Add(new GroupDescriptor()
                {
                    PropertyName = "StrKey",
                    KeySelector = obj => ((DataLoTrinh)obj).dtdataItem["displayGroup"].ToString()
                });
            }
            lsdataVe.ItemsSource = dtLotrinh;
            // Totals are computed before BindingContext is set, so drPh already holds them when
            // the page binds.
            V_UpdateList();
            BindingContext = drPh;
            try
            {
                // The loop keeps the last address returned; MyIp is later sent with the save call,
                // and any failure here leaves it empty.
                var addressList = Dns.GetHostAddresses(Dns.GetHostName());
                foreach (var ip in addressList)
                {
                    MyIp = ip.ToString();
                }
            }
            catch { MyIp = ""; }
            // Every ticket starts selected on each load, and the totals are recomputed with that
            // selection.
            V_Select_All();
            if (dtVe.Count > 0)
            {
                if (isload == true)
                {
                    isload = false;
                    // Ticks every second; the callback returns false, stopping the timer, only
                    // when dtHanVe is empty after the loop.
                    Device.StartTimer(new TimeSpan(0, 0, 1), () =>
                    {
                        foreach (RenrelorDataRow dr in dtVe)
                        {
                            // Example: So_Giay_CL 90 becomes 89 and shows 01:29; a value of 1
                            // drops to 0, so the row is marked "Hết HL", deselected and disabled.
                            timespan = (Convert.ToInt32(dr["So_Giay_CL"]));
                            timespan--;
                            if (timespan > 0)
                            {
                                dr["So_Giay_CL"] = timespan;
                                dr["strSo_Giay_CL"] = TimeSpan.FromSeconds(timespan).ToString("mm\\:ss");
                                // Cleared before each add, so after the loop the table holds at
                                // most one running row; only whether it is empty is used.
                                dtHanVe.Clear();
                                dtHanVe.Add(dr);
                            }
                            else
                            {
                                dr["strSo_Giay_CL"] = "Hết HL";
                                dr["is_Chon"] = 0;
                                dr["isEnable_Ve"] = 0;
                            }
                            dr.RefreshData();
                        }
                        if (dtHanVe.Count > 0)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }

                    });
                }
            }
        }

        void V_AddHandler()
        {

            cmdThanhToan.Clicked += V_ThanhToan;
            CmdSelectAll.StateChanged += V_CmdSelectAll;
        }

        /// <summary>
        /// Runs on any state change of the checkbox and marks every ticket selected; dtVe is set
        /// before dtLotrinh during a load, so the null check also covers it.
        /// </summary>
        private void V_CmdSelectAll(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            if (dtLotrinh == null)
                return;
            foreach (RenrelorDataRow dr in dtVe)
            {
                dr["Is_Chon"] = "1";
                dr.RefreshData();
            }
            //Mỗi lần kích chọn tất cả phải cập nhập list này
            _Drs = dtVe.Select("is_chon ='1'").ToArray();
            V_UpdateList();
        }

        /// <summary>
        /// Same marking as V_CmdSelectAll, and it also sets the checkbox so the control shows the
        /// selection.
        /// </summary>
        void V_Select_All()
        {
            if (dtLotrinh == null)
                return;
            foreach (RenrelorDataRow dr in dtVe)
            {
                dr["Is_Chon"] = "1";
                dr.RefreshData();
            }
            //Mỗi lần kích chọn tất cả phải cập nhập list này
            _Drs = dtVe.Select("is_chon ='1'").ToArray();
            V_UpdateList();
            CmdSelectAll.IsChecked = true;
        }

        /// <summary>
        /// Recomputes totals from is_chon after a ticket's checkbox changes.
        /// </summary>
        void V_Chon_veCt(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            V_UpdateList();
        }

        /// <summary>
        /// Sums Gia_ve, Khuyen_Mai, Doi_Diem and Giam_Gia over selected rows; T_TT is price minus
        /// the three deductions, floored at zero. Example: 500000 price, 50000 promotion, 20000
        /// points and no discount give T_TT 430000, while deductions of 600000 give 0.
        /// </summary>
        void V_UpdateList()
        {
            double thanhtien = 0;
            double gia_ve = 0;
            double km = 0;
            double doidiem = 0;
            double giamgia = 0;
            foreach (RenrelorDataRow dr in dtVe)
            {
                if (dr["is_chon"].ToString() != "1")
                    continue;
                gia_ve += Convert.ToDouble(dr["Gia_ve"]);
                km += Convert.ToDouble(dr["Khuyen_Mai"]);
                doidiem += Convert.ToDouble(dr["Doi_Diem"]);
                giamgia += Convert.ToDouble(dr["Giam_Gia"]);
            }

            // Keeps _Drs in step with the selection so the points form receives the current rows.
            _Drs = dtVe.Select("is_chon ='1'").ToArray();
            drPh["Thanh_tien"] = gia_ve;
            drPh["T_Khuyen_Mai"] = km;
            drPh["T_Doi_Diem"] = doidiem;
            thanhtien = gia_ve - km - doidiem - giamgia;
            drPh["T_TT"] = thanhtien < 0 ? 0 : thanhtien;
            drPh.RefreshData();
        }

        /// <summary>
        /// Serialises the rows held in _Drs, so it relies on V_UpdateList having run; only the
        /// listed columns go into the DmCart XML.
        /// </summary>
        void V_DoiDiemThuong_All(RenrelorLabel sender, EventArgs e)
        {
            Xml = this.RenrelorSmodb.ConvertdataToXm(_Drs, "DmCart", "Is_Chon,ID_LoTrinh,Id_Cart,Stt_Rec,Ma_Tuyen,DauAB,"
                                + "Ma_DD_A,Ma_DD_B,Ma_SP,ViTri,Gia_Ve,Khuyen_Mai,Doi_Diem");
            V_DoiDiem();
        }

        void V_DoiDiem(RenrelorLabel sender, EventArgs e)
        {
            Xml = this.RenrelorSmodb.ConvertdataToXm(_Drs, "DmCart", "Is_Chon,ID_LoTrinh,Id_Cart,Stt_Rec,Ma_Tuyen,DauAB,"
                                + "Ma_DD_A,Ma_DD_B,Ma_SP,ViTri,Gia_Ve,Khuyen_Mai,Doi_Diem");
            V_DoiDiem();
        }

        /// <summary>
        /// Opens FrmDiemThuong with the XML and drPh; on a saved close, each row in dtDiemDoi is
        /// copied onto the dtVe row with the same Id_Cart, then totals are recomputed.
        /// </summary>
        async void V_DoiDiem()
        {
            var frm = new FrmDiemThuong();
            frm.XML = Xml;
            frm.drPh = drPh;
            frm.Procedure = "";
            frm.V_LoadData();
            // With is_Form == 1 the form is shown over this page and awaited; otherwise it opens
            // over the app's main page without waiting.
            if (is_Form == 1)
                await frm.Show(this);
            else
                frm.Show(Application.Current.MainPage as ContentPage);
            frm.CloseEvent += (sendere) =>
            {
                if (!frm.SaveOk)
                    return;
                foreach (RenrelorDataRow drdbIns in frm.dtDiemDoi)
                {
                    foreach (RenrelorDataRow drb in dtVe)
                    {
                        if (drdbIns["Id_Cart"].ToString() == drb["Id_Cart"].ToString())
                        {
                            RenrelorSmodb.V_UpdateRowToRow(drdbIns, drb);
                            drb.RefreshData();
                        }
                    }
                }
                V_UpdateList();
            };
        }

        /// <summary>
        /// Sends the clicked ticket's id_cart plus a comma-terminated list of every id_cart across
        /// routes, such as "12,15,", to FrmKhuyenMai.
        /// </summary>
        async void V_ChonMaKm(RenrelorLabel sender, EventArgs e)
        {
            // Here the label's BindingContext is a ticket row.
            RenrelorDataRow dr = (RenrelorDataRow)sender.BindingContext;
            var id_cart = dr["id_cart"].ToString();
            var list_id_cart = "";
            foreach (var ds in dtLotrinh)
            {
                foreach (RenrelorDataRow re in ds.Data)
                {
                    // A null id_cart adds an empty entry, leaving just a comma for that row.
                    list_id_cart += re["id_cart"]?.ToString() + ",";
                }
            }
            var frm = new FrmKhuyenMai();
            frm.drPh = drPh;
            frm.Procedure = "";
            frm.id_cart = id_cart;
            frm.list_id_cart = list_id_cart;
            frm.V_LoadData();
            if (is_Form == 1)
                await frm.Show(this);
            else
                frm.Show(Application.Current.MainPage as ContentPage);
            frm.CloseEvent += (sendere) =>
            {
                if (!frm.SaveOk)
                    return;
                // An empty code clears Ma_km and resets the display text to the prompt; the
                // returned amount is still written and the totals recomputed.
                ma_km = frm.ma_km;
                tien_nt = frm.tien_km;
                dr["strMa_km"] = ma_km;
                dr["Ma_km"] = ma_km;
                if (ma_km == "") dr["strMa_km"] = "Chọn mã KM";
                dr["Khuyen_mai"] = tien_nt;
                V_UpdateList();
            };
        }

        /// <summary>
        /// FrmTTHoaDon replaces the drPh handed to it with a freshly loaded row in OnAppearing; on
        /// success only this page's StrHoa_Don text changes.
        /// </summary>
        async void XuatHoaDonClick(RenrelorLabel sender, EventArgs e)
        {
            var frm = new FrmTTHoaDon();
            frm.drPh = drPh;
            frm.Procedure = "";
            if (is_Form == 1)
                await frm.Show(this);
            else
                frm.Show(Application.Current.MainPage as ContentPage);
            frm.CloseEvent += (d) =>
            {
                if (frm.isSuccesss)
                {
                    drPh["StrHoa_Don"] = "Đã cập nhập hóa đơn";
                    drPh.RefreshData();
                }
            };
        }
        void V_LoaiHinhThanhToan(RenrelorLabel sender, EventArgs e)
        {
            V_ChonLoaiHinhThanhToan();
        }

        /// <summary>
        /// Lets the user pick from dtLHTT; the chosen ma_lhtt later decides which payment path
        /// V_ThanhToan takes.
        /// </summary>
        async void V_ChonLoaiHinhThanhToan()
        {
            var frm = new FrmLoaiHinhThanhToan();
            frm.DtDmLHTT = dtLHTT;
            if (is_Form == 1)
                await frm.Show(this);
            else
                frm.Show(Application.Current.MainPage as ContentPage);
            frm.CloseEvent += (sed) =>
            {
                if (!frm.SaveOk)
                    return;
                drPh["Ma_lhtt"] = frm.drselect["ma_lhtt"].ToString();
                drPh["ten_lhtt"] = frm.drselect["ten_lhtt"].ToString();
                drPh.RefreshData();
            };
        }

        /// <summary>
        /// BindingContext here is a DataLoTrinh route entry, unlike the ticket-row handlers.
        /// </summary>
        void V_CapNhapTTKH(RenrelorLabel sender, EventArgs e)
        {
            DataLoTrinh datalotrinh = (DataLoTrinh)sender.BindingContext;
            if (datalotrinh == null)
                return;
            var frm = new FrmTTKhachHang();
            frm.cp_name = datalotrinh.dtdataItem["cp_nameTTKH"].ToString();
            List<RenrelorDataRow> list = new List<RenrelorDataRow>();
            // Collects checked rows across all routes, not only the clicked one, for the XML sent
            // with "A", Ma_Dvcs and UserName.
            foreach (var item in dtLotrinh)
            {
                foreach (RenrelorDataRow item1 in item.Data)
                {
                    if (item1["is_chon"].ToString() == "1")
                        list.Add(item1);
                }
            }
            // Nothing opens when no ticket is checked.
            if (list.Count < 1)
            {
                Msgbox("Bạn chưa chọn ghế/giường để cập nhật");
                return;
            }
            string xml = this.RenrelorSmodb.ConvertdataToXm(list.ToArray(), "DmCart", "ID_LoTrinh,Stt_Rec,ViTri,Khu_Hoi");
            frm.strParameter = xml
                + "#" + "A"
                + "#" + user.Ma_Dvcs
                + "#" + user.UserName;
            frm.Procedure = "";
            frm.dataLoTrinh = datalotrinh;
            frm.Show(Application.Current.MainPage as ContentPage);
            // On save, keeps the route's Ghi_Chu_ThongTin in is_CapNhat for the payment step and
            // copies returned rows onto this route's tickets by matching id_cart.
            frm.CloseEvent += (d) =>
            {
                if (!frm.SaveOk)
                    return;
                datalotrinh.dtdataItem.RefreshData();
                is_CapNhat = datalotrinh.dtdataItem["Ghi_Chu_ThongTin"].ToString();
                foreach (RenrelorDataRow dsbDtlo in datalotrinh.Data)
                {
                    foreach (RenrelorDataRow dr in frm.dtTTKH)
                    {
                        if (dr["id_cart"].ToString() == dsbDtlo["id_cart"].ToString())
                        {
                            RenrelorSmodb.V_UpdateRowToRow(dr, dsbDtlo);
                            dsbDtlo.RefreshData();
                        }
                    }
                }
            };

        }

        /// <summary>
        /// The button stays disabled for the whole run; every return path re-enables it after a
        /// three-second delay.
        /// </summary>
        async void V_ThanhToan(object sender, EventArgs e)
        {
            cmdThanhToan.IsEnabled = false;
            WebThanhToan frm;
            var List_stt_rec = "";
            // A payment type is required only when there is something to pay; a T_TT of zero
            // passes without one.
            if (string.IsNullOrEmpty(drPh["Ma_lhtt"].ToString()) && Convert.ToDouble(drPh["T_TT"]) > 0)
            {
                Msgbox("Bạn chưa chọn loại hình thanh toán, vui lòng chọn loại hình thanh toán để tiếp tục");
                await Task.Delay(3000);
                cmdThanhToan.IsEnabled = true;
                return;
            }
            RenrelorDataTable dtIns = new RenrelorDataTable();
            string Id_cart = "";
            foreach (var item in dtLotrinh)
            {
                foreach (RenrelorDataRow dr in item.Data)
                {
                    if (dr["is_chon"].ToString() != "1")
                        continue;
                    // Adds each stt_rec not already in the string, joined by '#', such as "R1#R2",
                    // for the SignalR messages.
                    if (!List_stt_rec.Contains(dr["stt_rec"].ToString()))
                    {
                        List_stt_rec += (string.IsNullOrEmpty(List_stt_rec) ? "" : "#") + dr["stt_rec"].ToString();
                    }
                    if (is_CapNhat != "")
                    {
                        dr["Ghi_Chu_ThongTin"] = is_CapNhat;
                    }
                    dtIns.Add(dr);
                    // Id_cart becomes a comma-separated list such as "12,15".
                    Id_cart += (string.IsNullOrEmpty(Id_cart) ? "" : ",") + dr["Id_Cart"].ToString().Trim();
                }
            }
            if (dtIns.Count < 1)
            {
                Msgbox("Bạn phải chọn vé để thanh toán");
                await Task.Delay(3000);
                cmdThanhToan.IsEnabled = true;
                return;
            }
            string XmlIns = this.RenrelorSmodb.ConvertdataToXm(dtIns, "VTHK_CTVE");
            ReturnData returnDataSave = null;
            // The parameter order is fixed: cart ids, payment type, device IP, "A", an empty
            // value, XML, Ma_Dvcs and UserName.
            returnDataSave = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_BanVe_Save", string.Join("#", new string[]
            {
                Id_cart,
                drPh["ma_lhtt"].ToString(),
                MyIp,
                "A",
                "",
                XmlIns,
                user.Ma_Dvcs,
                user.UserName
            }));
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(returnDataSave))
            {
                await Task.Delay(3000);
                cmdThanhToan.IsEnabled = true;
                return;
            }
            // A status of N, after trimming and in either case, means the save was refused; its
            // Note is shown and no message is sent.
            if (returnDataSave.data.Tables(0).Rows(0)["Status"].ToString().Trim().ToUpper() == "N")
            {
                RenrelorSmodb.PopupNotifiStatusFalse(returnDataSave.data.Tables(0).Rows(0)["Note"].ToString());
                await Task.Delay(3000);
                cmdThanhToan.IsEnabled = true;
                return;
            }
            string Id_ve = returnDataSave.data.Tables(0).Rows(0)["Id_ve"].ToString();
            // Sends both the order and the update message for the affected stt_rec values before
            // branching on the payment type.
            await SignalRListener.instance.SendMsgAsync("donhang#" + List_stt_rec);
            await SignalRListener.instance.SendMsgAsync("update#" + List_stt_rec);
            // "01.02" opens FrmNHThanhToan with the returned Id_ve, "01.03" opens WebThanhToan
            // built from tables 1 and 2 of the save result, and any other value, including an
            // empty one when T_TT is zero, replaces the main page with Success.
            switch (drPh["ma_lhtt"].ToString())
            {
                case "01.02":
                    var frmonepay = new FrmNHThanhToan(Id_ve, "");
                    frmonepay.ID_Ve = Id_ve;
                    if (is_Form == 1)
                        await frmonepay.Show(this);
                    else
                        frmonepay.Show(Application.Current.MainPage as ContentPage);
                    break;
                case "01.03":
                    frm = new WebThanhToan(
                        returnDataSave.data.Tables(2),
                        returnDataSave.data.Tables(1).Rows(0)["vnp_url"].ToString(),
                        returnDataSave.data.Tables(1).Rows(0)["vnp_HashSecret"].ToString(), false);
                    frm.Procedure = "";
                    frm.Show(Application.Current.MainPage as ContentPage);
                    frm.CloseEvent += (senderfrm) =>
                        {
                            if (!frm.SaveOk)
                            {
                                // When the web form reports failure, the page reloads and shows
                                // the form's note, or a default message naming Id_ve when the note
                                // is empty.
                                V_LoadFrom();
                                if (string.IsNullOrEmpty(frm.note))
                                    RenrelorSmodb.PopupNotifiStatusFalse("Thanh toán cho đơn hàng(" + Id_ve + ") thất bại, Bạn vui lòng quay về Vé của tôi thanh toán lại!");
                                else
                                    RenrelorSmodb.PopupNotifiStatusFalse(frm.note);
                                return;
                            }
                        };
                    break;
                default:
                    Application.Current.MainPage = new NavigationPage(new Success("", false) { page = "ThanhToan" });
                    break;
            }
            // The reload runs after every branch of the switch.
            V_LoadData();
            await Task.Delay(3000);
            cmdThanhToan.IsEnabled = true;

        }
        /// <summary>
        /// Builds a popup from the row's Tieu_De_People and Note_People, 32 units narrower than the
        /// main page.
        /// </summary>
        void V_IconPeopleClicked(RenrelorLabel sender, EventArgs e)
        {
            RenrelorDataRow drp = (RenrelorDataRow)sender.BindingContext;
            var frm = new RenrelorPopup();
            var Tieu_De_People = drp["Tieu_De_People"].ToString();
            var Note_People = drp["Note_People"].ToString();
            var content = new StackLayout() { Padding = 16 };
            var lb_Tieu_De_People = new RenrelorLabel()
            {
                Text = Tieu_De_People,
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = "VNP_Bold"
            };
            var lb_Note_People = new RenrelorLabel()
            {
                Text = Note_People,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap
            };
            content.Children.Add(lb_Tieu_De_People);
            content.Children.Add(lb_Note_People);
            frm.ContentView = content;
            frm.PopupView.WidthRequest = Application.Current.MainPage.Width - 32;
            frm.Show();
        }

        /// <summary>
        /// Sends the clicked row and all of dtVe as XML to CP_Mobi_VTHK_Ghep_Ghe_Load, shows the
        /// candidates in cvGhepGhe, and on a saved close writes the chosen entry into the row's _Di
        /// columns.
        /// </summary>
        async void V_IconGhepGheClicked(RenrelorLabel sender, EventArgs e)
        {

            RenrelorPopup popup = new RenrelorPopup();
            RenrelorDataRow dr = (RenrelorDataRow)sender.BindingContext;

            string xmlDr = this.RenrelorSmodb.ConvertdataToXm(dr, "DmCart");
            string xmlArr = this.RenrelorSmodb.ConvertdataToXm(dtVe, "DmCart");
            ReturnData dataReturn = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_Ghep_Ghe_Load", string.Join("#", new string[] { xmlArr, xmlDr, user.Ma_Dvcs, user.UserName }));
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn)) return;
            RenrelorDataTable dataGhe = dataReturn.data.Tables(0);
            cvGhepGhe cvGhe = new cvGhepGhe();
            cvGhe.dtGhe = dataGhe;
            cvGhe.V_Load();
            cvGhe.thisParent = popup;
            popup.ContentView = cvGhe;
            popup.ShowBotton(false, "Tìm kiếm");
            popup.Closed += (object seid, EventArgs ei) =>
            {
                if (!cvGhe.isSaveOk)
                    return;
                dr["ID_LoTrinh_Di"] = cvGhe.ID_LoTrinh;
                dr["Stt_Rec_Di"] = cvGhe.Stt_Rec;
                dr["Ma_Tuyen_Di"] = cvGhe.Ma_Tuyen;
                dr["Ma_SP_Di"] = cvGhe.Ma_SP;
                dr["ViTri_Di"] = cvGhe.ViTri;
                dr.RefreshData();

            };
            return;
        }

        /// <summary>
        /// Reads the row values before the confirm dialog opens; on accept it deletes the cart
        /// entry with CP_Mobi_VTHK_XoaCart, shows the status, sends "update#" with Stt_Rec and
        /// reloads.
        /// </summary>
        void V_XoaGhe(RenrelorLabel sender, EventArgs e)
        {
            RenrelorDataRow dr = (RenrelorDataRow)sender.BindingContext;
            string Name = dr["Ten_ViTri"].ToString();
            string vitri = dr["ViTri"].ToString();
            string Id_LoTrinh = dr["Id_LoTrinh"].ToString();
            string Stt_Rec = dr["Stt_Rec"].ToString();
            msgbox("Bạn có muốn xóa giường " + Name + " ?", "Chấp nhận", "Hủy",
                async (object sendi, EventArgs ei) =>
                {
                    ReturnData returnDataSave = null;
                    returnDataSave = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_XoaCart", string.Join("#", new string[] {
                        "A",
                        Id_LoTrinh,
                        Stt_Rec,
                        vitri,
                        user.Ma_Dvcs,
                        user.UserName
                    }));
                    if (!await RenrelorSmodb.V_CheckDataReturnAsync(returnDataSave))
                        return;
                    this.RenrelorSmodb.PopupNotifiStatus(returnDataSave.data.Tables(0));
                    await SignalRListener.instance.SendMsgAsync("update#" + Stt_Rec);
                    V_LoadData();
                }, null);
        }

        /// <summary>
        /// With is_Home == 1 the main page becomes RenrelorFrmMain; any other value closes this
        /// form.
        /// </summary>
        void V_ToHome(RenrelorLabel sender, EventArgs e)
        {
            if (is_Home == 1)
                Application.Current.MainPage = new RenrelorFrmMain();
            else
                Close();
        }
    }

    /// <summary>
    /// Wraps one route row and the ticket rows that belong to it, for the list's item template and
    /// grouping.
    /// </summary>
    public class DataLoTrinh

    {
        public RenrelorDataRow dtdataItem { get; set; }
        public RenrelorDataTable Data { get; set; }
        /// <summary>
        /// True when the route has at least one ticket row; Data must first be filled by
        /// BindingData.
        /// </summary>
        public bool isShow
        {
            get
            {
                if (Data.Count <= 0)
                    return false;
                return true;
            }
        }
        public string groupcolumn { get; set; }

        /// <summary>
        /// Reads the route row's column whose name is held in groupcolumn.
        /// </summary>
        public string StrKey
        {
            get
            {
                return dtdataItem[groupcolumn].ToString();
            }
        }

        /// <summary>
        /// Both values are quoted in the filter; for example, Stt_Rec R1 and ID_LoTrinh 7 give
        /// "Stt_Rec = 'R1' AND ID_LoTrinh = '7'".
        /// </summary>
        public void BindingData(RenrelorDataTable dt)
        {
            this.Data = new RenrelorDataTable();
            RenrelorDataRow[] drr = dt.Select("Stt_Rec = '" + dtdataItem["Stt_Rec"]?.ToString() +
                                           "' AND  ID_LoTrinh = '" + dtdataItem["ID_LoTrinh"]?.ToString() + "'").ToArray();
            foreach (RenrelorDataRow item in drr)
                Data.Add(item);
        }
    }
}
