/*
 * Shows a trip-rating page for one record and saves the rating. When the page appears it runs the
 * form's query and binds the single returned row, which the rating handler and the save handler
 * then share. If the row's DanhGia is "1" the rating area is shown and editable. Otherwise it is
 * read-only, and the star detail appears only when the stored stars differ from the standard.
 * Saving sends the row back as XML and closes the page once the result popup reports success.
 */
using framewordv2;
using framewordv2.Controler;
using System;
using Syncfusion.SfRating.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

using Xamarin.Forms.Xaml;
using static Syncfusion.XForms.TextInputLayout.SfTextInputLayout;

using Xamarin.Essentials;

namespace mobiapv2.View.Customer.VeCuaToi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmDanhGiaChuyen : RenrelorForm
    {
        /// <summary>
        /// Stays null until OnAppearing loads exactly one row; rate_ValueChanged and V_Save both
        /// read it.
        /// </summary>
        RenrelorDataRow drPh;
        public FrmDanhGiaChuyen()
        {
            InitializeComponent();
            AddBarControl("Đánh giá chuyến đi", false);
            V_Addhandler();
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            ReturnData dataReturn = await RenrelorSmlib.SQLExecute(cp_name, strParameter);
            if (await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn) == false) return;
            // Any count other than exactly one, including zero, locks the page and hides the save
            // button.
            if (dataReturn.data.Tables(0).Count == 1)
            {
                drPh = dataReturn.data.Tables(0).Rows(0);
                this.BindingContext = drPh;
                // "1" opens the rating area for input; any other value shows the stored rating
                // read-only.
                if (drPh["DanhGia"].ToString() == "1")
                {
                    stackDG.IsVisible = true;
                    stackTotal.IsEnabled = true;
                }
                else
                {
                    stackDG.IsVisible = false;
                    stackTotal.IsEnabled = false;
                    // For example, 3 stars against a standard of 5 keeps the detail visible.
                    if (Convert.ToInt32(drPh["So_Sao"]) != Convert.ToInt32(drPh["So_Sao_Tieu_Chuan"]))
                    {
                        ShowStarDetail.IsVisible = true;
                    }
                    else
                    {
                        ShowStarDetail.IsVisible = false;
                    }
                }
            }
            else
            {
                stack.IsEnabled = false;
                cmdSave.IsVisible = false;
            }
        }
        #region "Control event"
        //Hàm gán các event xử lý trên các đối tượng
        private void V_Addhandler()
        {
            cmdSave.Clicked += V_Save;
        }
        private void rate_ValueChanged(object sender, ValueEventArgs e)
        {

            // With a standard of 4, a value of 3.5 shows the detail, and 4 or more hides it.
            if (e.Value < Convert.ToDouble(drPh["So_Sao_Tieu_Chuan"]))
            {
                ShowStarDetail.IsVisible = true;
               
            }
            else
            {
                ShowStarDetail.IsVisible = false;
            }
        }
        private async void V_Save(object sender, EventArgs e)
        {
            string strPara = this.RenrelorSmodb.ConvertdataToXm(drPh, "VTHK_Feedback");
            // The parameter string is the XML, the unit code and the user name, joined by '#'.
            ReturnData returnDataSave = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHK_DanhGia_Save", $"{strPara}#{user.Ma_Dvcs}#{user.UserName}");
            if (await RenrelorSmodb.V_CheckDataReturnAsync(returnDataSave) == false) return;
            RenrelorSmodb.PopupNotifiStatus(returnDataSave.data.Tables(0), (iTrue, ei) =>
            {
                // Only a true result closes the page; otherwise it stays open for another attempt.
                if ((bool)iTrue==true)
                {
                    Close();

                }
                else
                {
                    return;
                }
            });
           
        }
        #endregion
    }
}
