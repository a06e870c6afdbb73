/*
 * Shows a date as dd/MM/yyyy in a label and lets the user change it through a popup holding an
 * SfCalendar. When the label raises Clicked, V_ShowDate puts the shared calendar in the popup.
 * Tapping a day stores it through Value, closes the popup, refreshes the label and raises
 * ValueChange. Calendar_OnMonthCellLoaded draws every month cell itself, with the day number above
 * a value from convertSolar2Lunars. The date is held in _Value, the calendar's SelectedDate and
 * ValueProperty, which the Value setter keeps in step, and 1 Jan 1900 serves as the empty value.
 */
using System;
using Syncfusion.SfCalendar.XForms;
using Xamarin.Forms;
namespace framewordv2
{
    public class RenrelorDateCalendar : StackLayout
    {


        /// <summary>
        /// One calendar instance is reused every time the popup opens, so its selection and
        /// settings carry over between openings.
        /// </summary>
        SfCalendar DateCalendar = new SfCalendar();
        MonthViewSettings monthViewSettings = new MonthViewSettings();
        RenrelorLabel cmdClick = new RenrelorLabel();
        public double FontSize
        {
            get { return cmdClick.FontSize; }
            set { cmdClick.FontSize = value; }
        }

        public Color TextColor
        {
            get { return cmdClick.TextColor; }
            set { cmdClick.TextColor = value; }
        }

        RenrelorPopup popup = new RenrelorPopup { HeightRequest = 550 };

        public RenrelorDateCalendar()
        {
            cmdClick.VerticalTextAlignment = TextAlignment.Center;
            cmdClick.HorizontalTextAlignment = TextAlignment.Start;
            cmdClick.BackgroundColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.DateStyle.BackGroundColorDefault);
            cmdClick.TextColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.DateStyle.TextColor);
            cmdClick.FontSize = renrelorDefault.DateStyle.FontSize;
            cmdClick.FontFamily = renrelorDefault.DateStyle.FontFamily;
            // horizontalOptions is static and read only here, so it must be "Center" before an
            // instance is built for that instance's label to be centred; later changes do not move
            // labels that already exist.
            if (horizontalOptions == "Center")
            {
                cmdClick.HorizontalOptions = LayoutOptions.Center;
            }
            else
            {
                cmdClick.HorizontalOptions = LayoutOptions.FillAndExpand;
            }
            cmdClick.VerticalOptions = LayoutOptions.FillAndExpand;
            cmdClick.Margin = new Thickness(0,0,0,0);
            cmdClick.HeightRequest = renrelorDefault.DateStyle.Height;
            cmdClick.ActivClick = true;
            DateCalendar.BlackoutDatesViewMode = BlackoutDatesViewMode.Normal;
            DateCalendar.ShowLeadingAndTrailingDays = false;
            DateCalendar.EnableDatesInPast = false;
            DateCalendar.MonthViewSettings.TodaySelectionBackgroundColor = Color.FromHex("#2990DF");
            // The built-in selection fill is transparent; the selected day is marked instead by
            // the background that Calendar_OnMonthCellLoaded gives its cell.
            DateCalendar.MonthViewSettings.DateSelectionColor = Xamarin.Forms.Color.Transparent;
            DateCalendar.MonthViewSettings.TodaySelectionTextColor = Color.FromHex("#323232");
            DateCalendar.MonthViewSettings.SelectionRadius = 8;
            DateCalendar.ViewMode = ViewMode.MonthView;
            DateCalendar.Locale = new System.Globalization.CultureInfo("vi-VN");
            cmdClick.Clicked += V_ShowDate;
            Children.Add(cmdClick);
            V_SetTxt();
            // V_SetTxt has just replaced a null selection with DateTime.Now, so .Value cannot
            // throw here and _Value starts as the current date and time.
            _Value = DateCalendar.SelectedDate.Value;
        }

        /// <summary>
        /// Builds each month cell as a frame holding a two-row grid: row 0 has the day number, row
        /// 1 the first value from convertSolar2Lunars, or "first/second" in size 14 when that first
        /// value is 1, e.g. {1, 8} prints "1/8".
        /// </summary>
        private void Calendar_OnMonthCellLoaded(object sender, MonthCellLoadedEventArgs e)
        {
            var dayOfWeekColor = Color.FromHex("#323232");
            var bgcolor = default(Color);
            bgcolor = Color.Transparent;
            double bgopcity = 1f;
            var selected = DateCalendar.SelectedDate.Value;

            var view = new RenrelorFram
            {
                CornerRadius = 4,
                Padding = 0,
                BorderColor = Color.Transparent,

            };
            Grid stackLayout = new Grid { RowSpacing = 0 };
            stackLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            stackLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            stackLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            stackLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            Grid bkCalendar = stackLayout;
            int[] arrDayLunar = framewordv2.Module.convertSolar2Lunar.convertSolar2Lunars(e.Date);
            if (e.Date.DayOfWeek == DayOfWeek.Sunday)
            {
                dayOfWeekColor = Color.Red;
            }
            if (e.Date.DayOfWeek == DayOfWeek.Sunday)
            {
                if(e.Date.Month == DateTime.Now.Month)
                {
                    if(e.Date.Day < DateTime.Now.Day)
                    {
                        dayOfWeekColor = Color.FromHex("#2990EF");
                    }
                }   
            }
            // Dims cells earlier than this moment one day ago: at 15:00 on the 10th the cut-off is
            // 15:00 on the 9th, so a midnight cell for the 9th is dimmed and one for the 10th is
            // not.
            if (e.Date < DateTime.Now.AddDays(-1))
            {
                bgopcity = 0.3;
            }
            // This runs after the Sunday checks above, so any Sunday earlier than DateTime.Now
            // ends up red and dimmed, whatever those checks chose.
            if (e.Date < DateTime.Now)
            {
                if (e.Date.DayOfWeek == DayOfWeek.Sunday)
                {
                    dayOfWeekColor = Color.Red;
                    bgopcity = 0.3;
                }
                
            }
            // Today's cell gets its own background, but the selection check below runs second, so
            // a selected today shows the selection color.
            if (e.Date.Day == DateTime.Now.Day)
            {
                if (e.Date.Month == DateTime.Now.Month)
                {
                    if (e.Date.Year == DateTime.Now.Year)
                    {
                        bgcolor = Color.FromHex("#D75300");
                    }
                }
            }
            if (e.Date.Day == DateCalendar.SelectedDate.Value.Day )

            {
                if (e.Date.Month == DateCalendar.SelectedDate.Value.Month)
                {
                    if (e.Date.Year == DateCalendar.SelectedDate.Value.Year)
                    {
                        bgcolor = Color.FromHex("#2990EF");
                    }
                }
                 
            }
            bkCalendar.Children.Add(new Label
            {
                Text = e.Date.Day.ToString(),
                Opacity = bgopcity,
                TextColor = dayOfWeekColor,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            }, 0, 0);
            if (arrDayLunar[0] != 1)
            {
                bkCalendar.Children.Add(new Label
                {
                    Text = arrDayLunar[0].ToString(),
                    Opacity = bgopcity,
                    FontSize = 12,
                    TextColor = Color.FromHex("#AAAAAA"),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Fill
                }, 0, 1);
            }
            if (arrDayLunar[0] != 1)
            { 
            if (e.Date.DayOfWeek == DayOfWeek.Sunday)
            {
                bkCalendar.Children.Add(new Label
                {
                    Text = arrDayLunar[0].ToString(),
                    Opacity = bgopcity,
                    FontSize = 12,
                    TextColor = Color.Red,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Fill
                }, 0, 1);
             }
                
            }
            if ( arrDayLunar[0] == 1)
            {
                bkCalendar.Children.Add(new Label
                {
                    Text = arrDayLunar[0].ToString()+"/"+arrDayLunar[1].ToString(),
                    Opacity = bgopcity,
                    FontSize = 14,
                    TextColor = dayOfWeekColor,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Fill
                }, 0, 1);
            }
            // Frame and grid share one color so the rounded frame and its content match; assigning
            // e.View replaces the calendar's default cell.
            view.BackgroundColor = bgcolor;
            bkCalendar.BackgroundColor = bgcolor;
            view.Content = bkCalendar;
            e.View = view;
        }

        /// <summary>
        /// Each handler is removed before it is added, which keeps exactly one subscription however
        /// often the popup opens, so one tap raises ValueChange once.
        /// </summary>
        private void V_ShowDate(object sender, EventArgs e)
        {
            DateCalendar.OnMonthCellLoaded -= Calendar_OnMonthCellLoaded;
            DateCalendar.OnCalendarTapped -= DateCalendar_OnCalendarTapped;
            DateCalendar.OnMonthCellLoaded += Calendar_OnMonthCellLoaded;
            DateCalendar.OnCalendarTapped += DateCalendar_OnCalendarTapped;
            popup.ContentView = DateCalendar;
            popup.ShowBotton(false, "");
        }

        /// <summary>
        /// The Value setter already updates the selection and the label; ValueChange is raised
        /// last, after the popup is closed, with this control as sender.
        /// </summary>
        private void DateCalendar_OnCalendarTapped(object sender, CalendarTappedEventArgs e)
        {
            Value = e.DateTime;
            popup.Close();
            V_SetTxt();
            if (ValueChange != null)
                ValueChange(this);
        }

        /// <summary>
        /// Backing value for Value; it can differ from the calendar's SelectedDate while the 1900
        /// placeholder is in use.
        /// </summary>
        private DateTime _Value;

        public void V_SetTxt()
        {

            // Only null or exactly 1 Jan 1900 is replaced by DateTime.Now, so the placeholder
            // displays as today, while any other date, even one before 1900, displays as stored.
            if( DateCalendar.SelectedDate == null ||   DateCalendar.SelectedDate == new DateTime(1900, 1, 1))
            {
                DateCalendar.SelectedDate = DateTime.Now;
            }   
            cmdClick.Text = DateCalendar.SelectedDate?.ToString("dd/MM/yyyy");
        }
        public DateTime Value
        {
            get
            {
                // A null or pre-1900 selection is forced to the placeholder, and _Value follows
                // it. For example, setting Value to 1 Jan 1900 stores it in _Value, and V_SetTxt
                // then moves SelectedDate to now. The getter sees that recent date and returns
                // _Value, so the label shows today while Value still reads 1 Jan 1900.
                if(DateCalendar.SelectedDate == null || DateCalendar.SelectedDate <= new DateTime(1900, 1, 1))
                {
                    DateCalendar.SelectedDate = new DateTime(1900, 1, 1);
                    _Value = DateCalendar.SelectedDate.Value;
                }  
                return _Value;
            }
            set
            {
                _Value = value;
                DateCalendar.SelectedDate = value;
                // SetValue raises ValueTextPropertyChanged only when the bindable value changes.
                // That handler calls this setter again with the same date, whose SetValue sees no
                // change, so the loop stops after one round.
                SetValue(ValueProperty, value);
                V_SetTxt();
            }
        }

        public event OnValueChange ValueChange;
        public delegate void OnValueChange(object sender);

        /// <summary>
        /// Shared by every instance; only the exact string "Center" changes the layout, and any
        /// other value fills and expands.
        /// </summary>
        public static string horizontalOptions = "";

        /// <summary>
        /// The default of 1 Jan 1900 is the same placeholder that the getter and V_SetTxt test for;
        /// TwoWay lets a binding receive dates picked in the popup.
        /// </summary>
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(propertyName: "Value",
            returnType: typeof(DateTime),
            declaringType: typeof(RenrelorDateCalendar),
            defaultValue: new DateTime(1900,1,1),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: ValueTextPropertyChanged);

        /// <summary>
        /// Binding updates go through the Value setter, so the calendar and the label follow a
        /// bound value.
        /// </summary>
        private static void ValueTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var calendar = (RenrelorDateCalendar)bindable;
            calendar.Value = (DateTime)newValue;
        }
    }

}
