/*
 * Builds one DataNoti per row of dtHang, binds each to the detail table dtCTHang, and shows them
 * in MsgListData when V_LoadData runs.
 */
using Syncfusion.ListView.XForms;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace framewordv2.View.ContentView.TaiKhoan.ContentView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TT_Hang : RenrelorContentView
    {
        /// <summary>
        /// Both tables must be assigned before V_LoadData, which enumerates them directly.
        /// </summary>
        public RenrelorDataTable dtHang;
        public RenrelorDataTable dtCTHang;
        /// <summary>
        /// Kept across calls; V_LoadData appends without clearing.
        /// </summary>
        ObservableCollection<DataNoti> _DataNoti = new ObservableCollection<DataNoti>();
        public TT_Hang()
        {
            InitializeComponent();
        }
        public override void V_LoadData()
        {
            foreach (RenrelorDataRow item in dtHang)
            {
                DataNoti dataitem = new DataNoti
                {
                    dtdataItem = item
                };
                dataitem.BindingData(dtCTHang);
                _DataNoti.Add(dataitem);
            }
            MsgListData.ItemsSource = _DataNoti;
        }
    }
}
