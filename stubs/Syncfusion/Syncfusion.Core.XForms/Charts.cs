// Stand-in for Syncfusion's chart (Syncfusion.SfChart.XForms) and PDF viewer (Syncfusion.SfPdfViewer.XForms).
// Both are renderers: a plain stand-in keeps what it is given (the series and their data; the
// document's page count) for the host to print, and a data point is selected through SelectDataPoint.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    /// <summary>
    /// Chart and PDF-viewer settings are kept as plain data and nothing is drawn. SelectDataPoint
    /// returns at once when the series disallows selection; otherwise it stores the index on the
    /// bindable property, so a binding can follow it, and then raises SelectionChanged.
    /// LoadDocument throws ArgumentException unless the text starts with %PDF.
    /// </summary>
    public enum LegendPlacement { Top, Bottom, Left, Right }
    public enum ChartLegendOverflowMode { Wrap, Scroll, None }
    public enum LabelPlacement { OnTicks, BetweenTicks }
    public enum ChartColorPalette { Metro, Natural, Pineapple, TomotoSpectrum, Custom, None }
    public enum LabelContent { YValue, Percentage }
    public enum CircularSeriesDataMarkerPosition { Inside, Outside, OutsideExtended }

    public class ChartLegend
    {
        public bool IsIconVisible { get; set; }
        public bool ToggleSeriesVisibility { get; set; }
        public bool IsVisible { get; set; }
        public LegendPlacement DockPosition { get; set; }
        public ChartLegendOverflowMode OverflowMode { get; set; }
        public double IconHeight { get; set; }
        public double IconWidth { get; set; }
    }

    public class ChartBehavior { }
    public class ChartZoomPanBehavior : ChartBehavior
    {
        public bool EnableDirectionalZooming { get; set; }
    }
    public class ChartBehaviorCollection : List<ChartBehavior> { }

    public class ChartAxis { }
    public class CategoryAxis : ChartAxis
    {
        public LabelPlacement LabelPlacement { get; set; }
    }
    public class NumericalAxis : ChartAxis { }

    public class ChartColorCollection : List<Color> { }
    public class ChartColorModel
    {
        public ChartColorPalette Palette { get; set; }
        public ChartColorCollection CustomBrushes { get; set; }
    }

    public class ChartDataMarkerLabelStyle
    {
        public string LabelFormat { get; set; }
    }
    public class ChartDataMarker
    {
        public bool ShowLabel { get; set; }
        public LabelContent LabelContent { get; set; }
        public ChartDataMarkerLabelStyle LabelStyle { get; } = new ChartDataMarkerLabelStyle();
    }

    public abstract class ChartSeries : Element
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(ChartSeries), null);
        public static readonly BindableProperty SelectedDataPointIndexProperty = BindableProperty.Create(nameof(SelectedDataPointIndex), typeof(int), typeof(ChartSeries), -1);

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int SelectedDataPointIndex { get => (int)GetValue(SelectedDataPointIndexProperty); set => SetValue(SelectedDataPointIndexProperty, value); }
        public string XBindingPath { get; set; }
        public string YBindingPath { get; set; }
        public string Label { get; set; }
        public bool EnableTooltip { get; set; }
        public bool EnableDataPointSelection { get; set; }
        public bool EnableAnimation { get; set; }
        public double AnimationDuration { get; set; }
        public ChartDataMarker DataMarker { get; set; }
        /// <summary>
        /// Empty here, so no animation is replayed as the real series would do.
        /// </summary>
        public void Animate() { }
    }

    public class ColumnSeries : ChartSeries
    {
        public Color Color { get; set; }
        public bool ShowTrackballInfo { get; set; }
        public double Spacing { get; set; }
    }
    public class StackingColumnSeries : ColumnSeries { }
    public class LineSeries : ChartSeries
    {
        public Color Color { get; set; }
    }
    public class PieSeries : ChartSeries
    {
        public ChartColorModel ColorModel { get; set; }
        public CircularSeriesDataMarkerPosition DataMarkerPosition { get; set; }
    }
    public class DoughnutSeries : PieSeries { }

    public class ChartSeriesCollection : ObservableCollection<ChartSeries> { }

    public class ChartSelectionEventArgs : EventArgs
    {
        public int SelectedDataPointIndex { get; set; }
        public ChartSeries SelectedSeries { get; set; }
    }

    public class SfChart : View
    {
        public ChartLegend Legend { get; set; }
        public ChartBehaviorCollection ChartBehaviors { get; set; } = new ChartBehaviorCollection();
        public ChartAxis PrimaryAxis { get; set; }
        public ChartAxis SecondaryAxis { get; set; }
        public ChartSeriesCollection Series { get; set; } = new ChartSeriesCollection();

        public event EventHandler<ChartSelectionEventArgs> SelectionChanged;

        /// <summary>The user taps data point <paramref name="index"/> of a series that allows selection.</summary>
        public void SelectDataPoint(ChartSeries series, int index)
        {
            if (!series.EnableDataPointSelection) return;
            series.SelectedDataPointIndex = index;
            SelectionChanged?.Invoke(this, new ChartSelectionEventArgs { SelectedSeries = series, SelectedDataPointIndex = index });
        }
    }
}

namespace Syncfusion.SfPdfViewer.XForms
{
    public enum PageViewMode { Continuous, PageByPage }

    public class SfPdfViewer : View
    {
        public bool IsToolbarVisible { get; set; } = true;
        public bool ShowPageNumber { get; set; } = true;
        public PageViewMode PageViewMode { get; set; }
        /// <summary>The pages of the loaded document (0 before one is loaded).</summary>
        public int PageCount { get; private set; }

        public void LoadDocument(Stream stream)
        {
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                string text = Encoding.ASCII.GetString(copy.ToArray());
                if (!text.StartsWith("%PDF")) throw new ArgumentException("The document is not a PDF file.");
                // Pages are counted by a text search instead of by parsing. Each /Type /Page not
                // followed by s counts as one page, which leaves out the /Type /Pages tree node:
                // one /Pages node and three /Page entries give 3.
                PageCount = Regex.Matches(text, @"/Type\s*/Page(?!s)").Count;
            }
        }
    }
}
