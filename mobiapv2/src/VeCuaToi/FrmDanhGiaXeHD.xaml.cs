/*
 * Shows a form for rating a contract vehicle. On load it runs the procedure named in cp_name with
 * strParameter and binds the first row of the first result table to the page. The Danh_Gia flag in
 * that row decides whether rating is allowed. The star value is compared with So_Sao_Tieu_Chuan to
 * show or hide the extra list, both on load and whenever the rating changes. Saving serializes the
 * bound row and closes the form when the returned status is true.
 */
using framewordv2;
using Syncfusion.SfRating.XForms;
using Syncfusion.XForms.Buttons;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mobiapv2.View.Customer.VeCuaToi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmDanhGiaXeHD : RenrelorForm
    {
        /// <summary>
        /// Set by V_LoadFrom once the data check passes, then read by both the save and rating
        /// handlers.
        /// </summary>
        private RenrelorDataRow drPH;
        public FrmDanhGiaXeHD()
        {
            InitializeComponent();
            AddBarControl("Đánh giá xe hợp đồng", false, false);
            V_AddHandle();

        }

        protected override async void V_LoadFrom()
        {
            base.V_LoadFrom();
            ReturnData dataReturn = await RenrelorSmlib.SQLExecute(cp_name, strParameter, false);
            if (!(await this.RenrelorSmodb.V_CheckDataReturnAsync(dataReturn)))
            {
                return;
            }
            drPH = dataReturn.data.Tables(0).Rows(0);
            this.BindingContext = drPH;
            // Only the value "1" enables rating; any other value hides the rating panel and
            // disables input and saving.
            if (drPH["Danh_Gia"].ToString() == "1")
            {
                this.stackDG.IsVisible = true;
                this.stack.IsEnabled = true;
                this.cmdSave.IsEnabled = true;
            }
            else
            {
                this.stackDG.IsVisible = false;
                this.stack.IsEnabled = false;
                this.cmdSave.IsEnabled = false;
            }
            // Example: So_Sao 2 with a standard of 3 shows the list; 3 or more hides it.
            if (Convert.ToDouble(drPH["So_Sao"]) < Convert.ToDouble(drPH["So_Sao_Tieu_Chuan"]))
            {
                this.ShowListView.IsVisible = true;
            }
            else
            {
                this.ShowListView.IsVisible = false;
            }

        }
        private void V_AddHandle()
        {
            this.cmdSave.Clicked += V_GuiDanhGia;
        }

        private async void V_GuiDanhGia(object sender, EventArgs e)
        {
            // Zero stars means nothing was chosen, so the save stops before any server call.
            if (((double)drPH["So_Sao"]) == 0D)
            {
                this.Msgbox("Bạn chưa chọn số sao đánh giá");
                return;
            }
            string par = this.RenrelorSmodb.ConvertdataToXm(drPH, "VTHD_Feedback", null, null);
            // Parameters are joined with '#': the row's XML, then the unit code, then the user
            // name.
            ReturnData returnDataSave = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHD_DanhGia_Save", par + "#"
                   + user.Ma_Dvcs + "#"
                   + user.UserName, false);
            if (!(await this.RenrelorSmodb.V_CheckDataReturnAsync(returnDataSave)))
            {
                return;
            }
            this.RenrelorSmodb.PopupNotifiStatus(returnDataSave.data.Tables(0), delegate (object iTrue, EventArgs ei)
              {
                  // The form closes only when the popup reports true; otherwise it stays open.
                  if ((bool)iTrue)
                  {
                      this.Close();
                      return;
                  }
              }
              );
        }

        private void rate_ValueChanged(object sender, ValueEventArgs e)
        {
            // Uses the same threshold as the load step, but compares the newly chosen value
            // instead of the bound So_Sao.
            if (e.Value < Convert.ToDouble(drPH["So_Sao_Tieu_Chuan"]))
            {
                this.ShowListView.IsVisible = true;
                return;
            }
            this.ShowListView.IsVisible = false;

        }
    }
}
