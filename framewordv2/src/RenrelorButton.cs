/*
 * Wraps SfButton with themed defaults set in the constructor, plus two properties whose setters
 * restyle the button at once. Choosing the telephone style attaches V_CallPhone to Clicked. That
 * handler dials the bindable phone value, or the button text when phone is empty, after checking
 * the number with IsPhoneNumber. Each style overwrites only the colours its case names, so the
 * result depends on the order properties are set in. Values from the constructor or from an
 * earlier style persist unless a later case replaces them.
 */
using System;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace framewordv2
{
    public class RenrelorButton : SfButton
    {
        buttonStyle _ButtonStyle;
        buttonSize _buttonSize;
        /// <summary>
        /// Setting this applies colours immediately, and each case touches only some of
        /// BackgroundColor, BorderColor and TextColor. For example, switching from an outline style
        /// to renrelorButtonSubOk keeps the earlier border colour.
        /// </summary>
        public buttonStyle ButtonStyle
        {
            get
            {
                return _ButtonStyle;
            }
            set
            {
                _ButtonStyle = value;
                switch (_ButtonStyle)
                {
                    case buttonStyle.renrelorButtonCancel:
                        // Only this case converts the theme value with Color.FromHex; the others
                        // resolve it through V_GetColor.
                        this.BackgroundColor = Color.FromHex(renrelorDefault.ButtonStyle.BackGroundColorCancel);
                        break;
                    case buttonStyle.renrelorButtonOkOutline:
                        this.BackgroundColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.ButtonStyle.BackGroundColorDefault);
                        this.BorderColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.ButtonStyle.BackGroundColorOk);
                        this.TextColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.ButtonStyle.BackGroundColorOk);
                        break;
                    case buttonStyle.renrelorButtonCancelOutline:
                        this.BackgroundColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.ButtonStyle.BackGroundColorDefault);
                        this.BorderColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.ButtonStyle.BackGroundColorCancel);
                        this.TextColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.ButtonStyle.BackGroundColorCancel);
                        break;
                    case buttonStyle.renrelorButtonSubOk:
                        this.BackgroundColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.ButtonStyle.BackGroundColorSubOk);
                        this.TextColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.ButtonStyle.BackGroundColorOk);
                        break;
                    case buttonStyle.renrelorButtonSubCancel:
                        this.BackgroundColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.ButtonStyle.BackGroundColorSubCancel);
                        this.TextColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.ButtonStyle.BackGroundColorCancel);
                        break;
                    case buttonStyle.renrelorTelephone:
                        // Removing the handler before adding it keeps it attached once, so
                        // assigning the telephone style repeatedly does not dial several times per
                        // tap.
                        this.Clicked -= V_CallPhone;
                        this.Clicked += V_CallPhone;
                        break;
                    // OK keeps whatever colours are already set, such as the orange background
                    // from the constructor.
                    case buttonStyle.renrelorButtonOK:                    
                        break;
                }
            }
        }
        public buttonSize ButtonSize
        {
            get
            {
                return _buttonSize;
            }
            set
            {
                _buttonSize = value;
                // Small uses the theme size minus 8 for height and minus 2 for font, so a theme
                // height of 40 and font of 14 give 32 and 12. Any other value leaves height and
                // font unchanged.
                switch (_buttonSize)
                {
                    case buttonSize.buttonSmall:
                        this.HeightRequest = renrelorDefault.ButtonStyle.Height - 8;
                        this.FontSize = renrelorDefault.ButtonStyle.FontSize - 2;
                        break;
                    case buttonSize.buttonMedium:
                        this.HeightRequest = renrelorDefault.ButtonStyle.Height;
                        this.FontSize = renrelorDefault.ButtonStyle.FontSize;
                        break;
                }
            }
        }
        public RenrelorButton()
        { 
            this.BackgroundColor = Color.FromHex("D75300");
            this.TextColor = Color.White;
            this.FontFamily = renrelorDefault.ButtonStyle.FontFamily;
            // The constructor takes font size from renrelorDefault.fontSize, not from the
            // ButtonStyle.FontSize that buttonMedium uses.
            this.FontSize = renrelorDefault.fontSize;
            this.Padding = renrelorDefault.ButtonStyle.Padding;
            this.CornerRadius =	renrelorDefault.ButtonStyle.Corner_Radius; 
            this.VerticalTextAlignment = TextAlignment.Center;
        }
        /// <summary>
        /// Two-way bindable backing for phone. Its change callback copies a bound value into
        /// _phone, which is the field V_CallPhone reads.
        /// </summary>
        public static readonly BindableProperty phoneProperty = BindableProperty.Create(propertyName: "phone", returnType: typeof(string), declaringType: typeof(RenrelorButton), defaultValue: null, defaultBindingMode: BindingMode.TwoWay, validateValue: null, propertyChanged: phonePropertyChanged);
        public string phone
        {
            get { return _phone; }
            // Writes the field first and then the bindable value, so both direct assignment and
            // binding end up in _phone.
            set { _phone = value; SetValue(phoneProperty, value); }
        }
        string _phone;
        async void V_CallPhone(object sender, System.EventArgs e)
        {
            if (string.IsNullOrEmpty(_phone) && string.IsNullOrEmpty(this.Text)) return;
            RenrelorSmodb RenrelorSmodb = new RenrelorSmodb();
            string phone = "";

            // A non-empty phone value takes precedence over the text. If that value fails
            // IsPhoneNumber, the tap is ignored and the text is not tried.
            if (string.IsNullOrEmpty(_phone))
            {
                if (!RenrelorSmodb.IsPhoneNumber(this.Text)) return;
                phone = this.Text;
            }
            else
            {
                if (!RenrelorSmodb.IsPhoneNumber(_phone)) return;
                phone = _phone;
            }
            // Dialer failures, including platforms without a dialer, are shown in an alert on the
            // current main page instead of escaping the event handler.
            try
            {
                PhoneDialer.Open(phone);
            }
            catch (ArgumentNullException anEx)
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", anEx.Message, "Ok");
            }
            catch (Xamarin.Essentials.FeatureNotSupportedException ex)
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", ex.Message, "Ok");
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", ex.Message, "Ok");
            }
        }
        static void phonePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((RenrelorButton)bindable).phone = (string)newValue;
        }
    }
}
