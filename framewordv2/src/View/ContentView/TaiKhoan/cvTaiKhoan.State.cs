/*
 * Holds static state for the partial cvTaiKhoan view, shared by every instance rather than kept
 * per instance.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Shapes;
using Xamarin.Essentials;

using Syncfusion.XForms.TabView;
using Syncfusion.SfProgressBar.XForms;
using Syncfusion.SfBusyIndicator.XForms;

namespace framewordv2.View.ContentView.TaiKhoan
{    
    public partial class cvTaiKhoan : RenrelorContentView
    {
        #region DECLARE
        /// <summary>
        /// Static, so its value carries over to later instances of the view.
        /// </summary>
        private static int tabIndex = 0;
        private static string ma_danh_gia = "";
        private static bool is_Load = true;
        #endregion

    }
}
