/*
 * Multi-line text editor that takes its font, text color and background from the shared entry
 * style, sits vertically centered, and resizes itself as its text changes.
 */
using Xamarin.Forms;

namespace framewordv2.Controler
{
    public class RenrelorEditor : Editor
    {
        public RenrelorEditor()
        {
            this.FontSize = renrelorDefault.EntryStyle.FontSize;
            this.FontFamily = renrelorDefault.EntryStyle.FontFamily;
            this.TextColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.EntryStyle.TextColor);
            this.BackgroundColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.EntryStyle.BackGroundColorDefault);
            this.VerticalOptions = LayoutOptions.Center;
            this.AutoSize = EditorAutoSizeOption.TextChanges;
        }
    }
}
