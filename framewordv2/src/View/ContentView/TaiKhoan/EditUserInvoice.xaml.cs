/*
 * Loads the signed-in user's invoice details through a stored procedure, binds the first returned
 * row to the page, and saves that row back as XML when the save button is clicked. The save
 * handler is attached only after a successful load, so a failed load leaves saving unwired.
 */
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.TaiKhoan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditUserInvoice : RenrelorForm
    {
        public RenrelorDataRow drPh;
        public EditUserInvoice()
        {
            InitializeComponent();
            AddBarControl("Sửa thông tin xuất hóa đơn");
            V_LoadData();
        }

        private async void V_LoadData()
        {
            // Arguments are one '#'-joined string: unit code, then user name.
            ReturnData AM_DataOut = await RenrelorSmlib.SQLExecute("CP_Mobi_LoadDataUser_VAT", user.Ma_Dvcs + "#" + user.UserName);
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(AM_DataOut)) return;
            // Only the first row of the first table is used.
            drPh = AM_DataOut.data.Tables(0).Rows(0);
            BindingContext = drPh;
            cmdSave.Clicked += V_Save;
        }

        private async void V_Save(object sender, System.EventArgs e)
        {
            /* Chỉnh sửa */
            string sql = RenrelorSmodb.ConvertdataToXm(drPh, "UserinfoKH");
            // The row's XML precedes unit code and user name, '#'-separated.
            ReturnData AM_DataOutSave = await RenrelorSmlib.SQLExecute("CP_Mobi_DataUser_VAT_Save", sql + "#" + user.Ma_Dvcs + "#" + user.UserName);
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(AM_DataOutSave)) return;
            // The form closes from the notification callback, not immediately.
            RenrelorSmodb.PopupNotifiStatus(AM_DataOutSave.data.Tables(0), (i, ei) =>
            {
                Close();
            });
        }
    }
}
