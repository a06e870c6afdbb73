/*
 * Shows the rows of dtDSChuyen in a list, with a note area driven by the flags of drPH, and opens
 * a shared popup for a tapped row. Callers must set dtDSChuyen, drPH and _frmLotrinh before
 * V_LoadData, since it binds both and the refresh and popup-close handlers call back into
 * _frmLotrinh. Each tap builds a new cvChonCho from the row, and closing the popup updates
 * _frmLotrinh and, if seats were chosen, the row.
 */
using framewordv2;
using mobiapv2.View.Customer.ChonXe;
using Syncfusion.ListView.XForms;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mobiapv2.View.Customer.ChonXe.ContenView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cvLoTrinh : RenrelorContentView
    {
        public LoTrinh _frmLotrinh;
        /// <summary>
        /// One popup serves every tap, so the single Closed handler attached in the constructor
        /// covers each showing.
        /// </summary>
        RenrelorPopup popup = new RenrelorPopup();
        public string is_Di;
        public string isVe;
        public RenrelorDataTable dtDSChuyen;
        public RenrelorDataRow drPH;
        public cvLoTrinh()
        {
            InitializeComponent();
            V_Addhandler();
        }

        public override void V_LoadData()
        {
            base.V_LoadData();
            DataChuyen.ItemsSource = dtDSChuyen;
            BindingContext = drPH;

            // If both flags are "1", the second block runs last and Thong_Bao_Ve replaces
            // Thong_Bao_Di. Any other mix keeps the earlier visibility of stackNote.
            if (drPH["Is_Chuyen_Di"].ToString() == "1")
            {
               stackNote.IsVisible = true;
                txtNote.Text = drPH["Thong_Bao_Di"].ToString(); ;
                // An empty note hides only the text, while stackNote stays visible.
                txtNote.IsVisible = txtNote.Text == "" ? false : true;
            }
            if (drPH["Is_Chuyen_Ve"].ToString() == "1") {
                stackNote.IsVisible = true;
                txtNote.Text = drPH["Thong_Bao_Ve"].ToString(); ;
                txtNote.IsVisible = txtNote.Text == "" ? false : true;
            }
            if (drPH["Is_Chuyen_Ve"].ToString() == "0" && drPH["Is_Chuyen_Di"].ToString() == "0")
            {
                stackNote.IsVisible = false;
            }
        }
        private void V_Addhandler()
        {
            DataChuyen.ItemTapped += V_DataChuyen;
            popup.Closed += V_PopupClosed;
            refreshView.Refreshing += refreshView_Refreshing;
        }

        private async void refreshView_Refreshing(object sender, EventArgs e)
        {
            refreshView.IsRefreshing = true;
            // The indicator stays on for at least one second before _frmLotrinh reloads.
            await Task.Delay(1000);
            _frmLotrinh.V_Load();
            refreshView.IsRefreshing = false;
        }

        void V_DataChuyen(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Any tapped item that is not a record is ignored.
            if (e.ItemType != ItemType.Record)
            {
                return;
            }
            RenrelorDataRow drItem = (RenrelorDataRow)e.ItemData;
            cvChonCho frmchoncho = new cvChonCho();
            frmchoncho.cp_name = drItem["cp_name"].ToString();
            frmchoncho.strParameter = drItem["strParameter"].ToString();
            frmchoncho.drLotrinh = drItem;
            // The row's fields are assigned first so that V_LoadData can read them.
            frmchoncho.V_LoadData();
            frmchoncho.thisParent = popup;
            popup.ContentView = frmchoncho;
            popup.ShowBotton(false,"");
        }
        void V_PopupClosed(object sender, EventArgs e)
        {
            // After the popup closes, the ticket count and the booking state are refreshed first,
            // then the tapped row, which the seat view shown in the popup holds.
            cvChonCho frmchoncho = (cvChonCho)popup.ContentView;
            _frmLotrinh.getSlVe();
            _frmLotrinh.V_UpdateStt();
            // With no seats chosen, Visible_So_Ghe is left as it was rather than reset.
            if (frmchoncho.sl_Ghe_Da_Chon > 0)
            {
                frmchoncho.drLotrinh["Visible_So_Ghe"] = 1;
                frmchoncho.drLotrinh.RefreshData();
            }
        }
    }
}
