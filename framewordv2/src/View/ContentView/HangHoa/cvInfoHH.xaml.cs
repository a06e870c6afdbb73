/*
 * Lists the rows of an externally supplied data table. The constructor sizes the view to the
 * current main page height, V_Load binds the table to the list, and V_Close closes the view
 * through thisParent.
 */
using Plugin.Media.Abstractions;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.SfCalendar.XForms;
using Syncfusion.SfNumericTextBox.XForms;
using Syncfusion.SfPicker.XForms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.HangHoa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cvInfoHH : RenrelorContentView
    {
        /// <summary>
        /// Must be assigned before V_Load runs, since V_Load binds whatever this field holds at
        /// that moment.
        /// </summary>
        public RenrelorDataTable dtInfo;
        public cvInfoHH()
        {
            InitializeComponent();
            // Only iOS and Android set a height; other platforms keep the default. For example, a
            // main page height of 700 gives 640 on iOS and 692 on Android.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    stack.HeightRequest = Application.Current.MainPage.Height - 60;//Edited whith Height
                    break;

                case Device.Android:
                    stack.HeightRequest = Application.Current.MainPage.Height - 8;//Edited whith Height
                    break;
            }
        }
        public void V_Load()
        {
            listHH.ItemsSource = dtInfo;
        }
        private void V_Close(RenrelorLabel sender, EventArgs e)
        {
            thisParent.Close();
        }
    }
}
