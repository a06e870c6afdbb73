/*
 * A Label whose look is driven by short codes. A RenrelorLabeType picks the text colour from
 * renrelorDefault. Four string properties each take either a digit or a keyword ("1"/"BOLD",
 * "2"/"CENTER" and so on) and turn it into font attributes, font family, alignment or text
 * decoration, with any other string falling back to the plain setting. Each string property is a
 * two-way BindableProperty whose changed callback calls the CLR setter; the setter applies the
 * look, then writes the value back with SetValue, and because Xamarin.Forms raises the callback
 * only when the stored value changes, that second pass stops at once. Taps are opt-in through
 * ActivClick, which routes gestures to the Clicked event.
 */
using System;
using Xamarin.CommunityToolkit;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace framewordv2
{
    public class RenrelorLabel : Label
    {
        RenrelorLabeType _renrelorLabeType;
        /// <summary>
        /// Not a bindable property, so it only recolours when assigned in code or an initializer;
        /// the getter hands back whatever type was last set.
        /// </summary>
        public RenrelorLabeType renrelorLabeType
        {
            set
            {
                _renrelorLabeType = value;
                // labelPhu and the default case read hex strings, while labelHighLine and
                // labelhindText take Color values as they are; labelChinh and any unlisted value
                // fall to the default.
                switch (_renrelorLabeType)
                {
                    case RenrelorLabeType.labelPhu:
                        TextColor = Color.FromHex(renrelorDefault.textColorPhu);
                        break;
                    case RenrelorLabeType.labelHighLine:
                        TextColor = renrelorDefault.TextColorhighline;
                        break;
                    case RenrelorLabeType.labelhindText:
                        TextColor = renrelorDefault.TextColorHinText;
                        break;
                    default:
                        TextColor = Color.FromHex(renrelorDefault.textColorChinh);
                        break;
                }   
            }
            get
            {
                return _renrelorLabeType;
            }
        }
        public RenrelorLabel()
        {
            // Setting the type first gives every new label the textColorChinh colour; assigning
            // renrelorLabeType later, as RenrelorProgressBarDownload does with labelPhu, replaces
            // it.
            renrelorLabeType = RenrelorLabeType.labelChinh;
            LineBreakMode = LineBreakMode.TailTruncation;
            FontSize = renrelorDefault.fontSize;
            LineHeight = 1.25;
            // Same family the stringFontFamily setter falls back to, so a label with no family
            // code and one with an unknown code look alike.
            FontFamily = "VNP_Regular";
        }
        /// <summary>
        /// Raised only once ActivClick has been assigned; with no recognizer attached, taps never
        /// reach V_lableClick.
        /// </summary>
        public event ClickedEvent Clicked;
        /// <summary>
        /// Write-only switch; the setter does not read the assigned value, and every assignment
        /// attaches another TapGestureRecognizer wired to V_lableClick.
        /// </summary>
        public bool ActivClick
        {
            set
            {
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += V_lableClick;
                this.GestureRecognizers.Add(tapGestureRecognizer);
            }
        }
        void V_lableClick(Object sender , EventArgs e)
        {
            // Null when nobody has subscribed, so a tap with no handler does nothing.
            if (Clicked != null)
            {
                Clicked(this,e);
            }
        }

        // *********************************************************************************
        string _stringFontAttributes;
        /// <summary>
        /// The "" default never runs the changed callback, so until a value is set the label keeps
        /// Label's own alignment and the getter returns null.
        /// </summary>
        public static readonly BindableProperty stringHorizonalProperty =
        BindableProperty.Create(propertyName: "stringHorizonal",
                                returnType: typeof(string),
                                declaringType: typeof(RenrelorLabel),
                                defaultValue: "",
                                defaultBindingMode: BindingMode.TwoWay,
                                propertyChanged: stringHorizonalstringPropertyChanged);

        string _stringHorizonal;

        /// <summary>
        /// Maps "1" or BOLD in any case to Bold and "2" or ITALIC to Italic; any other string, ""
        /// included, clears the attributes. Example: "italic".ToUpper() is "ITALIC", so the label
        /// turns italic.
        /// </summary>
        public string stringFontAttributes
        {
            get
            {
                return _stringFontAttributes;
            }
            set
            {
                // A null value fails the first comparison and throws at ToUpper; the empty catch
                // swallows it, leaving the field null while FontAttributes and the bindable value
                // stay as they were.
                try
                {
                    _stringFontAttributes = value;
                    if (_stringFontAttributes == "1" || _stringFontAttributes.ToUpper() == "BOLD")
                    {
                        FontAttributes = FontAttributes.Bold;
                    }
                    else if (_stringFontAttributes == "2" || _stringFontAttributes.ToUpper() == "ITALIC")
                    {
                        FontAttributes = FontAttributes.Italic;
                    }
                    else
                    {
                        FontAttributes = FontAttributes.None;
                    }
                    // Runs after the look is applied; when the value differs from the stored one
                    // it fires stringFontAttributesstringPropertyChanged, which re-enters this
                    // setter once, and that second SetValue changes nothing.
                    SetValue(stringFontAttributesProperty, value);
                }
                catch
                {
                }
            }
        }
        public string stringHorizonal
        {
            get
            {
                return _stringHorizonal;
            }
            set
            {
                try
                {
                    _stringHorizonal = value;
                    // Mapping is "2" or CENTER to centre, "1" or END to end, and anything else,
                    // the empty default included, to start.
                    if (_stringHorizonal == "2" || _stringHorizonal.ToUpper() == "CENTER")
                    {
                        HorizontalOptions = LayoutOptions.Center;
                        HorizontalTextAlignment = TextAlignment.Center;
                    }
                    else if (_stringHorizonal == "1" || _stringHorizonal.ToUpper() == "END")
                    {
                        HorizontalOptions = LayoutOptions.End;
                        HorizontalTextAlignment = TextAlignment.End;
                    }
                    else
                    {
                        HorizontalOptions = LayoutOptions.Start;
                        HorizontalTextAlignment = TextAlignment.Start;
                    }
                    // Pushes the code back to a two-way binding's source; a null value never
                    // reaches here, because ToUpper throws first and the catch ends the setter.
                    SetValue(stringHorizonalProperty, value);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Bridges binding updates to the CLR setter, where the mapping lives; a value that is not
        /// a string fails the cast.
        /// </summary>
        static void stringHorizonalstringPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((RenrelorLabel)bindable).stringHorizonal = (string)newValue;
        }

        //***********************************************************************************
        public static readonly BindableProperty stringFontAttributesProperty =
        BindableProperty.Create(propertyName: "stringFontAttributes",
                                returnType: typeof(string),
                                declaringType: typeof(RenrelorLabel),
                                defaultValue: "",
                                defaultBindingMode: BindingMode.TwoWay,
                                propertyChanged: stringFontAttributesstringPropertyChanged);

        string _stringFontFamily;
        public static readonly BindableProperty stringFontFamilyProperty =
        BindableProperty.Create(propertyName: "stringFontFamily",
                                returnType: typeof(string),
                                declaringType: typeof(RenrelorLabel),
                                defaultValue: "",
                                defaultBindingMode: BindingMode.TwoWay,
                                propertyChanged: stringFontFamilystringPropertyChanged);
        /// <summary>
        /// Chooses one of three font families rather than FontAttributes: "1"/BOLD gives VNP_Bold,
        /// "2"/ITALIC gives VNP_Italic and anything else VNP_Regular. It is independent of
        /// stringFontAttributes, so both can be set on one label.
        /// </summary>
        public string stringFontFamily
        {
            get
            {
                return _stringFontFamily;
            }
            set
            {
                try
                {
                    _stringFontFamily = value;
                    if (_stringFontFamily == "1" || _stringFontFamily.ToUpper() == "BOLD")
                    {
                        FontFamily = "VNP_Bold";
                    }
                    else if (_stringFontFamily == "2" || _stringFontFamily.ToUpper() == "ITALIC")
                    {
                        FontFamily = "VNP_Italic";
                    }
                    else
                    {
                        FontFamily = "VNP_Regular";
                    }
                    SetValue(stringFontFamilyProperty, value);
                }
                catch
                {
                }

            }
        }
        static void stringFontAttributesstringPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((RenrelorLabel)bindable).stringFontAttributes = (string)newValue;
        }
        static void stringFontFamilystringPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((RenrelorLabel)bindable).stringFontFamily = (string)newValue;
        }


        // *********************************************************************************
        public static readonly BindableProperty stringUnderlineProperty =
        BindableProperty.Create(propertyName: "stringUnderline",
                                returnType: typeof(string),
                                declaringType: typeof(RenrelorLabel),
                                defaultValue: "",
                                defaultBindingMode: BindingMode.TwoWay,
                                propertyChanged: stringUnderlinestringPropertyChanged);

        string _stringUnderline;
        /// <summary>
        /// "1"/UNDERLINE underlines, "2"/STRIKETHROUGH strikes through and anything else removes
        /// decoration; this property cannot combine the two.
        /// </summary>
        public string stringUnderline
        {
            get
            {
                return _stringUnderline;
            }
            set
            {
                try
                {
                    _stringUnderline = value;
                    if (_stringUnderline == "1" || _stringUnderline.ToUpper() == "UNDERLINE")
                    {
                        TextDecorations = TextDecorations.Underline;
                    }
                    else if (_stringUnderline == "2" || _stringUnderline.ToUpper() == "STRIKETHROUGH")
                    {
                        TextDecorations = TextDecorations.Strikethrough;
                    }
                    else
                    {
                        TextDecorations = TextDecorations.None;
                    }
                    SetValue(stringUnderlineProperty, value);
                }
                catch
                {
                }

            }
        }
        static void stringUnderlinestringPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((RenrelorLabel)bindable).stringUnderline = (string)newValue;
        }
        /// <summary>
        /// Handler type for Clicked; the sender is typed as the label itself rather than object.
        /// </summary>
        public delegate void ClickedEvent(RenrelorLabel sender, EventArgs e);
    }

}
