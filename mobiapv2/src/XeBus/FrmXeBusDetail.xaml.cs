/*
 * Shows one bus route's details and sends the user's rating of it. On each appearance V_Load makes
 * one stored-procedure call and uses its result tables for several things: the route header, the
 * outbound and return stops and times, the fare lists, and the lookups for route, Ma_GD and
 * direction. It then calls V_LoadDD, which fetches the stops for the chosen date, direction and
 * route. Picking another Ma_GD stores the code and reruns V_Load. Picking another direction clears
 * both stops and refetches them. V_Save copies the choices into the rating row drDanhGia, sends it
 * as XML, and closes the page when the returned status callback reports true.
 */
using System;
using Xamarin.Forms;
using framewordv2;
using Syncfusion.XForms.TabView;
using Syncfusion.SfRating.XForms;
using static framewordv2.RenrelorButtonLookup;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;

namespace mobiapv2.View.Customer.XeBus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmXeBusDetail : RenrelorForm
    {
        RenrelorDataTable dtDmTuyen = null;
        RenrelorDataTable dtGiaVe = null;
        RenrelorDataTable dtGio = null;
        RenrelorDataTable dtGiove = null;
        RenrelorDataTable dtLotrinhDi = null;
        RenrelorDataTable dtLoTrinhVe = null;
        RenrelorDataTable dtDmMa_GD = null;
        RenrelorDataTable dtDmChieu = null;
        RenrelorDataTable dtDmDD = null;
        RenrelorDataTable dtHDDK = null;
        RenrelorDataRow drDanhGia = null;
        RenrelorDataRow drTuyen = null;
        RenrelorPopup popup = new RenrelorPopup();
        /// <summary>
        /// First parameter of the cp_name call in V_Load; it starts as "2" and is replaced by the
        /// Ma_GD lookup value when that changes.
        /// </summary>
        string strMa_GD = "2";
        public FrmXeBusDetail()
        {
            InitializeComponent();
            // The rows of the stops, times and fares are built in code ([Dia_Diem], [Gio_XB],
            // [Ten_Ve]/[strDon_Gia]): in the XAML these templates are empty or bind paths that the
            // route's rows don't have.
            listLoTrinhDi.ItemTemplate = listLoTrinhVe.ItemTemplate = new DataTemplate(LoadDataTemplate);
            listGioDi.ItemTemplate = listGioVe.ItemTemplate = new DataTemplate(CreateDepartureTimeItem);
            lsDataGiaVeA.ItemTemplate = lsDataGiaVeB.ItemTemplate = new DataTemplate(CreateTicketPriceItem);
            V_Addhandler();
        }
        /// <summary>
        /// Hands the popup's view the dtHDDK table from the last V_Load, which stays null until a
        /// load succeeds.
        /// </summary>
        private void V_HDDK(RenrelorLabel sender, EventArgs e)
        {

            var popup1 = new RenrelorPopup();
            var cv = new cvHDDK_Bus();
            cv.dtHDDK = dtHDDK;
            cv.V_LoadData();
            cv.thisParent = popup1;
            popup1.ContentView = cv;
            popup1.ShowBotton(false, "Lọc kết quả");
            popup1.Closed += (seid, ei) => { };
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so coming back to the page refetches and rebinds all the
            // data.
            V_Load();
        }
        private async void V_Load()
        {
            // Parameter string is the code, then "#", then strParameter, e.g. "2#" followed by
            // whatever strParameter holds.
            var dataReturn = await RenrelorSmlib.SQLExecute(this.cp_name, this.strMa_GD + "#" + this.strParameter, false);
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
            {
                return;
            }
            // Tables are read by fixed position: 0 is the route header, 1 to 4 are the stops and
            // times for each direction, 5 is the rating row, 6 to 9 are lookups and fares.
            this.drTuyen = dataReturn.data.Tables(0).Rows(0);
            this.dtLotrinhDi = dataReturn.data.Tables(1);
            this.dtGio = dataReturn.data.Tables(2);
            this.dtLoTrinhVe = dataReturn.data.Tables(3);
            this.dtGiove = dataReturn.data.Tables(4);
            this.dtDmTuyen = dataReturn.data.Tables(6);
            this.dtDmMa_GD = dataReturn.data.Tables(7);
            this.dtGiaVe = dataReturn.data.Tables(8);
            this.dtDmChieu = dataReturn.data.Tables(9);
            // The last table is taken whatever the count, so it is the one read from the end
            // rather than by fixed index.
            this.dtHDDK = dataReturn.data.Tables(dataReturn.data.Count - 1);
            this.drDanhGia = dataReturn.data.Tables(5).Rows(0);
            this.AddBarControl(drTuyen["Ten_tuyen"].ToString(), false);
            //Loc thong tin - gio · di
            this.listGioDi.ItemsSource = dtGio;
            // Times wrap six per row at 32 units a row; e.g. 13 times give 13/6 = 2 full rows plus
            // 1 partial row, so 3 rows and 96.
            this.stackGioDi.HeightRequest = 32 * (dtGio.Count / 6 + (dtGio.Count % 6 == 0 ? 0 : 1));

            //Lo trinh di
            this.listLoTrinhDi.ItemsSource = dtLotrinhDi;
            // Each outbound stop gets 52 units plus 36 for the header; the return list below uses
            // 42 per stop.
            this.stackLoTrinhDi.HeightRequest = dtLotrinhDi.Count * 52 + 36;

            //Loc thong tin - gio - ve
            this.listGioVe.ItemsSource = dtGiove;
            this.stackGioVe.HeightRequest = 32 * (dtGiove.Count / 6 + (dtGiove.Count % 6 == 0 ? 0 : 1));

            //Lo trinh ve
            this.listLoTrinhVe.ItemsSource = dtLoTrinhVe;
            this.stackLoTrinhVe.HeightRequest = dtLoTrinhVe.Count * 42 + 36;

            this.Ma_Tuyen.Field_Name = "Ma_Tuyen";
            this.Ma_Tuyen.Field_Display = "Ten_Tuyen";
            this.Ma_Tuyen.DtLookup = dtDmTuyen;

            this.Ma_GD.Field_Name = "Ma_GD";
            this.Ma_GD.Field_Display = "Ten_GD";
            this.Ma_GD.DtLookup = dtDmMa_GD;
            this.Ma_GD.Value = this.strMa_GD;

            this.Chieu_Di.Field_Name = "Ma_GD";
            this.Chieu_Di.Field_Display = "Ten_Chieu";
            this.Chieu_Di.DtLookup = dtDmChieu;
            // Defaults to the first direction row, so dtDmChieu is expected to have at least one
            // row.
            this.Chieu_Di.Value = dtDmChieu.Rows(0)["Ma_GD"].ToString();

            this.lsDataGiaVeA.ItemsSource = dtGiaVe;
            // Both fare lists show the same table, each at 54 units per fare plus 33.
            this.frameListA.HeightRequest = dtGiaVe.Count * 54 + 33;

            this.lsDataGiaVeB.ItemsSource = dtGiaVe;
            this.frameListB.HeightRequest = dtGiaVe.Count * 54 + 33;

            this.borderChieu.HintLabelStyle.Color = Color.FromHex("#EF4123");
            // Page-level bindings resolve against the rating row, while the two route stacks
            // resolve against the route header.
            this.BindingContext = drDanhGia;
            this.stackDi.BindingContext = drTuyen;
            this.stackVe.BindingContext = drTuyen;
            // Must come after Ma_Tuyen and Chieu_Di get their lookups and values, because V_LoadDD
            // reads them.
            V_LoadDD();
        }

        private void V_Addhandler()
        {
            this.cmdGui.Clicked += V_Save;
            this.Ma_GD.ValueChange += V_Ma_GDChanged;
            this.Diem_Len.ValueChange += V_ChonDD;
            this.Chieu_Di.ValueChange += V_ChonChieu;
        }

        private void V_ChonChieu(RenrelorButtonLookup _thiDg, RenrelorDataRow item , RenrelorDataRow senderObject)
        {
            // The chosen stops belong to the previous direction, so they are cleared before the
            // new stop list arrives.
            this.Diem_Len.Value = "";
            this.Diem_Xuong.Value = "";
            V_LoadDD();
        }

        private void V_ChonDD(RenrelorButtonLookup _thiDg, RenrelorDataRow item , RenrelorDataRow senderObject)
        {
            // Only Diem_Len's change is wired to this handler, yet it copies both stops into the
            // rating row.
            this.drDanhGia["Ma_DD_Len"] = this.Diem_Len.Value;
            this.drDanhGia["Ma_DD_Xuong"] = this.Diem_Xuong.Value;
            this.drDanhGia.RefreshData();
        }
        private async void V_LoadDD()
        {
            // Parameters are the travel date formatted as yyyyMMdd, then direction, route, the
            // user's Ma_Dvcs and user name, joined by "#".
            var dataReturn = await RenrelorSmlib.SQLExecute("CP_Mobi_Bus_DanhGia_LoTrinh",this.Ngay_Di.Value.ToString("yyyyMMdd")+"#"+this.Chieu_Di.Value+"#"+this.Ma_Tuyen.Value+"#"+user.Ma_Dvcs+"#"+user.UserName,false);
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
            {
                return;
            }
            dtDmDD = dataReturn.data.Tables(0);
            this.Diem_Len.Field_Name = "Ma_DD_Bus";
            this.Diem_Len.Field_Display = "Dia_Diem";
            this.Diem_Len.DtLookup = dtDmDD;

            this.Diem_Xuong.Field_Name = "Ma_DD_Bus";
            this.Diem_Xuong.Field_Display = "Dia_Diem";
            this.Diem_Xuong.DtLookup = dtDmDD;
        }

        private void V_Ma_GDChanged(RenrelorButtonLookup _thiDg, RenrelorDataRow item , RenrelorDataRow senderObject)
        {
            // V_Load is async void and not awaited, so this handler returns before the reload
            // finishes.
            this.strMa_GD = this.Ma_GD.Value;
            this.V_Load();
        }

        private async void V_Save(object sender, EventArgs e)
        {
            // Direction and stops are copied again here, since only a Diem_Len change updates the
            // row before saving.
            this.drDanhGia["Ma_Chieu"] = this.Chieu_Di.Value;
            this.drDanhGia["Ma_DD_Len"] = this.Diem_Len.Value;
            this.drDanhGia["Ma_DD_Xuong"] = this.Diem_Xuong.Value;
            this.drDanhGia.RefreshData();
            var xml = RenrelorSmodb.ConvertdataToXm(this.drDanhGia, "VTBus_DanhGia", null, null);
            // Sends the serialised rating row, the unit code and the user name joined by "#".
            var returnDataSave = await RenrelorSmlib.SQLExecute("CP_Mobi_VTBus_DanhGia_Save", xml + "#" + user.Ma_Dvcs + "#" + user.UserName, false);
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(returnDataSave))
            {
                return;
            }
            // The page closes only when the status callback passes true; otherwise it stays open
            // with the entered values.
            RenrelorSmodb.PopupNotifiStatus(returnDataSave.data.Tables(0), (isTrue, ei) =>
            {
                if ((bool)isTrue)
                {
                    this.Close();

                }
            });
        }
        
    }
}
