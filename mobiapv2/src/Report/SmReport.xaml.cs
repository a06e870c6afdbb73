/*
 * A report browser that runs the stored query named by cp_name with strParameter and shows the
 * results in two lists. The first result table fills the report list and the second fills the
 * category list; a third table may name a column to group reports by. The search box filters
 * report rows by their "bar" or "Menu_id" text. Tapping a report row or a category opens a deeper
 * SmReport or a ReportView, passing on cp_name and a rebuilt strParameter that V_LoadFrom reads
 * when that page loads.
 */
using framewordv2;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mobiapv2.View.Customer.Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SmReport : RenrelorForm
    {
        public bool M_IsLookUp;
        framewordv2.Controler.RenrelorPopEdit frmShowEdit = new framewordv2.Controler.RenrelorPopEdit();
        public String Menu_id = "", Menu_id0 = "", LsMenu_Id0 = "";

        public SmReport()
        {
            InitializeComponent();
            AddBarControl("Báo cáo", true, false);
            V_AddHandle();
        }

        void V_AddHandle()
        {
            lsDataBC.ItemTapped += V_lsDataItemTap;
            LisMenu_id0.ItemTapped += V_lsListMenuItemTap;
            txtsearch.TextChanged += V_Search;
        }

        void V_Search(Object sender, EventArgs e)
        {
            if (lsDataBC.DataSource != null)
            {
                // The filter delegate is set again on every keystroke, and RefreshFilter then
                // re-runs it over all rows, so the list always matches the current text.
                lsDataBC.DataSource.Filter = FilterContacts;
                lsDataBC.DataSource.RefreshFilter();
            }
        }
        private bool FilterContacts(object obj)
        {
            // While the text is null, every row is rejected, so the list stays empty until
            // something is typed.
            if (txtsearch == null || txtsearch.Text == null)
            {
                return false;
            }
                var data = obj as RenrelorDataRow;
                // The match ignores case and looks for the text anywhere in either column; for
                // example, "thu" matches a bar value of "Doanh Thu".
                if (data["bar"].ToString().ToLower().Contains(this.txtsearch.Text.ToLower())
                    || data["Menu_id"].ToString().ToLower().Contains(this.txtsearch.Text.ToLower())
                    )
                {
                    return true;
                }
                else
                {
                    return false;
                }
        }

        /// <summary>
        /// A category tap opens a new SmReport for that menu id with an empty Procedure; it loads
        /// with this page's cp_name and the parameters a group row hands on (see V_ShowReport).
        /// </summary>
        private void V_lsListMenuItemTap(System.Object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            var item = (RenrelorDataRow)e.ItemData;
            if (item == null)
            {
                return;
            }
            SmReport objframRpt = new SmReport();
            objframRpt.Menu_id = item["menu_id"].ToString();
            objframRpt.Menu_id0 = item["menu_id"].ToString();
            objframRpt.LsMenu_Id0 = item["LsMenu_Id0"].ToString();
            // This builds five fields joined by '#': the menu id twice, LsMenu_Id0, then the
            // user's trimmed Ma_Dvcs and UserName, for example "R01#R01#G1#DV1#admin".
            objframRpt.strParameter = item["menu_id"].ToString() + "#" + item["menu_id"].ToString() + "#" + item["LsMenu_Id0"].ToString() + "#" + user.Ma_Dvcs.ToString().Trim() + "#" + user.UserName.ToString().Trim();
            objframRpt.cp_name = cp_name;
            objframRpt.Procedure = "";
            objframRpt.Show(this);
        }

        protected override async void V_LoadFrom()
        {

            ReturnData objReturnData = await V_GetDataAsync();
            // When the call fails, only the message is shown, and neither list is bound.
            if(!objReturnData.status)
            {
                Msgbox( objReturnData.message);
                return;
            }
            var str = "BÁO CÁO";
            // The title falls back to "BÁO CÁO" unless the row handed in by the parent page has a
            // "Bar" key.
            if (ReturnDatarow?.ContainsKey("Bar")==true)
            {
                str = ReturnDatarow["Bar"].ToString();

            }

            AddBarControl(str, true, false);

            // The grouping column name comes from the first row of the third table; an empty value
            // leaves the list ungrouped.
            var Groupby = objReturnData.data.Tables(2).Rows(0)["Groupby"].ToString();
            if (!string.IsNullOrEmpty(Groupby))
            {
                lsDataBC.DataSource.GroupDescriptors.Add(new Syncfusion.DataSource.GroupDescriptor()
                {
                    PropertyName = "StrKey",
                    KeySelector = (object sender) =>
                    {
                        RenrelorDataRow obj = (RenrelorDataRow)sender;
                        // Each row's group key is its value in that column, so rows that share a
                        // value are listed under one header.
                        return obj[Groupby].ToString() ;
                    }
                });
            }
            lsDataBC.ItemsSource = objReturnData.data.Tables(0);
            LisMenu_id0.ItemsSource = objReturnData.data.Tables(1);
          
            // The category panel is hidden whenever the report table has no rows.
            if (objReturnData.data.Tables(0).Count < 1)
            {
                stackLisMenu_id0.IsVisible = false;
            }
        }
        async Task<ReturnData> V_GetDataAsync()
        {
            return await RenrelorSmlib.SQLExecute(cp_name, strParameter);
        }

        private void V_lsDataItemTap(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Only record taps are handled, so taps on group headers do nothing.
            if (e.ItemType == Syncfusion.ListView.XForms.ItemType.Record)
            {
                this.V_ShowReport((RenrelorDataRow)e.ItemData);
            }
        }
        
        void V_ShowReport(RenrelorDataRow ItemData)
        {
            var item = ItemData;

            if (item == null)
            {
                return;
            }
            // A row whose "ischild" is the string "1" opens another SmReport level, carrying that
            // row's procedure.
            if (item["ischild"].ToString() == "1")
            {
                SmReport objframRpt = new SmReport();
                objframRpt.Menu_id = item["menu_id"].ToString();
                objframRpt.Menu_id0 = item["menu_id"].ToString();
                objframRpt.LsMenu_Id0 = item["LsMenu_Id0"].ToString();
                objframRpt.strParameter = item["menu_id"].ToString() + "#" + item["menu_id"].ToString() + "#" + item["LsMenu_Id0"].ToString() + "#" + user.Ma_Dvcs.ToString().Trim() + "#" + user.UserName.ToString().Trim();
                objframRpt.cp_name = cp_name;
                objframRpt.Procedure = item["procedure"].ToString();
                objframRpt.Show(this);
                return;
            }
            // Any other row opens a ReportView that receives the whole row as ReturnDatarow, along
            // with its procedure.
            ReportView frmRpt = new ReportView();
            frmRpt.ReturnDatarow = item;
            frmRpt.Procedure = item["procedure"].ToString();
            frmRpt.Show(this);
        }
    }
}
