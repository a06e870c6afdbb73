/*
 * Page that, on each appearance, runs a query and points its PDF viewer at the returned URL.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.VeCuaToi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmViewPDF : RenrelorForm
    {
        public FrmViewPDF()
        {
            InitializeComponent();
            this.AddBarControl("Chi tiết");
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            ReturnData dr = await this.RenrelorSmlib.SQLExecute(this.cp_name, this.strParameter);
            // If the check rejects the result, the method returns and the viewer keeps its
            // previous URL.
            if (!await this.RenrelorSmodb.V_CheckDataReturnAsync(dr))
            {
                return;
            }
            // The URL comes from the UrlPDF column of the first row of the first table.
            ViewPDF.url = dr.data.Tables(0).Rows(0)["UrlPDF"].ToString();
        }
    }
}
