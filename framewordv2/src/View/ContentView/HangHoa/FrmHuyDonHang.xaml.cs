/*
 * Order-cancellation form. On load it runs the procedure named by cp_name and binds the first row
 * of table 0 to the form, lists table 1 as images, and uses table 2 as the reason lookup.
 * Confirming sends the row key, the chosen reason, the note, the unit and the user name to
 * CP_Mobi_VTHH_Huy_Save. It then shows the returned status and closes only on success.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using framewordv2.Controler;
using Xamarin.Essentials;

namespace framewordv2.View.ContentView.HangHoa
{
    public partial class FrmHuyDonHang : RenrelorForm
    {
        public string Ma_DH;
        public RenrelorDataRow drPH;
        RenrelorDataTable dtMa_LD;
        public FrmHuyDonHang()
        {
            InitializeComponent();
            AddBarControl("Hủy đơn hàng", false, false);
            V_Addhandle();
        }
        protected async override void V_LoadFrom()
        {
            base.V_LoadFrom();
            ReturnData ck = await RenrelorSmlib.SQLExecute(cp_name, strParameter);
            // The negated check equals true when validation fails, so loading stops there.
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(ck) == true) return;
            // Table 0 must hold at least one row, or this indexing fails.
            drPH = ck.data.Tables(0).Rows(0);
            dtMa_LD = ck.data.Tables(2);
            listImage.ItemsSource = ck.data.Tables(1);
            // The lookup stores the Ma_LD column and shows Ten_LD to the user.
            Ma_LD.Field_Name = "Ma_LD";
            Ma_LD.Field_Display = "Ten_LD";
            Ma_LD.DtLookup = dtMa_LD;
            this.BindingContext = drPH;

        }
        void V_Addhandle()
        {

            cmdXacNhan.Clicked += V_XacNhan;
            dien_giai.Focused += V_DienGiaiFocused;
        }

        private void V_DienGiaiFocused(object sender, FocusEventArgs e)
        {
            // Clears the placeholder prompt on focus, keeping any note typed earlier.
            if (dien_giai.Text == "Nhập nội dung diễn giải")
                dien_giai.Text = "";
        }
        async void V_XacNhan(object sender, EventArgs e)
        {
            // If the placeholder text is still there, the reason in the row is blanked, so an
            // empty note is sent.
            if (dien_giai.Text == "Nhập nội dung diễn giải")
            {
                drPH["Ly_Do_Huy"] = "";
                drPH.RefreshData();
            }
            string sttRec = drPH["stt_rec"].ToString();
            string maLyDo = Ma_LD.Value;
            // Parameters are joined with '#', so a '#' in the note is sent as the server's escape
            // for it.
            string lyDoHuy = RenrelorSmodb.RenrelorTranstring(drPH["Ly_Do_Huy"].ToString(), "#");
            ReturnData ck = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHH_Huy_Save", sttRec + "#" + maLyDo + "#" + lyDoHuy + "#" + user.Ma_Dvcs + "#" + user.UserName);
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(ck) == true) return;
            RenrelorSmodb.PopupNotifiStatus(ck.data.Tables(0), (isTrue, ei) =>
            {
                // A false status leaves the form open so the user can try again.
                if (Convert.ToBoolean(isTrue) == true)
                {
                    this.Close();
                }
            });

        }
    }
}
