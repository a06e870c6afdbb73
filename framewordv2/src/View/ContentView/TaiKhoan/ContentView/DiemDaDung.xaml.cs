/*
 * Shows the table held in dtDiem in the dataDiemDung control when V_LoadData runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.TaiKhoan.ContentView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiemDaDung : RenrelorContentView
    {
        public DiemDaDung()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assign this before V_LoadData, which binds whatever it currently holds.
        /// </summary>
        public RenrelorDataTable dtDiem;
        public override void V_LoadData()
        {
            dataDiemDung.ItemsSource = dtDiem;
        }
    }
}
