/*
 * Shows the signed-in user's comment and a list of user details, fetched once through a stored
 * procedure and cached in renrelorDefault.dtUserinfo so later instances reuse it. The constructor
 * wires the two buttons before the async load starts. Logging out asks the server first, and swaps
 * the main page to the login screen only when that call succeeds.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Net.Http;
using framewordv2.View;
using Newtonsoft.Json;
using Microsoft.AspNetCore.SignalR.Client;
using Xamarin.CommunityToolkit.Extensions;
namespace framewordv2.ContenView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Userinfo : RenrelorContentView
    {
        public Userinfo()
        {
            InitializeComponent();
            V_Addhandler();
            V_Load();
        }
        private void V_Addhandler()
        {
            this.cmdDangXuat.Clicked += V_DangXuat;
            this.cmdDoimatkhau.Clicked += V_Doimatkhau;
        }
        async private void V_Load()
        {
            this.txtcomment.Text = user.Comment;
            if (renrelorDefault.dtUserinfo == null)
            {
                // Parameters travel as one '#'-joined string: unit code, then user name.
                ReturnData rt = await this.RenrelorSmlib.SQLExecute("CP_MobiSysUserinfo", user.Ma_Dvcs + "#" + user.UserName, true);
                if (rt.status == false)
                {
                    Msgbox(rt.message);
                    return;
                }
                renrelorDefault.dtUserinfo = rt.data.Tables(0);
            }
            ListData.ItemsSource = renrelorDefault.dtUserinfo;
            // Each row gets 48 units plus 8 of padding, so three rows request 152.
            this.frmList.HeightRequest = renrelorDefault.dtUserinfo.Count * 48 + 8;
        }
        private void V_Doimatkhau(object sender, EventArgs e)
        {
            RenrelorResetPass cyberpass = new RenrelorResetPass();
            // The cast requires the current main page to be a ContentPage.
            cyberpass.Show((ContentPage)Application.Current.MainPage, null);
        }
        async private void V_DangXuat(object sender, EventArgs e)
        {
            // On failure the message is shown and the user stays signed in.
            ReturnData rt = await this.RenrelorSmlib.SQLExecute("CP_MobiSysLogOut", user.strTokenId + "#" + user.Ma_Dvcs + "#" + user.UserName, true);
            if (rt.status == false)
            {
                Msgbox(rt.message);
                return;
            }
            Application.Current.MainPage = new RenrelorLogin();
        }
    }
}
