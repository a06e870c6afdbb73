/*
 * Loads a booking header, a vehicle list, vehicle brand and type lookups and banner images from
 * one stored procedure call. It then lets the user add or delete vehicles, swap the pickup and
 * drop-off addresses, show or hide the return-trip section and submit the request. The header row
 * drPh is the page's binding context and is edited in place. dtXe backs the vehicle list, and the
 * list's height is recomputed at 136 per row after each change. V_LoadFrom fills every field the
 * handlers read.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.XForms.PopupLayout;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.HopDong
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FrmXeHopDong : RenrelorForm
	{
		RenrelorDataTable DtHangXe;
		RenrelorDataTable DtLoaiXe;
		RenrelorDataSet dsData_HopDong;
		RenrelorDataRow drPh;
		RenrelorDataTable dtXe;
		RenrelorDataTable dtPH;
		RenrelorPopup popup = new RenrelorPopup();
		RenrelorPopup popupTTXe = new RenrelorPopup();
		public FrmXeHopDong()
		{
			InitializeComponent();
			AddBarControl("Thuê xe hợp đồng", false, false);
			V_AddHandle();
		}

		protected async override void V_LoadFrom()
		{
			base.V_LoadFrom();


			// Parameters travel as one '#'-joined string of unit code then user name; table 0
			// feeds the banner, table 1 the header, table 2 the vehicles.
			ReturnData dataReturn = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHD_DatCho", user.Ma_Dvcs + "#" + user.UserName, false);

			// On a failed check the method returns before any field is assigned.
			if (!await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
			{
				return;
			}

			drPh = dataReturn.data.Tables(1).Rows(0);
			dtPH = dataReturn.data.Tables(1);
			dtXe = dataReturn.data.Tables(2);

			// The result's last table is passed along with the data set; the lookup tables are
			// then fetched by name.
			dsData_HopDong = RenrelorSmodb.V_SetDataToDataset(dataReturn.data, dataReturn.data.Tables(dataReturn.data.Count - 1));

			DtHangXe = dsData_HopDong.Tables("DmHangXe");
			DtLoaiXe = dsData_HopDong.Tables("DmLoaiXe");
			lsDataXe.ItemsSource = dtXe;
			// For example, three vehicles give a height of 408.
			stackList.HeightRequest = dtXe.Count * 136;
			slideBanner.ItemsSource = dataReturn.data.Tables(0);

			this.BindingContext = drPh;
		}


		private void V_AddHandle()
		{
			cmdKhuHoi.StateChanged += V_Checked;
			cmdGui.Clicked += V_GuiYeuCau;
			cmdDoiChieu.Clicked += V_cmdDoiChieu;
			cmdAddXe.Clicked += V_ThemXe;
		}

		private void V_ThemXe(RenrelorFram sender, EventArgs e)
		{
			// The row is built from dtXe's schema but added only after the popup closes with
			// isSaveOk set.
			var drXe = dtXe.NewRow();
			RenrelorPopup popup = new RenrelorPopup();
			cvThemXeHD cvThemXe = new cvThemXeHD();
			cvThemXe.dtDmHangXe = DtHangXe;
			cvThemXe.dtDmLoaiXe = DtLoaiXe;
			cvThemXe.drXe = drXe;
			cvThemXe.V_LoadData();
			cvThemXe.thisParent = popup;

			popup.ContentView = cvThemXe;
			popup.ShowBotton(false, "Tìm kiếm");

			popup.Closed += (se, ei) =>
			{
				if (!cvThemXe.isSaveOk)
				{
					return;
				}
				if (dtXe.Count == 0)
				{
					cvThemXe.drXe["Stt_Rec0"] = "0001";
				}
				else if (dtXe.Count > 0)
				{
					// The next number is the last row's Stt_Rec0 plus one, zero-padded: "0009"
					// gives 10, which becomes "0010".
					var stt_rec0 = (Convert.ToInt32(dtXe.Rows(dtXe.Count - 1)["Stt_Rec0"]) + 1).ToString();
					if (stt_rec0.Length == 1)
					{
						stt_rec0 = "000" + stt_rec0;
						cvThemXe.drXe["Stt_Rec0"] = stt_rec0;
					}

					if (stt_rec0.Length == 2)
					{
						stt_rec0 = "00" + stt_rec0;
						cvThemXe.drXe["Stt_Rec0"] = stt_rec0;
					}
				}

				dtXe.Add(cvThemXe.drXe);

				lsDataXe.ItemsSource = dtXe;
				stackList.HeightRequest = dtXe.Count * 136;
			};
		}

		private void V_cmdDoiChieu(RenrelorLabel sender, EventArgs e)
		{
			var diachi = drPh["dia_chi_don1"].ToString();
			// The old pickup address is held in diachi so the two fields can be swapped.
			drPh["dia_chi_don1"] = drPh["dia_chi_tra1"].ToString();
			drPh["dia_chi_tra1"] = diachi;
			drPh.RefreshData();
		}

		private void V_Checked(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
		{
			var isCheckKhuHoi = cmdKhuHoi.IsChecked;
			if (isCheckKhuHoi == true)
			{
				stackKhuHoi.IsVisible = true;
			}
			else
			{
				stackKhuHoi.IsVisible = false;
			}
		}

		private async void V_GuiYeuCau(object sender, EventArgs e)
		{

			drPh["Dia_Chi_don1"] = txtDiaChiDon1.Text;
			drPh["Dia_Chi_tra1"] = txtDiaChiTra1.Text;

			drPh.RefreshData();

			// Document names pair with tables by position: dtPH goes with the first name, dtXe
			// with the second.
			var Documents = new string[] { "VTHD_YcDatXe", "VTHD_CTYcDatXe" };
			var dataTables = new RenrelorDataTable[] { dtPH, dtXe };
			var strData = RenrelorSmodb.ConvertdataToXm(dataTables, Documents, null, null);

			// The XML payload, unit code and user name are joined with '#'.
			ReturnData returnDataSave = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHD_DatCho_Save", strData + "#" + user.Ma_Dvcs + "#" + user.UserName, false);
			if (!await RenrelorSmodb.V_CheckDataReturnAsync(returnDataSave))
			{
				return;
			}

			RenrelorSmodb.PopupNotifiStatus(returnDataSave.data.Tables(0), async (isTrue, ei) =>
			{
				// Only a positive status reloads drPh from the first row of table 1 and empties
				// the vehicle list.
				if ((bool)isTrue == true)
				{
					ReturnData dataReturn = await RenrelorSmlib.SQLExecute(cp_name, strParameter, false);
					if (!await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
					{
						return;
					}

					RenrelorSmodb.V_UpdateRowToRow(dataReturn.data.Tables(1).Rows(0), drPh);

					dtXe.Clear();
					stackList.HeightRequest = 0;
				}
			});

		}

		private void V_XoaXe(RenrelorLabel sender, EventArgs e)
		{
			msgbox("Xác nhận xóa?", "Chấp nhận", "Hủy",
				(sendi, ei) =>
				{
					// The row to delete comes from the tapped label's binding context, which is
					// its list item.
					var drXe = (RenrelorDataRow)sender.BindingContext;
					dtXe.Remove(drXe);
					stackList.HeightRequest = dtXe.Count * 136;
				}, null);
		}

		private void V_Close(object sender, EventArgs e)
		{
			// Only the two form-level popups are closed here; V_ThemXe opens its own local popup.
			popup.Close();
			popupTTXe.Close();
		}
	}
}
