/*
 * Lets the user enter a server address, saves it on the shared user object and closes the page,
 * while the back label closes the page without saving.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RenrelorFrmCauHinh : RenrelorForm
    {
        public RenrelorFrmCauHinh()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            this.V_Addhanler();
        }

        private void V_Addhanler()
        {
            Cmdback.ActivClick = true;
            Cmdback.Clicked += V_Close;
            CmdSave.Clicked += this.V_Save;
        }

        void V_Save(object sender, EventArgs e)
        {
            // Empty input shows a message and keeps the page open, leaving the stored address
            // unchanged.
            if (string.IsNullOrEmpty(TxtServerName.Text))
            {
                Msgbox("Địa chỉ máy chủ không để trắng");
                return;
            }
            else
            {
                if (!TxtServerName.Text.ToUpper().Contains("HTTPS://"))
                    user.ServerName = "https://" + TxtServerName.Text + ".welbenix.example";
                else
                    user.ServerName = TxtServerName.Text;
            }
            this.Close();
        }

        void V_Close(RenrelorLabel sender, EventArgs e)
        {
            this.Close();
        }
    }
}
