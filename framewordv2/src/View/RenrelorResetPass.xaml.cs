/*
 * Changes the signed-in user's password. After checking that the new password is not empty and
 * matches the confirmation, it hashes the old and new passwords and sends them with user.UserName
 * to CP_MobiSysResetPass, then shows the server's Note. The back control closes the form.
 */
using Syncfusion.Licensing;
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace framewordv2.View
{
    public partial class RenrelorResetPass : RenrelorForm
    {
        public RenrelorResetPass()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            V_AddHandle();
        }
        public void V_AddHandle()
        {
            this.Cmdback.ActivClick = true;
            this.Cmdback.Clicked += V_Close;
            CmdDangNhap.Clicked += V_WelcomeAsync;
        }
        async void V_WelcomeAsync(System.Object sender, System.EventArgs e)
        {
            if (string.IsNullOrEmpty(CTBNewPass.Text))
            {
                Msgbox("Tài khoản không để trắng!");
                return;
            }
            if (CTBNewPass.Text != CTBConfirmPass.Text)
            {
                Msgbox("Mật khẩu nhập lại không khớp!");
                return;
            }
            // A null old password is treated as empty; both values are trimmed before hashing, so
            // surrounding spaces never count.
            string enOldPass = MD5.CreateMD5((CTBOldPass.Text ?? string.Empty).Trim());
            string enNewPass = MD5.CreateMD5(CTBNewPass.Text.Trim());
            var ret = await RenrelorSmlib.SQLExecute("CP_MobiSysResetPass", user.UserName + "#" + enOldPass + "#" + enNewPass, false);
            if (!ret.status)
            {
                Msgbox(ret.message);
                return;
            }
            var dt = ret.data.Tables(0);
            // Both outcomes show Note; Status N only ends the handler early.
            if (dt.Rows(0)["Status"].ToString().Trim()=="N")
            {
                Msgbox(dt.Rows(0)["Note"].ToString().Trim());
                return;
            }
            Msgbox(dt.Rows(0)["Note"].ToString().Trim());
        }
        void V_Close(framewordv2.RenrelorLabel sender, System.EventArgs e)
        {
            Close();
        }
    }
}
