/*
 * A trip-selection page that keeps several routes open at once. Each route has a summary row in
 * dtDanhSachLoTrinh, a full result set in dsDatalotrinh and the parameter string that produced it
 * in strparameterls, all kept at the same index. V_Load fetches the first route from cp_name and
 * strParameter. Adding, changing, filtering or cancelling a route runs a query, edits the three
 * lists at one index, then calls V_LoadLoTrinh to make that index current, rebuild the trip view
 * in stackDS and recolour the list. Toolbar icons open the cart and the filter popup, and the cart
 * badge is re-queried whenever the page appears.
 */
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using framewordv2;
using mobiapv2.View.Customer.ChonXe.ContenView;
using mobiapv2.View.Customer.ThanhToan;
using mobiapv2.View.Customer.TimLoTrinh;
using Xamarin.Essentials;
using System.Linq;
using System.Threading.Tasks;

namespace mobiapv2.View.Customer.ChonXe
{

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoTrinh : framewordv2.RenrelorForm
	{
        /// <summary>
        /// One summary row per route, bound to DataLT; a row's position is the index used in
        /// dsDatalotrinh and strparameterls.
        /// </summary>
        RenrelorDataTable dtDanhSachLoTrinh;
        public RenrelorDataRow drPH;
        /// <summary>
        /// Full data set per route. Tables(1) feeds the trip list and the seat check in
        /// V_UpdateStt, and Tables(5) and Tables(6) feed the filter popup.
        /// </summary>
        List<RenrelorDataSet> dsDatalotrinh;
        /// <summary>
        /// Parameter string that produced each route, re-sent after the filter XML when the filter
        /// is applied.
        /// </summary>
        List<string> strparameterls;

        /// <summary>
        /// Red cart badge, hidden until getSlVe reports a ticket count above zero.
        /// </summary>
        Frame slve;
        RenrelorLabel txtslve;

        /// <summary>
        /// Row 0 of table 4 from V_Load, giving the normal and selected background colours for the
        /// route list.
        /// </summary>
        RenrelorDataRow drConfigSelect;
        /// <summary>
        /// Index of the route on screen; only V_LoadLoTrinh sets it, and it starts at 0.
        /// </summary>
        int indexcurrenLotrinh;
        public LoTrinh()
        {
            dsDatalotrinh = new List<RenrelorDataSet>();
            strparameterls = new List<string>();

            slve = new Frame
            {
                Padding = new Thickness(6, 0, 6, 0),
                Margin = new Thickness(16, 0, 0, 0),
                BorderColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HeightRequest = 16,
                CornerRadius = 8,
                BackgroundColor = Color.Red,
                HasShadow = false,
                IsVisible = false
            };// So luong cart
            txtslve = new RenrelorLabel
            {
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 10,
                FontFamily = "VNP_Bold",
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // Must run before V_Addhandler and the gridDefault additions, since those controls
            // come from the XAML.
            InitializeComponent();
            this.AddBarControl("Chọn chuyến", false, false);

            V_Addhandler();
            var icon = new Grid();

            RenrelorIcon getit = new RenrelorIcon
            {
                FontSize = 28,
                Icon = "f1cc",
                FontFamily = "IconsRound",
                TextColor = Color.White,
                Margin = new Thickness(0, 4, 0, 0)
            };

            getit.ActivClick = true;
            getit.Clicked += V_ShowCart;

            icon.Children.Add(getit);

            slve.Content = txtslve;

            icon.Children.Add(slve);

            // Icon and badge share one grid cell so the badge overlays the cart icon; the filter
            // icon goes in the next column.
            gridDefault.Children.Add(icon,2,0);


            RenrelorIcon filter = new RenrelorIcon
            {
                FontSize = 28,
                Icon = "e152",
                FontFamily = "IconsRound",
                TextColor = Color.White,
                Margin = new Thickness(0, 4, 0, 0)
            };

            filter.ActivClick = true;
            filter.Clicked += V_iconCartfillter;

            gridDefault.Children.Add(filter, 3, 0);
        }

        /// <summary>
        /// Opens the filter popup on the current route's tables 6 and 5. On a saved close it
        /// rebuilds that route from a new query and reloads it at the same index.
        /// </summary>
        private void V_iconCartfillter(RenrelorLabel sender, EventArgs e)
        {
            RenrelorPopup frmPopup = new RenrelorPopup();
            cvFillterLotrinh frm = new cvFillterLotrinh();

            frm.dtdlLoc = dsDatalotrinh[indexcurrenLotrinh].Tables(6);
            frm.dtNhomLoc = dsDatalotrinh[indexcurrenLotrinh].Tables(5);
            frm.V_LoadData();
                        
            frm.thisParent = frmPopup;
            frmPopup.ContentView = frm;

            frmPopup.ShowBotton(false,"Lọc kết quả");
            frmPopup.Closed += async (seid, ei) =>
            {
                if (frm.isSaveOk == false)
                    return;

                RenrelorDataTable dtdl = new RenrelorDataTable();
                // Reads selections from the same table object handed to the popup as dtdlLoc,
                // keeping rows whose Is_Chon is '1'.
                foreach (RenrelorDataRow dr in dsDatalotrinh[indexcurrenLotrinh].Tables(6).Select("Is_Chon='1'"))
                {
                    dtdl.Add(dr);
                }

                string ss = RenrelorSmodb.ConvertdataToXm(dtdl, "DmCart");
                // The DmCart XML is placed in front of the route's stored parameter string, so the
                // query gets the selected filters plus the route's own criteria.
                ReturnData dataReturn = await RenrelorSmlib.SQLExecute(cp_name , ss + strparameterls[indexcurrenLotrinh],false);

                if (!await this.RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
                {
                    return;
                }

                // The new header is written into the existing summary row instead of replacing it,
                // so the list item and its index stay in place.
                this.RenrelorSmodb.V_UpdateRowToRow(dataReturn.data.Tables(0).Rows(0), dtDanhSachLoTrinh[indexcurrenLotrinh]);

                dsDatalotrinh[indexcurrenLotrinh] = dataReturn.data;
                dsDatalotrinh[indexcurrenLotrinh].RefreshData();

                V_LoadLoTrinh(indexcurrenLotrinh);
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Re-queried on every appearance, so the badge picks up tickets changed on other
            // pages.
            getSlVe();
        }
        protected override void V_LoadFrom()
        {
            base.V_LoadFrom();
            V_Load();
        }

        /// <summary>
        /// Loads the page's query and resets the page to that one result set as route 0.
        /// </summary>
        public async void V_Load()
        {
            ReturnData dataReturn = await RenrelorSmlib.SQLExecute(cp_name, strParameter , false);

            if (!await this.RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
            {
                return;
            }

            this.dtDanhSachLoTrinh = dataReturn.data.Tables(0);
            // drPH is the header of the route on screen (V_LoadLoTrinh). It is passed to the
            // route's trip view and to the change-route form.
            this.drPH = dataReturn.data.Tables(0).Rows(0);
            DataLT.ItemsSource = this.dtDanhSachLoTrinh;
            // Set before V_LoadLoTrinh, because V_UpdateStt reads both colours from this row.
            this.drConfigSelect = dataReturn.data.Tables(4).Rows(0);

            // Clears routes added earlier so the lists restart from this query; the parameter is
            // appended after V_LoadLoTrinh, which does not read it.
            this.dsDatalotrinh.Clear();
            this.strparameterls.Clear();
            this.dsDatalotrinh.Add(dataReturn.data);

            V_LoadLoTrinh(0);

            this.strparameterls.Add(strParameter);

        }


        private void V_Addhandler()
        {
            DataLT.ItemTapped += V_DataLT;
            cmdThemLoTrinh.Clicked += V_cmdThemLoTrinh;
            cmdHuylotrinh.Clicked += V_cmdHuylotrinh;
            cmdthaydoi.Clicked += V_cmdthaydoi;
            cmdContinue.Clicked += V_cmdContinue;
        }
        /// <summary>
        /// Numbers the routes by position (1, 2, 3…) and marks a route checked with a blank number
        /// when any of its trips has Sl_Ghe_Da_Chon above 0. With three routes and seats chosen
        /// only on the second, the numbers read 1, blank, 3.
        /// </summary>
        public void V_UpdateStt()
        {
            foreach (RenrelorDataRow dr in dtDanhSachLoTrinh)
            {
                // IndexOf gives the row's position, which is also its index into dsDatalotrinh.
                dr["stt"] = dtDanhSachLoTrinh.IndexOf(dr) + 1;

                if (dsDatalotrinh[dtDanhSachLoTrinh.IndexOf(dr)].Tables(1).Select("Sl_Ghe_Da_Chon > 0").Count > 0)
                {
                    dr["Stt"] = "";
                    dr["IsCheck"] = "true";
                }
                else
                {
                    dr["IsCheck"] = "false";
                }

                dr["BackgroundColor"] = drConfigSelect["BackgroundColorLT"].ToString();
                dr.RefreshData();

            }
            // Every row got the normal colour in the loop, so only the current route keeps the
            // selected colour and the previous highlight is cleared.
            dtDanhSachLoTrinh.Rows(indexcurrenLotrinh)["BackgroundColor"] = drConfigSelect["BackgroundColorLTSelect"].ToString();
            dtDanhSachLoTrinh.Rows(indexcurrenLotrinh).RefreshData();

        }

        /// <summary>
        /// Opens the route search prefilled from the current header. On save, the current route's
        /// data and stored parameter are replaced with the new search result.
        /// </summary>
        private void V_cmdthaydoi(RenrelorLabel sender, EventArgs e)
        {
            TimLoTrinh.TimLoTrinh frm = new TimLoTrinh.TimLoTrinh();
            frm.diem_bd = drPH["Ben_BD"].ToString();
            frm.diem_kt = drPH["Ben_KT"].ToString();
            frm.Khu_Hoi = drPH["Khu_Hoi"].ToString();
            frm.ngay_di = (DateTime)drPH["Ngay_Di"];
            frm.ngay_ve = (DateTime)drPH["Ngay_Ve"];
            frm.drPH = drPH;
            frm.V_Load();

            frm.Show((ContentPage)Application.Current.MainPage);

            frm.CloseEvent += async (_frm) =>
            {
                if (frm.SaveOk == false)
                {
                    return;
                }

                // The page-level procedure and parameter are overwritten, so a later V_Load (for
                // example after the cart closes) reloads this changed route.
                this.cp_name = frm.cp_name;
                this.strParameter = frm.strParameter;
                ReturnData dataReturn = await RenrelorSmlib.SQLExecute(cp_name, strParameter , false);

                if (!await this.RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
                {
                    return;
                }

                this.RenrelorSmodb.V_UpdateRowToRow(dataReturn.data.Tables(0).Rows(0), dtDanhSachLoTrinh[indexcurrenLotrinh]);

                dsDatalotrinh[indexcurrenLotrinh] = dataReturn.data;
                dsDatalotrinh[indexcurrenLotrinh].RefreshData();

                V_LoadLoTrinh(indexcurrenLotrinh);

                this.strparameterls[indexcurrenLotrinh] = frm.strParameter;

            };
        }

        /// <summary>
        /// After confirmation, cancels the current route with id_lotrinh#A#Ma_Dvcs#UserName. It
        /// then removes the same index from all three lists so they stay aligned, closing the page
        /// when none remain and otherwise showing route 0.
        /// </summary>
        private async void V_cmdHuylotrinh(RenrelorLabel sender, EventArgs e)
        {
            bool status = await this.Msgbox("Bạn chắc chắn muốn huỷ lộ trình này?", "Xác nhận", "Huỷ bỏ");

            if (status == false)
            {
                return;
            }

            String id_lotrinh = dtDanhSachLoTrinh.Rows(indexcurrenLotrinh)["id_lotrinh"].ToString();

            ReturnData dataReturn = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_HuyLoTrinh", id_lotrinh + "#A#"
                    + user.Ma_Dvcs  + "#" + user.UserName ,false);

            if (!await this.RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
            {
                return;
            }


            dtDanhSachLoTrinh.RemoveAt(indexcurrenLotrinh);
            dsDatalotrinh.RemoveAt(indexcurrenLotrinh);
            strparameterls.RemoveAt(indexcurrenLotrinh);

            if (dtDanhSachLoTrinh.Count < 1)
            {
                this.Close();
                return;
            }

            V_LoadLoTrinh(0);
        }

        /// <summary>
        /// Opens an empty route search and, on save, appends the result to all three lists and
        /// shows it as the last route.
        /// </summary>
        private async  void V_cmdThemLoTrinh(RenrelorLabel sender, EventArgs e)
        {
            
            TimLoTrinh.TimLoTrinh frm = new TimLoTrinh.TimLoTrinh();
            frm.Show((ContentPage)Application.Current.MainPage);


            frm.CloseEvent += async (_frm) =>
            {
                if (frm.SaveOk == false)
                {
                    return;
                }

                ReturnData dataReturn = await RenrelorSmlib.SQLExecute(frm.cp_name, frm.strParameter , false);

                if (!await this.RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
                {
                    return;
                }
                
                this.dtDanhSachLoTrinh.Add(dataReturn.data.Tables(0).Rows(0));
                this.dsDatalotrinh.Add(dataReturn.data);
                V_LoadLoTrinh(dtDanhSachLoTrinh.Count - 1);

                this.strparameterls.Add(frm.strParameter);
            };

            // The button stays disabled for three seconds after the search opens, so repeated taps
            // in that window open no further forms.
            cmdThemLoTrinh.IsEnabled = false;
            await Task.Delay(3000);         
            cmdThemLoTrinh.IsEnabled = true;
        }



        /// <summary>
        /// Makes indexlotrinh current: it sets drPH and the page binding to that summary row, then
        /// swaps in the matching trip view.
        /// </summary>
        void V_LoadLoTrinh(int indexlotrinh)
        {
            indexcurrenLotrinh = indexlotrinh;
            drPH = dtDanhSachLoTrinh.Rows(indexlotrinh);

            this.BindingContext = this.dtDanhSachLoTrinh.Rows(indexlotrinh);
            stackDS.Children.Clear();

            // When Khu_Hoi is "1" the route gets cvKhuHoi with the whole data set; otherwise
            // cvLoTrinh gets only table 1.
            if (dtDanhSachLoTrinh.Rows(indexlotrinh)["Khu_Hoi"].ToString() == "1")
            {
                var cvKhuHoi = new cvKhuHoi
                {
                    _frmLotrinh = this,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                cvKhuHoi.dsDataLoTrinh = dsDatalotrinh[indexlotrinh];
                cvKhuHoi.drPH = drPH;
                cvKhuHoi.V_LoadData();
                stackDS.Children.Add(cvKhuHoi);
            }
            else
            {
                var cvLoTrinh = new cvLoTrinh
                {
                    _frmLotrinh = this,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                cvLoTrinh.dtDSChuyen = dsDatalotrinh[indexlotrinh].Tables(1);
                cvLoTrinh.drPH = drPH;
                cvLoTrinh.V_LoadData();
                stackDS.Children.Add(cvLoTrinh);
            }
            // Runs last so the selected colour lands on the index just made current.
            V_UpdateStt();
        }
        private void V_DataLT(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Only Record items carry a route row, so taps on other list items are ignored.
            if (e.ItemType != ItemType.Record)
                return;
            var dr = (RenrelorDataRow)e.ItemData;
            int lotrinh = dtDanhSachLoTrinh.IndexOf(dr);
            V_LoadLoTrinh(lotrinh);
        }
        /// <summary>
        /// Opens the payment form with an empty Procedure.
        /// </summary>
        void V_cmdContinue(object sender, EventArgs e)
        {
            mobiapv2.View.Customer.ThanhToan.FrmThanhToan frm = new FrmThanhToan();
            frm.Procedure = "";
            frm.Show((ContentPage)Application.Current.MainPage);
        }
        /// <summary>
        /// Queries the ticket count for the user's unit and name and shows it on the badge. Sl_Ve
        /// goes through a double, so a value of 3 shows as "3", and the badge is visible only above
        /// zero.
        /// </summary>
        public async void getSlVe()
        {
            ReturnData returnData = await RenrelorSmlib.SQLExecute("CP_MobiKH_Tinh_So_Luong", user.Ma_Dvcs + "#" + user.UserName , false);

            if (!await this.RenrelorSmodb.V_CheckDataReturnAsync(returnData))
            {
                return;
            }

            this.slve.IsVisible = Convert.ToDouble(returnData.data.Tables(0).Rows(0)["Sl_Ve"]) > 0;
            txtslve.Text = Convert.ToDouble(returnData.data.Tables(0).Rows(0)["Sl_Ve"].ToString()).ToString();
        }
        /// <summary>
        /// Opens the payment form, then loads its data. On close, V_Load re-runs the page's current
        /// query and resets the route lists to that single result.
        /// </summary>
        private async void V_ShowCart(RenrelorLabel sender, EventArgs e)
        {
            FrmThanhToan frm = new FrmThanhToan();
            await frm.Show(this);
            frm.V_LoadData();
            frm.CloseEvent += _frm =>
            {
                V_Load();
            };
        }
    }
}
