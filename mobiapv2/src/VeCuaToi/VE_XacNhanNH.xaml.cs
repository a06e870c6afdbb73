/*
 * Shows and confirms a refund for cancelled tickets. The caller fills the bank fields and
 * dtDSVeHuy, then calls V_Load, which sends them to a stored procedure. V_Load binds the returned
 * header row to the page and keeps the returned ticket table. The Confirm button sends that table
 * to a save procedure and closes the page when the result popup reports success.
 */
using framewordv2;
using Syncfusion.ListView.XForms;
using Syncfusion.ListView.XForms.Control.Helpers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mobiapv2.View.Customer.VeCuaToi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VE_XacNhanNH : RenrelorForm
    {
        /// <summary>
        /// These public fields must be set before V_Load runs, because it reads them directly.
        /// </summary>
        public string ma_HT_Hoan_Tien;
        public string tenNganHang;
        public string chiNhanh;
        public string STK;
        public string chuTK;
        public RenrelorDataTable dtve;
        public RenrelorDataTable dtDSVeHuy;
        RenrelorDataRow drPH;

        public VE_XacNhanNH()
        {
            InitializeComponent();
            V_AddHandle();
            AddBarControl("Thông tin hoàn tiền", false, false);
        }

        public async void V_Load()
        {
            var xmlData = RenrelorSmodb.ConvertdataToXm(dtDSVeHuy, "VTHK_VE_Huy");
            
            // The procedure gets its parameters by position in a '#'-separated string, so this
            // order must not change.
            ReturnData dataReturn = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_HuyVeCK", ma_HT_Hoan_Tien + "#" + tenNganHang + "#" + chiNhanh + "#" + STK + "#" + chuTK + "#"+xmlData + "#" + user.Ma_Dvcs + "#" + user.UserName, false);

            bool checkData = await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn);
            if (!checkData)
            {
                return;
            }

            // The first table's first row becomes the binding context, and the second table is
            // kept for V_XacNhan to save.
            drPH = dataReturn.data.Tables(0).Rows(0);
            dtve = dataReturn.data.Tables(1);

            DataVe.ItemsSource = dtDSVeHuy;

            // Each row takes 68 units, plus 33 for the header; for example, 3 tickets give 3 × 68
            // + 33 = 237.
            frameList.HeightRequest = dtDSVeHuy.Count * 68 + 33;

            BindingContext = drPH;
        }

        void V_AddHandle()
        {
            cmdConfirm.Clicked += V_XacNhan;
        }

        async void V_XacNhan(object sender, EventArgs e)
        {
            // This relies on V_Load having already filled dtve.
            string xmlData = RenrelorSmodb.ConvertdataToXm(dtve, "VTHK_VE_Huy");
            ReturnData returnDataSave = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_HuyVe_Save", xmlData + "#" + user.Ma_Dvcs + "#" + user.UserName, false);

            bool checkData = await RenrelorSmodb.V_CheckDataReturnAsync(returnDataSave);
            if (!checkData)
            {
                return;
            }

            RenrelorSmodb.PopupNotifiStatus(returnDataSave.data.Tables(0), (iTrue, ei) =>
            {
                // The page closes only when the popup callback passes true.
                if ((bool)iTrue)
                {
                    Close();
                }
            });
        }
    }
}
