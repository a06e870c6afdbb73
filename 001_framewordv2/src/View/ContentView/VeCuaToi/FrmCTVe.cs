using Newtonsoft.Json;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.VeCuaToi
{
    public partial class FrmCTVe : RenrelorForm
    {
        /// <summary>
        /// Builds the summary card for one booking as a white frame holding a two-column grid of
        /// captions and right-aligned values. Every value comes from an indexer binding such as
        /// "[StrT_Con_Lai]", so the item's binding context must expose those keys.
        /// </summary>
        private static DataTemplate CreateTongTienTemplate()
        {
            return new DataTemplate(() =>
            {
                // Eight rows in a fixed order: six caption/value pairs, a 1-unit divider row at
                // index 6, then the remaining balance in row 7. Adding a row means shifting every
                // index after it.
                var grid = new Grid
                {
                    RowSpacing = 4,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = new GridLength(1) },
                        new RowDefinition { Height = GridLength.Auto }
                    }
                };

                grid.Children.Add(CaptionLabel("Mã đặt chỗ"), 0, 0);
                grid.Children.Add(ValueLabel("[Ma_Dat_Cho]", null, false, null), 1, 0);

                grid.Children.Add(CaptionLabel("Tổng số vé"), 0, 1);
                grid.Children.Add(ValueLabel("[StrSL_Ve]", null, false, null), 1, 1);

                // These two captions are bound rather than fixed text, so the discount and penalty
                // captions can change per booking.
                grid.Children.Add(BoundCaptionLabel("[Caption_Tong_GG]"), 0, 2);
                grid.Children.Add(ValueLabel("[StrT_Khuyen_Mai]", null, true, null), 1, 2);

                grid.Children.Add(BoundCaptionLabel("[Caption_GT_Phat]"), 0, 3);
                grid.Children.Add(ValueLabel("[StrT_GT_Phat]", "[Color_GT_Phat]", true, null), 1, 3);

                grid.Children.Add(CaptionLabel("Tổng thanh toán"), 0, 4);
                grid.Children.Add(ValueLabel("[StrT_Gia_Ve]", null, true, null), 1, 4);

                grid.Children.Add(CaptionLabel("Đã thanh toán"), 0, 5);
                grid.Children.Add(ValueLabel("[StrT_Da_TT]", "[Color_Da_TT]", false, null), 1, 5);

                // The line has no start or end points and is drawn only through its background
                // colour, which fills the 1-unit row across both columns.
                var line = new Line
                {
                    BackgroundColor = Color.FromHex("#EAEAEA"),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetColumnSpan(line, 2);
                Grid.SetRow(line, 6);
                grid.Children.Add(line);

                grid.Children.Add(CaptionLabel("Còn lại"), 0, 7);
                grid.Children.Add(ValueLabel("[StrT_Con_Lai]", "[Color_Con_Lai]", false, 14), 1, 7);

                var frame = new RenrelorFram
                {
                    BackgroundColor = Color.White,
                    Padding = new Thickness(12, 8, 12, 8),
                    Margin = new Thickness(0, 8, 0, 0)
                };
                // The border colour is bound per item, so each card's outline can differ.
                frame.SetBinding(Frame.BorderColorProperty, "[BorderColor]");
                frame.Content = grid;
                return frame;
            });
        }

        private static RenrelorLabel CaptionLabel(string text)
        {
            return new RenrelorLabel { Text = text };
        }

        private static RenrelorLabel BoundCaptionLabel(string textPath)
        {
            var label = new RenrelorLabel();
            label.SetBinding(Label.TextProperty, textPath);
            return label;
        }

        /// <summary>
        /// colorPath and fontSize are optional: null leaves the label's default colour or size.
        /// labelPhu switches to the labelPhu label type. Values are always bold and pushed to the
        /// right edge.
        /// </summary>
        private static RenrelorLabel ValueLabel(string textPath, string colorPath, bool labelPhu, double? fontSize)
        {
            var label = new RenrelorLabel();
            label.SetBinding(Label.TextProperty, textPath);
            if (colorPath != null)
                label.SetBinding(Label.TextColorProperty, colorPath);
            if (fontSize.HasValue)
                label.FontSize = fontSize.Value;
            label.FontFamily = "VNP_Bold";
            if (labelPhu)
                label.renrelorLabeType = RenrelorLabeType.labelPhu;
            label.HorizontalOptions = LayoutOptions.End;
            return label;
        }
    }
}
