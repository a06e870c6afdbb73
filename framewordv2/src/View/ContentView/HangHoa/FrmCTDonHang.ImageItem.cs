/*
 * Builds a fixed 60 by 60 tile that shows an image from the binding context's "Url" entry, with an
 * icon layered beneath it in one grid cell, inside a clipped grey frame wrapped in a stack layout.
 */
using Syncfusion.XForms.ProgressBar;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.HangHoa
{ 
    public partial class FrmCTDonHang : RenrelorForm
    { 
        private Xamarin.Forms.View CreateImageItem()
        {
            var icon = new RenrelorIcon();
            icon.SetValue(RenrelorIcon.IconProperty, "e43e");
            icon.VerticalOptions = LayoutOptions.Center;
            icon.HorizontalOptions = LayoutOptions.Center;
            icon.FontFamily = "MaterialIconsRound-Regular";

            var image = new RenrelorButtonImage();
            // The path "[Url]" goes through an indexer, so the binding context must offer an
            // indexer that takes the key "Url".
            image.SetBinding(RenrelorButtonImage.strSourceProperty, new Binding("[Url]"));
            // A disabled button does not react to taps, so the tile is display only.
            image.IsEnabled = false;
            image.CornerRadius = 8;
            image.Aspect = Aspect.AspectFill;
            image.VerticalOptions = LayoutOptions.FillAndExpand;
            image.HorizontalOptions = LayoutOptions.FillAndExpand;
            image.BackgroundColor = Color.Transparent;

            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Both views share the grid's single cell, and later children draw above earlier ones,
            // so the image covers the icon.
            grid.Children.Add(icon);
            grid.Children.Add(image);

            var frame = new RenrelorFram
            {
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                WidthRequest = 60,
                HeightRequest = 60,
                BackgroundColor = Color.FromHex("#EAEAEA"),
                Content = grid
            };

            var stack = new StackLayout();
            stack.Children.Add(frame);
            return stack;
        }
    }
}
