/*
 * A stacking column series preset for dataChartSeries points: it animates, hides point labels, and
 * binds x and y to the xSeries and ySeries members. Points come either from its Data collection
 * directly or from a table assigned through the bindable DataSource. formatlabels sets the format
 * of the data marker labels.
 */
using System.Collections.ObjectModel;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;

namespace framewordv2
{
    public class RenrelorStackColumnSeries : StackingColumnSeries
    {
        public ObservableCollection<dataChartSeries> Data = new ObservableCollection<dataChartSeries>();
        public RenrelorStackColumnSeries()
        {
            EnableAnimation = true;
            AnimationDuration = 0.8;
            // Animate runs once at construction, using the duration set just above.
            Animate();
            DataMarker = new ChartDataMarker();
            DataMarker.ShowLabel = false;
            XBindingPath = "xSeries";
            YBindingPath = "ySeries";
            // ItemsSource is set to the same collection as Data, so points added to Data show up
            // on the chart. RenrelorChart replaces both Data and ItemsSource with its own collection.
            ItemsSource = Data;
            EnableDataPointSelection = true;
        }
        /// <summary>
        /// DataSource has no getter; the assigned table is kept only in DataSourceProperty. Points
        /// are built from each row's xSeries and ySeries, and dataRow is left unset here, unlike in
        /// RenrelorChart.
        /// </summary>
        public RenrelorDataTable DataSource
        {
            set
            {
                // Another table replaces the points. A null table leaves the series empty.
                Data.Clear();
                if (value != null)
                foreach (RenrelorDataRow r in value)
                {
                    Data.Add(new dataChartSeries() { xSeries = r["xSeries"], ySeries = r["ySeries"] });
                }
                SetValue(DataSourceProperty, value);
            }
        }
        public static readonly BindableProperty DataSourceProperty = BindableProperty.Create(
        propertyName: "DataSource",
        returnType: typeof(RenrelorDataTable),
        declaringType: typeof(RenrelorStackColumnSeries),
        defaultValue: null,
        defaultBindingMode: BindingMode.TwoWay, propertyChanged: DataSourcePropertyChanged);
        // propertyChanged menthod
        private static void DataSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var _this = (RenrelorStackColumnSeries)bindable;
            // The callback and the setter call each other; SetValue skips the callback for an
            // unchanged value, so the loop stops after one round.
            _this.DataSource = (RenrelorDataTable)newValue;
        }
        string _formatlabels;
        public string formatlabels
        {
            get
            {
                return _formatlabels;
            }

            set
            {
                // ShowLabel is false from the constructor, so the format shows only after labels
                // are turned on.
                _formatlabels = value;
                if (DataMarker != null)
                {
                    DataMarker.LabelStyle.LabelFormat = _formatlabels;
                }
                SetValue(formatlabelProperty, value);
            }
        }
        public static readonly BindableProperty formatlabelProperty = BindableProperty.Create(
        propertyName: "formatlabels",
        returnType: typeof(string),
        declaringType: typeof(RenrelorStackColumnSeries),
        defaultValue: null,
        defaultBindingMode: BindingMode.TwoWay, propertyChanged: formatlabelPropertyChanged);
        // propertyChanged menthod
        private static void formatlabelPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var _this = (RenrelorStackColumnSeries)bindable;
            _this.formatlabels = (string)newValue;
        }
    }
}
