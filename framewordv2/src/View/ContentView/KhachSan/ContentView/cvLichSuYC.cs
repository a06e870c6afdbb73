/*
 * Loads a user's request history into a list and opens a detail form for a tapped entry. The
 * constructor builds the XAML and wires the tap handler. V_LoadData runs a stored procedure keyed
 * on the user's unit and name, binds the result and switches between list and empty state. Tapping
 * a row passes that row's columns to the form.
 */
using Syncfusion.ListView.XForms;
using System;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.TizenSpecific;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.CommunityToolkit.UI.Views;
namespace framewordv2.View.ContentView.KhachSan.ContentView
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class cvLichSuYC : RenrelorContentView
	{

        /// <summary>
        /// Holds the most recently loaded table and is replaced only when a load passes the result
        /// check.
        /// </summary>
        public RenrelorDataTable dtLSYC;
        public cvLichSuYC()
		{
			InitializeComponent ();
            // Must follow InitializeComponent, which creates dataLichSu.
            V_AddHandle();
		}
        public override async void V_LoadData()
        {
            // The parameter string is "#" + unit code + "#" + user name, for example "#A#bob".
            ReturnData obj = await this.RenrelorSmlib.SQLExecute("CP_Mobi_Ks_DsYeuCau", "#" + user.Ma_Dvcs + "#" + user.UserName, false);
            // A failed check returns early and leaves the previous list and visibility as they
            // were.
            if (!await this.RenrelorSmodb.V_CheckDataReturnAsync(obj))
            {
                return;
            }
            this.dtLSYC = obj.data.Tables(1);
            // With no rows the list is hidden; otherwise the empty state is hidden and the
            // list is shown.
            this.dataLichSu.ItemsSource = this.dtLSYC;
            if (this.dtLSYC.Count == 0)
            {
                this.stackNoLS.IsVisible = true;
                this.dataLichSu.IsVisible = false;
            }
            else
            {
                this.dataLichSu.IsVisible = true;
                this.stackNoLS.IsVisible = false;
            }
        }
        private void V_AddHandle()
        {
            dataLichSu.ItemTapped += V_ItemTapped;
        }
        private void V_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Each tapped item must be a RenrelorDataRow with CP_Name and StrParameter columns, or
            // the cast or lookup fails.
            RenrelorDataRow data = (RenrelorDataRow)e.ItemData;
            this.RenrelorSmodb.CallForm("FrmCtKhachSan", data["CP_Name"].ToString(), data["StrParameter"].ToString());
        }
    }
}
