/*
 * Shows a chart of a RenrelorDataTable and, when the table asks for it, a multi-select list of the
 * same rows beneath the chart. Assigning DataSource rebuilds the grid around a single reused chart
 * and list view. An icon opens a popup that hosts a separate view over the current DataSource.
 * Selecting a chart point reads page details from that point's source row and opens the matching
 * form on the main page.
 */
using Syncfusion.SfChart.XForms;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;

namespace framewordv2
{
    public class RenrelorChartCustomer : StackLayout
    {
        /// <summary>
        /// Fixed 500-high host for the popup content; it is cleared and refilled on each
        /// full-screen click.
        /// </summary>
        StackLayout frmview;
        public RenrelorListView listview;
        renrelorCharCustomerView renrelorCharCustomerView;
        Grid grid = new Grid();
        /// <summary>
        /// One chart instance is reused; every DataSource assignment rebuilds the grid around it.
        /// </summary>
        RenrelorChart chart = new RenrelorChart();
        /// <summary>
        /// Backing value for DataSource; it keeps even a null assignment, although the grid is then
        /// left as it was.
        /// </summary>
        RenrelorDataTable _datasource;
        /// <summary>
        /// Clicking this icon runs V_FullScreen to open the popup.
        /// </summary>
        RenrelorIcon showview = new RenrelorIcon()
        {
            Icon = "e5d0",

            ActivClick = true,
            HorizontalTextAlignment = TextAlignment.End,
            VerticalTextAlignment = TextAlignment.End
        };
        RenrelorPopup popup = new RenrelorPopup();
        public RenrelorChartCustomer()
        {
            showview.Clicked += V_FullScreen;
            this.Children.Add(showview);

            //chart
            chart.ActiveGotoPageView = true;
            chart.SelectionChanged += V_SelectionChanged;
            chart.HorizontalOptions = LayoutOptions.FillAndExpand;
            chart.VerticalOptions = LayoutOptions.FillAndExpand;

            //lisview
            listview = new RenrelorListView();
            // Rows are bound by indexer paths, so each row of the table needs "color", "xSeries"
            // and "ySeries" columns.
            listview.SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple;
            listview.ItemTemplate = new DataTemplate(() =>
            {
                StackLayout parentlayout = new StackLayout();
                parentlayout.Padding = new Thickness(0d, 0d, 0d, 1d);
                parentlayout.BackgroundColor = renrelorDefault.borderColor;

                StackLayout stackLayout = new StackLayout() { HeightRequest = 30, Orientation = StackOrientation.Horizontal, BackgroundColor = Xamarin.Forms.Color.White, Padding = new Thickness(8) };
                BoxView box = new BoxView()
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 6,
                    WidthRequest = 13,
                    HeightRequest = 13
                };
                box.SetBinding(BackgroundColorProperty, "[color]");
                RenrelorLabel xSeries = new RenrelorLabel()
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = renrelorDefault.fontsizePhu,
                    LineBreakMode = LineBreakMode.WordWrap,
                    MaxLines = 2
                };
                xSeries.SetBinding(RenrelorLabel.TextProperty, "[xSeries]");

                RenrelorLabel ySeries = new RenrelorLabel()
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = renrelorDefault.fontsizePhu,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                };
                // The format shows ySeries with at most two decimal places and spaces between
                // groups of three integer digits.
                ySeries.SetBinding(RenrelorLabel.TextProperty, path: "[ySeries]", stringFormat: "{0:### ### ### ##0.##}");

                stackLayout.Children.Add(box);
                stackLayout.Children.Add(xSeries);
                stackLayout.Children.Add(ySeries);
                parentlayout.Children.Add(stackLayout);
                return parentlayout;
            });

            grid.Margin = 16;
            grid.HorizontalOptions = LayoutOptions.FillAndExpand;
            grid.VerticalOptions = LayoutOptions.FillAndExpand;
            this.Children.Add(grid);

            //popup
            popup.PopupView.ShowFooter = false;
            popup.PopupView.ShowHeader = false;
            // The width is read once here, so Application.Current.MainPage must already be set and
            // laid out when this control is constructed.
            popup.PopupView.WidthRequest = Xamarin.Forms.Application.Current.MainPage.Width - 32;
            popup.PopupView.AutoSizeMode = AutoSizeMode.None;
            frmview = new StackLayout { HeightRequest = 500, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
        }

        private void V_FullScreen(RenrelorLabel sender, System.EventArgs e)
        {
            frmview.Children.Clear();
            // A new view is built on each click and handed the popup and the current DataSource,
            // so it shows the data as it is at that moment.
            renrelorCharCustomerView = new renrelorCharCustomerView() { thisParent = popup };
            renrelorCharCustomerView.DataSource = DataSource;
            frmview.Children.Add(renrelorCharCustomerView);

            // The template returns the same frmview instance every time.
            popup.PopupView.ContentTemplate = new DataTemplate(() => { return frmview; });
            popup.Show();
        }

        #region"khai bao properties"
        public static readonly BindableProperty DataSourceProperty =
             BindableProperty.Create("DataSource", typeof(RenrelorDataTable), typeof(RenrelorChartCustomer), null, BindingMode.TwoWay, null, DataSourcePropertyChanged);
        public RenrelorDataTable DataSource
        {
            get
            {
                return _datasource;
            }
            set
            {
                _datasource = value;
                if (value == null)
                {
                    return;
                }

                //cap nhat bieu do
                chart.Legend.IsVisible = false;
                chart.DataSource = value;
                grid.Children.Clear();
                grid.RowDefinitions.Clear();
                grid.Children.Add(chart, 0, 0);

                //cap nhat lisview
                if (value.Count == 0)
                {
                    return;
                }
                if (!value.ContainColumn("IsListView"))
                {
                    return;
                }
                // Only the first row decides whether the list is shown; its IsListView value must
                // trim to "1".
                if (value.Rows(0)["IsListView"].ToString().Trim() != "1")
                {
                    return;
                }
                StackLayout k = new StackLayout();
                k.HeightRequest = 200;
                // The list is 40 per row for fewer than six rows, otherwise 200; for example, 3
                // rows give 120 and 8 rows give 200.
                if (value.Count < 6)
                {
                    k.HeightRequest = value.Count * 40;
                }
                grid.RowDefinitions.Add(new RowDefinition()
                {
                    Height = k.HeightRequest
                });
                (listview.Parent as StackLayout)?.Children.Remove(listview);
                k.Children.Add(listview);
                grid.Children.Add(k, 0, 1);
                listview.ItemsSource = value;
            }
        }

        static void DataSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((RenrelorChartCustomer)bindable).DataSource = (RenrelorDataTable)newValue;
        }

        #endregion

        #region"khai bao su kien"
        private void V_SelectionChanged(object sender, ChartSelectionEventArgs e)
        {
            // A negative index means a point was deselected, so there is nothing to open.
            if (e.SelectedDataPointIndex < 0)
            {
                return;
            }

            // Clearing the selection in every other series leaves only one highlighted point
            // across the chart.
            foreach (ChartSeries series in chart.Series)
            {
                if (e.SelectedSeries.Id != series.Id)
                    series.ClearValue(ChartSeries.SelectedDataPointIndexProperty);
            }
            // The cast assumes the series uses an ObservableCollection of dataChartSeries, as the
            // Renrelor series above do.
            dataChartSeries L = ((System.Collections.ObjectModel.ObservableCollection<dataChartSeries>)(e.SelectedSeries.ItemsSource))[e.SelectedDataPointIndex];
            if (L == null)
            {
                return;
            }
            // The source row must have PageName, Cp_name and strParameter. PageName and Cp_name
            // must also be non-empty, while strParameter may be empty. Any of these early returns
            // leaves the point selected.
            if (!(L.dataRow.ContainsKey("PageName")))
            {
                return;
            }
            if (!(L.dataRow.ContainsKey("Cp_name")))
            {
                return;
            }
            if (!(L.dataRow.ContainsKey("strParameter")))
            {
                return;
            }
            if (string.IsNullOrEmpty(L.dataRow["PageName"].ToString()))
            {
                return;
            }
            if (string.IsNullOrEmpty(L.dataRow["Cp_name"].ToString()))
            {
                return;
            }

            RenrelorSmodb db = new RenrelorSmodb();
            // The page name is resolved to an object, which is then cast to RenrelorForm; a null
            // result stops navigation.
            object obj = db.GetObjectmobiApp(L.dataRow["PageName"].ToString());
            if (obj == null)
            {
                return;
            }

            RenrelorForm F = (RenrelorForm)obj;
            F.cp_name = L.dataRow["Cp_name"].ToString();
            F.strParameter = L.dataRow["strParameter"].ToString();
            if (L.dataRow.ContainsKey("PageXaml"))
            {
                F.strPageXaml = L.dataRow["PageXaml"].ToString();
            }
            else
            {
                F.strPageXaml = "";
            }
            // For example, a Cp_name of "abc" gives a Procedure of "#abc".
            F.Procedure = "#" + F.cp_name;
            // The main page must be a ContentPage for this cast to succeed.
            F.Show((ContentPage)Xamarin.Forms.Application.Current.MainPage, null);
            // Clearing the selection after opening the form leaves no point highlighted and lets
            // the same point be selected again.
            e.SelectedSeries.ClearValue(ChartSeries.SelectedDataPointIndexProperty);
        }
        #endregion
    }
}
