/*
 * Presents one data table in two ways inside a tab view: a chart tab, and a list tab whose rows
 * show a color dot, a label and a formatted number, with a close icon below the tabs. Setting
 * DataSource, either directly or through its two-way bindable property, hands the table to the
 * chart and, if the table has rows, to the list. Selecting a chart point reads routing fields from
 * that point's data row and, when they are present, opens the named form over the main page. The
 * close icon closes thisParent when one has been assigned.
 */
using Syncfusion.SfChart.XForms;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2
{
    public class renrelorCharCustomerView : StackLayout
    {
        /// <summary>
        /// Optional popup that hosts this view; V_Close does nothing while this is null.
        /// </summary>
        public RenrelorPopup thisParent;
        Syncfusion.XForms.TabView.SfTabView tabView;
        RenrelorChart chart;
        RenrelorListView listview;
        public renrelorCharCustomerView()
        {
            tabView = new Syncfusion.XForms.TabView.SfTabView
            {
                TabHeight = 40,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            chart = new RenrelorChart();
            this.Orientation = StackOrientation.Vertical;
            this.Padding = 12;
            chart.ActiveGotoPageView = true;
            chart.SelectionChanged += V_SelectionChanged;
            chart.Margin = 8;
            chart.HorizontalOptions = LayoutOptions.FillAndExpand;
            chart.VerticalOptions = LayoutOptions.FillAndExpand;
            listview = new RenrelorListView
            {
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.SingleDeselect,
                Margin = 8,
            };
            // Each row binds through indexer paths, so list items must answer to the keys "color",
            // "xSeries" and "ySeries".
            listview.ItemTemplate = new DataTemplate(() =>
            {
                StackLayout st = new StackLayout();
                st.Padding = new Thickness(0, 0, 0, 1);
                st.BackgroundColor = Color.White;
                Grid grdtamp = new Grid
                {
                    BackgroundColor = Color.White
                };
                var gridDefinition = grdtamp;
                // The dot gets a fixed 30 units, the label takes the remaining width, and the
                // value gets a fixed 100 units.
                gridDefinition.ColumnDefinitions.Add(new ColumnDefinition() { Width = 30});
                gridDefinition.ColumnDefinitions.Add(new ColumnDefinition());
                gridDefinition.ColumnDefinitions.Add(new ColumnDefinition() { Width = 100});
                BoxView color = new BoxView
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    CornerRadius = 6,
                    WidthRequest = 13,
                    HeightRequest = 13
                };
                color.SetBinding(BoxView.BackgroundColorProperty, "[color]");
                //Label Area
                RenrelorLabel xlabel = new RenrelorLabel
                {
                    FontSize = renrelorDefault.fontsizePhu,
                    LineBreakMode = LineBreakMode.WordWrap,
                    MaxLines = 2
                };
                xlabel.SetBinding(RenrelorLabel.TextProperty, "[xSeries]");
                //Label Area
                RenrelorLabel ylabel = new RenrelorLabel
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    FontSize = renrelorDefault.fontsizePhu
                };
                // The format puts literal spaces between groups of three integer digits and keeps
                // at most two decimals, dropping trailing zeros.
                ylabel.SetBinding(RenrelorLabel.TextProperty, "[ySeries]", stringFormat: "{0:### ### ### ##0.##}");

                grdtamp.Children.Add(color, 0, 0);
                grdtamp.Children.Add(xlabel, 1, 0);
                grdtamp.Children.Add(ylabel, 2, 0);

                st.Children.Add(grdtamp);
                // A strip one unit high in the border color under each row serves as the separator
                // line.
                st.Children
                    .Add(
                        new StackLayout
                        {
                            BackgroundColor = renrelorDefault.borderColor,
                            HeightRequest = 1
                        }
                    );
                return st;
            });
            tabView.Items = new Syncfusion.XForms.TabView.TabItemCollection
                {
                    new Syncfusion.XForms.TabView.SfTabItem() { Title = "Chart", Content = chart },
                    new Syncfusion.XForms.TabView.SfTabItem() { Title = "Data", Content = listview }
                };
            //close Button
            RenrelorIcon closeBtn = new RenrelorIcon
            {
                ActivClick = true,
                Icon = "e5cd",
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Red,
                WidthRequest = 24,
                HeightRequest = 24
            };
            closeBtn.Clicked += V_Close;
            this.Children.Add(tabView);
            // Added after the tab view, so the vertical stack places the close icon beneath it.
            this.Children.Add(closeBtn);
        }

        private void V_Close(RenrelorLabel sender, EventArgs e)
        {
            if (thisParent == null) return;
            thisParent.Close();
        }

        RenrelorDataTable _datasource;
        public RenrelorDataTable DataSource
        {
            get { return _datasource; }
            set
            {
                _datasource = value;
                // A null table is stored, but the chart and list keep whatever they showed before.
                if (value == null) return;
                chart.Legend.IsVisible = false;
                chart.DataSource = value;
                // An empty table still reaches the chart, but the list keeps its previous rows.
                if (value.Count == 0) return;
                //setheigt
                StackLayout stk = new StackLayout();
                stk.HeightRequest = 200;
                if (value.Count < 6)
                {
                    stk.HeightRequest = value.Count * 40;
                }
                //container to list view
                listview.ItemsSource = value;
            }
        }

        public static readonly BindableProperty DataSourceProperty = BindableProperty.Create(nameof(DataSource), typeof(RenrelorDataTable), typeof(renrelorCharCustomerView), null, BindingMode.TwoWay, null, DataSourcePropertyChanged);
        private static void DataSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((renrelorCharCustomerView)bindable).DataSource = (RenrelorDataTable)newValue;
        }

        private void V_SelectionChanged(object sender, ChartSelectionEventArgs e)
        {
            // A negative index arrives when a point is deselected, so nothing is opened.
            if (e.SelectedDataPointIndex < 0) return;
            // Clears the selection on every other series, so only the tapped series keeps a
            // highlighted point.
            foreach (ChartSeries Chser in chart.Series)
            {
                if (e.SelectedSeries.Id != Chser.Id)
                    Chser.ClearValue(Syncfusion.SfChart.XForms.ChartSeries.SelectedDataPointIndexProperty);
            }
            // Expects the series to be filled with an ObservableCollection of dataChartSeries; the
            // index picks the tapped point's entry.
            dataChartSeries ch = (dataChartSeries)((ObservableCollection<dataChartSeries>)e.SelectedSeries.ItemsSource)[e.SelectedDataPointIndex];
            if (ch == null) return;
            // All three keys must exist, but only PageName and Cp_name must be non-empty;
            // strParameter may be empty.
            if (!ch.dataRow.ContainsKey("PageName")) return;
            if (!ch.dataRow.ContainsKey("Cp_name")) return;
            if (!ch.dataRow.ContainsKey("strParameter")) return;
            if (string.IsNullOrEmpty(ch.dataRow["PageName"].ToString())) return;
            if (string.IsNullOrEmpty(ch.dataRow["Cp_name"].ToString())) return;
            RenrelorSmodb s = new RenrelorSmodb();
            // Resolves the page name to an object; a null result stops here without opening
            // anything.
            object copage = s.GetObjectmobiApp(ch.dataRow["PageName"].ToString());
            if (copage == null) return;
            RenrelorForm frm = (RenrelorForm)copage;
            frm.cp_name = ch.dataRow["Cp_name"].ToString();
            frm.strParameter = ch.dataRow["strParameter"].ToString();
            // PageXaml is optional and becomes an empty string when it is missing.
            if (ch.dataRow.ContainsKey("PageXaml"))
            {
                frm.strPageXaml = ch.dataRow["PageXaml"].ToString();
            }
            else
            {
                frm.strPageXaml = "";
            }
            // For example, a Cp_name of "sales" gives the procedure "#sales".
            frm.Procedure = "#" + frm.cp_name;
            frm.Show((ContentPage)Application.Current.MainPage, null);
            // Drops the selection after the form opens, so tapping the same point again counts as
            // a new selection.
            e.SelectedSeries.ClearValue(Syncfusion.SfChart.XForms.ChartSeries.SelectedDataPointIndexProperty);
        }


    }
}
