/*
 * Loads a per-user list through the stored procedure CP_Mobi_LoadKhuyenMai and binds it to a
 * Syncfusion list, or shows a placeholder when no rows come back. Tapping a row opens another
 * form, using the page, procedure and parameters stored in that row.
 */
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.TabView;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.TaiKhoan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListKhuyenMai : RenrelorForm
    {
        RenrelorDataTable dtKM;

        public ListKhuyenMai()
        {
            InitializeComponent();
            AddBarControl("Mã khuyến mại", false, false);
            // Not awaited, so the constructor returns before the list is filled.
            V_LoadData();
        }
        async void V_LoadData()
        {
            // Both values go in one string, unit code first and user name second, joined by '#'.
            ReturnData returnData = await RenrelorSmlib.SQLExecute("CP_Mobi_LoadKhuyenMai", user.Ma_Dvcs + "#" + user.UserName);
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(returnData))
                return;

            dtKM = returnData.data.Tables(0);
            if (dtKM.Count == 0)
            {
                stackNoKM.IsVisible = true;
                lsDataKM.IsVisible = false;
            }
            else
            {
                lsDataKM.ItemsSource = dtKM;
                stackNoKM.IsVisible = false;
            }
            // Only reached when the returned data passes the check, so after an early return taps
            // do nothing.
            lsDataKM.ItemTapped += V_ItemTapped;
        }

        private void V_ItemTapped(System.Object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Each item is a row of dtKM, and its three columns go straight to CallForm.
            RenrelorDataRow row = (RenrelorDataRow)e.ItemData;
            string Page_Name = row["Page_Name"].ToString();
            string CP_Name = row["CP_Name"].ToString();
            string StrParameter = row["StrParameter"].ToString();
            RenrelorSmodb.CallForm(Page_Name, CP_Name, StrParameter);
        }
    }
}
