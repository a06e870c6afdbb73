/*
 * Loads invoice details from CP_Mobi_VTHK_InfoInvoice each time the page appears and binds them
 * for editing. On save it sends the row as DmInfoInvoice XML to CP_Mobi_VTHK_InfoInvoice_Save.
 * isSuccesss is set and the form closes only when the status popup's callback reports success.
 */
using framewordv2;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mobiapv2.View.Customer.ThanhToan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmTTHoaDon : RenrelorForm
    {
        /// <summary>
        /// Replaced by the loaded row in OnAppearing, so a row set by the caller is not the one
        /// saved.
        /// </summary>
        public RenrelorDataRow drPh;
        public bool isSuccesss = false;
        public FrmTTHoaDon()
        {
            InitializeComponent();
            AddBarControl("Thông tin xuất hóa đơn");
            cmdSave.Clicked += V_Save;

        }

        /// <summary>
        /// Runs on every appearance, so returning to the page rebinds to a fresh row and drops
        /// unsaved edits.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            ReturnData dataReturn = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_InfoInvoice", string.Join("#", new string[]
                { user.Ma_Dvcs, user.UserName }));
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn)) return;
            drPh = dataReturn.data.Tables(0).Rows(0);
            this.BindingContext = drPh;
        }
        async void V_Save(object sender, EventArgs e)
        {
            string xml = this.RenrelorSmodb.ConvertdataToXm(drPh, "DmInfoInvoice");
            ReturnData dataReturn = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_InfoInvoice_Save", string.Join("#", new string[]
                { xml, user.Ma_Dvcs, user.UserName }));
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn)) return;
            // The callback's first argument is cast to bool, and the form closes only when it is
            // true.
            this.RenrelorSmodb.PopupNotifiStatus(dataReturn.data.Tables(0), new Action<object, EventArgs>((isSusscess, es) =>
            {
                if ((bool)isSusscess)
                {
                    isSuccesss = true;
                    Close();
                }

            }));
        }
    }
}
