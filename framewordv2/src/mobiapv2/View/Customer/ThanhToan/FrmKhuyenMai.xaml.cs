/*
 * Lets the user pick one promotion for a cart and applies it through three stored procedures.
 * V_LoadData fetches the promotions using id_cart, list_id_cart and the user's unit and name, so
 * those fields need setting first. The radio buttons keep ma_km current. Saving runs a check, may
 * show a note first, then runs the save. On success, the promotion total is written into drPh and
 * the form closes with SaveOk set.
 */
using framewordv2;
using Plugin.Media;
using Syncfusion.ListView.XForms;
using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mobiapv2.View.Customer.ThanhToan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmKhuyenMai : RenrelorForm
    {
        public RenrelorDataRow drPh = new RenrelorDataRow();
        public String ma_km = "";
        public string id_cart = "";
        public string list_id_cart = "";
        public RenrelorDataTable dtKhuyenMai = new RenrelorDataTable();
        public int tien_km = 0;
        public FrmKhuyenMai()
        {
            InitializeComponent();
            AddBarControl("Khuyến mại",false);
           
            this.cmdSave.Clicked += V_Save;
        }

        public async void V_LoadData()
        {
            // Arguments are joined with '#' after a leading "A". Empty ids are sent as empty
            // segments.
            var dataReturn = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_DsKhuyenMai", "A#" + id_cart + "#" + list_id_cart + "#" + user.Ma_Dvcs + "#" + user.UserName);
            if (!(await this.RenrelorSmodb.V_CheckDataReturnAsync(dataReturn)))
                return;
           
            dtKhuyenMai = dataReturn.data.Tables(0);

            // With no rows, the list is hidden and the no-promotion panel shows instead.
            if (dtKhuyenMai.Count == 0)
            {
                stackList.IsVisible = false;
                stackNoKM.IsVisible = true;
            }
            else
            {
                dataKM.ItemsSource = dtKhuyenMai;
                stackList.IsVisible = true;
                stackNoKM.IsVisible = false;
            }
        }
        /// <summary>
        /// Refreshing each row lets the bound radio buttons show the cleared is_chon. Resetting
        /// ma_km means a save sends no promotion code.
        /// </summary>
        private void V_UnselectAll(RenrelorLabel sender, EventArgs e)
        {
            foreach (var i in dtKhuyenMai)
            {
                i["is_chon"]=0;
                i.RefreshData();
            }
            ma_km = "";
        }

        private void V_Check(object sender, CheckedChangedEventArgs e)
        {
            // Unchecking also raises this event, so only the newly checked button updates ma_km.
            if (!e.Value)
                return;
            RenrelorDataRow _drChose = (RenrelorDataRow)((RadioButton)sender).BindingContext;
            ma_km = _drChose["Ma_km"].ToString();
        }

        private async void V_Save(object sender, EventArgs e)
        {

            var dataReturn = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_DsKhuyenMai_ChkSave", "A#" + ma_km + "#" + id_cart + "#" + user.Ma_Dvcs + "#" + user.UserName);
            if (!(await this.RenrelorSmodb.V_CheckDataReturnAsync(dataReturn)))
                return;


            // Status "N" from the check returns a note. Save then runs from the msgbox callback
            // instead of directly. Any other status saves at once.
            if (dataReturn.data.Tables(0).Rows(0)["Status"].ToString().Trim().ToUpper() == "N")
            {
                msgbox(dataReturn.data.Tables(0).Rows(0)["Note"].ToString().Trim(), "Chấp nhận", "Hủy", async (se, ev) =>
                {
                    Save();
                });
            }
            else
            {
                Save();
            }
            
        }

        private async void Save()
        {
            var dataReturnSave = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_DsKhuyenMai_Save", "A#" + ma_km + "#" + id_cart + "#"+list_id_cart+"#" + user.Ma_Dvcs + "#" + user.UserName);
            if (!(await this.RenrelorSmodb.V_CheckDataReturnAsync(dataReturnSave)))
                return;


            // Status "N" means the save was rejected: the note is shown and the form stays open.
            if (dataReturnSave.data.Tables(0).Rows(0)["Status"].ToString().Trim().ToUpper() == "N")
            {
                Msgbox(dataReturnSave.data.Tables(0).Rows(0)["Note"].ToString().Trim());
                return;
            }

            // The total must parse as an integer. It goes into tien_km and drPh before SaveOk and
            // Close, so the caller can read both.
            tien_km = Convert.ToInt32(dataReturnSave.data.Tables(0).Rows(0)["T_Khuyen_Mai"].ToString());
            drPh["T_Khuyen_mai"] = tien_km;
            drPh.RefreshData();
            this.SaveOk = true;
            this.Close();
        }
    }
}
