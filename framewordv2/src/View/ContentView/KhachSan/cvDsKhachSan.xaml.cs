/*
 * Shows two lists of documents in tabs, each with its own search box, pull-to-refresh, post lookup
 * and empty-state panel, all filled from one stored procedure call. V_Load runs that call and
 * spreads its four result tables over the lists, the lookups and the bound header row drPH. Lookup
 * changes, refreshes and closing a detail form all call V_Load again. The filter popup edits
 * drPH's date range, then re-queries and rebinds only the lists. Searches filter the loaded rows
 * in place by So_CT without going back to the server.
 */
using framewordv2.View.ContentView.KhachSan.ContentView;
using Syncfusion.ListView.XForms;
using Syncfusion.SfPullToRefresh.XForms;
using Syncfusion.XForms.Backdrop;
using Syncfusion.XForms.TabView;
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.KhachSan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cvDsKhachSan : RenrelorContentView
    {
        /// <summary>
        /// Static, so the selected post is shared by every instance of this view and survives
        /// re-creation; empty means no post filter in the query parameter.
        /// </summary>
        private static string strMa_Post = "";
        private RenrelorDataTable dtYC;
        private RenrelorDataTable dtLS;
        private RenrelorDataTable dtDmMa_Post;
        /// <summary>
        /// First row of result table 2; it is bound as BindingContext and edited by the filter
        /// popup, whose ngay_ct1 and ngay_ct2 are read after a save.
        /// </summary>
        private RenrelorDataRow drPH;
        private int indextab;
        /// <summary>
        /// Date bounds as yyyyMMdd strings; both stay empty until the filter popup is saved, so
        /// earlier loads send empty date fields.
        /// </summary>
        private string ngay_CT1 = "", ngay_CT2 = "";
        public cvDsKhachSan()
        {
            InitializeComponent();
            V_LoadData();
            V_AddHandle();
        }
        /// <summary>
        /// V_Load is async void and is not awaited, so the 500 ms spinner and the later V_CheckTT
        /// do not wait for the server reply; V_CheckTT treats tables that are still null as empty.
        /// </summary>
        public override async void V_LoadData()
        {
            base.V_LoadData();
            V_Load();
            refreshViewYC.IsRefreshing = true;
            await Task.Delay(500);
            refreshViewYC.IsRefreshing = false;
            V_CheckTT();
        }
        private async void V_Load()
        {
            // Parameters are joined with '#' in a fixed order: start date, end date, post,
            // user.Ma_Dvcs and user.UserName; the filter popup sends the same string.
            var dataReturn = await this.RenrelorSmlib.SQLExecute("CP_Mobi_Ks_DsYeuCau", $"{ngay_CT1}#{ngay_CT2}#{strMa_Post}#{user.Ma_Dvcs}#{user.UserName}");
            if (!await this.RenrelorSmodb.V_CheckDataReturnAsync(dataReturn)) return;
            dtYC = dataReturn.data.Tables(0);
            dtLS = dataReturn.data.Tables(1);
            // Rows(0) expects table 2 to hold at least one row.
            drPH = dataReturn.data.Tables(2).Rows(0);
            dtDmMa_Post = dataReturn.data.Tables(3);

            // Both lookups share the same post table, with Ma_Post as the value and Ten_Post as
            // the shown text.
            Ma_PostLS.Field_Name = "Ma_Post";
            Ma_PostLS.Field_Display = "Ten_Post";
            Ma_PostLS.DtLookup = dtDmMa_Post;

            Ma_PostYC.Field_Name = "Ma_Post";
            Ma_PostYC.Field_Display = "Ten_Post";
            Ma_PostYC.DtLookup = dtDmMa_Post;

            // An empty table shows the empty-state panel instead of the list; ItemsSource is left
            // unchanged in that case, so the hidden list keeps its older rows.
            if (dtYC.Count == 0)
            {
                stackNoYC.IsVisible = true;
                stackYC.IsVisible = false;
            }
            else
            {
                stackYC.IsVisible = true;
                listYC.ItemsSource = dtYC;
                stackNoYC.IsVisible = false;
            }
            if (dtLS.Count == 0)
            {
                stackNoLS.IsVisible = true;
                stackLS.IsVisible = false;
            }
            else
            {
                stackLS.IsVisible = true;
                listLS.ItemsSource = dtLS;
                stackNoLS.IsVisible = false;
            }
            this.BindingContext = drPH;
        }

        private void V_CheckTT()
        {
            // Shows and enables each summary stack only when its table holds rows.
            if (dtYC == null || dtYC.Count == 0)
            {
                stackTTYC.IsVisible = false;
                stackTTYC.IsEnabled = false;
            }
            else
            {
                stackTTYC.IsVisible = true;
                stackTTYC.IsEnabled = true;
            }
            if (dtLS == null || dtLS.Count == 0)
            {
                stackTTLS.IsVisible = false;
                stackTTLS.IsEnabled = false;
            }
            else
            {
                stackTTLS.IsVisible = true;
                stackTTLS.IsEnabled = true;
            }
        }

        private void V_AddHandle()
        {
            listLS.ItemTapped += V_ItemTapped;
            listYC.ItemTapped += V_ItemTapped;
            iconFilter.Clicked += V_Filter;
            refreshViewYC.Refreshing += refreshViewYC_Refreshing;
            refreshViewLS.Refreshing += refreshViewLS_Refreshing;
            TableMain.SelectionChanged += V_ChangedTab;
            txtSearchYC.TextChanged += V_SearchYC;
            txtSearchLS.TextChanged += V_SearchLS;
            Ma_PostLS.ValueChange += V_Ma_PostLSChanged;
            Ma_PostYC.ValueChange += V_Ma_PostYCChanged;
        }
        void V_Ma_PostYCChanged(RenrelorButtonLookup _thiDg, RenrelorDataRow item, RenrelorDataRow senderObject)
        {
            // Either lookup writes the same static post, so picking a post in one tab filters both
            // lists on reload; both summary stacks are then made visible whatever the row counts.
            strMa_Post = Ma_PostYC.Value;
            V_Load();
            stackTTYC.IsVisible = true;
            stackTTLS.IsVisible = true;
        }

        void V_Ma_PostLSChanged(RenrelorButtonLookup _thiDg, RenrelorDataRow item, RenrelorDataRow senderObject)
        {
            strMa_Post = Ma_PostLS.Value;
            V_Load();
            stackTTYC.IsVisible = true;
            stackTTLS.IsVisible = true;
        }

        private void V_SearchLS(object sender, TextChangedEventArgs e)
        {
            if (listLS.DataSource != null)
            {
                listLS.DataSource.Filter = FilterContactsLS;
                listLS.DataSource.RefreshFilter();
            }
        }

        /// <summary>
        /// Null search text hides every row; otherwise a row passes when its So_CT contains the
        /// text, ignoring case, so "ab" matches "XAB12".
        /// </summary>
        private bool FilterContactsLS(object obj)
        {
            if (txtSearchLS.Text == null)
                return false;
            if (((obj as RenrelorDataRow)["So_CT"].ToString().ToLower().Contains(txtSearchLS.Text.ToLower())))
                return true;
            else
                return false;
        }

        private void V_SearchYC(object sender, TextChangedEventArgs e)
        {
            if (listYC.DataSource != null)
            {
                listYC.DataSource.Filter = FilterContactsYC;
                listYC.DataSource.RefreshFilter();
            }
        }

        private bool FilterContactsYC(object obj)
        {
            if (txtSearchYC.Text == null)
                return false;
            if (((obj as RenrelorDataRow)["So_CT"].ToString().ToLower().Contains(txtSearchYC.Text.ToLower())))
                return true;
            else
                return false;
        }

        private async void V_Copy(RenrelorLabel sender, EventArgs e)
        {
            RenrelorDataRow dr = (RenrelorDataRow)sender.BindingContext;
            // Copies the So_CT of the row the tapped label is bound to and confirms with a toast
            // shown for 1000 ms.
            await Xamarin.Essentials.Clipboard.SetTextAsync(dr["So_CT"].ToString());
            await this.DisplayToastAsync("Đã sao chép \n" + dr["So_CT"].ToString(), 1000);
        }

        private async void V_ChangedTab(object sender, Syncfusion.XForms.TabView.SelectionChangedEventArgs e)
        {
            switch (e.Index)
            {
                case 0:
                    break;
                // Only the second tab flashes its refresh indicator; the selected index is then
                // kept in indextab.
                case 1:
                    refreshViewLS.IsRefreshing = true;
                    await Task.Delay(0);
                    refreshViewLS.IsRefreshing = false;
                    break;
            }
            indextab = e.Index;
        }

        private void V_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            RenrelorDataRow dr = (RenrelorDataRow)e.ItemData;
            // The tapped row supplies the detail form's procedure name and parameter string;
            // closing the form reloads both lists so changes made there show up.
            var lst = new FrmCtKhachSan()
            {
                cp_name = dr["CP_Name"].ToString(),
                strParameter = dr["StrParameter"].ToString(),
            };
            lst.Show((ContentPage)Application.Current.MainPage);
            lst.CloseEvent += (sendere) =>
            {
                V_Load();
            };
        }

        private async void refreshViewLS_Refreshing(object sender, EventArgs e)
        {
            refreshViewLS.IsRefreshing = true;
            await Task.Delay(500);
            // Reloads, then asks the main form to recount totals; it expects the fifth ancestor up
            // the parent chain to be RenrelorFrmMain.
            V_Load();
            (Parent.Parent.Parent.Parent.Parent as RenrelorFrmMain).V_TinhSL();
            refreshViewLS.IsRefreshing = false;
        }
        private async void refreshViewYC_Refreshing(object sender, EventArgs e)
        {
            refreshViewYC.IsRefreshing = true;
            await Task.Delay(500);
            V_Load();
            (Parent.Parent.Parent.Parent.Parent as RenrelorFrmMain).V_TinhSL();
            refreshViewYC.IsRefreshing = false;
        }
        private void V_Filter(RenrelorLabel sender, EventArgs e)
        {
            var popup = new RenrelorPopup();
            var cv = new View.ContentView.KhachSan.ContentView.cvFilterKS();
            cv.drPH = drPH;
            cv.V_LoadData();
            cv.thisParent = popup;
            popup.ContentView = cv;
            popup.ShowBotton(false, "Lọc kết quả");
            popup.Closed += async (seid, ei) =>
            {
                if (!cv.isSaveOk) return;
                // The popup writes its chosen range into drPH; each bound is reformatted to
                // yyyyMMdd before the query is rebuilt with the current post.
                ngay_CT1 = Convert.ToDateTime(drPH["ngay_ct1"]).ToString("yyyyMMdd");
                ngay_CT2 = Convert.ToDateTime(drPH["ngay_ct2"]).ToString("yyyyMMdd");
                if (ngay_CT1 == "") ngay_CT1 = "19000101";
                ReturnData dataReturn = await this.RenrelorSmlib.SQLExecute("CP_Mobi_Ks_DsYeuCau", $"{ngay_CT1}#{ngay_CT2}#{strMa_Post}#{user.Ma_Dvcs}#{user.UserName}");
                if (!await this.RenrelorSmodb.V_CheckDataReturnAsync(dataReturn)) return;
                // Only the two lists and their empty-state panels are updated here; post lookups,
                // drPH and dtYC/dtLS keep their previous values.
                var tYC = dataReturn.data.Tables(0);
                var tLS = dataReturn.data.Tables(1);
                listYC.ItemsSource = tYC;
                listLS.ItemsSource = tLS;
                stackNoYC.IsVisible = tYC.Count == 0;
                stackYC.IsVisible = tYC.Count != 0;
                stackNoLS.IsVisible = tLS.Count == 0;
                stackLS.IsVisible = tLS.Count != 0;
            };
        }
    }
}
