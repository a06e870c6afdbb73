/*
 * Binds a publicly assigned table to the dataLSDiem control as its item source whenever V_LoadData
 * runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.TaiKhoan.ContentView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LichSuDiem : RenrelorContentView
    {
        /// <summary>
        /// Stays null until a caller assigns it, so it must be set before V_LoadData is called.
        /// </summary>
        public RenrelorDataTable dtLSDiem = null;
        public LichSuDiem()
        {
            InitializeComponent();
        }

        public override void V_LoadData()
        {
            this.dataLSDiem.ItemsSource = dtLSDiem;
        }
    }
}
