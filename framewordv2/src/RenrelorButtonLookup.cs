/*
 * Shows a bound code as readable text and lets the user change it through a popup list. A tap, or
 * V_Focus, builds a fresh popup holding a ContentViewLookup loaded from DtLookup and the current
 * filter. When that popup closes after a confirmed choice, the chosen row's code becomes Value,
 * its fields are copied into the row in BindingContext, and ValueChange fires. Setting Value looks
 * the code up in DtLookup to set Text, so no text shows until DtLookup is filled, either by the
 * caller or from the first confirmed choice.
 */
using System;
using framewordv2.View.ContentView;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace framewordv2
{
    public class RenrelorButtonLookup : SfButton
    {
        public RenrelorButtonLookup()
        {
            // Styled as a flat, left-aligned field with a down-arrow image on the right, 36 units
            // high.
            HorizontalTextAlignment = TextAlignment.Start;
            VerticalTextAlignment = TextAlignment.Center;
            this.BackgroundColor = Color.Transparent;
            this.TextColor = Color.FromHex(renrelorDefault.textColorChinh);
            this.FontSize = renrelorDefault.fontSize;
            this.BorderColor = Color.Transparent;
            this.HasShadow = false;
            this.Clicked += V_Lookup;
            this.ShowIcon = true;
            this.ImageAlignment = Alignment.Right;
            this.ImageSource = "down.png";
            this.ImageWidth = 16;
            this.HeightRequest = 36;
        }
        /// <summary>
        /// Handlers get this control, the bound row, and the row picked in the popup. The bound row
        /// is null when BindingContext is not a RenrelorDataRow or when setting Value threw before
        /// the cast.
        /// </summary>
        public delegate void OnValueChange(RenrelorButtonLookup _thiDg, RenrelorDataRow item, RenrelorDataRow senderObject);
        public event OnValueChange ValueChange;
        /// <summary>
        /// Field_Name and Field_Display name the code and text columns of the lookup table.
        /// DataField and DisplayField name the matching columns of the bound row and fall back to
        /// the first two when empty.
        /// </summary>
        public string Field_Name = "";
        public string Field_Display = "";
        public string DataField = "";
        public string DisplayField = "";
        public string TabelName = "";
        public RenrelorDataTable DtLookup;
        RenrelorPopup frmPopUp;
        ContentViewLookup frm;
        private void V_Lookup(object sender, EventArgs e)
        {
            // The fallbacks are written into the fields, so they stay for later taps and Value
            // assignments.
            if (string.IsNullOrEmpty(DataField))
            {
                DataField = Field_Name;
            }
            if (string.IsNullOrEmpty(DisplayField))
            {
                DisplayField = Field_Display;
            }
            // A new popup and view are made on every tap, so each popup gets its Closed handler
            // once, and the frm field always refers to the latest view.
            frmPopUp = new RenrelorPopup();
            frm = new ContentViewLookup();
            frm.frmParent = frmPopUp;
            // The view gets the table, both column names, the table name, strFillter and the fixed
            // condition "1=1".
            frm.V_LoadData(DtLookup, Field_Display, Field_Name, TabelName, strFillter, "1=1", "");
            frmPopUp.ContentView = frm;
            frmPopUp.PopupView.AutoSizeMode = Syncfusion.XForms.PopupLayout.AutoSizeMode.Width;
            // The popup is as wide as the main page and is shown at x 0 and y equal to the page
            // height.
            frmPopUp.PopupView.WidthRequest = Application.Current.MainPage.Width;
            frmPopUp.Show(0, Application.Current.MainPage.Height);
            frmPopUp.Closed += (s, eo) =>
            {
                if (frm == null)
                {
                    return;
                }
                // Closing without a confirmed choice leaves Value, the bound row and ValueChange
                // untouched.
                if (frm.isSaveOk == false)
                {
                    return;
                }
                RenrelorDataRow r = null;
                if (DtLookup == null)
                {
                    // When DtLookup is null, a copy of the view's data is kept, so later Value
                    // assignments can find display text without opening the popup.
                    DtLookup = frm.DtLookupData.Copy();
                }

                try
                {
                    // Setting Value also updates Text from DtLookup. If BindingContext is not a
                    // RenrelorDataRow, r is null, the next line throws and the catch swallows it.
                    // ValueChange still fires, with a null row.
                    this.Value = frm.DrReturn[Field_Name].ToString();
                    r = this.BindingContext as RenrelorDataRow;
                    if (r.ContainsKey(DisplayField))
                    {
                        r[DisplayField] = frm.DrReturn[Field_Display];
                    }
                    // The code is copied into the row only when DataField differs from Field_Name
                    // ignoring case.
                    if (r.ContainsKey(DataField) & DataField.ToUpper() != Field_Name.ToUpper())
                    {
                        r[DataField] = frm.DrReturn[Field_Name];
                    }
                }
                catch
                {
                }
                if (ValueChange != null)
                {
                    ValueChange.Invoke(this, r, frm.DrReturn);
                }
            };

        }

        /// <summary>
        /// Focusing the lookup opens its list, as a tap does.
        /// </summary>
        public System.Threading.Tasks.Task V_Focus()
        {
            V_Lookup(this, EventArgs.Empty);
            // The popup opens synchronously; the returned task is already complete and does not
            // wait for a choice.
            return System.Threading.Tasks.Task.CompletedTask;
        }
        string _value = "";
        public string Value
        {
            get
            {
                return _value;
            }
            // Null becomes empty, Text is cleared, and DtLookup is scanned for a row whose
            // Field_Name value matches ignoring case; that row's Field_Display is then shown. For
            // example, a row with code "KH01" and name "An" shows "An" for Value "kh01". The
            // bindable property is written only on a match, so an unknown code or a null DtLookup
            // leaves Text empty and the bound property unchanged.
            set
            {
                if (value == null)
                {
                    value = "";
                }
                _value = value;
                this.Text = "";
                if (string.IsNullOrEmpty(DataField))
                {
                    DataField = Field_Name;
                }
                if (string.IsNullOrEmpty(DisplayField))
                {
                    DisplayField = Field_Display;
                }
                if (DtLookup != null)
                {
                    foreach (RenrelorDataRow r in DtLookup.Rows())
                    {
                        if (r[Field_Name].ToString().ToLower() == _value.ToLower())
                        {
                            this.Text = r[Field_Display].ToString();
                            SetValue(ValueProperty, _value);
                            return;
                        }
                    }
                }
            }
        }

        public static readonly BindableProperty ValueProperty = BindableProperty.Create(
        propertyName: "Value",
        returnType: typeof(string),
        declaringType: typeof(RenrelorButtonLookup),
        defaultValue: "",
        defaultBindingMode: BindingMode.TwoWay, propertyChanged: ValuePropertyChanged);
        // propertyChanged menthod
        private static void ValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var _this = (RenrelorButtonLookup)bindable;
            // The callback writes the same value back through the setter; SetValue does not raise
            // again for an equal value, so the cycle ends.
            _this.Value = (string)newValue;
        }

        string _strFillter = "";
        /// <summary>
        /// The filter is read only when the popup opens, so a change takes effect on the next tap.
        /// </summary>
        public string strFillter
        {
            get
            {
                return _strFillter;
            }
            set
            {
                _strFillter = value;
                SetValue(strFillterProperty, value);
            }
        }

        public static readonly BindableProperty strFillterProperty = BindableProperty.Create(
        propertyName: "strFillter",
        returnType: typeof(string),
        declaringType: typeof(RenrelorButtonLookup),
        defaultValue: "",
        defaultBindingMode: BindingMode.TwoWay, propertyChanged: strFillterPropertyChanged);
        // propertyChanged menthod
        private static void strFillterPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var _this = (RenrelorButtonLookup)bindable;
            _this.strFillter = (string)newValue;
        }
    }
}
