/*
 * Runs the refund step for cancelled tickets. On first appearance it runs a stored procedure and
 * keeps four result tables: a header row, the cancelled tickets, the offices and the banks. The
 * user picks a refund route through one of two popups. The office route writes Ma_DD and mode "TM"
 * into the header row, and the bank route writes the bank fields and mode "CK". Confirm serialises
 * the header and cancelled-ticket tables and saves them.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using framewordv2.View.ContentView.VeCuaToi.ContentView;

namespace framewordv2.View.ContentView.VeCuaToi
{
	//ds ve huy :index 1
	//ds van phong : index 2
	//ds ngan hang : index 3
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VE_HoanTien : RenrelorForm
	{
		/// <summary>
		/// dtPH also acts as a loaded-once marker, because OnAppearing returns early once it is
		/// non-null.
		/// </summary>
		RenrelorDataTable dtDataDSVeHuy, dtDataDSVP, dtDmNH, dtPH;
		public RenrelorDataRow drPH;
		public string Ma_Ve = "";
		string ma_HTHoanTien;
		RenrelorPopup popup = new RenrelorPopup();
		public int is_Close;
		public VE_HoanTien()
		{
			InitializeComponent();
			AddBarControl("Hoàn tiền");
			V_AddHandle();
		}
		protected override async void OnAppearing()
		{
			base.OnAppearing();
			// cp_name and strParameter are not set in this class; this runs again every time the
			// page reappears, but the tables are loaded only on the first appearance.
			if (dtPH != null)
			{
				// The shared flag closes this page when it reappears and is then reset, so it
				// fires only once.
				if (renrelorDefault.is_ClsHoanTien == true)
				{
					Close();
					renrelorDefault.is_ClsHoanTien = false;
				}
				return;
			}
			var dataReturn = await RenrelorSmlib.SQLExecute(cp_name, strParameter);
			if (!await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn)) return;
			// Rows(0) needs table 0 to hold at least one row. The popups edit drPH, and V_XacNhan
			// saves dtPH.
			drPH = dataReturn.data.Tables(0).Rows(0);
			dtPH = dataReturn.data.Tables(0);
			dtDataDSVeHuy = dataReturn.data.Tables(1);
			dtDataDSVP = dataReturn.data.Tables(2);
			dtDmNH = dataReturn.data.Tables(3);

			BindingContext = drPH;
			DataVe.ItemsSource = dtDataDSVeHuy;
			// HT_Hoan_Tien is passed to both popups as the refund mode code, so it must be read
			// before either popup opens.
			ma_HTHoanTien = drPH["HT_Hoan_Tien"].ToString();
			if(renrelorDefault.is_ClsHoanTien == true)
            {
				Close();
				renrelorDefault.is_ClsHoanTien = false;
			}
			// Both detail panels stay hidden until a popup reports a successful save.
			stackHTNH.IsVisible = false;
			stackHTVP.IsVisible = false;
		}
		private void V_AddHandle()
		{
			cmdCS.Clicked += V_OpenChinhSach;
			iconVP.Clicked += V_VanPhong;
			lblVP.Clicked += V_VanPhong;
			iconNH.Clicked += V_NganHang;
			lblNH.Clicked += V_NganHang;
			cmdSave.Clicked += V_XacNhan;
		}
		private async void V_XacNhan(object sender, EventArgs e)
		{
			// The tables pair with the names by position, so the two arrays must keep the same
			// order.
			var k = RenrelorSmodb.ConvertdataToXm(new RenrelorDataTable[] { dtPH, dtDataDSVeHuy }, new string[] { "Datasave", "VTHK_VE_Huy" });
			// The parameters are joined with '#'. For example, Ma_Ve "V01" gives
			// "A##V01#<xml>#unit#user".
			var dataReturn = await RenrelorSmlib.SQLExecute("CP_VTHK_BanVe_HuyVe_Save", "A##" + Ma_Ve + "#" + k + "#" + user.Ma_Dvcs + "#" + user.UserName);
			if (!await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn)) return;
			// The page closes only when the returned status is true.
			RenrelorSmodb.PopupNotifiStatus(dataReturn.data.Tables(0),(iTrue,ei)=> 
			{
				if ((bool)iTrue) Close();
			});
		}
		private async void V_OpenChinhSach(RenrelorFram sender, EventArgs e)
		{
			await Browser.OpenAsync(drPH["Url_Huy"].ToString());
		}
		private void V_Close(RenrelorLabel sender, EventArgs e)
		{
			popup.Close();
		}
		private void V_VanPhong(RenrelorLabel sender, EventArgs e)
		{
			// Both panels are hidden before the popup opens, so a dismissed popup leaves neither
			// shown.
			stackHTNH.IsVisible = false;
			stackHTVP.IsVisible = false;
			V_VPCheck();
		}
		private void V_VPCheck()
		{
			// A fresh popup is built on each click, and its Closed handler captures this cv.
			RenrelorPopup popup = new RenrelorPopup();
			iconVP.Icon = "e837";
			iconVP.TextColor = Color.FromHex("#2990EF");
			iconNH.TextColor = Color.FromHex("#585958");
			iconNH.Icon = "e836";
			ContentView.VE_HT_ListVP cv = new ContentView.VE_HT_ListVP();
			cv.dtData = dtDataDSVP;
			cv.dtDSVeHuy = dtDataDSVeHuy;
			cv.ma_HTHoanTien = ma_HTHoanTien;
			cv.V_Load();
			cv.thisParent = popup;
			popup.ContentView = cv;
			popup.ShowBotton(false, "Lọc kết quả");
			popup.Closed += (seid, ei) =>
			{
				// If the popup was dismissed without a save, drPH is left unchanged.
				if (!cv.isSaveOk) return;
				lblVPHT.Text = cv.item["Dia_Chi"].ToString();
				drPH["Ma_DD"] = cv.item["Ma_DD"];
				// ma_HTHoanTien keeps the value read on load, so later popups still receive the
				// original mode.
				drPH["HT_Hoan_Tien"] = "TM";
				drPH.RefreshData();
				stackHTVP.IsVisible = true;
				stackHTNH.IsVisible = false;
			};
		}
		private void V_NganHang(RenrelorLabel sender, EventArgs e)
		{
			stackHTNH.IsVisible = false;
			stackHTVP.IsVisible = false;
			V_NHCheck();
		}
		private void V_NHCheck()
		{
			RenrelorPopup popup = new RenrelorPopup();
			iconNH.Icon = "e837";
			iconNH.TextColor = Color.FromHex("#2990EF");
			iconVP.Icon = "e836";
			iconVP.TextColor = Color.FromHex("#585958");
			// Takes the same inputs as the office popup, but with the bank list in place of the
			// office list.
			ContentView.VE_HT_EditNH cvNH = new ContentView.VE_HT_EditNH { dtDSVeHuy = dtDataDSVeHuy, dtDMNH = dtDmNH, ma_HT_Hoan_Tien = ma_HTHoanTien };
			cvNH.V_Load();
			cvNH.thisParent = popup;
			popup.ContentView = cvNH;
			popup.ShowBotton(false, "Lọc kết quả");
			popup.Closed += (seid, ei) =>
			{
				if (!cvNH.isSaveOk) return;
				// Copies the five bank details from the popup into the header row before the mode
				// is set.
				drPH["Ma_NH"] = cvNH.ma_NH;
				drPH["Ten_NH"] = cvNH.tenNH;
				drPH["Chi_Nhanh"] = cvNH.chiNhanh;
				drPH["Chu_TK"] = cvNH.chuTK;
				drPH["TK_NH"] = cvNH.STK;
				drPH["HT_Hoan_Tien"] = "CK";
				drPH.RefreshData();

				stackHTNH.IsVisible = true;
				stackHTVP.IsVisible = false;
			};
		}
	}
}
