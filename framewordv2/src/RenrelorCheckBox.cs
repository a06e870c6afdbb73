/*
 * Wraps a Syncfusion check box so its checked state can be read and bound either as a bool or as a
 * "1"/"0" string, with font size and text color taken from renrelorDefault. Ticking the box raises
 * StateChanged, which writes strValue. Any write to strValue, whether from code or from a two-way
 * binding, runs the property-changed callback, and that callback sets IsChecked back, so the two
 * forms stay in step.
 */
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2
{
    public class RenrelorCheckBox : SfCheckBox
    {
        RenrelorLabeType _renrelorLabeType;
        public RenrelorLabeType renrelorLabeType
        {
            get { return _renrelorLabeType; }
            set
            {
                _renrelorLabeType = value;
                // Chooses the text color by label kind; labelPhu and any value not listed share
                // the same default color.
                switch (_renrelorLabeType)
                {
                    case RenrelorLabeType.labelPhu:
                        this.TextColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.textColorChinh);
                        break;
                    case RenrelorLabeType.labelhindText:
                        this.TextColor = renrelorDefault.TextColorHinText;
                        break;
                    case RenrelorLabeType.labelHighLine:
                        this.TextColor = renrelorDefault.TextColorhighline;
                        break;
                    default:
                        this.TextColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.textColorChinh);
                        break;
                }
            }
        }
        public RenrelorCheckBox()
        {
            this.FontSize = renrelorDefault.fontSize;
            this.TextColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.textColorChinh);
            // Hooked here so every user tick is copied into strValue and flows out through its
            // binding.
            this.StateChanged += V_onchange;
        }
        //
        private void V_onchange(object sender, StateChangedEventArgs e)
        {
            strValue = (this.IsChecked.Value ? "1" : "0");
        }
        public bool Value
        {
            get { return (bool)this.IsChecked; }
            set { this.IsChecked = value; }
        }
        public string strValue
        {
            get { return (string)GetValue(strValueProperty); }
            set { SetValue(strValueProperty, value); }
        }
        /// <summary>
        /// Defaults to "0". The callback treats only the exact string "1" as checked, so any other
        /// string, such as "true", unchecks the box.
        /// </summary>
        public static readonly BindableProperty strValueProperty = BindableProperty.Create(nameof(strValue), typeof(string), typeof(RenrelorCheckBox), "0", BindingMode.TwoWay, null, strValueTextPropertyChanged);
        private static void strValueTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((RenrelorCheckBox)bindable).IsChecked = (((string)newValue == "1") ? true : false);
        }
    }
}
