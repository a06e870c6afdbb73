/*
 * Loads the current user's push notifications when the view is built and shows them in
 * MsgListData, wrapping each row of the first result table in a DataNoti bound to the third table.
 * The item-tap handler asks for a file by the tapped row's keys and saves the returned name and
 * content. Both calls stop on a null result and show the message when status is false.
 */
using System;
using System.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace framewordv2.ContenView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Notifi : RenrelorContentView
    {
        public DataTable dtData;
        public DataTable dtMaster;
        private ObservableCollection<DataNoti> _DataNoti = new ObservableCollection<DataNoti>();
        public Notifi()
        {
            InitializeComponent();
            // V_Load is async void, so the constructor returns before the list is filled.
            V_Load();
        }
        private async void V_Load()
        {
            // Parameters are joined with '#', so unit A01 and user bob give "A01#bob".
            var dt = await RenrelorSmlib.SQLExecute("CP_MobiSysGetPush", user.Ma_Dvcs + "#" + user.UserName, false);
            if (dt == null)
                return;
            if (!dt.status)
            {
                Msgbox(dt.message);
                return;
            }
            
            foreach (RenrelorDataRow item in dt.data.Tables(0))
            {
                
                var D = new DataNoti() { dtdataItem = item };
                D.BindingData(dt.data.Tables(2));
                _DataNoti.Add(D);
            }
            MsgListData.ItemsSource = _DataNoti;
        }

        private async void RenrelorListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            var item = (RenrelorDataRow)e.ItemData;
            if (item == null)
                return;
            var dt = await RenrelorSmlib.SQLExecute("CP_MobiSysDowloadFile", item["Stt_Rec"].ToString() + "#" + item["Stt"].ToString() + "#" + user.Ma_Dvcs + "#" + user.UserName, false);
            if (dt == null)
                return;
            if (!dt.status)
            {
                Msgbox(dt.message);
                return;
            }
            // Only the first row of the first returned table is saved.
            RenrelorSmodb.SaveFile(dt.data.Tables(0).Rows(0)["file_name"].ToString(), dt.data.Tables(0).Rows(0)["file_bit"].ToString(), "");
            return;
        }
    }
}
