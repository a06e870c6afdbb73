using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Shapes;
using Xamarin.Essentials;

using Syncfusion.XForms.TabView;
using Syncfusion.SfProgressBar.XForms;
using Syncfusion.SfBusyIndicator.XForms;

namespace framewordv2.View.ContentView.TaiKhoan
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cvTaiKhoan : RenrelorContentView
    {
        #region DECLARE
        private static int tabIndex = 0;
        /// <summary>
        /// Static, so this value is shared by every instance of the view and kept between visits to
        /// the screen.
        /// </summary>
        private static string ma_danh_gia = "";
        private static bool is_Load = true;
        #endregion

        #region INITIALIZE
        public cvTaiKhoan()
        {
            InitializeComponent();
            // Rows are built in code, not XAML; each item is read by indexer paths ("[Icon]",
            // "[Bar]", "[is_Visible]"), so the bound row object must expose those keys through an
            // indexer.
            DataInfoHSHV.ItemTemplate = new DataTemplate(() =>
            {
                // Column 0 sizes to the icon and column 1 takes the rest; the second row is a
                // fixed 1-unit strip that holds the separator.
                Grid frmMain = new Grid()
                {
                    ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = GridLength.Star } },
                    RowDefinitions = { new RowDefinition { Height = GridLength.Star }, new RowDefinition { Height = new GridLength(1) } }
                };
                RenrelorIcon icon = new RenrelorIcon
                {
                    TextColor = Color.FromHex("#323232"),
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.Center
                };
                icon.SetBinding(RenrelorIcon.IconProperty, "[Icon]");
                RenrelorFram cmdIcon = new RenrelorFram()
                {
                    Padding = new Thickness(3),
                    CornerRadius = 4,
                    BackgroundColor = Color.FromHex("#eaeaea"),
                    Content = icon,
                };
                Grid.SetRow(cmdIcon, 0);
                Grid.SetColumn(cmdIcon, 0);
                RenrelorLabel Bar = new RenrelorLabel
                {
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center
                };
                Bar.SetBinding(Label.TextProperty, "[Bar]");
                Grid.SetRow(Bar, 0);
                Grid.SetColumn(Bar, 1);
                Line l_am = new Line()
                {
                    BackgroundColor = Color.FromHex("#eaeaea"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                // The separator shows only when the row's "is_Visible" value is true, so the data
                // decides which rows are underlined.
                l_am.SetBinding(VisualElement.IsVisibleProperty, "[is_Visible]");
                // The separator sits under the label column only, leaving the icon column without
                // a line.
                Grid.SetRow(l_am, 1);
                Grid.SetColumn(l_am, 1);
                frmMain.Children.Add(cmdIcon);
                frmMain.Children.Add(Bar);
                frmMain.Children.Add(l_am);
                return new ViewCell { View = frmMain };
            });
        }
        #endregion
    }
}
