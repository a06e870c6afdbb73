/*
 * Turns an icon choice into a single glyph drawn with the Material Icons Outlined font, either
 * from an enum member or from a hex code point string. The Icon setter and IconProperty feed each
 * other: the setter writes Text and stores the hex string in the bindable property, and a bound
 * change comes back through IconTextPropertyChanged into the same setter. RenrelorIconCheckbox
 * builds on this by mapping a string value to one of two glyphs through Icon. Its strValue setter
 * and strValueProperty callback both choose the glyph, and a tap only raises valuechanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
namespace framewordv2
{
    /// <summary>
    /// Label that draws one glyph from the Material Icons Outlined font, chosen by enum or by hex
    /// code point.
    /// </summary>
    public class RenrelorIcon : RenrelorLabel
    {
        /// <summary>
        /// Write-only, so this choice can be neither read back nor bound; the bindable route is
        /// Icon.
        /// </summary>
        public iconRenrelorData IconRenrelor
        {
            set
            {
                // Several enum members share a glyph: Data and DNS, Groupperson and
                // Supervisor_account, PhoneMessager and Perm_phone_msg. Unlisted values leave the
                // text unchanged.
                switch (value)
                {
                    // Each case also sets FontFamily again, so a family changed after construction
                    // is put back to the icon font whenever an enum icon is chosen.
                    case iconRenrelorData.Person:
                        Text = "\uE7FF";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.Password:
                        Text = "\uE898";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.Data:
                        Text = "\uE875";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.PhoneMessager:
                        Text = "\uE8A8";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.Delete:
                        Text = "\uE92B";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.Groupperson:
                        Text = "\uE8D3";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.Search:
                        Text = "\uE8B6";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.Filter:
                        Text = "\uE152";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.Back:
                        Text = "\uE5E0";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.DNS:
                        Text = "\uE875";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.Dashboard:
                        Text = "\uE871";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.Notifications:
                        Text = "\uE7F4";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.Add:
                        Text = "\uE145";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.Arrow_drop_down:
                        Text = "\uE5C5";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.Arrow_drop_up:
                        Text = "\uE5C7";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.Check_box_outline_blank:
                        Text = "\uE835";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.Check_box:
                        Text = "\uE834";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.Select_all:
                        Text = "\uE162";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.Clear:
                        Text = "\uE14C";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.Save:
                        Text = "\uE161";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.More_vert:
                        Text = "\uE5D4";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.Supervisor_account:
                        Text = "\uE8D3";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.Perm_phone_msg:
                        Text = "\uE8A8";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.Grading:
                        Text = "\uEA4F";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.Price_check:
                        Text = "\uF04B";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.published_with_changes:
                        Text = "\uF232";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.recent_actors:
                        Text = "\uE03F";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.watch_later:
                        Text = "\uE924";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.events:
                        Text = "\uE878";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;
                    case iconRenrelorData.Pdf:
                        Text = "\uE415";
                        FontFamily = "MaterialIconsOutlined-Regular";
                        break;

                }
            }
        }
        /// <summary>
        /// Runs after the RenrelorLabel constructor, so these size, colour and font values replace
        /// whatever the base set.
        /// </summary>
        public RenrelorIcon()
        {
            FontSize = 24;
            // The colour string goes through Color.FromHex, so it must be a hex colour for the
            // text to get the intended colour.
            TextColor = Xamarin.Forms.Color.FromHex(renrelorDefault.textColorChinh);
            FontFamily = "MaterialIconsOutlined-Regular";
            // Called last so the platform margin is the one left in place after construction.
            V_Margin();
        }
        private void V_Margin()
        {
            // Shifts glyphs up 2 units on iOS so they line up with text; other platforms keep the
            // default margin.
            if (Device.RuntimePlatform == "iOS")
            {
                Margin = new Thickness(0, -2, 0, 0);
            }
            else if (Device.RuntimePlatform == "Android")
            {
                // A single number converts to a uniform Thickness, so this clears all four sides
                // on Android.
                Margin = 0;
            }
        }
        /// <summary>
        /// Takes a hex code point with no prefix, e.g. "e836" becomes U+E836; values above FFFF are
        /// cut down by the char cast.
        /// </summary>
        public string Icon
        {
            // Unlike IconRenrelor, this path does not touch FontFamily; the glyph shows in
            // whatever font the label has at that moment.
            set
            {
                try
                {
                    // Input that is empty or not hex throws in Parse and is swallowed, leaving
                    // Text and the bindable value as they were.
                    Text = ((char)(int.Parse(value, System.Globalization.NumberStyles.AllowHexSpecifier))).ToString();
                    // Runs only after Text was set, so a failed parse skips it too. Xamarin.Forms
                    // calls propertyChanged only when the stored value differs, so the callback's
                    // second pass through this setter stores the same string and stops.
                    SetValue(IconProperty, value);
                }
                catch { }

            }
            get
            {
                // Returns the rendered glyph, not the hex string that was set.
                return Text;

            }
        }
        /// <summary>
        /// The default "" does not raise propertyChanged, so an unbound icon keeps the Text from
        /// the constructor or IconRenrelor. GetValue on this property gives the hex string, while
        /// the Icon getter gives the glyph.
        /// </summary>
        public static readonly BindableProperty IconProperty =
        BindableProperty.Create(propertyName: "Icon",
            returnType: typeof(string),
            declaringType: typeof(RenrelorIcon),
            defaultValue: "",
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: IconTextPropertyChanged);
        private static void IconTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The cast holds because the property is declared for RenrelorIcon and its subclasses.
            var icon = (RenrelorIcon)bindable;
            icon.Icon = (string)newValue;
        }
    }
    /// <summary>
    /// Checkbox icon: "1" shows the checked glyph (e92d) and any other value, null included, shows
    /// the empty box (e836).
    /// </summary>
    public class RenrelorIconCheckbox : RenrelorIcon
    {
        /// <summary>
        /// Raised with the checkbox as sender; nothing here changes strValue, so subscribers read
        /// the old value.
        /// </summary>
        public event valuechangedEvent valuechanged;
        public RenrelorIconCheckbox()
        {
            // Starts on the empty-box glyph, which agrees with strValueProperty's default "0", so
            // an unbound checkbox draws as unchecked.
            Icon = "e836";
            // ActivClick lives on RenrelorLabel; it is set here so a tap reaches Clicked and
            // V_Click.
            ActivClick = true;
            // A tap only raises valuechanged; strValue is not toggled here, so the handler must
            // set it.
            Clicked += V_Click;
        }
        /// <summary>
        /// Does nothing when no handler is attached, and forwards the tap's EventArgs unchanged.
        /// </summary>
        private void V_Click(RenrelorLabel sender, EventArgs e)
        {
            if (valuechanged != null)
                valuechanged(this, e);
        }
        public string strValue
        {
            // The match is exact and case-sensitive: "1" checks, while "true", " 1" or "01" all
            // draw the empty box.
            set
            {
                Icon = value == "1" ? "e92d" : "e836";
                // Icon was set first, so when the value changed, SetValue runs
                // strValueTextPropertyChanged, which sets the same glyph a second time.
                SetValue(strValueProperty, value);
            }
            get
            {
                // Reads the bindable store rather than the glyph, so it gives "0" until something
                // is set, and null if null was assigned.
                return (string)GetValue(strValueProperty);
            }
        }
        /// <summary>
        /// Two-way, so a handler that sets strValue in response to valuechanged pushes the new
        /// state back to the bound source. Example: a handler sets "1" while the source holds "0",
        /// and the source becomes "1".
        /// </summary>
        public static readonly BindableProperty strValueProperty =
        BindableProperty.Create(propertyName: "strValue",
            returnType: typeof(string),
            declaringType: typeof(RenrelorIconCheckbox),
            defaultValue: "0",
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: strValueTextPropertyChanged);
        private static void strValueTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The cast holds because the property is declared for RenrelorIconCheckbox.
            var checkbox = (RenrelorIconCheckbox)bindable;
            // Sets the glyph directly and not through strValue, so a bound change does not loop
            // back into SetValue.
            checkbox.Icon = (string)newValue == "1" ? "e92d" : "e836";
        }

        /// <summary>
        /// The sender is typed as the checkbox, so handlers can read and set strValue without a
        /// cast, unlike Clicked's RenrelorLabel sender.
        /// </summary>
        public delegate void valuechangedEvent(RenrelorIconCheckbox sender, EventArgs e);
    }
}
