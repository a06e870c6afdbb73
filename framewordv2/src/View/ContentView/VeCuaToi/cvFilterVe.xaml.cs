/*
 * Shows a filter panel bound to the row drPH. V_LoadData makes drPH the binding context, so drPH
 * must be assigned before loading. Both exits close thisParent, but only save sets isSaveOk first.
 */
using System;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.VeCuaToi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cvFilterVe : RenrelorContentView
    {
        public RenrelorDataTable dtNhomFilter;
        public RenrelorDataTable dtdlFilter;
        public RenrelorDataRow drPH;

        public cvFilterVe()
        {
            InitializeComponent();
        }

        #region Close cvFilter
        private void V_Close(RenrelorLabel sender, EventArgs e)
        {
            thisParent.Close();
        }
        #endregion

        #region Event
        private void cmdSave_Clicked(object sender, EventArgs e)
        {
            // Set before Close so the flag is already true when the parent closes.
            isSaveOk = true;
            thisParent.Close();
        }
        #endregion

        #region Data
        public override void V_LoadData()
        {
            base.V_LoadData();
            BindingContext = drPH;
        }
        #endregion
    }
}
