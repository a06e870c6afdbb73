/*
 * Column series that copies the "xSeries" and "ySeries" columns of each table row into its own
 * point collection. Point labels are hidden by default.
 */
using System.Windows;
using Syncfusion.SfChart.XForms;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace framewordv2
{
    /// <summary>
    /// Column series that fills its own point collection from a RenrelorDataTable whose rows carry
    /// "xSeries" and "ySeries" columns.
    /// </summary>
    public class RenrelorColumnSeries : ColumnSeries
    {
        /// <summary>
        /// Backing value that formatlabels returns.
        /// </summary>
        private string _formatlabels;

        #region "Khai bao"
        public static readonly BindableProperty DataSourceProperty =
              BindableProperty.Create("DataSource", typeof(RenrelorDataTable), typeof(RenrelorColumnSeries), null, BindingMode.TwoWay, null, DataSourcePropertyChanged);
        /// <summary>
        /// The bindable name is "formatlabels", with a null default. Its change callback reruns the
        /// setter below.
        /// </summary>
        public static readonly BindableProperty formatlabelProperty =
             BindableProperty.Create("formatlabels", typeof(string), typeof(RenrelorColumnSeries), null, BindingMode.TwoWay, null, formatlabelPropertyChanged);
        #endregion

        #region "Khai bao su kien va property"

        /// <summary>
        /// ItemsSource of the series; DataSource clears and refills it.
        /// </summary>
        public ObservableCollection<dataChartSeries> Data = new ObservableCollection<dataChartSeries>();

        public RenrelorColumnSeries()
        {
            this.EnableAnimation = true;
            this.AnimationDuration = 0.8;
            // The series animates its entry over 0.8 seconds.
            this.Animate();

            this.DataMarker = new ChartDataMarker();
            this.DataMarker.ShowLabel = false;
            // The binding paths match the property names of dataChartSeries.
            this.XBindingPath = "xSeries";
            this.YBindingPath = "ySeries";
            // ItemsSource is assigned only once. Later data loads mutate this same collection, so
            // the chart follows them through its change notifications.
            this.ItemsSource = Data;
            this.EnableDataPointSelection = true;
        }

        /// <summary>
        /// The property has no getter, so the current table can only be read through
        /// GetValue(DataSourceProperty).
        /// </summary>
        public RenrelorDataTable DataSource
        {
            set
            {
                // A null table leaves the series empty.
                Data.Clear();
                if (value != null)
                foreach (RenrelorDataRow R in value)
                {
                    // Only the x and y values are copied; color and dataRow stay at their
                    // defaults.
                    Data.Add(new dataChartSeries() { xSeries = R["xSeries"], ySeries = R["ySeries"] });
                }
                // A changed value reenters this setter through the callback, which rebuilds the
                // points.
                SetValue(DataSourceProperty, value);
            }
        }

        static void DataSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((RenrelorColumnSeries)bindable).DataSource = (RenrelorDataTable)newValue;
        }

        public string formatlabels
        {
            set
            {
                _formatlabels = value;
                // Labels are hidden in the constructor, so the format only shows up once ShowLabel
                // is turned on.
                if (DataMarker != null)
                {
                    (DataMarker.LabelStyle).LabelFormat = _formatlabels;
                }
                SetValue(formatlabelProperty, value);
            }
            get
            {
                return _formatlabels;
            }
        }

        static void formatlabelPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((RenrelorColumnSeries)bindable).formatlabels = (string)newValue;
        }
        #endregion
    }
}
