using System.Windows;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using System.Collections.ObjectModel;

namespace framewordv2
{
    /// <summary>
    /// Doughnut series with outside y value labels, filled from a RenrelorDataTable the same way as
    /// the pie series.
    /// </summary>
    public class RenrelorDoughnutSeries : DoughnutSeries
    {
        #region "Khai bao"
        public static readonly BindableProperty DataSourceProperty =
              BindableProperty.Create("DataSource", typeof(RenrelorDataTable), typeof(RenrelorDoughnutSeries), null, BindingMode.TwoWay, null, DataSourcePropertyChanged);
        public static readonly BindableProperty formatlabelProperty =
             BindableProperty.Create("formatlabel", typeof(string), typeof(RenrelorDoughnutSeries), "", BindingMode.TwoWay, null, formatlabelPropertyChanged);
        #endregion

        #region "Khai bao su kien va property"
        /// <summary>
        /// Bound as ItemsSource; DataSource clears and refills it.
        /// </summary>
        public ObservableCollection<dataChartSeries> Data = new ObservableCollection<dataChartSeries>();
        public RenrelorDoughnutSeries()
        {
            this.EnableAnimation = true;
            this.AnimationDuration = 0.8;
            this.Animate();
            this.DataMarker = new ChartDataMarker();
            this.DataMarker.ShowLabel = true;
            this.DataMarker.LabelContent = Syncfusion.SfChart.XForms.LabelContent.YValue;
            // Labels are placed outside the ring so narrow segments keep a readable value.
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
                // A null table leaves the series empty; every row needs "xSeries" and "ySeries".
                Data.Clear();
                if (value != null)
                foreach (RenrelorDataRow R in value)
                {
                    // dataRow stays unset, so a tap on this point carries no row for page
                    // navigation.
                    Data.Add(new dataChartSeries() { xSeries = R["xSeries"], ySeries = R["ySeries"] });
                }
                // A changed value fires the callback, which runs this setter again and rebuilds
                // the same points.
                SetValue(DataSourceProperty, value);
            }
        }

        static void DataSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((RenrelorDoughnutSeries)bindable).DataSource = (RenrelorDataTable)newValue;
        }

        /// <summary>
        /// Write-only label format; assumes DataMarker still exists.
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
            ((RenrelorDoughnutSeries)bindable).formatlabel = (string)newValue;
        }
        #endregion
    }
}
