/*
 * Sends its strParameter to the stored procedure CP_MobiSysViewPDF when V_Load is called. It shows
 * the returned message on failure and stops silently on a null response.
 */
using framewordv2;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mobiapv2.View.Customer.Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportViewPDF : RenrelorContentView
    {
        public ReportViewPDF()
        {
            InitializeComponent();
        }

        public async void V_Load()
        {

            var jsonObject = await RenrelorSmlib.SQLExecute("CP_MobiSysViewPDF", this.strParameter);
            if (jsonObject == null)
                return;
            if (!jsonObject.status)
            {
                Msgbox(jsonObject.message);
                return;
            }


        }


    }
}
