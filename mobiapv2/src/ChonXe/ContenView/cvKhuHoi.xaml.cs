/*
 * Builds two cvLoTrinh child views from tables 1 and 2 of dsDataLoTrinh, gives both the same drPH
 * and _frmLotrinh, and places them in stackdi and stackve. Callers must set those three fields
 * before V_LoadData, since the children are created there.
 */
using framewordv2;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mobiapv2.View.Customer.ChonXe.ContenView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cvKhuHoi : RenrelorContentView
    {
        public LoTrinh _frmLotrinh;

        public RenrelorDataSet dsDataLoTrinh;
        public RenrelorDataRow drPH;

        cvLoTrinh cvLoTrinhDi, cvLoTrinhVe;
        public cvKhuHoi()
        {
            InitializeComponent();
        }
        public override void V_LoadData()
        {
            base.V_LoadData();

            // Children are added without clearing, so each V_LoadData call appends another pair.
            cvLoTrinhDi = new cvLoTrinh() { _frmLotrinh = _frmLotrinh, HorizontalOptions=LayoutOptions.FillAndExpand,VerticalOptions=LayoutOptions.FillAndExpand };
            // Table 1 feeds stackdi and table 2 feeds stackve; table 0 is not read here.
            cvLoTrinhDi.dtDSChuyen = dsDataLoTrinh.Tables(1);
            cvLoTrinhDi.drPH = drPH;
            cvLoTrinhDi.V_LoadData();
            stackdi.Children.Add(cvLoTrinhDi);

            cvLoTrinhVe = new cvLoTrinh() { _frmLotrinh = _frmLotrinh, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            cvLoTrinhVe.dtDSChuyen = dsDataLoTrinh.Tables(2);
            cvLoTrinhVe.drPH = drPH;
            cvLoTrinhVe.V_LoadData();
            stackve.Children.Add(cvLoTrinhVe);

            // The view's own bindings resolve against drPH, set after both children have loaded.
            this.BindingContext = drPH;
        }
    }
}
