/*
 * Runs the CP_Mobi_Ks_DsYeuCau procedure for the current user's unit and user name, then either
 * binds the rows to the list or shows the empty panel, and opens a detail form when a row is
 * tapped.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.ListView.XForms;

namespace framewordv2.View.ContentView.KhachSan.ContentView
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class cvDSYeuCau : RenrelorContentView
    {
        /// <summary>
        /// Holds the first returned table from the last successful load; it is left unchanged when
        /// the returned data fails the check.
        /// </summary>
        public RenrelorDataTable dtDSYC;
		public cvDSYeuCau ()
		{
			InitializeComponent ();
            // The tap handler is attached only after InitializeComponent, since dataYeuCau exists
            // only from then on.
            V_AddHandle();
        }

        #region Method Support
        public override async void V_LoadData()
        {

            // Unit code and user name are joined with '#', so unit "A" and user "b" give "#A#b".
            ReturnData returnDataMsg = await RenrelorSmlib.SQLExecute("CP_Mobi_Ks_DsYeuCau",
            "#" + user.Ma_Dvcs + "#"
            + user.UserName,
                false
            );
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(returnDataMsg))
            {
                return;
            }
            dtDSYC = returnDataMsg.data.Tables(0);

            // With zero rows the list is hidden rather than bound, and only the empty-state panel
            // shows.
            if(dtDSYC.Count == 0)
            {
                stackNoYC.IsVisible = true;
                dataYeuCau.IsVisible = false;
            }else
            {
                dataYeuCau.ItemsSource = dtDSYC;
                dataYeuCau.IsVisible = true;
                stackNoYC.IsVisible = false;
            }
          
        }
        #endregion
        #region Handle
        void V_AddHandle()
        {
            dataYeuCau.ItemTapped += V_ItemTapped; 
        }
        void V_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            RenrelorDataRow item = (RenrelorDataRow)e.ItemData;
            // The tapped row's CP_Name and StrParameter values are passed to FrmCtKhachSan.
            RenrelorSmodb.CallForm("FrmCtKhachSan", item["CP_Name"].ToString(), item["StrParameter"].ToString());
        }

        #endregion
    }
}
