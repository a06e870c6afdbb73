/*
 * Shows the payment types in DtDmLHTT, which is bound to the list each time the page appears, so
 * callers fill it first. Tapping a row stores it in drselect, sets SaveOk and closes the form.
 */
using framewordv2;
using System.Net.Http;
using Xamarin.Forms;
using Syncfusion.ListView.XForms;
using Xamarin.Forms.Xaml;

namespace mobiapv2.View.Customer.ThanhToan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmLoaiHinhThanhToan : RenrelorForm
    {
        public RenrelorDataRow drselect;
        public RenrelorDataTable DtDmLHTT = new RenrelorDataTable();
        public FrmLoaiHinhThanhToan()
        {
            InitializeComponent();
            AddBarControl("Chọn loại hình thanh toán",false);
            
         

        }
         protected  override void OnAppearing()
        {
            base.OnAppearing();
            lsdatalhtt.ItemsSource = DtDmLHTT;
        }
        private void lsdatalhtt_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            drselect = (RenrelorDataRow)e.ItemData;
            this.SaveOk = true;
            this.Close();
        }
    }
}
