/*
 * Builds the order detail screen in code: a scrolling stack holding the header and fees, goods
 * images and notes, sender and recipient, and tracking steps, with action buttons fixed below.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.ProgressBar;
namespace framewordv2.View.ContentView.HangHoa
{
    public partial class FrmCTDonHang : RenrelorForm
    {
        RenrelorLabel cmdcopy;
        /// <summary>
        /// Holds both the description caption and its bound text, so hiding this stack hides the
        /// two together.
        /// </summary>
        StackLayout stackMoTa;
        RenrelorListView listImage;
        SfStepProgressBar stepProgress;
        /// <summary>
        /// Both buttons are created with IsVisible false.
        /// </summary>
        RenrelorButton cmdHuy, cmdDanhGia;

        /// <summary>
        /// Text bindings use indexer paths like "[Ma_DH]", so the binding context must support
        /// string indexing.
        /// </summary>
        private void InitializeComponent()
        {
            var pageColor = Color.FromRgb(244, 244, 244);
            var captionColor = Color.FromRgb(136, 136, 136);
            var linkColor = Color.FromRgb(41, 144, 239);
            var cancelColor = Color.FromRgb(239, 65, 35);

            RenrelorLabel Caption(string text, bool bold = false)
            {
                var label = new RenrelorLabel { Text = text, TextColor = captionColor, FontSize = 12 };
                if (bold)
                    label.FontFamily = "VNP_Bold";
                return label;
            }

            RenrelorLabel Value(string path, double fontSize = 12, bool bold = true, string colorPath = null)
            {
                var label = new RenrelorLabel { FontSize = fontSize, HorizontalOptions = LayoutOptions.End, HorizontalTextAlignment = TextAlignment.End };
                if (bold)
                    label.FontFamily = "VNP_Bold";
                label.SetBinding(Label.TextProperty, path);
                if (colorPath != null)
                    label.SetBinding(Label.TextColorProperty, colorPath);
                return label;
            }

            RenrelorLabel Party(string path, string format, bool bold)
            {
                var label = new RenrelorLabel { LineBreakMode = LineBreakMode.WordWrap, VerticalOptions = LayoutOptions.FillAndExpand };
                if (bold)
                    label.FontFamily = "VNP_Bold";
                else
                    label.FontSize = 12;
                label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: format));
                return label;
            }

            var rootStack = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = pageColor, Spacing = 0 };
            var scroll = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, VerticalScrollBarVisibility = ScrollBarVisibility.Never };
            var contentStack = new StackLayout { BackgroundColor = pageColor, Spacing = 8 };

            // Order header and fees
            var orderStack = new StackLayout { BackgroundColor = Color.White };

            var headerGrid = new Grid { Padding = new Thickness(16) };
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var orderCode = new RenrelorLabel { FontFamily = "VNP_Bold", HorizontalOptions = LayoutOptions.FillAndExpand };
            orderCode.SetBinding(Label.TextProperty, new Binding("[Ma_DH]", stringFormat: "Mã đơn hàng: {0}"));
            headerGrid.Children.Add(orderCode, 0, 0);

            var copyIcon = new RenrelorIcon { FontSize = 16, TextColor = linkColor };
            copyIcon.SetValue(RenrelorIcon.IconProperty, "e14d");
            cmdcopy = new RenrelorLabel { ActivClick = true, Text = "Sao chép", FontSize = 12, TextColor = linkColor, VerticalOptions = LayoutOptions.Center };
            cmdcopy.Clicked += cmdcopy_Clicked;
            var copyStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            copyStack.Children.Add(copyIcon);
            copyStack.Children.Add(cmdcopy);
            var copyFrame = new RenrelorFram
            {
                CornerRadius = 0,
                HorizontalOptions = LayoutOptions.End,
                Padding = new Thickness(0),
                BorderColor = Color.Transparent,
                Content = copyStack
            };
            headerGrid.Children.Add(copyFrame, 1, 0);

            headerGrid.Children.Add(Caption("Ngày gửi"), 0, 1);
            var sentTime = new RenrelorLabel { FontSize = 12 };
            sentTime.SetBinding(Label.TextProperty, "[TG_Gui]");
            headerGrid.Children.Add(sentTime, 1, 1);

            headerGrid.Children.Add(Caption("Trạng thái"), 0, 2);
            headerGrid.Children.Add(Value("[Ten_Post]", 12, false), 1, 2);
            orderStack.Children.Add(headerGrid);

            orderStack.Children.Add(new Line
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromRgb(220, 220, 220)
            });

            var detailStack = new StackLayout { Padding = new Thickness(16, 12, 16, 12) };

            var description = new RenrelorLabel { LineBreakMode = LineBreakMode.WordWrap };
            description.SetBinding(Label.TextProperty, "[Mo_Ta]");
            stackMoTa = new StackLayout();
            stackMoTa.Children.Add(Caption("Mô tả hàng", true));
            stackMoTa.Children.Add(description);
            detailStack.Children.Add(stackMoTa);

            var feeGrid = new Grid();
            feeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            feeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            feeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            feeGrid.Children.Add(Caption("Số kiện"), 0, 0);
            feeGrid.Children.Add(Value("[strSo_Kien]"), 1, 0);

            feeGrid.Children.Add(Caption("Cước vận chuyển"), 0, 1);
            feeGrid.Children.Add(Value("[strCuoc_VC]"), 1, 1);
            feeGrid.Children.Add(Value("[StrGuiTTCuoc_VC]", 10, false, "[BackColorGui_TT]"), 2, 1);

            feeGrid.Children.Add(Caption("Tiền thu hộ"), 0, 2);
            feeGrid.Children.Add(Value("[strTien_ThuHo]"), 1, 2);

            feeGrid.Children.Add(Caption("Phí thu hộ"), 0, 3);
            feeGrid.Children.Add(Value("[strCuoc_ThuHo]"), 1, 3);
            feeGrid.Children.Add(Value("[StrGuiTTCuoc_ThuHo]", 10, false, "[BackColorGuiTTCuoc_ThuHo]"), 2, 3);

            feeGrid.Children.Add(Caption("Phí giao nhận"), 0, 4);
            feeGrid.Children.Add(Value("[strCuoc_Ship_Nhan]"), 1, 4);
            feeGrid.Children.Add(Value("[StrGuiTTCuoc_Ship_Nhan]", 10, false, "[BackColorGuiTTCuoc_Ship_Nhan]"), 2, 4);

            feeGrid.Children.Add(Caption("Phí giao trả"), 0, 5);
            feeGrid.Children.Add(Value("[strCuoc_Ship_Tra]"), 1, 5);
            feeGrid.Children.Add(Value("[StrGuiTTCuoc_Ship_Tra]", 10, false, "[BackColorGuiTTCuoc_Ship_Tra]"), 2, 5);

            feeGrid.Children.Add(Caption("Tổng chi phí"), 0, 6);
            feeGrid.Children.Add(Value("[strT_TT]", 12, true, "[Color_T_TT]"), 1, 6);

            feeGrid.Children.Add(Caption("Đã thanh toán"), 0, 7);
            feeGrid.Children.Add(Value("[strDa_TT]", 12, true, "[Color_Da_TT]"), 1, 7);

            detailStack.Children.Add(feeGrid);
            orderStack.Children.Add(detailStack);
            contentStack.Children.Add(orderStack);

            // Goods information
            var infoStack = new StackLayout { BackgroundColor = Color.White, Padding = new Thickness(16) };

            var infoHeaderGrid = new Grid();
            infoHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            infoHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var infoTitle = new LabelText { Text = "Thông tin hàng hóa", FontFamily = "VNP_Bold" };
            infoHeaderGrid.Children.Add(infoTitle, 0, 0);
            var infoIcon = new RenrelorIcon { VerticalTextAlignment = TextAlignment.Center, ActivClick = true };
            infoIcon.SetValue(RenrelorIcon.IconProperty, "e88e");
            infoIcon.Clicked += V_InfoHH;
            infoHeaderGrid.Children.Add(infoIcon, 1, 0);
            infoStack.Children.Add(infoHeaderGrid);

            var imageGrid = new Grid();
            listImage = new RenrelorListView
            {
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple,
                HeightRequest = 60,
                HorizontalOptions = LayoutOptions.Center,
                ItemSize = 60,
                ItemSpacing = new Thickness(0, 0, 8, 0),
                Margin = new Thickness(0, 0, -8, 0),
                AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.Height,
                ColumnCount = 5
            };
            listImage.ItemTemplate = new DataTemplate(CreateImageItem);
            imageGrid.Children.Add(listImage);
            infoStack.Children.Add(imageGrid);

            infoStack.Children.Add(Caption("Ghi chú", true));
            var note = new RenrelorLabel { LineBreakMode = LineBreakMode.WordWrap };
            note.SetBinding(Label.TextProperty, "[Ghi_chu]");
            infoStack.Children.Add(note);
            contentStack.Children.Add(infoStack);

            // Sender and recipient
            var partyGrid = new Grid { Padding = new Thickness(16), BackgroundColor = Color.White };
            partyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            partyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            partyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            partyGrid.Children.Add(Party("[Nguoi_Gui]", "Người gửi: {0}", true), 0, 0);
            partyGrid.Children.Add(Party("[DT_Gui]", "SĐT: {0}", false), 0, 1);
            partyGrid.Children.Add(Party("[Dia_Chi_Gui]", "Địa chỉ: {0}", false), 0, 2);
            partyGrid.Children.Add(Party("[Nguoi_Nhan]", "Người nhận: {0}", true), 1, 0);
            partyGrid.Children.Add(Party("[DT_Nhan]", "SĐT: {0}", false), 1, 1);
            partyGrid.Children.Add(Party("[Dia_Chi_Nhan]", "Địa chỉ: {0}", false), 1, 2);
            contentStack.Children.Add(partyGrid);

            // Tracking steps
            var progressStack = new StackLayout { BackgroundColor = Color.White, Padding = new Thickness(16) };
            stepProgress = new SfStepProgressBar
            {
                TitleAlignment = StepTitleAlignment.Start,
                BackgroundColor = Color.White,
                TitleSpace = 10,
                Orientation = StepOrientation.Vertical
            };
            progressStack.Children.Add(stepProgress);
            contentStack.Children.Add(progressStack);

            scroll.Content = contentStack;
            rootStack.Children.Add(scroll);

            // Action buttons
            var buttonStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.End,
                Padding = Device.RuntimePlatform == Device.iOS
                    ? new Thickness(16, 0, 16, 16)
                    : Device.RuntimePlatform == Device.Android
                        ? new Thickness(16, 0, 16, 8)
                        : default(Thickness)
            };
            cmdHuy = new RenrelorButton
            {
                Text = "Hủy đơn hàng",
                IsVisible = false,
                HeightRequest = 40,
                BorderWidth = 1,
                ButtonStyle = buttonStyle.renrelorButtonCancelOutline,
                TextColor = cancelColor,
                BorderColor = cancelColor,
                VerticalOptions = LayoutOptions.End
            };
            buttonStack.Children.Add(cmdHuy);
            cmdDanhGia = new RenrelorButton { Text = "Đánh giá", HeightRequest = 40, IsVisible = false };
            buttonStack.Children.Add(cmdDanhGia);
            rootStack.Children.Add(buttonStack);

            Content = rootStack;
        }
    }
}
