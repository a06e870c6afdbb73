/*
 * Supplies a Syncfusion filled text-input container whose colours, corner radius and padding come
 * from the shared renrelorDefault theme values, so each instance looks alike without per-page
 * styling.
 */
using Xamarin.Forms;
using Syncfusion.XForms.TextInputLayout;

namespace framewordv2
{
    public class Cyberboder : SfTextInputLayout
    {
        public Cyberboder()
        {
            this.ContainerBackgroundColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.BorderStyle.BackGroundColorDefault);
            this.BackgroundColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.BorderStyle.BackGroundColorDefault);
            this.UnfocusedColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.BorderStyle.Color_Border_Focus);
            this.FocusedColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.BorderStyle.Color_Border_Disable);
            // With assistive labels not reserved, and helper text and error turned off, no blank
            // band is kept under the input.
            this.ReserveSpaceForAssistiveLabels = false;
            this.ShowHelperText = false;
            this.HasError = false;
            this.HintLabelStyle.Color = Color.FromHex("#888888");
            this.InputViewPadding = new Thickness(12,0,12,0);
            this.ContainerType = ContainerType.Filled;
            this.OutlineCornerRadius = renrelorDefault.BorderStyle.Corner_Radius;
        }
    }
}
