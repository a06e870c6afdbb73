/*
 * An SfTextInputLayout wraps its own Entry, TextBox, and exposes that entry's text, placeholder,
 * password and font size as properties. The constructor styles both the layout and the entry from
 * renrelorDefault. Optional left and right icons are RenrelorIcon instances created with the
 * control and attached as leading or trailing views when set to anything but none. isNoteEmpty
 * makes the field required. Setting it true marks Hint with "*" and shows an error, and from then
 * on every text change toggles the error by whether the entry is empty.
 */
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;

namespace framewordv2
{
    public class RenrelorTextBox : SfTextInputLayout
    {

        private iconRenrelorData _iconleft;
        private iconRenrelorData _iconRight;

        public string Text
        {
            get
            {
                // Never returns null: an unset entry text reads as "".
                if (TextBox.Text != null)
                    return TextBox.Text;
                return "";
            }
            set
            {
                TextBox.Text = value;
            }
        }

        public string Placeholder
        {
            get
            {
                return TextBox.Placeholder;
            }
            set
            {
                TextBox.Placeholder = value;
            }
        }

        public bool IsPassword
        {
            get
            {
                return this.TextBox.IsPassword;
            }
            set
            {
                this.TextBox.IsPassword = value;
            }
        }

        public double FontSize
        {
            get
            {
                return this.TextBox.FontSize;
            }
            set
            {
                this.TextBox.FontSize = value;
            }
        }

        /// <summary>
        /// Setting none removes the icon view. Any other value shows the shared _RenrelorIconleft
        /// instance with that glyph.
        /// </summary>
        public iconRenrelorData iconleft
        {
            get { return _iconleft; }
            set
            {
                _iconleft = value;
                if (_iconleft != iconRenrelorData.none)
                {
                    LeadingViewPosition = ViewPosition.Inside;
                    _RenrelorIconleft.IconRenrelor = _iconleft;
                    this.LeadingView = _RenrelorIconleft;
                }
                else
                {
                    this.LeadingView = null;
                }
            }
        }

        /// <summary>
        /// Color and size act on the left icon instance itself, so they hold whether they are set
        /// before or after iconleft and survive hiding the icon.
        /// </summary>
        public Color IconColorLeft
        {
            get { return _RenrelorIconleft.TextColor; }
            set
            {
                _RenrelorIconleft.TextColor = value;
            }
        }

        public double IconSizeLeft
        {
            get { return _RenrelorIconleft.FontSize; }
            set
            {
                _RenrelorIconleft.FontSize = value;
            }
        }
        /// <summary>
        /// Works like iconleft for the trailing side: none clears TrailingView, and any other glyph
        /// is placed in the shared right icon, which becomes the trailing view.
        /// </summary>
        public iconRenrelorData iconRight
        {
            get { return _iconRight; }
            set
            {
                _iconRight = value;
                if (_iconRight != iconRenrelorData.none)
                {
                    LeadingViewPosition = ViewPosition.Inside;
                    _RenrelorIconRight.IconRenrelor = _iconRight;
                    this.TrailingView = _RenrelorIconRight;
                }
                else
                {
                    this.TrailingView = null;
                }
            }
        }

        public Color IconColorRight
        {
            get { return _RenrelorIconRight.TextColor; }
            set
            {
                _RenrelorIconRight.TextColor = value;
            }
        }

        public double IconSizeRight
        {
            get { return _RenrelorIconRight.FontSize; }
            set
            {
                _RenrelorIconRight.FontSize = value;
            }
        }

        private bool _isNoteEmpty;
        /// <summary>
        /// Each true assignment appends another "*" to Hint, and the error text is built from the
        /// marked hint, e.g. Hint "Name" becomes "Name*" and the error ends in "Name*"; setting
        /// false clears the error but keeps the star.
        /// </summary>
        public bool isNoteEmpty
        {
            get { return _isNoteEmpty; }
            set
            {
                _isNoteEmpty = value;
                if (value)
                {
                    Hint += "*";
                    HasError = true;
                    ErrorText = "Vui lòng không để trống " + Hint;
                }
                else
                {
                    HasError = false;
                }
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the entry and both icon views
        /// exist before any property above is used.
        /// </summary>
        public Entry TextBox = new Entry();
        RenrelorIcon _RenrelorIconleft = new RenrelorIcon();
        RenrelorIcon _RenrelorIconRight = new RenrelorIcon();
        public RenrelorTextBox()
        {
            // Sets the backing fields directly rather than through the setters, so no leading or
            // trailing view is attached at construction.
            _iconleft = iconRenrelorData.none;
            _iconRight = iconRenrelorData.none;
            TextBox.HorizontalOptions = LayoutOptions.FillAndExpand;
            TextBox.VerticalOptions = LayoutOptions.FillAndExpand;
            TextBox.BackgroundColor = Color.Aqua;
            TextBox.TextColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.NumericStyle.TextColor);
            TextBox.HeightRequest = renrelorDefault.TextboxStyle.Height;
            // FontSize is assigned again below from NumericStyle; that later value is the one the
            // entry keeps.
            TextBox.FontSize = renrelorDefault.TextboxStyle.FontSize;
            TextBox.FontFamily = renrelorDefault.TextboxStyle.FontFamily;
            this.ReserveSpaceForAssistiveLabels = false;
            this.ShowCharCount = false;
            this.ShowHelperText = false;
            HasError = false;
            this.InputViewPadding = new Thickness(12, 0, 12, 0);
            this.FocusedColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.TextboxStyle.Color_Border_Focus);
            this.UnfocusedColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.TextboxStyle.Color_Border_Disable);
            this.OutlineCornerRadius = renrelorDefault.TextboxStyle.Corner_Radius;
            this.ContainerType = Syncfusion.XForms.TextInputLayout.ContainerType.Filled;
            Padding = renrelorDefault.TextboxStyle.Padding;
            // Hands the entry to the layout as its input view, so the wrapped properties above act
            // on what is displayed.
            InputView = TextBox;
            this.BackgroundColor = Color.White;
            TextBox.FontSize = renrelorDefault.NumericStyle.FontSize;
            this.HasError = false;
            this.HintLabelStyle.FontSize = renrelorDefault.NumericStyle.FontSize;
            // Wires the required-field check to every text change; the check does nothing while
            // isNoteEmpty is false.
            this.TextBox.TextChanged += V_checkEmpty;
        }
        /// <summary>
        /// For a required field, empty text raises the "không để trống" error; non-empty text
        /// clears HasError and swaps ErrorText to the "nhập" wording, which stays hidden until
        /// HasError is set again.
        /// </summary>
        void V_checkEmpty(object sender, System.EventArgs e)
        {
            if (!isNoteEmpty)
                return;
            if (string.IsNullOrEmpty(TextBox.Text))
            {
                HasError = true;
                ErrorText = "Vui lòng không để trống " + Hint;
            }
            else
            {
                HasError = false;
                ErrorText = "Vui lòng nhập " + Hint;
            }
        }
    }



}
