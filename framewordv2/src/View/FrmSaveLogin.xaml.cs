using System;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace framewordv2.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmSaveLogin : RenrelorForm
    {
        int _countSeconds = 5;
        public FrmSaveLogin()
        {
            InitializeComponent();
            V_ToHomePage();
        }
        void V_ToHomePage()
        {
            // Ticks once per second starting from 5. Returning Convert.ToBoolean(count) keeps the
            // timer running while the count is non-zero and stops it when it reaches 0. That gives
            // about five seconds before the switch to the main form. Once this page is no longer
            // the main page (the button went to it), the timer stops without setting it again.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (Application.Current.MainPage != this)
                    return false;
                this._countSeconds--;
                this.txtCount.Text = "Sau " + this._countSeconds.ToString() + " giây sẽ tự động đi đến trang chủ";
                if (this._countSeconds == 0)
                {
                    Application.Current.MainPage = new RenrelorFrmMain();
                }
                return Convert.ToBoolean(this._countSeconds);
            });
        }

        /// <summary>
        /// Skips the countdown: the timer stops at its next tick, as this is no longer the main page.
        /// </summary>
        private void RenrelorButton_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage = new RenrelorFrmMain();
        }
    }
}
