/*
 * Builds a four-column, multi-select launcher grid whose tiles show a gradient-backed icon and a
 * caption. The tiles are bound by indexer paths, so each item must answer the keys texticon,
 * backGroundcolor1, backGroundcolor2 and bar. Tapping a tile reads PageName, Cp_name and
 * strParameter from its RenrelorDataRow, asks RenrelorSmodb for the page object and shows it as a
 * RenrelorForm. The gradient tile is renrelorLinearGradientBrush, a frame whose two gradient stops
 * take their colours from bindable properties, and V_SetBinding lets those bindings be set inside
 * object initializers.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace framewordv2
{
    public class RenrelorListViewCommand : RenrelorListView
    {
        public RenrelorListViewCommand()
        {
            ColumnCount = 4;
            SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple;
            // Leaves room in each 110-unit item for the 50-unit tile, the 8-unit top and bottom
            // margins and the wrapped caption.
            ItemSize = 110;
            ItemTemplate = new DataTemplate(() =>
            {
               
                StackLayout stackLayout = new StackLayout
                {
                    Margin = new Thickness(0, 8),
                    Children =
                    {
                        new renrelorLinearGradientBrush{
                            // Fixed 50-by-50 tile with rounded corners; the icon glyph comes from
                            // the row's texticon key.
                            HeightRequest = 50,
                            Padding = 0,
                            WidthRequest = 50,
                            CornerRadius=16,
                            Content = new RenrelorIcon{TextColor=Color.White,FontSize=24, VerticalOptions=LayoutOptions.CenterAndExpand,HorizontalTextAlignment=TextAlignment.Center}
                            .V_SetBinding(RenrelorIcon.IconProperty, "[texticon]"),
                            HorizontalOptions=LayoutOptions.CenterAndExpand,
                        }.V_SetBinding(renrelorLinearGradientBrush.color1Property, "[backGroundcolor1]")
                        .V_SetBinding(renrelorLinearGradientBrush.color2Property, "[backGroundcolor2]"),
                     
                        new RenrelorLabel
                        {
                          FontSize = 12,
                          HorizontalTextAlignment=TextAlignment.Center,
                          TextColor = Color.FromHex("#081D3D"),
                          LineBreakMode = LineBreakMode.WordWrap
                        }.V_SetBinding(RenrelorLabel.TextProperty, "[bar]"),
                    }
                };
                
                return stackLayout;
            });
            ItemTapped += V_ItemTapped;
        }

       
        private void V_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Each guard below quits silently. Missing keys, empty values, or a blank PageName or
            // Cp_name mean the row opens nothing; strParameter only has to be non-empty, so
            // whitespace passes.
            var CbrowData =(RenrelorDataRow)e.ItemData;
            if (!CbrowData.ContainsKey("PageName")) { return; }
            if (!CbrowData.ContainsKey("Cp_name")) { return; }
            if (!CbrowData.ContainsKey("strParameter")) { return; }
            if (string.IsNullOrEmpty(CbrowData["PageName"].ToString())) { return; }
            if (string.IsNullOrEmpty(CbrowData["Cp_name"].ToString())) { return; }
            if (string.IsNullOrEmpty(CbrowData["strParameter"].ToString())) { return; }
            if (CbrowData["PageName"].ToString().Trim()=="") { return; }
            if (CbrowData["Cp_name"].ToString().Trim()=="") { return; }
            var renrelorSmodb = new RenrelorSmodb();
            // Resolves the page name to an object; a null result ends the tap, and a non-null
            // object that is not a RenrelorForm makes the cast below throw InvalidCastException.
            var PageName = renrelorSmodb.GetObjectmobiApp(CbrowData["PageName"].ToString());
            if (PageName == null) { return; };
            var VRenrelorForm = (RenrelorForm)PageName;
            VRenrelorForm.strParameter = CbrowData["strParameter"].ToString();
            VRenrelorForm.cp_name = CbrowData["Cp_name"].ToString();
            // Must follow the cp_name assignment because it reads it: cp_name "ABC" gives
            // Procedure "#ABC".
            VRenrelorForm.Procedure = "#" + VRenrelorForm.cp_name;
            // Shown over the current main page, which has to be a ContentPage for the cast to
            // pass.
            VRenrelorForm.Show((ContentPage)Application.Current.MainPage);
        }
    }
        /// <summary>
        /// A RenrelorFram painted with a two-stop LinearGradientBrush; color1 and color2 write
        /// straight into the stops, so the brush already on Background changes without being
        /// rebuilt.
        /// </summary>
        public class renrelorLinearGradientBrush : RenrelorFram
        {
            public Color color1 { set { df1.Color = value; } get { return df1.Color; } }  
    public Color color2 { set { df2.Color = value; } get { return df2.Color; } }  
    /// <summary>
    /// With a default(Color) default the changed callback never runs at construction, so only a
    /// binding or an explicit set replaces the first stop's colour.
    /// </summary>
    public static readonly BindableProperty color1Property = BindableProperty.Create("color1", typeof(Color), typeof(renrelorLinearGradientBrush), default(Color), defaultBindingMode: BindingMode.OneWay, propertyChanged: color1PropertyChanged);
    public static readonly BindableProperty color2Property = BindableProperty.Create("color2", typeof(Color), typeof(renrelorLinearGradientBrush), default(Color), defaultBindingMode: BindingMode.OneWay, propertyChanged: color2PropertyChanged);
    private LinearGradientBrush gradientBrush = new LinearGradientBrush();
    /// <summary>
    /// Red and blue hold until a bound colour arrives; the 0.1 offset keeps the first colour solid
    /// over the first tenth of the gradient.
    /// </summary>
    GradientStop df1 = new GradientStop() { Offset = 0.1f, Color = Color.Red };
    GradientStop df2 = new GradientStop() { Offset = 1.0f, Color = Color.Blue };
     
    public renrelorLinearGradientBrush() 
    {
        // The colour setters only edit these two stop instances, so they must be the ones placed
        // in the brush's collection.
        gradientBrush.GradientStops = new GradientStopCollection { df1,df2 };
        Background = gradientBrush;
    }
         
        private static void color1PropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((renrelorLinearGradientBrush)bindable).color1 = (Color)newValue;
        }
        private static void color2PropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((renrelorLinearGradientBrush)bindable).color2 = (Color)newValue;
        }
    }
    public static class RenrelorBindingExtensions
    {
        /// <summary>
        /// SetBinding that returns the object, so a binding can be set inside an initializer.
        /// </summary>
        public static T V_SetBinding<T>(this T o, BindableProperty property, string path) where T : BindableObject
        {
            o.SetBinding(property, path);
            return o;
        }
    }
}
