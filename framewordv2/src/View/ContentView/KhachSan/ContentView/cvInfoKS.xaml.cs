/*
 * Shows one data row's details through binding, feeds an image table to a banner slider, and
 * closes the hosting parent when the close control is clicked.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.KhachSan.ContentView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class cvInfoKS : RenrelorContentView
	{
        public RenrelorDataRow drPH;
        public RenrelorDataTable dtImage;

        public cvInfoKS()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads drPH and dtImage at call time, so set both before calling.
        /// </summary>
        public void V_Load() {
            this.BindingContext = this.drPH;
            slideBanner.ItemsSource = this.dtImage;
            cmdClose.Clicked += V_Close;
        }

        void V_Close(RenrelorLabel sender, EventArgs e) {
            thisParent.Close();
        }
        
    }
}
