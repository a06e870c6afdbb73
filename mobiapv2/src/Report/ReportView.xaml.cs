/*
 * Shows a report page: on its first appearance a filter popup opens, and saving that popup runs
 * the report query and fills a paged grid. The query result's first table holds the rows, the last
 * holds master data and the one before it describes the columns. The column description also
 * drives the free-text search. The filter view built in V_LoadFrom is shared by the filter, search
 * and PDF handlers, so they do nothing until it exists.
 */
using System;
using framewordv2;
using framewordv2.Controler;
using Syncfusion.SfDataGrid.XForms.DataPager;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mobiapv2.View.Customer.Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportView : RenrelorForm
    {
        /// <summary>
        /// Set once the filter popup has opened automatically, so later returns to this page do not
        /// reopen it.
        /// </summary>
        private bool iShow;
        private framewordv2.View.ContentView.Cvreport cvreport;
        private RenrelorDataTable dtheader;
        private RenrelorDataTable dtMaster;
        private RenrelorDataTable dtdata;
        private RenrelorPopEdit PopupFillter = new RenrelorPopEdit();
        public ReportView()
        {
            InitializeComponent();
            V_Addhandel();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (iShow == false)
            {
                await WaitAndExecute(500, () =>
                {
                    PopupFillter.ShowBotton(true, "Điều kiện lọc");
                    iShow = true;
                });
            }
        }

        private void V_Addhandel()
        {
            ShowfillterData += V_ShowfillterData;
            PopupFillter.PopUpSaved += V_Fillter;
            txtsearch.Completed += V_searchCompleted;

        }

        /// <summary>
        /// Takes the bar title from the "Bar" entry of ReturnDatarow if present. The filter view
        /// comes from the object registered under cp_name, or the default filter when none is
        /// found.
        /// </summary>
        protected override void V_LoadFrom()
        {
            base.V_LoadFrom();
            string s = "BÁO CÁO";
            if (ReturnDatarow != null)
                if (ReturnDatarow.ContainsKey("Bar"))
                    s = ReturnDatarow["Bar"].ToString();
            AddBarControl(s, true, true);
            cvreport = (framewordv2.View.ContentView.Cvreport)RenrelorSmodb.GetObject(cp_name);
            if (cvreport == null)
                cvreport = new mobiapp.View.Customer.Report.FillterReportDefault();
            cvreport.V_LoadData(Procedure);
            PopupFillter.ContentEdit(cvreport);
        }

        private async void V_Fillter(object sender, EventArgs e)
        {
            PopupFillter.IsOpen = false;
            if (cvreport == null)
                return;
            cvreport.V_Fillter();

            // The procedure name is the second "#"-separated part of the filter view's cp_name;
            // for "x#proc" it is "proc".
            var response = await RenrelorSmlib.SQLExecute(cvreport.cp_name.Split("#")[1], cvreport.strParameter);
            if (response == null)
                return;
            if (!response.status)
            {
                Msgbox(response.message);
                return;
            }
            // With three tables, data is 0, header 1 and master 2. With one table all three use
            // table 0; the Math.Max clamp keeps the header index from going to -1.
            dtdata = response.data.Tables(0);
            dtMaster = response.data.Tables(response.data.Count - 1);
            dtheader = response.data.Tables(Math.Max(response.data.Count - 2, 0));

            GridReport.fillGridView(dtdata, dtheader, dtMaster ,10);
            // The pager must take the grid data before the grid is bound to its PagedSource, so
            // the grid shows one page at a time.
            sfDataPager.Source = GridReport.Data;
            GridReport.ItemsSource = sfDataPager.PagedSource;
            sfDataPager.AppearanceManager = new CustomAppearance();

        }

        private void V_ShowfillterData(RenrelorLabel sender, EventArgs e)
        {
            PopupFillter.ShowBotton(true, "Điều kiện lọc");
        }

        private void V_searchCompleted(object sender, EventArgs e)
        {
            if (GridReport.View != null)
            {
                GridReport.View.Filter = V_Search;
                GridReport.View.RefreshFilter(false);
            }
        }
        /// <summary>
        /// Keeps a row when any header column's value contains the search text, ignoring case. A
        /// header field missing from the row, checked before a match is found, rejects the row.
        /// </summary>
        private bool V_Search(object obj)
        {
            if (txtsearch == null)
                return false;
            if (txtsearch.Text == null)
                return false;
            bool be = false;
            var rw = obj as RenrelorDataRow;
            foreach (RenrelorDataRow i in dtheader)
            {

                if (!rw.ContainsKey(i["field_name"].ToString()))
                    return false;
                if (rw[i["field_name"].ToString()].ToString().ToLower().Contains(txtsearch.Text.ToLower()))
                {
                    be = true;
                    break;
                }
            }

            return be;
        }

        private void V_ViewPdf(RenrelorLabel sender, EventArgs e)
        {
            if (cvreport == null)
                return;
            if (dtheader == null)
                return;
            var rpt = new RenrelorPopup();
            rpt.PopupView.ShowFooter = false;
            rpt.PopupView.ShowHeader = false;
            rpt.PopupView.WidthRequest = Xamarin.Forms.Application.Current.MainPage.Width;
            rpt.PopupView.AutoSizeMode = AutoSizeMode.Height;
            var cont = new ReportViewPDF();
            // Builds a "#"-separated parameter of cp_name, filter parameters, unit code and user
            // name. Any "#" inside the filter parameters becomes "!~!" so the parts still split
            // apart.
            cont.strParameter = cp_name + "#" + cvreport.strParameter.Replace("#", "!~!") + "#" + user.Ma_Dvcs + "#" + user.UserName;
            cont.V_Load();
            rpt.ContentView = cont;
            rpt.ShowBotton(false, "");

        }

        private void V_SaveExcel(RenrelorLabel sender, EventArgs e)
        {
            if (dtMaster == null)
                return;
        }
    }
    /// <summary>
    /// Colours the selected page-number button of the data pager.
    /// </summary>
    public class CustomAppearance : AppearanceManager
    {
        public override Xamarin.Forms.Color GetNumericButtonSelectionBackgroundColor()
        {
            return Xamarin.Forms.Color.OrangeRed;
        }

    }
}
