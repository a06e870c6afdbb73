/*
 * Builds the account screen in code: an orange header above a grid whose 150-unit top row holds
 * the profile and rank card, and whose lower row holds two tabs for account shortcuts and lists,
 * and for the user's reviews.
 */
namespace framewordv2.View.ContentView.TaiKhoan {
    using System.Collections.Generic;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
    using Syncfusion.ListView.XForms;
    using Syncfusion.XForms.ProgressBar;
    using Syncfusion.XForms.TabView;
    /// <summary>
    /// Account view: profile, membership rank, shortcuts, support and the user's trip reviews.
    /// </summary>
    public partial class cvTaiKhoan : RenrelorContentView 
    {
        StackLayout stackInfo;
        Image urmimage;
        RenrelorLabel Ten_KH, txtcomment, sl_ma_km, cmdDelete, cmdLogout;
        RenrelorFram cmdInfoDetail, cmdHang, cmdKM;
        RenrelorIcon iconInfoDetail, cmdFilter;
        SfLinearProgressBar progressPer;
        SfTabView TableMain;
        SfTabItem TabThongTin, TabDanhGia;
        ScrollView scrollInfo;
        Grid frmUser1, frmUser2;
        RenrelorListView DataInfoHSHV, DataSupport, lsDataDG;

        /// <summary>
        /// Each list's template loader gets parentValues: the template, its list, then every
        /// enclosing element up to this view, innermost first.
        /// </summary>
        private void InitializeComponent()
        {
            var rootLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Header
            var headerPadding = new OnPlatform<Thickness>();
            headerPadding.Platforms.Add(new On { Platform = new List<string> { Device.iOS }, Value = new Thickness(16, 40, 16, 8) });
            headerPadding.Platforms.Add(new On { Platform = new List<string> { Device.Android, Device.UWP }, Value = new Thickness(16, 12, 16, 12) });
            var headerLayout = new StackLayout
            {
                BackgroundColor = Color.FromHex("#D75300"),
                Padding = headerPadding
            };
            var titleLabel = new RenrelorLabel
            {
                Text = "Tài khoản",
                FontSize = 16,
                TextColor = Color.White,
                FontFamily = "VNP_Bold"
            };
            headerLayout.Children.Add(titleLabel);
            rootLayout.Children.Add(headerLayout);

            stackInfo = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var mainGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = 150 },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            // Profile
            var profileLayout = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(16, 8, 16, 8),
                Spacing = 12,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(profileLayout, 0);
            var userGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 48 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var avatarFrame = new RenrelorFram
            {
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                HeightRequest = 48,
                WidthRequest = 48,
                CornerRadius = 24
            };
            Grid.SetColumn(avatarFrame, 0);
            urmimage = new Image
            {
                Source = "ImgUser.png",
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            avatarFrame.Content = urmimage;
            userGrid.Children.Add(avatarFrame);

            var nameLayout = new StackLayout { VerticalOptions = LayoutOptions.Center };
            Grid.SetColumn(nameLayout, 1);
            Ten_KH = new RenrelorLabel
            {
                HeightRequest = 20,
                FontFamily = "VNP_Bold",
                VerticalTextAlignment = TextAlignment.End
            };
            nameLayout.Children.Add(Ten_KH);
            txtcomment = new RenrelorLabel
            {
                HeightRequest = 20,
                FontAttributes = FontAttributes.Italic,
                FontFamily = "VNP_Italic",
                renrelorLabeType = RenrelorLabeType.labelPhu,
                VerticalTextAlignment = TextAlignment.Start
            };
            nameLayout.Children.Add(txtcomment);
            userGrid.Children.Add(nameLayout);

            var detailLayout = new StackLayout { VerticalOptions = LayoutOptions.Center };
            Grid.SetColumn(detailLayout, 2);
            cmdInfoDetail = new RenrelorFram
            {
                HeightRequest = 28,
                WidthRequest = 28,
                Padding = new Thickness(0),
                BackgroundColor = Color.FromHex("#EAEAEA"),
                CornerRadius = 14,
                HorizontalOptions = LayoutOptions.Fill,
                ActivClick = true
            };
            var iconMargin = new OnPlatform<Thickness>();
            iconMargin.Platforms.Add(new On { Platform = new List<string> { Device.iOS }, Value = new Thickness(0, -3, 0, 0) });
            iconMargin.Platforms.Add(new On { Platform = new List<string> { Device.Android }, Value = new Thickness(0) });
            iconInfoDetail = new RenrelorIcon();
            iconInfoDetail.SetValue(RenrelorIcon.IconProperty, "e037");
            iconInfoDetail.FontSize = 20;
            iconInfoDetail.TextColor = Color.FromHex("#323232");
            iconInfoDetail.FontFamily = "MaterialIconsRound-Regular";
            iconInfoDetail.VerticalOptions = LayoutOptions.FillAndExpand;
            iconInfoDetail.VerticalTextAlignment = TextAlignment.Center;
            iconInfoDetail.HorizontalOptions = LayoutOptions.FillAndExpand;
            iconInfoDetail.HorizontalTextAlignment = TextAlignment.Center;
            iconInfoDetail.Margin = iconMargin;
            cmdInfoDetail.Content = iconInfoDetail;
            detailLayout.Children.Add(cmdInfoDetail);
            userGrid.Children.Add(detailLayout);
            profileLayout.Children.Add(userGrid);

            // Membership rank
            cmdHang = new RenrelorFram
            {
                BackgroundColor = Color.FromHex("#F4F4F4"),
                Padding = new Thickness(16, 8, 16, 8),
                ActivClick = true
            };
            var rankLayout = new StackLayout { Spacing = 4 };
            var rankNameLabel = new RenrelorLabel
            {
                FontFamily = "VNP_Medium",
                FontSize = 12
            };
            rankNameLabel.SetBinding(Label.TextProperty, "[Ten_Hang]");
            rankLayout.Children.Add(rankNameLabel);

            var rankGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                ColumnSpacing = 2
            };
            var pointLabel = new RenrelorLabel { FontSize = 12 };
            pointLabel.SetBinding(Label.TextProperty, "[StrDiem_XetHang]");
            pointLabel.SetBinding(Label.TextColorProperty, "[ForeColor_Diem_XetHang]");
            rankGrid.Children.Add(pointLabel);
            var rankNoteLabel = new RenrelorLabel { FontSize = 12 };
            Grid.SetColumn(rankNoteLabel, 1);
            rankNoteLabel.SetBinding(Label.TextProperty, "[Noi_dung]");
            rankNoteLabel.SetBinding(Label.TextColorProperty, "[ForeColor_Noi_Dung]");
            rankGrid.Children.Add(rankNoteLabel);
            rankLayout.Children.Add(rankGrid);

            progressPer = new SfLinearProgressBar
            {
                ProgressColor = Color.FromHex("#D75300"),
                BackgroundColor = Color.FromHex("#DCDCDC")
            };
            rankLayout.Children.Add(progressPer);
            cmdHang.Content = rankLayout;
            profileLayout.Children.Add(cmdHang);
            mainGrid.Children.Add(profileLayout);

            // Tabs
            var tabLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(tabLayout, 1);
            TableMain = new SfTabView
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                TabHeight = 40,
                EnableSwiping = false,
                TabHeaderBackgroundColor = Color.FromHex("#F4F4F4"),
                VisibleHeaderCount = 2,
                SelectionIndicatorSettings = new SelectionIndicatorSettings
                {
                    Position = SelectionIndicatorPosition.Bottom,
                    Color = Color.FromHex("#D75300")
                }
            };

            // Account info tab
            TabThongTin = new SfTabItem
            {
                Title = "Thông tin tài khoản",
                TitleFontColor = Color.FromHex("#AAAAAA"),
                SelectionColor = Color.FromHex("#323232")
            };
            scrollInfo = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var accountLayout = new StackLayout
            {
                Spacing = 4,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F4F4F4"),
                Padding = new Thickness(12)
            };

            var shortcutLayout = new StackLayout
            {
                Spacing = 4,
                VerticalOptions = LayoutOptions.Start
            };
            var shortcutGrid = new Grid
            {
                ColumnSpacing = 2,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            cmdKM = new RenrelorFram
            {
                ActivClick = true,
                Padding = new Thickness(10, 12, 10, 12),
                BackgroundColor = Color.White,
                CornerRadius = 8
            };
            Grid.SetColumn(cmdKM, 0);
            var promoLayout = new StackLayout { Spacing = 4 };
            var promoImage = new Image
            {
                Source = "percent.png",
                Aspect = Aspect.AspectFit,
                HeightRequest = 24,
                WidthRequest = 24,
                HorizontalOptions = LayoutOptions.Start
            };
            promoLayout.Children.Add(promoImage);
            sl_ma_km = new RenrelorLabel { MaxLines = 2 };
            promoLayout.Children.Add(sl_ma_km);
            cmdKM.Content = promoLayout;
            shortcutGrid.Children.Add(cmdKM);

            var newsFrame = new RenrelorFram
            {
                Padding = new Thickness(10, 12, 10, 12),
                BackgroundColor = Color.White,
                CornerRadius = 8,
                ActivClick = true
            };
            Grid.SetColumn(newsFrame, 1);
            newsFrame.Clicked += V_TinTuc;
            var newsLayout = new StackLayout { Spacing = 4 };
            var newsImage = new Image
            {
                Source = "newspaper.png",
                Aspect = Aspect.AspectFit,
                HeightRequest = 24,
                WidthRequest = 24,
                HorizontalOptions = LayoutOptions.Start
            };
            newsLayout.Children.Add(newsImage);
            var newsLabel = new RenrelorLabel
            {
                Text = "Tin tức SAO BẮC BUS",
                MaxLines = 2
            };
            newsLayout.Children.Add(newsLabel);
            newsFrame.Content = newsLayout;
            shortcutGrid.Children.Add(newsFrame);
            shortcutLayout.Children.Add(shortcutGrid);

            var categoryFrame = new RenrelorFram
            {
                VerticalOptions = LayoutOptions.End,
                Padding = new Thickness(12),
                BackgroundColor = Color.White
            };
            var categoryLayout = new StackLayout { Spacing = 8 };
            var categoryLabel = new RenrelorLabel
            {
                FontSize = 12,
                TextColor = Color.FromHex("#888888")
            };
            categoryLabel.SetBinding(Label.TextProperty, "[Ten_Loai1]");
            categoryLayout.Children.Add(categoryLabel);

            frmUser1 = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            DataInfoHSHV = new RenrelorListView
            {
                AutoFitMode = AutoFitMode.Height,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                ItemSpacing = new Thickness(0, 0, 0, 8),
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple
            };
            var infoTemplateLoader = new InfoItemTemplateLoader { root = this };
            var infoTemplate = new DataTemplate(infoTemplateLoader.LoadDataTemplate);
            infoTemplateLoader.parentValues = new object[]
            {
                infoTemplate, DataInfoHSHV, frmUser1, categoryLayout, categoryFrame, shortcutLayout, accountLayout,
                scrollInfo, TabThongTin, TableMain, tabLayout, mainGrid, stackInfo, rootLayout, this
            };
            DataInfoHSHV.ItemTemplate = infoTemplate;
            frmUser1.Children.Add(DataInfoHSHV);
            categoryLayout.Children.Add(frmUser1);
            categoryFrame.Content = categoryLayout;
            shortcutLayout.Children.Add(categoryFrame);
            accountLayout.Children.Add(shortcutLayout);

            var lowerLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 4
            };
            var supportFrame = new RenrelorFram
            {
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(12),
                BackgroundColor = Color.White
            };
            var supportLayout = new StackLayout { Spacing = 8 };
            var supportLabel = new RenrelorLabel
            {
                Text = "Hỗ trợ",
                FontSize = 12,
                TextColor = Color.FromHex("#888888")
            };
            supportLayout.Children.Add(supportLabel);

            frmUser2 = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            DataSupport = new RenrelorListView
            {
                AutoFitMode = AutoFitMode.Height,
                ItemSize = 200,
                IsScrollBarVisible = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ItemSpacing = new Thickness(0, 0, 0, 8),
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple,
                BackgroundColor = Color.White
            };
            var supportTemplateLoader = new SupportItemTemplateLoader { root = this };
            var supportTemplate = new DataTemplate(supportTemplateLoader.LoadDataTemplate);
            supportTemplateLoader.parentValues = new object[]
            {
                supportTemplate, DataSupport, frmUser2, supportLayout, supportFrame, lowerLayout, accountLayout,
                scrollInfo, TabThongTin, TableMain, tabLayout, mainGrid, stackInfo, rootLayout, this
            };
            DataSupport.ItemTemplate = supportTemplate;
            frmUser2.Children.Add(DataSupport);
            supportLayout.Children.Add(frmUser2);
            supportFrame.Content = supportLayout;
            lowerLayout.Children.Add(supportFrame);

            var actionLayout = new StackLayout { Spacing = 4 };

            var deleteFrame = new RenrelorFram
            {
                Padding = new Thickness(12, 8, 12, 8),
                BackgroundColor = Color.White,
                BorderColor = Color.Transparent
            };
            var deleteLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            var deleteIconFrame = new RenrelorFram
            {
                Padding = new Thickness(3),
                BackgroundColor = Color.FromHex("#FFF2F2"),
                BorderColor = Color.Transparent,
                CornerRadius = 4
            };
            var deleteIcon = new RenrelorIcon();
            deleteIcon.SetValue(RenrelorIcon.IconProperty, "e872");
            deleteIcon.FontSize = 18;
            deleteIcon.TextColor = Color.FromHex("#DA3C3C");
            deleteIconFrame.Content = deleteIcon;
            deleteLayout.Children.Add(deleteIconFrame);
            cmdDelete = new RenrelorLabel
            {
                Text = "Xóa tài khoản",
                ActivClick = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 12,
                TextColor = Color.FromHex("#DA3C3C")
            };
            deleteLayout.Children.Add(cmdDelete);
            deleteFrame.Content = deleteLayout;
            actionLayout.Children.Add(deleteFrame);

            var logoutFrame = new RenrelorFram
            {
                Padding = new Thickness(12, 8, 12, 8),
                BackgroundColor = Color.White,
                BorderColor = Color.Transparent
            };
            var logoutLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            var logoutIconFrame = new RenrelorFram
            {
                Padding = new Thickness(3),
                BackgroundColor = Color.FromHex("#FFF2F2"),
                BorderColor = Color.Transparent,
                CornerRadius = 4
            };
            var logoutIcon = new RenrelorIcon();
            logoutIcon.SetValue(RenrelorIcon.IconProperty, "e9ba");
            logoutIcon.FontSize = 18;
            logoutIcon.TextColor = Color.FromHex("#DA3C3C");
            logoutIconFrame.Content = logoutIcon;
            logoutLayout.Children.Add(logoutIconFrame);
            cmdLogout = new RenrelorLabel
            {
                Text = "Đăng xuất",
                ActivClick = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 12,
                TextColor = Color.FromHex("#DA3C3C")
            };
            logoutLayout.Children.Add(cmdLogout);
            logoutFrame.Content = logoutLayout;
            actionLayout.Children.Add(logoutFrame);
            lowerLayout.Children.Add(actionLayout);
            accountLayout.Children.Add(lowerLayout);

            scrollInfo.Content = accountLayout;
            TabThongTin.Content = scrollInfo;
            TableMain.Items.Add(TabThongTin);

            // Reviews tab
            TabDanhGia = new SfTabItem
            {
                Title = "Đánh giá của tôi",
                TitleFontColor = Color.FromHex("#AAAAAA"),
                SelectionColor = Color.FromHex("#323232")
            };
            var reviewLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F4F4F4"),
                Padding = new Thickness(16, 8, 16, 8)
            };
            var reviewHeaderGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 32 }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            var reviewFrame = new RenrelorFram
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(8),
                ActivClick = true
            };
            Grid.SetColumn(reviewFrame, 0);
            reviewFrame.Clicked += V_DanhGia;
            var reviewButtonGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = 24 }
                },
                ColumnSpacing = 4
            };
            var reviewIcon = new RenrelorIcon();
            Grid.SetColumn(reviewIcon, 0);
            reviewIcon.SetValue(RenrelorIcon.IconProperty, "e145");
            reviewIcon.FontSize = 20;
            reviewIcon.TextColor = Color.FromHex("#3CAE5C");
            reviewIcon.VerticalOptions = LayoutOptions.FillAndExpand;
            reviewIcon.VerticalTextAlignment = TextAlignment.Center;
            reviewButtonGrid.Children.Add(reviewIcon);
            var reviewLabel = new RenrelorLabel
            {
                Text = "Đánh giá chuyến đi của tôi",
                TextColor = Color.FromHex("#3CAE5C"),
                Margin = new Thickness(0, 0, 0, 2),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(reviewLabel, 1);
            reviewButtonGrid.Children.Add(reviewLabel);
            reviewFrame.Content = reviewButtonGrid;
            reviewHeaderGrid.Children.Add(reviewFrame);

            cmdFilter = new RenrelorIcon();
            Grid.SetColumn(cmdFilter, 1);
            cmdFilter.ActivClick = true;
            cmdFilter.SetValue(RenrelorIcon.IconProperty, "e152");
            cmdFilter.HorizontalOptions = LayoutOptions.Center;
            cmdFilter.VerticalTextAlignment = TextAlignment.Center;
            reviewHeaderGrid.Children.Add(cmdFilter);
            reviewLayout.Children.Add(reviewHeaderGrid);

            var reviewListLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            lsDataDG = new RenrelorListView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                AutoFitMode = AutoFitMode.DynamicHeight,
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.None,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F4F4F4"),
                SelectionBackgroundColor = Color.Transparent
            };
            var reviewTemplateLoader = new ReviewItemTemplateLoader { root = this };
            var reviewTemplate = new DataTemplate(reviewTemplateLoader.LoadDataTemplate);
            reviewTemplateLoader.parentValues = new object[]
            {
                reviewTemplate, lsDataDG, reviewListLayout, reviewLayout, TabDanhGia, TableMain,
                tabLayout, mainGrid, stackInfo, rootLayout, this
            };
            lsDataDG.ItemTemplate = reviewTemplate;
            reviewListLayout.Children.Add(lsDataDG);
            reviewLayout.Children.Add(reviewListLayout);
            TabDanhGia.Content = reviewLayout;
            TableMain.Items.Add(TabDanhGia);

            tabLayout.Children.Add(TableMain);
            mainGrid.Children.Add(tabLayout);
            stackInfo.Children.Add(mainGrid);
            rootLayout.Children.Add(stackInfo);
            Content = rootLayout;
        }
    }
}
