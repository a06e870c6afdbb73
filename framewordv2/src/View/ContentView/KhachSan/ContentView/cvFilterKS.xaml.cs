using System;

namespace framewordv2.View.ContentView.KhachSan.ContentView
{
    public partial class cvFilterKS : RenrelorContentView
    {
        public RenrelorDataRow drPH;
        public cvFilterKS()
        {
            InitializeComponent();
        }

        public override void V_LoadData()
        {
            base.V_LoadData();
            // Both RenrelorDate fields bind by indexer to [Ngay_CT1] and [Ngay_CT2], so drPH must be
            // set before loading.
            BindingContext = drPH;
        }

        private void cmdSave_Clicked(object sender, EventArgs e)
        {
            // Only this path sets isSaveOk; closing via the icon leaves it unset.
            isSaveOk = true;
            thisParent.Close();
        }

        private void V_CLose(RenrelorLabel sender, EventArgs e)
        {
            thisParent.Close();
        }
    }
}
