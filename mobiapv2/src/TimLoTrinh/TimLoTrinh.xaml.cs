/*
 * Route search screen: the user picks a departure and an arrival place, a one-way or round-trip
 * mode and the dates, then taps search. Each place comes from a ChonDiaDiem picker, which writes
 * the place name into the label and its code into ma_di or ma_den. V_DoiChieu swaps both the names
 * and the codes. The search checks the inputs and looks up coordinates for any place without a
 * code. It then puts the procedure name and a '#'-separated parameter string into cp_name and
 * strParameter, sets SaveOk and closes the form.
 */
using framewordv2;
using framewordv2.View;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using System.Globalization;

namespace mobiapv2.View.Customer.TimLoTrinh
{
	/// <summary>
	/// Màn hình tìm lộ trình
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TimLoTrinh : RenrelorForm
	{
		/// <summary>
		/// Ngày đi
		/// </summary>
		public DateTime ngay_di;
		/// <summary>
		/// Ngày về
		/// </summary>
		public DateTime ngay_ve;
		/// <summary>
		/// Truyen_Diem_Den
		/// </summary>
		private string ma_den = "";
		/// <summary>
		/// Truyen_Diem_DI
		/// </summary>
		private string ma_di = "";
		/// <summary>
		/// Only V_Load reads these. The constructor runs V_Load while they are still empty, so
		/// values set later only show if V_Load is called again.
		/// </summary>
		public string diem_bd = "";
		public string diem_kt = "";
		public string Khu_Hoi = "";

		/// <summary>
		/// Phiếu hứng
		/// </summary>
		public RenrelorDataRow drPH;

		/// <summary>
		/// Khởi tạo mới
		/// </summary>
		public TimLoTrinh ()
		{
			InitializeComponent ();
			AddBarControl ("Cập nhật lộ trình");
			V_Addhandler ();
			V_Load ();
			// Forces one-way mode after loading, so the constructor always opens one-way.
			V_cbb1chieu (null, null);
		}

		/// <summary>
		/// Load thiết lập
		/// </summary>
		public void V_Load ()
		{
			if (diem_bd != "")
			{
				txtdiem_bd.Text = diem_bd;
			}


			if (diem_kt != "")
			{
				txtDiem_kt.Text = diem_kt;
			}
			base.BindingContext = drPH; //Gán dữ liệu cho view;
			// A DateTime that was never assigned formats as 01010001; today is shown in its place.
			if (ngay_di.ToString ("ddMMyyyy") == "01010001")
			{
				txtNgay_di.Value = DateTime.Now;
			}
			else
			{
				txtNgay_di.Value = ngay_di;
			}

			if (ngay_ve.ToString ("ddMMyyyy") == "01010001")
			{
				txtNgay_ve.Value = DateTime.Now;
			}
			else
			{
				txtNgay_ve.Value = ngay_ve;
			}

			// Only "1" selects round trip; an empty or any other value gives one-way.
			if (Khu_Hoi == "1")
			{
				V_KhuHoi ();
			}
			else
			{
				V_MotChieu ();
			}
		}

		/// <summary>
		/// Thêm sự kiện
		/// </summary>
		private void V_Addhandler ()
		{
			cbb1chieu.Clicked += V_cbb1chieu;
			cbbkhuhoi.Clicked += V_cbbkhuhoi;
			lbl1chieu.Clicked += V_cbb1chieu;
			lblkhuhoi.Clicked += V_cbbkhuhoi;
			cmdDoiChieu.Clicked += V_DoiChieu;
			txtdiem_bd.Clicked += V_DiemBatDau;
			txtDiem_kt.Clicked += V_DiemKetThuc;
			cmdtimkiem.Clicked += V_cmdtimkiem;
			// These keep ngay_di and ngay_ve in step with the pickers, so a later V_Load shows the
			// last chosen dates.
			txtNgay_di.ValueChange += V_NgayDiChanged;
			txtNgay_ve.ValueChange += V_NgayVeChanged;
		}

		void V_NgayVeChanged (object sender)
		{
			ngay_ve = txtNgay_ve.Value;
		}
		void V_NgayDiChanged (object sender)
		{
			ngay_di = txtNgay_di.Value;
		}

		/// <summary>
		/// Click vào dòng trong bảng
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void V_lsDatatuyenphobien (object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
		{
			RenrelorSmodb.CallForm (e.ItemData as RenrelorDataRow);
		}

		//Chọn Điểm Kết Thúc
		private void V_DiemKetThuc (RenrelorLabel sender, EventArgs e)
		{
			// The picker is given "DEN" here and "DI" for the origin. The close handler is
			// attached after Show and reads the choice once the picker closes.
			var frm = new ChonDiaDiem ()
			{
				chieuDi = "DEN",
			};
			frm.Show (Application.Current.MainPage, null);
			// Closing without a choice keeps the place and its code.
			frm.CloseEvent += (RenrelorForm _sender) =>
			{

				if (frm.ItemSelect == null)
					return;
				txtDiem_kt.Text = frm.ItemSelect["Ten_DD"].ToString ();
				// The code is stored beside the name and later decides whether the search looks up
				// coordinates.
				ma_den = frm.ItemSelect["Ma_DD"].ToString ();
			};
		}

		//Chọn Điểm Bắt Đầu
		private void V_DiemBatDau (RenrelorLabel sender, EventArgs e)
		{
			var frm = new ChonDiaDiem ()
			{
				chieuDi = "DI"
			};

			frm.Show (Application.Current.MainPage, null);
			frm.CloseEvent += (RenrelorForm _sender) =>
			{
				if (frm.ItemSelect == null)
					return;
				txtdiem_bd.Text = frm.ItemSelect["Ten_DD"].ToString ();
				ma_di = frm.ItemSelect["Ma_DD"].ToString ();
			};
		}

		//Đảo chiều địa điểm
		private void V_DoiChieu (RenrelorLabel sender, EventArgs e)
		{
			String diem = txtdiem_bd.Text;
			// Placeholders are compared case-insensitively and swapped for the other side's
			// placeholder. For example, origin "A" with the destination placeholder becomes origin
			// "Điểm khởi hành" and destination "A".
			if (txtDiem_kt.Text.ToUpper () == "Chọn điểm đến".ToUpper ())
			{
				txtdiem_bd.Text = "Điểm khởi hành";
			}
			else
			{
				txtdiem_bd.Text = txtDiem_kt.Text;
			}
			if (diem.ToUpper () == "Điểm khởi hành".ToUpper ())
			{
				txtDiem_kt.Text = "Chọn điểm đến";
			}
			else
			{
				txtDiem_kt.Text = diem;
			}

			// The codes are swapped too, so each code stays with its place name.
			String ma = ma_den;
			ma_den = ma_di;
			ma_di = ma;
		}

		private void V_cbbkhuhoi (RenrelorLabel sender, EventArgs e)
		{
			V_KhuHoi ();
		}

		private void V_KhuHoi ()
		{
			// strValue "1" marks the active mode, which gets the orange text while the inactive
			// one is white. cbbkhuhoi.strValue is the mode the search checks and sends.
			cbb1chieu.strValue = "0";
			cbbkhuhoi.strValue = "1";
			cbb1chieu.TextColor = Color.White;
			cbbkhuhoi.TextColor = Color.FromHex ("#D75300");
			lbl1chieu.TextColor = cbb1chieu.TextColor;
			lblkhuhoi.TextColor = cbbkhuhoi.TextColor;
			// Shows the return-date area only in round-trip mode.
			stackKhuhoi.IsVisible = true;
		}


		private void V_cbb1chieu (RenrelorLabel sender, EventArgs e)
		{
			V_MotChieu ();
		}

		private void V_MotChieu ()
		{
			cbb1chieu.strValue = "1";
			cbbkhuhoi.strValue = "0";
			cbbkhuhoi.TextColor = Color.White;
			cbb1chieu.TextColor = Color.FromHex ("#D75300"); ;
			lbl1chieu.TextColor = cbb1chieu.TextColor;
			lblkhuhoi.TextColor = cbbkhuhoi.TextColor;
			stackKhuhoi.IsVisible = false;
		}

		//Tim kiếm chuyến
		private async void V_cmdtimkiem (object sender, EventArgs e)
		{
			// A place is missing when its text is empty or still the placeholder. The origin is
			// checked before the destination.
			if (String.IsNullOrEmpty (txtdiem_bd.Text))
			{
				Msgbox ("Bạn chưa nhập điểm xuất phát");
				return;
			}
			if (txtdiem_bd.Text.ToUpper () == "Điểm khởi hành".ToUpper ())
			{
				Msgbox ("Bạn chưa nhập điểm xuất phát");
				return;
			}
			if (String.IsNullOrEmpty (txtDiem_kt.Text))
			{
				Msgbox ("Bạn chưa nhập điểm đến");
				return;
			}
			if (txtDiem_kt.Text.ToUpper () == "Chọn điểm đến".ToUpper ())
			{
				Msgbox ("Bạn chưa nhập điểm đến");
				return;
			}
			// The return date is checked only for round trips, and an equal date passes.
			if (cbbkhuhoi.strValue == "1" && txtNgay_ve.Value < txtNgay_di.Value)
			{
				Msgbox ("Ngày về phải lớn hơn hoặc bằng ngày đi");
				return;
			}
			double LastDi = 0, LongDi = 0, LastDen = 0, LongDen = 0;
			// Coordinates are only looked up when no place code was picked from the list, i.e. the
			// text was handed in by the caller and not chosen here. Without a result both stay 0.
			if (string.IsNullOrEmpty (ma_di))
			{
				List<double> origins = await RenrelorSmodb.getLocationsAsync (txtdiem_bd.Text);
				if (origins != null)
				{
					LastDi = origins[0];
					LongDi = origins[1];
				}
			}

			if (string.IsNullOrEmpty (ma_den))
			{
				List<double> origins = await RenrelorSmodb.getLocationsAsync (txtDiem_kt.Text);
				if (origins != null)
				{
					LastDen = origins[0];
					LongDen = origins[1];
				}
			}

			// en-GB formats doubles with a dot, so 10.5 is written "10.5" and not "10,5", and the
			// '#' split stays intact.
			CultureInfo invariantCulture = CultureInfo.CreateSpecificCulture ("en-GB");
			cp_name = "CP_Mobi_VTHK_DsChuyen";
			// The fields are origin name, its two coordinates, destination name, its two
			// coordinates, both codes, both dates as yyyyMMdd, the round-trip flag, the literal A,
			// the unit code and the user name. The return date is sent even in one-way mode.
			strParameter = "#" + txtdiem_bd.Text + "#" + LastDi.ToString (invariantCulture) + "#" + LongDi.ToString (invariantCulture) + "#" + txtDiem_kt.Text + "#" + LastDen.ToString (invariantCulture) + "#" + LongDen.ToString (invariantCulture) +
				"#" + ma_di.ToString () + "#" + ma_den.ToString () + "#" + txtNgay_di.Value.ToString ("yyyyMMdd") + "#" + txtNgay_ve.Value.ToString ("yyyyMMdd") +
				"#" + cbbkhuhoi.strValue + "#A#" + user.Ma_Dvcs + "#" + user.UserName;
			// SaveOk is set before Close, so it is already true while the form closes.
			SaveOk = true;
			Close ();
		}
	}
}
