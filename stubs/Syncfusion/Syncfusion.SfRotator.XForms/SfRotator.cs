// Stand-in for Syncfusion's SfRotator (assembly Syncfusion.SfRotator.XForms): a banner strip that
// keeps its items; the host lists them and taps one through Tap.
using System;
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfRotator.XForms
{
    public class SfRotator : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfRotator), null);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get; set; }
        public int SelectedIndex { get; set; }
        public Color SelectedDotColor { get; set; }
        public Color UnselectedDotColor { get; set; }
        public Color DotsBorderColor { get; set; }
        public bool EnableAutoPlay { get; set; }
        public bool EnableLooping { get; set; }
        public int NavigationDelay { get; set; }

        public event EventHandler ItemTapped;

        /// <summary>The user taps banner <paramref name="index"/>.</summary>
        public void Tap(int index)
        {
            if (ItemsSource == null || index < 0 || index >= ItemsSource.Cast<object>().Count()) return;
            SelectedIndex = index;
            ItemTapped?.Invoke(this, EventArgs.Empty);
        }
    }
}
