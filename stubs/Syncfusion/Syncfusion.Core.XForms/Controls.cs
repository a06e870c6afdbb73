// Stand-in for the Syncfusion controls that only C# names (assembly Syncfusion.Core.XForms here):
// popup layout, buttons and check box, text input layout, numeric box, pickers, calendar, busy
// indicator, the licence provider. Each is built on Xamarin.Forms types so the host can show it
// and keeps its value as the real control would; the host's taps and picks come in through the
// public methods named Tap/Pick.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Xamarin.Forms;

namespace Syncfusion.Licensing
{
    /// <summary>
    /// Each control keeps its state in plain or bindable properties and renders nothing of its own.
    /// Events come from the host-driven methods, from the popup's IsOpen setter, or from
    /// property-changed callbacks. Because of those callbacks, setting IsChecked, Value or
    /// SelectedItem in code to a different value also raises StateChanged, ValueChanged or
    /// SelectionChanged. RegisterLicense stores the key without checking it, unlike Syncfusion's
    /// provider.
    /// </summary>
    public static class SyncfusionLicenseProvider
    {
        /// <summary>The key the app registered; none is made here.</summary>
        public static string RegisteredKey { get; private set; }
        public static void RegisterLicense(string licenseKey) { RegisteredKey = licenseKey; }
    }
}

namespace Syncfusion.XForms.Core
{
    public class CancelEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }
}

namespace Syncfusion.XForms.PopupLayout
{
    public enum AutoSizeMode { None, Height, Width, Both }

    public class PopupStyle
    {
        public double BorderThickness { get; set; } = 1;
    }

    public class PopupView : ContentView
    {
        public AutoSizeMode AutoSizeMode { get; set; }
        public bool ShowHeader { get; set; } = true;
        public bool ShowFooter { get; set; } = true;
        public bool ShowCloseButton { get; set; } = true;
        public DataTemplate ContentTemplate { get; set; }
        public PopupStyle PopupStyle { get; } = new PopupStyle();
    }

    /// <summary>An overlay: while open, the host shows its content above the page.</summary>
    public class SfPopupLayout : View
    {
        static readonly object gate = new object();
        /// <summary>
        /// This list is shared by every popup. The IsOpen setter adds and removes entries under
        /// gate. OpenPopups returns a copy, so the host can walk it while popups open or close.
        /// </summary>
        static readonly List<SfPopupLayout> open = new List<SfPopupLayout>();

        /// <summary>The popups open now, the last one on top.</summary>
        public static IReadOnlyList<SfPopupLayout> OpenPopups { get { lock (gate) return open.ToArray(); } }

        public PopupView PopupView { get; } = new PopupView();
        public bool StaysOpen { get; set; }
        public bool ClosePopupOnBackButtonPressed { get; set; } = true;
        /// <summary>The view made from PopupView.ContentTemplate when it opened.</summary>
        public View ShownContent { get; private set; }

        public event EventHandler Opened;
        public event EventHandler<Syncfusion.XForms.Core.CancelEventArgs> Closing;
        public event EventHandler Closed;

        bool isOpen;
        public bool IsOpen
        {
            get => isOpen;
            set
            {
                if (value == isOpen) return;
                if (value)
                {
                    isOpen = true;
                    ShownContent = PopupView.ContentTemplate?.CreateContent() as View;
                    if (ShownContent != null && BindingContext != null)
                        ShownContent.BindingContext = BindingContext;
                    lock (gate) open.Add(this);
                    Opened?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    // A handler's Cancel is never read here, so the popup closes anyway. In
                    // Syncfusion's popup, setting Cancel keeps it open.
                    Closing?.Invoke(this, new Syncfusion.XForms.Core.CancelEventArgs());
                    isOpen = false;
                    lock (gate) open.Remove(this);
                    Closed?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The full-screen flag and the position are ignored. Both overloads only set IsOpen, so a
        /// popup that is already open raises no events.
        /// </summary>
        public void Show(bool isFullScreen = false) { IsOpen = true; }
        public void Show(double xPosition, double yPosition) { IsOpen = true; }
        public void Dismiss() { IsOpen = false; }
    }
}

namespace Syncfusion.XForms.Buttons
{
    public enum Alignment { Left, Top, Right, Bottom }

    public class StateChangedEventArgs : EventArgs
    {
        public bool? IsChecked { get; set; }
    }

    /// <summary>A tappable text; Clicked is raised with the button as sender.</summary>
    public class SfButton : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SfButton), null);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfButton), 14d);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfButton), Color.Default);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(SfButton), Color.Default);
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(SfButton), 0d);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public string FontFamily { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public Thickness CornerRadius { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
        public TextAlignment VerticalTextAlignment { get; set; }
        public bool HasShadow { get; set; }
        public bool ShowIcon { get; set; }
        public ImageSource ImageSource { get; set; }
        public Alignment ImageAlignment { get; set; }
        public double ImageWidth { get; set; }

        public event EventHandler<EventArgs> Clicked;

        /// <summary>The user taps the button.</summary>
        public void Tap()
        {
            // A disabled button swallows the tap and raises no Clicked.
            if (IsEnabled) Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class SfCheckBox : ContentView
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(SfCheckBox), (bool?)false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfCheckBox)b).StateChanged?.Invoke(b, new StateChangedEventArgs { IsChecked = (bool?)n }));
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SfCheckBox), null);

        public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get; set; }
        public double FontSize { get; set; }
        public string FontFamily { get; set; }
        public Color CheckedColor { get; set; }
        public Color UncheckedColor { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }

        public event EventHandler<StateChangedEventArgs> StateChanged;

        /// <summary>The user taps the box: it toggles.</summary>
        public void Tap()
        {
            // An indeterminate (null) box becomes true, and true becomes false. Tapping therefore
            // never returns the box to indeterminate; only code can set null.
            if (IsEnabled) IsChecked = IsChecked != true;
        }
    }
}

namespace Syncfusion.XForms.TextInputLayout
{
    public enum ContainerType { Filled, Outlined, None }
    public enum ViewPosition { Inside, Outside }

    public class LabelStyle
    {
        public Color Color { get; set; }
        public double FontSize { get; set; }
        public string FontFamily { get; set; }
    }

    /// <summary>A field with a hint around one input view (and optional leading/trailing views).</summary>
    [ContentProperty(nameof(InputView))]
    public class SfTextInputLayout : ContentView
    {
        readonly StackLayout row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
        View inputView, leadingView, trailingView;

        public SfTextInputLayout() { Content = row; }

        public View InputView { get => inputView; set { inputView = value; Arrange(); } }
        public View LeadingView { get => leadingView; set { leadingView = value; Arrange(); } }
        public View TrailingView { get => trailingView; set { trailingView = value; Arrange(); } }

        /// <summary>
        /// The row is rebuilt from scratch in leading, input, trailing order, skipping nulls. The
        /// Inside or Outside positions, hint, error, helper text and counter are never shown,
        /// unlike the real layout, which draws them.
        /// </summary>
        void Arrange()
        {
            row.Children.Clear();
            foreach (var v in new[] { leadingView, inputView, trailingView })
                if (v != null) row.Children.Add(v);
        }

        public static readonly BindableProperty HintProperty = BindableProperty.Create(nameof(Hint), typeof(string), typeof(SfTextInputLayout), null);
        public string Hint { get => (string)GetValue(HintProperty); set => SetValue(HintProperty, value); }
        public bool HasError { get; set; }
        public string ErrorText { get; set; }
        public string HelperText { get; set; }
        public LabelStyle HintLabelStyle { get; set; } = new LabelStyle();
        public Color ContainerBackgroundColor { get; set; }
        public Color FocusedColor { get; set; }
        public Color UnfocusedColor { get; set; }
        public bool ReserveSpaceForAssistiveLabels { get; set; }
        public bool ShowHelperText { get; set; }
        public bool ShowCharCount { get; set; }
        public Thickness InputViewPadding { get; set; }
        public ContainerType ContainerType { get; set; }
        public double OutlineCornerRadius { get; set; }
        public ViewPosition LeadingViewPosition { get; set; }
        public ViewPosition TrailingViewPosition { get; set; }
    }
}

namespace Syncfusion.SfNumericTextBox.XForms
{
    public enum GroupSeparatorMode { Always, LostFocus }

    public class ValueEventArgs : EventArgs
    {
        public object Value { get; set; }
    }

    public class SfNumericTextBox : View
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(object), typeof(SfNumericTextBox), 0d, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfNumericTextBox)b).ValueChanged?.Invoke(b, new ValueEventArgs { Value = n }));

        public object Value { get => GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public string FormatString { get; set; }
        public double Minimum { get; set; } = double.MinValue;
        public double Maximum { get; set; } = double.MaxValue;
        public bool AllowNull { get; set; }
        public bool EnableGroupSeparator { get; set; }
        public GroupSeparatorMode GroupSeparatorMode { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public Color BorderColor { get; set; }
        public Color TextColor { get; set; }
        public double FontSize { get; set; }
        public string FontFamily { get; set; }

        public event EventHandler<ValueEventArgs> ValueChanged;

        /// <summary>The user types a number, kept within Minimum and Maximum.</summary>
        public void Pick(double value)
        {
            Value = Math.Max(Minimum, Math.Min(Maximum, value));
        }
    }
}

namespace Syncfusion.SfPicker.XForms
{
    public enum PickerMode { Default, Dialog }

    public class SelectionChangedEventArgs : EventArgs
    {
        public object OldValue { get; set; }
        public object NewValue { get; set; }
    }

    public class SfPicker : View
    {
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfPicker), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfPicker)b).SelectionChanged?.Invoke(b, new SelectionChangedEventArgs { OldValue = o, NewValue = n }));

        public object ItemsSource { get; set; }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public string HeaderText { get; set; }
        public ObservableCollection<string> ColumnHeaderText { get; set; }
        public bool ShowHeader { get; set; }
        public bool ShowFooter { get; set; }
        public bool ShowColumnHeader { get; set; }
        public PickerMode PickerMode { get; set; }
        public bool IsOpen { get; set; }
        public Color HeaderBackgroundColor { get; set; }
        public View HeaderView { get; set; }
        public Color OKButtonTextColor { get; set; }
        public Color CancelButtonTextColor { get; set; }
        public Color SelectedItemTextColor { get; set; }
        public double SelectedItemFontSize { get; set; }
        public double UnSelectedItemFontSize { get; set; }
        public string SelectedItemFontFamily { get; set; }
        public FontAttributes SelectedItemFontAttribute { get; set; }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        public event EventHandler<SelectionChangedEventArgs> OkButtonClicked;
        public event EventHandler<SelectionChangedEventArgs> CancelButtonClicked;

        /// <summary>The user picks a value (one entry per column) and confirms it.</summary>
        public void Pick(object value)
        {
            var old = SelectedItem;
            // The value is not checked against ItemsSource, which the real picker's columns would
            // restrict it to. SelectionChanged fires only if the value differs, but
            // OkButtonClicked fires on every pick.
            SelectedItem = value;
            IsOpen = false;
            OkButtonClicked?.Invoke(this, new SelectionChangedEventArgs { OldValue = old, NewValue = value });
        }
    }
}

namespace Syncfusion.XForms.Pickers
{
    public enum PickerMode { Default, Dialog, RelativeDialog }
    public enum DateFormat { dd_MM_yyyy, MM_dd_yyyy, yyyy_MM_dd }

    public class SfDatePicker : View
    {
        public PickerMode PickerMode { get; set; }
        public static readonly BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(DateTime), typeof(SfDatePicker), DateTime.Today, BindingMode.TwoWay);
        public DateTime Date { get => (DateTime)GetValue(DateProperty); set => SetValue(DateProperty, value); }
        public DateTime MinimumDate { get; set; } = new DateTime(1900, 1, 1);
        public DateTime MaximumDate { get; set; } = new DateTime(2100, 12, 31);
        public DateFormat Format { get; set; }
        public bool IsOpen { get; set; }
        public Color HeaderBackgroundColor { get; set; }
        public View HeaderView { get; set; }
        public string DayHeaderText { get; set; }
        public string MonthHeaderText { get; set; }
        public string YearHeaderText { get; set; }
        public Color OKButtonTextColor { get; set; }
        public Color CancelButtonTextColor { get; set; }
        public Color SelectedItemTextColor { get; set; }
        public double SelectedItemFontSize { get; set; }
        public double UnselectedItemFontSize { get; set; }
        public string SelectedItemFontFamily { get; set; }
        public FontAttributes SelectedItemFontAttribute { get; set; }
        public bool ShowHeader { get; set; }
        public bool ShowFooter { get; set; }
        public bool ShowColumnHeader { get; set; }

        public event EventHandler<DateChangedEventArgs> OkButtonClicked;
        public event EventHandler<DateChangedEventArgs> CancelButtonClicked;

        /// <summary>The user picks a date and confirms it.</summary>
        public void Pick(DateTime date)
        {
            var old = Date;
            // Only Pick clamps to MinimumDate and MaximumDate; setting Date directly is not
            // clamped. OkButtonClicked then carries the clamped date as its new value.
            Date = date < MinimumDate ? MinimumDate : date > MaximumDate ? MaximumDate : date;
            IsOpen = false;
            OkButtonClicked?.Invoke(this, new DateChangedEventArgs(old, Date));
        }
    }
}

namespace Syncfusion.SfCalendar.XForms
{
    public enum BlackoutDatesViewMode { Normal, Stripes }
    public enum ViewMode { MonthView, YearView }

    public class MonthViewSettings
    {
        public Color TodaySelectionBackgroundColor { get; set; }
        public Color DateSelectionColor { get; set; }
        public Color TodaySelectionTextColor { get; set; }
        public double SelectionRadius { get; set; }
    }

    public class MonthCellLoadedEventArgs : EventArgs
    {
        public DateTime Date { get; set; }
        public View View { get; set; }
    }

    public class CalendarTappedEventArgs : EventArgs
    {
        public DateTime DateTime { get; set; }
    }

    public class SfCalendar : View
    {
        public DateTime? SelectedDate { get; set; }
        public BlackoutDatesViewMode BlackoutDatesViewMode { get; set; }
        public bool ShowLeadingAndTrailingDays { get; set; }
        public bool EnableDatesInPast { get; set; } = true;
        public MonthViewSettings MonthViewSettings { get; set; } = new MonthViewSettings();
        public ViewMode ViewMode { get; set; }
        public CultureInfo Locale { get; set; }

        public event EventHandler<MonthCellLoadedEventArgs> OnMonthCellLoaded;
        public event EventHandler<CalendarTappedEventArgs> OnCalendarTapped;

        /// <summary>Lays out a month: each day's cell, as the page's OnMonthCellLoaded makes it.</summary>
        public IList<MonthCellLoadedEventArgs> LoadMonth(int year, int month)
        {
            var cells = new List<MonthCellLoadedEventArgs>();
            // Only days of the asked month get a cell. ShowLeadingAndTrailingDays is ignored, and
            // no cells are made for neighbouring months as the real calendar shows.
            for (var day = new DateTime(year, month, 1); day.Month == month; day = day.AddDays(1))
            {
                var cell = new MonthCellLoadedEventArgs { Date = day };
                OnMonthCellLoaded?.Invoke(this, cell);
                cells.Add(cell);
            }
            return cells;
        }

        /// <summary>The user taps a date.</summary>
        public void Tap(DateTime date)
        {
            // The check compares dates without time, so today stays tappable when past dates are
            // disabled.
            if (!EnableDatesInPast && date.Date < DateTime.Today) return;
            SelectedDate = date;
            OnCalendarTapped?.Invoke(this, new CalendarTappedEventArgs { DateTime = date });
        }
    }
}

namespace Syncfusion.SfBusyIndicator.XForms
{
    public enum AnimationTypes { SingleCircle, DoubleCircle, Ball }
    public enum TitlePlacement { Top, Bottom, None }

    public class SfBusyIndicator : View
    {
        public AnimationTypes AnimationType { get; set; }
        public double Duration { get; set; }
        public double ViewBoxHeight { get; set; }
        public double ViewBoxWidth { get; set; }
        public bool IsBusy { get; set; }
        public string Title { get; set; }
        public Color TextColor { get; set; }
        public TitlePlacement TitlePlacement { get; set; }
    }
}

namespace Syncfusion.XForms.Popup { internal static class NamespacePlaceholder { } }
namespace Syncfusion.XForms.EffectsView { internal static class NamespacePlaceholder { } }
namespace Syncfusion.XForms.Graphics { internal static class NamespacePlaceholder { } }
namespace Syncfusion.XForms.Backdrop { internal static class NamespacePlaceholder { } }
namespace Syncfusion.XForms.Rotator { internal static class NamespacePlaceholder { } }
