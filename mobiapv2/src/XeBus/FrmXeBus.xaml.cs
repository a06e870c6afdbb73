/*
 * Shows the bus routes of a chosen city. Loading first fetches the city list, binds it to the
 * Ma_TP lookup and, when no city is set, picks the first row flagged Ngam_Dinh '1'. It then
 * fetches that city's routes into the list. Changing the city reloads the routes, and tapping a
 * route opens a form.
 */
using framewordv2;
using Syncfusion.ListView.XForms;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace mobiapv2.View.Customer.XeBus
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FrmXeBus : RenrelorForm
	{
		/// <summary>
		/// dtDmTP holds the city rows fetched once per load; dtTuyen holds the current city's
		/// routes and is replaced on each reload.
		/// </summary>
		RenrelorDataTable dtTuyen, dtDmTP;
		public FrmXeBus()
		{
			InitializeComponent();
			this.AddBarControl("Các tuyến xe buýt", false, false);
			V_AddHandle();
		}
		protected override void V_LoadFrom()
		{
			base.V_LoadFrom();
			V_LoadData();
		}
		async void V_LoadData()
		{
			var dataReturn = await RenrelorSmlib.SQLExecute("CP_Mobi_Bus_GetTP", strParameter);
			if (!await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
			{
				return;
			}
			dtDmTP = dataReturn.data.Tables(0);
			Ma_TP.Field_Name = "Ma_TP";
			Ma_TP.Field_Display = "Ten_TP";
			Ma_TP.DtLookup = dtDmTP;

			RenrelorDataTable dtNgamDinh = new RenrelorDataTable();
			foreach (var item in dtDmTP.Select("Ngam_Dinh='1'"))
			{
				dtNgamDinh.Add(item);
			}
			// A city already chosen is kept, so only an empty lookup takes the default.
			if (string.IsNullOrEmpty(Ma_TP.Value))
			{
				Ma_TP.Value = dtNgamDinh.Rows(0)["Ma_TP"].ToString();
			}
			V_Load(Ma_TP.Value);

		}
		async void V_Load(string ma_tp)
		{
			// The city code comes first, joined to strParameter by '#'.
			var dataReturn = await RenrelorSmlib.SQLExecute(cp_name, ma_tp + "#" + strParameter);
			if (!await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
			{
				return;
			}
			dtTuyen = dataReturn.data.Tables(0);
			lsDataTuyen.ItemsSource = dtTuyen;
			// For example, 9 routes hide the search frame and 10 show it.
			if (dtTuyen.Count >=10)
            {
				frameSearch.IsVisible = true;
				frameSearch.IsEnabled = true;
            }								 
			else
            {
				frameSearch.IsVisible = false;
				frameSearch.IsEnabled = false;
			}
		}
		private void V_AddHandle()
		{
			Ma_TP.ValueChange += V_Ma_TPChanged;
			lsDataTuyen.ItemTapped += V_ItemTapped;
		}
		void V_Ma_TPChanged(RenrelorButtonLookup _thiDg, RenrelorDataRow item, RenrelorDataRow senderObject)
		{
			V_Load(Ma_TP.Value);
		}
		void V_Call(RenrelorLabel sender, EventArgs e)
		{
			var dtr = (RenrelorDataRow)sender.BindingContext;
			RenrelorSmodb.V_Call(dtr["Hotline"].ToString());
		}
		async void V_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
		{
			RenrelorSmodb.CallForm((RenrelorDataRow)e.ItemData);
			lsDataTuyen.IsEnabled = false;
			// The list stays disabled for 3000 ms, so taps in that time cannot open the form
			// again.
			await Task.Delay(3000);
			lsDataTuyen.IsEnabled = true;
		}
	}
}
