/*
 * Shows a seat picker for one trip. V_LoadData runs the query in cp_name with strParameter and
 * binds the header row of table 0, two seat grids from tables 1 and 2, and route stops, amenities
 * and vehicle photos from tables 3 to 5. Tapping a free seat toggles its Is_Chon flag and colour,
 * and V_Update then recounts the chosen seats and sums their Gia_ve. V_cmdSave sends the chosen
 * seats of both decks to CP_Mobi_VTHK_SaveCart, copies the returned figures into drLotrinh, closes
 * the popup and sends an "update#" message through SignalRListener, so drLotrinh must be assigned
 * before Save is pressed.
 */
using framewordv2;
using Syncfusion.XForms.PopupLayout;
using System;
using System.Collections.Generic;
using Xamarin.Forms.Xaml;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using xForms = Xamarin.Forms;
namespace mobiapv2.View.Customer.ChonXe.ContenView
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class cvChonCho : RenrelorContentView
	{
		/// <summary>
		/// Column counts per deck, read from table 0; each is used both as the grid ColumnCount and
		/// as the divisor when sizing its stack, so it must be non-zero.
		/// </summary>
		int so_cot_tang1;
		int so_cot_tang2;
		RenrelorDataTable dtGhetang1;
		RenrelorDataTable dtGhetang2;
		public RenrelorDataRow drLotrinh;
		string stt_rec;
		string ID_LoTrinh;
		List<lotrinhdata> lotrinhdatas = new List<lotrinhdata>();

		public int sl_Ghe_Da_Chon;
		public cvChonCho()
		{
			InitializeComponent();
			stackMain.HeightRequest = Application.Current.MainPage.Height -50;
			stackMain.WidthRequest= Application.Current.MainPage.Width-32;
			isSaveOk = false;
			V_Addhandler();

		}
		public async override void V_LoadData()
		{
			base.V_LoadData();

			ReturnData returnData = await RenrelorSmlib.SQLExecute(cp_name, strParameter);
			
			if (!await this.RenrelorSmodb.V_CheckDataReturnAsync(returnData))
			{
				return;
			}
			// Row 0 of table 0 is the trip header; stt_rec and ID_LoTrinh are kept here because
			// V_cmdSave sends them back with the cart.
			stt_rec = returnData.data.Tables(0).Rows(0)["stt_rec"].ToString();
			ID_LoTrinh= returnData.data.Tables(0).Rows(0)["ID_LoTrinh"].ToString();
			so_cot_tang1 = Convert.ToInt32(returnData.data.Tables(0).Rows(0)["so_cot_tang1"].ToString());
			so_cot_tang2 = Convert.ToInt32(returnData.data.Tables(0).Rows(0)["so_cot_tang2"].ToString());
			dtGhetang1 = returnData.data.Tables(1);
			dtGhetang2 = returnData.data.Tables(2);
			gheTang1.ColumnCount = so_cot_tang1;
			gheTang1.ItemsSource = dtGhetang1;
			gheTang1.IsScrollingEnabled = false;
			// The height is the number of rows times (ItemSize + 8), where rows is the seat count
			// divided by the columns, rounded up. For example, 10 seats in 4 columns gives 10 / 4
			// + 1 = 3 rows. Grid scrolling is off, so this height must fit every seat.
			stackGhetang1.HeightRequest = (gheTang1.ItemSize + 8) * (returnData.data.Tables(1).Count % so_cot_tang1 == 0 ? returnData.data.Tables(1).Count / so_cot_tang1 : ((returnData.data.Tables(1).Count / so_cot_tang1) + 1));
			gheTang2.ColumnCount = so_cot_tang2;
			gheTang2.ItemsSource = dtGhetang2;
			gheTang2.IsScrollingEnabled = false;
			stackGhetang2.HeightRequest = (gheTang2.ItemSize + 8) * (dtGhetang2.Count % so_cot_tang2 == 0 ? dtGhetang2.Count / so_cot_tang2 : ((dtGhetang2.Count / so_cot_tang2) + 1));
			// Each lotrinhdata holds the whole stop table plus its own row.
			foreach (RenrelorDataRow dr in returnData.data.Tables(3))
			{
				lotrinhdatas.Add(new lotrinhdata() { dtLotring = returnData.data.Tables(3), drLotring = dr }) ;
			}
			
			listLoTrinh.ItemsSource = lotrinhdatas;
			listTienIch.ItemsSource = returnData.data.Tables(4);
			listAnhXe.ItemsSource = returnData.data.Tables(5);
			// The stop list scrolls only on iOS; on Android its scrolling is turned off.
			if(Device.RuntimePlatform == Device.iOS)
			{
				listLoTrinh.IsScrollingEnabled = true;
			}
			else if(Device.RuntimePlatform == Device.Android)
			{
				listLoTrinh.IsScrollingEnabled = false;
			}
			this.BindingContext = returnData.data.Tables(0).Rows(0);
			V_Update();

		}
		void V_Addhandler()
		{
			cmdClose.Clicked += V_Close;
			cmdSave.Clicked += V_cmdSave;
		}
		/// <summary>
		/// Sold seats (Is_ban "1") ignore taps. Any other seat toggles Is_Chon between "1" and "0"
		/// and its colour between white and #D75300. RefreshData then redraws the cell, and
		/// V_Update refreshes the totals. V_gheTang2 does the same for deck 2.
		/// </summary>
		void V_gheTang1(RenrelorFram sender, EventArgs e)
		{
			RenrelorDataRow dr = sender.BindingContext as RenrelorDataRow;
			if (dr["Is_ban"].ToString() == "1")
			{
				return;
			}
			if (dr["Is_Chon"].ToString() == "1")
			{
				dr["Is_Chon"] = "0";
				dr["backcolor_vitri"] = "white";
			}
			else
			{
				dr["Is_Chon"] = "1";
				dr["backcolor_vitri"] ="#D75300";
			}
			dr.RefreshData();
			V_Update();
		}
		void V_gheTang2(RenrelorFram sender, EventArgs e)
		{
			RenrelorDataRow dr = sender.BindingContext as RenrelorDataRow;
			if (dr["Is_ban"].ToString() == "1")
			{
				return;
			}
			if (dr["Is_Chon"].ToString() == "1")
			{
				dr["Is_Chon"] = "0";
				dr["backcolor_vitri"] = "white";
			}
			else
			{
				dr["Is_Chon"] = "1";
				dr["backcolor_vitri"] ="#D75300";
			}
			dr.RefreshData();
			V_Update();

		}
		void V_Update()
		{
			// The count covers the rows with Is_Chon '1' in both deck tables.
			txtSo_luong.Text = "Đã chọn:  " + (
				dtGhetang1.Select("Is_Chon='1'").Count +
				dtGhetang2.Select("Is_Chon='1'").Count).ToString();
			if (dtGhetang1.Select("Is_Chon='1'").Count +
				dtGhetang2.Select("Is_Chon='1'").Count>0)
			{
				txtSo_luong.TextColor= Color.Red;
			}
			double dTien = 0;
			foreach (RenrelorDataRow dr in dtGhetang1.Select("Is_Chon='1'"))
			{
				dTien = dTien + Convert.ToDouble(dr["Gia_ve"].ToString());
			}
			foreach (RenrelorDataRow dr in dtGhetang2.Select("Is_Chon='1'"))
			{
				dTien = dTien + Convert.ToDouble(dr["Gia_ve"].ToString());
			}
			// The last placeholder is 0, so a total of zero prints as "0" instead of an empty
			// string.
			txtT_TT.Text = dTien.ToString("### ### ### ### ##0", CultureInfo.InvariantCulture);
		}
		void V_Close(RenrelorLabel sender, EventArgs e)
		{
			thisParent.Close();
		}
		async void V_cmdSave(object sender, EventArgs e)
		{
			// The button stays disabled while the request runs, and each failure path enables it
			// again.
			cmdSave.IsEnabled = false;
			drLotrinh["Sl_Ghe_Da_Chon"] = 0;
			// dtSave starts from dtGhetang1.Clone() and collects the selected rows of both decks,
			// then is serialised as "Dmcart" XML.
			RenrelorDataTable dtSave = dtGhetang1.Clone();
			
			foreach (RenrelorDataRow dr in dtGhetang1.Rows())
			{
				if (dr["is_chon"].ToString() != "1")
				{
					continue;
				}
				dtSave.Add(dr);
			}

			foreach (RenrelorDataRow dr in dtGhetang2.Rows())
			{
				if (dr["is_chon"].ToString() != "1")
				{
					continue;
				}
				dtSave.Add(dr);
			}

			string strDmcart = this.RenrelorSmodb.ConvertdataToXm(dtSave, "Dmcart");

			// The parameters are joined with "#" in a fixed order: record id, route id, cart XML,
			// unit code, user name.
			ReturnData returnData = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_SaveCart", stt_rec + "#" + ID_LoTrinh + "#" + strDmcart + "#" + user.Ma_Dvcs+"#"+user.UserName);
			if (!await this.RenrelorSmodb.V_CheckDataReturnAsync(returnData))
			{
				cmdSave.IsEnabled = true;
				return;
			}
			// A Status of "N" in any case means the server rejected the cart. Its Note is shown
			// and the popup stays open.
			if (returnData.data.Tables(0).Rows(0)["Status"].ToString().ToUpper() == "N")
			{
				Msgbox(returnData.data.Tables(0).Rows(0)["Note"].ToString());
				cmdSave.IsEnabled = true;
				return;
			}
			RenrelorDataRow drRe = returnData.data.Tables(0).Rows(0);
			drLotrinh["StrSo_Ghe"] = drRe["StrSL_Ghe_Da_Chon"];
			drLotrinh["Sl_Ghe_Da_Chon"] = sl_Ghe_Da_Chon = Convert.ToInt32(drRe["SL_Ghe_Da_Chon"]);

			// Free seats are Sl_Ve minus Sl_Ve_Da_Ban minus the seats just saved. For example, 40
			// tickets with 12 sold and 3 chosen gives "25/40 chỗ trống".
			string  sl_ve = (Convert.ToDouble(drLotrinh["Sl_Ve"])- Convert.ToDouble(drLotrinh["Sl_Ve_Da_Ban"]) -dtSave.Count).ToString();
			string so_ghe = Convert.ToDouble(drLotrinh["Sl_Ve"]).ToString();
			drLotrinh["StrCho_Trong"] =  sl_ve +"/"+ so_ghe + " chỗ trống";
			// Color_ghe is replaced only when at least one seat was saved.
			if (dtSave.Count > 0)
			{
				drLotrinh["Color_ghe"] = drRe["Color_Ghe"] ;
			}
			drLotrinh["BorderColor_Chuyen"] = drRe["BorderColor_Chuyen"];
			drLotrinh.RefreshData();
			thisParent.Close();
			await SignalRListener.instance.SendMsgAsync("update#"+ stt_rec);
			// After the broadcast the button stays disabled for three more seconds.
			cmdSave.IsEnabled = false;
			await Task.Delay(3000);
			cmdSave.IsEnabled = true;

		}

		/// <summary>
		/// Opens the tapped photo's URL_Name in a grey popup, 300 high and as wide as the main page
		/// minus 32.
		/// </summary>
		private void RenrelorImage_Clicked(RenrelorImage sender, EventArgs e)
		{
			RenrelorDataRow dr = sender.BindingContext as RenrelorDataRow;
			StackLayout stack = new StackLayout() { BackgroundColor = Color.Gray };
			stack.HorizontalOptions = LayoutOptions.FillAndExpand;
			RenrelorPopup popUp = new RenrelorPopup();

			stack.Children.Add(
				new Image() { Aspect = Aspect.Fill, Source = dr["URL_Name"].ToString(),HeightRequest =300, 
					HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions=LayoutOptions.FillAndExpand  });
			popUp.ContentView = stack;
			popUp.PopupView.BackgroundColor = Color.Gray;
			popUp.PopupView.WidthRequest= Application.Current.MainPage.Width-32;
			popUp.Show(false);
		}
	}
}
