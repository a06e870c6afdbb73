/*
 * Logs a user in by region code, phone number and email, then opens an RenrelorOTP page. For code
 * +84, the leading digit of the number is dropped and the code is put in front, so "0123456789"
 * becomes "+84123456789". Other codes send the typed number without the code. Under +84, a
 * 10-digit number starting with 0 triggers login as soon as it is typed. The continue button
 * triggers it by hand, and the email field appears only for other codes.
 */
#pragma warning disable XFS0000
#pragma warning disable CS0105
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
#pragma warning restore CS0105
#pragma warning restore XFS0000
namespace framewordv2.View
{
    public partial class RenrelorLogin : RenrelorForm
    {
        public RenrelorDataTable DmMaVung;
        public RenrelorDataRow drUser;
        public RenrelorLogin()
        {
            InitializeComponent();
            V_Addhandler();
        }
        /// <summary>
        /// On each appearance, the region lookup is reset to +84 and user.logout is called, so
        /// coming back to this page ends the session.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.Ma_Vung.Field_Display = "ten_vung";
            this.Ma_Vung.Field_Name = "ma_vung";
            this.Ma_Vung.DtLookup = renrelorDefault.dtMaVung;
            this.Ma_Vung.Value = "+84";
            this.Ma_Vung.Text = "+84";
            user.logout();
        }
        void V_Addhandler()
        {
            this.cmdTiepTuc.Clicked += this.V_TiepTuc;
            this.txtPhoneNumber.TextChanged += this.V_PhoneNumberChanged;
            this.txtEmail.TextChanged += this.V_EmailChanged;
            Ma_Vung.ValueChange += V_Ma_VungChanged;
        }

        /// <summary>
        /// The email field is shown only when the code is not +84, and the lookup's text is kept
        /// equal to its value.
        /// </summary>
        private void V_Ma_VungChanged(RenrelorButtonLookup _thiDg, RenrelorDataRow item, RenrelorDataRow senderObject)
        {
            if (this.Ma_Vung.Value != "+84")
            {
                this.borEmail.IsVisible = true;
            }
            else
            {
                this.borEmail.IsVisible = false;
            }
            this.Ma_Vung.Text = this.Ma_Vung.Value;
        }

        /// <summary>
        /// Allows 10 digits for +84 and 20 for other codes. A warning shows whenever the first
        /// digit is not 0.
        /// </summary>
        private async void V_PhoneNumberChanged(object sender, TextChangedEventArgs e)
        {
            var PhoneNumber = (sender as RenrelorEntry).Text;
            var maso = "";
            if (PhoneNumber.Length > 0)
            {
                maso = PhoneNumber.Substring(0, 1);
            }
            if (this.Ma_Vung.Value == "+84")
            {
                this.txtPhoneNumber.MaxLength = 10;

            }
            else
            {
                this.txtPhoneNumber.MaxLength = 20;
            }
            if (maso != "0" && PhoneNumber.Length > 0)
            {
                this.txtWarning.IsVisible = true;
            }
            else
                this.txtWarning.IsVisible = false;

            // Auto-login fires only for 10 digits, code +84 and a leading 0. The email is sent as
            // typed, even when the email field is hidden.
            if (PhoneNumber.Length == 10 && this.Ma_Vung.Value == "+84" && maso == "0")
            {
                if (string.IsNullOrEmpty(txtPhoneNumber.Text))
                {
                    return;
                }
                var phone = Ma_Vung.Value; 
                if (Ma_Vung.Value == "+84")
                {
                    phone += txtPhoneNumber.Text.Substring(1, txtPhoneNumber.Text.Length - 1);
                }
                else
                    phone += txtPhoneNumber.Text;
                if (await user.V_Login(this, this.txtEmail.Text, phone, true))
                {
                    this.user.UserName = this.txtPhoneNumber.Text;
                    RenrelorOTP OTP = new RenrelorOTP(phone, this.txtEmail.Text, renrelorDefault.id_otp);
                    await OTP.Show(this);
                }
            }

        }
        /// <summary>
        /// Enables the continue button, in orange, only when the email is non-empty and the phone
        /// number starts with 0. Otherwise the button stays grey and disabled, whatever the region
        /// code.
        /// </summary>
        private void V_EmailChanged(object sender, TextChangedEventArgs e)
        {
            var email = (sender as RenrelorEntry).Text;
            var maso = "";
            if (!string.IsNullOrEmpty(this.txtPhoneNumber.Text))
            {
                maso = this.txtPhoneNumber.Text.Substring(0, 1);

            }
            if (email.Length > 0 && !string.IsNullOrEmpty(this.txtPhoneNumber.Text) && this.txtPhoneNumber.Text.Length > 0 && maso == "0")
            {
                this.cmdTiepTuc.BackgroundColor = Color.FromHex("#D75300");
                this.cmdTiepTuc.IsEnabled = true;

            }
            else
            {
                this.cmdTiepTuc.BackgroundColor = Color.FromHex("#DCDCDC");
                this.cmdTiepTuc.IsEnabled = false;
            }
        }
        /// <summary>
        /// Repeats the auto-login path for +84, returning on an empty number. Other codes log in
        /// with the raw typed number and send it to the OTP page unchanged.
        /// </summary>
        private async void V_TiepTuc(object sender, EventArgs e)
        {
            var phone = Ma_Vung.Value;
            if (this.Ma_Vung.Value == "+84")
            {
                if (string.IsNullOrEmpty(txtPhoneNumber.Text))
                {
                    return;
                }
                if (Ma_Vung.Value == "+84")
                {
                    phone += txtPhoneNumber.Text.Substring(1, txtPhoneNumber.Text.Length - 1);
                }
                else
                    phone += txtPhoneNumber.Text;
                if (await user.V_Login(this, this.txtEmail.Text, phone, true))
                {
                    this.user.UserName = this.txtPhoneNumber.Text;
                    RenrelorOTP OTP = new RenrelorOTP(phone, this.txtEmail.Text, renrelorDefault.id_otp);
                    await OTP.Show(this);
                }
            }    
            else if (await user.V_Login(this, this.txtEmail.Text, this.txtPhoneNumber.Text, true))
                {
                    this.user.UserName = this.txtPhoneNumber.Text;
                    RenrelorOTP OTP = new RenrelorOTP(this.txtPhoneNumber.Text, this.txtEmail.Text, renrelorDefault.id_otp);
                    await OTP.Show(this);
                }
        }
    }
}
