/*
 * Loads one record through a stored-procedure call, binds it to the page and lets the user save a
 * rating. The Danh_Gia flag decides whether the rating area can be used. A list view appears when
 * the stars are below the standard, first for the loaded So_Sao and then on each rating change.
 * Saving serializes the row and closes the form on success.
 */
using Syncfusion.SfRating.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.KhachSan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmDanhGiaKS : RenrelorForm
    {
        /// <summary>
        /// Stays null until V_LoadFrom gets a valid result, which rate_ValueChanged checks.
        /// </summary>
        private RenrelorDataRow drPH;
        public FrmDanhGiaKS()
        {
            InitializeComponent();
            AddBarControl("Đánh giá khách sạn", false, false);
            V_AddHandle();
        }

        protected async override void V_LoadFrom()
        {
            base.V_LoadFrom();
            var dataReturn = await RenrelorSmlib.SQLExecute(cp_name, strParameter);
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
                return;
            drPH = dataReturn.data.Tables(0).Rows(0);
            BindingContext = drPH;
            // Only the string "1" enables rating and saving; any other value leaves the form
            // read-only.
            if(drPH["Danh_Gia"].ToString() == "1")
            {
                stackDG.IsVisible = true;
                stack.IsEnabled = true;
                cmdSave.IsEnabled = true;
            }
            else
            {
                stackDG.IsVisible = false;
                stack.IsEnabled = false;
                cmdSave.IsEnabled = false;
            }
            // With So_Sao 3 and So_Sao_Tieu_Chuan 4, 3 < 4 shows the list; 4 and 4 hide it.
            if (System.Convert.ToDouble(drPH["So_Sao"]) < System.Convert.ToDouble(drPH["So_Sao_Tieu_Chuan"]))
            {
                ShowListView.IsVisible = true;
            }
            else
                ShowListView.IsVisible = false;
        }

        private void V_AddHandle()
        {
            cmdSave.Clicked += V_GuiDanhGia;
        }

        private async void V_GuiDanhGia(object sender, System.EventArgs e)
        {
            var strData = RenrelorSmodb.ConvertdataToXm(drPH, "DatPhong_DanhGia");
            // The serialized row, unit code and user name are joined with "#".
            var returnDataSave = await RenrelorSmlib.SQLExecute("CP_Mobi_Ks_DatPhong_DanhGia_Save",
                strData + "#" + user.Ma_Dvcs + "#" + user.UserName);
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(returnDataSave))
                return;
            RenrelorSmodb.PopupNotifiStatus(returnDataSave.data.Tables(0), (iTrue, ei) =>
            {
                // The form closes only when the callback reports true.
                if ((bool)iTrue)
                {
                    Close();
                }
            });
        }

        private void rate_ValueChanged(object sender, ValueEventArgs e)
        {
            // The rating can change before loading finishes or after it fails.
            if (drPH == null)
                return;
            if(e.Value < System.Convert.ToDouble(drPH["So_Sao_Tieu_Chuan"]))
            {
                ShowListView.IsVisible = true;
            }
            else
                ShowListView.IsVisible = false;
        }
    }
}
