/*
 * Fills a dashboard view from one server-side procedure call. The result set is fetched once and
 * cached, and its tables are then handed out in a fixed order to a chart, six text labels and a
 * list. V_LoadData starts this load without awaiting it, so the view fills in only after the call
 * returns.
 */
using framewordv2;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.ContenView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Sales : RenrelorContentView
    {
        public Sales()
        {
            InitializeComponent();
        }
        public override void V_LoadData()
        {
            base.V_LoadData();
            V_LoadAsync();
        }
        private async Task<RenrelorDataSet> V_LoadDataRefresh(string status)
        {
            // When a result set is already cached, it is reused and no query runs.
            if (ReturnDataPage == null)
            {
                // The procedure receives a single '#'-joined string holding the page name, then
                // the unit code, then the user name.
                ReturnData returnData = await RenrelorSmlib.SQLExecute("CP_MobiSysDataPageName", ReturnPageName + "#" + user.Ma_Dvcs + "#" + user.UserName, true);
                ReturnDataPage = returnData.data;
                return ReturnDataPage;
            }
            return ReturnDataPage;
        }
        private async Task V_LoadAsync()
        {
            ReturnDataPage = await V_LoadDataRefresh("0");
            // The counter starts handlers at table 1, so table 0 is skipped: the chart gets table
            // 1, deliveries get table 2 and stock gets table 3.
            int i = 0;
            i = i + 1; V_Load_Do_Thi_SL(i);
            i = i + 1; V_Load_Giao_Xe(i);
            i = i + 1; V_Load_Ton_Xe(i);
        }
        private void V_Load_Do_Thi_SL(int iTable)
        {
            ChartThongke.DataSource = ReturnDataPage.Tables(iTable);
        }
        private void V_Load_Giao_Xe(int iTable)
        {
            // Row 0 is read as the delivered line and row 1 as the not-yet-delivered line, each
            // with its description, day count and month count.
            txtDa_giao_dien_giai.Text = ReturnDataPage.Tables(iTable).Rows(0)["Dien_giai"].ToString();
            txtDa_giao_ngay.Text = ReturnDataPage.Tables(iTable).Rows(0)["Sl_ngay"].ToString();
            txtDa_giao_thang.Text = ReturnDataPage.Tables(iTable).Rows(0)["Sl_thang"].ToString();
            txtChua_giao_dien_giai.Text = ReturnDataPage.Tables(iTable).Rows(1)["Dien_giai"].ToString();
            txtChua_giao_ngay.Text = ReturnDataPage.Tables(iTable).Rows(1)["Sl_ngay"].ToString();
            txtChua_giao_thang.Text = ReturnDataPage.Tables(iTable).Rows(1)["Sl_thang"].ToString();
        }
        private void V_Load_Ton_Xe(int iTable)
        {
            ListTonKho.ItemsSource = ReturnDataPage.Tables(iTable);
        }
    }
}
