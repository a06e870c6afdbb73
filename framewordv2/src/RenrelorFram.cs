/*
 * A Frame styled from renrelorDefault.FrameStyle, with no shadow and no padding, that can raise a
 * typed Clicked event when tapped. ActivClick attaches the single tap recognizer, whose handler
 * forwards the tap with the frame itself as sender. RenrelorDateCalendar builds its month cells
 * from these frames and then overrides their radius and border.
 */
using System;
using Xamarin.Forms;

namespace framewordv2

{
    public class RenrelorFram : Frame
    {
        public event ClickedEvent Clicked;
        public RenrelorFram()
        {
            HasShadow = false;
            BackgroundColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.FrameStyle.BackGroundColorDefault);
            // The border color is parsed straight from a hex string, while the background goes
            // through V_GetColor.
            BorderColor = Xamarin.Forms.Color.FromHex(renrelorDefault.FrameStyle.Color_Border);
            CornerRadius = (float)renrelorDefault.FrameStyle.Corner_Radius;
            Padding = 0;
        }
        TapGestureRecognizer tapGestureRecognizer;
        /// <summary>
        /// Any assignment, even false, makes the frame tappable; it gets one recognizer however
        /// often it is set.
        /// </summary>
        public bool ActivClick
        {
            set
            {
                if (tapGestureRecognizer != null) return;
                tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += V_FrameClick;
                GestureRecognizers.Add(tapGestureRecognizer);
            }
        }
        private void V_FrameClick(object sender, EventArgs e)
        {
            if (Clicked != null)
                Clicked(this, e);
        }
        public delegate void ClickedEvent(RenrelorFram sender, EventArgs e);
    }
}
