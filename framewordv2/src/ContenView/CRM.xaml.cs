/*
 * Fetches one data set for the page from the server procedure CP_MobiSysDataPageName and keeps it
 * in ReturnDataPage, so later loads reuse it. Table 1 is bound to the CS command list and table 2
 * to the CR list. Each section's height comes from its row count, and the section is hidden when
 * its table is empty.
 */
using framewordv2;
using Xamarin.Forms;
using System;
using System.Threading.Tasks;

namespace framewordv2.ContenView
{
    public partial class CRM : RenrelorContentView
    {
        public CRM()
        {
            InitializeComponent();
        }
        public override void V_LoadData()
        {
            base.V_LoadData();

            // The load is not awaited, so V_LoadData returns before the lists are filled.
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
                this.lsDataCommand_CS.ItemsSource = ReturnDataPage.Tables(1); 
                this.lsDataCommand_CR.ItemsSource = ReturnDataPage.Tables(2); 
     

            // With no rows, the height is set to zero as well as hiding the section, so the
            // section takes no space in the layout.
            if (ReturnDataPage.Tables(1).Count < 1)
            {
                this.stackDataCommand_CS.HeightRequest = 0;
                this.RenrelorCommand_CS.HeightRequest = 0;
                this.stackDataCommand_CS.IsVisible = false;
                this.RenrelorCommand_CS.IsVisible = false;
            }
            else
            {
                // This is ceiling division by four. For example, 9 rows gives 9/4 = 2, and the
                // remainder 1 raises it to 3, for a height of 336.
                int TRowCount = ReturnDataPage.Tables(1).Count / 4;
                if (ReturnDataPage.Tables(1).Count % 4 != 0) TRowCount = TRowCount + 1;
                this.stackDataCommand_CS.HeightRequest = 112 * TRowCount;
                this.RenrelorCommand_CS.HeightRequest = 112 * TRowCount;
                this.stackDataCommand_CS.IsVisible = true;
                this.RenrelorCommand_CS.IsVisible = true;
            }
            if (ReturnDataPage.Tables(2).Count < 1)
            {
                this.stackDataCommand_CR.HeightRequest = 0;
                this.RenrelorCommand_CR.HeightRequest = 0;
                this.stackDataCommand_CR.IsVisible = false;
                this.RenrelorCommand_CR.IsVisible = false;
            }
            else
            {
                int TRowCount = ReturnDataPage.Tables(2).Count / 4;
                if (ReturnDataPage.Tables(2).Count % 4 != 0) TRowCount = TRowCount + 1;
                this.stackDataCommand_CR.HeightRequest = 112 * TRowCount;
                this.RenrelorCommand_CR.HeightRequest = 112 * TRowCount;
                this.stackDataCommand_CR.IsVisible = true;
                this.RenrelorCommand_CR.IsVisible = true;
            }

            // The lists are redrawn only after both sections have their final heights.
            this.lsDataCommand_CS.RefreshView();
            this.lsDataCommand_CR.RefreshView();

        }
    }
}
