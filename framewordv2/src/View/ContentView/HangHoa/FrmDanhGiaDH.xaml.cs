/*
 * Loads one data row from a stored-procedure call, binds the page to it, lets the user rate it and
 * saves the rating back. V_LoadFrom must succeed first, because it sets drPH, which both the save
 * handler and the rating handler read. On save, the row is sent as XML together with the user's
 * unit code and user name, and a true status reply closes the page.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.HangHoa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmDanhGiaDH : RenrelorForm
    {
        public FrmDanhGiaDH()
        {
            InitializeComponent();
            // xử lý trogn formload
            AddBarControl("Đánh giá đơn hàng", false, false);
            // thêm sự kiện
            V_AddHandle();
        }

        #region xử lý trogn form load

        // biến lưu data row đánh giá
        RenrelorDataRow drPH;

        /// <summary>
        /// If the returned data fails the check, the method stops with drPH still unset and the
        /// page not bound.
        /// </summary>
        protected async override void V_LoadFrom()
        {
            base.V_LoadFrom();

            //xử lý bản đánh giá

            var dataReturn = await RenrelorSmlib.SQLExecute(cp_name, strParameter, false);
            // kiểm tra dữ liệu trả về
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
            {
                return;
            }

            // khởi tạo biến chứa data row nhận về truyền qua db

            drPH = dataReturn.data.Tables(0).Rows(0);
            // Only the first row of the first table is used.
            BindingContext = drPH;

            // ẩn hiện phần đánh giá
            if (drPH["Danh_Gia"].ToString() == "1")
            {
                // settrue
                stackDG.IsVisible = true;
                stack.IsEnabled = true;
                cmdSave.IsEnabled = true;
            }
            else
            {
                // Any Danh_Gia value other than "1" hides the rating area and disables both input
                // and saving.
                stackDG.IsVisible = false;
                stack.IsEnabled = false;
                cmdSave.IsEnabled = false;
            }

            // hiện ô nếu số sao < số sao tiêu chuẩn
            if (Convert.ToDouble(drPH["So_Sao"]) < Convert.ToDouble(drPH["So_Sao_Tieu_Chuan"]))
                ShowListView.IsVisible = true;
            else
                ShowListView.IsVisible = false;
        }

        #endregion xử lý trong form load

        #region Gán sự kiện

        void V_AddHandle()
        {
            cmdSave.Clicked += V_GuiDanhGia;
        }

        #endregion Gán sự kiện

        #region xử lý gửi đánh giá

        /// <summary>
        /// A So_Sao of 0 blocks the save, so a star count must be chosen first.
        /// </summary>
        private async void V_GuiDanhGia(object sender, EventArgs e)
        {
            // add vào data

            if ((double)drPH["So_Sao"] == 0)
            {
                Msgbox("Bạn chưa chọn số sao đánh giá");
                return;
            }

            var DuLieuXml =
                RenrelorSmodb.ConvertdataToXm(drPH, "VTHH_Feedback", null, null);

            // The parameters go as one '#'-joined string in this order: XML, Ma_Dvcs, UserName.
            var returnDataSave = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHH_DanhGia_Save",
                                  DuLieuXml + "#" + user.Ma_Dvcs + "#" + user.UserName, false);

            // kiểm tra dữ liệu trả vê
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(returnDataSave))
            {
                return;
            }
            // The callback closes the page only when the popup reports true; otherwise the page
            // stays open.
            RenrelorSmodb.PopupNotifiStatus(returnDataSave.data.Tables(0), (iTrue, ei) =>
            {
                if ((Boolean)iTrue) // đúng là đúng
                {
                    Close();
                }
            });
        }

        #endregion xử lý gửi đánh giá

        #region xử lý sự kiện

        /// <summary>
        /// The load-time rule is applied again live: a value of 2 against a So_Sao_Tieu_Chuan of 3
        /// shows ShowListView, while 3 or more hides it.
        /// </summary>
        private void rate_ValueChanged(object sender, Syncfusion.SfRating.XForms.ValueEventArgs e)
        {
            if (e.Value < Convert.ToDouble(drPH["So_Sao_Tieu_Chuan"]))
                ShowListView.IsVisible = true;
            else
                ShowListView.IsVisible = false;
        }

        #endregion xử lý sự kiện
    }
}
