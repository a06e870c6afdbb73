/*
 * Shows the bank-transfer payment details for one ticket and lets the user copy them. V_LoadData
 * calls a stored procedure with the ticket and the selected bank, keeps the first row as drPH and
 * binds the form to it, and fills the bank lookup from another result table. Picking a different
 * bank calls V_LoadData again with the new bank. Each copy button puts one drPH column on the
 * clipboard. The confirm button replaces the app's main page with a Success page chosen by
 * is_Thanh_Toan.
 */
using Syncfusion.SfDataGrid.XForms;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Extensions;

namespace framewordv2.View.ContentView.ThanhToan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmNHThanhToan : RenrelorForm
    {
        public string ID_Ve = "";
        public string Ma_Ve = "";
        RenrelorDataRow drPH = null;
        RenrelorDataTable dtDmNH;
        /// <summary>
        /// Chooses which Success page V_XacNhan opens: a "payment successful" message when true,
        /// otherwise an empty message.
        /// </summary>
        bool is_Thanh_Toan;
        public FrmNHThanhToan(string Id_Ve,string ma_ve, bool is_ThanhToan = false)
        {
            InitializeComponent();
            ID_Ve = Id_Ve;
            Ma_Ve = ma_ve;
            // V_LoadData is async void, so the constructor goes on without waiting for the data.
            V_LoadData();
            V_AddHandle();
            is_Thanh_Toan = is_ThanhToan;
        }
        private async void V_LoadData()
        {
            // Parameters are one '#'-joined string, e.g. ticket "5", code "A1", bank "X" give
            // "5#A1#X#<unit>#<user>"; the bank is whatever tk_NH holds at call time.
            ReturnData results = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_ThanhToanCk", string.Concat(ID_Ve, "#", Ma_Ve, "#", tk_NH.Value, "#", user.Ma_Dvcs, "#", user.UserName), false);
            // On a failed check the previous drPH, lookup and binding stay as they were.
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(results))
            {
                return;
            }
          
            // Until the first load succeeds drPH stays null, so a copy tap before then does nothing.
            drPH = results.data.Tables(0).Rows(0);
            // The bank list is the second-to-last table: with three tables, index 1.
            dtDmNH = results.data.Tables(results.data.Count - 2);
            tk_NH.Field_Name = "tk_NH";
            tk_NH.Field_Display = "Ten_NH";
            tk_NH.DtLookup = dtDmNH;
            // Removing before adding keeps one subscription, since every reload runs this;
            // otherwise one bank change would start several reloads.
            tk_NH.ValueChange -= V_ChangedNH;
            tk_NH.ValueChange += V_ChangedNH;
            BindingContext = drPH;
        }
        private void V_AddHandle()
        {
            // Attached once here, not in V_LoadData, so reloads don't duplicate these handlers.
            copyCN.Clicked += V_CopyCN;
            copyCTK.Clicked += V_CopyCTK;
            copySTK.Clicked += V_CopySTK;
            copyND.Clicked += V_CopyND;
            copyTien.Clicked += V_CopyTien;
            cmdXacNhan.Clicked += V_XacNhan;
        }
        /// <summary>
        /// Each copy handler copies one drPH column and shows it in a toast for 1000 ms.
        /// </summary>
        private async void V_CopyCN(RenrelorLabel sender, EventArgs e)
        {
            if (drPH == null) return;
            await Clipboard.SetTextAsync(drPH["Chi_Nhanh"].ToString());
            await this.DisplayToastAsync("Đã sao chép \n" + drPH["Chi_Nhanh"].ToString(), 1000);
        }
        private async void V_CopyCTK(RenrelorLabel sender, EventArgs e)
        {
            if (drPH == null) return;
            await Clipboard.SetTextAsync(drPH["Chu_TK"].ToString());
            await this.DisplayToastAsync("Đã sao chép \n" + drPH["Chu_TK"].ToString(), 1000);
        }
        private async void V_CopyTien(RenrelorLabel sender, EventArgs e)
        {
            if (drPH == null) return;
            await Clipboard.SetTextAsync(drPH["So_Tien"].ToString());
            await this.DisplayToastAsync("Đã sao chép \n" + drPH["So_Tien"].ToString(), 1000);
        }
        private async void V_CopySTK(RenrelorLabel sender, EventArgs e)
        {
            if (drPH == null) return;
            await Clipboard.SetTextAsync(drPH["TK_NH"].ToString());
            await this.DisplayToastAsync("Đã sao chép \n" + drPH["TK_NH"].ToString(), 1000);
        }
        private async void V_CopyND(RenrelorLabel sender, EventArgs e)
        {
            if (drPH == null) return;
            await Clipboard.SetTextAsync(drPH["Noi_dung"].ToString());
            await this.DisplayToastAsync("Đã sao chép \n" + drPH["Noi_dung"].ToString(), 1000);
        }
        private void V_XacNhan(object sender, EventArgs e)
        {
            if (is_Thanh_Toan)
            {
                // Replacing MainPage drops the current navigation stack instead of pushing onto
                // it.
                Application.Current.MainPage = new NavigationPage(new Success("Thanh toán thành công", true));
            }
            else
            {
                Application.Current.MainPage = new NavigationPage(new Success("", false));
            }
        }
        /// <summary>
        /// Any bank change reruns the whole load, replacing drPH and the form's binding.
        /// </summary>
        private void V_ChangedNH(RenrelorButtonLookup _thiDg , RenrelorDataRow item, RenrelorDataRow senderObject)
        {
            V_LoadData();
        }
    }
}
