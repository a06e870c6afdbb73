/*
 * Shows the details of one room category together with its photos. V_LoadData sends ma_Ks,
 * ma_HangPhong and the user's unit and name to a stored procedure, so both codes must be set
 * before it runs. The first row of the result is bound to the view and the second table fills the
 * photo list. Tapping a photo opens it enlarged in a gray popup.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.KhachSan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cvTTHangPhong : RenrelorContentView
    {
        public RenrelorDataRow drPH;
        public RenrelorDataTable dtAnhPhong;

        public string ma_Ks = "";
        public string ma_HangPhong = "";

        public cvTTHangPhong()
        {
            InitializeComponent();
        }

        private void V_ImageClicked(RenrelorFram sender, EventArgs e)
        {
            // Each tapped frame is bound to a data row whose URL_Name column holds the image
            // source.
            RenrelorDataRow dr = (RenrelorDataRow)sender.BindingContext;
            RenrelorPopup popup = new RenrelorPopup();

            popup.ContentView = new StackLayout { BackgroundColor = Color.Gray, HorizontalOptions = LayoutOptions.FillAndExpand, Children = {
                new Image { Aspect = Aspect.Fill, Source = dr["URL_Name"].ToString(), HeightRequest = 300,
                            HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand }
            } };
            popup.PopupView.BackgroundColor = Color.Gray;
            // The popup is 32 units narrower than the page, so a 400-wide page gives 368.
            popup.PopupView.WidthRequest = Application.Current.MainPage.Width - 32;
            popup.Show(false);
        }


        public async override void V_LoadData()
        {
            base.V_LoadData();

            // The parameters are joined with '#' in the order hotel code, category code, unit,
            // user name.
            ReturnData res = await RenrelorSmlib.SQLExecute("CP_Mobi_Ks_InfoHangPhong", ma_Ks + "#" + ma_HangPhong + "#" + user.Ma_Dvcs + "#" + user.UserName, false);
            if (res == null)
            {
                // A null result leaves the current bindings unchanged and shows nothing.
                return;
            }
            if (!res.status)
            {
                Msgbox(res.message);
                return;
            }

            // Expects at least two tables, with the first holding at least one row.
            drPH = res.data.Tables(0).Rows(0);
            dtAnhPhong = res.data.Tables(1);

            BindingContext = drPH;
            listAnh.ItemsSource = dtAnhPhong;
        }
    }
}
