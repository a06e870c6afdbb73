/*
 * Fetches review items through the "CP_Mobi_DsVe_DanhGia" procedure, wraps each row of table 1
 * with table 2 and lists them, binding the page to the first row of table 0. Tapping a record
 * stores its row in ItemSelect and closes the form, while closing through the label leaves
 * ItemSelect null.
 */
using System.Collections.ObjectModel;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;

namespace framewordv2.View.ContentView.TaiKhoan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaiKhoan_DSDanhGia : RenrelorForm
    {
        ObservableCollection<DataDSVeDanhGia> _DataDSVe;

        public RenrelorDataRow ItemSelect;
        
        public TaiKhoan_DSDanhGia()
        {
            _DataDSVe = new ObservableCollection<DataDSVeDanhGia>();
            InitializeComponent();
            
            AddBarControl("Đánh giá/phản hồi", false, false);
            V_LoadData();
        }

        private async void V_LoadData()
        {
            // Both values travel as one "#"-joined parameter, for example unit "A" and user "b"
            // give "A#b".
            ReturnData _d = await RenrelorSmlib.SQLExecute("CP_Mobi_DsVe_DanhGia", user.Ma_Dvcs + "#" + user.UserName, false);
            // A null result returns silently and leaves the list empty.
            if (_d == null)
                return;
            if (!_d.status)
            {
                Msgbox(_d.message);
                return;
            }

            foreach (RenrelorDataRow _dr in _d.data.Tables(1))
            {
                DataDSVeDanhGia _DataTaiKhoan = new DataDSVeDanhGia() { dtdataItem = _dr };
                // Every item receives the same whole table 2.
                _DataTaiKhoan.BindingData(_d.data.Tables(2));
                _DataDSVe.Add(_DataTaiKhoan);
            }
            ListData.ItemsSource = _DataDSVe;

            BindingContext = _d.data.Tables(0).Rows(0);
        }


        private void V_Close(RenrelorLabel sender, EventArgs e)
        {
            // Cleared so the caller sees no selection after a plain close.
            ItemSelect = null;
            Close();
        }

        private void V_Tapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Taps on headers, footers or group rows are ignored, so only record taps reach the
            // cast below.
            if (e.ItemType != ItemType.Record)
                return;
            ItemSelect = (RenrelorDataRow)e.ItemData;
            Close();
        }
    }
}
