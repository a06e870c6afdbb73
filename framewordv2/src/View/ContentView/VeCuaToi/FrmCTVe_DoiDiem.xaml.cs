/*
 * Shows a points-exchange form for one ticket and talks to the server through named stored
 * procedures with '#'-joined parameter strings. V_LoadData binds the first returned row as the
 * form's data context, so it must run before So_Diem changes, because the handlers read drPh. Each
 * change to So_Diem asks the server to recalculate and copies the result into that bound row. Save
 * sends the chosen points with the ticket code and closes the form once the server accepts them.
 */
using System;
using System.Linq;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace framewordv2.View.ContentView.VeCuaToi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmCTVe_DoiDiem : RenrelorForm
    {
        /// <summary>
        /// Row bound as the form's BindingContext; both handlers read Ma_Ve from it.
        /// </summary>
        RenrelorDataRow drPh;
        string ma_ve = "";
        public FrmCTVe_DoiDiem()
        {
            InitializeComponent();
            
            this.AddBarControl("Đổi điểm", false, false);
            V_AddHandle();
        }
        public async void V_LoadData()
        {

            ReturnData dataReturn = await RenrelorSmlib.SQLExecute(cp_name, strParameter, false);
            if (!(await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))) { return; }
            drPh = dataReturn.data.Tables(0).Rows(0);
            this.BindingContext = drPh;
            Ghi_Chu.BindingContext = dataReturn.data.Tables(1).Rows(0);
        }

        void V_AddHandle() {
            cmdSave.Clicked += V_Save;
            So_Diem.ValueChanged += V_TinhToan;
           
        }

        private async void V_TinhToan(object sender, Syncfusion.SfNumericTextBox.XForms.ValueEventArgs e)
        {
            // Commas become dots so that a value rendered as "1,5" is sent as "1.5".
            string strParameter = "A#1#" + drPh["Ma_Ve"].ToString() + "#" + drPh["Doi_Diem"].ToString().Replace(",", ".").Trim()
                + "#" + So_Diem.Value.ToString().Replace(",", ".").Trim()
                + "#" + this.user.Ma_Dvcs + "#" + this.user.UserName;
            ReturnData dataReturn = await this.RenrelorSmlib.SQLExecute("CP_Web_VTHK_BanVe_GetDoiDiem", strParameter, false);
            if (!await this.RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
            {
                return;
            }
            int nCount;
            nCount = Convert.ToInt32(dataReturn.data.Count);
            if (nCount == 0)
            {
                return;
            }
            // The last returned table carries the status; "N" stops the update, and its Note is
            // shown only when msg is "Y".
            if (dataReturn.data.Tables(nCount - 1).Rows(0)["status"].ToString().Trim() == "N")
            {
                if (dataReturn.data.Tables(nCount - 1).Rows(0)["msg"].ToString().Trim() == "Y")
                {
                    this.Msgbox(dataReturn.data.Tables(nCount - 1).Rows(0)["Note"].ToString().Trim());
                }

                return;
            }
            // Updating the bound row in place lets the bound controls show the recalculated
            // values.
            this.RenrelorSmodb.V_UpdateRowToRow(dataReturn.data.Tables(0).Rows(0), drPh);
            this.V_UpdateList();
        }
        void V_UpdateList()
        {
         
        }
        async void V_Save(object sender, EventArgs e)
        {
            ma_ve = drPh["Ma_Ve"].ToString();
            ReturnData dataReturn = await RenrelorSmlib.SQLExecute("CP_Web_VTHK_DoiDiemKhuyenMai_Save", "A#1##" + So_Diem.Value + "#" + this.ma_ve + "#" + user.Ma_Dvcs + "#" + user.UserName, false);
            if (!(await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))) { return; }
            // Status is upper-cased before comparing, so "n" also counts as rejected and keeps the
            // form open.
            if (dataReturn.data.Tables(0).Rows(0)["Status"].ToString().Trim().ToUpper() == "N")
            {
                this.RenrelorSmodb.PopupNotifiStatus(dataReturn.data.Tables(0), (iTrue, ei) => { });
            }
            else {
                Close();
            }
        }
    }
}
