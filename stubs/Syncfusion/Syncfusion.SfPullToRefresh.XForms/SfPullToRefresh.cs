// Stand-in for Syncfusion's SfPullToRefresh (assembly Syncfusion.SfPullToRefresh.XForms): shows its
// pullable content; the host's pull raises Refreshing.
using System;
using Xamarin.Forms;

namespace Syncfusion.SfPullToRefresh.XForms
{
    [ContentProperty(nameof(PullableContent))]
    public class SfPullToRefresh : ContentView
    {
        public View PullableContent { get => Content; set => Content = value; }
        public bool IsRefreshing { get; set; }
        public Color ProgressBackgroundColor { get; set; }
        public Color ProgressStrokeColor { get; set; }
        public double ProgressStrokeWidth { get; set; }
        public double RefreshContentHeight { get; set; }
        public double RefreshContentWidth { get; set; }

        public event EventHandler Refreshing;

        /// <summary>The user pulls the content down.</summary>
        public void Pull() => Refreshing?.Invoke(this, EventArgs.Empty);
    }
}
