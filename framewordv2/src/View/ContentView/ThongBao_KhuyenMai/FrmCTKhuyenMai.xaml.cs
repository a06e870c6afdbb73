/*
 * Each time it appears, the page runs a query, binds the first result row as its context and the
 * second result table to a list, and shows the detail button unless that row's is_Link is "0".
 * Tapping the button opens the row's Url_link.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.ThongBao_KhuyenMai
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmCTKhuyenMai : RenrelorForm
    {
        RenrelorDataRow drPH;
        public FrmCTKhuyenMai()
        {
            InitializeComponent();
            AddBarControl("Chi tiết ưu đãi", false, false);
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            ReturnData rt = await RenrelorSmlib.SQLExecute(cp_name, strParameter, false);
            // A failed check returns early, leaving drPH and any earlier bindings unchanged.
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(rt))
            {
                return;
            }
            drPH = rt.data.Tables(0).Rows(0);
            lsDataKM.ItemsSource = rt.data.Tables(1);
            BindingContext = drPH;
            if (drPH["is_Link"].ToString() == "0")
            {
                cmdChiTiet.IsVisible = false;
                cmdChiTiet.IsEnabled = false;
            }
            else
            {
                cmdChiTiet.IsVisible = true;
                cmdChiTiet.IsEnabled = true;
            }
        }
        private async void V_ChiTiet(RenrelorLabel sender, System.EventArgs e)
        {
            // An empty Url_link is ignored, even when the button is visible.
            if (!string.IsNullOrEmpty(drPH["Url_link"].ToString()))
            {
                RenrelorSmodb.V_OpenWebsite(drPH["Url_link"].ToString());
            }
        }
    }
}
