// Stand-in for Syncfusion's SfBarcode (assembly Syncfusion.SfBarcode.XForms): keeps the text it
// encodes for the host to print.
using Xamarin.Forms;

namespace Syncfusion.SfBarcode.XForms
{
    public enum BarcodeSymbolType { QRCode, Code128 }
    public enum QRInputMode { Numeric, AlphaNumeric, Binary }
    public enum QRVersion { Auto, Version01 }

    public class SymbologySettings : BindableObject { }

    public class QRBarcodeSettings : SymbologySettings
    {
        public QRInputMode InputMode { get; set; }
        public QRVersion Version { get; set; }
        public float XDimension { get; set; }
    }

    /// <summary>
    /// Nothing here draws bars from Text, unlike Syncfusion's control, which renders the barcode.
    /// </summary>
    public class SfBarcode : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SfBarcode), null);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public BarcodeSymbolType Symbology { get; set; }
        public bool ShowText { get; set; }
        public double TextGapHeight { get; set; }
        public Color DarkBarColor { get; set; }
        public SymbologySettings SymbologySettings { get; set; }
    }
}
