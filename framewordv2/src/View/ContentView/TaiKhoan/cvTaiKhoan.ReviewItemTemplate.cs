/*
 * Builds, in code, the view for one review entry in a list on cvTaiKhoan: a card with a title and
 * date row, an optional star rating, a type label, the note text, staff tags, topic tags, a row of
 * up to five images and a closing date. Every shown value and many visibility flags come from
 * bindings whose paths are string-key indexers, so each item's binding context must answer those
 * keys. The tag factories share one label style and one frame style. Image taps go to handlers on
 * root, which must be set before LoadDataTemplate runs.
 */
#pragma warning disable CS8669 //Thêm này để remove cảnh báo Nullable

using Syncfusion.SfRating.XForms;
using Xamarin.Forms;

namespace framewordv2.View.ContentView.TaiKhoan
{
    public partial class cvTaiKhoan : RenrelorContentView
    {
        private sealed partial class ReviewItemTemplateLoader
        {
            /// <summary>
            /// LoadDataTemplate reads the five image click handlers from root, so a null root
            /// throws when the template is built.
            /// </summary>
            internal cvTaiKhoan root;
            internal object[] parentValues;

            /// <summary>
            /// Each call creates a new element tree, so no view is shared between list rows. The
            /// bindings set no Source, so they resolve against the binding context the list gives
            /// the returned card and pass down to its children.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var card = new RenrelorFram
                {
                    CornerRadius = 8f,
                    Padding = new Thickness(12),
                    Margin = new Thickness(0, 0, 0, 8),
                    BackgroundColor = Color.White
                };

                var content = new StackLayout { Spacing = 8 };

                var header = new StackLayout { Spacing = 4 };

                var titleRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                // titleHolder expands over the free width, which pushes lblNgayCt to the right end
                // of the row.
                var titleHolder = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
                var lblTuyen = new RenrelorLabel();
                lblTuyen.SetBinding(Label.TextProperty, new Binding("[Ten_Tuyen]"));
                // When is_Tuyen is false the route label is hidden, and only the date stays in the
                // row.
                lblTuyen.SetBinding(VisualElement.IsVisibleProperty, new Binding("[is_Tuyen]"));
                lblTuyen.FontFamily = "VNP_Bold";
                titleHolder.Children.Add(lblTuyen);
                titleRow.Children.Add(titleHolder);
                var lblNgayCt = new RenrelorLabel();
                lblNgayCt.SetBinding(Label.TextProperty, new Binding("[strNgay_ct]"));
                lblNgayCt.HorizontalOptions = LayoutOptions.End;
                titleRow.Children.Add(lblNgayCt);
                header.Children.Add(titleRow);

                var ratingRow = new StackLayout();
                // Visibility is bound on the wrapper, so the rating and its space vanish together.
                ratingRow.SetBinding(VisualElement.IsVisibleProperty, new Binding("[Visible_Sao]"));
                var rating = new SfRating();
                rating.SetBinding(SfRating.ValueProperty, new Binding("[so_sao]"));
                rating.HorizontalOptions = LayoutOptions.Start;
                rating.ItemSize = 14;
                // Both strokes are transparent, so stars are drawn only by their fill: rated stars
                // use the first fill and unrated ones the second. With so_sao at 3, the first
                // three stars are filled.
                rating.RatingSettings = new SfRatingSettings
                {
                    RatedFill = Color.FromHex("#D75300"),
                    RatedStroke = Color.Transparent,
                    UnRatedStroke = Color.Transparent,
                    UnRatedFill = Color.FromHex("#DCDCDC")
                };
                ratingRow.Children.Add(rating);
                header.Children.Add(ratingRow);

                var lblLoai = new RenrelorLabel();
                lblLoai.SetBinding(Label.TextProperty, new Binding("[Ten_loai]"));
                lblLoai.HeightRequest = 20;
                lblLoai.renrelorLabeType = RenrelorLabeType.labelPhu;
                lblLoai.SetBinding(VisualElement.IsVisibleProperty, new Binding("[ShowTenLoai]"));
                header.Children.Add(lblLoai);
                content.Children.Add(header);

                var lblGhiChu = new RenrelorLabel();
                lblGhiChu.SetBinding(Label.TextProperty, new Binding("[Ghi_Chu]"));
                // Long notes wrap onto more lines instead of being cut off.
                lblGhiChu.LineBreakMode = LineBreakMode.WordWrap;
                content.Children.Add(lblGhiChu);

                var staffRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                // The whole staff row hides on one Visible flag. Its four tags have no visibility
                // binding of their own, so an empty value still shows as an empty tag.
                staffRow.SetBinding(VisualElement.IsVisibleProperty, new Binding("[Visible]"));
                staffRow.Children.Add(CreateInfoTag("[strLai_Xe]"));
                staffRow.Children.Add(CreateInfoTag("[strTiep_Vien]"));
                staffRow.Children.Add(CreateInfoTag("[strKy_thuat]"));
                staffRow.Children.Add(CreateInfoTag("[strTrung_Chuyen]"));
                content.Children.Add(staffRow);

                // Unlike the staff tags, topic tags show fixed captions, and each one hides on its
                // own flag, so only the topics flagged for the item appear.
                var topicRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                topicRow.Children.Add(CreateTopicTag("Quầy Vé", "[Quay_ve]", 4f));
                topicRow.Children.Add(CreateTopicTag("Trung chuyển", "[Trung_chuyen]", 4f));
                topicRow.Children.Add(CreateTopicTag("Phòng VIP", "[Phong_VIP]", 4f));
                topicRow.Children.Add(CreateTopicTag("Phương tiện", "[Phuong_tien]", 4f));
                topicRow.Children.Add(CreateTopicTag("Tổ lái", "[To_Lai]", 4f));
                // This last tag uses a corner radius of 3 rather than 4.
                topicRow.Children.Add(CreateTopicTag("Khác", "[Khac]", 3f));
                content.Children.Add(topicRow);

                // Only one row of height 62 is defined and no column definitions; cells are placed
                // by the column index each one sets, 0 to 4.
                var imageGrid = new Grid
                {
                    RowDefinitions = new RowDefinitionCollection { new RowDefinition { Height = 62 } }
                };
                // The whole grid hides on Visible_All_Image, and each cell also has its own flag.
                imageGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("[Visible_All_Image]"));
                imageGrid.Children.Add(CreateImageCell(0, "[Visible_Image1]", "[Url_Name1]", Aspect.AspectFill, root.RenrelorImage_Clicked1));
                imageGrid.Children.Add(CreateImageCell(1, "[Visible_Image2]", "[Url_Name2]", Aspect.AspectFill, root.RenrelorImage_Clicked2));
                // The first two images fill and crop their frame, while the last three are scaled
                // to fit whole inside it.
                imageGrid.Children.Add(CreateImageCell(2, "[Visible_Image3]", "[Url_Name3]", Aspect.AspectFit, root.RenrelorImage_Clicked3));
                imageGrid.Children.Add(CreateImageCell(3, "[Visible_Image4]", "[Url_Name4]", Aspect.AspectFit, root.RenrelorImage_Clicked4));
                imageGrid.Children.Add(CreateImageCell(4, "[Visible_Image5]", "[Url_Name5]", Aspect.AspectFit, root.RenrelorImage_Clicked5));
                content.Children.Add(imageGrid);

                var lblNgay = new RenrelorLabel();
                lblNgay.SetBinding(Label.TextProperty, new Binding("[strNgay]"));
                lblNgay.renrelorLabeType = RenrelorLabeType.labelPhu;
                // EndAndExpand right-aligns the closing date at the bottom of the card.
                lblNgay.HorizontalOptions = LayoutOptions.EndAndExpand;
                content.Children.Add(lblNgay);

                card.Content = content;
                return card;
            }

            /// <summary>
            /// These settings are shared by staff and topic tags, so a style change here affects
            /// both rows.
            /// </summary>
            private static RenrelorLabel CreateTagLabel()
            {
                var label = new RenrelorLabel();
                label.VerticalTextAlignment = TextAlignment.Center;
                label.renrelorLabeType = RenrelorLabeType.labelPhu;
                label.FontSize = 10;
                label.HorizontalOptions = LayoutOptions.FillAndExpand;
                label.VerticalOptions = LayoutOptions.FillAndExpand;
                return label;
            }

            /// <summary>
            /// Every tag gets the same background and padding of 4. Only the corner radius comes
            /// from the caller.
            /// </summary>
            private static RenrelorFram CreateTagFrame(RenrelorLabel label, float cornerRadius)
            {
                return new RenrelorFram
                {
                    BackgroundColor = Color.FromHex("#E4E3E3"),
                    Padding = new Thickness(4),
                    CornerRadius = cornerRadius,
                    Content = label
                };
            }

            /// <summary>
            /// The tag's text is bound, and the frame stays visible whatever the value is.
            /// </summary>
            private static RenrelorFram CreateInfoTag(string textPath)
            {
                var label = CreateTagLabel();
                label.SetBinding(Label.TextProperty, new Binding(textPath));
                return CreateTagFrame(label, 4f);
            }

            private static RenrelorFram CreateTopicTag(string text, string visiblePath, float cornerRadius)
            {
                var label = CreateTagLabel();
                label.Text = text;
                var frame = CreateTagFrame(label, cornerRadius);
                // Visibility is bound on the frame rather than the label, so the background and
                // padding disappear with the caption.
                frame.SetBinding(VisualElement.IsVisibleProperty, new Binding(visiblePath));
                return frame;
            }

            private static RenrelorFram CreateImageCell(int column, string visiblePath, string sourcePath, Aspect aspect, RenrelorImage.ClickedEvent clicked)
            {
                var frame = new RenrelorFram
                {
                    Padding = new Thickness(0),
                    IsClippedToBounds = true
                };
                // Setting the column on the frame, not the image, places the whole cell in the
                // image grid.
                Grid.SetColumn(frame, column);
                frame.SetBinding(VisualElement.IsVisibleProperty, new Binding(visiblePath));

                var image = new RenrelorImage();
                image.SetBinding(Image.SourceProperty, new Binding(sourcePath));
                image.Aspect = aspect;
                image.ActivClick = true;
                // Every row built from this template subscribes the same root handler for this
                // column, so one handler receives taps from all rows.
                image.Clicked += clicked;

                frame.Content = image;
                return frame;
            }
        }
    }
}
