/*
 * Shows a print-template preview: on each appearance it runs a stored procedure with the page's
 * parameter string and points the PDF viewer at the URL from the first result row.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RenrelorFrmViewPDF : RenrelorForm
    {
        public RenrelorFrmViewPDF()
        {
            InitializeComponent();
            this.AddBarControl("Xem mẫu in", false, false);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            ReturnData return_data = await RenrelorSmlib.SQLExecute("CP_MobiSysViewPDF", strParameter, false);
            // A null result ends silently, while a false status shows the server message; both
            // leave the viewer's URL unchanged.
            if (return_data == null) return;
            if (!return_data.status)
            {
                Msgbox(return_data.message);
                return;
            }
            PDFView.url = return_data.data.Tables(0).Rows(0)["UrlPDF"].ToString();
        }
    }
}
