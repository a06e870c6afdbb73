/*
 * Shows a page listing hotels with their room types and room details, all loaded by one query each
 * time the page appears. OnAppearing reads four result tables: table 0 gives the page title, table
 * 1 the hotels, table 2 the room types for each hotel, and table 3 the room details. Controls in
 * each hotel's item toggle its details, open a booking form, or dial the hotel's phone. Tapping an
 * image shows it enlarged in a popup.
 */
using framewordv2;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mobiapv2.View.Customer.DatPhong
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmCtPhongKhachSan : RenrelorForm
    {
        public FrmCtPhongKhachSan()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Rebuilt on every appearance and bound to the list; each entry holds one hotel row, its
        /// rooms and its display state.
        /// </summary>
        List<dataKhachSan> lisKhachSan;
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            var dataReturn = await RenrelorSmlib.SQLExecute(cp_name, strParameter, isShowLoading: false);
            // Ends here without building the list when the returned data fails the check.
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
                return;

            AddBarControl(dataReturn.data.Tables(0).Rows(0)["Ten_DDKs"].ToString(), false, false);
            lisKhachSan = new List<dataKhachSan>();
            foreach (RenrelorDataRow dr in dataReturn.data.Tables(1))
            {
                var ltKs = new dataKhachSan { TTKS = dr, ishow = false };
                ltKs.lsDataPhong = new List<dataPhongKhachSan>();
                foreach (var d1 in dataReturn.data.Tables(2).Select("ma_ks='" + dr["ma_ks"].ToString() + "'"))
                {
                    var fr = new dataPhongKhachSan();
                    fr.phongkhachsan = d1;
                    if (fr.chitietphongkhachsan == null)
                        fr.chitietphongkhachsan = new RenrelorDataTable();
                    foreach (var d2 in dataReturn.data.Tables(3).Select("ma_ks='" + dr["ma_ks"].ToString() + "'"))
                    {
                        // Room-class codes are matched after trimming and upper-casing, so " dlx"
                        // and "DLX" count as equal.
                        if (d2["Ma_hangphong"].ToString().Trim().ToUpper() == d1["Ma_hangphong"].ToString().Trim().ToUpper())
                            fr.chitietphongkhachsan.Add(d2);

                    }
                    ltKs.lsDataPhong.Add(fr);
                }
                // Reserves 280 units of height per room type: three room types give 840, and a
                // hotel with no rooms gets 0.
                ltKs.heightData = ltKs.lsDataPhong.Count * 280;
                lisKhachSan.Add(ltKs);
            }
            lsDataKh.ItemsSource = lisKhachSan;
        }
        void V_ShowChiTiet(object sender, EventArgs e)
        {
            var dr = (dataKhachSan)(sender as RenrelorButton).BindingContext;
            // Flips the bound hotel's show flag; the page's bindings decide what that reveals.
            dr.ishow = !dr.ishow;
        }

        async void V_DatPhong(object sender, EventArgs e)
        {
            var dr = (dataKhachSan)(sender as RenrelorButton).BindingContext;
            // The booking form takes its query name and parameters from the hotel row itself, and
            // V_Load runs before the form is shown.
            var frm = new framewordv2.View.ContentView.KhachSan.FrmDatPhong() { is_enable = false };
            frm.cp_name = dr.TTKS["CP_Name"].ToString();
            frm.strParameter = dr.TTKS["StrParameter"].ToString();
            frm.V_Load();
            await frm.Show(this);
        }
        void RenrelorImage_Clicked(RenrelorFram sender, EventArgs e)
        {
            var dr = (RenrelorDataRow)sender.BindingContext;
            StackLayout lo = new StackLayout();
            lo.BackgroundColor = Color.Gray;
            lo.HorizontalOptions = LayoutOptions.FillAndExpand;
            var lo2 = lo;
            RenrelorPopup pop = new RenrelorPopup();
            lo2.Children.Add(new Image { Aspect = Aspect.Fill, Source = dr["Url_name"].ToString(), HeightRequest = 300, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand });
            pop.ContentView = lo2;
            pop.PopupView.BackgroundColor = Color.Gray;
            // Sizes the popup to the main page width less 32 units.
            pop.PopupView.WidthRequest = Application.Current.MainPage.Width - 32;
            pop.Show();


        }
        void V_Call(RenrelorLabel sender, EventArgs e)
        {
            var dr = (dataKhachSan)sender.BindingContext;
            // Dials the phone number stored in the bound hotel's row.
            RenrelorSmodb.V_Call(dr.TTKS["Dien_thoai"].ToString());
        }
    }
}
