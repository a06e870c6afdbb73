/*
 * Shows the rows of dtData in a searchable list and hands back the row the user taps. V_Load binds
 * the table, each text change in txtSearch reapplies a case-insensitive filter on the Ten_TTCP
 * column, and a tap stores the row in item, sets isSaveOk and closes thisParent. Callers fill
 * dtData before V_Load and read item after the close.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.ListView.XForms;

namespace framewordv2.View.ContentView.VeCuaToi.ContentView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VE_HT_ListVP : RenrelorContentView
    {
        #region Variable
        public RenrelorDataTable dtData;
        public RenrelorDataTable dtDSVeHuy;
        public String ma_HTHoanTien;
        public RenrelorDataRow item;
        #endregion
        #region Construc

        public VE_HT_ListVP()
        {
            InitializeComponent();
            V_LoadData();
            // The list height is taken from the main page minus 60, so the main page must already
            // exist when this view is built.
            listVP.HeightRequest = Application.Current.MainPage.Height - 60;
            V_AddHandle();
        }

        public void V_Load()
        {
            lsDataVP.ItemsSource = dtData;
        }

        #endregion


        #region Method

        void V_AddHandle()
        {
            lsDataVP.ItemTapped += V_ItemTapped;
            txtSearch.TextChanged += V_Search;
        }

        void V_Search(object sender, TextChangedEventArgs e)
        {
            // With no DataSource yet, typing does nothing; otherwise the filter is set again and
            // rerun on each change.
            if (this.lsDataVP.DataSource != null)
            {
                this.lsDataVP.DataSource.Filter = this.FilterContacts;
                this.lsDataVP.DataSource.RefreshFilter();
            }
        }

        private bool FilterContacts(object obj)
        {
            // Null text hides every row, while empty text shows all, since every string contains
            // the empty string; typing "AN" matches "Hoan tien" because both sides are lowercased.
            if (txtSearch.Text == null)
                return false;
            if ((obj as RenrelorDataRow)["Ten_TTCP"].ToString().ToLower().Contains(txtSearch.Text.ToLower()))
                return true;
            else
                return false;
        }

        void V_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // The tapped row stays in item for the caller to read once thisParent has closed.
            item = (RenrelorDataRow)e.ItemData;
            isSaveOk = true;
            this.thisParent.Close();
        }

        #endregion
    }
}
