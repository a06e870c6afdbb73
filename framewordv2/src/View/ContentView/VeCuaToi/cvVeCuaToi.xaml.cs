/*
 * Shows the signed-in user's tickets in four tabbed lists (intercity, contract vehicle, history,
 * cancelled), all filled from one call to the CP_Mobi_VTHK_DsVe procedure. The constructor loads
 * data first and wires handlers after, and V_Load stores the four result tables and a header row
 * in fields that the search, mode and filter handlers later read. The two mode buttons set
 * is_LienTinh and re-filter the history list by Loai_Ve, and every reload reapplies that mode.
 * Pull-to-refresh, closing some detail forms and saving the filter popup all re-run the query;
 * pull-to-refresh also asks the hosting main form to recount.
 */
using System;
using System.Threading.Tasks;
using mobiapv2.View.Customer.VeCuaToi;
using syncf = Syncfusion.ListView.XForms;
using Syncfusion.ListView.XForms;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace framewordv2.View.ContentView.VeCuaToi
{
    public partial class cvVeCuaToi : RenrelorContentView
    {
        public cvVeCuaToi()
        {
            InitializeComponent();
            this.V_LoadData();
            this.V_AddHandle();
        }
        /// <summary>
        /// Result tables by position: 0 intercity, 1 contract vehicle, 2 history, 3 cancelled. They
        /// are replaced on each reload and stay null until the first reload succeeds.
        /// </summary>
        RenrelorDataTable dtLT, dtHD, dtLS, dtHuy;
        /// <summary>
        /// Header row taken from the last result table. It is the page's binding context and the
        /// row the filter popup edits, so popup changes land directly in it.
        /// </summary>
        RenrelorDataRow drPH;
        /// <summary>
        /// Holds the last selected tab index; it is only written in this class.
        /// </summary>
        int indextab;
        /// <summary>
        /// Chooses which Loai_Ve the history list shows after each reload: '01' when true, '02'
        /// when false.
        /// </summary>
        bool is_LienTinh = true;
        /// <summary>
        /// Both dates start empty, so before any filter is saved the argument string carries empty
        /// date segments. With flag 1 it reads "A###1#" followed by the unit code and user name.
        /// </summary>
        string Ngay_CT1 = "", Ngay_CT2 = "";
        string Is_Loc_Ngay = "1";
        /// <summary>
        /// V_Load is not awaited here, so the refresh indicator is shown for a fixed half second
        /// whether or not the query has finished.
        /// </summary>
        public async override void V_LoadData()
        {
            base.V_LoadData();
            V_Load();

            refreshViewLT.IsRefreshing = true;
            await Task.Delay(500);
            refreshViewLT.IsRefreshing = false;
        }
        private async void V_Load()
        {

            // The procedure takes '#'-separated positional arguments: mode, from date, to date,
            // date-filter flag, unit code, user name. Keep this order in step with the procedure.
            // The flag is 1 until the filter popup is saved, then the value chosen there.
            ReturnData returnData = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_DsVe", "A#" + Ngay_CT1 + "#" + Ngay_CT2 + "#" + Is_Loc_Ngay + "#" + user.Ma_Dvcs+"#"+user.UserName);
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(returnData)) return;
            // The header table comes after the four list tables, so the code expects at least five
            // tables and a header table with at least one row.
            drPH = returnData.data.Tables(returnData.data.Count - 1).Rows(0);
            
            dtLT = returnData.data.Tables(0);
            dtHD = returnData.data.Tables(1);
            dtLS = returnData.data.Tables(2);
            dtHuy = returnData.data.Tables(3);
            #region LienTinh
            // Each list either shows its empty-state stack or its list. The intercity and contract
            // lists also hide an extra element (visible_LT, visible_HD) when empty.
            if (dtLT.Count == 0)
            {
                stackNoLT.IsVisible = true;
                listVeLT.IsVisible = false;
                visible_LT.IsVisible = false;
            }
            else
            {
                listVeLT.IsVisible = true;
                listVeLT.ItemsSource = dtLT;
                stackNoLT.IsVisible = false;
                visible_LT.IsVisible = true;
            }
            #endregion
            #region Xe Hop Dong
            if (dtHD.Count == 0)
            {
                stackNoHD.IsVisible = true;
                listVeHD.IsVisible = false;
                visible_HD.IsVisible = false;
            }
            else
            {
                listVeHD.IsVisible = true;
                listVeHD.ItemsSource = dtHD;
                stackNoHD.IsVisible = false;
                visible_HD.IsVisible = true;
            }
            #endregion
            #region Lich Su
            if (dtLS.Count == 0)
            {
                stackNoLS.IsVisible = true;
                listVeLS.IsVisible = false;
            }
            else
            {
                listVeLS.IsVisible = true;
                // History is first bound to every row, and the mode call at the end then narrows
                // it to one Loai_Ve.
                listVeLS.ItemsSource = dtLS;
                stackNoLS.IsVisible = false;
            }
            #endregion
            #region Ve Huy
            if (dtHuy.Count == 0)
            {
                stackNoHuy.IsVisible = true;
                listVeHuy.IsVisible = false;
            }
            else
            {
                listVeHuy.IsVisible = true;
                listVeHuy.ItemsSource = dtHuy;
                stackNoHuy.IsVisible = false;
            }
            #endregion
            // Binding to drPH lets the page's bindings show header values from the latest result.
            this.BindingContext = (drPH);
            // Reapplies the current mode so a reload never leaves the history list unfiltered.
            if (is_LienTinh) V_XeLT();
            else V_XeHD();
        }

        private void V_AddHandle()
        {
            listVeLT.ItemTapped += V_CTVeLienTinh;
            listVeHD.ItemTapped += V_CTXeHopDong;
            listVeLS.ItemTapped += V_CTLSVe;
            iconFilter.Clicked += V_Filter;
            refreshViewLT.Refreshing += refreshViewLT_Refreshing;
            refreshViewHD.Refreshing += refreshViewHD_Refreshing;
            refreshViewLS.Refreshing += refreshViewLS_Refreshing;
            refreshViewHuy.Refreshing += refreshViewHuy_Refreshing;
            TableMain.SelectionChanged += V_ChangedTab;
            frmLT.Clicked += V_XeLienTinh;
            frmHD.Clicked += V_XeHopDong;
            txtSearchLT.TextChanged += V_SearchLT;
            txtSearchHD.TextChanged += V_SearchHD;
            txtSearchHT.TextChanged += V_SearchHT;
            txtSearchLS.TextChanged += V_SearchLS;

        }

        /// <summary>
        /// The filter is attached to the list's data source on the first keystroke and re-run on
        /// each change. It is skipped while no data source exists.
        /// </summary>
        private void V_SearchLS(object sender, TextChangedEventArgs e)
        {
            if (listVeLS.DataSource != null)
            {
                listVeLS.DataSource.Filter = FilterContactsLS;
                listVeLS.DataSource.RefreshFilter();
            }
        }

        private bool FilterContactsLS(object obj)
        {
            // A null search text hides every row. An empty string keeps every row because
            // Contains("") is true.
            if (txtSearchLS.Text == null)
            {
                return false;
            }
            RenrelorDataRow row = (RenrelorDataRow)obj;
            // Case-insensitive substring match on the booking code. For example, typing "ab"
            // matches "XAB12" because both sides are lowered.
            if (row["Ma_Dat_Cho"].ToString().ToLower().Contains(txtSearchLS.Text.ToLower()))
            {
                return true;
            }
            return false;
        }

        private void V_SearchHT(object sender, TextChangedEventArgs e)
        {
            if (listVeHuy.DataSource != null)
            {
                listVeHuy.DataSource.Filter = FilterContactsHT;
                listVeHuy.DataSource.RefreshFilter();
            }
        }
        private bool FilterContactsHT(object obj)
        {
            if (txtSearchHT.Text == null)
            {
                return false;
            }
            RenrelorDataRow row = (RenrelorDataRow)obj;
            // The cancelled list is searched by ticket code, not by booking code.
            if (row["Ma_ve"].ToString().ToLower().Contains(txtSearchHT.Text.ToLower()))
            {
                return true;
            }
            return false;
        }

        private void V_SearchLT(object sender, TextChangedEventArgs e)
        {
            if (listVeLT.DataSource != null)
            {
                listVeLT.DataSource.Filter = FilterContactsLT;
                listVeLT.DataSource.RefreshFilter();
            }
        }
        private bool FilterContactsLT(object obj)
        {
            if (txtSearchLT.Text == null)
            {
                return false;
            }
            RenrelorDataRow row = (RenrelorDataRow)obj;
            if (row["ma_Dat_Cho"].ToString().ToLower().Contains(txtSearchLT.Text.ToLower()))
            {
                return true;
            }
            return false;
        }
        private void V_SearchHD(object sender, TextChangedEventArgs e)
        {
            if (listVeHD.DataSource != null)
            {
                listVeHD.DataSource.Filter = FilterContactsHD;
                listVeHD.DataSource.RefreshFilter();
            }
        }
        private bool FilterContactsHD(object obj)
        {
            if (txtSearchHD.Text == null)
            {
                return false;
            }
            RenrelorDataRow row = (RenrelorDataRow)obj;
            if (row["ma_Dat_Cho"].ToString().ToLower().Contains(txtSearchHD.Text.ToLower()))
            {
                return true;
            }
            return false;
        }

        private void V_XeHopDong(RenrelorFram sender, EventArgs e)
        {
            V_XeHD();
        }

        private void V_XeLienTinh(RenrelorFram sender, EventArgs e)
        {
            V_XeLT();
        }

        /// <summary>
        /// Switches to intercity mode by highlighting its button and disabling it so it cannot be
        /// pressed again, while re-enabling the other button.
        /// </summary>
        private void V_XeLT()
        {
            is_LienTinh = true;
            frmLT.BorderColor = Color.FromHex("#D75300");
            captionLT.TextColor = Color.FromHex("#D75300");
            frmLT.IsEnabled = false;
            
            frmHD.BorderColor = Color.FromHex("#323232");
            captionHD.TextColor = Color.FromHex("#323232");
            frmHD.IsEnabled = true;
            // Before the first successful load there is no history table, so only the button
            // styling is applied.
            if (dtLS == null) return;
            RenrelorDataTable filterDataTable = new RenrelorDataTable();
            // Matching rows are copied into a new table so dtLS keeps every history row for the
            // next mode switch.
            foreach (RenrelorDataRow row in dtLS.Select("Loai_Ve = '01'"))
            {
                filterDataTable.Add(row);
            }
            if (filterDataTable.Count == 0)
            {
                stackNoLS.IsVisible = true;
                listVeLS.IsVisible = false;
            }
            else
            {
                listVeLS.IsVisible = true;
                listVeLS.ItemsSource = filterDataTable;
                stackNoLS.IsVisible = false;
            }
        }
        /// <summary>
        /// Mirror of V_XeLT for contract-vehicle mode, keeping history rows whose Loai_Ve is '02'.
        /// </summary>
        private void V_XeHD()
        {
            is_LienTinh = false;
            frmHD.BorderColor = Color.FromHex("#D75300");
            captionHD.TextColor = Color.FromHex("#D75300");
            frmHD.IsEnabled = false;
            
            frmLT.BorderColor = Color.FromHex("#323232");
            captionLT.TextColor = Color.FromHex("#323232");
            frmLT.IsEnabled = true;
            if (dtLS == null) return;
            RenrelorDataTable filterDataTable = new RenrelorDataTable();
            // Only rows with Loai_Ve exactly '02' are kept; rows of any other type are never shown
            // in either mode.
            foreach (RenrelorDataRow row in dtLS.Select("Loai_Ve = '02'"))
            {
                filterDataTable.Add(row);
            }
            if (filterDataTable.Count == 0)
            {
                stackNoLS.IsVisible = true;
                listVeLS.IsVisible = false;
            }
            else
            {
                listVeLS.IsVisible = true;
                listVeLS.ItemsSource = filterDataTable;
                stackNoLS.IsVisible = false;
            }
        }

        /// <summary>
        /// Only tabs 1 to 3 pulse their refresh indicator on selection; the first tab is not
        /// handled here.
        /// </summary>
        private async void V_ChangedTab(object sender, Syncfusion.XForms.TabView.SelectionChangedEventArgs e)
        {
            switch (e.Index)
            {
                case 1:
                    refreshViewHD.IsRefreshing = true;
                    await Task.Delay(0);
                    refreshViewHD.IsRefreshing = false;
                    break;
                case 2:
                    refreshViewLS.IsRefreshing = true;
                    await Task.Delay(0);
                    refreshViewLS.IsRefreshing = false;
                    break;
                case 3:
                    refreshViewHuy.IsRefreshing = true;
                    await Task.Delay(0);
                    refreshViewHuy.IsRefreshing = false;
                    break;
            }
            indextab = e.Index;
        }

        /// <summary>
        /// Each refresh handler waits half a second, starts a reload without awaiting it, asks the
        /// main form to recount and then clears its own indicator. The four handlers differ only in
        /// which indicator they drive.
        /// </summary>
        private async void refreshViewLS_Refreshing(object sender, EventArgs e)
        {

            refreshViewLS.IsRefreshing = true;
            await Task.Delay(500);
            V_Load();
            ((RenrelorFrmMain)this.Parent.Parent.Parent.Parent.Parent).V_TinhSL();
            refreshViewLS.IsRefreshing = false;
        }

        private async void refreshViewHD_Refreshing(object sender, EventArgs e)
        {
            refreshViewHD.IsRefreshing = true;
            await Task.Delay(500);
            V_Load();
            ((RenrelorFrmMain)this.Parent.Parent.Parent.Parent.Parent).V_TinhSL();
            refreshViewHD.IsRefreshing = false;
        }

        private async void refreshViewLT_Refreshing(object sender, EventArgs e)
        {
            refreshViewLT.IsRefreshing = true;
            await Task.Delay(500);
            V_Load();
            ((RenrelorFrmMain)this.Parent.Parent.Parent.Parent.Parent).V_TinhSL();
            refreshViewLT.IsRefreshing = false;
        }

        private async void refreshViewHuy_Refreshing(object sender, EventArgs e)
        {
            refreshViewHuy.IsRefreshing = true;
            await Task.Delay(500);
            V_Load();
            ((RenrelorFrmMain)this.Parent.Parent.Parent.Parent.Parent).V_TinhSL();
            refreshViewHuy.IsRefreshing = false;
        }
        /// <summary>
        /// Opens the filter popup on the shared header row. The popup is expected to write the
        /// chosen dates and flag into that row and set isSaveOk when the user saves.
        /// </summary>
        private void V_Filter(RenrelorLabel sender, EventArgs e)
        {
            RenrelorPopup renrelorPopup = new RenrelorPopup();
            cvFilterVe cvFilterVe = new cvFilterVe();
            cvFilterVe.drPH = drPH;
            cvFilterVe.V_LoadData();
            cvFilterVe.thisParent = renrelorPopup;
            renrelorPopup.ContentView = cvFilterVe;
            renrelorPopup.ShowBotton(false, "Lọc kết quả");
            renrelorPopup.Closed += async (seid, ei) =>
            {
                // Closing without saving leaves the current lists and stored filter unchanged.
                if (cvFilterVe.isSaveOk == false) return;
                // Dates are sent as yyyyMMdd. If the row holds 19000101, which is used as an unset
                // date, it is replaced with today's date in the same format.
                Ngay_CT1 = Convert.ToDateTime(drPH["Ngay_CT1"]).ToString("yyyyMMdd");
                Ngay_CT2 = Convert.ToDateTime(drPH["Ngay_CT2"]).ToString("yyyyMMdd");
                if (Ngay_CT1 == "19000101") Ngay_CT1 = DateTime.Now.ToString("yyyyMMdd");
                if (Ngay_CT2 == "19000101") Ngay_CT2 = DateTime.Now.ToString("yyyyMMdd");
                // The flag is stored so later reloads through V_Load keep the filter the user
                // chose instead of falling back to 1.
                Is_Loc_Ngay = drPH["Is_Loc_Ngay"].ToString();
                // Same argument layout and the same display steps as V_Load; the two must be kept
                // in step.
                ReturnData returnData = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_DsVe", "A#" + Ngay_CT1 + "#" + Ngay_CT2 + "#"+ drPH["Is_Loc_Ngay"].ToString() + "#" + user.Ma_Dvcs + "#" + user.UserName);
                if (!await RenrelorSmodb.V_CheckDataReturnAsync(returnData)) return;
                // drPH is replaced by the new result's header row, so the next popup edits fresh
                // values, not the ones just submitted.
                drPH = returnData.data.Tables(returnData.data.Count - 1).Rows(0);

                dtLT = returnData.data.Tables(0);
                dtHD = returnData.data.Tables(1);
                dtLS = returnData.data.Tables(2);
                dtHuy = returnData.data.Tables(3);
                #region LienTinh
                if (dtLT.Count == 0)
                {
                    stackNoLT.IsVisible = true;
                    listVeLT.IsVisible = false;
                    visible_LT.IsVisible = false;
                }
                else
                {
                    listVeLT.IsVisible = true;
                    listVeLT.ItemsSource = dtLT;
                    stackNoLT.IsVisible = false;
                    visible_LT.IsVisible = true;
                }
                #endregion
                #region Xe Hop Dong
                if (dtHD.Count == 0)
                {
                    stackNoHD.IsVisible = true;
                    listVeHD.IsVisible = false;
                    visible_HD.IsVisible = false;
                }
                else
                {
                    listVeHD.IsVisible = true;
                    listVeHD.ItemsSource = dtHD;
                    stackNoHD.IsVisible = false;
                    visible_HD.IsVisible = true;
                }
                #endregion
                #region Lich Su
                if (dtLS.Count == 0)
                {
                    stackNoLS.IsVisible = true;
                    listVeLS.IsVisible = false;
                }
                else
                {
                    listVeLS.IsVisible = true;
                    listVeLS.ItemsSource = dtLS;
                    stackNoLS.IsVisible = false;
                }
                #endregion
                #region Ve Huy
                if (dtHuy.Count == 0)
                {
                    stackNoHuy.IsVisible = true;
                    listVeHuy.IsVisible = false;
                }
                else
                {
                    listVeHuy.IsVisible = true;
                    listVeHuy.ItemsSource = dtHuy;
                    stackNoHuy.IsVisible = false;
                }
                #endregion
                this.BindingContext = (drPH);
                if (is_LienTinh) V_XeLT();
                else V_XeHD();
            };
        }

        /// <summary>
        /// Opens the contract-vehicle detail form, passing the procedure name and parameter string
        /// carried by the tapped row, and reloads all lists when that form closes.
        /// </summary>
        private void V_CTXeHopDong(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            RenrelorDataRow row = (RenrelorDataRow)e.ItemData;
            var frm = new mobiapv2.View.Customer.VeCuaToi.FrmCTXeHopDong
            {
                cp_name = row["CP_Name"].ToString(),
                strParameter = row["StrParameter"].ToString()
            };
            frm.Show((ContentPage)Application.Current.MainPage);
            frm.CloseEvent += delegate (RenrelorForm sendere)
            {
                V_Load();
            };
        }

        /// <summary>
        /// History rows open the intercity or the contract detail form according to Loai_Ve. Any
        /// other value does nothing, and closing these forms does not reload.
        /// </summary>
        private void V_CTLSVe(object sender, syncf.ItemTappedEventArgs e)
        {
            RenrelorDataRow dataRow = (RenrelorDataRow)e.ItemData;
            if (dataRow["Loai_Ve"].ToString() == "01")
            {
                var frm = new FrmCTVe
                {
                    cp_name = dataRow["CP_Name"].ToString(),
                    strParameter = dataRow["StrParameter"].ToString()
                };
                frm.Show((ContentPage)Application.Current.MainPage);
            }
            else if (dataRow["Loai_Ve"].ToString() == "02")
            {
                var frm = new mobiapv2.View.Customer.VeCuaToi.FrmCTXeHopDong
                {
                    cp_name = dataRow["CP_Name"].ToString(),
                    strParameter = dataRow["StrParameter"].ToString()
                };
                frm.Show((ContentPage)Application.Current.MainPage);
            }
        }

        /// <summary>
        /// Same as V_CTXeHopDong but opens the intercity ticket detail form.
        /// </summary>
        private void V_CTVeLienTinh(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            RenrelorDataRow row = (RenrelorDataRow)e.ItemData;
            var frm = new FrmCTVe
            {
                cp_name = row["CP_Name"].ToString(),
                strParameter = row["StrParameter"].ToString()
            };
            frm.Show((ContentPage)Application.Current.MainPage);
            frm.CloseEvent += delegate (RenrelorForm sendere)
            {
                V_Load();
            };
        }

    }
}
