/*
 * A busy overlay: a borderless, transparent popup with no header, footer or close button, whose
 * content is a spinning SfBusyIndicator titled "Loading...". StaysOpen keeps touches outside the
 * popup from dismissing it, so whoever opens it must also close it.
 */
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;

namespace framewordv2
{
    public class RenrelorLoading : SfPopupLayout
    {
        public RenrelorLoading()
        {
            PopupView.ShowFooter = false;
            PopupView.ShowHeader = false;
            StaysOpen = true;
            PopupView.ShowCloseButton = false;
            PopupView.BackgroundColor=Color.Transparent;
            BackgroundColor = Color.Transparent;
            PopupView.PopupStyle.BorderThickness = 0;
            // IsBusy is set inside the template, so the spinner animates as soon as the popup
            // shows its content.
            DataTemplate dataTemplate = new DataTemplate(() => {
                 return new SfBusyIndicator()
                {
                    AnimationType=AnimationTypes.SingleCircle,
                    BackgroundColor=Color.Transparent,
                    Duration=2,
                    ViewBoxHeight=70,
                    ViewBoxWidth=70,
                    IsBusy = true,
                    Title = "Loading...",
                    TextColor = Color.FromHex("#ffffff"),
                     TitlePlacement = TitlePlacement.Bottom
                };
            });
            PopupView.ContentTemplate = dataTemplate;
        }
         
    }
}
