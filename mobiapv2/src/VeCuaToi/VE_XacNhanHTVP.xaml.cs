/*
 * Builds a confirmation screen for a ticket list and a chosen office. The caller fills drVanPhong,
 * dtData and ma_HTHoanTien before calling V_LoadData. V_LoadData sends these to
 * CP_Mobi_VTHK_HuyVeTM and binds the returned header row and ticket table to the page. The confirm
 * button then sends that returned ticket table to CP_Mobi_VTHK_HuyVe_Save.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using framewordv2;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
namespace mobiapv2.View.Customer.VeCuaToi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VE_XacNhanHTVP : RenrelorForm
    {
        public RenrelorDataRow drPH;
        public RenrelorDataRow drVanPhong;
        public RenrelorDataTable dtData;
        public RenrelorDataTable dtDataVe;
        public string ma_HTHoanTien;
        public VE_XacNhanHTVP()
        {
            InitializeComponent();
            AddBarControl("Thông tin hoàn tiền", false, false);
            V_AddHandle();
        }
        public async void V_LoadData()
        {
            var MaVanPhong = ((Dictionary<string, object>)this.drVanPhong)["Ma_TTCP"].ToString();
            var strVTHK_VE_HUY = RenrelorSmodb.ConvertdataToXm(dtData, "VTHK_VE_Huy");
            // Values are joined with '#' in a fixed order (method code, office, ticket XML, unit,
            // user), so the stored procedure must split them in this same order.
            string SqlParameter = ma_HTHoanTien + "#" + MaVanPhong + "#" + strVTHK_VE_HUY + "#" + user.Ma_Dvcs + "#" + user.UserName;
            ReturnData dataReturn = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_HuyVeTM", SqlParameter);
            if (!(await RenrelorSmodb.V_CheckDataReturnAsync (dataReturn)))
                return;
            // Table 0, row 0 is the header that the page binds to. Table 1 is the ticket list that
            // the confirm step later saves.
            this.drPH = dataReturn.data.Tables(0).Rows(0);
            this.dtDataVe = dataReturn.data.Tables(1);
            this.BindingContext = this.drPH;
            this.DataVe.ItemsSource = this.dtDataVe;
            // Height is sized from the input rows, not the returned ones: 3 rows give 3 * 68 + 33
            // = 237.
            this.frameList.HeightRequest = (int)this.dtData.Count * 68 + 33;
        }
        private void V_AddHandle()
        {
            this.cmdConfirm.Clicked += V_XacNhan;
        }
        async void V_XacNhan(object sender, EventArgs e)
        {
            // This relies on dtDataVe, so V_LoadData must have completed before confirm is
            // pressed.
            var strVTHK_VE_HUY = RenrelorSmodb.ConvertdataToXm(dtDataVe, "VTHK_VE_Huy");
            string SqlParameter = strVTHK_VE_HUY + "#" + user.Ma_Dvcs + "#" + user.UserName;
            ReturnData returnDataSave = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_HuyVe_Save", SqlParameter);
            if (!(await RenrelorSmodb.V_CheckDataReturnAsync(returnDataSave)))
                return;
            RenrelorSmodb.PopupNotifiStatus(returnDataSave.data.Tables(0), (iTrue,i)=>
            {
                // The form closes and sets the shared is_ClsHoanTien flag only on a true status.
                if ((bool)iTrue)
                {
                    this.Close();
                    renrelorDefault.is_ClsHoanTien = true;
                }
            });
        }
    }

}
