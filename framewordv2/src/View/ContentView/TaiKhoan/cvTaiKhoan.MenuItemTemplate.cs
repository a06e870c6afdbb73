/*
 * Builds the row template shared by the profile and support lists. Each loader asks its root view
 * for a new DataTemplate and immediately creates content from it, so every call yields a separate
 * grid. The row has an icon in a grey rounded frame, a caption beside it and a thin separator
 * under the caption. All three parts are bound through indexer paths to the item's keys.
 */
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.TaiKhoan
{
    public partial class cvTaiKhoan : RenrelorContentView   
    {
        static string TAG = "cvPlaceHolder";

        /// <summary>
        /// Row loaders of the profile and support lists: both lists show the menu row.
        /// </summary>
        private sealed class InfoItemTemplateLoader
        {
            internal cvTaiKhoan root;
            internal object[] parentValues;
            /// <summary>
            /// The root field must be set before this is called, since it is dereferenced with no
            /// null check.
            /// </summary>
            internal object LoadDataTemplate() => root.CreateMenuItemTemplate().CreateContent();
        }
        private sealed class SupportItemTemplateLoader
        {
            internal cvTaiKhoan root;
            internal object[] parentValues;
            internal object LoadDataTemplate() => root.CreateMenuItemTemplate().CreateContent();
        }

        private DataTemplate CreateMenuItemTemplate()
        {
            // The factory lambda runs once per CreateContent call, so no views are shared between
            // rows.
            return new DataTemplate(() =>
            {
                // Column 0 sizes to the icon and column 1 takes the remaining width; row 0 fills
                // the height and row 1 is one unit tall for the separator.
                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = new GridLength(1) }
                    }
                };

                var iconFrame = new RenrelorFram
                {
                    Padding = new Thickness(3),
                    CornerRadius = 4f,
                    BackgroundColor = Color.FromRgb(234, 234, 234)
                };
                Grid.SetRow(iconFrame, 0);
                Grid.SetColumn(iconFrame, 0);

                var icon = new RenrelorIcon
                {
                    TextColor = Color.FromRgb(50, 50, 50),
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.Center
                };
                // The "[Icon]" path reads the binding context through its indexer, so each item
                // must expose an Icon key, for example as a dictionary entry.
                icon.SetBinding(RenrelorIcon.IconProperty, "[Icon]");
                iconFrame.Content = icon;
                grid.Children.Add(iconFrame);

                var caption = new RenrelorLabel
                {
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(caption, 0);
                Grid.SetColumn(caption, 1);
                caption.SetBinding(Label.TextProperty, "[Bar]");
                grid.Children.Add(caption);

                var separator = new Line
                {
                    BackgroundColor = Color.FromRgb(234, 234, 234),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // Only column 1 holds the separator, so the line starts under the caption rather
                // than under the icon.
                Grid.SetRow(separator, 1);
                Grid.SetColumn(separator, 1);
                // Each item's is_Visible value decides whether its separator line is shown.
                separator.SetBinding(VisualElement.IsVisibleProperty, "[is_Visible]");
                grid.Children.Add(separator);

                return grid;
            });
        }
    }
}
