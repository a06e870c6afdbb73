/*
 * Builds in code the two card layouts for one booking: a header card that sums up the booking's
 * totals and one card for each ticket. Both fill grids and stack layouts with labels, and every
 * binding uses an indexer path such as "[Ma_ve]", so each bound item must expose those keys. Three
 * small static label factories (fixed caption, bound caption, bold right-aligned value) serve both
 * builders. The header comes from a DataTemplate that is turned into content at once. The ticket
 * card wires its links and buttons to the form's V_ handlers.
 */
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
            // The factory runs each time content is created, so every call yields a new grid and
            // frame and no views are shared between cards.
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

                // Children.Add takes the column before the row, so captions go in column 0 and
                // values in column 1 of the same row.
                grid.Children.Add(CaptionLabel("Mã đặt chỗ"), 0, 0);
                grid.Children.Add(ValueLabel("[Ma_Dat_Cho]", null, false, null), 1, 0);

                grid.Children.Add(CaptionLabel("Tổng số vé"), 0, 1);
                grid.Children.Add(ValueLabel("[StrSL_Ve]", null, false, null), 1, 1);

                // These two captions are bound rather than fixed text, so the discount and penalty
                // captions can change per booking.
                grid.Children.Add(BoundCaptionLabel("[Caption_Tong_GG]"), 0, 2);
                grid.Children.Add(ValueLabel("[StrT_Khuyen_Mai]", null, true, null), 1, 2);

                grid.Children.Add(BoundCaptionLabel("[Caption_GT_Phat]"), 0, 3);
                // The penalty value takes its text colour from the item, while its caption comes
                // from "[Caption_GT_Phat]" above.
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
                // Children.Add without a position reads the attached Row and ColumnSpan values, so
                // they are set before the add. Without SetRow the line would land in row 0.
                Grid.SetColumnSpan(line, 2);
                Grid.SetRow(line, 6);
                grid.Children.Add(line);

                grid.Children.Add(CaptionLabel("Còn lại"), 0, 7);
                // Only the remaining balance gets an explicit size of 14; the other values keep
                // the label's default size.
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

        /// <summary>
        /// Each call builds a new template and creates one frame from it, so every caller gets its
        /// own header view.
        /// </summary>
        private object LoadHeaderTemplate() => CreateTongTienTemplate().CreateContent();

        /// <summary>
        /// One ticket card: code, status, route, time, seat, vehicle, prices (promotion and points
        /// links), pickup and drop-off, the "exchanged" stamp, the QR code of the ticket and its row
        /// buttons.
        /// </summary>
        private object LoadItemTemplate()
        {
            // No column definitions are declared; the columns come from the positions that Field
            // and the later adds use (0 and 1).
            var grid = new Grid { RowSpacing = 8, Padding = new Thickness(12, 8, 12, 8) };
            // Places a small labelPhu caption above the value in a StackLayout and puts that pair
            // in the captured outer grid at the given cell.
            void Field(string caption, Xamarin.Forms.View value, int column, int row)
            {
                var cell = new StackLayout { Spacing = 4 };
                cell.Children.Add(new RenrelorLabel { Text = caption, renrelorLabeType = RenrelorLabeType.labelPhu });
                cell.Children.Add(value);
                grid.Children.Add(cell, column, row);
            }
            Field("Mã vé", BoundCaptionLabel("[Ma_ve]"), 0, 0);
            Field("Trạng thái", ValueLabel("[Trang_thai]", "[ForeColor_Trang_Thai]", false, null), 1, 0);
            Field("Tuyến", BoundCaptionLabel("[Ten_tuyen]"), 0, 1);
            Field("Thời gian", BoundCaptionLabel("[StrNgay]"), 1, 1);
            // The plate and the vehicle class sit side by side in one cell under a single caption.
            var xe = new StackLayout { Orientation = StackOrientation.Horizontal };
            xe.Children.Add(ValueLabel("[Ma_Xe]", "[ForeColor_Xe]", false, null));
            xe.Children.Add(BoundCaptionLabel("[Ten_SP]"));
            Field("Biển số/Hạng xe", xe, 0, 2);
            Field("Số ghế/giường", ValueLabel("[Ten_ViTri]", null, false, null), 1, 2);

            var prices = new Grid();
            // Maps two logical columns onto four grid columns: the caption goes to column*2 and
            // the value to column*2+1. For example, column 1, row 2 fills grid columns 2 and 3 of
            // row 2. When a hex colour is given it is set as fixed text colour; no colour binding
            // exists because ValueLabel gets a null colour path.
            void Price(Xamarin.Forms.View caption, string valuePath, int column, int row, string color = null)
            {
                prices.Children.Add(caption, column * 2, row);
                var value = ValueLabel(valuePath, null, false, null);
                if (color != null)
                    value.TextColor = Color.FromHex(color);
                prices.Children.Add(value, column * 2 + 1, row);
            }
            // Builds an underlined, clickable label whose IsEnabled follows the item's bound flag,
            // so the click handler can only fire when that flag allows it.
            RenrelorLabel Link(string text, string enabledPath, RenrelorLabel.ClickedEvent clicked)
            {
                var link = new RenrelorLabel { Text = text, renrelorLabeType = RenrelorLabeType.labelHighLine, TextDecorations = TextDecorations.Underline, ActivClick = true };
                link.SetBinding(IsEnabledProperty, enabledPath);
                link.Clicked += clicked;
                return link;
            }
            Price(CaptionLabel("Giá vé"), "[strGia_Ve]", 0, 0);
            Price(CaptionLabel("Giảm giá"), "[StrGiam_Gia]", 0, 1);
            // The promotion and points captions are links; their values still use the plain
            // right-aligned value label.
            Price(Link("Khuyến mại", "[Is_Khuyen_Mai]", V_KhuyenMai), "[StrKhuyen_Mai]", 0, 2);
            Price(Link("Đổi điểm:", "[Is_Doi_Diem]", V_DoiDiem), "[StrDoi_Diem]", 0, 3);
            Price(BoundCaptionLabel("[Caption_GT_Phat]"), "[StrGT_Phat]", 1, 0);
            Price(CaptionLabel("Thành tiền"), "[StrThanh_Tien]", 1, 1);
            // Paid and remaining share one fixed colour instead of a per-item colour binding.
            Price(CaptionLabel("Đã TT:"), "[StrDa_TT]", 1, 2, "#EF4123");
            Price(CaptionLabel("Còn lại:"), "[StrCon_Lai]", 1, 3, "#EF4123");
            // The price grid goes in row 3 of the outer grid and spans both outer columns.
            grid.Children.Add(prices, 0, 3);
            Grid.SetColumnSpan(prices, 2);

            var places = new StackLayout { Padding = new Thickness(12, 4, 0, 12) };
            // The pickup place, departure time, arrival time and drop-off place are stacked top to
            // bottom in this array order.
            foreach (var path in new[] { "[Ten_DD_TC_Di]", "[Gio_di]", "[Gio_den]", "[Ten_DD_TC_Den]" })
                places.Children.Add(BoundCaptionLabel(path));
            var stamp = new Image { Source = "stampe.png", HeightRequest = 24, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.End };
            // The stamp image is shown only when the item's "[Da_Doi_Ve]" value is true.
            stamp.SetBinding(IsVisibleProperty, "[Da_Doi_Ve]");
            places.Children.Add(stamp);
            var qr = new Syncfusion.SfBarcode.XForms.SfBarcode { ShowText = false, Symbology = Syncfusion.SfBarcode.XForms.BarcodeSymbolType.QRCode, WidthRequest = 100, HeightRequest = 100 };
            // The QR code encodes the same ticket code that the first field shows, with its text
            // hidden under the symbol.
            qr.SetBinding(Syncfusion.SfBarcode.XForms.SfBarcode.TextProperty, "[Ma_ve]");
            places.Children.Add(qr);

            var buttons = new StackLayout { Padding = new Thickness(16, 0, 16, 16), Orientation = StackOrientation.Horizontal };
            // Each button adds itself to the row, shows only when its bound flag is true, and
            // expands to share the row width with the other visible buttons.
            RenrelorButton Button(string text, string visiblePath, System.EventHandler<System.EventArgs> clicked)
            {
                var button = new RenrelorButton { Text = text, FontSize = 12, HeightRequest = 36, HorizontalOptions = LayoutOptions.FillAndExpand };
                button.SetBinding(IsVisibleProperty, visiblePath);
                button.Clicked += clicked;
                buttons.Children.Add(button);
                return button;
            }
            Button("Hủy vé", "[HuyVe]", V_HoanTien);
            Button("Đổi vé", "[DoiVe]", V_DoiVe);
            Button("Thanh toán", "[ThanhToan]", V_ThanhToan_MotVe);
            Button("Vị trí xe", "[ViTriXe]", V_ViTriXe);
            Button("Đánh giá chuyến đi", "[DanhGia]", V_DanhGia);

            // Zero spacing together with the frame's zero padding leaves the inner paddings of the
            // grid, places and buttons as the only gaps inside the card.
            var card = new StackLayout { Spacing = 0 };
            card.Children.Add(grid);
            card.Children.Add(places);
            card.Children.Add(buttons);
            var frame = new RenrelorFram { Padding = 0, Content = card };
            frame.SetBinding(Frame.BorderColorProperty, "[BorderColor]");
            // Both the border and the background colour come from the item, so each ticket card
            // can be tinted on its own.
            frame.SetBinding(BackgroundColorProperty, "[BackColor]");
            return frame;
        }

        /// <summary>
        /// A fixed-text label with the default label type, used where the caption never changes.
        /// </summary>
        private static RenrelorLabel CaptionLabel(string text)
        {
            return new RenrelorLabel { Text = text };
        }

        /// <summary>
        /// The text comes only from the binding path, so the label is empty until the binding
        /// context supplies that key.
        /// </summary>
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
