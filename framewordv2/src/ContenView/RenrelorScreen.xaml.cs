/*
 * Builds a screen from a data set fetched once by the stored procedure name `cp_name`. The last
 * table of that set is treated as configuration. If its columns describe controls, each
 * configuration row becomes a white card holding a title and a chart, command list or list bound
 * to another table of the set. Otherwise the view is replaced by XAML text, either taken from the
 * configuration or already held in `strPageXaml`, and that XAML is bound to the whole set.
 */
using Syncfusion.DataSource.Extensions;
using Syncfusion.SfListView.XForms;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace framewordv2.ContenView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RenrelorScreen : RenrelorContentView
    {
       /// <summary>
       /// Configuration table, set by V_LoadAsync to the last table of ReturnDataPage. V_Addcontrol
       /// and V_AddControl read its rows and check its columns.
       /// </summary>
       private  RenrelorDataTable _DtConfig;
        public RenrelorScreen()
        {
            InitializeComponent();
          
        }
        /// <summary>
        /// Runs the base load first, then builds the content. As an async void override, its caller
        /// returns before the controls exist.
        /// </summary>
        public override async void V_LoadData()
        {
            base.V_LoadData();
            await V_LoadAsync();
        }
        /// <summary>
        /// Returns the cached set if one exists, and queries only when none is cached. A null or
        /// blank `cp_name` skips the query and returns whatever is cached, which may be null.
        /// </summary>
        private async Task<RenrelorDataSet> V_LoadDataRefresh(string status)
        {
            if (cp_name == null) return ReturnDataPage;
            if (cp_name.Trim() == "") return ReturnDataPage;

            if (ReturnDataPage == null)
            {
                // The result's `data` becomes ReturnDataPage, so later calls reuse it instead of
                // querying again.
                var e = await this.RenrelorSmlib.SQLExecute(cp_name, strParameter, false);
                ReturnDataPage = e.data;
                return ReturnDataPage;

            }
            else
            {
                return ReturnDataPage;
            }
        }
        private async Task V_LoadAsync()
        {
            // A null or empty set leaves the current content untouched.
            ReturnDataPage = await V_LoadDataRefresh("0");
            if (ReturnDataPage == null) return;
            var n = ReturnDataPage.Count;
            if (n == 0) return;
            // The last table configures the screen. With three tables, Tables(2) is the
            // configuration and Tables(0) and Tables(1) hold the data that rows point to through
            // `itable`.
            _DtConfig = ReturnDataPage.Tables(n - 1);
            // Control-building mode wins when all three columns exist, and the return keeps the
            // XAML path from running.
            if (_DtConfig.ContainColumn("Title") && _DtConfig.ContainColumn("Title2") && _DtConfig.ContainColumn("ControlType")) 
            { V_Addcontrol();return; }
            // The row count check guards Rows(0). Only the first row's flag and XAML are read.
            if(_DtConfig.ContainColumn("IsloadXaml") && _DtConfig.ContainColumn("PageXaml") && _DtConfig.Count>0)
            {
                var _PageXaml = _DtConfig.Rows(0)["IsloadXaml"].ToString().Trim();
                var xamlData= _DtConfig.Rows(0)["PageXaml"].ToString().Trim();
                // Only the exact text "1", after trimming, enables the stored XAML. Any other
                // value leaves `strPageXaml` as it was.
                if(_PageXaml.Trim()=="1")
                {
                    strPageXaml = xamlData;
                }
            }


            // With no XAML text, the view keeps its current content.
            if (strPageXaml.Trim() == "") return;

            // Parses the XAML into a fresh ContentView that replaces this view's whole Content.
            // Its bindings resolve against the full data set set just below.
            var baseView = new ContentView().LoadFromXaml(strPageXaml);
            baseView.HorizontalOptions = LayoutOptions.FillAndExpand;
            baseView.VerticalOptions = LayoutOptions.FillAndExpand;
            this.Content = baseView;
            baseView.BindingContext = ReturnDataPage;

        }
        void V_Addcontrol() 
        {
            // Clearing first keeps a repeated load from stacking duplicate cards.
            CvContentview.Children.Clear();
            int j;
            bool iscuoi = false;
            j = 0;
            for (j = 0; j < _DtConfig.Count; j++)
            {
                // Only the final configuration row gets true, which gives its card a bottom
                // margin.
                if(j==(_DtConfig.Count- 1))
                {
                    iscuoi = true;
                }
               V_AddControl(_DtConfig.Rows(j), iscuoi);
            }
        
        }
        void V_AddControl(RenrelorDataRow _Dr, bool _is_Cuoi = false)
        {
            int i = 0;
            // `itable` is the index of the data table this card shows. The double cast requires
            // the value to be boxed as a long.
            i = (int)(long)_Dr["itable"];
            // Defaults apply when the optional columns are absent. "ZZZZZ" matches no case below,
            // so such a row adds nothing.
            Int64 iheight = 50;
            string _ControlType = "ZZZZZ";
            if (_DtConfig.ContainColumn("HeightControl"))
            {
                iheight = (Int64)_Dr["HeightControl"];
            }
            if (_DtConfig.ContainColumn("ControlType"))
            {
                _ControlType = _Dr["ControlType"].ToString().ToUpper().Trim();
            }
            // Heights below 50 are raised to 50. A chart or list then gets 50 - 45 = 5 units.
            if (iheight < 50) iheight = 50;
            RenrelorFram renrelorFram = new RenrelorFram();
            renrelorFram.Margin = new Thickness(16, 16, 16, 0);
            // Cards have 16 on the top and sides. Only the last card also gets 16 at the bottom,
            // so gaps between cards stay 16.
            if (_is_Cuoi)
            {
                renrelorFram.Margin = new Thickness(16, 16, 16, 16);
            }
            renrelorFram.BackgroundColor = Color.White;
            renrelorFram.Padding = 8;
            renrelorFram.CornerRadius = 4;
            var stView = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            var stk = stView;
            stk.Margin = new Thickness(0, 0, 0, 0);
            stk.Spacing = 12;
            stk.BackgroundColor = Color.Transparent;
          
            var label = new RenrelorLabel();
            label.HeightRequest = 25;
            label.TextColor = Color.Black;
            // Language "V", compared case-insensitively, shows `Title`. Any other language shows
            // `Title2`. A blank title hides the label.
            if (user.M_Lan.Trim().ToUpper() == "V")
            {
                label.Text = _Dr["Title"].ToString();
            }
            else
            {
                label.Text = _Dr["Title2"].ToString();
            }
            label.Margin = new Thickness(0, 0, 0, 0);
            label.FontSize = 16;
            if (label.Text.Trim() == "") label.IsVisible = false;
            label.FontAttributes = FontAttributes.Bold;
            stk.Children.Add(label);
            // Only rows that match a case add a card to CvContentview.
            switch (_ControlType.ToUpper().Trim())
            {
                case "CHART":
                    var chart = new RenrelorChartCustomer();
                    // Takes the configured height minus 45, which leaves room for the title label
                    // and spacing. For example, HeightControl 300 gives a 255-unit chart.
                    chart.HeightRequest = iheight - 45;
                    chart.HorizontalOptions = LayoutOptions.Center;
                    chart.DataSource = ReturnDataPage.Tables(i);
                    stk.Children.Add(chart);
                    renrelorFram.Content = stk;
                    CvContentview.Children.Add(renrelorFram);
                    break;
                case "CYBERLISTVIEWCOMMAND":
                    var Listviewcommand = new RenrelorListViewCommand();
                    Listviewcommand.ItemsSource = ReturnDataPage.Tables(i);
                    // Height grows by 110 for each started group of four items, rounding up. For
                    // example, 10 rows give 10 / 4 = 2 with remainder 2, so 3 groups and 330
                    // units.
                    var _total = ReturnDataPage.Tables(i).Count / 4;
                    if (ReturnDataPage.Tables(i).Count % 4 != 0)
                    {
                        _total++;
                    }
                    Listviewcommand.HeightRequest = 110 * _total;
                    Listviewcommand.IsVisible = true;
                    stk.Children.Add(Listviewcommand);
                    renrelorFram.Content = stk;
                    renrelorFram.HeightRequest= 110 * _total ;
                    // An empty table gives 0 height, and the card is hidden rather than drawn
                    // empty.
                    if(110 * _total == 0)
                    {
                        renrelorFram.IsVisible = false;
                    }
                    else
                    {
                        renrelorFram.IsVisible = true;
                    }
                   
                    CvContentview.Children.Add(renrelorFram);

                    break;
                case "CYBERLISTVIEWCUSTOMER":
                    // All four column-layout columns must exist. If one is missing, this row
                    // produces no card.
                    if (_DtConfig.ContainColumn("FField") && _DtConfig.ContainColumn("FType") && _DtConfig.ContainColumn("FWidth") && _DtConfig.ContainColumn("FFormat"))
                    {
                        var Listview = new RenrelorListViewCustomer();
                        // The height limit is set on the stack, and the list fills it.
                        stView.HeightRequest = iheight - 45;
                        Listview.HorizontalOptions = LayoutOptions.FillAndExpand;
                        Listview.VerticalOptions = LayoutOptions.FillAndExpand;
                        V_FillListViewCustomer(Listview, _Dr);
                        Listview.ItemsSource = ReturnDataPage.Tables(i);
                        stk.Children.Add(Listview);
                        renrelorFram.Content = stk;
                        CvContentview.Children.Add(renrelorFram);
                    }
                    break;
                case "LISTVIEW":
                    if (_DtConfig.ContainColumn("FField") && _DtConfig.ContainColumn("FType") && _DtConfig.ContainColumn("FWidth") && _DtConfig.ContainColumn("FFormat"))
                    {
                        var Listview = new RenrelorListView();
                        stView.HeightRequest = iheight - 45;
                        Listview.HorizontalOptions = LayoutOptions.FillAndExpand;
                        Listview.VerticalOptions = LayoutOptions.FillAndExpand;
                        V_FillListView(Listview, _Dr);
                        Listview.ItemsSource = ReturnDataPage.Tables(i);
                        stk.Children.Add(Listview);
                        renrelorFram.Content = stk;
                        CvContentview.Children.Add(renrelorFram);
                    }
                    break;
            }
        }
        void V_FillListViewCustomer(RenrelorListViewCustomer _ListView, RenrelorDataRow _Dr)
        {
            // Column widths are fitted to the page width minus 40, read once here, so later page
            // resizes don't rescale them.
            double _Widthscreen = Application.Current.MainPage.Width - 40;
            double _totalwidth = 0;
            _ListView.WidthRequest = _Widthscreen;
            // Field, type and width lists lose every space. The format list only has double spaces
            // collapsed, because format strings can contain single spaces.
            string _FField = _Dr["FField"].ToString().Trim().Replace(" ", "");
            string _FType = _Dr["FType"].ToString().Trim().Replace(" ", "");
            string _FWidth = _Dr["FWidth"].ToString().Trim().Replace(" ", "");
            string _FFormat = _Dr["FFormat"].ToString().Trim().Replace("  ", " ");

            int _iCol = 0;
            string _Field = "";
            double _Width = 0;
            string _Type = "";
            string _Format = "";
            // FField sets the column count. FWidth and FType need at least as many comma entries,
            // or the indexing throws.
            int _nCount = _FField.Split(",").Length;
            for (_iCol = 0; _iCol < _nCount; _iCol++)
            {
                // The sum of the raw widths is the base for the proportional scaling below.
                _totalwidth = _totalwidth + Convert.ToDouble(_FWidth.Split(",")[_iCol]);
            }

            // The template runs for each item and reuses this method's locals. Each call restarts
            // the loop at 0, so the values are recomputed per item.
            _ListView.ItemTemplate = new DataTemplate(() =>
            {
                var grid = new Grid();
                grid.ColumnSpacing = 0;
                for (_iCol = 0; _iCol < _nCount; _iCol++)
                {
                    _Field = _FField.Split(",")[_iCol].ToString().Trim();
                    _Width = Convert.ToDouble(_FWidth.Split(",")[_iCol].ToString());
                    _Type = _FType.Split(",")[_iCol].ToString().Trim().ToUpper();
                    if (_Type == "N")
                    {
                        // FFormat is read only for numeric columns, so it needs at least as many
                        // entries as the position of the last "N" column.
                        _Format = _FFormat.Split(",")[_iCol].ToString().Trim();
                    }
                    // Scales each width to its share of the screen. With a page width of 440, the
                    // screen width is 400. Widths "1,2,1" total 4, giving 100, 200 and 100.
                    if (_totalwidth > 0)
                    {
                        _Width = _Width * _Widthscreen / _totalwidth;

                    }
                    else
                    {
                        _Width = 0;
                    }

                    // These are fixed widths, so the columns together span exactly the computed
                    // screen width.
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = _Width });
                    var _itemlabel = new RenrelorLabel();
                    _itemlabel.HorizontalOptions = LayoutOptions.Fill;
                    _itemlabel.VerticalOptions = LayoutOptions.Center;
                    _itemlabel.LineBreakMode = LineBreakMode.WordWrap;
                    switch (_Type.ToUpper().Trim())
                    {
                        case "N":
                            _itemlabel.HorizontalTextAlignment = TextAlignment.End;
                            // Items of this list are rows, bound through the row indexer like the
                            // plain list below.
                            _itemlabel.SetBinding(Label.TextProperty, "[" + _Field + "]", stringFormat: _Format);
                            break;
                        // Dates are right-aligned, with 2 units of right padding, as
                        // day/month/year.
                        case "D":
                            _itemlabel.HorizontalTextAlignment = TextAlignment.End;
                            _itemlabel.Padding = new Thickness(0, 0, 2, 0);
                            _itemlabel.SetBinding(Label.TextProperty, "[" + _Field + "]", stringFormat: "{0:dd/MM/yyyy}");
                            break;
                        case "DT":
                            _itemlabel.HorizontalTextAlignment = TextAlignment.End;
                            _itemlabel.SetBinding(Label.TextProperty, "[" + _Field + "]", stringFormat: "{0:dd/MM/yyyy HH:mm}");
                            break;
                        // Any other type, including an empty entry, shows the raw value
                        // left-aligned.
                        default:
                            _itemlabel.HorizontalTextAlignment = TextAlignment.Start;
                            _itemlabel.SetBinding(Label.TextProperty, "[" + _Field + "]");
                            break;
                    }

                    // Each field occupies its own column in the template's single row.
                    grid.Children.Add(_itemlabel, _iCol, 0);
                }


                return grid;
            });
        }
        /// <summary>
        /// Builds the column template for the plain list the same way as the customer list. Widths
        /// are taken from comma lists in the configuration row and scaled to the page width.
        /// </summary>
        void V_FillListView(RenrelorListView _ListView, RenrelorDataRow _Dr)
        {
            double _Widthscreen = Application.Current.MainPage.Width - 40;
            double _totalwidth = 0;
            _ListView.WidthRequest = _Widthscreen;
            string _FField = _Dr["FField"].ToString().Trim().Replace(" ", "");
            string _FType = _Dr["FType"].ToString().Trim().Replace(" ", "");
            string _FWidth = _Dr["FWidth"].ToString().Trim().Replace(" ", "");
            string _FFormat = _Dr["FFormat"].ToString().Trim().Replace("  ", " ");

            int _iCol = 0;
            string _Field = "";
            double _Width = 0;
            string _Type = "";
            string _Format = "";
            // The column count comes from FField, so FWidth and FType must have at least that many
            // entries.
            int _nCount = _FField.Split(",").Length;
            for (_iCol = 0; _iCol < _nCount; _iCol++)
            {
                _totalwidth = _totalwidth + Convert.ToDouble(_FWidth.Split(",")[_iCol]);
            }

            // Executed once per displayed item. `_iCol` and the other captured locals are reset by
            // the loop on every call.
            _ListView.ItemTemplate = new DataTemplate(() =>
            {
                var grid = new Grid();
                grid.ColumnSpacing = 0;
                for (_iCol = 0; _iCol < _nCount; _iCol++)
                {
                    _Field = _FField.Split(",")[_iCol].ToString().Trim();
                    _Width = Convert.ToDouble(_FWidth.Split(",")[_iCol].ToString());
                    _Type = _FType.Split(",")[_iCol].ToString().Trim().ToUpper();
                    if (_Type == "N")
                    {
                        _Format = _FFormat.Split(",")[_iCol].ToString().Trim();
                    }
                    // A total of zero or less collapses every column to width 0 instead of
                    // dividing by it.
                    if (_totalwidth > 0)
                    {
                        _Width = _Width * _Widthscreen / _totalwidth;

                    }
                    else
                    {
                        _Width = 0;
                    }

                    // Absolute widths, for example 100, 200 and 100 for widths "1,2,1" on a
                    // 400-unit screen.
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = _Width });
                    var _itemlabel = new RenrelorLabel();
                    _itemlabel.HorizontalOptions = LayoutOptions.Fill;
                    _itemlabel.VerticalOptions = LayoutOptions.Center;
                    _itemlabel.LineBreakMode = LineBreakMode.WordWrap;
                    switch (_Type.ToUpper().Trim())
                    {
                        // Numeric values are right-aligned and use this column's FFormat entry as
                        // the binding string format.
                        case "N":
                            _itemlabel.HorizontalTextAlignment = TextAlignment.End;
                            _itemlabel.SetBinding(Label.TextProperty, "[" + _Field + "]", stringFormat: _Format);
                            break;
                        case "D":
                            _itemlabel.HorizontalTextAlignment = TextAlignment.End;
                            _itemlabel.Padding = new Thickness(0, 0, 2, 0);
                            _itemlabel.SetBinding(Label.TextProperty, "[" + _Field + "]", stringFormat: "{0:dd/MM/yyyy}");
                            break;
                        // Date-times are right-aligned as day/month/year with 24-hour time.
                        case "DT":
                            _itemlabel.HorizontalTextAlignment = TextAlignment.End;
                            _itemlabel.SetBinding(Label.TextProperty, "[" + _Field + "]", stringFormat: "{0:dd/MM/yyyy HH:mm}");
                            break;
                        default:
                            _itemlabel.HorizontalTextAlignment = TextAlignment.Start;
                            _itemlabel.SetBinding(Label.TextProperty, "[" + _Field + "]");
                            break;
                    }

                    // Places the label in this column of the template's single row.
                    grid.Children.Add(_itemlabel, _iCol, 0);
                }


                return grid;
            });
        }
    }
}
