/*
 * Each time the page appears, it runs a query using cp_name and strParameter, checks the returned
 * data, and binds the first row of the first table to the page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.CommunityToolkit.UI.Views;
using Syncfusion.ListView.XForms.Control;
using framewordv2.Controler;

namespace framewordv2.View.ContentView.TaiKhoan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaiKhoan_CTDanhGia : RenrelorForm
    {
        private RenrelorDataRow drPH;

        public TaiKhoan_CTDanhGia()
        {
            InitializeComponent();
            this.AddBarControl("Chi tiết đánh giá phản hồi", false, false);
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            ReturnData dataReturn = await this.RenrelorSmlib.SQLExecute(cp_name, strParameter, false);
            // If the check fails, the method returns early and the earlier BindingContext stays as
            // it was.
            if (await this.RenrelorSmodb.V_CheckDataReturnAsync(dataReturn) == false) { return; }
            // Only row 0 of table 0 is used, and any further rows are ignored.
            drPH = dataReturn.data.Tables(0).Rows(0);
            BindingContext = drPH;
        }
    }
}
