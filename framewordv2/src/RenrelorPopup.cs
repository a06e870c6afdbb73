/*
 * A white popup sized from the main page. The constructor matches the page width and lets the
 * height follow the content, ContentView supplies the view to show, and ShowBotton opens the popup
 * at the page's left edge and full height.
 */
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;

namespace framewordv2
{
    public class RenrelorPopup : SfPopupLayout
    {
        public RenrelorPopup()
        {
            // Read once here, so the main page must already exist and be laid out; before layout
            // Width is -1.
            PopupView.WidthRequest = Application.Current.MainPage.Width;
            PopupView.AutoSizeMode = AutoSizeMode.Height;
            PopupView.ShowFooter = false;
            PopupView.ShowHeader = false;
            BackgroundColor = Color.White;
            PopupView.BackgroundColor = Color.White;
        }
        public void Close()
        {
            IsOpen = false;
        }
        Xamarin.Forms.View _Content;
        public Xamarin.Forms.View ContentView
        {
            set
            {
                _Content = value;
                
               // The template returns the same view instance every time rather than building a new
               // one.
               PopupView.ContentTemplate = new DataTemplate(() => {
                    return _Content;
                });
                 
                PopupView.AutoSizeMode = AutoSizeMode.Height;
            }
            get
            {
                return _Content;
            }
        }
        public virtual void ShowBotton( bool isFull=false,string TxtTitle="")
        {
            if (isFull)
            {
                PopupView.WidthRequest = Application.Current.MainPage.Width;
            }
             
            // Positions at x 0 and y equal to the page height; isFull only re-reads the width,
            // which matters only if the page width changed after construction.
            Show(0, Application.Current.MainPage.Height);
        }
    }
}
