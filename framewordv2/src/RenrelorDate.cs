/*
 * Shows a date as a tappable label and keeps a Syncfusion date picker dialog next to it for
 * choosing a new date. A tap opens the dialog on the current value, or on today when no date is
 * set. OK stores the picked date in Value, refreshes the label and raises ValueChange, while
 * Cancel sets the picker back to the stored value. The date 1900-01-01 stands for "no date": Value
 * is clamped up to it, and V_SetTxt shows a placeholder prompt instead of a date whenever the
 * picker holds it.
 */
using System;
using Syncfusion.XForms.Pickers;
using Xamarin.Forms;

namespace framewordv2
{
    public class RenrelorDate : StackLayout

    {
        /// <summary>
        /// Button Style
        /// </summary>
        public double FontSize { get { return cmdClick.FontSize; } set { cmdClick.FontSize = value; } }
        public Color TextColor { get { return cmdClick.TextColor; } set { cmdClick.TextColor = value; } }

        SfDatePicker DatePicker = new SfDatePicker();
        RenrelorLabel cmdClick = new RenrelorLabel();
        public RenrelorDate()
        {
            // The picker field is already created by its initializer at this point, so this first
            // call can read the picker's initial date before the picker is configured.
            V_SetTxt();
            cmdClick.VerticalTextAlignment = TextAlignment.Center;
            cmdClick.HorizontalTextAlignment = TextAlignment.Start;
            cmdClick.BackgroundColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.DateStyle.BackGroundColorDefault);
            cmdClick.TextColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.DateStyle.TextColor);
            cmdClick.FontSize = renrelorDefault.DateStyle.FontSize;
            cmdClick.FontFamily = renrelorDefault.DateStyle.FontFamily;
            cmdClick.HorizontalOptions = LayoutOptions.FillAndExpand;
            cmdClick.VerticalOptions = LayoutOptions.FillAndExpand;
            cmdClick.Margin = new Thickness(0, 0, 0, -6);
            cmdClick.HeightRequest = renrelorDefault.DateStyle.Height;
            cmdClick.ActivClick = true;
            DatePicker.PickerMode = PickerMode.Dialog;
            DatePicker.VerticalOptions = LayoutOptions.FillAndExpand;
            DatePicker.BackgroundColor = Color.FromHex(renrelorDefault.backColorWhite);
            DatePicker.HeaderBackgroundColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.DateStyle.BackGroundColorDefault);
            DatePicker.HeaderView = new RenrelorLabel
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Chọn ngày",
                TextColor = Color.FromHex(renrelorDefault.DateStyle.TextColor),
                FontSize = renrelorDefault.DateStyle.FontSize + 2,
                FontFamily = renrelorDefault.fontFamily,
                Padding = new Thickness(16, 0, 16, 0)
            };
            DatePicker.DayHeaderText = "Ngày";
            DatePicker.MonthHeaderText = "Tháng";
            DatePicker.YearHeaderText = "Năm";
            DatePicker.OKButtonTextColor = Color.FromHex(renrelorDefault.DateStyle.TextColor);
            DatePicker.CancelButtonTextColor = Color.FromHex(renrelorDefault.DateStyle.TextColor);
            DatePicker.SelectedItemTextColor = Color.FromHex("#323232");
            DatePicker.SelectedItemFontSize = 16;
            DatePicker.UnselectedItemFontSize = 14;
            DatePicker.SelectedItemFontFamily = renrelorDefault.fontFamily;
            DatePicker.SelectedItemFontAttribute = FontAttributes.Bold;
            DatePicker.ShowHeader = true;
            DatePicker.ShowFooter = true;
            DatePicker.ShowColumnHeader = true;
            DatePicker.Format = DateFormat.MM_dd_yyyy;
            DatePicker.MinimumDate = new DateTime(1900, 1, 1);
            DatePicker.MaximumDate = new DateTime(2030, 12, 31);
            // Seeds the picker with the empty 1900-01-01 value, so the V_SetTxt call that follows
            // shows the placeholder.
            DatePicker.Date = _Value;
            V_SetTxt();
            DatePicker.OkButtonClicked += V_OKClick;
            DatePicker.CancelButtonClicked += V_Cancel;
            cmdClick.Clicked += V_ShowDate;
            this.Children.Add(cmdClick);
            this.Children.Add(DatePicker);
            this.HeightRequest = 36;
        }

        private void V_Cancel(object sender, DateChangedEventArgs e)
        {
            // Resets the picker to the stored value, so the picker's date and Value agree again
            // after a cancelled dialog.
            DatePicker.Date = _Value;
        }

        public event OnValueChange ValueChange;
        public delegate void OnValueChange(object sender);
        /// <summary>
        /// Value is written before listeners are told, so a ValueChange handler that reads Value
        /// sees the new date.
        /// </summary>
        private void V_OKClick(object sender, DateChangedEventArgs e)
        {
            Value = DatePicker.Date;
            V_SetTxt();
            if (this.ValueChange != null)
            {
                ValueChange(this);
            }
        }
        private void V_ShowDate(object sender, EventArgs e)
        {
            // A stored value at or below 1900-01-01 means nothing has been chosen yet, so the
            // dialog opens on today rather than on the empty date.
            if (_Value <= new DateTime(1900, 1, 1))
            {
                DatePicker.Date = DateTime.Now;
            }
            else
            {
                DatePicker.Date = Value;
            }
            DatePicker.IsOpen = true;
        }
        public void V_SetTxt()
        {
            bool myValueExists = true;
            // Reads the picker's date, not Value. A picker date of 1900-01-01 gives the
            // placeholder, and any other date is written day first as dd/MM/yyyy.
            if ((DatePicker.Date != new DateTime(1900, 1, 1)) && myValueExists)
            {
                cmdClick.Text = DatePicker.Date.ToString("dd/MM/yyyy");
            }
            else
            {
                cmdClick.Text = "Chọn ngày";
            }
        }

        /// <summary>
        /// Two-way, with the empty date as its default. A bound value arriving here goes through
        /// the Value setter, so it is clamped and shown like a direct write.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(DateTime), typeof(RenrelorDate), new DateTime(1900, 1, 1), BindingMode.TwoWay, null, ValueTextPropertyChanged);
        private static void ValueTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((RenrelorDate)bindable).Value = (DateTime)newValue;
        }
        DateTime _Value = new DateTime(1900, 1, 1);
        public DateTime Value
        {
            get
            {
                // Reading Value also repairs a picker date below 1900-01-01 by resetting both the
                // picker and the stored value to the empty date.
                if (DatePicker.Date < new DateTime(1900, 1, 1))
                {
                    DatePicker.Date = new DateTime(1900, 1, 1);
                    _Value = DatePicker.Date;
                }
                return _Value;
            }
            set
            {
                // For example, a value in 1899 is stored as 1900-01-01 and shown as the
                // placeholder.
                if (value < new DateTime(1900, 1, 1))
                {
                    value = new DateTime(1900, 1, 1);
                }
                _Value = value;
                DatePicker.Date = _Value;
                // Pushes the value into the bindable property so two-way bindings see it. The
                // callback this triggers assigns an equal value, which Xamarin.Forms does not
                // treat as a change, so the nested set stops there.
                this.SetValue(ValueProperty, value);
                V_SetTxt();
            }
        }
    }
}
