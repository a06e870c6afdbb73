/*
 * Builds one row view for a place list: a three-column grid holding a spacer text, a font icon and
 * a wrapping place label, each bound to keys of the row's binding context.
 */
using Xamarin.Forms;
using framewordv2;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace mobiapv2.View.Customer.XeBus
{
    public partial class FrmXeBusDetail : RenrelorForm
    {
        object LoadDataTemplate()
        {
            // The first two columns size to their content and the third takes the remaining width,
            // so long place text wraps there.
            Grid hdrDataTemplate = new Grid() { ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,Auto,*") };

            RenrelorLabel lblSpace = new RenrelorLabel();
            Grid.SetColumn(lblSpace, 0);
            // Bracketed paths read through the binding context's indexer with the given key.
            lblSpace.SetBinding(Label.TextProperty, "[strSpace]");
            hdrDataTemplate.Children.Add(lblSpace);

            RenrelorIcon icon = new RenrelorIcon() { FontFamily = "MaterialIconsRound-Regular", HorizontalOptions = LayoutOptions.Start };
            Grid.SetColumn(icon, 1);
            icon.SetBinding(RenrelorIcon.IconProperty, "[IconName]");
            // The icon and the place label both bind to the ForeColor key, so one value colors
            // them together.
            icon.SetBinding(Label.TextColorProperty, "[ForeColor]");
            hdrDataTemplate.Children.Add(icon);

            RenrelorLabel lblDiaDiem = new RenrelorLabel() { FontSize = 12, LineBreakMode = LineBreakMode.WordWrap, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start };
            Grid.SetColumn(lblDiaDiem, 2);
            lblDiaDiem.SetBinding(Label.TextProperty, "[Dia_Diem]");
            lblDiaDiem.SetBinding(Label.TextColorProperty, "[ForeColor]");
            hdrDataTemplate.Children.Add(lblDiaDiem);

            return hdrDataTemplate;
        }
    }
}
