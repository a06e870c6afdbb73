/*
 * Shows a list page whose rows, settings, tabs, filter header and lookup tables all come from one
 * call to RenrelorSmlib.SQLExecute with cp_name and strParameter. V_LoadData binds the rows
 * through dvData, whose filter string is always the tab filter and the popup filter joined by AND.
 * V_LoadFrom awaits the first load before wiring event handlers, and refreshes only reload data,
 * so handlers are attached once. In lookup mode, taps mark rows through isCheck and confirming
 * returns the checked rows in ReturnDatatable. Otherwise, taps open an edit form, long presses
 * open a menu popup, and closing an edit form refreshes dvData.
 */
#pragma warning disable XFS0000
#pragma warning disable CS0105
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Data;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.DataSource;
using framewordv2.Controler;
using framewordv2.View.ContentView;
using Syncfusion.ListView.XForms;
#pragma warning restore CS0105
#pragma warning restore XFS0000
namespace framewordv2.View
{
    public partial class RenrelorListExecute : RenrelorForm
    {
        /// <summary>
        /// Rows from result table 0. Taps toggle isCheck on these rows, and the confirm button
        /// clones the checked ones.
        /// </summary>
        RenrelorDataTable dtData;
        RenrelorDataTable dtHeaderFillter;
        RenrelorPopEdit popUpFillter;
        CvListFillter cvFillter;
        /// <summary>
        /// Filtered view over dtData and the list's ItemsSource. Its stringfilter has the form
        /// "keytableview AND keyfillter".
        /// </summary>
        RenrelorDataView dvData;
        public RenrelorListExecute()
        {
            InitializeComponent();
        }
        /// <summary>
        /// True by default: taps select rows, the confirm bar is shown and the add area is hidden.
        /// False: taps open edit forms and long presses open the menu popup.
        /// </summary>
        public bool M_IsLookUp = true;
        /// <summary>
        /// True means single selection, so a tap clears isCheck on every row before setting it on
        /// the tapped row. False means each tap toggles only the tapped row.
        /// </summary>
        public bool M_isOneCheck = true;
        /// <summary>
        /// Holds the lookup tables named in the last result table. It is handed to the filter
        /// popup.
        /// </summary>
        RenrelorDataSet dslookup = new RenrelorDataSet();
        RenrelorPopup popup = new RenrelorPopup();
        CvMenuContent cvmenu = new CvMenuContent();
        string lsFillter = "";
        /// <summary>
        /// Both must be "1" for V_showEditForm to proceed: F3 for mode "S" and F4 for mode "M".
        /// Both are overwritten from the master row on load.
        /// </summary>
        string F3 = "1";
        string F4 = "1";
        /// <summary>
        /// Page name, procedure and parameters used when opening the form in mode "M", read from
        /// the master row.
        /// </summary>
        string pagenameAdd = "";
        string cp_nameAdd = "";
        string strparameterAdd = "";

        protected override async void V_LoadFrom()
        {
            base.V_LoadFrom();
            await V_LoadData();
            V_Addhanler();
            lstableView.SelectionBackgroundColor = Color.FromHex(renrelorDefault.RenrelorColor2);
        }
        void V_Addhanler()
        {
            txtsearch.TextChanged += V_Search;
            lsData.ItemHolding += V_lsItemHolding;
            lsData.ItemTapped += V_lsItemTap;
            ShowfillterData += V_ShowFillterData;
            lstableView.ItemTapped += V_lstableView;
            pullToRefresh.Refreshing += V_RefreshAsync;
            cmdXacNhan.Clicked += V_XacNhan;
        }
        /// <summary>
        /// Returns early when the call gives null, leaving the earlier tables, view and filters in
        /// place. Expected layout: table 0 holds the rows, table 1 the master settings (row 0
        /// only), table 2 the filter header, table 3 the tabs, and the last table the lookup index.
        /// </summary>
        async Task V_LoadData()
        {
            ReturnData oData = await RenrelorSmlib.SQLExecute(cp_name, strParameter, false);
            if (oData == null)
            {
                return;
            }

            dtData = oData.data.Tables(0);
            dvData = new RenrelorDataView(dtData);

            RenrelorDataTable dtMaster = oData.data.Tables(1);
            dtHeaderFillter = oData.data.Tables(2);


            // The tab strip is shown only when table 3 has rows. Otherwise it is collapsed to zero
            // height.
            if (oData.data.Tables(3).Count > 0)
            {
                lstableView.ItemsSource = oData.data.Tables(3);
                double x = Convert.ToDouble(dtMaster.Rows(0)["ItemCountTableView"].ToString());
                // Splits the page width among x tabs after subtracting x-1 spacings. For example,
                // width 360, x 3 and spacing 10 give (360-20)/3 ≈ 113.3 per tab.
                lstableView.ItemSize = (Application.Current.MainPage.Width - (x - 1) * lstableView.ItemSpacing.Right) / x;
                lstableView.SelectedItem = oData.data.Tables(3).Rows(0);
                // The first tab starts selected, and its strkeyfillter becomes the initial tab
                // filter.
                keytableview = oData.data.Tables(3).Rows(0)["strkeyfillter"].ToString();
            }
            else
            {
                this.stacklsTableview.HeightRequest = 0;
                this.stacklsTableview.IsVisible = false;
            }

            // When filter header rows exist, AddBarControl gets a third argument of true.
            if (dtHeaderFillter.Count == 0)
            {
                AddBarControl(dtMaster.Rows(0)["Title"].ToString().Trim(), true);
            }
            else
            {
                AddBarControl(dtMaster.Rows(0)["Title"].ToString().Trim(), true, true);
            }

            this.TableName = dtMaster.Rows(0)["TableName"].ToString().Trim();

            F3 = dtMaster.Rows(0)["F3"].ToString().Trim();
            F4 = dtMaster.Rows(0)["F4"].ToString().Trim();
            pagenameAdd = dtMaster.Rows(0)["pagename"].ToString().Trim();
            cp_nameAdd = dtMaster.Rows(0)["cp_name"].ToString().Trim();
            strparameterAdd = dtMaster.Rows(0)["strparameter"].ToString().Trim();

            int cotcount = Convert.ToInt32(dtMaster.Rows(0)["ColumnCount"].ToString());

            // ColumnCount is applied only above 1. A value of 2 also shows the grid/list switch
            // with the grid button marked active.
            if (cotcount > 1)
            {
                lsData.ColumnCount = cotcount;
            }

            if (cotcount == 2)
            {
                this.btnList.IsEnabled = true;
                this.btnGrid.IsEnabled = false;

                this.btnGrid.TextColor = Color.Blue;
                this.btnList.TextColor = Color.Gray;

                this.frmGrid.BorderColor = Color.Blue;
                this.frmList.BorderColor = Color.Transparent;

                this.Framshow.IsVisible = true;
            }
            else
            {
                this.Framshow.IsVisible = false;
            }

            // Spaces are removed from filterColum. When it is empty, every column name is joined
            // instead: columns "ma" and "ten" give "ma,ten," and then "ma,ten" once the last comma
            // is cut.
            lsFillter = dtMaster.Rows(0)["filterColum"].ToString().Trim().Replace(" ", "");
            if (string.IsNullOrEmpty(lsFillter))
            {
                foreach (string item in dtData.Columns())
                {
                    lsFillter = lsFillter + item.ToString().Trim() + ",";
                }
                lsFillter = lsFillter.Substring(0, lsFillter.Length - 1);
            }
            dtData.listfieldSearch = lsFillter;

            // Grouping is turned on only when the Group setting is non-empty. The key is the
            // DisplayGroup column's value in upper case, so "abc" and "ABC" fall into one group.
            if (!string.IsNullOrEmpty(dtMaster.Rows(0)["Group"].ToString().Trim()))
            {
                dtData.columngroup = dtMaster.Rows(0)["Group"].ToString().Trim();
                lsData.DataSource.GroupDescriptors.Clear();
                lsData.DataSource.GroupDescriptors.Add(new GroupDescriptor()
                {
                    PropertyName = "valuegroup",
                    KeySelector = (obj) =>
                    {
                        RenrelorDataRow keyt = (obj as RenrelorDataRow);
                        return keyt[dtMaster.Rows(0)["DisplayGroup"].ToString().Trim()].ToString().ToUpper();
                    }
                });
                lsData.AllowGroupExpandCollapse = true;
            }

            // Only the first entry of KeySort is used: "ten,ngay" gives "ten". Rows are then
            // sorted ascending.
            if (!string.IsNullOrEmpty(dtMaster.Rows(0)["KeySort"].ToString().Trim().Split(",")[0].ToString()))
            {
                dtData.columnsort = dtMaster.Rows(0)["KeySort"].ToString().Trim().Split(",")[0].ToString();
                lsData.DataSource.SortDescriptors.Clear();
                lsData.DataSource.SortDescriptors.Add(new SortDescriptor()
                {
                    PropertyName = "valuekeySort",
                    Direction = ListSortDirection.Ascending
                });
            }


            // The strXaml column is optional. When it is present, each list item is built by
            // loading that XAML into a new RenrelorContentView. The loading runs inside the
            // template lambda when items are created, not within this try block.
            if (dtMaster.ContainColumn("strXaml") && !string.IsNullOrEmpty(dtMaster.Rows(0)["strXaml"].ToString().Trim()))
            {
                try
                {
                    string xmlxaml = dtMaster.Rows(0)["strXaml"].ToString().Trim();
                    lsData.ItemTemplate = new DataTemplate(() =>
                    {
                        return new RenrelorContentView().LoadFromXaml(xmlxaml);
                    });
                }
                catch { }
            }

            // An empty tab key becomes "1=1", so the combined filter stays valid. For example,
            // "loai=2" with no popup filter gives "loai=2 AND 1=1".
            if (string.IsNullOrEmpty(keytableview) || keytableview == "1=1")
            {
                keytableview = "1=1";
            }
            dvData.stringfilter = keytableview + " AND " + keyfillter;
            lsData.ItemsSource = dvData.data;

            // Outside lookup mode, the menu popup is prepared here for the table. Long presses
            // later reload it for the pressed row.
            if (!M_IsLookUp)
            {
                popup.PopupView.AutoSizeMode = AutoSizeMode.Height;
                cvmenu.V_LoadData(this.TableName, null, popup);
                popup.ContentView = cvmenu;
            }
            else
            {
                this.stacXacNhan.IsVisible = true;
                this.stackAdd.IsVisible = false;
            }

            int beginIndex;
            dslookup.Clear();
            // Each row of the last table maps a TableName to a result table by tbIndex. The loop
            // stops at the first index greater than the table count.
            foreach (RenrelorDataRow dr in oData.data.Tables(oData.data.Count - 1).Rows())
            {
                beginIndex = int.Parse(dr["tbIndex"].ToString());
                if (beginIndex > oData.data.Count)
                    break;
                dslookup.Add(dr["TableName"].ToString(), oData.data.Tables(beginIndex));
            }
        }
        /// <summary>
        /// V_LoadData is started without being awaited, so IsRefreshing is set back to false right
        /// away while the load continues.
        /// </summary>
        private void V_RefreshAsync(object sender, EventArgs e)
        {
            pullToRefresh.IsRefreshing = true;
            V_LoadData();
            pullToRefresh.IsRefreshing = false;
        }
        /// <summary>
        /// Used by the tab strip: the tapped tab's strkeyfillter becomes the new tab filter.
        /// </summary>
        private void V_lstableView(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            RenrelorDataRow dr = (RenrelorDataRow)e.ItemData;
            keytableview = dr["strkeyfillter"].ToString();
            // Picking a tab replaces the tab filter and keeps keyfillter.
            dvData.stringfilter = keytableview + " AND " + keyfillter;
            dvData.RefreshData();
        }
        /// <summary>
        /// Runs on every text change and passes the current search text to the list.
        /// </summary>
        private void V_Search(object sender, TextChangedEventArgs e)
        {
            this.lsData.V_SeachListView(this.txtsearch.Text,"");
        }
        /// <summary>
        /// Starts as "1=1", so the AND in the view filter stays valid before any popup filter is
        /// applied.
        /// </summary>
        string keyfillter = "1=1";

        string keytableview = "1=1";
        /// <summary>
        /// Builds a new filter view and popup on each open. The view gets a clone of dtData, the
        /// lookup tables and the filter header. PopUpSaved is subscribed after Show.
        /// </summary>
        void V_ShowFillterData(RenrelorLabel sender, EventArgs e)
        {
            cvFillter = new CvListFillter();

            cvFillter.TableName = TableName;
            cvFillter.dtClone = dtData.Clone();
            cvFillter.dsLookup = dslookup;
            cvFillter.dtHeader = dtHeaderFillter;
            cvFillter.V_LoadData();

            popUpFillter = new RenrelorPopEdit();

            popUpFillter.ContentEdit(cvFillter);
            popUpFillter.Show("Tìm kiếm thông tin");
            popUpFillter.PopUpSaved += V_PopupFillter;
        }

        /// <summary>
        /// Closes the popup, has the filter view build its condition, and falls back to "1=1" when
        /// the condition is empty.
        /// </summary>
        private void V_PopupFillter(object sender, EventArgs e)
        {
            popUpFillter.IsOpen = false;
            cvFillter.V_Fillter();

            keyfillter = cvFillter.strParameter;
            if (string.IsNullOrEmpty(keyfillter))
            {
                keyfillter = "1=1";
            }

            // The tab filter and the popup filter are combined into the view filter of dvData,
            // the list's source since the load.
            dvData.stringfilter = keytableview + " AND " + keyfillter;
            dvData.RefreshData();
        }
        /// <summary>
        /// Null rows and rows whose IsEnable reads "false" in any letter case are ignored. In
        /// lookup mode the tap changes isCheck; otherwise it opens the edit form in mode "S".
        /// </summary>
        private void V_lsItemTap(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            var dr = (RenrelorDataRow)e.ItemData;
            if (dr == null)
                return;
            if (dr["IsEnable"].ToString().ToUpper().Trim() == "false".ToUpper().Trim())
            {
                return;
            }
            if (M_IsLookUp)
            {
                if (!M_isOneCheck)
                {
                    dr["isCheck"] = !(bool)dr["isCheck"];
                }
                else
                {
                    foreach (RenrelorDataRow row in dtData)
                    {
                        row["isCheck"] = false;
                        row.RefreshData();
                    }
                    dr["isCheck"] = true;
                }
                dr.RefreshData();
            }
            else
            {
                V_showEditForm("S", dr);
            }
        }
        private void V_XacNhan(object sender, EventArgs e)
        {
            // In multi-select the loop stops as soon as it finds a checked, enabled row. SaveOk is
            // already set when that happens.
            this.SaveOk = true;
            if (!M_isOneCheck)
            {
                foreach (RenrelorDataRow dr in dtData)
                {
                    if ((bool)dr["isCheck"] && dr["IsEnable"].ToString().Trim().ToUpper() == "true".ToUpper().Trim())
                    {

                        break;
                    }
                }
            }
            // Set before Close, holding the dtData rows selected by the expression "isCheck =
            // true".
            ReturnDatatable = dtData.Clone("isCheck = true");
            this.Close();
        }

        /// <summary>
        /// Does nothing in lookup mode or on non-record items such as group headers. Otherwise it
        /// gives the menu the list and the pressed row, then shows the popup.
        /// </summary>
        private void V_lsItemHolding(object sender, ItemHoldingEventArgs e)
        {
            if (M_IsLookUp)
            {
                return;
            }
            if (e.ItemType != ItemType.Record)
            {
                return;
            }
            cvmenu._lsDataReturn = this.lsData;
            cvmenu.V_LoadData(TableName, (RenrelorDataRow)e.ItemData, popup);
            popup.ShowBotton();
        }

        private void V_Add(object sender, EventArgs e)
        {
            V_showEditForm("M", null);
        }
        /// <summary>
        /// Mode "M" opens the page named by pagenameAdd with no row, using the master row's
        /// procedure and parameters. Mode "S" needs the row to contain the pagename, cp_name and
        /// strparameter columns, and takes all three from it. A missing page, missing column or
        /// disallowed mode returns silently.
        /// </summary>
        void V_showEditForm(string mode, RenrelorDataRow ItemData)
        {

            if (this.F3 != "1" && mode == "S")
            {
                return;
            }
            if (this.F4 != "1" && mode == "M")
            {
                return;
            }

            RenrelorForm edfrm;
            if (mode == "M")
            {
                edfrm = (RenrelorForm)this.RenrelorSmodb.GetObjectmobiApp(pagenameAdd);
                if (edfrm == null)
                {
                    return;
                }
                edfrm.ItemData = ItemData;
                edfrm.TableName = this.TableName;
                edfrm.strParameter = this.strparameterAdd;
                edfrm.cp_name = cp_nameAdd;
            }
            else
            {
                if (!ItemData.ContainsKey("pagename"))
                {
                    return;
                }
                if (!ItemData.ContainsKey("cp_name"))
                {
                    return;
                }
                if (!ItemData.ContainsKey("strparameter"))
                {
                    return;
                }
                edfrm = (RenrelorForm)this.RenrelorSmodb.GetObjectmobiApp(ItemData["pagename"].ToString());
                if (edfrm == null)
                {
                    return;
                }
                edfrm.M_Mode = mode;
                edfrm.ItemData = ItemData;
                edfrm.TableName = this.TableName;
                edfrm.strParameter = ItemData["strparameter"].ToString();
                edfrm.cp_name = ItemData["cp_name"].ToString();
            }
            edfrm.isRefreshItemData = true;
            edfrm.lsData = this.lsData;
            edfrm.M_Mode = mode;
            // Procedure is "#" plus the table name: "dmkh" gives "#dmkh".
            edfrm.Procedure = "#" + this.TableName;
            edfrm.DvData = this.dvData;
            edfrm.Show(this);
            // Subscribed after Show. V_CloseFrmEdit refreshes dvData when the form closes.
            edfrm.CloseEvent += this.V_CloseFrmEdit;
        }

        private void V_CloseFrmEdit(RenrelorForm sender)
        {
            dvData.RefreshData();
        }

        /// <summary>
        /// Switches to two columns and marks the grid button active. V_ShowList does the reverse
        /// with one column.
        /// </summary>
        private void V_ShowGrid(object sender, EventArgs e)
        {
            this.lsData.ColumnCount = 2;
            this.btnList.IsEnabled = true;
            this.btnGrid.IsEnabled = false;

            this.btnGrid.TextColor = Color.Blue;
            this.btnList.TextColor = Color.Gray;

            this.frmGrid.BorderColor = Color.Blue;
            this.frmList.BorderColor = Color.Transparent;
        }

        private void V_ShowList(object sender, EventArgs e)
        {
            this.lsData.ColumnCount = 1;
            this.btnList.IsEnabled = false;
            this.btnGrid.IsEnabled = true;

            this.btnList.TextColor = Color.Blue;
            this.btnGrid.TextColor = Color.Gray;

            this.frmList.BorderColor = Color.Blue;
            this.frmGrid.BorderColor = Color.Transparent;
        }
    }
}
