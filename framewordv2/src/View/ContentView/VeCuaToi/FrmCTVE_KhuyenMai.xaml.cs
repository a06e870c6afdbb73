/*
 * Shows the promotions available for a ticket and saves the one picked. V_LoadData runs the
 * cp_name procedure with strParameter and fills dtKhuyenMai. It then shows either the list or a
 * no-promotion message. Checking a radio button stores that row's Ma_KM in ma_km, and
 * V_UnselectAll clears every row's is_chon flag along with ma_km. The save button sends ma_km and
 * ma_ve with the user's unit and name. The form closes on success and shows the returned status
 * otherwise.
 */
using System;
using framewordv2;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.VeCuaToi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmCTVE_KhuyenMai : RenrelorForm
    {
        public FrmCTVE_KhuyenMai()
        {
            InitializeComponent();
            AddBarControl("Khuyến mại", false, false);
            // Sets the content height to the main page height minus a per-platform amount (60 on
            // iOS, 8 on Android); other platforms keep the height from the markup.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    stack.HeightRequest = Application.Current.MainPage.Height - 60;
                    break;
                case Device.Android:
                    stack.HeightRequest = Application.Current.MainPage.Height - 8;
                    break;
                default:
                    break;
            }
            cmdSave.Clicked += V_Save;
        }
        public RenrelorDataRow drPh;
        public RenrelorDataTable dtKhuyenMai;
        public int tien_km;
        public async void V_LoadData()
        {
            ReturnData dataReturn = await this.RenrelorSmlib.SQLExecute(cp_name, strParameter, false);
            if (!await this.RenrelorSmodb.V_CheckDataReturnAsync(dataReturn)) { return; }
            dtKhuyenMai = dataReturn.data.Tables(0);
            // An empty first table swaps the list for the no-promotion panel instead of binding
            // zero rows.
            if (dtKhuyenMai.Count == 0)
            {
                stackList.IsVisible = false;
                stackNoKM.IsVisible = true;
            }
            else
            {
                dataKM.ItemsSource = dtKhuyenMai;
                stackList.IsVisible = true;
                stackNoKM.IsVisible = false;
            }
        }
        public string ma_km = "", ma_ve ="";
        private void V_UnselectAll(RenrelorLabel sender, EventArgs e)
        {
            foreach (var item in dtKhuyenMai)
            {
                item["is_chon"] = 0;
                item.RefreshData();
            }
            ma_km = "";
        }
        private void V_Check(object sender, CheckedChangedEventArgs e)
        {
            // Unchecking a button raises this event too; returning when the value is false stops
            // an unchecked button from changing ma_km.
            if (!e.Value)
                return;
            var casted = (RenrelorDataRow)((RadioButton)sender).BindingContext;
            ma_km = casted["Ma_KM"].ToString();
        }

        private async void V_Save(object sender, EventArgs e)
        {
            // Fields are joined with '#' in a fixed order. For example, ma_km "K1" and ma_ve "V9"
            // give "A#2#K1#0#V9#" followed by Ma_Dvcs, '#' and UserName.
            ReturnData dataReturn = await this.RenrelorSmlib.SQLExecute("CP_Web_VTHK_DoiDiemKhuyenMai_Save", "A#2#" + ma_km  + "#" + 0 + "#" + ma_ve + "#" + user.Ma_Dvcs + "#" + user.UserName, false);
            if (!await this.RenrelorSmodb.V_CheckDataReturnAsync(dataReturn)) { return; }
            // Only a Status of "N", after trimming and ignoring case, keeps the form open; any
            // other value closes it.
            if (dataReturn.data.Tables(0).Rows(0)["Status"].ToString().Trim().ToUpper() == "N")
            {
                this.RenrelorSmodb.PopupNotifiStatus(dataReturn.data.Tables(0), (iTrue, ei) =>
                {
                    return;
                });
            }
            else
            {
                this.Close();
            }
        }
    }
}
