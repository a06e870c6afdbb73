/*
 * Single-line entry styled from the shared entry style with a fixed height. It exposes a backspace
 * event that fires only when something outside calls OnBackspacePressed; the entry itself never
 * raises it.
 */
using System;
using Xamarin.Forms;

namespace framewordv2.Controler
{
    public class RenrelorEntryOTP : Entry
    {
        public RenrelorEntryOTP()
        {
            this.FontSize = renrelorDefault.EntryStyle.FontSize;
            this.FontFamily = renrelorDefault.EntryStyle.FontFamily;
            this.TextColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.EntryStyle.TextColor);
            this.BackgroundColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.EntryStyle.BackGroundColorDefault);
            this.HeightRequest = renrelorDefault.EntryStyle.Height;
            this.VerticalOptions = LayoutOptions.Center;
        }

        public delegate void BackspaceEventHandler(object sender, EventArgs e);
        public event BackspaceEventHandler OnBackspace;

        public void OnBackspacePressed()
        {
            // Handlers receive null for both sender and args, and the null check skips the call
            // when nobody has subscribed.
            if (OnBackspace != null)
                OnBackspace(null, null);
        }
    }
}
