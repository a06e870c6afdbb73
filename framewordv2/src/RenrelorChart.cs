/*
 * Builds a chart's series from one flat table in which each row is a data point tagged with its
 * series name. Assigning DataSource rebuilds everything. Rows are grouped by the seri column
 * ignoring case, and the first row of each group sets the chart type, label, colour and column
 * spacing for that group. Pie and doughnut series colour each point from its own row's color
 * column, while line and column series take one colour from the group's first row. Point selection
 * on each series follows ActiveGotoPageView as it stood when the data was assigned.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;

namespace framewordv2
{
    public class RenrelorChart : SfChart
    {
        /// <summary>
        /// Holds the series names already built during one DataSource assignment; it is emptied
        /// before and after each assignment, so nothing carries over between them.
        /// </summary>
        private RenrelorDataTable datasourcetmp;
        public RenrelorChart()
        {
            RenrelorSmodb = new RenrelorSmodb();
            colors = new ChartColorCollection();
            datasourcetmp = new RenrelorDataTable();
            // Initialize legend to Chart
            this.Legend = new ChartLegend();
            // The legend sits at the bottom with 14 by 14 icons, and tapping an entry toggles that
            // series' visibility.
            this.Legend.IsIconVisible = true;
            this.Legend.DockPosition = LegendPlacement.Bottom;
            this.Legend.ToggleSeriesVisibility = true;
            this.Legend.OverflowMode = ChartLegendOverflowMode.None;
            this.Legend.IconHeight = 14;
            this.Legend.IconWidth = 14;
            var zometypeinchart = new ChartBehaviorCollection();
            // This collection replaces ChartBehaviors, so zoom and pan is the chart's only
            // behavior.
            zometypeinchart.Add(new ChartZoomPanBehavior() { EnableDirectionalZooming = true });
            this.ChartBehaviors = zometypeinchart;
            // x values are placed as category labels between ticks; y values go on a numerical
            // axis.
            this.PrimaryAxis = new CategoryAxis()
            {
                LabelPlacement = LabelPlacement.BetweenTicks,
            };
            this.SecondaryAxis = new NumericalAxis();
        }
        private RenrelorDataTable _DataSource;
        private RenrelorSmodb RenrelorSmodb;
        private ChartColorCollection colors;
        public RenrelorDataTable DataSource
        {
            get
            {
                return _DataSource;
            }

            set
            {
                // The table must not be null, since ContainColumn is called on it at once.
                _DataSource = value;
                // Existing series are removed first, so the chart shows only the new table.
                this.Series.Clear();
                datasourcetmp.Clear();
                colors.Clear();
                // When the table has an In_Ck column, only rows whose in_ck value is "1" are
                // plotted. A group whose rows are all filtered out still gets an empty series.
                bool blcktinhnhap = _DataSource.ContainColumn("In_Ck");
                foreach (RenrelorDataRow r in _DataSource)
                {
                    // A linear search over the names seen so far decides whether this row starts a
                    // new group. For example, rows with seri "A", "a" and "B" give two series, and
                    // "A" and "a" share one labelled "A" after its first row. For each new group
                    // the whole table is scanned again.
                    IEnumerable<RenrelorDataRow> obj = datasourcetmp.ToList().Where(i => i["seri"].ToString().ToUpper() == r["seri"].ToString().ToUpper());
                    if (obj == null || obj.Count() <= 0)
                    {
                        RenrelorDataRow rcs = new RenrelorDataRow();
                        rcs["seri"] = r["seri"].ToString();
                        datasourcetmp.Add(rcs);
                        // A fresh colour collection is made for each group, and the earlier one
                        // stays attached to its series.
                        colors = new ChartColorCollection();
                        ObservableCollection<dataChartSeries> dataChartSeries = new ObservableCollection<dataChartSeries>();
                        foreach (RenrelorDataRow rDr2 in _DataSource)
                        {
                            if (rDr2["seri"].ToString().ToUpper() != r["seri"].ToString().ToUpper())
                            {
                                continue;
                            }
                            if (blcktinhnhap)
                            {
                                if (rDr2["in_ck"].ToString().ToUpper() != "1")
                                {
                                    continue;
                                }
                            }
                            dataChartSeries.Add(new dataChartSeries() { xSeries = rDr2["xSeries"], ySeries = rDr2["ySeries"], dataRow = rDr2 });
                            // One colour is added per plotted point of this series. Each series
                            // gets its own collection, so a pie or doughnut palette holds only
                            // its own points' colours.
                            colors.Add(RenrelorSmodb.V_GetColor(rDr2["color"].ToString()));
                        }
                        // The type code comes from the group's first row, trimmed and upper-cased:
                        // P pie, U doughnut, L line, T stacking column. Any other value, blank
                        // included, gives a plain column series.
                        switch (r["Tittle_Chart"].ToString().Trim().ToUpper())
                        {
                            case "P":
                                RenrelorPieSeries renrelorPieSeries = new RenrelorPieSeries();
                                renrelorPieSeries.Data = dataChartSeries;
                                renrelorPieSeries.ItemsSource = dataChartSeries;
                                renrelorPieSeries.Label = r["seri"].ToString();
                                renrelorPieSeries.ColorModel = new ChartColorModel();
                                renrelorPieSeries.ColorModel.Palette = ChartColorPalette.Custom;
                                // With a custom palette, the n-th point takes the n-th brush from
                                // colors, which was filled in the same order as the points.
                                renrelorPieSeries.ColorModel.CustomBrushes = colors;
                                renrelorPieSeries.EnableDataPointSelection = _ActiveGotoPageView;
                                renrelorPieSeries.EnableTooltip = true;
                                this.Series.Add(renrelorPieSeries);
                                break;
                            case "U":
                                RenrelorDoughnutSeries renrelorDoughnutSeries = new RenrelorDoughnutSeries();
                                renrelorDoughnutSeries.Data = dataChartSeries;
                                renrelorDoughnutSeries.ItemsSource = dataChartSeries;
                                renrelorDoughnutSeries.Label = r["seri"].ToString();
                                renrelorDoughnutSeries.ColorModel = new ChartColorModel();
                                renrelorDoughnutSeries.ColorModel.Palette = ChartColorPalette.Custom;

                                renrelorDoughnutSeries.ColorModel.CustomBrushes = colors;
                                renrelorDoughnutSeries.EnableDataPointSelection = _ActiveGotoPageView;

                                renrelorDoughnutSeries.EnableTooltip = true;
                                this.Series.Add(renrelorDoughnutSeries);
                                break;
                            case "L":
                                RenrelorLineSeries renrelorLineSeries = new RenrelorLineSeries();
                                renrelorLineSeries.Data = dataChartSeries;
                                renrelorLineSeries.ItemsSource = dataChartSeries;
                                renrelorLineSeries.Label = r["seri"].ToString();
                                // A line series uses one colour, from the group's first row, not
                                // the per-point colours collected above.
                                renrelorLineSeries.Color = RenrelorSmodb.V_GetColor(r["color"].ToString());
                                renrelorLineSeries.EnableTooltip = true;
                                this.Series.Add(renrelorLineSeries);
                                renrelorLineSeries.EnableDataPointSelection = _ActiveGotoPageView;
                                break;
                            case "T":
                                // stacking column series
                                RenrelorStackColumnSeries renrelorStackColumnSeries = new RenrelorStackColumnSeries();
                                renrelorStackColumnSeries.Data = dataChartSeries;
                                renrelorStackColumnSeries.ItemsSource = dataChartSeries;
                                renrelorStackColumnSeries.Label = r["seri"].ToString();
                                renrelorStackColumnSeries.Color = RenrelorSmodb.V_GetColor(r["color"].ToString());
                                renrelorStackColumnSeries.EnableTooltip = true;
                                renrelorStackColumnSeries.ShowTrackballInfo = false;
                                renrelorStackColumnSeries.EnableDataPointSelection = _ActiveGotoPageView;
                                // Spacing is the first row's width value, parsed with the current
                                // culture, when the row has that key; otherwise it is 0.2. A
                                // non-numeric width throws from this setter.
                                if (r.ContainsKey("width"))
                                {
                                    renrelorStackColumnSeries.Spacing = System.Convert.ToDouble(r["width"].ToString());
                                }
                                else
                                {
                                    renrelorStackColumnSeries.Spacing = 0.2;
                                }
                                this.Series.Add(renrelorStackColumnSeries);
                                break;
                            default:
                                RenrelorColumnSeries renrelorColumnSeries = new RenrelorColumnSeries();
                                renrelorColumnSeries.Data = dataChartSeries;
                                renrelorColumnSeries.ItemsSource = dataChartSeries;
                                renrelorColumnSeries.Label = r["seri"].ToString();
                                renrelorColumnSeries.Color = RenrelorSmodb.V_GetColor(r["color"].ToString());
                                renrelorColumnSeries.EnableTooltip = true;
                                renrelorColumnSeries.ShowTrackballInfo = false;
                                renrelorColumnSeries.EnableDataPointSelection = _ActiveGotoPageView;
                                if (r.ContainsKey("width"))
                                {
                                    renrelorColumnSeries.Spacing = System.Convert.ToDouble(r["width"].ToString());
                                }
                                else
                                {
                                    renrelorColumnSeries.Spacing = 0.2;
                                }
                                this.Series.Add(renrelorColumnSeries);
                                break;
                        }
                    }
                }
                // Clearing here leaves the tracking table empty until the next assignment.
                datasourcetmp.Clear();
            }
        }

        /// <summary>
        /// Read only while DataSource is being assigned. Changing ActiveGotoPageView afterwards
        /// does not affect existing series, so set it before the data.
        /// </summary>
        bool _ActiveGotoPageView = false;

        public bool ActiveGotoPageView { get => _ActiveGotoPageView; set => _ActiveGotoPageView = value; }
    }
}
