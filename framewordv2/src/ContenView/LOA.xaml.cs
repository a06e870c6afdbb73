/*
 * Loads one data page for this view and binds its tables 1 and 2 to two list views, sizing each
 * list's container to fit its items. V_LoadData starts the asynchronous load. The page is fetched
 * once through a stored procedure, kept in ReturnDataPage and reused on later loads.
 */
using Newtonsoft.Json;
using Plugin.Media;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.ContenView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LOA : RenrelorContentView
    {
        public LOA()
        {
            InitializeComponent();
        }
        public override void V_LoadData()
        {
            base.V_LoadData();
            // The load is not awaited, so V_LoadData returns before the lists are filled and
            // sized.
            this.V_LoadAsync();
        }
        private async Task<RenrelorDataSet> V_LoadDataRefresh(string status)
        {
            // A query runs only when no page is cached; once ReturnDataPage is set, every later
            // call returns that same page.
            if (ReturnDataPage == null)
            {
                // The parameter string joins the page name, the user's unit code and the user name
                // with '#' separators.
                ReturnData data =await RenrelorSmlib.SQLExecute("CP_MobiSysDataPageName", ReturnPageName + "#" + user.Ma_Dvcs+"#"+ user.UserName, true); 
              

                this.ReturnDataPage = data.data;
                return ReturnDataPage;

            }
            return ReturnDataPage;

        }
        private async Task V_LoadAsync()
        {
           
            this.ReturnDataPage = await this.V_LoadDataRefresh("0");    

            this.lsDataCommand_APPROVED.ItemsSource = this.ReturnDataPage.Tables(1);
            this.lsDataCommand_RESULT.ItemsSource = this.ReturnDataPage.Tables(2);

            // An empty table collapses both the list container and its command area to zero height
            // and hides them.
            if (this.ReturnDataPage.Tables(1).Count < 1)
            {
                stackDataCommand_APPROVED.HeightRequest = 0;
                RenrelorCommand_APPROVED.HeightRequest = 0;
                stackDataCommand_APPROVED.IsVisible = false;
                RenrelorCommand_APPROVED.IsVisible = false;
            }
            else
            {
                // Items lay out four per row, so the row count is the item count divided by four,
                // rounded up. For example, 9 items give 2 rows plus 1 for the remainder: 3 rows,
                // or a height of 336.
                int rowssapxep = ReturnDataPage.Tables(1).Count / 4;
                if (ReturnDataPage.Tables(1).Count % 4 != 0)
                {
                    rowssapxep++;
                }
                stackDataCommand_APPROVED.HeightRequest = 112 * rowssapxep;
                RenrelorCommand_APPROVED.HeightRequest = 112 * rowssapxep;
                stackDataCommand_APPROVED.IsVisible = true;
                RenrelorCommand_APPROVED.IsVisible = true;
            }
            if (this.ReturnDataPage.Tables(2).Count < 1)
            {
                stackDataCommand_RESULT.HeightRequest = 0;
                RenrelorCommand_RESULT.HeightRequest = 0;
                stackDataCommand_RESULT.IsVisible = false;
                RenrelorCommand_RESULT.IsVisible = false;
            }
            else
            {
                // Uses the same rounded-up four-per-row sizing as table 1, with 112 units per row.
                int rowssapxep = ReturnDataPage.Tables(2).Count / 4;
                if (ReturnDataPage.Tables(2).Count % 4 != 0)
                {
                    rowssapxep++;
                }
                stackDataCommand_RESULT.HeightRequest = 112 * rowssapxep;
                RenrelorCommand_RESULT.HeightRequest = 112 * rowssapxep;
                stackDataCommand_RESULT.IsVisible = true;
                RenrelorCommand_RESULT.IsVisible = true;
            }

            // The refresh follows the sizing so the lists redraw with their new heights and
            // sources.
            this.lsDataCommand_APPROVED.RefreshView();
            this.lsDataCommand_RESULT.RefreshView();
                                               }




    }
}
