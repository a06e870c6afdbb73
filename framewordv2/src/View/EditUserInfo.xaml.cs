/*
 * Lets the signed-in user edit their own profile row. The caller must set dsdata before the page
 * appears. OnAppearing binds the first row of table 1 as the page's context and gives tables 2 and
 * 3 to the ma_nn and ma_md lookups. The name, address and email entries show grey placeholder text
 * while empty and clear it on focus. Save turns any placeholder left in an entry back into an
 * empty value and refuses a name equal to user.UserName. It then sends the row to
 * CP_MobileUserInfoKH and, on success, replaces the main page with FrmSaveLogin.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace framewordv2.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditUserInfo : RenrelorForm
    {
        /// <summary>
        /// Must hold at least four tables, with at least one row in table 1, before OnAppearing
        /// reads it.
        /// </summary>
        public RenrelorDataSet dsdata;
        /// <summary>
        /// The row being edited. It is the page's BindingContext, and V_Save writes the entries
        /// back into it.
        /// </summary>
        RenrelorDataRow drPH;
        public EditUserInfo()
        {
            InitializeComponent();
            AddBarControl("Sửa thông tin cá nhân", false, false);
            V_AddHandle();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            drPH = dsdata.Tables(1).Rows(0);
            ma_nn.Field_Display = "ten_nn";
            ma_nn.Field_Name = "ma_nn";
            ma_nn.DtLookup = dsdata.Tables(2);
            ma_md.Field_Display = "ten_md";
            ma_md.Field_Name = "ma_md";
            ma_md.DtLookup = dsdata.Tables(3);
            // This emptiness check runs before BindingContext is assigned below.
            if (string.IsNullOrEmpty(txtEmail.Text))
            {
                txtEmail.Text = "Nhập email để được hưởng chương trình ưu đãi";

            }
            BindingContext = drPH;
        }

        void V_AddHandle()
        {
            this.cmdSave.Clicked += this.V_Save;
            this.txtEmail.Focused += this.V_EmailFocus;
            this.txtEmail.Unfocused += this.V_EmailUnfocus;

            this.ten_kh.Focused += this.V_Ten_KhFocus;
            this.ten_kh.Unfocused += this.V_Ten_KhUnfocus;

            this.Dia_chi.Focused += this.V_Dia_ChiFocus;
            this.Dia_chi.Unfocused += this.V_Dia_ChiUnfocus;
        }

        /// <summary>
        /// When the address is left empty, the placeholder text goes back in, shown in light grey.
        /// </summary>
        private void V_Dia_ChiUnfocus(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(this.Dia_chi.Text))
            {
                this.Dia_chi.Text = "Nhập địa chỉ";
                this.Dia_chi.TextColor = Color.FromHex("#DCDCDC");
            }
        }

        /// <summary>
        /// Only the exact placeholder is cleared, so text the user typed stays. The colour switches
        /// to dark in either case.
        /// </summary>
        private void V_Dia_ChiFocus(object sender, FocusEventArgs e)
        {
            if (this.Dia_chi.Text == "Nhập địa chỉ")
            {
                this.Dia_chi.Text = "";
            }
            this.Dia_chi.TextColor = Color.FromHex("#323232");
        }

        /// <summary>
        /// The name entry uses the same placeholder pattern as the address entry, with its own
        /// placeholder text.
        /// </summary>
        private void V_Ten_KhUnfocus(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(this.ten_kh.Text))
            {
                this.ten_kh.Text = "Nhập họ và tên";
                this.ten_kh.TextColor = Color.FromHex("#DCDCDC");
            }
        }

        private void V_Ten_KhFocus(object sender, FocusEventArgs e)
        {
            if (this.ten_kh.Text == "Nhập họ và tên")
            {
                this.ten_kh.Text = "";
            }
            this.ten_kh.TextColor = Color.FromHex("#323232");
        }

        /// <summary>
        /// The email entry uses the same placeholder pattern, and its placeholder text matches the
        /// one OnAppearing sets.
        /// </summary>
        private void V_EmailUnfocus(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(this.txtEmail.Text))
            {
                this.txtEmail.Text = "Nhập email để được hưởng chương trình ưu đãi";
                this.txtEmail.TextColor = Color.FromHex("#DCDCDC");
            }
        }

        private void V_EmailFocus(object sender, FocusEventArgs e)
        {
            if (this.txtEmail.Text == "Nhập email để được hưởng chương trình ưu đãi")
            {
                this.txtEmail.Text = "";
            }
            this.txtEmail.TextColor = Color.FromHex("#323232");
        }

        private async void V_Save(object sender, EventArgs e)
        {
            // Both sides are compared in upper case. Placeholder text still in the entry means
            // nothing was typed, so an empty string is stored.
            if(this.ten_kh.Text.ToUpper() == "NHẬP HỌ VÀ TÊN")
            {
                drPH["ten_kh"] = "";
                
            }
            else
            {
                drPH["ten_kh"] = this.ten_kh.Text;
            }
            if (this.txtEmail.Text.ToUpper() == "NHẬP EMAIL ĐỂ ĐƯỢC HƯỞNG CHƯƠNG TRÌNH ƯU ĐÃI")
            {
                drPH["Email"] = "";

            }
            else
            {
                drPH["Email"] = this.txtEmail.Text;
            }
            if (this.Dia_chi.Text.ToUpper() == "NHẬP ĐỊA CHỈ")
            {
                drPH["Dia_Chi"] = "";               

            }
            else
            {
                drPH["Dia_Chi"] = this.Dia_chi.Text;
            }

            // The row is refreshed after all three fields are written and before the name check
            // and the send.
            drPH.RefreshData();
           
            // A name equal to user.UserName shows a message and stops the save without sending
            // anything.
            if (drPH["ten_kh"].ToString() == user.UserName)
            {
                Msgbox("Tên của bạn phải khác số điện thoại");
                return;
            }            
            // The parameter string for the procedure is built from drPH using the name
            // "UserinfoKH".
            string strmaster = this.RenrelorSmodb.ConvertdataToXm(drPH, "UserinfoKH");
         
            ReturnData x = await this.RenrelorSmlib.SQLExecute("CP_MobileUserInfoKH", strmaster);
           
           
            if(x== null)
            {
                return;

            }
            if (!x.status)
            {
                Msgbox(x.message);
                return;
            }
            
            // Status is upper-cased but not trimmed before the "N" test, and the Note is shown
            // upper-cased.
            if (x.data.Tables(0).Rows(0)["Status"].ToString().ToUpper() == "N")
            {
                Msgbox(x.data.Tables(0).Rows(0)["Note"].ToString().ToUpper());
                return;
            }
            // A successful save replaces the whole main page, so this form is left without
            // returning to the previous page.
            Application.Current.MainPage = new FrmSaveLogin();
        }
    }
}
