/*
 * Builds the four-tab main screen, places content views in the home and ticket tabs at
 * construction, and keeps the tab header colours in step with the selected tab. indextab records
 * the last selected tab so OnAppearing can refresh the home or account view on return, and mainVe
 * lets a caller request a jump to the third tab on the next appearance. Counts read from a stored
 * procedure feed both the badges on this page and the home view.
 */
using Syncfusion.XForms.TabView;
using framewordv2.View.ContentView;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using framewordv2.View.ContentView.HangHoa;
using framewordv2.View.ContentView.VeCuaToi;

namespace framewordv2.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RenrelorFrmMain : RenrelorForm
    {
        /// <summary>
        /// Static, so one view is shared by every main page created; selecting tab 2 replaces it in
        /// stackticket with a fresh view.
        /// </summary>
        private static cvVeCuaToi cvVe = new cvVeCuaToi();
        int indextab = 0;
        CVMain _main = new CVMain();
        /// <summary>
        /// A caller sets this to 1 so the next OnAppearing selects index 2, after which it is reset
        /// to 0.
        /// </summary>
        public int mainVe = 0;
        public RenrelorFrmMain()
        {
            InitializeComponent();
            renrelorDefault.isLogin = true;
            this.V_AddHandler();
            stackHome.Content = null;
            stackHome.Content = _main;
            stackticket.Content = null;
            stackticket.Content = cvVe;
            // Platforms other than iOS and Android keep the tab view's default height.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    TableMain.TabHeight = 80;
                    break;
                case Device.Android:
                    TableMain.TabHeight = 66;
                    break;
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            V_TinhSL();
            // Returning while on the home tab reattaches the same home view, whereas returning on
            // tab 3 builds a new account view each time.
            if (indextab == 0)
            {
                stackHome.Content = null;
                stackHome.Content = _main;
            }
            if (indextab == 3)
            {
                stackUserinfo.Content = null;
                stackUserinfo.Content = new ContentView.TaiKhoan.cvTaiKhoan();
            }
            if (mainVe == 1)
            {
                TableMain.SelectedIndex = 2;
                mainVe = 0;
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; badges and the home view update only
        /// once the query finishes. The parameter joins the unit code and user name with '#'. The
        /// first row of the first table is read, and each badge is hidden when its count is zero,
        /// e.g. SL_Ve_DD = 3 shows its frame with text "3", while 0 hides it.
        /// </summary>
        public async void V_TinhSL()
        {
            ReturnData return_data = await RenrelorSmlib.SQLExecute("CP_MobiKH_Tinh_So_Luong", user.Ma_Dvcs + "#" + user.UserName, false);
            // A failed check stops here, leaving the badges and home view as they were.
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(return_data))
                return;
            double sl_hang = Convert.ToDouble(return_data.data.Tables(0).Rows(0)["SL_Yc_Hang"]);
            double sl_ve = Convert.ToDouble(return_data.data.Tables(0).Rows(0)["SL_Ve_DD"]);
            double sl_ks = Convert.ToDouble(return_data.data.Tables(0).Rows(0)["SL_Yc_Ks"]);
            frameSL_Ve_DD.IsVisible = sl_ve != 0;
            sl_ve_dd.Text = sl_ve.ToString().Trim();
            frameSL_Yc_Hang.IsVisible = sl_hang != 0;
            sl_yc_hang.Text = sl_hang.ToString().Trim();
            // The home view receives a copy of the row rather than the row itself.
            RenrelorDataRow row = return_data.data.Tables(0).Rows(0).Copy();
            _main.V_Get_SoLuong_KhachHang(row);
        }
        private void V_AddHandler()
        {
            this.TableMain.SelectionChanged += new System.EventHandler<Syncfusion.XForms.TabView.SelectionChangedEventArgs>(this.V_TableMainSelectionChanged);
        }

        /// <summary>
        /// Each case colours the chosen tab's icon and label orange and resets the others to a grey
        /// icon and white label. Tab 0 also recomputes the counts, and tabs 1 to 3 build a fresh
        /// content view on every selection. An index outside 0 to 3 changes no colours but is still
        /// stored in indextab.
        /// </summary>
        private void V_TableMainSelectionChanged(object sender, Syncfusion.XForms.TabView.SelectionChangedEventArgs e)
        {

            switch (e.Index)
            {
                case 0:
                    iconHome.TextColor = Color.FromHex("#D75300");
                    labelHome.TextColor = Color.FromHex("#D75300");
                    iconHH.TextColor = Color.FromHex("#A7B0BE");
                    labelHH.TextColor = Color.White;
                    iconVe.TextColor = Color.FromHex("#A7B0BE");
                    labelVe.TextColor = Color.White;
                    iconUser.TextColor = Color.FromHex("#A7B0BE");
                    labelUser.TextColor = Color.White;
                    this.V_TinhSL();
                    stackHome.Content = _main;
                    break;
                case 1:
                    iconHH.TextColor = Color.FromHex("#D75300");
                    labelHH.TextColor = Color.FromHex("#D75300");
                    iconHome.TextColor = Color.FromHex("#A7B0BE");
                    labelHome.TextColor = Color.White;
                    iconVe.TextColor = Color.FromHex("#A7B0BE");
                    labelVe.TextColor = Color.White;
                    iconUser.TextColor = Color.FromHex("#A7B0BE");
                    labelUser.TextColor = Color.White;
                    stackMessage.Content = new cvHangHoa();
                    break;
                case 2:
                    iconVe.TextColor = Color.FromHex("#D75300");
                    labelVe.TextColor = Color.FromHex("#D75300");
                    iconHome.TextColor = Color.FromHex("#A7B0BE");
                    labelHome.TextColor = Color.White;
                    iconHH.TextColor = Color.FromHex("#A7B0BE");
                    labelHH.TextColor = Color.White;
                    iconUser.TextColor = Color.FromHex("#A7B0BE");
                    labelUser.TextColor = Color.White;
                    stackticket.Content = new cvVeCuaToi();
                    break;
                case 3:
                    iconUser.TextColor = Color.FromHex("#D75300");
                    labelUser.TextColor = Color.FromHex("#D75300");
                    iconHome.TextColor = Color.FromHex("#A7B0BE");
                    labelHome.TextColor = Color.White;
                    iconHH.TextColor = Color.FromHex("#A7B0BE");
                    labelHH.TextColor = Color.White;
                    iconVe.TextColor = Color.FromHex("#A7B0BE");
                    labelVe.TextColor = Color.White;
                    stackUserinfo.Content = new ContentView.TaiKhoan.cvTaiKhoan();
                    break;
            }
            // Stored after the switch so OnAppearing knows which tab to refresh.
            indextab = e.Index;
        }
    }
}
