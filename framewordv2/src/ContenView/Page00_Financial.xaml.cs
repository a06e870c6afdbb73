/*
 * Fetches a page's data set once through a stored-procedure call and binds three of its tables to
 * three charts. V_LoadData starts V_LoadAsync, which gets the cached or freshly fetched set from
 * V_LoadDataRefresh and then passes consecutive table indexes to each chart binder. The binders
 * read ReturnDataPage, so it must be set before they run.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;

namespace framewordv2.ContenView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Financial : RenrelorContentView
    {
        #region KHỞI TẠO- CÀI ĐẶT

        public Financial()
        {
            InitializeComponent();

        }

        public override void V_LoadData()
        {
            base.V_LoadData();
            // Not awaited, so V_LoadData returns before the charts are bound.
            V_LoadAsync();
        }
        #endregion


        /// <summary>
        /// Load dữ liệu request.
        /// </summary>
        private async Task<RenrelorDataSet> V_LoadDataRefresh(string status)
        {
            // Only the first call queries; later calls return the cached set.
            if ((ReturnDataPage == null) )
            {
                // The parameter string joins ReturnPageName, user.Ma_Dvcs and user.UserName with
                // '#'.
                var kq = await this.RenrelorSmlib.SQLExecute("CP_MobiSysDataPageName",  ReturnPageName +"#"+user.Ma_Dvcs+"#"+user.UserName, true);
                ReturnDataPage = kq.data;
                return ReturnDataPage;
            }
            return ReturnDataPage;

        }

        /// <summary>
        /// Load dữ liệu và gắn lên các biểu đồ
        /// </summary>
        private async Task V_LoadAsync()
        {
            ReturnDataPage = await V_LoadDataRefresh("0");
            // Incrementing before each call gives the charts tables 1, 2 and 3, so table 0 is
            // never bound here.
            int iTable = 0;
            iTable++;
            V_Load_Do_Thi_So_Du_Tien(iTable);
            iTable++;
            V_Load_Do_Thi_DT_Ngay(iTable);
            iTable++;
            V_Load_Do_DT_Thang(iTable);
        }



        private void V_Load_Do_Thi_So_Du_Tien(int iTable)
        {
            // gắn nguồn data lên biểu đồ
            ChartSo_Du_Tien.DataSource = ReturnDataPage.Tables(iTable);
        }
        private void V_Load_Do_Thi_DT_Ngay(int iTable)
        {
            // gắn nguồn data lên biểu đồ
            ChartDT_Ngay.DataSource = ReturnDataPage.Tables(iTable);
        }
        private void V_Load_Do_DT_Thang(int iTable)
        {
            // gắn nguồn data lên biểu đồ
            ChartDT_Thang.DataSource = ReturnDataPage.Tables(iTable);
        }

    }
}
