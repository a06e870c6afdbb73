
/*
 * Shows the rows of dtCSHT in DataCSHT and sizes stackCSHT to fit them; dtCSHT must be set before
 * V_Load is called.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace framewordv2.View.ContentView.VeCuaToi.ContentView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VE_CSHoanTien : RenrelorContentView
    {
        public RenrelorDataTable dtCSHT;
        public VE_CSHoanTien()
        {
            InitializeComponent();
        }
        public void V_Load()
        {
            DataCSHT.ItemsSource = dtCSHT;
            // Allows 40 per row plus 16: for example, 10 rows give 416, and 14 rows give 576,
            // which is then capped at 550.
            int iMaxHeight = dtCSHT.Count*40 + 16;
            if (iMaxHeight < 550)
            {
                stackCSHT.HeightRequest = iMaxHeight;
            }
            else
            {
                stackCSHT.HeightRequest = 550;
            }
        }
    }
}
