/*
 * Shows and edits customer contact details for a trip. On load, one stored procedure returns a
 * dataset: row 0 of its first table becomes the page binding context, and the rows of its second
 * table are wrapped as TTKhachHang list items. Tapping a pick-up or drop-off label opens the
 * ChonDiaDiem picker, geocodes the chosen place and asks CP_Mobi_VTHK_GetTrungChuyen for a
 * Trung_Chuyen value, writing both into the row. Each item wraps a row of that second table, so
 * these edits are what V_Save serialises and submits. A confirmed save copies result columns back
 * into dataLoTrinh and closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using framewordv2;
using framewordv2.View;

namespace mobiapv2.View.Customer.ThanhToan
{
    public partial class FrmTTKhachHang : RenrelorForm
    {
        /// <summary>
        /// en-GB formats coordinates with a dot as the decimal separator, so 10.762 is sent as
        /// "10.762" whatever the device culture is.
        /// </summary>
        CultureInfo culture = CultureInfo.CreateSpecificCulture("en-GB");
        private List<TTKhachHang> dataKH = new List<TTKhachHang>();
        /// <summary>
        /// Must be assigned by the opener before saving, because V_Save writes into its dtdataItem.
        /// </summary>
        public DataLoTrinh dataLoTrinh;
        /// <summary>
        /// Holds the second table returned by a successful save, for the caller to read after the
        /// form closes.
        /// </summary>
        public RenrelorDataTable dtTTKH;
        RenrelorDataSet dsdata;
        /// <summary>
        /// These coordinates are fields shared by all four picker handlers. The two pick-up
        /// handlers and DiaDiemTra2 write LastDi/LongDi, and only DiaDiemTra writes
        /// LastDen/LongDen. When geocoding returns null, the last stored pair is sent again, or 0.0
        /// if no location has been found yet.
        /// </summary>
        double LastDi = 0.0;
        double LongDi = 0.0;
        double LastDen = 0.0;
        double LongDen = 0.0;
        RenrelorDataRow dr;
        /// <summary>
        /// Set to true only when a save is confirmed.
        /// </summary>
        public bool isSuccess = false;
        public FrmTTKhachHang()
        {
            InitializeComponent();
        }

        /// <summary>
        /// If the data check fails, the method returns before the title bar, save button or
        /// bindings are created.
        /// </summary>
        protected async override void V_LoadFrom()
        {
            base.V_LoadFrom();
            var dataReturn = await RenrelorSmlib.SQLExecute(this.cp_name, this.strParameter);
            if (!(await this.RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))) return;
            AddBarControl("Thông tin khách hàng");

            RenrelorFram tbCHU = new RenrelorFram();
            tbCHU.Padding = new Thickness(12, 2, 12, 4);

            tbCHU.BorderColor = Color.FromHex("#323232");

            RenrelorLabel lbl = new RenrelorLabel();
            lbl.Text = "Lưu";
            lbl.TextColor = Color.FromHex("#323232");
            // The framed label in column 3, row 0 of the header grid acts as the save button.
            tbCHU.ActivClick = true;
            tbCHU.Clicked += V_Save;
            tbCHU.Content = lbl;
            gridDefault.Children.Add(tbCHU, 3, 0);

            dsdata = dataReturn.data;
            // List items are built only when the first row of the second table has IsEnable equal
            // to "True". Otherwise the list stays empty, although a save still sends that table.
            if (dsdata[1].Rows(0)["IsEnable"].ToString() == "True")
            {
                foreach (var item in dsdata[1])
                {
                    dataKH.Add(new TTKhachHang(item));
                }
            }
            dr = dsdata[0].Rows(0);
            ListData.ItemsSource = dataKH;
            BindingContext = dr;
        }
        /// <summary>
        /// Toggles one item between compact and expanded: the caption, the is_KH2 flag ("1"/"0"),
        /// ishow and the height all flip together. Height doubles when below 400 and halves
        /// otherwise, so the default 350 goes to 700 and back to 350. ListData.ItemSize then takes
        /// this item's new height.
        /// </summary>
        void RenrelorButton_Clicked(System.Object sender, System.EventArgs e)
        {
            var Cybersender = (RenrelorButton)sender;
            Cybersender.Text = Cybersender.Text == "Thu gọn" ? "Thêm thông tin liên hệ" : "Thu gọn";
            TTKhachHang dt = Cybersender.BindingContext as TTKhachHang;
            dt.dataKH["is_KH2"] = dt.dataKH["is_KH2"] == "1" ? "0" : "1";
            dt.dataKH.RefreshData();
            dt.ishow = !dt.ishow;
            dt.HeightStack = dt.HeightStack < 400 ? dt.HeightStack*2 : dt.HeightStack/2;
            ListData.ItemSize = dt.HeightStack;
            dt.dataKH.RefreshData();
        }
        /// <summary>
        /// Picks the second drop-off point. It uses stop code ma_dd_b, opens the picker in the
        /// "DEN" direction and stores the result in DIA_CHI_TRA2 and Is_TC_tra2.
        /// </summary>
        void DiaDiemTra2(RenrelorLabel sender, System.EventArgs e)
        {
            var dt = (TTKhachHang)sender.BindingContext;
            var ID_LoTrinh = dt.dataKH["ID_LoTrinh"].ToString();
            var driver = dsdata[1].Select("ID_LoTrinh = '" + ID_LoTrinh + "'")[0];
            String stt_rec = dt.dataKH["stt_rec"].ToString();
            String ma_tuyen = dt.dataKH["ma_tuyen"].ToString();
            String ma_sp = dt.dataKH["ma_sp"].ToString();
            String ma_dd = dt.dataKH["ma_dd_b"].ToString();
            ChonDiaDiem frm = new ChonDiaDiem();
            frm.chieuDi = "DEN";
            frm.Show(Application.Current.MainPage as ContentPage);
            // The handler runs when the picker closes. If nothing was chosen, the label and the
            // row are left as they were.
            frm.CloseEvent += new RenrelorForm.OnClose(async _sender =>
            {
                if(frm.ItemSelect != null)
                {
                    String dia_diem = frm.ItemSelect["Ten_DD"].ToString();
                    sender.Text = dia_diem;
                    sender.TextColor = Color.FromHex("#323232");
                    // Geocodes the place name and stores index 0 into LastDi and index 1 into
                    // LongDi for the call below.
                    var location = await RenrelorSmodb.getLocationsAsync(dia_diem);
                    if (location != null)
                    {
                        LastDi = location[0];
                        LongDi = location[1];
                    }
                    dt.dataKH["DIA_CHI_TRA2"] = dia_diem.ToString();
                    // Parameters are joined with '#' in a fixed order: place name, LastDi, LongDi,
                    // ma_tuyen, ma_sp, stt_rec, ma_dd, then the user's Ma_Dvcs and UserName.
                    var dataTrungChuyen = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_GetTrungChuyen", dia_diem + "#" + LastDi.ToString(culture) + "#" + LongDi.ToString(culture) + "#" + ma_tuyen + "#" + ma_sp + "#" + stt_rec + "#" + ma_dd + "#" + user.Ma_Dvcs + "#" + user.UserName);
                    if (!(await this.RenrelorSmodb.V_CheckDataReturnAsync(dataTrungChuyen))) return;
                    // The Trung_Chuyen value is read from the first row of the first result table
                    // and kept as text.
                    dt.dataKH["Is_TC_tra2"] = dataTrungChuyen.data[0].Rows(0)["Trung_Chuyen"].ToString();
                    dt.dataKH.RefreshData();
                    ListData.RefreshView();
                }
            }
            );
        }
        /// <summary>
        /// Same flow for the second pick-up point, using ma_dd_a, direction "DI", and the columns
        /// DIA_CHI_DON2 and Is_TC_don2.
        /// </summary>
        void DiaDiemDon2(RenrelorLabel sender, System.EventArgs e)
        {
            var dt = (TTKhachHang)sender.BindingContext;
            var ID_LoTrinh = dt.dataKH["ID_LoTrinh"].ToString();
            var driver = dsdata[1].Select("ID_LoTrinh = '" + ID_LoTrinh + "'")[0];
            String stt_rec = dt.dataKH["stt_rec"].ToString();
            String ma_tuyen = dt.dataKH["ma_tuyen"].ToString();
            String ma_sp = dt.dataKH["ma_sp"].ToString();
            String ma_dd = dt.dataKH["ma_dd_a"].ToString();
            ChonDiaDiem frm = new ChonDiaDiem();
            frm.chieuDi = "DI";
            frm.Show(Application.Current.MainPage as ContentPage);
            frm.CloseEvent += new RenrelorForm.OnClose(async _sender =>
            {
                if (frm.ItemSelect != null)
                {
                    String dia_diem = frm.ItemSelect["Ten_DD"].ToString();
                    sender.Text = dia_diem;
                    sender.TextColor = Color.FromHex("#323232");
                    var location = await RenrelorSmodb.getLocationsAsync(dia_diem);
                    if (location != null)
                    {
                        LastDi = location[0];
                        LongDi = location[1];
                    }
                    dt.dataKH["DIA_CHI_DON2"] = dia_diem.ToString();
                    var dataTrungChuyen = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_GetTrungChuyen", dia_diem + "#" + LastDi.ToString(culture) + "#" + LongDi.ToString(culture) + "#" + ma_tuyen + "#" + ma_sp + "#" + stt_rec + "#" + ma_dd + "#" + user.Ma_Dvcs + "#" + user.UserName);
                    if (!(await this.RenrelorSmodb.V_CheckDataReturnAsync(dataTrungChuyen))) return;
                    dt.dataKH["Is_TC_don2"] = dataTrungChuyen.data[0].Rows(0)["Trung_Chuyen"].ToString();
                    dt.dataKH.RefreshData();
                    ListData.RefreshView();
                }
            }
            );
        }
        /// <summary>
        /// First pick-up point, wired with an object sender that is cast to RenrelorLabel; it
        /// writes DIA_CHI_DON1 and Is_TC_don1.
        /// </summary>
        void DiaDiemDon(System.Object sender, System.EventArgs e)
        {
            var dt = (TTKhachHang)((RenrelorLabel)sender).BindingContext;
            var ID_LoTrinh = dt.dataKH["ID_LoTrinh"].ToString();
            var driver = dsdata[1].Select("ID_LoTrinh = '" + ID_LoTrinh + "'")[0];
            String stt_rec = dt.dataKH["stt_rec"].ToString();
            String ma_tuyen = dt.dataKH["ma_tuyen"].ToString();
            String ma_sp = dt.dataKH["ma_sp"].ToString();
            String ma_dd = dt.dataKH["ma_dd_a"].ToString();
            ChonDiaDiem frm = new ChonDiaDiem();
            frm.chieuDi = "DI";
            frm.Show(Application.Current.MainPage as ContentPage);
            frm.CloseEvent += new RenrelorForm.OnClose(async _sender =>
            {
                if (frm.ItemSelect != null)
                {
                    String dia_diem = frm.ItemSelect["Ten_DD"].ToString();
                    ((RenrelorLabel)sender).Text = dia_diem;
                    ((RenrelorLabel)sender).TextColor = Color.FromHex("#323232");
                    var location = await RenrelorSmodb.getLocationsAsync(dia_diem);
                    if (location != null)
                    {
                        LastDi = location[0];
                        LongDi = location[1];
                    }
                    dt.dataKH["DIA_CHI_DON1"] = dia_diem.ToString();
                    var dataTrungChuyen = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_GetTrungChuyen", dia_diem + "#" + LastDi.ToString(culture) + "#" + LongDi.ToString(culture) + "#" + ma_tuyen + "#" + ma_sp + "#" + stt_rec + "#" + ma_dd + "#" + user.Ma_Dvcs + "#" + user.UserName);
                    if (!(await this.RenrelorSmodb.V_CheckDataReturnAsync(dataTrungChuyen))) return;
                    dt.dataKH["Is_TC_don1"] = dataTrungChuyen.data[0].Rows(0)["Trung_Chuyen"].ToString();
                    dt.dataKH.RefreshData();
                    ListData.RefreshView();
                }
            }
            );
        }
        /// <summary>
        /// First drop-off point. Unlike the other three handlers, it keeps its coordinates in
        /// LastDen/LongDen; it writes DIA_CHI_TRA1 and Is_TC_tra1.
        /// </summary>
        void DiaDiemTra(System.Object sender, System.EventArgs e)
        {
            var dt = (TTKhachHang)((RenrelorLabel)sender).BindingContext;
            var ID_LoTrinh = dt.dataKH["ID_LoTrinh"].ToString();
            String stt_rec = dt.dataKH["stt_rec"].ToString();
            String ma_tuyen = dt.dataKH["ma_tuyen"].ToString();
            String ma_sp = dt.dataKH["ma_sp"].ToString();
            String ma_dd = dt.dataKH["ma_dd_b"].ToString();
            ChonDiaDiem frm = new ChonDiaDiem();
            frm.chieuDi = "DEN";
            frm.Show(Application.Current.MainPage as ContentPage);
            frm.CloseEvent += new RenrelorForm.OnClose(async _sender =>
            {
                if (frm.ItemSelect != null)
                {
                    String dia_diem = frm.ItemSelect["Ten_DD"].ToString();
                    ((RenrelorLabel)sender).Text = dia_diem;
                    
                    ((RenrelorLabel)sender).TextColor = Color.FromHex("#323232");
                    var location = await RenrelorSmodb.getLocationsAsync(dia_diem);
                    if (location != null)
                    {
                        LastDen = location[0];
                        LongDen = location[1];
                    }
                    dt.dataKH["DIA_CHI_TRA1"] = dia_diem.ToString();
                    var dataTrungChuyen = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_GetTrungChuyen", dia_diem + "#" + LastDen.ToString(culture) + "#" + LongDen.ToString(culture) + "#" + ma_tuyen + "#" + ma_sp + "#" + stt_rec + "#" + ma_dd + "#" + user.Ma_Dvcs + "#" + user.UserName);
                    if (!(await this.RenrelorSmodb.V_CheckDataReturnAsync(dataTrungChuyen))) return;
                    dt.dataKH["Is_TC_tra1"] = dataTrungChuyen.data[0].Rows(0)["Trung_Chuyen"].ToString();
                    dt.dataKH.RefreshData();
                    ListData.RefreshView();
                }
            }
            );
        }
        /// <summary>
        /// Sends the whole second table, including edits made through the list items, converted by
        /// ConvertdataToXm under the name "DmCart", together with the user's unit and name. The
        /// last result table drives the status popup, and only a true confirmation updates state
        /// and closes the form.
        /// </summary>
        async void V_Save(RenrelorFram sender, System.EventArgs e)
        {
            var strXM = this.RenrelorSmodb.ConvertdataToXm(dsdata[1], "DmCart");
            var returnDataSave = await RenrelorSmlib.SQLExecute("CP_MoBi_VTHK_InfoCus_Save", strXM + "#" + user.Ma_Dvcs + "#" + user.UserName);
            if (!(await this.RenrelorSmodb.V_CheckDataReturnAsync(returnDataSave))) return;
            this.RenrelorSmodb.PopupNotifiStatus(returnDataSave.data[returnDataSave.data.Count -1], (itrue, ei) =>
            {
                if ((bool)itrue)
                {
                    isSuccess = true;
                    // Copies the note text and its colour from the first result row into the trip
                    // item, then refreshes that item so the caller's view updates.
                    dataLoTrinh.dtdataItem["Ghi_Chu_ThongTin"] = returnDataSave.data[0].Rows(0)["Ghi_Chu_ThongTin"].ToString();
                    dataLoTrinh.dtdataItem["Forecolor_Thongtin"] = returnDataSave.data[0].Rows(0)["Forecolor_Thongtin"].ToString();
                    var frm = new FrmThanhToan();
                    frm.is_CapNhat = dataLoTrinh.dtdataItem["Ghi_Chu_ThongTin"].ToString();
                    dataLoTrinh.dtdataItem.RefreshData();
                    dtTTKH = returnDataSave.data[1];
                    this.SaveOk = true;
                    this.Close();
                }
            });

        }
    }
    /// <summary>
    /// Pairs a data row with display state for one list entry, raising PropertyChanged when the
    /// expanded flag or the height changes so bound views update.
    /// </summary>
    public class TTKhachHang : INotifyPropertyChanged
    {
        private bool _ishow;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 350 is the compact height, which RenrelorButton_Clicked doubles to 700 when expanding.
        /// </summary>
        private double _heightStack = 350;
        public RenrelorDataRow dataKH { get; set; }
        public bool ishow
        {
            get { return _ishow; }
            set
            {
                _ishow = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ishow"));
                }
            }
        }
        public double HeightStack
        {
            get { return _heightStack; }
            set
            {
                _heightStack = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("HeightStack"));
                }
            }
        }
        /// <summary>
        /// The row is kept by reference, so changes made through dataKH land in the shared dataset
        /// table.
        /// </summary>
        public TTKhachHang(RenrelorDataRow Data)
        {
            this.dataKH = Data;
            ishow = false;
            _heightStack = 350;
        }
    }
}
