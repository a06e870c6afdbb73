/*
 * Shows a list of rows inside a popup and lets the user pick one of them. V_LoadData either uses
 * the table it is given or fetches one with SQLExecute. It then builds a row template that shows
 * the ColunmView column and fills the list with the rows that match KeyClient. Tapping a row
 * stores it in DrReturn, sets isSaveOk and closes frmParent, so the caller reads both fields once
 * the popup has closed. The search box passes each text change to the list.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace framewordv2.View.ContentView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContentViewLookup : RenrelorContentView
    {

        /// <summary>
        /// Only the item-tap handler sets this to true, so closing with the close button leaves it
        /// false and lets the caller tell a pick from a cancel.
        /// </summary>
        public bool isSaveOk = false;
        public RenrelorDataRow DrReturn;
        public RenrelorDataTable DtLookupData;       
        /// <summary>
        /// The popup that hosts this view; the caller has to set it before the user can close the
        /// popup or tap a row.
        /// </summary>
        public RenrelorPopup frmParent;
        public ContentViewLookup()
        {
            InitializeComponent();
            // The height is taken once, here in the constructor, from the current main page minus
            // 60, so Application.Current.MainPage must already exist.
            this.Body.HeightRequest = Application.Current.MainPage.Height - 60;
            V_Addhanler();
        }
        void V_Addhanler()
        {
            this.webclose.Clicked += this.V_Close;
            this.txtsearch.TextChanged += this.V_Search;
        }


        void V_Close(RenrelorLabel sender, EventArgs e)
        {
            this.frmParent.Close();
        }

        /// <summary>
        /// When dtLookup is null, the rows are fetched. With no Cp_Name, the query goes to
        /// Cp_sysListodir and KeySql is rebuilt as a '#'-joined string: for KeySql "1=1" and
        /// TableName "dm" it starts "1#1=1#dm#", followed by user.Ma_Dvcs, '#' and user.UserName.
        /// </summary>
        public async void V_LoadData(RenrelorDataTable dtLookup, String ColunmView, String columnKey, string TableName, string KeyClient = "1=1", string KeySql = "1=1", string Cp_Name="")
        {
            if (dtLookup == null)
            {
                // KeySql is rewritten only when the default procedure is used; a procedure named
                // by the caller receives KeySql unchanged.
                if (Cp_Name.Trim()=="")
                {
                     Cp_Name = "Cp_sysListodir";
                     KeySql = "1#" + KeySql + "#" + TableName + "#" + user.Ma_Dvcs + "#" + user.UserName;
                }
                
                ReturnData x = await this.RenrelorSmlib.SQLExecute(Cp_Name, KeySql);

                // A null or failed result returns without binding anything and leaves DtLookupData
                // as it was.
                if (x == null)
                {
                    return;
                }
                if (!x.status)
                {
                    return;
                }
                dtLookup = x.data.Tables(0);
                // DtLookupData is set only for fetched tables; a table passed in by the caller is
                // bound but not stored here.
                this.DtLookupData = dtLookup;
            }
            // The search frame is made visible only when there are more than 20 rows; with 20 or
            // fewer it keeps whatever visibility the XAML gives it.
            if (dtLookup.Count > 20)
            {
                this.frameSearch.IsVisible = true;
            }

            ListViewLookup.ItemTemplate = new DataTemplate(() =>
            {
                StackLayout stackLayout = new StackLayout
                {
                    Padding = new Thickness(5)
                };
                RenrelorLabel label = new RenrelorLabel { FontSize = renrelorDefault.fontSize, TextColor = Color.FromHex("#3A3A3C"), HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Start, };
                // The "[column]" path binds through the row's indexer, so each label shows that
                // row's value for ColunmView.
                label.SetBinding(Label.TextProperty, "[" + ColunmView + "]");
                stackLayout.Children.Add(label);
                // A 1-unit-high slate-grey stack under the label draws the separator line between
                // rows.
                stackLayout.Children.Add(new StackLayout { HeightRequest = 1, BackgroundColor = Color.LightSlateGray });
                var Result = new Frame { Margin = new Thickness(3, 0, 3, 3), Padding = (Thickness)0, HasShadow = false, Content = stackLayout, BackgroundColor = Color.White };
                return Result;
            });
            this.ListViewLookup.ItemTapped += this.V_ItemClick;
            dtLookup.listfieldSearch = ColunmView;
            // KeySql's default "1=1" also serves as KeyClient's default, and that filter is passed
            // to Select to decide which rows the list shows.
            this.ListViewLookup.ItemsSource = dtLookup.Select(KeyClient);
        }

        void V_ItemClick(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // The list's items come from dtLookup.Select, so the tapped item is cast back to a
            // RenrelorDataRow.
            RenrelorDataRow dr = (RenrelorDataRow)e.ItemData;
            this.DrReturn = dr;
            this.isSaveOk = true;
            this.frmParent.Close();
        }

        void V_Search(object sender, TextChangedEventArgs e)
        {
            this.ListViewLookup.V_SeachListView(txtsearch.Text);
        }
    }
}
