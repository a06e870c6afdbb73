/*
 * Shows the details of one booking and its tickets, and lets the user act on the whole booking or
 * on single tickets. Each time the page appears it runs RenrelorSmlib.SQLExecute with cp_name and
 * strParameter. The first row of the first result table becomes the header bound to the page, and
 * the second table fills the ticket list. Button handlers take procedure names, page names and
 * parameter strings from the header or from the tapped ticket row. They then either confirm and
 * execute, or open another form. The index field carries a row position from the promotion and
 * points handlers to the next OnAppearing, which scrolls back to that row.
 */
using System;
using System.Linq;
using System.Net.Http.Headers;
using framewordv2.View.ContentView.ThanhToan;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace framewordv2.View.ContentView.VeCuaToi
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FrmCTVe : RenrelorForm
	{
		/// <summary>
		/// Header row of the booking, read on every load and shared by the whole-booking handlers
		/// (cancel all, pay all, single-ticket payment) for their procedure names and ids.
		/// </summary>
		private RenrelorDataRow drPH;
		private RenrelorDataTable dtDSVe;
		private RenrelorDataTable dtPH;
        /// <summary>
        /// Row to scroll to on the next appearance, taken from a ticket's Stt before opening the
        /// promotion or points page, and reset to 0 once used.
        /// </summary>
        private int index = 0;
        private String id_ve = "";
		public FrmCTVe()
		{
			InitializeComponent();
			AddBarControl("Chi tiết vé", false, false);
			// Handlers are attached here rather than in OnAppearing, so returning to the page does
			// not subscribe them a second time.
			V_AddHandle();

		}
		protected override async void OnAppearing()
		{
			base.OnAppearing();
			// The query runs on every appearance, so the page is reloaded when the user comes back
			// from the cancel, refund or payment pages.
			ReturnData dataReturn = await RenrelorSmlib.SQLExecute(cp_name, strParameter, false);
			if (!await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
				return;
            // Rows(0) assumes the first table has at least one row; V_CheckDataReturnAsync only
            // decides whether the call result is usable.
            drPH = dataReturn.data.Tables(0).Rows(0);
            dtPH = dataReturn.data.Tables(0);
            dtDSVe = dataReturn.data.Tables(1);
            this.id_ve = drPH["ID_Ve"].ToString();
            BindingContext = drPH;
			DataCTVe.ItemsSource = dtDSVe;
            // With one ticket or none, the stackDoiHuy area is hidden.
            if (dtDSVe.Count <= 1)
            {

                stackDoiHuy.IsVisible = false;
            }
            // Cancel-all is shown only when HuyToanBo is exactly "1".
            cmdHuyAll.IsVisible = drPH["HuyToanBo"].ToString() == "1";
			// Pay-all needs both more than one ticket and a positive remaining amount; for
			// example, two tickets with T_Con_Lai 150000 show it, while T_Con_Lai 0 hides it.
			cmdThanhToan.IsVisible = dtDSVe.Count > 1 && Convert.ToDouble(drPH["T_Con_Lai"]) > 0;
            // Scrolls to the saved row and then resets index, so later appearances start at row 0.
            DataCTVe.LayoutManager.ScrollToRowIndex(index, Syncfusion.ListView.XForms.ScrollToPosition.End, false);
            index = 0;
        }
		/// <summary>
		/// Check button vùng tất cả như: Hủy tất cả,...
		/// </summary>
		private void V_CheckBtnAll()
		{
			// Collects the matching tickets only so they can be counted at the end.
			RenrelorDataTable dt = new RenrelorDataTable();
			double t_Tien_Tat_Ca = 0, t_ConLai_Tat_Ca = 0, t_KhuyenMai_Tat_Ca = 0, t_PhatSinh_Tat_Ca = 0, t_Da_TT_Tat_Ca = 0;
			// Only tickets whose Ma_Post satisfies the filter ">= '02'" contribute to the totals.
			foreach (RenrelorDataRow x in dtDSVe.Select("Ma_Post >='02'"))
			{
				dt.Add(x);
				t_Tien_Tat_Ca += Convert.ToDouble(x["Thanh_Tien"]);
				t_ConLai_Tat_Ca += Convert.ToDouble(x["Con_Lai"]);
				t_KhuyenMai_Tat_Ca += Convert.ToDouble(x["Khuyen_Mai"]);
				t_PhatSinh_Tat_Ca += Convert.ToDouble(x["GT_Phat"]);
				t_Da_TT_Tat_Ca+=Convert.ToDouble(x["Da_TT"]);
			}
			// Each total is stored twice, as a number and as display text; 1250000 becomes
			// "1,250,000 đ", and 0 becomes "0 đ" because of the final 0 in the pattern.
			drPH["T_Gia_Ve"] = t_Tien_Tat_Ca;
			drPH["strT_Gia_Ve"] = t_Tien_Tat_Ca.ToString("###,###,###,###,##0") + " đ";
			drPH["T_Con_Lai"] = t_ConLai_Tat_Ca;
			drPH["strT_Con_Lai"] = t_ConLai_Tat_Ca.ToString("###,###,###,###,##0") + " đ";
			drPH["T_Khuyen_Mai"] = t_KhuyenMai_Tat_Ca;
			drPH["strT_Khuyen_Mai"] = t_KhuyenMai_Tat_Ca.ToString("###,###,###,###,##0") + " đ";
			drPH["T_Da_TT"] = t_Da_TT_Tat_Ca;
			drPH["strT_Da_TT"] = t_Da_TT_Tat_Ca.ToString("###,###,###,###,##0") + " đ";
			drPH["T_GT_Phat"] = t_PhatSinh_Tat_Ca;
			drPH["strT_GT_Phat"] = t_PhatSinh_Tat_Ca.ToString("###,###,###,###,##0") + " đ";
			// Called once, after all ten header fields have been written.
			drPH.RefreshData();
			// Unlike OnAppearing, cancel-all here depends on more than one ticket matching the
			// filter.
			cmdHuyAll.IsVisible = dt.Count > 1;
		}
		/// <summary>
		/// Add sự kiện khi nhấn nút
		/// </summary>
		private void V_AddHandle()
		{
			cmdHuyAll.Clicked += V_HuyAll;
            cmdThanhToan.Clicked += V_ThanhToan_TatCa;
		}
        private void V_HuyAll(object sender, EventArgs e)
        {
            // Values are read before the dialog opens, so the confirm callback uses the header as
            // it is at click time.
            string va = drPH["Ma_Dat_Cho"].ToString();
            string cp_NameHuyVe = drPH["CP_Name_HuyVe"].ToString();
            string Id_Ve = drPH["Id_Ve"].ToString();
            // Builds the list of ticket codes from the Ma_Ve column of the whole ticket table.
            string ma_ve_huy = RenrelorSmodb.ConvertdataToXm(dtDSVe, "VTHK_VE_Huy", "Ma_Ve", null);
            // Fields are joined with '#'; with codes X, unit D and user U the result is
            // "A###X#D#U", leaving two empty fields after "A".
            string StrParameterHuyVe = "A###"+ma_ve_huy+"#" + user.Ma_Dvcs + "#" + user.UserName;
            // With "0", the cancel runs directly after confirmation; otherwise the page named in
            // PageName_HuyVe opens with the header's own StrParameter_HuyVe, and the string built
            // above is not used.
            if (drPH["Is_Form_HoanTien"].ToString() == "0")
            {
                msgbox("Bạn có chắc chắn muốn hủy toàn bộ vé của mã đặt chỗ " + va + " ?",
                    "Chấp nhận", "Hủy",
                    async (sendi, ei) =>
                    {
                        ReturnData returnDataSave = await RenrelorSmlib.SQLExecute(cp_NameHuyVe, StrParameterHuyVe);
                        if (!await RenrelorSmodb.V_CheckDataReturnAsync(returnDataSave))
                            return;
                        // Shows the status from the first returned table; the page itself is not
                        // reloaded here.
                        RenrelorSmodb.PopupNotifiStatus(returnDataSave.data.Tables(0));
                    });
            }
            else
                RenrelorSmodb.CallForm(drPH["PageName_HuyVe"].ToString(), drPH["CP_Name_HuyVe"].ToString(), drPH["StrParameter_HuyVe"].ToString());
        }
        /// <summary>
        /// Sự kiện khi hủy vé
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void V_HoanTien(object sender, EventArgs e)
		{
			// The sender is a button inside a ticket row template, so its BindingContext is that
			// ticket's row.
			RenrelorDataRow dr = (RenrelorDataRow)((RenrelorButton)sender).BindingContext;
            string cp_NameHuyVe = dr["CP_Name_HuyVe"].ToString();
            string strParameterHuyVe = dr["StrParameter_HuyVe"].ToString();
            string ma_ve = dr["Ma_Ve"].ToString();
            string Id_Ve= dr["Id_Ve"].ToString();
            // Same split as cancel-all, but per ticket, and the parameter string comes ready-made
            // from the row.
            if (dr["Is_Form_HoanTien"].ToString() == "0")
            {
                msgbox("Bạn có chắc muốn hủy vé " + ma_ve + " ?",
                    "Chấp nhận", "Hủy",
                    async(sendi, ei) =>
                    {
                        ReturnData returnDataSave = await RenrelorSmlib.SQLExecute(cp_NameHuyVe, strParameterHuyVe);
                        if (!await RenrelorSmodb.V_CheckDataReturnAsync(returnDataSave))
                            return;
                        RenrelorSmodb.PopupNotifiStatus(returnDataSave.data.Tables(0));
                    });
            }
            else
            {
                VE_HoanTien ve_HoanTien = new VE_HoanTien()
                {
                    cp_name = dr["CP_Name_HuyVe"].ToString(),
                    strParameter = dr["StrParameter_HuyVe"].ToString(),
                    Ma_Ve = dr["Ma_Ve"].ToString()
                };
                await ve_HoanTien.Show(this);
            }
            }
			/// <summary>
			/// Sự kiện khi đánh giá
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
		private void V_DanhGia(object sender, EventArgs e)
		{
			RenrelorDataRow drData = (RenrelorDataRow)((RenrelorButton)sender).BindingContext;
				// Procedure name, page and parameters all come from the tapped ticket row.
				RenrelorSmodb.CallForm(drData["PageName_DanhGia"].ToString(), drData["CP_Name_DanhGia"].ToString(), drData["StrParameter_DanhGia"].ToString());
		}
        /// <summary>
        /// Sự kiện khi vị trí xe
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void V_ViTriXe(object sender, EventArgs e)
		{
			RenrelorDataRow drData = (RenrelorDataRow)((RenrelorButton)sender).BindingContext;
			RenrelorSmodb.CallForm(drData["PageName_ViTriXe"].ToString(), drData["CP_Name_ViTriXe"].ToString(), drData["StrParameter_ViTriXe"].ToString());
		}
        /// <summary>
        /// Sự kiện khi đổi vé
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void V_DoiVe(object sender, EventArgs e)
        {
            RenrelorDataRow drData = (RenrelorDataRow)((RenrelorButton)sender).BindingContext;
            string cp_NameDoiVe = drData["CP_Name_DoiVe"].ToString();
            string StrParameterDoiVe = drData["strParameter_DoiVe"].ToString();
            string ma_ve = drData["Ma_Ve"].ToString();
            // Exchange always asks for confirmation and executes directly; there is no separate
            // form branch as in cancel.
            msgbox("Bạn có chắc chắn muốn đổi vé " + ma_ve + " ?",
                "Chấp nhận","Hủy",
                async (sendi, ei) =>
                {
                    ReturnData returnDataSave = await RenrelorSmlib.SQLExecute(cp_NameDoiVe, StrParameterDoiVe);
                    if (!await RenrelorSmodb.V_CheckDataReturnAsync(returnDataSave))
                        return;
                    RenrelorSmodb.PopupNotifiStatus(returnDataSave.data.Tables(0));

                });
        }
        /// <summary>
        /// sự kiện thanh toán khi bấm 1 vé 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void V_ThanhToan_MotVe(object sender, EventArgs e)
        {
            RenrelorDataRow drData = (RenrelorDataRow)((RenrelorButton)sender).BindingContext;
            FrmPTThanhToan thanhtoan= new FrmPTThanhToan()
            {
                id_ve= drPH["id_ve"].ToString(),
                 cp_name= drPH["CP_Name_ThanhToan"].ToString(),
                 ma_ve= drData["Ma_Ve"].ToString(),
                 Procedure=""
            };
            thanhtoan.Show(Application.Current.MainPage);
        }
        private void V_KhuyenMai(RenrelorLabel sender, EventArgs e)
        {
            RenrelorDataRow drData = (RenrelorDataRow)((RenrelorLabel)sender).BindingContext;
            // Saving Stt lets OnAppearing scroll back to this ticket when the promotion page
            // closes; Convert.ToInt32 throws if Stt is not numeric.
            index = Convert.ToInt32(drData["Stt"]);
            String id_ve = drData["Ma_Ve"].ToString().Trim();
            FrmCTVE_KhuyenMai thanhtoan = new FrmCTVE_KhuyenMai()
            {
                cp_name = "CP_Mobi_VTHK_DoiDiemKhuyenMai",
                strParameter = "A#2#" + id_ve + "#" + user.Ma_Dvcs + "#" + user.UserName,
                ma_ve = id_ve,
                Procedure = ""
            };
            // Data is loaded before the page is shown.
            thanhtoan.V_LoadData();
            thanhtoan.Show(Application.Current.MainPage);
        }
        private void V_DoiDiem(RenrelorLabel sender, EventArgs e)
        {
            RenrelorDataRow drData = (RenrelorDataRow)((RenrelorLabel)sender).BindingContext;
            String id_ve = drData["Ma_Ve"].ToString().Trim();
            index = Convert.ToInt32(drData["Stt"]);
            FrmCTVe_DoiDiem thanhtoan = new FrmCTVe_DoiDiem()
            {
                cp_name = "CP_Mobi_VTHK_DoiDiemKhuyenMai",
                strParameter = "A#1#" + id_ve + "#" + user.Ma_Dvcs + "#" + user.UserName,
                Procedure = ""
            };
            thanhtoan.V_LoadData();
            thanhtoan.Show(Application.Current.MainPage);
        }
        /// <summary>
        /// Runs the points exchange in mode 1 without opening a page.
        /// </summary>
        private async void V_Doi_Diem_KM(string _Ma_Ve, string _Loai)
        {
            string strParameter = "A#1#" + _Ma_Ve + "#" + user.Ma_Dvcs + "#" + user.UserName;
            ReturnData returnDataSave = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_DoiDiemKhuyenMai", strParameter);
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(returnDataSave))
                return;
            RenrelorSmodb.PopupNotifiStatus(returnDataSave.data.Tables(0));
            // When status is "N" and msg is "Y", the same status popup is shown a second time.
            if (returnDataSave.data.Tables(0).Rows(0)["status"].ToString().Trim() == "N" && returnDataSave.data.Tables(0).Rows(0)["msg"].ToString().Trim() == "Y"
                )
            {
                RenrelorSmodb.PopupNotifiStatus(returnDataSave.data.Tables(0));
            }
        }
        /// <summary>
        /// sự kiện thanh toán vé gồm nhiều hơn 1 vé 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void V_ThanhToan_TatCa(object sender, EventArgs e)
        {
            // Pays for the whole booking, passing the remaining total and the full ticket table;
            // the empty ma_ve means no single ticket is chosen.
            FrmPTThanhToan thanhtoan = new FrmPTThanhToan()
            {
                T_TT = Convert.ToDouble(drPH["T_Con_lai"]),
                dtVe = dtDSVe,
                id_ve = drPH["id_ve"].ToString(),
                cp_name = drPH["CP_Name_ThanhToan"].ToString(),
                ma_ve = "",
                Procedure = "",
            };
            thanhtoan.Show(Application.Current.MainPage);
        }
    }
}
