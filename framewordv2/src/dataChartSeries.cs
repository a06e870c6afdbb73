/*
 * Holds one chart point: x and y values for the binding paths, a color, and a source row.
 */
using System.Windows;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
namespace framewordv2
{
    public class dataChartSeries
    {
        public object xSeries { get; set; }
        public object ySeries { get; set; }
        public Color color { get; set; }
        public RenrelorDataRow dataRow { get; set; }
    }
}
