/*
 * Builds a reusable edit dialog on top of RenrelorPopup, with a title row, a replaceable form area
 * and a save button stacked inside a rounded frame. Callers put their form in with ContentEdit,
 * then open the dialog with Show or ShowBotton, which change the title only when one is given. The
 * red clear icon in the title row closes the popup. The save button only raises PopUpSaved and
 * does not close the popup itself, so closing after a save is left to the handler.
 */
using System;
using Xamarin.Forms;

namespace framewordv2.Controler
{
    public class RenrelorPopEdit: RenrelorPopup
    {
        /// <summary>
        /// Inner white panel that holds the title row, the form area and the save button, in that
        /// order.
        /// </summary>
        StackLayout stackEdit = new StackLayout
        {
            BackgroundColor = Color.White,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
        /// <summary>
        /// Placeholder whose children are swapped by ContentEdit, so it holds at most one form
        /// after each call.
        /// </summary>
        StackLayout stactContent = new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,

        };
        RenrelorButton cmdSave = new RenrelorButton
        {

            Text = "Xác nhận",

        };
        public RenrelorLabel lblTitle = new RenrelorLabel
        {
            Text = "Sửa thông tin",
            renrelorLabeType = RenrelorLabeType.labelChinh,
            FontSize = 14,
            FontAttributes = FontAttributes.Bold

        };

        public RenrelorPopEdit()
        {
            PopupView.ShowFooter = false;
            PopupView.ShowHeader = false;
            // Leaves a 16-unit margin on each side of the main page; for example, a page 360 wide
            // gives a popup 328 wide.
            this.PopupView.WidthRequest = Application.Current.MainPage.Width - 32;
            PopupView.AutoSizeMode = Syncfusion.XForms.PopupLayout.AutoSizeMode.Height;
            Grid gtTitle = new Grid
            {
                Margin = new Thickness(16,5)
            };
            // The first column takes the remaining width for the title, and the fixed 24-wide
            // second column fits the 24-size clear icon.
            gtTitle.ColumnDefinitions.Add(new ColumnDefinition { });
            gtTitle.ColumnDefinitions.Add(new ColumnDefinition { Width=24});
            gtTitle.RowDefinitions.Add(new RowDefinition { Height = 24 });
            gtTitle.Children.Add(lblTitle, 0, 0);
            RenrelorIcon clear = new RenrelorIcon
            {
                BackgroundColor = Color.Transparent,
                IconRenrelor = iconRenrelorData.Clear,
                TextColor = Color.Red,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                ActivClick = true,
                FontSize = 24
            };
            clear.Clicked += V_CloseFrom;
            gtTitle.Children.Add(clear, 1,0);
            // The order added here is the order shown from top to bottom: title, then form, then
            // the save button.
            this.stackEdit.Children.Add(gtTitle);
            this.stackEdit.Children.Add(this.stactContent);
            this.stackEdit.Children.Add(this.cmdSave);
            StackLayout stActionsheet = new StackLayout
            {
                BackgroundColor = Color.FromHex("#E5E5E5"),
                Padding = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    new Frame{
                        Content = stackEdit,
                        Padding=5,
                        CornerRadius=8, 
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                    }
                }
            };
           
            // The grey outer layout surrounds the framed panel, so the rounded corners show
            // against it.
            this.ContentView = stActionsheet;
            this.cmdSave.Clicked += V_Save;          
        }
        private void V_Save(object sender, EventArgs e)
        {
            // With no subscribers, pressing save does nothing.
            if (PopUpSaved != null)
            {
                PopUpSaved(sender, e);
            }
        }
        private void V_CloseFrom(RenrelorLabel sender, EventArgs e)
        {
            this.Close();
        }
        public void ContentEdit(Xamarin.Forms.View editform)
        {
            // Clearing first means each call replaces the previous form rather than stacking
            // forms.
            this.stactContent.Children.Clear();
            this.stactContent.Children.Add(editform);
            // Sets height auto-sizing again after the content changes, so the popup's height can
            // follow the new form.
            PopupView.AutoSizeMode = Syncfusion.XForms.PopupLayout.AutoSizeMode.Height;
        }
        public void Show(string TxtTitle)
        {
            // A null or empty title keeps the current title, which starts as the label's default
            // text.
            if (!string.IsNullOrEmpty(TxtTitle))
            {
                this.lblTitle.Text = TxtTitle;
            }
            base.Show(false);
        }
        public override void ShowBotton(bool isFull=false ,string TxtTitle="")
        {
            // Only an empty string keeps the current title; any other value, including null,
            // replaces it before the base popup opens.
            if (TxtTitle != "")
            {
                this.lblTitle.Text = TxtTitle;
            }
            base.ShowBotton(isFull, TxtTitle);
        }
        public delegate void PopUpSave(object sender, EventArgs e);
        /// <summary>
        /// Raised by V_Save, with the save button as sender.
        /// </summary>
        public event PopUpSave PopUpSaved;
    }
}
