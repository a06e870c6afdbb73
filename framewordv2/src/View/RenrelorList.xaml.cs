/*
 * Loads a configurable list page by running the stored query in cp_name with strParameter, then
 * reading the result tables by position. Table 0 holds the list rows, table 1 a single settings
 * row, table 2 the filter headers, table 3 optional quick-filter tiles, table 4 the filter
 * template, and the last table an index of lookup tables. V_LoadFrom waits for the first load
 * before attaching event handlers, so TableName, dtData and dvData are already set when the first
 * tap arrives. In lookup mode, taps toggle the isCheck column and the confirm button returns the
 * checked rows. Otherwise, taps open an edit form and a long press opens a menu popup.
 */
using framewordv2.Controler;
using framewordv2.View.ContentView;
using Newtonsoft.Json;
using Syncfusion.ListView.XForms;
using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View
{
	public partial class RenrelorList : RenrelorForm
	{
		public RenrelorList()
		{
			InitializeComponent();
		}
		/// <summary>
		/// A null result or a false status ends V_LoadData early, but handlers are still attached
		/// afterwards.
		/// </summary>
		protected override async void V_LoadFrom()
		{
			base.V_LoadFrom();
			await V_LoadData();
			V_Addhanler();
			lstableView.SelectionBackgroundColor = Color.FromHex(renrelorDefault.RenrelorColor2);
		}
		private void V_Addhanler()
		{
			txtsearch.TextChanged += V_Search;
			lsData.ItemHolding += V_lsItemHolding;
			lsData.ItemTapped += V_lsItemTap;
			ShowfillterData += V_ShowFillterData;
			lstableView.ItemTapped += V_lstableView;
			pullToRefresh.Refreshing += V_RefreshAsync;
			cmdAdd.Clicked += V_Add;
			cmdXacNhan.Clicked += V_XacNhan;
		}
		/// <summary>
		/// M_IsLookUp turns the page into a picker: taps toggle isCheck, long press does nothing,
		/// and the confirm stack replaces the add stack. M_isOneCheck makes the selection
		/// exclusive.
		/// </summary>
		public bool M_IsLookUp = false;
		public bool M_isOneCheck = false;
		private RenrelorDataTable dtData;
		private RenrelorDataTable dtFillter;
		private RenrelorDataTable dtHeaderFillter;
		/// <summary>
		/// Maps each lookup TableName to its result table for the filter popup. It is cleared and
		/// rebuilt on every load.
		/// </summary>
		private RenrelorDataSet dslookup=new RenrelorDataSet();
		private RenrelorPopup popup = new RenrelorPopup();
		private framewordv2.View.ContentView.CvMenuContent cvmenu = new framewordv2.View.ContentView.CvMenuContent();
		private async Task V_LoadData()
		{
			ReturnData ReturnData = await RenrelorSmlib.SQLExecute(cp_name, strParameter, false);
			if (ReturnData == null)
			{
				return;
			}
			if (!ReturnData.status)
			{
				Msgbox(ReturnData.message);
				return;
			}
			dtData = ReturnData.data.Tables(0);
			dvData = new RenrelorDataView(dtData);
			RenrelorDataTable dtMaster = ReturnData.data.Tables(1);
			dtHeaderFillter = ReturnData.data.Tables(2);
			dtFillter = ReturnData.data.Tables(4);
			// Tile width splits the page width into d tiles minus the gaps between them. For
			// example, a width of 400, d = 3 and a right spacing of 10 give (400 - 2*10)/3 ≈
			// 126.7. The first tile starts selected, and its strkeyfillter becomes the initial row
			// filter.
			if (ReturnData.data.Tables(3).Count > 0)
			{
				lstableView.ItemsSource = ReturnData.data.Tables(3);
				Double d = Convert.ToDouble(dtMaster.Rows(0)["ItemCountTableView"].ToString());
				lstableView.ItemSize = (Application.Current.MainPage.Width - (d - 1) * lstableView.ItemSpacing.Right) / d;
				lstableView.SelectedItem = ReturnData.data.Tables(3).Rows(0);
				keytableview = ReturnData.data.Tables(3).Rows(0)["strkeyfillter"].ToString();

			}
			else
			{
				stacklsTableview.HeightRequest = 0;
				stacklsTableview.IsVisible = false;
			}
			// AddBarControl gets true as its third argument only when table 2 has rows.
			if(dtHeaderFillter.Count==0)
			{
				AddBarControl(dtMaster.Rows(0)["Title"].ToString().Trim(),true,false);
			}
			else
			{
				AddBarControl(dtMaster.Rows(0)["Title"].ToString().Trim(),true,true);				
			}
			TableName = dtMaster.Rows(0)["TableName"].ToString().Trim();
			F3 = dtMaster.Rows(0)["F3"].ToString().Trim();
			F4 = dtMaster.Rows(0)["F4"].ToString().Trim();
			pagenameAdd = dtMaster.Rows(0)["pagename"].ToString().Trim();
			cp_nameAdd = dtMaster.Rows(0)["cp_name"].ToString().Trim();
			strparameterAdd = dtMaster.Rows(0)["strparameter"].ToString().Trim();
			// F4 = "1" allows adding rows. F3 = "1" allows opening existing rows, as checked in
			// V_showEditForm.
			stackAdd.IsVisible = F4 == "1";
			stackAdd.BackgroundColor = Color.FromHex(renrelorDefault.RenrelorColor2);
			// ColumnCount must parse as an integer. A value of 1 or less leaves the list's column
			// count unchanged, and exactly 2 shows the list/grid switch with grid active.
			int colcount = Convert.ToInt32(dtMaster.Rows(0)["ColumnCount"].ToString());
			if (colcount > 1)
			{
				lsData.ColumnCount = colcount;
			}
			if (colcount == 2)
			{
				btnList.IsEnabled = true;
				btnGrid.IsEnabled = false;
				btnGrid.TextColor = Color.Blue;
				btnList.TextColor = Color.Gray;
				frmGrid.BorderColor = Color.Blue;
				frmList.BorderColor = Color.Transparent;
				Framshow.IsVisible = true;
			}
			else
			{
				Framshow.IsVisible = false;
			}
			// Spaces are removed from filterColum. When it is empty, every column name is joined
			// with commas and the trailing comma is cut off, so columns Ma and Ten give "Ma,Ten".
			lsFillter = dtMaster.Rows(0)["filterColum"].ToString().Trim().Replace(" ", "");
			if (string.IsNullOrEmpty(lsFillter))
			{
				foreach (string key in dtData.Columns())
				{
					lsFillter += key.ToString().Trim() + ",";
				}
				lsFillter = lsFillter.Substring(0, lsFillter.Length - 1);
			}
			dtData.listfieldSearch = lsFillter;
			// Items are grouped by the DisplayGroup column in upper case, so "abc" and "ABC" fall
			// into one group.
			if (!string.IsNullOrEmpty(dtMaster.Rows(0)["Group"].ToString().Trim()))
			{
				dtData.columngroup = dtMaster.Rows(0)["Group"].ToString().Trim();
				lsData.DataSource.GroupDescriptors.Clear();
				lsData.DataSource.GroupDescriptors.Add(new Syncfusion.DataSource.GroupDescriptor()
				{
					PropertyName = "valuegroup",
					KeySelector = (object obj) =>
					{
						RenrelorDataRow rowView = obj as RenrelorDataRow;
						return rowView[dtMaster.Rows(0)["DisplayGroup"].ToString().Trim()].ToString().ToUpper();
					}
				});
				lsData.AllowGroupExpandCollapse = true;
			}
			// Only the first name in the comma-separated KeySort is used, and it always sorts
			// ascending.
			if (!string.IsNullOrEmpty(dtMaster.Rows(0)["KeySort"].ToString().Trim().Split(",")[0].ToString()))
			{
				dtData.columnsort = dtMaster.Rows(0)["KeySort"].ToString().Trim().Split(",")[0].ToString();
				lsData.DataSource.SortDescriptors.Clear();
				lsData.DataSource.SortDescriptors.Add(new Syncfusion.DataSource.SortDescriptor()
				{
					PropertyName = "valuekeySort",
					Direction = Syncfusion.DataSource.ListSortDirection.Ascending
				});
			}
			// The try only wraps creating the DataTemplate. The XAML string is parsed later,
			// inside the lambda, each time the list builds an item.
			if (!string.IsNullOrEmpty(dtMaster.Rows(0)["strXaml"].ToString().Trim()))
			{
				try
				{
					string xmlxaml = dtMaster.Rows(0)["strXaml"].ToString().Trim();
					lsData.ItemTemplate = new DataTemplate(() =>
					{
						var loadFromXaml = new RenrelorContentView();
						return loadFromXaml.LoadFromXaml(xmlxaml);
					});

				}
				catch
				{
				}
			}
			// "1=1" is the match-everything filter that is used when no tile key exists.
			if (string.IsNullOrEmpty(keytableview) || keytableview == "1=1")
			{
				keytableview = "1=1";
			}
			dvData.stringfilter = keytableview;
			lsData.ItemsSource = dvData.data;
			// The context menu is prepared only outside lookup mode, with no row yet.
			if (!M_IsLookUp)
			{
				popup.PopupView.AutoSizeMode = Syncfusion.XForms.PopupLayout.AutoSizeMode.Height;
				cvmenu.V_LoadData(TableName, null, popup);
				popup.ContentView = cvmenu;
			}
			else
			{
				stacXacNhan.IsVisible = true;
				stackAdd.IsVisible = false;
			}
			int index = 0;
			dslookup.Clear();
			// The last table must have a tbIndex column. Each of its rows names a result table by
			// position, and an index of at least the table count stops the loop. With 7 tables,
			// for instance, tbIndex 7 breaks out.
			if (!ReturnData.data.Tables(ReturnData.data.Count - 1).ContainColumn("tbIndex")) { 
				return;
			}
			foreach (RenrelorDataRow dr in ReturnData.data.Tables(ReturnData.data.Count-1).Rows())
			{
				index = int.Parse(dr["tbIndex"].ToString());
				if(index >= ReturnData.data.Count)
				{
					break;
				}
				dslookup.Add(dr["TableName"].ToString(),ReturnData.data.Tables(index));
			}	
			
		}		
		string lsFillter = "";
		string F3 = "1";
		string F4 = "1";
		string pagenameAdd = "";
		string cp_nameAdd = "";
		string strparameterAdd = "";
		string keyfillter = "1=1";
		string keytableview = "1=1";
		/// <summary>
		/// V_LoadData is not awaited, so the refresh indicator is cleared as soon as the load
		/// reaches its first await.
		/// </summary>
		void V_RefreshAsync(object sender, EventArgs e)
		{
			pullToRefresh.IsRefreshing = true;
			V_LoadData();
			pullToRefresh.IsRefreshing = false;
		}
		/// <summary>
		/// A tile tap only swaps the filter on the local view and refreshes it, with no new query.
		/// </summary>
		private void V_lstableView(object sender, ItemTappedEventArgs e)
		{
			RenrelorDataRow dr = (RenrelorDataRow)e.ItemData;
			keytableview = dr["strkeyfillter"].ToString();
			dvData.stringfilter = keytableview;
			dvData.RefreshData();
		}
		framewordv2.Controler.RenrelorPopEdit popUpFillter;
		framewordv2.View.ContentView.CvListFillter cvFillter;
		private void V_Search(object sender, TextChangedEventArgs e)
		{
			lsData.V_SeachListView(txtsearch.Text);
		}
		private RenrelorDataView dvData;
		/// <summary>
		/// Each press builds a fresh filter view and popup, and subscribes PopUpSaved on that new
		/// popup.
		/// </summary>
		private void V_ShowFillterData(RenrelorLabel sender, EventArgs e)
		{
			cvFillter = new framewordv2.View.ContentView.CvListFillter();
			cvFillter.TableName = TableName;
			cvFillter.dtClone = dtFillter;
			cvFillter.dsLookup = dslookup;
			cvFillter.dtHeader = dtHeaderFillter;
			cvFillter.V_LoadData();
			popUpFillter = new framewordv2.Controler.RenrelorPopEdit();
			popUpFillter.ContentEdit(cvFillter);
			popUpFillter.Show("Tìm kiếm thông tin");
			popUpFillter.PopUpSaved += V_PopupFillter;
		}
		/// <summary>
		/// If the filter produces no parameter, the list stays as it is. Otherwise the parameter
		/// replaces strParameter and the query runs again.
		/// </summary>
		private void V_PopupFillter(object sender, EventArgs e)
		{
			popUpFillter.IsOpen = false;
			cvFillter.V_Fillter();
			keyfillter = cvFillter.strParameter;
			if (string.IsNullOrEmpty(keyfillter))
			{
				return;
			}
			strParameter = keyfillter;
			V_LoadData();
		}
		/// <summary>
		/// In lookup mode, non-row items fail the cast and are ignored. Single-check mode clears
		/// isCheck on every row before checking the tapped one.
		/// </summary>
		private void V_lsItemTap(object sender, ItemTappedEventArgs e)
		{
			if(M_IsLookUp)
			{
				RenrelorDataRow dr = e.ItemData as RenrelorDataRow;
				if(dr ==null)
				{
					return;
				}
				if(!M_isOneCheck)
				{
					dr["isCheck"] = !(bool)dr["isCheck"];
				}
				else
				{
					foreach(RenrelorDataRow d in dtData)
					{
						d["isCheck"] = false;
						d.RefreshData();
					}
					dr["isCheck"] = true;
				}
				dr.RefreshData();
			}
			else if (e.ItemType != ItemType.Record)
			{
				return;
			}
			else
			{
				V_showEditForm("S", (RenrelorDataRow)e.ItemData);
			}
		}
		/// <summary>
		/// SaveOk and ReturnDatatable carry the checked rows back to whoever opened this page.
		/// </summary>
		void V_XacNhan(object sender, EventArgs e)
		{
			SaveOk = true;
			ReturnDatatable = dtData.Clone("isCheck = true");
			Close();
		}
		/// <summary>
		/// The menu receives the list and the held row so its actions can act on them.
		/// </summary>
		private void V_lsItemHolding(object sender, ItemHoldingEventArgs e)
		{
			if(M_IsLookUp)
			{
				return;
			}
			if (e.ItemType != ItemType.Record)
			{
				return;
			}
			cvmenu._lsDataReturn = lsData;
			cvmenu.V_LoadData(TableName, (RenrelorDataRow)e.ItemData, popup);
			popup.ShowBotton(true);
		}
		private void V_Add(object sender, EventArgs e)
		{
			V_showEditForm("M", null);
		}
		/// <summary>
		/// Mode "M" opens the add page named in the settings row. Mode "S" opens the page named by
		/// the tapped row's own pagename, cp_name and strparameter columns, and all three must
		/// exist. A page name that yields no form does nothing.
		/// </summary>
		private void V_showEditForm(string mode, RenrelorDataRow ItemData)
		{
			if (F3 != "1" && mode == "S")
			{
				return;
			}
			if (F4 != "1" && mode == "M")
			{
				return;
			}
			RenrelorForm frm;
			if (mode == "M")
			{
				frm = (RenrelorForm)RenrelorSmodb.GetObjectmobiApp(pagenameAdd);
				if (frm == null)
				{
					return;
				}
				frm.ItemData = ItemData;
				frm.TableName = TableName;
				frm.strParameter = strparameterAdd;
				frm.cp_name = cp_nameAdd;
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
				frm = (RenrelorForm)RenrelorSmodb.GetObjectmobiApp(ItemData["pagename"].ToString());
				if (frm == null)
				{
					return;
				}
				frm.M_Mode = mode;
				frm.ItemData = ItemData;
				frm.TableName = TableName;
				frm.strParameter = ItemData["strparameter"].ToString();
				frm.cp_name = ItemData["cp_name"].ToString();
			}
			frm.isRefreshItemData = true;
			frm.lsData = lsData;
			frm.M_Mode = mode;
			frm.Procedure = "#" + TableName;
			frm.DvData = dvData;
			frm.Show(this, null);
			// Closing the edit form refreshes the shared view, so edits show without a new query.
			frm.CloseEvent += V_CloseFrmEdit;
		}
		private void V_CloseFrmEdit(RenrelorForm sender)
		{
			dvData.RefreshData();
		}
		/// <summary>
		/// Grid view uses two columns and styles the grid button as active, matching the setup for
		/// ColumnCount 2 in V_LoadData.
		/// </summary>
		private void V_ShowGrid(object sender, EventArgs e)
		{
			lsData.ColumnCount = 2;
			btnList.IsEnabled = true;
			btnGrid.IsEnabled = false;
			btnGrid.TextColor = Color.Blue;
			btnList.TextColor = Color.Gray;
			frmGrid.BorderColor = Color.Blue;
			frmList.BorderColor = Color.Transparent;
		}
		/// <summary>
		/// List view returns to one column and swaps which button is enabled and highlighted.
		/// </summary>
		private void V_ShowList(object sender, EventArgs e)
		{
			lsData.ColumnCount = 1;
			btnList.IsEnabled = false;
			btnGrid.IsEnabled = true;
			btnList.TextColor = Color.Blue;
			btnGrid.TextColor = Color.Gray;
			frmList.BorderColor = Color.Blue;
			frmGrid.BorderColor = Color.Transparent;
		}
	}
}
