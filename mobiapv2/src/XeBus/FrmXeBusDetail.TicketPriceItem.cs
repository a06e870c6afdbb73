/*
 * Builds two item views for the bus detail form: a ticket price row and a departure time label.
 * Each call creates new, unshared views, and every text comes from an indexer binding, so the
 * binding context must expose an indexer accepting the keys used here. The two separators in the
 * price row share one static colour.
 */
using framewordv2;
using framewordv2.Controler;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace mobiapv2.View.Customer.XeBus
{
	public partial class FrmXeBusDetail : RenrelorForm
	{
		/// <summary>
		/// Shared by the horizontal rule and the vertical divider so both separators match.
		/// </summary>
		private static readonly Color SeparatorColor = Color.FromHex("#EAEAEA");

		private static Xamarin.Forms.View CreateTicketPriceItem()
		{
			// Row 0 is 1 unit high for the rule and row 1 is 52 units for content; column 1 is 2
			// units wide for the divider, and the two star columns split the remaining width
			// equally.
			var grid = new Grid
			{
				RowSpacing = 0,
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = new GridLength(2) },
					new ColumnDefinition { Width = GridLength.Star }
				},
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(1) },
					new RowDefinition { Height = new GridLength(52) }
				}
			};

			var topLine = new Line
			{
				HeightRequest = 1,
				BackgroundColor = SeparatorColor,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			// Spanning all three columns makes the rule run the full width, across the divider
			// column.
			Grid.SetColumnSpan(topLine, 3);
			Grid.SetRow(topLine, 0);
			grid.Children.Add(topLine);

			var nameStack = new StackLayout
			{
				Margin = new Thickness(12),
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			Grid.SetColumn(nameStack, 0);
			Grid.SetRow(nameStack, 1);
			var nameLabel = new RenrelorLabel
			{
				HorizontalTextAlignment = TextAlignment.Center,
				FontSize = 12,
				VerticalOptions = LayoutOptions.FillAndExpand,
				VerticalTextAlignment = TextAlignment.Center
			};
			// The bracketed path binds through the context's indexer with key "Ten_Ve" rather than
			// a named property.
			nameLabel.SetBinding(Label.TextProperty, "[Ten_Ve]");
			nameStack.Children.Add(nameLabel);
			grid.Children.Add(nameStack);

			var dividerStack = new StackLayout
			{
				Spacing = 0,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			Grid.SetColumn(dividerStack, 1);
			Grid.SetRow(dividerStack, 1);
			// A 1-unit line centred in the 2-unit column, filling the row's height, draws the
			// vertical divider.
			dividerStack.Children.Add(new Line
			{
				WidthRequest = 1,
				BackgroundColor = SeparatorColor,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.Center
			});
			grid.Children.Add(dividerStack);

			var priceLabel = new RenrelorLabel
			{
				FontSize = 12,
				LineBreakMode = LineBreakMode.WordWrap,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.FillAndExpand,
				VerticalTextAlignment = TextAlignment.Center,
				Margin = new Thickness(4, 0, 4, 0)
			};
			// Same indexer binding, using key "strDon_Gia".
			priceLabel.SetBinding(Label.TextProperty, "[strDon_Gia]");
			Grid.SetColumn(priceLabel, 2);
			Grid.SetRow(priceLabel, 1);
			grid.Children.Add(priceLabel);

			return grid;
		}

		private static Xamarin.Forms.View CreateDepartureTimeItem()
		{
			var timeLabel = new RenrelorLabel
			{
				FontSize = 10,
				FontFamily = "VNP_Bold",
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center
			};
			// Same indexer binding, using key "Gio_XB".
			timeLabel.SetBinding(Label.TextProperty, "[Gio_XB]");

			return new RenrelorFram
			{
				Padding = new Thickness(0, 4, 0, 4),
				Content = timeLabel
			};
		}
	}
}
