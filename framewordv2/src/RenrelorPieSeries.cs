using System.Windows;
using Syncfusion.SfChart.XForms;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace framewordv2
{
    /// <summary>
    /// Pie series that shows each y value as a label outside its slice and builds its points from a
    /// RenrelorDataTable.
    /// </summary>
    public class RenrelorPieSeries : PieSeries
    {
        #region "Khai bao"
        public static readonly BindableProperty DataSourceProperty =
              BindableProperty.Create("DataSource", typeof(RenrelorDataTable), typeof(RenrelorPieSeries), null, BindingMode.TwoWay, null, DataSourcePropertyChanged);
        /// <summary>
        /// Unlike the column series, this property is registered as "formatlabel" with an empty
        /// string default.
        /// </summary>
        public static readonly BindableProperty formatlabelProperty =
             BindableProperty.Create("formatlabel", typeof(string), typeof(RenrelorPieSeries), "", BindingMode.TwoWay, null, formatlabelPropertyChanged);
        #endregion

        #region "Khai bao su kien va property"

        /// <summary>
        /// Point collection bound as ItemsSource; rebuilt whenever the data source is set.
        /// </summary>
        public ObservableCollection<dataChartSeries> Data = new ObservableCollection<dataChartSeries>();

        public RenrelorPieSeries()
        {
            this.EnableAnimation = true;
            this.AnimationDuration = 0.8;
            this.Animate();
            this.DataMarker = new ChartDataMarker();
            this.DataMarker.ShowLabel = true;
            this.DataMarker.LabelContent = Syncfusion.SfChart.XForms.LabelContent.YValue;
            // Labels sit outside the slices so short slices still show their value.
            this.DataMarkerPosition = Syncfusion.SfChart.XForms.CircularSeriesDataMarkerPosition.Outside;
            this.ItemsSource = Data;
            this.XBindingPath = "xSeries";
            this.YBindingPath = "ySeries";
            this.EnableDataPointSelection = true;
        }

        public RenrelorDataTable DataSource
        {
            set
            {
                // A null table leaves the series empty; rows need "xSeries" and "ySeries" columns.
                Data.Clear();
                if (value != null)
                foreach (RenrelorDataRow R in value)
                {
                    Data.Add(new dataChartSeries() { xSeries = R["xSeries"], ySeries = R["ySeries"] });
                }
                // A changed value reenters this setter through the callback, which rebuilds the
                // points.
                SetValue(DataSourceProperty, value);
            }
        }

        static void DataSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((RenrelorPieSeries)bindable).DataSource = (RenrelorDataTable)newValue;
        }

        /// <summary>
        /// Write-only; the format goes straight to the marker, which the constructor always
        /// creates.
        /// </summary>
        public string formatlabel
        {
            set
            {
                DataMarker.LabelStyle.LabelFormat = value;
                SetValue(formatlabelProperty, value);
            }
        }

        static void formatlabelPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((RenrelorPieSeries)bindable).formatlabel = (string)newValue;
        }
        #endregion

    }
}
