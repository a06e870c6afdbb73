// Stand-in for Syncfusion's SfRating (assembly Syncfusion.SfRating.XForms): keeps its value as a
// two-way bindable property and raises ValueChanged; the host's `pick` rates.
using System;
using Xamarin.Forms;

namespace Syncfusion.SfRating.XForms
{
    public class ValueEventArgs : EventArgs
    {
        public double Value { get; set; }
    }

    /// <summary>
    /// Unlike Syncfusion's SfRatingSettings, these colours are plain properties with no bindable
    /// counterparts, so a binding cannot target them here.
    /// </summary>
    public class SfRatingSettings : BindableObject
    {
        public Color RatedFill { get; set; }
        public Color RatedStroke { get; set; }
        public Color UnRatedFill { get; set; }
        public Color UnRatedStroke { get; set; }
    }

    public class SfRating : View
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(SfRating), 0d, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfRating)b).ValueChanged?.Invoke(b, new ValueEventArgs { Value = (double)n }));

        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public int ItemCount { get; set; } = 5;
        public double ItemSize { get; set; }
        public SfRatingSettings RatingSettings { get; set; } = new SfRatingSettings();

        public event EventHandler<ValueEventArgs> ValueChanged;

        /// <summary>The user taps a star.</summary>
        public void Pick(double value)
        {
            if (IsEnabled) Value = Math.Max(0, Math.Min(ItemCount, value));
        }
    }
}
