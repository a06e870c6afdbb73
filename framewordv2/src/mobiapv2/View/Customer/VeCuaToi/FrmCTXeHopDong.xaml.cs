/*
 * Shows one booking's contract and vehicle details. Each time the page appears, it runs the query
 * named by the base form and takes a header row, a contract-detail table and a vehicle table from
 * the result. It binds these tables to the page and shows or hides the rate and cancel buttons
 * from flags in the header. The button handlers read more query names and parameters from the same
 * header row to open PDF viewers or the rating form, or to cancel the booking after the user
 * confirms. The handlers read drPH, so they need OnAppearing to have loaded it.
 */
using Newtonsoft.Json;
using System;
using framewordv2;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Syncfusion.DataSource;
using Syncfusion.SfDataGrid.XForms;
using Plugin.Media;
using System.Runtime.Versioning;
namespace mobiapv2.View.Customer.VeCuaToi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmCTXeHopDong : RenrelorForm
    {
        /// <summary>
        /// Header row from table 0. It is the page's binding context and holds the page names,
        /// query names and parameters the buttons use. It stays null until a load passes the check.
        /// </summary>
        RenrelorDataRow drPH;
        RenrelorDataTable dtCTHD;
        RenrelorDataTable dtXe;
        string Ma_Dat_Cho;
        RenrelorPopup popup = new RenrelorPopup();
        public FrmCTXeHopDong()
        {
            InitializeComponent();
            this.AddBarControl("Chi tiết xe hợp đồng", false, false);
            V_AddHandle();
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Loads the booking on every appearance, so returning from the rating or PDF screens
            // reloads it. cp_name and strParameter come from the RenrelorForm base and must be set
            // before the form is shown.
            ReturnData dataReturn = await this.RenrelorSmlib.SQLExecute(cp_name, strParameter, false);
            if (!await this.RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
            {
                return;
            }
            // Only the first row of table 0 is used, and the result must contain at least three
            // tables.
            drPH = dataReturn.data.Tables(0).Rows(0);
            dtCTHD = dataReturn.data.Tables(1);
            dtXe = dataReturn.data.Tables(2);
            // A flag of "0" hides the button. Any other text, including an empty value, shows it.
            if (drPH["DanhGia"].ToString() == "0")
            {
                cmdDanhGia.IsVisible = false;
            }
            else
            {
                cmdDanhGia.IsVisible = true;
            }
            // groupby is a constant, so the check below always passes.
            string groupby = "caption_LoaiXe";
            if (!String.IsNullOrEmpty(groupby))
            {
                // Clearing first keeps each new appearance from adding another copy of the same
                // group descriptor.
                lsDataXe.DataSource.GroupDescriptors.Clear();
                lsDataXe.DataSource.GroupDescriptors.Add(new GroupDescriptor()
                {
                    PropertyName = "StrKey",
                    KeySelector = (object sender) => {
                        // Each vehicle row is grouped by the text of its caption_LoaiXe column.
                        var rowdata = ((RenrelorDataRow)sender)[groupby].ToString();
                        return rowdata;
                    }
                });
            }
            if (drPH["Huy"].ToString() == "0")
            {
                cmdHuy.IsVisible = false;
            }
            else
            {
                cmdHuy.IsVisible = true;
            }
            lsDataHD.ItemsSource = dtCTHD;
            // Heights are row count times a fixed size. For example, 5 detail rows give 145 and 3
            // vehicles give 144, and group headers add nothing.
            stackDataHD.HeightRequest = dtCTHD.Count * 29;
            lsDataXe.ItemsSource = dtXe;
            lsDataXe.HeightRequest = dtXe.Count * 48;
            this.BindingContext = drPH;
        }
        private void V_AddHandle()
        {
            // The handlers are attached once, in the constructor, so reloading in OnAppearing does
            // not attach them again.
            cmdHuy.Clicked += V_Huy;
            cmdDanhGia.Clicked += V_DanhGia;
            cmdShow.Clicked += V_Show;
            cmdHidden.Clicked += V_Hidden;
            cmdHD.Clicked += V_HopDong;
            cmdPhuLuc.Clicked += V_PhuLuc;
        }
        /// <summary>
        /// Opens the contract annex in FrmViewPDF. V_HopDong does the same for the contract, using
        /// its own columns of the header row.
        /// </summary>
        private void V_PhuLuc(RenrelorFram sender, EventArgs e)
        {
            string PageName = "FrmViewPDF";
            string CP_Name = drPH["CP_Name_Phu_Luc"].ToString();
            string strParam = drPH["strParameter_Phu_Luc"].ToString();
            this.RenrelorSmodb.CallForm(PageName, CP_Name, strParam);
        }
        private void V_HopDong(RenrelorFram sender, EventArgs e)
        {
            string PageName = "FrmViewPDF";
            string CP_Name = drPH["CP_Name_Hop_Dong"].ToString();
            string strParam = drPH["strParameter_Hop_Dong"].ToString();
            this.RenrelorSmodb.CallForm(PageName, CP_Name, strParam);
        }
        /// <summary>
        /// V_Hidden and V_Show swap the visibility of the vehicle list and the collapsed panel.
        /// </summary>
        private void V_Hidden(RenrelorFram sender, EventArgs e)
        {
            stackList.IsVisible = false;
            stackShow.IsVisible = true;
        }
        private void V_Show(RenrelorFram sender, EventArgs e)
        {
            stackList.IsVisible = true;
            stackShow.IsVisible = false;
        }
        private void V_DanhGia(object sender, EventArgs e)
        {
            string PageName = drPH["PageName_Danh_Gia"].ToString();
            string CP_Name = drPH["CP_Name_Danh_Gia"].ToString();
            string strParam = drPH["StrParameter_Danh_Gia"].ToString();
            this.RenrelorSmodb.CallForm(PageName, CP_Name, strParam);
        }
        private void V_Call(RenrelorLabel sender, EventArgs e)
        {
            RenrelorDataRow rowData = (RenrelorDataRow)sender.BindingContext;
            this.RenrelorSmodb.V_Call("0900000000");
        }
        private void V_Huy(object sender, EventArgs e)
        {
            // The values are read before the dialog so the local function below can use them once
            // the user accepts.
            Ma_Dat_Cho = drPH["Ma_Dat_Cho"].ToString();
            string CP_Name = drPH["CP_Name_Huy"].ToString();
            string strParam = drPH["StrParameter_Huy"].ToString();
            msgbox($"Bạn có chắc chắn muốn hủy mã đặt chỗ {Ma_Dat_Cho} ?", "Chấp nhận", "Hủy", V_ThucHienHuy);
            // Runs only when the user picks the accept button. If the check passes, it shows the
            // status from table 0.
            async void V_ThucHienHuy(object sendi, EventArgs ei)
            {
                ReturnData dataReturn = await this.RenrelorSmlib.SQLExecute(CP_Name, strParam, false);
                if (await this.RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
                {
                    this.RenrelorSmodb.PopupNotifiStatus(dataReturn.data.Tables(0), (iTrue, ei) =>
                    {
                        // The popup returns a bool, and true closes this form.
                        if ((bool)iTrue)
                        {
                            this.Close();
                        }
                    });
                }
            }
        }
    }
}
