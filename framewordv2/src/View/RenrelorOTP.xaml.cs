/*
 * Confirms a six-character OTP typed one character per entry, step1 through step6, and completes
 * login with it. The constructor keeps the phone number, email and OTP id for the server call, and
 * shows the email when one is given, otherwise the phone. Typing a character moves focus forward
 * and clearing one moves it back. Filling step6 or pressing continue runs CheckBeforeContinue,
 * which checks every entry, sends the code through CP_MobiSysLoginCheckOTP and, on acceptance,
 * stores the token and name on user and replaces the app's main page.
 */
using Syncfusion.Licensing;
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace framewordv2.View
{
    public partial class RenrelorOTP : RenrelorForm
    {
        string id_OTP = "";
        string Dien_Thoai = "";
        string Email = "";
        public RenrelorOTP(string phoneNumber,string txtEmail,string id_otp)
        {
            InitializeComponent();
            if(string.IsNullOrEmpty(txtEmail))
                txtPhoneNumber.Text = phoneNumber;
            else
                txtPhoneNumber.Text = txtEmail;
            id_OTP = id_otp;
            Dien_Thoai = phoneNumber;
            Email = txtEmail;
            V_AddHandle();
            AddBarControl("Xác nhận OTP", false, false);
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            await Task.Delay(1000);
            step1.Focus();
        }
        private void V_AddHandle()
        {
            step1.TextChanged += V_NextControl;
            step2.TextChanged += V_NextControl;
            step3.TextChanged += V_NextControl;
            step4.TextChanged += V_NextControl;
            step5.TextChanged += V_NextControl;
            step6.TextChanged += V_NextControl;
            cmdTiepTuc.Clicked += V_TiepTuc;
        }

        /// <summary>
        /// Shared TextChanged handler for all six entries: a non-empty new value moves focus to the
        /// next entry, and in step6 it starts verification instead. An empty value moves focus to
        /// the previous entry. Clearing step1 or filling step6 leaves renrelorEntry null, so focus
        /// does not change.
        /// </summary>
        void V_NextControl(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            Entry renrelorEntry = null;
            if (e.NewTextValue.Length > 0)
            {
                if (sender == step1)
                    renrelorEntry = step2;
                if (sender == step2)
                    renrelorEntry = step3;
                if (sender == step3)
                    renrelorEntry = step4;
                if (sender == step4)
                    renrelorEntry = step5;
                if (sender == step5)
                    renrelorEntry = step6;
                if (sender == step6)
                {
                    CheckBeforeContinue();
                }
                    
            }
            else
            {
                if (sender == step3)
                    renrelorEntry = step2;
                if (sender == step4)
                    renrelorEntry = step3;
                if (sender == step5)
                    renrelorEntry = step4;
                if (sender == step6)
                    renrelorEntry = step5;
                if (sender == step2)
                    renrelorEntry = step1;
            }
            if (renrelorEntry == null)
                return;
            renrelorEntry.Focus();
        }
        /// <summary>
        /// Puts the cursor at the start and selects the whole text, so a typed character replaces
        /// the existing one; null text gives a zero-length selection.
        /// </summary>
        void V_Forcus(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            ((Xamarin.Forms.Entry)sender).CursorPosition = 0;

            ((Xamarin.Forms.Entry)sender).SelectionLength = ((Xamarin.Forms.Entry)sender).Text == null ? 0 : ((Xamarin.Forms.Entry)sender).Text.Length;
        }

        private bool V_CheckOTPNull(Controler.RenrelorEntryOTP txtEntry)
        {
            // On an empty entry it shows a popup and focuses that entry; CheckBeforeContinue stops
            // at the first failure, so focus lands on the earliest missing character.
            if (string.IsNullOrEmpty(txtEntry.Text) || txtEntry.Text == "")
            {
                RenrelorSmodb.PopupNotifiStatusFalse("Bạn không để trống trường dữ liệu");
                txtEntry.Focus();
                return false;
            }
            return true;
        }
        void V_TiepTuc(System.Object sender, System.EventArgs e)
        {
            CheckBeforeContinue();
        }
        async void CheckBeforeContinue()
        {
            if (!V_CheckOTPNull(step1))
                return;
            if (!V_CheckOTPNull(step2))
                return;
            if (!V_CheckOTPNull(step3))
                return;
            if (!V_CheckOTPNull(step4))
                return;
            if (!V_CheckOTPNull(step5))
                return;
            if (!V_CheckOTPNull(step6))
                return;
            // Joins the entries in order, so entries holding 1 through 6 give the code 123456.
            string OTP = step1.Text + step2.Text + step3.Text + step4.Text + step5.Text + step6.Text;
            // Device id, phone, email, OTP id and code go in one '#'-separated string; an empty
            // email still keeps its slot, giving two adjacent '#'.
            var ret = await RenrelorSmlib.SQLExecute("CP_MobiSysLoginCheckOTP", user.IdDevice + "#" + Dien_Thoai + "#" + Email + "#" + id_OTP + "#" + OTP, true);
            // A null result or null data ends silently, while a failed status shows the server
            // message.
            if (ret == null)
            {
                return;
            }
            if (!ret.status)
            {
                Msgbox(ret.message);
                return;
            }
            if (ret.data == null)
                return;
            // Only the first row of the first table is read; Status N means rejection, and its
            // Note is shown.
            if (ret.data.Tables(0).Rows(0)["Status"].ToString().ToUpper() == "N")
            {
                RenrelorSmodb.PopupNotifiStatusFalse(ret.data.Tables(0).Rows(0)["Note"].ToString());
            }
            else
            {
                user.strTokenId = ret.data.Tables(0).Rows(0)["TokenKey"].ToString();
                user.Comment = ret.data.Tables(0).Rows(0)["ten_kh"].ToString();
                // The edit page gets the full dataset when updateUserinfo is 1 or the returned
                // name equals the phone number; otherwise the main form becomes the main page.
                if (ret.data.Tables(0).Rows(0)["updateUserinfo"].ToString().ToUpper() == "1" || ret.data.Tables(0).Rows(0)["ten_kh"].ToString() == Dien_Thoai)
                {
                    EditUserInfo page1 = new EditUserInfo();
                    
                    page1.dsdata = ret.data;
                    Application.Current.MainPage = page1;
                }
                else
                {
                    Application.Current.MainPage = new RenrelorFrmMain();
                }
            }
        }
    }
}
