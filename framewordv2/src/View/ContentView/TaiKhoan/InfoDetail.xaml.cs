/*
 * Shows the signed-in user's personal, invoice and VIP details, reloading them from a stored
 * procedure each time the page appears and binding the returned tables to three lists. Tapping the
 * avatar sends its new image source to the server. Two buttons open the info and invoice editing
 * pages on top of this one.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.TaiKhoan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoDetail : RenrelorForm
    {
        /// <summary>
        /// Holds row 0 of the first result table, which supplies the image, VIP caption and VIP
        /// visibility flag.
        /// </summary>
        RenrelorDataRow drPH;
        RenrelorDataTable dt_TTCaNhan, dt_TTHoaDon, dt_TTVip;
        public InfoDetail()
        {
            InitializeComponent();
            this.AddBarControl("Thông tin cá nhân", false, false);

            V_AddHandle();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Parameters are joined with '#' in the order unit code, then user name.
            ReturnData d = await RenrelorSmlib.SQLExecute("CP_Mobi_EditDataUser", user.Ma_Dvcs + "#" + user.UserName, false);
            // Stops before touching any binding when the check fails, so the page keeps its
            // previous data.
            if (!await this.RenrelorSmodb.V_CheckDataReturnAsync(d))
                return;

            drPH = d.data.Tables(0).Rows(0);
            dt_TTCaNhan = d.data.Tables(1);
            dt_TTHoaDon = d.data.Tables(2);
            dt_TTVip = d.data.Tables(3);

            DataTTCaNhan.ItemsSource = dt_TTCaNhan;
            DataTTHoaDon.ItemsSource = dt_TTHoaDon;
            DataTTVip.ItemsSource = dt_TTVip;

            // Each row is given 36 units, so 5 rows give a height of 180.
            stackCaNhan.HeightRequest = dt_TTCaNhan.Count * 36;
            stackHoaDon.HeightRequest = dt_TTHoaDon.Count * 36;

            urlImage.strSource = drPH["UrlImage"].ToString();
            captionVip.Text = drPH["CaptionHead"].ToString();
            // The VIP section is shown only when the flag is exactly "0".
            stackVip.IsVisible = drPH["Visible_VIP"].ToString() == "0";

            renrelorDefault.ImageUser = drPH["UrlImage"].ToString();
        }

        private void V_AddHandle()
        {
            cmdEditInfo.Clicked += V_EditInfo;
            cmdEditInvoice.Clicked += V_EditInvoice;
            urlImage.ClickedAfter += V_SaveImageToServer;
        }

        private async void V_SaveImageToServer(ImageButton sender, EventArgs e)
        {
            ReturnData d = await RenrelorSmlib.SQLExecute("cp_mobiUpdateImageUserinfoKh", urlImage.strSource + "#" + user.Ma_Dvcs + "#" + user.UserName, false);
            if (!await this.RenrelorSmodb.V_CheckDataReturnAsync(d))
                return;

            // The local user copy changes only after the server call passes the check.
            user.urlImage = urlImage.strSource;
        }

        private async void V_EditInfo(RenrelorLabel sender, EventArgs e)
        {
            EditUserInfo Tam = new EditUserInfo();
            await Tam.Show(this, null);
        }

        private async void V_EditInvoice(RenrelorLabel sender, EventArgs e)
        {
            EditUserInvoice Tam = new EditUserInvoice();
            await Tam.Show(this, null);
        }
    }
}
