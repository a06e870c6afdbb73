/*
 * Loads the signed-in user's record by company code and user name when the page appears, binds the
 * form to the first returned row and fills the two lookups from named tables. Save turns that same
 * row into XML and sends it with the same two keys. If saving succeeds, the user's Comment is set
 * from the row's Ten_KH.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.TaiKhoan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditUserInfo : RenrelorForm
    {
        
        public EditUserInfo()
        {
            InitializeComponent();
            AddBarControl("Sửa thông tin cá nhân", false, false);
            // Wiring here rather than in OnAppearing means the Save handler is attached once, even
            // though the page can appear many times.
            V_AddHandle();
        }

        RenrelorDataSet dsDataEditUser;
        RenrelorDataTable dtDmNN;
        RenrelorDataTable dtDmMDDL;
        RenrelorDataRow drPh;
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            #region Lấy dữ liệu
            // Arguments are packed into one '#'-separated string: company code, then user name.
            var redt = await RenrelorSmlib.SQLExecute("CP_Mobi_LoadDataUser",
              user.Ma_Dvcs + '#'
             + user.UserName
             , false);
            // On a failed check nothing below runs, so the lookups and binding keep whatever they
            // held.
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(redt))
            {
                return;
            }
            // This row is the one V_Save serializes and reads Ten_KH from.
            drPh = redt.data.Tables(0).Rows(0);
            dsDataEditUser = RenrelorSmodb.V_SetDataToDataset(redt.data, redt.data.Tables(redt.data.Count -1));
            dtDmNN = dsDataEditUser.Tables("DmNN");
            dtDmMDDL= dsDataEditUser.Tables("DmMDDL");
            // Each lookup stores the code column and shows the name column.
            Ma_NN.Field_Name = "Ma_NN";
            Ma_NN.Field_Display = "Ten_NN";
            Ma_NN.DtLookup = dtDmNN;
            Ma_MD.Field_Name = "Ma_MD";
            Ma_MD.Field_Display = "Ten_MD";
            Ma_MD.DtLookup = dtDmMDDL;
            BindingContext = drPh;

            #endregion
        }
        private void V_AddHandle()
        {
            cmdSave.Clicked += V_Save;
        }
        private async void V_Save(object sender, System.EventArgs e)
        {
            var dataXml = RenrelorSmodb.ConvertdataToXm(drPh, "UserinfoKH", null, null);

            ReturnData redtSave = await RenrelorSmlib.SQLExecute("CP_Mobi_DataUser_Save",dataXml + '#' + user.Ma_Dvcs + '#' + user.UserName, false);
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(redtSave))
            {
                return;
            }
            // Closing the form happens in the popup's callback.
            RenrelorSmodb.PopupNotifiStatus(redtSave.data.Tables(0), (sednder, er) =>
            {
                Close();
            }
            );
            user.Comment = drPh["Ten_KH"].ToString();
            drPh.RefreshData();
        }
    }
}
