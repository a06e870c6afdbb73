// Stand-in for Syncfusion's progress bars (assembly Syncfusion.SfProgressBar.XForms): a linear
// bar that keeps its progress, and a step bar that shows its steps' texts in a column.
using Xamarin.Forms;

namespace Syncfusion.XForms.ProgressBar
{
    public enum StepStatus { NotStarted, InProgress, Completed }
    public enum StepOrientation { Horizontal, Vertical }
    public enum StepTitleAlignment { Start, Center, End }
    public enum StepShapeType { Circle, Square }
    public enum StepContentType { None, Image, Text, Tick, Cross }

    public class SfLinearProgressBar : View
    {
        public double Progress { get; set; }
        public Color ProgressColor { get; set; }
    }

    public class StepStyle
    {
        public StepShapeType MarkerShapeType { get; set; }
        public Color MarkerStrokeColor { get; set; }
        public Color MarkerFillColor { get; set; }
        public Color MarkerContentFillColor { get; set; }
        public StepContentType MarkerContentType { get; set; }
    }

    public class StepView : ContentView
    {
        public static readonly BindableProperty StatusProperty = BindableProperty.Create(nameof(Status), typeof(StepStatus), typeof(StepView), StepStatus.NotStarted);
        public StepStatus Status { get => (StepStatus)GetValue(StatusProperty); set => SetValue(StatusProperty, value); }
        public FormattedString PrimaryFormattedText { get; set; }
        public FormattedString SecondaryFormattedText { get; set; }
    }

    public class SfStepProgressBar : StackLayout
    {
        public StepTitleAlignment TitleAlignment { get; set; }
        public double TitleSpace { get; set; }
        /// <summary>
        /// Hides StackLayout's own Orientation, so setting Horizontal here leaves the children
        /// stacked in a column. Syncfusion's bar lays its steps out along this orientation.
        /// </summary>
        public new StepOrientation Orientation { get; set; }
        public StepStyle NotStartedStepStyle { get; } = new StepStyle();
        public StepStyle InProgressStepStyle { get; } = new StepStyle();
        public StepStyle CompletedStepStyle { get; } = new StepStyle();
    }
}

namespace Syncfusion.SfProgressBar.XForms { internal static class NamespacePlaceholder { } }
