/*
 * A time-of-day chooser pairs a tappable label, cmdDate, with a dialog SfPicker,
 * CustomerRenrelorTimer, that has an hour column 00–23 and a minute column 00–59. The picker keeps
 * its own Value string, turns it into a two-item SelectedItem and rewrites it as the user scrolls.
 * RenrelorTimer keeps the committed copy in _Value. OK commits the picker's value through the
 * Value property, which also updates the bindable property and the label, and then raises
 * ValueChange. Cancel puts the picker back to the last committed value. Value is also a two-way
 * bindable property, and its change callback routes back into the same setter.
 */
using Syncfusion.SfPicker.XForms;
using SelectionChangedEventArgs = Syncfusion.SfPicker.XForms.SelectionChangedEventArgs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace framewordv2
{
    public class RenrelorTimer : StackLayout
    {
        public RenrelorLabel cmdDate = new RenrelorLabel();
        public delegate void OnValueChange(Object sender);
        public event OnValueChange ValueChange;
        private CustomerRenrelorTimer CustomDatePicker = new CustomerRenrelorTimer();
        /// <summary>
        /// Binding updates enter through ValueTextPropertyChanged, which calls the Value setter;
        /// its SetValue with the same value does not fire again, so the loop stops after one pass.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value",
            typeof(string),
            typeof(RenrelorTimer), defaultValue: "",
            defaultBindingMode: BindingMode.TwoWay, propertyChanged: ValueTextPropertyChanged);

        private string _Value;
        private static void ValueTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((RenrelorTimer)bindable).Value = (string)newValue;
        }
        public double FontSize
        {
            get
            {
                return cmdDate.FontSize;
            }
            set
            {
                cmdDate.FontSize = value;
            }
        }

        public Color TextColor
        {
            get
            {
                return cmdDate.TextColor;
            }
            set
            {
                cmdDate.TextColor = value;
            }
        }

        /// <summary>
        /// Reading prefers the picker's current Value and copies it into _Value; only when the
        /// picker holds null is the stored _Value returned.
        /// </summary>
        public string Value
        {
            get
            {
                if(CustomDatePicker.Value!=null)
                {
                    _Value = CustomDatePicker.Value;
                }    
                return _Value;
            }
            set
            {
                // The picker is updated first so its SelectedItem matches the new string, then the
                // committed copy, the bindable property and the label text follow.
                CustomDatePicker.Value = value;
                _Value = value;
                SetValue(ValueProperty, value);
                V_SetTxt();
            }
        }
        /// <summary>
        /// The picker is added as a child after the label but, in Dialog mode, appears only when
        /// IsOpen is set by a tap on the label.
        /// </summary>
        public RenrelorTimer()
        {
            CustomDatePicker.PickerMode = PickerMode.Dialog;
            CustomDatePicker.HorizontalOptions = LayoutOptions.FillAndExpand;
            CustomDatePicker.VerticalOptions = LayoutOptions.FillAndExpand;
            CustomDatePicker.BackgroundColor = Color.White;
            CustomDatePicker.HeaderBackgroundColor = Color.FromHex(renrelorDefault.TimmerStyle.BackGroundColorDefault);
            CustomDatePicker.HeaderView = new RenrelorLabel()
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Chọn thời gian",
                TextColor = Color.FromHex(renrelorDefault.DateStyle.TextColor),
                FontSize = renrelorDefault.DateStyle.FontSize+2,
                FontFamily = renrelorDefault.fontFamily,
                Padding = new Thickness(16,0,16,0)
            };
            CustomDatePicker.OKButtonTextColor = Color.FromHex(renrelorDefault.DateStyle.TextColor);
            CustomDatePicker.CancelButtonTextColor = Color.FromHex(renrelorDefault.DateStyle.TextColor);

            CustomDatePicker.SelectedItemTextColor = Color.FromHex("#323232");
            CustomDatePicker.SelectedItemFontSize = 16;
            CustomDatePicker.UnSelectedItemFontSize = 14;
            CustomDatePicker.SelectedItemFontFamily = renrelorDefault.fontFamily;
            CustomDatePicker.SelectedItemFontAttribute = FontAttributes.Bold;

            cmdDate.BackgroundColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.TimmerStyle.BackGroundColorDefault);
            cmdDate.TextColor = Color.FromHex(renrelorDefault.TimmerStyle.TextColor);
            cmdDate.Padding = 0;
            cmdDate.HeightRequest = renrelorDefault.TimmerStyle.Height;
            cmdDate.FontSize = renrelorDefault.TimmerStyle.FontSize;
            cmdDate.HorizontalOptions = LayoutOptions.FillAndExpand;
            cmdDate.VerticalOptions = LayoutOptions.FillAndExpand;
            cmdDate.VerticalTextAlignment = TextAlignment.Center;
            // Tapping the label is the only way shown here to open the dialog.
            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (sender, e) =>
            {
                V_Click(sender, e);
            };
            cmdDate.GestureRecognizers.Add(tapGestureRecognizer);
            this.Children.Add(cmdDate);
            this.Children.Add(CustomDatePicker);
            CustomDatePicker.OkButtonClicked += (sender, e) =>
            {
                V_OK(sender, e);
            };
            CustomDatePicker.CancelButtonClicked += (sender, e) =>
            {
                V_Cancel(sender, e);
            };
            // Shows the picker's initial value, "00:00" when its constructor parsed the columns,
            // or "select time" if it left Value null.
            V_SetTxt();
        }
        /// <summary>
        /// Restores the picker to the last committed string, which re-sets its SelectedItem;
        /// iCancel is raised only for the duration of that restore.
        /// </summary>
        void V_Cancel(Object sender, SelectionChangedEventArgs e)
        {
            CustomDatePicker.iCancel = true;
            CustomDatePicker.Value = _Value;
            V_SetTxt();
            CustomDatePicker.iCancel = false;
        }
        /// <summary>
        /// Commits through the Value setter, so the bindable property and label update before
        /// subscribers of ValueChange receive this control as sender.
        /// </summary>
        void V_OK(Object sender, SelectionChangedEventArgs e )
        {
            Value = CustomDatePicker.Value;
            V_SetTxt();
            if (ValueChange != null) ValueChange(this);
        }
        void V_Click(object sender, EventArgs e)
        {
            CustomDatePicker.IsOpen = true;
        }
        /// <summary>
        /// The label mirrors the picker's own Value; a null value shows the "select time" prompt.
        /// </summary>
        public void V_SetTxt()
        {
            if(CustomDatePicker.Value!=null)
                cmdDate.Text = CustomDatePicker.Value;
            else
                cmdDate.Text = "select time";
        }
    }
    /// <summary>
    /// Two-column picker: Time holds the Hour collection then the Minute collection, and every
    /// index into Time below relies on that order.
    /// </summary>
    public class CustomerRenrelorTimer : SfPicker
    {
        public bool iCancel = false;
        private string _Value;
        public ObservableCollection<Object> Minute;
        public ObservableCollection<Object> Hour;
        /// <summary>
        /// The setter keeps the raw string but selects padded items; with no usable string it
        /// selects the current time.
        /// </summary>
        public string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
                // Defaults used when the value is null or has no ":", e.g. "abc" selects the
                // current hour and minute.
                String strHour = System.DateTime.Now.ToString("HH");
                String strMin = System.DateTime.Now.ToString("mm");

                if (_Value != null && _Value.Trim().Split(":").Length > 1)
                {
				 
					    // Prefixing "00" and keeping the last two characters pads single digits:
					    // "7:5" selects "07" and "05", while Value still returns "7:5"; "13:45:00"
					    // uses only its first two parts.
					    strHour = "00" + _Value.Trim().Split(":")[0];
						strHour = strHour.Substring(strHour.Length-2);
                    strMin = "00" + _Value.Trim().Split(":")[1];
						strMin = strMin.Substring(strMin.Length-2);
                }
                
				// A new collection is built on each set, so SelectedItem always receives a fresh
				// two-item list in hour, minute order.
				ObservableCollection<Object> S = new ObservableCollection<Object>();
                S.Add(strHour);
                S.Add(strMin);
                SelectedItem = S;
            }
        }
        public ObservableCollection<Object> Time { get; set; }  
        public ObservableCollection<string> Headers { get; set; } 
        /// <summary>
        /// Hour and Minute must be created before PopulateTimeCollection fills them, and Time must
        /// be filled before it becomes ItemsSource and before the first items are read.
        /// </summary>
        public CustomerRenrelorTimer()
        {
            Time = new ObservableCollection<Object>();
            Hour = new ObservableCollection<Object>();
            Minute = new ObservableCollection<Object>();
            PopulateTimeCollection();
            ItemsSource = Time;
            // If reading the first items fails, the error is swallowed and Value stays null,
            // leaving SelectedItem unset.
            try
            {
                // The first hour and minute items are "00" and "00", so the initial value is
                // "00:00".
                int currentHour = int.Parse((Time[0] as IList<Object>)[0].ToString());
                int currentMin = int.Parse((Time[1] as IList<Object>)[0].ToString());
                
                this.Value = currentHour.ToString("00") + ":" + currentMin.ToString("00");
            }
            catch { }
            // Column headers follow the same hour-then-minute order as Time.
            Headers = new ObservableCollection<string>();
            Headers.Add("Giờ");
            Headers.Add("Phút");
            this.HeaderText = "Select time";
            this.ColumnHeaderText = Headers;
            this.ShowFooter = true;
            this.ShowHeader = true;
            this.ShowColumnHeader = true;
            this.SelectionChanged += CustomDatePicker_SelectionChanged;
        }
        /// <summary>
        /// Rebuilds _Value from the new selection on the main thread; the try only covers
        /// scheduling the delegate, not what runs inside it.
        /// </summary>
        private void CustomDatePicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(delegate
                {
                    // Acts only when both columns exist and both the old and new selections hold
                    // two items; otherwise nothing is updated.
                    if (Time.Count == 2)
                    {
                        bool checkall = false;
                        if (e.OldValue != null && e.NewValue != null && (e.OldValue as ObservableCollection<Object>).Count == 2 && (e.NewValue as ObservableCollection<Object>).Count == 2)
                        {
                            if (!object.Equals((e.OldValue as IList<Object>)[1], (e.NewValue as IList<Object>)[1]))
                            {
                                checkall = true;
                            }
                            // An hour change is handled here and returns; only a minute change
                            // with the same hour reaches the checkall branch below.
                            if (!object.Equals((e.OldValue as IList<Object>)[0], (e.NewValue as IList<Object>)[0]))
                            {
                                // Copies the new selection into a fresh list so it can be
                                // corrected before being set back as SelectedItem.
                                ObservableCollection<Object> ct = new ObservableCollection<Object>();
                                foreach (object item in (e.NewValue as IList<Object>))
                                {
                                    ct.Add(item);
                                }
                                if ((Time[0] as IList<Object>).Contains(ct[0]))
                                {
                                    SelectedItem = ct;
                                }
                                else
                                {
                                    // An hour not found in the hour column is replaced by its last
                                    // entry, "23".
                                    ct[0] = (Time[0] as IList<Object>)[(Time[0] as IList<Object>).Count - 1];
                                    SelectedItem = ct;
                                }
                                // _Value takes the padded items joined by ":", e.g. old
                                // ["08","15"] and new ["09","15"] give "09:15".
                                _Value = ct[0] + ":" + ct[1];
                                return;
                            }
                        }
                        // Reached when only the minute changed; repeats the same copy, hour check
                        // and reselection as the hour branch.
                        if (checkall)
                        {
                            ObservableCollection<Object> ct = new ObservableCollection<Object>();
                            foreach (object item in (e.NewValue as IList<Object>))
                            {
                                ct.Add(item);
                            }
                            if ((Time[0] as IList<Object>).Contains(ct[0]))
                            {
                                SelectedItem = ct;
                            }
                            else
                            {
                                ct[0] = (Time[0] as IList<Object>)[(Time[0] as IList<Object>).Count - 1];
                                SelectedItem = ct;
                            }
                            if ((e.NewValue as IList<Object>).Count < 2) return;
                            _Value = ct[0] + ":" + ct[1];
                        }
                    }
                });
            }
            catch
            {

            }
        }
        /// <summary>
        /// Builds zero-padded strings, 24 hours "00"–"23" and 60 minutes "00"–"59", and adds Hour
        /// then Minute to Time, which fixes the column order.
        /// </summary>
        private void PopulateTimeCollection()
        {
            for (int hour = 0; hour <= 23; hour++)
            {
                if (hour < 10)
                {
                    Hour.Add("0" + hour);
                }   
                else
                {
                    Hour.Add(hour + "");
                }

            }
            for (int minute = 0; minute < 60; minute++)
            {
                if (minute < 10)
                {
                    Minute.Add("0" + minute);
                }
                else
                {
                    Minute.Add(minute + "");
                }
            }
            Time.Add(Hour);
            Time.Add(Minute);
        }
    }
}
