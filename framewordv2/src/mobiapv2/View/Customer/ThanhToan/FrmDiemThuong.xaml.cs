/*
 * Loads reward-point items from the server and lets the user exchange the chosen ones. V_LoadData
 * binds the first row of table 0 as the page context and lists table 1. V_Save sends the whole
 * list back as XML, and the server may refuse it. On success, V_Save writes the total points
 * exchanged into drPh, which the caller must set, then closes with SaveOk set.
 */
using System;
using System.Data;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using framewordv2;

namespace mobiapv2.View.Customer.ThanhToan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmDiemThuong : RenrelorForm
    {
        public RenrelorDataRow drPh;
        public RenrelorDataTable dtDiemThuong;
        public RenrelorDataTable dtDiemDoi;
        RenrelorDataRow drReturn = null;
        RenrelorDataTable dtReturn = null;
        RenrelorDataRow[] _Drs;
        // Binding bo sung
        public string XML = "";
        RenrelorDataSet dataSetToXML = new RenrelorDataSet();
        
        public FrmDiemThuong()
        {
            InitializeComponent();
            // Tittle
            AddBarControl("Điểm thưởng");
            // Event
            cmdSave.Clicked += this.V_Save;
        }
        public async void V_LoadData()
        {
            // Parameters go as one '#'-joined string: "A", the XML, the user's unit code, then the
            // user name.
            ReturnData dataReturn = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_DoiDiem", "A#" + XML + "#" + user.Ma_Dvcs + "#" + user.UserName);
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
            {
                return;
            }

            drReturn = dataReturn.data.Tables(0).Rows(0);
            this.BindingContext = drReturn;

            dtDiemThuong = dataReturn.data.Tables(1);
            dtReturn = dataReturn.data.Tables(0);

            dataDiemThuong.ItemsSource = dtDiemThuong;
            // Only the button colour changes here; the Clicked handler stays attached.
            if (dataReturn.data.Tables(0).Rows(0)["Visiable_XN"].ToString() == "0")
            {
                cmdSave.BackgroundColor = Color.FromHex("#EAEAEA");
            }
        }

        async void V_Save(object sender, EventArgs e)
        {
            // Only rows whose is_chon is '1' count toward the total, although every row is
            // serialized below.
            _Drs = dtDiemThuong.Select("is_chon ='1'").ToArray();
            string xm = RenrelorSmodb.ConvertdataToXm(dtDiemThuong, "DmCart", "Is_Chon,ID_LoTrinh,Id_Cart,Stt_Rec,ViTri,Khuyen_Mai,So_Diem,Doi_Diem", null);

            // For example, chosen rows with Doi_Diem 50 and 30 give 80.
            int T_Doi_Diem = 0;
            foreach (var item in _Drs)
            {
                T_Doi_Diem += Convert.ToInt32(item["DOi_Diem"]);
            }
            ReturnData dataReturn = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_DoiDiem_Save", "A#" + xm + "#" + user.Ma_Dvcs + "#" + user.UserName);
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
            {
                return;
            }

            dtDiemDoi = dataReturn.data.Tables(0);
            // The first row of the last returned table holds Status; "N", after trimming and
            // ignoring case, means refused, and Note explains why.
            if (dataReturn.data.Tables(dataReturn.data.Count - 1).Rows(0)["Status"].ToString().Trim().ToUpper() == "N")
            {
                Msgbox(dataReturn.data.Tables(dataReturn.data.Count - 1).Rows(0)["Note"].ToString().Trim());
                return;
            }

            // The total is written only after the server accepts the exchange.
            drPh["T_Doi_Diem"] = T_Doi_Diem;
            drPh.RefreshData();

            this.SaveOk = true;
            this.Close();
        }
    }
}
