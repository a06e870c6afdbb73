/*
 * Builds two views for a bus detail form: a ticket-price row and a departure-time badge. Each call
 * returns a new element whose labels bind through indexer paths such as "[Gio_XB]", so the binding
 * context it receives must expose those keys through an indexer.
 */
using framewordv2;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace mobiapv2.View.Customer.XeBus
{
	public partial class FrmXeBusDetail : RenrelorForm
	{
		private object CreateTicketPriceView()
		{
			// Name and price split the leftover width equally, and the middle column is 2 units
			// wide for the divider; row 0 is 1 unit high for the top rule, and row 1 is 52 units
			// high for the content.
			var myGrid = new Grid
			{
				RowSpacing = 0,
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = 2 },
					new ColumnDefinition { Width = GridLength.Star }
				},
				RowDefinitions =
				{
					new RowDefinition { Height = 1 },
					new RowDefinition { Height = 52 }
				}
			};

			var topLine = new Line
			{
				HeightRequest = 1.0,
				BackgroundColor = Color.FromRgba (234, 234, 234, 255),
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			// Spanning all three columns stretches the rule across the full width above both
			// cells.
			Grid.SetColumnSpan (topLine, 3);
			Grid.SetRow (topLine, 0);
			myGrid.Children.Add (topLine);

			var nameStack = new StackLayout
			{
				Margin = new Thickness (12),
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			Grid.SetColumn (nameStack, 0);
			Grid.SetRow (nameStack, 1);

			var lstName = new RenrelorLabel
			{
				FontSize = 12,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.FillAndExpand,
				VerticalTextAlignment = TextAlignment.Center
			};
			// This is an indexer path, so it reads the "Ten_Ve" entry of the binding context.
			lstName.SetBinding (Label.TextProperty, "[Ten_Ve]");
			nameStack.Children.Add (lstName);
			myGrid.Children.Add (nameStack);

			var dividerStack = new StackLayout
			{
				Spacing = 0,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			Grid.SetColumn (dividerStack, 1);
			Grid.SetRow (dividerStack, 1);

			var divider = new Line
			{
				WidthRequest = 1.0,
				BackgroundColor = Color.FromRgba (234, 234, 234, 255),
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.Center
			};
			dividerStack.Children.Add (divider);
			myGrid.Children.Add (dividerStack);

			// Word wrapping lets a long price break onto more lines inside the fixed 52-unit row,
			// and the 4-unit side margins keep it off the divider.
			var lstPrice = new RenrelorLabel
			{
				FontSize = 12,
				LineBreakMode = LineBreakMode.WordWrap,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.FillAndExpand,
				VerticalTextAlignment = TextAlignment.Center,
				Margin = new Thickness (4, 0, 4, 0)
			};
			Grid.SetColumn (lstPrice, 2);
			Grid.SetRow (lstPrice, 1);
			lstPrice.SetBinding (Label.TextProperty, "[strDon_Gia]");
			myGrid.Children.Add (lstPrice);

			return myGrid;
		}

		private object CreateDepartureTimeView()
		{
			var lblTime = new RenrelorLabel
			{
				FontSize = 10,
				FontFamily = "VNP_Bold",
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center
			};
			lblTime.SetBinding (Label.TextProperty, "[Gio_XB]");

			// Only vertical padding of 4 is set, so the frame adds space above and below the
			// centered time label.
			var frame = new RenrelorFram
			{
				Padding = new Thickness (0, 4, 0, 4),
				Content = lblTime
			};

			return frame;
		}
	}
}
