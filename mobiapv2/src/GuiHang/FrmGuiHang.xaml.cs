/*
 * Binds a static banner source to the slide rotator on first load, and hands focus to the Ma_GD
 * control.
 */
using framewordv2;
using Syncfusion.SfRotator.XForms;
using mobiapv2.View.Customer.GuiHang.ContentView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace mobiapv2.View.Customer.GuiHang
{
    public partial class FrmGuiHang : RenrelorForm
    {
        public override Task V_Focus()
        {
            return Ma_GD.V_Focus();
        }
        public override void V_FirstLoad()
        {
            V_LoadSlide();
        }

        //Slide banner
        RenrelorStaticDataSoure dtBanner = new RenrelorStaticDataSoure() { KeySoure = "QC_Qty", KeyOrder = "QC_OrderDetail" ,QC_Qty = 5};
        /// <summary>
        /// Only V_FirstLoad calls this, and it binds the same dtBanner instance, which is set up
        /// with QC_Qty 5, rather than fetching data.
        /// </summary>
        private void V_LoadSlide()
        {
            slideBanner.ItemsSource = dtBanner;
        }

        //End Slide banner

        public override void V_AfterLoad()
        {
        }
    }

}
