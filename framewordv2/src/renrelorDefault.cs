/*
 * Keeps app-wide state and look defaults in static fields, so every page reads and writes the same
 * instances: the signed-in user, login flags, data sets filled by other code, and one style object
 * per control kind. The style objects and the hex-derived colours are built once, at type
 * initialisation, from the base font, size, radius and colour fields above them. domainServer
 * turns the user's stored server address into its scheme-and-authority root, and license registers
 * the Syncfusion key. A second class holds one background colour for forms built in code.
 */
using framewordv2;
using framewordv2.Module;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Syncfusion.Licensing;
using System;
using System.Drawing;
using System.Net.Http;
using System.Net.Mime;
using System.Security.Cryptography.X509Certificates;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
public static class renrelorDefault
{
    public static int checkquyen = 0;
    /// <summary>
    /// Created at type load, so it is never null unless reassigned; domainServer reads its
    /// ServerName.
    /// </summary>
    public static UserInfo user = new UserInfo();
    public static bool isLogin = false;
    public static bool is_ClsHoanTien = false;
    public static string id_otp = "";
    /// <summary>
    /// These data sets and tables have no initializer and stay null until other code assigns them,
    /// so readers must check before use.
    /// </summary>
    public static RenrelorDataSet dtCommand;
    public static RenrelorDataSet dsDataDefault;
    public static RenrelorDataTable dtMaVung;
    public static RenrelorDataTable dtUserinfo;
    public static RenrelorDataSet dsMainmenu;
    public static string ImageUser = "";
    public static double fontsizePhu = 12;
    /// <summary>
    /// A named colour string rather than a hex code; several styles below copy it as their default
    /// background or border.
    /// </summary>
    public static string defaultBackgroundColor = "Transparent";
    public static string backColorWhite = "#FFFFFF";
    public static double fontSize = 13;
    public static double heightRequest = 40;
    public static double cornerRadius = 8;
    public static string fontFamily = "VNP_Regular";
    public static string textColorChinh = "#323232";
    public static string textColorPhu = "#AAAAAA";
    public static string backColorOk = "#D75300";
    public static string backColorCancel = "#FF9901";
    public static RenrelorSmodb renrelorSmodb = new RenrelorSmodb();
    public static string RenrelorColor1 = "#D75300";
    public static string RenrelorColor2 = "#323232";
    public static Xamarin.Forms.Color BackgroundColorControl = Xamarin.Forms.Color.White;
    /// <summary>
    /// Static fields initialise in textual order, so RenrelorColor1 and RenrelorColor2 must stay above
    /// these lines. Moved below, FromHex would receive null.
    /// </summary>
    public static Xamarin.Forms.Color borderColor = Xamarin.Forms.Color.FromHex(RenrelorColor2);
    /// <summary>
    /// Converted once from the hex strings, so later reassigning RenrelorColor1 or RenrelorColor2
    /// does not change these colours.
    /// </summary>
    public static Xamarin.Forms.Color backgroundButtonOk = Xamarin.Forms.Color.FromHex(RenrelorColor1);
    public static Xamarin.Forms.Color backgroundButtonCancel = Xamarin.Forms.Color.FromHex(RenrelorColor2);
    public static Xamarin.Forms.Color textcolorButtonOk = Xamarin.Forms.Color.White;
    public static Xamarin.Forms.Color textcolorButtonCancel = Xamarin.Forms.Color.White;
    public static Xamarin.Forms.Color TextColorhighline = Xamarin.Forms.Color.FromHex("#2990EF");
    public static Xamarin.Forms.Color TextColorHinText = Xamarin.Forms.Color.FromHex("#A7B0BE");
    /// <summary>
    /// Each initializer copies the current field values into the new object, so reassigning
    /// fontSize, cornerRadius or the colour strings later does not update styles that already
    /// exist. BackGroundColorSubOk repeats the hex value of backColorOk as a literal, so it will
    /// not follow a change to backColorOk.
    /// </summary>
    public static RenrelorObject ButtonStyle = new RenrelorObject()
    {
        BackGroundColorDefault = renrelorDefault.defaultBackgroundColor,
        BackGroundColorOk = renrelorDefault.backColorOk,
        BackGroundColorCancel = renrelorDefault.backColorCancel,
        BackGroundColorSubOk = "#D75300",
        BackGroundColorSubCancel = "#FFF6E9",
        TextColor = "#323232",
        FontFamily = "VNP_Medium",
        Corner_Radius = renrelorDefault.cornerRadius,
        Padding = 0,
        Height = renrelorDefault.heightRequest,
        FontSize = renrelorDefault.fontSize,
        Color_Border = "",
    };
    /// <summary>
    /// Sets only size, colour and the icon font family; every other property keeps whatever
    /// RenrelorObject defaults to.
    /// </summary>
    public static RenrelorObject IconStyle = new RenrelorObject()
    {
        FontSize = 24,
        TextColor = renrelorDefault.textColorChinh,
        FontFamily = "MaterialIconsOutlined-Regular"
    };
    public static RenrelorObject EntryStyle = new RenrelorObject()
    {
        BackGroundColorDefault = renrelorDefault.defaultBackgroundColor,
        TextColor = renrelorDefault.textColorChinh,
        FontSize = renrelorDefault.fontSize,
        Color_Border = "",
        FontFamily = fontFamily,
        Height = renrelorDefault.heightRequest,
    };
    /// <summary>
    /// Gives the focused and disabled borders the same light grey.
    /// </summary>
    public static RenrelorObject BorderStyle = new RenrelorObject()
    {
        BackGroundColorDefault = renrelorDefault.defaultBackgroundColor,
        Color_Border_Focus = "#DCDCDC",
        Color_Border_Disable = "#DCDCDC",
        Corner_Radius = renrelorDefault.cornerRadius,
    };
    public static RenrelorObject TabViewStyle = new RenrelorObject()
    {
        BackGroundColorDefault = renrelorDefault.defaultBackgroundColor,
    };
    public static RenrelorObject TabItemStyle = new RenrelorObject()
    {
        BackGroundColor_Focus = renrelorDefault.backColorOk,
        BackGroundColor_Disable = renrelorDefault.textColorPhu,
        FontFamily = "VNP_Medium",
        FontSize = renrelorDefault.fontSize,
    };
    public static RenrelorObject FrameStyle = new RenrelorObject()
    {
        BackGroundColorDefault = renrelorDefault.defaultBackgroundColor,
        Color_Border = "#EAEAEA",
        Corner_Radius = renrelorDefault.cornerRadius,
    };
    /// <summary>
    /// Switches between the main and secondary text colours for the focused and disabled states;
    /// LabelStyle below sets the same five values.
    /// </summary>
    public static RenrelorObject SearchBarStyle = new RenrelorObject()
    {
        Height = renrelorDefault.heightRequest,
        FontSize = renrelorDefault.fontSize,
        FontFamily = renrelorDefault.fontFamily,
        TextColor_Disable = renrelorDefault.textColorPhu,
        TextColor_Focus = renrelorDefault.textColorChinh,
    };
    public static RenrelorObject LabelStyle = new RenrelorObject()
    {
        Height = renrelorDefault.heightRequest,
        FontSize = renrelorDefault.fontSize,
        FontFamily = renrelorDefault.fontFamily,
        TextColor_Disable = renrelorDefault.textColorPhu,
        TextColor_Focus = renrelorDefault.textColorChinh,
    };
    /// <summary>
    /// The border takes the transparent default background string, so numeric inputs draw no
    /// visible border colour.
    /// </summary>
    public static RenrelorObject NumericStyle = new RenrelorObject()
    {
        Height = renrelorDefault.heightRequest,
        FontSize = renrelorDefault.fontSize,
        FontFamily = renrelorDefault.fontFamily,
        TextColor = renrelorDefault.textColorChinh,
        Color_Border = renrelorDefault.defaultBackgroundColor,
    };
    /// <summary>
    /// The focused border takes backColorCancel and the disabled border takes backColorOk, so both
    /// follow those two fields at initialisation.
    /// </summary>
    public static RenrelorObject TextboxStyle = new RenrelorObject()
    {
        Height = renrelorDefault.heightRequest,
        FontSize = renrelorDefault.fontSize,
        FontFamily = renrelorDefault.fontFamily,
        TextColor = renrelorDefault.textColorChinh,
        BackGroundColorDefault = renrelorDefault.defaultBackgroundColor,
        Padding = 0,
        Corner_Radius = renrelorDefault.cornerRadius,
        Color_Border_Focus = renrelorDefault.backColorCancel,
        Color_Border_Disable = renrelorDefault.backColorOk,
    };
    /// <summary>
    /// DateStyle and TimmerStyle set identical values, using the OK colour for focused text.
    /// </summary>
    public static RenrelorObject DateStyle = new RenrelorObject()
    {
        Height = renrelorDefault.heightRequest,
        FontSize = renrelorDefault.fontSize,
        FontFamily = renrelorDefault.fontFamily,
        TextColor = renrelorDefault.textColorChinh,
        TextColor_Focus = renrelorDefault.backColorOk,
        BackGroundColorDefault = renrelorDefault.defaultBackgroundColor,
    };
    public static RenrelorObject TimmerStyle = new RenrelorObject()
    {
        Height = renrelorDefault.heightRequest,
        FontSize = renrelorDefault.fontSize,
        FontFamily = renrelorDefault.fontFamily,
        TextColor = renrelorDefault.textColorChinh,
        TextColor_Focus = renrelorDefault.backColorOk,
        BackGroundColorDefault = renrelorDefault.defaultBackgroundColor,
    };
    /// <summary>
    /// Matches DateStyle except for an inner padding of 5.
    /// </summary>
    public static RenrelorObject GridViewStyle = new RenrelorObject()
    {
        Height = renrelorDefault.heightRequest,
        FontSize = renrelorDefault.fontSize,
        FontFamily = renrelorDefault.fontFamily,
        TextColor = renrelorDefault.textColorChinh,
        TextColor_Focus = renrelorDefault.backColorOk,
        BackGroundColorDefault = renrelorDefault.defaultBackgroundColor,
        Padding = 5,
    };

    /// <summary>
    /// Nothing in this class calls it, so startup code must call it before Syncfusion controls are
    /// created.
    /// </summary>
    public static void license()
    {
        SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
    }
    /// <summary>
    /// Returns an empty string when no server address is stored; otherwise it keeps the scheme,
    /// host and any port and drops the path, query and fragment.
    /// </summary>
    public static string domainServer()
    {
        if (string.IsNullOrEmpty(user.ServerName))
        {
            return "";
        }
        else
        {
            // The Uri constructor throws UriFormatException for a relative or malformed address,
            // so ServerName must hold an absolute URI.
            var uri = new System.Uri(user.ServerName);
            return uri.GetLeftPart(System.UriPartial.Authority);
        }
    }
}
/// <summary>
/// Colours of the forms that build their view in code.
/// </summary>
public static class renrelorColor
{
    /// <summary>
    /// The integer overload takes channels from 0 to 255, so three equal values of 244 give a
    /// neutral light grey close to white.
    /// </summary>
    public static Xamarin.Forms.Color RenrelorFormBackgroundColor = Xamarin.Forms.Color.FromRgb(244, 244, 244);
}
