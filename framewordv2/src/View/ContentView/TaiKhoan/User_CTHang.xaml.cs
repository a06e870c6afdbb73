/*
 * Loads a member's tier page. One SQL call returns five tables, which are split by position among
 * three tab views and the page binding. A progress bar is then set from two point fields of the
 * first row.
 */
using framewordv2.View.ContentView.TaiKhoan.ContentView;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.TaiKhoan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class User_CTHang : RenrelorForm
    {
        RenrelorDataRow drPH;
        RenrelorDataTable dtDmHang, dtCTHang, dtKM, dtLichSu;
        TT_Hang cvTT;
        DiemDaDung cvDiem;
        LichSuDiem cvLS;
        public User_CTHang()
        {
            InitializeComponent();
            AddBarControl("Hạng thành viên", false, false);
        }
        protected override async void V_LoadFrom()
        {
            base.V_LoadFrom();
            ReturnData rt = await RenrelorSmlib.SQLExecute(cp_name, strParameter, false);
            // A null result leaves the page empty with no message, while a failed status shows the
            // returned message.
            if (rt == null) return;    
            if (!rt.status)
            {
                Msgbox(rt.message);
                return;
            }    
            // Tables are read by position, so the query must return them in this order: table 0
            // supplies the bound row, and tables 1 to 4 go to the tab views.
            drPH       = rt.data.Tables(0).Rows(0);
            dtDmHang   = rt.data.Tables(1);
            dtCTHang = rt.data.Tables(2);
            dtLichSu = rt.data.Tables(3);
            dtKM     = rt.data.Tables(4);

            cvTT = new TT_Hang();
            cvTT.dtHang = dtDmHang;
            cvTT.dtCTHang = dtCTHang;
            cvTT.V_LoadData();
            tabTTHang.Content = cvTT;

            cvDiem = new DiemDaDung();
            cvDiem.dtDiem = dtKM;
            cvDiem.V_LoadData();
            tabKM.Content = cvDiem;

            cvLS = new LichSuDiem();
            cvLS.dtLSDiem = dtLichSu;
            cvLS.V_LoadData();
            tabTTLS.Content = cvLS;

            this.BindingContext = drPH;

            //Gán thanh hạng
            double dSH = Convert.ToDouble(drPH["Diem_XetHang"]);
            double dDG = Convert.ToDouble(drPH["Diem_LenHang"]) + Convert.ToDouble(drPH["Diem_XetHang"]);
            // Example: Diem_XetHang 300 and Diem_LenHang 200 give 300 / 500 × 100 = 60.
            progressPer.Progress = ((dSH / dDG) * 100);
        }
    }
}
