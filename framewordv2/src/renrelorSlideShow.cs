/*
 * A Syncfusion rotator shows the Image entry of each row of its own RenrelorDataTable as full-size
 * slides that advance automatically. The subclass reacts to taps on the selected slide. If that
 * row has a non-empty url, the handler opens it in the browser and stops there. Otherwise, when
 * PageName, Cp_name and strParameter are all present and non-empty, it asks RenrelorSmodb for the
 * object named by PageName, fills it in as a RenrelorForm and shows it over the main page.
 */
using Syncfusion.SfRotator.XForms;
using System;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace framewordv2
{
    public class RenrelorSlideShow : SfRotator
    {
        public RenrelorDataTable Data;
        public RenrelorSlideShow()
        {
            Data = new RenrelorDataTable();
            this.ItemTemplate = new DataTemplate(() =>
            {
                StackLayout stack = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Image img = new Image()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.Fill
                };
                // The binding path reads the Image key through the indexer of each item's dataRow.
                img.SetBinding(Image.SourceProperty, "dataRow[Image]");
                stack.Children.Add(img);
                return stack;
            });
            this.SelectedDotColor = Color.Blue;
            this.UnselectedDotColor = Color.Transparent;
            this.DotsBorderColor = Color.Gray;
            this.EnableAutoPlay = true;
            // Auto-play moves to the next slide after this delay, in milliseconds.
            this.NavigationDelay = 5000;
            // ItemsSource points at the table created above; assigning a new object to Data later
            // does not change what the rotator shows.
            this.ItemsSource = Data;
        }
    }
    public class RenrelorSlideShowCustomer : RenrelorSlideShow
    {
        public RenrelorSlideShowCustomer()
        {
            this.ItemTapped += V_ItemTapped;
        }
        async void V_ItemTapped(object sender, EventArgs e)
        {
            // Uses ItemsSource when it is a RenrelorDataTable and falls back to Data otherwise; a
            // null row from Rows ends the handler without doing anything.
            RenrelorDataRow oData = (ItemsSource as RenrelorDataTable ?? Data).Rows(SelectedIndex);
            if (oData == null) return;

            // A row with a usable url goes only to the browser, even if it also carries page
            // fields.
            bool CO_WEBSITE = false;
            if (oData.ContainsKey("url") && !String.IsNullOrEmpty(oData["url"].ToString()))
            {
                await Browser.OpenAsync(oData["url"].ToString(),
                    BrowserLaunchMode.SystemPreferred);
                CO_WEBSITE = true;
            }
            if (CO_WEBSITE) return;

            // Each of the three keys must exist and hold a non-empty string; any missing or empty
            // one silently ends the handler.
            if (!oData.ContainsKey("PageName")) return;
            if (!oData.ContainsKey("Cp_name")) return;
            if (!oData.ContainsKey("strParameter")) return;

            if (String.IsNullOrEmpty(oData["PageName"].ToString())) return;
            if (String.IsNullOrEmpty(oData["Cp_name"].ToString())) return;
            if (String.IsNullOrEmpty(oData["strParameter"].ToString())) return;

            RenrelorSmodb _RenrelorDBConnect = new RenrelorSmodb();

            Object _Cls = _RenrelorDBConnect.GetObjectmobiApp(oData["PageName"].ToString());
            if (_Cls == null) return;

            // Hard cast: the object returned for PageName has to be a RenrelorForm, or this throws
            // inside an async void handler.
            RenrelorForm _Cover = (RenrelorForm)_Cls;

            _Cover.cp_name = oData["Cp_name"].ToString();
            _Cover.strParameter = oData["strParameter"].ToString();
            // Procedure is the company name with a leading "#", e.g. Cp_name "abc" gives "#abc".
            _Cover.Procedure = "#" + _Cover.cp_name;
            // Application.Current.MainPage must be a ContentPage, or this cast throws.
            _Cover.Show((ContentPage)Application.Current.MainPage, null);
        }
    }

}
