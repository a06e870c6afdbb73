/*
 * Line series with point labels that rebuilds its points from the "xSeries" and "ySeries" columns
 * of a RenrelorDataTable. A change to either bindable property runs the matching setter through
 * its callback.
 */
using System.Windows;
using Syncfusion.SfChart.XForms;
using System.Collections.ObjectModel;
using Xamarin.Forms;


namespace framewordv2
{
    /// <summary>
    /// Line series with visible point labels, filled from a RenrelorDataTable.
    /// </summary>
    public class RenrelorLineSeries : LineSeries
    {
        #region "Khai bao"
        public static readonly BindableProperty DataSourceProperty =
              BindableProperty.Create("DataSource", typeof(RenrelorDataTable), typeof(RenrelorLineSeries), null, BindingMode.TwoWay, null, DataSourcePropertyChanged);
        /// <summary>
        /// The default label format is an empty string.
        /// </summary>
        public static readonly BindableProperty formatlabelProperty =
             BindableProperty.Create("formatlabel", typeof(string), typeof(RenrelorLineSeries), "", BindingMode.TwoWay, null, formatlabelPropertyChanged);

        #endregion

        #region "Khai bao su kien va property"
        /// <summary>
        /// This collection is the series' ItemsSource, and it is refilled in place by DataSource.
        /// </summary>
        public ObservableCollection<dataChartSeries> Data = new ObservableCollection<dataChartSeries>();
        public RenrelorLineSeries()
        {
            this.EnableAnimation = true;
            this.AnimationDuration = 0.8;
            this.DataMarker = new ChartDataMarker();
            // Unlike the column series, this series shows point labels by default.
            this.DataMarker.ShowLabel = true;
            this.Animate();
            this.ItemsSource = Data;
            this.XBindingPath = "xSeries";
            this.YBindingPath = "ySeries";
            this.EnableDataPointSelection = true;
        }

        /// <summary>
        /// The property is write-only, so the stored table must be read through GetValue.
        /// </summary>
        public RenrelorDataTable DataSource
        {
            set
            {
                // A null table leaves the series empty; rows need "xSeries" and "ySeries" columns.
                Data.Clear();
                if (value != null)
                foreach (RenrelorDataRow R in value)
                {
                    // Only x and y are copied; color and dataRow are left unset.
                    Data.Add(new dataChartSeries() { xSeries = R["xSeries"], ySeries = R["ySeries"] });
                }
                // A changed value reenters this setter through the callback, which rebuilds the
                // points.
                SetValue(DataSourceProperty, value);
            }
        }

        static void DataSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((RenrelorLineSeries)bindable).DataSource = (RenrelorDataTable)newValue;
        }

        /// <summary>
        /// This setter needs DataMarker to be non-null, which the constructor ensures unless it is
        /// replaced later.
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
            ((RenrelorLineSeries)bindable).formatlabel = (string)newValue;
        }
        #endregion
    }
}
