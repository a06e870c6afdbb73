/*
 * An Entry whose font, colors and height come from renrelorDefault.EntryStyle when it is built,
 * after which its height is set to 36. Setting ActivClick lets taps raise the entry's own Clicked
 * event, with the entry as sender.
 */
using System;
using Xamarin.Forms;
using Syncfusion.SfBarcode.XForms;
using Xamarin.Forms.Shapes;

namespace framewordv2
{
    public class RenrelorEntry : Entry
    {
        public RenrelorEntry()
        {
            FontSize = renrelorDefault.EntryStyle.FontSize;
            FontFamily = renrelorDefault.EntryStyle.FontFamily;
            TextColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.EntryStyle.TextColor);
            BackgroundColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.EntryStyle.BackGroundColorDefault);
            HeightRequest = renrelorDefault.EntryStyle.Height;
            VerticalOptions = LayoutOptions.Center;
            HeightRequest = 36;
        }
        public bool ActivClick
        {
            set
            {
                // Any assignment, even false, adds a new recognizer, and each recognizer added
                // raises Clicked once per tap.
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += V_lableClick;
                GestureRecognizers.Add(tapGestureRecognizer);
            }
        }

        private void V_lableClick(object sender, EventArgs e)
        {
            if (Clicked != null)
                Clicked(this, e);
        }
        public event ClickedEvent Clicked;
        public delegate void ClickedEvent(object sender, EventArgs e);

    }
}
