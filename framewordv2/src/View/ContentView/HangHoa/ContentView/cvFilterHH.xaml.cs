/*
 * Filter panel bound directly to the row in drPH, with a copy kept in drPHClone when data loads.
 * Saving sets isSaveOk and closes the host; the close handler closes without setting that flag.
 */
using framewordv2.Controler;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.HangHoa.ContentView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cvFilterHH : RenrelorContentView
    {
        public RenrelorDataRow drPH;
        public RenrelorDataRow drPHClone;
        public cvFilterHH()
        {
            InitializeComponent();
        }

        public override void V_LoadData()
        {
            base.V_LoadData();
            // drPH must be assigned before this runs. The copy is taken before binding, so it
            // holds the row's values from before any edits.
            drPHClone = drPH.Clone();

            this.BindingContext = drPH;
        }

        private void cmdSave_Clicked(object sender, EventArgs e)
        {
            isSaveOk = true;
            thisParent.Close();
        }
        private void V_CLose(RenrelorLabel sender, EventArgs e)
        {
            thisParent.Close();
        }
    }
}
