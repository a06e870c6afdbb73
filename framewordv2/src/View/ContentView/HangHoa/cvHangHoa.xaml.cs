/*
 * Shows a user's orders in three tabs: sent, received, and a history tab that can be limited to
 * sent or received orders and optionally to COD orders. The stored procedure
 * CP_Mobi_VTHH_DsDonHang returns four tables: sent orders, received orders, history, and one
 * header row (drPH). V_Load and the filter popup both fill the fields from that result, and the
 * history view is then rebuilt from dtLichSu according to is_Gui and drPH["Is_COD"]. Typing in any
 * search box mirrors the text into the other two boxes. Tapping a row opens a detail form, and
 * closing that form reloads the data.
 */
using framewordv2.View.ContentView.HangHoa;
using framewordv2.View.ContentView.HangHoa.ContentView;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.ListView.XForms;
using Syncfusion.SfPullToRefresh.XForms;
using Syncfusion.XForms.TabView;

namespace framewordv2.View.ContentView.HangHoa
{
    public partial class cvHangHoa : RenrelorContentView
    {
        /// <summary>
        /// Result sets 0, 1 and 2 of the procedure; each load or filter replaces them outright
        /// rather than merging rows.
        /// </summary>
        RenrelorDataTable dtDHGui = new();
        RenrelorDataTable dtDHNhan = new();
        RenrelorDataTable dtLichSu = new();
        /// <summary>
        /// Current search text, read by FilterContacts for whichever list is being filtered.
        /// </summary>
        string ma_DH = "";
        /// <summary>
        /// yyyyMMdd date bounds sent by the filter popup; V_Load ignores them and sends fixed
        /// dates.
        /// </summary>
        string Ngay_CT1 = "";
        string Ngay_CT2 = "";
        /// <summary>
        /// Which order type the history tab shows: true for Loai_Don '01', false for '02'.
        /// </summary>
        private bool is_Gui = true;
        /// <summary>
        /// Header row (table 3). It holds the tab notes, the Is_COD flag and the filter dates, and
        /// it is the binding context of the view.
        /// </summary>
        RenrelorDataRow drPH = new();
        private int indextab = 0;
        /// <summary>
        /// Data is loaded before handlers are attached, so the first load does not raise the search
        /// or tab handlers wired in V_AddHandle.
        /// </summary>
        public cvHangHoa()
        {
            InitializeComponent();
            V_LoadData();
            V_AddHandle();

        }
        /// <summary>
        /// Starts V_Load without awaiting it and shows the sent-tab refresh indicator for 500 ms,
        /// so the indicator can clear before the data arrives.
        /// </summary>
        public override async void V_LoadData()
        {
            base.V_LoadData();
            V_Load();
            refreshViewGui.IsRefreshing = true;
            await Task.Delay(500);
            refreshViewGui.IsRefreshing = false;
        }
        private async void V_Load()
        {
            // Parameters are '#'-joined: start date, end date, unit, user. With unit "A" and user
            // "u" the string is "19000101#19000101#A#u".
            ReturnData dataReturn = await this.RenrelorSmlib.SQLExecute("CP_Mobi_VTHH_DsDonHang", "19000101#19000101#" + user.Ma_Dvcs + "#" + user.UserName, false);
            // On a failed check the fields and lists keep their previous contents.
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
            {
                return;
            }

            dtDHGui = dataReturn.data.Tables(0);
            dtDHNhan = dataReturn.data.Tables(1);
            dtLichSu = dataReturn.data.Tables(2);
            // Only the first row of table 3 is read, so the procedure must return at least one row
            // there.
            drPH = dataReturn.data.Tables(3).Rows(0);
            noteGui.Text = drPH["NoteGui"].ToString();
            noteNhan.Text = drPH["NoteNhan"].ToString();
            noteLS.Text = drPH["NoteLS"].ToString();

            // Each tab shows either its list or its empty-state stack, never both.
            if (dtDHGui.Count == 0)
            {
                stackNoHHGui.IsVisible = true;
                stackHHGui.IsVisible = false;
            }
            else
            {
                stackHHGui.IsVisible = true;
                listHHGui.ItemsSource = dtDHGui;
                stackNoHHGui.IsVisible = false;
            }

            if (dtDHNhan.Count == 0)
            {
                stackNoHHNhan.IsVisible = true;
                stackHHNhan.IsVisible = false;
            }
            else
            {
                stackHHNhan.IsVisible = true;
                listHHNhan.ItemsSource = dtDHNhan;
                stackNoHHNhan.IsVisible = false;
            }

            // Reapplies the sent/received choice so the history list matches the new dtLichSu.
            if (is_Gui == true)
            {
                V_Don_Gui();
            }
            else
            {
                V_Don_Nhan();
            }
            BindingContext = drPH;
            stackLS.BindingContext = drPH;

        }
        private void V_AddHandle()
        {
            listHHGui.ItemTapped += V_DHTapped;
            listHHNhan.ItemTapped += V_DHTapped;
            listLS.ItemTapped += V_DHTapped;
            iconFilter.Clicked += V_Filter;
            refreshViewGui.Refreshing += refreshViewGui_Refreshing;
            refreshViewNhan.Refreshing += refreshViewNhan_Refreshing;
            refreshViewLS.Refreshing += refreshViewLS_Refreshing;
            TableMain.SelectionChanged += V_ChangedTab;
            txtSearchGui.TextChanged += V_SearchGui;
            txtSearchNhan.TextChanged += V_SearchNhan;
            txtSearchLS.TextChanged += V_SearchLS;

            frmGui.Clicked += V_Gui;
            frmNhan.Clicked += V_Nhan;
            isCheck.StateChanged += V_IsCheck;

        }
        private void V_IsCheck(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            // Any value other than "1" becomes "0", so later checks only see "1" or "0".
            drPH["Is_COD"] = drPH["Is_COD"].ToString() == "1" ? "1" : "0";
            RenrelorDataTable dtCOD = new();
            // With COD on, only COD rows of the whole history are shown, with no split by order
            // type. Turning it off rebuilds the history list from dtLichSu, which still holds the
            // current (possibly filtered) data.
            if (drPH["Is_COD"].ToString() == "1")
            {
                foreach (RenrelorDataRow dr in dtLichSu.Select("Is_COD = '1'"))
                {
                    dtCOD.Add(dr);
                }
                listLS.ItemsSource = dtCOD;
            }
            else
            {
                // The history list is restored for the current sent/received choice through is_Gui.
                if (is_Gui) V_Don_Gui(); else V_Don_Nhan();
            }

        }
        /// <summary>
        /// Both frame handlers only switch the history view; they do not reload data.
        /// </summary>
        private void V_Nhan(RenrelorFram sender, EventArgs e)
        {
            V_Don_Nhan();
        }
        private void V_Gui(RenrelorFram sender, EventArgs e)
        {
            V_Don_Gui();
        }
        /// <summary>
        /// Highlights the sent frame and disables it so it cannot be tapped again while selected.
        /// It then builds the history list from rows with Loai_Don '01'.
        /// </summary>
        private void V_Don_Gui()
        {
            is_Gui = true;
            frmGui.BorderColor = Color.FromHex("#2990EF");
            frmGui.IsEnabled = false;
            captionGui.TextColor = Color.FromHex("#2990EF");
            frmNhan.BorderColor = Color.FromHex("#323232");
            frmNhan.IsEnabled = true;
            captionNhan.TextColor = Color.FromHex("#323232");

            RenrelorDataTable dtDHGui2 = new();
            RenrelorDataTable dtCOD = new();
            foreach (RenrelorDataRow dr in dtLichSu.Select("Loai_Don = '01'"))
            {
                dtDHGui2.Add(dr);
            }
            // With COD on, the list is replaced and the method returns early, so the empty-state
            // stacks keep their previous visibility. Example: history rows typed 01, 01, 02 with
            // Is_COD 1, 0, 1 give one row here.
            if (drPH["Is_COD"].ToString() == "1")
            {
                foreach (RenrelorDataRow dr in dtDHGui2.Select("Is_COD = '1'"))
                {
                    dtCOD.Add(dr);
                }
                listLS.ItemsSource = dtCOD;
                return;
            }
            if (dtDHGui2.Count == 0)
            {
                stackNoLSHH.IsVisible = true;
                stackLS.IsVisible = false;
            }
            else
            {
                stackLS.IsVisible = true;
                listLS.ItemsSource = dtDHGui2;
                stackNoLSHH.IsVisible = false;
            }


        }
        /// <summary>
        /// Mirror of V_Don_Gui for received orders (Loai_Don '02'), with the two frames' colours
        /// and enabled states swapped.
        /// </summary>
        private void V_Don_Nhan()
        {
            is_Gui = false;
            frmNhan.BorderColor = Color.FromHex("#2990EF");
            captionNhan.TextColor = Color.FromHex("#2990EF");
            frmNhan.IsEnabled = false;
            frmGui.BorderColor = Color.FromHex("#323232");
            frmGui.IsEnabled = true;
            captionGui.TextColor = Color.FromHex("#323232");

            RenrelorDataTable dtDHNhan2 = new();
            RenrelorDataTable dtCOD = new();
            foreach (RenrelorDataRow dr in dtLichSu.Select("Loai_Don = '02'"))
            {
                dtDHNhan2.Add(dr);
            }
            if (drPH["Is_COD"].ToString() == "1")
            {
                foreach (RenrelorDataRow dr in dtDHNhan2.Select("Is_COD = '1'"))
                {
                    dtCOD.Add(dr);
                }
                listLS.ItemsSource = dtCOD;
                return;
            }
            if (dtDHNhan2.Count == 0)
            {
                stackNoLSHH.IsVisible = true;
                stackLS.IsVisible = false;
            }
            else
            {
                stackLS.IsVisible = true;
                listLS.ItemsSource = dtDHNhan2;
                stackNoLSHH.IsVisible = false;
            }
        }
        /// <summary>
        /// The three search handlers share ma_DH. Each one filters its own list and then copies the
        /// text into the other two boxes.
        /// </summary>
        private void V_SearchLS(object sender, TextChangedEventArgs e)
        {
            // DataSource is null until the list has an items source, so typing before the first
            // load does nothing.
            if (listLS.DataSource != null)
            {
                ma_DH = txtSearchLS.Text;
                listLS.DataSource.Filter = FilterContacts;
                listLS.DataSource.RefreshFilter();
                txtSearchGui.Text = ma_DH;
                txtSearchNhan.Text = ma_DH;
            }
        }
        private void V_SearchNhan(object sender, TextChangedEventArgs e)
        {

            if (listHHNhan.DataSource != null)
            {
                ma_DH = txtSearchNhan.Text;
                listHHNhan.DataSource.Filter = FilterContacts;
                listHHNhan.DataSource.RefreshFilter();
                txtSearchGui.Text = ma_DH;
                txtSearchLS.Text = ma_DH;
            }
        }
        private void V_SearchGui(object sender, TextChangedEventArgs e)
        {
            if (listHHGui.DataSource != null)
            {
                ma_DH = txtSearchGui.Text;
                listHHGui.DataSource.Filter = FilterContacts;
                listHHGui.DataSource.RefreshFilter();
                txtSearchNhan.Text = ma_DH;
                txtSearchLS.Text = ma_DH;
            }
        }
        private bool FilterContacts(object obj)
        {

            // A null search text hides every row. An empty one keeps every row, because
            // Contains("") is true.
            if (ma_DH == null)
                return false;


            var nameFilter = false;
            var phoneFilter = false;
            // The lists are bound to RenrelorDataTable, so each item is taken to be a RenrelorDataRow.
            var contacts = obj as RenrelorDataRow;
            // A row matches when the text appears in either Ma_DH or DT_Gui, ignoring case. For
            // example, "09" matches a row whose DT_Gui contains "09".
            nameFilter = contacts["Ma_DH"].ToString().ToLower().Contains(ma_DH.ToLower());
            phoneFilter = contacts["DT_Gui"].ToString().ToLower().Contains(ma_DH.ToLower());
            return nameFilter || phoneFilter;
        }
        /// <summary>
        /// For the received and history tabs, sets the pull-to-refresh indicator on and then off
        /// after yielding once. The sent tab (index 0) is left alone.
        /// </summary>
        private async void V_ChangedTab(object sender, Syncfusion.XForms.TabView.SelectionChangedEventArgs e)
        {
            switch (e.Index)
            {
                case 1:
                    refreshViewNhan.IsRefreshing = true;
                    await Task.Delay(0);
                    refreshViewNhan.IsRefreshing = false;
                    break;
                case 2:
                    refreshViewLS.IsRefreshing = true;
                    await Task.Delay(0);
                    refreshViewLS.IsRefreshing = false;
                    break;
                default:
                    break;
            }
            // Records the selected tab index.
            indextab = e.Index;
        }
        /// <summary>
        /// The three refresh handlers match: each waits 500 ms, starts V_Load without awaiting it,
        /// then asks the main form to recount.
        /// </summary>
        private async void refreshViewGui_Refreshing(object sender, EventArgs e)
        {
            refreshViewGui.IsRefreshing = true;
            await Task.Delay(500);
            V_Load();
            ((RenrelorFrmMain)Parent.Parent.Parent.Parent.Parent).V_TinhSL();
            refreshViewGui.IsRefreshing = false;


        }
        private async void refreshViewNhan_Refreshing(object sender, EventArgs e)
        {
            refreshViewNhan.IsRefreshing = true;
            await Task.Delay(500);
            V_Load();
            ((RenrelorFrmMain)Parent.Parent.Parent.Parent.Parent).V_TinhSL();
            refreshViewNhan.IsRefreshing = false;


        }
        private async void refreshViewLS_Refreshing(object sender, EventArgs e)
        {
            refreshViewLS.IsRefreshing = true;
            await Task.Delay(500);
            V_Load();
            ((RenrelorFrmMain)Parent.Parent.Parent.Parent.Parent).V_TinhSL();
            refreshViewLS.IsRefreshing = false;

        }
        /// <summary>
        /// Copies the tapped row's So_YC to the clipboard and confirms it with a one-second toast.
        /// </summary>
        private async void cmdcopy_Clicked(RenrelorFram sender, EventArgs e)
        {
            // The sender's binding context is expected to be the RenrelorDataRow of the tapped
            // row.
            var dr = (RenrelorDataRow)sender.BindingContext;
            await Clipboard.SetTextAsync(dr["So_YC"].ToString());
            await this.DisplayToastAsync("Đã sao chép \n" + dr["So_YC"].ToString(), 1000);

        }
        /// <summary>
        /// Shared by all three lists. Each row carries the CP_Name and StrParameter that the detail
        /// form uses.
        /// </summary>
        private void V_DHTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            var dr = (RenrelorDataRow)e.ItemData;

            FrmCTDonHang frm = new FrmCTDonHang()
            {
                cp_name = dr["CP_Name"].ToString(),
                strParameter = dr["StrParameter"].ToString(),
            };
            frm.Show((ContentPage)Xamarin.Forms.Application.Current.MainPage, null);
            // After the form closes, V_Load runs with its fixed dates, so any date range from the
            // filter popup is not kept.
            frm.CloseEvent += delegate (RenrelorForm closedForm)
            {
                V_Load();
            };
        }
        private void V_Filter(RenrelorLabel sender, EventArgs e)
        {
            // The popup edits the same drPH instance, which is why the dates are read back from
            // drPH after it closes.
            RenrelorPopup p = new RenrelorPopup();
            framewordv2.View.ContentView.HangHoa.ContentView.cvFilterHH cvFilter = new HangHoa.ContentView.cvFilterHH();
            cvFilter.drPH = drPH;
            cvFilter.V_LoadData();
            cvFilter.thisParent = p;
            p.ContentView = cvFilter;
            p.ShowBotton(false, "Lọc kết quả");
            p.Closed += async delegate (object seid, EventArgs ei)
            {
                // Cancelling the popup leaves the current data untouched.
                if (!cvFilter.isSaveOk)
                {
                    return;
                }

                // Both dates are formatted as yyyyMMdd to match the format V_Load sends.
                Ngay_CT1 = Convert.ToDateTime(drPH["Ngay_CT1"]).ToString("yyyyMMdd");
                Ngay_CT2 = Convert.ToDateTime(drPH["Ngay_CT2"]).ToString("yyyyMMdd");
                ReturnData dataReturn = await this.RenrelorSmlib.SQLExecute("CP_Mobi_VTHH_DsDonHang", Ngay_CT1 + "#" + Ngay_CT2 + "#" + user.Ma_Dvcs + "#" + user.UserName, false);
                if (!await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
                {
                    return;
                }
                dtDHGui = dataReturn.data.Tables(0);
                dtDHNhan = dataReturn.data.Tables(1);
                dtLichSu = dataReturn.data.Tables(2);
                drPH = dataReturn.data.Tables(3).Rows(0);
                if (dtDHGui.Count == 0)
                {
                    stackNoHHGui.IsVisible = true;
                    stackHHGui.IsVisible = false;
                }
                else
                {
                    stackHHGui.IsVisible = true;
                    listHHGui.ItemsSource = dtDHGui;
                    stackNoHHGui.IsVisible = false;
                }

                if (dtDHNhan.Count == 0)
                {
                    stackNoHHNhan.IsVisible = true;
                    stackHHNhan.IsVisible = false;
                }
                else
                {
                    stackHHNhan.IsVisible = true;
                    listHHNhan.ItemsSource = dtDHNhan;
                    stackNoHHNhan.IsVisible = false;
                }
                // After filtering, the history view always switches to sent orders, whatever
                // is_Gui held before.
                V_Don_Gui();
                BindingContext = drPH;
                stackLS.BindingContext = drPH;
            };
        }
    }
}
