/*
 * Loads the page's data set once through CP_MobiSysDataPageName, reusing ReturnDataPage when it is
 * already set. Table 1 feeds the report command list. The report section is sized from the row
 * count, or collapsed and hidden when the table is empty.
 */
using framewordv2;
using Xamarin.Forms;
using System;
using System.Threading.Tasks;

namespace framewordv2.ContenView
{
    public partial class Consolidated : RenrelorContentView
    {
        public Consolidated()
        {
            InitializeComponent();
        }
        public override void V_LoadData()
        {
            base.V_LoadData();

            // The load is not awaited, so V_LoadData returns before the list fills.
            this.V_LoadAsync();
        }
        async Task<RenrelorDataSet> V_LoadDataRefresh(string status)
        {
            if (ReturnDataPage == null)
            {
                ReturnData returnData = await this.RenrelorSmlib.SQLExecute("CP_MobiSysDataPageName", this.ReturnPageName + "#" + this.user.Ma_Dvcs + "#" + this.user.UserName, true);
                ReturnDataPage = returnData.data;
                return ReturnDataPage;
            }
            else
            {
                return ReturnDataPage;
            }
        }
        async Task V_LoadAsync()
        {

            ReturnDataPage = await this.V_LoadDataRefresh("0");

            this.lsDataCommand_Report.ItemsSource = ReturnDataPage.Tables(1);


            if (ReturnDataPage.Tables(1).Count < 1)
            {
                this.stackDataCommand_Report.HeightRequest = 0;
                this.RenrelorCommand_Report.HeightRequest = 0;
                this.stackDataCommand_Report.IsVisible = false;
                this.RenrelorCommand_Report.IsVisible = false;
            }
            else
            {
                // Rows are counted in fours, rounded up. For example, 5 rows gives 1 plus 1 for
                // the remainder, for a height of 224.
                int TRowCount = ReturnDataPage.Tables(1).Count / 4;
                if (ReturnDataPage.Tables(1).Count % 4 != 0) TRowCount = TRowCount + 1;
                this.stackDataCommand_Report.HeightRequest = 112 * TRowCount;
                this.RenrelorCommand_Report.HeightRequest = 112 * TRowCount;
                this.stackDataCommand_Report.IsVisible = true;
                this.RenrelorCommand_Report.IsVisible = true;
            }

            this.lsDataCommand_Report.RefreshView();
        }
    }
}
