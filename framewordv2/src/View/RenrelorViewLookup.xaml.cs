/*
 * A picker form: it loads a table, either passed in or fetched by a SQL procedure, and lists one
 * column of it. When a row is tapped, it stores that row in DrReturn, sets isSaveOk and closes,
 * and the caller reads both after the form closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View
{
    public partial class RenrelorViewLookup : RenrelorForm
    {       
        /// <summary>
        /// Stays false unless a row is tapped.
        /// </summary>
        public Boolean isSaveOk =false;
        //Biến tra về dữ liệu !=! vì trả về DataSet dòng đầu tiên của DataSource
        // Nên phải cần 1 biến trả về DataRow hoặc List<Row>
        public RenrelorDataRow DrReturn;
        /// <summary>
        /// Set only when the data is fetched here; a table passed in is not stored.
        /// </summary>
        public RenrelorDataTable DtLookupData;  
        #region Functions Chuẩn
        public RenrelorViewLookup()
        {
            InitializeComponent();
            V_Addhanler();
        }
        private void V_Addhanler()
        {
            AddBarControl("Chọn/Select", false, false);
            txtsearch.TextBox.TextChanged += V_Search;
        }
        public async void V_LoadData(RenrelorDataTable dtLookup, string ColunmView, string columnKey, string TableName, string KeyClient = "1=1", string KeySql = "1=1", string Cp_Name = "")
        {
            //Truyền dt sẵn vào
            if (dtLookup == null)
            {
                // Không truyền thì KeySql là 1 nếu Cp_Name bằng rỗng, dtLookup = null
                if (Cp_Name.Trim() == "")
                {
                    Cp_Name = "Cp_sysListodir";
                    // Only when no procedure name is given, the key is packed as "1#" + KeySql +
                    // "#" + TableName + "#" + unit + "#" + user. For example, the defaults with
                    // TableName "Dm" start "1#1=1#Dm#". A procedure the caller names gets KeySql
                    // unchanged.
                    KeySql = "1#" + KeySql + "#" + TableName + "#" + user.Ma_Dvcs + "#" + user.UserName;
                }
                ReturnData Ok = await RenrelorSmlib.SQLExecute(Cp_Name, KeySql, false);
                // A null or failed result leaves the list empty without reporting an error.
                if (Ok == null) { return; }
                if (Ok.status == false) { return; }
                dtLookup = Ok.data.Tables(0);
                DtLookupData = dtLookup;
            }
            //Xu ly Search
            if(dtLookup.Count > 20)
            {
                txtsearch.IsVisible = true;
            }
            ListViewLookup.ItemTemplate = new DataTemplate(() =>
            {
                StackLayout stackerr = new StackLayout();
                stackerr.Padding = new Thickness(5);
                RenrelorLabel lblView = new RenrelorLabel { FontSize = 14, TextColor = Color.FromHex("#3A3A3C") };
                // The binding path "[column]" needs each row to expose an indexer keyed by column
                // name.
                lblView.SetBinding(Label.TextProperty, new Binding("[" + ColunmView + "]"));
                stackerr.Children.Add(lblView);
                stackerr.Children.Add(new StackLayout { HeightRequest = 1,BackgroundColor=Color.LightSlateGray });
                Frame framerr = new Frame();
                framerr.Margin = new Thickness(3, 0, 3, 3);
                framerr.Padding = 0;
                framerr.HasShadow = false;
                framerr.Content = stackerr;
                framerr.BackgroundColor = Color.White;
                return framerr;
            });
            //Them su kien click
            ListViewLookup.ItemTapped += V_ItemClick;

            // Truyền vào Listview
            dtLookup.listfieldSearch = ColunmView;
            // listfieldSearch is set before rows are selected. KeyClient filters the rows on the
            // client.
            ListViewLookup.ItemsSource = dtLookup.Select(KeyClient);
        }
        #endregion
        #region Event DrReturn

       
        private void V_ItemClick(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Items must be RenrelorDataRow or this cast throws.
            RenrelorDataRow dr = (RenrelorDataRow)e.ItemData;
            // DrReturn and isSaveOk are set before Close so they are ready when the caller
            // resumes.
            DrReturn = dr;
            isSaveOk = true;
            Close();
        }
        #endregion
        private void V_Search(object sender, TextChangedEventArgs e)
        {
            // Sends both the raw text and its ConvertToUnsign form to the list's search.
            ListViewLookup.V_SeachListView(txtsearch.Text, RenrelorSmodb.ConvertToUnsign(txtsearch.Text));
        }      
    }
}
