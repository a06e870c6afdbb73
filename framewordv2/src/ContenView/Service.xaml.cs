/*
 * Fills a content view with page data. V_LoadData runs the base load, then starts an asynchronous
 * fetch that fills ReturnDataPage from the database only while it is still null, and binds the
 * view to that data. Separate helpers each point one list or chart at one table of the data,
 * chosen by index.
 */
using Syncfusion.ListView.XForms;
using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.ContenView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Service : RenrelorContentView
    {
        public Service()
        {
            InitializeComponent();
            V_Addhandler();
        }
        public override void V_LoadData()
        {
            base.V_LoadData();
           
                // V_LoadDataRefresh is async void, so this call returns at its first await. The
                // binding set just after may still see a null ReturnDataPage; the fetch rebinds
                // once it finishes.
                V_LoadAsync();
            
            BindingContext = this.ReturnDataPage;
        }
        void V_Addhandler()
        {
        }
        async void V_LoadDataRefresh(string status)
        {
            if (this.ReturnDataPage == null)
            {
                // The query argument joins page name, unit code and user name with '#'. For
                // example, page P, unit A and user u give "P#A#u".
                this.ReturnDataPage = (await this.RenrelorSmlib.SQLExecute("CP_MobiSysDataPageName", this.ReturnPageName + '#' + this.user.Ma_Dvcs + '#' + this.user.UserName, true)).data;
                BindingContext = this.ReturnDataPage;
            }
            else
                BindingContext = this.ReturnDataPage;
        }
        void V_LoadAsync()
        {
            this.V_LoadDataRefresh("0");
        }

        void V_Load_Luot_Vao_Ra(int iTable)
        {
            // Each loader indexes into ReturnDataPage, so the data must already be loaded.
            ListLuot_Vao_Ra.ItemsSource = this.ReturnDataPage.Tables(iTable);
        }

        void V_Load_LuotSC(int iTable)
        {
            ListLuotSC.ItemsSource = this.ReturnDataPage.Tables(iTable);
        }
        void V_Load_DT_SC(int iTable) => ChartThongkeDT.listview.ItemsSource = this.ReturnDataPage.Tables(iTable);

        void V_Load_Tiep_Don_Hen(int iTable)
        {
            ListTiepDon_Hen.ItemsSource = this.ReturnDataPage.Tables(iTable);
        }
        void V_Load_Tiep_Don_BD(int iTable)
        {
            ListTiepDon_BD.ItemsSource = this.ReturnDataPage.Tables(iTable);
        }
        void V_Load_Tiep_Don_GJ(int iTable)
        {
            ListTiepDon_GJ.ItemsSource = this.ReturnDataPage.Tables(iTable);
        }
        void V_Load_Tiep_Don_BP(int iTable)
        {
            ListTiepDon_BP.ItemsSource = this.ReturnDataPage.Tables(iTable);
        }

        void V_CommandTapped(object sender, ItemTappedEventArgs e)
        {
            // A tap that carries no item returns here, before the cast.
            if (e.ItemData == null)
                return;
            RenrelorDataRow crit = (RenrelorDataRow)e.ItemData;
        }
    }
}
