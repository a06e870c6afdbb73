/*
 * Lets the user pick a place from a server-supplied list, which may be grouped and can be filtered
 * as they type. When the page appears, it runs a stored procedure with chieuDi and the current
 * user's unit and name. It takes the grouping column name from the first returned table and the
 * place rows from the second, then binds a copy of those rows to the list with every group
 * collapsed. Tapping a record stores it in ItemSelect and closes the page, while V_Close clears
 * ItemSelect before closing, so the caller gets null on cancel. Set chieuDi before the page
 * appears, because it is read into the query.
 */
using System;
using Xamarin.Forms;
using Newtonsoft.Json;
using Xamarin.Forms.Xaml;

namespace framewordv2.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChonDiaDiem : RenrelorForm
    {
        /// <summary>
        /// Holds the tapped row once the page closes, or null when the page was closed through
        /// V_Close.
        /// </summary>
        public RenrelorDataRow ItemSelect;

        RenrelorTimers _renrelorRunTimkiem;
        RenrelorDataTable dtDataDiaDiem;
        RenrelorDataTable dtDataDiaDiemTmp;

        public  string chieuDi = "";
        public string loaiDichVu = "";
        public ChonDiaDiem()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            V_Addhanler();
        }
       

        #region "Event"

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Parameters are joined with '#' in this order: a literal "A", chieuDi, user.Ma_Dvcs,
            // user.UserName. A null result returns silently and leaves the list unbound.
            ReturnData result = await RenrelorSmlib.SQLExecute("CP_MoBi_DsDiaDiem", "A#" + chieuDi + "#" + user.Ma_Dvcs+"#"+user.UserName, false);
            if (result == null)
            {
                return;
            }
            else
            {
                if (!result.status)
                {
                    Msgbox(result.message );
                    return;
                }
                else
                {
                    // isGroup comes from row 0 of table 0, and a non-empty value names the column
                    // whose text keys each group. For example, if isGroup is "Tinh", rows are
                    // grouped by their Tinh value.
                    string groupby = result.data.Tables(0).Rows(0)["isGroup"].ToString();
                    // Existing descriptors are cleared first so that repeated appearances do not
                    // stack duplicate groupings.
                    lsdanhsachDiaDiem.DataSource.GroupDescriptors.Clear();
                    if (!string.IsNullOrEmpty(groupby))
                    {
                        lsdanhsachDiaDiem.DataSource.GroupDescriptors.Add(new Syncfusion.DataSource.GroupDescriptor()
                        {
                            PropertyName = "StrKey",
                            KeySelector = (object obj1) =>
                            {
                                var item = (obj1 as RenrelorDataRow);
                                return item[groupby].ToString();
                                
                            },
                        });
                    }

                    dtDataDiaDiem = result.data.Tables(1);

                    

                    // The list is bound to this copy, not to dtDataDiaDiem itself.
                    dtDataDiaDiemTmp = dtDataDiaDiem.Copy();
                    lsdanhsachDiaDiem.AllowGroupExpandCollapse = true;
                    lsdanhsachDiaDiem.ItemsSource = dtDataDiaDiemTmp;
                    lsdanhsachDiaDiem.CollapseAll();
                }
            }

        }
        private void V_Addhanler()
        {
            lsdanhsachDiaDiem.ItemTapped += V_ItemTap;
            txttimkiem.TextChanged += V_Search;
        }


        private void V_Search(object sender, TextChangedEventArgs e)
        {
            // Groups are expanded so that matches inside collapsed groups become visible.
            lsdanhsachDiaDiem.ExpandAll();
            if (lsdanhsachDiaDiem.DataSource != null)
            {
                lsdanhsachDiaDiem.DataSource.Filter = FilterContacts;
                lsdanhsachDiaDiem.DataSource.RefreshFilter();
            }
        }
        private bool FilterContacts(object obj)
        {
            // A null search text hides every row.
            if (txttimkiem.Text == null)
            {
                return false;
            }
            else
            {
                // This is a case-insensitive substring match on Ten_DD, so "noi" matches "Ha Noi",
                // and an empty search text matches every row.
                if ((obj as RenrelorDataRow)["Ten_DD"].ToString().ToLower().Contains(txttimkiem.Text.ToLower()))
                    return true;
            }
            return false;
        }

        private void V_ItemTap(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Taps on group headers and other non-record items are ignored.
            if (e.ItemType != Syncfusion.ListView.XForms.ItemType.Record) { return; }
            ItemSelect = (e.ItemData as RenrelorDataRow);
            if (_renrelorRunTimkiem != null && _renrelorRunTimkiem.running) { _renrelorRunTimkiem.Stop(); }
            Close();
        }

        private void V_Close(object sender, EventArgs e)
        {
            // ItemSelect is cleared so the caller sees no selection after a cancel.
            ItemSelect = null;
            if (_renrelorRunTimkiem != null && _renrelorRunTimkiem.running) { _renrelorRunTimkiem.Stop(); }
            Close();
        }

        #endregion
    }
}
